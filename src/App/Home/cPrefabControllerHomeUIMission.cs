/*
 * Builds and runs the home screen's mission panel, which holds two scrollable lists, daily
 * missions and game missions, switched by a pair of tab buttons. The constructor sizes both lists
 * from the mission counts. create loads the prefabs, fills each list with only the opened missions
 * and hands out reward thumbnails from one shared pool. Awake wires up the widgets that create
 * fills. Update latches button presses each frame, and execute shows the panel and polls those
 * flags until the player picks a mission, a menu scene or back, then hides everything and leaves
 * the result in NextScene.
 */
using System.Collections;
using System.Collections.Generic;
using Samurai.UI;
using Samurai.App.Common;
using Samurai.App.UICommon;

namespace Samurai.App.Home
{
	/// <summary>
	/// ホーム画面ミッションController
	/// </summary>
	public class cPrefabControllerHomeUIMission : aPrefabController
	{
		/////////////////////////////////////////////////////////////////////////////////
		// inner class
		/////////////////////////////////////////////////////////////////////////////////

		class cMissionList
		{
			/// <summary>
			/// Number of item slots, fixed at construction from the mission count; the fill loop in
			/// create stops once this many opened missions are placed.
			/// </summary>
			public int							Count;			// ミッション数
			public UIScrollView					ScrollView;		// スクロールビュー
			public UIGrid						Grid;			// グリッド
			public UnityEngine.Collider			ScrollArea;		// スクロール領域
			/// <summary>
			/// Thumbnails assigned to this list, taken in order from the shared m_ItemThumb pool;
			/// slots beyond the number of opened missions stay null.
			/// </summary>
			public cPrefabControllerCommonItemThumb[] Thumb;	// ミッション報酬項目
			/// <summary>
			/// One controller per slot, all instantiated in create; each filled item's ID holds its
			/// mission enum value so a press can be mapped back to its scene.
			/// </summary>
			public cPrefabControllerHomeUIMissionItem[] Item;	// ミッション項目
			public cThumbAtlasManager			Manager;		// ミッション報酬項目サムネイル管理
			public cMbUIControlButton			Button;			// ミッション切り替えボタン
			/// <summary>
			/// Container that disp toggles, so only the active list is visible.
			/// </summary>
			public UnityEngine.GameObject		Object;			// ミッションリストコンテナ
			public cMbUICommonTabEffect			TabEffect;		// タブ演出

			public cMissionList( int count )
			{
				Count = count;
			}

			public void disp( bool flag )
			{
				Object.SetActive( flag );
			}
		}

		/////////////////////////////////////////////////////////////////////////////////
		// member functions
		/////////////////////////////////////////////////////////////////////////////////

		public cPrefabControllerHomeUIMission( aSceneController parentScene )
			: base( parentScene )
		{
			// These counts fix the sizes of both lists and of the shared thumbnail pool, e.g. 5
			// daily and 8 game missions give 13 thumbnails.
			int daily = GameManager.ParamManager.DailyMission.getCount();
			int game = GameManager.ParamManager.GameMission.getCount();
			m_DailyMission = new cMissionList(daily);
			m_GameMission = new cMissionList(game);
			m_ItemThumbCount = daily + game;
		}

