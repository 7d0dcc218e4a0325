/*
 * Controls one gem shop entry. setItem looks up the product's purchase data and fills the title,
 * caption, campaign banner, icon and price, and it records the product's category for the caller.
 * Awake caches the button, so Pressed is only meaningful after that. setItem expects the prefab's
 * indexer to expose the named labels, sprite and objects. Prices come from the payment service
 * when one exists.
 */
using System.Runtime.CompilerServices;

using UnityEngine;
using Samurai;
using Samurai.UI;
using Samurai.Network;

namespace Samurai.App.Common
{
    public class cPrefabControllerCommonUIGemShopItem : aPrefabController
    {
        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="parentScene">親Sceneの参照</param>
        public cPrefabControllerCommonUIGemShopItem(aSceneController parentScene) : base(parentScene)
        {
        }

        /// <summary>
        /// The product set by setItem; every later purchase-data lookup in this class uses it as
        /// the key.
        /// </summary>
        public ePurchaseShopItem Item
        {
            get { return m_Item; }
        }

        public ePurchaseCategory ItemPurchaseCategory
        {
            get { return m_ItemPurchaseCategory; }
        }

        public override void Awake()
        {
            var indexer = Object.GetComponent<cMbUIControlIndexer>();
            
            m_Button = indexer.getComponent<cMbUIControlButton>("Btn");

            ShowInit();
        }

        public override void Start()
        {
            InitializeEnd();
        }

        public override void Update()
        {
            if (!IsInitialize)
                return;
            
            if (IsPlaying)
                return;
        }

        public bool Pressed
        {
            // Stays false until Awake has found the button, so callers may poll it before the
            // prefab is ready.
            get { return m_Button != null && m_Button.Pressed; }
        }

        public void setItem(ePurchaseShopItem item)
        {
            m_Item = item;

            var manager = Samurai.App.cGameManager.GetInstance().ParamManager;
            var md = manager.ManagementData;
            
            var id = item;
            var sid = md.getPurchaseShopItemData(id);

            m_ItemPurchaseCategory = sid.PurchaseCategory;

            var indexer = Object.GetComponent<cMbUIControlIndexer>();
            
            var titleLabel = indexer.getComponent<UILabel>("title");
            var captionLabel = indexer.getComponent<UILabel>("caption");
            var valueLabel = indexer.getComponent<UILabel>("value");
            var iconSprite = indexer.getComponent<UISprite>("Icon");

            var fade = indexer.getGameObject("fade");
            var campaign = indexer.getGameObject("Campaign");

            // Text keys use the item ID padded to three digits, so ID 7 reads
            // GemStoreItemTitle007.
            titleLabel.text = Text.Get(string.Format("GemStoreItemTitle{0:D3}", sid.ID));

            // 説明が空の場合は、リソースから説明を取る。
            captionLabel.text = !string.IsNullOrEmpty(sid.Description) ? sid.Description : 
                Text.Get(string.Format("GemStoreItemCaption{0:D3}", sid.ID));
            
            // A positive bonus limit marks a campaign item. Only then is the banner shown, and the
            // campaign text from the data is preferred over the localized fallback.
            if (sid.BonusLimit > 0)
            {
                var label = indexer.getComponent<UILabel>("CampaignLabel");
                label.text = 
                    !string.IsNullOrEmpty(sid.CampaignText) ? sid.CampaignText : 
                    Text.Get(string.Format("GemStoreItemCampaign{0:D3}", sid.ID));
                
                CSTransform.SetSafeActive(campaign, true);
            }
            else
            {
                CSTransform.SetSafeActive(campaign, false);
            }

            CSTransform.SetSafeActive(fade, false);
            
            // A null or empty sprite name falls back to gem001.
            iconSprite.spriteName = !string.IsNullOrEmpty(sid.SpriteName) ? sid.SpriteName : "gem001";

            valueLabel.text = getLocalizedPrice();
        }

        /// <summary>
        /// Returns the store's numeric value for the product when the payment service exists and
        /// reports a positive value. A zero or negative value, or no service, falls back to the
        /// configured real-money cost.
        /// </summary>
        int getValue()
        {
            var manager = Samurai.App.cGameManager.GetInstance().ParamManager;
            var md = manager.ManagementData;
            var sid = md.getPurchaseShopItemData(m_Item);
            
            var payment = cMbPayment.getInstance();
            if (payment != null)
            {
                int value = payment.getProductValue(sid.ProductID);
                if (value > 0) return value;
            }
            return sid.RealMoneyCost;
        }

        /// <summary>
        /// Gives the store's localized price string. It returns an empty string when there is no
        /// payment service or the service reports none, so the value label is left blank rather
        /// than showing a configured cost.
        /// </summary>
        string getLocalizedPrice()
        {
            var manager = Samurai.App.cGameManager.GetInstance().ParamManager;
            var md = manager.ManagementData;
            var sid = md.getPurchaseShopItemData(m_Item);
            
            var payment = cMbPayment.getInstance();
            if (payment != null)
            {
                string value = payment.getProductLocalizedPrice(sid.ProductID);
                if (value != string.Empty) return value;
            }
            return string.Empty;
        }

        #region protected variable

        private cMbUIControlButton m_Button;
        private ePurchaseShopItem  m_Item;
        private ePurchaseCategory  m_ItemPurchaseCategory;
        
        #endregion
    }
}
