/*
 * Runs the dialog that asks whether to spend gems to continue a quest and, when the player
 * accepts, reports the continue to the server. create instantiates the prefab, sets the tap
 * blocker and builds the reward thumbnails. execute then drives a phase loop from Confirm through
 * NoContinue, Buy or OK until Exit. Update copies the four buttons' release states into press
 * flags each frame, and execute reads them after each yield. Result ends true only after the
 * player accepts and, when field data exists, the server answers OK. In tower mode execute returns
 * at once with Result false.
 */
namespace Samurai.App.Common
{
    using System.Collections;
    using Samurai.Network;
    using Samurai.UI;
    using Samurai.App.Battle;
    using UnityEngine;
    using System;
    using  System.Collections.Generic;

    /// <summary>
    /// 続けるか問い合わせる.
    /// </summary>
    public class cPrefabControllerCommonUIContinue : aPrefabController
    {
        /// <summary>
        /// フェーズ.
        /// </summary>
        private enum ePhase
        {
            /// <summary>
            /// 確認.
            /// </summary>
            Confirm,
            /// <summary>
            /// 戦わない.
            /// </summary>
            NoContinue,
            /// <summary>
            /// 購入.
            /// </summary>
            Buy,
            /// <summary>
            /// OK.
            /// </summary>
            OK,
            /// <summary>
            /// 終了.
            /// </summary>
            Exit
        }

        private cMbUIControlButton m_YesButton;
        private cMbUIControlButton m_NoButton;
        private cMbUIControlButton m_BuyButton;
        private cMbUIControlButton m_CancelButton;

        private GameObject m_ContinueButtonObj;
        private GameObject m_BuyGemButtonObj;

        private GameObject m_Text1;
        private GameObject m_Text2;
        private UILabel m_MainText;
        private UILabel m_Title;

        private UISprite m_Blocker;

        private GameObject m_Caution;

        private GameObject m_GemObj;
        private UILabel m_Gem;
        private UILabel m_Cost;

        private cMbUICommonQuestMenuReward m_mbReward;

        /// <summary>
        /// Per-frame button states written by Update and read by the loops in execute.
        /// </summary>
        private bool m_YesPress = false;
        private bool m_NoPress = false;
        private bool m_BuyPress = false;
        private bool m_CancelPress = false;

        private bool m_Result = false;
        /// <summary>
        /// True from the start of execute until it finishes, including the server call and the
        /// reward cleanup.
        /// </summary>
        private bool m_Executing = false;

        /// <summary>
        /// Set by the constructor; makes execute return at once without showing anything.
        /// </summary>
        private bool m_isTower = false;

        private cPlayer m_Player;
        /// <summary>
        /// Run once in addContinueFavor after an accepted continue. The constructor gives it an
        /// empty default, so it can be invoked without a null check.
        /// </summary>
        public Action continueCallback { get; set; } 

        private static Action dun;
        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="parentScene">親シーン.</param>
        public cPrefabControllerCommonUIContinue(aSceneController parentScene, bool isTower = false)
            : base(parentScene)
        {
            // Player captured at construction. Its Gem count is read each time the Confirm phase
            // is entered, so gems bought in the shop are seen on return.
            this.m_Player = GameManager.ParamManager.Player;
            this.m_isTower = isTower;
            continueCallback = ()=>{ return; };
        }

        /// <summary>
        /// 結果.
        /// </summary>
        public bool Result
        {
            get
            {
                return this.m_Result;
            }
        }

        /// <summary>
        /// 実行中ですか.
        /// </summary>
        public bool IsExecuting
        {
            get
            {
                return this.m_Executing;
            }
        }

        /// <summary>
        /// 作成.
        /// </summary>
        /// <returns>コルーチン.</returns>
        public IEnumerator create(bool isBattle = false)
        {
            var rm = this.ParentScene.ResourceManager;

            cAssetBundle ab = rm.Load("UI/Common/UIContinue");
            while (ab.IsLoading == true) yield return null;
            rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over);
            ab.Unload();

            // m_Blocker is assigned in Awake, so this line relies on the prefab instantiated just
            // above. In battle the blocker is switched off.
            this.m_Blocker.enabled = !isBattle; // trueで全面タップ不可

            while( this.IsInitialize == false ) yield return null;
            // The reward component comes from Awake, so the reward prefabs are built only after
            // initialization finishes; the next line then waits for their own initialization.
            yield return this.m_mbReward.CreatePrefabs( this, eLayer.UI_Over );
            while( this.m_mbReward.IsInitialize == false ) yield return null;
        }

