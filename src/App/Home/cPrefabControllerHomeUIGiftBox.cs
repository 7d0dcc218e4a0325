/*
 * Runs the gift box screen, where the player receives gifts. create loads the screen prefab and
 * fills one thumbnail per virtual-grid slot. It then splits the box's gifts into an unreceived
 * list and a received list. execute is the main coroutine loop: it reads the button flags that
 * Update sets each frame. From there it opens the filter tabs, the receive-all and receive-one
 * dialog flows, or a scene change. After each server receive, updateList moves any gift now marked
 * Got from the unreceived list to the received list and rebuilds the grid. create must finish
 * before execute, because execute relies on the grid, the thumbnail manager and the present box
 * that create sets up.
 */
using UnityEngine;

namespace Samurai.App.Home {

	/// <summary>
	/// プレゼントBOX画面.
	/// </summary>
	public class cPrefabControllerHomeUIGiftBox : aPrefabController {

		/// <summary>
		/// Number of filter tabs, looked up as "Filter0" and "Filter1". updateList shows unreceived
		/// gifts for index 0 and received gifts for any other index.
		/// </summary>
		const int FILTER_MAX = 2;
		/// <summary>
		/// Denominator shown by SetCount. Going over it only switches the numerator to the
		/// over-limit text key; the list itself is not trimmed.
		/// </summary>
		const int COUNT_MAX = 500;

		// データ.
		private Samurai.App.Common.cPresentBox m_PresentBox;
		/// <summary>
		/// Gifts whose Got flag is false. updateList moves an entry out to m_ReceivedList once its
		/// Got flag becomes true.
		/// </summary>
		private System.Collections.ArrayList m_PresentList = new System.Collections.ArrayList();
		/// <summary>
		/// Gifts whose Got flag is true. updateList inserts moved gifts at index 0, so the ones
		/// moved last come first.
		/// </summary>
		private System.Collections.ArrayList m_ReceivedList = new System.Collections.ArrayList();

		// 画面.
		private UIScrollView m_ScrollView;
		private cMbUIVirtualGrid m_VGrid;
		private UILabel m_Count;
		private UILabel m_CountMax;

		/// <summary>
		/// サムネイル.
		/// </summary>
		private Samurai.App.Common.cPrefabControllerCommonItemThumb[] m_Thumb;

		/// <summary>
		/// サムネイル管理.
		/// </summary>
		private Samurai.App.Common.cThumbAtlasManager m_Manager;
		
		// アイテム無し.
		private GameObject m_NoItem;
		private UILabel m_NoItem_Label;

		// ガチャ選択リスト.
		private cPrefabControllerHomeUIGiftChoiceSelectList m_SelectGachaList;

		// ボタン.
		private Samurai.UI.cMbUIControlButton m_MenuButton;
		private Samurai.UI.cMbUIControlButton m_BackButton;
		private Samurai.UI.cMbUIControlButton m_OpenButton;
		/// <summary>
		/// Set by Update to whether each button is in the Release state on that frame; the execute
		/// loop reads them right after its per-frame yield.
		/// </summary>
		private bool m_MenuPress;
		private bool m_BackPress;
		private bool m_OpenPress;
		private Samurai.UI.cMbUIControlButton[] m_FilterButton;
		private Samurai.App.UICommon.cMbUICommonTabEffect[] m_FilterButtonEffect;
		private bool[] m_FilterPress;
		/// <summary>
		/// -1 means no tab is selected yet, so the first setFilter(0) call is not skipped by its
		/// same-value check.
		/// </summary>
		private int m_Filter = -1;

		// 遷移先.
		private string m_NextScene;
		private int m_Current;

		// ダイアログ.
		public class cDialogPreloader :  aAssetBundlePreloader
		{
			public override void StartLoad(cResourceManager rm)
			{
				// Starts loading the dialog bundles. execute will not leave its loop while
				// IsLoading is true, and the dialog flows wait on it before opening a dialog.
				StartLoadBinder(rm, "UI/Home", new string[]{
				                					"UIGiftCategoryItem",
				                					"UIGiftGet"
				});
			}
		}

