/*
 * Runs a paged tutorial pop-up: an optional message window first, then a horizontally scrolled set
 * of up to eight pages with arrow buttons, swipes and page dots. The static execute overloads
 * check a one-time flag in the tutorial table, build the pop-up with create, run the instance
 * execute coroutine, destroy the pop-up and then set the flag. create loads the page atlas and the
 * message, item and main prefabs, and it binds each item to an enabled page. Closing stays locked
 * until the last page has been reached, except in help mode.
 */
namespace Samurai.App.Common
{
	using System.Collections;

	using UnityEngine;

	using Samurai.UI;

	public class cPrefabControllerCommonUITutorial : aPrefabController
	{
		/// <summary>
		/// Upper bound on pages; create checks page indices 0 to 7, and m_Item is sized to this
		/// value.
		/// </summary>
		private const int	ItemMax = 8;

		private cPrefabControllerHomeUITutorialItem[]		m_Item;
		private cPrefabControllerHomeUITutorialMessage		m_Message;
		private cTutorialData		m_Data;
		private UIGrid				m_Grid;
		private UIScrollView		m_ScrollView;
		private UICenterOnChild		m_CenterOnChild;
		private cMbUIControlButton			m_ButtonBackGround;
		private cMbUIControlButton			m_ButtonClose;
		private cMbUIControlButton			m_ButtonR;
		private cMbUIControlButton			m_ButtonL;
		private cMbUIControlSwipe			m_Swipe;
		private bool				m_Press = false;
		private bool				m_PressR = false;
		private bool				m_PressL = false;
		private int					m_Current = 0;
		/// <summary>
		/// Number of enabled pages; m_Item holds them packed in slots 0 to m_ItemMax-1, and later
		/// slots stay null.
		/// </summary>
		private int				m_ItemMax = 0;
		private UILabel				m_Title;

		private UIGrid				m_PointGrid;

		private GameObject			m_PointObject;

		// 閉じるのを許可する条件
		private bool				m_isEndLook = false;


		/// <summary>
		/// Set through create. In help mode the message phase is skipped, the background button
		/// closes the pop-up, and the close and back buttons work from the first page.
		/// </summary>
		private bool m_isHelpScene = false;		//大丈夫！無理でもヘルプから見れる

		//--------------------------------------------------------------
		// ＰＵＢＬＩＣ
		//--------------------------------------------------------------
		public cPrefabControllerCommonUITutorial( aSceneController parentScene ) : base(parentScene)
		{
			m_Item = new cPrefabControllerHomeUITutorialItem[ItemMax];
		}

		//-------------
		public static IEnumerator execute( aSceneController parentScene, eFirstTutorial id )
		{
			cTutorialTable tutorialTable = cGameManager.GetInstance().ParamManager.TutorialTable;

			// A tutorial already seen returns at once. The flag is set only after the tutorial has
			// run to the end, so missing or unopened data leaves it unset and the check runs again
			// on the next call.
			if( tutorialTable.getFirstTutorialFlag( id ) ) yield break;

			cTutorialData		data = tutorialTable.getFirstTutorial( id );
			if(data != null && data.IsOpen)
			{
			cPrefabControllerCommonUITutorial controller = new cPrefabControllerCommonUITutorial( parentScene );
			yield return cGameManager.StartCoroutine( controller.create(data) );
			yield return cGameManager.StartCoroutine( controller.execute() );
			controller.Destroy(true);
			tutorialTable.setFirstTutorialFlag( id, true );
		}
		}
		/// <summary>
		/// Part-tutorial variant with the same show-once flow, keyed by ePartTutorial.
		/// </summary>
		public static IEnumerator execute( aSceneController parentScene, ePartTutorial id)
		{
			cTutorialTable		tutorialTable = cGameManager.GetInstance().ParamManager.TutorialTable;

			if( tutorialTable.getPartTutorialFlag( id ) ) yield break;
			cTutorialData		data = tutorialTable.getPartTutorial( id );

			if(data != null && data.IsOpen)
			{
				cPrefabControllerCommonUITutorial controller = new cPrefabControllerCommonUITutorial( parentScene );
				yield return cGameManager.StartCoroutine( controller.create(data) );
				yield return cGameManager.StartCoroutine( controller.execute() );
				controller.Destroy(true);
				tutorialTable.setPartTutorialFlag( id, true );
			}
		}
		public static bool checkPartTutorialFlag( ePartTutorial id)
		{
			cTutorialTable		tutorialTable = cGameManager.GetInstance().ParamManager.TutorialTable;
			return tutorialTable.getPartTutorialFlag( id );
		}

