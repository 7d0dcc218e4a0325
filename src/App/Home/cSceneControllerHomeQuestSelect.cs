/*
 * Runs the home screen where the player picks a quest. Load builds one of three list panels
 * (scenario, chara or event), plus the shared background, the common menu and the kunoichi 3D
 * actor. Exec then runs a phase state machine: list, then stage, then entry with an optional
 * friend step, until a leaving phase ends it. Selection state lives in the static m_LocalData,
 * which outlives this controller. Because of that, a return from party edit or a quest resumes
 * where the player left off, while gotoHome, gotoField and entry from the global menu discard it.
 * After the loop, Exec releases its preloaders and picks the next scene from the final phase.
 */
using UnityEngine;
using System;
using System.Collections;
using Samurai.Network;
using Samurai.ThreeD;
using Samurai.UI;
using Samurai.App.Common;
using stdcol = System.Collections.Generic;

namespace Samurai.App.Home {
	public class cSceneControllerHomeQuestSelect : aSceneController {
		/// <summary>
		/// Load casts SceneManager.Argument to this type, so the calling scene's integer picks the
		/// genre. Every later check tests only Scenario and Chara, so any other value takes the
		/// event branches.
		/// </summary>
		private enum eGenre {
			Scenario = 0,
			Chara,
			Event
		}

		/// <summary>
		/// Exec handles Scenario, Chara, Event, Stage, Entry and Friend as screens inside its loop.
		/// Start ends the loop directly. Any other phase goes through the loop's default case, and
		/// the switch after the loop turns the final phase into a scene change.
		/// </summary>
		private enum ePhase {
			Scenario = 0,
			Chara,
			Event,
			Stage,
			Friend,
			Entry,
			Start,
			Exit,
			Edit,
			Story,
			SafeSceneChange,
			EventQuest,
		}

		/// <summary>
		/// Selection state for one quest-select session. Each screen case in Exec writes its own
		/// phase into Phase before it runs. For example, leaving for party edit from Entry leaves
		/// Phase at Entry, so the next Load keeps this object and Exec starts again at Entry.
		/// </summary>
		private class cLocalData {
			public eGenre Genre;
			public int Story;
			public int Part;
			public int QuestID;
			public int StageQuestID;
			public eQuestDifficulty Difficulty;
			public cFriend Friend;
			public eBoostItem BoostItem;
			public ePhase Phase;
			public eFieldType Field;
			public System.Collections.Generic.List<cQuestInfomation> QuestList;
			/// <summary>
			/// Copied from the entry panel after it executes, then handed to QuestEntryResult in
			/// gotoField.
			/// </summary>
			public uint[] ApCampaignID;
		}

		/// <summary>
		/// Loads the samurai and item thumbnail bundles. Exec starts it before the BGM and releases
		/// it only after the phase loop, so thumbnails stay loaded for the whole session.
		/// </summary>
		public class cThumbPreloader : aAssetBundlePreloader {
			public cThumbPreloader() : base() {}
			public override void StartLoad( cResourceManager rm ) {
				this.StartLoadAssetBundle( rm, "UI/Common/SamuraiThumb" );
				this.StartLoadAssetBundle( rm, "UI/Common/ItemThumb" );
			}
		}

		private cPrefabControllerCommonBackground	m_Background;
		private cPrefabControllerHomeUIScenarioPartSelect	m_ScenarioPartSelect;
		private cPrefabControllerHomeUICharaQuestSelect		m_CharaQuestSelect;
		private cPrefabControllerHomeUIEventQuestSelect		m_EventQuestSelect;
		private cPrefabControllerHomeUICommonQuestMenu		m_CommonMenu;
		private cPrefabControllerHomeUIQuestStageSelect		m_StageSelect;
		private cPrefabControllerHomeUIQuestFriendSelect	m_FriendSelect;
		private cPrefabControllerHomeUIQuestEntry			m_Entry;
		private cKunoichi	m_Kunoichi;
		private cMbActorControllerHomeKunoichi	m_KunoichiActor;
		private cUIEnvironment					m_Env;
		/// <summary>
		/// Static so that it outlives this controller instance across scene changes; null means the
		/// next Load starts a fresh session.
		/// </summary>
		private static cLocalData		m_LocalData = null;
		/// <summary>
		/// Target of the default exit. It starts as ReturnSceneName or HomeMain and is replaced by
		/// a panel's or the common menu's NextScene on Exit results.
		/// </summary>
		private string	m_HomeScene;
		private bool	m_WaveGame;
		/// <summary>
		/// Set on SafeSceneChange results; gotoOtherScene reads it and clears it.
		/// </summary>
		private string	m_SafeSceneChange;
		private const string BgmName = "BGM_0003";

		/// <summary>
		/// X positions of the actor: LoadKunoichi picks one through its entry flag, and
		/// MoveKunoichiActor tweens between them around the entry screen.
		/// </summary>
		private const float KUNOICHI_DEFAULT_POS	= 1.0f;
		private const float KUNOICHI_MOVE_POS 		= 1.32f;

		/// <summary>
		/// Drops any persisted session so that the next Load rebuilds it from scene values.
		/// </summary>
		public static void InitializeStaticComponent() {
			m_LocalData = null;
		}

		/// <summary>
		/// Has no effect when no session exists; Load then takes the story from UIRemembrance
		/// instead.
		/// </summary>
		public static void setStoryNo( int no ) {
			if( m_LocalData != null ) {
				m_LocalData.Story = no;
			}
		}

		private bool	m_FromGrowthDetail;
		private bool	m_FromSmithEvol;
		private bool	m_FromSmithDrill;
		private bool	m_Retry;

		public override void Awake() {
			base.Awake();
		}

		public override void Update() {
			if( !this.ExecWait ) {
				return;
			}
			base.Update();
		}

