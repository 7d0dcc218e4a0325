/*
 * AttackInstruction is 1 and Attack is 2, so Max is 3, counting None.
 */
using UnityEngine;

namespace Samurai.App.Battle
{
    /// <summary>
    /// くノ一のアニメーション状態
    /// </summary>
    public enum eKunoichiAnimationState
    {
        None = 0,

        AttackInstruction,
        Attack,

        Max,
    }
}
