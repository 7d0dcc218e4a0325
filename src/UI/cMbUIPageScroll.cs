using System;
using System.Collections.Generic;
using UnityEngine;
using Samurai.Sound;

namespace Samurai.UI
{
	/// <summary>
	/// ページ送りするのに便利なかもしれないクラス
	/// </summary>
	// Token: 0x0200209D RID: 8349
	public class cMbUIPageScroll : aMb
	{
		// Token: 0x0600CA66 RID: 51814 RVA: 0x000D3B7F File Offset: 0x000D1D7F
		public cMbUIPageScroll.CallBackOnChange OnChangePage
		{
			get
			{
				return this.m_OnChangePage;
			}
			set
			{
				this.m_OnChangePage = value;
			}
		}

		// Token: 0x0600CA67 RID: 51815 RVA: 0x00027753 File Offset: 0x00025953
		public int PageCount
		{
			get
			{
				// Page order is insertion order; indices shift when a page is removed.
				return this.m_PageList.Count;
			}
		}

		// Token: 0x0600CA68 RID: 51816 RVA: 0x000D3B88 File Offset: 0x000D1D88
		public GameObject GetPageObj(int index)
		{
			if (0 <= index && index < this.m_PageList.Count)
			{
				return this.m_PageList[index].PageObject;
			}
			return null;
		}

		// Token: 0x0600CA69 RID: 51817 RVA: 0x000D3BB0 File Offset: 0x000D1DB0
		public void AddPage(GameObject page_obj, string page_title_key = "")
		{
			cMbUIPageScroll.cPage item = new cMbUIPageScroll.cPage
			{
				PageTitleKey = page_title_key,
				PageObject = page_obj
			};
			this.m_PageList.Add(item);
			if (this.m_PageGrid != null)
			{
				// With a grid the page becomes a grid child and needs Reposition to be placed;
				// otherwise it is parented directly here.
				this.m_PageGrid.AddChild(item.PageObject.transform);
				return;
			}
			item.PageObject.transform.parent = base.gameObject.transform;
		}

		// Token: 0x0600CA6A RID: 51818 RVA: 0x000D3C24 File Offset: 0x000D1E24
		public void RemovePage(GameObject page_obj)
		{
			for (int i = this.m_PageList.Count - 1; i >= 0; i--)
			{
				cMbUIPageScroll.cPage page = this.m_PageList[i];
				// Only the page entry is removed; the GameObject stays in the hierarchy, and
				// m_CurrentIndex is not clamped until the next ChangePage.
				if (page.PageObject == page_obj)
				{
					this.m_PageList.Remove(page);
					return;
				}
			}
		}

		// Token: 0x0600CA6B RID: 51819 RVA: 0x000D3C74 File Offset: 0x000D1E74
		public void RemovePageAll()
		{
			this.m_PageList.Clear();
		}

		// Token: 0x0600CA6C RID: 51820 RVA: 0x00027D01 File Offset: 0x00025F01
		public int CurrentIndex
		{
			get
			{
				return this.m_CurrentIndex;
			}
		}

		// Token: 0x0600CA6D RID: 51821 RVA: 0x000D3C84 File Offset: 0x000D1E84
		public void ChangePage(int index, bool force = false)
		{
			// With no pages, the index resets to 0 and neither the refresh nor the callback is
			// called.
			if (this.m_PageList.Count == 0)
			{
				this.m_CurrentIndex = 0;
				return;
			}
			// Out-of-range indices are clamped, so calling prev on page 0 still refreshes and
			// fires the callback without playing a sound.
			if (index < 0)
			{
				index = 0;
			}
			else if (index >= this.m_PageList.Count)
			{
				index = this.m_PageList.Count - 1;
			}
			bool pageChanged = this.m_CurrentIndex != index;
			this.m_CurrentIndex = index;
			cMbUIPageScroll.cPage page = this.m_PageList[index];
			if (this.m_CenterOnChild != null)
			{
				if (force)
				{
					float springStrength = this.m_CenterOnChild.springStrength;
					// A very high spring strength makes centering effectively snap; the previous
					// strength is restored right after, which CenterOn needs to have read already.
					this.m_CenterOnChild.springStrength = 1000f;
					this.m_CenterOnChild.CenterOn(page.PageObject.transform);
					this.m_CenterOnChild.springStrength = springStrength;
				}
				else
				{
					this.m_CenterOnChild.CenterOn(page.PageObject.transform);
				}
			}
			this.refresh();
			// Forced changes are silent, so initial placement plays no page sound.
			if (pageChanged && !force)
			{
				cSoundManager instance = cSoundManager.GetInstance();
				instance.PlaySE(ePermanentlySE.se015_PageChange, false);
			}
			if (this.m_OnChangePage != null)
			{
				this.m_OnChangePage(this.m_CurrentIndex);
			}
		}