		/// <summary>
		/// Waits for LoadWait, prepares shared roots, sets up or reuses the session, builds the
		/// genre list panel, background, common menu and actor, then calls LoadEnd. Exec relies on
		/// every panel created here.
		/// </summary>
		public override IEnumerator Load() {
			GenericUI.ShowLoading( true );
			while( !this.LoadWait ) {
				yield return null;
			}

			//起動中に変わるかもしれないので、ここで最新のアップデートチェック
			cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;
			// Campaign information is fetched again only when the management data reports that it
			// needs an update.
			if( GameManager.ParamManager.ManagementData.CheckUpdateCampaignInfomation( true ) ) {
				yield return server.getCampaignInfomation();
			}

			//攻略中のクエストからの遷移なら、デッキを強化前に戻す
			GameManager.ParamManager.Player.RecoveryQuestDeck();

			//共通いろいろ
			System.Collections.ArrayList	corList = new System.Collections.ArrayList();
			// Each layer root is created only when it is missing. The creations are pooled into
			// corList and stepped together until Run reports that they are done.
			if( cUtility.GetRoot( eLayer.Detail3D ) == null ) {
				cCoroutine.Pool( cUtility.CreateRoot( eLayer.Detail3D ), corList, false );
			}
			if( cUtility.GetRoot( eLayer.UI_Over ) == null ) {
				cCoroutine.Pool( cUtility.CreateRoot( eLayer.UI_Over ), corList, false );
			}
			while( cCoroutine.Run( corList, 50 ) ) {
				yield return null;
			}

			this.m_HomeScene = SceneManager.GetValue( "ReturnSceneName" );
			// A calling scene that set no return scene leaves the player on the home main screen
			// on a plain exit.
			if( this.m_HomeScene == string.Empty ) {
				this.m_HomeScene = "HomeMain";	//ホーム画面
			}

			int fromGlobalMenu = SceneManager.GetValueInt( "FromGlobalMenu" );
			// Entry from the global menu discards the persisted session and the growth and smith
			// return parameters, so the screen starts fresh instead of resuming.
			if( fromGlobalMenu == 1 ) {
				m_LocalData = null;
				cSceneControllerHomeUnitGrowthDetail.ResetGrowthDetailParam();
				cSceneControllerHomeSmith.ResetSmithParam();
			}

			// At most one flag is set, checked in this order. m_FromGrowthDetail later makes Prev
			// on stage select leave for the growth detail scene.
			if( cSceneControllerHomeUnitGrowthDetail.CheckFromGrowthDetail() ) {
				this.m_FromGrowthDetail = true;
			} else if( cSceneControllerHomeSmith.CheckFromSmithEvol() ) {
				this.m_FromSmithEvol = true;
			} else if( cSceneControllerHomeSmith.CheckFromSmithDrill() ) {
				this.m_FromSmithDrill = true;
			}

			this.m_Retry = false;
			if( SceneManager.GetValueInt( "Retry" ) == 1 ) {
				this.m_Retry = true;
			}

			// A new session is built only when none persists. Otherwise genre, phase, quest IDs,
			// friend and boost carry over from the last visit.
			if( m_LocalData == null ) {
				clearFriendSamurai();

				cQuestTable	qtable = GameManager.ParamManager.QuestTable;

				m_LocalData = new cLocalData();
				m_LocalData.Genre = (eGenre)SceneManager.Argument;
				// Boost selection is reset both in the session and in the param manager.
				m_LocalData.BoostItem = GameManager.ParamManager.BoostItem = eBoostItem.None;
				m_LocalData.QuestID = SceneManager.GetValueInt( "questID" );
				m_LocalData.StageQuestID = SceneManager.GetValueInt( "stageQuestID" );

				cQuestEntryResultParam resultParam = ParamManager.QuestEntryResult;
				if( (resultParam.NeedRecovery == true) && (resultParam.CancelQuestEntry == false) ) {	// APなしにて遷移している = リトライ
					// The friend from the aborted attempt is reused and the screen is flagged as a
					// retry.
					m_LocalData.Friend = resultParam.Friend;
					this.m_Retry = true;
				}

				// Chara and event sessions keep Normal; only scenario reads a stored difficulty.
				eQuestDifficulty	difficulty = eQuestDifficulty.Normal;
				if( m_LocalData.Genre == eGenre.Scenario ) {
					//直接来たら、最低難易度に戻して開始
					string	sceneDifficultyStr = SceneManager.GetValue( "stageDifficulty" );
					int	sceneDifficultyInt;
					// A numeric stageDifficulty scene value wins; otherwise the remembered quest
					// difficulty is used.
					if( int.TryParse( sceneDifficultyStr, out sceneDifficultyInt ) ) {
						difficulty = (eQuestDifficulty)sceneDifficultyInt;
					} else {
						difficulty = GameManager.ParamManager.UIRemembrance.QuestDifficulty;
					}

					cQuestInfomation	headinfo = qtable.get( m_LocalData.QuestID );
					if( headinfo != null ) {
						GameManager.ParamManager.UIRemembrance.QuestStory = headinfo.Story;
					}

					cQuestInfomation	stageinfo = qtable.get( m_LocalData.StageQuestID );
					if( m_LocalData.StageQuestID != 0 && stageinfo != null ) {
						// Steps the difficulty down until the stage is playable or Normal is
						// reached. For example, start two levels above Normal on a stage playable
						// only one level above: the first check fails, the value drops by one, and
						// the second check passes.
						while( difficulty > eQuestDifficulty.Normal ) {
							if( stageinfo.checkPlayable( difficulty ) == true ) {
								break;
							} else {
								difficulty -= 1;
							}
						}
					}

					GameManager.ParamManager.UIRemembrance.QuestDifficulty = difficulty;
				}

				m_LocalData.Difficulty = difficulty;

				// Part preselects the part shown when the scenario list opens.
				if( m_LocalData.QuestID != 0 ) {
					cQuestInfomation	info = qtable.get( m_LocalData.QuestID );
					if( info != null ) {
						m_LocalData.Part = info.Part;
					}
				}

				if( m_LocalData.Genre == eGenre.Scenario ) {
					// A valid return from a quest resumes at Stage with m_Retry kept; otherwise
					// the list comes first and retry is cleared.
					if( this.checkJumpToStage() == true ) {
						//戻って来た時はそのまま先に進む
						m_LocalData.Phase = ePhase.Stage;
					} else {
						this.m_Retry = false;
						m_LocalData.Phase = ePhase.Scenario;
					}

					yield return qtable.syncQuestFlag( eQuestGenre.Scenario );
					
					//ストーリーは現在開放されている最終ストーリー番号
					int story = GameManager.ParamManager.UIRemembrance.QuestStory;
					int playable_max = qtable.getPlayableScenarioQuestMax();

					// The story is clamped to the last playable one. For example, a remembered 0
					// or 7 with a playable maximum of 5 both become 5, and that value is stored
					// back.
					if( ( story == 0 ) || ( story > playable_max ) ) {
						story = playable_max;
						GameManager.ParamManager.UIRemembrance.QuestStory = story;
					}
					m_LocalData.Story = story;
				} else if( m_LocalData.Genre == eGenre.Chara ) {
					if( this.checkJumpToStage() == true ) {
						//戻って来た時はそのまま先に進む
						m_LocalData.Phase = ePhase.Stage;
					} else {
						this.m_Retry = false;
						m_LocalData.Phase = ePhase.Chara;
					}

					yield return qtable.syncQuestFlag( eQuestGenre.Chara );
				} else {
					//イベント
					if( ParamManager.ManagementData.CheckUpdateCampaignInfomation( false ) ) {
						yield return server.getCampaignInfomation();
					}
					yield return server.updateEventQuest();

					if( this.checkJumpToStage() == true ) {
						//戻って来た時はそのまま先に進む
						m_LocalData.Phase = ePhase.Stage;

						cQuestInfomation	info = qtable.get( m_LocalData.QuestID );
						if( info != null ) {
							// Resuming directly at Stage on a Kunoichi or Key quest also syncs
							// that genre's flags, in addition to the Event sync below.
							if( info.Genre == eQuestGenre.Kunoichi || info.Genre == eQuestGenre.Key ) {
								yield return qtable.syncQuestFlag( info.Genre );
							}
						}
					} else {
						this.m_Retry = false;
						m_LocalData.Phase = ePhase.Event;
					}

					yield return qtable.syncQuestFlag( eQuestGenre.Event );					
				}
			}

			if( GenericUI.IsNotExistGenericMenu ) {
				yield return GenericUI.LoadGenericMenu();
			}

			// Runs for both fresh and resumed sessions. For scenario, the session difficulty is
			// replaced by the remembered one before the panel is built.
			if( m_LocalData.Genre == eGenre.Scenario ) {
				this.m_ScenarioPartSelect = new cPrefabControllerHomeUIScenarioPartSelect( this );
				
				m_LocalData.Difficulty = GameManager.ParamManager.UIRemembrance.QuestDifficulty;
				yield return this.m_ScenarioPartSelect.create( m_LocalData.Difficulty, m_LocalData.Story, m_LocalData.Part );
			} else if( m_LocalData.Genre == eGenre.Chara ) {
				this.m_CharaQuestSelect = new cPrefabControllerHomeUICharaQuestSelect( this );
				yield return this.m_CharaQuestSelect.create();
			} else {
				this.m_EventQuestSelect = new cPrefabControllerHomeUIEventQuestSelect( this );
				yield return this.m_EventQuestSelect.create();
			}

			// The background bundle and the UIQuestCommon binder are held only while the
			// background and common menu are created, and released right after.
			cEmptyAssetBundlePreloader preloader = new cEmptyAssetBundlePreloader();
			preloader.StartLoadAssetBundle( ResourceManager, "UI/Common/Background" );
			preloader.StartLoadBinder( ResourceManager, "UI/Home", new string[]{ "UIQuestCommon" } );
			while( preloader.IsLoading ) {
				yield return null;
			}

			this.m_Background = new cPrefabControllerCommonBackground( this );
			cCoroutine.Pool( this.m_Background.create(), corList, false );

			// The current kunoichi's mark atlas is loaded here; release() or ChangeKunoichi
			// releases it.
			cCoroutine.Pool( GameManager.ParamManager.Player.Kunoichi.loadMarkAtlas(), corList, false );

			this.m_CommonMenu = new cPrefabControllerHomeUICommonQuestMenu( this );
			cCoroutine.Pool( this.m_CommonMenu.create(), corList, false );

			while( cCoroutine.Run( corList, 50 ) ) {
				yield return null;
			}

			preloader.Release();

			// The actor is loaded only when the player has a kunoichi.
			m_Kunoichi = GameManager.ParamManager.Player.Kunoichi;
			if( m_Kunoichi != null ) {
				yield return LoadKunoichi( m_Kunoichi ); 
			}

			GenericUI.ShowLoading( false );

			this.LoadEnd();
		}

