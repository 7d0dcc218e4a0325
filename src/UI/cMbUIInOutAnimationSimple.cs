/*
 * Slides a UI element in from, or out to, a point one full screen width or height away from its
 * backed-up position. It uses a single TweenPosition added in Awake and kept disabled.
 * StartShowAnim and StartHideAnim set the endpoints by direction and a delay of the caller's delay
 * plus m_delay. Update accumulates time while the tween is disabled, then enables and rewinds it
 * once the delay has passed. TweenCallback ends play, plays the in sound after a show, and calls
 * FinishAnim.
 */
using UnityEngine;
using Samurai.Sound;

namespace Samurai.UI {
	[AddComponentMenu("Samurai/InOutAnimation/Simple")]
	public class cMbUIInOutAnimationSimple : aMbUIInOutAnimation {
		private TweenPosition m_TweenPosition = null;
		private float m_delayTotal;
		private float m_delaycount;

		public eUIInOutAnimType m_inType;
		public eUIInOutAnimType m_outType;

		public float m_delay = 0f;

		public ePermanentlySE m_inSE;
		public ePermanentlySE m_outSE;

		private bool m_bShow;

		public override void Awake()
		{
			base.Awake();

			m_TweenPosition = gameObject.AddComponent<TweenPosition>();
			m_TweenPosition.AddOnFinished(TweenCallback);
			m_TweenPosition.duration = 0.15f;
			m_TweenPosition.enabled = false;

			// If AwakeAnchor returns false, the component removes itself.
			if(!AwakeAnchor())
			{
				Destroy(this);
			}
		}

		public void Start(){
			StartAnchor();
		}

		protected override void TweenCallback()
		{
			m_play = false;
			// Clearing the flag after a show means a later hide finish plays no in sound.
			if(m_bShow)
			{
				cSoundManager.GetInstance().PlaySE(m_inSE, false);
				m_TweenPosition.duration = 0.15f;
				m_bShow = false;
			}
			FinishAnim();
		}

		public void Update()
		{
			// Unity's object truth test is also false for a destroyed tween, so Update then does
			// nothing.
			if(!m_TweenPosition)
			{
				return;
			}

			if(m_play == true){
				// Time is counted only while the tween is disabled, so a tween that is already
				// running is not restarted.
				if(m_TweenPosition.enabled == false)
				{
					m_delaycount += Time.deltaTime;
					if(m_delaycount >= m_delayTotal)
					{
						m_TweenPosition.enabled = true;
						m_TweenPosition.ResetToBeginning();
					}
				}
			}
		}
		
		public override void StartShowAnim(float delay = 0f)
		{
			// Screen size in pixels is used directly as a local offset. With a width of 1280, a
			// Left entry from rest x 0 starts at x 1280.
			float fWidth = Screen.width * 1.0f;
			float fHeight = Screen.height * 1.0f;

			Vector3 orgVec3 = m_backupPosition;

			// An enum value outside these four cases leaves the previous endpoints in place.
			switch(m_inType)
			{
			case eUIInOutAnimType.Left:
				m_TweenPosition.from.Set(orgVec3.x + fWidth, orgVec3.y, orgVec3.z);
				m_TweenPosition.to = orgVec3;
				break;
			case eUIInOutAnimType.Right:
				m_TweenPosition.from.Set(orgVec3.x - fWidth, orgVec3.y, orgVec3.z);
				m_TweenPosition.to = orgVec3;
				break;
			case eUIInOutAnimType.Up:
				m_TweenPosition.from.Set(orgVec3.x, orgVec3.y + fHeight, orgVec3.z);
				m_TweenPosition.to = orgVec3;
				break;
			case eUIInOutAnimType.Down:
				m_TweenPosition.from.Set(orgVec3.x, orgVec3.y - fHeight, orgVec3.z);
				m_TweenPosition.to = orgVec3;
				break;
			}
		
			m_delaycount = 0;
			m_delayTotal = delay + m_delay;
			
			m_play = true;
			m_bShow = true;
		}
		
		public override void StartHideAnim(float delay = 0f)
		{
			float fWidth = Screen.width * 1.0f;
			float fHeight = Screen.height * 1.0f;
			
			Vector3 orgVec3 = m_backupPosition;

			// Each hide direction moves from the rest position by the same offset that the
			// matching show direction starts from.
			switch(m_outType)
			{
			case eUIInOutAnimType.Left:
				m_TweenPosition.from = orgVec3;
				m_TweenPosition.to.Set(orgVec3.x + fWidth, orgVec3.y, orgVec3.z);
				break;
			case eUIInOutAnimType.Right:
				m_TweenPosition.from = orgVec3;
				m_TweenPosition.to.Set(orgVec3.x - fWidth, orgVec3.y, orgVec3.z);
				break;
			case eUIInOutAnimType.Up:
				m_TweenPosition.from = orgVec3;
				m_TweenPosition.to.Set(orgVec3.x, orgVec3.y + fHeight, orgVec3.z);
				break;
			case eUIInOutAnimType.Down:
				m_TweenPosition.from = orgVec3;
				m_TweenPosition.to.Set(orgVec3.x, orgVec3.y - fHeight, orgVec3.z);
				break;
			}

			m_delaycount = 0;
			m_delayTotal = delay + m_delay;
			
			m_play = true;
			m_bShow = false;
			cSoundManager.GetInstance().PlaySE(m_outSE, false);
		}

		/// <summary>
		/// Reads or sets the tween duration. TweenCallback resets it to 0.15 s after a show, which
		/// replaces any value set here.
		/// </summary>
		public float time
		{
			get{ return m_TweenPosition.duration;}
			set{ m_TweenPosition.duration = value;}
		}
	}
}