		private cDialogPreloader m_DialogPreloader = new cDialogPreloader();

		/// <summary>
		/// Created on first use by ExecGiftLimitSellDlg, then destroyed and set back to null after
		/// each use in executeDialogOne_Confirm.
		/// </summary>
		private cPrefabControllerHomeUIGiftLimitSellDlg m_GiftLimitSellDlg;

		
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		/// <param name="parentScene">親シーン.</param>
		public cPrefabControllerHomeUIGiftBox( aSceneController parentScene ) : base(parentScene) {
			m_FilterButton = new Samurai.UI.cMbUIControlButton[ FILTER_MAX ];
			m_FilterButtonEffect = new Samurai.App.UICommon.cMbUICommonTabEffect[ FILTER_MAX ];
			m_FilterPress = new bool[ FILTER_MAX ];

			m_Filter = -1;
		}

		/// <summary>
		/// Null while the screen runs. On exit it holds the generic menu's scene name or the gift
		/// choice scene string; it stays null when the player leaves with a back button.
		/// </summary>
		public string NextScene {
			get {
				return m_NextScene;
			}
		}

		/// <summary>
		/// 生成.
		/// </summary>
		/// <returns>なし.</returns>
		public System.Collections.IEnumerator create(Samurai.App.Common.cPresentBox box)
		{
			cResourceManager rm = this.ParentScene.ResourceManager;

			// データ.
			m_PresentBox = box;

			// The asset bundle is polled once per frame until it has loaded. The fields used
			// below, such as m_VGrid, are bound in Awake from the prefab instantiated here.
			cAssetBundle ab = rm.Load("UI/Home/UIGiftBox");
			while (ab.IsLoading){
				yield return null;
			}
			rm.InstantiatePrefabUI( ab.Object , this , eLayer.UI , string.Empty );
			ab.Unload(false);

			// サムネイル生成.
			int gridItemNum = m_VGrid.GridItemMax;
			m_VGrid.CreateItems(0);
			// One thumbnail per grid slot, matched by index to GetGridItem(i) in the loop below.
			m_Thumb = new Samurai.App.Common.cPrefabControllerCommonItemThumb[ gridItemNum ];
			yield return cGameManager.StartCoroutine(
				Samurai.App.Common.cPrefabControllerCommonItemThumb.createArray(
					ParentScene,
					m_Thumb,
					eLayer.UI
					,1.0f
					,0
					,true
					)
			);
			// Each grid slot gets its own thumbnail, which is registered as a child controller.
			for( int i = 0 ; i < gridItemNum ; ++i ){
				cMbHomeUIGiftItem gridItem = m_VGrid.GetGridItem(i).GetComponent< cMbHomeUIGiftItem >();
				Samurai.App.Common.cPrefabControllerCommonItemThumb thumbItem = m_Thumb[i];
				thumbItem.setUIListItemRootEnable( false );
				gridItem.SetThumbController( thumbItem );
				thumbItem.setUnknown( false );
				thumbItem.setVerySimple();
				AddChildPrefabController( thumbItem );
			}
			
			cGameManager.StartCoroutine(m_VGrid.CoroutineMode());

			// サムネイル管理.
			m_Manager = new Samurai.App.Common.cThumbAtlasManager();
			// All thumbnails go to one manager. execute starts the manager's execute coroutine
			// without waiting on it, and waits on finish at the end.
			m_Manager.add( m_Thumb , null );

			// リストデータ.
			m_PresentList.Clear();
			m_ReceivedList.Clear();
			// Splits gifts by their Got flag. For example, a box of 5 gifts with 2 already
			// received gives 3 unreceived and 2 received.
			for( int i = 0 ; i < m_PresentBox.Count ; ++i ){
				Samurai.App.Common.cPresentItem gift = m_PresentBox.get(i);
				if( gift.Got == true ){
					m_ReceivedList.Add( gift );
				}
				else{
					m_PresentList.Add( gift );
				}
			}

			// リスト更新.
			m_VGrid.Clear();
			// The grid first shows the unreceived list, which matches filter 0 as selected by
			// execute.
			m_VGrid.SetParam(
				m_PresentList
			);
			m_VGrid.Refresh();
			m_VGrid.ResetPosition();
			m_ScrollView.ResetPosition();
			
			m_ScrollView.InitScrollBounds(false, true);
			
			// A provisional mode: it is enabled if the box holds any gift at all. execute's
			// setFilter(0) goes through updateList, which sets the real mode.
			m_OpenButton.Mode = ( m_PresentBox.Count > 0 )?( eBtnInputMode.Ok ):( eBtnInputMode.No );
			SetCount();
		}