		/// <summary>
		/// 作成
		/// </summary>
		/// <returns></returns>
		public IEnumerator create()
		{
			// サムネイル作成
			if( m_ItemThumbCount > 0 ){
				// One pool serves both lists; create hands out entries in order, daily first,
				// through the running items index.
				m_ItemThumb = new cPrefabControllerCommonItemThumb[m_ItemThumbCount];
				yield return cGameManager.StartCoroutine(
					cPrefabControllerCommonItemThumb.createArray( ParentScene, m_ItemThumb, eLayer.UI ) );
			}

			cResourceManager rm = ParentScene.ResourceManager;

			// アイテムの作成
			cAssetBundle ab = rm.Load( "UI/Home/UIMissionItem" );
			// The bundle's Object is only used after loading has finished.
			while( ab.IsLoading  ){
				yield return null;
			}
			// n is 0 for the daily list and 1 for the game list; every slot gets an instantiated
			// item even if fewer missions turn out to be opened.
			for( int n = 0; n < 2; n++ ){
				cMissionList m = (n == 0) ? m_DailyMission : m_GameMission;
				m.Thumb = new cPrefabControllerCommonItemThumb[m.Count];
				m.Item = new cPrefabControllerHomeUIMissionItem[m.Count];
				for( int i = 0; i < m.Count; i++ ){
					m.Item[i] = new cPrefabControllerHomeUIMissionItem( ParentScene );
					rm.InstantiatePrefabUI( ab.Object, m.Item[i], eLayer.UI, string.Empty );
				}
				m.Manager = new cThumbAtlasManager();
			}
			// The bundle is released only after every item has been instantiated from ab.Object.
			ab.Unload( false );

			// リストの作成
			ab = rm.Load( "UI/Home/UIMission" );
			while( ab.IsLoading ){
				yield return null;
			}
			// The lists' ScrollView, Grid and ScrollArea fields are set in Awake for this panel,
			// and the fill loops below rely on them, so the panel is instantiated first.
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI, string.Empty );
			ab.Unload( false );

			// アイテムリストの入れ替え
			int items = 0;
			{
				cDailyMission mission = GameManager.ParamManager.DailyMission;
				// i is the next free slot and n walks every daily mission enum value; they drift
				// apart once an unopened mission is skipped, e.g. with No001 closed, No002 lands
				// in slot 0.
				for( int i = 0, n = (int)eDailyMission.No001; n < (int)eDailyMission.Max; n++ ){
					eDailyMission id = (eDailyMission)n;
					if( !mission.checkOpened( id ) ){	// 解放判定
						continue;
					}
					cItem reward = mission.Reward( id );
					int val, max;
					// The returned value fills the gauge, while val and max become the shown count
					// and target.
					float power = mission.getProgress( id, out val, out max );
					// A mission is marked challengeable only when it has a scene; execute uses the
					// same getScene lookup when the row is pressed.
					bool challenge = (mission.getScene( id ) != null);
					string title = mission.getTitle( id );
					string itemName = Utility.getItemNameWithCounterSuffix( reward.Category, reward.Name, reward.ID, reward.Count );

					// Thumb設定
					m_ItemThumb[items].setItem( reward, eItemThumbType.Simple );
					// items keeps counting across both lists, so game thumbnails start where the
					// daily ones stop.
					m_DailyMission.Thumb[i] = m_ItemThumb[items++];

					// Item設定
					m_DailyMission.Item[i].ID = n;
					m_DailyMission.Item[i].setText( title, itemName );
					m_DailyMission.Item[i].setThumb( m_DailyMission.Thumb[i] );
					m_DailyMission.Item[i].setProgress( power, val, max, challenge, mission.getComplete( id ) );
					// Adds the row to the grid and makes dragging it scroll this list.
					m_DailyMission.Item[i].add( m_DailyMission.ScrollView, m_DailyMission.Grid );
					AddChildPrefabController( m_DailyMission.Item[i] );

					// Stops once every slot is filled, so further opened missions never index past
					// Item or Thumb.
					if( ++i >= m_DailyMission.Count ){
						break;
					}
				}

				// コンプリート判定
				m_IsCompDaily = SetIsCompDaily( mission, eDailyMission.No001, eDailyMission.Max );
			}
			
			// Thumb登録
			m_DailyMission.Manager.add( m_DailyMission.Thumb, m_DailyMission.ScrollArea );

			// リポジション
			m_DailyMission.Grid.Reposition();
			// After Reposition lays out the grid, the scroll view is reset to its start and its
			// bounds are recomputed for the new content.
			m_DailyMission.ScrollView.ResetPosition();
			m_DailyMission.ScrollView.InitScrollBounds( false, true );