        /// <summary>
        /// 実行.
        /// </summary>
        /// <returns>コルーチン.</returns>
        public IEnumerator execute()
        {
            // Reset at the start so an earlier run's outcome is not reported.
            this.m_Executing = true;
            this.m_Result = false;

            while( this.IsInitialize == false ) yield return null;
            while( this.m_mbReward.IsInitialize == false ) yield return null;

            bool isPlayedPleaseContinueVoice = false;
            // Tower mode returns before the thumbnail manager starts, so FinishThumbManager is not
            // needed on this path.
            if (m_isTower)
            {
                m_Executing = false;
                m_Result = false;
                yield break;
            }
            // Started without waiting for it; it is finished at the end of execute.
            cGameManager.StartCoroutine( this.m_mbReward.StartThumbManager() );

            var phase = cPrefabControllerCommonUIContinue.ePhase.Confirm;
            while( phase != cPrefabControllerCommonUIContinue.ePhase.Exit )
            {
                // Yields one frame before each phase so Update can refresh the press flags.
                yield return null;

                switch( phase )
                {
                    case ePhase.Confirm:
                    {
                        // The cost is read each time Confirm is entered, along with the player's
                        // gems below.
                        var cost = this.ParamManager.ManagementData.getGemCost(m_isTower?"ContinueTower":"ContinueQuest");

                        this.changeText( true );

                        this.m_Title.text = Text.Get("CommonContinueTitle");
                        this.m_Cost.text = cost.ToString();

                        // The player is short when gems are below the cost. With 3 gems and a cost
                        // of 5, the continue button is swapped for the buy button, the caution
                        // shows and the gem label uses the shortage text. With 5 gems and a cost
                        // of 5, the player can continue.
                        bool is_shortage = this.m_Player.Gem < cost;
                        CSTransform.SetSafeActive(this.m_ContinueButtonObj, !is_shortage);
                        CSTransform.SetSafeActive(this.m_BuyGemButtonObj, is_shortage);
                        CSTransform.SetSafeActive(this.m_Caution, is_shortage);
                        this.m_Gem.text = (is_shortage == false) ? this.m_Player.Gem.ToString() : string.Format(Text.Get("CommonContinueShotage"), this.m_Player.Gem);

                        this.Show();

                        // The request voice plays only on the first Confirm of this execute, not
                        // after returning from the shop or the abandon question. For example, ID 7
                        // formats as VO_KUNOICHI_007.
                        if (isPlayedPleaseContinueVoice == false)
                        {
                            SoundManager.PlayVoice(string.Format("VO_KUNOICHI_{0:000}", (int)this.m_Player.Kunoichi.ID), Constants.KUNOICHI_VOICE_REQUEST_CONTINUE);
                            isPlayedPleaseContinueVoice = true;
                        }
                        while( true )
                        {
                            yield return null;

                            // A tapped reward thumbnail opens its item info popup and the loop
                            // keeps waiting; buttons are checked only when no thumbnail is
                            // pressed.
                            if( this.m_mbReward.PressThumb >= 0 )
                            {
                                yield return cPrefabControllerCommonUIItemInfoPopup.ExecItemThumbInfoPopup( this.m_mbReward.Thumb[this.m_mbReward.PressThumb], eLayer.UI_Over, false );
                                continue;
                            }
                            
                            // Checked in the order Yes, then No or Cancel, then Buy, so the first
                            // true flag in a frame wins.
                            if( this.m_YesPress == true )
                            {
                                SoundManager.PlaySE("se019");
                                phase = cPrefabControllerCommonUIContinue.ePhase.OK;
                                break;
                            }

                            if( this.m_NoPress == true || this.m_CancelPress )
                            {
                                phase = cPrefabControllerCommonUIContinue.ePhase.NoContinue;
                                break;
                            }

                            if( this.m_BuyPress == true )
                            {
                                phase = cPrefabControllerCommonUIContinue.ePhase.Buy;
                                break;
                            }
                        }

                        // Waits for the hide to finish, then restores the default button layout,
                        // so the next Confirm starts from it before recomputing the shortage.
                        this.Hide();
                        while( this.IsPlaying == true ) yield return null;

                        CSTransform.SetSafeActive(this.m_ContinueButtonObj, true);
                        CSTransform.SetSafeActive(this.m_BuyGemButtonObj, false);
                        CSTransform.SetSafeActive(this.m_Caution, false);
                    }
                    break;

                    // Asks the player to confirm giving up; only Yes and No are checked here, not
                    // Cancel.
                    case ePhase.NoContinue:
                    {
                        this.changeText( false );

                        this.m_Title.text = Text.Get("CommonAbandonTitle");
                        this.m_MainText.text = Text.Get("CommonAbandonMain_1_13_0");

                        this.Show();

                        while( true )
                        {
                            yield return null;

                            // Yes confirms abandoning and exits with Result still false.
                            if( this.m_YesPress == true )
                            {
                                SoundManager.PlaySE("se001");
                                phase = cPrefabControllerCommonUIContinue.ePhase.Exit;
                                break;
                            }

                            // No returns to Confirm, which rebuilds the continue text and prices.
                            if( this.m_NoPress == true )
                            {
                                phase = cPrefabControllerCommonUIContinue.ePhase.Confirm;
                                break;
                            }
                        }

                        this.Hide();
                        while( this.IsPlaying == true ) yield return null;
                    }
                    break;

                    case ePhase.Buy:
                    {
                        // After the shop closes, Confirm runs again and re-reads the gems and the
                        // cost.
                        yield return cGameManager.StartCoroutine( this.buyGem() );
                        while( this.IsPlaying == true ) yield return null;
                        phase = cPrefabControllerCommonUIContinue.ePhase.Confirm;
                    }
                    break;

                    case ePhase.OK:
                    {
                        // Only this phase sets Result; the server check below can set it back to
                        // false.
                        this.m_Result = true;
                        phase = cPrefabControllerCommonUIContinue.ePhase.Exit;
                    }
                    break;
                }
            }

            if( this.m_Result == true )
            {
                // Without field data no server call is made, and the continue is applied locally.
                bool isResponse = true;
                var serv = GameManager.ParamManager.GameServer;
                if( GameManager.ParamManager.FieldData != null )
                {
                    yield return cGameManager.StartCoroutine( serv.continueQuest( GameManager.ParamManager.FieldData ) );
                    // The callback and m_Player.Continue() run only when the server accepts the
                    // continue. On failure Result is set to false.
                    isResponse = (serv.ResponseCode == eApiResponseCode.OK);
                    this.m_Result = isResponse;
                }

                if( isResponse == true )
                {
                    this.addContinueFavor();
                }
            }

            // Pairs with the StartThumbManager call above and runs whatever the result.
            yield return this.m_mbReward.FinishThumbManager();

            // Cleared last, so callers polling IsExecuting see Result in its final state.
            this.m_Executing = false;
        }

