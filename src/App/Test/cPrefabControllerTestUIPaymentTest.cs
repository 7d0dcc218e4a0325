/*
 * Runs a test screen for in-app purchases and account checks. Awake fills the product popup from
 * every shop-item enum value except the two markers, each paired with its shop data. Update turns
 * button releases into flags. execute first creates the payment instance and waits for the screen
 * to show. It then loops each frame: syncing the chosen product from the popup, then handling
 * purchase, birthday send and get, charge-limit, gem-shop and back requests in that order. On
 * exit, it destroys the payment instance.
 */
using System;
using System.Collections;
using Samurai.UI;
using Samurai.App.Common;
using Samurai.Network;
using Samurai.App.Generic;

namespace Samurai.App.Test
{
    public class cPrefabControllerTestUIPaymentTest : aPrefabController
    {
        private cMbUIControlButton m_requestButton = null;
        private cMbUIControlButton m_backButton = null;
        private UILabel m_ProductID = null;
        private UILabel m_Receipt = null;
        private UILabel m_Status = null;
        private UILabel m_BirthdayLabel = null;
        private cMbUIControlButton m_BtnBirthdayGet = null;
        private cMbUIControlButton m_BtnBirthdaySend = null;
        private UILabel m_ChargeLimitLabel = null;
        private cMbUIControlButton m_BtnChargeLimitGet = null;
        private cMbUIControlButton m_BtnGemShop = null;
        private UIPopupList m_PopupList = null;

        /// <summary>
        /// Updated only when the popup value changes to an entry with shop data; a purchase uses
        /// whatever was last chosen.
        /// </summary>
        private ePurchaseShopItem m_SelectedItemID;

        /// <summary>
        /// Set by Update and cleared by execute once handled, whether or not a payment instance
        /// existed.
        /// </summary>
        private bool m_process = false;
        private bool m_back = false;
        private bool m_birthday_get = false;
        private bool m_birthday_send = false;
        private bool m_chargelimit_get = false;
        private bool m_gemshop = false;

        public cPrefabControllerTestUIPaymentTest(aSceneController parentScene) : base(parentScene)
        {
        }
        public override void Awake()
        {
            m_requestButton = SearchObjectFromName("Request").GetComponent<cMbUIControlButton>();
            m_backButton = SearchObjectFromName("Back").GetComponent<cMbUIControlButton>();
            m_ProductID = SearchObjectFromName("ProductID").GetComponent<UILabel>();

            cMbUIControlIndexer buttons = Object.GetComponent<cMbUIControlIndexer>();
            m_BirthdayLabel = buttons.getComponent<UILabel>("BirthdayLabel");
            m_BtnBirthdayGet = buttons.getComponent<cMbUIControlButton>("BtnBirthdayGet");
            m_BtnBirthdaySend = buttons.getComponent<cMbUIControlButton>("BtnBirthdaySend");
            m_ChargeLimitLabel = buttons.getComponent<UILabel>("ChargeLimitLabel");
            m_BtnChargeLimitGet = buttons.getComponent<cMbUIControlButton>("BtnChargeLimitGet");
            m_BtnGemShop = buttons.getComponent<cMbUIControlButton>("GemShop");
            m_PopupList = buttons.getComponent<UIPopupList>("PopupList");

            cSceneControllerGenericMain sceneGenericMain = cSceneControllerGenericMain.GetInstance();
            cManagementData managementData = sceneGenericMain.ParamManager.ManagementData;

            // The popup is cleared first, so a repeated Awake does not duplicate entries.
            m_PopupList.Clear();
            foreach (ePurchaseShopItem t in Enum.GetValues(typeof(ePurchaseShopItem)))
            {
                // Max and Invalid are skipped, so the popup lists only real shop items.
                if (t == ePurchaseShopItem.Max)
                {
                    continue;
                }
                if (t == ePurchaseShopItem.Invalid)
                {
                    continue;
                }
                cShopItemData item = managementData.getPurchaseShopItemData(t);
                // The shop data goes into the popup as the entry's data, where execute reads it
                // back to get the product ID and item ID.
                m_PopupList.AddItem(t.ToString(), item);
            }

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

            if (m_backButton.State == eBtnState.Release)
            {
                m_back = true;
            }

            if (m_requestButton.State == eBtnState.Release)
            {
                m_process = true;
            }
            if (m_BtnBirthdaySend.State == eBtnState.Release)
            {
                m_birthday_send = true;
            }
            if (m_BtnBirthdayGet.State == eBtnState.Release)
            {
                m_birthday_get = true;
            }
            if (m_BtnChargeLimitGet.State == eBtnState.Release)
            {
                m_chargelimit_get = true;
            }
            if (m_BtnGemShop.State == eBtnState.Release)
            {
                m_gemshop = true;
            }
        }

