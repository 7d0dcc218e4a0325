/*
 * Shows a detail screen for one samurai unit, weapon or enemy, and offers static entry points that
 * wrap that screen in fades and let the user step through neighbouring units or enemies. Create
 * loads the 3D model and the 2D figure, builds the profile pages that fit the mode, instantiates
 * the shared UI prefab on the UI_Over layer, adds the pages to the page scroll, and ends with
 * Apply to match the current ID against the variation list. Awake reads m_UIOver and m_Fig, and
 * Create builds both before it instantiates the prefab. At run time, Update calls checkButton,
 * which records a pending eInput. Execute consumes that input each frame to open the menu, switch
 * variation or exit, and leaves m_DetailResult for the caller.
 */
using UnityEngine;
using Samurai.UI;
using Samurai.App.Generic;
using Samurai.App.Home;
using Samurai.App.Home.Catalog;
using Samurai.App.UICommon;
using Samurai.App.Common.Detail;

namespace Samurai.App.Common
{
    /// <summary>
    /// UIPrefab 連動 : [共通]鎧武者の詳細
    /// </summary>
    public class cPrefabControllerCommonUIUnitStatusDetail
		: aPrefabController
    {
		/// <summary>
		/// Index of the page that onCenter last handled. It stays -1 until the first page change,
		/// so nothing is treated as the page being left on that first call.
		/// </summary>
		private int      m_infindex      = -1;
		/// <summary>
		/// Position of the shown item inside m_variation. Apply sets it by ID match, checkButton
		/// moves it, and Execute passes it to ChangeVariation.
		/// </summary>
		private int      m_variationindex= -1;

		/// <summary>
		/// Turned off by ExecuteUnitStatusDetail for a single unit, so horizontal swipes cannot ask
		/// for a neighbour.
		/// </summary>
		private bool		m_SwipeEnable	= true;

		/// <summary>
		/// Pending input written by checkButton and cleared by Execute. While it is not None,
		/// checkButton ignores further taps, so only one action is queued at a time.
		/// </summary>
		private eInput					m_Input;

		private cMbUIControlButton		m_BtnBack			= null;
		private cMbUIControlButton		m_BtnMenu			= null;
		private cSamurai				m_Samurai			= null;
		private cEnemy					m_Enemy				= null;
		private cWeapon					m_Weapon			= null;
		/// <summary>
		/// Set by OnDestroy. Create checks it after its waits, so a screen destroyed during loading
		/// releases what Create just built.
		/// </summary>
		private bool					m_ReqSamuDestroy;
		/// <summary>
		/// Whether the full-body figure is shown. ChangeFullMode flips it after switching the
		/// display.
		/// </summary>
		private bool					m_FullMode;

		// 鎧武者・武器のレアリティ表示
		private cMbUICommonRarity		m_mbRarity			= null;
		// 武器のレアリティ変更ボタン
		private cMbUIControlButton		m_BtnRarityDown		= null;
		private cMbUIControlButton		m_BtnRarityUp		= null;

		// 属性バリエーショングリッド
		private UIGrid		m_ElementGrid							= null;
		/// <summary>
		/// One selector per enemy variation, built only in enemy mode. Selector i stands for
		/// m_variation entry i.
		/// </summary>
		private cPrefabControllerHomeUICatalogDetailElementSelector[]		m_ElementVariation;
		/// <summary>
		/// Sort number of the shown item, formatted into the catalog-number label by Apply.
		/// </summary>
		private int			m_CatalogNo		= -1;

		/// <summary>
		/// Overlay controller that owns the element grid, swipe area, page scroll and rarity
		/// widgets. Awake copies these references from it.
		/// </summary>
		private cPrefabControllerCommonUIUnitDetailOver				m_UIOver;

		// 武器の情報
		private cPrefabControllerHomeUIWeaponDetailStatus			m_WeaponDetailStatus;
		// くノ一固有武器の情報
		private cPrefabControllerHomeUICatalogDetailKunoichiWeapon	m_CatalogKunoichiWeapon;
		// 鎧武者 素材としての情報
		private cPrefabControllerHomeUIUnitGrowthDetailProfile		m_Profile_SamuraiMaterial;
		// 武器・敵の情報
		private cPrefabControllerHomeUICatalogDetailProfile 		m_Profile_WeaponAndEnemy;
		// 武器：素材
		private cPrefabControllerCommonUIWeaponDetailMaterialProfile			m_Profile_WeaponMaterial;

		private cMbUIPageScroll				m_mbPageScroll		= null;
		private cMbUIControlSwipe			m_SwipeHorizontal	= null;
		private cMbUIControlButton			m_FigBtn			= null;
		/// <summary>
		/// Root of all information widgets, hidden while full mode shows the whole figure.
		/// </summary>
		private GameObject					m_AllInfoParent;

		private cPrefabControllerCommonUIUnitDetail2D				m_Fig;
		private cPrefabControllerCommonBackground					m_UIBackground;
		/// <summary>
		/// Created only for MESH samurai and for enemies. It stays null for weapons, so every use
		/// checks for null.
		/// </summary>
		private cUnitDetail3D										m_Detail3D;

		public bool ExitGlobalMenu { get { return m_ExitGlobalMenu; } }

		public bool SwipeEnable { get { return m_SwipeEnable; } set { m_SwipeEnable = value; } }

		/// <summary>
		/// ID of the shown item. Apply compares it with each variation entry to find
		/// m_variationindex.
		/// </summary>
		private uint				m_ID;
		private Detail.eDetailMode	m_Mode;

		/// <summary>
		/// withBG adds a background controller. When the parent is the catalog scene, its menu
		/// functions are wired in, which makes applyMenuButton show the menu button.
		/// </summary>
		public cPrefabControllerCommonUIUnitStatusDetail( aSceneController parentScene, bool withBG )
			: base( parentScene )
		{
			if (withBG) {
				m_UIBackground = new cPrefabControllerCommonBackground(ParentScene);
			}

			var catalogScene = ParentScene as cSceneControllerHomeCatalog;
			if( catalogScene != null )
			{
				ExecuteGenericMenuFunc	= catalogScene.ExecCommonMenu;
				ResultGenericMenuFunc	= catalogScene.CheckInterruptedByCommonMenu;
			}
		}

		public eDetailResult Result { get { return m_DetailResult; } }

		/// <summary>
		/// The menu runs only when both functions are set. Execute yields the first, then calls the
		/// second to decide whether to leave the screen.
		/// </summary>
		public System.Func<System.Collections.IEnumerator>	ExecuteGenericMenuFunc	{ private get; set; }
		public System.Func<bool>							ResultGenericMenuFunc	{ private get; set; }

		/// <summary>
		/// Fetches the back and menu buttons from the prefab's indexer and borrows the remaining
		/// widgets from m_UIOver and m_Fig. The figure button starts disabled, and onCenter enables
		/// it only on pages where tapping the figure makes sense.
		/// </summary>
		public override void Awake()
		{
			
			cMbUIControlIndexer Indexer = Object.GetComponent<cMbUIControlIndexer>();

			m_BtnBack        = Indexer.getComponent<cMbUIControlButton>( "Return" );
			m_BtnMenu        = Indexer.getComponent<cMbUIControlButton>( "Menu" );
			m_AllInfoParent	 = Indexer.getGameObject( "All" );

			m_ElementGrid		= m_UIOver.ElementGrid;
			m_SwipeHorizontal	= m_UIOver.SwipeHorizontal;	
			m_FigBtn			= m_Fig.FigBtn;
			m_mbPageScroll		= m_UIOver.PageScroll;

			m_FigBtn.Mode		= eBtnInputMode.Disable;

			m_mbPageScroll.OnChangePage = this.onCenter;

			// 装備(武器)・敵には選択系ボタンや表示レアリティがあるのでセット
			m_BtnRarityUp	= m_UIOver.RarityUpBtn;
			m_BtnRarityDown	= m_UIOver.RarityDownBtn;
			m_mbRarity		= m_UIOver.Rarity;
			ShowInit();
		}

		/// <summary>
		/// Syncs the display with m_ID. In weapon mode it scans m_variation for the entry with the
		/// same ID, and the last match wins. This must run before applyRarityChangeButton, which
		/// reads the index. In enemy mode every selector is reset and only the matching one is
		/// highlighted. For example, with variation IDs 10, 11 and 12 and m_ID 11, selector 1 is
		/// selected and m_variationindex becomes 1.
		/// </summary>
		private void Apply()
		{
			applyMenuButton();

			var catalogNo = m_UIOver.CatalogNo;
			if(catalogNo != null )
			{
				catalogNo.text = string.Format(Text.Get("HomeGrowthDetailCatalog_CatalogNoFmt"), m_CatalogNo);
			}

			// レアリティ変更ボタンの挙動を決める
			if(m_Weapon != null )
			{
				// Weapon mode reads m_variation here, so callers of that mode pass a variation
				// list to Create.
				for(int i = 0; i < m_variation.Count; ++i)
				{
					var wep = m_variation.get<cWeaponData>(i);
					if(wep != null && m_ID == (uint)wep.ID)
					{
						m_variationindex = i;
					}
				}
			}
			applyRarityChangeButton();

			if(m_ElementVariation != null )
			{
				// 全バリエーションの選択表示をリセット
				for(int i = 0; i < m_ElementVariation.Length; ++i)
				{
					// Entries whose data is missing or whose ID differs are shown unselected.
					var enemy = m_variation.get<cEnemyData>(i);
					var select = false;
					if(enemy != null && m_ID == (uint)enemy.ID )
					{
						select = true;
						m_variationindex = i;
					}
					m_ElementVariation[i].SetSelect(select);
				}
			}
		}

		public override void Start()
		{
			InitializeEnd();
		}

		/// <summary>
		/// Polls input only after initialization and while IsPlaying is false. The weapon model is
		/// then rotated each frame.
		/// </summary>
		public override void Update()
		{
			if(!IsInitialize)
			{
				return;
			}

			if(IsPlaying)
			{
				return;
			}

			checkButton();

			updateWeaponRotation();
		}

		private void updateWeaponRotation()
		{
			if(m_Detail3D != null )
			{
				m_Detail3D.UpdateWeaponRotation();
			}
		}

		/// <summary>
		/// Actions queued by checkButton: Exit ends Execute's loop, Menu runs the generic menu, and
		/// Change loads the variation at m_variationindex.
		/// </summary>
		private enum eInput
		{
			None,
			Exit,
			Menu,
			Change,
		}

		#region 作成

		/// <summary>
		/// Sibling variations supplied by the caller. Apply, checkButton, applyRarityChangeButton
		/// and ChangeVariation all index into it.
		/// </summary>
		private cCatalogVariationList	m_variation	= null;

		/// <summary>
		/// 作成する。
		/// </summary>
		/// <param name="item">鎧武者 or 武器 or 敵.</param>
		/// <param name="mode">行動モードです</param>
		/// <param name="variation">毎画面の生成は確実にGCや負荷が高すぎ(SS8Anime etc...)。なので武器なり敵なり指定して頂く</param>
		public System.Collections.IEnumerator Create( object item, eDetailMode mode = eDetailMode.MaterialSamurai, cCatalogVariationList variation = null  )
		{
			// Builds the screen in phases. The 3D model loads as an independent coroutine while
			// the 2D figure and mode pages are pooled in corList and drained. Next come the
			// overlay, background and prefab load, then the pages are populated, instantiated and
			// registered. corList is reused for each phase.
			var corList = new System.Collections.ArrayList();
			m_variation	= variation;

			// The 3D layer is prepared before any model loading starts.
			yield return cUnitDetail3D.InitLayer();

			var rm		= ParentScene.ResourceManager;
			cAssetBundle ab = null;

			// モードごとに先に3Dモデル情報を用意しておく
			m_Mode		= mode;
			// Each 3D loader is started through cGameManager, not pooled, so it runs alongside the
			// rest and Create does not wait for it. Callers wait through IsSamuraiOK, IsEnemyOK or
			// Execute.
			switch(m_Mode)
			{
			case eDetailMode.MaterialSamurai:
				// 素材　鎧武者
				m_Samurai = (cSamurai)item;
				cGameManager.StartCoroutine( LoadSamurai() );
				m_Profile_SamuraiMaterial	= new cPrefabControllerHomeUIUnitGrowthDetailProfile( ParentScene, false );
				break;
			case eDetailMode.StatusCatalogWeapon:
				m_Weapon = (cWeapon)item;
				cGameManager.StartCoroutine( LoadWeapon() );
				// Material weapons get only the material page, while other weapons get the status
				// page plus the catalog profile.
				if(m_Weapon.Data.IsMaterial )
				{
					// 素材系
					m_Profile_WeaponMaterial	= new cPrefabControllerCommonUIWeaponDetailMaterialProfile( ParentScene );
				}
				else
				{
					m_WeaponDetailStatus		= new cPrefabControllerHomeUIWeaponDetailStatus( ParentScene );
					m_Profile_WeaponAndEnemy	= new cPrefabControllerHomeUICatalogDetailProfile( ParentScene );
				}
				break;
			case eDetailMode.StatusCatalogKunoichiWeapon:
				m_Weapon = (cWeapon)item;
				cGameManager.StartCoroutine(LoadWeapon());
				m_CatalogKunoichiWeapon = new cPrefabControllerHomeUICatalogDetailKunoichiWeapon(ParentScene);
				m_Profile_WeaponAndEnemy = new cPrefabControllerHomeUICatalogDetailProfile(ParentScene);
				break;
			case eDetailMode.StatusCatalogEnemy:
				m_Enemy = (cEnemy)item;
				cGameManager.StartCoroutine( LoadEnemy() );
				m_Profile_WeaponAndEnemy = new cPrefabControllerHomeUICatalogDetailProfile( ParentScene );
				// バリエーションがあるのでセット
				// 属性ごとのボタン
				m_ElementVariation	= new cPrefabControllerHomeUICatalogDetailElementSelector[variation.Count];
				cCoroutine.Pool( cPrefabControllerHomeUICatalogDetailElementSelector.CreateVariation(ParentScene, m_Mode, m_ElementVariation, variation) , corList);

				break;
			}
			// どのモードでも2Dモデル
			if( m_Samurai != null )
			{
				// Samurai and enemy figures use a square background, and weapons use a circle.
				m_Fig = new cPrefabControllerCommonUIUnitDetail2D( ParentScene, m_Mode );
				m_Fig.SetSamurai( m_Samurai );
				cCoroutine.Pool(m_Fig.Create( cPrefabControllerCommonUIUnitDetail2D.BGMode.Square ),corList);
			}
			if(m_Enemy != null )
			{
				m_Fig = new cPrefabControllerCommonUIUnitDetail2D( ParentScene, m_Mode );
				m_Fig.SetEnemy( m_Enemy );
				cCoroutine.Pool(m_Fig.Create( cPrefabControllerCommonUIUnitDetail2D.BGMode.Square ),corList);
			}
			if( m_Weapon != null )
			{
				m_Fig = new cPrefabControllerCommonUIUnitDetail2D( ParentScene, m_Mode );
				m_Fig.SetWeapon( m_Weapon );
				cCoroutine.Pool(m_Fig.Create( cPrefabControllerCommonUIUnitDetail2D.BGMode.Circle ),corList);
			}

			// Steps the pooled coroutines, yielding one frame per call, until cCoroutine.Run
			// reports that none remain.
			while(cCoroutine.Run(corList, 50)){ yield return null; }

			// The profile pages are created on the UI_Over layer, so its root must exist first.
			while(cUtility.GetRoot( eLayer.UI_Over, true ) == null )
			{
				yield return null;
			}

			// 裏スクロール
			// 鎧武者詳細
			if (m_Profile_SamuraiMaterial != null)
			{
				cCoroutine.Pool( m_Profile_SamuraiMaterial.Create(m_Samurai, eLayer.UI_Over ), corList );
			}

			// 鎧武者詳細
			if( m_WeaponDetailStatus != null)
			{
				cCoroutine.Pool( m_WeaponDetailStatus.Create(true, cPrefabControllerHomeUIWeaponDetailStatus.DispMode.Catalog ), corList );
			}

			// 特殊効果(とりあえずくノ一固有武器特化したものになっている：
			if( m_CatalogKunoichiWeapon != null)
			{
				cCoroutine.Pool( m_CatalogKunoichiWeapon.Create(m_Weapon), corList  );
			}

			// カタログ兼情報
			if( m_Profile_WeaponAndEnemy != null )
			{
				if( m_Enemy != null )
				{
					cCoroutine.Pool( m_Profile_WeaponAndEnemy.Create( m_Enemy ), corList );
				}
				else if( m_Weapon  != null )
				{
					cCoroutine.Pool( m_Profile_WeaponAndEnemy.Create( m_Weapon ), corList );
				}
			}

			// 武器：素材
			if (m_Profile_WeaponMaterial != null && m_Weapon != null)
			{
				cCoroutine.Pool(m_Profile_WeaponMaterial.Create(), corList);
			}

			// 正スクロール
			m_UIOver		= new cPrefabControllerCommonUIUnitDetailOver( ParentScene, m_Mode );
			cCoroutine.Pool( m_UIOver.Create(), corList );

			if (m_UIBackground != null) {
				cCoroutine.Pool(m_UIBackground.create(), corList);
			}

			// roll over
			switch(m_Mode)
			{
			// Every mode loads the same prefab and records m_ID and m_CatalogNo from the item. An
			// unknown mode ends Create without building anything more.
			case eDetailMode.MaterialSamurai:	ab = rm.Load( "UI/Common/UIUnitStatusDetail", false );	m_ID = (uint)m_Samurai.ID;		m_CatalogNo = m_Samurai.Data.SortNo;	break;
			case eDetailMode.StatusCatalogWeapon:	ab = rm.Load( "UI/Common/UIUnitStatusDetail", false );	m_ID = (uint)m_Weapon.ID;			m_CatalogNo = m_Weapon.Data.SortNo;		break;
			case eDetailMode.StatusCatalogKunoichiWeapon:   ab = rm.Load("UI/Common/UIUnitStatusDetail", false); m_ID = (uint)m_Weapon.ID; m_CatalogNo = m_Weapon.Data.SortNo; break;
			case eDetailMode.StatusCatalogEnemy:	ab = rm.Load( "UI/Common/UIUnitStatusDetail", false );	m_ID = (uint)m_Enemy.ID;			m_CatalogNo = m_Enemy.Data.SortNo;		break;
			default:	yield break;
			}
			// ロード待ち
			cCoroutine.Pool( cCoroutine.IsLoading(ab, false), corList );

			while(cCoroutine.Run(corList, 50)){ yield return null; }

			// 武器の素材情報構築	(基礎情報構築後に)
			if (m_WeaponDetailStatus != null)
			{
				// The status can only be filled once its page has initialized. The fourth argument
				// is true because this is the catalog view.
				while (!m_WeaponDetailStatus.IsInitialize) { yield return null; }
				m_WeaponDetailStatus.SetStatus(m_Weapon, false, false, true);	// 第4引数はカタログの場合のみtrue
				yield return m_WeaponDetailStatus.LoadAtlas();
			}

			// 武器詳細情報
			if (m_Profile_WeaponMaterial != null && m_Weapon != null)
			{
				while (!m_Profile_WeaponMaterial.IsInitialize) { yield return null; }
				m_Profile_WeaponMaterial.SetProfile(m_Weapon);
				m_Profile_WeaponMaterial.SetCatalogPosition();	// カタログ用の位置調整
			}

			// Instantiates the prefab under this controller on UI_Over, then unloads the bundle.
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI_Over, string.Empty );
			ab.Unload(false);

			// 最後に
			// 項を加える場合は、addGenericPageComponentByRarity に追加すること
			AddItem( m_WeaponDetailStatus	, "HomeCatalogStatus" );
			AddItem(m_CatalogKunoichiWeapon, "HomeCatalogStatus");
			AddItem( m_Profile_SamuraiMaterial	, "HomeCatalogDetail" );
			AddItem( m_Profile_WeaponAndEnemy	, "HomeCatalogDetail" );
			AddItem(m_Profile_WeaponMaterial, "HomeCatalogDetail");

			if(m_Fig != null ){ AddChildPrefabController( m_Fig ); }
			AddChildPrefabController( m_UIOver );

			// 属性ボタン
			if(m_ElementVariation != null && m_ElementGrid != null )
			{
				// Each selector is reset to the grid origin and parented to the grid, and
				// Reposition then lays them out. Variations whose unlock check fails are drawn
				// gray.
				for(int i = 0; i < m_ElementVariation.Length; ++i)
				{
					var itm = m_ElementVariation[i];
					itm.Object.transform.localPosition = Vector3.zero;
					m_ElementGrid.AddChild(itm.Object.transform);
					AddChildPrefabController( itm );

					// 選択ボタンとしてランキングを解除済みかのチェックを行う
					var isOpen = m_variation.IsOpen(i);

					// ランキング未解除なら表示できないようグレーに
					itm.SetGray(!isOpen);
				}
				m_ElementGrid.Reposition();
			}

			// OnDestroy ran while Create was still waiting, so the items and pages built here are
			// released straight away.
			if( m_ReqSamuDestroy )
			{
				ReleaseItem();
				ReleaseBase();
			}

			// Returns to the first page before Apply syncs the selection and rarity buttons.
			ResetPosition();

			// リフレクト
			Apply();
		}

