/*
 * Asks the player to confirm a sale for a given price and returns the answer through Result.
 * Create loads and instantiates the dialog prefab, Awake finds the price label and both buttons,
 * and SetUP writes the price. Update samples the buttons each frame. execute waits for Yes, No or
 * back, hides the dialog, and on Yes checks whether the added money would pass the player's money
 * cap. If it would, a second yes/no dialog lets the player keep or cancel the sale.
 */
namespace Samurai.App.Home
{
    public class cPrefabControllerHomeUIGiftLimitSellDlg : aPrefabController
    {
        private Samurai.UI.cMbUIControlIndexer m_Indexer;
        private int m_Price;
        private UILabel m_UIPrice;
        private Samurai.UI.cMbUIControlButton m_YesButton;
        private bool m_PressYes;
        private Samurai.UI.cMbUIControlButton m_NoButton;
        private bool m_PressNo;
        private bool m_Result;

        public cPrefabControllerHomeUIGiftLimitSellDlg(aSceneController parentScene) :
            base(parentScene)
        {
        }

        private bool PressYes {
            get {
                return this.m_PressYes;
            }
        }

        /// <summary>
        /// The back button counts as No.
        /// </summary>
        private bool PressNo {
            get {
                return this.m_PressNo || this.BackButton;
            }
        }

        public bool Result {
            get {
                return this.m_Result;
            }
        }

        public System.Collections.IEnumerator Create()
        {
            cResourceManager rm = this.ParentScene.ResourceManager;
            cAssetBundle ab = rm.Load("UI/Home/UIGiftLimitSellDlg", false);
            while (ab.IsLoading)
            {
                yield return null;
            }
            rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over, string.Empty);
            ab.Unload(false);
        }

        /// <summary>
        /// Uses m_UIPrice, which Awake looks up, so it only works after the prefab exists; the
        /// stored price is used later for the money-cap check.
        /// </summary>
        public void SetUP(int price)
        {
            this.m_Price = price;
            this.m_UIPrice.text = price.ToString();
        }
  
        public System.Collections.IEnumerator execute()
        {
            this.m_Result = false;
            while (!base.IsInitialize)
            {
                yield return null;
            }
            this.Show();

            SoundManager.PlaySE("se009");

            while (true)
            {
                yield return null;
                // No is tested before Yes, so if both report Release on the same frame the result
                // is false.
                if (this.PressNo)
                {
                    this.m_Result = false;
                    break;
                }
                if (this.PressYes)
                {
                    this.m_Result = true;
                    break;
                }
            }

            this.Hide();
            SoundManager.PlaySE("se003");
            while (base.IsPlaying)
            {
                yield return null;
            }

            // Uses the answer recorded when the loop ended, not the live button state.
            if (this.m_Result)
            {
                // For example, Money 990, price 20 and MoneyMax 1000 gives 1010 > 1000, so the
                // warning appears; a total of exactly MoneyMax does not trigger it.
                bool over = (
                        GameManager.ParamManager.Player.Money + this.m_Price
                        > Samurai.App.Common.cPlayer.MoneyMax
                        );
                if (over)
                {
                    // The text key is "CommonItmCate" followed by the Gold category number,
                    // zero-padded to two digits.
                    string cate_name = Text.Get("CommonItmCate"
                            + string.Format("{0:00}", ((int)Samurai.App.Common.eItemCategory.Gold))
                            );
                    string mes = string.Format(
                            Text.Get("HomeMissionUpperLimitDlgMes")
                            , cate_name
                            , Samurai.App.Common.cPlayer.MoneyMax
                            );
					// The callback overwrites m_Result, so choosing No here cancels the sale even
					// though Yes was pressed in the first dialog.
					GenericUI.ShowYesNoDialog (
						Text.Get("CommonDlgTitleConfirm"),
						mes,
						(bool yes) => { this.m_Result = yes; },
						1
					);
                    // Blocks until the dialog closes, so Result already holds the second answer
                    // when execute ends.
                    while (GenericUI.IsShowDialog)
                    {
                        yield return null;
                    }
                }
            }

        }

        public override void Awake()
        {
            this.m_Indexer = this.Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
            this.m_UIPrice = this.m_Indexer.getComponent<UILabel>("Price");
            this.m_YesButton = this.m_Indexer.getComponent<Samurai.UI.cMbUIControlButton>("YesButton");
            this.m_NoButton = this.m_Indexer.getComponent<Samurai.UI.cMbUIControlButton>("NoButton");
            base.ShowInit();
        }

        public override void Start()
        {
            base.InitializeEnd();
        }

        public override void Update()
        {
            if (!base.IsInitialize)
            {
                return;
            }
            if (base.IsPlaying)
            {
                return;
            }
            this.m_PressYes = (this.m_YesButton.State == eBtnState.Release);
            this.m_PressNo = (this.m_NoButton.State == eBtnState.Release);
        }
    }
}
