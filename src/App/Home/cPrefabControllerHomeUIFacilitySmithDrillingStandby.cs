/*
 * Drives a two-tab forging list screen: one tab holds recipes with no end time and the other those
 * with an end time, each shown in its own virtual grid and scroll view. Create loads the UI prefab
 * and builds the stat, material, finished-item and special-effect thumbnails, then fills both
 * grids with pooled icons. InitSetUp splits the recipe data into the two tabs, sorts the shown one
 * and pads the scroll backgrounds. When a grid centers a cell, the detail window records it and
 * publishes its recipe as NextDrillParam, and WindowSetUpCoroutine then fills the window and sets
 * CenterDrillParam. Per-tab state lives in arrays indexed by the current ScrollState, and button
 * presses are read through polling methods.
 */
using UnityEngine;
using Samurai.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Samurai.App;
using Samurai.App.Common;
using Samurai.App.UICommon;
using Samurai.Network;

namespace Samurai.App.Home
{
    /// <summary>
    /// Awake must have run before the later part of Create and before CreateGridItem, because those
    /// read m_SpecialEffectThumbParent and m_Grid, which Awake fills from the indexer.
    /// </summary>
    public class cPrefabControllerHomeUIFacilitySmithDrillingStandby : aPrefabController
    {
        /// <summary>
        /// Look of one tab as chosen in GridSetUp. STARTING is the tab being shown, WAITING is a
        /// hidden tab that has recipes, and CLOSING is a tab with no recipes.
        /// </summary>
        private enum TabState
        {
            STARTING,
            WAITING,
            CLOSING,
        }

        /// <summary>
        /// Which tab is shown. The values 0 and 1 are used directly as indices into m_Grid,
        /// m_Scrollview, m_CenterObject and the tab arrays, so their order must match the names
        /// ending in 0 and 1 that Awake looks up.
        /// </summary>
        private enum ScrollState
        {
            NORMAL,
            LIMIT,
        }

        /// <summary>
        /// Number of stat rows in the detail window. A weapon with more non-zero stats shows only
        /// the first eight, in the order WindowSetUpCoroutine builds its list.
        /// </summary>
        private static readonly int ParameterDispMax = 8;
        /// <summary>
        /// Number of material slots. It sizes m_MaterialIcons and m_HasCountLabel, and slots past
        /// the recipe's material count are drawn empty.
        /// </summary>
        private static readonly int MaterialIconMax = 6;
        /// <summary>
        /// Tab count. It must equal the number of ScrollState values, because every per-tab array
        /// is sized by it and indexed by (int)m_ScrollState, and the modulo in PressTab depends on
        /// it.
        /// </summary>
        private static readonly int TabMax = 2;
        /// <summary>
        /// Height given to each recipe row when InitSetUp works out how many background tiles to
        /// add behind a grid.
        /// </summary>
        private static readonly int ItemHeight = 136;

        private static readonly string TabNormalStartSprite = "blacksmith_logo_01";
        private static readonly string TabNormalWaitSprite  = "blacksmith_logo_02";
        private static readonly string TabLimitStartSprite  = "blacksmith_logo_03";
        private static readonly string TabLimitWaitSprite   = "blacksmith_logo_04";

        private cMbUIControlIndexer       m_Indexer                   = default( cMbUIControlIndexer       );
        private cMbUIControlButton        m_ExecButton                = default( cMbUIControlButton        );
        private cPrefabControllerCommonItemThumb[] m_MaterialIcons            = default( cPrefabControllerCommonItemThumb[] );
        private cPrefabControllerCommonItemThumb   m_CompletedIcon            = default( cPrefabControllerCommonItemThumb   );
        private cPrefabControllerCommonUIParameterItem[]  m_ParameterItems    = default( cPrefabControllerCommonUIParameterItem[] );
        private UILabel                   m_ExecButtonLabel           = default( UILabel                   );
        /// <summary>
        /// One owned-count label per material slot, found in Awake under HasCountLabel0 to
        /// HasCountLabel5.
        /// </summary>
        private UILabel[]                 m_HasCountLabel             = new UILabel[MaterialIconMax];
        private GameObject        m_SpecialEffectThumbParent  = default( GameObject        );
        private GameObject        m_SpecialEffectThumbRoot    = default( GameObject        );
        private cPrefabControllerCommonSamuraiThumb m_SpecialEffectThumb  = default( cPrefabControllerCommonSamuraiThumb );
        private cMbUIControlButton        m_SpecialEffectButton       = default( cMbUIControlButton        );
        /// <summary>
        /// Cell currently centered in each tab, indexed by ScrollState. Null means the tab has no
        /// centered cell, which hides the execute text and both arrows.
        /// </summary>
        private cMbUICommonSmithDrillingGridItem[] m_CenterObject           = new cMbUICommonSmithDrillingGridItem[TabMax];
        private List<cItem>       m_MaterialList              = new List<cItem>();
        /// <summary>
        /// Thumbnails shared out across both grids' cells, gridItemNum to each grid.
        /// </summary>
        private cPrefabControllerCommonItemThumb[] m_CompletedIcons           = default( cPrefabControllerCommonItemThumb[] );
        private List<cMbUIVirtualGrid>           m_Grid                      = new List<cMbUIVirtualGrid>();
        private List<cMbUICommonScrollViewController>      m_Scrollview                = new List<cMbUICommonScrollViewController>();
        private List<UIGrid>      m_GridBG                    = new List<UIGrid>();
        private GameObject        m_ScrollBG                  = default( GameObject        );
        private cThumbAtlasManager        m_ThumbManager              = default( cThumbAtlasManager        );
        private cMbUIControlButton        m_UpArrowButton             = default( cMbUIControlButton        );
        private cMbUIControlButton        m_DownArrowButton           = default( cMbUIControlButton        );
        /// <summary>
        /// Recipes without an end time. They are bound to grid 0, and ApplySort sorts this list in
        /// place.
        /// </summary>
        private ArrayList         m_NormalForVGrid            = new ArrayList();
        /// <summary>
        /// Recipes with an end time, bound to grid 1.
        /// </summary>
        private ArrayList         m_LimitForVGrid             = new ArrayList();
        private UISprite[]        m_TabSprite                 = new UISprite[TabMax];
        private GameObject[]      m_TabBadge                  = new GameObject[TabMax];
        private cMbUIControlButton[]      m_TabButton                 = new cMbUIControlButton[TabMax];
        /// <summary>
        /// Set when ApplySort has sorted the shown tab. ToggleTab uses it to sort the newly shown
        /// tab once, then clears it.
        /// </summary>
        private bool              m_IsSorted                  = false;
        private bool              m_CampaignCostDown          = false;
        private ScrollState       m_ScrollState               = ScrollState.NORMAL;
        private cWeaponSortManager        m_SortManager               = default(cWeaponSortManager);
        private cPrefabControllerCommonUISortDialog     m_SortDialog                = default(cPrefabControllerCommonUISortDialog);
        private cMbUIControlButton        m_SortButton                = default(cMbUIControlButton);
        private UILabel                   m_SortLabel                 = default(UILabel);
        private cMbUIControlButton        m_PersonalButton            = default(cMbUIControlButton);

