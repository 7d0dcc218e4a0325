/*
 * Runs a catalog screen as a coroutine state machine. Execute loops on m_MenuMode and, on each
 * pass, starts one screen coroutine that builds a list of menu rows or thumbnails and shows it.
 * That coroutine then polls m_Input, which Update and checkButton latch from button and item
 * presses each frame, and on exit it hides and releases the list and writes the next mode into
 * m_MenuMode. Chapter, part and sub-index selections and saved scroll offsets are fields, so they
 * carry from one screen to the next. Picking a quest hands it to the parent's RequestQuest and
 * ends the catalog. The weapon and samurai detail coroutines page through arrays with wraparound.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUICatalog : aPrefabController
	{
		/// <summary>
		/// Input latched by checkButton and consumed by the screen coroutines. Each coroutine
		/// resets it to None on entry and leaves its polling loop once it becomes Exit.
		/// </summary>
		private enum eInput
		{
			None = 0,	// なし
			Menu,		// メニューボタン
			Back,		// 戻る
			Select,		// 選択
			ThumbSelect,	// サムネイル選択
			Exit,		// 終了
		}

		/// <summary>
		/// X local position given to the menu list root while the chara quest variation list is
		/// shown. The previous x is kept in m_MenuListOriginOffset and restored after the list is
		/// hidden.
		/// </summary>
		private const int c_CharaQuestListOffset = -100;
		
		/// <summary>
		/// Within one checkButton call, later checks overwrite earlier ones. A Menu release
		/// therefore replaces a Back in the same frame, and a menu row press returns before
		/// thumbnails are checked.
		/// </summary>
		private	eInput						m_Input = eInput.None;
		private	UISprite					m_Title		= null;
		
		private	GameObject					m_MenuListUI 	= null;
		private GameObject					m_ThumbListUI 	= null;
		private	UIGrid						m_MenuGrid		= null;
		private	UIGrid						m_ThumbGrid		= null;
		private UIScrollView				m_MenuView		= null;
		private	UIScrollView				m_ThumbView		= null;
		private BoxCollider					m_ThumbDrag		= null;
		private	Samurai.UI.cMbUIControlButton	m_BtnMenu		= null;
		private	Samurai.UI.cMbUIControlButton	m_BtnBack		= null;
		/// <summary>
		/// Rows of the list currently on screen, or null when none is built. checkButton stores the
		/// pressed row's position in m_MenuIndex.
		/// </summary>
		private	cPrefabControllerHomeUICatalogListItem[]	m_Menu		= null;
		/// <summary>
		/// Thumbnail controllers for the grid screens. They are built by executeThumbSelect and set
		/// back to null by destroyThumbs.
		/// </summary>
		private Samurai.App.Common.iPrefabControllerCommonThumb[]	m_Thumbs	= null;
		private Samurai.App.Common.cPrefabControllerCommonUIBackgroundSamurai	m_BGSamurai		= null;
		/// <summary>
		/// Item filter tab, created in Create and destroyed in OnDestroy. executeThumbSelect shows
		/// it in Item mode and polls its TapFilter and CurrentFilter.
		/// </summary>
		private	cPrefabControllerHomeUICatalogItemTab	m_ItemTab = null;	// アイテムタブ.
		
		private	cSceneControllerHomeCatalog	m_Parent = null;

		/// <summary>
		/// Chapter and part picked so far. They persist across screens so the part and stage lists
		/// know what to query, and Execute can preset them from a quest.
		/// </summary>
		private int m_ChapterSelect = -1;
		private int m_PartSelect = -1;
		/// <summary>
		/// Filter passed to getItemList. When the item tab reports a different value, the thumbnail
		/// list is rebuilt.
		/// </summary>
		private int m_ItemFilter = 0;
		
		private int m_MenuIndex = -1;
		private int m_ThumbIndex = -1;
		/// <summary>
		/// Sub-index passed to getCharaVariation and RequestQuest. It is set from the picked
		/// chapter row, the picked chara thumbnail, or Execute's subindex argument.
		/// </summary>
		private int m_QuestSubIndex = -1;
		/// <summary>
		/// Screen state that Execute dispatches on. Each screen coroutine writes the next state
		/// before it returns.
		/// </summary>
		private	eCatalogMenuMode	m_MenuMode = eCatalogMenuMode.None;

		private float m_MenuListOriginOffset	= 0f;
		/// <summary>
		/// Thumbnail scroll bookkeeping. showThumbs stores the clip offset y as a baseline,
		/// SaveOffset subtracts the clip y at the moment of a tap, and SetScroll moves the view by
		/// the result after a detail screen closes.
		/// </summary>
		private float m_ScrollOffsetY = 0f;
		/// <summary>
		/// How far the chapter list view had moved from its reset position when a row was picked.
		/// showMenu reapplies it on return, and Back clears it to 0.
		/// </summary>
		private float m_StorySelectViewOffset = 0f;
		/// <summary>
		/// The same saved distance for the story part list, reapplied only when that list is
		/// rebuilt.
		/// </summary>
		private float m_StorySelectPartViewOffset = 0f;

		/// <summary>
		/// 最初のダウンロード完了後.
		/// </summary>
		public bool FirstDL {
			get { return m_MenuMode == eCatalogMenuMode.FirstDL; }
		}
		
		public cPrefabControllerHomeUICatalog( aSceneController parentScene ) : base( parentScene )
		{
			// The cast throws InvalidCastException if the parent scene is not a
			// cSceneControllerHomeCatalog.
			m_Parent = (cSceneControllerHomeCatalog)this.ParentScene;
		}
		
		public override void Awake()
		{
			// Resolves every widget through the indexer by key before ShowInit runs.
			Samurai.UI.cMbUIControlIndexer indexer	= Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();

			m_Title = indexer.getComponent<UISprite>("Title");
			
			m_MenuListUI	= indexer.getGameObject("MenuListBase");
			m_ThumbListUI	= indexer.getGameObject("ThumbListBase");
			m_MenuGrid		= indexer.getComponent<UIGrid>("MenuGrid");
			m_ThumbGrid		= indexer.getComponent<UIGrid>("ThumbGrid");
			m_ThumbDrag = indexer.getGameObject("ThumbDrag").GetComponent<BoxCollider>();
			m_BtnMenu = indexer.getComponent<Samurai.UI.cMbUIControlButton>("BtnMenu");
			m_BtnBack = indexer.getComponent<Samurai.UI.cMbUIControlButton>("BtnBack");
			m_MenuView		= indexer.getComponent<UIScrollView>("MenuView");
			m_ThumbView	= indexer.getComponent<UIScrollView>("ThumbView");
			
			this.ShowInit();
		}
		
		public override void Start()
		{			
			// Update and Execute both wait on IsInitialize, so no input is read and no screen
			// starts before this.
			this.InitializeEnd();
		}
		
		public override void Update()
		{
			// Input is ignored until initialization ends and while IsPlaying is true.
			if( this.IsInitialize == false ) {
				return;
			}
			if( this.IsPlaying == true ) {
				return;
			}
			
			checkButton();
		}

		/// <summary>
		/// ボタンチェック.
		/// </summary>
		private void checkButton()
		{
			if( m_BtnBack != null ) {
				// Back fires on a button release, or when BackButton is set and no dialog or
				// generic menu is open.
				if( ( m_BtnBack.State == eBtnState.Release ) || ( BackButton && isBackButtonEnable() ) ) {
					m_Input = eInput.Back;
				}
			}
			
			if( m_BtnMenu != null ) {
				if( m_BtnMenu.State == eBtnState.Release ) {
					m_Input = eInput.Menu;
				}
			}
			
			if( m_Menu != null ) {
				for( int i = 0; i < m_Menu.Length; i++ ) {
					cPrefabControllerHomeUICatalogListItem controller = m_Menu[ i ];
					if( controller == null ) {
						continue;
					}
					
					// The first pressed row records its index and returns, so thumbnails are not
					// checked that frame.
					if( controller.Press ) {
						m_MenuIndex = i;
						m_Input = eInput.Select;
						return;
					}
				}
			}
			
			if( m_Thumbs != null ) {
				for( int i = 0; i < m_Thumbs.Length; i++ ) {
					Samurai.App.Common.iPrefabControllerCommonThumb thumb = m_Thumbs[ i ];
					if( thumb == null ) {
						continue;
					}
					
					// Thumbnails flagged Unknown can't be picked. If several report Press, the
					// last index wins.
					if( thumb.Unknown ) {
						continue;
					}
					
					if( thumb.Press ) {
						m_ThumbIndex = i;
						m_Input = eInput.ThumbSelect;
					}
				}
			}
		}
		
		public bool isBackButtonEnable() {
			// Blocks the BackButton path while a dialog or generic menu is shown, so it doesn't
			// act on the screen beneath them.
			if (GenericUI.IsShowDialog || GenericUI.IsGenericMenuShow) {
				return false;
			}
			return true;
		}
		
		public override void OnDestroy()
		{
			// The item tab is a separate controller made in Create, so it is destroyed together
			// with this one.
			if( m_ItemTab != null )
			{
				m_ItemTab.Destroy( true );
			}
		}
		
		/// <summary>
		/// Loads and instantiates the item tab prefab first, then this controller's own prefab.
		/// Each step yields every frame until its bundle stops loading, and each bundle is unloaded
		/// with false once instantiated.
		/// </summary>
		public IEnumerator Create()
		{
			cResourceManager rm = this.ParentScene.ResourceManager;

			m_ItemTab = new cPrefabControllerHomeUICatalogItemTab( this.ParentScene );

			cAssetBundle ab = rm.Load( "UI/Home/UICatalogItemTab", false );
			while( ab.IsLoading )
			{
				yield return null;
			}
			
			rm.InstantiatePrefabUI( ab.Object, m_ItemTab, eLayer.UI, string.Empty );
			ab.Unload( false );

			ab = rm.Load( "UI/Home/UICatalog", false );
			while( ab.IsLoading )
			{
				yield return null;
			}
			
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI, string.Empty );
			ab.Unload( false );
		}

		
		/// <summary>
		/// Allocates one slot per mode. CreateMenuList then fills the slots and lays the rows into
		/// m_MenuGrid.
		/// </summary>
		private IEnumerator createMenu( params eCatalogMenuMode[] modelist )	// ?[modelist]: メニューモード
		{
			int len = modelist.Length;
			m_Menu = new cPrefabControllerHomeUICatalogListItem[ len ];
			yield return cGameManager.StartCoroutine( cPrefabControllerHomeUICatalogListItem.CreateMenuList( m_Parent, m_MenuGrid, m_Menu, modelist ) );
		}
		
		/// <summary>
		/// Runs ReleaseList, destroys each row and clears m_Menu so checkButton stops polling it.
		/// Does nothing when no list exists.
		/// </summary>
		private IEnumerator releaseMenu()
		{
			if( m_Menu == null ) {
				yield break;
			}
			yield return cGameManager.StartCoroutine( cPrefabControllerHomeUICatalogListItem.ReleaseList( m_Menu ) );
			foreach( cPrefabControllerHomeUICatalogListItem item in m_Menu ) {
				item.Destroy( true );
			}
			m_Menu = null;
		}

		/// <summary>
		/// Moves the view up by movePosition and the clip offset down by the same amount, restoring
		/// a scroll position after ResetPosition. Example: movePosition 120 from view y 0 and clip
		/// y 0 gives view y 120 and clip y -120. The coroutine then waits for the in animation.
		/// </summary>
		private IEnumerator showMenu( float movePosition = 0f )
		{
			if( m_MenuListUI == null )
				yield break;
			
			m_MenuListUI.GetComponent<Samurai.UI.aMbUIInOutAnimation>().ShowSelf( 0f );
			
			if( m_Menu != null )
			{
				foreach( cPrefabControllerHomeUICatalogListItem item in m_Menu )
				{
					item.Show( 0f );
				}

				m_MenuView.ResetPosition();
				m_MenuView.InitScrollBounds(false, true);

				Vector3 defPos = m_MenuView.transform.localPosition;
				m_MenuView.transform.localPosition = new Vector3(defPos.x, defPos.y + movePosition, defPos.z);

				Vector2 cpos = m_MenuView.panel.clipOffset;
				m_MenuView.panel.clipOffset = new Vector2(cpos.x, cpos.y - movePosition);
			}

			while( m_MenuListUI.GetComponent<Samurai.UI.aMbUIInOutAnimation>().IsPlaying )
			{
				yield return null;
			}
		}
		
		private IEnumerator hideMenu()
		{
			if( m_MenuListUI == null )
				yield break;
			
			// Rows are hidden only after the out animation ends, so they stay visible while it
			// plays.
			m_MenuListUI.GetComponent<Samurai.UI.aMbUIInOutAnimation>().HideSelf( 0f );
			
			while( m_MenuListUI.GetComponent<Samurai.UI.aMbUIInOutAnimation>().IsPlaying )
			{
				yield return null;
			}
			
			if( m_Menu != null )
			{
				foreach( cPrefabControllerHomeUICatalogListItem item in m_Menu )
				{
					item.Hide( 0f );
				}
			}
		}


		/// <summary>
		/// Each thumbnail is unregistered as a child controller before it is destroyed.
		/// </summary>
		private void destroyThumbs()
		{
			if( m_Thumbs == null ) {
				return;
			}
			foreach( Samurai.App.Common.iPrefabControllerCommonThumb thumb in m_Thumbs ) {
				RemoveChildPrefabController( thumb );
				thumb.Destroy( true );
			}
			m_Thumbs = null;
		}
		
		private IEnumerator showThumbs()
		{
			if( m_ThumbListUI == null ) {
				yield break;
			}
			
			m_ThumbListUI.GetComponent<Samurai.UI.aMbUIInOutAnimation>().ShowSelf( 0f );
			if( m_Thumbs != null ) {
				foreach( Samurai.App.Common.iPrefabControllerCommonThumb item in m_Thumbs ) {
					item.Show( 0f );
				}
				m_ThumbView.ResetPosition();
				m_ThumbView.InitScrollBounds(false, true);
				// Baseline taken after ResetPosition. SaveOffset and SetScroll work relative to
				// it.
				m_ScrollOffsetY = m_ThumbView.panel.clipOffset.y;
			}
			
			while( m_ThumbListUI.GetComponent<Samurai.UI.aMbUIInOutAnimation>().IsPlaying )
			{
				yield return null;
			}
		}
		
		private IEnumerator hideThumbs()
		{
			if( m_ThumbListUI == null ) {
				yield break;
			}
			
			m_ThumbListUI.GetComponent<Samurai.UI.aMbUIInOutAnimation>().HideSelf( 0f );
			
			while( m_ThumbListUI.GetComponent<Samurai.UI.aMbUIInOutAnimation>().IsPlaying )
			{
				yield return null;
			}
			
			if( m_Thumbs == null ) {
				yield break;
			}
			
			foreach( Samurai.App.Common.iPrefabControllerCommonThumb item in m_Thumbs ) {
				item.Hide( 0f );
			}
		}

		/// <summary>
		/// 終了.
		/// </summary>
		private void exitSequence()
		{
			// Setting both fields ends the current screen's polling loop and also Execute's outer
			// loop.
			m_MenuMode = eCatalogMenuMode.Exit;
			m_Input = eInput.Exit;
		}

		/// <summary>
		/// タイトル設定.
		/// </summary>
		private void setTitle( eCatalogMenuMode mode )
		{
			if( m_Title == null ) {
				return;
			}

			// Modes without a case leave the title sprite name empty.
			string sprite = string.Empty;
			switch( mode )
			{
				case eCatalogMenuMode.Top:
				{
					sprite = "index_Library";
					break;
				}
				case eCatalogMenuMode.Samurai:
				{
					sprite = "index_SamuraiLibrary";
					break;
				}
				case eCatalogMenuMode.Weapon:
				{
					sprite = "index_WeaponLibrary";
					break;
				}
				case eCatalogMenuMode.KunoichiWeapon:
				{
					sprite = "index_KunoichiWeaponLibrary";
					break;
				}
				case eCatalogMenuMode.Item:
				{
					sprite = "index_ItemLibrary";
					break;
				}
				case eCatalogMenuMode.Enemy:
				{
					sprite = "index_EnemyLibrary";
					break;
				}
				case eCatalogMenuMode.FirstDL:
				{
					sprite = "index_Scenario";
					break;
				}
				case eCatalogMenuMode.Scenario:
				case eCatalogMenuMode.StoryQuest:		// ストーリーミッション
				case eCatalogMenuMode.CharaQuest:		// 上忍集結証
				case eCatalogMenuMode.EventQuest:		// 特別任務
				case eCatalogMenuMode.StoryQuestPart:	// ミッション選択(パーツ)
				case eCatalogMenuMode.CharaQuestSub:	// 上忍集結証(サブパーツ)
				case eCatalogMenuMode.EventQuestStage:	// 特別任務選択(ステージ)
				case eCatalogMenuMode.StoryQuestStage:	// ミッション選択(ステージ)
				{
					sprite = "index_Scenario";
					break;
				}
			}
			
			m_Title.spriteName = sprite;
		}
		
		/// <summary>
		/// 実行.
		/// </summary>
		public IEnumerator Execute( Samurai.App.Common.cQuestInfomation quest = null, int subindex = -1 )
		{
			// Starts at Top unless a quest argument selects a deeper screen below.
			m_MenuMode = eCatalogMenuMode.Top;

			while( this.IsInitialize == false )
			{
				yield return null;
			}
			
			this.Show( 0f );
			GenericUI.FadeIn( 0f );

			bool loop = true;
			// Scenario quests open their stage list with chapter and part preset. Chara quests
			// open the variation list with subindex. Event and Key quests open the event stage
			// list for their chapter. None stays at Top, and any other genre opens the event
			// chapter list.
			if( quest != null ) {
				switch( quest.Genre ) {
					case Samurai.App.Common.eQuestGenre.Scenario:
					{
						m_MenuMode = eCatalogMenuMode.StoryQuestStage;
						m_ChapterSelect = quest.Story;
						m_PartSelect = quest.Part;
						break;
					}
					case Samurai.App.Common.eQuestGenre.Chara:
					{
						m_MenuMode = eCatalogMenuMode.CharaQuestSub;
						m_QuestSubIndex = subindex;
						break;
					}
					case Samurai.App.Common.eQuestGenre.Event:
					case Samurai.App.Common.eQuestGenre.Key:
					{
						m_ChapterSelect = quest.Story;
						m_MenuMode = eCatalogMenuMode.EventQuestStage;
						break;
					}
					case Samurai.App.Common.eQuestGenre.None:
					{
						break;
					}
					default:
					{
						m_MenuMode = eCatalogMenuMode.EventQuest;
						break;
					}
				}
			}

			// Each pass runs one screen coroutine to completion, and that coroutine leaves the
			// next mode in m_MenuMode. Only FirstDL and Exit end the loop.
			while( loop ) {
				switch( m_MenuMode ) {
					case eCatalogMenuMode.Top:			yield return cGameManager.StartCoroutine( ExecuteTop() );			break;
					case eCatalogMenuMode.Scenario:		yield return cGameManager.StartCoroutine( executeStory() );			break;
					case eCatalogMenuMode.StoryQuest:
					case eCatalogMenuMode.EventQuest:	yield return cGameManager.StartCoroutine( executeStorySelect() );	break;
					// FirstDL is also a row in the top menu, so picking it ends the catalog; the
					// FirstDL property reports this to callers.
					case eCatalogMenuMode.FirstDL:
					{
						loop = false;
						break;
					}
					case eCatalogMenuMode.StoryQuestPart:
					case eCatalogMenuMode.StoryQuestStage:{
						yield return cGameManager.StartCoroutine( executeStoryPartAndStageSelect() );	break;
					}
					case eCatalogMenuMode.CharaQuestSub: {
						yield return cGameManager.StartCoroutine( executeStoryVariationSelect() );	break;
					}
					case eCatalogMenuMode.EventQuestStage: {
						yield return cGameManager.StartCoroutine( executeEventStageSelect() );	break;
					}
					case eCatalogMenuMode.Samurai:
					case eCatalogMenuMode.Weapon:
					case eCatalogMenuMode.KunoichiWeapon:
					case eCatalogMenuMode.Item:
					case eCatalogMenuMode.Enemy:
					case eCatalogMenuMode.CharaQuest:
					{
						yield return cGameManager.StartCoroutine( executeThumbSelect() );	break;
					}
					case eCatalogMenuMode.Exit:
					{
						// 終了.
						loop = false;
						break;
					}
				}

				yield return null;
			}

			// Fades out only if not already faded, then waits for the fade to finish before
			// hiding.
			if( GenericUI.IsFadeShow() == false )
			{
				GenericUI.FadeOut( 0f );
			}
			while( GenericUI.IsFadePlaying )
			{
				yield return null;
			}
			
			this.Hide( 0f );
		}
		
		/// <summary>
		/// トップ.
		/// </summary>
		public IEnumerator ExecuteTop()
		{
			m_MenuIndex = -1;
			
			m_Input = eInput.None;
			
			this.setTitle( eCatalogMenuMode.Top );
			
			// Top rows map one to one to these modes. Selecting a row copies its mode via GetMode.
			yield return cGameManager.StartCoroutine(
				createMenu(
					eCatalogMenuMode.Scenario,
					eCatalogMenuMode.Samurai,
					eCatalogMenuMode.Weapon,
					eCatalogMenuMode.KunoichiWeapon,
					eCatalogMenuMode.Item,
					eCatalogMenuMode.Enemy,
					eCatalogMenuMode.FirstDL) );

			m_MenuView.ResetPosition();
			yield return cGameManager.StartCoroutine( showMenu( 0f ) );

			while( m_Input != eInput.Exit ) {
				switch( m_Input ) {
					// A valid row sets the next mode and ends the loop. A negative index only
					// clears the input.
					case eInput.Select: {
						m_Input = eInput.None;
						if( m_MenuIndex >= 0 ) {
							cPrefabControllerHomeUICatalogListItem item = m_Menu[ m_MenuIndex ];
							m_MenuMode = item.GetMode();
							m_Input = eInput.Exit;
						}
						break;
					}
					case eInput.Menu: {
						m_Input = eInput.None;
						// The shared menu runs inline. If it reports an interruption, the catalog
						// exits.
						yield return cGameManager.StartCoroutine(m_Parent.ExecCommonMenu());
						if( m_Parent.IsInterruptedByCommonMenu ) {
							exitSequence();
						}
						break;
					}
					case eInput.Back: {
						// Back from the top screen exits the whole catalog.
						exitSequence();
						break;
					}
				}
				
				yield return null;
			}
			
			// Hides before releasing so the out animation plays on live rows.
			yield return cGameManager.StartCoroutine( hideMenu() );
			yield return cGameManager.StartCoroutine( releaseMenu() );
		}

		/// <summary>
		/// シナリオ.
		/// </summary>
		private IEnumerator executeStory()
		{
			m_MenuIndex = -1;
			
			m_Input = eInput.None;
			
			this.setTitle( eCatalogMenuMode.Scenario );
			
			yield return cGameManager.StartCoroutine(
				createMenu(
					eCatalogMenuMode.StoryQuest,
					eCatalogMenuMode.CharaQuest,
					eCatalogMenuMode.EventQuest) );

			m_MenuView.ResetPosition();
			yield return cGameManager.StartCoroutine( showMenu( 0f ) );

			while( m_Input != eInput.Exit ) {
				switch( m_Input ) {
					case eInput.Select: {
						if( m_MenuIndex >= 0 ) {
							cPrefabControllerHomeUICatalogListItem item = m_Menu[ m_MenuIndex ];
							m_MenuMode = item.GetMode();
							m_Input = eInput.Exit;
						}
						break;
					}
					case eInput.Menu: {
						m_Input = eInput.None;
						yield return cGameManager.StartCoroutine(m_Parent.ExecCommonMenu());
						if( m_Parent.IsInterruptedByCommonMenu ) {
							exitSequence();
						}
						break;
					}
					// Back from this screen returns to Top instead of exiting.
					case eInput.Back: {
						m_MenuMode = eCatalogMenuMode.Top;
						m_Input = eInput.Exit;
						break;
					}
				}
				
				yield return null;
			}
			
			yield return cGameManager.StartCoroutine( hideMenu() );
			
			yield return cGameManager.StartCoroutine( releaseMenu() );
		}
		
		/// <summary>
		/// メインストーリー、バリエーションミッション、特殊ミッション共通の章選択.
		/// </summary>
		private IEnumerator executeStorySelect()
		{
			m_MenuIndex = -1;
			
			m_Input = eInput.None;
			
			this.setTitle( eCatalogMenuMode.Scenario );
			
			Samurai.App.Home.Catalog.cCatalogList questlist = null;
			// Picks the chapter source for the mode. An unknown mode falls back to the Scenario
			// menu.
			switch( m_MenuMode ) {
				case eCatalogMenuMode.StoryQuest:	questlist = m_Parent.Util.StoryQuestList;	break;
				case eCatalogMenuMode.CharaQuest:	questlist = m_Parent.Util.CharaQuestList;	break;
				case eCatalogMenuMode.EventQuest:	questlist = m_Parent.Util.EventQuestList;	break;
				default: {
					m_MenuMode = eCatalogMenuMode.Scenario;
					yield break;
				}
			}
			
			int len = questlist.CountMaxList;
			// An empty list returns to the Scenario menu without building rows.
			if( len == 0 ) {
				m_MenuMode = eCatalogMenuMode.Scenario;
				yield break;
			}

			m_Menu = new cPrefabControllerHomeUICatalogListItem[ len ];
			yield return cGameManager.StartCoroutine( cPrefabControllerHomeUICatalogListItem.CreateQuestList( this.ParentScene, m_MenuGrid, m_Menu, questlist ) );

			Samurai.App.Common.cQuestInfomation quest = null;
			
			m_MenuView.ResetPosition();
			
			// Records the view position after ResetPosition but before showMenu reapplies the
			// saved offset. The distance stored on selection therefore includes that restored
			// shift plus any new scrolling.
			Vector3 defPos = Vector3.zero;
			defPos = m_MenuView.transform.localPosition;

			yield return cGameManager.StartCoroutine( showMenu(m_StorySelectViewOffset) );
			
			while( m_Input != eInput.Exit ) {
				switch( m_Input ) {
					case eInput.Select: {
						// The row index is kept as m_QuestSubIndex. Chara opens the variation
						// list, Scenario opens the part list and Event or Key opens the stage
						// list, each with the chapter stored. Any other quest just ends the loop.
						if( m_MenuIndex >= 0 ) {
							cPrefabControllerHomeUICatalogListItem item = m_Menu[ m_MenuIndex ];
							quest = item.GetQuest();
							m_Input = eInput.None;
							m_QuestSubIndex = m_MenuIndex;					
							if (quest.Genre == Samurai.App.Common.eQuestGenre.Chara){
								m_Input = eInput.Exit;
								m_MenuMode = eCatalogMenuMode.CharaQuestSub;
								
							}else if (quest.Genre == Samurai.App.Common.eQuestGenre.Scenario){
								m_Input = eInput.Exit;
								m_MenuMode = eCatalogMenuMode.StoryQuestPart;
								m_ChapterSelect = quest.Story;
							}else if (quest.Genre == Samurai.App.Common.eQuestGenre.Event ||
							          quest.Genre == Samurai.App.Common.eQuestGenre.Key) {
								m_Input = eInput.Exit;
								m_MenuMode = eCatalogMenuMode.EventQuestStage;
								m_ChapterSelect = quest.Story;
							}else if (quest != null) {
								m_Input = eInput.Exit;
							}
							
							// Example: with defPos y 0, a view at y 200 when the row is picked
							// stores 200 for the next visit.
							m_StorySelectViewOffset = (m_MenuView.transform.localPosition.y - defPos.y);
						}
						break;
					}
					case eInput.Menu: {
						m_Input = eInput.None;
						yield return cGameManager.StartCoroutine(m_Parent.ExecCommonMenu());
						if( m_Parent.IsInterruptedByCommonMenu ) {
							exitSequence();
						}
						break;
					}
					case eInput.Back: {
						// Back goes to the Scenario menu and forgets the saved scroll.
						m_MenuMode = eCatalogMenuMode.Scenario;
						m_Input = eInput.Exit;
						m_StorySelectViewOffset = 0f;
						break;
					}
				}
				
				yield return null;
			}
			
			yield return cGameManager.StartCoroutine( hideMenu() );
			
			yield return cGameManager.StartCoroutine( releaseMenu() );

			bool chk = 	quest != null;
			// A picked quest of any genre other than Scenario, Event or Key is requested from the
			// parent with m_QuestSubIndex. exitSequence then replaces whatever mode the loop set.
			if (chk && quest.Genre != Samurai.App.Common.eQuestGenre.Scenario && quest.Genre != Samurai.App.Common.eQuestGenre.Event && quest.Genre != Samurai.App.Common.eQuestGenre.Key) {
				m_Parent.RequestQuest( quest, m_QuestSubIndex );
				exitSequence();
			}
		}
		
		/// <summary>
		/// バリエーション選択.
		/// </summary>
		private IEnumerator executeStoryVariationSelect()
		{
			m_MenuIndex = -1;
			
			m_Input = eInput.None;

			eCatalogMenuMode returnMode = eCatalogMenuMode.None;
			this.setTitle( eCatalogMenuMode.Scenario );
			
			Samurai.App.Home.Catalog.cCatalogVariationList questlist = null;

			Samurai.App.Common.cSamurai sam = null;
			switch( m_MenuMode ) {
				case eCatalogMenuMode.CharaQuestSub: {
					// Variations come from m_QuestSubIndex. The background samurai is built from
					// the TermSamurai of the first quest in the list.
					questlist = m_Parent.Util.getCharaVariation( m_QuestSubIndex );
					Samurai.App.Common.cQuestInfomation questtop = questlist.getFirst<Samurai.App.Common.cQuestInfomation>();
					sam = new Samurai.App.Common.cSamurai(ParentScene.ParamManager.getSamuraiData(questtop.TermSamurai), 0);
					returnMode = eCatalogMenuMode.CharaQuest;
					break;
				}
			}
			
			int len = questlist.Count;
			// An empty variation list returns to the Scenario menu.
			if( len == 0 ) {
				m_MenuMode = eCatalogMenuMode.Scenario;
				yield break;
			}
			
			// ミッション選択画面と座標被りをさけるため、一度ずらす.
			m_MenuListOriginOffset = m_MenuListUI.transform.localPosition.x;
			// Records and replaces the x position here. It is restored after hideMenu and before
			// the rows are released.
			SetMenuOffset(m_MenuListUI, c_CharaQuestListOffset);
			
			m_Menu = new cPrefabControllerHomeUICatalogListItem[ len ];
			yield return cGameManager.StartCoroutine( cPrefabControllerHomeUICatalogListItem.CreateQuestSubList( this.ParentScene, m_MenuGrid, m_Menu, questlist, sam ) );

			Samurai.App.Common.cQuestInfomation quest = null;

			m_MenuView.ResetPosition();
			yield return cGameManager.StartCoroutine( showMenu() );
			
			// The background is created after the list is shown and its atlas is loaded before
			// use. It is hidden, the atlas released and the background destroyed after the list is
			// released.
			m_BGSamurai = new Samurai.App.Common.cPrefabControllerCommonUIBackgroundSamurai( ParentScene );
			yield return cGameManager.StartCoroutine( m_BGSamurai.Create( ) );
			yield return cGameManager.StartCoroutine( sam.loadAtlas( false ) );
			m_BGSamurai.SetPosForCatalogCharaQuest();
			m_BGSamurai.SetColorWhite();
			m_BGSamurai.setAtlas( sam.getAtlas() );
			m_BGSamurai.Show( 0f );
			
			while( m_Input != eInput.Exit ) {
				switch( m_Input ) {
					case eInput.Select: {
						if( m_MenuIndex >= 0 ) {
							cPrefabControllerHomeUICatalogListItem item = m_Menu[ m_MenuIndex ];
							quest = item.GetQuest();
							m_Input = eInput.Exit;
						}
						break;
					}
					case eInput.Menu: {
						m_Input = eInput.None;
						yield return cGameManager.StartCoroutine(m_Parent.ExecCommonMenu());
						if( m_Parent.IsInterruptedByCommonMenu ) {
							exitSequence();
						}
						break;
					}
					case eInput.Back: {
						// Back returns to the chara quest thumbnails.
						m_MenuMode = returnMode;
						m_Input = eInput.Exit;
						break;
					}
				}
				
				yield return null;
			}
			
			yield return cGameManager.StartCoroutine( hideMenu() );

			SetMenuOffset(m_MenuListUI, m_MenuListOriginOffset);
			
			yield return cGameManager.StartCoroutine( releaseMenu() );

			m_BGSamurai.Hide( 0f );
			sam.releaseAtlas();
			
			if( m_BGSamurai != null )
			{
				m_BGSamurai.Destroy( true );
				m_BGSamurai = null;
			}

			bool chk = 	quest != null;
			// A picked variation is requested with the same sub-index, and the catalog exits.
			if (chk){
				m_Parent.RequestQuest( quest, m_QuestSubIndex );
				exitSequence();
			}
		}
		
		/// <summary>
		/// パート、ステージ、選択.
		/// </summary>
		private IEnumerator executeStoryPartAndStageSelect()
		{
			m_MenuIndex = -1;
			
			m_Input = eInput.None;

			eCatalogMenuMode returnMode = eCatalogMenuMode.None;

			this.setTitle( eCatalogMenuMode.Scenario );
			
			Samurai.App.Common.cQuestInfomation[] questlist = null;
			// Part mode lists parts of m_ChapterSelect and returns to the chapter list on Back.
			// Stage mode lists stages of that chapter and m_PartSelect and returns to the part
			// list.
			switch( m_MenuMode ) {
				case eCatalogMenuMode.StoryQuestPart: {
					questlist = m_Parent.Util.getPartList( m_ChapterSelect );
					returnMode = eCatalogMenuMode.StoryQuest;
					break;
				}
				case eCatalogMenuMode.StoryQuestStage: {
					questlist = m_Parent.Util.getStageList( m_ChapterSelect, m_PartSelect );
					returnMode = eCatalogMenuMode.StoryQuestPart;
					break;
				}
			}
			
			int len = questlist.Length;
			// An empty list goes straight back one level.
			if( len == 0 ) {
				m_MenuMode = returnMode;
				yield break;
			}

			m_Menu = new cPrefabControllerHomeUICatalogListItem[ len ];
			yield return cPrefabControllerHomeUICatalogListItem.CreateQuestPartStageList( this.ParentScene, m_MenuGrid, m_Menu, questlist, m_MenuMode == eCatalogMenuMode.StoryQuestStage );

			Samurai.App.Common.cQuestInfomation quest = null;
			
			m_MenuView.ResetPosition();
			
			// Only the part list reapplies a saved offset. The stage list opens at its reset
			// position.
			float movePos = 0f;
			if (m_MenuMode == eCatalogMenuMode.StoryQuestPart){
				movePos = m_StorySelectPartViewOffset;
			}
			
			Vector3 defPos = Vector3.zero;
			defPos = m_MenuView.transform.localPosition;
			
			yield return cGameManager.StartCoroutine( showMenu(movePos) );
			
			while( m_Input != eInput.Exit ) {
				switch( m_Input ) {
					case eInput.Select: {
						if( m_MenuIndex >= 0 ) {
							// Picking a part stores the part and scroll distance and switches to
							// stage mode. Picking a stage keeps the quest for the request after
							// cleanup.
							if( m_MenuMode == eCatalogMenuMode.StoryQuestPart ) {
								m_MenuMode = eCatalogMenuMode.StoryQuestStage;
								m_PartSelect = questlist[ m_MenuIndex ].Part;
								m_Input = eInput.Exit;
								
								m_StorySelectPartViewOffset = m_MenuView.transform.localPosition.y - defPos.y;
							}
							else {
								quest = questlist[ m_MenuIndex ];
								m_Input = eInput.Exit;
							}
						}
						break;
					}
					case eInput.Menu: {
						m_Input = eInput.None;
						yield return cGameManager.StartCoroutine(m_Parent.ExecCommonMenu());
						if( m_Parent.IsInterruptedByCommonMenu ) {
							exitSequence();
						}
						break;
					}
					case eInput.Back: {
						// Leaving the part list by Back clears its saved offset so the next
						// chapter opens at the top.
						if( m_MenuMode == eCatalogMenuMode.StoryQuestPart ) {
							m_StorySelectPartViewOffset = 0f;
						}
						m_MenuMode = returnMode;
						m_Input = eInput.Exit;
						break;
					}
				}
				
				yield return null;
			}
			
			yield return cGameManager.StartCoroutine( hideMenu() );
			
			yield return cGameManager.StartCoroutine( releaseMenu() );

			bool chk = 	quest != null;
			if (chk){
				m_Parent.RequestQuest( quest, m_QuestSubIndex );
				exitSequence();
			}
		}

		/// <summary>
		/// 特別任務ステージ選択.
		/// </summary>
		private IEnumerator executeEventStageSelect()
		{
			m_MenuIndex = -1;
			
			m_Input = eInput.None;

			this.setTitle( eCatalogMenuMode.EventQuest );
			eCatalogMenuMode returnMode = eCatalogMenuMode.EventQuest;
			
			Samurai.App.Common.cQuestInfomation[] questlist = null;
			// Stages come from m_ChapterSelect. Back and an empty list both return to the event
			// chapter list.
			questlist = m_Parent.Util.getEventStage( m_ChapterSelect );
			
			int len = questlist.Length;
			if( len == 0 ) {
				m_MenuMode = returnMode;
				yield break;
			}

			m_Menu = new cPrefabControllerHomeUICatalogListItem[ len ];
			yield return cPrefabControllerHomeUICatalogListItem.CreateEventQuestStageList( this.ParentScene, m_MenuGrid, m_Menu, questlist );

			Samurai.App.Common.cQuestInfomation quest = null;
			
			m_MenuView.ResetPosition();
			yield return cGameManager.StartCoroutine( showMenu(0f) );
			
			while( m_Input != eInput.Exit ) {
				switch( m_Input ) {
					case eInput.Select: {
						if( m_MenuIndex >= 0 ) {
								quest = questlist[ m_MenuIndex ];
								m_Input = eInput.Exit;
						}
						break;
					}
					case eInput.Menu: {
						m_Input = eInput.None;
						yield return cGameManager.StartCoroutine(m_Parent.ExecCommonMenu());
						if( m_Parent.IsInterruptedByCommonMenu ) {
							exitSequence();
						}
						break;
					}
					case eInput.Back: {
						m_MenuMode = returnMode;
						m_Input = eInput.Exit;
						break;
					}
				}
				
				yield return null;
			}
			
			yield return cGameManager.StartCoroutine( hideMenu() );
			
			yield return cGameManager.StartCoroutine( releaseMenu() );

			bool chk = 	quest != null;
			if (chk){
				// Event stages are requested with sub-index -1.
				m_Parent.RequestQuest( quest, -1 );
				exitSequence();
			}
		}
		
		/// <summary>
		/// サムネイル選択.
		/// </summary>
		private IEnumerator executeThumbSelect()
		{
			m_MenuIndex = -1;
			
			m_Input = eInput.None;
			
			Samurai.App.Home.Catalog.cCatalogList list = null;
			// Picks the data source for the grid mode. Item mode reads the list for the current
			// filter; an unknown mode goes back to Top.
			switch( m_MenuMode ) {
				case eCatalogMenuMode.Enemy: {
					list = m_Parent.Util.EnemyList;		break;
				}
				case eCatalogMenuMode.Samurai: {
					list = m_Parent.Util.SamuraiList;	break;
				}
				case eCatalogMenuMode.Weapon: {
					list = m_Parent.Util.WeaponList;	break;
				}
				case eCatalogMenuMode.KunoichiWeapon: {
					list = m_Parent.Util.KunoichiWeaponList;	break;
				}
				case eCatalogMenuMode.Item: {
					list = m_Parent.Util.getItemList( m_ItemFilter );	break;
				}
				case eCatalogMenuMode.CharaQuest: {
					list = m_Parent.Util.CharaQuestList;	break;
				}
				default: {
					m_MenuMode = eCatalogMenuMode.Top;
					yield break;
				}
			}
			
			this.setTitle( m_MenuMode );
			
			int len = list.CountMaxList;
			// An empty list returns to Top without building thumbnails.
			if( len == 0 ) {
				m_MenuMode = eCatalogMenuMode.Top;
				yield break;
			}

			m_Thumbs = new Samurai.App.Common.iPrefabControllerCommonThumb[ len ];
			yield return cCatalogThumbItem.CreateThumbList( m_Parent, m_ThumbGrid, m_Thumbs, list );


			// The atlas manager runs alongside the screen without being awaited. It is finished
			// only after the thumbnails are hidden.
			Samurai.App.Common.cThumbAtlasManager ThumbManager = new Samurai.App.Common.cThumbAtlasManager();
			ThumbManager.add( m_Thumbs, m_ThumbDrag);
			cGameManager.StartCoroutine( ThumbManager.execute() );

			m_ThumbView.ResetPosition();
			yield return cGameManager.StartCoroutine( showThumbs() );
			
			// The item tab is shown for Item mode only when not already visible, since a filter
			// rebuild re-enters with it still open.
			if( ( m_MenuMode == eCatalogMenuMode.Item ) && ( m_ItemTab.IsShow == false ) ) {
				m_ItemTab.Show( 0f );
			}

			bool reentry = false;
			// reentry ends the loop without Exit. Execute's loop then calls this coroutine again
			// with the same mode and the new filter.
			while( m_Input != eInput.Exit && !reentry ) {
				switch( m_Input ) {
					case eInput.ThumbSelect: {
						if( m_ThumbIndex >= 0 ) {
							// Scroll is saved before a detail screen opens and restored by
							// SetScroll after it closes.
							SaveOffset( m_MenuMode, m_ThumbView.panel.clipOffset.y );
							SoundManager.PlaySE( "se009" );
							
							Samurai.App.Common.iPrefabControllerCommonThumb thumb = m_Thumbs[ m_ThumbIndex ];
							if( m_MenuMode == eCatalogMenuMode.Item ) {
								Samurai.App.Common.cItem item = ( (Samurai.App.Common.cPrefabControllerCommonItemThumb)thumb ).Item;
								yield return cPrefabControllerHomeUIItemDetail.ShowDetail( item, this.ParentScene, eLayer.UI, cPrefabControllerHomeUIItemDetail.eMode.Simple );
							}
							else if( m_MenuMode == eCatalogMenuMode.Samurai ) {
								// Builds an array parallel to the list, with null wherever the
								// entry isn't open. The detail screens skip these nulls when
								// paging. Each cast assumes the mode's thumbnails are of the
								// matching type and throws InvalidCastException otherwise.
								System.Func<int, Samurai.App.Common.cSamurai> func = (i) => {
									if(! list.IsOpen(i)){
										return null;
									}
									return ((Samurai.App.Common.cPrefabControllerCommonSamuraiThumb)m_Thumbs[i]).Samurai;
								};
								Samurai.App.Common.cSamurai[] samurais = Enumerable.Range(0, list.CountMaxList).Select(func).ToArray();
								
								yield return executeSamuraiDetail( samurais, m_ThumbIndex, list );
							}
							else if( m_MenuMode == eCatalogMenuMode.Weapon ) {
								System.Func<int, Samurai.App.Common.cWeapon> func = (i) => {
									if(! list.IsOpen(i)){
										return null;
									}
									return ((Samurai.App.Common.cPrefabControllerCommonItemThumb)m_Thumbs[i]).Weapon;
								};
								Samurai.App.Common.cWeapon[] weapons = Enumerable.Range(0, list.CountMaxList).Select(func).ToArray();
								
								yield return executeWeaponDetail( weapons, m_ThumbIndex, list );
							} else if( m_MenuMode == eCatalogMenuMode.KunoichiWeapon ) {
								System.Func<int, Samurai.App.Common.cWeapon> func = (i) => {
									if(! list.IsOpen(i)){
										return null;
									}
									return ((Samurai.App.Common.cPrefabControllerCommonItemThumb)m_Thumbs[i]).Weapon;
								};
								Samurai.App.Common.cWeapon[] weapons = Enumerable.Range(0, list.CountMaxList).Select(func).ToArray();
								yield return executeWeaponDetail( weapons, m_ThumbIndex, list, true );

							} else if( m_MenuMode == eCatalogMenuMode.Enemy ) {
								System.Func<int, cEnemy> func = (i) => {
									if(! list.IsOpen(i)){
										return null;
									}
									return ((Samurai.App.Common.cPrefabControllerCommonEnemyThumb)m_Thumbs[i]).Enemy;
								};
								cEnemy[] enemys = Enumerable.Range(0, list.CountMaxList).Select(func).ToArray();
								yield return executeEnemyDetail( enemys, m_ThumbIndex, list );
								
							}
							else if( m_MenuMode == eCatalogMenuMode.CharaQuest ) {
								// A chara quest thumbnail opens its variation list. The break
								// leaves the switch with Exit already set.
								m_QuestSubIndex = m_ThumbIndex;
								m_MenuMode = eCatalogMenuMode.CharaQuestSub;
								m_Input = eInput.Exit;
								break;
							}
							
							// After a detail screen, input is cleared, an interrupt from the
							// shared menu exits, and scroll is restored.
							m_ThumbIndex = -1;
							m_Input = eInput.None;

							if( m_Parent.IsInterruptedByCommonMenu ) {
								exitSequence();
							}

							SetScroll(m_MenuMode, m_ThumbView, m_ScrollOffsetY);

						}
						
						break;
					}
					case eInput.Menu: {
						m_Input = eInput.None;
						yield return cGameManager.StartCoroutine(m_Parent.ExecCommonMenu());
						if( m_Parent.IsInterruptedByCommonMenu ) {
							exitSequence();
						}
						break;
					}
					case eInput.Back: {
						// Back from chara quests returns to the Scenario menu. Other grids return
						// to Top.
						if( m_MenuMode == eCatalogMenuMode.CharaQuest ) {
							m_MenuMode = eCatalogMenuMode.Scenario;
							m_Input = eInput.Exit;
						}
						else {
							m_MenuMode = eCatalogMenuMode.Top;
							m_Input = eInput.Exit;
						}
						break;
					}
					// With no input, polls the item tab. A tapped filter that differs, or with no
					// tap a current filter that differs, becomes m_ItemFilter and triggers a
					// rebuild. Example: filter 0 and TapFilter 2 sets filter 2 and reentry.
					case eInput.None: {
						if( m_ItemTab.TapFilter >= 0 && ( m_ItemTab.TapFilter != m_ItemFilter ) ) {
							m_ItemFilter = m_ItemTab.TapFilter;
							reentry = true;
						}
						else if( ( m_ItemTab.TapFilter < 0 ) && ( m_ItemTab.CurrentFilter != m_ItemFilter ) ) {
							m_ItemFilter = m_ItemTab.CurrentFilter;
							reentry = true;
						}
						break;
					}
				}
				
				yield return null;
			}
			// The tab stays visible across a rebuild and is hidden only when leaving the grid.
			if( m_ItemTab.IsShow && !reentry ) {
				m_ItemTab.Hide( 0f );
			}
			// Teardown order: hide, stop the atlas manager, release the list, then destroy the
			// controllers.
			yield return hideThumbs();
			yield return ThumbManager.finish();
			yield return cCatalogThumbItem.ReleaseThumbList( m_Thumbs );
			destroyThumbs();
		}
		
		/// <summary>
		/// オフセット保存.
		/// アイテムタブは処理しない.
		/// </summary>
		private void SaveOffset(eCatalogMenuMode mode, float offsetY) {
			if( mode == eCatalogMenuMode.Item ) {
				return;
			}
			// Example: baseline -10 and a tap at clip y -250 gives -10 - (-250) = 240.
			m_ScrollOffsetY -= offsetY;
		}

		/// <summary>
		/// リストスクロールの設定.
		/// アイテムタブは処理しない.
		/// </summary>
		private void SetScroll(eCatalogMenuMode mode, UIScrollView scrollView, float offsetY) {
			// Item mode neither saves nor restores scroll.
			if( mode == eCatalogMenuMode.Item ) {
				return;
			}

			scrollView.MoveRelative(new Vector3( 0, offsetY, 0));
			// Moves the view by offsetY, then stores the new clip y plus offsetY in
			// m_ScrollOffsetY.
			m_ScrollOffsetY = scrollView.panel.clipOffset.y + offsetY;
		}

		private void SetMenuOffset(GameObject obj, float offset)
		{
			if (obj == null) 
				return;

			Vector3 pos = obj.transform.localPosition;
			// Only x is replaced; y and z keep their values.
			pos.x = offset;

			obj.transform.localPosition = pos;
		}
		
		private IEnumerator executeWeaponDetail( Samurai.App.Common.cWeapon[] weapons, int index, Samurai.App.Home.Catalog.cCatalogList list, bool isKunoichiWeapon = false )
		{
			// 背景ルートを生成しておかないと途中でFadeOutしてちぎれる.
			GameObject gene = cUtility.GetRoot( eLayer.Generic );
			// The Generic root is deactivated while the UI_Over root is created if missing, then
			// reactivated. DontDestroyOnLoad keeps it through scene loads.
			GameObject uiover = cUtility.GetRoot(eLayer.UI_Over);
			gene.SetSafeActive( false );
			UnityEngine.Object.DontDestroyOnLoad( gene );
			if( uiover == null )
				yield return cUtility.CreateRoot( eLayer.UI_Over );
			gene.SetSafeActive( true );
			UnityEngine.Object.DontDestroyOnLoad( gene );
			
			// Fades out and waits before hiding the catalog so the switch happens under the fade.
			GenericUI.FadeOut( 0f );
			yield return new WaitWhile( () => { return GenericUI.IsFadePlaying; } );
			
			this.Hide( 0f );

			bool fade = true;

			Samurai.App.Common.cPrefabControllerCommonUIWeaponDetail growthDetail = null;
			
			// Shows one weapon per pass and ends when the detail reports no swipe or no result.
			while(true)
			{
				eDetailResult result = eDetailResult.None;

				aSceneController scene = this.ParentScene;
				Samurai.App.Common.cWeapon wpn = weapons[ index ];
		
				// Non-material weapons use one growth detail, created on the first pass and
				// repointed by SetWeapon after that. Other weapons get a fresh status detail that
				// is destroyed each pass.
				if (wpn != null && !wpn.Data.IsMaterial){
					GenericUI.ShowLoading( true );
					
					if (growthDetail == null){
						growthDetail = new Samurai.App.Common.cPrefabControllerCommonUIWeaponDetail(scene, false);
						yield return cGameManager.StartCoroutine( growthDetail.Create( wpn ) );

						while( growthDetail.IsInitialize == false ) {
							yield return null;
						}
						
						growthDetail.ExecuteGenericMenuFunc = m_Parent.ExecCommonMenu;
						growthDetail.ResultGenericMenuFunc = m_Parent.CheckInterruptedByCommonMenu;
					}else{
						growthDetail.SetWeapon(wpn);
					}
					
					yield return cGameManager.StartCoroutine( growthDetail.Setup(false, false) );
					GenericUI.ShowLoading( false );
					growthDetail.Show( 0f );
					growthDetail.SetSwipe2(false);
					yield return cGameManager.StartCoroutine( growthDetail.ExecuteForCatalog() );
					growthDetail.Hide( 0f );
					if( GenericUI.IsNotCalledFadeOut ) {
						GenericUI.FadeOut( 0f );
					}
					while( GenericUI.IsFadePlaying ) {
						yield return null;
					}
					Samurai.App.Common.cPrefabControllerCommonUIWeaponDetail.SwipeState state = growthDetail.swipeState;
					growthDetail.SetSwipe2(true);
					if( state == Samurai.App.Common.cPrefabControllerCommonUIWeaponDetail.SwipeState.NONE ){
						break;
					}
					while(true){
						if( state == Samurai.App.Common.cPrefabControllerCommonUIWeaponDetail.SwipeState.RIGHT ){
							// Wraps around and keeps stepping until it reaches a non-null entry.
							// Example: index 0 of 5 with RIGHT gives (0 + 5 - 1) % 5 = 4.
							index = ( index + weapons.Length - 1 ) % weapons.Length;
						}else if( state == Samurai.App.Common.cPrefabControllerCommonUIWeaponDetail.SwipeState.LEFT ){
							index = ( index + 1 ) % weapons.Length;
						}
						if(weapons[index] != null){
							break;
						}
					}
				}else{
					Samurai.App.Common.cPrefabControllerCommonUIUnitStatusDetail detail = new Samurai.App.Common.cPrefabControllerCommonUIUnitStatusDetail(this.ParentScene, false);
					Samurai.App.Common.Detail.eDetailMode mode = isKunoichiWeapon ? 
						Samurai.App.Common.Detail.eDetailMode.StatusCatalogKunoichiWeapon :
						Samurai.App.Common.Detail.eDetailMode.StatusCatalogWeapon;
					yield return detail.Create( weapons[ index ], mode, list.getVariationList( index ) );

					while( detail.IsInitialize == false ) {
						yield return null;
					}
					
					while( detail.IsWeaponOK == false ) {
						yield return null;
					}

					detail.Show( 0f );
					detail.ResetPosition();
					detail.GenericUI.FadeIn( 0f );
					yield return detail.Execute();
					detail.GenericUI.FadeOut( 0f );
					while( detail.GenericUI.IsFadePlaying ) {
						yield return null;
					}
					
					result = detail.Result;
					// Leaving through the global menu suppresses the closing fade-in.
					fade = !detail.ExitGlobalMenu;
					
					detail.Hide( 0f );
					detail.Destroy( true );
					detail = null;

					if( result == eDetailResult.None ){
						break;
					}
					while(true){
						if( result == eDetailResult.ChangeSamuraiNext ){
							index = ( index + 1 ) % weapons.Length;
						}else if( result == eDetailResult.ChangeSamuraiPrev ){
							index = ( index + weapons.Length - 1 ) % weapons.Length;
						}
						if(weapons[index] != null){
							break;
						}
					}
				}
			}
		
			// The shared growth detail is destroyed once, after paging ends.
			if (growthDetail != null){
				growthDetail.Destroy( true );
			}
			
			this.Show( 0f );
			// Fades back in unless suppressed above or the parent reports a shared menu
			// interruption.
			if (fade){
				if( !m_Parent.CheckInterruptedByCommonMenu() ){
					GenericUI.FadeIn( 0f );
				}
			}
		}
		
		private IEnumerator executeEnemyDetail( cEnemy[] enemys, int index, Samurai.App.Home.Catalog.cCatalogList list )
		{
			// Enemy details are handled entirely by the shared status detail helper.
			return Samurai.App.Common.cPrefabControllerCommonUIUnitStatusDetail.ExecuteCatalogEnemyDetail(enemys, index, this, list);
		}
		private IEnumerator executeSamuraiDetail( Samurai.App.Common.cSamurai[] samurais, int index, Samurai.App.Home.Catalog.cCatalogList list )
		{
			// 背景ルートを生成しておかないと途中でFadeOutしてちぎれる.
			GameObject gene = cUtility.GetRoot( eLayer.Generic );
			// Same root preparation as the weapon detail, so the fade doesn't cut off the
			// background.
			GameObject uiover = cUtility.GetRoot(eLayer.UI_Over);
			gene.SetSafeActive( false );
			UnityEngine.Object.DontDestroyOnLoad( gene );
			if( uiover == null )
				yield return cUtility.CreateRoot( eLayer.UI_Over );
			gene.SetSafeActive( true );
			UnityEngine.Object.DontDestroyOnLoad( gene );

			GenericUI.FadeOut( 0f );
			yield return new WaitWhile( () => { return GenericUI.IsFadePlaying; } );
			
			this.Hide( 0f );
			
			bool fade = true;

			Samurai.App.Home.cPrefabControllerHomeUIUnitGrowthDetail growthDetail = null;
			cPrefabControllerHomeUIUnitGrowthDetailBase growthDetailBase = null;
			Samurai.App.Common.cPrefabControllerCommonUIUnitStatusDetail statusDetail = null;
			
			while(true)
			{
				eDetailResult result = eDetailResult.None;

				aSceneController scene = this.ParentScene;
				Samurai.App.Common.cSamurai sam = samurais[ index ];
		
				// Normal feed samurai use the growth detail on a base panel, both created on the
				// first such pass and reused afterwards. All others open a new status detail in
				// MaterialSamurai mode each pass.
				if (sam != null && sam.Data.FeedType == Samurai.App.Common.eSamuraiFeedType.Normal){
					
					GenericUI.ShowLoading( true );
					
					if (growthDetail == null){


						// The base is created first because the growth detail attaches to its
						// UIPanel through setDetailBase.
						growthDetailBase = new cPrefabControllerHomeUIUnitGrowthDetailBase(scene);
						yield return cGameManager.StartCoroutine( growthDetailBase.Create( ) );
						while( growthDetailBase.IsInitialize == false ) {
							yield return null;
						}

						growthDetail = new cPrefabControllerHomeUIUnitGrowthDetail(scene);
						yield return cGameManager.StartCoroutine( growthDetail.Create( sam ) );

						while( growthDetail.IsInitialize == false ) {
							yield return null;
						}
						growthDetail.setDetailBase( growthDetailBase, growthDetailBase.Object.GetComponent<UIPanel>());

						growthDetail.ExecuteGenericMenuFunc = m_Parent.ExecCommonMenu;
						growthDetail.ResultGenericMenuFunc = m_Parent.CheckInterruptedByCommonMenu;
						growthDetail.BackGround = m_Parent.BackGround;
					}else{
						// Later passes reuse the growth detail and only load the new samurai.
						yield return cGameManager.StartCoroutine( growthDetail.SetupSamurai(sam) );
					}
					
					GenericUI.ShowLoading( false );
					
					growthDetailBase.Show( 0f );
					yield return cGameManager.StartCoroutine( growthDetail.ExecuteForCatalog() );
					growthDetailBase.Hide( 0f );
					
					if( GenericUI.IsNotCalledFadeOut ) {
						GenericUI.FadeOut( 0f );
					}
					while( GenericUI.IsFadePlaying ) {
						yield return null;
					}

					result = growthDetail.Result;
				}else{
					statusDetail = new Samurai.App.Common.cPrefabControllerCommonUIUnitStatusDetail( scene , false);

					GenericUI.ShowLoading( true );
					yield return cGameManager.StartCoroutine( statusDetail.Create( samurais[ index ], Samurai.App.Common.Detail.eDetailMode.MaterialSamurai, null ) );		// 素材侍図鑑からは育成タブは表示されません.

					while( statusDetail.IsInitialize == false ) {
						yield return null;
					}
					
					while( statusDetail.IsSamuraiOK == false ) {
						yield return null;
					}
					GenericUI.ShowLoading( false );

					statusDetail.Show( 0f );
					GenericUI.FadeIn( 0f );
					
					yield return cGameManager.StartCoroutine( statusDetail.Execute() );

					GenericUI.FadeOut( 0f );
					while( GenericUI.IsFadePlaying ) {
						yield return null;
					}
					result = statusDetail.Result;
				
					statusDetail.Hide( 0f );
					statusDetail.Destroy( true );
				}


				if( result == eDetailResult.None ){
					break;
				}
				// Paging wraps and skips nulls. Example: index 3 of 4 with ChangeSamuraiNext gives
				// (3 + 1) % 4 = 0.
				while(true){
					if( result == eDetailResult.ChangeSamuraiNext ){
						index = ( index + 1 ) % samurais.Length;
					}else if( result == eDetailResult.ChangeSamuraiPrev ){
						index = ( index + samurais.Length - 1 ) % samurais.Length;
					}
					if(samurais[index] != null){
						break;
					}
				}
			}
		
			// Both growth controllers are destroyed only after paging ends, because later passes
			// reuse them.
			if (growthDetail != null){
				growthDetail.Destroy( true );
			}
			if (growthDetailBase != null){
				growthDetailBase.Destroy( true );
			}
			
			this.Show( 0f );
			// Fade here is never cleared, so the catalog fades back in unless the parent reports
			// an interruption.
			if (fade){
				if( !m_Parent.CheckInterruptedByCommonMenu() ){
					GenericUI.FadeIn( 0f );
				}
			}
		}
	}
}
