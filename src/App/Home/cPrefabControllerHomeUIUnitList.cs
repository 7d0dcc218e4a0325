/*
 * Runs the home-screen unit list: a scrollable grid of samurai with two tabs (Samurai and
 * Material), a sort dialog, and sell and disassembly modes that collect a selection and send it to
 * the server. Execute builds everything in order (Create, then CreateSamObj), then runs ExecPhase
 * until the phase becomes Exit, then tears the thumbnails down. Update polls the buttons every
 * frame and writes m_Phase, m_TargetIndex and m_RqExit; the ExecPhase coroutine reads those and
 * does the work, so input and actions meet only through these fields. Selections live in
 * m_SellSelected or m_DisassemblySelected, capped by MaxSelect on the total count, and the price
 * fields are recomputed from them after every change.
 */
namespace Samurai.App.Home
{
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using Samurai.UI;
	using Generic;
	using Network;
	// サムライベース
	public class cPrefabControllerHomeUIUnitList : aPrefabController
	{
		/// <summary>
		/// Cap on the summed count of a selection list. isSelectable, noticeMax and both select
		/// coroutines compare each list's total against it.
		/// </summary>
		private const int MaxSelect = 99;

		/// <summary>
		/// Absolute bottom anchor of the list widget in normal mode. termSellMode and
		/// termDisassemblyMode restore it.
		/// </summary>
		private const int ThumbsListBottomAnchor = 70;
		/// <summary>
		/// Bottom anchor applied by resizeListView when sell or disassembly mode starts.
		/// </summary>
		private const int SellThumbsListBottomAnchor = 150;
		private const float m_ScrollSpeed = 1f;
		//----------------------------------------------------
		//
		// 内部変数
		//
		//----------------------------------------------------
		string[]					m_tblname = new string[]
		{
			null,
			"Sort",
			"Scroll View",
			"Grid",
			"Scroll Drag",
			"SortInfo",
			"Count",
			"CountMax",
		};
		/// <summary>
		/// Each value indexes both m_Obj and the parallel m_tblname table. None sits at 0 to match
		/// that table's null entry, which is why Awake's lookup loop starts at 1.
		/// </summary>
		enum eObj
		{
			None,
			Sort,
			View,
			Grid,
			Drug,
			SortTxt,
			CntTxt,
			CntMaxTxt,
			Max,
		}

		/// <summary>
		/// Filled by Awake from the indexer by name. Slot 0 (None) is never filled, and Component
		/// returns null for it before reading the array.
		/// </summary>
		UnityEngine.GameObject[]	m_Obj = new UnityEngine.GameObject[(int)eObj.Max];

		//Update内でのシーケンス
		enum ePhase
		{
			/// <summary>
			/// Idle. ExecPhase does nothing for it but wait a frame, and checkButton only scans
			/// cells while the phase is still None after the sell-panel checks.
			/// </summary>
			None,
			Init,
			Select,
			Detail,
			Exit,
			StatusDetail,

			InitSell,
			SelectSell,
			ExitSell,
			ClearSell,
			ExecSell,

			Sort,

			InitDisassembly,
			SelectDisassembly,
			ExitDisassembly,
			ClearDisassembly,
			ExecDisassembly,
		}

		/// <summary>
		/// Used as the index into m_SelectTypeButton and m_SelectListItemParam. Max is the tab
		/// count.
		/// </summary>
		public enum eSelectType
		{
			Samurai,
			Material,

			Max
		}

		/// <summary>
		/// Tab label colours used by SelectTypeButtonEnable: full yellow while tabs are usable,
		/// darker while a sell or disassembly mode has them locked.
		/// </summary>
		private readonly UnityEngine.Color SelectLabelColor = new UnityEngine.Color( 1.0f, 1.0f, 0.0f );
		private readonly UnityEngine.Color SelectLabelGrayColor = new UnityEngine.Color( 0.4f, 0.4f, 0.0f );

		/// <summary>
		/// Widgets of one tab, looked up in Awake under names built as "Btn" + "Samurai" or
		/// "Material" + a suffix.
		/// </summary>
		class cSelectTypeButton
		{
			public cMbUIControlButton				m_Button;
			public UISprite							m_Sprite;
			public UISprite							m_Select;
			public UILabel							m_SelectLabel;
			public Samurai.App.UICommon.cMbUICommonTabEffect	m_Effect;
		}
		private cSelectTypeButton[]					m_SelectTypeButton = new cSelectTypeButton[(int)eSelectType.Max];


		/// <summary>
		/// After SelectTypeButton runs, this refers to one of the two lists in
		/// m_SelectListItemParam rather than a copy, so changes made through it change that tab's
		/// list. Until then it is a separate empty list.
		/// </summary>
		System.Collections.ArrayList				m_ListItemParam = new System.Collections.ArrayList();
		/// <summary>
		/// One list per tab, in eSelectType order. UpdateSelectListItemParam fills them from the
		/// player's samurai, split by HasMatrial.
		/// </summary>
		System.Collections.ArrayList[] m_SelectListItemParam = new System.Collections.ArrayList[]{
			new System.Collections.ArrayList(),
			new System.Collections.ArrayList(),
		};

		Samurai.App.Common.cThumbAtlasManager		m_ThumbManager;
		cSceneControllerHomeUnitGrowthDetail		m_ParentScene;
		cPrefabControllerHomeUIUnitSamuraiSell m_Sell;
		Samurai.App.Common.cPrefabControllerCommonUISortDialog m_SortDialog;

		Samurai.UI.cMbUIControlIndexer				m_Indexer;	
		Samurai.App.Common.cPlayer					m_Player;

		/// <summary>
		/// Written from Update by checkButton and checkExit, and read and usually reset to None by
		/// the ExecPhase coroutine.
		/// </summary>
		ePhase										m_Phase;
		
		cPrefabControllerHomeUICellItem[]			m_ThumbItems;
		
		/// <summary>
		/// Index into m_ListItemParam of the cell last tapped or long-pressed; -1 means none. The
		/// Samurai property reads it.
		/// </summary>
		int											m_TargetIndex;
		
		Samurai.App.UICommon.cMbUICommonScrollViewController m_ScrollController;
		cMbUIVirtualGrid					m_VGrid;

		cMbUIControlButton					m_BtnSort;

		UnityEngine.GameObject				m_CountBase;
		UnityEngine.GameObject				m_NoMaterialBase;
		UIWidget							m_ListWidget;

		/// <summary>
		/// Set by RequestExit and consumed on the next Update that is not blocked by a dialog.
		/// </summary>
		private	bool						m_RqExit;
		
		/// <summary>
		/// Gates cell input in checkButton. It is set at the end of Create and cleared when Execute
		/// starts teardown.
		/// </summary>
		private	bool						m_ItemOk;
		/// <summary>
		/// True only while checkInputThumbs walks the grid. Execute waits for it to be false before
		/// releasing thumbnails.
		/// </summary>
		private	bool						m_Lock;
		/// <summary>
		/// While true, Update skips both checkButton and checkExit, so no new phase or exit can be
		/// requested.
		/// </summary>
		private bool m_IsShowDialog;

		/// <summary>
		/// At most one of these two flags is meant to be set at a time. checkButton accepts exec
		/// and clear only for the mode whose flag is set, and checkExit uses them to pick the exit
		/// phase.
		/// </summary>
		private bool m_IsSellMode;
		private bool m_IsDisassemblyMode;