		/// <summary>
		/// Exec calls this after the phase loop and before any scene change. It releases the mark
		/// atlas, then waits on the stage and friend panels while they report IsFinishPlaying.
		/// </summary>
		private IEnumerator release() {
			GameManager.ParamManager.Player.Kunoichi.releaseMarkAtlas();

			//外部シーンに遷移する場合は、画面のPlay終了を待つ
			if( m_StageSelect != null ) {
				while( m_StageSelect.IsFinishPlaying == true ) {
					yield return null;
				}
			}

			if( m_FriendSelect != null ) {
				while( m_FriendSelect.IsFinishPlaying == true ) {
					yield return null;
				}
			}
		}

		/// <summary>
		/// Starts the preloaders, then waits for BGM, ExecWait and every panel's initialization. It
		/// then loops over phases, yielding once per pass, and leaves through the scene switch at
		/// the end.
		/// </summary>
		public override IEnumerator Exec() {
			// サムネイル含む各リソースの事前ロード処理
			cThumbPreloader	thumbPreloader = new cThumbPreloader();
			thumbPreloader.StartLoad( ResourceManager );

			cUnitStatusDetailPreloader detailPreloader = new cUnitStatusDetailPreloader();
			detailPreloader.StartLoad( ResourceManager );

			yield return playBGM();

			while( !this.ExecWait ) {
				yield return null;
			}

			cQuestInfomation	quest = null;
			while( this.IsFirstShowWait() ) {
				yield return null;
			}

			while( this.m_Background.IsInitialize == false ) {
				yield return null;
			}

			while( this.m_CommonMenu.IsInitialize == false ) {
				yield return null;
			}

			if( m_LocalData.Genre == eGenre.Scenario ) {
				while( this.m_ScenarioPartSelect.IsInitialize == false ) {
					yield return null;
				}
			} else if( m_LocalData.Genre == eGenre.Chara ) {
				while( this.m_CharaQuestSelect.IsInitialize == false ) {
					yield return null;
				}
			} else {
				while( this.m_EventQuestSelect.IsInitialize == false ) {
					yield return null;
				}
			}

			// Only the scenario genre shows the difficulty display.
			m_CommonMenu.setDifficultyDisplay( m_LocalData.Genre == eGenre.Scenario );
			m_CommonMenu.setDifficulty( m_LocalData.Difficulty );

			m_KunoichiActor.Hide();

			bool	loop = true;
			// Starting from the session phase is what lets a returning visit resume on the screen
			// it left.
			ePhase phase = m_LocalData.Phase;
			while( !this.IsDestroy && loop != false ) {
				yield return null;

				switch( phase ) {
				case ePhase.Scenario:
					hideCommonUI();
					m_LocalData.Phase = phase;

					// This inner loop exists for story paging. PrevStory and NextStory destroy the
					// panel, and the next pass recreates it for the new story at part 0. For
					// example, NextStory on story 3 recreates the panel for story 4.
					while( true ) {
						m_LocalData.QuestID = 0;
						m_LocalData.QuestList = null;
						// Difficulty is re-read from UIRemembrance on every pass, so paging keeps
						// the remembered value.
						m_LocalData.Difficulty = GameManager.ParamManager.UIRemembrance.QuestDifficulty;

						if( this.m_ScenarioPartSelect == null ) {
							this.m_ScenarioPartSelect = new cPrefabControllerHomeUIScenarioPartSelect( this );
							yield return this.m_ScenarioPartSelect.create( m_LocalData.Difficulty, m_LocalData.Story, 0 );
							while( this.m_ScenarioPartSelect.IsInitialize == false ) {
								yield return null;
							}

							GameManager.ParamManager.UIRemembrance.QuestStory = m_LocalData.Story;
						}

						this.m_ScenarioPartSelect.Difficulty = m_LocalData.Difficulty;

						// The list does not start until the common menu has finished animating.
						while( this.m_CommonMenu.IsPlaying ) {
							yield return null;
						}

						yield return this.m_ScenarioPartSelect.execute();

						m_LocalData.Difficulty = this.m_ScenarioPartSelect.Difficulty;
						quest = this.m_ScenarioPartSelect.Quest;

						if( m_ScenarioPartSelect.Result == eQuestCommonResult.PrevStory ) {
							m_LocalData.Story = this.m_ScenarioPartSelect.Story - 1;
							this.m_ScenarioPartSelect.Destroy( true );
							this.m_ScenarioPartSelect = null;
						} else if( m_ScenarioPartSelect.Result == eQuestCommonResult.NextStory ) {
							m_LocalData.Story = this.m_ScenarioPartSelect.Story + 1;
							this.m_ScenarioPartSelect.Destroy( true );
							this.m_ScenarioPartSelect = null;
						} else {
							// Next without a quest falls through to the last else and exits.
							if( m_ScenarioPartSelect.Result == eQuestCommonResult.Next && quest != null ) {
								m_LocalData.QuestID = quest.ID;
								phase = ePhase.Stage;
								break;
							} else if( this.m_ScenarioPartSelect.Result == eQuestCommonResult.Prev ) {
								phase = ePhase.Exit;
								break;
							} else if( this.m_ScenarioPartSelect.Result == eQuestCommonResult.Story ) {
								m_LocalData.Story = this.m_ScenarioPartSelect.Story;
								phase = ePhase.Story;
								break;
							} else if( this.m_ScenarioPartSelect.Result == eQuestCommonResult.Exit ) {
								this.m_HomeScene = this.m_ScenarioPartSelect.NextScene;
								phase = ePhase.Exit;
								break;
							} else if( this.m_ScenarioPartSelect.Result == eQuestCommonResult.SafeSceneChange ) {
								this.m_SafeSceneChange = this.m_ScenarioPartSelect.NextScene;
								phase = ePhase.SafeSceneChange;
								break;
							} else {
								phase = ePhase.Exit;
								break;
							}
						}
					}
					break;
				case ePhase.Chara:
					// The common menu is hidden for the chara list, while background and actor are
					// shown.
					showCommonUI( false );
					m_LocalData.Phase = phase;

					m_LocalData.QuestID = 0;
					m_LocalData.QuestList = null;

					yield return this.m_CharaQuestSelect.execute();

					quest = this.m_CharaQuestSelect.Quest;

					if( this.m_CharaQuestSelect.Result == eQuestCommonResult.Next && quest != null ) {
						m_LocalData.QuestID = quest.ID;
						// The chara list's QuestList is passed on to stage select.
						m_LocalData.QuestList = this.m_CharaQuestSelect.QuestList;
						phase = ePhase.Stage;
					} else if( this.m_CharaQuestSelect.Result == eQuestCommonResult.Prev ) {
						phase = ePhase.Exit;
					} else if( this.m_CharaQuestSelect.Result == eQuestCommonResult.Exit ) {
						this.m_HomeScene = this.m_CharaQuestSelect.NextScene;
						phase = ePhase.Exit;
					} else if( this.m_CharaQuestSelect.Result == eQuestCommonResult.SafeSceneChange ) {
						this.m_SafeSceneChange = this.m_CharaQuestSelect.NextScene;
						phase = ePhase.SafeSceneChange;
					} else {
						phase = ePhase.Exit;
					}
					break;
				case ePhase.Event:
					showCommonUI( false );
					m_LocalData.Phase = phase;

					m_LocalData.QuestID = 0;
					m_LocalData.QuestList = null;
					// The event list shows the actor explicitly.
					m_KunoichiActor.Show();

					yield return this.m_EventQuestSelect.execute();

					quest = this.m_EventQuestSelect.Quest;

					if( this.m_EventQuestSelect.Result == eQuestCommonResult.Next && quest != null ) {
						m_LocalData.QuestID = quest.ID;

						phase = ePhase.Stage;
					} else if( this.m_EventQuestSelect.Result == eQuestCommonResult.Prev ) {
						phase = ePhase.Exit;
					} else if( this.m_EventQuestSelect.Result == eQuestCommonResult.Exit ) {
						this.m_HomeScene = this.m_EventQuestSelect.NextScene;
						phase = ePhase.Exit;
					} else if( this.m_EventQuestSelect.Result == eQuestCommonResult.SafeSceneChange ) {						
						this.m_SafeSceneChange = this.m_EventQuestSelect.NextScene;
						phase = ePhase.SafeSceneChange;
					} else {
						phase = ePhase.Exit;
					}
					break;
				case ePhase.Stage:
					// The stage panel is created once and reused every time this phase is reached
					// again; its menu and actor references are wired here.
					if( this.m_StageSelect == null ) {
						this.m_StageSelect = new cPrefabControllerHomeUIQuestStageSelect( this );
						yield return this.m_StageSelect.create();
						this.m_StageSelect.Menu = this.m_CommonMenu;

						while( this.m_StageSelect.IsInitialize == false ) {
							yield return null;
						}
						this.m_StageSelect.KunoichiActor = this.m_KunoichiActor;
					}

					showCommonUI();
					m_LocalData.Phase = phase;

					// The difficulty button is enabled only while stage select runs.
					this.m_StageSelect.Difficulty = m_LocalData.Difficulty;
					this.m_CommonMenu.SetDifficultyButtonEnable( true );

					if( this.m_FromGrowthDetail ) {
						this.m_FromGrowthDetail = true;
					}
					
					// A session built in Load that jumps straight to Stage has no QuestList, so
					// the shorter overload is used.
					if( m_LocalData.Genre == eGenre.Chara ) {
						if( m_LocalData.QuestList != null ){
							yield return this.m_StageSelect.execute( m_LocalData.QuestID, m_LocalData.StageQuestID, this.m_Retry, m_LocalData.QuestList );
						}else{
							yield return this.m_StageSelect.execute( m_LocalData.QuestID, m_LocalData.StageQuestID, this.m_Retry );
						}
					} else {
						yield return this.m_StageSelect.execute( m_LocalData.QuestID, m_LocalData.StageQuestID, this.m_Retry );
					}

					this.m_CommonMenu.SetDifficultyButtonEnable( false );

					quest = this.m_StageSelect.Quest;
					m_LocalData.Difficulty = this.m_StageSelect.Difficulty;
					// The retry flag is used only by the first stage selection after Load.
					this.m_Retry = false;

					// Next records the stage quest and the common menu's field type, which the
					// Entry and Friend phases use for their background. Any unmatched result keeps
					// phase at Stage, so stage selection runs again.
					if( this.m_StageSelect.Result == eQuestCommonResult.Next && quest != null ) {
						m_LocalData.StageQuestID = quest.ID;
						m_LocalData.Field = this.m_CommonMenu.FieldType;
						phase = ePhase.Entry;
					} else if( this.m_StageSelect.Result == eQuestCommonResult.Prev ) {
						// Prev waits for the panel to finish, then leaves for growth detail when
						// the screen was entered from there, or returns to this genre's list.
						while( this.m_StageSelect.IsFinishPlaying ) {
							yield return null;
						}

						if( this.m_FromGrowthDetail ) {
							phase = ePhase.Exit;
							this.m_HomeScene = cSceneControllerHomeUnitGrowthDetail.SceneName;

							// The screen is faded out before leaving for growth detail.
							if( GenericUI.IsNotCalledFadeOut ) {
								GenericUI.FadeOut( 0.0f );
							}

							while( GenericUI.IsFadePlaying ) {
								yield return null;
							}
						} else if( m_LocalData.Genre == eGenre.Scenario ) {
							phase = ePhase.Scenario;
						} else if( m_LocalData.Genre == eGenre.Chara ) {
							phase = ePhase.Chara;
						} else {
							phase = ePhase.Event;
						}
					} else if( this.m_StageSelect.Result == eQuestCommonResult.SafeSceneChange ) {
						this.m_SafeSceneChange = this.m_CommonMenu.NextScene;
						phase = ePhase.SafeSceneChange;
					} else if( this.m_StageSelect.Result == eQuestCommonResult.Exit ) {
						phase = ePhase.Exit;
						this.m_HomeScene = this.m_CommonMenu.NextScene;
					}
					break;
				case ePhase.Entry:
					// Event-field quests show the quest's event image; other fields switch the
					// background field.
					if( m_LocalData.Field == eFieldType.Event ) {
						yield return this.m_CommonMenu.changeEventImage( m_LocalData.QuestID );
					} else {
						yield return this.m_CommonMenu.changeField( m_LocalData.Field );
					}

					// The entry panel is created once. Its callbacks let it swap the kunoichi and
					// open unit or weapon details through this controller.
					if( this.m_Entry == null ) {
						this.m_Entry = new cPrefabControllerHomeUIQuestEntry( this, cPrefabControllerHomeUIQuestEntry.eMode.Default );
						yield return this.m_Entry.Create();
						this.m_Entry.Menu = this.m_CommonMenu;
						this.m_Entry.ActorKunoichi = this.m_KunoichiActor;
						this.m_Entry.ChangeKunoichiFunc = this.ChangeKunoichi;
						this.m_Entry.UnitDetailFunc = this.ExecuteUnitDetail;
						this.m_Entry.WeaponDetailFunc = this.ExecuteWeaponDetail;
						this.m_Entry.CheckChangeKunoichiFunc = this.CheckChangeKunoichi;

						while( this.m_Entry.IsInitialize == false ) {
							yield return null;
						}
					}

					this.m_CommonMenu.setDifficulty( m_LocalData.Difficulty );
					this.m_CommonMenu.SetDifficultyButtonEnable( false );

					showCommonUI();
					m_LocalData.Phase = phase;

					this.m_Entry.Boostid = m_LocalData.BoostItem;
					this.m_Entry.Friend = m_LocalData.Friend;

					// A session that resumes at Entry, for example after party edit, has no stage
					// panel, so no bonus units are passed.
					int[]	bonusUnit = (this.m_StageSelect == null ) ? null : this.m_StageSelect.BonusUnits;
					yield return this.m_Entry.Setup( m_LocalData.StageQuestID, m_LocalData.Difficulty, bonusUnit );

					// The actor slides aside while the entry screen is up and slides back after it
					// closes.
					MoveKunoichiActor( true );
					this.m_CommonMenu.MoveQuestEntryPos();
					yield return this.m_Entry.Execute( m_LocalData.StageQuestID );
										
					m_LocalData.ApCampaignID = this.m_Entry.ApCampaignID;
					
					this.m_CommonMenu.MoveDefaultPos();
					MoveKunoichiActor( false );
					yield return this.m_Entry.Clear( false );

					// The boost item is saved into the session so that it survives the Friend and
					// party edit round trips.
					m_LocalData.BoostItem = this.m_Entry.Boostid;

					// Prev returns to stage select. An unmatched result keeps phase at Entry, so
					// the entry screen runs again.
					if( this.m_Entry.Result == eQuestCommonResult.FriendSelect ) {
						phase = ePhase.Friend;
					} else if( this.m_Entry.Result == eQuestCommonResult.Prev ) {
						phase = ePhase.Stage;
					} else if( this.m_Entry.Result == eQuestCommonResult.Next ) {
						this.m_WaveGame = this.m_Entry.WaveGame;
						phase = ePhase.Start;
					} else if( this.m_Entry.Result == eQuestCommonResult.Party ) {
						phase = ePhase.Edit;
					} else if( this.m_Entry.Result == eQuestCommonResult.SafeSceneChange ) {
						phase = ePhase.SafeSceneChange;
						this.m_SafeSceneChange = this.m_CommonMenu.NextScene;
					} else if( this.m_Entry.Result == eQuestCommonResult.Exit ) {
						phase = ePhase.Exit;
						this.m_HomeScene = this.m_CommonMenu.NextScene;
					}
					break;
				case ePhase.Friend:
					if( m_LocalData.Field == eFieldType.Event ) {
						yield return this.m_CommonMenu.changeEventImage( m_LocalData.QuestID );
					} else {
						yield return this.m_CommonMenu.changeField( m_LocalData.Field );
					}

					// The friend panel is created once, with the same kunoichi and unit detail
					// callbacks as the entry panel.
					if( this.m_FriendSelect == null ) {
						this.m_FriendSelect = new cPrefabControllerHomeUIQuestFriendSelect( this );
						this.m_FriendSelect.CheckChangeKunoichiFunc = CheckChangeKunoichi;
						this.m_FriendSelect.ChangeKunoichiFunc = ChangeKunoichi;
						this.m_FriendSelect.UnitDetailFunc = this.ExecuteUnitDetail;
						this.m_FriendSelect.Menu = this.m_CommonMenu;
						
						yield return this.m_FriendSelect.create();
						while( this.m_FriendSelect.IsInitialize == false ) {
							yield return null;
						}
					}
					
					this.m_CommonMenu.SetDifficultyButtonEnable( false );

					showCommonUI();
					m_LocalData.Phase = phase;

					yield return this.m_FriendSelect.execute();

					// Both Prev and Next return to Entry; only Next replaces the session friend.
					if( this.m_FriendSelect.Result == eQuestCommonResult.Prev ) {
						phase = ePhase.Entry;
					} else if( this.m_FriendSelect.Result == eQuestCommonResult.Next ) {
						m_LocalData.Friend = this.m_FriendSelect.Friend;
						phase = ePhase.Entry;
					} else if( this.m_FriendSelect.Result == eQuestCommonResult.SafeSceneChange ) {
						phase = ePhase.SafeSceneChange;
						this.m_SafeSceneChange = this.m_CommonMenu.NextScene;
					} else if( this.m_FriendSelect.Result == eQuestCommonResult.Exit ) {
						phase = ePhase.Exit;
						this.m_HomeScene = this.m_CommonMenu.NextScene;
					}
					break;
				// Start ends the loop without hiding the common UI; the default case hides it
				// first.
				case ePhase.Start:
					loop = false;
					break;
				default:
					hideCommonUI();
					loop = false;
					break;
				}
			}
			quest = null;

			while( this.IsLastHideWait() ) {
				yield return null;
			}

			thumbPreloader.Release();
			detailPreloader.Release();

			yield return  release();
			// Story and Edit leave without stopping the BGM. Start waits for the BGM to stop
			// before gotoField, while SafeSceneChange and plain exits use the reserved stop.
			switch( phase ) {
			case ePhase.Story:
				gotoStory();
				break;
			case ePhase.Edit:
				this.gotoPartyEdit();
				break;
			case ePhase.Start:
				yield return this.stopBGM( true );
				yield return this.gotoField();
				break;
			case ePhase.SafeSceneChange:
				yield return this.stopBGM( false );
				this.gotoOtherScene();
				break;
			default:
				yield return this.stopBGM( false );
				this.gotoHome();
				break;
			}
		}

