/*
 * Remembers a scroll view's vertical position per eScrollKind across disable and enable.
 * ResetScroll snaps the view to its start, records that clip offset as the baseline, then moves by
 * the stored offset. OnDisable saves the current offset relative to that baseline into the game's
 * UI remembrance store. Nothing is saved until ResetScroll has run once, since m_IsInitialized is
 * set only there, and after each enable the next Update re-reads the baseline.
 */
using Samurai.App.Common;
using UnityEngine;

namespace Samurai.App.UICommon
{
	// CommonScrollViewController
	[AddComponentMenu(Constant.cSamuraiRootName + "/" + Constant.cUserInterfaceName + "/CommonScrollViewController")]
	public class cMbUICommonScrollViewController : aMb
	{

		[SerializeField]
		private UIScrollView	m_ScrollView;
		[SerializeField]
		private eScrollKind		m_Kind;
		private float			m_DefaultOffset;
		private bool			m_RqSaveDefaultOffset;
		private bool			m_IsInitialized;

		public UIScrollView		ScrollView { get { return m_ScrollView; } }


		// 起動時の初期処理.
		public override void Awake()
		{
			base.Awake();

			if(null == m_ScrollView){
				m_ScrollView = GetComponent<UIScrollView>();
			}
		}


		//---

		void OnEnable()
		{
			m_RqSaveDefaultOffset = true;
		}

		void OnDisable()
		{
			if( m_IsInitialized ){
				SaveRelativeOffset();
			}
		}

		void Update()
		{
			if( m_RqSaveDefaultOffset && m_IsInitialized ){
				SaveDefaultOffset();
			}
		}


		//---

		public void SaveDefaultOffset()
		{
			if(null == m_ScrollView){
				return;
			}

			m_RqSaveDefaultOffset = false;
			m_DefaultOffset       = m_ScrollView.panel.clipOffset.y;
		}

		public void SaveRelativeOffset()
		{
			cGameManager gameManager = cGameManager.GetInstance();
			if( gameManager != null ){
				float currentOffset = m_ScrollView.panel.clipOffset.y;

				// オフセットを保存.
				float offset = currentOffset - m_DefaultOffset;
				cGameParamManager paramManager = gameManager.ParamManager;
				paramManager.UIRemembrance.SetScrollOffset( m_Kind, offset );
			}
		}


		//---

		public void ResetScroll( bool recovery=true )
		{
			ResetScroll( m_ScrollView, m_Kind, recovery );
		}


		public void UpdateScroll()
		{
			UpdateScroll( m_ScrollView );
		}


		//-- 通常は使わない

		public void ResetScroll( UIScrollView view, eScrollKind kind, bool recovery=true )
		{
			if(null == view){
				return;
			}
			if( view.gameObject.activeInHierarchy == false ){
				return;
			}

			// リセット.
			view.ResetPosition();

			// オフセット復元.
			cGameManager gameManager = cGameManager.GetInstance();
			if( gameManager == null ){
				return;
			}
			cGameParamManager paramManager = gameManager.ParamManager;
			float offset = paramManager.UIRemembrance.GetScrollOffset( kind );
			// Taken after ResetPosition and before the move, so the baseline marks the reset
			// position.
			SaveDefaultOffset();
			// Skipped when recovery is off or nothing was stored. MoveRelative shifts the clip
			// offset opposite to the vector, so a stored 240 moves by -240 to land at baseline
			// plus 240.
			if( recovery && offset != 0.0f ){
				Vector3 moveVector = new Vector3( 0.0f, -offset, 0.0f );
				view.MoveRelative( moveVector );
			}
			
			// 更新.
			UpdateScroll( view );
			m_IsInitialized = true;
		}

		public static void UpdateScroll( UIScrollView view )
		{
			if(null == view){
				return;
			}

			// 再計算させる.
			view.UpdateScrollbars( true );
			// はみ出た分の調整.
			view.RestrictWithinBounds( true, false, true );
		}

	}

}