		// 売却情報
		private class cSelectSellInfo
		{
			/// <summary>
			/// One selected list entry and how many of it are selected. On the Samurai tab count is
			/// always 1; on the Material tab it comes from the slider.
			/// </summary>
			public Samurai.App.Common.cSamurai samurai;
			public int count;

			public cSelectSellInfo( Samurai.App.Common.cSamurai samurai, int count )
			{
				this.samurai = samurai;
				this.count = count;
			}
		}
		/// <summary>
		/// The summed count is the number of units to sell. m_SellPrice is kept equal to the sum of
		/// SellPrice times count.
		/// </summary>
		private List< cSelectSellInfo > m_SellSelected = new List< cSelectSellInfo >();
		private int m_SellPrice;

		private class cSelectDisassemblyInfo
		{
			public Samurai.App.Common.cSamurai samurai;
			public int count;

			public cSelectDisassemblyInfo( Samurai.App.Common.cSamurai samurai, int count )
			{
				this.samurai = samurai;
				this.count = count;
			}
		}
		/// <summary>
		/// Entries are always added with count 1 by selectDisassembly. m_SkillCoinPrice is the sum
		/// of DisassemblySkillCoinPrice times count.
		/// </summary>
		private List< cSelectDisassemblyInfo > m_DisassemblySelected = new List< cSelectDisassemblyInfo >();
		private int m_SkillCoinPrice;


		/// <summary>
		/// Replaced whenever the tab changes. Its SortScene decides which tab list ApplySort sorts.
		/// </summary>
		private cSamuraiSortManager m_SamuraiSortManager;


		/// <summary>
		/// Created on the first Material-tab sell selection and reused after that.
		/// </summary>
		private Samurai.App.Common.cPrefabControllerCommonSliderSelect m_SliderSelect;
		
		//----------------------------------------------------
		//
		// public関数
		//
		//----------------------------------------------------
 		public cPrefabControllerHomeUIUnitList(aSceneController parentScene)
			:base(parentScene)
		{
			// The parent scene must be a cSceneControllerHomeUnitGrowthDetail; any other type
			// makes this cast throw.
			m_ParentScene = (cSceneControllerHomeUnitGrowthDetail)ParentScene;
			this.m_Player		= cGameManager.GetInstance().ParamManager.Player;
		}
		
		// 初期化
		public override void Awake()
		{
			m_RqExit = false;
			m_IsShowDialog = false;

			// The sort scene follows the tab remembered in ParamManager.UnitSelectType, so the
			// first sort matches the tab CreateSamObj later selects.
			if( GameManager.ParamManager.UnitSelectType == eSelectType.Material ){ 
				m_SamuraiSortManager = new cSamuraiSortManager( global::Samurai.App.Common.cSamuraiSortComparer.eSortScene.MaterialSamuraiList );
			} else {
				m_SamuraiSortManager = new cSamuraiSortManager( global::Samurai.App.Common.cSamuraiSortComparer.eSortScene.SamuraiList );
			}
			
			m_Indexer = Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
			// Starts at 1 because slot 0 (None) has a null name.
			for( int i = 1; i < (int)eObj.Max; i++ )
			{
				m_Obj[i] = m_Indexer.getGameObject( m_tblname[i] );
			}
			
			m_ScrollController = m_Indexer.getComponent<Samurai.App.UICommon.cMbUICommonScrollViewController>( "mbScrollViewController" );
			m_VGrid = Component<cMbUIVirtualGrid>( eObj.Grid );

			m_Phase = ePhase.Init;

			Label( eObj.SortTxt ).text = m_SamuraiSortManager.SortText;
			
			m_BtnSort = m_Obj[(int)eObj.Sort].GetComponent<cMbUIControlButton>();
			
			// Index 0 maps to "Samurai" and every other index to "Material"; with Max equal to 2
			// these are the only two tabs.
			for( int i = 0; i < m_SelectTypeButton.Length; i++ ){
				var type_name = i == (int)eSelectType.Samurai ? "Samurai" : "Material";
				m_SelectTypeButton[i] = new cSelectTypeButton();
				m_SelectTypeButton[i].m_Button			= m_Indexer.getComponent<cMbUIControlButton>( string.Format( "Btn{0}", type_name ) );
				m_SelectTypeButton[i].m_Sprite			= m_Indexer.getComponent<UISprite>( string.Format( "Btn{0}Sprite", type_name ) );
				m_SelectTypeButton[i].m_Select			= m_Indexer.getComponent<UISprite>( string.Format( "Btn{0}Select", type_name ) );
				m_SelectTypeButton[i].m_SelectLabel		= m_Indexer.getComponent<UILabel>( string.Format( "Btn{0}SelectLabel", type_name ) );
				m_SelectTypeButton[i].m_Effect			= m_SelectTypeButton[i].m_Button.GetComponent<Samurai.App.UICommon.cMbUICommonTabEffect>();
				// All tab effects start off. SelectTypeButton later enables only the effect of the
				// chosen tab.
				m_SelectTypeButton[i].m_Effect.SetEnable( false );
			}
			
			m_CountBase       = m_Indexer.getGameObject( "CountBase" );
			m_NoMaterialBase  = m_Indexer.getGameObject( "NoMaterialBase" );
			
			if( m_BtnSort == null ){
				UnityEngine.Debug.Log( "XXXXXXXXXXX" );
			}
			
			m_ListWidget = m_Indexer.getComponent<UIWidget>( "List" );
			
			// 初期化イメージを表示
			ShowInit();
		}
		
		/// <summary>
		/// Returns null for None. For any other value it reads m_Obj, so it only works after Awake
		/// has filled the array.
		/// </summary>
		T Component<T>( eObj obj ) where T: UnityEngine.MonoBehaviour
		{
			if( obj == eObj.None ){ return null; }
			T tmp = m_Obj[(int)obj].GetComponent<T>();
			return tmp;
		}
		
		UILabel Label( eObj obj )
		{
			return Component<UILabel>( obj );
		}
		
		public override void Start()
		{
			InitializeEnd();
		}

		/// <summary>
		/// Input is ignored until initialization ends and while this controller's animation is
		/// playing.
		/// </summary>
		public override void Update(){
			if( IsInitialize == false )
			{		// 初期化が終わっていない場合、抜ける
				return;
			}
			if( IsPlaying ){
				return;
			}
			if( m_IsShowDialog == false )
			{
				checkButton();
				checkExit();
			}
		}

		/// <summary>
		/// Which exit phase is chosen depends on the mode. In sell or disassembly mode an exit
		/// request only leaves that mode (ExecPhase then returns to None); only in normal mode does
		/// it end the screen.
		/// </summary>
		private void checkExit()
		{
			if( m_RqExit == true ){
				m_RqExit = false;
				if( m_IsSellMode ) {
					m_Phase = ePhase.ExitSell;
				}else if( m_IsDisassemblyMode ){
					m_Phase = ePhase.ExitDisassembly;
				}else{
					m_Phase = ePhase.Exit;
				}
				m_TargetIndex		= -1;
			}
		}

		public bool IsDialogPhase(){
			return m_IsShowDialog;
		} 

		// ボタンを調べる
		private int	checkInputThumbs( bool hold ){
			int idx = -1;
			if( m_VGrid == null ){
				return idx;
			}
			m_Lock = true;
			for( int i = 0; i < m_VGrid.GridItemCount; i++){
				var gridItem = m_VGrid.GetGridItem( i ).GetComponent<cMbHomeUIUnitListItem>();
				var button = gridItem.Button;
				if( button == null )
				{
					continue;
				}
				if( button.State == ( hold == false ? eBtnState.Release : eBtnState.PressLong )){
					idx = gridItem.ParamIndex;
					button.Reset();
					break;
				}
			}
			m_Lock = false;
			return idx;
		}
		