		// Token: 0x0600CA6E RID: 51822 RVA: 0x000D3D90 File Offset: 0x000D1F90
		private void refresh()
		{
			// The previous guide is shown only when there is a page before the current one (index
			// 1 or more).
			if (0 < this.m_CurrentIndex && this.m_CurrentIndex < this.m_PageList.Count)
			{
				cMbUIPageScroll.cPage prevPage = this.m_PageList[this.m_CurrentIndex - 1];
				if (this.m_PrevObject != null)
				{
					CSTransform.SetSafeActive(this.m_PrevObject, true);
				}
				if (this.m_PrevGuide != null)
				{
					this.m_PrevGuide.text = prevPage.PageTitle;
				}
			}
			else
			{
				if (this.m_PrevObject != null)
				{
					CSTransform.SetSafeActive(this.m_PrevObject, false);
				}
				if (this.m_PrevGuide != null)
				{
					this.m_PrevGuide.text = null;
				}
			}
			if (0 <= this.m_CurrentIndex && this.m_CurrentIndex < this.m_PageList.Count - 1)
			{
				cMbUIPageScroll.cPage nextPage = this.m_PageList[this.m_CurrentIndex + 1];
				if (this.m_NextObject != null)
				{
					CSTransform.SetSafeActive(this.m_NextObject, true);
				}
				if (this.m_NextGuide != null)
				{
					this.m_NextGuide.text = nextPage.PageTitle;
					// This early return skips nothing, since it is the last statement in the
					// method.
					return;
				}
			}
			else
			{
				if (this.m_NextObject != null)
				{
					CSTransform.SetSafeActive(this.m_NextObject, false);
				}
				if (this.m_NextGuide != null)
				{
					this.m_NextGuide.text = null;
				}
			}
		}

		// Token: 0x0600CA6F RID: 51823 RVA: 0x000D3EB9 File Offset: 0x000D20B9
		private void Update()
		{
			if (this.m_AutoUpdate)
			{
				this.CheckInputAndAction();
			}
		}

		// Token: 0x0600CA70 RID: 51824 RVA: 0x000D3ED0 File Offset: 0x000D20D0
		public bool CheckInputAndAction()
		{
			// Buttons are checked before swipes, and at most one page change happens per call;
			// Reset consumes the Release so it is not handled twice.
			if (this.m_PrevButton != null && this.m_PrevButton.isActiveAndEnabled && this.m_PrevButton.State == eBtnState.Release)
			{
				this.m_PrevButton.Reset();
				this.changePrev();
				return true;
			}
			if (this.m_NextButton != null && this.m_NextButton.isActiveAndEnabled && this.m_NextButton.State == eBtnState.Release)
			{
				this.m_NextButton.Reset();
				this.changeNext();
				return true;
			}
			if (this.m_Swipe != null)
			{
				eSwipeDirection prevDirection;
				eSwipeDirection nextDirection;
				// Swiping right or down goes back and swiping left or up goes forward, like
				// dragging content.
				if (this.m_Direction == ePageScrollDirection.LeftToRight)
				{
					prevDirection = eSwipeDirection.Right;
					nextDirection = eSwipeDirection.Left;
				}
				else
				{
					prevDirection = eSwipeDirection.Down;
					nextDirection = eSwipeDirection.Up;
				}
				if (this.m_Swipe.IsSwipe(prevDirection, 0))
				{
					this.changePrev();
					return true;
				}
				if (this.m_Swipe.IsSwipe(nextDirection, 0))
				{
					this.changeNext();
					return true;
				}
			}
			return false;
		}

