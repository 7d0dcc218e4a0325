/*
 * Runs the main battle scene: it reads the scene parameters, builds and cross-wires the battle
 * calculators, demo, camera, environment and UI, and then advances the battle one frame at a time.
 * Update waits on ExecWait and an initialized UI, hands Multi and PVPStandard modes to their own
 * update methods, and for solo play steps m_MainState through its phases. While the Start phase
 * runs, UpdateStart walks m_StartState through intro demos, fades and start-of-battle skills,
 * using goto case so that several stages can finish in one frame. SetupSceneParam has to set
 * m_Mode before InstantiateBattleObjects and getEnvironment read it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.App.Common;
using Samurai.App.Field;
using Samurai.ThreeD;

namespace Samurai.App.Battle
{
    public partial class cSceneControllerBattleMain : aSceneController
    {
        /// <summary>
        /// 現在手動で変更してください
        /// </summary>
        public const string DEFAULT_SOLO_BGM = "BGM_0022";
        public const string CenterNodeName = "Bip001 Pelvis";
        private const int TargetAllEnemyX = 0;
        private const int TargetAllEnemyY = 0;
        private const int TargetAllFriendX = 0;
        private const int TargetAllFriendY = 0;
        private const float LOOKAT_POS_HEIGHT = 1.5f;
        private const float WAIT_MEMBER_CHANGE = 0.5f;
        /// <summary>
        /// Composite format string; {0} takes the text of the received command.
        /// </summary>
        private const string DBG_LOG_COMMAND_RECEIVED_HEADER = "MultiBattle : Received [{0}]";
        private const int BATTLEPOINT_INDEX_MYSELF = 0;
        private const int CANCEL_BOUND_RESERVEDCOMMAND = 3;

        private eMode m_Mode;
        private eAutoCommandMode m_AutoCommandMode;
        /// <summary>
        /// Top-level battle phase driven by Update. Several cases advance it with ++, so the order
        /// in which the eMainState members are declared is part of the control flow.
        /// </summary>
        private eMainState m_MainState;
        /// <summary>
        /// Sub-phase used only while m_MainState is Start; UpdateInitialize moves it off None, and
        /// UpdateStart advances it until it hands control to the Turn phase.
        /// </summary>
        private eStartState m_StartState;
        private eTurnState m_TurnState;
        private eLeaderSkillState m_LeaderSkillState;
        private eKunoichiCommandState m_KunoichiCommandState;
        private eActionState m_ActionState;
        private eCommandSelectState m_CommandSelectState;
        private cMbBattlePoint m_BattlePoint;
        private bool m_BattleEnd;
        private bool m_BossFlag;
        private bool m_Escapeable;
        private bool m_EscapeDialogResult;
        private bool m_RandomEncountFlag;
        private bool m_AutoBattle;
        private bool m_AutoBattleEnd;
        private bool m_Retire;
        private cGameParamManager m_GameParamManager;
        private cPlayer m_Player;
        private cFieldData m_FieldData;
        private cEnemyParty m_EnemyParty;
        private bool m_DefeatedFlag;
        private bool m_isFirstEncount;
        private bool m_isWave;
        private bool m_isTower;
        /// <summary>
        /// Compared with m_WaveCount: the cooperation-before-end check only runs while m_WaveCount
        /// is below this value, and isPlayableDemoBattleStart treats a wave count of 1 or less as
        /// the first wave.
        /// </summary>
        private int m_WaveEnemyCount;
        private int m_WaveCount;
        private bool m_WaveEncount;
        private int m_LastSamurai;
        private cEnemyParty.eAdvantage m_Advantage;
        private bool m_isDestroyDummy;
        private bool m_FirstFadeIn;
        private bool m_NoContinue;
        private bool m_isContinue;
        private string m_BGMName;
        private string m_BossBGMName;
        private string m_SymbolBGMName;
        private string m_ZakoBGMName;
        private List<string> m_SceneParamaters;
        private float m_Time;
        private float m_FlexWaitTime;
        private bool m_FlexWaitTimeFlag;
        private bool m_SkillEffectFlag;
        private bool m_waitCheckStatus;
        private bool m_AllAttackFinish;
        private ArrayList m_AlreadyPickupList;
        public ArrayList m_ActiveSamuraiSkillDataList;
        public ArrayList m_ActiveEnemySkillDataList;
        private cPrefabControllerBattleUIMain m_UIMain;
        private cPrefabControllerCommonUIContinue m_UIContinue;
        private cKunoichi m_DetailKunoichi;
        private cSamurai m_DetailSamurai;
        private cBattleCalc m_BattleCalc;
        private cBattleCalcSamuraiSkill m_BattleCalcSamuraiSkill;
        private cBattleCalcEnemySkill m_BattleCalcEnemySkill;
        private cBattleDemo m_BattleDemo;
        private cMbBattleEnvironment m_BattleEnvironment;
        private cBattleRemote m_BattleRemote;
        private cBattleResult m_BattleResult;
        private cBattleCamera m_BattleCamera;
        private cBattleInfomation m_BattleInfo;
        private GameObject[] m_LookatDummyObject;
        private eBattleResult m_ResultStatus;
        private bool m_isMovingLoad;
        private cMbSamuraiContinueEffectMonitor m_samuraiContinueEffect;
        private int m_TargetIndexForSamurai;
        private int m_TargetIndexForEnemy;
        private cSamurai[] m_prevMemberChangeSamuraiList;
        private int m_continueInFieldReserveIndex;
        private bool m_isBreakExecMainLoop;
        private bool m_CheckMenu;
        private bool m_CheckEnemy;
        private bool m_CheckTurn;
        private bool m_SamuraiSpecialCutIn;
        private bool m_PvpCommandCutIn;
        private bool m_PvpSkillCutIn;
        private bool m_PreloadCutInAssetBundles;
        private bool m_AllAttackCutIn;
        private bool m_KunoichiPursuitCutIn;
        private bool m_ShowTutorial;
        private bool m_LoseDemoFlag;
        private bool m_loadSamuraiContinueEffect;
        private bool m_ShowKunoichiStatusDetail;
        private bool m_ShowSamuraiStatusDetail;
        private bool m_ShowMemberChangeWindow;
        private bool m_DeadMemberChange;
        /// <summary>
        /// Holds -1 when no samurai detail is requested; otherwise it is the thumbnail index
        /// returned by checkTouchSamuraiThumbnail.
        /// </summary>
        private int m_IndexShowStatusDetail = -1;
        private bool m_ShowPVPJudgement;
        private bool m_UseMobileItem;
        private bool m_ShowDialogKunoichiPursuit;
        private bool m_PreloadKunoichiPursuit;
        private bool m_ShowDialogAllAttack;
        private bool m_CooperationState;
        private bool m_CooperationStateBeforeEnd;
        private bool m_CooperationStateTurnStart;
        private bool m_PreShowDirection;
        private bool m_RePreLoadAllAttack;
        private bool m_playEffectBufferAll;
        private bool m_playEffectBufferAllStart;
        private bool m_playEffectBufferAllRetry;
        private bool m_ShowAllAttackFinishCutIn;
        private bool m_ExecuteDeadMemberChange;
        private ArrayList m_Exec_MainLoop_corList = new ArrayList();
        private Samurai.SDebug.cLoadCheck m_lc;
        private cAssetBundle m_ShadowAB;
        private cAssetBundle m_ActiveAB;
        private bool m_loadedThumbnail;
        private aMbActorControllerCommonBattle m_ActorKunoichiTemporary;
        private cMbMultiBattleController m_MultiBattleController;
        private cBattleDemoParallelChecker m_BattleDemoParallelChecker;
        /// <summary>
        /// Fixed at four entries, while the enemy-side array below is sized by Constants.ENEMY_MAX.
        /// </summary>
        private cMultiBattlePointStatus[] m_MultiBattlePointStatus = new cMultiBattlePointStatus[4];
        private int m_AuraIndex = -1;
        private cMultiBattlePointStatusEnemy[] m_MultiBattlePointStatusEnemy = new cMultiBattlePointStatusEnemy[Constants.ENEMY_MAX];
        private bool m_IsBlockReception;
        private bool m_IsExitMultiBattle;
        private cAssetBundle m_ShadowABMulti;
        private cAssetBundle m_TargetABMulti;
        private cMbActorControllerCommonSamurai m_ActorSamuraiMulti;
        private bool m_isSetupBattle;
        private bool m_isStartBattleMulti;
        private eAttackRange m_AttackRangeMulti;
        private bool m_isUpdateAttackRangeMulti;
        private int m_TargetIndex = -1;
        private Samurai.Network.cMultiplayBattleController m_MultiplayController;
        private bool m_isReserveCommandMulti;
        private int m_ReserveCommandIndexMulti;
        private cCommandActionData m_ReserveCommandDataMulti;
        private bool m_isShowContinueMulti;
        private bool m_isShowEscapeMulti;
        private bool m_RetireMulti;
        private ePvpState m_PvpState;
        private cBattlePvpMain m_PvpMain;
        private cSamurai m_LastSamuraiPlayerPvp;
        private int m_LastSamuraiPlayerPvpIndex;
        private cSamurai m_LastSamuraiRivalPvp;
        private cPvpActionQueue m_PopItem;
        
        #region static components

        /// <summary>
        /// Static, so the value outlives any single controller instance; InitializeStaticComponents
        /// puts it back to true.
        /// </summary>
        public static bool s_EnableParticle = true;
        public static void InitializeStaticComponents()
        {
            s_EnableParticle = true;
        }

        public static bool EnableParticle { get { return s_EnableParticle; } set { s_EnableParticle = value; } }

        #endregion // static components


        /// <summary>
        /// Every BGM name starts as DEFAULT_SOLO_BGM, so getBgmNameSolo returns that name unless a
        /// field is reassigned. The look-at dummies are sized by c_SamuraiMax and the member-change
        /// snapshot by DECK_MAX. The reserve index starts at -1, and m_FirstFadeIn starts true so
        /// that the first battle start fades in.
        /// </summary>
        public cSceneControllerBattleMain()
            : base()
        {
            m_BossBGMName = DEFAULT_SOLO_BGM;
            m_SymbolBGMName = DEFAULT_SOLO_BGM;
            m_ZakoBGMName = DEFAULT_SOLO_BGM;

            m_SceneParamaters = new List<string>();

            m_SkillEffectFlag = true;

            m_AlreadyPickupList = new ArrayList();

            m_ActiveSamuraiSkillDataList = new ArrayList();
            m_ActiveEnemySkillDataList = new ArrayList();

            m_LookatDummyObject = new GameObject[Constants.c_SamuraiMax];

            m_prevMemberChangeSamuraiList = new cSamurai[Constants.DECK_MAX];

            m_continueInFieldReserveIndex = -1;

            m_Escapeable = true;
            m_FirstFadeIn = true;
        }

        /// <summary>
        /// 起動直後に1フレーム実行か
        /// </summary>
        public bool isLaunchBattleMainDirect
        {
            // Returns a constant false, so the early return in each of the three load checks below
            // is skipped and they always consult the field asset cache.
            get
            {
                return false;
            }
        }

        /// <summary>
        /// field の cFieldAssetCache のロードをチェックする
        /// </summary>
        private bool isLoadBattleDemoCommonEnded
        {
            get
            {
                if (isLaunchBattleMainDirect)
                {
                    return true;
                }

                // When there is no cache, or it has not been cached yet, the check falls through
                // to true, so the battle is not held back waiting for assets that are not being
                // loaded. Only a cached cache reports its real load-end flag.
                if (cFieldAssetCache.exists())
                {
                    cFieldAssetCache cache = cFieldAssetCache.get();
                    if (cache != null && cache.Cached)
                    {
                        return cache.loadDemoCommonEnd;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// field の cFieldAssetCache のロードをチェックする
        /// </summary>
        private bool isLoadBattleDemoMainSamuraiEnded
        {
            get
            {
                if (isLaunchBattleMainDirect)
                {
                    return true;
                }

                if (cFieldAssetCache.exists())
                {
                    cFieldAssetCache cache = cFieldAssetCache.get();
                    if (cache != null && cache.Cached)
                    {
                        return cache.loadDemoMainSamuraiEnd;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Same rule as the two checks above, applied to the cache's overall demo load-end flag.
        /// </summary>
        private bool isLoadBattleDemoEnded
        {
            get
            {
                if (isLaunchBattleMainDirect)
                {
                    return true;
                }

                if (cFieldAssetCache.exists())
                {
                    cFieldAssetCache cache = cFieldAssetCache.get();
                    if (cache != null && cache.Cached)
                    {
                        return cache.loadDemoEnd;
                    }
                }

                return true;
            }
        }

        #region property
        public eMode Mode { get { return m_Mode; } }
        public eAutoCommandMode AutoCommandMode { get { return m_AutoCommandMode; } }
        public cPrefabControllerBattleUIMain UIMain { get { return this.m_UIMain; } }
        public cFieldData fieldData { get { return m_FieldData; } }
        /// <summary>
        /// Reads false while m_UIMain is null, and a write made before the UI exists is dropped
        /// rather than stored.
        /// </summary>
        private bool KunoichiCommandEnable { get { return (this.m_UIMain != null && this.m_UIMain.KunoichiCommandEnable); } set { if (this.m_UIMain != null) { this.m_UIMain.KunoichiCommandEnable = value; } } }
        private bool MemberChangeEnable { get { return (this.m_UIMain != null && this.m_UIMain.MemberChangeEnable); } set { if (this.m_UIMain != null) { this.m_UIMain.MemberChangeEnable = value; } } }
        public cBattleCalc BattleCalc { get { return this.m_BattleCalc; } }
        public cBattleCalcSamuraiSkill BattleCalcSamuraiSkill { get { return this.m_BattleCalcSamuraiSkill; } }
        public cBattleCalcEnemySkill BattleCalcEnemySkill { get { return this.m_BattleCalcEnemySkill; } }
        public cBattleDemo BattleDemo { get { return this.m_BattleDemo; } }
        public cBattleRemote BattleRemote { get { return this.m_BattleRemote; } }
        public cMbBattlePoint BattlePoint { get { return this.m_BattlePoint; } }
        public bool BossFlag { get { return this.m_BossFlag; } }
        public bool DefeatedFlag { get { return this.m_DefeatedFlag; } set { this.m_DefeatedFlag = value; } }
        public bool FlexWaitTimeFlag { get { return this.m_FlexWaitTimeFlag; } set { this.m_FlexWaitTimeFlag = value; } }
        public eBattleResult ResultStatus { get { return this.m_ResultStatus; } set { this.m_ResultStatus = value; } }
        #endregion

        /// <summary>
        /// シーンからパラメータを取得して、その値で変数を初期化する
        /// </summary>
        private void SetupSceneParam()
        {
            // The values are matched as exact strings. A missing or unrecognised Mode falls back
            // to Solo, and only the literal "true" turns on Tower or Wave.
            string sceneTower = SceneManager.GetValue("Tower");
            string sceneMode = SceneManager.GetValue("Mode");
            string sceneWave = SceneManager.GetValue("Wave");

            //mode
            if (sceneMode == "PVP_STANDARD")
            {
                m_Mode = eMode.PVPStandard;
            }
            else if (sceneMode == "MULTI")
            {
                m_Mode = eMode.Multi;
            }
            else
            {
                m_Mode = eMode.Solo;
            }

            //tower
            m_isTower = (sceneTower == "true");

            //wave
            m_isWave = (sceneWave == "true") || m_isTower;
        }

        private void InitializeBattleFlags()
        {
            m_Retire = false;
            m_isDestroyDummy = false;
        }

        /// <summary>
        /// Puts every state machine back to None. Update does nothing in the None main state, so
        /// something has to move m_MainState on before the battle advances.
        /// </summary>
        private void InitializeBattleStates()
        {
            m_MainState = eMainState.None;
            m_StartState = eStartState.None;
            m_TurnState = eTurnState.None;
            m_LeaderSkillState = eLeaderSkillState.None;
            m_KunoichiCommandState = eKunoichiCommandState.None;
            m_ActionState = eActionState.None;
            m_CommandSelectState = eCommandSelectState.None;
        }

        private void SetupPrevMemberChangeSamuraiList()
        {
            // The snapshot is taken only in Solo mode; in other modes the array keeps its previous
            // contents.
            if (m_Mode != eMode.Solo)
            {
                return;
            }

            // Copies the deck's samurai for slots 0 to DECK_MAX-1, taken just before any member
            // change.
            cSamurai[] dest = m_prevMemberChangeSamuraiList;
            for (int i = 0; i < Constants.DECK_MAX; i++)
            {
                //侍の入れ替え直前の候補者リストを保持する
                dest[i] = ParamManager.Player.Deck.getSamurai(i);
            }
        }
        #region instantiate / initialize

        /// <summary>
        /// The calculators, battle info and result are always recreated. When reuse is true the
        /// existing camera, demo, environment and UI are kept and only rewired to the new
        /// calculator, so a reuse call needs an earlier call with reuse false; otherwise
        /// m_BattleDemo and m_BattleCamera are null at the wiring lines.
        /// </summary>
        private void InstantiateBattleObjects(bool reuse)
        {
			#region 初期化
			m_BattleCalc = new cBattleCalc(this);
			m_BattleCalcSamuraiSkill = new cBattleCalcSamuraiSkill(this);
			m_BattleCalc.BattleCalcSamuraiSkill = m_BattleCalcSamuraiSkill;
			m_BattleCalcEnemySkill = new cBattleCalcEnemySkill(this);
			m_BattleCalc.BattleCalcEnemySkill = m_BattleCalcEnemySkill;

			m_BattleInfo = new cBattleInfomation();
			m_BattleResult = new cBattleResult(this, m_BattleCalc, m_BattleInfo);
			// The remote object is created only in Multi mode; in other modes the field keeps
			// whatever it held before.
			if (m_Mode == eMode.Multi) {
				m_BattleRemote = new cBattleRemote();
			}

			if (!reuse) {
				// Camera and demo refer to each other, so both are constructed before either
				// reference is assigned.
				m_BattleCamera = new cBattleCamera(this);
				m_BattleDemo = new cBattleDemo(this.ResourceManager, this, m_BattleCalc);
				m_BattleDemo.BattleCamera = m_BattleCamera;
				m_BattleCamera.BattleDemo = m_BattleDemo;


				GameObject battleEnvObj = new GameObject("BattleEnvironment");
				m_BattleEnvironment = battleEnvObj.AddComponent<cMbBattleEnvironment>();
				m_BattleEnvironment.Initialize();
				// getEnvironment reads m_Mode and m_GameParamManager, so both must be set before a
				// non-reuse call.
				m_BattleEnvironment.QuestEnvironment = this.getEnvironment();

				m_UIMain = new cPrefabControllerBattleUIMain(this);
			}

			// Runs on both paths, so reused components point at the newly created calculator
			// rather than the discarded one.
			m_BattleCalc.UIMain = m_UIMain;
			m_BattleCalc.BattleDemo = m_BattleDemo;
			m_BattleDemo.BattleCalc = m_BattleCalc;
			m_BattleCamera.BattleCalc = m_BattleCalc;
			#endregion
        }

        /// <summary>
        /// PVP has its own environment lookup. For everything else the field defaults to No024 at
        /// Normal difficulty; tower battles take the field from the enterable floor's BG value and
        /// stay at Normal, and other battles take both field and difficulty from the field data
        /// when it exists.
        /// </summary>
        private cQuestEnvironment getEnvironment()
        {
            if (m_Mode == eMode.PVPStandard)
            {
                return m_GameParamManager.QuestEnvironmentTable.getEnvironmentPVP();
            }

            //field
            var questMgrData = m_GameParamManager.FieldData;
            //デバッグ用デフォルトフィールドNo
            eFieldType fieldNo = eFieldType.No024;
            eQuestDifficulty difficulty = eQuestDifficulty.Normal;
            if (this.m_isTower)
            {
                var tower = ParamManager.Tower;
                var fInfo = ParamManager.TowerData.getFloorInfo(tower.EnterableFloor);
                fieldNo = (eFieldType)fInfo.BG;
            }
            else if (questMgrData != null)
            {
                fieldNo = questMgrData.GetBattleFieldType();
                difficulty = questMgrData.Difficulty;
            }

            return m_GameParamManager.QuestEnvironmentTable.getEnvironment(fieldNo, difficulty);
        }

        #endregion

        public override void Awake()
        {
            // Camera clear flags are fixed before base.Awake runs, and any BGM still playing is
            // stopped when the battle scene wakes.
            cUtility.FixedCameraClearFlags();

            base.Awake();

            SoundManager.StopBGM();
        }

        public override void Update()
        {
			// While ExecWait is false the whole frame is skipped, base.Update included.
			if (!this.ExecWait) {
				return;
			}

			base.Update();

			if (m_UIMain == null || !m_UIMain.IsInitialize) {
				return;
			}

            //各種メニューをタッチ出来ないようにする.
            m_UIMain.setSamuraiItemTouchEnable(false);

            // Multi and PVP return here, so the solo menu checks, main-state switch, demo update
            // and thumbnail handling below run only in Solo mode.
            if (m_Mode == eMode.Multi)
            {
                this.Update_Multi();
                return;
            }
            if (m_Mode == eMode.PVPStandard)
            {
                this.Update_Pvp();
                return;
            }

			//メニューコマンド
			if (!m_CheckMenu && this.m_UIMain.MenuButtonPress && !UIMain.isShowingSamuraiStatusDetail)
			{
				m_CheckMenu = true;
			}
			if (m_CheckMenu)
			{
				return;
			}

			//敵の確認
			if (!m_CheckEnemy && this.m_UIMain.EnemyButtonPress && !UIMain.isShowingEnemyStatusDetail)
			{
				m_CheckEnemy = true;
			}
			if (m_CheckEnemy)
			{
				return;
			}

			//味方の確認
			if ( !m_CheckEnemy && this.m_UIMain.EnemyButtonPress && !UIMain.isShowingSamuraiStatusDetail)
			{
				m_CheckEnemy = true;
			}
			if (m_CheckEnemy)
			{
				return;
			}

			//ターン表示
			if (!m_CheckTurn && this.m_UIMain.TurnButtonPress)
			{
				m_CheckTurn = true;
			}
			if (m_CheckTurn)
			{
				return;
			}

			switch (m_MainState)
			{
			case eMainState.None:
				break;
			case eMainState.Initialize:
				{
					this.UpdateInitialize();
				}
				break;

			case eMainState.Start:
				{
                    this.execFFButton();
					this.UpdateStart();
				}
				break;

			// During turns, fast-forward input and the turn logic run first, and the full-screen
			// skip tap is checked afterwards.
			case eMainState.Turn:
				{
                    execFFButton();

					this.UpdateTurn();

					this.UpdateTouchFullScreen();
				}
				break;

			// A true result means the leader-skill step is done, and ++ moves to the next declared
			// main state.
			case eMainState.LeaderSkill:
                if (this.UpdateLeaderSkill(eSkillTiming.BattleResult))
				{
					m_MainState++;
				}
				break;

			case eMainState.SamuraiSkill:
                if (this.UpdateSamuraiSkill(eSkillTiming.BattleResult))
				{
					m_MainState++;
				}
				break;

			case eMainState.CooperationBeforeEnd:
                if (!m_Retire)
                {
                    // Cooperation before the end is computed only when not retiring, and only
                    // outside wave mode or while waves remain. For example, wave 2 of 3 computes
                    // it, while wave 3 of 3 skips it.
                    if (!m_isWave || (m_WaveCount < m_WaveEnemyCount))
                    {
                        this.m_CooperationStateBeforeEnd = this.m_BattleCalc.calcCooperationBeforeEnd();
                    }
                }
                m_MainState++;
				break;

            case eMainState.CooperationBeforeEndWait:
                {
                    // Waits, frame after frame, for as long as the cooperation flag stays true.
                    if (m_CooperationStateBeforeEnd)
                    {
                        break;
                    }

                    m_MainState++;
                }
                break;

			case eMainState.End:
                {
                    //全攻撃演出中は勝利処理に入らないように
                    //これがないと連携の演出中に戦闘が終わる事があるのでNGっぽい.
                    if (UIMain.isShowingSamuraiStatusDetail || UIMain.isPreloadAllAttackCutIn)
                    {
                        break;
                    }

                    // Finishing is deferred while a status detail or all-attack preload is
                    // showing. It proceeds once the demo reports the battle ended or the result is
                    // anything other than Win, and the result lists are copied into m_BattleInfo
                    // before UpdateEnd runs.
                    if (m_BattleDemo.checkBattleEnd() || m_ResultStatus != eBattleResult.Win)
                    {
                        if (m_BattleInfo != null)
                        {
                            this.m_BattleInfo.SamuraiResultList = m_BattleCalc.getSamuraiResultList();
                            this.m_BattleInfo.EnemyResultList = m_BattleCalc.getEnemyResultList();
                        }
                        this.UpdateEnd();
                        // In wave mode the team order and command UI stay visible between waves.
                        if (!m_isWave)
                        {
                            this.m_UIMain.ShowTeamOrder(false);
                            this.m_UIMain.ShowCommand(false);
                        }
                        // EndIdle is a parking state: its case does nothing, so End-phase
                        // processing happens only once.
                        m_MainState = eMainState.EndIdle;
                    }
                }
				break;

			case eMainState.EndIdle:
				{

				}
				break;

			// Any main state without its own case advances by exactly one member per frame.
			default:
				{
					++m_MainState;
				}
				break;
			}

			// The demo is updated after the state logic on every solo frame, including EndIdle.
			if (m_BattleDemo != null)
			{
				m_BattleDemo.Update();
			}

			//自動の場合、アイテムなどは表示しない.
			m_UIMain.SetBtnModeOrderItem(!m_AutoBattle);

			//サムライの詳細のタップ
			if (!m_CheckMenu && !m_AutoBattle && m_UIMain.isShowableSamuraiThumbnail())
			{
				if (!m_ShowSamuraiStatusDetail)
				{
					this.m_IndexShowStatusDetail = m_UIMain.checkTouchSamuraiThumbnail();
					if (m_IndexShowStatusDetail != -1)
					{
						m_ShowSamuraiStatusDetail = true;
					}
				}
			}
        }

        private void UpdateTouchFullScreen()
        {
            // One full-screen tap skips every running demo and then turns full-screen touch off,
            // so a single tap skips only once.
            if (m_UIMain.IsTouchFullscreen)
            {
                if (m_BattleDemo != null)
                {
                    m_BattleDemo.skipAllDemo();
                }

                GenericUI.SetEnabledTouchFullscreen(false);
            }
        }

        private string getBgmNameSolo()
        {
            string bgmName = null;
            // Boss takes precedence over a random encounter: if both flags are set, the boss BGM
            // is chosen; if neither is set, the symbol BGM is used.
            if (m_BossFlag)
            {
                bgmName = this.m_BossBGMName;
            }
            else if (m_RandomEncountFlag)
            {
                bgmName = this.m_ZakoBGMName;
            }
            else
            {
                bgmName = this.m_SymbolBGMName;
            }
            return bgmName;
        }

        private string getBgmNameMulti()
        {
            // Multi mode picks between two fixed names based only on the boss flag.
            string bgmName = null;

            if (m_BossFlag)
            {
                bgmName = "BGM_0032";
            }
            else
            {
                bgmName = "BGM_0031";
            }
            return bgmName;
        }

        private string getBgmNamePVPStandard()
        {
            return "BGM_0014";
        }

        private string getBgmName()
        {
            switch (m_Mode)
            {
                case eMode.Solo:
                    return this.getBgmNameSolo();

                case eMode.Multi:
                    return this.getBgmNameMulti();

                // Any mode without its own case gets the PVP name.
                case eMode.PVPStandard:
                default:
                    return getBgmNamePVPStandard();
            }
        }

        private void playBgm(bool isAutoFadeIgnored = false)
        {
            // With no BGM name set, nothing is played and the current BGM state is left alone.
            if (m_BGMName != null)
            {
                SoundManager.PlayBGM(this.m_BGMName, isAutoFadeIgnored);
            }
        }

        private bool isPlayableDemoBattleStart()
        {
            // True outside wave mode or on the first wave. For example, m_WaveCount 2 gives false,
            // and UpdateStart then takes the wave-start path instead of the full opening demo.
            return (!m_isWave || (m_WaveCount <= 1));
        }


        private void UpdateInitialize()
        {
			// Moves both m_MainState and m_StartState forward one member each, which starts the
			// Start phase from its first stage.
			m_MainState++;
			m_StartState++;
        }

        /// <summary>
        /// Each case either breaks, which waits and resumes the same stage next frame, or jumps to
        /// the next stage with goto case, so stages with nothing to wait for finish in one frame.
        /// </summary>
        private void UpdateStart()
		{
			switch (m_StartState)
			{
			case eStartState.None:
				{

				}
				break;

			case eStartState.Data:
				{
					// The first wave builds the actor turn order and instantiates the opening
					// demo. GuardSetActorTurnArray stays set until the End stage clears it. Later
					// waves only reset the free camera, reload the samurai and start the wave
					// demo.
					if (isPlayableDemoBattleStart())
					{
						m_BattleCalc.setActorTurnArray();

                        this.m_BattleCalc.GuardSetActorTurnArray = true;
                        this.m_BattleCamera.setLastSamuraiEntireCameraIndex(this.m_BattleCalc.getFirstActionSamurai());
						m_BattleDemo.battleDemoBattleStartInstantiate(m_BossFlag);
					}
					else
					{
                        BattlePoint.InitFreeCamera();

                        reloadSamurai();
						m_BattleDemo.InitializeWaveStart();
					}

					++m_StartState;
				}
				goto
				case eStartState.Display;

			case eStartState.Display:
				{
                    // The intro is not shown until any running fade finishes.
                    if (GenericUI.IsFadePlaying) break;

                    m_UIMain.ShowBattleStart();
                    m_UIMain.ShowTeamOrderEnemy(true);

					if (isPlayableDemoBattleStart())
					{
                        this.m_BattleDemo.battleStartDemo(this.m_BattleCalc.getFirstActionSamurai());
					}
					else
					{
                        this.m_BattleDemo.battleStartDemo(this.m_BattleCalc.getFirstActionSamurai(), this.m_isWave);
					}

                    // In wave mode only the first battle start fades in; for example, on wave 2
                    // with m_FirstFadeIn already false, no fade is started.
                    if (!m_isWave || m_FirstFadeIn) { 
						GenericUI.SetFadeDuration(0.25f);
	                    GenericUI.FadeIn(0.0f);
                        m_FirstFadeIn = false;
                    }

                    if (m_isFirstEncount)
                    {
                        playKunoichiVoice(Constants.KUNOICHI_VOICE_START_R, eKunoichi.None);
                    }

                    this.applyFFMode();
					this.m_StartState = eStartState.WaitStartDemo;
				}
				goto
				case eStartState.WaitStartDemo;

			case eStartState.WaitStartDemo:
				{
                    // Both the fade and the battle-start demo must finish before the pickup demo
                    // begins.
                    if (GenericUI.IsFadePlaying) break;

					if (!this.BattleDemo.battleDemoIsEnd())
					{
						break;
					}

					this.m_StartState = eStartState.PickupDemo;
				}
				goto
				case eStartState.PickupDemo;

				// ピックアップ演出
			case eStartState.PickupDemo:
				{
					// The pickup demo is started once and falls through at once to its wait stage,
					// which holds until the fade and demo finish.
					this.playPickupDemo();
                    GenericUI.SetFadeDuration(0.25f);
                    GenericUI.FadeIn(0.0f);


					m_StartState = eStartState.WaitPickupDemo;
				}
				goto
				case eStartState.WaitPickupDemo;

			case eStartState.WaitPickupDemo:
				{
                    if (GenericUI.IsFadePlaying) break;

					if (!this.BattleDemo.battleDemoIsEnd())
					{
						break;
					}

					this.m_UIMain.ShowTeamOrder(true);
					m_StartState = eStartState.ShowDirection;
				}
				goto
				case eStartState.ShowDirection;

			case eStartState.ShowDirection:
				{
                    // Fade settings go back to default, and start-of-battle samurai skills are
                    // calculated here rather than after their effects play.
                    GenericUI.SetFadeDefaultProperty();
					// 演出の終了を待たず即座に変更する
					this.m_BattleCalcSamuraiSkill.calcActivateSkillStartBattle();
					m_StartState = eStartState.LeaderSkill;
				}
				goto
				case eStartState.LeaderSkill;

			case eStartState.LeaderSkill:
                // Leader-skill effects must report completion first. Enemy start-of-battle skills
                // are calculated only after the samurai skill stage completes, and then shown in
                // the next stage.
                if (this.UpdateLeaderSkill(eSkillTiming.StartBattle))
				{
					m_StartState = eStartState.SamuraiSkill;
				}
				else
				{
					break;
				}
				goto
				case eStartState.SamuraiSkill;

			case eStartState.SamuraiSkill:
                if (this.UpdateSamuraiSkill(eSkillTiming.StartBattle))
				{
					this.m_BattleCalcEnemySkill.calcActivateSkillStartBattle();
					m_StartState = eStartState.EnemySkill;
				}
				else
				{
					break;
				}
				goto
				case eStartState.EnemySkill;

			case eStartState.EnemySkill:
                if (this.UpdateEnemySkill(eSkillTiming.StartBattle))
				{
					m_StartState = eStartState.End;
				}
				else
				{
					break;
				}

				goto
				case eStartState.End;

			case eStartState.End:
				// カメラの移動が終わるまで待つ
				if (this.m_BattleCamera.isGlobalCameraMoving())
				{
					break;
				}
				this.m_BattleCalc.FirstAction = false;
				this.m_BattleCalc.GuardSetActorTurnArray = false;
				m_MainState = eMainState.Turn;
				m_TurnState = eTurnState.Start;
				break;
			}
		}
    }
}