		private void gotoStory() {
			// Story and difficulty are passed to the scenario select scene as key=value arguments.
			string	storyParam = "Story=" + m_LocalData.Story.ToString();
			string	difficultyParam = "Difficulty=" + ( (int)m_LocalData.Difficulty ).ToString();
			SceneManager.NextScene( "HomeScenarioSelect", new string[]{ storyParam, difficultyParam } );
		}

		private void gotoPartyEdit() {
			SceneManager.NextScene( "HomePartyOrganization" );
		}

		private void gotoOtherScene() {
			SceneManager.NextScene( this.m_SafeSceneChange );
			// Cleared after use so that a later exit does not reuse it.
			this.m_SafeSceneChange = null;
		}

		/// <summary>
		/// Scenario sessions store their difficulty for next time. The quest entry result is reset
		/// and filled; NeedRecovery set to true is what Load checks on a return to treat the visit
		/// as a retry, unless the entry was cancelled. The session is dropped once GotoField
		/// finishes.
		/// </summary>
		private System.Collections.IEnumerator gotoField() {
			if( m_LocalData.Genre == eGenre.Scenario ) {
				GameManager.ParamManager.UIRemembrance.QuestDifficulty = m_LocalData.Difficulty;
			}

			cQuestEntryResultParam resultParam = ParamManager.QuestEntryResult;

			resultParam.Reset();
			resultParam.Caller = eQuestEntryCaller.QuestSelect;
			resultParam.QuestID = m_LocalData.StageQuestID;
			resultParam.Difficulty = m_LocalData.Difficulty;
			resultParam.Friend = m_LocalData.Friend;
			resultParam.WaveMode = this.m_WaveGame;
			resultParam.NeedRecovery = true;
			resultParam.GotoQuest = false;
			resultParam.ApCampaignID = m_LocalData.ApCampaignID;

			yield return cQuestEntryUtil.GotoField( m_LocalData.StageQuestID, m_LocalData.Difficulty, m_LocalData.Friend, this.m_WaveGame );
			m_LocalData = null;
		}

