using UnityEngine;

namespace Samurai.App.Common
{
    /// <summary>
    /// 攻撃対象の範囲
    /// </summary>
    public enum eAttackRange
    {
        /// <summary>
        /// None is zero, so a range that was never set reads as no target.
        /// </summary>
        None = 0,
        EnemySingle,    // 敵単体
        EnemyAll,       // 敵全体
        PartySingle,    // 味方単体
        PartyAll,       // 味方全体
        Myself,         // 自分自身
        /// <summary>
        /// Unlike PartyAll, the actor itself is excluded.
        /// </summary>
        PartyWithoutMyself, // 自分以外の味方全体
        Max,

        Empty = None,
    }
}
