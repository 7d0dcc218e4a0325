/*
 * Runs a wave-mode quest. Load shows the loading screen, makes sure the UI_Over root exists and
 * creates a cFieldWaveMain. Exec loads field data if needed, runs the wave logic once and turns
 * the outcome into Battle or Exit; the scene is destroyed on the next pass, which ends the loop.
 * Afterwards it starts a solo wave battle, aborts on a DLC version mismatch, or returns to the
 * quest caller, FieldResult or the home scene. Every path except the battle closes the loading
 * screen.
 */
using UnityEngine;
using System.Collections;
using Samurai.App;
using Samurai.App.Common;
using Samurai.App.Home;

namespace Samurai
{
    namespace App
    {
		namespace Field
		{
	        /// <summary>
	        /// クエストシーンの渦巻き .
	        /// </summary>
	        public class cSceneControllerFieldWaveMain : aSceneController
	        {
	            /// <summary>
				/// 展開フェーズ
				/// </summary>
				public enum ePhase
				{
					Continue = 0,
					
					Quest,
					Battle,
					Exit,
				}
				
	//====================================================================================================
	//== メンバ変数
	//====================================================================================================
	            /// <summary>
	            /// 展開フェーズ
	            /// </summary>
	            ePhase	m_CurrentPhase = ePhase.Quest;
	            
	            cFieldWaveMain m_Main = null;
	
	            
	//====================================================================================================
	//== メソッド　コンストラクタ・デストラクタ
	//====================================================================================================
	            /// <summary>
	            /// コンストラクタ .
	            /// </summary>
	            public cSceneControllerFieldWaveMain() : base()
	            {
	            }
	
	//====================================================================================================
	//== メソッド　MonoBehaviour継承
	//====================================================================================================
   
				public override void Awake()
				{
					base.Awake();
				}
	
	            /// <summary>
	            /// 更新.
	            /// </summary>
	            public override void Update()
	            {
	                if ( !ExecWait ) { return; }

	                base.Update();
	            }
	
	//====================================================================================================
	//== メソッド　内部処理
	//====================================================================================================
	
	            /// <summary>
	            ///   ロード
	            /// </summary>
	            public override System.Collections.IEnumerator Load()
	            {
		            // The loading screen stays open until Exec picks the next scene.
		            GenericUI.ShowLoading(true);

		            // ロード待ち
		            while (!LoadWait)
		            {
		                yield return null;
		            }
					
					// The UI_Over root is created only when missing, and Load waits for it before
					// finishing.
					if(cUtility.GetRoot(eLayer.UI_Over, true) == null)
					{
					    yield return cGameManager.StartCoroutine(cUtility.CreateRoot(eLayer.UI_Over));
					}
		
		            // メインを生成するスクリプトを作成
		            m_Main = new cFieldWaveMain(this);
	
		            // ローディング完了
		            LoadEnd();
	            }
	