			// Game系処理
			{
				cGameMission mission = GameManager.ParamManager.GameMission;
				// When checkAgain reports so, the game mission data is sent and awaited before any
				// progress is read below.
				if( mission.checkAgain() ){
					yield return cGameManager.StartCoroutine( mission.send() );
				}
				// Same slot-filling rules as the daily loop, drawing thumbnails from the pool
				// after the daily ones.
				for( int i = 0, n = (int)eGameMission.No001; n < (int)eGameMission.Max; n++ ){
					eGameMission id = (eGameMission)n;
					if( !mission.checkOpened( id ) ){	// 解放判定
						continue;
					}
					cItem reward = mission.Reward( id );
					int val, max;
					float power = mission.getProgress( id, out val, out max );
					bool challenge = (mission.getScene( id ) != null);
					string title = mission.getTitle( id );
					string itemName = Utility.getItemNameWithCounterSuffix( reward.Category, reward.Name, reward.ID, reward.Count );

					// Thumb設定
					m_ItemThumb[items].setItem( reward, eItemThumbType.Simple );
					m_GameMission.Thumb[i] = m_ItemThumb[items++];

					// Item設定
					m_GameMission.Item[i].ID = n;
					m_GameMission.Item[i].setText( title, itemName );
					m_GameMission.Item[i].setThumb( m_GameMission.Thumb[i] );
					m_GameMission.Item[i].setProgress( power, val, max, challenge, mission.getComplete( id ) );
					m_GameMission.Item[i].add( m_GameMission.ScrollView, m_GameMission.Grid );
					AddChildPrefabController( m_GameMission.Item[i] );

					if( ++i >= m_GameMission.Count ){
						break;
					}
				}
			}

			// Thumb登録
			m_GameMission.Manager.add( m_GameMission.Thumb, m_GameMission.ScrollArea );

			// リポジション
			m_GameMission.Grid.Reposition();
			m_GameMission.ScrollView.ResetPosition();
			m_GameMission.ScrollView.InitScrollBounds( false, true );

		}

