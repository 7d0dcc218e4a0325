/*
 * Scrolls a UIScrollView on the same object while one of two buttons is held. The buttons are
 * hidden when the content cannot move further that way. Start caches the button components and the
 * scroll view. Update then shows or hides the buttons each frame and scrolls by a fixed amount for
 * each held button.
 */
using UnityEngine;

namespace Samurai.UI
{
	/// <summary>
	/// [機能]
	/// ボタンを押した時にスクロールコントロールを向こうにスクロールさせるクラス
	/// </summary>
	// Token: 0x020021FA RID: 8698
	[AddComponentMenu("Samurai/UI/ScrollButton")]
	public class cMbUIScrollButton : aMb
	{
		// Token: 0x0600D3A6 RID: 54182 RVA: 0x000E1398 File Offset: 0x000DF598
		public void Start()
		{
			if (this.m_ScrollBack != null)
			{
				this.m_ButtonBack = this.m_ScrollBack.GetComponent<cMbUIControlButton>();
			}
			if (this.m_ScrollForward != null)
			{
				this.m_ButtonForward = this.m_ScrollForward.GetComponent<cMbUIControlButton>();
			}
			this.m_ScrollView = base.GetComponent<UIScrollView>();
		}

		// Token: 0x0600D3A7 RID: 54183 RVA: 0x000E13F0 File Offset: 0x000DF5F0
		public void Update()
		{
			// Both button objects and the scroll view are required; if any is missing, nothing
			// happens.
			if (this.m_ScrollForward == null || this.m_ScrollBack == null)
			{
				return;
			}
			if (this.m_ScrollView == null)
			{
				return;
			}
			this.setButtonActive();
			// Back scrolls by the negative speed. The amount is applied once per frame, so the
			// scroll rate follows the frame rate.
			this.scroll(this.m_ButtonBack, -this.m_Speed);
			this.scroll(this.m_ButtonForward, this.m_Speed);
		}

		// Token: 0x0600D3A8 RID: 54184 RVA: 0x000E144C File Offset: 0x000DF64C
		private void scroll(cMbUIControlButton button, float speed)
		{
			if (button == null)
			{
				return;
			}
			// Press, HoldOn and Hold all count as held, so scrolling continues for as long as the
			// button stays down.
			if (button.State == eBtnState.Press || button.State == eBtnState.HoldOn || button.State == eBtnState.Hold)
			{
				this.m_ScrollView.Scroll(speed);
			}
		}

		// Token: 0x0600D3A9 RID: 54185 RVA: 0x000E1480 File Offset: 0x000DF680
		private void setButtonActive()
		{
			// With Always, the buttons are left as they are and their held state is never cleared
			// here.
			if (this.m_ShowCondition == UIScrollView.ShowCondition.Always)
			{
				return;
			}
			UIPanel uipanel = this.m_ScrollView.panel;
			if (uipanel == null)
			{
				uipanel = base.GetComponent<UIPanel>();
			}
			Vector4 finalClipRegion = uipanel.finalClipRegion;
			Bounds bounds = this.m_ScrollView.bounds;
			// The clip region gives the centre in x,y and the size in z,w. A zero width falls back
			// to the full screen width, not half of it.
			float halfWidth = (finalClipRegion.z != 0f) ? (finalClipRegion.z * 0.5f) : ((float)Screen.width);
			float halfHeight = (finalClipRegion.w != 0f) ? (finalClipRegion.w * 0.5f) : ((float)Screen.height);
			if (this.m_ScrollView.canMoveHorizontally)
			{
				// With a clip centre of x = 0 and a width of 400, halfWidth is 200. Content with
				// min.x = -350 shows the back button; content with max.x = 150 hides the forward
				// button.
				if (bounds.min.x < finalClipRegion.x - halfWidth)
				{
					CSTransform.SetSafeActive(this.m_ScrollBack, true);
				}
				else
				{
					// The button state is cleared before hiding, because scroll reads State even
					// on a hidden button and would keep scrolling.
					this.m_ButtonBack.StateClear();
					CSTransform.SetSafeActive(this.m_ScrollBack, false);
				}
				if (bounds.max.x > finalClipRegion.x + halfWidth)
				{
					CSTransform.SetSafeActive(this.m_ScrollForward, true);
				}
				else
				{
					this.m_ButtonForward.StateClear();
					CSTransform.SetSafeActive(this.m_ScrollForward, false);
				}
			}
			// If the view can move both ways, this vertical check overwrites the horizontal
			// result.
			if (this.m_ScrollView.canMoveVertically)
			{
				if (bounds.min.y < finalClipRegion.y - halfHeight)
				{
					CSTransform.SetSafeActive(this.m_ScrollBack, true);
				}
				else
				{
					this.m_ButtonBack.StateClear();
					CSTransform.SetSafeActive(this.m_ScrollBack, false);
				}
				if (bounds.max.y > finalClipRegion.y + halfHeight)
				{
					CSTransform.SetSafeActive(this.m_ScrollForward, true);
				}
				else
				{
					this.m_ButtonForward.StateClear();
					CSTransform.SetSafeActive(this.m_ScrollForward, false);
				}
			}
		}

		// Token: 0x0400E18A RID: 57738
		[SerializeField]
		private GameObject m_ScrollBack;

		// Token: 0x0400E18B RID: 57739
		[SerializeField]
		private GameObject m_ScrollForward;

		// Token: 0x0400E18C RID: 57740
		[SerializeField]
		private float m_Speed = 0.1f;

		// Token: 0x0400E18D RID: 57741
		[SerializeField]
		private UIScrollView.ShowCondition m_ShowCondition = UIScrollView.ShowCondition.OnlyIfNeeded;

		// Token: 0x0400E18E RID: 57742
		private cMbUIControlButton m_ButtonBack;

		// Token: 0x0400E18F RID: 57743
		private cMbUIControlButton m_ButtonForward;

		// Token: 0x0400E190 RID: 57744
		private UIScrollView m_ScrollView;
	}
}