		// ボタンを調べる
		private void	checkButton()
		{
			// The sort button takes precedence over every other input in the same frame.
			if( m_BtnSort.State == eBtnState.Release )
			{
				m_Phase = ePhase.Sort;
				return;
			}

			// A tab press swaps the shown list and also replaces the sort manager with the one for
			// that tab's sort scene.
			if( m_SelectTypeButton[0].m_Button.State == eBtnState.Release ){
				SelectTypeButton( eSelectType.Samurai );
				ChangeSortScene( global::Samurai.App.Common.cSamuraiSortComparer.eSortScene.SamuraiList );
				return;
			}else if( m_SelectTypeButton[1].m_Button.State == eBtnState.Release ){
				SelectTypeButton( eSelectType.Material );
				ChangeSortScene( global::Samurai.App.Common.cSamuraiSortComparer.eSortScene.MaterialSamuraiList );
				return;
			}

			// 売却モードボタンを調べる
			if( m_Sell != null ){
				if( m_Sell.BtnExec == true && m_IsDisassemblyMode == false ){
					m_Phase = ePhase.ExecSell;
				}
				if( m_Sell.BtnSell == true ){
					m_Phase = ePhase.InitSell;
				}
				if( m_Sell.BtnClear == true && m_IsDisassemblyMode == false ){
					m_Phase = ePhase.ClearSell;
				}

				if( m_Sell.BtnDisassemblyExec == true && m_IsDisassemblyMode == true ){
					m_Phase = ePhase.ExecDisassembly;
				}
				if( m_Sell.BtnDisassembly == true ){
					m_Phase = ePhase.InitDisassembly;
				}
				if( m_Sell.BtnDisassemblyClear == true && m_IsDisassemblyMode == true ){
					m_Phase = ePhase.ClearDisassembly;
				}

				// Any pending phase, including one set in an earlier frame and not yet handled by
				// ExecPhase, skips cell input for this frame.
				if( m_Phase != ePhase.None ){
					return;
				}
			}

			// サムライボタンを調べる
			if( m_ItemOk == false ){
				return;
			}
			if( m_ThumbItems == null ){
				return;
			}

			// Both states are scanned. A release (tap) takes priority and means select; a long
			// press means open details.
			int releaseIdx = checkInputThumbs( false );
			int holdIdx = checkInputThumbs( true );
			m_TargetIndex	   = -1;
			bool isSelect = false;
			if( releaseIdx >= 0 ){
				m_TargetIndex = releaseIdx;
				isSelect      = true;
			}else if( holdIdx >= 0 ){
				m_TargetIndex = holdIdx;
				isSelect      = false;
			}
			
			// 引っかからなかったら終了
			if( m_TargetIndex < 0 ){
				return;
			}

			if( m_IsSellMode ){
				if( isSelect ){
					m_Phase		   = ePhase.SelectSell;
					return;
				}else{
					// In sell mode a long press opens the status detail instead of selecting, and
					// clears the samurai's new-serial mark first.
					var param = (cMbHomeUIUnitListItem.cListItemParam)m_ListItemParam[m_TargetIndex];
					if(param.Samurai.IsNewSerial){
						param.Samurai.IsNewSerial = false;
					}
					m_Phase = ePhase.StatusDetail;
				}
			}else if( m_IsDisassemblyMode ){
				if( isSelect ){
					m_Phase = ePhase.SelectDisassembly;
					return;
				}else{
					var param = (cMbHomeUIUnitListItem.cListItemParam)m_ListItemParam[m_TargetIndex];
					if(param.Samurai.IsNewSerial){
						param.Samurai.IsNewSerial = false;
					}
					m_Phase = ePhase.StatusDetail;
				}
			}else{
				// In normal mode a tap or a long press both lead to Detail, which ExecPhase turns
				// into Exit. The screen ends with m_TargetIndex still set, so the chosen unit
				// stays readable through the Samurai property.
				var param = (cMbHomeUIUnitListItem.cListItemParam)m_ListItemParam[m_TargetIndex];
				if(param.Samurai.IsNewSerial){
					param.Samurai.IsNewSerial = false;
				}
				m_Phase = ePhase.Detail;
			}
		}
		
		// 作成
		public IEnumerator Create()
		{
			// Order matters. The sell panel is created first, then the list prefab is loaded and
			// instantiated, then the sort dialog is created and awaited. Only after that is
			// m_ItemOk set and the sell panel parented under this object at the local origin with
			// unit scale.
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = null;
			
			// 売却画面
			m_Sell = new cPrefabControllerHomeUIUnitSamuraiSell( base.ParentScene );
			yield return cGameManager.StartCoroutine( m_Sell.Create() );

			// リスト画面
			ab     = rm.Load( "UI/Home/UIUnitList", false );
			while( ab.IsLoading ){ yield return null; }
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI, string.Empty );
			ab.Unload( false );

			// ソートダイアログ
			m_SortDialog = new Samurai.App.Common.cPrefabControllerCommonUISortDialog( ParentScene );
			yield return cGameManager.StartCoroutine( m_SortDialog.Create( m_SamuraiSortManager, m_SamuraiSortManager.SortType, eLayer.UI_Over ) );

			while( m_SortDialog.IsInitialize == false ){
				yield return null;
			}

			m_ItemOk = true;

			// 売却画面
			while( m_Sell.IsInitialize == false ){
				yield return null;
			}
			while( m_Sell.Object.transform == null ){
				yield return null;
			}
			m_Sell.Object.transform.parent        = this.Object.transform;
			m_Sell.Object.transform.localPosition = UnityEngine.Vector3.zero;
			m_Sell.Object.transform.localScale    = UnityEngine.Vector3.one;

			// Gives the sell panel a back-reference to this list.
			m_Sell.setUIUnitList = this;
		}
		
		// サムライのアイテム作成
		private IEnumerator	CreateSamObj()
		{
			// One thumbnail is made per grid slot (GridItemMax), not per samurai. Slot i's
			// thumbnail is bound to grid item i.
			int gridItemNum = m_VGrid.GridItemMax;
			m_VGrid.CreateItems( 0 );
			m_ThumbItems = new cPrefabControllerHomeUICellItem[ gridItemNum ];
			yield return cGameManager.StartCoroutine( cPrefabControllerHomeUICellItem.createCellItemArray( ParentScene,
			                                                                                               m_ThumbItems,
			                                                                                               eLayer.UI,
			                                                                                               0.9f ) );
			for(int i = 0; i < gridItemNum; i++) { 
				var gridItem	= m_VGrid.GetGridItem(i).GetComponent<cMbHomeUIUnitListItem>();
				var thumbItem	= m_ThumbItems[i];
				gridItem.SetSamuraiThumb( thumbItem, (cSceneControllerHomeUnitGrowthDetail)ParentScene );
				thumbItem.setCheckNumEnable( false );
				thumbItem.setUnknown( false );
			}
			cGameManager.StartCoroutine( m_VGrid.CoroutineMode() );

			m_ThumbManager = new Samurai.App.Common.cThumbAtlasManager();
			m_ThumbManager.add( (Samurai.App.Common.iPrefabControllerCommonThumb[])m_ThumbItems, (UnityEngine.Collider)null );
			// The lists are built before SelectTypeButton binds one of them to the grid. first =
			// true resets grid and scroll position instead of keeping them.
			UpdateSelectListItemParam();
			SelectTypeButton( GameManager.ParamManager.UnitSelectType, true );
		}