		#endregion 作成

		#region 解放

		/// <summary>
		/// Hides the menu button's parent object unless both menu functions are set.
		/// </summary>
		private void applyMenuButton()
		{
			var visible	= ExecuteGenericMenuFunc != null && ResultGenericMenuFunc != null;
			CSTransform.SetSafeActive( CSTransform.GetParent( m_BtnMenu.gameObject ),	visible );
		}

		#endregion 解放

		#region 解放
		/// <summary>
		/// 被っている項を破棄する。
		/// </summary>
		private void ReleaseBase()
		{
			// Destroys each page controller and the background, then nulls its field. The null
			// checks let this run twice, once from Create and once from OnDestroy, without
			// touching anything a second time.
			if( m_Profile_SamuraiMaterial		!= null ){ m_Profile_SamuraiMaterial.Destroy( true );		m_Profile_SamuraiMaterial           = null; }
			if(m_UIBackground != null )	{ m_UIBackground.Destroy( true );						m_UIBackground	= null;	}
			if( m_WeaponDetailStatus		!= null ){ m_WeaponDetailStatus.Destroy( true );		m_WeaponDetailStatus		= null; }
			if(m_CatalogKunoichiWeapon  != null ){	m_CatalogKunoichiWeapon.Destroy( true ); m_CatalogKunoichiWeapon = null; }
			if( m_Profile_WeaponAndEnemy		!= null ){ m_Profile_WeaponAndEnemy.Destroy( true );		m_Profile_WeaponAndEnemy	= null; }
			if(m_Profile_WeaponMaterial != null ){	m_Profile_WeaponMaterial.Destroy( true ); m_Profile_WeaponMaterial = null; }
		}
		#endregion 解放

