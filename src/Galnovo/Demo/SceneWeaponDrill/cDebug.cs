/*
 * Inspector-set debug values for the drill demo: a material count and a display rarity, each read
 * through a property, plus an Id that is fixed.
 */
using Samurai;
using UnityEngine;

namespace Galnovo.Demo.SceneWeaponDrill
{
    public class cDebug : aMb
	{
        /// <summary>
        /// None is 11 and Count_n is n, so MaterialCount returns 11 when no count is chosen.
        /// </summary>
        public enum eCount
        { None  = 11,
          Count_1 = 1,
          Count_2 = 2,
          Count_3 = 3,
          Count_4 = 4,
          Count_5 = 5,
          Count_6 = 6,
          Count_7 = 7,
          Count_8 = 8,
          Count_9 = 9,
          Count_10 = 10 }
        
        //DEBUG専用
        [Tooltip("Debug用変数：使用したい素材の数")]
        [SerializeField]
        private eCount m_MaterialCount;
        
        //DEBUG専用
        public int MaterialCount
        {
            get
            {
                return (int)m_MaterialCount;
            }
        }
        public int Id
        {
            get
            {
                // Always returns 1.
                return 1;
            }
        }
        
        //DEBUG専用
        public enum eReality
        { Level1 = 1, Level2, Level3, Level4, Level5, None }
        
        
        /// <summary>
        /// Level1 is 1 through Level5 as 5, and None follows as 6.
        /// </summary>
        [Tooltip("Debug用変数：表示したい演出レアリティ")]
        [SerializeField]
        private eReality m_Rare;
        
        
        //DEBUG専用
        public eReality Rare
        {
            get
            {
                return m_Rare;
            }
        }
	}
}