		private void setCommonMenuTitle( int id ) {
			// IDs of zero or less leave the title unchanged.
			if( 0 < id ) {
				cQuestInfomation		info = GameManager.ParamManager.QuestTable.get( id );
				m_CommonMenu.setTitle( info.PartTitle );
			}
		}

		/// <summary>
		/// Camera settings that setupActorCamera applies to the Detail3D layer camera.
		/// </summary>
		private const float ActorCameraFieldOfView = 15.0f;
		private const float ActorCameraNearClip = 0.3f;
		private const float ActorCameraFarClip = 400.0f;
		private static readonly Vector3	ActorCameraPosition = new Vector3( -0.04f, 1.146f, 6.95f );
		private static readonly Vector3	ActorCameraEulerAngle = new Vector3( 0.0f, 180.0f, 0.0f );
		private static readonly Vector3	ActorLightPosition = new Vector3( 0.0f, 1.5f, 0.0f );
		private Camera m_ActorDetailCamera = null;

		/// <summary>
		/// Each call adds a new TweenPosition lasting 0.2 seconds. The curve leaves its start with
		/// slope tan 70°, about 2.75, and enters its end with slope tan 10°, about 0.18, so the
		/// move starts fast and eases in. Only x changes; y and z are 0.
		/// </summary>
		private void MoveKunoichiActor( bool from_defalut ) {
			TweenPosition		move = m_KunoichiActor.Object.AddComponent<TweenPosition>();

			float	tan_cmin = Mathf.Tan( 70.0f * Mathf.Deg2Rad );
			float	tan_cmax = Mathf.Tan( 10.0f * Mathf.Deg2Rad );

			AnimationCurve		curve = new AnimationCurve(
					new Keyframe( 0.0f, 0.0f, 0.0f, tan_cmin ),
					new Keyframe( 1.0f, 1.0f, tan_cmax, 0.0f ) );

			move.duration = 0.20f;
			move.animationCurve = curve;
			if( from_defalut ) {
				move.from = new Vector3( KUNOICHI_DEFAULT_POS, 0.0f );
				move.to = new Vector3( KUNOICHI_MOVE_POS, 0.0f );
			} else {
				move.from = new Vector3( KUNOICHI_MOVE_POS, 0.0f );
				move.to = new Vector3( KUNOICHI_DEFAULT_POS, 0.0f );
			}
		}