		/// <summary>
		/// Starts every thumbnail's releaseAtlas as a pooled coroutine and steps the pool each
		/// frame until all have finished. It does nothing when the thumbnails were never created or
		/// are already destroyed.
		/// </summary>
		private IEnumerator ReleaseSamThumb(){
			if( m_ThumbItems == null ){
				yield break;
			}
			var corList = new System.Collections.ArrayList();
			foreach( var sam in m_ThumbItems ){
				cCoroutine.Pool( sam.releaseAtlas(), corList, false );
			}
			while( cCoroutine.Run(corList,50) ){
				yield return null;
			}
		}
		// アトラスの読み込み開始
		private void	LoadSamThumb()
		{
			if( m_ThumbItems == null )
			{
				return;
			}
			foreach( var itm in m_ThumbItems ){
				cGameManager.StartCoroutine( itm.loadAtlas() );
			}
		}
		
		// サムライのアイテムを削除
		private void DestroySamObj()
		{
			// The null guard makes this safe to call twice; both Execute's teardown and OnDestroy
			// call it.
			if( null == m_ThumbItems )
			{
				return;
			}
			
			foreach( var itm in m_ThumbItems ){
				itm.Destroy( true );
			}
			
			// Cleared before the grid items are destroyed, so later calls and input scans see no
			// thumbnails.
			m_ThumbItems = null;
			
			m_VGrid.DestroyItems();
			m_VGrid.CoroutineModeEnd();
		}
		
		private void DestroySortDialog()
		{
			if( m_SortDialog == null ){
				return;
			}
			m_SortDialog.Destroy( true );
		}

		// サムライのアイテム表示
		private void ShowSamObj()
		{
			if( m_ThumbItems == null )
			{
				return;
			}
			// Skips thumbnails already shown and those marked Selled.
			foreach( var itm in m_ThumbItems ){
				if( itm.IsShow )
				{
					continue;
				}
				if( itm.Selled == false )
				{
					itm.Show( 0.0f );
				}
			}
		}
		
		// サムライのアイテム隠す
		private void HideSamObj()
		{
			if( null == m_ThumbItems )
			{
				return;
			}
			
			foreach( var itm in m_ThumbItems ){
				itm.Hide( 0.0f );
			}
			
			// Hides the grid object too, not only the thumbnails.
			CSTransform.SetSafeActive( m_VGrid.gameObject, false );
		}
		public override void OnDestroy()
		{

			// 原因不明ですが何箇所かで解放に失敗している場合があったので、確実に
			// やっておきたいと思います
			DestroySamObj();
			DestroySortDialog();
			
			base.OnDestroy();
		}

		// 処理実行メイン
		public IEnumerator Execute()
		{
			// If the parent scene reports a menu, the screen is never built.
			if( m_ParentScene.CheckMenu() ){
				yield break;
			}
			// 初期化
			// ■作成
			yield return cGameManager.StartCoroutine( Create() );
			yield return cGameManager.StartCoroutine( CreateSamObj() );
			
			// 初期化待ち
			while( IsInitialize == false )
			{
				yield return null;
			}
			
			// Atlas loading starts only after the thumbnails exist and initialization has ended.
			LoadSamThumb();
			cGameManager.StartCoroutine( m_ThumbManager.execute() );

			// 出現
			Show( 0.0f );

			// 売却画面
			m_Sell.SetSellMode( false );
			m_Sell.Show( 0.0f );
			
			yield return null;
			
			// フェードイン開始
			GenericUI.FadeIn( 0.0f );
			
			// 処理
			yield return cGameManager.StartCoroutine( ExecPhase() );
			
			GenericUI.FadeOut( 0.0f );
			while( GenericUI.IsFadePlaying )
			{
				yield return null;
			}
			
			// 破棄
			m_ItemOk = false;

			// Clearing m_ItemOk stops new cell scans; this then waits out any scan still in
			// progress before the thumbnails are released.
			while( m_Lock ){
				yield return null;
			}
			// The thumb manager is finished first, then atlases are released, and only then are
			// the objects destroyed.
			yield return cGameManager.StartCoroutine( m_ThumbManager.finish() );
			yield return cGameManager.StartCoroutine( ReleaseSamThumb() );
			DestroySamObj();
		}
		
		// 武士選択フェーズを実行
		private IEnumerator	ExecPhase()
		{
			// Consumes the phase set by input, once per frame, until Exit. A menu in the parent
			// scene forces Exit at any time. For SelectSell, SelectDisassembly and Sort the phase
			// is reset to None only after the awaited work, so any phase set by input during that
			// work is dropped.
			while( m_Phase != ePhase.Exit )
			{
				if( m_ParentScene.CheckMenu() ){
					m_Phase = ePhase.Exit;
					break;
				}
				switch( m_Phase )
				{
				case ePhase.Init:
					{
						m_IsShowDialog = false;
						yield return cGameManager.StartCoroutine( PhaseInit() );
					}
					break;

				case ePhase.Detail:
					{
						m_Phase = ePhase.Exit;
					}
					break;

				case ePhase.StatusDetail:
					{
						m_Phase = ePhase.None;
						// The dialog flag blocks Update's input polling while the detail looper
						// runs.
						m_IsShowDialog = true;
						yield return cGameManager.StartCoroutine( executeStatusDetail() );
						m_ScrollController.ResetScroll( true );
						m_IsShowDialog = false;
						m_TargetIndex  = -1;
					}
					break;

				case ePhase.InitSell:
					m_Phase = ePhase.None;
					initSellMode();
					break;

				case ePhase.SelectSell:
					yield return cGameManager.StartCoroutine( selectSell() );
					m_Phase = ePhase.None;
					break;

				case ePhase.ExitSell:
					m_Phase = ePhase.None;
					termSellMode();
					break;

				case ePhase.ClearSell:
					m_Phase = ePhase.None;
					clearSelect();
					checkSelectableAll( true );
					applySellInfoText();
					break;

				case ePhase.ExecSell:
					m_Phase = ePhase.None;
					// Does nothing when the selection is empty.
					if( m_SellSelected.Sum( v => v.count ) > 0 ){
						m_IsShowDialog = true;
						yield return cGameManager.StartCoroutine( ExecSell() );
						m_IsShowDialog = false;
					}
					break;

				
				case ePhase.InitDisassembly:
					m_Phase = ePhase.None;
					initDisassemblyMode();
					break;
					
				case ePhase.SelectDisassembly:
					yield return cGameManager.StartCoroutine( selectDisassembly() );
					m_Phase = ePhase.None;
					break;
					
				case ePhase.ExitDisassembly:
					m_Phase = ePhase.None;
					termDisassemblyMode();
					break;
					
				case ePhase.ClearDisassembly:
					m_Phase = ePhase.None;
					clearDisassemblySelect();
					checkSelectableAll( true );
					applyDisassemblyInfoText();
					break;
					
				case ePhase.ExecDisassembly:
					m_Phase = ePhase.None;
					if( m_DisassemblySelected.Sum( v => v.count ) > 0 ){
						m_IsShowDialog = true;
						yield return cGameManager.StartCoroutine( ExecDisassembly() );
						m_IsShowDialog = false;
					}
					break;

				case ePhase.Sort:
					{
						yield return cGameManager.StartCoroutine( executeSortDialog() );
						m_Phase = ePhase.None;
					}
					break;
				}
				yield return null;
			}
		}

