/*
 * Runs one quest field from entry to exit as a phase state machine. create() prepares the field
 * data, either starting the quest on the server or resuming a saved one, and builds or reloads the
 * field controller, whose step reports arrive in callback(). execute() then loops while m_Phase is
 * InGame. Input(), Update() and callback() change m_Phase, and the loop hands each non-InGame
 * phase to its own coroutine, which usually sets InGame again. When the loop exits, the final
 * phase picks the ending: clear and result reporting, failure, encounter, or floor jump. The
 * expected order is the constructor, create(), execute() and per-frame Update().
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Samurai.Network;
using Samurai.App.Common;
using Samurai.App.Battle;
using Samurai.Sound;
using Samurai.App.Generic;

namespace Samurai.App.Field
{
    public class cFieldLogic
    {
        /// <summary>
        /// Every state the field can be in. Only InGame accepts input and counts time, and the
        /// execute loop runs only while the phase is InGame. Every other value is either handled
        /// inside the loop and returned to InGame, or it ends execute() and selects an ending.
        /// </summary>
        private enum ePhase
        {
            InGame = 0,
            Start,
            Goal,
            Clear,
            Lose,
            Escape,
            Failure,
            Option,
            Encount,
            ChakraGet,
            ChakraGetSkill,
            DeckUnit,
            Kunoichi,
            Warp,
            Trap,
            GateSwitch,
            PowerSpot,
            Chest,
            Target,
            Result,
            UseItem,
            WalkSkill,
            Continue,
            Map,
            Tutorial,
            Event,
            JumpCheck, /// 追加ダイアログを表示するだけ
            Jump,
            Portal,
            Unlock,
            MemberChange,
        }

        /// <summary>
        /// Turn cooldown in seconds. Input() loads it into m_TurnLimit after each turn and
        /// decreases it by Time.deltaTime, so at 60 fps a held turn button repeats after about 60
        /// frames. Releasing the stick (Neutral) clears the wait at once.
        /// </summary>
        private const float TurnLimit = 1.0f;

        public cPrefabControllerFieldUIMain UI { get; private set; }

        private aFieldController m_FieldController;

        private cFieldData m_FieldData;
		private cQuestInfomation m_QuestInfo;

        private cFieldKunoichiSkill m_KunoichiSkill;

        private ePhase m_Phase;

        private cPlayer m_Player;

        /// <summary>
        /// Remaining turn cooldown. A turn is accepted only when this is at or below zero. Any
        /// move, back step or side step resets it to zero, so a turn right after a step is not
        /// delayed.
        /// </summary>
        private float m_TurnLimit = 0.0f;

        /// <summary>
        /// Number of the BGM cue sheet currently loaded. Zero means none; releaseBGM() relies on
        /// this.
        /// </summary>
        private int m_BgmNo;

        /// <summary>
        /// True while the field BGM is playing. playBGM() sets it and stopBGM() clears it after the
        /// last BGM has stopped.
        /// </summary>
        private bool m_BgmPlay;

        /// <summary>
        /// Keeps Update() idle until execute() has passed its start phase, so the controller is not
        /// updated and time does not count while create() and the start banner are running.
        /// </summary>
        private bool m_Initializing = true;

        /// <summary>
        /// Deck slot whose unit button Input() saw pressed. executeDeckUnit() passes it to the
        /// samurai status screen.
        /// </summary>
        private int m_UnitIndex;

        /// <summary>
        /// Set by executeJump(). On the next execute() the Start phase skips the quest-start banner
        /// once, because the player arrived by stairs or by a drop rather than at a quest start.
        /// </summary>
        private bool m_Jumped;

		/// <summary>
		/// True when the player leaves through a portal or an escape item. The Clear ending then
		/// skips clear events and the success banner, and executeResult() reports LoseAndClear
		/// instead of Clear.
		/// </summary>
		private bool m_PortalExit;

        /// <summary>
        /// Set on the first controller step report and copied to the status UI's
        /// AnnouncePermitFlag.
        /// </summary>
        private bool m_AnnouncePermitFlag;
		
		/// <summary>
		/// Set from outside through ForceClear. The next create() turns it into the Result phase
		/// and resets it, so the quest ends with a result report without entering play.
		/// </summary>
		private bool m_ForceClear;

        /// <summary>
        /// Viewer choice passed to the constructor. Single sets viewer mode and switches the
        /// kunoichi field skill off until create() builds a controller.
        /// </summary>
        public enum eViewer
        {
            None = 0,
            Single,
        };
        /// <summary>
        /// Set by the callback that the server's endQuest and jumpQuest calls receive.
        /// </summary>
        public bool isDlcUpdate { get; private set; }
        /// <summary>
        /// True when the quest genre is Infinity. A time-out Failure then goes straight to Lose,
        /// with no continue offered.
        /// </summary>
        public bool isInfinity { get; private set; }

        /// <summary>
        /// Pending story events. They come from create() (after a won battle), from callback()
        /// (touching a cell) or from the start and clear checks. Only Demo2D and Demo2Db entries
        /// with a non-zero ID are played, and each playing site sets this back to null.
        /// </summary>
        private sQuestEvent[] m_EventID;

        /// <summary>
        /// Handle to the looping sound started by a TrapD1 cell. At most one exists; it is stopped
        /// once the player's step lands on anything other than a trap, or when a trap other than
        /// TrapD1 runs.
        /// </summary>
        private cMbCriAtomSource m_TrapD1LoopSE = null;

        /// <summary>
        /// Set by every controller step report. Where the phase stays InGame it is written to local
        /// storage at once, otherwise after the phase's handler finishes in execute(). Goal and
        /// encounter steps clear it so those steps are not saved.
        /// </summary>
        private bool m_SaveRequest = false;

        private bool m_isDebugCleared = false;

        /// <summary>
        /// True when create() resumed a saved quest. Start-of-field events are then skipped, and
        /// resume() runs once when play begins.
        /// </summary>
        private bool m_resumption = false;
        /// <summary>
        /// Source of the resume state. Its concrete type also decides between co-op and solo
        /// handling: which controller is built, how clear is checked and which server end call is
        /// made.
        /// </summary>
        private readonly cQuestResumptionHandler m_resumptionHandler = null;

        private readonly bool m_isViewerMode;

        /// <summary>
        /// Services taken from the parent scene and game manager once in the constructor and used
        /// by every coroutine below.
        /// </summary>
        private readonly aSceneController ParentScene;
        private readonly cGameManager GameManager;
        private readonly cGameParamManager ParamManager;
        private readonly cSceneManager SceneManager;
        private readonly cSoundManager SoundManager;
        private readonly cSceneControllerGenericMain GenericUI;

        /// <summary>
        /// Wires the logic to the UI, the scene services and the player's kunoichi skill. Any
        /// exception is logged rather than thrown, so fields after the failing line keep their
        /// default values.
        /// </summary>
        public cFieldLogic(cPrefabControllerFieldUIMain uiMain, cQuestResumptionHandler resumptionHandler, aSceneController parentScene, eViewer viewer)
        {
            try
            {
                this.UI = uiMain;
                this.ParentScene = parentScene;
                this.GameManager = this.ParentScene.GameManager;
                this.ParamManager = this.GameManager.ParamManager;
                this.SceneManager = this.GameManager.SceneManager;
                this.SoundManager = this.GameManager.SoundManager;
                this.GenericUI = parentScene.GenericUI;

                this.m_resumptionHandler = resumptionHandler;
                this.m_resumption = false;
                
                cGameParamManager paramManager = this.GameManager.ParamManager;
                this.m_Player = paramManager.Player;

                var kunoichi = this.m_Player.Kunoichi;
                this.m_KunoichiSkill = kunoichi.FieldKunoichiSkill;
                // Back-reference so the kunoichi skill code can reach this logic, for example to
                // change phase-related state.
                this.m_KunoichiSkill.FieldLogic = this;

                // Quest row for the current field ID. Only its genre is used here, to set
                // isInfinity.
                var qset = paramManager.QuestTable.get(paramManager.FieldID);
                this.isInfinity = (qset.Genre == eQuestGenre.Infinity);

                switch (viewer)
                {
                    case eViewer.Single:
                        this.m_isViewerMode = true;

                        if (this.m_KunoichiSkill != null)
                        {
                            this.m_KunoichiSkill.SkillOff = true;
                        }
                        break;

                    default:
                        this.m_isViewerMode = false;
                        break;
                }
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.LogException(e);
            }
        }

        /// <summary>
        /// Prepares the field for execute(). It sets up field data on a fresh entry, picks the
        /// opening phase from the last battle result, then either builds a new controller (reload
        /// false) or reloads the existing one (reload true). Callers receive success(true)
        /// immediately, and a failed server quest start invokes success(false) afterwards and ends
        /// the coroutine.
        /// </summary>
        public IEnumerator create(bool reload, Action<bool> success)
        {
            success.Invoke(true);
            cGameParamManager pm = this.GameManager.ParamManager;

            bool eraseEncountEnemy = true;
            // Only an entry from Battle or QuestDemo game phases initializes field data and talks
            // to the server. Other phases reuse pm.FieldData as it is. Setting GamePhase to Quest
            // at the end of this block keeps later create() calls out of it.
            if (this.m_Player.GamePhase == ePlayerGamePhase.Battle || this.m_Player.GamePhase == ePlayerGamePhase.QuestDemo)
            {
                if (pm.FieldData == null)
                {
                    UnityEngine.Debug.LogException(new UnityEngine.UnityException("FieldData no loaded!"));
                    yield break;
                }

                // フィールドデータ作成
                pm.FieldData.initKunoichiSkill(m_Player.Kunoichi);

                pm.FieldData.initPointQuest();

                cGameServer server = pm.GameServer;
                cFriend friend = pm.Player.QuestFriend;

                // The resume handler decides whether a saved quest is in progress. Resumed quests
                // keep their encounter gauge and killed enemies instead of starting fresh.
                this.m_resumption = this.m_resumptionHandler.IsOngoing;
                if (!this.m_resumption)
                {
                    // Fresh quest: the encounter gauge starts empty.
                    pm.FieldData.EnemyAppear = 0;

                    // The server quest is started only for the Battle game phase; an entry from
                    // QuestDemo goes straight to local setup.
                    if (this.m_Player.GamePhase == ePlayerGamePhase.Battle)
                    {
                        bool _success = true;

                        // The server quest is started only when coming from Home, not from
                        // QuestDemo.
                        yield return StartQuest(pm.FieldData, friend, x => { _success = x; });

                        success.Invoke(_success);

                        if (!_success)
                            yield break;
                    }
                    // False marks enemies for a new quest. The resume branch passes true so that
                    // enemies killed before the save stay dead.
                    pm.FieldData.SetupEnemyKilled(false);

                    yield return null;

                    this.UI.Deck.updateUnit(true);
                }
                else
                {
                    // Set by the resume handler when the saved data cannot be used. The player
                    // then sees the broken-quest dialog and the game aborts instead of entering
                    // the field.
                    bool _break = false;

                    yield return cGameManager.StartCoroutine(this.m_resumptionHandler.Process(false,
                            ((Action<bool>)(a => { _break = a; }))
                    ));

                    if (_break)
                    {
                        yield return cGameManager.StartCoroutine(cQuestResumptionHandler.QuestBrokenDialog());

                        cGameManager.Abort();
                        yield break;
                    }

                    cQuestInfomation info = pm.QuestTable.get(pm.FieldID);

                    // The event quest state and the quest flags for this genre are synced from the
                    // server before a resumed field is built.
                    yield return cGameManager.StartCoroutine(server.updateEventQuest());
                    yield return cGameManager.StartCoroutine(pm.QuestTable.syncQuestFlag(info.Genre));

                    pm.FieldData.SetupEnemyKilled(true);

                    // A resumed quest rebuilds the single-play field UI here and shows the deck
                    // and status panels immediately, without a fade.
                    yield return cGameManager.StartCoroutine(this.UI.createUIByModeForSingleplay());

                    yield return null;

                    this.UI.Deck.updateUnit(true);
                    this.UI.Deck.Show(0.0f);
                    this.UI.Status.Show(0.0f);
                }

                this.m_Player.GamePhase = ePlayerGamePhase.Quest;

                // Field strength is taken from the deck's total power and agility on every fresh
                // or resumed entry.
                pm.FieldData.initPower(m_Player.Deck.TotalPower, m_Player.Deck.TotalAgility);
            }

            m_FieldData = pm.FieldData;
            m_QuestInfo = pm.QuestTable.get(pm.FieldID);

            // The last battle result decides where play restarts. A win can clear the quest or
            // queue after-encounter events; a loss ends the quest; an escape returns to play; no
            // result means a quest start.
            switch (m_FieldData.BattleResult)
            {
                case eBattleResult.Win:
                    // クリア判定
                    if (this.checkClear())
                    {
                        m_Phase = ePhase.Clear;
                    }
                    else
                    {
                        // 敵と遭遇後にイベントが発生するか判定
                        // シンボルエンカウントした敵IDを使用
                        this.m_EventID = this.checkEvent(eQuestEventTerm.EncountAfter, this.m_FieldData.getEncountEnemyID(), 0);
                        if (this.m_EventID == null)
                        {
                            this.m_EventID = this.checkEvent2(eQuestEventTerm.EncountAfter2, this.m_FieldData.getEncountEnemyID(), 0);
                        }

                        m_Phase = ePhase.InGame;
                    }
                    // Clearing the result keeps the next create() from seeing the same win again.
                    // The Lose case does not clear it, because the quest ends in that phase.
                    m_FieldData.clearBattleResult();
                    break;

                case eBattleResult.Lose:
                    m_Phase = ePhase.Lose;
                    break;

                case eBattleResult.Escape:
                    // Only a symbol (map-visible) enemy is affected by escaping. For it, the
                    // controller marks the escape, and the reload below keeps the enemy on the map
                    // instead of erasing it.
                    if (!m_FieldData.isRandomEncountEnemy())
                    {
                        if (m_FieldController != null)
                        {
                            // ランダムエンカウントではない
                            // マップに戻ったら次は当たらないようにする
                            m_FieldController.setEscapedPlayer();
                        }

                        // シンボルエンカウントの場合は再構築時に敵を復活させない
                        eraseEncountEnemy = false;
                    }
                    m_Phase = ePhase.InGame;
                    m_FieldData.clearBattleResult();
                    break;
                // No battle result: a quest start. A resumed or co-op quest may already meet its
                // clear rule, and then goes straight to Clear.
                default:
                    m_Phase = ePhase.Start;

                    // クエスト開始時にクリア状態なら
                    if (this.m_resumption || this.m_resumptionHandler is cMultiplayQuestResumptionHandler)
                    {
                        if (this.checkClear())
                        {
                            m_Phase = ePhase.Clear;
                        }
                    }

                    break;
            }

            // A fresh quest drops any stored encounter state and refills the gauge from zero. A
            // resumed quest keeps what was saved.
            if (!this.m_resumption)
            {
                m_FieldData.clearEncount();
                m_FieldData.EnemyAppear = 0;
            }

			// A forced clear overrides every phase chosen above, including Clear and Lose.
			if (this.m_ForceClear)
			{
				this.m_Phase = ePhase.Result;
				this.m_ForceClear = false;
			}

            // A full build waits for any previous controller to finish destroying before a new one
            // is created, so two controllers never hold the field at once.
            if (!reload)
            {
                // コントローラーを削除する
                if (this.m_FieldController != null)
                {
                    yield return cGameManager.StartCoroutine(this.ReleaseFieldController());
                }

                // アセットを読み込む
                cFieldAssetCache cache = cFieldAssetCache.get();
                // The field asset load is started without waiting. Later code such as
                // executeJump() polls the cache's load flags instead.
                if (!cache.Cached)
                {   
                    cGameManager.StartCoroutine(cache.load(this.ParentScene.ResourceManager, this.m_FieldData));
                }

                // コントローラーを生成する
                this.m_FieldController = (this.m_resumptionHandler is cMultiplayQuestResumptionHandler)
                    ? (aFieldController)new cFieldControllerMultiplay(this.ParentScene, this.m_FieldData, this)
                    : new cFieldControllerSingleplay(this.ParentScene, this.m_FieldData);

                // Turns the kunoichi skill back on, undoing the viewer-mode switch-off made in the
                // constructor.
                this.m_KunoichiSkill.SkillOff = false;

                // ロード中はバインドしない
                while (this.UI.fieldResourceBinder.IsLoading)
                {
                    yield return null;
                }

                // The controller is created with the resume handler so it can restore a saved
                // position and enemy set.
                yield return cGameManager.StartCoroutine(this.m_FieldController.create(this.m_resumptionHandler));
    
                // フィールドUIでロードしたローダーを開放する
                this.UI.fieldResourceBinder.unloadBinder();

                try
                { 
                    // コールバック
                    this.m_FieldController.setCallback(new FieldControllerCallback(this.callback));
                
                    // 初期化
                    this.m_FieldController.init();

                    // The kunoichi skill needs the live controller for its field effects, so it is
                    // handed over only after init().
                    this.m_KunoichiSkill.FieldController = this.m_FieldController;

                    this.UI.Minimap.initLandMark(this.m_FieldController);
                }
                catch (System.Exception e)
                {
                    UnityEngine.Debug.LogException(e);
                }
            }
            else
            {
                // Reload path: the same controller is reused and only enemies are reset. An
                // escaped symbol enemy is kept because eraseEncountEnemy was set to false above.
                this.m_FieldController.reload(eraseEncountEnemy);

                this.UI.Minimap.initLandMark(this.m_FieldController);
                UnityEngine.Debug.Log("initLandMark");
            }

            // 敵の初期配置を表示する為にウェイトを入れる
            var ts_TimeScale = UnityEngine.Time.timeScale;
            UnityEngine.Time.timeScale = 100.0f;

            yield return null;

            UnityEngine.Time.timeScale = ts_TimeScale;

            try
            { 
			    // ステータス
                this.UI.Minimap.updateMinimap(this.m_FieldController);
                this.UI.Minimap.updateMinimapPlayer(this.m_FieldController);
                
                // The encounter gauge, time display and reward counters are refreshed from field
                // data before play.
                this.UpdateEncountGauge();

                this.initTime();
                this.updateInventory();

                // 上画面のステータスボタン無効
                this.UI.Status.EnableButton = false;

                // Local save data is written only when play is about to start or continue. Ending
                // phases such as Clear, Lose or Result do not create one.
                if (this.m_Phase == ePhase.Start || this.m_Phase == ePhase.InGame)
                {
					this.m_FieldData.SaveLocalStrage(	this.m_FieldController.Player.X, this.m_FieldController.Player.Y, this.m_FieldController.Player.Dir, true,
														this.m_FieldController.enemies, false, null, string.Empty, 0, string.Empty, string.Empty);
                }
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.LogException(e);
            }

            // 先頭の入力無効
            this.m_TurnLimit = 0;


            // An escape item used before this create() (for example before a battle) makes the
            // quest end as a portal exit, which skips clear events in execute().
            if (this.m_FieldData.UseEscapeItem)
            {
				//アイテム脱出
                this.m_PortalExit = true;
                this.m_Phase = ePhase.Clear;
            }

            yield break;
        }

        /// <summary>
        /// Plays the field after create(). It runs the start sequence, then loops over input-driven
        /// phases until one ends play, and finally runs the ending for that phase. Unless it ends
        /// in an encounter or a floor jump, it releases the controller and sends the player Home.
        /// </summary>
        public IEnumerator execute()
        {
            // The BGM is restarted only when it is not playing or the field's BGM number differs,
            // for example after a floor jump.
            if (!this.m_BgmPlay || (this.m_BgmNo != this.m_FieldData.Bgm))
            {
                yield return cGameManager.StartCoroutine(playBGM(this.m_FieldData.Bgm));
            }

            switch (m_Phase)
            {
                case ePhase.Start:
                    // Skipped once after a floor jump: m_Jumped is consumed here.
                    if (!m_Jumped)
                    {
                        yield return cGameManager.StartCoroutine(executeQuestStart());
                    }
                    m_Jumped = false;
                    if (m_KunoichiSkill.checkSkill(eKunoichiSkillTiming.StartQuest))
                    {
                        yield return cGameManager.StartCoroutine(m_KunoichiSkill.executeKunoichiSkillQuestStart());
                    }
                    if (m_KunoichiSkill.checkSkill(eKunoichiSkillTiming.MoveField))
                    {
                        yield return cGameManager.StartCoroutine(m_KunoichiSkill.executeKunoichiSkillMoveField());
                    }
                    // A resumed quest has already seen its start events.
                    if (!this.m_resumption)
                    {
                        this.m_EventID = this.checkEvent(eQuestEventTerm.FieldStart, 0, 0);
                        if (this.m_EventID == null)
                        {
                            this.m_EventID = this.checkEvent2(eQuestEventTerm.FieldStart2, 0, 0);
                        }

                        if (this.m_EventID != null)
                        {
                            // Only 2D demo entries with a non-zero ID are played; other event
                            // types are not handled in this class.
                            foreach (sQuestEvent iID in this.m_EventID)
                            {
                                if (iID.Type == eQuestEventType.Demo2D || iID.Type == eQuestEventType.Demo2Db)
                                {
                                    if (iID.ID != 0)
                                        yield return cGameManager.StartCoroutine(this.executeEvent((int)iID.ID));
                                }
                            }
                            this.m_EventID = null;
                        }
                    }

                    this.m_Phase = ePhase.InGame;

                    break;
                // Any other phase (back from battle, Clear, Lose, Result) only re-checks skills
                // that act at quest start.
                default:
                    this.m_KunoichiSkill.checkActiveKunoichiSkillQuestStart();
                    break;
            }

            this.m_Initializing = false;

            // Events queued by create() after a won battle play here. The phase is held at Event
            // during playback and then restored.
            if (this.m_EventID != null)
            {
                ePhase presrvePhase = this.m_Phase;

                this.m_Phase = ePhase.Event;
                foreach (sQuestEvent iID in this.m_EventID)
                {
                    if (iID.Type == eQuestEventType.Demo2D || iID.Type == eQuestEventType.Demo2Db)
                    {
                        if (iID.ID != 0)
                        {
                            yield return cGameManager.StartCoroutine(this.executeEvent((int)iID.ID));
                        }
                    }
                }
                this.m_EventID = null;

                this.m_Phase = presrvePhase;
            }

            this.UI.Controller.Enable = true;
            this.updateSideStepButton();

            // Outer play loop. Each pass waits for the phase to leave InGame, waits for the player
            // to stop moving, and then runs that phase's handler. A handler that leaves the phase
            // other than InGame ends the loop.
            while (m_Phase == ePhase.InGame)
            {
                // A resumed quest reapplies the cell the player was saved on, once, at the start
                // of play.
                if (this.m_resumption)
                {
                    this.resume();
                    this.m_resumption = false;
                }

                this.UI.Status.EnableButton = true;

                // Each frame Input() may change the phase; Update() and callback() can also change
                // it between frames.
                while (m_Phase == ePhase.InGame)
                {
                    yield return null;

                    Input();
                }

                this.UI.Status.EnableButton = false;
                // Handlers run only after the player's move or turn animation has ended.
                while (true)
                {
                    if (m_FieldController.Player.checkStay())
                    {
                        break;
                    }
                    yield return null;
                }

                // The full map stays open until it is cancelled or the minimap is touched again;
                // the coroutine then waits for its close animation.
                if (m_Phase == ePhase.Map)
                {
                    bool cancel = false;
                    this.m_FieldController.playerStop();
                    this.UI.Map.show(this.m_FieldController);
                    while (true)
                    {
                        yield return null;

                        if (UI.Map.Cancel || this.UI.Minimap.Touch)
                        {
                            UI.Map.hide();
                            break;
                        }
                    }

                    while (UI.Map.IsPlaying)
                    {
                        yield return null;
                    }

                    m_Phase = cancel ? ePhase.Encount : ePhase.InGame;
                }
                else if (m_Phase == ePhase.Failure)
                {
                    this.m_FieldData.SaveEnabled(false); // エラーとかでセーブデータ作られた時に備え削除
                    this.m_FieldController.playerStop();

                    // Outside Infinity quests the player may continue. executeQuestContinue() sets
                    // the phase to Continue only when accepted, which returns play to InGame;
                    // anything else ends the quest as Lose.
                    if (!isInfinity)
                    {
                        yield return cGameManager.StartCoroutine(this.executeQuestContinue());
                        m_Phase = (m_Phase == ePhase.Continue) ? ePhase.InGame : ePhase.Lose;
                    }
                    else 
                    {
                        m_Phase = ePhase.Lose;
                    }
                }
                else if (m_Phase == ePhase.ChakraGet)
                {
                    yield return cGameManager.StartCoroutine(executeChakraGet(false));
                    this.UI.Deck.updateUnit(false);
                    m_Phase = ePhase.InGame;
                }
                else if (m_Phase == ePhase.ChakraGetSkill)
                {
                    m_FieldController.playerStop();
                    yield return cGameManager.StartCoroutine(executeChakraGet(true));
                    this.UI.Deck.updateUnit(false);
                    m_Phase = ePhase.InGame;
                }
				else if (m_Phase == ePhase.Warp)
                {
                    m_FieldController.playerStop();
                    yield return cGameManager.StartCoroutine(executeWarp());
                    m_Phase = ePhase.InGame;
                }
                else if (m_Phase == ePhase.GateSwitch)
                {
                    m_FieldController.playerStop();
                    yield return cGameManager.StartCoroutine(executeGateSwitching());
                    m_Phase = ePhase.InGame;
                }
                else if (m_Phase == ePhase.Trap)
                {
                    m_FieldController.playerStop();
                    yield return cGameManager.StartCoroutine(executeTrap());
                    this.UI.Deck.updateUnit(false);
                    if (m_Phase != ePhase.Jump) m_Phase = ePhase.InGame;
                }
                else if (m_Phase == ePhase.PowerSpot)
                {
                    m_FieldController.playerStop();
                    yield return cGameManager.StartCoroutine(executePowerSpot());
                    m_Phase = ePhase.InGame;
                }
                else if (m_Phase == ePhase.Chest)
                {
                    m_FieldController.playerStop();
                    yield return cGameManager.StartCoroutine(executeChest());
                    m_Phase = ePhase.InGame;
                }
                else if (m_Phase == ePhase.Target)
                {
                    m_FieldController.playerStop();
                    yield return cGameManager.StartCoroutine(executeTarget());
                    // Reaching a target or the goal may complete the quest, so the clear rule is
                    // checked again right here.
                    m_Phase = this.checkClear() ? ePhase.Clear : ePhase.InGame;
                }
                else if (m_Phase == ePhase.Portal)
                {
                    m_FieldController.playerStop();

                    // The dialog answer arrives through the callback. The loop waits until the
                    // dialog closes and then chooses Clear (leave through the portal) or InGame.
                    bool result = false;
                    GenericUI.ShowYesNoDialog(Text.Get("FieldPortalTitle"), Text.Get("FieldPortalMain"), (bool ok) =>
                    {
                        result = ok;
                    }
                    );

                    while (true)
                    {
                        if (!GenericUI.IsShowDialog)
                        {
                            m_Phase = result ? ePhase.Clear : ePhase.InGame;
                            break;
                        }

                        yield return null;
                    }

                    // Recorded so that the Clear ending and executeResult() treat this as an exit
                    // rather than a clear.
                    m_PortalExit = result;

                }

                else if (m_Phase == ePhase.Goal)
                {
                    m_FieldController.playerStop();
                    yield return cGameManager.StartCoroutine(executeGoal());
                    m_Phase = this.checkClear() ? ePhase.Clear : ePhase.InGame;
                }
                else if (m_Phase == ePhase.JumpCheck)
                {
                    m_FieldController.playerStop();
                    bool result = false;
                    // Stair quest for the floor cell the player stands on. Both quests' stage
                    // values fill the confirmation text; yes leads to the Jump ending.
                    int qid = this.m_FieldData.GetStairQuest(m_FieldController.Player.getCurrentFloor());
                    cQuestInfomation currentQuest = this.ParamManager.QuestTable.get(this.m_FieldData.ID);
                    cQuestInfomation stairQuest = this.ParamManager.QuestTable.get(qid);
                    string msg = string.Format(Text.Get("FieldJumpMain"), currentQuest.Stage, stairQuest.Stage);
                    this.GenericUI.ShowYesNoDialog(Text.Get("FieldJumpTitle"), msg, (bool ok) =>
                    {
                        result = ok;
                    }
                    );

                    while (true)
                    {
                        if (!GenericUI.IsShowDialog)
                        {
                            m_Phase = result ? ePhase.Jump : ePhase.InGame;
                            break;
                        }

                        yield return null;
                    }
                }
                else if (m_Phase == ePhase.Option)
                {
                    // executeOption() sets the phase itself: Escape on retire, otherwise InGame.
                    m_FieldController.playerStop();
                    yield return cGameManager.StartCoroutine(executeOption());
                }
                else if (m_Phase == ePhase.DeckUnit)
                {
                    // 侍ステータス処理
                    yield return cGameManager.StartCoroutine(executeDeckUnit());
                    m_Phase = ePhase.InGame;
                }
                else if (m_Phase == ePhase.MemberChange)
                {
                    bool result = false;
                    // The member-change UI reports whether a swap was made. Without one, play
                    // resumes with no change.
                    yield return cGameManager.StartCoroutine(this.UI.MemberChange.Change(x => result = x));

                    // リーダーを入れ替え
                    if (result)
                    {
                        this.UI.MemberChange.Enable(false);

                        this.UI.Deck.Hide(0.0f);
                        // The deck is swapped while the deck panel is hidden. The panel's slots
                        // are then rebound to the new order before it is shown again.
                        this.m_Player.Deck.swapSamurai(this.UI.MemberChange.SamuraiResult);

                        while (this.UI.Deck.IsPlaying) yield return null;

                        cPrefabControllerFieldUIUnit[] unit = this.UI.Deck.Unit;
                        for (int i = 0; i < unit.Length; i++) 
                        {
                            // Empty slot widgets are skipped; each other slot gets the samurai at
                            // the same deck index.
                            if (unit[i] != null)
                            {
                                unit[i].SetSamurai(this.m_Player.Deck.getSamurai(i));
                            }
                        }      

                        // Uiを表示
                        this.UI.Deck.Show(0.0f);
                        this.UI.MemberChange.Enable(true);
                    }

                    m_Phase = ePhase.InGame;
                }
                else if (m_Phase == ePhase.Kunoichi)
                {
                    // くのいちステータス処理
                    yield return cGameManager.StartCoroutine(executeKunoichiStatus());
                    m_Phase = ePhase.InGame;
                }
                else if (m_Phase == ePhase.UseItem)
                {
                    m_FieldController.playerStop();
                    yield return cGameManager.StartCoroutine(executeUseItem());
                    this.UI.Deck.updateUnit(false);

                    // An escape item chosen in the item menu ends the quest as a portal-style
                    // exit.
                    if (this.m_FieldData.UseEscapeItem)
                    {
                        //アイテム脱出
                        this.m_PortalExit = true;
                        this.m_Phase = ePhase.Clear;
                    }
                    else
                    {
                        m_Phase = ePhase.InGame;
                    }
                }
                else if (m_Phase == ePhase.WalkSkill)
                {
                    m_FieldController.playerStop();
                    yield return cGameManager.StartCoroutine(m_KunoichiSkill.executeKunoichiSkillMoveField());
                    m_Phase = ePhase.InGame;
                }
                else if (m_Phase == ePhase.Unlock)
                {
                    yield return cGameManager.StartCoroutine(executeUnlock());
                    m_Phase = ePhase.InGame;
                }
                else if (m_Phase == ePhase.Event)
                {
                    // Events queued by callback() for the cell the player touched are played here.
                    if (this.m_EventID != null)
                    {
                        foreach (sQuestEvent iID in this.m_EventID)
                        {
                            if (iID.Type == eQuestEventType.Demo2D || iID.Type == eQuestEventType.Demo2Db)
                            {
                                if (iID.ID != 0)
                                {
                                    yield return cGameManager.StartCoroutine(this.executeEvent((int)iID.ID));
                                }
                            }
                        }
                        this.m_EventID = null;
                        m_Phase = ePhase.InGame;
                    }
                }

                // A step report that arrived outside InGame left its save pending; it is written
                // now, after the handler has finished.
                if (m_SaveRequest)
                {
                    save();
                }
            }

            // Play has ended; the player is stopped and input is disabled before any ending runs.
            m_FieldController.playerStop();

            this.UI.Controller.Enable = false;

            // マスターデータダウンロード阻害要因を削除
            this.UI.UIPreloaderRelease();

            if (m_Phase == ePhase.Clear)
            {
				//退却判定（完全制御）
				if( this.m_PortalExit == true )
				{
					//脱出成功
				}
				else
				{
					//クリア
				    this.m_EventID = this.checkEvent(eQuestEventTerm.FieldClear, 0, 0);
				    if (this.m_EventID == null)
				    {
					    this.m_EventID = this.checkEvent2(eQuestEventTerm.FieldClear2, 0, 0);
				    }
				    if (this.m_EventID != null)
				    {
					    foreach (sQuestEvent iID in this.m_EventID)
					    {
                            if (iID.Type == eQuestEventType.Demo2D || iID.Type == eQuestEventType.Demo2Db)
						    {
							    if( iID.ID != 0 )
							    {
								    yield return cGameManager.StartCoroutine(this.executeEvent((int)iID.ID));
							    }
						    }
					    }
					    this.m_EventID = null;
				    }
				    yield return cGameManager.StartCoroutine(executeQuestSuccess());
				}
				m_Phase = ePhase.Result;
            }
            else if (m_Phase == ePhase.Lose)
            {
                yield return cGameManager.StartCoroutine(executeQuestFailure());
            }
            else if (m_Phase == ePhase.Encount)
            {
                
                // The cache is written before the encounter events and the battle transition.
                cDataCache.Save();
                
                // Events keyed on the encountered enemy's ID play before the encounter banner.
                this.m_EventID = this.checkEvent(eQuestEventTerm.EncountBefore, this.m_FieldData.getEncountEnemyID(), 0);
                if (this.m_EventID == null)
                {
                    this.m_EventID = this.checkEvent2(eQuestEventTerm.EncountBefore2, this.m_FieldData.getEncountEnemyID(), 0);
                }
                if (this.m_EventID != null)
                {
                    foreach (sQuestEvent iID in this.m_EventID)
                    {
                        if (iID.Type == eQuestEventType.Demo2D || iID.Type == eQuestEventType.Demo2Db)
                        {
                            if (iID.ID != 0)
                            {
                                yield return cGameManager.StartCoroutine(this.executeEvent((int)iID.ID));
                            }
                        }
                    }
                    this.m_EventID = null;
                }
                yield return cGameManager.StartCoroutine(executeEncount());
            }
            else if (m_Phase == ePhase.Escape)
            {
                yield return cGameManager.StartCoroutine(executeQuestFailure());
            }
            else if (m_Phase == ePhase.Jump)
            {
                yield return cGameManager.StartCoroutine(executeJump());
            }

            // Reached from the Clear ending above, or directly when create() set Result because of
            // a forced clear.
            if (this.m_Phase == ePhase.Result)
            {
                yield return cGameManager.StartCoroutine(executeResult());
            }

            // The screen is faded to cover the hand-off to the next scene.
            if (!this.GenericUI.IsFadeShow())
            {
                this.GenericUI.FadeOut(0.0f);
            }

            yield return cGameManager.StartCoroutine(this.stopBGM());

			while (this.GenericUI.IsFadePlaying)
				yield return null;
				
			// Encounters and the Result ending keep the controller's characters as they are; every
			// other ending lets the controller run its escape step.
			if (this.m_Phase != ePhase.Encount)
			{
				// バトル突入時にはキャラクタアニメーションをストップさせない
				// executeResult時にバトルからクエスト突入時にキャラが強制停止し、バトル開始処理が阻害されていた
        		if (this.m_Phase != ePhase.Result)
				{
					m_FieldController.escape();
				}
			}
			
			cGlobalAssetBundleBinder binder = GameManager.GlobalAssetBundleBinder;
			// On an encounter the controller is kept for the return from battle only in high-spec
			// mode; otherwise it is released to free memory.
			if( this.m_Phase == ePhase.Encount )
			{
				if( !binder.HighSpecMode )
				{
					yield return cGameManager.StartCoroutine(this.ReleaseFieldController());
				}
			}

			// Any ending other than an encounter or a jump frees the controller and returns the
			// player to Home. A jump keeps it for the next floor's create(reload).
			if (this.m_Phase != ePhase.Encount && this.m_Phase != ePhase.Jump)
			{
				yield return cGameManager.StartCoroutine(this.ReleaseFieldController());
				this.m_Player.GamePhase = ePlayerGamePhase.Home;
			}
        }

        /// <summary>
        /// フレーム更新
        /// </summary>
        public void Update()
        {
            // Nothing updates while create() or the start sequence is still running.
            if (this.m_Initializing)
            {
                return;
            }

            if (this.m_FieldController == null)
                return;

            // 敵などの更新
            this.m_FieldController.update();

            if (this.m_Phase != ePhase.InGame)
                return;

            // タイムカウント
            int timecount = m_FieldData.updateTime();

            if (timecount >= 0)
            {
                this.UI.Status.SetTimeCount(timecount);

                if (timecount == 0)
                {
                    // ゲームオーバー
                    m_Phase = ePhase.Failure;
                }
            }
        }

        /// <summary>
        /// 入力ハンドル
        /// </summary>
        private void Input()
        {


            // Inputs are checked in a fixed priority: turns, side steps, back, forward, a locked
            // gate in front, minimap, kunoichi, options, item, then unit and member buttons. Only
            // the first match in the chain acts.
            if (m_Phase != ePhase.InGame)
                return;

            // A turn needs the player to be able to turn and the cooldown to be spent. After a
            // turn the minimap arrow and the side-step buttons follow the new facing.
            if (this.UI.Controller.Left && m_FieldController.Player.checkTurn() && m_TurnLimit <= 0.0f)
            {
                m_FieldController.playerTurn(eDir.Left);

                m_TurnLimit = TurnLimit;

                this.UI.Minimap.updateMinimapPlayer(m_FieldController);
                this.updateSideStepButton();
            }
            else if (this.UI.Controller.Right && m_FieldController.Player.checkTurn() && m_TurnLimit <= 0.0f)
            {
                m_FieldController.playerTurn(eDir.Right);

                m_TurnLimit = TurnLimit;

                this.UI.Minimap.updateMinimapPlayer(m_FieldController);
                this.updateSideStepButton();
            }
            else if (this.UI.Controller.LeftStep && m_FieldController.Player.checkMove(eDir.Left))
            {
                m_FieldController.playerSideStep(true);
                m_TurnLimit = 0.0f;
            }
            else if (this.UI.Controller.RightStep && m_FieldController.Player.checkMove(eDir.Right))
            {
                m_FieldController.playerSideStep(false);
                m_TurnLimit = 0.0f;
            }
            else if (this.UI.Controller.Down && m_FieldController.Player.checkMove(eDir.Back))
            {
                m_FieldController.playerBack();
                m_TurnLimit = 0.0f;
            }
            else if (this.UI.Controller.Up && m_FieldController.Player.checkMove())
            {
                m_FieldController.playerMove();
                m_TurnLimit = 0.0f;
            }
            else if (this.UI.Controller.Up && m_FieldController.Player.Move == ePlayerMove.None && !m_FieldController.Player.checkMove())
            {
                eMobileItem key = cFieldUtility.getLockedGateKey(m_FieldController.Player.getFrontFloor());
                if (key != eMobileItem.INVALID)
                {
                    m_Phase = ePhase.Unlock;
                }
            }
            else if (this.UI.Minimap.Touch)
            {
                this.m_Phase = ePhase.Map;
            }
            else if (this.UI.Status.Kunoichi)
            {
                m_Phase = ePhase.Kunoichi;
            }
            else if (this.UI.Status.Option || this.UI.BackButton)
            {
                m_Phase = ePhase.Option;
            }
            else if (this.UI.Status.Item)
            {
                m_Phase = ePhase.UseItem;
            }
            else
            {
                // All regular slots are checked, so if several are pressed the highest index wins.
                // A member-change press after this loop overrides a unit press.
                for (int i = 0; i < cDeck.RegularMax; i ++)
                {
                    if (this.UI.Unit[i] != null && this.UI.Unit[i].Press)
                    {
                        m_UnitIndex = i;
                        m_Phase = ePhase.DeckUnit;
                    }
                }

                if (this.UI.MemberChange != null && this.UI.MemberChange.Press)
                {
                    m_Phase = ePhase.MemberChange;
                }
            }

            // The cooldown is reduced in the same call that set it. After a turn at 60 fps it is
            // already 1.0 − 1/60, and it reaches zero after about a second of held input.
            if (m_TurnLimit > 0.0f)
            {
                m_TurnLimit -= UnityEngine.Time.deltaTime;

                if (this.UI.Controller.Neutral)
                {
                    m_TurnLimit = 0.0f;
                }
            }
        }

        /// <summary>
        /// Enables each side-step button only when the player's left or right direction is
        /// passable, so it is called after every turn, step report and gate switch.
        /// </summary>
        private void updateSideStepButton()
        {
            bool sideStepLeft = m_FieldController.Player.checkDirection(eDir.Left);
            bool sideStepRight = m_FieldController.Player.checkDirection(eDir.Right);

            this.UI.Controller.SetSideStepButton(sideStepLeft, sideStepRight);
        }

        /// <summary>
        /// エンカウントしたか
        /// </summary>
        /// <returns>エンカウントしたか</returns>
        public bool checkEncount()
        {
            return m_Phase == ePhase.Encount;
        }

        public bool checkJump()
        {
            return m_Phase == ePhase.Jump;
        }

        /// <summary>
        /// Whether the field takes moves and updates now: set up and in play.
        /// </summary>
        public bool UpdateCheck()
        {
            return !m_Initializing && m_Phase == ePhase.InGame;
        }

        /// <summary>
        /// Starts the TrapD1 loop sound only if none is playing, so repeated TrapD1 cells do not
        /// stack sounds.
        /// </summary>
        private void playTrapD1LoopSE()
        {
            if (this.m_TrapD1LoopSE == null)
            {
                this.m_TrapD1LoopSE = this.SoundManager.PlaySE("se258");
            }
        }

        /// <summary>
        /// Destroys the loop sound and clears the handle, so the next TrapD1 can start a new one.
        /// </summary>
        private void stopTrapD1LoopSE()
        {
            if (this.m_TrapD1LoopSE != null)
            {
                this.m_TrapD1LoopSE.Destroy();
                this.m_TrapD1LoopSE = null;
            }
        }

        /// <summary>
        /// Applied once when play begins after a resume. It restores the quest sequence on the
        /// server side of the param manager, then re-triggers a warp or a TrapD1 if the player was
        /// saved standing on one.
        /// </summary>
        protected void resume()
        {
            this.ParamManager.resumeQuestSequence(this.m_FieldData.ID, this.m_FieldData.IsWave);

            if (this.m_FieldController.Symbol.checkWarp())
            {
                this.m_Phase = ePhase.Warp;
            }
            else if (this.m_FieldController.Symbol.checkTrapD1())
            {
                this.m_Phase = ePhase.Trap;
            }
        }

        /// <summary>
        /// フィールドコントローラからのコールバック
        /// </summary>
        /// <param name="FieldController">コントローラ</param>
        protected void callback(aFieldController FieldController)
        {
            // 遭遇率
            m_FieldData.AddEnemyAppear(cFieldData.EnemyAppearAdd * m_KunoichiSkill.getEnemyAppearGainRate());

            m_SaveRequest = true;

            this.m_AnnouncePermitFlag = true;
            (this.UI.Status as cPrefabControllerFieldUIStatus).AnnouncePermitFlag = this.m_AnnouncePermitFlag;

            this.UpdateEncountGauge();

            // chakraGet() applies the chakra immediately; its result only picks between the plain
            // and the skill cut-in presentation.
            if (FieldController.Symbol.checkChakraGet())
            {
                if (this.chakraGet(FieldController))
                {
                    m_Phase = ePhase.ChakraGetSkill;
                }
                else
                {
                    m_Phase = ePhase.ChakraGet;
                }
            }
            else if (FieldController.Symbol.checkWarp())
            {
                m_Phase = ePhase.Warp;
            }
            else if (FieldController.Symbol.checkGateSwitch() || FieldController.Symbol.checkBarrierSwitch() )
            {
				//ゲート・バリア切
                m_Phase = ePhase.GateSwitch;
            }
            else if (FieldController.Symbol.checkTrap())
            {
                m_Phase = ePhase.Trap;
            }
            else if (FieldController.Symbol.checkPowerSpot())
            {
                m_Phase = ePhase.PowerSpot;
            }
            else if (FieldController.Symbol.checkChest())
            {
                m_Phase = ePhase.Chest;
				
            }
            else if (FieldController.Symbol.checkTarget())
            {
                m_Phase = ePhase.Target;
            }
            else if (FieldController.Symbol.checkStair())
            {
                m_Phase = ePhase.JumpCheck;
            }
            else if (FieldController.Symbol.checkPortal())
            {
                this.SoundManager.PlaySE("se508");
                m_Phase = ePhase.Portal;
            }
            else if (FieldController.Symbol.checkGoal())
            {
                // Goal and encounter steps drop the pending save, so these steps are not written
                // to local storage.
                this.m_SaveRequest = false;
                m_Phase = ePhase.Goal;
            }
            else if (FieldController.checkEncount())
            {
                this.m_SaveRequest = false;
                m_Phase = ePhase.Encount;
            }
            else if (this.m_KunoichiSkill.checkSkill(eKunoichiSkillTiming.MoveField))
            {
                m_Phase = ePhase.WalkSkill;
            }

            // シンボルイベント
            this.m_EventID = this.checkEvent(eQuestEventTerm.FieldTouch, FieldController.Player.X, FieldController.Player.Y);
            if (this.m_EventID == null)
            {
                this.m_EventID = this.checkEvent2(eQuestEventTerm.FieldTouch2, FieldController.Player.X, FieldController.Player.Y);
            }

            if (this.m_EventID != null)
            {
                m_Phase = ePhase.Event;
            }

            // Leaving the trap phase (any cell that is not a trap) stops the TrapD1 loop sound.
            if (m_Phase != ePhase.Trap)
            {
                stopTrapD1LoopSE();
            }

            this.UI.Minimap.updateMinimap(m_FieldController);
            this.updateSideStepButton();

            // Walking skills may change unit state; the deck panel is refreshed only when the
            // skill reports a change.
            if (this.m_KunoichiSkill.updateKunoichiSkillMoveField( false ))
            {
                this.UI.Deck.updateUnit(false);
            }

            // Saved immediately only when no handler will run. Otherwise execute() saves after the
            // handler.
            if ((m_Phase == ePhase.InGame) && (m_SaveRequest))
            {
                save();
            }
        }

        /// <summary>
        /// 現在のセーブ
        /// </summary>
        protected void save()
        {
            this.m_SaveRequest = false;
			this.m_FieldData.SaveLocalStrage(	this.m_FieldController.Player.X, this.m_FieldController.Player.Y, this.m_FieldController.Player.Dir, true,
												this.m_FieldController.enemies, false, null, string.Empty, 0, string.Empty, string.Empty);
        }

        /// <summary>
        /// Fades the screen to a solid colour over interval seconds, waits one frame, fades back,
        /// and restores the default fade colour. For example (1, 0, 0, 0.25) gives a quarter-second
        /// red flash each way.
        /// </summary>
        protected IEnumerator flash(float r, float g, float b, float interval)
        {
            GenericUI.SetFadeProperty(new UnityEngine.Color(r, g, b, 0f), new UnityEngine.Color(r, g, b, 1f), interval);
            GenericUI.FadeOut(0f);

            while (GenericUI.IsFadePlaying)
            {
                yield return null;
            }
            yield return null;

            GenericUI.FadeIn(0f);

            while (GenericUI.IsFadePlaying)
            {
                yield return null;
            }

            GenericUI.SetFadeDefaultProperty();
        }

        /// <summary>
        /// Shows the chakra message and voice, holds it for a fixed span, then refreshes the
        /// minimap for the consumed symbol.
        /// </summary>
        protected IEnumerator executeChakraGet(bool skill)
        {
            if (skill)
            {
                yield return cGameManager.StartCoroutine(m_KunoichiSkill.executeKunoichiSkillCutIn());
            }

            this.UI.Message.Print(this.m_FieldController.Symbol.getChakraMessage());
            this.SoundManager.PlayVoice("kunoichi_kyara_0031");

            for (float t = 0.0f; t < 10.0f; t += Time.deltaFrame)
            {
                yield return null;
            }
            
            this.UI.Minimap.updateMinimap(m_FieldController);
        }

        /// <summary>
        /// Fades to white over one second, moves the player while the screen is covered, refreshes
        /// the minimap, then fades back and restores the default fade.
        /// </summary>
        protected IEnumerator executeWarp()
        {
            this.SoundManager.PlaySE("se260");
            
            GenericUI.SetFadeProperty(new UnityEngine.Color(1f, 1f, 1f, 0f), new UnityEngine.Color(1f, 1f, 1f, 1f), 1f);
            GenericUI.FadeOut(0f);
            

            while (GenericUI.IsFadePlaying)
            {
                yield return null;
            }

            this.m_FieldController.Symbol.warp();
            
            this.UI.Minimap.updateMinimap(m_FieldController);

            yield return null;

            GenericUI.FadeIn(0f);

            while (GenericUI.IsFadePlaying)
            {
                yield return null;
            }

            GenericUI.SetFadeDefaultProperty();
        }

        /// <summary>
        /// 門切替
        /// </summary>
        protected IEnumerator executeGateSwitching()
        {
            this.SoundManager.PlaySE("se261");

            // Both gates and barriers are toggled, whichever kind of switch was stepped on. The
            // side-step buttons are then rechecked because passable cells may have changed.
            this.m_FieldController.Symbol.switchGate();
            this.m_FieldController.Symbol.switchBarrier();

            this.UI.Minimap.updateMinimap(m_FieldController);
            this.updateSideStepButton();

            yield return null;
        }

        /// <summary>
        /// 罠
        /// </summary>
        protected IEnumerator executeTrap()
        {
            // A kunoichi skill that avoids traps ends the trap with no effect.
            if (m_KunoichiSkill.checkAvoidTrap())
            {
                yield break;
            }

            eFieldObject trap = m_FieldController.Player.getCurrentFloor();
            // Relies on enum order: every trap value from TrapI1 through TrapV1 is taken over by a
            // MoveIntoTrap skill when one is ready.
            if (trap >= eFieldObject.TrapI1 && trap <= eFieldObject.TrapV1
                    && m_KunoichiSkill.checkSkill(eKunoichiSkillTiming.MoveIntoTrap))
            {
                yield return cGameManager.StartCoroutine(m_KunoichiSkill.executeKunoichiSkillMoveIntoTrap());
                yield break;
            }

            switch (trap)
            {
                // Most traps wait for the flash and then apply the effect. TrapA1 and TrapC2
                // instead start the flash without waiting and wait for the effect coroutine, so
                // both run together.
                case eFieldObject.TrapA1:
                    {
                        this.SoundManager.PlayVoice("kunoichi_kyara_0032_R");
                        this.SoundManager.PlaySE("se266");
                        cGameManager.StartCoroutine(flash(1.0f, 0.0f, 0.0f, 0.25f));
                        yield return cGameManager.StartCoroutine(m_FieldController.Symbol.executeTrapA1());
                        // The A traps refresh the encounter gauge after their effect.
                        UpdateEncountGauge();
                    }
                    break;

                case eFieldObject.TrapA2:
                    {
                        this.SoundManager.PlayVoice("kunoichi_kyara_0032_R");
                        this.SoundManager.PlaySE("se267");
                        yield return cGameManager.StartCoroutine(flash(1.0f, 0.0f, 0.0f, 0.25f));
                        m_FieldController.Symbol.executeTrapA2();
                        UpdateEncountGauge();
                    }
                    break;

                case eFieldObject.TrapA3:
                    {
                        this.SoundManager.PlaySE("se268");
                        yield return cGameManager.StartCoroutine(flash(0.0f, 1.0f, 0.0f, 0.25f));
                        m_FieldController.Symbol.executeTrapA3();
                        UpdateEncountGauge();
                    }
                    break;

                case eFieldObject.TrapB1:
                    {
                        this.SoundManager.PlayVoice("kunoichi_kyara_0032_R");
                        this.SoundManager.PlaySE("se269");
                        yield return cGameManager.StartCoroutine(flash(1.0f, 0.0f, 0.0f, 0.25f));
                        m_FieldController.Symbol.executeTrapB1();
                    }
                    break;

                case eFieldObject.TrapB2:
                    {
                        this.SoundManager.PlayVoice("kunoichi_kyara_0032_R");
                        this.SoundManager.PlaySE("se269");
                        yield return cGameManager.StartCoroutine(flash(1.0f, 0.0f, 0.0f, 0.25f));
                        m_FieldController.Symbol.executeTrapB2();
                    }
                    break;

                case eFieldObject.TrapB3:
                    {
                        this.SoundManager.PlayVoice("kunoichi_kyara_0032_R");
                        this.SoundManager.PlaySE("se269");
                        yield return cGameManager.StartCoroutine(flash(1.0f, 0.0f, 0.0f, 0.25f));
                        m_FieldController.Symbol.executeTrapB3();
                    }
                    break;

                case eFieldObject.TrapB4:
                    {
                        this.SoundManager.PlayVoice("kunoichi_kyara_0032_R");
                        this.SoundManager.PlaySE("se269");
                        yield return cGameManager.StartCoroutine(flash(1.0f, 0.0f, 0.0f, 0.25f));
                        m_FieldController.Symbol.executeTrapB4();
                    }
                    break;

                case eFieldObject.TrapB5:
                    {
                        this.SoundManager.PlayVoice("kunoichi_kyara_0032_R");
                        this.SoundManager.PlaySE("se269");
                        yield return cGameManager.StartCoroutine(flash(1.0f, 0.0f, 0.0f, 0.25f));
                        m_FieldController.Symbol.executeTrapB5();
                    }
                    break;
                case eFieldObject.TrapC1:
                    {
                        this.SoundManager.PlayVoice("kunoichi_kyara_0032_R");
                        this.SoundManager.PlaySE("se264");
                        yield return cGameManager.StartCoroutine(flash(1.0f, 0.0f, 0.0f, 0.25f));
                        m_FieldController.Symbol.executeTrapC1();
                    }
                    break;

                case eFieldObject.TrapC2:
                    {
                        this.SoundManager.PlayVoice("kunoichi_kyara_0032_R");
                        this.SoundManager.PlaySE("se265");
                        cGameManager.StartCoroutine(flash(1.0f, 0.0f, 0.0f, 0.25f));
                        yield return cGameManager.StartCoroutine(m_FieldController.Symbol.executeTrapC2());
                    }
                    break;

                case eFieldObject.TrapD1:
                    {
                        // TrapD1 starts the loop sound and leaves it playing, and the minimap is
                        // redrawn after the effect.
                        this.playTrapD1LoopSE();

                        m_FieldController.Symbol.executeTrapD1();

                        this.UI.Minimap.updateMinimap(m_FieldController);
                    }
                    break;

                case eFieldObject.TrapD2:
                    {
                        this.SoundManager.PlaySE("se259");
                        m_FieldController.Symbol.executeTrapD2();

                        this.UI.Minimap.updateMinimapPlayer(m_FieldController);
                    }
                    break;

                // TrapE1 explains the drop in a dialog and sets Jump, so the execute loop keeps
                // that phase and moves to the next floor.
                case eFieldObject.TrapE1:
                    {
                        GenericUI.ShowCloseDialog(Text.Get("FieldShootTitle"), Text.Get("FieldShootMain"));

                        while (GenericUI.IsShowDialog)
                        {
                            yield return null; //ダイアログ出力完了待ち
                        }
                        m_Phase = ePhase.Jump;
                    }
                    break;

            }

            // Any trap other than TrapD1 ends the TrapD1 loop sound.
            if (trap != eFieldObject.TrapD1)
            {
                stopTrapD1LoopSE();
            }

            yield return null;
        }


        
        protected IEnumerator executePowerSpot()
        {
            eFieldObject obj = m_FieldController.Player.getCurrentFloor();
            // Power level is the cell's offset from PowerSpotItemLvMax in enum order; for example
            // a cell two values later gives 2. The power-spot skill is tried only for levels below
            // 2.
            int power = (int)obj - (int)eFieldObject.PowerSpotItemLvMax;

            // くのいちスキル発動
            if (power < 2 && m_KunoichiSkill.checkSkill(eKunoichiSkillTiming.GetPowerSpot, power))
            {
                yield return cGameManager.StartCoroutine(m_KunoichiSkill.executeKunoichiSkillPowerSpot(power));
            }

            // A power-spot rank from the kunoichi skill replaces the level computed from the cell.
            if (m_KunoichiSkill.checkPowerSpotRank())
            {
                power = m_KunoichiSkill.getPowerSpotRank();
            }

            this.SoundManager.PlayVoice("kunoichi_kyara_0035");
            m_FieldController.Symbol.executePowerSpot();

            this.UI.Minimap.updateMinimap(m_FieldController);

            yield return null;
        }

        protected IEnumerator executeChest()
        {
            // A locked chest asks for its key. Declining, or having no key, ends the coroutine
            // before the chest is opened.
            eMobileItem key = cFieldUtility.getLockedTreasureKey(m_FieldController.Player.getCurrentFloor());
            if (key != eMobileItem.INVALID)
            {
                int slot = this.m_Player.MobileItemList.getSlot(key);
                // A key counts only when it is in the item list (slot 0 or more) with a count
                // above zero.
                if (slot >= 0 && this.m_Player.MobileItemList.getCount(slot) > 0)
                {
                    bool yes = false;
                    string msg = string.Format(Text.Get("FieldLockedTreasureMain"), this.ParamManager.getMobileItemData(key).Name);
                    GenericUI.ShowYesNoDialog(Text.Get("FieldLockedTreasureTitle"), msg, (bool ok) =>
                    {
                        yes = ok;
                    }
                    );

                    while (GenericUI.IsShowDialog)
                    {
                        yield return null; //ダイアログ出力完了待ち
                    }

                    if (yes)
                    {
                        cItem item = this.m_Player.MobileItemList.getItem(slot);
                        // The key is applied through the controller first and consumed from the
                        // list after.
                        yield return this.m_FieldController.useItem(item);
                        this.m_Player.MobileItemList.consume(slot);
                    }
                    else
                    {
                        yield break;
                    }
                }
                else
                {
                    string msg = string.Format(Text.Get("FieldLockedTreasureMain2"), this.ParamManager.getMobileItemData(key).Name);
                    GenericUI.ShowCloseDialog(Text.Get("FieldLockedTreasureTitle"), msg);

                    while (GenericUI.IsShowDialog)
                    {
                        yield return null; //ダイアログ出力完了待ち
                    }

                    yield break;
                }
            }

            // Opening may yield no content; the minimap and reward counters are refreshed in
            // either case.
            cChest chest = m_FieldController.Symbol.executeChest();
            if (chest != null)
            {
                if (chest.Category == eItemCategory.Money)
                {
                    // Bonuses add percentages. A skill Param of 150 adds 50, a No003 boost Param
                    // of 120 adds 20 and a campaign of 10 adds 10, so 100 money gets 80 × 100 /
                    // 100 = 80 extra for 180. Integer division rounds down, and a total of zero or
                    // less adds nothing.
                    int money = chest.Count;
                    int addratio = 0;

                    if (this.m_KunoichiSkill.checkSkill(eKunoichiSkillTiming.GetMoneyBox))
                    {
                        yield return cGameManager.StartCoroutine(m_KunoichiSkill.executeKunoichiSkillGetMoneyBox());
                        addratio += this.m_KunoichiSkill.Param - 100;
                    }

                    // アイテムボーナス
                    if (this.ParamManager.BoostItem != eBoostItem.None)
                    {
                        cBoostItemData boost = this.ParamManager.getBoostItemData(this.ParamManager.BoostItem);
                        if (boost.Effect == eBoostItemEffect.No003)
                        {
                            addratio += boost.Param - 100;
                        }
                    }

                    if (this.m_FieldData.MoneyUpCampaign > 0)
                    {
                        addratio += this.m_FieldData.MoneyUpCampaign;
                    }

                    if (addratio > 0)
                    {
                        int addmoney = ((money * addratio) / 100);
                        money += addmoney;
                    }


                    m_FieldData.MoneyCount += money;

                    string msg = string.Format(Text.Get("FieldMoneyGet"), money);
                    this.UI.Message.Print(msg);
                    this.SoundManager.PlayVoice("kunoichi_kyara_0037");
                }
                else
                {
                    // Item chests only announce the item by name here; the chest symbol call has
                    // already recorded it.
                    cItem item = new cItem(chest.Category, chest.ID, chest.Count);
                    string msg = string.Format(Text.Get("FieldItemGet_1_13_0"), item.Name);
                    this.UI.Message.Print(msg);
                    this.SoundManager.PlayVoice("kunoichi_kyara_0036");
                }
            }

            this.UI.Minimap.updateMinimap(m_FieldController);
            this.updateInventory();

            yield return null;
        }

        /// <summary>
        /// The symbol does the work; the coroutine gives one frame before execute() re-checks the
        /// clear rule.
        /// </summary>
        protected IEnumerator executeTarget()
        {
            m_FieldController.Symbol.executeTarget();
            yield return null;
        }

        protected IEnumerator executeGoal()
        {
            m_FieldController.Symbol.executeGoal();
            yield return null;
        }

        /// <summary>
        /// Passing true first restarts the field's time count. A limit below zero hides the timer
        /// and Update() ignores negative counts.
        /// </summary>
        protected void initTime(bool initTimeCount = false)
        {
            if (initTimeCount)
            {
                m_FieldData.initTime();
            }

            int result_time = m_FieldData.LimitTime;

            if (result_time >= 0)
            {
                this.UI.Status.DisplayTimeCount(true);
                this.UI.Status.SetTimeCount(result_time);
            }
            else
            {
                this.UI.Status.DisplayTimeCount(false);
            }
        }

        /// <summary>
        /// The normal and rare reward counters each sum trophies and item chests.
        /// </summary>
        public void updateInventory()
        {
            this.UI.Status.setRewardCount(m_FieldData.TrophyCount + m_FieldData.ItemChestCount);
            this.UI.Status.setRareRewardCount(m_FieldData.RareTrophyCount + m_FieldData.RareItemChestCount);
            this.UI.Status.setMoneyCount(m_FieldData.MoneyCount);
        }

        /// <summary>
        /// Builds the quest-start banner, shows it until it reports finished, waits for its hide
        /// animation, destroys it, and then sets up the timer display.
        /// </summary>
        protected IEnumerator executeQuestStart()
        {
            cPrefabControllerFieldUIQuestStart uiQuestStart = new cPrefabControllerFieldUIQuestStart(this.ParentScene);
            yield return cGameManager.StartCoroutine(uiQuestStart.create());
            this.UI.AddChildPrefabController(uiQuestStart);

            while (!uiQuestStart.IsInitialize)
            {
                yield return null;
            }

            uiQuestStart.Show(0.0f);
            this.SoundManager.PlaySE("se206");
            this.SoundManager.PlayVoice("kunoichi_battle_0001");

            while (!uiQuestStart.Finished)
            {
                yield return null;
            }

            uiQuestStart.Hide(0.0f);

            while (uiQuestStart.IsShow)
            {
                yield return null;
            }

            uiQuestStart.Destroy(true);

            this.initTime();
        }

        /// <summary>
        /// Success banner: input off, banner shown until finished, screen faded out, banner hidden
        /// and destroyed. The fade stays on for the following result step.
        /// </summary>
        protected IEnumerator executeQuestSuccess()
        {
            this.UI.Controller.Enable = false;

            cPrefabControllerFieldUIQuestSuccess uiQuestSuccess = new cPrefabControllerFieldUIQuestSuccess(this.ParentScene);
            yield return cGameManager.StartCoroutine(uiQuestSuccess.create());
            this.UI.AddChildPrefabController(uiQuestSuccess);

            while (!uiQuestSuccess.IsInitialize)
            {
                yield return null;
            }

            this.SoundManager.PlaySE("JIN_0026");
            this.SoundManager.PlayVoice("kunoichi_battle_0025");

            uiQuestSuccess.Show(0.0f);

            while (!uiQuestSuccess.Finished)
            {
                yield return null;
            }

            this.GenericUI.FadeOut(0.0f);

            while (this.GenericUI.IsFadePlaying)
            {
                yield return null;
            }

            uiQuestSuccess.Hide(0.0f);

            while (uiQuestSuccess.IsShow)
            {
                yield return null;
            }

            uiQuestSuccess.Destroy(true);
        }

        /// <summary>
        /// Ends the quest as lost. It reports the end to the server (co-op or solo call), syncs the
        /// kunoichi, deletes both local saves and the continuous floor data, stops the BGM, and
        /// shows the failure banner under a fade.
        /// </summary>
        protected IEnumerator executeQuestFailure()
		{
			this.UI.Controller.Enable = false;

            cGameServer server = this.GameManager.ParamManager.GameServer;

            // クエスト終了処理　失敗
            if (this.m_resumptionHandler is cMultiplayQuestResumptionHandler)
            {
                yield return cGameManager.StartCoroutine(server.endMultiQuest(m_FieldData, false));
            }
            else
            {
                yield return cGameManager.StartCoroutine(server.endQuest(m_FieldData, eResultStatus.Lose, 0,
                                ((Action<bool>)(x => { isDlcUpdate = x; }))
                ));
            }

            // くのいち同期
            yield return cGameManager.StartCoroutine(server.syncKunoichi(this.m_Player.Kunoichi));

            // クエスト強制終了
            cFieldData.DeleteLocalStrage();
            cContinuousFieldData.DeleteLocalStrage();

            // フィールドコンティニューデータクリア
            this.ParamManager.ContinuousFieldData = null;

            // BGMを強制停止する
            yield return cGameManager.StartCoroutine(stopBGM());

            cPrefabControllerFieldUIQuestFailure uiQuestFailure = new cPrefabControllerFieldUIQuestFailure(this.ParentScene);
            yield return cGameManager.StartCoroutine(uiQuestFailure.create());
            this.UI.AddChildPrefabController(uiQuestFailure);

            while (!uiQuestFailure.IsInitialize)
            {
                yield return null;
            }

            this.SoundManager.PlaySE("JIN_0027");
            this.SoundManager.PlayVoice("kunoichi_battle_0023");

            uiQuestFailure.Show(0.0f);

            while (!uiQuestFailure.Finished)
            {
                yield return null;
            }

            this.GenericUI.FadeOut(0.0f);

            while (this.GenericUI.IsFadePlaying)
            {
                yield return null;
            }

            uiQuestFailure.Hide(0.0f);

            while (uiQuestFailure.IsShow)
            {
                yield return null;
            }

            uiQuestFailure.Destroy(true);
        }

        /// <summary>
        /// 侍ステータス
        /// </summary>
        protected IEnumerator executeDeckUnit()
        {
            GenericUI.ShowLoading(true);

            cPrefabControllerFieldUISamuraiStatus uiStatus = new cPrefabControllerFieldUISamuraiStatus(this.ParentScene);
            yield return cGameManager.StartCoroutine(uiStatus.create(false, true, eLayer.UI, false));

            while (!uiStatus.IsInitialize)
            {
                yield return null;
            }

            GenericUI.ShowLoading(false);

            yield return cGameManager.StartCoroutine(uiStatus.execute(this.UI.Deck as cPrefabControllerFieldUIDeck, this.m_UnitIndex));

            uiStatus.Destroy(true);
            uiStatus = null;
        }

        /// <summary>
        /// くのいちステータス
        /// </summary>
        protected IEnumerator executeKunoichiStatus()
        {
            GenericUI.ShowLoading(true);

            cPrefabControllerFieldUIKunoichi uiKunoichi = new cPrefabControllerFieldUIKunoichi(this.ParentScene);
            yield return cGameManager.StartCoroutine(uiKunoichi.create());
            yield return null;

            while (!uiKunoichi.IsInitialize)
            {
                yield return null;
            }

            GenericUI.ShowLoading(false);

            yield return cGameManager.StartCoroutine(uiKunoichi.execute());

            uiKunoichi.Destroy(true);
            uiKunoichi = null;
        }

        /// <summary>
        /// クエストメニュー
        /// </summary>
        protected IEnumerator executeOption()
        {
            GenericUI.ShowLoading(true);

            cPrefabControllerCommonUIQuestMenu uiMenu = new cPrefabControllerCommonUIQuestMenu(this.ParentScene);
            yield return cGameManager.StartCoroutine(uiMenu.Create());

            GenericUI.ShowLoading(false);

            while (!uiMenu.IsInitialize)
            {
                yield return null;
            }

            yield return cGameManager.StartCoroutine(uiMenu.Execute(null));

            m_Phase = uiMenu.Retire ? ePhase.Escape : ePhase.InGame;

            uiMenu.Destroy(true);
            uiMenu = null;
        }

        /// <summary>
        /// Read and written from outside; the next create() turns a true value into the Result
        /// phase.
        /// </summary>
        public bool ForceClear
		{
			set 
			{
				this.m_ForceClear = value;
			}
			
			get 
			{
				return this.m_ForceClear;
			}
		}

        /// <summary>
        /// Decides whether the quest's clear rule is met and stores the answer in GameClear.
        /// Without field data it returns false and stores nothing.
        /// </summary>
        public bool checkClear()
        {
            if (m_FieldData != null)
            {
                // A co-op quest is cleared by its hunt (the multiplay data's count of its targets).
                if (this.m_resumptionHandler is cMultiplayQuestResumptionHandler)
                {
                    cFieldControllerMultiplay multiplay = this.m_FieldController as cFieldControllerMultiplay;
                    // A co-op quest takes its state from the multiplay controller when one exists,
                    // otherwise from the shared multiplay field data.
                    m_FieldData.GameClear = (multiplay != null) ? multiplay.questClear : this.ParamManager.MultiplayFieldData.isQuestClear();
                    return m_FieldData.GameClear;
                }

                bool result = false;

                // Any clear type other than these three leaves the result false.
                switch (m_FieldData.QuestData.Clear)
                {
                    case eQuestClear.No000:
                        // ボス全滅
                        if (this.m_FieldData.BossCount <= 0)
                        {
                            result = true;
                        }
                        break;

                    // Before a controller exists the goal is checked from field data; afterwards
                    // only standing on the Goal cell counts.
                    case eQuestClear.No001:
                        // ゴール到達
                        if (m_FieldController == null)
                        {
                            result = m_FieldData.checkGoal();
                        }
                        else if (m_FieldController.Player.getCurrentFloor() == eFieldObject.Goal)
                        {
                            result = true;
                        }
                        break;

                    case eQuestClear.No002:
                        // ターゲット全滅
                        if (this.m_FieldData.TargetCount <= 0)
                        {
                            result = true;
                        }
                        break;
                }

                m_FieldData.GameClear = result;

                return result;
            }
            return false;
        }

        public bool checkPortalExit()
        {
            return this.m_PortalExit;
        }

        /// <summary>
        /// Stores the player's position for the return from battle, runs the encounter skills,
        /// shows the encounter banner, and fades to black. The fade is left covering the screen,
        /// and only its colour settings are reset to the defaults.
        /// </summary>
        public IEnumerator executeEncount()
        {
            m_FieldData.setPlayerInfo(m_FieldController.Player.X, m_FieldController.Player.Y, m_FieldController.Player.Dir);

            // エンカウント時くのいちスキル発動
            if (m_FieldController.isRandomEncount())
            {
                // ランダム
                if (m_KunoichiSkill.checkSkill(eKunoichiSkillTiming.EncountRandomEnemy))
                {
                    yield return cGameManager.StartCoroutine(m_KunoichiSkill.executeKunoichiSkillEncountRandomEnemy());
                }
            }
            else
            {
                // シンボル
                if (m_KunoichiSkill.checkSkill(eKunoichiSkillTiming.EncountSymbolEnemy))
                {
                    yield return cGameManager.StartCoroutine(m_KunoichiSkill.executeKunoichiSkillEncountSymbolEnemy());
                }

                // A first-attack skill gives the player the advantage only against symbol enemies,
                // not random encounters.
                if (m_KunoichiSkill.checkFirstAttack())
                {
                    m_FieldController.Encount.Advantage = cEnemyParty.eAdvantage.Player;
                }
            }

            // 「遭遇」表示
            cPrefabControllerFieldUIEncount uiEncounters = new cPrefabControllerFieldUIEncount(this.ParentScene);
            yield return cGameManager.StartCoroutine(uiEncounters.Create());

            while (!uiEncounters.IsInitialize)
            {
                yield return null;
            }

            this.SoundManager.PlaySE("se106");

            // 表示
            uiEncounters.Show(0.0f);

            // 表示待ち
            while (!uiEncounters.Finished)
            {
                yield return null;
            }

            // 表示完了

            // フェードアウトをはじめる
            this.GenericUI.SetFadeProperty(new Color(0f, 0f, 0f, 0f), new Color(0f, 0f, 0f, 1f), 0.01f);
            this.GenericUI.FadeOut(0.0f);

            // フェードが黒くなるのを待つ
            while (this.GenericUI.IsFadePlaying)
            {
                yield return null;
            }

            // 「遭遇」を隠す
            uiEncounters.Hide(0.0f);
            uiEncounters.Destroy(true);

            uiEncounters = null;

            this.GenericUI.SetFadeDefaultProperty();
        }

        /// <summary>
        /// Runs the field item menu until it reports its end. Each chosen item is used at most once
        /// per selection, and the field is saved after each use.
        /// </summary>
        protected IEnumerator executeUseItem()
        {
            cPrefabControllerCommonUIUseMobileItem UseUI = new cPrefabControllerCommonUIUseMobileItem(ParentScene, false);
            UseUI.SetSituationField();

            GenericUI.ShowLoading(true);
            yield return cGameManager.StartCoroutine(UseUI.Create());
            while (!UseUI.IsInitialize)
            {
                yield return null;
            }
            GenericUI.ShowLoading(false);

            UseUI.Show(0.0f);

            while (!UseUI.IsEnd)
            {
                // A selected item that has not been used yet is handled once; Consumed blocks
                // repeats until the menu selects again.
                if (UseUI.Item != null && !UseUI.Consumed)
                {
                    cItem item = UseUI.Item;
                    cMobileItemData mobile = item.MobileItem;

                    // An escape item asks for confirmation. Yes closes the menu and uses it; no
                    // clears the selection so nothing is used.
                    if (mobile != null && mobile.Effect == eMobileItemEffect.Escape)
                    {
                        bool yes = false;
                        string msg = string.Format(Text.Get("FieldEscapeItemUseMain"), mobile.Name);
                        GenericUI.ShowYesNoDialog(Text.Get("FieldEscapeItemUseTitle"), msg, (bool ok) =>
                        {
                            yes = ok;
                        }
                        );

                        while (GenericUI.IsShowDialog)
                        {
                            yield return null; //ダイアログ出力完了待ち
                        }

                        if( yes )
                        { 
                            UseUI.Close();
                        }
                        else
                        {
                            item = null;
                            UseUI.Item = null;
                        }
                    }
					
					if( item != null )
					{
						// The controller applies the item; the field is then saved and the
						// selection marked used before the sound and deck refresh.
						yield return this.m_FieldController.useItem(item);

						this.save();

						UseUI.Consumed = true;

						yield return null;

						this.SoundManager.PlaySE("PermanentlySE", "se032");

                        this.UI.Deck.updateUnit(false);
					}
                }
                yield return null;
            }

            UseUI.Hide(0.0f);

            while (UseUI.IsShow)
            {
                yield return null;
            }

            yield return cGameManager.StartCoroutine(UseUI.releasAtlas());
            UseUI.Destroy(true);
            UseUI = null;
            yield return null;
        }

        /// <summary>
        /// Tears down the field UI and reports the end to the server. A portal or escape-item exit
        /// reports LoseAndClear, with the quest friend's ID or 0 when there is none. The local
        /// saves and the continuous floor data are then deleted.
        /// </summary>
        protected IEnumerator executeResult()
        {
            this.UI.DestroyUI();

            cGameServer server = this.GameManager.ParamManager.GameServer;

            eResultStatus result = this.m_PortalExit ? eResultStatus.LoseAndClear : eResultStatus.Clear;

            cFriend quest_friend = m_Player.QuestFriend;
            uint friend_id = quest_friend != null ? quest_friend.ID : 0;

            // クエスト終了処理
            if (this.m_resumptionHandler is cMultiplayQuestResumptionHandler)
            {
                yield return cGameManager.StartCoroutine(server.endMultiQuest(m_FieldData, true));
            }
            else
            {
                yield return cGameManager.StartCoroutine(server.endQuest(m_FieldData, result, friend_id,
                                ((Action<bool>)(x => { isDlcUpdate = x; }))
                ));
            }

            // The continuous floor data is created if missing and given a resume flag for this
            // field and difficulty, then dropped, together with the local saves.
            if (this.ParamManager.ContinuousFieldData == null)
            {
                this.ParamManager.ContinuousFieldData = new cContinuousFieldData();
            }

            this.ParamManager.ContinuousFieldData.setResumeFlag(m_FieldData.ID, m_FieldData.Difficulty);

            cFieldData.DeleteLocalStrage();
            cContinuousFieldData.DeleteLocalStrage();

            // フィールドコンティニューデータクリア
            this.ParamManager.ContinuousFieldData = null;
        }

        /// <summary>
        /// Opens the locked gate in front of the player when a key is owned and the player accepts,
        /// consuming the key. Without a key the player only gets a notice.
        /// </summary>
        protected IEnumerator executeUnlock()
        {
            eMobileItem key = cFieldUtility.getLockedGateKey(m_FieldController.Player.getFrontFloor());
            if (key != eMobileItem.INVALID)
            {
                int slot = this.m_Player.MobileItemList.getSlot(key);
                if (slot >= 0 && this.m_Player.MobileItemList.getCount(slot) > 0)
                {
                    bool yes = false;
                    string msg = string.Format(Text.Get("FieldLockedGateMain"), this.ParamManager.getMobileItemData(key).Name);
                    GenericUI.ShowYesNoDialog(Text.Get("FieldLockedGateTitle"), msg, (bool ok) => {
                        yes = ok;
                    }
                    );

                    while (GenericUI.IsShowDialog)
                    {
                        yield return null; //ダイアログ出力完了待ち
                    }

                    if (yes)
                    {
                        cItem item = this.m_Player.MobileItemList.getItem(slot);
                        yield return this.m_FieldController.useItem(item);
                        this.m_Player.MobileItemList.consume(slot);
                        this.m_FieldController.Symbol.openLockedGate();

                        this.SoundManager.PlaySE("se505");
                    }
                }
                else
                {
                    string msg = string.Format(Text.Get("FieldLockedGateMain2"), this.ParamManager.getMobileItemData(key).Name);
                    GenericUI.ShowCloseDialog(Text.Get("FieldLockedGateTitle"), msg);

                    while (GenericUI.IsShowDialog)
                    {
                        yield return null; //ダイアログ出力完了待ち
                    }
                }
            }

            yield break;
        }

        /// <summary>
        /// Moves to the field linked by the current cell: stairs, or the TrapE1 drop. It saves the
        /// current stage, loads the next field data, reports the jump to the server, places the
        /// player, shows any mission clears from the floor left behind, and swaps m_FieldData so
        /// the next create(reload) builds the new floor.
        /// </summary>
        protected IEnumerator executeJump()
        {
			this.m_Jumped = true;
			
            cQuestInfomation qinfo = this.ParamManager.QuestTable.get(this.m_FieldData.ID);
			// Only continuous quests can jump. Otherwise it returns with m_Jumped set, and
			// execute() ends without releasing the controller.
			if(qinfo.Continuous == false)
			{
				yield break;
			}

            if (this.ParamManager.ContinuousFieldData == null)
            {
                this.ParamManager.ContinuousFieldData = new cContinuousFieldData();
            }

            // The current floor's state is kept in the continuous data, keyed by stage, and
            // written locally before the next floor is loaded.
            this.ParamManager.ContinuousFieldData.Save(qinfo.Stage, m_FieldData);
            this.ParamManager.ContinuousFieldData.SaveLocalStrage();

            cFieldData prev = m_FieldData;
            cFieldData next = new cFieldData();

            eFieldObject floor = m_FieldController.Player.getCurrentFloor();

            // The next quest ID is looked up from the cell the player stands on.
            int next_id = this.m_FieldData.GetStairQuest(floor);
            yield return cGameManager.StartCoroutine(this.ParamManager.loadFieldData(next, next_id));

            next.SetupEnemyKilled(false);

            // フィールドデータ作成
            next.Difficulty = prev.Difficulty;
            this.ParamManager.setFieldData(next);

            // A floor left by the drop does not count its mission clears.
            if (floor == eFieldObject.TrapE1)
            {
                prev.ignoreMissionClear();
            }

            // クエスト移動処理
            cGameServer server = this.GameManager.ParamManager.GameServer;
            yield return cGameManager.StartCoroutine(server.jumpQuest(prev, next,
                            ((Action<bool>)(x => { isDlcUpdate = x; }))
            ));

            cFieldData.DeleteLocalStrage(false);
            // A drop keeps the same coordinates on the next floor. Stairs place the player on the
            // matching stairs of the other direction, for example Up2 → Down2; any other cell uses
            // Start.
            if (floor == eFieldObject.TrapE1)
            {
                next.setPlayerInfo(m_FieldController.Player.X, m_FieldController.Player.Y, m_FieldController.Player.Dir);
            }
            else
            {
                eFieldObject nextfloor = eFieldObject.Start;
                switch (floor)
                {
                    case eFieldObject.Up1:
                        nextfloor = eFieldObject.Down1;
                        break;
                    case eFieldObject.Up2:
                        nextfloor = eFieldObject.Down2;
                        break;
                    case eFieldObject.Up3:
                        nextfloor = eFieldObject.Down3;
                        break;
                    case eFieldObject.Up4:
                        nextfloor = eFieldObject.Down4;
                        break;
                    case eFieldObject.Down1:
                        nextfloor = eFieldObject.Up1;
                        break;
                    case eFieldObject.Down2:
                        nextfloor = eFieldObject.Up2;
                        break;
                    case eFieldObject.Down3:
                        nextfloor = eFieldObject.Up3;
                        break;
                    case eFieldObject.Down4:
                        nextfloor = eFieldObject.Up4;
                        break;

                }
                next.setPlayerInfo(nextfloor);
            }

            qinfo = this.ParamManager.QuestTable.get(next.ID);
            // Restores the next stage's saved state if that stage was visited before in this run.
            this.ParamManager.ContinuousFieldData.Load(qinfo.Stage, next);

            cFieldCharaInfo np = next.getPlayerInfo();
			// The new floor is saved locally with its player position and no enemy list.
			next.SaveLocalStrage(	np.X, np.Y, np.Dir, true,
									null, false, null, string.Empty, 0, string.Empty, string.Empty);

            cDataCache.Save();

            // ミッションクリア表示を出す
            bool clear = false;
            // The mission result screen appears when at least one mission of the floor left behind
            // was cleared.
            for (int i = 0; i < prev.MissionResult.Length; i++)
            {
                if (prev.MissionResult[i])
                {
                    clear = true;
                    break;
                }
            }
            if (clear)
            {
                GenericUI.ShowLoading(true);
                cAssetBundle ab = this.ParentScene.ResourceManager.LoadDirectory("UI/Field");
                cPrefabControllerFieldUIResultStageMission prefab = new cPrefabControllerFieldUIResultStageMission(this.ParentScene, prev);
                yield return cGameManager.StartCoroutine(prefab.create(ab));
                ab.Unload(false);

                GenericUI.ShowLoading(false);
                yield return cGameManager.StartCoroutine(prefab.execute());
                prefab.Destroy(true);
                prefab = null;
            }

            if (floor == eFieldObject.TrapE1)
            {
                this.SoundManager.PlaySE("se507");
            }
            else
            {
                this.SoundManager.PlaySE("se506");
            }


            GenericUI.FadeOut(0.0f);
            this.GenericUI.ShowLoading(true);

            cFieldAssetCache cache = cFieldAssetCache.get();
			// Waits until either the process load or the demo load of the asset cache reports
			// done.
			while (!cache.loadProcessEnd && !cache.loadDemoEnd)
            {
                yield return null;
            }

            // Different scenery (fore, back, sky or plane) drops the cached assets so the next
            // create() reloads them. Identical scenery only reloads the enemy demos.
            if (next.Fore != prev.Fore || next.Back != prev.Back
                || next.Sky != prev.Sky || next.Plane != prev.Plane)
            {
                cFieldAssetCache.release();
            }
            else
            {
                cGameManager.StartCoroutine(cache.reloadEnemyDemo(this.ParentScene.ResourceManager, next));
            }

            // これで移動クエストの切り替え完了！
            m_QuestInfo = qinfo;
            m_FieldData = next;
            prev = null;

            m_FieldData.initPower(m_Player.Deck.TotalPower, m_Player.Deck.TotalAgility);

            while (this.GenericUI.IsFadePlaying)
            {
                yield return null;
            }

            this.GenericUI.ShowLoading(false);
        }
		
		/// <summary>
		/// Opens the full map from outside input by switching the phase to Map.
		/// </summary>
		public void showMiniMap()
	    {
            this.SoundManager.PlaySE("se002");
		    this.SoundManager.PlaySE("se150");
	        m_Phase = ePhase.Map;
	    }

         /// <summary>
         /// Applies a chakra pickup to the deck and the kunoichi. Reserved GetChakra skills can add
         /// to the amount or raise one element's MP. It returns whether such a skill applied; for
         /// example 10 chakra with a BoostChakra Param of 5 gives 15 to both the deck and the
         /// kunoichi.
         /// </summary>
         protected bool chakraGet(aFieldController FieldController)
        {
            bool boostSkill = false;
            int chakra = FieldController.Symbol.Chakra;
            if (m_KunoichiSkill.checkSkill(eKunoichiSkillTiming.GetChakra))
            {
                boostSkill = true;
                for (int i = 0; i < m_KunoichiSkill.getReservedSkillCount(); i++)
                {
                    cKunoichiSkillData iSkill = m_KunoichiSkill.getReservedSkill(i);
                    switch (iSkill.Effect)
                    {
                        case eKunoichiSkillEffect.BoostChakra:
                            chakra += iSkill.Param;
                            break;
                        case eKunoichiSkillEffect.ChakraBalanceFire:
                            m_Player.Deck.addMpRatio(iSkill.Param, eElement.Fire);
                            break;
                        case eKunoichiSkillEffect.ChakraBalanceWater:
                            m_Player.Deck.addMpRatio(iSkill.Param, eElement.Water);
                            break;
                        case eKunoichiSkillEffect.ChakraBalanceThunder:
                            m_Player.Deck.addMpRatio(iSkill.Param, eElement.Thunder);
                            break;
                        case eKunoichiSkillEffect.ChakraBalanceWind:
                            m_Player.Deck.addMpRatio(iSkill.Param, eElement.Wind);
                            break;
                        case eKunoichiSkillEffect.ChakraBalanceLight:
                            m_Player.Deck.addMpRatio(iSkill.Param, eElement.Light);
                            break;
                        case eKunoichiSkillEffect.ChakraBalanceDark:
                            m_Player.Deck.addMpRatio(iSkill.Param, eElement.Dark);
                            break;
                        default:
                            break;
                    }
                }
            }
			
			m_Player.Deck.addMpRatio(chakra);

            // くのいちMP
            m_Player.Deck.addKunoichiMpRatio(chakra);

            return boostSkill;
        }

        /// <summary>
        /// Offers a continue after a time-out. When accepted it restarts the time count, revives
        /// the player, re-enables saving and sets Continue; when declined it leaves the phase
        /// unchanged.
        /// </summary>
        protected IEnumerator executeQuestContinue()
        {
			bool ok = false;

            cPrefabControllerCommonUIContinue pc = new cPrefabControllerCommonUIContinue(ParentScene, false);
            cSceneControllerBattleMain battleScene = this.SceneManager.GetPoolSceneController("BattleMain") as cSceneControllerBattleMain;
            if (battleScene != null)
            { 
                // Continuing from the field clears the pooled battle scene's reserved continue
                // index so battle does not use it.
                pc.continueCallback = () =>
                {
                    battleScene.continueInFieldReserveIndex = -1;
                };
            }


            yield return cGameManager.StartCoroutine(pc.create(false));
                
            while (!pc.IsInitialize)
            {
                yield return null;
            }

            yield return cGameManager.StartCoroutine(pc.execute());

            ok = pc.Result;

            pc.Destroy(true);
            pc = null;

            if (ok)
            {
                this.initTime(true);

                this.m_Player.Continue();
                this.UI.Deck.updateUnit(false);
                this.m_FieldData.SaveEnabled(true);
                this.m_Phase = ePhase.Continue;
            }
        }

        /// <summary>
        /// Plays one 2D demo by ID. It fades out, hides the field UI and stops BGM, runs the demo
        /// once the last BGM has stopped, then shows the UI again and restarts the field BGM.
        /// </summary>
        protected IEnumerator executeEvent(int id)
        {
            GenericUI.FadeOut(0.0f);

            this.m_FieldController.Player.setBoringFlag(false);

            SoundManager.StopBGM();

            this.UI.Status.Hide(0.0f);
            this.UI.Minimap.Hide(0.0f);
            this.UI.Deck.Hide(0.0f);
            this.UI.MemberChange.Hide(0.0f);

            while (this.GenericUI.IsFadePlaying)
            {
                yield return null;
            }


            cPrefabControllerCommonDemo2D demo = new cPrefabControllerCommonDemo2D(ParentScene, true, true);
            yield return cGameManager.StartCoroutine(demo.Create());

            while (this.SoundManager.IsPlayLastBGM) {
                yield return null;
            }

            while (!demo.IsInitialize)
            {
                yield return null;
            }

            yield return cGameManager.StartCoroutine(demo.Load(id));

            yield return cGameManager.StartCoroutine(demo.Execute());
            demo.Destroy(true);

            GenericUI.FadeIn(0.0f);

            this.UI.Status.Show(0.0f);
            this.UI.Minimap.Show(0.0f);
            this.UI.Deck.Show(0.0f);
            this.UI.MemberChange.Show(0.0f);

            // The player's idle animation is enabled only while the kunoichi has life left.
            this.m_FieldController.Player.setBoringFlag(this.m_Player.Kunoichi.Life > 0);

            // Cue name from the BGM number padded to four digits, for example 12 → "BGM_0012".
            string bgmname = string.Format("BGM_{0:0000}", this.m_BgmNo);
            SoundManager.PlayBGM(bgmname);
            while (this.GenericUI.IsFadePlaying)
            {
                yield return null;
            }
        }

        private string bgmName
        {
            get
            {
                return string.Format("BGM_{0:0000}", m_BgmNo);
            }
        }

        /// <summary>
        /// Switches the cue sheet only when the number changes: it stops a playing BGM, releases
        /// the old sheet and loads the new one. It then starts playback if nothing is playing.
        /// </summary>
        public IEnumerator playBGM(int no)
        {
            if (this.m_BgmNo != no)
            {
                if (this.m_BgmPlay)
                {
                    yield return cGameManager.StartCoroutine(this.stopBGM());
                }

                releaseBGM();

                this.m_BgmNo = no;

                yield return cGameManager.StartCoroutine(SoundManager.LoadCueSheet(bgmName));
            }

            if (!this.m_BgmPlay)
            {
                SoundManager.PlayBGM(bgmName);
                this.m_BgmPlay = true;
            }
        }

        /// <summary>
        /// Requests stop and waits until the last BGM has really ended before marking it stopped.
        /// </summary>
        public IEnumerator stopBGM()
        {
            SoundManager.StopBGM();

            while (SoundManager.IsPlayLastBGM)
            {
                yield return null;
            }

            this.m_BgmPlay = false;
        }

        /// <summary>
        /// Releases the loaded cue sheet at once and resets the number to 0; with no sheet loaded
        /// it does nothing.
        /// </summary>
        public void releaseBGM()
        {
            if (this.m_BgmNo > 0)
            {
                SoundManager.ReleaseCueSheetImmediate(bgmName);
                this.m_BgmNo = 0;
            }
        }

        /// <summary>
        /// Returns the events for a term and position, or null. A continuous quest returns null for
        /// FieldStart once its stage was initialized, so start events play only on the first visit.
        /// Quests whose event demos are not executable return null for every term.
        /// </summary>
        private sQuestEvent[] checkEvent(eQuestEventTerm term, int x, int y)
        {
            if (this.m_QuestInfo.Continuous == true
                && term == eQuestEventTerm.FieldStart)
            {
                cContinuousFieldData cdata = this.ParamManager.ContinuousFieldData;
                if (cdata != null)
                {
                    if (cdata.checkInitialized(this.m_QuestInfo.Stage))
                    {
                        return null;
                    }
                }
            }

            if (this.m_QuestInfo.isEventDemoExecutable)
            {
                return this.m_QuestInfo.checkEvent(term, x, y);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Looks up events for the term and position directly, without the executable and
        /// visited-stage checks of checkEvent().
        /// </summary>
        private sQuestEvent[] checkEvent2(eQuestEventTerm term, int x, int y)
        {
            return this.m_QuestInfo.checkEvent(term, x, y);
        }

        /// <summary>
        /// The gauge shows the current encounter value as a ratio of the gauge maximum; without a
        /// minimap nothing is shown.
        /// </summary>
        public void UpdateEncountGauge()
        {
            if (this.UI.Minimap == null)
            {
                return;
            }

            this.UI.Minimap.SetEncountGauge(this.m_FieldData.EnemyAppear / cFieldData.EnemyAppearGaugeMax);
        }

        /// <summary>
        /// Asks the controller to destroy itself, waits until it reports destroyed, and only then
        /// drops the reference.
        /// </summary>
        public IEnumerator ReleaseFieldController()
        {
            if (this.m_FieldController != null)
            {
                this.m_FieldController.destroy();

                while (!this.m_FieldController.isDestroy)
                {
                    yield return null;
                }

                this.m_FieldController = null;
            }
        }

        /// <summary>
        /// A continuous quest that is not its last stage counts as traversed once its stage has
        /// continuous data. Other quests use their clear flag.
        /// </summary>
        public bool CheckTraversed()
        {
            cQuestInfomation info = this.ParamManager.QuestTable.get(this.m_FieldData.ID);
            if (info.Continuous && !info.isLast)
            {
                cContinuousFieldData cdata = this.ParamManager.ContinuousFieldData;
                if (cdata == null)
                {
                    return false;
                }

                return cdata.checkInitialized(info.Stage);
            }
            else
            {
                return info.checkQuestClear();
            }
        }

        /// <summary>
        /// Starts the quest on the server with the quest friend's ID (0 for none) and the campaign
        /// IDs from entry. It reports true only on Success. When campaign AP has run out, it
        /// fetches campaign info again and, if the player has enough AP, offers to retry at the
        /// normal cost.
        /// </summary>
        public static IEnumerator StartQuest(cFieldData fd, cFriend friend, Action<bool> success)
        {
            cGameManager gm = cGameManager.GetInstance();
            cGameParamManager pm = gm.ParamManager;
            cGameServer server = pm.GameServer;
            cSceneControllerGenericMain genericUI = gm.GenericUI;

            uint[] apCampaignID = pm.QuestEntryResult.ApCampaignID;

            // The loop repeats only through the continue in the AP-gone case; every other path
            // reaches the break at the bottom.
            while (true)
            {
                yield return server.startQuest(pm.FieldData, friend != null ? friend.ID : 0, apCampaignID);
                eApiResponseCode res = server.ResponseCode;

                switch (res)
                {
                    case eApiResponseCode.Success:
                        success(true);
                        break;

                    case eApiResponseCode.CampaignApIsGone:
                        // クエストキャンペーンAPが無くなっていた場合
                        // APを再取得して
                        yield return server.getCampaignInfomation();
                        apCampaignID = fd.Infomation.getEffectiveApCampaignID();

                        // Normal AP cost for this difficulty against the player's AP. If it is
                        // affordable, a yes retries with the refreshed campaign IDs; otherwise an
                        // OK notice is shown and the start fails.
                        if (fd.Infomation.getAP(fd.Difficulty) <= pm.Player.Ap)
                        {
                            string title = Text.Get("QuestCampaignApIsGoneTitle1");
                            string msg = string.Format(Text.Get("QuestCampaignApIsGoneMain1"), fd.Infomation.getAP(fd.Difficulty), pm.Player.Ap);
                            bool yes = false;

                            genericUI.ShowYesNoDialog(
                                title, msg, x => { yes = x; });
                            while (genericUI.IsShowDialog) yield return null;

                            if (yes)
                            {
                                continue;   // retry!
                            }
                        }
                        else
                        {
                            genericUI.ShowOkDialog(
                                Text.Get("QuestCampaignApIsGoneTitle2"),
                                Text.Get("QuestCampaignApIsGoneMain2"));

                            while (genericUI.IsShowDialog)
                                yield return null;
                        }

                        success(false);
                        break;

                    default:
                        success(false);
                        break;
                }

                break;
            }
        }
    }
}