        public cPrefabControllerHomeUIFacilitySmithDrillingStandby( aSceneController parentScene ) : base( parentScene ) {}

        /// <summary>
        /// Recipe the window last finished drawing. It is set only at the end of
        /// WindowSetUpCoroutine.
        /// </summary>
        public cDrillParam CenterDrillParam{ get; private set; }
        /// <summary>
        /// Recipe of the newly centered cell. WindowSetUpOfGridData sets it only when it differs
        /// from CenterDrillParam.
        /// </summary>
        public cDrillParam NextDrillParam{ get; set; }
        /// <summary>
        /// Item of the material slot found pressed by the last PressMaterial call that returned
        /// true.
        /// </summary>
        public cItem PressMaterialItem { get; private set; }

        public cThumbAtlasManager ThumbManager
        {
            get
            {
                return m_ThumbManager;
            }
        }

        /// <summary>
        /// True when the personal-weapon button's state is Release. WindowSetUpCoroutine shows that
        /// button's parent only for personal weapons.
        /// </summary>
        public bool PressPersonal
        {
            get
            {
                return m_PersonalButton.State == eBtnState.Release;
            }
        }

        /// <summary>
        /// Loads and instantiates the prefab first, then creates the child controllers in two
        /// pooled batches. Each batch runs until cCoroutine.Run reports no pending work, yielding a
        /// frame between passes. The grid icons come last because CreateGridItem reads the grids
        /// that Awake found.
        /// </summary>
        public IEnumerator Create()
        {
            {
                cResourceManager rm = ParentScene.ResourceManager;
                cAssetBundle ab = rm.Load( "UI/Home/UIFacilitySmithDrillingStandby", false );
                // The bundle's Object is used only after loading finishes.
                while( ab.IsLoading )
                {
                    yield return null;
                }
                rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI, string.Empty );
                ab.Unload( false );
            }
            
            m_ParameterItems = new cPrefabControllerCommonUIParameterItem[ParameterDispMax];
            {
                ArrayList corList = new ArrayList();
                for( int i=0; i<this.m_ParameterItems.Length; ++i )
                {
                    m_ParameterItems[i] = new cPrefabControllerCommonUIParameterItem( this.ParentScene );
                    cCoroutine.Pool( this.m_ParameterItems[i].Create(), corList, false );
                }
                // The pooled Create coroutines of all eight stat rows run together, one pass per
                // frame, until all have finished.
                while ( cCoroutine.Run( corList, 50 ) )
                {
                    yield return null;
                }
            }
            
            // ウィンドウにぶら下がってるやつ（素材）
            m_MaterialIcons = new cPrefabControllerCommonItemThumb[MaterialIconMax];
            {
                ArrayList corList = new ArrayList();
                for( int i=0; i<m_MaterialIcons.Length; ++i )
                {
                    m_MaterialIcons[i] = new cPrefabControllerCommonItemThumb( ParentScene );
                    cCoroutine.Pool( m_MaterialIcons[i].create( eLayer.UI, 0.6f ), corList, false );
                }
                // 完成品（ウィンドウにぶら下がってるやつ）
                m_CompletedIcon = new cPrefabControllerCommonItemThumb( ParentScene );
                cCoroutine.Pool( m_CompletedIcon.create( eLayer.UI, 1.0f ), corList, false );

                // An existing sort manager and dialog are kept, so the current sort choice
                // survives a second Create.
                if( m_SortManager == null )
                {
                    // ソートタイプはSP付き武器優先
                    m_SortManager = new cWeaponSortManager( cWeaponSortComparer.eSortScene.WeaponDrillList );
                    // ダイアログを作る
                    m_SortDialog = new cPrefabControllerCommonUISortDialog( ParentScene );
                    cCoroutine.Pool( m_SortDialog.Create( m_SortManager, m_SortManager.SortType, eLayer.UI ), corList, false );
                }

				m_SpecialEffectThumb = new cPrefabControllerCommonSamuraiThumb( ParentScene );
				cCoroutine.Pool( m_SpecialEffectThumb.create( eLayer.UI, 1.0f ), corList, false );

                while( cCoroutine.Run( corList, 50 ) )
                {
                    yield return null;
                }
            }

            // The special-effect thumbnail takes no input; presses on it are read through
            // m_SpecialEffectButton in PressSpEffect.
            m_SpecialEffectThumb.setButtonMode( eBtnInputMode.NoInput );
            m_SpecialEffectThumb.Object.SetParentAndResetTransform( m_SpecialEffectThumbParent );
            AddChildPrefabController( m_SpecialEffectThumb );