		// Token: 0x0600CA71 RID: 51825 RVA: 0x00027D09 File Offset: 0x00025F09
		private void changePrev()
		{
			this.ChangePage(this.m_CurrentIndex - 1, false);
		}

		// Token: 0x0600CA72 RID: 51826 RVA: 0x00027D1A File Offset: 0x00025F1A
		private void changeNext()
		{
			this.ChangePage(this.m_CurrentIndex + 1, false);
		}

		// Token: 0x0600CA73 RID: 51827 RVA: 0x000D3FF4 File Offset: 0x000D21F4
		public void Reposition()
		{
			if (this.m_PageGrid == null)
			{
				return;
			}
			if (this.m_PageGrid.gameObject.activeInHierarchy)
			{
				this.m_PageGrid.Reposition();
				return;
			}
			// An inactive grid cannot lay out now, so it is flagged to reposition once it becomes
			// active.
			this.m_PageGrid.repositionNow = true;
		}

		// Token: 0x0400D863 RID: 55395
		private int m_CurrentIndex;

		// Token: 0x0400D864 RID: 55396
		[SerializeField]
		private GameObject m_PrevObject;

		// Token: 0x0400D865 RID: 55397
		[SerializeField]
		private cMbUIControlButton m_PrevButton;

		// Token: 0x0400D866 RID: 55398
		[SerializeField]
		private UILabel m_PrevGuide;

		// Token: 0x0400D867 RID: 55399
		[SerializeField]
		private GameObject m_NextObject;

		// Token: 0x0400D868 RID: 55400
		[SerializeField]
		private cMbUIControlButton m_NextButton;

		// Token: 0x0400D869 RID: 55401
		[SerializeField]
		private UILabel m_NextGuide;

		// Token: 0x0400D86A RID: 55402
		[SerializeField]
		private UIGrid m_PageGrid;

		// Token: 0x0400D86B RID: 55403
		[SerializeField]
		private UICenterOnChild m_CenterOnChild;

		// Token: 0x0400D86C RID: 55404
		[SerializeField]
		private aMbUIControlSwipe m_Swipe;

		// Token: 0x0400D86D RID: 55405
		[SerializeField]
		private ePageScrollDirection m_Direction;

		// Token: 0x0400D86E RID: 55406
		[SerializeField]
		private bool m_AutoUpdate = true;

		// Token: 0x0400D86F RID: 55407
		[SerializeField]
		private List<cMbUIPageScroll.cPage> m_PageList;

		// Token: 0x0400D870 RID: 55408
		private cMbUIPageScroll.CallBackOnChange m_OnChangePage;

		// Token: 0x0200209E RID: 8350
		[Serializable]
		private class cPage
		{
			// Token: 0x1700195A RID: 6490
			// (get) Token: 0x0600CA75 RID: 51829 RVA: 0x00027D2B File Offset: 0x00025F2B
			public string PageTitle
			{
				get
				{
					// Resolved on every access, so the title follows the current text table; an
					// empty key goes straight to the text lookup.
					return App.Text.Get(this.PageTitleKey);
				}
			}

			// Token: 0x0400D871 RID: 55409
			[SerializeField]
			public GameObject PageObject;

			// Token: 0x0400D872 RID: 55410
			[SerializeField]
			public string PageTitleKey;
		}

		// Token: 0x0200209F RID: 8351
		// (Invoke) Token: 0x0600CA77 RID: 51831
		public delegate void CallBackOnChange(int index);
	}
}
