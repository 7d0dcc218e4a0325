/*
 * Drives a dialog for buying one item in a chosen quantity with one of several in-game currencies.
 * Create loads a shared item thumbnail, then one of four dialog prefabs picked by mode, and Awake
 * looks up the labels, buttons and sprites by index name and places the thumbnail. One of the
 * SetGoods overloads fills in the item, unit price and quantity limits. Every quantity change goes
 * through SetCountInfo, which recomputes the total cost against the player's balance and toggles
 * the buy, shop and counter controls. Update turns button states into press flags each frame,
 * which the owning scene polls through the public properties and clears with ResetButton.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
    //==========================================================================================
    // 
    // ファシリティ画面で使用する、複数個まとめて購入ダイアログです。
    //
    //==========================================================================================
    public partial class cPrefabControllerHomeUIFacilityMultipleBuyDialog : aPrefabController
    {
        /// <summary>
        /// Selects which dialog prefab Create loads; ItemPack and Badge are also the only modes
        /// whose grid and scroll view get looked up for listing contents.
        /// </summary>
        public enum Type
        {
            Default,
            Single,
            ItemPack,
            Badge
        }

        /// <summary>
        /// Thumbnail of the item being bought; Create builds it before the dialog itself, and Awake
        /// attaches it under the "Thumbnail" node only when it already exists.
        /// </summary>
        private cPrefabControllerCommonItemThumb m_UIThumb;
        private cMbUIControlButton m_BuyButton;
        private cMbUIControlButton m_CloseButton;
        private cMbUIControlButton m_PlusButton;
        private cMbUIControlButton m_MinusButton;
        private cMbUIControlButton m_BackFilterButton;
        private cMbUIControlButton m_GemShopButton;
		private cMbUIControlButton m_BuyMoneyButton;
        /// <summary>
        /// The press flags below are recomputed from button states in Update and read through the
        /// public properties.
        /// </summary>
        private bool m_PressShop;
        private bool m_PressBuy;
        private bool m_PressClose;
        private bool m_PressPlus;
        private bool m_PressPlusHold;
        private bool m_PressMinus;
        private bool m_PressMinusHold;
		private bool m_PressBuyMoney;

        private UILabel m_Caution;

        private UILabel m_BuyQuantity;
        private UILabel m_HasPrice;
        private UILabel m_CostPrice;
        private UILabel m_Name;
        private UILabel m_Text;
        private cMbUIControlIndexer m_Indexer;
        private cThumbAtlasManager m_ThumbManager;
        private UIScrollView m_Scrollview;
        private UIGrid m_Grid;

        private GameObject m_MultipleCounter;
        private GameObject m_GemShopSprite;
        private GameObject m_BuySprite;
		private GameObject m_BuyMoneySprite;
        /// <summary>
        /// Quantity currently selected; the plus and minus methods keep it within BUY_MIN..BUY_MAX,
        /// and each SetGoods resets it to BUY_MIN.
        /// </summary>
        private int m_BuyQuantityCount;
        private static readonly int BUY_MAX_DEFAULT = 999;
        /// <summary>
        /// Upper limit for the counter; it starts at 999, and the medal store overload of SetGoods
        /// replaces it with what the balance and stock allow.
        /// </summary>
        private int BUY_MAX = BUY_MAX_DEFAULT;
        private int BUY_MIN = 1;
        private int m_ItemSinglePrice;

		private GameObject m_CostInfoBase;
		private GameObject m_PossessionInfoBase;
		/// <summary>
		/// Horizontal offset applied to the cost and possession groups when paying with paid gems,
		/// alongside the paid-gem markers.
		/// </summary>
		private static readonly float TOLL_INFO_XPOS = 60;
		private GameObject m_CostPaid;
		private GameObject m_PossessionPaid;
		
        private List<cPrefabControllerCommonSamuraiThumb> m_SamuraiList = new List<cPrefabControllerCommonSamuraiThumb>();
        private List<UISprite> m_CurrencySpriteList = new List<UISprite>();

        /// <summary>
        /// Dialog mode chosen in Create; Awake, SetGoods, ReleaseIcon and RepositionItem branch on
        /// it.
        /// </summary>
        private Type type;
        private eCurrency m_CurrencyType;

        public cPrefabControllerHomeUIFacilityMultipleBuyDialog(aSceneController parentScene) : base(parentScene)
        {
        }

        public bool PressShop { get { return m_PressShop; } }
		public bool PressZenyShop { get { return m_PressBuyMoney; } }
        public bool PressBuy { get { return m_PressBuy; } }
        /// <summary>
        /// Close also counts the base class BackButton, so a back press is reported the same way as
        /// the close or filter buttons.
        /// </summary>
        public bool PressClose { get { return m_PressClose || BackButton; } }
        public bool PressPlus { get { return m_PressPlus; } }
        public bool PressMinus { get { return m_PressMinus; } }
        public bool LongPressPlus { get { return m_PressPlusHold; } }
        public bool LongPressMinus { get { return m_PressMinusHold; } }

        /// <summary>
        /// Clears the buy, close and counter flags after the caller has handled a press; Update
        /// sets them again from button states the next time it runs.
        /// </summary>
        public void ResetButton()
        {
            m_PressBuy = false;
            m_PressClose = false;
            m_PressPlus = false;
            m_PressMinus = false;
            m_PressPlusHold = false;
            m_PressMinusHold = false;
        }


        /// <summary>
        /// At the limit the count is pinned to BUY_MAX and the display is not redrawn; otherwise
        /// one step is added and SetCountInfo redraws cost and buttons with the counter shown.
        /// </summary>
        public void AddBuyQuantity()
        {
            if(m_BuyQuantityCount >= BUY_MAX) 
            {
                m_BuyQuantityCount = BUY_MAX;
                return;
            }
            m_BuyQuantityCount++;
            SetCountInfo(false);
        }

        /// <summary>
        /// Mirror of AddBuyQuantity against BUY_MIN; for example, at a count of 1 a minus press
        /// leaves the count at 1 without a redraw.
        /// </summary>
        public void ReduceBuyQuantity()
        {
            if (m_BuyQuantityCount <= BUY_MIN)
            {
                m_BuyQuantityCount = BUY_MIN;
                return;
            }
            m_BuyQuantityCount--;
            SetCountInfo(false);
        }

        public int BuyCount { get { return m_BuyQuantityCount; } }

        /// <summary>
        /// Coroutine that loads and instantiates the common item thumbnail, then the mode's dialog
        /// prefab, waiting while each asset bundle loads and unloading it after instantiation.
        /// </summary>
        public System.Collections.IEnumerator Create(Type type_ = Type.Default)
        {
            cResourceManager rm = ParentScene.ResourceManager;

            // 共通
            m_UIThumb = new cPrefabControllerCommonItemThumb(ParentScene);
            cAssetBundle ab = rm.Load("UI/Common/ItemThumb");
            while (ab.IsLoading) { yield return null; }
            rm.InstantiatePrefabUI(ab.Object, m_UIThumb, eLayer.UI, string.Empty);
            ab.Unload(false);

			// The mode is stored before the dialog prefab is instantiated, so setup that reads it
			// sees the requested mode.
			type = type_;
			// モード別
			if(type == Type.ItemPack)
			{
				ab = rm.Load("UI/Home/UIFacilityMedalBuyDialog");
			}
			else if(type == Type.Default)
	        {
	            ab = rm.Load("UI/Home/UIFacilityMultiplePurchaseDialog");
	        }
			else if(type == Type.Single)
			{
				ab = rm.Load("UI/Home/UIFacilitySinglePurchaseDialog");
			}
			else if(type == Type.Badge)
			{
				ab = rm.Load("UI/Home/UIFacilityBadgePurchaseDialog");
			}
	        while (ab.IsLoading) { yield return null; }
	        rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI, string.Empty);
	        ab.Unload(false);

        }
        /// <summary>
        /// Public entry for redrawing; passing true hides the quantity counter.
        /// </summary>
        public void UpdateShow(bool isForceHideMultiple = false)
        {
            SetCountInfo(isForceHideMultiple);
        }
        
        /// <summary>
        /// Central redraw: computes the total cost, compares it with the balance, and sets labels,
        /// colors, the buy button, shop shortcuts and counter buttons. Example: unit price 30,
        /// quantity 3 and balance 80 give cost 90, which is a shortage, so the labels turn red, the
        /// caution shows and the buy button is disabled.
        /// </summary>
        private void SetCountInfo(bool isForceHideMultiple = false)
        {
            int hasPrice = GetHasCurrency();
            int cost = m_ItemSinglePrice * m_BuyQuantityCount;

			bool isShortage = hasPrice < cost;

            SetCountInfoText(hasPrice, cost, isShortage);
            // Shop shortcuts start hidden and the normal buy sprite shown; the shortage branch
            // below swaps them for the currency in use.
            CSTransform.SetSafeActive(m_GemShopButton.gameObject, false);
            CSTransform.SetSafeActive(m_GemShopSprite.gameObject, false);
            CSTransform.SetSafeActive(m_BuySprite.gameObject, true);
            m_BuyButton.Mode = isShortage ? eBtnInputMode.Disable : eBtnInputMode.Enable;

			CSTransform.SetSafeActive(m_BuyMoneyButton.gameObject, false);
			CSTransform.SetSafeActive(m_BuyMoneySprite.gameObject, false);

			// Paid gems show their own markers, shift the cost and possession groups right by
			// TOLL_INFO_XPOS and hide the generic currency sprites; other currencies put both
			// groups back at the origin.
			bool is_paid_gem = (m_CurrencyType == eCurrency.PaidGem);
			SetActiveCheckNull(m_CostPaid, is_paid_gem);
			SetActiveCheckNull(m_PossessionPaid, is_paid_gem);

            SetMoveCheckNull(m_CostInfoBase, is_paid_gem == false ? Vector3.zero : new Vector3(TOLL_INFO_XPOS, 0, 0));
            SetMoveCheckNull(m_PossessionInfoBase, is_paid_gem == false ? Vector3.zero : new Vector3(TOLL_INFO_XPOS, 0, 0));

			m_CurrencySpriteList.ForEach(x => CSTransform.SetSafeActive(x.gameObject, is_paid_gem == false));

            // On shortage, gem currencies swap the buy sprite for an enabled gem shop button, and
            // money swaps it for the money shop button; other currencies keep only the disabled
            // buy button.
            if(isShortage)
            {
    			if(m_CurrencyType == eCurrency.Gem || m_CurrencyType == eCurrency.PaidGem)
    			{
                    CSTransform.SetSafeActive(m_GemShopButton.gameObject, true);
                    CSTransform.SetSafeActive(m_GemShopSprite.gameObject, true);
                    m_GemShopButton.Mode = eBtnInputMode.Enable;
                    CSTransform.SetSafeActive(m_BuySprite.gameObject, false);
                }
             	else if(m_CurrencyType == eCurrency.Money)
				{
					CSTransform.SetSafeActive(m_BuySprite.gameObject, false);
					CSTransform.SetSafeActive(m_BuyMoneySprite.gameObject, true);
					CSTransform.SetSafeActive(m_BuyMoneyButton.gameObject, true);
				}
            }

            if (isForceHideMultiple)
            {
                CSTransform.SetSafeActive(m_MultipleCounter, false);
            }
            else
            {
                CSTransform.SetSafeActive(m_MultipleCounter, true);

                // Both buttons are disabled when minimum and maximum meet or cross. For example, a
                // medal store item the player cannot afford gives BUY_MAX 0 while the count stays
                // at BUY_MIN 1, so this branch runs.
                if (m_BuyQuantityCount <= BUY_MIN&&BUY_MAX <= m_BuyQuantityCount)
                {
                    m_PlusButton.Mode = eBtnInputMode.Disable;
                    m_MinusButton.Mode = eBtnInputMode.Disable;
                }
                else if(m_BuyQuantityCount <= BUY_MIN)
                {
                    m_PlusButton.Mode = eBtnInputMode.Enable;
                    m_MinusButton.Mode = eBtnInputMode.Disable;                  
                }
                else if(BUY_MAX <= m_BuyQuantityCount)
                {
                    m_PlusButton.Mode = eBtnInputMode.Disable;
                    m_MinusButton.Mode = eBtnInputMode.Enable;                        
                }
                else
                {
                    m_PlusButton.Mode = eBtnInputMode.Enable;
                    m_MinusButton.Mode = eBtnInputMode.Enable;
                }
            }
        }

        /// <summary>
        /// Writes balance, cost and quantity, turning balance and quantity red and showing the
        /// caution only on shortage; the caution text key depends on the currency, and the cost
        /// label keeps its color.
        /// </summary>
        private void SetCountInfoText(int hasPrice, int cost, bool isShortage)
        {
            m_HasPrice.text = hasPrice.ToString();
            m_CostPrice.text = cost.ToString();
            m_BuyQuantity.text = m_BuyQuantityCount.ToString();
            
            m_HasPrice.color = !isShortage ? Color.white : Color.red;
            m_BuyQuantity.color = !isShortage ? Color.white : Color.red;

            CSTransform.SetSafeActive(m_Caution.gameObject, isShortage);
            m_Caution.text = Text.Get(GetIsShortageStr());
        }

        /// <summary>
        /// Fills the dialog for a plain item with a fixed unit price: the counter is hidden, the
        /// quantity is set to 1 and BUY_MAX is left as it is. Currency icons, thumbnail atlas,
        /// owned count and unit price labels follow, and Badge mode finishes with SetBadgeGoods.
        /// </summary>
        public System.Collections.IEnumerator SetGoods(cItem item,eCurrency ctype, int price)
        {
            m_CurrencyType = ctype;
            m_Name.text = Utility.getItemNameWithCounterSuffix(item.Category, item.Name, item.ID, item.Count);
            m_Text.text = item.Flavor;
            m_ItemSinglePrice = price;
            m_BuyQuantityCount = BUY_MIN;

            // Runs before the thumbnail loads, so cost and shortage state are set as soon as the
            // goods are.
            SetCountInfo(true);

            m_CurrencySpriteList.ForEach(x =>
            {
                x.spriteName = GetCurrencyImageName();
                x.MakePixelPerfect(); 
            });

            UISprite singleSprite = m_Indexer.getComponent<UISprite>("SinglePriceSprite");
            if(null != singleSprite)
            {
                singleSprite.spriteName = GetCurrencyImageName();
                singleSprite.MakePixelPerfect();
            }

            m_UIThumb.setItem(item, eItemThumbType.None);
            m_UIThumb.setButtonMode(eBtnInputMode.NoInput);
            // The coroutine waits for the thumbnail atlas before writing the count labels.
            yield return cGameManager.StartCoroutine(m_UIThumb.loadAtlas());

            // The owned count is read after the atlas wait and captured by the lambda that fills
            // the HasItemCount label.
            int count = GameManager.ParamManager.Player.GetHaveCount(item);

            cUtility.searchIndexAndSetupComponent(m_Indexer, "HasItemCount", (UILabel text) =>
                {
                    text.text = count.ToString();
                });
            cUtility.searchIndexAndSetupComponent(m_Indexer, "PriceSingle", (UILabel text) =>
                {
                    text.text = m_ItemSinglePrice.ToString();
                });

            if(type == Type.Badge)
            {
                yield return cGameManager.StartCoroutine(SetBadgeGoods(item, price));
            }
        }

        /// <summary>
        /// Medal store overload: currency, price and stock come from the store entry, and name and
        /// detail come from the store info when it has an entry for the id, else from the item.
        /// </summary>
        public System.Collections.IEnumerator SetGoods(cFacilityMedalStore.cItemAndStoreParam itemData)
        {
            m_CurrencyType = (eCurrency)itemData.currency;
            cItem item = itemData.item;

            cFacilityMedalStore.cInfo info = cGameManager.GetInstance().ParamManager.MedalStore.getInfo(itemData.id);
            m_Name.text = info == null ? item.Name : info.Name;
            m_Text.text = info == null ? item.Flavor : info.Detail;

            int hasCurrency = GetHasCurrency();

            m_ItemSinglePrice = itemData.price;
            // Number of units the balance covers, by integer division; a zero balance or zero
            // price gives 0.
            int buyAvailable = 
                (hasCurrency==0 || m_ItemSinglePrice==0) ? 
                 0 : (hasCurrency / m_ItemSinglePrice);

            // BUY_MAX is the smaller of the affordable units and the stock limit, where -1 means
            // no stock limit and 999 caps instead. Example: balance 250 and price 30 give 8
            // affordable; stock 5 makes BUY_MAX 5, stock -1 makes it 8.
            BUY_MAX =
                (itemData.buyableCount != -1) ?
                   ((buyAvailable >= itemData.buyableCount) ?
                       itemData.buyableCount :
                       buyAvailable) :
                   ( buyAvailable >= BUY_MAX_DEFAULT ? BUY_MAX_DEFAULT : buyAvailable);

            m_BuyQuantityCount = BUY_MIN;

            // Unlike the plain overload, the counter is shown here, with BUY_MAX now derived from
            // balance and stock.
            SetCountInfo(false);

            m_CurrencySpriteList.ForEach(x =>
            {
				x.spriteName = GetCurrencyImageName();
				x.MakePixelPerfect(); 
			});

            UISprite singleSprite = m_Indexer.getComponent<UISprite>("SinglePriceSprite");
            if (null != singleSprite)
            {
				singleSprite.spriteName = GetCurrencyImageName();
				singleSprite.MakePixelPerfect();
			}

            // A pack without its own image shows the thumbnail of its first contained item, with
            // rarity and category icon hidden; this reads detailItems[0], so such packs need at
            // least one detail entry.
            if (item.Category == eItemCategory.ItemPack&&itemData.hasSprite==false)
            {
                m_UIThumb.setItem(new cItem((eItemCategory)itemData.detailItems[0].Category, itemData.detailItems[0].ID, item.Count), eItemThumbType.None);
				m_UIThumb.setDisableRarity();
				m_UIThumb.setDisableCategoryIcon();
            }
            else
            {
                m_UIThumb.setItem(item, eItemThumbType.None);
            }

            m_UIThumb.setButtonMode(eBtnInputMode.NoInput);
            yield return cGameManager.StartCoroutine(m_UIThumb.loadAtlas());

            // ItemPack mode lists the pack contents instead of filling the owned count and unit
            // price labels.
            if (type == Type.ItemPack)
            {
                yield return cGameManager.StartCoroutine(SetPackGoods(itemData));
            }
            else
            {
                int count = GameManager.ParamManager.Player.GetHaveCount(item);

                cUtility.searchIndexAndSetupComponent(m_Indexer, "HasItemCount", (UILabel text) =>
                {
                    text.text = count.ToString();
                });
                cUtility.searchIndexAndSetupComponent(m_Indexer, "PriceSingle", (UILabel text) =>
                {
                    text.text = m_ItemSinglePrice.ToString();
                });
            }
        }

        /// <summary>
        /// Rebuilds the grid of pack contents: old rows are destroyed, one row controller and one
        /// thumbnail are created per detail item, and the thumbnails are registered with the atlas
        /// manager together with the scroll collider. It needs m_ThumbManager from Start and m_Grid
        /// from Awake.
        /// </summary>
        private System.Collections.IEnumerator SetPackGoods(cFacilityMedalStore.cItemAndStoreParam itemData)
        {
            if (m_Grid != null)
            {
                NGUITools.DestroyChildren(m_Grid.transform);
            }
            Samurai.Network.cItemParam[] items = itemData.detailItems;

            cPrefabControllerHomeUIFacilityMedalSetBuyDialogItem[] barItems = new cPrefabControllerHomeUIFacilityMedalSetBuyDialogItem[items.Length];
            yield return cGameManager.StartCoroutine(cPrefabControllerHomeUIFacilityMedalSetBuyDialogItem.createArray(ParentScene, barItems));

            cPrefabControllerCommonItemThumb[] itemThumbs = new cPrefabControllerCommonItemThumb[items.Length];
            yield return cGameManager.StartCoroutine(cPrefabControllerCommonItemThumb.createArray(ParentScene, itemThumbs, eLayer.UI, 1, 0, true));
            m_ThumbManager.add(itemThumbs, m_Indexer.getGameObject("ScrollCollider").GetComponent<BoxCollider>());

            //Grid&ScrollView用に生成するべきアイテム生成
            for (int i = 0; i < items.Length; ++i)
            {
                // Each row becomes a child controller under the grid with position and scale
                // reset, so the grid layout decides placement; its thumbnail shows a simple item
                // view that takes no input.
                AddChildPrefabController(barItems[i]);
                barItems[i].Object.transform.parent = this.m_Grid.transform;
                barItems[i].Object.transform.localPosition = Vector3.zero;
                barItems[i].Object.transform.localScale = Vector3.one;

                cItem item = new cItem((eItemCategory)items[i].Category, items[i].ID);
                itemThumbs[i].setItem(item,eItemThumbType.Simple);
                itemThumbs[i].setButtonMode(eBtnInputMode.NoInput2);
                barItems[i].Create(itemThumbs[i], Utility.getItemNameWithCounterSuffix((eItemCategory)items[i].Category, item.Name, items[i].ID, (int)items[i].Count));
            }

            // Rows are shown only after all are built, and the grid and scroll view are then laid
            // out once.
            for (int i = 0; i < barItems.Length; ++i)
            {
                barItems[i].Show(0f);
            }
            this.RepositionItem();

            // Atlas loading for the thumbnails is started without waiting, so this coroutine can
            // end before the images have loaded.
            cGameManager.StartCoroutine(m_ThumbManager.execute());
        }

        /// <summary>
        /// Plays the purchase-complete sound effect by its key.
        /// </summary>
        public void PlaySeSettlement()
        {
            string se_key = "se395";
            SoundManager.PlaySE(se_key);
        }

        /// <summary>
        /// Depth of the "Back" sprite, for callers that layer other UI relative to this dialog.
        /// </summary>
        public int GetDepth()
        {
            UISprite sp = m_Indexer.getComponent<UISprite>("Back");
            return sp.depth;
        }

        /// <summary>
        /// Resolves the UI elements by index name; the thumbnail from Create goes under
        /// "Thumbnail", and the grid and scroll view are looked up only in ItemPack and Badge
        /// modes.
        /// </summary>
        public override void Awake()
        {
            // インデックス
            m_Indexer = Object.GetComponent<cMbUIControlIndexer>();
            // ボタン
            m_CloseButton = m_Indexer.getUIController<cMbUIControlButton>("CloseButton");
            m_BackFilterButton = m_Indexer.getUIController<cMbUIControlButton>("CloseFilter");
            m_GemShopButton = m_Indexer.getUIController < cMbUIControlButton>("GemShopButton");
            m_GemShopSprite = m_Indexer.getGameObject("GemShopSprite");
            m_BuySprite = m_Indexer.getGameObject("BuySprite");
            m_BuyButton = m_Indexer.getUIController<cMbUIControlButton>("BuyButton");
            // プライス
            this.m_HasPrice = m_Indexer.getComponent<UILabel>("HasPrice");
            this.m_CostPrice = m_Indexer.getComponent<UILabel>("CostPrice");
            // 文字
            m_Name = m_Indexer.getComponent<UILabel>("Name/name");
            m_Text = m_Indexer.getComponent<UILabel>("Flavor");

            // 複数購入カウンタ
            m_BuyQuantity = m_Indexer.getComponent<UILabel>("BuyQuantity");
            m_PlusButton = m_Indexer.getUIController<cMbUIControlButton>("PlusButton");
            m_MinusButton = m_Indexer.getUIController<cMbUIControlButton>("MinusButton");

            m_Caution = m_Indexer.getComponent<UILabel>("Caution");

            m_MultipleCounter = m_Indexer.getGameObject("Counter");

			m_BuyMoneyButton = m_Indexer.getComponent<cMbUIControlButton>("BuyMoneyButton");
            m_BuyMoneySprite = m_Indexer.getGameObject("BuyMoneySprite");

            m_CurrencySpriteList.Add(m_Indexer.getComponent<UISprite>("HasPriceSprite"));
            m_CurrencySpriteList.Add(m_Indexer.getComponent<UISprite>("CostSprite"));


            GameObject thumb_object = m_Indexer.getGameObject("Thumbnail");
            if (m_UIThumb != null)
            {
                this.AddChildPrefabController(m_UIThumb);
                m_UIThumb.Object.transform.parent = thumb_object.transform;
                m_UIThumb.Object.transform.localPosition = Vector3.zero;
                m_UIThumb.Object.transform.localScale = Vector3.one;
            }

			if(type == Type.ItemPack || type == Type.Badge)
			{
				m_Grid = m_Indexer.getComponent<UIGrid>("Grid");
				m_Scrollview = m_Indexer.getComponent<UIScrollView>("ScrollView");
			}

			m_CostInfoBase = m_Indexer.getGameObject("CostInfoBase");
            m_PossessionInfoBase = m_Indexer.getGameObject("PossessionInfoBase");
			m_CostPaid = m_Indexer.getGameObject("CostPaid");
			m_PossessionPaid = m_Indexer.getGameObject("PossessionPaid");

            // Runs after every lookup above, once all the UI fields are set.
            ShowInit();
		}


		/// <summary>
		/// Marks initialization done, so Update starts reading buttons, and creates the thumbnail
		/// atlas manager that pack content lists use.
		/// </summary>
		public override void Start ()
		{
			InitializeEnd();
			m_ThumbManager = new cThumbAtlasManager();
		}
		
		public override void Update ()
		{
			// Before initialization or while the dialog is playing nothing is read, so the press
			// flags keep their previous values.
			if (IsInitialize == false) { return; }
			if (IsPlaying) { return; }
	
            // Release means a completed tap, while Hold and HoldOn feed the long-press properties.
            m_PressBuy = (m_BuyButton.State == eBtnState.Release);
            m_PressClose = (m_CloseButton.State == eBtnState.Release || m_BackFilterButton.State == eBtnState.Release);

            m_PressPlus = (m_PlusButton.State == eBtnState.Release);
            m_PressMinus = (m_MinusButton.State == eBtnState.Release);

            m_PressPlusHold = (m_PlusButton.State == eBtnState.Hold || m_PlusButton.State == eBtnState.HoldOn);
            m_PressMinusHold = (m_MinusButton.State == eBtnState.Hold || m_MinusButton.State == eBtnState.HoldOn);

            m_PressShop = (m_GemShopButton.State == eBtnState.Release);
			m_PressBuyMoney = (m_BuyMoneyButton.State == eBtnState.Release);
		}

        /// <summary>
        /// Player balance in the current currency; a currency not listed gives 0, which
        /// SetCountInfo counts as a shortage for any positive cost.
        /// </summary>
        private int GetHasCurrency()
        {
            switch (m_CurrencyType)
            {
				case eCurrency.Medal:
					{
						return GameManager.ParamManager.Player.Medal;
					}
				case eCurrency.Money:
			    {
				    return GameManager.ParamManager.Player.Money;
			    }
                case eCurrency.Gem:
                {
                    return GameManager.ParamManager.Player.Gem;
                }
				case eCurrency.PaidGem:
				{
					return GameManager.ParamManager.Player.PaidGem;
				}
				case eCurrency.SoulCoin:
				{
					return GameManager.ParamManager.Player.SoulCoin;
				}
				case eCurrency.SkillCoin:
				{
					return GameManager.ParamManager.Player.SkillCoin;
				}
            }
            return 0;
        }

        /// <summary>
        /// Text key for the shortage caution, passed to Text.Get; a currency not listed gives an
        /// empty key.
        /// </summary>
        private string GetIsShortageStr()
        {
            switch(m_CurrencyType)
            {
                case eCurrency.Medal:
                    return "HomeFacilityBuyNotEnoughMedal";
				case eCurrency.Money:
				    return "HomeFacilityBuyNotEnoughMoney";
                case eCurrency.Gem:
                    return "HomeFacilityBuyNotEnoughGem";
                case eCurrency.PaidGem:
                    return "HomeFacilityBuyNotEnoughPaidGem";
				case eCurrency.SoulCoin:
					return "HomeFacilityBuyNotEnoughSoulCoin";
				case eCurrency.SkillCoin:
					return "HomeFacilityBuyNotEnoughSkillCoin";
            }
            return string.Empty;
        }

        /// <summary>
        /// Sprite name used for the currency icons in the dialog; a currency not listed gives an
        /// empty name.
        /// </summary>
        private string GetCurrencyImageName()
        {
            switch (m_CurrencyType)
            {
                case eCurrency.Medal:
                    return "co_i_medal";
				case eCurrency.Money:
				    return "co_i_money";
                case eCurrency.Gem:
                    return "co_i_moneystone";
                case eCurrency.PaidGem:
                    return "co_i_toll_gem";
				case eCurrency.SoulCoin:
					return "co_i_soulcoin";
                case eCurrency.SkillCoin:
					return "co_i_skillmedal";
            }
            return string.Empty;
        }

        /// <summary>
        /// Coroutine for closing: it releases the main thumbnail atlas, then in ItemPack and Badge
        /// modes waits for the atlas manager to finish the content thumbnails.
        /// </summary>
        public System.Collections.IEnumerator ReleaseIcon()
        {
            yield return cGameManager.StartCoroutine(m_UIThumb.releaseAtlas());

			if(type == Type.ItemPack || type == Type.Badge)
			{
                if(m_ThumbManager != null)
                {
					yield return cGameManager.StartCoroutine(m_ThumbManager.finish());
				}

			}
        }

		/// <summary>
		/// Lays out the grid and resets the scroll view, returning early in other modes because
		/// only ItemPack and Badge look up the grid and scroll view.
		/// </summary>
		public void RepositionItem()
		{
			if(type != Type.ItemPack && type != Type.Badge)
			{
				return;
			}

			m_Grid.Reposition();
			m_Scrollview.ResetPosition();
			m_Scrollview.InitScrollBounds(false, true);
		}

		/// <summary>
		/// Both helpers do nothing for a null object, so the optional paid-gem markers and info
		/// groups may be absent.
		/// </summary>
		private void SetMoveCheckNull(GameObject obj, Vector3 vec)
		{
			if (obj == null) { return; }
			obj.transform.localPosition = vec;
		}

		private void SetActiveCheckNull(GameObject obj, bool enable)
		{
			if (obj == null) { return; }
			CSTransform.SetSafeActive(obj, enable);
		}
	}

}