		// サムライ詳細フェーズを実行
		private IEnumerator executeStatusDetail()
		{
			// 先頭のキャラクターのインデックス
			int current_index = 0;
			
			List<Samurai.App.Common.cSamurai> list = new List<Samurai.App.Common.cSamurai>();
			
			uint selectedSerial	= ( Samurai == null ? 0 : Samurai.Serial );
			uint serial			= 0;
			for( int i = 0; i < m_ListItemParam.Count; i++ )
			{
				cMbHomeUIUnitListItem.cListItemParam p = (cMbHomeUIUnitListItem.cListItemParam)m_ListItemParam[i];
				
				// 重複チェック
				if( serial == p.Serial )
				{
					continue;
				}
				serial = p.Serial;
				// 先頭から何人目のキャラか
				if( selectedSerial == serial )
				{
					current_index = list.Count;
				}
				// リスト追加
				list.Add( p.Samurai );
			}

			yield return cGameManager.StartCoroutine
				( global::Samurai.App.Common.cPrefabControllerCommonUIUnitStatusDetail.ExecuteUnitStatusDetailLooper
				 ( list, current_index, ParentScene, (aPrefabController)this, true ) );

			list.Clear();
		}

		/// <summary>
		/// Polls once per frame until the dialog reports a close press. Then it applies the
		/// dialog's chosen sort type and re-sorts.
		/// </summary>
		private IEnumerator executeSortDialog()
		{
			m_SortDialog.UpdateFocus( m_SamuraiSortManager.SortType );
			m_SortDialog.Show( 0.0f );
			m_SortDialog.ShowDialogItem();
			while( true ){
				yield return null;
				
				if( m_SortDialog.ClosePress ){
					break;
				}
			}
			m_SamuraiSortManager.ChangeSort( m_SortDialog.SortSamuraiType );
			UpdateShowSort();
			m_SortDialog.Hide( 0.0f );
		}
		
		// 初期化フェーズを実行
		private IEnumerator	PhaseInit()
		{
			//　UIイメージの設定
			m_Phase = ePhase.None;
			for( int i = 0; i < m_ThumbItems.Length; i++ )
			{
				var itm = m_ThumbItems[i];
				itm.setMode( m_SamuraiSortManager.SortType );

				if( itm.Selled == false )
				{
					itm.Show( 0.0f );
				}
			}
			
			// もし隠れてたら出現させる
			m_VGrid.ResetPosition();
			m_ScrollController.ResetScroll( true );
			
			m_TargetIndex		= -1;
			
			ApplySort();
			applyPossessionText();
			
			yield return null;
		}
		
		/// <summary>
		/// With check false, every entry becomes selectable; this is used when leaving a mode. With
		/// check true, each entry gets isSelectable's result. The grid is refreshed either way.
		/// </summary>
		private void checkSelectableAll( bool check = true ){
			for (int i = 0; i < m_ListItemParam.Count; i++ ){
				var item = (cMbHomeUIUnitListItem.cListItemParam)m_ListItemParam[i];
				item.Selectable = !check || isSelectable(i);
			}
			m_VGrid.Refresh();
		}

		/// <summary>
		/// Rules are checked in this order: an out-of-range index or missing samurai is false; an
		/// already selected entry is true, so it can still be deselected at the cap; a
		/// non-Removable samurai is false; a total of MaxSelect or more in either selection list is
		/// false. Example: at 99 selected, unselected entries become unselectable while the
		/// selected ones stay tappable.
		/// </summary>
		private bool isSelectable( int paramIndex ){
			if( paramIndex < 0 || m_ListItemParam.Count <= paramIndex ){
				return false;
			}
			var item = (cMbHomeUIUnitListItem.cListItemParam)(m_ListItemParam[paramIndex]);
			var samurai = item.Samurai;
			if( samurai == null ){
				return false;
			}
			if( item.SelectedNo > 0 ){
				return true;
			}
			if( samurai.Removable == false ){
				return false;
			}
			if( m_SellSelected.Sum( v => v.count ) >= MaxSelect ){
				return false;
			}
			if( m_DisassemblySelected.Sum( v => v.count ) >= MaxSelect ){
				return false;
			}
			return true;
		}

		/// <summary>
		/// Sets the same Max flag on every entry of the current tab list: true once either
		/// selection total reaches MaxSelect.
		/// </summary>
		private void noticeMax(){
			var max = m_SellSelected.Sum( v => v.count ) >= MaxSelect || 
				m_DisassemblySelected.Sum( v => v.count ) >= MaxSelect;
			foreach( var item in m_ListItemParam ){
				( (cMbHomeUIUnitListItem.cListItemParam)( item ) ).Max = max;
			}
		}

		private void resizeListView( int height ){
			m_ListWidget.bottomAnchor.absolute = height;
		}

		/// <summary>
		/// m_SellSelected is not cleared here; termSellMode and ClearSell do that. Tabs are locked
		/// so the list cannot change while a selection is open.
		/// </summary>
		private void initSellMode(){
			m_IsSellMode = true;
			for (int i = 0; i < m_VGrid.GridItemCount; i++){
				var gridItem = m_VGrid.GetGridItem(i).GetComponent<cMbHomeUIUnitListItem>();
				gridItem.IsSellMode = m_IsSellMode;
			}
			resizeListView( SellThumbsListBottomAnchor );

			m_Sell.SetSellMode( true );
			m_Sell.SetCurrency( Common.eCurrency.Money );
			m_SellPrice = 0;
			checkSelectableAll( true );
			SelectTypeButtonEnable( false );
		}

		private void applySellInfoText(){
			if( m_Sell == null ){ return; }
			m_Sell.Count = m_SellSelected.Sum(v => v.count);
			m_Sell.Money = m_SellPrice;
		}

		/// <summary>
		/// Resets SelectedNo and Max only on the current tab's list, and empties only the sell
		/// selection and price.
		/// </summary>
		private void clearSelect(){
			foreach( var item in m_ListItemParam ){
				( (cMbHomeUIUnitListItem.cListItemParam)( item ) ).SelectedNo = 0;
				( (cMbHomeUIUnitListItem.cListItemParam)( item ) ).Max = false;
			}
			m_VGrid.Refresh();
			m_SellPrice = 0;
			m_SellSelected.Clear();
		}

		/// <summary>
		/// Resetting selectability comes first, then the selection is wiped, then the panel
		/// counters are updated to zero.
		/// </summary>
		private void termSellMode(){
			m_Sell.SetSellMode( false );
			resizeListView( ThumbsListBottomAnchor );
			m_IsSellMode = false;
			for (int i = 0; i < m_VGrid.GridItemCount; i++){
				var gridItem = m_VGrid.GetGridItem(i).GetComponent<cMbHomeUIUnitListItem>();
				gridItem.IsSellMode = m_IsSellMode;
			}
			checkSelectableAll( false );
			clearSelect();
			applySellInfoText();
			SelectTypeButtonEnable( true );
		}