		#region 読み込み
		/// <summary>
		/// Shared by all three loaders. Each sets it false on entry and true when done, and the
		/// IsSamuraiOK, IsWeaponOK and IsEnemyOK checks read it.
		/// </summary>
		private bool m_AtlasOk;

		private System.Collections.IEnumerator LoadSamurai()
		{
			// Only MESH samurai get a 3D model. Others finish immediately with the flag set.
			m_AtlasOk = false;

			// Spine表示のみなので3Dモデルだったらココ
			if( m_Samurai.Data.FeedType == eFeedType.MESH )
			{
				m_Detail3D = new cUnitDetail3D( ParentScene );
				yield return m_Detail3D.Create( m_Samurai );
			}
			m_AtlasOk = true;
		}
		private System.Collections.IEnumerator LoadWeapon()
		{
			m_AtlasOk = false;

			// Weapons have no model here, so this only waits one frame before reporting ready.
			yield return null;

			m_AtlasOk = true;
		}
		private System.Collections.IEnumerator LoadEnemy()
		{
			m_AtlasOk = false;

			// Spine表示のみなので3Dモデルだったらココ
			m_Detail3D = new cUnitDetail3D( ParentScene );
			yield return m_Detail3D.CreateEnemy( m_Enemy );
			m_AtlasOk =true;
		}
		public bool	IsSamuraiOK
		{
			get
			{
				// True only once a samurai is set and its loader has finished. For a MESH samurai
				// the 3D model must also exist and report ready.
				if( m_Samurai == null ){ return false; }

				bool IsModel = true;
				// Spine表示のみなので3Dモデルだったらココ
				if( m_Samurai.Data.FeedType == eFeedType.MESH )
				{
					if( m_Detail3D == null ){ return false; }
					IsModel = m_Detail3D.IsOk;
				}

				if( !m_AtlasOk ){ return false; }

				return IsModel;
			}
		}
		public bool IsWeaponOK
		{
			get
			{
				// True once a weapon is set and LoadWeapon has finished.
				if( m_Weapon == null ){ return false; }
				return m_AtlasOk;
			}
		}
		public bool IsEnemyOK
		{
			get
			{
				// Enemies always have a 3D model, so readiness also requires m_Detail3D to exist
				// and report ready.
				if( m_Enemy == null ){ return false; }

				// 負荷の高い側のみにする
				if( m_Detail3D == null ){ return false; }

				if( !m_AtlasOk ){ return false; }

				return m_Detail3D.IsOk;
			}
		}
		private void ReleaseItem()
		{
			// Releases the 3D model, releases the sound cue sheet of a MESH samurai, and drops the
			// item references. m_ElementVariation and the pages are left to ReleaseBase.
			if( m_Detail3D != null )
			{
				m_Detail3D.Release();
				m_Detail3D = null;
			}

			if( m_Samurai != null )
			{
				if( m_Samurai.Data.FeedType == eFeedType.MESH )
				{
					SoundManager.ReleaseCueSheetImmediate(m_Samurai.Data.CueSheetName);
				}

				m_Samurai = null;
			}

			if( m_Weapon != null ){ m_Weapon = null; }

			if( m_Enemy != null ){ m_Enemy = null; }
		}
		public System.Collections.IEnumerator SetSamurai( cSamurai sam )
		{
			// Replaces the shown samurai. ReleaseItem also drops m_Detail3D, so LoadSamurai
			// rebuilds it before the wait ends and Apply refreshes the labels.
			if( m_Samurai != null )
			{
				ReleaseItem();
			}

			m_Samurai = sam;
			m_ID = (uint)m_Samurai.ID;
			m_CatalogNo = m_Samurai.Data.SortNo;

			cGameManager.StartCoroutine(LoadSamurai());
			while( !IsSamuraiOK ){ yield return null; }

			Apply();
		}
		public System.Collections.IEnumerator SetWeapon( cWeapon wep )
		{
			// Same sequence as SetSamurai, but LoadWeapon only waits one frame.
			if( m_Weapon != null )
			{
				ReleaseItem();
			}

			m_Weapon = wep;
			m_ID = (uint)m_Weapon.ID;
			m_CatalogNo = m_Weapon.Data.SortNo;

			cGameManager.StartCoroutine(LoadWeapon());
			while( !IsWeaponOK ){ yield return null; }

			Apply();
		}
		#endregion 読み込み

