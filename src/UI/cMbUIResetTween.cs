using UnityEngine;

namespace Samurai.UI
{
	/// <summary>
	/// [機能]
	/// 特定のタグがついているオブジェクトをkickするクラス
	/// </summary>
	// Token: 0x020021F2 RID: 8690
	[AddComponentMenu("Samurai/UI/cMbUIResetTween")]
	public class cMbUIResetTween : aMb
	{
		// Token: 0x0600D38C RID: 54156 RVA: 0x00028C44 File Offset: 0x00026E44
		private void OnEnable()
		{
			if (this.m_PlayTween == null)
			{
				// Created once and kept; it targets this object.
				this.m_PlayTween = base.gameObject.AddComponent<UIPlayTween>();
				this.m_PlayTween.tweenTarget = base.gameObject;
			}
			this.m_PlayTween.tweenGroup = this.m_TweenGroup;
			this.m_PlayTween.includeChildren = this.m_IncludeChildren;
			// The tween is reset and replayed every time the object is enabled, so the animation
			// restarts on each show.
			this.m_PlayTween.resetOnPlay = true;
			this.m_PlayTween.Play(this.m_Forward);
		}

		// Token: 0x0400E16A RID: 57706
		[SerializeField]
		private int m_TweenGroup;

		// Token: 0x0400E16B RID: 57707
		[SerializeField]
		private bool m_Forward = true;

		// Token: 0x0400E16C RID: 57708
		[SerializeField]
		private bool m_IncludeChildren;

		// Token: 0x0400E16D RID: 57709
		private UIPlayTween m_PlayTween;
	}
}