		/// <summary>
		/// Loads everything before anything is shown: the page atlas first, then the message prefab
		/// only when the data has a message, then one item per enabled page. Example: if only pages
		/// 0, 2 and 5 are enabled, m_ItemMax becomes 3, and items 0 to 2 later show pages 0, 2 and
		/// 5.
		/// </summary>
		public IEnumerator create( cTutorialData data, bool help_scene = false )
		{
			m_isHelpScene =  help_scene;
			m_Data = data;
			// アトラス.
			yield return cGameManager.StartCoroutine( m_Data.loadAtlas() );

			cResourceManager rm = ParentScene.ResourceManager;

			// メッセージ.
			if( m_Data.getMessage() != null )
			{
				m_Message = new cPrefabControllerHomeUITutorialMessage( ParentScene );
				var ab = rm.Load( "UI/Common/UITutorialMessage" );
			 	while( ab.IsLoading ) { yield return null; }
				rm.InstantiatePrefabUI( ab.Object, m_Message, eLayer.Generic, string.Empty );
				ab.Unload();
			}
			// アイテム.
			var abItem = rm.Load( "UI/Common/UITutorialItem" );
		 	while( abItem.IsLoading ) { yield return null; }
			for(int i=0;i<ItemMax;i++)
			{
				if(m_Data.getPage(i))
				{
					// Items are packed by m_ItemMax rather than by page index, so gaps between
					// enabled pages leave no empty slots.
					m_Item[m_ItemMax] = new cPrefabControllerHomeUITutorialItem( ParentScene );
					rm.InstantiatePrefabUI( abItem.Object, m_Item[m_ItemMax], eLayer.Generic, string.Empty );
					m_ItemMax++;
				}
			}
			abItem.Unload();

			var abTutorial = rm.Load( "UI/Common/UITutorial" );
		 	while( abTutorial.IsLoading ) { yield return null; }
		 	rm.InstantiatePrefabUI( abTutorial.Object, this, eLayer.Generic, string.Empty );
		 	abTutorial.Unload();

			// データ設定.
			for(int i=0,page=0;i<m_ItemMax;i++,page++)
			{
				// Runs after the main prefab exists, since m_Grid, m_PointGrid and m_PointObject
				// come from its Awake. Item i shows the data's i-th enabled page.
				while(!m_Data.getPage(page)) page++;
				m_Item[i].entry( m_Grid );
				m_Item[i].setData( m_Data,page);
				AddChildPrefabController( m_Item[i] );
				// Each page gets a dot cloned from the Point object and placed in the dot grid;
				// the original is hidden afterwards.
				GameObject pointItem = (UnityEngine.GameObject)GameObject.Instantiate(m_PointObject);
				m_PointGrid.AddChild(pointItem.transform);
				pointItem.transform.localPosition = Vector3.zero;
				pointItem.transform.localScale = Vector3.one;
				m_Item[i].Point = pointItem.GetComponent<UISprite>();
			}
			CSTransform.SetSafeActive( m_PointObject, false );
			m_PointGrid.enabled = true;

			// メッセージ設定 
			if( m_Message != null )
			{
				m_Message.setData( m_Data );
			}
			// The background tap closes the pop-up only in help mode; in any other mode it takes
			// no input.
			m_ButtonBackGround.Mode = (m_isHelpScene)? eBtnInputMode.RELEASE : eBtnInputMode.NONE;
		}

