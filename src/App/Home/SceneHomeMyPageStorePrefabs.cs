/*
 * Builds the store screen's widgets and drives its purchase flow: list tiles for shop items,
 * page-indicator dots, confirmation and result dialogs, a number widget and a credit text panel.
 * Each controller's Create coroutine waits for its asset bundle and instantiates the prefab. Awake
 * looks up widgets by name through the cMbUIControlIndexer on that object, Start marks
 * initialization finished, and Update polls buttons. Press properties latch a tap and clear it
 * when read. cMyPageStoreDialog.Execute checks the slot caps, runs the confirm dialog, calls
 * util.buy, and on an OK response runs the result dialog, which reads the before and after counts
 * Execute stored in static properties.
 */
namespace Samurai.App.Home
{
	using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using Samurai.App.Common;
    using Samurai.App.Home.MyPageStore;
    using Samurai.Network;
    using Samurai.UI;

    /// <summary>
    /// One product tile in the store list. It takes its cShopItemData from the parent scene's
    /// Util.DataList by index, and index 0 is always drawn in the stone style. Visuals are applied
    /// on the first eligible Update after Create requests them.
    /// </summary>
    public class cPrefabControllerHomeUIMyPageStoreItem :
        aPrefabController
    {
		//////////////////////////////////////////////////
		// ローカル変数
		//////////////////////////////////////////////////
		private cSceneControllerHomeMyPageStore	m_Parent;

        /// <summary>
        /// Position in Util.DataList. Most Util queries in apply take this index rather than
        /// m_Data, but isSoldOut takes the data object.
        /// </summary>
        private int m_Idx;
        private cShopItemData m_Data;

        private cMbUIControlButton	m_Button;
        private UISprite m_ButtonFig;

        private GameObject m_SoldOut;
        private GameObject m_Frame;

        private UILabel m_Count;

        private UISprite m_ItemFig;
        private UILabel m_Name;
        private GameObject m_StoneFig;

        private UILabel m_Price;

        private UISprite m_PriceIcon;

        private GameObject m_Charge;

        private GameObject m_FigPos;
        /// <summary>
        /// Stays null when the item's category is None; apply then falls back to the slot sprites
        /// on m_ItemFig.
        /// </summary>
        private cPrefabControllerCommonItemThumb m_ItemThumb = null;

        /// <summary>
        /// Set by checkButton and cleared by the Press getter, so each release is reported once, to
        /// whoever reads Press first.
        /// </summary>
        private bool m_Press;

        /// <summary>
        /// Set at the end of Create and cleared by apply or applyStone. Update calls apply only
        /// while it is true, so the tile is redrawn once per request rather than every frame.
        /// </summary>
        private bool m_RqApply;

        //////////////////////////////////////////////////
        // プロパティ
        //////////////////////////////////////////////////
        public bool Press { get { bool ret = m_Press; m_Press = false; return ret; } }

        //////////////////////////////////////////////////
        // コンストラクタ
        //////////////////////////////////////////////////
        public cPrefabControllerHomeUIMyPageStoreItem( aSceneController parentScene ) : base( parentScene )
        {
			// An explicit cast: a parent scene of any other type throws InvalidCastException here.
			m_Parent = ( cSceneControllerHomeMyPageStore )parentScene;
        }

        //////////////////////////////////////////////////
        // 継承メンバ
        //////////////////////////////////////////////////
		public override void
        Awake()
        {
            cMbUIControlIndexer index = this.Object.GetComponent<cMbUIControlIndexer>();

            // "Base" holds both the button and the sprite it draws, and apply changes both, so the
            // normal sprite and the current sprite match.
            m_Button = index.getComponent<cMbUIControlButton>(	"Base"	);
            m_ButtonFig = index.getComponent<UISprite>(		"Base"	);

            m_SoldOut = index.getGameObject(	"SoldOut"	);
            m_Frame = index.getGameObject(		"Frame"	);

            m_Count = index.getComponent<UILabel>(	"Count"	);

            m_ItemFig = index.getComponent<UISprite>(		"ItemFig"	);
            m_Name = index.getComponent<UILabel>(		"Name"	);
            m_StoneFig = index.getGameObject(		"StoneFig"	);

            m_Price = index.getComponent<UILabel>(		"Price"	);

            m_PriceIcon = index.getComponent<UISprite>(		"PriceIcon"	);

            m_Charge = index.getGameObject(		"Charge"	);

            m_FigPos = index.getGameObject(		"ItemFigPos"	);
            
            // Starts hidden; apply activates it for sold-out items.
            CSTransform.SetSafeActive( m_SoldOut, false );
            this.ShowInit();
        }

        public override void
        Start()
        {
            this.InitializeEnd();
        }

        public override void
        Update()
        {
            // Nothing is polled until Start has called InitializeEnd, or while IsPlaying is set.
            if( !this.IsInitialize ){ return; }
			if( this.IsPlaying ){ return; }

            // A tile drawn before its data arrived is drawn here, after Create sets the flag.
            if( m_RqApply == true )
            {
                apply();
            }

            checkButton();
        }

        private void
        checkButton()
        {
            // A Release state counts as a completed tap.
            if( m_Button.State == eBtnState.Release )
            {
                m_Press = true;
            }
        }

        /// <summary>
        /// Creates the thumbnail first when the item has a category, then waits for the bundle and
        /// instantiates the tile. Only after that is the thumbnail moved under m_FigPos, because
        /// m_FigPos is assigned in Awake on the instantiated object. The method ends by requesting
        /// an apply.
        /// </summary>
        public IEnumerator 
        Create( cAssetBundle ab, int idx )
        {
            m_Idx = idx;
            // idx must be a valid index into DataList; it is not range-checked here.
            m_Data = m_Parent.Util.DataList[ idx ];

            if( m_Data.ItemCategory != eItemCategory.None )
            {
                cItem item = new cItem( m_Data.ItemCategory, m_Data.ItemID );
                m_ItemThumb = new cPrefabControllerCommonItemThumb( ParentScene );
				yield return cGameManager.StartCoroutine( m_ItemThumb.create( eLayer.UI, 1.0f ) );
				m_ItemThumb.setItem( item, eItemThumbType.None );
                yield return cGameManager.StartCoroutine( m_ItemThumb.loadAtlas() );
                m_ItemThumb.setVerySimple();
                // NoInput stops the thumbnail from taking taps meant for the tile's own button.
                m_ItemThumb.setButtonMode( eBtnInputMode.NoInput );
            }

            cResourceManager rm = this.ParentScene.ResourceManager;
            while( ab.IsLoading == true ) yield return null;
            // ab comes from the caller and is not unloaded here, unlike in the dialogs' Create
            // methods.
            rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI, string.Empty );

            if( m_ItemThumb != null )
            {
                // Parenting and then zeroing the local position puts the thumbnail exactly on the
                // ItemFigPos marker.
                m_ItemThumb.Object.transform.parent = m_FigPos.gameObject.transform;
                m_ItemThumb.Object.transform.localPosition = Vector3.zero;
            }

            // Drawing is left to Update so it happens after Awake and Start have run.
            m_RqApply = true;
        }

