/*
 * Shows the AP-shortage dialog and carries out the chosen action. ExecStaminaShortageDlg creates
 * the controller, loads and instantiates its prefab in Create, waits for initialization, and then
 * calls SetUp before execute, because SetUp needs the widgets that Awake binds. SetUp chooses
 * between a cure layout and a not-enough layout from the caller's max-AP flag, and within the cure
 * layout it shows either Cure or Buy depending on gems held versus the ChargeAp cost. execute
 * polls the buttons once per frame until Close, Cancel or Cure is pressed. Buy opens the gem shop
 * and re-runs SetUp, and Cure asks the server to refill AP and then shows a result dialog.
 */
using Samurai.App.Common;
using Samurai.Network;
using Samurai.UI;
using System.Collections;
using UnityEngine;

namespace Samurai.App.Home
{
    // AP不足のダイアログ
    public class cPrefabControllerHomeUIQuestStaminaShortageDlg : aPrefabController
    {
        /// <summary>
        /// Container objects whose visibility SetUp switches; the matching button components below
        /// are what the Press properties read.
        /// </summary>
        private GameObject m_CloseButtonObj = null;
        private GameObject m_CancelButtonObj = null;
        private GameObject m_CureButtonObj = null;
        private GameObject m_BuyButtonObj = null;

        private cMbUIControlButton m_CloseButton = null; // 閉じるボタン
        private cMbUIControlButton m_CancelButton = null; // No
        private cMbUIControlButton m_CureButton = null;   // Yes
        private cMbUIControlButton m_BuyButton = null;    // 購入

        private GameObject m_MainText;
        private GameObject m_MainText_NotEnough;

        private GameObject m_Caution;
        private UILabel m_GemCost;//  消費ジェム
        private UILabel m_Gem;    // 持っているジェム

        /// <summary>
        /// Passed in by the caller; true selects the cure or buy layout, false shows only the
        /// not-enough text and a Close button.
        /// </summary>
        private bool m_isEnough_MaxAP;

        //-----------------------------------------------

        public cPrefabControllerHomeUIQuestStaminaShortageDlg(aSceneController parentScene)
            : base(parentScene)
        {
        }

        //-----------------------------------------------
        // ボタンの入力状況取得関数

        private bool PressClose
        {
            get
            {
                // A button counts as pressed on the frame its state is Release.
                return (m_CloseButton.State == eBtnState.Release);
            }
        }

        private bool PressCancel
        {
            get
            {
                return (m_CancelButton.State == eBtnState.Release);
            }
        }

        private bool PressCure
        {
            get
            {
                return (m_CureButton.State == eBtnState.Release);
            }
        }
        private bool PressBuy
        {
            get
            {
                return (m_BuyButton.State == eBtnState.Release);
            }
        }

        //-----------------------------------------------
        // 生成する

        public IEnumerator Create(bool isEnough_MaxAP)
        {
            //  最大APがあるかどうかを取得しておく
            m_isEnough_MaxAP = isEnough_MaxAP;

            cResourceManager rm = ParentScene.ResourceManager;
            // Waits frame by frame until the bundle finishes loading, then instantiates the prefab
            // on the UI_Over layer.
            cAssetBundle ab = rm.Load("UI/Home/UIQuestStaminaShortageDlg");
            while (ab.IsLoading)
            {
                yield return null;

            }

            rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over);
            ab.Unload(false);
        }

        //----------------------------------------------
        // セットアップ
        public void SetUp()
        {
            //  持っているジェム
            int mygem = GameManager.ParamManager.Player.Gem;

            // Gem cost of a full AP charge, read from management data.
            int needgem = ParamManager.ManagementData.getGemCost("ChargeAp"); 

            // Example: holding 3 gems against a cost of 5 makes this true, so Buy and the caution
            // appear, Cure is hidden and the held count is coloured.
            bool isShortage_Gem = mygem < needgem;
            //  表示物の見え方を決める
            CSTransform.SetSafeActive(m_MainText, m_isEnough_MaxAP);
            CSTransform.SetSafeActive(m_CancelButtonObj, m_isEnough_MaxAP);
            // With enough max AP, exactly one of Cure or Buy is visible, depending on the gem
            // shortage.
            CSTransform.SetSafeActive(m_CureButtonObj, m_isEnough_MaxAP && (!isShortage_Gem));
            CSTransform.SetSafeActive(m_BuyButtonObj, m_isEnough_MaxAP && isShortage_Gem);

            // The not-enough layout shows only its text and the Close button.
            CSTransform.SetSafeActive(m_MainText_NotEnough, !m_isEnough_MaxAP);
            CSTransform.SetSafeActive(m_CloseButtonObj, !m_isEnough_MaxAP);

            if (m_isEnough_MaxAP)
            {
                CSTransform.SetSafeActive(m_Caution, isShortage_Gem);
                m_GemCost.text = needgem.ToString();
                // The NGUI colour prefix highlights the held gem count only when it is short.
                m_Gem.text = isShortage_Gem ? "[ff209b]" + mygem.ToString() : mygem.ToString();
            }
        }

