using UnityEngine;

namespace Samurai.App.Battle
{
    /// <summary>
    /// ダメージの種類
    /// </summary>
    public enum eDamageType
    {
        /// <summary>
        /// Normal is value zero and so the default.
        /// </summary>
        Normal,         //通常

        Critical,       //クリティカル
        Weak,           //効果抜群
        Cure,           //回復
        Miss,           //回避
        Cancel,         //カウンター無効化
        Down,           //ダウン
        Stun,           //気絶
        NoGuard,        //ガード無視カウンター
        DownCancel,     //ダウン技無効化
        Invalid,        //無効
        Resist,         //耐性
        Break,          //破壊
        Absorption,     //吸収
        Reflex,         //反射
        /// <summary>
        /// Total and the entries after it are not single hit kinds; add new kinds with care, since
        /// Max counts every entry.
        /// </summary>
        Total,          //総数
        CureCP,         //CP回復
        Max,
    }
}
