/*
 * Holds a scrollable log window. Entry gives each log line the scroll view, grid and view-area
 * collider, adds it as a child controller and counts it. Reset lays out the grid again and
 * rebuilds the scroll position. ResetScrollValue moves the scroll bar to one end depending on
 * whether the lines overflow the panel. Releasing the close button hides the window.
 */
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Common
{
	public class cPrefabControllerCommonDemo2DLog : aPrefabController
	{
		// ボタンコン
		cMbUIControlButton	m_CloseButton;

		// UI.
		UIPanel			m_Panel;
		UIScrollView	m_View;
		UIScrollBar		m_Bar;
		UIGrid			m_Grid;
		/// <summary>
		/// This counts the entries added through Entry, and nothing in this class decreases it.
		/// </summary>
		int				m_ChildCount;

		Collider		m_ViewArea;

		public cPrefabControllerCommonDemo2DLog(aSceneController parentScene) : base(parentScene) {
		}
		public override void Awake()
		{
			var indexer = Object.GetComponent<cMbUIControlIndexer>();
			m_CloseButton = indexer.getGameObject("CloseButton").GetComponent<cMbUIControlButton>();
			m_View = indexer.getGameObject("ScrollView").GetComponent<UIScrollView>();
			m_Panel = indexer.getGameObject("ScrollView").GetComponent<UIPanel>();
			m_Bar = indexer.getGameObject("ScrollBar").GetComponent<UIScrollBar>();
			m_Grid = indexer.getGameObject("Grid").GetComponent<UIGrid>();
			m_ViewArea = indexer.getGameObject("ViewArea").GetComponent<BoxCollider>();
			ShowInit();
		}
		/// <summary>
		/// 初期化処理
		/// </summary>
		public override void Start()
		{
			InitializeEnd();
		}
		
		/// <summary>
		/// 更新処理
		/// </summary>
		public override void Update()
		{
			if (IsInitialize == false)
			{
				return;
			}
			
			if (IsPlaying)
			{
				return;
			}
			if(m_CloseButton.State==eBtnState.Release){
				Hide (0);
			}
		}
		// グリッドとスクロールリセット.
		public void Reset()
		{
			// グリッドを再構築.
			m_Grid.Reposition();
			// スクロール済ならリセット.
            // リビルド.
			m_View.ResetPosition();
			m_View.InitScrollBounds(false,true);
        }
		// ログエントリ.
		public void Entry(cPrefabControllerCommonDemo2DLogOne child)
		{
			child.Entry(m_View,m_Grid,m_ViewArea);
			this.AddChildPrefabController(child);
			m_ChildCount++;
		}
		public void ResetScrollValue()
		{
			// For example, a panel 300 high with 50-high cells shows 6 rows. Six or more entries
			// set the bar to 1, otherwise it is set to 0.
			float visibleItems = m_Panel.height/m_Grid.cellHeight;
			if(m_ChildCount >= visibleItems){
				m_Bar.value=1.0f;
			}else{
				m_Bar.value=0.0f;
			}
		}
	}
}
