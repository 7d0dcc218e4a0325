/*
 * Serialized inspector data for one rarity, identified by Index. It holds four integer arrays:
 * starting stone, process, chance-up stone and Onimusume values. The public properties only read
 * the fields.
 */
using System;
using UnityEngine;
using Samurai;
using Galnovo.Demo.Common;

namespace Galnovo.Demo.SceneWeaponGacha
{
    public class cBiasEffects : aMb
    {
        /************************************************************************/
        // member.
        /************************************************************************/
        [Tooltip("レア度")]
        [SerializeField]
        private ushort m_Index;
        [SerializeField]
        [Tooltip("石・初期")]
        private int[] m_StoneStart;
        [SerializeField]
        [Tooltip("行程")]
        private int[] m_Process;
        [Tooltip( "石・チャンスアップ" )]
        [SerializeField]
        private int[] m_StoneChanceUp;
        [Tooltip( "鬼娘" )]
        [SerializeField]
        private int[] m_Onimusume;

        /************************************************************************/
        // external property.
        /************************************************************************/

        public ushort Index { get { return m_Index; } }
        /// <summary>
        /// StorneStart returns m_StoneStart. Like the other array properties, it hands out the
        /// component's own array, so writes to its elements change the stored data.
        /// </summary>
        public int[] StorneStart { get { return m_StoneStart; } }
        public int[] Process{ get { return m_Process; } }
        public int[] StoneChanceUP{ get { return m_StoneChanceUp; } }
        public int[] Onimusume{ get { return m_Onimusume; } }
    }
}