            yield return CreateGridItem();
        }

        /// <summary>
        /// グリッド内に生成する"かぶと"アイコンの生成
        /// </summary>
        private IEnumerator CreateGridItem()
        {
            // The cell count is taken from grid 0 and used for every grid, since the icon array
            // below is sliced into one run of gridItemNum per grid.
            int gridItemNum = m_Grid[0].GridItemMax;
            m_Grid.ForEach( x => x.CreateItems( 0 ) );
            
            {
				// Two runs, one per tab grid.
				m_CompletedIcons = new cPrefabControllerCommonItemThumb[gridItemNum * 2];
				yield return cGameManager.StartCoroutine(
                    cPrefabControllerCommonItemThumb.createArray( this.ParentScene, m_CompletedIcons, eLayer.UI, 0.7f)
                );

                Enumerable.Range( 0, m_Grid.Count ).ForEach( i =>
                {
                    // 事前に付けたアイコンとか数字を引き出す
                    UICenterOnChild centerOnChild = m_Grid[i].GetComponent<UICenterOnChild>();
                    // Grid i gets the icons from i * gridItemNum onward. With 7 cells per grid,
                    // cell 0 of grid 1 takes icon 7 and cell 6 takes icon 13.
                    for( int j=0; j<gridItemNum; ++j )
                    {
                        var cell = m_Grid[i].GetGridItem( j ).GetComponent<cMbUICommonSmithDrillingGridItem>();
                        var figure = m_CompletedIcons[j + (gridItemNum * i)]; // ずれた値（新アイコンの追加分）を回避
                        cell.SetInit( figure, centerOnChild );
                    }
                } );

                // The thumb manager tracks every grid icon. ReleaseOnEndStandby calls its finish.
                m_ThumbManager = new cThumbAtlasManager();
                m_ThumbManager.add( m_CompletedIcons, null );
            }

            // アニメーション用のアイコンの生成が終了したのでアトラスのロードを許可する
            foreach( var itm in m_CompletedIcons )
            {
				// An icon that is not yet initialized gets one extra frame before its atlas load
				// starts; the check is not repeated.
				if( itm.IsInitialize == false )
				{
					yield return null;
				}
                cGameManager.StartCoroutine( itm.loadAtlas() );
            }
        }

        /// <summary>
        /// Splits recipes by whether EndAt is set, picks the starting tab, updates the badges,
        /// binds each list to its grid and sorts the shown one. With no recipes it only clears the
        /// window. The last step pads each tab's background grid so the tiles cover every row.
        /// </summary>
        public IEnumerator InitSetUp( cDrillParam[] drillData )
        {
            m_NormalForVGrid.Clear();
            m_LimitForVGrid.Clear();
            foreach( var data in drillData )
            {
                // A null or empty EndAt sends a recipe to the untimed tab; any other value sends
                // it to the timed one.
                if( string.IsNullOrEmpty( data.EndAt ) )
                {
                    var dataNormal = new cSmithDrillingItemParam( data );
                    m_NormalForVGrid.Add( dataNormal );
                }
                else
                {
                    var dataLimit = new cSmithDrillingItemParam( data );
                    m_LimitForVGrid.Add( dataLimit );
                }
            }
            // The timed tab opens first only when there are no untimed recipes. Otherwise
            // m_ScrollState keeps its current value.
            if( m_NormalForVGrid.Count <= 0 && m_LimitForVGrid.Count > 0 )
            {
                this.m_ScrollState = ScrollState.LIMIT;
            }

            // With no recipes ApplySort is never reached, so the sort label is also set here.
            if( m_SortManager != null )
            {
                m_SortLabel.text = m_SortManager.SortText;
            }

            SetTabBadge(this.m_NormalForVGrid, ScrollState.NORMAL);
            SetTabBadge(this.m_LimitForVGrid, ScrollState.LIMIT);

            // With no recipes at all, the grids are not bound and the window is cleared through
            // the null-cell path.
            if( drillData.Length <= 0 )
            {
                this.WindowSetUpOfGameObject( null );
            }
            else
            {
                foreach( var grid in m_Grid )
                {
                    cGameManager.StartCoroutine( grid.CoroutineMode() );
                }
                // グリッドのアイテムが初期化できたので、ソートしてアイテムを表示する
                m_Grid.ForEach( x => x.Clear() );
                m_Grid[0].SetParam( m_NormalForVGrid );
                m_Grid[1].SetParam( m_LimitForVGrid );

                // Centering a cell redraws the window. Starting a drag shrinks every cell and
                // disables the execute button until the next center.
                m_Grid.ForEach( x => x.GetComponent<UICenterOnChild>().onCenter = this.WindowSetUpOfGameObject );
                m_Scrollview.ForEach( x => x.GetComponent<UIScrollView>().onDragStarted = this.GridItemAdjest );

                // Only the shown tab is sorted here. The other tab is sorted on the first
                // ToggleTab.
                this.ApplySort();

                yield return null;

			    // GridBGの補正
			    int scrollBGHeight = this.m_ScrollBG.GetComponent<UIWidget>().height;

			    Enumerable.Range(0, this.m_GridBG.Count).ForEach( (int i) => {
				    int dataCount = (i == 0) ? this.m_NormalForVGrid.Count : this.m_LimitForVGrid.Count;
				    // Rows need ItemHeight * dataCount, and the existing tiles after the first
				    // supply (childCount - 1) * scrollBGHeight. With 10 rows (1360), three
				    // children and a tile height of 400 (800 covered), addSpace is 560.
				    int addSpace = (cPrefabControllerHomeUIFacilitySmithDrillingStandby.ItemHeight * dataCount) - ((this.m_GridBG[i].transform.childCount - 1) * scrollBGHeight);
				    if (addSpace > 0)
				    {
					    // Adds tiles until their combined height reaches addSpace. For 560 and
					    // 400, h = 0 and h = 1 pass and h = 2 stops, which adds two copies.
					    for (int h = 0; (scrollBGHeight * h) < addSpace; h++)
					    {
						    GameObject obj = (GameObject)GameObject.Instantiate(this.m_ScrollBG);
						    obj.SetParentAndResetTransform( this.m_GridBG[i].gameObject );
					    }
				    }
			    } );

			    // Reposition lays out the newly added tiles in each background grid.
			    this.m_GridBG.ForEach( (UIGrid x) => x.Reposition() );
            }
        }