		/// <summary>
		/// コンプリート判定
		/// </summary>
		/// <param name="mission"></param>
		/// <param name="startId"></param>
		/// <param name="endId"></param>
		/// <returns></returns>
		bool SetIsCompDaily(cDailyMission mission, eDailyMission startId, eDailyMission endId)
		{
			// Starts true, so a range with no opened mission counts as complete; the first opened
			// but incomplete mission makes it false, e.g. opened No001 complete and No002
			// incomplete gives false.
			bool result = true;
			for( eDailyMission id = startId; id < endId; id++ ){
				if( !mission.checkOpened( id ) ){	// 解放判定
					continue;
				}
				if (mission.getComplete( id ) == false) {
					result = false;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Awake関数
		/// </summary>
		public override void Awake()
		{
			// Every widget is found by name through the indexer on the panel root, with the Daily
			// and Game paths mirroring each other.
			cMbUIControlIndexer idx = Object.GetComponent<cMbUIControlIndexer>();
			m_DailyMission.ScrollView	= idx.getGameObject( "Daily/ScrollView" ).GetComponent<UIScrollView>();
			m_DailyMission.Grid			= idx.getGameObject( "Daily/ScrollView/Grid" ).GetComponent<UIGrid>();
			m_DailyMission.ScrollArea	= idx.getGameObject( "Daily/ScrollArea" ).GetComponent<UnityEngine.Collider>();
			m_DailyMission.Button		= idx.getGameObject( "DailyButton" ).GetComponent<cMbUIControlButton>();
			// The tab effect sits on the same object as its tab button.
			m_DailyMission.TabEffect	= m_DailyMission.Button.GetComponent<cMbUICommonTabEffect>();
			m_DailyMission.Object		= idx.getGameObject( "Daily" );
			m_GameMission.ScrollView	= idx.getGameObject( "Game/ScrollView" ).GetComponent<UIScrollView>();
			m_GameMission.Grid			= idx.getGameObject( "Game/ScrollView/Grid" ).GetComponent<UIGrid>();
			m_GameMission.ScrollArea	= idx.getGameObject( "Game/ScrollArea" ).GetComponent<UnityEngine.Collider>();
			m_GameMission.Button		= idx.getGameObject( "GameButton" ).GetComponent<cMbUIControlButton>();
			m_GameMission.TabEffect		= m_GameMission.Button.GetComponent<cMbUICommonTabEffect>();
			m_GameMission.Object		= idx.getGameObject( "Game" );
			m_MenuButton				= idx.getGameObject( "Menu" ).GetComponent<cMbUIControlButton>();
			m_BackButton				= idx.getGameObject( "Back" ).GetComponent<cMbUIControlButton>();

			// 表示初期化
			ShowInit();

			// タブ設定
			SetTabButton();

			// リスト切り替え
			ToggleMissionList();
		}

		/// <summary>
		/// Start関数
		/// </summary>
		public override void Start()
		{
			// 初期化終了
			InitializeEnd();
		}
			
		/// <summary>
		/// Update関数
		/// </summary>
		public override void Update()
		{
			// No presses are latched before initialization ends or while IsPlaying is set.
			if( !IsInitialize ){
				return;
			}
			if( IsPlaying ){
				return;
			}

			bool pressedChangeTab = false;
			// The Game tab is checked first, so if both tabs report a release in one frame the
			// Game list wins; HoldRelease counts for tabs but not for Menu or Back.
			if (m_GameMission.Button.State == eBtnState.Release || m_GameMission.Button.State == eBtnState.HoldRelease) {
				pressedChangeTab = true;
				m_Mode = eMissionListMode.Game;
			} else if (m_DailyMission.Button.State == eBtnState.Release || m_DailyMission.Button.State == eBtnState.HoldRelease) {
				pressedChangeTab = true;
				m_Mode = eMissionListMode.Daily;
			}
			// These flags are rewritten every frame, so execute only sees presses from the latest
			// Update.
			m_ChangePress = pressedChangeTab;
			// Back also fires on the base class's BackButton.
			m_BackPress = m_BackButton.State == eBtnState.Release || BackButton;
			m_MenuPress = m_MenuButton.State == eBtnState.Release;
		}

		/// <summary>
		/// 処理を実行
		/// </summary>
		/// <returns>The execute.</returns>
		public IEnumerator execute()
		{
			// 初期化
			m_NextScene = null;

			// サムネイル処理開始
			cGameManager.StartCoroutine( m_DailyMission.Manager.execute() );
			// Both thumbnail managers run alongside execute without being awaited; they are
			// finished at its end.
			cGameManager.StartCoroutine( m_GameMission.Manager.execute() );

			// 表示
			Show();

			// インジゲーター演出
			GenericUI.FadeIn();

			// お知らせ表示の確認
			if( GameManager.Notice.Check() ){
				yield return cGameManager.StartCoroutine( GameManager.Notice.Execute() );
			}

			// 入力処理待ち
			while( true ){
				// Yielding first means each pass reads flags latched by the latest Update.
				yield return null;
				if( GenericUI.IsGenericMenuShow ){
					// メニューが表示されている
					string scene = GenericUI.GetNextSceneName();
					// An empty name means the menu has not chosen a scene yet, so waiting
					// continues.
					if( scene != string.Empty ){
						m_NextScene = scene;
						break;
					}
				} else if( m_MenuPress ){
					// メニューを表示
					GenericUI.ShowGenericMenu();
				} else {
					// ミッションから該当のシーンへ
					if( m_Mode == eMissionListMode.Daily ){
						// Only the visible list's items are checked; the first pressed item's
						// stored ID is cast back to its mission enum to look up the scene.
						foreach( cPrefabControllerHomeUIMissionItem item in m_DailyMission.Item ){
							if( item.Press ){
								m_NextScene = GameManager.ParamManager.DailyMission.getScene( (eDailyMission)item.ID );
								break;
							}
						}
					} else {
						foreach( cPrefabControllerHomeUIMissionItem item in m_GameMission.Item ){
							if( item.Press ){
								m_NextScene = GameManager.ParamManager.GameMission.getScene( (eGameMission)item.ID );
								break;
							}
						}
					}
					// A chosen scene ends the loop before tab or back handling is considered.
					if( m_NextScene != null ){
						break;
					}
					// タブ切り替え
					if( m_ChangePress ){
						// Tab visuals and the visible list both follow m_Mode, which Update has
						// already set.
						SetTabButton();
						ToggleMissionList();
					}
					// 戻るボタン
					if( m_BackPress ){
						// Leaving by back keeps m_NextScene null.
						break;
					}
				}
			}
			// インジゲーター演出
			GenericUI.FadeOut();
			// The panel is hidden only after the fade-out finishes.
			while( GenericUI.IsFadePlaying ){
				yield return null;
			}

			// 非表示
			Hide();

			// サムネイル処理終了
			yield return cGameManager.StartCoroutine( m_DailyMission.Manager.finish() );
			// The two thumbnail managers are finished one after the other before execute
			// completes.
			yield return cGameManager.StartCoroutine( m_GameMission.Manager.finish() );
		}

		/// <summary>
		/// タブ設定
		/// </summary>
		public void SetTabButton()
		{
			// Enables the tab effect for the current mode and disables the other; a mode other
			// than Daily or Game changes nothing.
			switch( m_Mode ){
			case eMissionListMode.Daily:
				m_DailyMission.TabEffect.SetEnable( true );
				m_GameMission.TabEffect.SetEnable( false );
				break;
			case eMissionListMode.Game:
				m_DailyMission.TabEffect.SetEnable( false );
				m_GameMission.TabEffect.SetEnable( true );
				break;
			}
		}

		/// <summary>
		/// ミッションリストの表示切り替え
		/// </summary>
		public void ToggleMissionList()
		{
			// Shows only the list for m_Mode; called from Awake and on each tab change.
			switch( m_Mode ){
			case eMissionListMode.Daily:
				m_DailyMission.disp( true );
				m_GameMission.disp( false );
				break;
			case eMissionListMode.Game:
				m_DailyMission.disp( false );
				m_GameMission.disp( true );
				break;
			}
		}
			
		/////////////////////////////////////////////////////////////////////////////////
		// member variables
		/////////////////////////////////////////////////////////////////////////////////

		// 定数
		private const int					Count = 2;
		private cMissionList				m_DailyMission;		// デイリーミッション
		private cMissionList				m_GameMission;		// ゲームミッション
		/// <summary>
		/// Current tab, written by Update on a tab release and read by SetTabButton,
		/// ToggleMissionList and execute.
		/// </summary>
		private eMissionListMode			m_Mode;				// リスト切り替えモード
		private cMbUIControlButton			m_MenuButton;		// メニューボタン
		private cMbUIControlButton			m_BackButton;		// 戻るボタン
		/// <summary>
		/// These three flags are latched by Update each frame.
		/// </summary>
		private bool						m_MenuPress;		// メニューボタン押下許可
		private bool						m_BackPress;		// 戻るボタン押下許可
		private bool						m_ChangePress;	// タブ切り替え押下許可

		/// <summary>
		/// True when every opened daily mission is complete; computed once in create.
		/// </summary>
		public bool IsCompDaily { get { return m_IsCompDaily; } }
		private bool						m_IsCompDaily;

		/// <summary>
		/// Stays null when the total mission count is zero, because create then skips building it.
		/// </summary>
		private cPrefabControllerCommonItemThumb[] m_ItemThumb;	// サムネイル
		private int							m_ItemThumbCount;	// サムネイル数
		/// <summary>
		/// Set by execute to the chosen scene name, or left null when the panel is closed with
		/// back.
		/// </summary>
		private	string						m_NextScene;		// 次のシーン
		public string NextScene { get { return m_NextScene; } }
	}
}