		/// <summary>
		/// The items are registered as child controllers in create; this method destroys the
		/// message window and releases the atlas loaded for m_Data.
		/// </summary>
		public override void OnDestroy()
		{
			if( m_Message != null )
			{
				m_Message.Destroy(true);
			}
			if( m_Data != null )
			{
				m_Data.releaseAtlas();
				m_Data = null;
			}
		}
		
		/// <summary>
		/// Waits for initialization and any screen fade, then plays the message phase unless in
		/// help mode: show the message, play the voice if there is one, wait for its button or the
		/// back button, then hide it. With no pages, the coroutine ends there without ever showing
		/// the pop-up.
		/// </summary>
		public IEnumerator execute()
		{
			// 初期化完了まで待機.
			while( !IsInitialize ){ yield return null; }
			while( GenericUI.IsFadePlaying ){ yield return null; }


			// メッセージ表示 
			if( m_Message != null && !m_isHelpScene)
			{
				while( !m_Message.IsInitialize ){ yield return null; }
	
				m_Message.Show();
				while( m_Message.IsPlaying ){ yield return null; }
				
				// ボイス再生.
				string voice = m_Data.getVoice();
				if( voice != null )
				{
					SoundManager.PlayVoice( voice );
				}

				// 閉じるボタン押下まち
				while(true){
					yield return null;
					if(m_Message.Press || BackButton)
						break;
				}
				
				m_Message.Hide();
				// 閉じるまち
				while( m_Message.IsPlaying ){ yield return null; }
			}

			// ページが存在しない場合終了
			if( m_ItemMax <= 0 )
			{
				yield break;
			}
			Show();

			SoundManager.PlaySE("se009");

			m_Grid.Reposition();
			m_ScrollView.ResetPosition();
			m_ScrollView.InitScrollBounds( false, true );
			// 初期設定
			setCenter(0);
			// Each frame reads the press flags set in Update. The back button closes the pop-up
			// only in help mode or after the last page has been seen. Arrows move one page within
			// 0 to m_ItemMax-1. A left swipe goes to the next page and a right swipe to the
			// previous one, and the page sound plays only when such a page exists.
			while( true )
			{
				yield return null;
				if( m_Press || ( ( m_isHelpScene || m_isEndLook ) && BackButton ) )
				{
					break;
				}
				if( m_PressR && m_Current < m_ItemMax-1 )
				{
					setCenter( m_Current + 1 );
				}
				else if( m_PressL && m_Current > 0 )
				{
					setCenter( m_Current - 1 );
				}
				
				// 特殊ソフトキー出てないとき
				if( !GenericUI.IsGenericMenuShow )
				{
					if( m_Swipe.IsSwipe( eSwipeDirection.Left ) )
					{
						// Slots past m_ItemMax are null, so this test is true only when a next
						// page exists.
						if( m_Current + 1 < ItemMax && m_Item[m_Current+1] != null )
						{
							SoundManager.PlaySE("se015");
						}
						setCenter( m_Current + 1 );
					}
					else if( m_Swipe.IsSwipe( eSwipeDirection.Right ) )
					{
						if( m_Current != 0 )
						{
							SoundManager.PlaySE("se015");
						}
						setCenter( m_Current - 1 );
					}
				}
			}
			
			// Hides the pop-up and waits for the hide animation to end before the caller destroys
			// it.
			Hide();

			SoundManager.PlaySE("se003");

				// 閉じるまち
				while(IsPlaying){ yield return null ;}
		}

		/// <summary>
		/// Centers the scroll view on the given item when the index names a filled slot. An
		/// out-of-range index changes nothing but still refreshes the arrows and the close button.
		/// Reaching the last page sets m_isEndLook, which then stays set; with a single page,
		/// setCenter(0) unlocks closing at once.
		/// </summary>
		private void setCenter(int index)
		{
			if( index >= 0 && index < ItemMax && m_Item[index] != null)
			{
				m_CenterOnChild.CenterOn( m_Item[index].Object.transform );
				m_Current = index;
			
				updateTitle();
			}
			if(m_Current ==m_ItemMax-1)
				m_isEndLook = true;
			updateArrow();
			updateCloseButton();
		}