		/// <summary>
		/// 起動時.
		/// </summary>
		/// <returns>なし.</returns>
		public override void Awake()
		{
			Samurai.UI.cMbUIControlIndexer cs = this.Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
			
			// Scroll.
			m_ScrollView = cs.getGameObject("ScrollView").GetComponent<UIScrollView>();
			m_VGrid = cs.getGameObject("VGrid").GetComponent< cMbUIVirtualGrid >();
			m_NoItem = cs.getGameObject("NoItem");
			m_NoItem_Label = cs.getComponent< UILabel >("NoItem_Label");

			// Button.
			m_MenuButton = cs.getGameObject("Menu").GetComponent<Samurai.UI.cMbUIControlButton>();
			m_BackButton = cs.getGameObject("Back").GetComponent<Samurai.UI.cMbUIControlButton>();
			m_OpenButton = cs.getGameObject("Open").GetComponent<Samurai.UI.cMbUIControlButton>();

			m_Count = cs.getGameObject("Count").GetComponent< UILabel >();
			m_CountMax = cs.getGameObject("CountMax").GetComponent< UILabel >();

			for( int i = 0 ; i < FILTER_MAX ; ++i ){
				m_FilterButton[i] = cs.getGameObject("Filter" + i).GetComponent<Samurai.UI.cMbUIControlButton>();
				m_FilterButtonEffect[i] = cs.getGameObject("Filter" + i).GetComponent< Samurai.App.UICommon.cMbUICommonTabEffect>();
				// All tab highlights start off; setFilter turns on only the selected tab.
				m_FilterButtonEffect[i].SetEnable( false );
			}

			this.ShowInit();
		}
		
		/// <summary>
		/// 開始時.
		/// </summary>
		/// <returns>なし.</returns>
		public override void Start(){
			this.InitializeEnd();
		}
		
		/// <summary>
		/// 毎フレーム.
		/// </summary>
		/// <returns>なし.</returns>
		public override void Update(){
			// While the screen is not initialized or IsPlaying is true, the press flags keep their
			// previous values.
			if( IsInitialize == false ){
				return;
			}
			if( IsPlaying == true ){
				return;
			}
			
			m_BackPress = ( m_BackButton.State == eBtnState.Release );
			m_MenuPress = ( m_MenuButton.State == eBtnState.Release );
			m_OpenPress = ( m_OpenButton.State == eBtnState.Release );
			
			for( int i = 0 ; i < FILTER_MAX ; ++i ){
				m_FilterPress[i] = ( m_FilterButton[i].State == eBtnState.Release );
			}
		}
		

