/*
 * Drives the option screen's button panel and its friend-request badge. Create instantiates the
 * prefab. Awake collects 20 buttons by name, sets the visibility of two button groups and
 * refreshes the badge. Update polls the buttons each frame and latches the first released one into
 * isPressed and PressedButton. The caller reads that pair and calls resetButton or reload to clear
 * the latch.
 */
namespace Samurai.App.Home
{
    using Samurai.App.Common;
    using Samurai.UI;
    using System;
    using System.Collections;
    using UnityEngine;

    public class cPrefabControllerHomeUIOptionTop : aPrefabController
    {
        private cMbUIControlIndexer m_Indexer;
        /// <summary>
        /// The 20 slots match the Button members before Max (Profile = 0 through FetchDLC = 19),
        /// and slot j is read back as (Button)j.
        /// </summary>
        private cMbUIControlButton[] m_Buttons = new cMbUIControlButton[20];
        /// <summary>
        /// This latch is set by Update and cleared only by resetButton, which reload also calls.
        /// </summary>
        private bool m_isPressed;
        private Button m_PressedButton;
        private UISprite m_FriendBadge;
        private UILabel m_FriendCount;
        private FgGID fggid = FgGID.GetInstance();

        public cPrefabControllerHomeUIOptionTop(aSceneController parentScene) : base(parentScene)
        {
        }

        public IEnumerator Create()
        {
            cResourceManager resourceManager = base.ParentScene.ResourceManager;
            cAssetBundle ab = resourceManager.Load("UI/Home/UIOptionTop", false);
            while (ab.IsLoading)
            {
                yield return null;
            }
            resourceManager.InstantiatePrefabUI(ab.Object, this, eLayer.UI, string.Empty);
            ab.Unload(false);
        }

        public bool PressDebug()
        {
            return false;
        }

        /// <summary>
        /// Zero pending requests hides the badge. Otherwise the sprite depends on the count: 1 to 9
        /// uses st_badge02, and 10 or more uses st_badge03. For example, 12 shows st_badge03 with
        /// the text "12", and the sprite is resized to fit.
        /// </summary>
        public void UpdateFriendCount()
        {
            int requestedCount = GameManager.ParamManager.Player.FriendList.RequestedCount;
            if (requestedCount == 0)
            {
                CSTransform.SetSafeActive(this.m_FriendBadge.gameObject, false);
            }
            else
            {
                CSTransform.SetSafeActive(this.m_FriendBadge.gameObject, true);
                this.m_FriendBadge.spriteName = (requestedCount < 10) ? "st_badge02" : "st_badge03";
                this.m_FriendBadge.MakePixelPerfect();
                this.m_FriendCount.text = requestedCount.ToString();
            }
        }

        public override void Awake()
        {
            this.m_Indexer = base.Object.GetComponent<cMbUIControlIndexer>();
            for (int j = 0; j < this.m_Buttons.Length; j++)
            {
                // The D2 format pads the index: j = 0 looks up "Button01" and j = 19 looks up
                // "Button20". A name that is not found leaves a slot that Update skips when it is
                // null.
                this.m_Buttons[j] = this.m_Indexer.getComponent<cMbUIControlButton>(string.Format("Button{0:D2}", j + 1));
            }
            this.m_FriendBadge = this.m_Indexer.getComponent<UISprite>("FriendBadge");
            this.m_FriendCount = this.m_Indexer.getComponent<UILabel>("FriendCount");
            // Index 0x12 is 18, which is Button.FgGID. Its parent group is shown unless the status
            // is Hide.
            CSTransform.SetSafeActive(this.m_Buttons[0x12].transform.parent.gameObject, this.fggid.Status() != FgGIDStatus.Hide);
            // Index 5 is Button.Migration; its parent group is always activated.
            CSTransform.SetSafeActive(this.m_Buttons[5].transform.parent.gameObject, true);
            GameObject debugObject = this.m_Indexer.getGameObject("DebugObject");
            if (debugObject != null)
            {
                UnityEngine.Object.Destroy(debugObject);
            }
            base.ShowInit();
            // The badge is filled once here, and later refreshes come through UpdateFriendCount or
            // reload.
            this.UpdateFriendCount();
        }

        public void reload()
        {
            this.UpdateFriendCount();
            // Used when returning to this panel: it refreshes the badge and clears the press
            // latch.
            this.resetButton();
        }

        public void resetButton()
        {
            this.m_isPressed = false;
        }

        public override void Start()
        {
            base.InitializeEnd();
        }

        public override void Update()
        {
            if (this.IsInitialize && !base.IsPlaying)
            {
                // The first released button in index order wins. Update keeps running while the
                // latch is set, so a later release overwrites PressedButton before resetButton is
                // called.
                for (int j = 0; j < 20; j++)
                {
                    if ((this.m_Buttons[j] != null) && (this.m_Buttons[j].State == eBtnState.Release))
                    {
                        this.m_isPressed = true;
                        this.m_PressedButton = (Button) j;
                        break;
                    }
                }
            }
        }

        public bool isPressed
        {
            get
            {
                return this.m_isPressed;
            }
        }

        public Button PressedButton
        {
            get
            {
                return this.m_PressedButton;
            }
        }

        /// <summary>
        /// The member order is the index order of m_Buttons, and Max (20) equals the slot count.
        /// </summary>
        public enum Button
        {
            Profile,
            Help,
            Friend,
            Catalog,
            Settings,
            Migration,
            PurchaseLogDlg,
            TermsOfUseDlg,
            PrivacyPolicyDlg,
            SCTLegalNoticeDlg,
            SOFLegalNoticeDlg,
            Copyright,
            Credits,
            Lisence,
            Achieves,
            LeaderBoard,
            Lobi,
            OfficialSite,
            FgGID,
            FetchDLC,
            Max
        }
    }
}
