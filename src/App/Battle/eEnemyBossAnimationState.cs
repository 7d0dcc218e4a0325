/*
 * Values run from None 0 to Dead 4, with both attacks before Swoon, so Max is 5.
 */
using UnityEngine;

namespace Samurai.App.Battle
{
    /// <summary>
    /// 敵のアニメーション状態
    /// </summary>
    public enum eEnemyBossAnimationState
    {
        None = 0,
        Attack_01,
        Attack_02,
        Swoon,
        Dead,
  
        Max,
    }
}
