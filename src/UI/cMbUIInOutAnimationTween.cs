using System.Collections;
using UnityEngine;

namespace Samurai.UI
{
	/// <summary>
	/// Plays the NGUI tweens of one tween group on this object and its active children, and reports
	/// playing until all of them have ended. Show plays m_ShowGroup, Hide plays m_HideGroup.
	/// Children that carry their own in/out animation keep their tweens to themselves.
	/// </summary>
	[AddComponentMenu("Samurai/InOutAnimation/Tween")]
	public class cMbUIInOutAnimationTween : aMbUIInOutAnimation
	{
		[SerializeField]
		public int m_ShowGroup = 0;
		[SerializeField]
		public int m_HideGroup = 1;

		private cInOutTweenMonitor m_Monitor;
		private System.Action m_OnFinished;
		private int m_DelayGroup;
		private float m_Delay;
		private bool m_Delaying;

		/// <summary>
		/// Longest wait of PlayShowGroupSync in seconds; 0 waits for the tweens however long they
		/// take.
		/// </summary>
		public float TimeOut { get; set; }

		public override bool IsPlaying
		{
			get
			{
				CheckFinished();
				return m_play;
			}
		}

		/// <summary>
		/// setEnd jumps every tween of the group to its end at once instead of playing it.
		/// </summary>
		public void Play(int group = 0, System.Action onFinished = null, bool setEnd = false, bool reset = true)
		{
			m_Delaying = false;
			m_Monitor = new cInOutTweenMonitor(gameObject);
			foreach (UITweener tweener in GetComponentsInChildren<UITweener>())
			{
				if (tweener.tweenGroup != group)
				{
					continue;
				}
				aMbUIInOutAnimation owner = tweener.GetComponent<aMbUIInOutAnimation>();
				if (owner != null && owner != this)
				{
					continue;
				}
				m_Monitor.attach(tweener);
			}
			m_OnFinished = onFinished;
			m_play = true;
			if (setEnd)
			{
				m_Monitor.stop();
			}
			else
			{
				m_Monitor.play(reset);
			}
			CheckFinished();
		}

		public IEnumerator PlayShowGroupSync(System.Action callback, float delay)
		{
			Show(delay);
			float elapsed = 0f;
			while (IsPlaying)
			{
				if (TimeOut > 0f && elapsed >= TimeOut)
				{
					m_Delaying = false;
					if (m_Monitor != null)
					{
						m_Monitor.stop();
					}
					CheckFinished();
					break;
				}
				elapsed += Time.deltaTime;
				yield return null;
			}
			if (callback != null)
			{
				callback();
			}
		}

		public override void StartShowAnim(float delay = 0f)
		{
			StartGroup(m_ShowGroup, delay);
		}

		public override void StartHideAnim(float delay = 0f)
		{
			StartGroup(m_HideGroup, delay);
		}

		private void StartGroup(int group, float delay)
		{
			if (delay <= 0f)
			{
				Play(group);
				return;
			}
			m_DelayGroup = group;
			m_Delay = delay;
			m_Delaying = true;
			m_play = true;
		}

		public void Update()
		{
			if (m_Delaying)
			{
				m_Delay -= Time.deltaTime;
				if (m_Delay <= 0f)
				{
					Play(m_DelayGroup);
				}
				return;
			}
			CheckFinished();
		}

		protected override void TweenCallback()
		{
			CheckFinished();
		}

		private void CheckFinished()
		{
			if (!m_play || m_Delaying || m_Monitor == null || !m_Monitor.isFinished())
			{
				return;
			}
			FinishAnim();
			System.Action onFinished = m_OnFinished;
			m_OnFinished = null;
			if (onFinished != null)
			{
				onFinished();
			}
		}
	}
}
