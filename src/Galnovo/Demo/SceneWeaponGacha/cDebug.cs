/*
 * Inspector-set debug choices for the weapon gacha demo: single or multi draw, starting and
 * chance-up stone colour, process level, Onimusume level, item rarity and a new-item flag. Each
 * choice is exposed read-only. Every enum ends in a None member after its real choices.
 */
using System;
using UnityEngine;
using Samurai;
using Galnovo.Demo.Common;

namespace Galnovo.Demo.SceneWeaponGacha
{
    public class cDebug : aMb
    {
        [Tooltip("単発・連ガチャ切り替え")]
        [SerializeField]
        private eGachaType m_GachaType;
        [SerializeField]
        [Tooltip( "石色・初期" )]
        private eStone m_StoneStart;
        [SerializeField]
        [Tooltip( "行程" )]
        private eExpection m_Expection;
        [SerializeField]
        [Tooltip( "石色・チャンスアップ" )]
        private eStone m_StoneChanceUp;
        [SerializeField]
        [Tooltip( "鬼娘" )]
        private eOniMusume m_Onimusume;
        [SerializeField]
        [Tooltip( "付与アイテムのレア度指定" )]
        private eRare m_ItemRare;
        [SerializeField]
        [Tooltip( "新規アイテム指定" )]
        private eIsNew m_IsNew;

        /************************************************************************/
        // external property.
        /************************************************************************/

        public eGachaType GachaType { get { return m_GachaType; } }
        public eStone StoneStart { get { return m_StoneStart; } }
        public eExpection Expection { get { return m_Expection; } }
        public eStone StoneChanceUp { get { return m_StoneChanceUp; } }
        public eOniMusume Onimusume { get { return m_Onimusume; } }
        public eRare ItemRare { get { return m_ItemRare; } }
        public eIsNew IsNew { get { return m_IsNew; } }

        /// <summary>
        /// eRare lists five levels before None, eStone and eOniMusume four, and eExpection three.
        /// None's numeric value therefore differs from enum to enum.
        /// </summary>
        public enum eRare{ Rare1, Rare2, Rare3, Rare4, Rare5, None };
        public enum eOniMusume{ Nothing, Low, Middle, High, None };
        public enum eExpection{ Low, Middle, High, None };
        /// <summary>
        /// Single is 1 and Multi is 10, so casting to int yields those numbers. None is 11, which
        /// keeps it apart from both.
        /// </summary>
        public enum eGachaType{ Single = 1, Multi = 10, None = 11 }
        public enum eIsNew { Off, On, None };
        public enum eStone{ Black, Blue, Yellow, Red, None };
    }
}