		#region 項を加える
		public void AddItem( aPrefabController obj, string pageTitleKey )
		{
			// Null controllers and controllers without an object are skipped. The page is added
			// only when the page scroll exists, but the child controller is registered either way.
			if( obj == null            ){ return; }
			if( obj.Object == null     ){ return; }
			if( m_mbPageScroll != null ){ m_mbPageScroll.AddPage( obj.Object, pageTitleKey ); }

			AddChildPrefabController( obj );
		}
		#endregion 項を加える

		private void ClosePopup()
		{
		}

		private void checkButton()
		{
			// Checks inputs in fixed priority and acts on the first hit: back (tap or hardware
			// back), menu, page scroll, horizontal swipe, figure button, rarity arrows, then
			// element selectors.
			if(m_Input != eInput.None) { return; }

			if( (m_BtnBack != null && m_BtnBack.SafeCheckTap()) || (BackButton && isBackButtonEnable()) )
			{
				m_Input = eInput.Exit;
				return;
			}

			if( (m_BtnMenu != null) && m_BtnMenu.SafeCheckTap() )
			{
				m_Input = eInput.Menu;
				return;
			}

			if(isSwipeEnable() && m_mbPageScroll.CheckInputAndAction() ){ return; }

			if( m_SwipeHorizontal != null && isSwipeEnable())
			{
				// A left swipe asks the caller for the next item, and a right swipe asks for the
				// previous one. Both exit, so the static loops rebuild the screen with the
				// neighbour.
				if(m_SwipeHorizontal.IsSwipe(eSwipeDirection.Left, 0))
				{
					SoundManager.PlaySE(ePermanentlySE.se015_PageChange);
					m_Input = eInput.Exit;
					m_DetailResult = eDetailResult.ChangeSamuraiNext;
					return;
				}
				else if(m_SwipeHorizontal.IsSwipe(eSwipeDirection.Right, 0))
				{
					SoundManager.PlaySE(ePermanentlySE.se015_PageChange);
					m_Input = eInput.Exit;
					m_DetailResult = eDetailResult.ChangeSamuraiPrev;
					return;
				}
			}

			// Full-figure mode only exists for samurai.
			if( m_Samurai != null && m_FigBtn != null && m_FigBtn.SafeCheckTap())
			{
				ChangeFullMode();
				return;
			}

			// 選択系ボタン
			if (m_BtnRarityUp.SafeCheckTap() && m_variationindex < m_variation.Count - 1 )
			{
				++m_variationindex;
				m_Input = eInput.Change;
				return;
			}
			if (m_BtnRarityDown.SafeCheckTap() && m_variationindex > 0)
			{
				--m_variationindex;
				m_Input = eInput.Change;
				return;
			}
			if (m_ElementVariation != null)
			{
				// バリエーションボタンが押されていたら
				// 現在インデックスではなかったら
				// スキン変更
				for (int i = 0; i < m_ElementVariation.Length; ++i)
				{
					// Pressing the selector that is already shown does nothing.
					if (m_ElementVariation[i].IsPress && m_variationindex != i)
					{
						m_variationindex = i;
						m_Input = eInput.Change;
						return;
					}
				}
			}
		}