        /// <summary>
        /// Opens the gem shop and waits until its Run coroutine ends; the next Confirm phase picks
        /// up any gems gained.
        /// </summary>
        private IEnumerator buyGem()
        {
            //-----------------------------------
            // 購入ショップ
            //-----------------------------------
            cPrefabControllerCommonUIGemShop GemShop = new cPrefabControllerCommonUIGemShop(ParentScene);
            yield return cGameManager.StartCoroutine(GemShop.Run());
        }

        /// <summary>
        /// Invokes the caller's callback before telling the player object about the continue.
        /// </summary>
        void addContinueFavor()
        {
            continueCallback();
            m_Player.Continue();
        }

        /// <summary>
        /// Awake.
        /// </summary>
        public override void Awake()
        {
            var indexer = this.Object.GetComponent<cMbUIControlIndexer>();
            this.m_YesButton = indexer.getComponent<cMbUIControlButton>("YesButton");
            this.m_NoButton = indexer.getComponent<cMbUIControlButton>("NoButton");
            this.m_BuyButton = indexer.getComponent<cMbUIControlButton>("BuyButton");
            this.m_CancelButton = indexer.getComponent<cMbUIControlButton>("CancelButton");

            this.m_ContinueButtonObj = indexer.getGameObject("ContinueButtonObj");
            this.m_BuyGemButtonObj = indexer.getGameObject("BuyGemButtonObj");

            this.m_Text1 = indexer.getGameObject("Text1");
            this.m_Text2 = indexer.getGameObject("Text2");
            this.m_MainText = indexer.getComponent<UILabel>("MainText");
            this.m_Title = indexer.getComponent<UILabel>("Title/Title");

            this.m_Blocker = indexer.getComponent<UISprite>("Blocker");

            this.m_GemObj = indexer.getGameObject("GemObj");
            this.m_Gem = indexer.getComponent<UILabel>("Gem");
            this.m_Cost = indexer.getComponent<UILabel>("Cost");

            this.m_Caution = indexer.getGameObject("Caution");

            // Reward list shown with the continue text; changeText toggles it.
            this.m_mbReward = indexer.getComponent<cMbUICommonQuestMenuReward>( "mbReward" );

            this.ShowInit();
        }

        /// <summary>
        /// Start.
        /// </summary>
        public override void Start()
        {
            this.InitializeEnd();
        }

        /// <summary>
        /// Update.
        /// </summary>
        public override void Update()
        {
            // Before initialization, or while IsPlaying is true, the press flags keep their last
            // values.
            if (this.IsInitialize == false) return;
            if (this.IsPlaying == true) return;

            // Each flag is true only on a frame where its button reports Release.
            this.m_YesPress = this.m_YesButton.State == eBtnState.Release;
            this.m_NoPress = this.m_NoButton.State == eBtnState.Release;
            this.m_BuyPress = this.m_BuyButton.State == eBtnState.Release;
            this.m_CancelPress = this.m_CancelButton.State == eBtnState.Release;
        }

        /// <summary>
        /// true shows the continue layout: both texts, the gem display and the reward list, with
        /// the main text hidden. false shows only the main text, for the abandon question.
        /// </summary>
        private void changeText( bool flag )
        {
            CSTransform.SetSafeActive(this.m_Text1, flag);
            CSTransform.SetSafeActive(this.m_Text2, flag);

            CSTransform.SetSafeActive(this.m_GemObj, flag);
            CSTransform.SetSafeActive(this.m_mbReward.gameObject, flag);

            CSTransform.SetSafeActive(this.m_MainText.gameObject, !flag);
        }
    }

}
