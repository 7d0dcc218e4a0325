/*
 * Waits for all enabled UITweeners on this object and its descendants to finish, then reports the
 * in-out animation as done. Play, called from Awake, clears each tweener's onFinished listeners,
 * hooks TweenCallback onto the enabled ones and counts them. The show and hide entry points do
 * nothing.
 */
using UnityEngine;

//=========================================================
// 内容  ：TweenFinishedを監視するインアウトアニメーション
// 制作日：2015/06/03
//=========================================================
namespace Samurai.UI {
    [AddComponentMenu("Samurai/InOutAnimation/Tween Finished Monitor")]
    public class cMbUIInOutAnimationTweenFinishedMonitor : aMbUIInOutAnimation{
        public bool m_AutoKill = false;

        private int m_TweenCounter = 0;
        public override void Awake() {
            base.Awake();
            Play();
        }

        public void Play() {
            m_TweenCounter = 0;
            cUtility.GameObjectRecursiveProcessFromParent(gameObject, delegate (GameObject o) {
                foreach (UITweener tweener in o.GetComponents<UITweener>()) {
                    if (tweener != null) {
                        tweener.onFinished.Clear();
						if (tweener.enabled == false) continue;
                        tweener.AddOnFinished(TweenCallback);
                        m_TweenCounter++;
                    }
                }
            });
            m_play = true;
        }

        protected override void TweenCallback() {
            m_TweenCounter--;
            // With three tweens the counter goes 3, 2, 1, 0. Only the last callback clears m_play
            // and calls FinishAnim, and it destroys the object if m_AutoKill is set.
            if (m_TweenCounter <= 0) {
                m_play = false;
                FinishAnim();
                if (m_AutoKill) {
                    Destroy(gameObject);
                }
            }
        }
        public override void StartShowAnim(float delay = 0f) {
            return;
        }
        public override void StartHideAnim(float delay = 0f) {
            return;
        }
    }
}