		private bool isBackButtonEnable()
		{
			// The back button and swipes are ignored while a dialog or the generic menu is open.
			if(GenericUI.IsShowDialog || GenericUI.IsGenericMenuShow )
			{
				return false;
			}

			return true;
		}

		private bool isSwipeEnable()
		{
			// Also blocked while Execute shows the weapon special-effect popup.
			return isBackButtonEnable() && m_SwipeEnable && !m_IsShowDialog;
		}

		public override void OnDestroy()
		{
			// Flagging first lets a still-running Create release its own work after its waits.
			m_ReqSamuDestroy = true;
		
			ReleaseItem();
			ReleaseBase();
		}

		#region 公開メソッド
		/// <summary>
		/// Set when the generic menu closed this screen. ExecuteCatalogEnemyDetail then skips the
		/// final fade-in because another screen has already opened.
		/// </summary>
		private bool m_ExitGlobalMenu	= false;
		private bool m_IsShowDialog		= false;

		eDetailResult m_DetailResult;

		/// <summary>
		/// Waits for initialization, the background and any 3D model, then opens on page 0. It then
		/// loops one frame at a time until m_Input becomes Exit. The caller reads Result and
		/// ExitGlobalMenu afterwards.
		/// </summary>
		public System.Collections.IEnumerator Execute()
		{
			m_DetailResult = eDetailResult.None;

			while( !IsInitialize ){ yield return null; }
			if( m_UIBackground != null ){ while( !m_UIBackground.IsInitialize ){ yield return null; } }

			// モデルが表示可能になるまで待つ
			if( m_Detail3D != null )
			{
				while( !m_Detail3D.IsOk ){ yield return null; }
			}

			// ロード終了と同時にタイトル描画
			if(m_Mode== eDetailMode.StatusCatalogWeapon )
			{
				// The catalog title is shown only for non-material weapons.
				var showTitle	= (m_Weapon != null) && !m_Weapon.Data.IsMaterial;
				m_UIOver.SetCatalogTitle(showTitle);
			}

			// 最初の項を表示しとく
			m_mbPageScroll.ChangePage( 0, true );
			if (m_UIBackground != null) { m_UIBackground.Show(0.0f); }

			m_Input = eInput.None;
			m_ExitGlobalMenu	= false;
			while( m_Input != eInput.Exit )
			{
				yield return null;

				// A press on the special-effect control shows a popup, and m_IsShowDialog blocks
				// swipes until it closes.
				if( m_WeaponDetailStatus != null && m_WeaponDetailStatus.PressSpecial)
				{
					m_IsShowDialog = true;
					yield return cPrefabControllerCommonUIWeaponUniqueEffectPopup.ExecWeaponUniqueEffectPopUp(m_Weapon, ParentScene, eLayer.UI_Over);
					m_IsShowDialog = false;
					continue;
				}

				switch( m_Input )
				{
				case eInput.Menu:
					m_Input = eInput.None;
					if( ExecuteGenericMenuFunc != null && ResultGenericMenuFunc != null )
					{
						yield return ExecuteGenericMenuFunc();

						// A true result means the menu moved away, so the screen exits and records
						// that the menu caused it.
						if (ResultGenericMenuFunc())
						{
							m_Input = eInput.Exit;
							m_ExitGlobalMenu = true;
						}
					}
					break;
				case eInput.Change:
					// 変化した瞬間だけは違うものを表示
					yield return ChangeVariation(m_variationindex);

					m_Input = eInput.None;
					break;
				}
			}

		}
		private System.Collections.IEnumerator ChangeVariation(int index)
		{
			// A negative index (no match found) changes nothing.
			if(index < 0){ yield break; }

			switch (m_Mode)
			{
			// For enemies, only the model, profile, ID and sort number are swapped. Each variation
			// is built at level 1.
			case eDetailMode.StatusCatalogEnemy:
				// 敵だけは3Dなのでバリエーションチェンジなんてしたら重くなってめっちゃ適当行動がおきるので3Dのみ変更する
				m_Enemy = new cEnemy(m_variation.get<cEnemyData>(index), 1, 1.0f);
				yield return m_Detail3D.CreateEnemy(m_Enemy);
				m_Profile_WeaponAndEnemy.SetEnemy(m_Enemy);
				m_ID = (uint)m_Enemy.ID;
				m_CatalogNo = m_Enemy.Data.SortNo;
				m_Detail3D.SetEnable(true);
				break;
			case eDetailMode.StatusCatalogWeapon:
				// 武器は3Dおいてないので丸ごと切りかえOK デコは増えてるけど・・えっちら・・
				m_Weapon	= new cWeapon(m_variation.get<cWeaponData>(index).ID, 0);
				m_Weapon.setMax();
				if( m_Weapon.Data.IsMaterial )
				{
					m_Profile_WeaponMaterial.SetProfile( m_Weapon );
				}
				else
				{
					m_Profile_WeaponAndEnemy.SetWeapon( m_Weapon );
					m_WeaponDetailStatus.SetStatus( m_Weapon, false, false, true );
				}
				m_mbRarity.SetRarity(m_Weapon.Rare, m_Weapon.getRareMax());
				applyRarityChangeButton();

				m_ID = (uint)m_Weapon.ID;
				m_CatalogNo = m_Weapon.Data.SortNo;
				yield return m_Fig.ChangeValiation(m_Weapon);
				break;
			case eDetailMode.StatusCatalogKunoichiWeapon:
				// 武器は3Dおいてないので丸ごと切りかえOK デコは増えてるけど・・えっちら・・
				m_Weapon	= new cWeapon(m_variation.get<cWeaponData>(index).ID, 0);
				m_Weapon.setMax();
				m_Profile_WeaponAndEnemy.SetWeapon(m_Weapon);
				m_CatalogKunoichiWeapon.SetWeapon(m_Weapon);
				m_mbRarity.SetRarity(m_Weapon.Rare, m_Weapon.getRareMax());
				applyRarityChangeButton();

				m_ID = (uint)m_Weapon.ID;
				m_CatalogNo = m_Weapon.Data.SortNo;
				yield return m_Fig.ChangeValiation(m_Weapon);
				break;
			}

			// 参照を更新
			Apply();

		}
		private void applyRarityChangeButton()
		{
			// Only weapon modes use rarity arrows. For example, with four variations: index 0
			// enables up and disables down, and index 3 disables up.
			if (m_Mode == eDetailMode.StatusCatalogWeapon || m_Mode == eDetailMode.StatusCatalogKunoichiWeapon)
			{
				var activeRarityUp = m_variationindex < m_variation.Count - 1;
				var activeRarityDown = m_variationindex != 0;

				m_BtnRarityUp.Mode = activeRarityUp ? eBtnInputMode.Enable : eBtnInputMode.Disable;
				m_BtnRarityDown.Mode = activeRarityDown ? eBtnInputMode.Enable : eBtnInputMode.Disable;

				if (m_Weapon != null) { m_mbRarity.SetRarity(m_Weapon.Rare, m_Weapon.getRareMax()); }
			}
		}