		/// <summary>
		/// 実行.
		/// </summary>
		/// <returns>なし.</returns>
		public System.Collections.IEnumerator execute(){
			// Cleared so that a repeated run does not exit at once on a stale scene name.
			m_NextScene = null;

			if( m_Manager != null ){
				cGameManager.StartCoroutine(m_Manager.execute());
			}
			
			m_DialogPreloader.StartLoad(this.ResourceManager);

			// Open.
			this.Show();

			// Forced back to -1 so setFilter(0) always rebuilds the list and the Open button mode,
			// even if tab 0 was already selected.
			this.m_Filter = -1;
			this.setFilter( 0 );

			//フェードイン開始
			this.GenericUI.FadeIn( 0.0f );
			
			// キー待ち.
			while(true){
				// Yields first, so Update has refreshed the press flags before this frame's
				// checks.
				yield return null;

				// 汎用メニューを開いていたら汎用メニューのキー入力を優先する.
				if( this.GenericUI.IsGenericMenuShow ){
					// 汎用メニューから遷移するシーンがセットされていれば終了する.
					string nextSceneName = this.GenericUI.GetNextSceneName();
					if( nextSceneName != string.Empty ){
						this.m_NextScene = nextSceneName;
						break;
					}
				}
				else if( m_MenuPress == true ){
					GenericUI.ShowGenericMenu();
				}
				else if( m_OpenPress == true ){
					// reserveAll returns the number of gifts it reserved. If it reserves none, an
					// information dialog opens instead. After the dialog flow, the reservations
					// are cleared whether or not anything was received.
					if( m_PresentBox.reserveAll() > 0 ){
						yield return cGameManager.StartCoroutine(
							this.executeDialogAll()
						);
						m_PresentBox.clearReserve();
					}
					else{
						GenericUI.ShowCloseDialog( Text.Get( "HomeGiftReceive" ) , Text.Get( "HomeGiftZero" ) );
						// Blocks the loop until the information dialog closes.
						while( GenericUI.IsShowDialog == true ){
							yield return null;
						}
					}
				}
				else{
					// カテゴリー.
					for( int i = 0 ; i < FILTER_MAX ; ++i ){
						if( m_FilterPress[i] == true ){
							this.setFilter(i);
							break;
						}
					}
					
					// アイテム.
					int listcount = m_VGrid.GridItemCount;
					for( int i = 0 ; i < listcount ; ++i ){
						cMbHomeUIGiftItem item = m_VGrid.GetGridItem(i).GetComponent< cMbHomeUIGiftItem >();
						int index = item.ParamIndex;
						if( index < 0 || m_VGrid.ParamCount <= index ){
							continue;
						}
						// Pressing an item runs the single receive flow and then the quest check.
						// The break handles only one item per frame.
						if( item.Button.State == eBtnState.Release ){
							Samurai.App.Common.cPresentItem gift = (Samurai.App.Common.cPresentItem)m_VGrid.Param[index];

							// 処理.
							yield return cGameManager.StartCoroutine(this.executeDialogOne(gift));
							yield return cGameManager.StartCoroutine(this.GameManager.ParamManager.QuestOpenExec(this.ParentScene));
							break;
						}
						// The button is disabled to block repeated presses. The gift ID is passed
						// as the scene argument, and the loop exits below once preloading has
						// finished.
						if( item.SelectGachaButton.State == eBtnState.Release ){
							// ボタン無効化.
							item.SetSummonButtonCollider(false);
							
							Samurai.App.Common.cPresentItem gift = (Samurai.App.Common.cPresentItem)m_VGrid.Param[index];
							
							m_NextScene = "HomeGiftChoiceSelectList?Argument=" + gift.ID.ToString();
							break;
						}
					}
					
					// 終了.
					if( m_DialogPreloader.IsLoading == false ){
						if( m_NextScene != null ){ break; }
						if( m_BackPress == true ){ break; }
						if( BackButton   == true){ break;}
					}
				}
			}
			
			m_DialogPreloader.Release();

			// フェードアウト開始
			this.GenericUI.FadeOut( 0.0f );
			while( this.GenericUI.IsFadePlaying == true ){
				yield return null;
			}

			//元の表示リストに戻す
			m_VGrid.CoroutineModeEnd();

			// Close.
			this.Hide();
			
			// サムネイル管理終了.
			if( m_Manager != null ){
				yield return cGameManager.StartCoroutine(m_Manager.finish());
			}
		}

		public void SetCount()
		{
			// Counts only unreceived gifts. For example, 520 unreceived gifts shows
			// "CommonNumeratorOver" with 520 over a denominator of 500.
			int nowCount = m_PresentList.Count;
			int maxCount = COUNT_MAX;

			// 色
			string keystr = ( nowCount > maxCount ) ? "CommonNumeratorOver" : "CommonNumerator";

			m_Count.text = string.Format( Text.Get( keystr ) , nowCount );
			m_CountMax.text = string.Format( Text.Get( "CommonDenominator" ) , maxCount );
		}