		private void showCommonUI( bool menu = true ) {
			// The title follows StageQuestID, so it is left unchanged while that ID is still 0.
			this.setCommonMenuTitle( m_LocalData.StageQuestID );
			if( menu ) {
				if( !this.m_CommonMenu.IsShow ) {
					this.m_CommonMenu.Show( 0.0f );
				}
			} else {
				if( this.m_CommonMenu.IsShow ) {
					this.m_CommonMenu.Hide( 0.0f );
				}
			}

			// The actor is shown, with its auto bones reset, only when the background itself was
			// hidden, so the two appear together.
			if( !this.m_Background.IsShow ) {
				this.m_Background.Show( 0.0f );
				m_KunoichiActor.Show();
				m_KunoichiActor.ResetAutoBone();
			}
		}

		private void hideCommonUI() {
			if( this.m_CommonMenu.IsShow ) {
				this.m_CommonMenu.Hide( 0.0f );
			}

			// The actor is hidden only together with a visible background, mirroring showCommonUI.
			if( this.m_Background.IsShow ) {
				this.m_Background.Hide( 0.0f );
				m_KunoichiActor.Hide();
			}
		}

		private void gotoHome() {
			// Dropping the session makes the next visit start fresh.
			m_LocalData = null;
			SceneManager.NextScene( this.m_HomeScene );
		}