		/// <summary>
		/// スワイプイベント
		/// </summary>
		void onCenter( int index )
		{
			// Runs when the page scroll changes page. Pages without an object are ignored. Work is
			// done only when the index differs from the last one, comparing the new page with the
			// page being left.
			var pageobj = m_mbPageScroll.GetPageObj( index );

			if( pageobj == null ){ return; }

			// ポップアップが開いていたら閉じる
			ClosePopup();

			if(m_infindex != index)
			{
				GameObject latestobj = null;
				if (m_infindex >= 0)
				{
					latestobj = m_mbPageScroll.GetPageObj(m_infindex);
				}

				// In samurai mode the profile page shows the 2D figure instead of the 3D model and
				// enables the full-figure button. Leaving that page restores the 3D view and
				// resets the button.
				if (m_Mode == eDetailMode.MaterialSamurai)
				{
					var enable3D = true;
					if (pageobj == m_Profile_SamuraiMaterial.Object)
					{
						m_Fig.ShowFig2D();
						m_Fig.HideFigBG();

						enable3D = false;

						// フル鎧武者の切り替えボタンON
						m_FigBtn.Mode = eBtnInputMode.Enable;
					}
					if (latestobj == m_Profile_SamuraiMaterial.Object)
					{
						m_Fig.HideFig2D();
						m_Fig.ShowFigBG();
						if (m_Detail3D != null) { m_Detail3D.SetEnable(true); }

						m_FigBtn.Reset();
						m_FigBtn.Mode = eBtnInputMode.Disable;
					}
					if (m_Detail3D != null) { m_Detail3D.SetEnable(enable3D); }
				}
				
				if(m_Mode == eDetailMode.StatusCatalogWeapon)
				{
					if(m_Profile_WeaponAndEnemy != null)
					{
						// In weapon mode the figure button is live only on the catalog profile
						// page.
						if(pageobj == m_Profile_WeaponAndEnemy.Object)
						{
							m_FigBtn.Mode = eBtnInputMode.Enable;
						}

						if(latestobj == m_Profile_WeaponAndEnemy.Object)
						{
							m_FigBtn.Reset();
							m_FigBtn.Mode = eBtnInputMode.Disable;
						}
					}
				}

				// Enemies keep their 3D model visible on every page.
				if(m_Mode == eDetailMode.StatusCatalogEnemy)
				{
					if( m_Detail3D != null ){ m_Detail3D.SetEnable(true); }
				}
			}

			// Stored even when unchanged, so the next call compares against this page.
			m_infindex = index;
		}