		/// <summary>
		/// On the Samurai tab a tap toggles one unit with count 1. On the Material tab a slider
		/// picks how many of that entry to sell. Non-Removable samurai are ignored.
		/// </summary>
		private IEnumerator selectSell(){
			if( m_TargetIndex < 0 ){
				yield break;
			}

			var param = (cMbHomeUIUnitListItem.cListItemParam)(m_ListItemParam[m_TargetIndex]);
			if( param.Samurai.Removable == false ){
				yield break;
			}
			if( GameManager.ParamManager.UnitSelectType == eSelectType.Samurai ){
				if( param.SelectedNo > 0 ){
					// 選択解除
					param.SelectedNo = 0;
					m_SellSelected.RemoveAll( v => v.samurai == param.Samurai );
					// Dropping from the cap (99 to 98) is the only case where other entries become
					// selectable again, so selectability is re-evaluated only then.
					if( m_SellSelected.Sum(v => v.count) == ( MaxSelect - 1 )){
						checkSelectableAll( true );
					}
				}else{
					if( m_SellSelected.Sum(v => v.count) >= MaxSelect ){
						yield break;
					}
					// 選択
					m_SellSelected.Add( new cSelectSellInfo( param.Samurai, 1 ) );
					param.SelectedNo = 1;
					// Reaching exactly the cap locks every unselected entry.
					if( m_SellSelected.Sum(v => v.count) == MaxSelect ){
						checkSelectableAll( true );
					}
				}
			}else{
				// Finds this samurai's entry, or adds one with count 0 so its current count can be
				// used in the limit below.
				var ss = m_SellSelected.Find( v => v.samurai == param.Samurai );
				if( ss == null ){
					ss = new cSelectSellInfo( param.Samurai, 0 );
					m_SellSelected.Add( ss );
				}
				// The slider limit is the room left under the cap plus this entry's own count,
				// bounded by how many are owned. Example: total 90 with this entry at 4 and 20
				// owned gives min(99 - 90 + 4, 20) = 13.
				var max = UnityEngine.Mathf.Min( MaxSelect - m_SellSelected.Sum(v => v.count) + ss.count, param.Samurai.Count );
				if( m_SliderSelect == null ){
					m_SliderSelect = new Samurai.App.Common.cPrefabControllerCommonSliderSelect( ParentScene );
					yield return m_SliderSelect.Create( global::Samurai.App.Common.cPrefabControllerCommonSliderSelect.Type.SamuraiWeaponSell );
				}
				System.Action< Samurai.App.Common.cPrefabControllerCommonSliderSelect.NoticeParam > notice = noticeParam => {
					noticeParam.labelLeftValue.text    = noticeParam.value.ToString();
					noticeParam.labelRightValue.text   = noticeParam.max.ToString();
					noticeParam.samuraiWeaponSell.name.text = param.Samurai.Name;
					noticeParam.samuraiWeaponSell.sellValue.text = param.Samurai.SellPrice.ToString();
					noticeParam.samuraiWeaponSell.allSellValue.text = ( param.Samurai.SellPrice * noticeParam.value ).ToString();
				};
				yield return m_SliderSelect.SetSamurai( param.Samurai );
				// The slider starts at the current count, or at the limit when nothing was chosen
				// yet.
				yield return m_SliderSelect.Execute( ss.count == 0 ? max : ss.count, 0, max, notice );
				
				// Cancelling keeps the previous count. A result of 0 removes the entry, including
				// one just added with count 0, and SelectedNo shows the chosen count.
				var res = m_SliderSelect.IsOk ? m_SliderSelect.Value : ss.count;
				if( res == 0 ){
					m_SellSelected.Remove( ss );
				}else{
					ss.count = res;
				}
				param.SelectedNo = res;
				checkSelectableAll( true );
			}
			// The price is always recomputed from the whole selection instead of being adjusted.
			m_SellPrice = m_SellSelected.Sum( v => v.samurai.SellPrice * v.count );
			applySellInfoText();
			noticeMax();
			m_VGrid.Refresh();
		}

		/// <summary>
		/// Same setup as sell mode, but the panel shows skill coins and thumbnails switch to their
		/// disassembly text.
		/// </summary>
		private void initDisassemblyMode(){
			m_IsDisassemblyMode = true;
			for (int i = 0; i < m_VGrid.GridItemCount; i++){
				var gridItem = m_VGrid.GetGridItem(i).GetComponent<cMbHomeUIUnitListItem>();
				gridItem.IsDisassemblyMode = m_IsDisassemblyMode;
			}
			SetDisassemblyThumbText( true );
			resizeListView( SellThumbsListBottomAnchor );

			m_Sell.SetSellMode( true );
			m_Sell.SetCurrency( Common.eCurrency.SkillCoin );
			checkSelectableAll( true );
			SelectTypeButtonEnable( false );
			m_SkillCoinPrice = 0;
		}

		private void applyDisassemblyInfoText(){
			if( m_Sell == null ){ return; }
			m_Sell.Count = m_DisassemblySelected.Sum(v => v.count);
			m_Sell.Money = m_SkillCoinPrice;
		}

		private void clearDisassemblySelect(){
			foreach( var item in m_ListItemParam ){
				( (cMbHomeUIUnitListItem.cListItemParam)( item ) ).SelectedNo = 0;
				( (cMbHomeUIUnitListItem.cListItemParam)( item ) ).Max = false;
			}
			m_VGrid.Refresh();
			m_DisassemblySelected.Clear();
			m_SkillCoinPrice = 0;
		}

		private void termDisassemblyMode(){
			m_Sell.SetSellMode( false );
			resizeListView( ThumbsListBottomAnchor );
			m_IsDisassemblyMode = false;
			for (int i = 0; i < m_VGrid.GridItemCount; i++){
				var gridItem = m_VGrid.GetGridItem(i).GetComponent<cMbHomeUIUnitListItem>();
				gridItem.IsDisassemblyMode = m_IsDisassemblyMode;
			}
			SetDisassemblyThumbText( false );
			checkSelectableAll( false );
			clearDisassemblySelect();
			applyDisassemblyInfoText();
			SelectTypeButtonEnable( true );
		}

		/// <summary>
		/// Same toggle logic as the Samurai-tab sell path, with no slider. Every entry has count 1.
		/// </summary>
		private IEnumerator selectDisassembly(){
			if( m_TargetIndex < 0 ){
				yield break;
			}
			var param = (cMbHomeUIUnitListItem.cListItemParam)(m_ListItemParam[m_TargetIndex]);
			if( param.Samurai.Removable == false ){
				yield break;
			}
			if( param.SelectedNo > 0 ){
				// 選択解除
				param.SelectedNo = 0;
				m_DisassemblySelected.RemoveAll( v => v.samurai == param.Samurai );
				if( m_DisassemblySelected.Sum(v => v.count) == ( MaxSelect - 1 )){
					checkSelectableAll( true );
				}
			}else{
				if( m_DisassemblySelected.Sum(v => v.count) >= MaxSelect ){
					yield break;
				}
				// 選択
				m_DisassemblySelected.Add( new cSelectDisassemblyInfo( param.Samurai, 1 ) );
				param.SelectedNo = 1;
				if( m_DisassemblySelected.Sum(v => v.count) == MaxSelect ){
					checkSelectableAll( true );
				}
			}
			m_SkillCoinPrice = m_DisassemblySelected.Sum( v => v.samurai.DisassemblySkillCoinPrice * v.count );
			applyDisassemblyInfoText();
			noticeMax();
			m_VGrid.Refresh();
		}

		public void SetDisassemblyThumbText( bool flag )
		{
			// No null guard, so this needs the thumbnails to exist; the mode setup and teardown
			// only call it while the screen runs.
			foreach( var sam in m_ThumbItems ){
				sam.IsDisassembly = flag; 
			}
		}
		
		public void RequestExit()
		{
			// Acted on by checkExit at the next Update in which no dialog is shown.
			m_RqExit = true;
		}