		/// <summary>
		/// 受け取りダイアログ実行.
		/// </summary>
		/// <returns>なし.</returns>
		private System.Collections.IEnumerator executeDialogAll(){
			// プレイヤー情報.
			Samurai.App.Common.cPlayer player = this.GameManager.ParamManager.Player;
			// The level is captured before receiving, so a level-up from the received rewards can
			// be detected afterwards.
			int level_in = player.Level;

			// 待ち.
			while(m_DialogPreloader.IsLoading == true){
				yield return null;
			}
			
			cPrefabControllerHomeUIGiftCategoryGet dialog = new cPrefabControllerHomeUIGiftCategoryGet(this.ParentScene);
			// dialog.create reads the Reserve flags that reserveAll has just set.
			yield return cGameManager.StartCoroutine(dialog.create(m_PresentBox));
			yield return cGameManager.StartCoroutine(dialog.execute());
			if( dialog.Result == true ){
				// プレゼント受け取り.
				Samurai.Network.cGameServer server = this.GameManager.ParamManager.GameServer;
				// After the server call, updateList(false) moves gifts now marked Got into the
				// received list. The false argument keeps the scroll position.
				yield return cGameManager.StartCoroutine(server.getPresent(m_PresentBox));

				// プレゼント更新.
				updateList( false );
				SetCount();
			}
			// The dialog is destroyed whether it was confirmed or cancelled.
			dialog.Destroy( true );

			// プレイヤー情報.
			if( level_in != player.Level ){
				// 演出.
				Samurai.App.Field.cPrefabControllerFieldUIPlayerLevelUp lvup = new Samurai.App.Field.cPrefabControllerFieldUIPlayerLevelUp( this.ParentScene );
				yield return cGameManager.StartCoroutine(lvup.create( eLayer.UI_Over));
				yield return cGameManager.StartCoroutine(lvup.execute( player.Name , level_in , player.Level));
				lvup.Destroy( true );

				// クノちゃん同期.
				{
					Samurai.Network.cGameServer server = this.GameManager.ParamManager.GameServer;
					yield return cGameManager.StartCoroutine( server.syncKunoichiList( this.GameManager.ParamManager.Player.KunoichiList ) );
				}
				
				// お知らせをチェック.
				cGameManager cs = cGameManager.GetInstance();
				if( cs.Notice.Check() ){
					yield return cGameManager.StartCoroutine( cs.Notice.Execute() );
				}
			}
			
			//クエスト処理
			yield return cGameManager.StartCoroutine(this.GameManager.ParamManager.QuestOpenExec(this.ParentScene));
		}

		/// <summary>
		/// 受け取りダイアログ実行.
		/// </summary>
		/// <returns>なし.</returns>
		private System.Collections.IEnumerator executeDialogOne( Samurai.App.Common.cPresentItem gift ){
			if( gift == null ){
				yield break;
			}

			// 待ち.
			while(m_DialogPreloader.IsLoading == true){
				yield return null;
			}

			// 受け取り済みの場合はエラー (予約を行わせない)
			if( gift.Got == true ) {
				yield return cGameManager.StartCoroutine(executeDialogOne_Error(gift));
			} else if( gift.reserve() == true ) {
				yield return cGameManager.StartCoroutine(this.executeDialogOne_Confirm(gift));
				// The reservation is cleared once the confirm flow ends, whatever its result.
				m_PresentBox.clearReserve();
			} else {
				yield return cGameManager.StartCoroutine(executeDialogOne_Error(gift));
			}
		}

