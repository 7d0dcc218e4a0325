/*
 * Hands in and out transitions to a scale-animation component. It uses an existing
 * aMbUISimpleInOutBase on the object, or adds a cMbUISimpleScaleAnim with 0.075 s show and 0.1 s
 * hide. Awake moves the object to z −10000, and the first show restores the backed-up z.
 * StartShowAnim and StartHideAnim start the animation at once when the delay is zero or less;
 * otherwise Update counts the delay down and starts it. Update clears m_play once the scale
 * animation stops.
 */
using UnityEngine;

namespace Samurai.UI
{
	[AddComponentMenu("Samurai/InOutAnimation/Scale")]
	public class cMbUIInOutAnimationScale : aMbUIInOutAnimation
	{
		private aMbUISimpleInOutBase m_ScaleAnim;
		private bool m_FirstShow;
		
		private float m_delaycount;
		
		private bool m_bShow;

		public override void Awake()
		{
			base.Awake();
		
			m_backupPosition = transform.localPosition;
			m_FirstShow= false;

			if(m_ScaleAnim == null)
			{
				m_ScaleAnim = GetComponent<aMbUISimpleInOutBase>();
			}
			if(m_ScaleAnim == null)
			{
				m_ScaleAnim = gameObject.AddComponent<cMbUISimpleScaleAnim>();
				m_ScaleAnim.ShowSec = 0.075f;
				m_ScaleAnim.HideSec = 0.1f;
			}

			transform.localPosition = new Vector3(m_backupPosition.x, m_backupPosition.y, -10000);
			m_initialize = true;
		}
		
		protected override void TweenCallback()
		{}
		
		/// <summary>
		/// With a delay of zero or less, m_delaycount is not positive, so Update goes straight to
		/// polling IsPlaying.
		/// </summary>
		public override void StartShowAnim(float delay = 0)
		{
			m_delaycount = delay;
			m_bShow = true;
			m_play = true;
			if(delay <= 0)
			{
				startAnim(true);
			}
			if(m_FirstShow == false)
			{
				m_FirstShow = true;
				CSTransform.SetLocalZ(transform, m_backupPosition.z);
			}
		}
		
		public override void StartHideAnim(float delay = 0f)
		{
			m_delaycount = delay;
			m_bShow = false;
			m_play = true;
			if(delay <= 0)
			{
				startAnim(false);
			}
		}
		
		/// <summary>
		/// The component is looked up again here as well as in Awake. Forcing the opposite end
		/// state first makes each transition play in full; Show always starts from hidden.
		/// </summary>
		private void startAnim(bool show)
		{
			if(m_ScaleAnim == null)
			{
				m_ScaleAnim = GetComponent<aMbUISimpleInOutBase>();
			}
			if(m_ScaleAnim == null)
			{
				// 作る方にフォールバック
				m_ScaleAnim = gameObject.AddComponent<cMbUISimpleScaleAnim>();
				m_ScaleAnim.ShowSec = 0.075f;
				m_ScaleAnim.HideSec = 0.1f;
			}
			if(show)
			{
				m_ScaleAnim.HideForce();
				m_ScaleAnim.Show();
			}
			else
			{
				m_ScaleAnim.ShowForce();
				m_ScaleAnim.Hide();
			}
		}
		
		public void Update()
		{
			if(m_play == true)
			{
				// With a delay of 0.3, the animation starts on the frame the counter crosses zero.
				// m_play stays set until IsPlaying turns false.
				if(m_delaycount > 0)
				{
					float t = Time.deltaTime;
					m_delaycount -= t;
					if(m_delaycount <= 0)
					{
						m_delaycount = 0;
						startAnim(m_bShow);
					}
				}
				else if(m_ScaleAnim != null && m_ScaleAnim.IsPlaying == false)
				{
					m_play = false;
				}
			}
		}
	}
}
