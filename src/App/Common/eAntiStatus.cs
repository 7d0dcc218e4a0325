using UnityEngine;

namespace Samurai.App.Common
{
    /// <summary>
    /// 状態異常にかかる範囲
    /// </summary>
    public enum eAntiStatus
    {
        /// <summary>
        /// Values start at zero and run contiguously so they can index per-status arrays sized by
        /// Max.
        /// </summary>
        Incapacitate = 0,   // 戦闘不能
        Confuse,            // 混乱
        Ban_Physical,       // 封物
        Ban_Magic,          // 封魔
        Poison,             // 毒
        HeavyPoison,        // 猛毒
        Fear,               // 恐怖
        Debility,           // 衰弱
        Age,                // 老化
        Angry,              // 怒り
        Down,               // ダウン
        /// <summary>
        /// Reserve slots hold places so later statuses keep existing values and stored data stays
        /// valid.
        /// </summary>
        Reserve02,          // 予備状態異常02
        Reserve03,          // 予備状態異常03
        Reserve04,          // 予備状態異常04
        Reserve05,          // 予備状態異常05

        Max,
    }
}