		/// <summary>
		/// Callback from UICenterOnChild, so it also runs when the player drags a page into the
		/// center. It turns the old page's dot off, finds the centered item's index, turns that
		/// page's dot on, and updates the title, arrows and close button the same way setCenter
		/// does.
		/// </summary>
		private void OnCenter( GameObject obj )
		{
			SwitchPoint(false);

			for( int i = 0; i < m_ItemMax; i ++ )
			{
				if( m_Item[i].Object == obj )
				{
					m_Current = i;
					
					updateTitle();
					break;
				}
			}
			if(m_Current ==m_ItemMax-1)
				m_isEndLook = true;

			SwitchPoint(true);
			updateArrow();

			updateCloseButton();

		}

		private void SwitchPoint(bool flag)
		{
			// page_control02 marks the current page and page_control01 marks the others.
			m_Item[m_Current].Point.spriteName = flag? "page_control02": "page_control01";
		}

		private void updateTitle()
		{
			// Appends the 1-based page position; m_Current 1 with 3 pages gives [2/3].
			m_Title.text = m_Data.getTitle() + string.Format("[{0}/{1}]",m_Current+1,m_ItemMax);
		}
		private void updateArrow()
		{
			// 右矢印
			int	r = m_Current + 1;
			// Each arrow's parent object is hidden at its end of the page range; on the first of
			// three pages, only the right arrow shows.
			bool addR = ( r < m_ItemMax );
			// 左矢印
			bool addL = ( m_Current > 0 );
			
			CSTransform.SetSafeActive( CSTransform.GetParent( m_ButtonR.gameObject ), addR );
			CSTransform.SetSafeActive( CSTransform.GetParent( m_ButtonL.gameObject ), addL );
		}
		private void updateCloseButton()
		{
			bool enableClose = m_isHelpScene || m_isEndLook;
			// The close button stays locked until the last page has been seen, unless in help
			// mode.
			m_ButtonClose.Mode = ( enableClose )? ( eBtnInputMode.RELEASE ) : ( eBtnInputMode.LOCK );
		}

		//--------------------------------------------------------------
		// Behaviour method
		//--------------------------------------------------------------
		public override void Awake()
		{
			cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>() ;
			m_Title = indexer.getGameObject( "Title" ).GetComponent<UILabel>();
			m_ButtonBackGround = indexer.getGameObject( "Button" ).GetComponent<cMbUIControlButton>();
			m_ButtonClose = indexer.getGameObject( "CloseButton" ).GetComponent<cMbUIControlButton>();
			m_ButtonR = indexer.getGameObject( "ButtonR" ).GetComponent<cMbUIControlButton>();
			m_ButtonL = indexer.getGameObject( "ButtonL" ).GetComponent<cMbUIControlButton>();
			m_Grid = indexer.getGameObject( "Grid" ).GetComponent<UIGrid>();
			m_CenterOnChild = indexer.getGameObject( "Grid" ).GetComponent<UICenterOnChild>();
			m_ScrollView = indexer.getGameObject( "ScrollView" ).GetComponent<UIScrollView>();
			// Registering OnCenter makes page changes by dragging update m_Current too.
			m_CenterOnChild.onCenter = OnCenter;

			m_PointGrid = indexer.getComponent<UIGrid>( "PointGrid" );

			m_PointObject = indexer.getGameObject( "Point" );
			m_Swipe = indexer.getComponent<cMbUIControlSwipe>( "Swipe" );

			ShowInit();
		}

		public override void Start()
		{
			// 初期化完了.
			InitializeEnd();
		}

		public override void Update()
		{
			// 初期化完了していなければ、処理をスキップ.
			if( !IsInitialize ){ return; }
			
			// 実行中.
			if( IsPlaying ){ return; }

			// Recomputed on every frame past the guards, so each flag is true only on a frame when
			// its button reports Release; execute reads the flags on its next frame.
			m_Press = ( m_ButtonBackGround.State == eBtnState.Release ) | ( m_ButtonClose.State == eBtnState.Release );
			m_PressR = ( m_ButtonR.State == eBtnState.Release );
			m_PressL = ( m_ButtonL.State == eBtnState.Release );
		}
	}
}
