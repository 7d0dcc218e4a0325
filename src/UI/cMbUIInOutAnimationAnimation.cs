/*
 * Runs in and out transitions by playing two Animation clips, registered under fixed names on the
 * object's Animation component. Start adds that component if it is absent. StartShowAnim and
 * StartHideAnim only arm the state: delay, direction and a started flag. Update counts the delay
 * down, plays the chosen clip once, then polls isPlaying each frame and calls FinishAnimation when
 * playback stops. The out sound plays when hiding is requested, and the in sound when the show
 * clip ends.
 */
using UnityEngine;
using Samurai.Sound;

namespace Samurai.UI {
	public class cMbUIInOutAnimationAnimation : aMbUIInOutAnimation {
		[SerializeField]
		private AnimationClip m_InAnimation = null;
		[SerializeField]
		private AnimationClip m_OutAnimation = null;

		private Animation m_Animation;

		public ePermanentlySE m_inSE;
		public ePermanentlySE m_outSE;

		private float m_delay;
		private bool m_isInAnim;
		private bool m_HasStarted;
		private readonly string IN_ANIM_TAG = "InAnimation";
		private readonly string OUT_ANIM_TAG = "OutAnimation";

		/// <summary>
		/// Depends on m_Animation, which is only assigned in Start. The old clip is removed under
		/// the same name before the new one is added.
		/// </summary>
		public void SetInAnimation(AnimationClip anim) {
			m_Animation.RemoveClip(IN_ANIM_TAG);
			m_InAnimation = anim;
			m_Animation.AddClip(m_InAnimation, IN_ANIM_TAG);
		}

		public void SetOutAnimation(AnimationClip anim) {
			m_Animation.RemoveClip(OUT_ANIM_TAG);
			m_OutAnimation = anim;
			m_Animation.AddClip(m_OutAnimation, OUT_ANIM_TAG);
		}

		/// <summary>
		/// If AwakeAnchor returns false, the component removes itself.
		/// </summary>
		public override void Awake()
		{
			base.Awake();

			if(!AwakeAnchor())
			{
				Destroy(this);
			}
		}

		public void Start(){
			StartAnchor();
			m_Animation = gameObject.GetComponent<Animation> ();
			if (m_Animation == null) {
				m_Animation = gameObject.AddComponent<Animation>();
			}
			m_Animation.AddClip (m_InAnimation, IN_ANIM_TAG);
			m_Animation.AddClip (m_OutAnimation, OUT_ANIM_TAG);
		}

		public void Update()
		{
			if (m_play == false) {
				return;
			}
			// The frame on which the delay drops to zero or below still returns, so playback
			// begins on the following frame.
			if (m_delay >0) {
				m_delay -= Time.deltaTime;
				return;
			}

			// Play is issued on the first frame after the delay. Completion is checked from the
			// next frame onward, so the finish is seen at least one frame after Play.
			if (m_HasStarted) {
				//再生中かどうかで判定
				m_play = m_Animation.isPlaying;
				if (!m_play){
					FinishAnimation();
				}
			}else{
				//初回アニメーションの場合はプレイしてフラグを立てる
				if(m_isInAnim){
					m_Animation.Play(IN_ANIM_TAG);
				}else{
					m_Animation.Play(OUT_ANIM_TAG);
				}
				m_HasStarted = true;
			}
		}

		protected override void TweenCallback()
		{}

		public void FinishAnimation() {
			if (m_isInAnim) {
				cSoundManager.GetInstance().PlaySE(m_inSE, false);
			}
		}

		/// <summary>
		/// A negative delay is ignored and the current state is left as it is. Showing also
		/// restores the z stored in m_backupPosition.
		/// </summary>
		public override void StartShowAnim(float delay = 0f)
		{
			if(delay < 0f)
			{
				return;
			}

			m_delay = delay;
			m_play = true;
			m_isInAnim = true;
			m_HasStarted = false;
			CSTransform.SetLocalZ(transform, m_backupPosition.z);
		}

		public override void StartHideAnim(float delay = 0f)
		{
			if(delay < 0)
			{
				return;
			}

			m_delay = delay;
			m_play = true;
			m_isInAnim = false;
			m_HasStarted = false;
			// The out sound plays at once, before any delay has run.
			cSoundManager.GetInstance().PlaySE(m_outSE, false);
		}
	}
}