		/// <summary>
		/// 総合フィグの変更
		/// </summary>
		void ChangeFullMode()
		{
			// Entering full mode plays one sound, swaps the 2D figure for the full figure, and
			// hides the overlay and information widgets. Leaving reverses each step with another
			// sound.
			if( !m_FullMode )
			{
				SoundManager.PlaySE( "se001",false,string.Empty,string.Empty);
				m_Fig.ShowFigFull();
				m_Fig.HideFig2D();

				m_UIOver.Hide(0.0f);
				CSTransform.SetSafeActive(m_AllInfoParent,false);
			}
			else
			{
				SoundManager.PlaySE( "se003",false,string.Empty,string.Empty);
				m_Fig.HideFigFull();
				m_Fig.ShowFig2D();

				m_UIOver.Show(0.0f);
				CSTransform.SetSafeActive(m_AllInfoParent,true);
			}

			m_FullMode = !m_FullMode;
		}

		#region リセット
		public void ResetPosition()
		{
			// Jumps straight to page 0, which Create uses before Apply.
			m_mbPageScroll.ChangePage( 0, true );
		}
		#endregion リセット
		#endregion ..公開メソッド

		#region 表示
		/// <summary>
		/// 表示
		/// </summary>
		public static System.Collections.IEnumerator ExecuteUnitStatusDetail(cSamurai samurai, aSceneController scene, aPrefabController org = null,bool BG = true)
		{
			// Remembers whether a fade was already shown, so the caller's screen is faded in again
			// only if this method faded it out. MESH samurai use the growth-detail screen, and
			// other samurai use this class in MaterialSamurai mode. The result of either screen is
			// not used.
			bool fade = false;
			if (org != null)
			{
				fade = org.GenericUI.IsFadeShow();

				if (!fade)
				{
					org.GenericUI.FadeOut();
					while (org.GenericUI.IsFadePlaying) { yield return null; }
				}
				org.Hide();
			}

			var genericUI	= scene.GameManager.GenericUI;
			if (samurai.Data.FeedType == eFeedType.MESH)
			{
				genericUI.ShowLoading(true);
				// 鎧武者ステータスを直接ユニット画面の動線とする
				cPrefabControllerCommonBackground backGround	= null;
				if (BG) {
					backGround = new cPrefabControllerCommonBackground(scene);
					yield return backGround.create();
					while (!backGround.IsInitialize) { yield return null; }
				}
				// 鎧武者詳細
				cPrefabControllerHomeUIUnitGrowthDetailBase growthDetailBase	= new cPrefabControllerHomeUIUnitGrowthDetailBase( scene );
				yield return growthDetailBase.Create();
				while( !growthDetailBase.IsInitialize ){ yield return null; }

				// 鎧武者詳細
				cPrefabControllerHomeUIUnitGrowthDetail	growthDetail		= new cPrefabControllerHomeUIUnitGrowthDetail    ( scene );
				growthDetail.SetSimpleMode( true );
				growthDetail.SealSamuraiChange = true;
				yield return growthDetail.Create( samurai );
				while( !growthDetail.IsInitialize  ){ yield return null; }

				// The detail is attached to its base and that base's UIPanel before anything is
				// shown.
				growthDetail.setDetailBase( growthDetailBase, growthDetailBase.Object.GetComponent<UIPanel>() );

				genericUI.ShowLoading( false );
				genericUI.FadeIn();

				growthDetailBase.Show();
				if (backGround != null) { backGround.Show(); }

				yield return growthDetail.Execute();

				if(backGround != null) { backGround.Hide(); }
				growthDetailBase.Hide();

				// Fades out only if the detail screen did not already request a fade.
				if( genericUI.IsNotCalledFadeOut ) { genericUI.FadeOut(); }

				while (genericUI.IsFadePlaying) { yield return null; }

				// 破棄前に終了
				// ここを使用する場合は　プレファブは使いまわし設計になっています。
				// ので使いまわさないなら、破棄したりされた途中で破棄させてあげてください。

				if (backGround != null) { backGround.Destroy(true); }
				growthDetail.Destroy( true );
				growthDetailBase.Destroy( true );
			}
			else
			{
				// OLD 仕様
				cPrefabControllerCommonUIUnitStatusDetail detail = new cPrefabControllerCommonUIUnitStatusDetail( scene ,BG);

				detail.GenericUI.ShowLoading(true);
				yield return detail.Create( samurai, eDetailMode.MaterialSamurai );
				// A single unit has no neighbours, so swiping is turned off.
				detail.SwipeEnable = false;

				while( !detail.IsInitialize  ){ yield return null; }

				// Live2Dなど読み込み待ち
				while(!detail.IsSamuraiOK)
				{
					yield return null;
				}

				detail.GenericUI.ShowLoading( false );
				detail.Show();

				detail.GenericUI.FadeIn();

				// ここを使用する場合は　プレファブは使いまわし設計になっています。
				// ので使いまわさないなら、破棄したりされた途中で破棄させてあげてください。
				yield return detail.Execute();

				detail.GenericUI.FadeOut();
				while(detail.GenericUI.IsFadePlaying) { yield return null; }

				// 破棄前に終了
				detail.Hide();
				detail.Destroy(true);
			}

			if (org != null)
			{
				org.Show();
				if (!fade)
				{
					org.GenericUI.FadeIn();
				}
			}
		}
		#endregion 表示

