/*
 * The three skill states sit between Attack 1 and Swoon 5, so Max is 6.
 */
using UnityEngine;

namespace Samurai.App.Battle
{
    /// <summary>
    /// 侍のアニメーション状態
    /// </summary>
    public enum eSamuraiAnimationState
    {
        None = 0,

        Attack,
        SkillHeal,
        SkillIntercept,
        SkillLargeAttack,
        
        Swoon,
        
        Max,
    }
}