		/// <summary>
		/// Returns false, so Exec's first-show wait passes at once.
		/// </summary>
		protected override bool IsFirstShowWait() {
			return false;
		}

		protected override bool IsLastHideWait() {
			return false;
		}

		/// <summary>
		/// Runs InitializeLayer first, because the rim and outline settings below read m_Env. The
		/// old actor is faded out and is deleted only after the new bundle has loaded. The new
		/// actor is built at z 5 and loads its related resources before it is placed at z 0 and
		/// faded in. The bundle is unloaded after one frame, and the actor is hidden again when
		/// showActor is false.
		/// </summary>
		public IEnumerator LoadKunoichi( cKunoichi kunoichi, bool showActor = true, bool entry = false ) {
			InitializeLayer();
			
			if( m_KunoichiActor != null ) {
				m_KunoichiActor.changeAlpha( 0.0f, 0.0f );
			}

			cAssetBundle ab = null;
			ab = ResourceManager.Load( kunoichi.Data.ActorPathFromSkin( eKunoichiSkinUsed.InHome ), false );
			while( ab.IsLoading == true ) {
				yield return null;
			}

			DeleteKunoichiActor();

			cMbActorControllerHomeKunoichi actor = (cMbActorControllerHomeKunoichi)ResourceManager.InstantiatePrefabActor( ab.Object, cResourceManager.eActorScene.Home, null, "Home.cMbActorControllerHomeKunoichi", this, eLayer.Detail3D, "Kunoichi", kunoichi.Scale );

			actor.Object.transform.localPosition = new Vector3( KUNOICHI_DEFAULT_POS, 0.0f, 5.0f );
			actor.LoadRelatedResource( eActorCommonSetting.Home );
			while( actor.IsLoading == true ) {
				yield return null;
			}
			
			actor.changeAlpha( 0.0f, 100.0f );
			yield return null;
			ab.Unload( false );

			actor.setRimLightParam( m_Env.RimColor, m_Env.RimPower );
			actor.setOutlineParam( m_Env.OutlineColor, m_Env.OutlinePower );

			// The entry position matches the target of MoveKunoichiActor's slide, so a kunoichi
			// swapped during entry appears already moved.
			if ( entry ) {
				actor.Object.transform.localPosition = new Vector3( KUNOICHI_MOVE_POS, 0.0f, 0.0f );
			}else{
				actor.Object.transform.localPosition = new Vector3( KUNOICHI_DEFAULT_POS, 0.0f, 0.0f );
			}

			actor.Object.transform.localRotation = Quaternion.Euler( 0.0f, -13.0f, 0.0f );
			m_KunoichiActor = actor;
			actor.Show();
			yield return null;
			actor.changeAlpha( 1.0f, 0.125f );

			if( showActor == false ) {
				actor.Hide();

			}
		}

		/// <summary>
		/// Also deletes the actor of the pooled HomeMain scene controller when that controller is
		/// found.
		/// </summary>
		private void DeleteKunoichiActor() {
			if( m_KunoichiActor != null ) {
				UnityEngine.Object.Destroy( m_KunoichiActor.Object );
				m_KunoichiActor = null;
			}

			//なんか設定戻すとホーム帰ってきたとき明るさ戻ってない
			cSceneControllerHomeMain	home_scene = SceneManager.GetPoolSceneController( "HomeMain" ) as cSceneControllerHomeMain;
			if( home_scene != null ) {
				home_scene.DeleteKunoichiActor();
			}
		}

		/// <summary>
		/// Each call takes the Detail3D camera and places it with setupActorCamera.
		/// </summary>
		private void InitializeLayer() {
			eLayer layer = eLayer.Detail3D;
			GameObject root = cUtility.GetRoot( layer );
			Camera cmr = cUtility.GetRootCamera( layer );
			this.m_ActorDetailCamera = cmr;
			setupActorCamera();

			Transform tr = root.transform.Find( "light" );
			// The light is created only once per Detail3D root; m_Env is set on every call, as the
			// rim and outline settings in LoadKunoichi rely on it.
			m_Env = GameManager.ParamManager.UIEnvironmentTable.get( eUIEnvironment.P00_Common_StoryMode );
			if( tr == null ) {
				GameObject lightObject = new GameObject( "light" );
				Light light = lightObject.AddComponent< Light >();

				lightObject.name = "light";
				CSTransform.SetParentNoChangeLocalTransform( lightObject, root, true );
				light.type = LightType.Directional;
				light.cullingMask = LayerMask.GetMask( new string[]{ layer.ToString() } );
				tr = light.transform;
				tr.position = ActorLightPosition;

				m_Env.apply( light );
			}
		}

		private void setupActorCamera() {	//HomeScene_Unit/DetailScene.JSのCamera.Setupよりコピペ
			if( this.m_ActorDetailCamera != null ) {
				Camera cmr = this.m_ActorDetailCamera;
				cmr.transform.position = ActorCameraPosition;
				cmr.transform.rotation = Quaternion.identity;
				cmr.transform.Rotate( ActorCameraEulerAngle );
				cmr.nearClipPlane = ActorCameraNearClip;
				cmr.farClipPlane = ActorCameraFarClip;
				cmr.enabled = true;
				// The camera must carry cMb3DAdjustVerticalAspect, because the field of view is
				// set through that component.
				cmr.gameObject.GetComponent<cMb3DAdjustVerticalAspect>().BaseFieldOfView = ActorCameraFieldOfView;
			}
		}

		/// <summary>
		/// Returns at once when the player's kunoichi is the same instance as m_Kunoichi. Otherwise
		/// it loads the new actor and mark atlas together, releases the previous atlas afterwards,
		/// and points the entry and stage panels at the new actor, because LoadKunoichi replaces
		/// m_KunoichiActor.
		/// </summary>
		public IEnumerator ChangeKunoichi( bool showActor = true, bool entry = false ) {	//showActor false=エントリー画面
			cKunoichi kunoichi = ParamManager.Player.Kunoichi;
			if( m_Kunoichi == kunoichi ) {
				yield break;
			}
			
			cKunoichi prev = m_Kunoichi;
			m_Kunoichi = kunoichi;
			
			cPlayer player = ParamManager.Player;
			
			System.Collections.ArrayList	corList = new System.Collections.ArrayList();
			cCoroutine.Pool( this.LoadKunoichi( player.Kunoichi, showActor, entry ), corList, false );
			cCoroutine.Pool( player.Kunoichi.loadMarkAtlas(), corList, false );
			
			while( cCoroutine.Run( corList, 50 ) ) {
				yield return null;
			}
			prev.releaseMarkAtlas();

			if( m_Entry != null ) {
				m_Entry.ActorKunoichi = m_KunoichiActor;
			}

			if (this.m_StageSelect != null){
				this.m_StageSelect.KunoichiActor = this.m_KunoichiActor;
			}
		}