		// 売却実行
		public IEnumerator ExecSell(){
			cPrefabControllerHomeUISamuraiSellDialog sellDlg = new cPrefabControllerHomeUISamuraiSellDialog( ParentScene );
			yield return cGameManager.StartCoroutine( sellDlg.Create() );
			// The first argument is whether any selected samurai has Rare + 1 at least AA.
			sellDlg.SetInit( m_SellSelected.Any( v => v.samurai.Rare + 1 >= Common.eRare.AA ), m_SellPrice );

			SoundManager.PlaySE( "se009" );
			sellDlg.Show( 0.0f );
			bool accept = false;
			while( true ){
				if( sellDlg.PressYes ){
					accept = true;
					break;
				}else if( sellDlg.PressNo ){
					break;
				}
				yield return null;
			}
			sellDlg.Hide( 0.0f );
			while( sellDlg.IsPlaying != false ){
				yield return null;
			}
			sellDlg.Destroy( true );
			sellDlg = null;

			var player = GameManager.ParamManager.Player;
			// When the sale would push money past MoneyMax, a second yes/no dialog with No
			// preselected decides whether to go ahead.
			if( accept && player.Money + m_SellPrice > Common.cPlayer.MoneyMax ){
				string cate_name = Text.Get( "CommonItmCate" + string.Format("{0:00}", (int)Common.eItemCategory.Money ) );
				string confirm_mes = string.Format( Text.Get( "HomeMissionUpperLimitDlgMes" ), cate_name, Common.cPlayer.MoneyMax );	
				GenericUI.ShowYesNoDialog(
					Text.Get( "CommonDlgTitleConfirm" ),
					confirm_mes,
					(yes)=>{
						accept = yes;
					},
					1	// Noを初期値にする
				);
				while( GenericUI.IsShowDialog == true )
				{
					yield return null;
				}
			}
			if( accept == false ){
				yield break;
			}
			// サーバから情報を更新
			cGameServer server = GameManager.ParamManager.GameServer;
			
			// Each entry's serial is repeated count times. Example: entries (A,1) and (B,3) give
			// A, B, B, B.
			var arr = new uint[m_SellSelected.Sum(v => v.count)];
			int index = 0;
			foreach( var info in m_SellSelected ){
				for( int i = 0; i < info.count; i++ ){
					arr[index++] = info.samurai.Serial;
				}
			}
			yield return cGameManager.StartCoroutine( server.sellSamurai( arr, m_SellPrice ) );
			if( server.ResponseCode == eApiResponseCode.OK ){
				if( server.KunoichiSkill != null ){
					yield return cGameManager.StartCoroutine( cPrefabControllerHomeUIKunoichiSkillCutIn.Execute( ParentScene,
					                                                                                            server.KunoichiSkill,
					                                                                                            Common.eKunoichiSkill.No005 ) );
				}
				// On success, the lists are rebuilt from the player's data and the selection is
				// cleared before the grid and scroll are refreshed, so no cell keeps pointing at
				// sold units.
				m_VGrid.Clear();
				UpdateSelectListItemParam();
				clearSelect();
				checkSelectableAll( true );
				applyPossessionText();
				applySellInfoText();
				m_VGrid.Refresh();
				m_VGrid.ForceUpdate();
				m_ScrollController.UpdateScroll();
				// The result message uses MoneyIncome from the server response, not m_SellPrice.
				GenericUI.ShowOkDialog( Text.Get( "CommonItemSellResultTitle" ),
				                       string.Format(Text.Get("HomeSamuraiSellResultMes"), server.MoneyIncome ) );
				while( GenericUI.IsShowDialog ){
					yield return null;
				}
			}
		}

		// 分解実行
		public IEnumerator ExecDisassembly(){
			SoundManager.PlaySE( "se009" );
			cPrefabControllerHomeUIUnitSamuraiDisassemblyDialog sellDlg = new cPrefabControllerHomeUIUnitSamuraiDisassemblyDialog( ParentScene );
			// The dialog gets the selected samurai, the number of entries, the cap, the same
			// rarity flag as in ExecSell, and the skill-coin total.
			yield return sellDlg.Create( m_DisassemblySelected.Select( x => x.samurai ).ToArray(), m_DisassemblySelected.Count, MaxSelect,
			                             m_DisassemblySelected.Any( v => v.samurai.Rare + 1 >= Common.eRare.AA ), m_SkillCoinPrice );
			yield return sellDlg.Execute();
			bool accept = false;
			if( sellDlg.IsYes ){
				accept = true;
			}

			while( sellDlg.IsPlaying != false ){
				yield return null;
			}
			sellDlg.Destroy( true );
			sellDlg = null;

			var player = GameManager.ParamManager.Player;
			// Same upper-limit check as ExecSell, against SkillCoinMax.
			if( accept && player.SkillCoin + m_SkillCoinPrice > Common.cPlayer.SkillCoinMax ){
				string cate_name = Text.Get( "CommonItmCate" + string.Format("{0:00}", (int)Common.eItemCategory.SkillCoin ) );
				string confirm_mes = string.Format( Text.Get( "HomeMissionUpperLimitDlgMes" ), cate_name, Common.cPlayer.SkillCoinMax );	
				GenericUI.ShowYesNoDialog(
					Text.Get( "CommonDlgTitleConfirm" ),
					confirm_mes,
					(yes)=>{
						accept = yes;
					},
					1	// Noを初期値にする
				);
				while( GenericUI.IsShowDialog == true )
				{
					yield return null;
				}
			}
			if( accept == false ){
				yield break;
			}
			// サーバから情報を更新
			cGameServer server = GameManager.ParamManager.GameServer;
			
			var arr = new uint[m_DisassemblySelected.Sum(v => v.count)];
			int index = 0;
			foreach( var info in m_DisassemblySelected ){
				for( int i = 0; i < info.count; i++ ){
					arr[index++] = info.samurai.Serial;
				}
			}
			// DisassemblyResult is handed to the server call to show what was gained.
			yield return server.disassemblySamurai( arr, DisassemblyResult );
			if( server.ResponseCode == eApiResponseCode.OK ){
				m_VGrid.Clear();
				UpdateSelectListItemParam();
				clearDisassemblySelect();
				checkSelectableAll( true );
				applyPossessionText();
				applyDisassemblyInfoText();
				m_VGrid.Refresh();
				m_VGrid.ForceUpdate();
				m_ScrollController.UpdateScroll();
			}
		}

		/// <summary>
		/// Merges the items and presents of the response. Skill-coin entries are summed into one
		/// number and everything else becomes an item to show. If any presents came back, an extra
		/// dialog and sound follow the result screen.
		/// </summary>
		public IEnumerator DisassemblyResult( cApiSamuraiDisassemblyResponse res ){
			var items = new List< App.Common.cItem >();
			var skillCoin = 0;
			res.Items.ForEach(x => {
				if( x.Category != (long)App.Common.eItemCategory.SkillCoin ){
					items.Add( new App.Common.cItem( x ) );
				}else{
					skillCoin += (int)x.Count;
				}
			});
			res.Presents.ForEach(x => {
				if( x.Category != (long)App.Common.eItemCategory.SkillCoin ){
					items.Add( new App.Common.cItem( x ) );
				}else{
					skillCoin += (int)x.Count;
				}
			});
			var disassemblyResult = new cPrefabControllerHomeUIUnitSamuraiDisassemblyResult( ParentScene );
			yield return disassemblyResult.Create( items, skillCoin );
			yield return disassemblyResult.Execute();
			disassemblyResult.Destroy( true );

			if( res.Presents.Length > 0 ){
				ParentScene.GenericUI.ShowOkDialog( Text.Get( "HomeSamuraiDisassemblySoulOverTitle" ),
				                                    Text.Get("HomeSamuraiDisassemblySoulOverMes"));
				ParentScene.SoundManager.PlaySE( "se395" );
				while( ParentScene.GenericUI.IsShowDialog ){
					yield return null;
				}
			}
		}

