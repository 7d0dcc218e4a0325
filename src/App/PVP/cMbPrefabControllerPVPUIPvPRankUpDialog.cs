/*
 * Shows a rank-up dialog with the new rank name and the reward item thumbnails, cycling through
 * the thumbnails when there is more than one. Create parents the dialog and sets the rank text.
 * SetItem moves the thumbs under the item parent, loads their atlases and shows the first one.
 * Execute blocks touches through the TouchBlock callback until the show animation ends, and keeps
 * the dialog open until the back button or onClickClose sets m_isEnd. It then hides the dialog,
 * and nothing here destroys it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Samurai.App.Common;
using Samurai.UI;
using UnityEngine;

namespace Samurai.App.PVP
{
	public class cMbPrefabControllerPVPUIPvPRankUpDialog : cMbPrefabController
	{
		[SerializeField]
		private cMbUIInOutAnimationTween	itemTweener;
		[SerializeField]
		private GameObject					itemParent;
		[SerializeField]
		private UILabel						txtRankName;

		private bool						m_isEnd;

		private bool						m_isAnimation;

		private List<cPrefabControllerCommonItemThumb>	m_thumb	= new List<cPrefabControllerCommonItemThumb>();
		private int							m_count;

		private readonly float ANIM_TIME = 1.5f;

		public override void Awake()
		{
			base.Awake();
			ShowInit();
		}

		void Update()
		{
			if (BackButton) {
				m_isEnd = true;
			}
		}

		public IEnumerator Create( Transform parent, string rank )
		{
			Transform t = transform;
			t.parent = parent;
			t.localPosition = Vector3.zero;
			t.localScale = Vector3.one;
			txtRankName.text = rank;
			yield break;
		}

		public IEnumerator SetItem( cPrefabControllerCommonItemThumb[] thumb )
		{
			foreach( var t in thumb )
			{
				t.Object.transform.parent = itemParent.transform;
				t.Object.transform.localPosition = Vector3.zero;
				t.Object.transform.localScale = Vector3.one;
				yield return StartCoroutine( t.loadAtlas() );
			}
			var item = thumb.FirstOrDefault();
			// With no thumbs the list is emptied, and Execute then shows no item.
			if (item == null) {
				m_thumb.Clear();
				m_isAnimation = false;
				yield break;
			}
			CSTransform.SetSafeActive( item.Object, true );

			m_thumb = thumb.ToList();
			// Cycling is enabled only when there are at least two thumbs.
			m_isAnimation = m_thumb.Count > 1;
		}

		public IEnumerator Execute( System.Action<bool> TouchBlock )
		{
			TouchBlock( true );

			if (m_thumb.Count > 0) m_thumb.First().Show(0.0f);
			itemTweener.Show(0.0f);
			Show( 0.0f );
			while( IsPlaying == true )
			{
				yield return null;
			}
			TouchBlock( false );

			float timer = Time.deltaTime;
			// count limits the number of switches. With 3 thumbs, count starts at 2, so the
			// display moves from thumb 0 to 1 to 2 and then stays on the last one.
			int count = m_thumb.Count - 1;
			while (!m_isEnd) {
				// Without animation this waits an extra frame on each pass. No switch can happen
				// anyway, because count is 0 or less.
				if (!m_isAnimation) {
					yield return null;
				}
				timer += Time.deltaTime;
				// アニメーション時間に達したとき
				if (timer >= ANIM_TIME && count > 0) {
					itemTweener.Hide(0.0f);
					while (IsPlaying) {
						yield return null;
					}
					m_thumb[m_count].Hide(0.0f);

					// Moves to the next thumb and wraps to 0 past the end of the list.
					m_count = ++m_count < m_thumb.Count ? m_count : 0;
					m_thumb[m_count].Show(0.0f);
					itemTweener.Show(0.0f);
					while (IsPlaying) {
						yield return null;
					}

					count--;
					// The timer restarts from one frame's delta, the same value it started from.
					timer = Time.deltaTime;
				}
				yield return null;
			}

			Hide( 0.0f );
			while( IsPlaying == true )
			{
				yield return null;
			}
		}

		public void onClickClose()
		{
			m_isEnd = true;
		}
	}
}
