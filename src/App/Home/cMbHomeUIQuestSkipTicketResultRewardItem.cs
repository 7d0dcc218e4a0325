/*
 * Plays a quest skip-ticket reward row. Play hides the reward objects added with AddChild, and
 * Update then reveals them one by one at a fixed interval. Each reveal plays a sound effect, and
 * once past the visible width it spring-scrolls to keep the newest item in view. Skip shortens the
 * interval, rescales the elapsed time and limits the sound to one more play. Setup moves the
 * background sprite to another panel, so OnEnable and OnDisable toggle it by hand.
 */
namespace Samurai.App.Home {
	using Samurai.UI;
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// ホーム画面のスキップ券報酬アイテムList.
	/// </summary>
	public class cMbHomeUIQuestSkipTicketResultRewardItem : aMb {
		
		[SerializeField] private UIScrollView m_ScrollView;
		[SerializeField] private UIGrid m_Grid;
		[SerializeField] private UISprite m_Bg;
		[SerializeField] private GameObject m_BgParentPanel;
		[SerializeField] private UILabel	m_QuestTitleLabel;
		[SerializeField] private SpringPanel m_SpringPanel;

		//表示間隔
		[SerializeField] private float m_IntervalTime;
		//スキップ時表示間隔
		[SerializeField] private float m_SkipIntervalTime;
		//表示域の段数
		[SerializeField] private int m_MaxColumn;
		//１回目から流すスクロール位置
		[SerializeField] private float m_FirstScrollDistance;

		[SerializeField] private cMbUIControlButton m_Button;

		private List<GameObject> m_ChildList = new List<GameObject>();


		private float m_Time;
		private Vector3 m_ScrollViewDefaultPosition;
		private bool m_Skip;
		private bool m_PlayedSkipSe;
		private bool m_IsPlaying;

		/// <summary>
		/// 再生.
		/// </summary>
		public void Play()
		{
			foreach (var obj in m_ChildList) {
				CSTransform.SetSafeActive(obj, false);
			}
			// Activated before reposition so the grid can lay out at once instead of deferring.
			CSTransform.SetSafeActive(gameObject, true);
			this.reposition();
			this.resetScroll();

			m_Time = 0;
			m_IsPlaying = true;
		}

		public bool IsPlaying {
			// False once the object is inactive in the hierarchy, even if children are still
			// hidden.
			get { return m_IsPlaying && gameObject.activeInHierarchy; }
		}
	
		/// <summary>
		/// スキップ.
		/// </summary>
		public void Skip()
		{
			m_Skip = true;
			// Rescales elapsed time to the skip interval. Example: interval 0.5, skip 0.1 and 1.2
			// s elapsed give passNum 2, and time drops by 2 × 0.4 to 0.4. With the 0.1 interval,
			// children up to index 3 then become due.
			if (m_Time > m_IntervalTime && m_IntervalTime > 0) {
				int passNum = (int)(m_Time / m_IntervalTime);
				m_Time -= passNum * (m_IntervalTime - m_SkipIntervalTime);
			}
		}

		/// <summary>
		/// 子要素の追加
		/// </summary>
		public void AddChild(GameObject obj)
		{
			CSTransform.SetParentAndResetTransform(obj, m_Grid.gameObject);
			m_ChildList.Add(obj);
		}

		public void Setup(int questIndex)
		{
			CSTransform.SetParent(m_Bg.gameObject, m_BgParentPanel);
			CSTransform.SetSafeActive(m_Bg.cachedGameObject, gameObject.activeSelf);
			// questIndex is zero-based, and the title shows it plus one.
			m_QuestTitleLabel.text = string.Format(Text.Get("HomeQuestSkipRewardItemTitle"), questIndex+1);
			this.reposition();
		}

		/// <summary>
		/// クリックされている
		/// </summary>
		/// <returns>クリック</returns>
		public bool CheckTap()
		{
			return m_Button != null && m_Button.SafeCheckTap();
		}
		
		#region Private
		
		/// <summary>
		/// 再描画.
		/// </summary>
		private void reposition() {
			if (m_Grid.gameObject.activeInHierarchy) {
				m_Grid.Reposition();
			} else {
				m_Grid.repositionNow = true;
			}
		}
		
		/// <summary>
		/// スクロール位置をリセット.
		/// </summary>
		private void resetScroll()
		{
			m_ScrollView.ResetPosition();
		}
		
		/// <summary>
		/// 子要素を表示．
		/// </summary>
		/// <param name="index">要素番号</param>
		private void showChild(int index)
		{
			CSTransform.SetSafeActive(m_ChildList[index], true);
			//SE再生、スキップ時は一回のみ再生
			if (!m_PlayedSkipSe) {
				cGameManager.GetInstance().SoundManager.PlaySE("se323", false, string.Empty, string.Empty);
			}
			if (m_Skip) {
				m_PlayedSkipSe = true;
			}

			// スキップなし時の処理
			if (!m_Skip) {
				int column = index+1;
				if (column >= m_MaxColumn && column <= m_ChildList.Count) {
					// Example: m_MaxColumn 4, cellWidth 100 and m_FirstScrollDistance 50. Index 3
					// gives -50 and no scroll, index 4 gives 50 and index 5 gives 150, each
					// measured from the position saved in Start.
					float distance = ((column - m_MaxColumn) - 1) * m_Grid.cellWidth + m_FirstScrollDistance;
					if (distance > 0) {
						Vector3 vec = m_ScrollViewDefaultPosition;
						vec.x -= distance;
						m_SpringPanel.target = vec;
						m_SpringPanel.enabled = true;
					}
				}
			}
		}
		#endregion
		
		#region システム関数
		
		/// <summary>
		/// 更新.
		/// </summary>
		public void Update() {
			if (!m_IsPlaying) {
				return;
			}

			m_Time += Time.deltaTime;
			bool isplaying = false;
			for (int i = 0; i < m_ChildList.Count; i++) {
				GameObject child = m_ChildList[i];
				if(child.activeSelf){
					continue;
				}
				float intervalTime = m_Skip ? m_SkipIntervalTime : m_IntervalTime;
				// Child i is due at interval × (i + 1); with an interval of 0.5, the third child
				// appears at 1.5 s.
				float totalTime = intervalTime * (i + 1);
				if (totalTime <= m_Time) {
					this.showChild(i);
				}
				// Playback stays on while any child is still hidden and ends on the first frame in
				// which all are shown.
				isplaying = true;
			}
			if (!isplaying) {
				m_IsPlaying = false;
			}
		}

		/// <summary>
		/// スクロールビュー移動時処理
		/// </summary>
		public void OnClipMove(UIPanel panel)
		{
			// Keeps the background's anchors following the panel as it scrolls.
			m_Bg.UpdateAnchors();
		}

		/// <summary>
		/// スクロールビューの初期位置を保持.
		/// </summary>
		public void Start()
		{
			// This saved position is the origin for every scroll target in showChild.
			m_ScrollViewDefaultPosition = m_ScrollView.transform.localPosition;
		}

		/// <summary>
		/// Enables the component.
		/// </summary>
		public void OnEnable() {
			CSTransform.SetSafeActive(m_Bg.cachedGameObject, true);
		}

		/// <summary>
		/// Disables the component.
		/// </summary>
		public void OnDisable() {
			CSTransform.SetSafeActive(m_Bg.cachedGameObject, false);
		}
		#endregion
	}
}
