/*
 * Adds a second component menu entry for the tween finish monitor; it adds no members and behaves
 * exactly like its base.
 */
using UnityEngine;

//=========================================================
// 内容  ：TweenFinishedを監視するインアウトアニメーション Type2
// 制作日：2015/08/20
//=========================================================
namespace Samurai.UI {
    [AddComponentMenu("Samurai/InOutAnimation/Tween Finished Monitor (Type2)")]
    public class cMbUIInOutAnimationTweenFinishedMonitorType2 : cMbUIInOutAnimationTweenFinishedMonitor{
    }
}
