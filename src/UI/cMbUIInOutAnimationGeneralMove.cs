/*
 * Slides a UI element in from, or out toward, one of eight directions while fading its alpha. It
 * uses a TweenPosition and a TweenAlpha created in Awake and kept disabled until their delays
 * pass. The delay type gives each element an order from 0 to 5, which both delays its start and
 * lengthens its travel, so elements in a group arrive one after another. StartShowAnim and
 * StartHideAnim compute offsets and delays and rewind the tweens. Update advances one shared
 * counter and enables each tween once its own delay is reached. TweenCallback runs when the
 * position tween finishes; it ends play and, after a show, plays the in sound.
 */
using UnityEngine;
using Samurai.Sound;

namespace Samurai.UI
{
	[AddComponentMenu("Samurai/InOutAnimation/InOutGeneralMove")]
	public class cMbUIInOutAnimationGeneralMove : aMbUIInOutAnimation
	{
		/// <summary>
		/// Each order step adds INTERVAL_X, INTERVAL_Y and INTERVAL_TIME to the base values, and
		/// both tweens last DURATION seconds.
		/// </summary>
		private const float BASE_MOVEX = 50.0f;
		private const float BASE_MOVEY = 50.0f;
		private const float INTERVAL_X = 40.0f;
		private const float INTERVAL_Y = 40.0f;
		private const float BASE_TIME = 0f;
		private const float INTERVAL_TIME = 0.02f;
		private const float DURATION = 0.2f;

		private TweenPosition m_TweenPosition = null;
		private TweenAlpha m_TweenAlpha = null;

		// これが遷移にかかる全体時間
		private float m_delayTotal;

		// alphaにかかるdelay
		private float m_delayAlpha;
		/// <summary>
		/// Seconds since the last StartShowAnim or StartHideAnim, compared against both
		/// m_delayTotal and m_delayAlpha.
		/// </summary>
		private float m_delaycount;

		[SerializeField]
		public eUIInOutGeneralMoveOrigin m_origin;

		[SerializeField]
		public eUIInOutGeneralMoveDelay m_delayType;

		public ePermanentlySE m_inSE;
		public ePermanentlySE m_outSE;

		/// <summary>
		/// Added to both the position delay and the alpha delay.
		/// </summary>
		private float m_delay;

		/// <summary>
		/// Set for a show and cleared in TweenCallback, so the in sound plays once per show and
		/// never after a hide.
		/// </summary>
		private bool m_bShow;
		/// <summary>
		/// Records whether the last request was a show (true) or a hide (false).
		/// </summary>
		private bool m_ShowFlg;
		public bool ShowFlg
		{
			get{return m_ShowFlg;}
		}

		public override void Awake()
		{
			base.Awake();

			// Both tweens start disabled so that Update decides when they run. Only the position
			// tween reports completion to TweenCallback.
			m_TweenPosition = gameObject.AddComponent<TweenPosition>();
			m_TweenPosition.AddOnFinished(TweenCallback);
			m_TweenPosition.duration = 0.15f;
			m_TweenPosition.enabled = false;
			m_TweenAlpha = gameObject.AddComponent<TweenAlpha>();
			m_TweenAlpha.duration = 0.15f;
			m_TweenAlpha.enabled = false;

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
			if(m_bShow)
			{
				cSoundManager.GetInstance().PlaySE(m_inSE, false);
				// These 0.15 s durations are replaced by DURATION on the next StartShowAnim or
				// StartHideAnim.
				m_TweenPosition.duration = 0.15f;
				m_TweenAlpha.duration = 0.15f;
				m_bShow = false;
			}
		}

		public void Update()
		{
			// The counter stops growing once it has passed both delays.
			if(m_delaycount < m_delayTotal || m_delaycount < m_delayAlpha)
			{
				m_delaycount += Time.deltaTime;
			}
			// Each tween is enabled only while m_play is set and its own delay has elapsed:
			// position waits for m_delayTotal and alpha for m_delayAlpha.
			if(m_TweenPosition != null && m_play == true && m_TweenPosition.enabled == false && m_delaycount >= m_delayTotal)
			{
				m_TweenPosition.enabled = true;
			}
			if(m_TweenAlpha != null && m_play == true && m_TweenAlpha.enabled == false && m_delaycount >= m_delayAlpha)
			{
				m_TweenAlpha.enabled = true;
			}
		}
		