	            /// <summary>
	            /// 実行
	            /// </summary>
	            public override System.Collections.IEnumerator Exec()
	            {
		            while (!ExecWait)
		            {
		                yield return null;
		            }
		
		            while (IsFirstShowWait())
		            {
		                yield return null;
		            }
		            
		            cGameParamManager pm = GameManager.ParamManager;

					// Only the Normal game phase initializes the deck and loads field data. Data
					// is loaded only when absent or for another field, e.g. stored ID 3 with
					// FieldID 5 triggers a load.
					if (pm.Player.GamePhase == ePlayerGamePhase.Normal) {
						pm.Player.Deck.initializeParam(true);

						if (pm.FieldData == null || pm.FieldData.ID != pm.FieldID) {
							yield return cGameManager.StartCoroutine(pm.loadFieldData(pm.FieldID));
						}
					}
		
		            while (!IsDestroy)
		            {
		                switch (m_CurrentPhase)
		                {
		                    case ePhase.Quest:
		                        // A quest start error takes priority over clear and encounter; any
		                        // outcome other than an encounter exits.
		                        yield return cGameManager.StartCoroutine(m_Main.execute());

								// クエスト受注チェック
								if(m_Main.StartQuestError)
								{
									m_CurrentPhase = ePhase.Exit;
								}
								else if (m_Main.checkClear())
		                        {
		                            m_CurrentPhase = ePhase.Exit;
		                        }
		                        else if (m_Main.checkEncount())
		                        {
		                            m_CurrentPhase = ePhase.Battle;
		                        }
		                        else
		                        {
		                            m_CurrentPhase = ePhase.Exit;
		                        }
		                        break;
		
		                    // Battle and Exit both destroy the scene, which ends the loop at its
		                    // next check; m_CurrentPhase keeps the outcome for the code after the
		                    // loop.
		                    case ePhase.Battle:
		                        Destroy();
		                        break;
		
		                    default:
		                        Destroy();
		                        break;
		                }
		
		                yield return null;
		            }
		
		            while (IsLastHideWait())
		            {
		                yield return null;
		            }
		
                    // The battle is requested in solo mode with the Wave flag, through the
                    // overload that takes no scene mode.
                    if (m_CurrentPhase == ePhase.Battle)
                    {
                        // バトルへ
                        SceneManager.NextScene("BattleMain", new string[] { "Mode=SOLO", "Wave=true" } );
                    }
	                else
	                {
	         			// A DLC update closes the loading screen before showing the error dialog,
	         			// then aborts.
	         			if(m_Main.DlcUpdate)
						{
							GenericUI.ShowLoading(false);
							
							Network.cApiErrorHandler	errorhandler = new Network.cApiErrorHandler(Network.cApiErrorHandler.eErrorCode.DLCVersion, false);
							yield return cGameManager.StartCoroutine(errorhandler.ErrorDialog());
							
							cGameManager.Abort();
							yield break;
						}
						// クエスト受注エラー
						if (m_Main.StartQuestError) {
							// A home-side cache still loading is awaited before release. The quest
							// caller scene is then used with NeedRecovery set, or HomeMain when
							// there is no caller.
							if (cFieldAssetCacheFromHome.exists()) {
								cFieldAssetCacheFromHome	cacheHome = cFieldAssetCacheFromHome.get();
								
								while (cacheHome != null && (cacheHome.Cached && !cacheHome.loadEnd)) {
									yield return null;
								}
								
								cFieldAssetCacheFromHome.release();
							}

							cQuestEntryResultParam	result = ParamManager.QuestEntryResult;

							string	nextScene = result.GetCallerSceneName();
							
							if (string.IsNullOrEmpty(nextScene)) {
								nextScene = "HomeMain";
							}
							else {
								result.NeedRecovery = true;
							}

							SceneManager.NextScene(nextScene);
							GenericUI.ShowLoading(false);
						}
                        else if (m_Main.checkClear())
	                    {
	                        // A clear goes to FieldResult unless changeQuestSequence takes over.
	                        if (!cGameManager.GetInstance().ParamManager.changeQuestSequence())
	                        {
	                            SceneManager.NextScene("FieldResult");
	                        }
	       					
							GenericUI.ShowLoading(false);
	                    }
	                    else
	                    {
	                        // Any other exit clears the quest sequence and returns to the home
	                        // scene from the quest table.
	                        pm.clearQuestSequence();
							
							string	next = ParamManager.QuestTable.getHomeScene();
							
	                        GenericUI.ShowLoading(false);
	                        SceneManager.NextScene(next);
	                    }
	                }
	            }
	
	            /// <summary>
	            /// 表示開始待機
	            /// </summary>
	            protected override bool IsFirstShowWait()
	            {
	                // Both waits return false, so Exec never pauses for show or hide animations
	                // here.
	                return false;
	            }
	
	            /// <summary>
	            /// 非表示終了待機
	            /// </summary>
	            protected override bool IsLastHideWait()
	            {
	                return false;
	            }
	        }
	    }
    }
}