		/// <summary>
		/// Returns -1 for the listed categories, for gifts that can't be sold, and when nothing
		/// goes over the item limit. Otherwise it returns SellPrice × the overflow count. For
		/// example, a SellPrice of 100 with 3 items over the limit gives 300.
		/// </summary>
		private int GetOverSellPrice( Samurai.App.Common.cPresentItem gift ) {
			Samurai.App.Common.cPlayer player = cGameManager.GetInstance().ParamManager.Player;

			/*
			 * 特定カテゴリのプレゼントは売却価格を算出しない
			 */
			switch( gift.Category ) {
				case Samurai.App.Common.eItemCategory.Event:
				case Samurai.App.Common.eItemCategory.Mark:
				case Samurai.App.Common.eItemCategory.Weapon:
				case Samurai.App.Common.eItemCategory.Money:
				case Samurai.App.Common.eItemCategory.Samurai:
				case Samurai.App.Common.eItemCategory.Kunoichi:
				case Samurai.App.Common.eItemCategory.Gem:
				case Samurai.App.Common.eItemCategory.Point:
				case Samurai.App.Common.eItemCategory.MultiContinue:
				case Samurai.App.Common.eItemCategory.PlayerExp:
				case Samurai.App.Common.eItemCategory.Medal:
				case Samurai.App.Common.eItemCategory.PlayerLife:
				case Samurai.App.Common.eItemCategory.Rune:
				case Samurai.App.Common.eItemCategory.SoulCoin:
				case Samurai.App.Common.eItemCategory.SkillCoin:
					return -1;
				default:
					if( gift.IsSalable ) {
						int over_count = player.ItemList.getOverCount( gift.Category, gift.ID, gift.Count ); // 個数上限を超えている個数
						if( over_count > 0 ) {
							return gift.SellPrice * over_count;
						} else {
							return -1;
						}
					} else {
						return -1;
					}
			}
		}

		private System.Collections.IEnumerator ExecGiftLimitSellDlg( int price ) {
			// Built on first use, then polled until it has initialized.
			if( m_GiftLimitSellDlg == null ) {
				m_GiftLimitSellDlg = new cPrefabControllerHomeUIGiftLimitSellDlg( this.ParentScene );
				yield return cGameManager.StartCoroutine( m_GiftLimitSellDlg.Create() );
				while( m_GiftLimitSellDlg.IsInitialize == false ) {
					yield return null;
				}
			}
			// The caller reads m_GiftLimitSellDlg.Result after this finishes.
			m_GiftLimitSellDlg.SetUP( price );
			yield return cGameManager.StartCoroutine( m_GiftLimitSellDlg.execute() );
		}

		/// <summary>
		/// 受け取り確認ダイアログ実行.
		/// </summary>
		/// <returns>なし.</returns>
		private System.Collections.IEnumerator executeDialogOne_Confirm( Samurai.App.Common.cPresentItem gift ){
			// プレイヤー情報.
			Samurai.App.Common.cPlayer player = this.GameManager.ParamManager.Player;
			int level_in = player.Level;

			cPrefabControllerHomeUIGiftGet dialog = new cPrefabControllerHomeUIGiftGet(this.ParentScene);
			yield return cGameManager.StartCoroutine(dialog.create(gift,false));
			yield return cGameManager.StartCoroutine(dialog.execute());
			if( dialog.Result == true ){
				bool yes = true;

				// 売却金を確認 (超えている個数分も含めて売却できるか)
				int price_gift = GetOverSellPrice( gift );

				// A value of 0 or more means the overflow would be sold; a price of 0 is possible
				// if SellPrice is 0. If the player declines, yes becomes false and nothing is sent
				// to the server.
				if( price_gift >= 0 ) {
					yield return cGameManager.StartCoroutine( ExecGiftLimitSellDlg( price_gift ) );
					yes = m_GiftLimitSellDlg.Result;
					// Destroyed and set to null, so the next gift builds a fresh dialog.
					m_GiftLimitSellDlg.Destroy( true );
					m_GiftLimitSellDlg = null;
				}

				if( yes == true ) {
					// プレゼント受け取り.
					Samurai.Network.cGameServer server = this.GameManager.ParamManager.GameServer;
					yield return cGameManager.StartCoroutine(server.getPresent(m_PresentBox));

					// プレゼント更新.
					updateList( false );
					SetCount();
				}
			}
			dialog.Destroy( true );

			// プレイヤー情報.
			if( level_in != player.Level ){
				// 演出.
				Samurai.App.Field.cPrefabControllerFieldUIPlayerLevelUp lvup = new Samurai.App.Field.cPrefabControllerFieldUIPlayerLevelUp( this.ParentScene );
				yield return cGameManager.StartCoroutine(lvup.create( eLayer.UI_Over));
				yield return cGameManager.StartCoroutine(lvup.execute( player.Name , level_in , player.Level));
				lvup.Destroy( true );

				// クノちゃん同期.
				{
					Samurai.Network.cGameServer server = this.GameManager.ParamManager.GameServer;
					yield return cGameManager.StartCoroutine( server.syncKunoichiList( this.GameManager.ParamManager.Player.KunoichiList ) );
				}
				
				// お知らせをチェック.
				cGameManager cs = cGameManager.GetInstance();
				if( cs.Notice.Check() ){
					yield return cGameManager.StartCoroutine( cs.Notice.Execute() );
				}
			}
		}