		public override void StartShowAnim(float delay = 0f)
		{
			if(m_TweenPosition == null || m_TweenAlpha == null)
			{
				return;
			}

			float fMoveX = 0;
			float fMoveY = 0;
			Vector3 orgVec3 = m_backupPosition;

			int order = 0;
			// Single and Order1 both give order 0, and OrderN gives N−1. For example, Order3 gives
			// order 2, so moveX = moveY = 50 + 2×40 = 130 and time = 0.04 s.
			switch(m_delayType)
			{
			case eUIInOutGeneralMoveDelay.Single:
				order = 0;
				break;
			case eUIInOutGeneralMoveDelay.Order1:
				order = 0;
				break;
			case eUIInOutGeneralMoveDelay.Order2:
				order = 1;
				break;
			case eUIInOutGeneralMoveDelay.Order3:
				order = 2;
				break;
			case eUIInOutGeneralMoveDelay.Order4:
				order = 3;
				break;
			case eUIInOutGeneralMoveDelay.Order5:
				order = 4;
				break;
			case eUIInOutGeneralMoveDelay.Order6:
				order = 5;
				break;
			}
			float moveX = BASE_MOVEX + order * INTERVAL_X;
			float moveY = BASE_MOVEY + order * INTERVAL_Y;
			float time = BASE_TIME + order * INTERVAL_TIME;

			// Diagonal directions scale both axes by 0.7; TopLeft at order 0 starts at (−35, +35)
			// from the rest position.
			switch(m_origin)
			{
			case eUIInOutGeneralMoveOrigin.Top:
				fMoveX = 0;
				fMoveY = moveY;
				break;
			case eUIInOutGeneralMoveOrigin.Left:
				fMoveX = -moveX;
				fMoveY = 0;
				break;
			case eUIInOutGeneralMoveOrigin.Right:
				fMoveX = moveX;
				fMoveY = 0;
				break;
			case eUIInOutGeneralMoveOrigin.Bottom:
				fMoveX = 0;
				fMoveY = -moveY;
				break;
			case eUIInOutGeneralMoveOrigin.TopLeft:
				fMoveX = -moveX * 0.7f;
				fMoveY = moveY * 0.7f;
				break;
			case eUIInOutGeneralMoveOrigin.TopRight:
				fMoveX = moveX * 0.7f;
				fMoveY = moveY * 0.7f;
				break;
			case eUIInOutGeneralMoveOrigin.BottomLeft:
				fMoveX = -moveX * 0.7f;
				fMoveY = -moveY * 0.7f;
				break;
			case eUIInOutGeneralMoveOrigin.BottomRight:
				fMoveX = moveX * 0.7f;
				fMoveY = -moveY * 0.7f;
				break;
			}

			// Ease-out curve: half the duration covers 75% of the distance, and three quarters of
			// it covers 87.5%.
			m_TweenPosition.animationCurve = new AnimationCurve(
				new Keyframe(0.0f, 0.0f),
				new Keyframe(0.5f, 0.75f),
				new Keyframe(0.75f, 0.875f),
				new Keyframe(0.875f, 0.9375f),
				new Keyframe(1.0f, 1.0f)
			);
			// Alpha rises from near zero to 1 over DURATION.
			m_TweenAlpha.from = 0.00001f;
			m_TweenAlpha.to = 1.0f;
			m_TweenAlpha.duration = DURATION;
			m_TweenAlpha.ResetToBeginning();
			
			// The tween starts from the rest position shifted by (fMoveX, fMoveY) and ends at the
			// rest position.
			m_TweenPosition.from.Set(orgVec3.x + fMoveX, orgVec3.y + fMoveY, orgVec3.z);
			m_TweenPosition.to = orgVec3;
			m_TweenPosition.duration = DURATION;
			m_TweenPosition.ResetToBeginning();
			
			m_delaycount = 0;
			// The order stagger delays only the position tween. With order 2 and delay 0.1, alpha
			// starts at 0.1 s and position at 0.14 s.
			m_delayTotal = delay + time + m_delay;
			m_delayAlpha = delay + m_delay;
			m_play = true;
			m_bShow = true;
			m_ShowFlg = true;
		}
		
