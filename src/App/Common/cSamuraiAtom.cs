/*
 * Serializable record of one samurai's saved state: identity and serial numbers, friend and guest
 * flags, type, level and experience, parts data, team, luck, equip slots, and special and custom
 * command settings. Each instance gets its own arrays from the field initializers.
 */
using UnityEngine;

namespace Samurai.App.Common
{
    //-----------------------------------
    // サムライ　アトム
    //-----------------------------------
    [System.Serializable]
    public class cSamuraiAtom
    {
        // 固有ID
        public uint m_Serial;
        // 種族ID
        public eSamurai m_ID;
        // ツクモ
        public bool m_Friend;
        // ゲスト
        public bool m_Guest;
        // 武器
        public uint m_WeaponSerial;
        // 武者タイプ
        public eSamuraiType m_SamuraiType;
        // 武者レベル
        public int m_Level;
        // 武者経験値
        public int m_Exp;
        // 武者パーツドレベル
        public int m_SamuraiPartsLevel;
        // 武者パーツ生産数
        public int m_SamuraiPartsCount;
        // 部隊編成
        public int m_Team;
        // 運
        public int m_SamuraiLuck;
        // 装備可能コンポーネント数
        public byte m_EquipCompCount;
        // スペシャルコマンド
        public bool m_SpecialCommandEnable;

        // 武者コマンド専用
        public int[] m_CommandLevel = new int[cSamurai.SAMURAI_COMMAND_MAX];
        /// <summary>
        /// Sized like m_CommandLevel, so both arrays hold cSamurai.SAMURAI_COMMAND_MAX entries.
        /// </summary>
        public int[] m_CommandExp = new int[cSamurai.SAMURAI_COMMAND_MAX];

        public eCommandAction m_CustomCommand;
        public bool m_CooperateAction;

        // 装備アイテム
        public bool[] m_EquipItems = new bool[6];
    };
}