        public IEnumerator Create()
        {
            cResourceManager rm = ParentScene.ResourceManager;

            cAssetBundle ab = rm.Load("UI/Test/UIPaymentTest");
            while (ab.IsLoading) yield return null;
            rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI);
            ab.Unload(false);
        }

        public IEnumerator execute()
        {
            // The payment instance is created before waiting for the screen, so it exists when the
            // first button flag is handled.
            yield return cGameManager.StartCoroutine(cMbPayment.CreateInstance());
            while (!IsShow)
                yield return null;

            m_process = false;
            m_back = false;

            // Starts empty, so the first pass syncs the product as soon as the popup has a
            // non-empty value.
            string lastValue = string.Empty;

            while (!ParentScene.IsDestroy)
            {
                if (m_PopupList.value != lastValue)
                {
                    cShopItemData itemdata = m_PopupList.data as cShopItemData;
                    // An entry without shop data leaves the product label and selection as they
                    // were, and lastValue still moves on so it is not retried.
                    if (itemdata != null)
                    {
                        m_ProductID.text = itemdata.ProductID;
                        m_SelectedItemID = (ePurchaseShopItem)itemdata.ID;
                    }
                    lastValue = m_PopupList.value;
                }

                if (m_process)
                {
                    cMbPayment payment = cMbPayment.getInstance();
                    if (payment != null)
                    {
                        // The loop pauses until the purchase coroutine ends, so flags latched
                        // meanwhile are handled afterwards.
                        yield return cGameManager.StartCoroutine(payment.purchase(m_SelectedItemID));
                    }

                    m_process = false;
                }

                if (m_birthday_send)
                {
                    cMbPayment payment = cMbPayment.getInstance();
                    if (payment != null)
                    {
                        // DateTime.Now only fills the ref argument; the parsed label text replaces
                        // it when parsing succeeds.
                        DateTime BirthDay = DateTime.Now;
                        bool valid = cMbPayment.setDateTimeBirthDayFromString(m_BirthdayLabel.text, ref BirthDay);
                        // Text that cannot be parsed sends nothing, and the flag is still cleared
                        // below.
                        if (valid == true)
                        {
                            yield return cGameManager.StartCoroutine(payment.sendAge(BirthDay));
                        }
                    }
                    m_birthday_send = false;
                }

                if (m_birthday_get)
                {
                    cMbPayment payment = cMbPayment.getInstance();
                    if (payment != null)
                    {
                        yield return cGameManager.StartCoroutine(payment.updateAccountInfo());
                        // The label is rewritten after the account refresh, which replaces typed
                        // birthday text with "Age:" and the age.
                        m_BirthdayLabel.text = "Age:" + payment.Age;
                    }
                    m_birthday_get = false;
                }

                if (m_chargelimit_get)
                {
                    cMbPayment payment = cMbPayment.getInstance();
                    if (payment != null)
                    {
                        // Reads the price limit straight from the instance without any request.
                        m_ChargeLimitLabel.text = "PriceMax:" + payment.PriceMax;
                    }
                    m_chargelimit_get = false;
                }

                if (m_gemshop)
                {
                    // Each press builds a new gem shop controller and waits until its Run
                    // finishes.
                    cPrefabControllerCommonUIGemShop GemShop = new cPrefabControllerCommonUIGemShop(ParentScene);
                    yield return cGameManager.StartCoroutine(GemShop.Run());
                    m_gemshop = false;
                }

                if (m_back)
                {
                    m_back = false;
                    // Leaves the loop so the payment instance below is destroyed.
                    break;
                }
                yield return null;
            }
            cMbPayment.DestroyInstance();
        }
    }
}
