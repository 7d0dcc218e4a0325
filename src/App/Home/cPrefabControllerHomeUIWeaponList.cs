/*
 * Drives the home weapon-list screen: a thumbnail grid split into weapon, kunoichi and material
 * tabs, a sell mode that picks items and amounts and sends a sale to the game server, a swipeable
 * detail view, a sort dialog and the shared generic menu. Create loads the detail controller and
 * prefab, Awake binds widgets by name, and Execute builds the thumbnails, runs the List or Sell
 * loop until the mode becomes None or a next scene is set, then tears the thumbnails down. Each
 * Update calls checkButton, which clears and refills per-frame input flags (pressed button, sell
 * press, tapped or held thumbnail index) that the coroutines read. Per-tab item params live in
 * m_SelectListItemParam, and m_ListItemParam points at the ArrayList of the current tab. The
 * static SerialToSmith lets a weapon's detail open directly when the screen is entered from the
 * smith.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Samurai.App.Home
{
    public class cPrefabControllerHomeUIWeaponList : aPrefabController
    {
        /// <summary>
        /// Marks that no weapon serial has been handed over; with all bits set it is the largest
        /// uint value.
        /// </summary>
        public const uint SerialNoItem = 0xFFFFFFFF ;
        /// <summary>
        /// Upper limit on the total count of items chosen in one sale, summed over all
        /// m_SellSelected entries; refreshThumbButtonMode and tapThumbForSellMode both test against
        /// it.
        /// </summary>
        private const int SellItemMax = 99;
        /// <summary>
        /// List-mode bottom anchor offset that cleanupSell passes to resizeListView;
        /// SellThumbsListBottomAnchor is the sell-mode value set by initSell.
        /// </summary>
        private const int ThumbsListBottomAnchor = 70;
        private const int SellThumbsListBottomAnchor = 150;
        /// <summary>
        /// Static, so it outlives this controller; Execute resets it to SerialNoItem unless the
        /// previous scene was "HomeSmith", and executeWeaponList opens that weapon's detail while
        /// it holds a serial.
        /// </summary>
        private static uint m_SerialToSmith = SerialNoItem;
        public static uint SerialToSmith
        {
			get	{ return m_SerialToSmith; }
    		set	{ m_SerialToSmith = value;}
        }

		/// <summary>
		/// Per-frame input result; checkButton resets it to None on every call and then sets the
		/// first of Sort, Menu or Return whose button reports Release.
		/// </summary>
		private eButton m_CurrentButton = eButton.None;
        /// <summary>
        /// Gate for checkButton: false until createThumbList has finished in Execute, and cleared
        /// while the sell confirmation runs so taps are not collected behind the dialog.
        /// </summary>
        private bool m_inputOk;
        /// <summary>
        /// Holds the sort type that applySort set aside when it switched to SortNo for a non-weapon
        /// tab; None means nothing is stored. applySort(true) and the end of Execute put it back.
        /// </summary>
        private Samurai.App.Common.eWeaponSort m_SortRecord = Samurai.App.Common.eWeaponSort.None;
        /// <summary>
        /// Set for one frame by checkButton when the sell button is active, enabled and released;
        /// executeWeaponList switches to sell mode on it.
        /// </summary>
        private bool m_PressSell;
        private eButton Press { get { return m_CurrentButton; } }
		private eMode m_Mode = eMode.List;
		/// <summary>
		/// Button object names indexed by eButton; slot 0 (None) has no button, and Awake reads
		/// entries 1 to 3 only.
		/// </summary>
		private string[] m_TblBtn =
		{
			null,
			"SortButton" ,
			"MenuButton" ,
			"BackButton"
		} ;
		/// <summary>
		/// Sized by eButton.Max, so index 0 stays null; checkButton scans only from Sort upward.
		/// </summary>
		private Samurai.UI.cMbUIControlButton[] m_Button = new Samurai.UI.cMbUIControlButton[(int)eButton.Max] ;
        
        // ｿｰﾄ
        private cWeaponSortManager  m_SortManager   = null;
        /// <summary>
        /// Items chosen for sale, each with a count; the sum of counts is what SellItemMax bounds
        /// and what executeWeaponSellDialog expands into the server request.
        /// </summary>
        private List<cSelectSellInfo> m_SellSelected = new List<cSelectSellInfo>();
        
        // 選択中の盾・刀・素材
        private cPrefabControllerHomeUIWeaponList.eSelectType m_SelectType = cPrefabControllerHomeUIWeaponList.eSelectType.Weapon;
        
        // 全データからタイプ別に選択したデータ
        private ArrayList m_ListItemParam = new ArrayList();
        // リストマネージャで判定しているデータ
        private ArrayList[] m_SelectListItemParam = new ArrayList[]{new ArrayList(), new ArrayList(), new ArrayList()};
        
        // 次の画面
        public string NextScene { get { return m_NextScene; } }
        /// <summary>
        /// Scene to go to next; any non-empty value stops the list and sell loops and then Execute.
        /// Filled from the generic menu or the detail view.
        /// </summary>
        private string m_NextScene = string.Empty;
        /// <summary>
        /// Grid param index of the thumbnail tapped (here) or held (next field) this frame, read
        /// from the grid item's ParamIndex, or -1 when none; checkButton resets both each call.
        /// </summary>
        private int m_TapThumbIndex;
        private int m_HoldThumbIndex;
        /// <summary>
        /// Param index of the weapon last shown in detail, so checkWeaponLock can recheck it on
        /// return; -1 when unset.
        /// </summary>
        private int m_SelectedDetail = -1;
        
        public cPrefabControllerHomeUIWeaponList(aSceneController parentScene)
            : base(parentScene)
        {
        }

		/// <summary>
		/// Marks the controller initialized at once; Update and Execute both wait on IsInitialize.
		/// </summary>
		public override void Start()
		{
			InitializeEnd();
		}

		/// <summary>
		/// Every widget is resolved by name through the indexer on the prefab object, so the names
		/// here must match the prefab; ShowInit runs last, after all references are set.
		/// </summary>
		public override void Awake()
        {	
            
            // ﾛｰｶﾙ変数の見直し
            m_PressSell = false;
            m_NextScene = string.Empty;
            
			m_Indexer = Object.GetComponent<Samurai.UI.cMbUIControlIndexer>() ;
			m_SellButton = m_Indexer.getUIController<Samurai.UI.cMbUIControlButton>("SellButton");
			m_ClearButton = m_Indexer.getComponent<Samurai.UI.cMbUIControlButton>("ClearButton");
			m_OKButton = m_Indexer.getComponent<Samurai.UI.cMbUIControlButton>("OKButton");

			m_ScrollController = m_Indexer.getComponent<Samurai.App.UICommon.cMbUICommonScrollViewController>("ScrollView");
			m_VGrid = m_Indexer.getComponent<cMbUIVirtualGrid>("Grid");

			// Starts at 1 because m_TblBtn[0] and the None slot of m_Button are empty; 4 equals
			// eButton.Max.
			for (int i = 1; i < 4; ++i) {
				m_Button[i] = m_Indexer.getComponent<Samurai.UI.cMbUIControlButton>(m_TblBtn[i]) ;
			}
			
			// UILabels.
			m_SortLabel            = m_Indexer.getComponent<UILabel>("SortLabel");
			m_Count                = m_Indexer.getComponent<UILabel>("Count");
			m_CountMax             = m_Indexer.getComponent<UILabel>("CountMax");
			m_Money                = m_Indexer.getComponent<UILabel>("Money");
			m_GetMoney             = m_Indexer.getComponent<UILabel>("GetMoney");
			m_SelectCount          = m_Indexer.getComponent<UILabel>("SelectCount");
			m_SelectCountMax       = m_Indexer.getComponent<UILabel>("SelectCountMax");
			
			m_SellButtonParent     = m_Indexer.getGameObject("SellButtonParent");
			m_OKButtonParent       = m_Indexer.getGameObject("OKButtonParent");
            m_ListWidget           = m_Indexer.getComponent<UIWidget>("List");
            
            // getComponentで取れるが、指定していないと非アクティブを取れない
            for(int btnnum = 0; btnnum < m_SelectTypeButton.Length; ++btnnum){
                // Tab widget names are built from the eSelectType value, e.g. Kunoichi gives
                // "BtnKunoichi", "BtnKunoichiSprite", "BtnKunoichiSelect" and
                // "BtnKunoichiSelectLabel".
                string base_name = string.Empty;
                
                switch(btnnum){
                    case (int)cPrefabControllerHomeUIWeaponList.eSelectType.Weapon:
                        base_name = "Weapon";
                        break;
                    case (int)cPrefabControllerHomeUIWeaponList.eSelectType.Kunoichi:
                        base_name = "Kunoichi";
                        break;
                    case (int)cPrefabControllerHomeUIWeaponList.eSelectType.Material:
                        base_name = "Material";
                        break;
                }
                
                m_SelectTypeButton[btnnum] = new cSelectTypeButton();
				m_SelectTypeButton[btnnum].m_Button       = m_Indexer.getComponent<Samurai.UI.cMbUIControlButton>(string.Format("Btn{0}", base_name));
				m_SelectTypeButton[btnnum].m_Sprite       = m_Indexer.getComponent<UISprite>      (string.Format("Btn{0}Sprite",        base_name));
				m_SelectTypeButton[btnnum].m_Select       = m_Indexer.getComponent<UISprite>      (string.Format("Btn{0}Select",        base_name));
				m_SelectTypeButton[btnnum].m_SelectLabel  = m_Indexer.getComponent<UILabel>       (string.Format("Btn{0}SelectLabel",   base_name));
                
                // The tab effect comes from the button's own GameObject and starts off;
                // SelectTypeButton turns it on only for the chosen tab.
                m_SelectTypeButton[btnnum].m_Effect = m_SelectTypeButton[btnnum].m_Button.GetComponent<Samurai.App.UICommon.cMbUICommonTabEffect>();
                m_SelectTypeButton[btnnum].m_Effect.SetEnable(false);
            }
            
            // ｱｲﾃﾑの無い場合の文言src.
			m_CountBase                   = m_Indexer.getGameObject("CountBase");
			m_NoItemWeapon                = m_Indexer.getGameObject("NoItemWeapon");
			m_NoItemKunoichi              = m_Indexer.getGameObject("NoItemKunoichi");
			m_NoItemMaterial              = m_Indexer.getGameObject("NoItemMaterial");
			m_SortObject                  = m_Indexer.getGameObject("Sort");
            ShowInit();
        }
		#region Thumb.

		/// <summary>
		/// Casts an entry of the current tab's list; the index must lie inside m_ListItemParam,
		/// which callers take from a grid ParamIndex or a bounded loop.
		/// </summary>
		private Samurai.App.Common.cWeaponThumbGridItemParam getThumbListParam( int index )
		{
			return (Samurai.App.Common.cWeaponThumbGridItemParam)m_ListItemParam[index] ;
		}
		#endregion

        /// <summary>
        /// Creates the detail controller first and waits for it, then loads the list prefab,
        /// polling each frame until the bundle finishes, and instantiates it bound to this
        /// controller. The detail is added as a child only after the prefab exists.
        /// </summary>
        public IEnumerator Create()
        {
            cResourceManager rm = ParentScene.ResourceManager;

			// Weapon Details.
			m_WeaponDetail = new Samurai.App.Common.cPrefabControllerCommonUIWeaponDetail(ParentScene, false);
			yield return cGameManager.StartCoroutine(m_WeaponDetail.Create(null));
			
            // 実体化
            cAssetBundle ab = rm.Load("UI/Home/UIWeaponList", false);
            while (ab.IsLoading) {yield return null;}
            rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI, string.Empty);
            ab.Unload(false);
            
			// 子として登録
			AddChildPrefabController( m_WeaponDetail );
        }
        
        /// <summary>
        /// Destroys the sort dialog and the weapon detail; thumbnails are released separately by
        /// destroyThumbList at the end of Execute.
        /// </summary>
        public override void OnDestroy()
		{
			DestroySortDialog() ;

			#region Weapon Details.
			if( m_WeaponDetail != null )
			{
				m_WeaponDetail.Destroy(true) ;
				m_WeaponDetail = null;
			}
			#endregion
        }

		/// <summary>
		/// Builds as many thumbnails as the virtual grid has item slots (GridItemMax), not one per
		/// owned item; each gets a grid item component and is registered with the grid and with the
		/// atlas manager.
		/// </summary>
		private IEnumerator createThumbList()
        {
            m_player = cGameManager.GetInstance().ParamManager.Player;
            
            // 仮数
            int thumbCreateNum = m_VGrid.GridItemMax;
            
            // ｻﾑﾈｲﾙ生成
            m_ThumbList = new Samurai.App.Common.cPrefabControllerCommonItemThumb[thumbCreateNum];
			yield return cGameManager.StartCoroutine(Samurai.App.Common.cPrefabControllerCommonItemThumb.createArray(ParentScene,
                                                      m_ThumbList,
                                                 eLayer.UI,
                                                 0.9f,
                                                 0,
                                                 true));
			
			foreach( Samurai.App.Common.cPrefabControllerCommonItemThumb thumb in m_ThumbList )
			{
				thumb.setNew(true,true);
				// 子として登録
				AddChildPrefabController( thumb );
				
				Samurai.App.Common.cMbUICommonWeaponThumbGridItem grid = Samurai.App.Common.cMbUICommonWeaponThumbGridItem.AddComponentToItemThumb(thumb);
				m_VGrid.AddItem(grid) ;
			}

            // サムネイルマネージャ作成
            m_ThumbManager = new Samurai.App.Common.cThumbAtlasManager();
            m_ThumbManager.add(m_ThumbList, null);

            // The sort manager and dialog are made only on the first run and kept, so the chosen
            // sort survives later Execute calls on this controller.
            if( m_SortManager == null )
            {
				m_SortManager   = new cWeaponSortManager(global::Samurai.App.Common.cWeaponSortComparer.eSortScene.WeaponList);

                // ソート種類ダイアログのインスタンス生成
                m_SortDialog    = new global::Samurai.App.Common.cPrefabControllerCommonUISortDialog(ParentScene);
                
                yield return cGameManager.StartCoroutine(m_SortDialog.Create(m_SortManager, m_SortManager.SortType, eLayer.UI));
                // Create is awaited and then this loop waits further until the dialog reports
                // initialized.
                while(!m_SortDialog.IsInitialize){
                    yield return null;
                }
            }
        
            // ﾘｽﾄの更新
            refreshThumbList(true);

            // 表示切替
            SelectTypeButton(GameManager.ParamManager.WeaponSelectType, true);

            // 実行を開始
            cGameManager.StartCoroutine(m_ThumbManager.execute());
            
            // Runs after the lists were rebuilt from the player and the tab stored in ParamManager
            // was selected with first set, which resets grid position and scroll.
            applyPossessionText();

            // Returns only when every thumbnail reports IsInitialize, so Execute does not enable
            // input over half-built items.
            for(int iicon = 0; iicon < m_ThumbList.Length; ++iicon){
                var icon = m_ThumbList[iicon];
                while(!icon.IsInitialize){
                    yield return null;
                }
            }
        }

		/// <summary>
		/// Finishes the atlas manager before the thumbnails it was given are destroyed; m_ThumbList
		/// is null afterwards, which checkButton and refreshThumbButtonMode test for.
		/// </summary>
		private IEnumerator destroyThumbList()
        {
            // サムネイルマネージャ破棄
            yield return cGameManager.StartCoroutine(m_ThumbManager.finish());
            
            // サムネイル破棄
            for(var ii = 0; ii < m_ThumbList.Length; ++ii){
                m_ThumbList[ii].Destroy(true);
            }
            m_ThumbList = null;
        }

        /// <summary>
        /// Input is read only once initialized and while no show or hide animation plays.
        /// </summary>
        public override void Update()
        {
            if(!IsInitialize){
                return;
            }

            if(IsPlaying){
                return;
            }
            
            checkButton();
        }
        
        /// <summary>
        /// Priority per frame: tab buttons, then the sell button, then Sort, Menu, Return in that
        /// order, then thumbnails; only the first hit is recorded.
        /// </summary>
        private void checkButton()
        {
            // init
            m_PressSell = false;
            m_CurrentButton = eButton.None;
            m_TapThumbIndex = -1;
            m_HoldThumbIndex = -1;
            
            // Flags were cleared before this check, so with input off or mode None every flag
            // reads as idle.
            if(m_inputOk == false){
                return;
            }

            if( m_Mode == eMode.None )
            {
                return;
            }

			// A released tab switches the list right here, not through a flag for a coroutine.
			if( m_SelectTypeButton[ (int)eSelectType.Weapon ].m_Button.State == eBtnState.Release )
			{
				SelectTypeButton(eSelectType.Weapon) ;
			}
			else if( m_SelectTypeButton[ (int)eSelectType.Kunoichi ].m_Button.State == eBtnState.Release )
			{
				SelectTypeButton(eSelectType.Kunoichi) ;
			}
			else if( m_SelectTypeButton[ (int)eSelectType.Material ].m_Button.State == eBtnState.Release )
			{
				SelectTypeButton(eSelectType.Material) ;
			}
			else if( m_SellButton.isActiveAndEnabled && m_SellButton.State == eBtnState.Release )
			{
				m_PressSell = true ;
			}
			else
			{
				for( int btn=(int)eButton.Sort ; btn<(int)eButton.Max ; ++btn )
				{
					if( m_Button[btn].State == eBtnState.Release )
					{
						m_CurrentButton = (eButton)btn ;
						return ;
					}
				}
				// サムネイル判定.
				if( m_ThumbList != null )
				{
					// Walks the created thumbnail objects, not the params; ParamIndex maps the
					// pressed thumb back to the m_ListItemParam entry it currently shows, and
					// buttonReset clears the press so it is not seen again next frame.
					for(int ii = 0; ii < m_ThumbList.Length; ++ii){
						Samurai.App.Common.cPrefabControllerCommonItemThumb icon = m_ThumbList[ii];
						Samurai.App.Common.cMbUICommonWeaponThumbGridItem gridItemEvent = icon.Object.GetComponent<Samurai.App.Common.cMbUICommonWeaponThumbGridItem>();
						
						// Press is tested before hold on each thumb, and the first thumb with
						// either ends the scan.
						if( icon.Press == true ){
							m_TapThumbIndex = gridItemEvent.ParamIndex;
							icon.buttonReset();
							break;
						}
						else if ( icon.Hold == true ){
							m_HoldThumbIndex = gridItemEvent.ParamIndex;
							icon.buttonReset();
							break;
						}
					}
				}
			}
        }

        /// <summary>
        /// Shows only the empty-list text of the current tab and hides the other two, e.g. an empty
        /// Material tab shows m_NoItemMaterial alone.
        /// </summary>
        private void checkNoItem()
        {
            bool no_item = m_ListItemParam.Count == 0;
            
            if(GameManager.ParamManager.WeaponSelectType == cPrefabControllerHomeUIWeaponList.eSelectType.Weapon){
                CSTransform.SetSafeActive(m_NoItemWeapon, no_item);
                CSTransform.SetSafeActive(m_NoItemKunoichi, false);
                CSTransform.SetSafeActive(m_NoItemMaterial, false);
            }else if(GameManager.ParamManager.WeaponSelectType == cPrefabControllerHomeUIWeaponList.eSelectType.Kunoichi){
                CSTransform.SetSafeActive(m_NoItemWeapon, false);
                CSTransform.SetSafeActive(m_NoItemKunoichi, no_item);
                CSTransform.SetSafeActive(m_NoItemMaterial, false);
            }else{
                CSTransform.SetSafeActive(m_NoItemWeapon, false);
                CSTransform.SetSafeActive(m_NoItemKunoichi, false);
                CSTransform.SetSafeActive(m_NoItemMaterial, no_item);
            }
            
            // An empty tab leaves the sell button visible but not tappable.
            m_SellButton.Mode = no_item ? eBtnInputMode.TapDisable : eBtnInputMode.Enable;
        }
        
        // ==============================================
        // protected - methods.
        #region sort.

		/// <summary> ソート.</summary>
		private IEnumerator executeSort()
        {
			// Saved before the dialog so the lists are rebuilt only when the type actually
			// changed.
			Samurai.App.Common.eWeaponSort oldtype = m_SortManager.SortType;

            // ボタンを離す
			m_Button[(int)eButton.Sort].Reset() ;
            
			// ソートダイアログ更新
			m_SortDialog.UpdateFocus(m_SortManager.SortType);
            
            // ソートダイアログへのデータ渡し
            m_SortDialog.Show(0.0f);

            // ループ
            while(true)
            {
                yield return null;
                // Polls once per frame until the dialog's close is pressed; the dialog's chosen
                // type is then applied even when unchanged.
                if(m_SortDialog.ClosePress){
                    break;
                }
            }
            
            // 選択されたソート種類を適用
			m_SortManager.ChangeSort(m_SortDialog.SortWeaponType);
            
            // refreshThumbList rebuilds all param objects with Check 0 and sorts them, so a
            // changed sort also drops the checkmarks shown on thumbnails.
            if(oldtype != m_SortManager.SortType){
                refreshThumbList(true);
            }

            m_SortDialog.Hide(0.0f);
        }

        /// <summary> ソートダイアログの破棄.</summary>
        private void DestroySortDialog()
        {
            // 消していなければ消しておく
            if(m_SortDialog != null){
                m_SortDialog.Destroy(true);
            }
        }

        #endregion

	    #region menu.
        /// <summary>
        /// Opens the shared menu and polls each frame until it closes or names a next scene; the
        /// name is copied into m_NextScene every frame, so the caller sees it once this returns.
        /// </summary>
        private IEnumerator executeGenericMenu()
		{
			// ﾒﾆｭｰ表示ﾘｸｴｽﾄ.
			GenericUI.ShowGenericMenu() ;

			// ﾒﾆｭｰの終了を待つ.
			while(true)
			{
				m_NextScene = GenericUI.GetNextSceneName() ;

				if( !GenericUI.IsGenericMenuShow )
				{
					// ﾒﾆｭｰが終了した.
					break ;
				}
				if( m_NextScene != string.Empty )
				{
					// 画面遷移が発生した.
					break ;
				}

				yield return null;
			}
			
			yield break ;
		}
        #endregion
        
        // ==============================================
        // public - methods.
        public IEnumerator Execute()
		{
            // Waits for Start's initialization, then builds the thumbnails before input is
            // enabled.
            while(!IsInitialize){
                yield return null;
            }
            
            // ｻﾑﾈｲﾙﾘｽﾄの生成
            yield return cGameManager.StartCoroutine(createThumbList());

            m_inputOk = true;
			Show(0.0f) ;
			m_VGrid.ForceUpdate() ;
			m_ScrollController.ResetScroll(true) ;
			m_WeaponDetail.Hide(0.0f);

			// NOT 鍛冶屋.
            if(ParentScene.SceneManager.PreviousSceneName != "HomeSmith"){ m_SerialToSmith = SerialNoItem; }
            
            // On the smith path the fade-in is left to the detail flow, which opens with skipfade
            // set and fades in at its end.
            if(m_SerialToSmith == SerialNoItem){
                GenericUI.FadeIn(0.0f);
            }

            // Each pass runs one mode coroutine to completion and the mode it leaves picks the
            // next pass, e.g. List sets Sell and Sell sets List back, until None or a next scene
            // ends the loop.
            bool exit = false;
            while( !exit )
			{
				switch( m_Mode )
				{
					case eMode.None:
					{
						exit = true;
						break;
					}
					case eMode.List:
					{
						yield return cGameManager.StartCoroutine(executeWeaponList());
						break;
					}
					case eMode.Sell:
					{
						yield return cGameManager.StartCoroutine(executeWeaponSell());
						break;
					}
				}

				// ﾈｸｽﾄの存在
				if( m_NextScene != string.Empty)
				{
					exit = true;
				}
			}
			
            // End.
            if( GenericUI.IsNotCalledFadeOut )
            {
			    // Fades out only when no fade-out was started elsewhere, and waits for it to end
			    // before hiding.
			    GenericUI.FadeOut(0.0f);
			    while(GenericUI.IsFadePlaying){
				    yield return null;
			    }
            }
            
			Hide(0.0f);

			// ｿｰﾄの復旧作業
			if( m_SortRecord != Samurai.App.Common.eWeaponSort.None
            && m_SortManager.SortType == Samurai.App.Common.eWeaponSort.SortNo ){
                // If a non-weapon tab was last shown, applySort had switched to SortNo and stored
                // the weapon sort; restoring it here keeps that choice for the next run.
                m_SortManager.ChangeSort(m_SortRecord);
                m_SortRecord = Samurai.App.Common.eWeaponSort.None;
            }

            // ｻﾑﾈｲﾙ類の破棄
            yield return cGameManager.StartCoroutine(destroyThumbList());
			
			if( m_WeaponDetail != null ) {
				yield return cGameManager.StartCoroutine(m_WeaponDetail.Finish()) ;
			}
            
            yield break ;
        }
        
        /// <summary>
        /// One frame per pass, reading the flags checkButton left; branches are tested in this
        /// order, so a pending smith serial outranks any input.
        /// </summary>
        private IEnumerator executeWeaponList()
        {
            bool exit = false;
            
			while( !exit )
			{
			    if(m_SerialToSmith != SerialNoItem){
					// 鍛冶屋から指定された武器の詳細を表示
					yield return cGameManager.StartCoroutine(executeWeaponDetailFromSmith());
			    }else if( m_CurrentButton == eButton.Sort ){
					// The button flag is cleared after the dialog closes so the sort does not
					// reopen on the next pass.
					yield return cGameManager.StartCoroutine(executeSort()) ;
					m_CurrentButton = eButton.None;
			    }else if( m_PressSell ){
					// Leaves with mode Sell; Execute's loop then runs executeWeaponSell.
					m_Mode = eMode.Sell;
                    exit = true;
				}else if( m_TapThumbIndex >= 0 ){
					// Tap and hold both open the detail in list mode; in sell mode a tap changes
					// the selection instead.
					yield return cGameManager.StartCoroutine(executeWeaponDetailLoopByIndex(m_TapThumbIndex));
				}else if( m_HoldThumbIndex >= 0){
					yield return cGameManager.StartCoroutine(executeWeaponDetailLoopByIndex(m_HoldThumbIndex));
                }else if( m_CurrentButton == eButton.Menu ){
                    yield return cGameManager.StartCoroutine(executeGenericMenu()) ;
                }else if( m_CurrentButton == eButton.Return || ( BackButton && isBackButtonEnable() ) ){
					// 終了
					m_Mode = eMode.None;
					// Return button, or device back while no menu or dialog is up, ends the screen
					// with mode None.
					exit = true;
                }

                // 画面遷移
				if( m_NextScene != string.Empty )
				{
					m_Mode = eMode.None;
                    exit = true;
                }

                // One frame between passes so checkButton can refresh the flags.
                yield return null;
            }
            
            yield break ;
        }
        
        /// <summary> 売却モード.</summary>
        private IEnumerator executeWeaponSell()
        {
            // initSell switches the layout, clears earlier picks and locks the tab buttons, so
            // sell mode works only on the tab that was open.
            initSell();

            bool exit = false;
			while( !exit )
			{
				// Back returns to list mode rather than leaving the screen; cleanupSell then
				// restores the layout.
				if( m_CurrentButton == eButton.Return ||
				   (BackButton && isBackButtonEnable()) ){
					// 選択
					m_Mode = eMode.List;
                    exit = true;
                }else if( m_CurrentButton == eButton.Menu ){
                    yield return cGameManager.StartCoroutine(executeGenericMenu()) ;
                }else if( m_CurrentButton == eButton.Sort ){
                    yield return cGameManager.StartCoroutine(executeSort()) ;
                    m_CurrentButton = eButton.None;
				}else if( m_TapThumbIndex >= 0 ){
					yield return cGameManager.StartCoroutine(tapThumbForSellMode(m_TapThumbIndex));
				}else if( m_HoldThumbIndex >= 0 ){
					yield return cGameManager.StartCoroutine(executeWeaponDetailLoopByIndex(m_HoldThumbIndex));
				}else if( m_ClearButton.State == eBtnState.Release){
                    clearSellItemAll();
				}else if( m_SellSelected.Sum(v=>v.count) > 0 && m_OKButton.State == eBtnState.Release){
                    // OK is honoured only while at least one item is chosen.
                    yield return cGameManager.StartCoroutine(executeWeaponSellDialog());
                }

                // Clear and OK are enabled only while the chosen total is above zero.
                refreshSellButtonMode();

                // 画面遷移
				if( m_NextScene != string.Empty )
				{
                    break;
                }

                yield return null;
            }

            // Also reached when leaving for another scene, since the break above lands here.
            cleanupSell();

            yield break ;
        }

        /// <summary> 盾売却.</summary>
        private IEnumerator executeWeaponSellDialog()
        {
            // Expands each choice into repeated entries, e.g. a weapon picked with count 3 appears
            // three times in the list sent to the server.
            List<Samurai.App.Common.cWeapon> ls = m_SellSelected.SelectMany(v => Enumerable.Repeat(v.weapon, v.count)).ToList();
			
            // Blocks checkButton for the whole dialog and server exchange; each exit path sets it
            // back.
            m_inputOk = false;
            
            // ダイアログ.
            cPrefabControllerHomeUIWeaponListSellDialog sellDlg = new cPrefabControllerHomeUIWeaponListSellDialog( ParentScene ) ;
            GenericUI.ShowLoading(true);

			// The loading indicator covers the dialog build.
			yield return sellDlg.Create() ;

			GenericUI.ShowLoading(false);

			Samurai.Network.cGameServer  	server = GameManager.ParamManager.GameServer ;
			sellDlg.SetInit( ls ) ;
			sellDlg.Show(0.0f) ;

			// SE.
			SoundManager.PlaySE("se009", false, string.Empty, string.Empty);

			bool press_yes = false ;
			for( ; ; )
			{
				if( sellDlg.PressYes )
				{
					press_yes = true ;
					break ;
				}
				// Device back counts as No.
				if( sellDlg.PressNo || BackButton )
				{
					// No or Backボタンで終了
					break ;
				}

				yield return null ;
			}

			// The dialog is hidden and destroyed before any server call, whichever answer was
			// given.
			sellDlg.Hide(0.0f) ;
			
			// 再生終了を待つ.
			while( sellDlg.IsPlaying )
			{
				yield return null ;
			}
			
			sellDlg.Destroy(true) ;
			sellDlg = null ;

			if( press_yes )
			{
                bool confirm_ok = true;

				Samurai.App.Common.cPlayer player = GameManager.ParamManager.Player;
                // Total price is the sum of SellPrice times count, e.g. counts 2 and 3 at prices
                // 100 and 50 give 200 + 150 = 350.
                int money = m_SellSelected.Sum(v => Enumerable.Range(0, v.count).Sum(i => v.weapon.SellPrice));
                
                // If the sale would lift money past MoneyMax, e.g. money at MoneyMax minus 100 and
                // a sale of 350, the player must confirm; confirm_ok stays true when no dialog is
                // needed.
                if((player.Money + money) > Samurai.App.Common.cPlayer.MoneyMax){
                    string cate_name = Text.Get("CommonItmCate" + string.Format("{0:00}", 11));
                    string confirm_mes = string.Format(Text.Get("HomeMissionUpperLimitDlgMes"), cate_name, Samurai.App.Common.cPlayer.MoneyMax);

                    GenericUI.ShowYesNoDialog(Text.Get("CommonDlgTitleConfirm"), confirm_mes, delegate(bool yes){
                        confirm_ok = yes;
                    });

                    while(GenericUI.IsShowDialog){
                        yield return null;
                    }
                }
                
                // Declining restores input and ends without selling; the picks remain.
                if(!confirm_ok){
                    m_inputOk = true;
                    yield break;
                }

				// The response code is checked only for the kunoichi skill cut-in; the result
				// dialog below shows the income the server reports.
				yield return cGameManager.StartCoroutine(server.sellWeapon( ls ))  ;
				if( server.ResponseCode == Network.eResponseCode.OK )
				{
                    // The cut-in plays only when the server returned a skill, then any dialog it
                    // left open is waited out.
                    if(server.KunoichiSkill != null){
                        yield return cGameManager.StartCoroutine(cPrefabControllerHomeUIKunoichiSkillCutIn.Execute(this.ParentScene, server.KunoichiSkill, Samurai.App.Common.eKunoichiSkill.No005));
                    }
					
                    // ﾀﾞｲｱﾛｸﾞの存在
                    while(GenericUI.IsShowDialog){
                        yield return null;
                    }
                }
				
				GenericUI.ShowOkDialog(Text.Get("HomeWeaponListSellResult"),
				    string.Format(Text.Get("HomeWeaponListSellResultMes"),server.MoneyIncome)) ;
				while(GenericUI.IsShowDialog){
					yield return null;
				}
				
				// 画面を見せない.
				GenericUI.ShowLoading(true) ;
				
                // 売却ﾘｽﾄの初期化
				ClearSelectListItemParam();
				
				// 情報表示. 
				applySellInfoText();
				
                // 所持数
				applyPossessionText();
				
				// 次ﾌﾚｰﾑで更新.
				yield return null;
				
				// 画面を再表示.
				GenericUI.ShowLoading(false) ;

				// Re.売却ﾓｰﾄﾞ.
				initSell() ;
			}
            
            // Reached after No or Back, with picks kept, or after a sale, where the lists were
            // rebuilt from the player and initSell cleared the picks.
            m_inputOk = true;
		}

        /// <summary>
        /// 盾の詳細.
        /// </summary>
        private IEnumerator executeWeaponDetailLoopByIndex(int itemno, bool skipfade = false)
        {
			// 異常終了チェック.
			if( itemno < 0 )
			{
				// A negative index, e.g. a smith serial not found in the list, only fades in when
				// the fade was skipped and falls back to list mode.
				if( skipfade ){ GenericUI.FadeIn(0.0f); }
				// 終了
				m_Mode = eMode.List ;
				yield break ;
			}

			// Runs once per weapon shown; each swipe picks the neighbouring entry and shows it
			// without fading.
			for( ; ; ) {
				// 端の防止.
				m_WeaponDetail.SetSwipe2(false);

				// 盾データ
				Samurai.App.Common.cWeapon weapon = getThumbListParam(itemno).Weapon ;
				// Opening a weapon clears its new flag and redraws the grid so the new mark goes
				// away.
				if(weapon.IsNewSerial){
					weapon.IsNewSerial = false;
					m_VGrid.Refresh();
				}
				
				// break等で
				m_SelectedDetail = itemno;
				
				// 詳細ページへデータ渡し
				m_WeaponDetail.SetWeapon(weapon);

				// Only the first detail fades the list out; later swipes and the smith entry skip
				// the fade.
				if(!skipfade){
					GenericUI.FadeOut(0.0f);
					while(GenericUI.IsFadePlaying){
						yield return null;
					}
				}
				// サムネイル
				Hide(0.0f);

				// Hands over the background set through UIBackground; the second argument tells
				// the detail whether it was opened from sell mode.
				m_WeaponDetail.Background = m_UIBackground;
				yield return cGameManager.StartCoroutine(
					m_WeaponDetail.executeWeaponDetail(skipfade, m_Mode == cPrefabControllerHomeUIWeaponList.eMode.Sell)) ;

				// Swipe state is read before swiping is re-enabled for the next round.
				Samurai.App.Common.cPrefabControllerCommonUIWeaponDetail.SwipeState state = m_WeaponDetail.swipeState;
				
				m_WeaponDetail.SetSwipe2(true);
				
				// Skip fade.
				skipfade = true;

				// Swipe 無し.
				if( state == Samurai.App.Common.cPrefabControllerCommonUIWeaponDetail.SwipeState.NONE )
				{
					break;
				}

				// 次を指定して回ってくるが、null用の予防だよ :)
				while(true){
					// RIGHT steps back with wrap, LEFT steps forward with wrap; with 5 items RIGHT
					// from 0 gives (0+5-1)%5 = 4, and LEFT from 4 gives 5 then 0. The loop repeats
					// until the entry found is non-null.
					if( state == global::Samurai.App.Common.cPrefabControllerCommonUIWeaponDetail.SwipeState.RIGHT ){
						itemno = (itemno + m_ListItemParam.Count - 1) % m_ListItemParam.Count;
					}
					else if( state == global::Samurai.App.Common.cPrefabControllerCommonUIWeaponDetail.SwipeState.LEFT ){
						if( ++itemno >= m_ListItemParam.Count ){
							itemno %= m_ListItemParam.Count;
						};
					}
					
					if(m_ListItemParam[itemno] != null){ break; }
				}
			}
            
            // 画面遷移の有無.
            if(SerialToSmith == SerialNoItem){
				// The detail's next scene is taken over; with none, the list is restored: selected
				// weapon rechecked, list shown, detail hidden, scroll reset and fade in.
				m_NextScene = m_WeaponDetail.NextScene;
                if(m_NextScene == string.Empty){
                    checkWeaponLock();
                    Show(0);
                    m_WeaponDetail.Hide(0.0f);
                    m_ScrollController.ResetScroll(true) ;
                    GenericUI.FadeIn(0.0f);
                }
            }else{
                // 鍛冶屋用
				m_NextScene = m_WeaponDetail.NextScene;
                m_WeaponDetail.Hide(0.0f);
                GenericUI.FadeIn(0.0f);
            }
        }

        /// <summary>
        /// 外部から設定されたシリアルNo.の装備品を詳細ﾍﾟｰｼﾞで表示.
        /// </summary>
        private IEnumerator executeWeaponDetailFromSmith()
        {
            // 先頭の武器を詳細画面へ.
			int index = -1 ;
			// Linear search of the current tab only; the first weapon whose serial matches wins.
			for( int i=0 ; i<m_ListItemParam.Count ; ++i )
			{
				Samurai.App.Common.cWeapon w = getThumbListParam(i).Weapon ;
				if( w.Serial == m_SerialToSmith )
				{
					index = i ;
					break ;
				}
			}
            // Cleared before the detail opens so executeWeaponList does not reopen it on the next
            // pass.
            m_SerialToSmith = SerialNoItem;

			// skipfade is true because Execute did not fade in when a serial was pending.
			yield return cGameManager.StartCoroutine(executeWeaponDetailLoopByIndex( index, true )) ;

            yield break ;
        }

        /// <summary>
        /// サムネイルリストを再構築し、ソートを実行します。
        /// </summary>
        private void refreshThumbList(bool resetscroll = true)
        {
			#region VGrid.

			// Rebuilds and re-sorts all three tab lists from the player's data.
			ClearSelectListItemParam() ;
			
			#endregion
        }

        /// <summary> 所持数の表示.</summary>
        private void applyPossessionText()
        {
            // A count below the slot count uses the normal numerator text, at or over it the over
            // text, e.g. 50 items in 50 slots uses CommonNumeratorOver.
            int count = m_player.NormalWeaponCount;
            int mx    = m_player.WeaponSlotCount;
            
			if( count < mx ) {
				m_Count.text = string.Format(Text.Get("CommonNumerator"), count);
            }else{
				m_Count.text = string.Format(Text.Get("CommonNumeratorOver"), count);
            }
			m_CountMax.text = string.Format(Text.Get("CommonDenominator"), mx);

			m_Money.text = m_player.Money.ToString();
        }
        
        /// <summary> ソート適用.</summary>
        private void applySort(bool enable_sort)
        {
			// Does nothing until createThumbList has made the sort manager.
			if(m_SortManager == null){ return; }
			m_VGrid.Clear() ;
			
			// ソートを中止
            if(!enable_sort &&
               m_SortManager.SortType != Samurai.App.Common.eWeaponSort.SortNo ){
                // Non-weapon tabs are listed with SortNo: the current sort is kept in m_SortRecord
                // first; returning to the weapon tab restores it and resets m_SortRecord to None.
                m_SortRecord = m_SortManager.SortType;
                m_SortManager.ChangeSort(Samurai.App.Common.eWeaponSort.SortNo);
            }
            // 指定のソート条件を与える
            else if(enable_sort &&
               m_SortRecord != Samurai.App.Common.eWeaponSort.None &&
               m_SortManager.SortType == Samurai.App.Common.eWeaponSort.SortNo ){
                m_SortManager.ChangeSort(m_SortRecord);
                m_SortRecord = Samurai.App.Common.eWeaponSort.None;
            }
            
            // ソートタイプ
            for(var ii = 0; ii < m_ThumbList.Length; ++ii){
                m_ThumbList[ii].SortType = m_SortManager.SortType;
			}
			
			// ｿｰﾄ名
			m_SortLabel.text = m_SortManager.SortText;
			
			// ｿｰﾄ
			ArrayList list_arr;
			// Sorts the list of the tab stored in ParamManager; SelectTypeButton stores the new
			// tab before calling here.
			if( GameManager.ParamManager.WeaponSelectType == cPrefabControllerHomeUIWeaponList.eSelectType.Weapon )
			{
				list_arr = m_SelectListItemParam[(int)eSelectType.Weapon];
			}
			else if( GameManager.ParamManager.WeaponSelectType == cPrefabControllerHomeUIWeaponList.eSelectType.Kunoichi )
			{
				list_arr = m_SelectListItemParam[(int)eSelectType.Kunoichi];
			}
			else
			{
				list_arr = m_SelectListItemParam[(int)eSelectType.Material];
			}
			
			// The comparer is built on the sort manager and so follows its current type.
			list_arr.Sort(new Samurai.App.Common.cWeaponThumbGridItemParam.cComparer(m_SortManager)) ;
        }
        
        /// <summary>
        /// Outside sell mode every param is tappable. In sell mode selected items are Enable when
        /// the total reached SellItemMax and Grayout otherwise; unselected items are Enable only
        /// below the limit and when neither favourite nor equipped, else TapDisable.
        /// </summary>
        private void refreshThumbButtonMode()
        {
            if(m_ThumbList == null){ return; }           

            // 売却じゃない場合は常にTap可で終了           
            if(m_Mode != cPrefabControllerHomeUIWeaponList.eMode.Sell){
				foreach(Samurai.App.Common.cWeaponThumbGridItemParam param in m_ListItemParam)
				{
					param.ButtonMode = eBtnInputMode.Enable ;
				}
                return;
            }
            
            // e.g. 99 chosen items make stock_mx true, so every unselected thumb turns TapDisable.
            bool stock_mx = m_SellSelected.Sum(v=>v.count) >= SellItemMax;
			
            // ﾘｽﾄ数分描画
			for( int i=0 ; i<m_ListItemParam.Count ; ++i )
			{
				Samurai.App.Common.cWeaponThumbGridItemParam param ;
				bool tap_enable;
				param = m_ListItemParam[i] as Samurai.App.Common.cWeaponThumbGridItemParam ;
				
				bool favo_mode  = param.Weapon.Favo;
				bool equip_mode = param.Weapon.Equip;
				// お気に入り・装備がない＋最大値以下.
				tap_enable = (!stock_mx && (!favo_mode && !equip_mode));
				
				// Check holds the chosen count (the weapon tab uses 1), so any positive value
				// means selected.
				bool is_selected = param.Check > 0;
                
				if(is_selected){
					if(stock_mx){
						param.ButtonMode = eBtnInputMode.Enable ;
					}else{
						param.ButtonMode = eBtnInputMode.Grayout ;
					}
				}else if(tap_enable){
					param.ButtonMode = eBtnInputMode.Enable ;
				}else{
					param.ButtonMode = eBtnInputMode.TapDisable ;
				}
			}
        }

        private void applySellInfoText()
        {
            // Shows the chosen total, the limit and the expected income, computed as in
            // executeWeaponSellDialog.
            m_SelectCount.text = m_SellSelected.Sum(v=>v.count).ToString();
            m_SelectCountMax.text = string.Format(Text.Get("CommonDenominator"), SellItemMax);
            int money = m_SellSelected.Sum(v => Enumerable.Range(0, v.count).Sum(i => v.weapon.SellPrice));
            m_GetMoney.text  = money.ToString();
        }
        
        private void refreshSellButtonMode()
        {
            bool sell_enable = m_SellSelected.Sum(v=>v.count) > 0;
            if(sell_enable){
                m_ClearButton.Mode = eBtnInputMode.Enable;
                m_OKButton.Mode = eBtnInputMode.Enable;
            }else {
                m_ClearButton.Mode = eBtnInputMode.Disable;
                m_OKButton.Mode = eBtnInputMode.Disable;
            }
        }
        
        /// <summary>
        /// Moves the list widget's bottom edge by setting the absolute anchor offset.
        /// </summary>
        private void resizeListView(int height)
        {
            m_ListWidget.bottomAnchor.absolute = height;
        }
        
        /// <summary>
        /// Mode Sell is set first because refreshThumbButtonMode reads it to apply the sell rules.
        /// </summary>
        private void initSell()
        {
            m_Mode = eMode.Sell;
            
            // Shows the sell panel and OK group and hides the sell button group; the list is then
            // shortened to SellThumbsListBottomAnchor.
            GameObject Sell = m_Indexer.getGameObject("Sell");
            CSTransform.SetSafeActive(Sell, true);
            CSTransform.SetSafeActive(m_OKButtonParent, true);
            CSTransform.SetSafeActive(m_SellButtonParent.gameObject, false);
            
            m_ScrollController.UpdateScroll();
            
            resizeListView(SellThumbsListBottomAnchor);
            
            // Picks are cleared on each entry, including the re-entry after a completed sale.
            m_SellSelected.Clear();
            applySellInfoText();

            refreshThumbButtonMode() ;
			
            // 最大化
			m_VGrid.Refresh() ;
            
            // ｱｲﾃﾑがあるかどうかで売却不可状態を行うかどうか・文言の種類を設定
            checkNoItem();
            
            // 切替を停止
            SelectTypeButtonEnable(false);
        }
        
        /// <summary>
        /// Reverses initSell: list layout, mode List, every Check on the current tab set to 0, tabs
        /// unlocked; m_SellSelected is left as is until initSell clears it on the next entry.
        /// </summary>
        private void cleanupSell()
        {
            m_CurrentButton = eButton.None;
            refreshSellButtonMode();
            
            GameObject Sell = m_Indexer.getGameObject("Sell");
            CSTransform.SetSafeActive(Sell, false);
            CSTransform.SetSafeActive(m_OKButtonParent, false);
            CSTransform.SetSafeActive(m_SellButtonParent.gameObject, true);
            
            resizeListView(ThumbsListBottomAnchor);
            
            m_Mode = eMode.List;

			for( int i=0 ; i<m_ListItemParam.Count ; ++i )
			{
				Samurai.App.Common.cWeaponThumbGridItemParam param ;
				param = m_ListItemParam[i] as Samurai.App.Common.cWeaponThumbGridItemParam ;
				param.Check = 0 ;
            }
            refreshThumbButtonMode() ;
			m_VGrid.Refresh() ;
            // 開ける状態に
            SelectTypeButtonEnable(true);
        }
        
        /// <summary> ボタン有効判定.</summary>
        private bool isBackButtonEnable()
        {
            // Back is ignored while the generic menu or a dialog is up.
            if(GenericUI.IsGenericMenuShow ||
               GenericUI.IsShowDialog      )
            {
                return false;
            }
            return true;
        }

		/// <summary> タップした.</summary>
        private IEnumerator tapThumbForSellMode(int itemno)
        {
			// The weapon tab toggles one unit per tap; the other tabs open a slider to choose a
			// count.
			if( itemno < 0 )
			{
				yield break ;
			}
			
			Samurai.App.Common.cWeaponThumbGridItemParam param = getThumbListParam(itemno) ;
			
            // 盾のみならば選択済みならば解除
            if(GameManager.ParamManager.WeaponSelectType == cPrefabControllerHomeUIWeaponList.eSelectType.Weapon){
				
				// Already selected: deselect and drop every entry for this weapon; otherwise add
				// it with count 1 unless the total is already at SellItemMax.
				if( param.Check > 0 )
				{
					param.Check = 0;
					// ﾘｽﾄから削除
					m_SellSelected.RemoveAll(v=>v.weapon == param.Weapon);
				}
				else
				{
                    // 上限処理
                    if(m_SellSelected.Sum(v=>v.count) >= SellItemMax){
                        yield break;  // 上限に達したので終了
                    }
                    
                    m_SellSelected.Add(new cSelectSellInfo(param.Weapon, 1));
					param.Check = 1 ;
				}
            }else{            
				// An unchosen item first gets a count-0 entry for the slider to update; a cancel
				// on it leaves 0 and removes it again.
				cSelectSellInfo ss = m_SellSelected.Find(v=>v.weapon == param.Weapon);
				if( ss == null )
				{
					// 未選択状態をリストに追加
					ss = new cSelectSellInfo(param.Weapon, 0);
                    m_SellSelected.Add(ss);
				}
                
                // Slider limit is the room left under SellItemMax plus this item's own current
                // count, capped by how many are owned, e.g. total 90 with this item at 5 gives
                // 99-90+5 = 14, capped to 10 if 10 are owned.
                int max = Mathf.Min(SellItemMax - m_SellSelected.Sum(v=>v.count) + ss.count, param.Weapon.Count);
                
                // 数値選択ダイアログと、セレクトボックスのネゴシエーション.
				if( m_SliderSelect == null )
				{
					// The slider is created on the first use and reused for later taps.
					m_SliderSelect = new global::Samurai.App.Common.cPrefabControllerCommonSliderSelect(ParentScene);
					yield return m_SliderSelect.Create(Samurai.App.Common.cPrefabControllerCommonSliderSelect.Type.SamuraiWeaponSell);
				}
				
				// Fills the slider labels on each change; the total shown is SellPrice times the
				// slider value.
				System.Action<global::Samurai.App.Common.cPrefabControllerCommonSliderSelect.NoticeParam> notice = 
					delegate(global::Samurai.App.Common.cPrefabControllerCommonSliderSelect.NoticeParam noticeParam){
						noticeParam.labelLeftValue.text = noticeParam.value.ToString();
						noticeParam.labelRightValue.text = noticeParam.max.ToString();

						noticeParam.samuraiWeaponSell.name.text = param.Weapon.Data.Name;
						noticeParam.samuraiWeaponSell.sellValue.text = param.Weapon.SellPrice.ToString();
						noticeParam.samuraiWeaponSell.allSellValue.text = (param.Weapon.SellPrice * noticeParam.value).ToString();
					};
				
				// The slider then starts from the kept count, or from max when nothing was chosen
				// yet; a cancel keeps the old count.
				yield return m_SliderSelect.SetWeapon( param.Weapon );

                // 選択済数を引き継いでスライドバー表示
				yield return m_SliderSelect.Execute(ss.count != 0 ? ss.count : max, 0, max, notice);
				
				// 結果の反映
				int ret_value = (m_SliderSelect.IsOk ? m_SliderSelect.Value : ss.count);
				
				// cancelは切り捨てるは、戻ったらﾊﾟﾗﾒｰﾀに反映するだけ
				if(ret_value == 0){
					m_SellSelected.Remove(ss);
				}else{
					ss.count = ret_value;
				}
				// Check mirrors the stored count so the thumbnail shows it.
				param.Check = ret_value ;
            }
            
            // 文言を適用
            applySellInfoText();

            // ボタンモード変更
            refreshThumbButtonMode();

			// 表示を更新.
			m_VGrid.Refresh() ;
        }
       
        /// <summary> 全ての選択を解除.</summary>
        private void clearSellItemAll()
        {
            // Drops every pick and zeroes the checks on the current tab, then refreshes texts,
            // button modes and grid.
            m_SellSelected.Clear();
            
            for( int i=0 ; i<m_ListItemParam.Count ; ++i )
			{
				Samurai.App.Common.cWeaponThumbGridItemParam param ;
				param = m_ListItemParam[i] as Samurai.App.Common.cWeaponThumbGridItemParam ;
				param.Check = 0 ;
            }
            
            applySellInfoText();
            
            refreshThumbButtonMode();

			m_VGrid.Refresh() ;
        }
        
        /// <summary> 必ず最後に呼ぶ.詳細から抜けるときの選択済み武器の[装備][お気に入り]チェック.</summary>
        private void checkWeaponLock()
        {
            // 詳細ページの選択値を取得できない場合
            if(m_ListItemParam == null){ return; }
			// Ignores an unset index or one beyond the list, e.g. after the lists were rebuilt
			// shorter.
			if( m_SelectedDetail < 0 || m_SelectedDetail >= m_ListItemParam.Count ){ return; }
			
			Samurai.App.Common.cWeaponThumbGridItemParam param = getThumbListParam(m_SelectedDetail) ;
			
			// A weapon marked favourite in the detail is dropped from the picks, matching
			// refreshThumbButtonMode, which never enables unselected favourites.
			if( param.Weapon.Favo )
			{
				// 選択済みであれば解除.
				if( param.Check > 0 )
				{
					m_SellSelected.RemoveAll(v=>v.weapon == param.Weapon);
					param.Check = 0 ;
				}
				// 必要な場所のみ
				applySellInfoText();
			}
            // 再比較
            refreshThumbButtonMode();
			m_VGrid.Refresh() ;

            // 詳細選択値の初期化
            m_SelectedDetail = -1;
        }

		#region 切替系メソッド.

		/// <summary>
		/// The selected tab's collider is disabled so it cannot be tapped again, and its select
		/// sprite and effect are shown; the other tabs get the reverse.
		/// </summary>
		void SelectTypeButton( eSelectType type, bool first = false )
		{
			for( int i=0 ; i<m_SelectTypeButton.Length ; ++i )
			{
				bool select = ( (int)type == i );
                ((Collider)m_SelectTypeButton[i].m_Button.GetComponent<BoxCollider>()).enabled = !select;
				CSTransform.SetSafeActive( m_SelectTypeButton[i].m_Select.gameObject, select );
                m_SelectTypeButton[i].m_Effect.SetEnable(select);
			}
			
			// m_ListItemParam becomes the tab's own ArrayList, so ClearSelectListItemParam, which
			// clears and refills those lists in place, also updates it.
			m_ListItemParam = m_SelectListItemParam[(int)type] ;
			
			m_VGrid.Clear();
			m_VGrid.SetParam( m_ListItemParam ) ;
            m_VGrid.Refresh();

            // With first set the grid and scroll go back to the start; later switches force a grid
            // update and rescroll instead.
            if(first){
				m_VGrid.ResetPosition() ;
				m_ScrollController.ResetScroll(true) ;
            }else{
			    m_VGrid.ForceUpdate();
				m_ScrollController.ScrollView.ResetPosition();
		        m_ScrollController.UpdateScroll();
            }

			// Kept in ParamManager, so createThumbList restores the same tab next time.
			GameManager.ParamManager.WeaponSelectType = type;
            
            // 盾の場合はチェックボックス類の表示 / NoSort表示
            bool Weapon = GameManager.ParamManager.WeaponSelectType == cPrefabControllerHomeUIWeaponList.eSelectType.Weapon;
			CSTransform.SetSafeActive( m_CountBase,	 Weapon );
			CSTransform.SetSafeActive( m_SortObject, Weapon );
            checkNoItem();           
            // Counts and the sort control appear only on the weapon tab, and only it keeps its
            // sort; other tabs get SortNo through applySort.
            applySort(Weapon);
            
            // The sell button group is hidden on the kunoichi tab, so those items cannot enter
            // sell mode.
            CSTransform.SetSafeActive( m_SellButtonParent.gameObject, (type != eSelectType.Kunoichi) );
		}

        /// <summary> ﾀﾌﾞの選択を有効・無効化.</summary>
        /// <param name="enable">If set to <c>true</c> enable.</param>
           void SelectTypeButtonEnable( bool enable )
		{
			// Locking grays every tab and disables all colliders; unlocking re-enables every
			// collider except the selected tab's.
			for( int ii = 0 ; ii < m_SelectTypeButton.Length ; ++ii )
			{
				bool select = ((int)GameManager.ParamManager.WeaponSelectType == ii);
                ((Collider)m_SelectTypeButton[ii].m_Button.GetComponent<BoxCollider>()).enabled = (enable && !select);
				m_SelectTypeButton[ii].m_Sprite.color        = !enable ? Color.gray     : Color.white;
				m_SelectTypeButton[ii].m_Select.color        = !enable ? Color.gray     : Color.white;
				m_SelectTypeButton[ii].m_SelectLabel.color   = !enable ? SelectLabelGrayColor: SelectLabelColor;
			}
		}

		#endregion

		/// <summary>
		/// Clears the three lists in place and refills them with new params at Check 0, so earlier
		/// checkmarks on params are not carried over.
		/// </summary>
		void ClearSelectListItemParam()
		{
			m_SelectListItemParam[0].Clear() ;
			m_SelectListItemParam[1].Clear() ;
			m_SelectListItemParam[2].Clear() ;

			// 保持データの取得.
			List<Samurai.App.Common.cWeapon> list = m_player.GetMaterialSubdivisionWeaponList();
			// The player's material-subdivided list is split: items whose Data.IsMaterial is set
			// go to the Material tab, the rest to Weapon.
			for( int j=0 ; j<list.Count ; ++j )
			{
				Samurai.App.Common.cWeaponThumbGridItemParam param ;
				param = new Samurai.App.Common.cWeaponThumbGridItemParam(null) ;

				param.Weapon = list[j] ;
				param.Check  = 0 ;

				if( param.Weapon.Data.IsMaterial )
				{
					// 素材
					m_SelectListItemParam[(int)eSelectType.Material].Add(param) ;
					continue ;
				}
				// 盾.
				m_SelectListItemParam[(int)eSelectType.Weapon].Add(param) ;
			}
			// くのいち.
			for( int j=0 ; j<m_player.KunoichiWeaponList.Count ; ++j )
			{
				Samurai.App.Common.cWeaponThumbGridItemParam param ;
				param = new Samurai.App.Common.cWeaponThumbGridItemParam(null) ;
				param.Weapon = m_player.KunoichiWeaponList[j] ;
				param.Check  = 0 ;

				// Index 1 is eSelectType.Kunoichi.
				m_SelectListItemParam[1].Add(param) ;
			}

			// Updates the empty-list text and applies the sort for the tab stored in ParamManager.
			checkNoItem();

			// ｿｰﾄ適用.
			bool Weapon = GameManager.ParamManager.WeaponSelectType == cPrefabControllerHomeUIWeaponList.eSelectType.Weapon;
	        applySort(Weapon);
		}

/// <summary>
/// Values index m_SelectListItemParam, m_SelectTypeButton and the tab loop in Awake; Max sizes the
/// button array.
/// </summary>
public enum eSelectType
{
    Weapon,     //!< 武器
    Kunoichi,   //!< くのいち
    Material,   //!< 素材
    Max,
}

		// ==============================================
		// private - fields.
		private readonly Color SelectLabelColor = new Color(1.0f, 1.0f, 0.0f);
		/// <summary>
		/// Tab label colours: yellow normally and a darker yellow while the tabs are locked.
		/// </summary>
		private readonly Color SelectLabelGrayColor = new Color(0.4f, 0.4f, 0.0f);
		
    /// <summary>
    /// None ends Execute; List and Sell pick which loop Execute runs.
    /// </summary>
    private enum eMode{
        None,
        List,
        Sell,
    }

    /// <summary>
    /// The order sets the scan in checkButton and the indices into m_TblBtn and m_Button.
    /// </summary>
    private enum eButton{
        None,
        Sort,
        Menu,
        Return,
        Max,
    }
    
    #region Non.
    // UI.

    // private に戻す
    Samurai.UI.cMbUIControlIndexer m_Indexer = null ;
    cSelectTypeButton[] 			m_SelectTypeButton = new cSelectTypeButton[(int)eSelectType.Max];
	/// <summary>
	/// Widgets of one tab, filled by Awake.
	/// </summary>
	class cSelectTypeButton
	{
		public Samurai.UI.cMbUIControlButton	m_Button;
		public UISprite						m_Sprite;
		public UISprite						m_Select;
		public UILabel						m_SelectLabel;
        public Samurai.App.UICommon.cMbUICommonTabEffect m_Effect;
	}

	/// <summary>
	/// One chosen sale entry: a weapon and how many of it are to be sold.
	/// </summary>
	class cSelectSellInfo
	{
		public Samurai.App.Common.cWeapon	weapon;
		public int							count;

		public cSelectSellInfo(Samurai.App.Common.cWeapon weapon, int count)
		{
			this.weapon = weapon;
			this.count = count;
		}
	}

	Samurai.App.UICommon.cMbUICommonScrollViewController m_ScrollController = null ;
	cMbUIVirtualGrid							m_VGrid	= null ;
    UIWidget                        m_ListWidget;       // ﾘｽﾄ表示領域
    
    UILabel							m_SortLabel;		// ｿｰﾄ表示用文言
	UILabel							m_Count;			// 所持数
	UILabel							m_CountMax;			// 所持数Max
	UILabel							m_Money;			// 所持金

	Samurai.UI.cMbUIControlButton					m_SellButton=null;
	GameObject						m_SellButtonParent;

    UILabel                         m_GetMoney;         // 売却金額.
    UILabel                         m_SelectCount;      // 売却選択済み数.
    UILabel                         m_SelectCountMax;   // 売却可能数.
    Samurai.UI.cMbUIControlButton				    m_ClearButton=null;
    Samurai.UI.cMbUIControlButton					m_OKButton=null;
    GameObject                   m_OKButtonParent;
    
    // 表示切替類
    GameObject              m_CountBase;        // ｿｰﾄ以外の項目.
    GameObject              m_NoItemWeapon;     // 盾が一個もないときの文言.
    GameObject              m_NoItemKunoichi;   // くのいちが一個もないときの文言.
    GameObject              m_NoItemMaterial;   // 素材が一個もないときの文言.
    GameObject              m_SortObject;       // ｿｰﾄの表示項目
    
	Samurai.App.Common.cPrefabControllerCommonUIWeaponDetail	m_WeaponDetail    = null ;
    Samurai.App.Common.cPrefabControllerCommonUISortDialog     m_SortDialog      = null;
	Samurai.App.Common.cPrefabControllerCommonItemThumb[]		m_ThumbList      = null ;
    
    /// <summary>
    /// Set through UIBackground and handed to the detail before each show.
    /// </summary>
    Samurai.App.Common.cPrefabControllerCommonBackground       m_UIBackground     = null;

    // サムネイルマネージャ
    Samurai.App.Common.cThumbAtlasManager                 m_ThumbManager     = null;

    // プレイヤー情報はコントローラで
    Samurai.App.Common.cPlayer              m_player           = null;

	/// <summary>
	/// Created on the first count selection and kept for later ones.
	/// </summary>
	Samurai.App.Common.cPrefabControllerCommonSliderSelect 		m_SliderSelect = null ;
    
    public Samurai.App.Common.cPrefabControllerCommonBackground UIBackground{
        set{ m_UIBackground = value; }
    }
    
    #endregion
}
}