		public override void StartHideAnim(float delay = 0f)
		{
			if(m_TweenPosition == null || m_TweenAlpha == null)
			{
				return;
			}

			float fMoveX = 0;
			float fMoveY = 0;
			Vector3 orgVec3 = m_backupPosition;
			
			int order = 0;
			switch(m_delayType)
			{
			case eUIInOutGeneralMoveDelay.Single:
				order = 0;
				break;
			case eUIInOutGeneralMoveDelay.Order1:
				order = 0;
				break;
			case eUIInOutGeneralMoveDelay.Order2:
				order = 1;
				break;
			case eUIInOutGeneralMoveDelay.Order3:
				order = 2;
				break;
			case eUIInOutGeneralMoveDelay.Order4:
				order = 3;
				break;
			case eUIInOutGeneralMoveDelay.Order5:
				order = 4;
				break;
			case eUIInOutGeneralMoveDelay.Order6:
				order = 5;
				break;
			}
			// When hiding, horizontal travel shrinks by 5 per order step while vertical travel
			// still grows by 40. Order 2 therefore gives moveX 40 and moveY 130, with the same
			// time stagger as showing.
			float moveX = BASE_MOVEX - order * 5.0f;
			float moveY = BASE_MOVEY + order * INTERVAL_Y;
			float time = BASE_TIME + order * INTERVAL_TIME;

			switch(m_origin)
			{
			case eUIInOutGeneralMoveOrigin.Top:
				fMoveX = 0;
				fMoveY = moveY;
				break;
			case eUIInOutGeneralMoveOrigin.Left:
				fMoveX = -moveX;
				fMoveY = 0;
				break;
			case eUIInOutGeneralMoveOrigin.Right:
				fMoveX = moveX;
				fMoveY = 0;
				break;
			case eUIInOutGeneralMoveOrigin.Bottom:
				fMoveX = 0;
				fMoveY = -moveY;
				break;
			case eUIInOutGeneralMoveOrigin.TopLeft:
				fMoveX = -moveX * 0.7f;
				fMoveY = moveY * 0.7f;
				break;
			case eUIInOutGeneralMoveOrigin.TopRight:
				fMoveX = moveX * 0.7f;
				fMoveY = moveY * 0.7f;
				break;
			case eUIInOutGeneralMoveOrigin.BottomLeft:
				fMoveX = -moveX * 0.7f;
				fMoveY = -moveY * 0.7f;
				break;
			case eUIInOutGeneralMoveOrigin.BottomRight:
				fMoveX = moveX * 0.7f;
				fMoveY = -moveY * 0.7f;
				break;
			}

			// Curveの設定
			m_TweenPosition.animationCurve = new AnimationCurve(
				new Keyframe(1.0f, 1.0f),
				new Keyframe(0.875f, 0.9375f),
				new Keyframe(0.75f, 0.875f),
				new Keyframe(0.5f, 0.75f),
				new Keyframe(0.0f, 0.0f)
			);
			// Alpha falls from 1 to near zero over DURATION.
			m_TweenAlpha.from = 1.0f;
			m_TweenAlpha.to = 0.00001f;
			m_TweenAlpha.duration = DURATION;
			m_TweenAlpha.ResetToBeginning();
			
			// The reverse of showing: the tween runs from the rest position out to the offset
			// position.
			m_TweenPosition.from = orgVec3;
			m_TweenPosition.to.Set(orgVec3.x + fMoveX, orgVec3.y + fMoveY, orgVec3.z);
			m_TweenPosition.duration = DURATION;
			m_TweenPosition.ResetToBeginning();
			
			m_delaycount = 0;
			m_delayTotal = delay + time + m_delay;
			m_delayAlpha = delay + m_delay;
			m_play = true;
			// Clearing m_bShow keeps TweenCallback silent after a hide; the out sound plays
			// immediately instead.
			m_bShow = false;
			m_ShowFlg = false;
			cSoundManager.GetInstance().PlaySE(m_outSE, false);
		}

	}
}
