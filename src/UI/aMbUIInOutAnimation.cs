using UnityEngine;

namespace Samurai.UI
{
	/// <summary>
	/// Base of the show/hide animations that a prefab controller gathers in ShowInit and drives
	/// with Show and Hide. Until its first show the element waits at local z -10000, out of the
	/// cameras' range; m_backupPosition keeps its laid-out position.
	/// </summary>
	public abstract class aMbUIInOutAnimation : aMb
	{
		protected bool m_play;
		protected bool m_initialize;
		protected Vector3 m_backupPosition;
		private bool m_show;

		public bool IsInitialize
		{
			get { return m_initialize; }
		}

		public virtual bool IsPlaying
		{
			get { return m_play; }
		}

		public bool IsShow
		{
			get { return m_show; }
		}

		public abstract void StartShowAnim(float delay = 0f);
		public abstract void StartHideAnim(float delay = 0f);
		protected abstract void TweenCallback();

		public void Initialize()
		{
			if (m_initialize)
			{
				return;
			}
			m_backupPosition = transform.localPosition;
			m_initialize = true;
		}

		public void Show(float delay = 0f)
		{
			Initialize();
			m_show = true;
			StartShowAnim(delay);
		}

		public void Hide(float delay = 0f)
		{
			Initialize();
			m_show = false;
			StartHideAnim(delay);
		}

		/// <summary>
		/// For an element shown on its own, outside a prefab controller: also activates it.
		/// </summary>
		public void ShowSelf(float delay = 0f)
		{
			CSTransform.SetSafeActive(gameObject, true);
			Show(delay);
		}

		public void HideSelf(float delay = 0f)
		{
			Hide(delay);
		}

		protected bool AwakeAnchor()
		{
			m_backupPosition = transform.localPosition;
			return true;
		}

		protected void StartAnchor()
		{
			Initialize();
			if (!m_show && !m_play)
			{
				CSTransform.SetLocalZ(transform, -10000f);
			}
		}

		protected void FinishAnim()
		{
			m_play = false;
		}
	}
}