        /// <summary>
        /// Shows only the current tab's scroll view and sets both tab looks from the list sizes.
        /// For example, with recipes in both tabs and LIMIT shown, NORMAL is WAITING and LIMIT is
        /// STARTING. An empty tab is CLOSING and its button is disabled.
        /// </summary>
        public void GridSetUp()
        {
            for( int i=0; i<this.m_Scrollview.Count; ++i )
            {
                m_Scrollview[i].gameObject.SetSafeActive( i == (int)m_ScrollState ); // 先頭に来るようにタブで切り替える
            }
            TabState normalState = (m_NormalForVGrid.Count > 0) ? (m_ScrollState == ScrollState.NORMAL ? TabState.STARTING : TabState.WAITING ) : TabState.CLOSING;
            TabState limitState  = (m_LimitForVGrid.Count  > 0) ? (m_ScrollState == ScrollState.LIMIT  ? TabState.STARTING : TabState.WAITING ) : TabState.CLOSING;
            SetTab( ScrollState.NORMAL, normalState );
            SetTab( ScrollState.LIMIT,  limitState  );
        }

        /// <summary>
        /// Runs when a drag starts. It disables the execute button, hides its label and shrinks
        /// every cell in the shown grid; SetExecButton restores the button on the next center.
        /// </summary>
        public void GridItemAdjest()
        {
            m_ExecButton.Mode = eBtnInputMode.Disable;
            m_ExecButtonLabel.gameObject.SetSafeActive( false );
            foreach( Transform data in m_Grid[(int)m_ScrollState].transform )
            {
                data.GetComponent<cMbUICommonSmithDrillingGridItem>().Adjest( false );
            }
        }

        /// <summary>
        /// Handler for onCenter. A null object, which InitSetUp also passes when there are no
        /// recipes, clears the window.
        /// </summary>
        public void WindowSetUpOfGameObject( GameObject obj )
        {
            var cell = obj == null ? null : obj.GetComponent<cMbUICommonSmithDrillingGridItem>();
            WindowSetUpOfGridData( cell );
        }

        /// <summary>
        /// Records the cell for the current tab, refreshes the buttons, enlarges only that cell and
        /// passes its recipe on through NextDrillParam. When the same recipe is still centered, it
        /// returns before that step, so NextDrillParam is not set again.
        /// </summary>
        private void WindowSetUpOfGridData( cMbUICommonSmithDrillingGridItem obj, bool forceUpdate = false )
        {
            m_CenterObject[(int)this.m_ScrollState] = obj;

            SetExecButton();
            SetArrowButton();

            if( obj == null )
            {
                // A missing cell clears the window directly instead of going through
                // NextDrillParam.
                this.WindowSetUpCoroutineForEmpty( null );
                return;
            }

            var data = this.m_CenterObject[(int)this.m_ScrollState].ItemData;
            foreach( Transform icon in m_Grid[(int)this.m_ScrollState].transform ) // 全部小さくする
            {
                icon.GetComponent<cMbUICommonSmithDrillingGridItem>().Adjest( false );
            }
            m_CenterObject[(int)this.m_ScrollState].Adjest( true );
            if( forceUpdate == false && this.CenterDrillParam == data )
            {
                // まだ、前と同じアイテムが真ん中にある場合はウィンドウセットアップしない
                return;
            }
            this.NextDrillParam = data;
        }

        public void UpdateMoney()
        {
            var player = GameManager.ParamManager.Player;
            cUtility.searchIndexAndSetupComponent<UILabel>( this.m_Indexer, "Money", (UILabel label) =>
            {
                label.text = player.Money.ToString();
            });
        }

        /// <summary>
        /// The cost label switches to the SmithTextPink format when the cost exceeds current money.
        /// With 500 money, a cost of 800 uses that format and a cost of 500 prints plainly.
        /// </summary>
        public void UpdateCost( int cost )
        {
            int money = GameManager.ParamManager.Player.Money;
            cUtility.searchIndexAndSetupComponent<UILabel>( this.m_Indexer, "Cost", (UILabel text) =>
            {
                if (cost > money)
                {
                    text.text = string.Format(Text.Get("SmithTextPink"), cost);
                }
                else
                {
                    text.text = cost.ToString();
                }
            });
        }