        public void
        SetParent( Transform parent )
        {
            // Zeroing the local position after reparenting centres the tile in its new slot.
            this.Object.transform.parent = parent;
            this.Object.transform.localPosition = Vector3.zero;
        }

        /// <summary>
        /// Stone style: the plate2 background and the stone figure, with the item figure, frame and
        /// price hidden and Charge shown. Count, price icon, sold-out and button enable are left
        /// untouched.
        /// </summary>
        private void
        applyStone()
        {
            m_Button.button.normalSprite = "mns_plate2";
            m_ButtonFig.spriteName = "mns_plate2";

            CSTransform.SetSafeActive( m_StoneFig.gameObject, true );
            CSTransform.SetSafeActive( m_ItemFig.gameObject, false );

            CSTransform.SetSafeActive( m_Frame, false );
            
            CSTransform.SetSafeActive( m_Charge.gameObject, true );
            CSTransform.SetSafeActive( m_Price.gameObject, false );

            m_Name.text = m_Data.Name;

            m_RqApply = false;
        }

        public void
        apply()
        {
            // apply is public and can be called before Create sets m_Data; it then returns without
            // clearing m_RqApply.
            if( m_Data == null ) return;

            if( m_Idx == 0 )
            {
                // 魂石
                applyStone();
                return;
            }

            // Normal tiles use plate1 on both the button and its sprite, and hide the stone
            // figure.
            CSTransform.SetSafeActive( m_StoneFig.gameObject, false );
            m_Button.button.normalSprite = "mns_plate1";
            m_ButtonFig.spriteName = "mns_plate1";

            // figSw decides whether m_ItemFig is shown. It stays false when a thumbnail exists or
            // the slot type matches none of the checks.
            bool figSw = false;
            int cnt = 0;
            bool isBtnEnable = true;

            // Order of precedence: the real thumbnail, then the samurai-slot sprite, then the
            // weapon-slot sprite. The item-slot branch draws nothing.
            if( m_ItemThumb != null )
            {
                if( m_ItemThumb.IsShow == false ) m_ItemThumb.Show( 0.0f );
            }
            else if( m_Parent.Util.isSamuraiSlotItem( m_Idx ) == true )
            {
                m_ItemFig.spriteName = "mns_m_samurai";
				// MakePixelPerfect resizes the sprite to its atlas dimensions after the sprite
				// name changes.
				m_ItemFig.MakePixelPerfect();
                figSw = true;
            }
            else if( m_Parent.Util.isWeaponSlotItem( m_Idx ) == true )
            {
                m_ItemFig.spriteName = "mns_m_weapon";
				m_ItemFig.MakePixelPerfect();
                figSw = true;
            }
            else if( m_Parent.Util.isItemSlotItem( m_Idx ) == true )
            {

            }

            CSTransform.SetSafeActive( m_ItemFig.gameObject, figSw );

            m_Name.text = m_Data.Name;

            cnt = m_Parent.Util.getCount( m_Idx );
            // The count frame appears only for non-negative counts. For example, getCount
            // returning -1 hides the frame, although the label text is still set to -1.
            CSTransform.SetSafeActive( m_Frame, cnt >= 0 );
            // NGUI colour markup: [000000] starts black text and [-] ends it, so a count of 5
            // becomes "[000000]5[-]".
            m_Count.text = "[000000]" + cnt.ToString() + "[-]";

            CSTransform.SetSafeActive( m_Charge.gameObject, false );

            // Money items get the money icon and gem items the gem icon. When neither applies, the
            // price label and icon keep whatever state they already had.
            if( m_Parent.Util.isMoneyItem( m_Idx ) == true )
            {
                m_Price.text = m_Parent.Util.getPrice( m_Idx ).ToString();
                CSTransform.SetSafeActive( m_Price.gameObject, true );
                m_PriceIcon.spriteName = "co_i_money";
            }
            else if( m_Parent.Util.isGemItem( m_Idx ) == true )
            {
                m_Price.text = m_Parent.Util.getPrice( m_Idx ).ToString();
                CSTransform.SetSafeActive( m_Price.gameObject, true );
                m_PriceIcon.spriteName = "co_i_moneystone";
            }

            // A sold-out item shows the overlay and disables the button. isBtnEnable is written on
            // every apply, so an item that is not sold out is re-enabled.
            if( m_Parent.Util.isSoldOut( m_Data ) == true )
            {
                CSTransform.SetSafeActive( m_SoldOut, true );
                isBtnEnable = false;
            }
            m_Button.button.isEnabled = isBtnEnable;

            m_RqApply = false;
        }
    }

    /// <summary>
    /// One page-indicator dot. The selected page is a static shared by every dot: tapping a dot
    /// sets it, and each dot's apply compares it with its own page every frame, so the previously
    /// selected dot switches back.
    /// </summary>
    public class cPrefabControllerHomeUIMyPageStorePageCtrlItem :
        aPrefabController
    {
        //////////////////////////////////////////////////
        // ローカル変数
        //////////////////////////////////////////////////
        private int	m_Page;

        private cMbUIControlButton	m_Button;
        /// <summary>
        /// Starts at -1, which matches no page, so no dot shows as selected until a tap or the
        /// SelectPage setter sets it. Being static, it outlives individual dots.
        /// </summary>
        private static int m_SelectPage = -1;

        private bool m_Press;
        /// <summary>
        /// The last applied state, so the sprite is changed only when selection changes. It starts
        /// false, so an unselected dot keeps its prefab sprite until it has been selected once.
        /// </summary>
        private bool m_IsSelected;

        //////////////////////////////////////////////////
        // プロパティ
        //////////////////////////////////////////////////
        public bool Press { get { bool ret = m_Press; m_Press = false; return ret; } }
        /// <summary>
        /// Write-only. Lets the owner select a page without a tap; every dot picks it up on its
        /// next apply.
        /// </summary>
        public static int SelectPage { set { if( value != m_SelectPage ){ m_SelectPage = value; } } }

        //////////////////////////////////////////////////
        // コンストラクタ
        //////////////////////////////////////////////////
        public cPrefabControllerHomeUIMyPageStorePageCtrlItem( aSceneController parentScene ) : base( parentScene ){}

        //////////////////////////////////////////////////
        // 継承メンバ
        //////////////////////////////////////////////////
		public override void
        Awake()
        {
            cMbUIControlIndexer index = this.Object.GetComponent<cMbUIControlIndexer>();

            m_Button = index.getComponent<cMbUIControlButton>(	"Button"	);

            this.ShowInit();
        }

        public override void
        Start()
        {
            this.InitializeEnd();
        }

        public override void
        Update()
        {
            if( !this.IsInitialize ){ return; }
			if( this.IsPlaying ){ return; }

            // checkButton runs before apply, so a tap updates the dot's sprite in the same frame.
            checkButton();
            apply();
        }

        /// <summary>
        /// Only records the page and instantiates the prefab; ab is not unloaded here.
        /// </summary>
        public IEnumerator
        Create( cAssetBundle ab, int page )
        {
            m_Page = page;

            cResourceManager rm = this.ParentScene.ResourceManager;
            while( ab.IsLoading == true ) yield return null;
            rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI, string.Empty );
        }

        private void
        checkButton()
        {
            if( m_Button.State == eBtnState.Release )
            {
                // The shared selection changes immediately, before any reader consumes Press.
                m_SelectPage = m_Page;
                m_Press = true;
            }
        }

        public void
        apply()
        {
            bool isSelected = m_SelectPage == m_Page;
            if( m_IsSelected == isSelected ) return;

            m_IsSelected = isSelected;
            if( m_IsSelected == true ){ m_Button.button.normalSprite = "page_control02";}
            else{ m_Button.button.normalSprite = "page_control01"; }
        }
    }

    /// <summary>
    /// Static driver for one purchase: a slot-cap check, confirmation, the server purchase, then
    /// the result dialog. Its static state is shared with the result dialog.
    /// </summary>
    public class cMyPageStoreDialog
    {
        public enum eDialog
        {
            Confirm,
            Result,
        }

        /// <summary>
        /// Written as Cancel when the user cancels, and as the result dialog's value after a
        /// successful purchase. The slot-cap exits and a non-OK buy response leave the previous
        /// value in place.
        /// </summary>
        private static eResult m_Result;
        public static eResult Result{ get{ return m_Result; } }

        /// <summary>
        /// Count before purchase, captured at the start of Execute and shown by the result dialog's
        /// slot message.
        /// </summary>
        private static int m_OldItemCount;
        public static int OldItemCount{ get{ return m_OldItemCount; } set{ m_OldItemCount = value; } }

        /// <summary>
        /// Expected count after purchase, from util.getAfterCount, used alongside OldItemCount.
        /// </summary>
        private static int m_NewItemCount;
        public static int NewItemCount{ get{ return m_NewItemCount; } set{ m_NewItemCount = value; } }

        /// <summary>
        /// When util is null it is taken from the parent, which then must be a
        /// cSceneControllerHomeMyPageStore or the cast throws.
        /// </summary>
        public static IEnumerator
        Execute( aSceneController parent, cShopItemData data, cMyPageStoreUtil util = null, eLayer layer = eLayer.UI_Over )
        {
            if( util == null )
            {
                util = ( ( cSceneControllerHomeMyPageStore )parent ).Util;
            }

			// Both counts are captured before buy runs, so they describe the state before the
			// purchase.
			m_OldItemCount = util.getCount( data );
			m_NewItemCount = util.getAfterCount( data );
			cGameParamManager pm = parent.GameManager.ParamManager;

			// ID 3 is checked against the samurai slot cap and ID 4 against the weapon slot cap.
			// At or over the cap, an info dialog is shown, the coroutine waits for it to close and
			// then ends without confirming.
			if( data.ID == 3 ){
				if( pm.Player.SamuraiSlotCount >= pm.SamuraiSlotMax ){
					parent.GenericUI.ShowCommonDialog( Text.Get("HomeGemShopDialogTitle"), Text.Get("HomeGemShopSamuraiSlotMax"), 3, false );
					while( parent.GenericUI.GenericUI.IsShowDialog == true ){
						yield return null;
					}
					yield break;
				}
			}else if( data.ID == 4 ){
				if( pm.Player.WeaponSlotCount >= pm.WeaponSlotMax ){
					parent.GenericUI.ShowCommonDialog( Text.Get("HomeGemShopDialogTitle"), Text.Get("HomeGemShopWeaponSlotMax"), 3, false );
					while( parent.GenericUI.GenericUI.IsShowDialog == true ){
						yield return null;
					}
					yield break;
				}
			}

            // The confirm dialog's Result is read before Destroy, and Create must finish before
            // Execute, which waits for initialization.
            aMyPageStoreDialog dlg = cPrefabControllerMyPageStoreConfirmDlg.NewDlg( parent, util );
            parent.SoundManager.PlaySE( "se009" );
            yield return cGameManager.StartCoroutine( dlg.Create( data, layer ) );
            yield return cGameManager.StartCoroutine( dlg.Execute() );
            eResult result = dlg.Result;
            dlg.Destroy();

            if( result == eResult.Cancel )
            {
                m_Result = eResult.Cancel;
                yield break;
            }

            // After the buy coroutine finishes, util.ResponseCode holds the outcome of this
            // purchase.
            yield return cGameManager.StartCoroutine( util.buy( data ) );
			// Only an OK response shows the result dialog; otherwise the flow ends silently.
			if( util.ResponseCode == Samurai.Network.eApiResponseCode.OK ){
				dlg = cPrefabControllerMyPageStoreResultDlg.NewDlg( parent, util );
				parent.SoundManager.PlaySE( "se009" );
				parent.SoundManager.PlaySE( "se018" );
                parent.SoundManager.PlayVoice( "npc_komainu_kakutei_0004_R" );
				yield return cGameManager.StartCoroutine( dlg.Create( data, layer ) );
				yield return cGameManager.StartCoroutine( dlg.Execute() );
				m_Result = dlg.Result;
				// Waits out any animation still running before the dialog is destroyed.
				while( dlg.IsPlaying == true ){
					yield return null;
				}
				dlg.Destroy();
			}
        }
    }

    /// <summary>
    /// Base for the store dialogs. Create, Execute and Result default to no-ops, and Update
    /// forwards to checkButton once initialized and not playing.
    /// </summary>
    public abstract class aMyPageStoreDialog : aPrefabController
    {
        protected cSceneControllerHomeMyPageStore m_Parent;
        protected cMyPageStoreUtil m_Util;
        public aMyPageStoreDialog( aSceneController parentScene, cMyPageStoreUtil util ) : base( parentScene )
        {
            // as yields null for any other scene type.
            m_Parent = parentScene as cSceneControllerHomeMyPageStore;
            // The parent's Util is used only when util is null and the parent is the store scene;
            // otherwise util is kept as passed, even if null.
            if( util == null && m_Parent != null )
            {
                m_Util = m_Parent.Util;
            }
            else
            {
                m_Util = util;
            }
        }
        /// <summary>
        /// Default coroutines yield once and finish; Result defaults to None.
        /// </summary>
        public virtual IEnumerator Create( cShopItemData data, eLayer layer = eLayer.UI_Over ){ yield return null; }
        public virtual IEnumerator Execute(){ yield return null; }
        public virtual eResult Result{ get{ return eResult.None; } }

        public override void 
        Update()
        {
            if( !this.IsInitialize ) return;
			if( this.IsPlaying ) return;

            checkButton();
        }

        /// <summary>
        /// Hook for subclasses to poll their buttons each eligible frame.
        /// </summary>
        public virtual void
        checkButton()
        {
        }
    }

    /// <summary>
    /// Purchase confirmation. It shows price against balance and offers Yes, No, or Buy to open the
    /// gem shop when gems are short; it stays open across gem-shop visits until Yes or No.
    /// </summary>
    public class cPrefabControllerMyPageStoreConfirmDlg :
        aMyPageStoreDialog
    {
		//////////////////////////////////////////////////
		// ローカル変数
		//////////////////////////////////////////////////
		private cShopItemData		m_Data;

        private cMbUIControlButton	m_BtnYes;
        private cMbUIControlButton	m_BtnBuy;
        private cMbUIControlButton	m_BtnNo;
		private GameObject	m_BtnYesObj;
        private GameObject	m_BtnBuyObj;
		private GameObject	m_ThumbPos;
		private UILabel		m_ItemName1;
		private UILabel		m_ItemInfo1;
		private UILabel		m_ItemName2;
		private UILabel		m_ItemInfo2;
		private UILabel		m_ConfirmText;
		private UILabel		m_NeedMoney;
		private UILabel		m_OwnedMoney;
		private UILabel		m_Caution;
		private UISprite	m_NeedIcon;
		private UISprite	m_OwnedIcon;
		private GameObject	m_NeedSubTitle;
		private GameObject	m_OwnedSubTitle;
		private GameObject	m_Type1;
		private GameObject	m_Type2;

		private cPrefabControllerCommonItemThumb		m_ItemThumb;

        /// <summary>
        /// Static, so the value persists across dialog instances. Only checkButton writes it;
        /// Execute does not reset it.
        /// </summary>
        private static eResult m_Result = eResult.None;

        /// <summary>
        /// m_Over ends Execute's loop. m_Shortage is recomputed by apply. m_isBuyGemPhase is set by
        /// the Buy button and handled inside Execute.
        /// </summary>
        private bool		m_Over;
        private bool		m_Shortage;
        private bool m_isBuyGemPhase;

        /// <summary>
        /// Private; instances are made through NewDlg.
        /// </summary>
        private cPrefabControllerMyPageStoreConfirmDlg( aSceneController parentScene, cMyPageStoreUtil util ) : base( parentScene, util ){}

        public override IEnumerator
        Create( cShopItemData data, eLayer layer = eLayer.UI_Over )
        {
            m_Data = data;

            // Creates the layer's root if it does not exist yet, so the dialog has somewhere to
            // attach.
            if( cUtility.GetRoot( layer ) == null )
            {
				yield return cGameManager.StartCoroutine( cUtility.CreateRoot( layer ) );
            }

            if( m_Data.ItemCategory != eItemCategory.None )
            {
                // The thumbnail shows the total quantity, Unit plus ExtraUnit.
                cItem item = new cItem( m_Data.ItemCategory, m_Data.ItemID, m_Data.Unit + m_Data.ExtraUnit );
                m_ItemThumb = new cPrefabControllerCommonItemThumb( ParentScene );
                yield return cGameManager.StartCoroutine( m_ItemThumb.create( layer, 1.0f ) );
                m_ItemThumb.setItem( item, eItemThumbType.None );
                yield return cGameManager.StartCoroutine( m_ItemThumb.loadAtlas() );
                m_ItemThumb.setVerySimple();
                m_ItemThumb.setThumbScale( 0.9f );
                m_ItemThumb.setButtonMode( eBtnInputMode.NoInput );
            }

            cResourceManager rm = ParentScene.ResourceManager;
            cAssetBundle ab = rm.Load( "UI/Home/UIMyPageStoreConfirm", false );
            while( ab.IsLoading == true ) yield return null;
            rm.InstantiatePrefabUI( ab.Object, this, layer, string.Empty );
            // The bundle is unloaded straight after the prefab is instantiated.
            ab.Unload( false );

            if( m_ItemThumb != null )
            {
                // m_ThumbPos is set in Awake of the instantiated prefab, so the thumbnail is
                // attached only after instantiation.
                m_ItemThumb.Object.transform.parent = m_ThumbPos.gameObject.transform;
                m_ItemThumb.Object.transform.localPosition = Vector3.zero;
            }
        }

        public override IEnumerator
        Execute()
        {
            // Reset on every run so an earlier run's state doesn't end this one at once.
            m_Over = false;
            m_isBuyGemPhase = false;

            // Waits for Start's InitializeEnd before apply touches the widgets set in Awake.
            while( this.IsInitialize == false ){ yield return null; }

            apply();
            this.Show( 0.0f );

            while( m_Over == false )
            {
                // Buy phase: hide this dialog, which also stops checkButton, run the gem shop to
                // completion, wait for the hide animation, then re-apply so the shortage reflects
                // the new balance and show again.
                if( m_isBuyGemPhase == true ){
                    this.Hide( 0.0f );

                    cPrefabControllerCommonUIGemShop GemShop = new cPrefabControllerCommonUIGemShop( this.ParentScene );
                    yield return cGameManager.StartCoroutine( GemShop.Run() );

                    while( this.IsPlaying == true ){ yield return null; }

                    apply();
                    this.Show( 0.0f );

                    m_isBuyGemPhase = false;
                }
                
                yield return null;
            }

            // Hide and wait for the animation, so the caller's Destroy comes after it.
            this.Hide( 0.0f );
            while( this.IsPlaying == true ){ yield return null; }
        }

        public static aMyPageStoreDialog
        NewDlg( aSceneController parent, cMyPageStoreUtil util ){ return new cPrefabControllerMyPageStoreConfirmDlg( parent, util ); }

        public override eResult Result{ get { return m_Result; } }

        //////////////////////////////////////////////////
        // 継承メンバ
        //////////////////////////////////////////////////
		public override void
        Awake()
        {
            cMbUIControlIndexer index = this.Object.GetComponent<cMbUIControlIndexer>();

            m_BtnYes = index.getComponent<cMbUIControlButton>(	"BtnYes"	);
            m_BtnNo = index.getComponent<cMbUIControlButton>(	"BtnNo"	);
            m_BtnBuy = index.getComponent<cMbUIControlButton>(	"BuyButton"	);
            m_BtnYesObj			= index.getGameObject(	"YesButtonObj"	);
            m_BtnBuyObj			= index.getGameObject(	"BuyButtonObj"	);
			m_ThumbPos			= index.getGameObject(	"ThumbPos"	);
            m_ItemName1			= index.getComponent<UILabel>(	"ItemName1"	);
            m_ItemName2			= index.getComponent<UILabel>(	"ItemName2"	);
            m_ItemInfo1			= index.getComponent<UILabel>(	"ItemInfo1"	);
            m_ItemInfo2			= index.getComponent<UILabel>(	"ItemInfo2"	);
            m_ConfirmText		= index.getComponent<UILabel>(	"ConfirmText"	);
            m_NeedMoney			= index.getComponent<UILabel>(	"NeedMoney"	);
            m_OwnedMoney		= index.getComponent<UILabel>(	"OwnedMoney"	);
            m_Caution			= index.getComponent<UILabel>(	"Caution"	);
            m_NeedIcon			= index.getComponent<UISprite>(	"NeedIcon"	);
            m_OwnedIcon			= index.getComponent<UISprite>(	"OwnedIcon"	);
            m_NeedSubTitle		= index.getGameObject(	"NeedSubTitle"	);
            m_OwnedSubTitle		= index.getGameObject(	"OwnedSubTitle"	);
            m_Type1				= index.getGameObject(	"Type1"	);
            m_Type2				= index.getGameObject(	"Type2"	);

            this.ShowInit();
        }

        /// <summary>
        /// Recomputes layout, balances, shortage and button states from current player data. It is
        /// called again after each gem-shop visit.
        /// </summary>
        private void
        apply()
        {
            cMyPageStoreUtil util = this.m_Util;
			int		ownMoney = this.ParentScene.ParamManager.Player.Money;
			int		ownGem = this.ParentScene.ParamManager.Player.Gem;
			// Price in whichever currency the item uses; it is compared against money or gems
			// below.
			int		neddGem = util.getPrice( m_Data );

            // hasThumb selects between the two layouts, Type1 and Type2.
            if( util.hasThumb( m_Data ) == true )
            {
                CSTransform.SetSafeActive( m_Type1, true );
                CSTransform.SetSafeActive( m_Type2, false );
            }
            else
            {
                CSTransform.SetSafeActive( m_Type1, false );
                CSTransform.SetSafeActive( m_Type2, true );
            }

            if( m_ItemThumb != null )
            {
                if( m_ItemThumb.IsShow == false ) m_ItemThumb.Show( 0.0f );
            }

			string	ownText = null;
			string	confirmText = null;
			string	iconName = null;
			bool	subTitleSw = false;

            // Money-add gem items are checked against FreeGem instead of Gem and show the
            // subtitles. For example, with a price of 100, Gem 150 and FreeGem 80, a money-add
            // item is short (100 > 80) while other gem items are not.
            if( util.isGemItem( m_Data ) == true )
			{
                if( util.isMoneyAddItem( m_Data ) == true )
                {
                    confirmText = string.Format( Text.Get( "HomeMyPageConfirmInfoGem_MoneyAdd" ), m_Data.Name, neddGem );
                    ownGem = this.ParentScene.ParamManager.Player.FreeGem;
                    subTitleSw = true;
                }else{
                    confirmText = string.Format( Text.Get( "HomeMyPageConfirmInfoGem" ), m_Data.Name, neddGem );
                }
				ownText = ownGem.ToString();
				iconName = "co_i_moneystone";
				m_Shortage = ( neddGem > ownGem );
			}
            else if( util.isMoneyItem( m_Data ) == true )
			{
				// Money items compare the price against the player's money.
				confirmText = string.Format( Text.Get( "HomeMyPageConfirmInfoMoney" ), m_Data.Name, neddGem );
				ownText = ownMoney.ToString();
				iconName = "co_i_money";
				m_Shortage = ( neddGem > ownMoney );
            }

            if( util.isGemItem( m_Data ) == true )
            {
				// Pending keeps Yes from acting while short.
				m_BtnYes.Mode = ( m_Shortage == true ) ? eBtnInputMode.Pending : eBtnInputMode.EnableTouch;
                // Money-add items always show Yes, never Buy, and always show the money caution.
                if( util.isMoneyAddItem( m_Data ) == true )
                {
                    CSTransform.SetSafeActive( m_BtnYesObj, true );
                    CSTransform.SetSafeActive( m_BtnBuyObj, false );
                    m_Caution.text = Text.Get( "HomeMyPageStoreCaution_BuyMoney" );
				    CSTransform.SetSafeActive( m_Caution.gameObject, true );
                }else{
                    // Other gem items swap Yes for Buy when short, leading to the gem shop.
                    CSTransform.SetSafeActive( m_BtnYesObj, !m_Shortage );
                    CSTransform.SetSafeActive( m_BtnBuyObj, m_Shortage );
                    if( m_Shortage == true ) m_Caution.text = Text.Get( "HomeMyPageStoreCaution_Shortage" );
				    CSTransform.SetSafeActive( m_Caution.gameObject, m_Shortage );
                    // When not short, slot items replace the caution with the slot summary.
                    SetCaptionWithSlot( m_Data );
                }
			}
            else
            {
                // Money items never offer Buy; when short, Yes stays pending and the shortage
                // caution shows.
                CSTransform.SetSafeActive( m_BtnYesObj, true );
                CSTransform.SetSafeActive( m_BtnBuyObj, false );

				m_BtnYes.Mode = ( m_Shortage == true ) ? eBtnInputMode.Pending : eBtnInputMode.EnableTouch;

				CSTransform.SetSafeActive( m_Caution.gameObject, m_Shortage );
				if( m_Shortage == true ) m_Caution.text = Text.Get( "HomeMyPageStoreCaution_Shortage" );
			}

			CSTransform.SetSafeActive( m_NeedSubTitle.gameObject, subTitleSw );
			CSTransform.SetSafeActive( m_OwnedSubTitle.gameObject, subTitleSw );

			string		name = m_Data.Name;
			string		info = m_Data.Text;
			
			m_ItemName1.text = name;
			m_ItemName2.text = name;
			m_ItemInfo1.text = info;
			m_ItemInfo2.text = info;
			m_ConfirmText.text = confirmText;
			m_NeedMoney.text = neddGem.ToString();
			// The owned balance is wrapped in the pink format string when it is short.
			m_OwnedMoney.text = ( m_Shortage == false ) ? ownText : string.Format( Text.Get( "HomeMyPageStorePinkFormat" ), ownText );
			m_NeedIcon.spriteName = iconName;
			m_OwnedIcon.spriteName = iconName;

            // Resizes both icons to their new sprites' atlas size.
            m_NeedIcon.MakePixelPerfect();
            m_OwnedIcon.MakePixelPerfect();
        }

        /// <summary>
        /// Only for items with ID 3 or 4 and no shortage. It fills the caution with the normal
        /// samurai or weapon count, chosen by isSamuraiSlotItem, plus the before and after slot
        /// counts.
        /// </summary>
        private void
        SetCaptionWithSlot( cShopItemData data )
        {
            if( m_Shortage == true ) return;
            if( data.ID != 3 &&
                data.ID != 4 ) return;

            cMyPageStoreUtil util = m_Util;
            int beforeCount = util.getCount( data );
            int afterCount = util.getAfterCount( data );
            int normalNum = util.isSamuraiSlotItem( data ) == true ? this.ParamManager.Player.NormalSamuraiCount : this.ParamManager.Player.NormalWeaponCount;

            m_Caution.text = string.Format(
				Text.Get( "HomeMyPageConfirmInfoSlot" ),
                normalNum,
				beforeCount,
				afterCount
			);

            CSTransform.SetSafeActive( m_Caution.gameObject, true );
        }

		public override void
        Start()
        {
            this.InitializeEnd();
        }

        public override void 
        checkButton()
        {
            // Ignored after a decision and while hidden, so taps during the gem shop do nothing.
            // No or back wins over Yes; Buy sets only the phase flag and leaves m_Over false.
            if( m_Over == true ) return;
            if( this.IsHide == false ){
                if( m_BtnNo.State == eBtnState.Release || BackButton == true )
                {
                    m_Over = true;
                    m_Result = eResult.Cancel;
                }else if( m_BtnYes.State == eBtnState.Release ){
                    m_Over = true;
                    m_Result = eResult.OK;
                }else if( m_BtnBuy.State == eBtnState.Release ){
                    m_isBuyGemPhase = true;
                }
            }            
        }
    }

    /// <summary>
    /// Post-purchase notice. Ordinary items show a name message; samurai and weapon slot items show
    /// the old and new counts stored by cMyPageStoreDialog. It closes on OK or back.
    /// </summary>
    public class cPrefabControllerMyPageStoreResultDlg :
        aMyPageStoreDialog
    {
		private cShopItemData		m_Data;

        /// <summary>
        /// An instance field, reset to None at the start of Execute.
        /// </summary>
        private eResult m_Result;
        public override eResult Result{ get{ return m_Result; } }

        private GameObject	m_Type1;
        private GameObject	m_Type2;
        private UILabel	m_Info1;
        private UILabel	m_Info2;
		private GameObject	m_ThumbPos;

        private cMbUIControlButton	m_BtnOK;

		private cPrefabControllerCommonItemThumb		m_ItemThumb;

        private bool		m_Over;

        private cPrefabControllerMyPageStoreResultDlg( aSceneController parentScene, cMyPageStoreUtil util ) : base( parentScene, util ){}

        public override IEnumerator
        Create( cShopItemData data, eLayer layer = eLayer.UI_Over )
        {
            m_Data = data;

            if( m_Data.ItemCategory != eItemCategory.None )
            {
                cItem item = new cItem( m_Data.ItemCategory, m_Data.ItemID, m_Data.Unit + m_Data.ExtraUnit );
                m_ItemThumb = new cPrefabControllerCommonItemThumb( ParentScene );
                yield return cGameManager.StartCoroutine( m_ItemThumb.create( layer, 1.0f ) );
                m_ItemThumb.setItem( item, eItemThumbType.None );
                yield return cGameManager.StartCoroutine( m_ItemThumb.loadAtlas() );
                m_ItemThumb.setVerySimple();
            }

            cResourceManager rm = ParentScene.ResourceManager;
            cAssetBundle ab = rm.Load( "UI/Home/UIMyPageStoreResult", false );
            while( ab.IsLoading == true ) yield return null;
            rm.InstantiatePrefabUI( ab.Object, this, layer, string.Empty );
            ab.Unload( false );

            if( m_ItemThumb != null )
            {
                m_ItemThumb.Object.transform.parent = m_ThumbPos.gameObject.transform;
                m_ItemThumb.Object.transform.localPosition = Vector3.zero;
            }
        }

        public override IEnumerator
        Execute()
        {
            cGameServer server = this.ParentScene.ParamManager.GameServer;

            m_Over = false;
            m_Result = eResult.None;

            while( this.IsInitialize == false ){ yield return null; }

            apply();
            this.Show( 0.0f );

            // When the server reports a KunoichiSkill, the cut-in runs after the dialog is shown
            // and before the wait for OK.
            if( server.KunoichiSkill != null )
            {
                yield return cGameManager.StartCoroutine( cPrefabControllerHomeUIKunoichiSkillCutIn.Execute( this.ParentScene, server.KunoichiSkill, eKunoichiSkill.No004 ) );
            }

            while( m_Over == false ){ yield return null; }

            this.Hide( 0.0f );
            while( this.IsPlaying == true ){ yield return null; }
        }

        public static aMyPageStoreDialog
        NewDlg( aSceneController parent, cMyPageStoreUtil util ){ return new cPrefabControllerMyPageStoreResultDlg( parent, util ); }

        //////////////////////////////////////////////////
        // 継承メンバ
        //////////////////////////////////////////////////
		public override void
        Awake()
        {
            cMbUIControlIndexer index = this.Object.GetComponent<cMbUIControlIndexer>();

            m_Type1			= index.getGameObject(	"Type1"	); // アイテム
            m_Type2			= index.getGameObject(	"Type2"	); // スロット
            m_Info1			= index.getComponent<UILabel>(	"Info1"	); // アイテム 説明文
            m_Info2			= index.getComponent<UILabel>(	"Info2"	); // スロット 説明文
            m_ThumbPos		= index.getGameObject(	"ThumbPos"	);
            m_BtnOK			= index.getComponent<cMbUIControlButton>(	"BtnOK"	);

            this.ShowInit();
        }

		public override void
        Start()
        {
            this.InitializeEnd();
        }

        public override void
        checkButton()
        {
            if( m_Over == true ) return;

            // OK and back both finish with OK.
            if( m_BtnOK.State == eBtnState.Release || BackButton == true )
            {
                m_Over = true;
                m_Result = eResult.OK;
                return;
            }
        }

        private void
        apply()
        {
            cMyPageStoreUtil util = m_Util;
            bool itemSw = true;

            // Slot items use the Type2 layout; everything else uses Type1.
            if( util.isSamuraiSlotItem( m_Data ) == true || util.isWeaponSlotItem( m_Data ) == true )
            {
                itemSw = false;
            }

			if( m_ItemThumb != null )
			{
				if( m_ItemThumb.IsShow == false ) m_ItemThumb.Show( 0.0f );
			}

            if( itemSw == true )
            {
                CSTransform.SetSafeActive( m_Type1.gameObject, true );
                CSTransform.SetSafeActive( m_Type2.gameObject, false );
                m_Info1.text = string.Format( Text.Get( "HomeMyPageResult" ), m_Data.Name );
            }
            else
            {
                CSTransform.SetSafeActive( m_Type1.gameObject, false );
                CSTransform.SetSafeActive( m_Type2.gameObject, true );
                // The counts come from cMyPageStoreDialog's statics, set in its Execute before the
                // purchase.
                m_Info2.text = string.Format( Text.Get( "HomeMyPageResultSlotItem" ), m_Data.Name, cMyPageStoreDialog.OldItemCount, cMyPageStoreDialog.NewItemCount );
            }
        }
    }

    /// <summary>
    /// Adds only a constructor forwarding to cPrefabControllerCommonUINumber.
    /// </summary>
    public class cPrefabControllerHomeUINumber : cPrefabControllerCommonUINumber
    {
        public cPrefabControllerHomeUINumber( aSceneController parentScene ) : base( parentScene ){}
    }

    /// <summary>
    /// Credit text panel. Create loads and instantiates the prefab, and SetText writes into the
    /// label found in Awake.
    /// </summary>
    public class cPrefabControllerHomeUIOptionCredit : aPrefabController
    {
        private UILabel		m_Text;

        public cPrefabControllerHomeUIOptionCredit( aSceneController parentScene ) : base( parentScene ) { }

        public IEnumerator
        Create()
        {
            cResourceManager rm = this.ParentScene.ResourceManager;
            cAssetBundle ab = rm.Load( "UI/Home/UIOptionCredit", false );
            while( ab.IsLoading == true ) yield return null;
            rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI, string.Empty );
            // The bundle is unloaded straight after the prefab is instantiated.
            ab.Unload( false );
        }

		public override void
        Awake()
        {
            cMbUIControlIndexer index = this.Object.GetComponent<cMbUIControlIndexer>();

            // Fetches the GameObject first, then its UILabel.
            m_Text	= index.getGameObject( "Text"	).GetComponent<UILabel>();

            this.ShowInit();
        }

		public override void
        Start()
        {
            this.InitializeEnd();
        }

        public override void
        Update()
        {
            if( !this.IsInitialize ){ return; }
			if( this.IsPlaying ){ return; }
        }

		/// <summary>
		/// m_Text is set only in Awake, so this needs the prefab to have been instantiated first.
		/// </summary>
		public void SetText(string text){ m_Text.text = text;	}
	}
}
