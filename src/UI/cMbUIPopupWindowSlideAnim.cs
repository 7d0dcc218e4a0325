using UnityEngine;

namespace Samurai.UI
{
	/// <summary>
	/// [機能]
	/// ポップアップウィンドウの表示アニメーコンポーネントです
	/// </summary>
	// Token: 0x020021C6 RID: 8646
	[AddComponentMenu("Samurai/UI/cMbUIPopupWindowSlideAnim")]
	public class cMbUIPopupWindowSlideAnim : aMbUISimpleInOutBase
	{
		// Token: 0x170019F4 RID: 6644
		// (get) Token: 0x0600D261 RID: 53857 RVA: 0x000284B2 File Offset: 0x000266B2
		// (set) Token: 0x0600D262 RID: 53858 RVA: 0x000284BA File Offset: 0x000266BA
		public cMbUIPopupWindowSlideAnim.eAnimationType AnimationType
		{
			set
			{
				this.m_AnimationType = value;
				this.OnTypeChange();
			}
		}

		// Token: 0x0600D263 RID: 53859 RVA: 0x000E0B98 File Offset: 0x000DED98
		protected override void initialize()
		{
			// A negative progress means not yet initialized; the durations are set and progress
			// starts from the current alpha.
			if (this.m_Progress < 0f)
			{
				this.OnTypeChange();
				this.m_Progress = this.m_Rect.alpha;
			}
		}

		// Token: 0x0600D264 RID: 53860 RVA: 0x000284C9 File Offset: 0x000266C9
		protected override void apply()
		{
			// At exactly 0 the scale drops to 0.01 rather than 0, so the transform never collapses
			// to zero size.
			if (this.m_Progress == 0f)
			{
				this.m_Rect.alpha = 0f;
				this.setScale(0.01f);
				return;
			}
			// Scale runs from 0.75 up to 1; for example progress 0.5 gives 0.875. It is applied
			// later in OnGUI.
			this.m_Scale = 0.75f + this.m_Progress * 0.25f;
			this.m_UpdateScale = true;
		}

		// Token: 0x0600D265 RID: 53861 RVA: 0x000E0BD0 File Offset: 0x000DEDD0
		private void OnTypeChange()
		{
			if (this.m_AnimationType == cMbUIPopupWindowSlideAnim.eAnimationType.None)
			{
				this.m_ShowSec = 0f;
				this.m_HideSec = 0f;
				return;
			}
			// LeftToRight and RightToLeft leave the durations unchanged.
			if (this.m_AnimationType == cMbUIPopupWindowSlideAnim.eAnimationType.Scale)
			{
				this.m_ShowSec = 0.075f;
				this.m_HideSec = 0.1f;
			}
		}

		// Token: 0x0600D266 RID: 53862 RVA: 0x000E0C24 File Offset: 0x000DEE24
		private void OnGUI()
		{
			if (this.m_UpdateScale)
			{
				float progress = this.m_Progress;
				this.m_Rect.alpha = progress;
				this.m_UpdateScale = false;
				this.setScale(this.m_Scale);
			}
		}

		// Token: 0x0600D267 RID: 53863 RVA: 0x000E0C5C File Offset: 0x000DEE5C
		private void setScale(float scale)
		{
			Transform cachedTransform = this.m_Rect.cachedTransform;
			float x = scale;
			float y = scale;
			float z = cachedTransform.localScale.z;
			if (this.m_ScaleType == cMbUIPopupWindowSlideAnim.eScaleType.Y_Only)
			{
				// X_Only and Y_Only keep the other axis's current scale; z is always preserved.
				x = cachedTransform.localScale.x;
			}
			if (this.m_ScaleType == cMbUIPopupWindowSlideAnim.eScaleType.X_Only)
			{
				y = cachedTransform.localScale.y;
			}
			// The scale is read from m_Rect but written to this transform; they match only when
			// m_Rect sits on this object.
			this.transform.localScale = new Vector3(x, y, z);
		}

		// Token: 0x0400E08E RID: 57486
		private const float ScaleMin = 0.75f;

		// Token: 0x0400E08F RID: 57487
		private const float ScaleStopper = 0.01f;

		// Token: 0x0400E090 RID: 57488
		[SerializeField]
		private cMbUIPopupWindowSlideAnim.eScaleType m_ScaleType;

		// Token: 0x0400E091 RID: 57489
		private bool m_UpdateScale;

		// Token: 0x0400E092 RID: 57490
		[SerializeField]
		private cMbUIPopupWindowSlideAnim.eAnimationType m_AnimationType = cMbUIPopupWindowSlideAnim.eAnimationType.Scale;

		// Token: 0x0400E093 RID: 57491
		private float m_Scale = 0.01f;

		// Token: 0x020021C7 RID: 8647
		private enum eScaleType
		{
			// Token: 0x0400E095 RID: 57493
			Default,
			// Token: 0x0400E096 RID: 57494
			X_Only,
			// Token: 0x0400E097 RID: 57495
			Y_Only
		}

		// Token: 0x020021C8 RID: 8648
		public enum eAnimationType
		{
			// Token: 0x0400E099 RID: 57497
			None,
			// Token: 0x0400E09A RID: 57498
			Scale,
			// Token: 0x0400E09B RID: 57499
			LeftToRight,
			// Token: 0x0400E09C RID: 57500
			RightToLeft
		}
	}
}