		// ソートシーンを変更
		private void ChangeSortScene( Samurai.App.Common.cSamuraiSortComparer.eSortScene sort_scene )
		{
			// A new manager is made for the scene, and the sort dialog is rebound to it so both
			// use the same sort state.
			m_SamuraiSortManager = new cSamuraiSortManager( sort_scene );
			m_SortDialog.ChangeSamuraiSortScene( m_SamuraiSortManager, m_SamuraiSortManager.SortType, eLayer.UI );
			UpdateShowSort();
		}

		// ソートに沿ったサムライ一覧のイメージに変更
		private void UpdateShowSort()
		{
			// The sort label is updated even when no thumbnails exist; re-sorting needs them.
			Label( eObj.SortTxt ).text = m_SamuraiSortManager.SortText;
			
			if( null == m_ThumbItems  )
			{
				return;
			}
			
			// サムライのソート順表示の変更
			foreach( var itm in m_ThumbItems ){
				itm.setMode( m_SamuraiSortManager.SortType );
			}
			ApplySort();
		}

		// 絲目タイプのボタンを表示更新
		private void SelectTypeButton( eSelectType type, bool first = false ){
			for( int i = 0; i < m_SelectTypeButton.Length; i++ ){
				var isSelected = ( i == (int)type );
				m_SelectTypeButton[ i ].m_Button				.GetComponent<UnityEngine.BoxCollider>().enabled = !isSelected;
				CSTransform.SetSafeActive( m_SelectTypeButton[ i ].m_Select.gameObject, isSelected );
				m_SelectTypeButton[ i ].m_Effect.SetEnable( isSelected );
			}
			m_ListItemParam = m_SelectListItemParam[ (int)type ];
			// The empty-list notice shows whenever the chosen tab has no entries.
			CSTransform.SetSafeActive( m_NoMaterialBase, m_ListItemParam.Count == 0 );

			m_VGrid.Clear();
			m_VGrid.SetParam( m_ListItemParam );
			m_VGrid.Refresh();
			// The first call resets grid and scroll. Later calls force a grid update and reset the
			// scroll view's position.
			if( first ){
				m_VGrid.ResetPosition();
				m_ScrollController.ResetScroll( true );
			}else{
				m_VGrid.ForceUpdate();
				m_ScrollController.ScrollView.ResetPosition();
				m_ScrollController.UpdateScroll();
			}
			GameManager.ParamManager.UnitSelectType = type;
			CSTransform.SetSafeActive( m_CountBase, GameManager.ParamManager.UnitSelectType == eSelectType.Samurai );

			m_Sell.SetActiveDisassembly( type == eSelectType.Samurai );
		}

		// サムライタイプのボタンを表示更新
		private void SelectTypeButtonEnable( bool enable ){
			for( int i = 0; i < m_SelectTypeButton.Length; i++ ){
				var isSelected = ( i == (int)GameManager.ParamManager.UnitSelectType );
				m_SelectTypeButton[ i ].m_Button				.GetComponent<UnityEngine.BoxCollider>().enabled = enable && !isSelected;
				m_SelectTypeButton[ i ].m_Sprite.color			= ( enable == false ? UnityEngine.Color.gray : UnityEngine.Color.white );
				m_SelectTypeButton[ i ].m_Select.color          = ( enable == false ? UnityEngine.Color.gray : UnityEngine.Color.white );
				m_SelectTypeButton[ i ].m_SelectLabel.color		= ( enable == false ? SelectLabelGrayColor : SelectLabelColor );
			}
		}

		// リストを更新
		private void UpdateSelectListItemParam()
		{
			m_SelectListItemParam[0].Clear();
			m_SelectListItemParam[1].Clear();
			var list = m_Player.GetMaterialSubdivisionSamuraiList();
			for (int i = 0; i < list.Count; i++)
			{
				cMbHomeUIUnitListItem.cListItemParam p = new cMbHomeUIUnitListItem.cListItemParam();
				p.Samurai		= list[i];
				p.Selectable	= true;
				p.SelectedNo	= 0;
				p.Serial		= list[i].Serial;
				// 合成フラグ
				if( p.Samurai.HasMatrial ){
					m_SelectListItemParam[ (int)eSelectType.Material ].Add( p );
				}else{
					m_SelectListItemParam[ (int)eSelectType.Samurai ].Add( p );
				}
			}
			// During CreateSamObj this still sees the initial empty list, so the notice is shown
			// until SelectTypeButton corrects it. Afterwards m_ListItemParam is one of the lists
			// refilled above.
			CSTransform.SetSafeActive( m_NoMaterialBase, m_ListItemParam.Count == 0 );
			ApplySort();
		}
		
		// サムライ所持数の表示
		private void	applyPossessionText()
		{
			// A different format key is used once the count reaches the slot count (at or above
			// it).
			int normalSamuraiCount = m_Player.NormalSamuraiCount;
			if ( normalSamuraiCount < m_Player.SamuraiSlotCount ) 
			{
				Label( eObj.CntTxt ).text = string.Format( Text.Get( "CommonNumerator" ), normalSamuraiCount );
			}
			else 
			{
				Label( eObj.CntTxt ).text = string.Format( Text.Get( "CommonNumeratorOver" ), normalSamuraiCount );
			}
			Label( eObj.CntMaxTxt ).text = string.Format( Text.Get( "CommonDenominator" ), m_Player.SamuraiSlotCount );
		}

		/// <summary>
		/// The samurai at m_TargetIndex in the current tab list, or null when there is no target or
		/// the index is out of range.
		/// </summary>
		public Samurai.App.Common.cSamurai	Samurai
		{
			get
			{
				if( m_TargetIndex < 0
					|| m_TargetIndex >= m_ListItemParam.Count )
				{
					return null;
				}
				
				var param = (cMbHomeUIUnitListItem.cListItemParam)m_ListItemParam[m_TargetIndex];

				return param.Samurai;
			}
		}

		// リスト表示順を適用
		private void ApplySort()
		{
			m_VGrid.Clear();
			var comparer = new cSamuraiComparer( m_SamuraiSortManager );
			System.Collections.ArrayList target;
			if( m_SamuraiSortManager.SortScene == global::Samurai.App.Common.cSamuraiSortComparer.eSortScene.SamuraiList ){
				target = m_SelectListItemParam[ (int)eSelectType.Samurai ];
			}else{
				target = m_SelectListItemParam[ (int)eSelectType.Material ];
			}
			target.Sort( comparer );
			m_VGrid.Refresh();
		}
		/// <summary>
		/// Adapts the sort manager to ArrayList.Sort by casting both entries to list item params
		/// and comparing their samurai.
		/// </summary>
		private class cSamuraiComparer : IComparer
		{
			private cSamuraiSortManager m_Sort;
			public cSamuraiComparer(cSamuraiSortManager sort)
			{
				m_Sort = sort;
			}
			int IComparer.Compare(object x, object y)
			{
				var a = (cMbHomeUIUnitListItem.cListItemParam)x;
				var b = (cMbHomeUIUnitListItem.cListItemParam)y;
				return m_Sort.Compare(a.Samurai, b.Samurai);
			}
		}
	}
}
