/*
 * The four down kinds are 1 to 4 after None at 0, so Max is 5.
 */
using UnityEngine;

namespace Samurai.App.Common
{
    /// <summary>
    /// ダウン技の種類
    /// </summary>
    public enum eBattleDownType
    {
        None,
        CumulativeDamage,
        DamageAtOnce,
        CumulativeCritical,
        CumulativeCriticalAtOnce,

        Max,
    }
}
