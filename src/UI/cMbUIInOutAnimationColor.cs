/*
 * Awake finds or adds the TweenColor, hooks its finish to FinishAnim and marks the base
 * initialized, so Show takes no position backup. A delayed start waits in Update before PlayTween,
 * and IsPlaying stays true from the start call until the tween reports finished.
 */
using UnityEngine;

namespace Samurai.UI
{
	/// <summary>
	/// Colour fade over the object's TweenColor: show runs from its from colour to its to colour,
	/// hide runs back. SetProperty changes the colours and duration; SetDefaultProperty restores
	/// the ones the TweenColor had at Awake.
	/// </summary>
	[AddComponentMenu("Samurai/InOutAnimation/Color")]
	public class cMbUIInOutAnimationColor : aMbUIInOutAnimation
	{
		private TweenColor m_TweenColor;
		private Color m_DefaultFrom;
		private Color m_DefaultTo;
		private float m_DefaultDuration;
		private float m_Delay;
		private bool m_Forward;

		public override void Awake()
		{
			base.Awake();

			m_TweenColor = GetComponent<TweenColor>();
			if (m_TweenColor == null)
			{
				m_TweenColor = gameObject.AddComponent<TweenColor>();
			}
			m_TweenColor.AddOnFinished(TweenCallback);
			// Kept disabled so the tween stays still until a show or hide starts it.
			m_TweenColor.enabled = false;
			m_DefaultFrom = m_TweenColor.from;
			m_DefaultTo = m_TweenColor.to;
			m_DefaultDuration = m_TweenColor.duration;
			m_initialize = true;
		}

		public void SetProperty(Color from, Color to, float duration)
		{
			m_TweenColor.from = from;
			m_TweenColor.to = to;
			m_TweenColor.duration = duration;
		}

		public void SetDuration(float duration)
		{
			m_TweenColor.duration = duration;
		}

		public void SetDefaultProperty()
		{
			SetProperty(m_DefaultFrom, m_DefaultTo, m_DefaultDuration);
		}

		public override void StartShowAnim(float delay = 0f)
		{
			StartAnim(true, delay);
		}

		public override void StartHideAnim(float delay = 0f)
		{
			StartAnim(false, delay);
		}

		private void StartAnim(bool forward, float delay)
		{
			m_Forward = forward;
			m_Delay = delay;
			// Halts any tween still running, so a new start replaces the previous one.
			m_TweenColor.enabled = false;
			m_play = true;
			if (delay <= 0f)
			{
				PlayTween();
			}
		}

		private void PlayTween()
		{
			if (m_Forward)
			{
				// Only a show rewinds to the from colour; a hide plays backward from the current
				// colour.
				m_TweenColor.ResetToBeginning();
			}
			m_TweenColor.Play(m_Forward);
		}

		public void Update()
		{
			if (!m_play || m_Delay <= 0f)
			{
				return;
			}
			// Uses scaled time, so with a time scale of 0 a delay of 0.5 never runs out.
			m_Delay -= Time.deltaTime;
			if (m_Delay <= 0f)
			{
				PlayTween();
			}
		}

		protected override void TweenCallback()
		{
			FinishAnim();
		}
	}
}
