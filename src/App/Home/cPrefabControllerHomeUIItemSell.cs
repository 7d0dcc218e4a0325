/*
 * A quantity picker and seller for one item, hosted by the item detail popup. Update calls
 * checkButton, which turns button states into m_Phase. The Execute coroutine consumes m_Phase: it
 * changes the count within 0 to the owned count, or, on Sell, shows confirmation dialogs and sells
 * through the game server. Apply redraws the labels and the Sell button's mode, and asks the
 * parent detail to refresh. Execute ends after a completed sale or when the parent's return is
 * pressed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Samurai.App.Common;
using Samurai.App.Generic;
using Samurai.UI;
using Samurai.Network;

namespace Samurai.App.Home
{
    public class cPrefabControllerHomeUIItemSell : aPrefabController
    {
        public cPrefabControllerHomeUIItemSell(aSceneController parentScene)
            : base(parentScene)
        {
        }

        public override void Awake()
        {
            cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();

            m_Count      = indexer.getComponent<UILabel>("Count");
            m_CountMax   = indexer.getComponent<UILabel>("CountMax");
            m_MoneyCount = indexer.getComponent<UILabel>("Money/Count");

            m_Sell = indexer.getComponent<cMbUIControlButton>("Sell");

            m_Dec   = indexer.getComponent<cMbUIControlButton>("Dec");
            m_Add   = indexer.getComponent<cMbUIControlButton>("Add");
            m_Max   = indexer.getComponent<cMbUIControlButton>("Max");
            m_Clear = indexer.getComponent<cMbUIControlButton>("Clear");

            ShowInit();
        }

        public override void Start()
        {
            InitializeEnd();
        }

        public override void Update()
        {
            if (!IsInitialize)
            {
                return;
            }

            if (m_RqApply)
            {
                this.Apply();
            }

            checkButton();
        }

        /// <summary>
        /// Later checks overwrite earlier ones in the same frame, so Sell outranks Clear, Max, Dec
        /// and Add. Add and Dec also react to HoldOn, so holding a button steps the count every
        /// frame. Max and Clear react only on release.
        /// </summary>
        private void checkButton()
        {
            // 売却数

            if (m_Add.State == eBtnState.Release || m_Add.State == eBtnState.HoldOn)
            {
                m_Phase = ePhase.Add;
            }

            if (m_Dec.State == eBtnState.Release || m_Dec.State == eBtnState.HoldOn)
            {
                m_Phase = ePhase.Dec;
            }

            if (m_Max.State == eBtnState.Release)
            {
                m_Phase = ePhase.Max;
            }

            if (m_Clear.State == eBtnState.Release)
            {
                m_Phase = ePhase.Clear;
            }

            // 売却

            if (m_Sell.State == eBtnState.Release)
            {
                m_Phase = ePhase.Sell;
            }

            // 親の詳細に出ているやめるボタンを押した時も下にまで降りて欲しい

            if (null != m_Detail && m_Detail.PressReturn)
            {
                // Execute would otherwise keep looping while the detail's own Execute waits for
                // it.
                m_ExitOk = true;
            }
        }

        private enum ePhase
        {
            None = 0,

            Add,

            Dec,

            Max,

            Clear,

            Sell,
        }

        public void SetData(cItem item)
        {
            m_Item = item;
        }

        /// <summary>
        /// m_RqApply is set only after the prefab is instantiated, so the first Apply has labels to
        /// write into.
        /// </summary>
        public IEnumerator Create()
        {
            m_RqApply = false;
            cResourceManager resourceManager = this.ParentScene.ResourceManager;

            cAssetBundle ab = resourceManager.Load("UI/Home/UIItemSell", false);
            while (ab.IsLoading)
            {
                yield return null;
            }

            resourceManager.InstantiatePrefabUI(ab.Object, this, eLayer.UI, string.Empty);
            ab.Unload(false);
            m_RqApply = true;
        }

        /// <summary>
        /// Resets the count and flags for each run. The upper bound is the item's Count when the
        /// run starts, and the lower bound is 0.
        /// </summary>
        public IEnumerator Execute()
        {
            while (!IsInitialize)
            {
                yield return null;
            }

            m_CancelPress = false;
            m_ExitOk = false;
            m_CountValue = 0;

            int max = m_Item.Count;
            int min = 0;

            m_RqApply = true;

            while (!m_ExitOk)
            {
                switch (m_Phase)
                {
                    #region Sell

                    case ePhase.Sell:
                        // With a count of 0 the phase stays Sell. Each frame breaks here until
                        // another button sets a new phase.
                        if (m_CountValue <= 0)
                        {
                            break;
                        }
                        // The Sell button is disabled while the dialogs are open. Apply later sets
                        // it to Enable or TapBuzzer again.
                        m_Sell.Mode = eBtnInputMode.Disable;
                        m_Phase = ePhase.None;
                        {
                            bool press_yes = false;
                            // Items below eRare.Level3 get the normal confirmation text, and rarer
                            // items get the rare text.
                            string format = m_Item.Rare < eRare.Level3 ? Text.Get("HomeInventryConfirmDlgMes") : Text.Get("HomeInventryConfirmDlgMesRare");
                            string mes = string.Format(format, m_Item.Name, m_CountValue);
                            GenericUI.ShowYesNoDialog(
                                Text.Get("HomeInventryConfirmDlgTitle"),
                                mes,
                                ( bool yes ) => { press_yes = yes; }, 1);
                            while (GenericUI.IsShowDialog)
                            {
                                yield return null;
                            }

                            cPlayer player = GameManager.ParamManager.Player;
                            // For example, 9000 money plus 3 × 500 gives 10500. If that exceeds
                            // MoneyMax, a second confirmation appears, and its answer replaces
                            // press_yes.
                            if (press_yes && player.Money + m_CountValue * m_Item.SellPrice > cPlayer.MoneyMax)
                            {
                                // The category number is formatted with {0:00}, so a value of 7
                                // would give the suffix "07".
                                string cate_name = Text.Get("CommonItmCate" + string.Format("{0:00}", (int)eItemCategory.Money));
                                string confirm_mes = string.Format(Text.Get("HomeMissionUpperLimitDlgMes"), cate_name, cPlayer.MoneyMax);
                                GenericUI.ShowYesNoDialog(
                                Text.Get("CommonDlgTitleConfirm"),
                                confirm_mes,
                                ( bool yes ) => { press_yes = yes; }, 1);
                                while (GenericUI.IsShowDialog)
                                {
                                    yield return null;
                                }
                            }
                            if (press_yes)
                            {
                                // 売却
                                if (m_CountValue > 0)
                                {
                                    yield return cGameManager.StartCoroutine(SellItem());
                                    // The bound is read again after the sale, and the sell loop
                                    // ends.
                                    max = m_Item.Count;
                                    m_ExitOk = true;
                                }
                            }
                            else
                            {
                                // 初期化残しているためキャンセルされたら表示だけ戻す
                                m_RqApply = true;
                            }
                        }
                        break;

                    #endregion

                    #region Others

                    case ePhase.Add:
                        m_Phase = ePhase.None;
                        m_CountValue++;

                        // For example, with max 4 and a count of 4, Add makes 5, which is clamped
                        // back to 4.
                        if (m_CountValue > max)
                        {
                            m_CountValue = max;
                        }
                        m_RqApply = true;
                        break;

                    case ePhase.Dec:
                        m_Phase = ePhase.None;
                        m_CountValue--;

                        if (m_CountValue < 0)
                        {
                            m_CountValue = 0;
                        }
                        m_RqApply = true;
                        break;

                    case ePhase.Max:
                        m_Phase = ePhase.None;
                        m_CountValue = max;
                        m_RqApply = true;
                        break;

                    case ePhase.Clear:
                        m_Phase = ePhase.None;
                        m_CountValue = min;
                        m_RqApply = true;
                        break;

                    #endregion
                }

                // Clamped every frame as well, which covers a max lowered after a sale.
                if (m_CountValue > max)
                {
                    m_CountValue = max;
                }

                yield return null;
            }
        }

        public cPrefabControllerHomeUIItemDetail Detail
        {
            set { m_Detail = value; }
        }

        /// <summary>
        /// Shows the chosen count, "/" plus the owned count, and the total price. For example, 3 ×
        /// 120 gives 360. The Sell button is Enable for a positive count and TapBuzzer at zero. The
        /// parent detail is then told to refresh its labels too.
        /// </summary>
        private void Apply()
        {
            if (m_Item == null)
            {
                return;
            }

            // 数値

            int myNum = m_Item.Count;
            m_Count.text = m_CountValue.ToString();
            m_CountMax.text = "/" + myNum.ToString();
            m_MoneyCount.text = (m_CountValue * m_Item.SellPrice).ToString();
            if (m_CountValue > 0)
            {
                m_Sell.Mode = eBtnInputMode.Enable;
            }
            else
            {
                m_Sell.Mode = eBtnInputMode.TapBuzzer;
            }

            if (m_Detail != null)
            {
                m_Detail.ReqApply = true;
            }

            m_RqApply = false;
        }

        

        /// <summary>
        /// Sends the sale with the current count. Only a SUCCESS response shows the result dialog,
        /// plays the sound and possibly runs the skill cut-in, then waits for the dialog to close.
        /// In every case the count is then reset to 0 and a redraw is requested.
        /// </summary>
        private IEnumerator SellItem()
        {
            cGameServer server = GameManager.ParamManager.GameServer;
            yield return cGameManager.StartCoroutine(server.sellItem(m_Item, m_CountValue));

            if( GameManager.ParamManager.GameServer.ResponseCode == eResponseCode.SUCCESS )
            {
                GenericUI.ShowOkDialog( Text.Get("CommonItemSellResultTitle"),
                                        string.Format(Text.Get("CommonItemSellResult"),
                                        m_Item.Name, m_CountValue, server.MoneyIncome) );
                SoundManager.PlaySE("se395");

                if( server.KunoichiSkill != null )
                {
                    yield return cGameManager.StartCoroutine( cPrefabControllerHomeUIKunoichiSkillCutIn.Execute( ParentScene, server.KunoichiSkill, eKunoichiSkill.No005 ) );
                }

                while( GenericUI.IsShowDialog )
                {
                    yield return null;
                }
            }

            m_CountValue = 0;
            m_RqApply = true;
        }

        /// <summary>
        /// Reset to false at the start of each Execute.
        /// </summary>
        public bool Cancel
        {
            get { return m_CancelPress; }
        }

        /// <summary>
        /// Polled by the detail's checkButton so a completed sale also closes the detail.
        /// </summary>
        public bool ExitOK
        {
            get { return m_ExitOk; }
        }

        private cItem m_Item;
        private cPrefabControllerHomeUIItemDetail m_Detail;

        private int m_CountValue;
        private UILabel m_Count;
        private UILabel m_CountMax;
        private UILabel m_MoneyCount;

        private cMbUIControlButton m_Sell;

        private cMbUIControlButton m_Dec;
        private cMbUIControlButton m_Add;
        private cMbUIControlButton m_Max;
        private cMbUIControlButton m_Clear;

        private ePhase m_Phase;
        private bool m_RqApply;
        private bool m_ExitOk;
        private bool m_CancelPress;
    }
}