        //-----------------------------------------------
        // AP全回復処理
        private IEnumerator ExecFullCureAP()
        {
            // Waits until the server's ChargeAp coroutine completes.
            cGameServer server = GameManager.ParamManager.GameServer;
            //サーバにAP全回復を依頼
            yield return cGameManager.StartCoroutine(server.ChargeAp());
        }

        //----------------------------------------------
        // ジェム購入
        private IEnumerator buyGem()
        {
            cPrefabControllerCommonUIGemShop GemShop = new cPrefabControllerCommonUIGemShop(ParentScene);
            // Runs the gem shop to completion before control returns to the dialog loop.
            yield return cGameManager.StartCoroutine(GemShop.Run());
        }

        //-----------------------------------------------
        // 処理
        public IEnumerator execute()
        {
            Show();
            SoundManager.PlaySE("se009");
            bool is_yes = false;
            while (true)
            {
                // Yields before each check, so input is read from the next frame onward.
                yield return 0;

                // Close and Cancel give the same result: the dialog closes with no action.
                if (PressClose || PressCancel)
                {
                    break;
                }
                else if (PressCure)
                {
                    is_yes = true;
                    break;
                }
                else if (PressBuy)
                {
                    //ジェム購入に行くよ
                    yield return cGameManager.StartCoroutine(buyGem());
                    // Recomputes the layout after shopping, so if enough gems were bought, Cure
                    // replaces Buy.
                    SetUp();
                }
            }

            if (is_yes)
            {
                Hide();
                yield return cGameManager.StartCoroutine(ExecFullCureAP());
                // Waits for the hide animation to finish before showing the result dialog.
                while (this.IsPlaying)
                {
                    yield return 0;
                }

                GenericUI.ShowCommonDialog(Text.Get("HomeQuestApShortageDlgResult1"),
                    Text.Get("HomeQuestApShortageDlgResult2"), 3, false);
                SoundManager.PlaySE("se018");
                // Blocks until the player dismisses the result dialog.
                while (GenericUI.IsShowDialog)
                {
                    yield return null;
                }
            }
            else
            {
                Hide();

                while (this.IsPlaying)
                {
                    yield return 0;
                }
            }
        }

        //-----------------------------------------------
        // Unityイベント

        public override void Awake()
        {
            cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();

            m_CloseButtonObj = indexer.getGameObject("CloseButtonObj");
            m_CancelButtonObj = indexer.getGameObject("CancelButtonObj");
            m_CureButtonObj = indexer.getGameObject("CureButtonObj");
            m_BuyButtonObj = indexer.getGameObject("BuyButtonObj");

            m_CloseButton = indexer.getGameObject("CloseButton").GetComponent<cMbUIControlButton>();
            m_CancelButton = indexer.getGameObject("CancelButton").GetComponent<cMbUIControlButton>();
            m_CureButton = indexer.getGameObject("CureButton").GetComponent<cMbUIControlButton>();
            m_BuyButton = indexer.getGameObject("BuyButton").GetComponent<cMbUIControlButton>();
            m_MainText = indexer.getGameObject("main_cure");
            m_MainText_NotEnough = indexer.getGameObject("main_not_enough");
            m_Caution = indexer.getGameObject("Caution");
            m_GemCost = indexer.getGameObject("Cost").GetComponent<UILabel>();
            m_Gem = indexer.getGameObject("Gem").GetComponent<UILabel>();
            
            this.ShowInit();
        }

        //-----------------------------------------------

        public override void Start()
        {
            this.InitializeEnd();
        }

        //-----------------------------------------------

        public override void Update()
        {
            if (!this.IsInitialize)
            {
                return;
            }

            // Update only runs the guards; all input is handled inside execute.
            if( this.IsPlaying)
            {
                return;
            }
        }

        //-----------------------------------------------
        // 呼び出し側

        public static IEnumerator ExecStaminaShortageDlg(aSceneController parent_scene, bool isEnough_MaxAP)
        {
            cPrefabControllerHomeUIQuestStaminaShortageDlg dialog = new cPrefabControllerHomeUIQuestStaminaShortageDlg(parent_scene);

            yield return cGameManager.StartCoroutine(dialog.Create(isEnough_MaxAP));

            // SetUp must wait until Awake and Start have run, because it uses the widgets bound in
            // Awake.
            while (!dialog.IsInitialize)
            {
                yield return null;
            }
            //  実行
            dialog.SetUp();
            yield return cGameManager.StartCoroutine(dialog.execute());
            


            // Destroyed only after execute returns, so each call builds and disposes of its own
            // dialog.
            dialog.Destroy(true);
        }
    }
}