		/// <summary>
		/// 受け取りエラーダイアログ実行.
		/// </summary>
		/// <returns>なし.</returns>
		private System.Collections.IEnumerator executeDialogOne_Error( Samurai.App.Common.cPresentItem gift ){
			// ダイアログ.
			cPrefabControllerHomeUIGiftGet dialog = new cPrefabControllerHomeUIGiftGet(this.ParentScene);
			// true selects the error mode of the receive dialog; the confirm flow passes false.
			yield return cGameManager.StartCoroutine(dialog.create(gift,true));
			yield return cGameManager.StartCoroutine(dialog.execute());
			dialog.Destroy( true );
		}


		/// <summary>
		/// フィルター変更.
		/// </summary>
		private void setFilter( int no ){
			// Selecting the same tab again does not rebuild the list.
			if( m_Filter == no ){
				return;
			}
			
			m_Filter = no;
			
			for( int i = 0 ; i < FILTER_MAX ; ++i ){
				if( m_FilterButtonEffect[i] != null ){
					// Only the selected tab is highlighted; missing effects are skipped.
					m_FilterButtonEffect[i].SetEnable( i == no );
				}
			}
			
			updateList( true );
		}

		private void setFilter_afterGet(){
			updateList( false );
		}
		
		/// <summary>
		/// リスト更新.
		/// </summary>
		private void updateList( bool resetscroll = true ){
			// Counts unreceived gifts with CanChoose set. These are left out when deciding whether
			// Open can be pressed.
			int yetcount = 0;
			
			// Got
			for( int i = m_PresentList.Count - 1 ; i >= 0 ; --i ){
				Samurai.App.Common.cPresentItem gift = (Samurai.App.Common.cPresentItem)m_PresentList[i];
				if( gift.Got == true ){
					m_PresentList.Remove( gift );
					m_ReceivedList.Insert( 0 , gift );
				}
				else if( gift.CanChoose == true ){
					yetcount++;
				}
			}
			
			System.Collections.ArrayList list = null;
			string messageNo = null;
			bool openbutton = true;
			
			// ボタン押せるか.
			if( m_Filter == 0 ){
				list = m_PresentList;
				messageNo = Text.Get( "HomeGiftNoItem_yet" );
				// Open is enabled only if some unreceived gift lacks CanChoose. For example, 3
				// unreceived gifts that all have CanChoose leave it disabled.
				openbutton = (list.Count > yetcount);
			}
			else{
				list = m_ReceivedList;
				messageNo = Text.Get( "HomeGiftNoItem_already" );
				// The received tab never enables Open.
				openbutton = false;
			}
			
			// 無い時.
			if( list.Count == 0 ){
				m_NoItem_Label.text = messageNo;
				CSTransform.SetSafeActive( m_NoItem , true );
				openbutton = false;
			}
			else{
				CSTransform.SetSafeActive( m_NoItem , false );
			}

			m_OpenButton.Mode = ( openbutton == false )?( eBtnInputMode.No ):( eBtnInputMode.Ok );
			
			// リスト更新.
			m_VGrid.Clear();
			m_VGrid.SetParam(
				list
			);
			m_VGrid.ForceUpdate();
			// The receive flows pass false so the scroll position stays where the player was.
			if( resetscroll == true ){
				m_ScrollView.ResetPosition();
			}
			m_ScrollView.UpdateScrollbars(true);
			// Pulls the view back inside the content bounds after the list may have shrunk.
			m_ScrollView.RestrictWithinBounds(true, false, true);
		}
		
	}
}