		public bool CheckChangeKunoichi() {
			// Compares IDs, while ChangeKunoichi compares instances.
			return !( this.m_Kunoichi.ID == ParamManager.Player.Kunoichi.ID );
		}

		/// <summary>
		/// Records what is visible, fades out, hides the caller panels and waits for them to stop,
		/// then hides its own parts. It then runs the unit status detail screen. Afterwards
		/// InitializeLayer re-applies the Detail3D camera and environment, only the parts that were
		/// visible are shown again, and the screen fades back in.
		/// </summary>
		public IEnumerator ExecuteUnitDetail( stdcol.List<aPrefabController> caller, cSamurai samurai ) {
			bool	bg_disp		= this.m_Background.IsShow;
			bool	ac_disp		= this.m_KunoichiActor.Object.activeSelf;
			bool	cm_disp		= this.m_CommonMenu.IsShow;

			GenericUI.FadeOut( 0.0f );
			while( GenericUI.IsFadePlaying ) {
				yield return null;
			}
			
			foreach( aPrefabController pre in caller ) {
				pre.Hide( 0.0f );
			}
			
			foreach( aPrefabController pre in caller ) {
				while( pre.IsPlaying ) {
					yield return null;
				}
			}
			
			if( bg_disp ) {
				this.m_Background.Hide( 0.0f );
			}
			if( ac_disp ) {
				this.m_KunoichiActor.Hide();
			}
			if( cm_disp ) {
				this.m_CommonMenu.Hide( 0.0f );
			}
			
			yield return cPrefabControllerCommonUIUnitStatusDetail.ExecuteUnitStatusDetail( samurai, this, null, true );
			InitializeLayer();
			
			foreach( aPrefabController pre in caller ) {
				pre.Show( 0.0f );
			}
			
			if( bg_disp ) {
				this.m_Background.Show( 0.0f );
			}
			if( ac_disp ) {
				this.m_KunoichiActor.Show();
			}
			if( cm_disp ) {
				this.m_CommonMenu.Show( 0.0f );
			}
			
			GenericUI.FadeIn( 0.0f );
		}

		/// <summary>
		/// Same hide, detail and restore sequence as ExecuteUnitDetail, but it opens the weapon
		/// detail screen.
		/// </summary>
		public IEnumerator ExecuteWeaponDetail( stdcol.List<aPrefabController> caller, cWeapon weapon ) {
			bool bg_disp = this.m_Background.IsShow;
			bool ac_disp = this.m_KunoichiActor.Object.activeSelf;
			bool cm_disp = this.m_CommonMenu.IsShow;

			GenericUI.FadeOut( 0.0f );
			while( GenericUI.IsFadePlaying ) {
				yield return null;
			}

			foreach( aPrefabController pre in caller ) {
				pre.Hide( 0.0f );
			}

			foreach( aPrefabController pre in caller ) {
				while( pre.IsPlaying ) {
					yield return null;
				}
			}

			if( bg_disp ) {
				this.m_Background.Hide( 0.0f );
			}
			if( ac_disp ) {
				this.m_KunoichiActor.Hide();
			}
			if( cm_disp ) {
				this.m_CommonMenu.Hide( 0.0f );
			}

			yield return cPrefabControllerCommonUIWeaponDetail.ExecuteUnitStatusDetail( weapon, this, null, true );
			InitializeLayer();

			foreach( aPrefabController pre in caller ) {
				pre.Show( 0.0f );
			}

			if( bg_disp ) {
				this.m_Background.Show( 0.0f );
			}
			if( ac_disp ) {
				this.m_KunoichiActor.Show();
			}
			if( cm_disp ) {
				this.m_CommonMenu.Show( 0.0f );
			}

			GenericUI.FadeIn( 0.0f );
		}


		private IEnumerator playBGM() {
			if( !cSceneControllerHomeMain.IsBgmPlaying ) {
				// ホームで動いてない時は流す（ホームで流してたとしても継承できてないと止まるので）
				yield return cSceneControllerHomeMain.PlayHomeBgm( true );
			}

			// The cue sheet is loaded only when it is missing, before the BGM plays.
			if( !SoundManager.HasCueSheet( BgmName ) ) {
				yield return SoundManager.LoadCueSheet( BgmName, false );
			}

			SoundManager.PlayBGM( BgmName, true, string.Empty, string.Empty );
		}

		/// <summary>
		/// With stopFade it stops the BGM and waits until the last BGM stops playing; otherwise it
		/// only reserves a stop. The cue sheet is released in both cases.
		/// </summary>
		private IEnumerator stopBGM( bool stopFade ) {
			if( stopFade ) {
				SoundManager.StopBGM();

				while( SoundManager.IsPlayLastBGM ) {
					yield return null;
				}
			} else {
				SoundManager.StopBGMReserved();
			}

			SoundManager.ReleaseCueSheet( BgmName );
		}

		/// <summary>
		/// True only when both quest IDs are non-zero and the quest exists, subject to genre rules.
		/// Week quests must match the server's day of the week. Key quests return whether their key
		/// data is in service, skipping the isOpened check. Other genres apart from scenario and
		/// chara refresh the campaign first. Otherwise the result is the quest's isOpened state.
		/// </summary>
		private bool checkJumpToStage() {
			if( m_LocalData == null ) {
				return false;
			}

			if( m_LocalData.QuestID == 0 || m_LocalData.StageQuestID == 0 ) {
				return false;
			}

			cQuestTable	qtable = GameManager.ParamManager.QuestTable;
			cQuestInfomation	info = qtable.get( m_LocalData.QuestID );
			if( info == null ) {
				return false;
			}

			//遅延要素考慮して、通信入る前に曜日チェック
			if( info.Genre == eQuestGenre.Week ) {
				cGameServer	server = GameManager.ParamManager.GameServer;
				if( qtable.checkDayOfWeek( server.Time.DayOfWeek, info.ID ) == false ) {
					return false;
				}
			} else {
				if( info.Genre == eQuestGenre.Key ) {
					cKeyQuestData	keyData = GameManager.ParamManager.QuestTable.getKeyQuestData( info.Story );
					if( keyData != null && keyData.InService == true ) {
						//戻ったときはタイムチェック不要
						return true;
					}
					return false;	//帰れなくする
				} else if( info.Genre != eQuestGenre.Scenario && info.Genre != eQuestGenre.Chara ) {
					qtable.updateCampaign();
				}
			}

			return info.isOpened;
		}

		private void clearFriendSamurai() {
			cPlayer player = GameManager.ParamManager.Player;
			// Clears the friend samurai from the first ten decks, indices 0 to 9.
			for( int i=0; i<10; i++ ) {
				player.getDeck( i ).clearFriendSamurai();
			}
		}
	}
}
