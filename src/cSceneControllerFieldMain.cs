/*
 * Drives the quest field scene. Load shows a tips-and-download screen, or a plain loading screen
 * when returning from BattleMain, then loads field data and battle resources, creates the field UI
 * controller and its sound cue sheets, and advances the download bar in stages. Exec either
 * preloads the battle scene once in high-spec mode or runs a phase loop: show the field, run its
 * logic, and pick the next phase from the clear, encounter or jump checks. When the loop ends, an
 * encounter switches additively to BattleMain. Otherwise DestroyOnBackground releases field
 * resources and the scene routes to the result, home or event-demo flow. m_Main and m_CurrentPhase
 * carry state across these stages.
 */
using UnityEngine;
using System;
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
			/// クエスト画面
 			/// </summary>
			public class cSceneControllerFieldMain : aSceneController
			{
	            /// <summary>
				/// 展開フェーズ
				/// </summary>
				public enum ePhase
				{
					Continue = 0,
					
					Viewer,
					Quest,
					MemoryCheckField,
					MemoryCheckLoadCache,
					Result,
					Battle,
					Home,
					Jump,
					EventDemo,
					Exit,
				}
				
				/// <summary>
				/// Initialized to Quest and set back to Quest by Reload. Load builds a viewer-mode
				/// field UI only when this is Viewer, and Exec's loop switches on it.
				/// </summary>
				ePhase	m_CurrentPhase = ePhase.Quest;
	            
	            cPrefabControllerFieldUIMain m_Main = null;
	
				private const string SoundField = "Field";
				private const string SoundTutorial = "VO_TUTORIAL";
	            /// <summary>
	            /// Format for the kunoichi voice cue sheet; the ID is zero-padded to three digits,
	            /// so ID 7 yields "VO_KUNOICHI_007".
	            /// </summary>
	            private const string SoundKunoichi = "VO_KUNOICHI_{0:000}";
				
				/// <summary>
				/// デバッグ動作
				/// </summary>
	            private bool m_debugMode;
				/// <summary>
				/// くのいちボイス
				/// </summary>
                private string m_KunoichiVoice;
				/// <summary>
				/// バトルプリロード済み
				/// </summary>
				private bool m_battlePreloadEnded;

	            public cSceneControllerFieldMain() : base()
	            {
	            }
	
	
				public override void Awake()
				{
					base.Awake();
				}

				/// <summary>
				/// 更新
				/// </summary>
				public override void Update()
				{
					// Frame updates are held back until the base class reports ExecWait.
					if (!ExecWait) { return; }

					base.Update();
				}

				/// <summary>
				/// バトルをプリロードするか
				/// </summary>
				private bool isBattlePreload
				{
					// Reads the game manager's high-spec flag on every access. Load and Exec both
					// use it to choose between preloading the battle during field loading or
					// switching to it later.
					get {
						bool	preload = cGameManager.GetInstance().HighSpecMode;
						return preload;
					}
				}
	
				/// <summary>
	            /// 初期化
	            /// </summary>
	            public override System.Collections.IEnumerator Load()
	            {
					bool	battlePreload = cGameManager.GetInstance().HighSpecMode;
					
					cTutorialTable	tutorialTable  = GameManager.ParamManager.TutorialTable;
					
					// Coming back from BattleMain shows only the plain loading screen. Any other
					// source gets tips plus the download bar, whose first target is 0.05 normally
					// and 0.1 in high-spec mode.
					if (SceneManager.PreviousSceneName != "BattleMain") {
						GenericUI.ShowTips(true);

						float	preRate = !GameManager.HighSpecMode ? 0.05f : 0.1f;
						GenericUI.ShowDownload(true, preRate, true, 0.99f);
					}
					else {
						GenericUI.ShowLoading(true);
					}

					while (!LoadWait) {
						yield return null;
					}
	
					ArrayList corList = new ArrayList();
	
					cGameParamManager pm = GameManager.ParamManager;
					
					// Field data and battle resources are loaded only for the Normal and QuestDemo
					// game phases; other phases go straight to building the UI.
					if (!m_debugMode &&
						(pm.Player.GamePhase == ePlayerGamePhase.Normal ||
						 pm.Player.GamePhase == ePlayerGamePhase.QuestDemo))
	                {
	                    // Field data is fetched only when checkFieldData reports it missing; the
	                    // bar then jumps to 0.1.
	                    if (!pm.checkFieldData())
	                    {
	                        yield return cGameManager.StartCoroutine(pm.loadFieldData(pm.FieldID));
	                    }
					
						GenericUI.SetDownloadTargetRateDirectRise(0.1f);
					
					    pm.Player.Deck.initializeParam(true);					
						
						float rate = 0.1f;
						cResourceLoader loader = new cResourceLoader();
						// While the download bar is showing, each callback adds 0.2 / m. If it
						// fires m times with the same m, the target climbs from 0.1 to 0.3 (m = 4
						// gives four steps of 0.05). The fixed 0.3 set afterwards covers fewer
						// calls or a hidden bar.
						yield return cGameManager.StartCoroutine(loader.BattleLoad((int m) => {
							if (GenericUI.IsDownloadShow()) {
								rate += 0.2f / m;
								GenericUI.SetDownloadTargetRateDirectRise(rate);
							}
						}));

						GenericUI.SetDownloadTargetRateDirectRise(0.3f);
					}
				
	                // Only Viewer gives a single-viewer field UI; every other phase, including the
	                // initial Quest, builds one with no viewer.
	                switch (m_CurrentPhase)
	                {
	                    case ePhase.Viewer:
	                        m_Main = new cPrefabControllerFieldUIMain(this, cFieldLogic.eViewer.Single);
	                        break;
	
	                    case ePhase.Battle:
	                    default:
	                        m_Main = new cPrefabControllerFieldUIMain(this, cFieldLogic.eViewer.None);
	                        break;
	                }
	
					if (m_Main != null) {
		                // Failures while binding the field or queuing cue sheets are logged, and
		                // loading continues with whatever coroutines were already pooled.
		                try
		                {
		                    m_Main.loadFieldBinder();
		
			                if (cUtility.GetRoot(eLayer.UI_Over, true) == null) {
								cCoroutine.Pool(cUtility.CreateRoot(eLayer.UI_Over), corList, false);
							}
			
							// The cue sheets load in the same pooled batch as the UI_Over root;
							// DestroyOnBackground releases them again.
							cCoroutine.Pool(SoundManager.LoadCueSheet(SoundField), corList, false);
							m_KunoichiVoice = string.Format(SoundKunoichi, (int)GameManager.ParamManager.Player.Kunoichi.ID);
							cCoroutine.Pool(SoundManager.LoadCueSheet(m_KunoichiVoice), corList, false);
							// The tutorial cue sheet is loaded only during the first tutorial, and
							// only when it is not already present.
							if (tutorialTable.IsPlayingFirstTutorial && !SoundManager.HasCueSheet(SoundTutorial)) {
								cCoroutine.Pool(SoundManager.LoadCueSheet(SoundTutorial), corList, false);
							}
						}
						catch (System.Exception ex)
						{
						    Debug.LogException(ex);
						}
					}
					
					// Steps the pooled coroutines each frame until cCoroutine.Run reports that
					// none remain.
					while (cCoroutine.Run(corList, 50)) {
						yield return null;
					}
					
					// シーン遷移画面をフェードイン
					while (!GenericUI.IsInitialize) {
						yield return null;
					}
					
					// Fades to black once GenericUI is initialized, so Exec can later reveal the
					// field with its fade-in.
					GenericUI.FadeBlackOut();

					// Without preload, the create callback sets the target to 0.3 + 0.69 / mx, at
					// most 0.99 when mx = 1, matching the 0.99 passed to ShowDownload. With
					// preload it uses 0.19 / mx, topping out at 0.49 so BattlePreload can later
					// push the bar to 0.89. For mx = 3 the targets are 0.53 and about 0.363.
					float startRate = 0.3f;
					
					yield return cGameManager.StartCoroutine(m_Main.create(mx => {
						if (GenericUI.IsDownloadShow()) {
							if (!battlePreload) {
								float	tgtRate = startRate + (0.69f / mx);
								GenericUI.SetDownloadTargetRateDirectRise(tgtRate);
							}
							else {
								float	tgtRate = startRate + (0.19f / mx);
								GenericUI.SetDownloadTargetRateDirectRise(tgtRate);
							}
						}
					}, !battlePreload));
					
					// With preload the loading screen stays up, because BattlePreload closes it
					// once the battle scene is ready. Otherwise the screen Load opened is closed
					// here.
					if (isBattlePreload) {
						LoadEnd();
					}
					else {
						if (SceneManager.PreviousSceneName != "BattleMain") {
							GenericUI.ShowTips(false);
							GenericUI.ShowDownload(false, 1.0f, true, 0.99f);
						}
						else {
							GenericUI.ShowLoading(false);
						}
						
						LoadEnd();
					}
	            }

            	/// <summary>
            	/// Re-entry path: resets to Quest, fades to black and reloads the existing field UI
            	/// instead of creating one, so m_Main must already exist.
            	/// </summary>
            	public override System.Collections.IEnumerator Reload()
	            {
					m_CurrentPhase = ePhase.Quest;
					
					while (!GenericUI.IsInitialize) {
						yield return null;
					}

					GenericUI.FadeBlackOut();

					yield return cGameManager.StartCoroutine(m_Main.reload());
					LoadEnd();
	            }

				/// <summary>
				/// バトルプリロード
				/// </summary>
				/// <returns>関連コルーチン</returns>
				private IEnumerator BattlePreload()
				{
					// Waits for the field asset cache, sets the bar to 0.89, then preloads
					// BattleMain in solo or multi mode and waits while SceneManager.Preload stays
					// true.
					cFieldAssetCache	cache = cFieldAssetCache.get();
					
					while (!cache.loadProcessEnd) {
						yield return null;
					}

					GenericUI.SetDownloadTargetRateDirectRise(0.89f);

					// バトルロード
					SceneManager.NextScene("BattleMain", eSceneMode.Preload, new string[] { m_Main.IsMultiplay ? "Mode=MULTI" : "Mode=SOLO" });

					while (SceneManager.Preload) {
						yield return null;
					}

					if (SceneManager.PreviousSceneName != "BattleMain") {
						GenericUI.ShowTips(false);
						GenericUI.ShowDownload(false, 1.0f, true, 0.99f);
					}
					else {
						GenericUI.ShowLoading(false);
					}
					
					// With the battle preloaded, the loading screen is closed and FieldMain is
					// requested additively; Exec returns as soon as this coroutine ends.
					SceneManager.NextScene("FieldMain", eSceneMode.Additive);
				}

	            /// <summary>
	            /// 実行
	            /// </summary>
	            public override System.Collections.IEnumerator Exec()
	            {
					// クエスト受注チェック
					if (m_Main.StartQuestError) {
						// A failed quest start returns to the scene that requested the quest and
						// flags NeedRecovery, or goes to HomeMain when no caller is recorded. All
						// three loading screens are closed, since any of them may be open.
						cQuestEntryResultParam	result = ParamManager.QuestEntryResult;
						
						string	nextScene = result.GetCallerSceneName();

						if (string.IsNullOrEmpty(nextScene)) {
							nextScene = "HomeMain";
						}
						else {
							result.NeedRecovery = true;
						}

						GenericUI.ShowLoading(false);
						GenericUI.ShowTips(false);
						GenericUI.ShowDownload(false, 1.0f, true, 0.99f);
						SceneManager.NextScene(nextScene);
						
						if (cFieldAssetCacheFromHome.exists()) {
							cFieldAssetCacheFromHome	cacheHome = cFieldAssetCacheFromHome.get();
							
							// A home-side cache that has started caching is given time to finish,
							// so the release does not cut into a load in progress.
							while (cacheHome != null && (cacheHome.Cached && !cacheHome.loadEnd)) {
								yield return null;
							}
							
							cFieldAssetCacheFromHome.release();
						}

						yield break;
					}
                
                    cGameParamManager pm = GameManager.ParamManager;
					
					cGlobalAssetBundleBinder	gab = GameManager.GlobalAssetBundleBinder;
                
                    while (!ExecWait) {
                        yield return null;
                    }
                
                    while (!m_Main.IsInitialize) {
                        yield return null;
                    }
					
					// In high-spec mode only the first Exec preloads the battle, and that run ends
					// without entering the phase loop.
					if (isBattlePreload && !m_battlePreloadEnded) {
						m_battlePreloadEnded = true;
						
						yield return cGameManager.StartCoroutine(BattlePreload());
						yield break;
					}
				
	                bool loop = true;
	                while (loop)
	                {
	                    switch (m_CurrentPhase)
	                    {
	                        case ePhase.Quest:
	                        case ePhase.Viewer:
	                            m_Main.Show();

	                            // After Show, waits for the field UI's show animation, fades in
	                            // from black over one second, then restores the default fade
	                            // settings.
	                            while (IsFirstShowWait())
	                            {
	                                yield return null;
	                            }
	
	                            // フィールド画面をフェードイン
	                            GenericUI.SetFadeDuration(1.0f);
	                            GenericUI.FadeIn(0.0f);

	                            while (GenericUI.IsFadePlaying) {
	                                yield return null;
	                            }
								
								GenericUI.SetFadeDefaultProperty();
	
	                            yield return cGameManager.StartCoroutine(m_Main.FieldLogic.execute());
	
	                            // After the field logic finishes, clear takes priority over
	                            // encounter and encounter over jump; any other result also exits.
	                            if (m_Main.FieldLogic.checkClear())
	                            {
	                                m_CurrentPhase = ePhase.Exit;
	                            }
	                            else if (m_Main.FieldLogic.checkEncount())
	                            {
	                                m_CurrentPhase = ePhase.Battle;
	                            }
								else if (m_Main.FieldLogic.checkJump()) {
									m_CurrentPhase = ePhase.Jump;
								}
	                            else
	                            {
	                                m_CurrentPhase = ePhase.Exit;
	                            }
	                            
	                            m_Main.Hide();

	                            // Waits for the hide animation before the next phase runs.
	                            while (IsLastHideWait())
	                            {
	                                yield return null;
	                            }
	
	                            break;
	
	                        case ePhase.Result:
	                            // Forces a clear and returns to Quest, so the next pass runs the
	                            // field logic with ForceClear set.
	                            m_Main.FieldLogic.ForceClear = true;
	                            m_CurrentPhase = ePhase.Quest;
	                            break;
	
	                        case ePhase.Battle:
								// Waits for the field asset cache; Destroy is called there only
								// outside high-spec mode. The loop ends either way.
								yield return cGameManager.StartCoroutine(
									WaitAssetCacheLoading(gab));
								
	                            loop = false;
	                            break;
								
							case ePhase.Jump:
								// A jump that starts an event demo ends the loop with the player
								// in QuestDemo. Otherwise the field logic is rebuilt with false
								// and the loop returns to Quest; the game aborts if the rebuild
								// reports failure.
								if (checkEventDemo()) {
									m_CurrentPhase = ePhase.EventDemo;
									ParamManager.Player.GamePhase = ePlayerGamePhase.QuestDemo;
									yield return cGameManager.StartCoroutine(
										WaitAssetCacheLoading(gab));
									
									loop = false;
								}
								else {
									bool success = false;
									yield return cGameManager.StartCoroutine(
										m_Main.FieldLogic.create(
											false,
											(bool x) => {success = x;}));

									if (!success) {
										cGameManager.Abort(null);
									}
									
									m_CurrentPhase = ePhase.Quest;
								}
								
								break;
								
	                        default:
	                            Destroy();
	                            break;
	                    }
	
	                    // Any phase that destroyed the scene ends the loop; Battle and EventDemo
	                    // have already cleared the flag.
	                    if (loop)
	                    {
	                        loop = !IsDestroy;
	                    }
	
	                    yield return null;
	                }
					
					// フィールドからバトル画面へ
					if (m_CurrentPhase == ePhase.Battle) {
						SceneManager.NextScene("BattleMain", eSceneMode.Additive, new string[] { m_Main.IsMultiplay ? "Mode=MULTI" : "Mode=SOLO" });
						yield break;
					}
					
					yield return cGameManager.StartCoroutine(DestroyOnBackground());
					
					// A DLC version mismatch found by the field logic shows the error dialog and
					// aborts; field resources have already been released at this point.
					if (m_Main.FieldLogic.isDlcUpdate) {
						Network.cApiErrorHandler	errorhandler = new Network.cApiErrorHandler(Network.cApiErrorHandler.eErrorCode.DLCVersion, false);
						yield return cGameManager.StartCoroutine(errorhandler.ErrorDialog());
						
						cGameManager.Abort();
						yield break;
					}
					
					// フィールドイベントデモ中断時
					if (m_CurrentPhase == ePhase.EventDemo) {
						// An interrupted event demo continues the quest sequence, and falls back
						// to HomeMain only when changeQuestSequence returns false.
						if (!pm.changeQuestSequence()) {
							SceneManager.NextScene("HomeMain");
						}
						
						yield break;
					}
       
	                // A clear goes to FieldResult unless a follow-on quest sequence takes over. A
	                // portal exit always clears the sequence and goes to FieldResult. Any other
	                // end clears the sequence and returns to the home scene named by the quest
	                // table.
	                if (m_Main.FieldLogic.checkClear())
	                {
						if (!pm.changeQuestSequence()) {
		                    SceneManager.NextScene("FieldResult");
						}
	                }
	                else if (m_Main.FieldLogic.checkPortalExit())
	                {
	                    pm.clearQuestSequence();
	                    SceneManager.NextScene("FieldResult");
	                }
	                else
	                {
                        pm.clearQuestSequence();

						if (m_debugMode) {
							SceneManager.NextScene("TestFieldTest");
						}
						else {
							string	next = ParamManager.QuestTable.getHomeScene();
							
							SceneManager.NextScene(next);
						}
	                }
            	}
				
				/// <summary>
				/// アセットキャッシュローディング待機
				/// </summary>
				/// <param name="gab">Global asset bundle binder</param>
				private IEnumerator WaitAssetCacheLoading(cGlobalAssetBundleBinder gab)
				{
					// Blocks until the field asset cache finishes loading, then destroys the scene
					// only when the asset bundle binder is not in high-spec mode.
					cFieldAssetCache	cache = cFieldAssetCache.get();
					
					while (!cache.loadProcessEnd) {
						yield return null;
					}
					
					if (!gab.HighSpecMode) {
						Destroy();
					}
				}

	            /// <summary>
	            /// 表示開始待機
	            /// </summary>
	            protected override bool IsFirstShowWait()
	            {
	                // Both waits follow the field UI's playing state, so Exec pauses while its
	                // show or hide animation runs.
	                return m_Main.IsPlaying;
	            }
	
	            /// <summary>
	            /// 非表示終了待機
	            /// </summary>
	            protected override bool IsLastHideWait()
	            {
	                return m_Main.IsPlaying;
	            }

				/// <summary>
				/// バックグラウンドに回った時の処理
				/// </summary>
				/// <returns>The on background.</returns>
				public override System.Collections.IEnumerator DestroyOnBackground()
				{
		            // Releases the field controller first, then the sound cue sheets, then both
		            // asset caches; the tutorial cue sheet is kept while the phase is Battle.
		            yield return cGameManager.StartCoroutine(m_Main.FieldLogic.ReleaseFieldController());
		
					// チュートリアルPV再生中でチュートリアル解放していないシーケンス
					// ここで解除する
					if (GameManager.ParamManager.TutorialTable.IsPlayingFirstTutorial &&
						m_CurrentPhase != ePhase.Battle) {
						SoundManager.ReleaseCueSheet(SoundTutorial);
					}
					
					SoundManager.ReleaseCueSheet(m_KunoichiVoice);
		            SoundManager.ReleaseCueSheet(SoundField);
					
		            cFieldAssetCache.release();
		            cFieldAssetCacheFromHome.release();
				}
        
				/// <summary>
				/// クエストイベントデモチェック
				/// </summary>
				/// <returns>true ならデモ</returns>
				bool checkEventDemo()
				{
					// Returns true only when the field has not been traversed, field data exists,
					// the quest allows event demos and it has a QuestStart event. With only a
					// QuestClear event, the quest sequence is still set but false is returned, so
					// Exec rebuilds the field instead of starting a demo.
					if (m_Main.FieldLogic.CheckTraversed()) {
						return false;
					}
					
					cFieldData data = ParamManager.FieldData;
					
					if (data == null) {
						return false;
					}
					
					cQuestInfomation	info = ParamManager.QuestTable.get(data.ID);
					if (!info.isEventDemoExecutable) {
						return false;
					}
					
					sQuestEvent[]	startEvent = info.checkEvent(eQuestEventTerm.QuestStart);
					sQuestEvent[]	clearEvent = info.checkEvent(eQuestEventTerm.QuestClear);
					if (startEvent == null && clearEvent == null) {
						return false;
					}
					
					bool	start = startEvent != null;

					ParamManager.setQuestSequence(data.ID, false);

					return start;
				}
			}
		}            
	}
}