        /// <summary>
        /// Redraws the window for one recipe. It rebuilds the material list, releases the old
        /// atlases, then fills the finished weapon icon, special-effect thumbnail, stats and
        /// labels. CenterDrillParam is set only at the end, so the same-recipe check in
        /// WindowSetUpOfGridData sees this recipe only after the coroutine has finished.
        /// </summary>
        public IEnumerator WindowSetUpCoroutine( cDrillParam dp )
        {
            m_MaterialList.Clear();
            foreach( var mItem in dp.MaterialItems )
            {
                m_MaterialList.Add( new cItem( (eItemCategory)mItem.Category, mItem.ID, (int)mItem.Count ) );
            }

            // The old atlases are released before the icons below start loading new ones.
            yield return ReleaseWindowIcon();

            UpdateMoney();
            UpdateCost( dp.Cost );

            var compData = dp.CompletedItem;
            // The finished weapon is built from the completed item's ID and supplies every stat
            // and label shown below.
            var weapon = new cWeapon( (eWeapon)compData.ID, 0 );
            {
                // 完成品アイコンの表示（ウィンドウにぶら下がってるやつ）
                m_CompletedIcon.setWeapon( weapon );
                m_CompletedIcon.setButtonMode( eBtnInputMode.NoInput2 ); // TapDisableとの違いは灰色になるかならないか。
                cGameManager.StartCoroutine( m_CompletedIcon.loadAtlas() );
                m_CompletedIcon.setRootObject( m_Indexer.getGameObject("compIconParent"), false, true );
                m_CompletedIcon.Show();

				// SPエフェクトアイコンのセット
                if( weapon.Data.SpecialData != null && weapon.Data.SpecialData.ShowSamuraiID != eSamurai.NONE )
				{
					cSamuraiData samData = this.ParamManager.getSamuraiData( weapon.Data.SpecialData.ShowSamuraiID );
					cSamurai sam = new cSamurai( samData );
					m_SpecialEffectThumb.setSamurai( sam, eSamuraiThumbType.Simple );
                    CSTransform.SetSafeActive( m_SpecialEffectThumbRoot, true );
                    cGameManager.StartCoroutine( m_SpecialEffectThumb.loadAtlas() );
				}
				else
				{
					m_SpecialEffectThumb.setSamurai( null, eSamuraiThumbType.Simple );
                    CSTransform.SetSafeActive( m_SpecialEffectThumbRoot, false );
				}

                // The personal-weapon button's parent is shown only when the weapon is personal.
                this.m_PersonalButton.transform.parent.gameObject.SetSafeActive( weapon.IsPersonal );
            }

            // 必要素材アイコンの表示（ウィンドウにぶら下がってるやつ）
            SetupMaterialIcon();

            {
                var dataList = new List<ParameterItemData>() {
                    new ParameterItemData( Text.Get( "HomeCommonStatusPSAtk" ), weapon.Sp_Atk_Disp ),
                    new ParameterItemData( Text.Get( "HomeCommonStatusHP"    ), weapon.HP         ),
                    new ParameterItemData( Text.Get( "HomeCommonStatusCP"    ), weapon.MP         ),
                    new ParameterItemData( Text.Get( "HomeCommonStatusDef"   ), weapon.Def        ),
                    new ParameterItemData( Text.Get( "HomeCommonStatusPSDef" ), weapon.Sp_Def_Disp ),
                    new ParameterItemData( Text.Get( "HomeCommonStatusMSAtk" ), weapon.Sp_MAtk_Disp ),
                    new ParameterItemData( Text.Get( "HomeCommonStatusMDef"  ), weapon.MDef       ),
                    new ParameterItemData( Text.Get( "HomeCommonStatusMSDef" ), weapon.Sp_MDef_Disp ),
                    new ParameterItemData( Text.Get( "HomeCommonStatusAgi"   ), weapon.Agi        ),
                    new ParameterItemData( Text.Get( "HomeCommonStatusLuk"   ), weapon.Luck       ),
                    new ParameterItemData( Text.Get( "HomeCommonStatusFaith" ), weapon.Faith      ),
                    new ParameterItemData( Text.Get( "HomeCommonStatusHeal"  ), weapon.Care       ),
                };
                // Zero stats are dropped before slots are assigned. A weapon with five non-zero
                // stats fills slots 0 to 4 and passes null to slots 5 to 7; with ten, the last two
                // in this list order are not shown.
                dataList = dataList.Where( x => x.Value != 0 ).ToList();
                var paramGrid = m_Indexer.getComponent<UIGrid>( "GridWeaponSubParam" );
                // Every slot is reparented and its ShowItem started, including the slots left
                // empty.
                for( int i=0; i<cPrefabControllerHomeUIFacilitySmithDrillingStandby.ParameterDispMax; ++i )
                {
                    var item = m_ParameterItems[i];
                    item.setRootObject( paramGrid.gameObject, false, true );
                    cGameManager.StartCoroutine( item.ShowItem() );
                    if( i >= dataList.Count )
                    {
                        item.SetParameter( (ParameterItemData)null, true );
                        continue;
                    }
    
                    var data = dataList[i];
                    item.Object.SetSafeActive( true );
                    item.SetParameter( data, true );
                }
                paramGrid.Reposition();
            }
            
            cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "AttackValue",  (UILabel text) =>
            {
                text.text = weapon.Atk.ToString();
            });
            cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "MAttackValue",  (UILabel text) =>
            {
                text.text = weapon.MAtk.ToString();
            });
            cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "CompName", (UILabel text) =>
            {
                text.text = weapon.Data.Name;
            });
            cUtility.searchIndexAndSetupComponent<UISprite>( m_Indexer, "SkillSprite", (UISprite sp) =>
            {
                sp.spriteName = cPrefabControllerCommonSamuraiThumb.getWeaponEffect( weapon.Effect );
            });

            this.CenterDrillParam = dp;
        }

        /// <summary>
        /// Clears the window when no cell is centered. It blanks the cost and weapon labels and
        /// hides the finished-icon holder, the special-effect root and every stat row; money is
        /// still shown.
        /// </summary>
        public void WindowSetUpCoroutineForEmpty( cDrillParam dp )
        {
            //　所持金
            UpdateMoney();
            cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Cost",     (UILabel text) =>
            {
                text.text = string.Empty;
            });
            m_Indexer.getGameObject("compIconParent").SetSafeActive( false ); // 完成品アイコンのティッシュの箱を非表示
            m_SpecialEffectThumbRoot.SetSafeActive( false );
            SetupMaterialIcon();

            // All eight stat rows are deactivated. WindowSetUpCoroutine reactivates the rows that
            // receive data.
            for( int i=0; i<cPrefabControllerHomeUIFacilitySmithDrillingStandby.ParameterDispMax; ++i )
            {
                var item = m_ParameterItems[i];
                item.Object.SetSafeActive( false );
            }

            cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "AttackValue",  (UILabel text) =>
            {
                text.text = string.Empty;
            });
            cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "MAttackValue",  (UILabel text) =>
            {
                text.text = string.Empty;
            });
            cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "CompName", (UILabel text) =>
            {
                text.text = string.Empty;
            });
            cUtility.searchIndexAndSetupComponent<UISprite>( m_Indexer, "SkillSprite", (UISprite sp) =>
            {
                sp.gameObject.SetSafeActive( false );
            });
        }

        /// <summary>
        /// Sets the execute button from the centered cell, checking in order. No cell hides the
        /// label. The count limit and a material shortage each show their text and leave the button
        /// disabled. Only the money check can enable the button, as a long tap.
        /// </summary>
        public void SetExecButton()
        {
            m_ExecButton.Mode = eBtnInputMode.Disable;
            m_ExecButtonLabel.gameObject.SetSafeActive( true );
            // 打てるmaxを超えている武器の場合はCostの表示
            if( m_CenterObject[(int)m_ScrollState] == null )
            {
                // 空武器の場合はボタンの文面を隠す
                m_ExecButtonLabel.gameObject.SetSafeActive( false );
                return;
            }
            if( !m_CenterObject[(int)m_ScrollState].CanCreateOfCount )
            {
                m_ExecButtonLabel.text = Text.Get( "HomeFacilitySmithLimitOverExec" );
                return;
            }
            if( !m_CenterObject[(int)m_ScrollState].CanCreateOfMaterial )
            {
                m_ExecButtonLabel.text = Text.Get( "HomeFacilitySmithMaterialShortageExec" );
                return;
            }
            // お金が足りない場合はボタンの文面を表示する
            int money = GameManager.ParamManager.Player.Money;
            var drill = m_CenterObject[(int)m_ScrollState].ItemData;
            var materialItems = drill.MaterialItems;
            // Money category entries in the material list are charged from the player's money as
            // well, so they are taken off before comparing with Cost; a recipe may pass the
            // material check yet still lack money for cost plus this amount.
            var moneyItem = materialItems.FirstOrDefault( x => x.Category == (int)eItemCategory.Money );
            if( moneyItem != null )
            {
                money -= (int)moneyItem.Count;
            }
            // With 1000 money, a money material of 300 and a cost of 800, 700 is compared with
            // 800. The money-shortage text then shows and the button is set to NoInput2.
            bool moneyShortage = drill.Cost > money;
            string execText = moneyShortage == false ? string.Empty : Text.Get( "HomeFacilitySmithMoneyShortageExec" );
            m_ExecButtonLabel.gameObject.SetSafeActive( moneyShortage );
            m_ExecButton.Mode = moneyShortage == false ?  eBtnInputMode.LongTap : eBtnInputMode.NoInput2;
            m_ExecButtonLabel.text = execText;
        }

        /// <summary>
        /// Hides the up arrow on the first row and the down arrow on the last. With one row both
        /// arrows hide, and with no centered cell both hide.
        /// </summary>
        private void SetArrowButton()
        {
            if( m_CenterObject[(int)m_ScrollState] == null )
            {
                m_UpArrowButton.transform.parent.gameObject.SetSafeActive( false );
                m_DownArrowButton.transform.parent.gameObject.SetSafeActive( false );
                return;
            }
            var grid = m_Grid[(int)m_ScrollState];
            int index = m_CenterObject[(int)m_ScrollState].GetParamIndex();
            m_UpArrowButton.transform.parent.gameObject.SetSafeActive( !( index == 0 ) );
            m_DownArrowButton.transform.parent.gameObject.SetSafeActive( !( index == grid.ParamCount - 1 ) );
        }

        /// <summary>
        /// Draws each of the six slots. Slots beyond the material list are emptied and their
        /// owned-count row dimmed to alpha 0.5. Filled slots compare the player's count with the
        /// required count, show the need at bottom right, and use LongTap2 and the shortage format
        /// when the player is short.
        /// </summary>
        public void SetupMaterialIcon()
        {
            var grid = m_Indexer.getComponent<UIGrid>( "GridMaterial" );
            for( int i=0; i<cPrefabControllerHomeUIFacilitySmithDrillingStandby.MaterialIconMax; ++i )
            {
                var icon = m_MaterialIcons[i];
                if( i >= m_MaterialList.Count )
                {
                    icon.hideFigure();
                    icon.setItem( null, eItemThumbType.Simple );
                    icon.setEmpty_noPlus();
                    icon.setButtonMode( eBtnInputMode.TapDisable );
                    icon.setRootObject( grid.gameObject, false, true );
                    icon.setStock( false, 0, cPrefabControllerCommonItemThumb.StockPosition.TopLeft );
                    icon.Show();
                    m_HasCountLabel[i].text = string.Empty;
                    m_HasCountLabel[i].transform.parent.GetComponent<UIWidget>().alpha = 0.5f;
                    continue;
                }
                int haveCount = this.ParamManager.Player.GetHaveCount( m_MaterialList[i] );
                // Needing 5 with 3 owned counts as short; owning 5 is enough.
                bool isShortage = haveCount < m_MaterialList[i].Count;
                icon.showFigure();
                icon.setItem( m_MaterialList[i], eItemThumbType.Simple );
                icon.setButtonMode( isShortage == false ? eBtnInputMode.LongTap : eBtnInputMode.LongTap2 );
                cGameManager.StartCoroutine( icon.loadAtlas() );
                icon.setRootObject( grid.gameObject, false, true );
                icon.setStock( true, m_MaterialList[i].Count, cPrefabControllerCommonItemThumb.StockPosition.BottomRight );
                icon.setDisableRarity();
                icon.Show();
                m_HasCountLabel[i].text = isShortage == false ? string.Format( Text.Get( "CommonPossessionFormatSimple" ), haveCount ) : string.Format( Text.Get( "CommonPossessionFormatSimpleShortage" ), haveCount );
                m_HasCountLabel[i].transform.parent.GetComponent<UIWidget>().alpha = 1;
            }
            grid.Reposition();
        }

        /// <summary>
        /// Each Press method below reports whether its button's state is Release at the time of the
        /// poll.
        /// </summary>
        public bool PressExec()
        {
            return m_ExecButton.State == eBtnState.Release;
        }

        public bool PressUpArrow()
        {
            return m_UpArrowButton.State == eBtnState.Release;
        }

        public bool PressDownArrow()
        {
            return m_DownArrowButton.State == eBtnState.Release;
        }

        public bool PressSpEffect()
        {
            return m_SpecialEffectButton.State == eBtnState.Release;
        }

        /// <summary>
        /// Reports a press on the tab that is not shown. The index (state + TabMax - 1) % TabMax is
        /// 1 when NORMAL (0) is shown and 0 when LIMIT (1) is shown. It returns false while any tab
        /// button component is disabled.
        /// </summary>
        public bool PressTab()
        {
            if( this.m_TabButton.Any( x => x.enabled == false ) )
            {
                return false;
            }
            return m_TabButton[((int)m_ScrollState + TabMax - 1) % TabMax].Pressed;
        }

        public bool PressSort()
        {
            return m_SortButton.State == eBtnState.Release;
        }

        /// <summary>
        /// Takes the first material slot that reports Press and stores its item in
        /// PressMaterialItem. When nothing is pressed, the property keeps its previous value.
        /// </summary>
        public bool PressMaterial()
        {
            var icon = m_MaterialIcons.FirstOrDefault(x => x.Press);
            if (icon == null)
            {
                return false;
            }
            this.PressMaterialItem = icon.Item;
            return true;
        }

        /// <summary>
        /// Moves the centering one row up or down in the shown grid, clamped to the ends, by
        /// centering on the target cell. It returns without moving if the current or target cell is
        /// not found.
        /// </summary>
        public void TapArrow( bool isUp )
        {
            m_UpArrowButton.StateClear();
            m_DownArrowButton.StateClear();
            var grid = m_Grid[(int)m_ScrollState];
            int index = m_CenterObject[(int)m_ScrollState].GetParamIndex();
            var item = grid.FindGridItemFrom( index );
            if( item == null )
            {
                return;
            }

            if( isUp )
            {
                index = index - 1 >= 0 ? index - 1 : 0;
            }
            else
            {
                // Moving down clamps to the last index. With ParamCount 5, index 2 becomes 3, and
                // index 3 or 4 becomes 4.
                index = index + 1 < grid.ParamCount - 1 ? index + 1 : grid.ParamCount - 1;
            }

            var itemNext = grid.FindGridItemFrom( index );
            if( itemNext == null )
            {
                return;
            }

            grid.GetComponent<UICenterOnChild>().CenterOn(itemNext.transform);
        }

        /// <summary>
        /// Ends the grids' coroutine mode and waits a frame. It then starts the thumb manager's
        /// finish without waiting on it and releases the window icons' atlases.
        /// </summary>
        public IEnumerator ReleaseOnEndStandby()
        {
            m_Grid.ForEach( x => x.CoroutineModeEnd() );
            yield return null;
        	cGameManager.StartCoroutine( ThumbManager.finish() );

            yield return ReleaseWindowIcon();
        }

        /// <summary>
        /// Releases the atlases of the six material icons, the finished icon and the special-effect
        /// thumbnail together, and waits until all are done.
        /// </summary>
        private IEnumerator ReleaseWindowIcon()
        {
            ArrayList corList = new ArrayList();
            foreach( var icon in m_MaterialIcons )
            {
                cCoroutine.Pool( icon.releaseAtlas(), corList, false );
            }
            cCoroutine.Pool( m_CompletedIcon.releaseAtlas(), corList, false );
            cCoroutine.Pool( m_SpecialEffectThumb.releaseAtlas(), corList, false );
            while( cCoroutine.Run( corList, 50 ) ) yield return null;
        }

        /// <summary>
        /// STARTING and WAITING change only the sprite and leave the button mode as it is. CLOSING
        /// also disables the button and hides the badge, and nothing here re-enables them.
        /// </summary>
        private void SetTab( ScrollState scrollState, TabState tabState )
        {
            switch (tabState)
            {
                case TabState.STARTING:
                case TabState.WAITING:
                    this.m_TabSprite[(int)scrollState].spriteName = GetTabSpriteName(scrollState, tabState);
                    break;
                case TabState.CLOSING:
                    this.m_TabSprite[(int)scrollState].spriteName = GetTabSpriteName(scrollState, tabState);
                    this.m_TabButton[(int)scrollState].Mode = eBtnInputMode.Disable;
                    CSTransform.SetSafeActive(this.m_TabBadge[(int)scrollState], false);
                    break;
            }
            return;
        }

        /// <summary>
        /// Every state other than STARTING, CLOSING included, gets the waiting sprite of its tab.
        /// </summary>
        private string GetTabSpriteName(ScrollState scrollState, TabState tabState)
        {
            if (scrollState == ScrollState.NORMAL)
            {
                return tabState == TabState.STARTING ? TabNormalStartSprite : TabNormalWaitSprite;
            }

            return tabState == TabState.STARTING ? TabLimitStartSprite : TabLimitWaitSprite;
        }

        /// <summary>
        /// Switches tabs and refreshes the views. If a sort was applied since the last switch, the
        /// newly shown tab is sorted the same way. Clearing the flag means switching back does not
        /// sort again.
        /// </summary>
        public void ToggleTab()
        {
            m_ScrollState = (m_ScrollState == ScrollState.NORMAL) ? ScrollState.LIMIT : ScrollState.NORMAL;

            this.GridSetUp();

            if( m_IsSorted == false )
            {
                return;
            }
            this.ApplySort(); // 各タブ内のデータをソートし並び変えて登録しなおす
            m_IsSorted = false; // 各タブのソートが不正にならいよう見えてないタブに対してオフ
        }

        /// <summary>
        /// The badge shows if at least one recipe in the list can be made. It is hidden otherwise,
        /// including for an empty list.
        /// </summary>
        private void SetTabBadge( ArrayList items, ScrollState state )
        {
            foreach (cSmithDrillingItemParam item in items)
            {
                if( item.canCreate == true )
                {
                    CSTransform.SetSafeActive(m_TabBadge[(int)state], true);
                    return;
                }
            }
            CSTransform.SetSafeActive(m_TabBadge[(int)state], false);
        }

        /// <summary>
        /// Sorts only the shown tab's list in place with the current sort manager, refreshes its
        /// grid, resets the scroll and centers on the first row. An empty list leaves the grid
        /// cleared and m_IsSorted unchanged.
        /// </summary>
        private void ApplySort()
        {
            if( m_SortManager == null )
            {
                return;
            }
            m_SortLabel.text = m_SortManager.SortText;

            var grid = m_Grid[(int)m_ScrollState];
            var scollView = m_Scrollview[(int)m_ScrollState];
            grid.Clear();
            var items = (m_ScrollState == ScrollState.NORMAL) ? m_NormalForVGrid : m_LimitForVGrid;
            if( items.Count <= 0 )
            {
                return;
            }
            items.Sort(new cSmithDrillingItemParam.cComparer(m_SortManager)); // Comparerを設定しなくても描画されていたが、描画順がゲーム内の汎用ソート順じゃなかったので、無理やり順番を変更した
            // Refresh and ForceUpdate redraw the grid from the reordered list before it is
            // centered.
            grid.Refresh();
            grid.ForceUpdate();
            scollView.ResetScroll( true );
            grid.GetComponent<UICenterOnChild>().CenterOn(grid.FindGridItemFrom( 0 ).transform);
            m_IsSorted = true;
        }

        /// <summary>
        /// ソートボタンが押された時のダイアログ処理
        /// </summary>
        /// <returns>The dialog exec.</returns>
        public IEnumerator SortDialogExec()
        {
            m_SortButton.Reset();
            m_SortDialog.UpdateFocus( m_SortManager.SortType );
            m_SortDialog.Show();
            m_SortDialog.ShowDialogItem();
            while (true)
            {
                yield return null;

                if (m_SortDialog.ClosePress)
                {
                    break;
                }
            }
            // ソート通知
            m_SortManager.ChangeSort(m_SortDialog.SortWeaponType);
            ApplySort();
            m_SortDialog.Hide();
        }

        /// <summary>
        /// Finds every child reference by name through the indexer. Per-tab names end in 0 or 1 and
        /// are added in that order, so each list index matches its ScrollState value.
        /// </summary>
        public override void Awake()
        {
            this.m_childHideOff = true;
            m_Indexer               = this.Object.GetComponent<cMbUIControlIndexer>();
            m_ExecButton            = m_Indexer.getUIController<cMbUIControlButton>("ExecButton");
            m_ExecButtonLabel       = m_Indexer.getComponent<UILabel>("ExecButtonLabel");
            m_UpArrowButton         = m_Indexer.getUIController<cMbUIControlButton>("upArrow");
            m_DownArrowButton       = m_Indexer.getUIController<cMbUIControlButton>("downArrow");
            for (int i = 0; i < MaterialIconMax; i++)
            {
                this.m_HasCountLabel[i] = m_Indexer.getComponent<UILabel>("HasCountLabel" + i.ToString());
            }
            for (int i = 0; i < TabMax; i++)
            {
                this.m_TabSprite[i] = m_Indexer.getComponent<UISprite>(string.Format("tab{0}_sprite", i.ToString()));
                this.m_TabButton[i] = m_Indexer.getComponent<cMbUIControlButton>(string.Format("tab{0}_button", i.ToString()));
                this.m_TabBadge[i]  = m_Indexer.getGameObject(string.Format("tab{0}_badge", i.ToString()));
            }
            for( int i=0; i<cPrefabControllerHomeUIFacilitySmithDrillingStandby.TabMax; ++i )
            {
                m_Grid.Add(      m_Indexer.getComponent<cMbUIVirtualGrid>(          string.Format( "DrillGrid{0}",    i ) ) );
                m_Scrollview.Add( m_Indexer.getComponent<cMbUICommonScrollViewController>( string.Format( "ScrollView{0}",  i ) ) );
                m_GridBG.Add(    m_Indexer.getComponent<UIGrid>(              string.Format( "ScrollBGGrid{0}", i ) ) );
            }
            m_ScrollBG                  = m_Indexer.getGameObject( "ScrollBG" );
            m_SortButton                = m_Indexer.getUIController<cMbUIControlButton>("SortButton");
            m_SortLabel                 = m_Indexer.getComponent<UILabel>("SortLabel");
            m_SpecialEffectThumbParent  = m_Indexer.getGameObject("SpThumbParent");
            m_SpecialEffectThumbRoot    = m_Indexer.getGameObject("SpThumbRoot");
            m_SpecialEffectButton       = m_Indexer.getComponent<cMbUIControlButton>("SpThumbButton");
            m_PersonalButton            = m_Indexer.getComponent<cMbUIControlButton>("BtnPersonal");

            this.ShowInit();
        }

        public override void Start()
        {
            this.InitializeEnd();
        }

        public override void Update()
        {
            if( IsInitialize == false )
            {
                return;
            }

            if( IsPlaying )
            {
                return;
            }
        }
    }
}
