/*
 * Debug options set in the Inspector for the evolution demo: a material count and a rarity to
 * force. MaterialCount returns the enum's number, so Count_1 to Count_6 give 1 to 6 and None gives
 * 7. Rare returns the raw enum, which runs from Level2 at 1 to None at 5. Id always returns 1.
 */
using Samurai;
using UnityEngine;

namespace Galnovo.Demo.SceneWeaponEvolution
{
    public class cDebug : aMb
    {
        /// <summary>
        /// 素材の総数
        /// </summary>
        public enum eCount
        {
            Count_1 = 1,
            Count_2 = 2,
            Count_3 = 3,
            Count_4 = 4,
            Count_5 = 5,
            Count_6 = 6,
            None = 7,
        }
        /// <summary>
        /// 新規レベル（レアリティ）
        /// </summary>
        public enum eReality
        {
            Level2 = 1,
            Level3,
            Level4,
            Level5,
            None,
        }

        [SerializeField]
        [Tooltip("Debug用変数：使用したい素材の数")]
        private eCount m_MaterialCount;

        [SerializeField]
        [Tooltip("Debug用変数：表示したい演出レアリティ")]
        private eReality m_Rare;


        public int MaterialCount
        {
            get { return (int)m_MaterialCount; }
        }
        public int Id
        {
            get { return 1; }
        }
        public eReality Rare
        {
            get { return this.m_Rare; }
        }
    }
}