		#region 表示(Samurai Looper( Used by screen transition from arena.))
		/// <summary>
		/// Finds the target by reference. With no list it shows the single unit. A target missing
		/// from the list starts at index 0.
		/// </summary>
		public static System.Collections.IEnumerator ExecuteUnitStatusDetailLooper(System.Collections.Generic.List<cSamurai> samurais, cSamurai target, aSceneController scene, aPrefabController org = null, bool BG = true)
		{
			if (target == null) { yield break; }

			if (samurais == null || samurais.Count <= 0)
			{
				yield return ExecuteUnitStatusDetail(target, scene, org, BG);
			}
			else
			{
				int index = 0;
				for (int i = 0; i < samurais.Count; i++)
				{
					if (samurais[i] == target)
					{
						index = i;
						break;
					}
				}
				yield return ExecuteUnitStatusDetailLooper(samurais, index, scene, org, BG);
			}
		}
		/// <summary>
		/// The background is created once for the whole loop. MESH samurai reuse one growth detail,
		/// which SetupSamurai fills after the first unit, while other samurai get a new instance
		/// for each round. The loop ends when a screen returns None.
		/// </summary>
		public static System.Collections.IEnumerator ExecuteUnitStatusDetailLooper(System.Collections.Generic.List<cSamurai> samurais, int index, aSceneController scene, aPrefabController org = null, bool BG = true)
		{
			var genericUI = scene.GameManager.GenericUI;
			bool fade = false;
			if (org != null)
			{
				fade = genericUI.IsFadeShow();

				if (!fade)
				{
					genericUI.FadeOut();
					while (genericUI.IsFadePlaying) { yield return null; }
				}
				org.Hide();
			}

			cPrefabControllerHomeUIUnitGrowthDetail growthDetail = null;
			cPrefabControllerHomeUIUnitGrowthDetailBase growthDetailBase = null;
			cPrefabControllerCommonBackground backGround = null;
			if (BG)
			{
				backGround = new cPrefabControllerCommonBackground(scene);
				yield return backGround.create();
				while (!backGround.IsInitialize) { yield return null; }
				backGround.Show();
			}

			while (true)
			{
				eDetailResult result = eDetailResult.None;
				cSamurai sam = samurais[index];
				if (sam.Data.FeedType == eFeedType.MESH)
				{
					genericUI.ShowLoading(true);
					// 鎧武者ステータスを直接ユニット画面の動線とする
					if (growthDetail == null)
					{
						growthDetailBase = new cPrefabControllerHomeUIUnitGrowthDetailBase(scene);
						yield return growthDetailBase.Create();
						while (!growthDetailBase.IsInitialize) { yield return null; }

						// 鎧武者詳細
						growthDetail = new cPrefabControllerHomeUIUnitGrowthDetail(scene);
						growthDetail.SetSimpleMode(true);
						yield return growthDetail.Create(sam);
						while (!growthDetail.IsInitialize) { yield return null; }

						growthDetail.setDetailBase(growthDetailBase, growthDetailBase.Object.GetComponent<UIPanel>());
					}
					else
					{
						yield return growthDetail.SetupSamurai(sam);
					}

					genericUI.ShowLoading(false);
					genericUI.FadeIn();

					growthDetailBase.Show();

					yield return growthDetail.Execute();

					growthDetailBase.Hide();

					if (genericUI.IsNotCalledFadeOut) { genericUI.FadeOut(); }

					while (genericUI.IsFadePlaying) { yield return null; }

					result = growthDetail.Result;
				}
				else
				{
					// OLD 仕様
					cPrefabControllerCommonUIUnitStatusDetail statusDetail = new cPrefabControllerCommonUIUnitStatusDetail(scene, false);

					genericUI.ShowLoading(true);
					yield return statusDetail.Create(samurais[index], eDetailMode.MaterialSamurai);

					while (!statusDetail.IsInitialize) { yield return null; }

					// Live2Dなど読み込み待ち
					while (!statusDetail.IsSamuraiOK)
					{
						yield return null;
					}

					genericUI.ShowLoading(false);
					statusDetail.Show();

					genericUI.FadeIn();

					// ここを使用する場合は　プレファブは使いまわし設計になっています。
					// ので使いまわさないなら、破棄したりされた途中で破棄させてあげてください。
					yield return statusDetail.Execute();

					genericUI.FadeOut();
					while (genericUI.IsFadePlaying) { yield return null; }

					result = statusDetail.Result;

					// 破棄前に終了
					statusDetail.Hide();
					statusDetail.Destroy(true);
				}

				if (result == eDetailResult.None) { break; }

				while (true)
				{
					// 左右スワイプによる鎧武者変更
					if (result == eDetailResult.ChangeSamuraiNext)
					{
						// Wraps around: with 5 units, next from 4 gives 0 and previous from 0
						// gives (0+5-1)%5 = 4. Null entries are skipped by repeating the step.
						index = ++index % samurais.Count;
					}
					else if (result == eDetailResult.ChangeSamuraiPrev)
					{
						index = (index + samurais.Count - 1) % samurais.Count;
					}
					if (samurais[index] != null) { break; }
				}
			}

			// The background and shared growth-detail controllers are destroyed only after the
			// loop ends.
			if (backGround != null) { backGround.Hide(); backGround.Destroy(true); }
			if (growthDetail != null)
			{
				growthDetail.Destroy(true);
				growthDetailBase.Destroy(true);
			}

			if (org != null)
			{
				org.Show();
				if (!fade)
				{
					genericUI.FadeIn();
				}
			}
		}
		#endregion 表示(Looper)

		#region 敵バリエーション正式版見れるか未実装スクリプト
		/// <summary>
		/// The Generic root is deactivated while the UI_Over root is created, then reactivated.
		/// Each round builds a new enemy detail with that enemy's variation list and rebuilds it
		/// for a neighbour after a swipe.
		/// </summary>
		public static System.Collections.IEnumerator ExecuteCatalogEnemyDetail(cEnemy[] enemys, int index, aPrefabController org, cCatalogList list)
        {
			var gene	= cUtility.GetRoot( eLayer.Generic, true );
			var uiover	= cUtility.GetRoot( eLayer.UI_Over, true );

			CSTransform.SetSafeActive( gene, false );
			if( uiover == null )
			{
				// ジェネリックロード待ち前にUI_Overあげとかないと持たんし
				yield return cUtility.CreateRoot( eLayer.UI_Over );
			}
			CSTransform.SetSafeActive( gene, true );

			// 枠中フェイドはしておく
			org.GenericUI.FadeOut();
			while(org.GenericUI.IsFadePlaying) { yield return null; }

			if( org != null )
			{
				org.Hide();
			}

			var fade = true;
			while(true)
			{
				cPrefabControllerCommonUIUnitStatusDetail detail = new cPrefabControllerCommonUIUnitStatusDetail(org.ParentScene, false);

				yield return detail.Create( enemys[index], eDetailMode.StatusCatalogEnemy, list.getVariationList( index ) );

				while( !detail.IsInitialize  ){ yield return null; }

				// Live2Dなど読み込み待ち
				while( !detail.IsEnemyOK   ){ yield return null; }

				detail.Show();
				org.GenericUI.FadeIn();

				yield return detail.Execute();

				org.GenericUI.FadeOut();
				while(org.GenericUI.IsFadePlaying){ yield return null; }

				// Popupで呼んだメニューから遷移した場合表示を消さない(メニュー終了時点で別画面に遷移している為。)
				fade = !detail.ExitGlobalMenu;

				var result = detail.Result;

				// 破棄前に終了
				detail.Hide();
				detail.Destroy( true );
				detail					= null;

				if(result == eDetailResult.None ){ break; }

				// 左右スワイプによる敵変更
				while(true)
				{
					if( result == eDetailResult.ChangeSamuraiNext )
					{
						// Same wraparound as for samurai. With 3 enemies, next from 2 gives 0, and
						// null enemies are skipped.
						index = (index + 1) % enemys.Length;
					}
					else if(result == eDetailResult.ChangeSamuraiPrev )
					{
						index = (index + enemys.Length - 1) % enemys.Length;
					}
					if( enemys[index] != null ){ break; }
				}
			}


			if( org != null )
			{
				org.Show();
				if(fade) { org.GenericUI.FadeIn(); }
			}
		}
		#endregion 敵バリエーション未実装CSスクリプト


	}
}
