/*
 * Runs a grid field that several players share through a multiplay controller. create links the
 * controller's events to this class, resumes the quest, loads resources and places enemies from
 * the last server snapshot. Each server field update (OnMultiplayFieldRutine) drops players who
 * logged out and matches the rest to cFieldKunoichi records. It sorts those records by distance
 * and keeps at most 10 remote players loaded and moving, then moves enemies. An encounter state
 * machine in m_encountStatus decides when the player may move or start a battle. create must run
 * first, because m_Multiplay and m_Player are only set there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Samurai.App.Common;
using Samurai.Network;
using ItemUseStatusCode = RpcClient.Define.ItemUseStatusCode;
using UnityEngine;
using Field.FieldRpc;

namespace Samurai.App.Field
{
public class cFieldControllerMultiplay : aFieldController, iMultiplayFieldControlListener
{
    /// <summary>
    /// One record per remote player: the login info, the latest unit the server sent, and gmId, the
    /// slot in m_resourceController.Kunoichi that holds that player's actor.
    /// </summary>
    public class cFieldKunoichi
    {
        /// <summary>
        /// -1 means no slot. OnMultiplayFieldRutine sets it to a slot of 1 or higher when loading
        /// starts, and releaseKunoichi sets it back to -1; CreateKunoichiCoroutine notices that
        /// change and stops loading.
        /// </summary>
        private int m_gmId;
        private MultiplayFieldPlayerLogin m_login;
        private MultiplayFieldPlayerUnit m_unit;
        /// <summary>
        /// Set to Load in the first pass of OnMultiplayFieldRutine so the second pass gives this
        /// record a free slot. It is reset to None on every update for each record within the
        /// 10-player limit.
        /// </summary>
        private cFieldControllerMultiplay.cFieldKunoichi.eResource m_reservedResource;
        // Methods
        public cFieldKunoichi(int _gmId, MultiplayFieldPlayerLogin _login)
        {
            this.m_gmId = _gmId;
            this.m_login = _login;
        }
        // Properties
        public int gmId
        {
            get { return m_gmId; }
            set { m_gmId = value; }
        }
        public MultiplayFieldPlayerLogin login
        {
            get { return m_login; }
            set { m_login = value; }
        }
        public MultiplayFieldPlayerUnit unit
        {
            get { return m_unit; }
            set { m_unit = value; }
        }
        public cFieldControllerMultiplay.cFieldKunoichi.eResource reservedResource
        {
            get { return m_reservedResource; }
            set { m_reservedResource = value; }
        }

        public enum eResource
        {
            None,
            Load
        }

    }

    /// <summary>
    /// None allows both movement and encounter checks. CheckNow is set while checkEncountCoroutine
    /// runs. Failed blocks encounter checks and server field updates but still allows movement,
    /// until update resets it after 3 seconds. Done means the battle was joined, and checkEncount
    /// returns true.
    /// </summary>
    private enum eEncountStatus
    {
        None,
        CheckNow,
        Failed,
        Done
    }

    /// <summary>
    /// Same value as the 3f timeout that update compares against.
    /// </summary>
    private const float EncountFailedFixedTimeMax = 3f;

    /// <summary>
    /// Once an enemy's server Encount count reaches this value, its battle icon shows it as full,
    /// and checkEncountCoroutine refuses to join it because it needs Encount &lt; EncountMax.
    /// </summary>
    public const int EncountMax = 5;

    private cEnemyParty m_Encount;

    private aMbFieldActorEnemy m_Boss;

    private cMultiplayFieldController m_Multiplay;

    private cFieldTrace m_Trace;

    private bool m_Lose;

    /// <summary>
    /// Can hold null entries where a player logged out; new logins fill the first null entry before
    /// the list grows. The list is re-sorted on every field update.
    /// </summary>
    private List<cFieldKunoichi> m_Kunoichi = new List<cFieldKunoichi>();

    private cFieldControllerMultiplay.eEncountStatus m_encountStatus;

    private float m_EncountFailedFixedTime;

    /// <summary>
    /// When true, playerUpdate writes the position and connection info to local storage.
    /// </summary>
    private bool m_SaveFlag = true;

    private cFieldLogic m_Logic;

    public cChatManager chatManager
    {
        get
        {
            return m_Logic.UI.chatManager;
        }
    }

    public override aMbFieldActorEnemy Boss
    {
        get
        {
            return m_Boss;
        }
    }

    public override cEnemyParty Encount
    {
        get
        {
            return m_Encount;
        }
    }

    /// <summary>
    /// Reading this has side effects. If a game manager exists and the field data reports a clear,
    /// it sets ResultStatus to Clear and calls logout on every read. Without a game manager it only
    /// checks ResultStatus.
    /// </summary>
    public bool questClear
    {
        get
        {
            cGameManager gm = cGameManager.GetInstance();
            if (gm != null) {
                cGameParamManager pm = gm.ParamManager;
                bool clear = pm.MultiplayFieldData.isQuestClear();
                if (clear) {
                    m_Multiplay.ResultStatus = eMultiplayResult.Clear;
                    this.logout();
                }
                return clear;
            }
            return (this.m_Multiplay.ResultStatus == eMultiplayResult.Clear);
        }
    }

    /// <summary>
    /// True after escape or a timeout (Failure) or after a reauth failure (ReauthFailure).
    /// </summary>
    public bool questFailure
    {
        get
        {
            return (this.m_Multiplay.ResultStatus == eMultiplayResult.Failure || this.m_Multiplay.ResultStatus == eMultiplayResult.ReauthFailure);
        }
    }

    public override bool Lose
    {
        get
        {
            return this.m_Lose;
        }
    }

    public bool SaveFlag
    {
        get
        {
            return this.m_SaveFlag;
        }
        set
        {
            this.m_SaveFlag = value;
        }
    }

    /// <summary>
    /// m_Multiplay stays null until create runs, so reading questClear, questFailure or calling
    /// update paths that use it before then would dereference null.
    /// </summary>
    public cFieldControllerMultiplay(aSceneController scene, cFieldData data, cFieldLogic fieldLogic) : base(scene, data)
    {
        this.m_Trace = new cFieldTrace(this);
        m_Logic = fieldLogic;
    }

    public override IEnumerator create(cQuestResumptionHandler resumptionHandler)
    {
        // The handler must be a cMultiplayQuestResumptionHandler; otherwise the as cast yields
        // null and the next line throws.
        cMultiplayQuestResumptionHandler mHandler = resumptionHandler as cMultiplayQuestResumptionHandler;
        this.m_encountStatus = cFieldControllerMultiplay.eEncountStatus.None;
        MultiplayFieldEnemyUnit[] enemiesInfo = null;
        cPlayer player = this.m_ParamManager.Player;
        cKunoichi kunoichi = this.m_ParamManager.Player.Kunoichi;
		 
        this.m_Multiplay = mHandler.multiplay;
        // Uses = rather than +=, so each of these assignments replaces any handler set earlier on
        // the multiplay controller.
        this.m_Multiplay.OnMultiplayFieldRutine = new Action<MultiplayField>(this.OnMultiplayFieldRutine);
        this.m_Multiplay.OnMultiplayFieldPlayerLoginRutine = new Action<MultiplayFieldPlayerLogin[]>(this.OnMultiplayFieldPlayerLoginRutine);
        this.m_Multiplay.OnMultiplayTimeout = new Action(this.OnMultiplayTimeout);
        this.m_Multiplay.OnMultiplaySyncTime = new Action<DateTime, DateTime>(this.OnMultiplaySyncTime);
        this.m_Multiplay.OnMultiplayReauthFailure = new Action(this.OnMultiplayReauthFailure);
        this.m_Multiplay.OnSuspendedReauthFailure = new Action(this.OnSuspendedReauthFailure);
        mHandler.fieldListener = this;
        // Process reports through this callback whether the quest is broken. If it is, the player
        // sees a dialog and the game aborts, through the multiplay controller when one exists and
        // through the game manager otherwise.
        bool _break = false;
        yield return cGameManager.StartCoroutine(mHandler.Process(false, delegate(bool a) {
            _break = a;
        }));
        if(_break) {
            yield return cGameManager.StartCoroutine(cQuestResumptionHandler.QuestBrokenDialog());
            cMultiplayFieldController mc = cMultiplayFieldController.GetInstance();
            if(mc != null) {
                mc.Abort();
            }
            else {
                cGameManager.Abort();
            }
            yield break;
        }
        // Applies the logins collected during resumption. m_encountStatus was set to None above,
        // so the login routine's encounter guard lets them through.
        this.OnMultiplayFieldPlayerLoginRutine(mHandler.firstLogins);
        if(m_Multiplay.LastField != null) {
            enemiesInfo = m_Multiplay.LastField.Enemys;
        }
        cGameManager gm = cGameManager.GetInstance();
        cGameParamManager pm = gm.ParamManager;
        // An hp of 0 is treated as unset: the status is recalculated and hp is filled to HPMax.
        if(pm.MultiplayFieldData.hp == 0) {
            player.calcPlayerStatus(null);
            pm.MultiplayFieldData.hp = player.HPMax;
        }
        this.chatManager.SetupChat(this.m_Multiplay.ChatLogic());
        m_Logic.UI.UnitMulti.UpdateKunoichi();
        this.m_Logic.updateInventory();
        // Effects load one after another first. Then the field, enemy and local player loads are
        // pooled and stepped together by cCoroutine.Run, one frame per loop, until Run returns
        // false.
        ArrayList corList = new ArrayList();
        yield return cGameManager.StartCoroutine(this.m_resourceController.createEffect());
        cCoroutine.Pool(this.m_resourceController.createField(), corList, false);
        cCoroutine.Pool(this.m_resourceController.createEnemy(true), corList, false);
        // Slot 0 is the local player's actor; remote players only ever take slots from 1 upward
        // (see the slot search in OnMultiplayFieldRutine).
        cCoroutine.Pool(this.m_resourceController.createKunoichi(kunoichi.ID, 0), corList, false);
        while(cCoroutine.Run(corList, 50))
        {
            yield return null;
        }
        this.m_resourceController.releaseAsset(true);
        // The collision component on the local actor links back to this controller and the
        // resource controller.
        cMbFieldActorCollision collision = this.m_resourceController.Kunoichi[0].gameObject.AddComponent<cMbFieldActorCollision>();
        collision.resourceController = this.m_resourceController;
        collision.fieldController = this;
        // When the scene's "Escape" value is not an empty string, player info is reset before the
        // player controller reads it.
        if (m_sceneController.SceneManager.GetValue("Escape", false) != string.Empty)
        {
            FieldData.initPlayerInfo(0);
        }
        this.m_Player = new cFieldPlayerController(this.m_Data, this.m_resourceController);
        // Stores the position together with the server ip, port and playerId.
        this.m_ParamManager.FieldData.SaveLocalStrage(this.m_Player.X, this.m_Player.Y, this.m_Player.Dir, true, null, false, null, this.m_Multiplay.ip, this.m_Multiplay.port, this.m_Multiplay.playerId, "");
        if (enemiesInfo != null) {
            // Battle icons are indexed in the same order as m_resourceController.Enemy, so iconId
            // advances for every enemy, matched or not. Example: for enemies A, B, C where B is
            // missing from the snapshot, A uses icon 0, B skips icon 1, and C uses icon 2.
            int iconId = 0;
            foreach(aMbFieldActorEnemy enemy in this.m_resourceController.Enemy) {
                MultiplayFieldEnemyUnit findunit = Array.Find<MultiplayFieldEnemyUnit>(enemiesInfo, (MultiplayFieldEnemyUnit x) => { return x.Id == enemy.Index; });
                if (findunit != null) {
                    // The server's Disappear value is replaced by the local field data: 0 if
                    // EnemyAppear(id) is true, 1 otherwise.
                    findunit.Disappear = SetDisapearEnemy(findunit.Id);
                    (enemy as cMbFieldActorEnemyMultiplay).setDisappear(findunit.Disappear > 0);
                    cPrefabControllerFieldUIMultiBattle battleIcon = m_Logic.UI.MultiEnemyBattle[iconId++];
                    enemy.setPosition(findunit.X, findunit.Y);
                    enemy.setAngle((eDir)findunit.Direction);
                    // The first Set clears both flags. The second sets them only for a visible
                    // enemy with Encount >= 0: the first flag is Encount > 0, the second is
                    // Encount >= EncountMax.
                    battleIcon.Set(enemy, false, false);
                    if (findunit.Encount >= 0 && findunit.Disappear == 0) {
                        battleIcon.Set(enemy, findunit.Encount > 0, findunit.Encount >= EncountMax);
                    }
                }
                else {
                    iconId++;
                }
            }
        }
        this.m_symbol.initGate();
        // Lets the player controller trigger redraws of the gate, enemy and multiplay player
        // symbols.
        this.m_Player.OnUpdateFieldObjectDisplayCallback = delegate(bool flag, int x, int y){
            this.m_symbol.updateGateDisplay(flag, x, y);
        };
        this.m_Player.OnUpdateDisplayCallback = delegate{
            this.m_symbol.updateEnemyDisplay();
            this.m_symbol.updateMultiplayPlayerDisplay();
        };
        this.m_symbol.updateEnemyDisplay();
        // Sends the starting position to the server as a normal move, not a warp.
        this.networkRequestMove(false);
    }

    /// <summary>
    /// Refreshes enemy symbols and picks the nearest boss for the current position.
    /// </summary>
    public override void init()
    {
        this.m_symbol.updateEnemyDisplay();
        this.findBoss();
    }

    /// <summary>
    /// Loads only effects and field, without enemies or actors.
    /// </summary>
    public override IEnumerator createForMemoryCheck()
    {
        yield return cGameManager.StartCoroutine(this.m_resourceController.createEffect());
        yield return cGameManager.StartCoroutine(this.m_resourceController.createField());
    }

    public override void destroy()
    {
        base.destroy();
        m_isDestroy = true;
    }

    private void logout()
    {
        if (this.m_Multiplay != null) {
            this.m_Multiplay.logout();
        }
    }

    /// <summary>
    /// The player controller gets func plus OnPlayerCallbackStop. If an encounter is already Done,
    /// procCallback runs at once so the caller does not wait for the next stop.
    /// </summary>
    public override void setCallback(FieldControllerCallback func)
    {
        if(this.m_Player == null) {
            Debug.LogError("m_Player is null");
        }
        this.m_Player.setCallback(func, new FieldControllerCallback(this.OnPlayerCallbackStop), this);
        if(this.m_encountStatus == cFieldControllerMultiplay.eEncountStatus.Done) {
            this.m_Player.procCallback();
        }
    }

    /// <summary>
    /// Runs when the player stops, and asks playerUpdate to send the position to the server.
    /// </summary>
    private void OnPlayerCallbackStop(aFieldController controller)
    {
        this.playerUpdate(true);
    }

    /// <summary>
    /// Runs only while not aborted and in None. checkSymbolEncount returns an enemy index, or a
    /// negative value when there is none. A check starts only when an enemy party exists for that
    /// index and the enemy actor with that Index is visible; status then becomes CheckNow so no
    /// second check can start.
    /// </summary>
    public void encountCheck()
    {
        if(this.m_Multiplay.IsAbort) {
            return;
        }
        if(this.m_encountStatus != cFieldControllerMultiplay.eEncountStatus.None) {
            return;
        }
        int index = this.m_Player.checkSymbolEncount();
        if(index >= 0) {
            cEnemyParty enc = this.m_Data.getEnemyParty(index);
            if(enc != null) {
                enc.Advantage = cEnemyParty.eAdvantage.None;
                aMbFieldActorEnemy enemy = this.m_resourceController.Enemy.Find((aMbFieldActorEnemy x) => {
                    return (index == x.Index);
                });
                if(enemy != null && !(enemy as cMbFieldActorEnemyMultiplay).isDisapear) {
                    this.m_encountStatus = cFieldControllerMultiplay.eEncountStatus.CheckNow;
                    cGameManager.StartCoroutine(this.checkEncountCoroutine(index, enc));
                }
            }
        }
    }

    /// <summary>
    /// The guards run in order: abort, encounter status, then m_Logic.UpdateCheck. encountCheck may
    /// switch the status to CheckNow, but the move request and save below still run in the same
    /// call.
    /// </summary>
    public void playerUpdate(bool serverUpdateRequest)
    {
        if(this.m_Multiplay.IsAbort) {
            return;
        }
        if(this.m_encountStatus != cFieldControllerMultiplay.eEncountStatus.None) {
            return;
        }
        if(!m_Logic.UpdateCheck()) {
            return;
        }
        Debug.Log("OnPlayerCallbackStop");
        this.encountCheck();
        if(serverUpdateRequest) {
            this.networkRequestMove(false);
        }
        if(this.m_SaveFlag) {
            this.m_ParamManager.FieldData.SaveLocalStrage(this.m_Player.X, this.m_Player.Y, this.m_Player.Dir, true, null, false, null, this.m_Multiplay.ip, this.m_Multiplay.port, this.m_Multiplay.playerId, "");
        }
    }

    /// <summary>
    /// Returns a byte that fits the units' Disappear field: 1 when field data says the enemy no
    /// longer appears, 0 otherwise, and 0 when there is no game manager.
    /// </summary>
    private byte SetDisapearEnemy(byte id)
    {
        cGameManager gm = cGameManager.GetInstance();
        if(gm != null) {
            cGameParamManager pm = gm.ParamManager;
            return pm.MultiplayFieldData.EnemyAppear(id) ? (byte)0 : (byte)1;
        }
        return 0;
    }

    /// <summary>
    /// Applies a server enemy snapshot. Each unit is matched to the local enemy with the same
    /// Index, and to the battle icon that holds that enemy; units with no local enemy are skipped.
    /// </summary>
    private void moveEnemy(MultiplayFieldEnemyUnit[] enemies)
    {
        foreach(MultiplayFieldEnemyUnit unit in enemies) {
            aMbFieldActorEnemy enemy = this.m_resourceController.Enemy.Find((aMbFieldActorEnemy x) => {
                return unit.Id == x.Index;
            });
            cPrefabControllerFieldUIMultiBattle battleIcon = Array.Find(this.m_Logic.UI.MultiEnemyBattle, x => enemy == x.enemy);
            if(enemy != null) {
                unit.Disappear = SetDisapearEnemy(unit.Id);
                // A hidden enemy gets its icon cleared and is hidden.
                if(unit.Disappear > 0) {
                    if(battleIcon != null) {
                        battleIcon.Set(enemy, false, false);
                    }
                    (enemy as cMbFieldActorEnemyMultiplay).setDisappear(true);
                }
                else {
                    // When setDisappear(false) returns true, the enemy is placed straight on the
                    // server cell and facing. Otherwise it moves toward that cell.
                    bool appear = (enemy as cMbFieldActorEnemyMultiplay).setDisappear(false);
                    if(appear) {
                        enemy.setPosition(unit.X, unit.Y);
                        enemy.setAngle((eDir)unit.Direction);
                    }
                    else {
                        (enemy as cMbFieldActorEnemyMultiplay).move(unit.X, unit.Y);
                    }
                    if(battleIcon != null) {
                        battleIcon.Set(enemy, unit.Encount > 0, unit.Encount >= EncountMax);
                    }
                }
            }
        }
        // After all units are applied, the minimap is redrawn and the player callback runs.
        this.m_Logic.UI.Minimap.updateMinimap(this);
        this.m_Player.procCallback();
    }

    /// <summary>
    /// Returns true when an enemy or boss symbol at (x, y) should be left off the minimap because
    /// the first enemy found on that cell is hidden.
    /// </summary>
    public override bool updateIgnoreMinimapSymbol(eFieldSymbol symbol, int x, int y)
    {
        if (symbol == eFieldSymbol.Enemy || symbol == eFieldSymbol.Boss)
        {
            aMbFieldActorEnemy enemy = m_resourceController.Enemy.Find((aMbFieldActorEnemy a) =>
            {
                return a.X == x && a.Y == y;
            });
          
            if (enemy != null && (enemy as cMbFieldActorEnemyMultiplay).isDisapear)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Besides the position and facing, the move request carries the warp flag and the current
    /// treasure and money list states.
    /// </summary>
    private void networkRequestMove(bool warp)
    {
        this.m_Multiplay.RequestFieldPlayerMove(this.m_Player.X, this.m_Player.Y, this.m_Player.Dir, warp, this.m_Data.getTreasureListState(), this.m_Data.getMoneyListState());
    }

    /// <summary>
    /// Movement is allowed in None and Failed but blocked in CheckNow and Done; the same guard is
    /// repeated in each move method below. A forward move also re-picks the nearest boss.
    /// </summary>
    public override void playerMove()
    {
        if (m_encountStatus != cFieldControllerMultiplay.eEncountStatus.None && m_encountStatus != cFieldControllerMultiplay.eEncountStatus.Failed) {
            return;
        }
        this.m_Player.move();
        this.findBoss();
    }

    public override void playerMove(eDir next)
    {
        if (m_encountStatus != cFieldControllerMultiplay.eEncountStatus.None && m_encountStatus != cFieldControllerMultiplay.eEncountStatus.Failed) {
            return;
        }
        this.m_Player.move(next);
    }

    public override void playerBack()
    {
        if(this.m_encountStatus != cFieldControllerMultiplay.eEncountStatus.None && this.m_encountStatus != cFieldControllerMultiplay.eEncountStatus.Failed) {
            return;
        }
        this.m_Player.back();
    }

    public override void playerSideStep(bool left)
    {
        if (m_encountStatus != cFieldControllerMultiplay.eEncountStatus.None && m_encountStatus != cFieldControllerMultiplay.eEncountStatus.Failed) {
            return;
        }
        this.m_Player.sideStep(left);
    }

    public override void playerSlip(eDir dir)
    {
        if (m_encountStatus != cFieldControllerMultiplay.eEncountStatus.None && m_encountStatus != cFieldControllerMultiplay.eEncountStatus.Failed) {
            return;
        }
        this.m_Player.slip(dir);
    }

    public override void playerTurn(eDir dir)
    {
        if (m_encountStatus != cFieldControllerMultiplay.eEncountStatus.None && m_encountStatus != cFieldControllerMultiplay.eEncountStatus.Failed) {
            return;
        }
        this.m_Player.turn(dir);
    }

    /// <summary>
    /// Stopping is never blocked by the encounter state.
    /// </summary>
    public override void playerStop()
    {
        this.m_Player.stop();
    }

    /// <summary>
    /// Stricter than moves: allowed only in None. The server is told it is a warp.
    /// </summary>
    public override void playerWarp(int x, int y)
    {
        if(this.m_encountStatus != cFieldControllerMultiplay.eEncountStatus.None) {
            return;
        }
        this.m_Player.warp(x, y);
        this.networkRequestMove(true);
    }

    public void Update ()
    {   
    }
    
    /// <summary>
    /// Player animation still updates after logout; the camera and Failed timer do not. Failed time
    /// adds up from deltaTime until it reaches 3 seconds, then the status returns to None (about
    /// 180 frames at 60 fps).
    /// </summary>
    public override void update()
    {
        if(this.m_Player == null) {
            return;
        }
        if(m_Multiplay == null) {
            return;
        }
        this.m_Player.update();
        if(this.m_Multiplay.isLogout) {
            return;
        }
        this.m_resourceController.SetCameraLookAt();
        if(this.m_encountStatus == cFieldControllerMultiplay.eEncountStatus.Failed) {
            this.m_EncountFailedFixedTime += Time.deltaTime;
            if(3f <= this.m_EncountFailedFixedTime) {
                this.m_EncountFailedFixedTime = 0f;
                this.m_encountStatus = cFieldControllerMultiplay.eEncountStatus.None;
            }
        }
    }

    public override bool checkEncount()
    {
        return this.m_encountStatus == cFieldControllerMultiplay.eEncountStatus.Done;
    }

    /// <summary>
    /// Turns the first step of a traced path into a direction. Smaller x gives Left, larger x gives
    /// Right, smaller y gives Forward, anything else gives Back. Example: from (4,7) with next
    /// point (4,6), the result is Forward.
    /// </summary>
    public override eDir searchMovePointForEnemy(int sx, int sy, int gx, int gy)
    {
        if(this.m_Trace.Search(sx, sy, gx, gy)) {
            cPoint point = this.m_Trace.Next;
            if(point == null) {
                return eDir.None;
            }
            if(point.x < sx) {
                return eDir.Left;
            }
            if(point.x > sx) {
                return eDir.Right;
            }
            if(point.y < sy) {
                return eDir.Forward;
            }
            return eDir.Back;
        }
        return eDir.None;
    }

    /// <summary>
    /// Faces the player front, enters result mode, releases every enemy and logs out of the field
    /// server.
    /// </summary>
    public override void setResultMode()
    {
        this.m_Player.setDirFront();
        this.m_Player.setResultMode();
        this.m_resourceController.releaseEnemyAll();
        this.logout();
    }

    /// <summary>
    /// Encounters here come only from enemy symbols, never from random rolls.
    /// </summary>
    public override bool isRandomEncount()
    {
        return false;
    }

    /// <summary>
    /// Nothing is waited on: the used item is recorded in field data and reported to the game
    /// server as OK. Without a game manager, nothing happens.
    /// </summary>
    public override IEnumerator useItem(cItem item)
    {
        cGameServer server = this.m_ParamManager.GameServer;
        cGameManager gm = cGameManager.GetInstance();
        if(gm != null) {
            cGameParamManager pm = gm.ParamManager;
            pm.MultiplayFieldData.AddUsedItem(item.Category, item.ID);
            server.MultiplayUseItemProcess(ItemUseStatusCode.OK, item);
        }
        yield break;
    }

    /// <summary>
    /// Marks the result as Failure, so questFailure becomes true, and leaves the field server.
    /// </summary>
    public override void escape()
    {
        this.m_Multiplay.ResultStatus = eMultiplayResult.Failure;
        this.logout();
    }

    /// <summary>
    /// Compares squared grid distances. The m_Boss == null test makes the first boss win no matter
    /// how far away it is. Example: player at (2,3) with bosses at (5,3), distance 9, and (2,1),
    /// distance 4, picks the second. With no bosses, m_Boss stays null.
    /// </summary>
    private void findBoss()
    {
        int minDist = 65535;
        this.m_Boss = null;
        foreach(aMbFieldActorEnemy enemy in this.m_resourceController.Enemy) {
            if(enemy.Boss) {
                int vx = this.m_Player.X - enemy.X;
                int vy = this.m_Player.Y - enemy.Y;
                int dist = vx * vx + vy * vy;
                if(this.m_Boss == null || dist < minDist) {
                    this.m_Boss = enemy;
                    minDist = dist;
                }
            }
        }
    }

    /// <summary>
    /// Creates the battle controller, asks the gateway (host and port from field data) for the
    /// enemy's endpoint by quest ID, room and index, then authenticates against it with the
    /// player's hp and data. If the gateway runs out of retries, the game aborts with no callback;
    /// a missing endpoint or a FailEncount result gives Failed.
    /// </summary>
    private IEnumerator checkEncountCoroutine(int index, cEnemyParty party)
    {
        cMultiplayBattleController.Generate();
        cMultiplayBattleController battleController = cMultiplayBattleController.GetInstance();
        if(battleController != null) {
            cGameManager gm = cGameManager.GetInstance();
            cGameParamManager pm = gm.ParamManager;
            int hp = pm.MultiplayFieldData.hp;
            string json = pm.MultiplayFieldData.MultiplayPlayerData;
            cMultiplayGatewayInfo gateway = new cMultiplayGatewayInfo(pm.MultiplayFieldData.host, pm.MultiplayFieldData.port);
            yield return cGameManager.StartCoroutine(gateway.Get(cGameManager.GetInstance(), true));
            if(gateway.Retryout) {
                cMultiplayFieldController mc = cMultiplayFieldController.GetInstance();
                if(mc != null) {
                    mc.Abort();
                }
                else {
                    cGameManager.Abort();
                }
                yield break;
            }
            HostEndpoint ep = gateway.Client.Enemy(pm.MultiplayFieldData.Data.QuestID, (int)pm.MultiplayFieldData.room, index);
            if(ep == null || this.FailEncount()) {
                this.m_encountStatus = cFieldControllerMultiplay.eEncountStatus.Failed;
                yield break;
            }
            // The callback checks FailEncount again, because time passes during auth. If that
            // fails, it asks the battle to let the player escape. Otherwise, only a visible enemy
            // with Encount below 5 is joined: the field server is told, the party and index are
            // stored, status becomes Done, and chat history is requested from 0.
            yield return cGameManager.StartCoroutine(battleController.auth(ep.Host, ep.Port, index, hp, json, delegate(global::Battle.BattleRpc.MultiplayFieldEnemyUnit unit) {
                if(this.FailEncount()) {
                    this.m_encountStatus = cFieldControllerMultiplay.eEncountStatus.Failed;
                    battleController.RequestMultiplayBattleEscape();
                }
                else {
                    unit.Disappear = SetDisapearEnemy(unit.Id);
                    if(unit.Disappear == 0 && unit.Encount < EncountMax) {
                        this.m_Multiplay.RequestFieldEncount(index);
                        this.m_Encount = party;
                        this.m_Data.setEncount(index);
                        this.m_encountStatus = cFieldControllerMultiplay.eEncountStatus.Done;
                        battleController.party = party;
                        pm.MultiplayFieldData.LastEncountIndex = index;
                        battleController.RequestChatList(0L);
                    }
                    else {
                        // Rejected encounter: a hidden enemy is hidden on the field, and a full
                        // enemy gets its icon refreshed. Both set Failed, which starts the
                        // 3-second cooldown.
                        aMbFieldActorEnemy enemy;
                        cPrefabControllerFieldUIMultiBattle battleIcon;
                        if(unit.Disappear > 0) {
                            enemy = this.m_resourceController.Enemy.Find((aMbFieldActorEnemy x) => {
                                return unit.Id == x.Index;
                            });
                            if(enemy != null) {
                                (enemy as cMbFieldActorEnemyMultiplay).setDisappear(true);
                            }
                            this.m_encountStatus = cFieldControllerMultiplay.eEncountStatus.Failed;
                        }
                        else {
                            enemy = this.m_resourceController.Enemy.Find((aMbFieldActorEnemy x) => {
                                return unit.Id == x.Index;
                            });
                            battleIcon = Array.Find(this.m_Logic.UI.MultiEnemyBattle, x => enemy == x.enemy);
                            if(battleIcon != null) {
                                battleIcon.Set(enemy, unit.Encount > 0, unit.Encount >= EncountMax);
                            }
                            this.m_encountStatus = cFieldControllerMultiplay.eEncountStatus.Failed;
                        }
                    }
                }
            }));

            // Any result other than Done tears down the battle connection. Every branch of the
            // callback sets the status, so CheckNow here means the callback never ran; it is
            // turned into Failed so update can reset it.
            if(this.m_encountStatus != cFieldControllerMultiplay.eEncountStatus.Done) {
                battleController.logout();
                battleController.Destroy();
                battleController = null;
                if(this.m_encountStatus == cFieldControllerMultiplay.eEncountStatus.CheckNow) {
                    this.m_encountStatus = cFieldControllerMultiplay.eEncountStatus.Failed;
                }
            }
        }
        // Reached after success or an ordinary failure. The retry-out abort and the early endpoint
        // failure return before this and skip the callback.
        this.m_Player.procCallback();
    }

    /// <summary>
    /// Needs a known unit. An unknown or unpublished resource id falls back to No001. The actor
    /// loads into slot gmId, and the coroutine waits until the actor exists or gmId changes because
    /// the player was released during loading. Without a unit, the slot lock is removed.
    /// </summary>
    private IEnumerator CreateKunoichiCoroutine(cFieldControllerMultiplay.cFieldKunoichi k)
    {
        if(k.unit != null) {
            eKunoichi id = (eKunoichi)k.login.ResourceId;
            cKunoichiData kunoichiData = m_ParamManager.getKunoichiData(id);
            if(kunoichiData == null || !kunoichiData.IsPublished) {
                id = eKunoichi.No001;
            }
            int gmId = k.gmId;
            yield return cGameManager.StartCoroutine(m_resourceController.createKunoichi(id, gmId));
            // k.gmId is compared to the captured value, so a release or reassignment during
            // loading ends the wait instead of configuring the wrong slot.
            while(k.gmId == gmId && getKunoichi(gmId) == null) {
                yield return null;
            }
            if(k.gmId != gmId) {
                yield break;
            }
            cMbFieldActor kunoichi = getKunoichi(k.gmId);
            (kunoichi as cMbFieldActorMultiplay).Index = k.gmId;
            warpWithEffect(kunoichi, k.unit, false);
            cPlayer player = m_ParamManager.Player;
            // The name tag shows whether the player is on the local friend list.
            m_Logic.UI.pushMultiPlayerName(kunoichi as cMbFieldActorMultiplay, k.login.Name, player.FriendList.checkFriend(k.login.playerId));
            cGameManager.GCCollect(true);
        }
        else if(k.gmId >= 0) {
            m_resourceController.KunoichiLock[k.gmId] = false;
        }
    }

    /// <summary>
    /// Optionally plays the warp effect on the field object at the destination cell. It then sets
    /// both current and previous coordinates to the server cell, along with the facing.
    /// </summary>
    private void warpWithEffect(cMbFieldActor kunoichi, MultiplayFieldPlayerUnit unit, bool beforeEffect)
    {
        if(beforeEffect) {
            GameObject fieldObject = Symbol.getFieldObject(unit.X, unit.Y);
            m_resourceController.runEffect(eFieldEffect.Warp1, Vector3.zero, fieldObject);
        }
        kunoichi.X = unit.X;
        kunoichi.Y = unit.Y;
        kunoichi.PrevX = unit.X;
        kunoichi.PrevY = unit.Y;
        kunoichi.Dir = (eDir)unit.Direction;
        (kunoichi as cMbFieldActorMultiplay).setPosition(kunoichi.X, kunoichi.Y);
        (kunoichi as cMbFieldActorMultiplay).setAngle(kunoichi.Dir);
    }

    /// <summary>
    /// -1 means nothing is loaded. Otherwise the name tag is removed, the slot is freed and the
    /// record is marked empty. A release while loading is noticed by CreateKunoichiCoroutine.
    /// </summary>
    private void releaseKunoichi(cFieldControllerMultiplay.cFieldKunoichi k)
    {
        int gmId = k.gmId;
        if(gmId != -1) {
            m_Logic.UI.popMultiPlayerName(m_resourceController.Kunoichi[gmId] as cMbFieldActorMultiplay);
            m_resourceController.releaseKunoichi(gmId);
            k.gmId = -1;
        }
    }

    /// <summary>
    /// Skips the local player and players already listed. A new player fills the first null entry,
    /// or is appended, with gmId -1; it gets a unit and a slot only on a later field update. Calls
    /// made while the encounter status is not None record nothing.
    /// </summary>
    public void OnMultiplayFieldPlayerLoginRutine(MultiplayFieldPlayerLogin[] logins)
    {
        if(logins == null) {
            return;
        }
        Debug.Log("OnMultiplayFieldPlayerLoginRutine count=" + logins.Length);
        if(m_Multiplay == null || m_Multiplay.isLogout) {
            return;
        }
        if(m_encountStatus != cFieldControllerMultiplay.eEncountStatus.None) {
            return;
        }
        for(int i = 0; i < logins.Length; i++) {
            MultiplayFieldPlayerLogin login = logins[i];
            if(login.Id == m_Multiplay.playerId) {
                continue;
            }
            bool flg_connect = false;
            for(int j = 0; j < m_Kunoichi.Count; j++) {
                if(m_Kunoichi[j] == null) {
                    continue;
                }
                if(m_Kunoichi[j].login.Id == login.Id) {
                    flg_connect = true;
                    break;
                }
            }
            if(!flg_connect) {
                for(int j = 0; j < m_Kunoichi.Count; j++) {
                    if(m_Kunoichi[j] == null) {
                        m_Kunoichi[j] = new cFieldKunoichi(-1, login);
                        flg_connect = true;
                        break;
                    }
                }
                if(!flg_connect) {
                    m_Kunoichi.Add(new cFieldKunoichi(-1, login));
                }
            }
            Debug.LogInfo("login:" + login.Name);
        }
    }

    /// <summary>
    /// A timeout counts as escaping: Failure, logout, then the player callback so the outcome can
    /// be handled.
    /// </summary>
    public void OnMultiplayTimeout()
    {
        Debug.Log("OnMultiplayTimeout");
        this.escape();
        this.m_Player.procCallback();
    }

    /// <summary>
    /// If field data already shows the quest as cleared, the result stays Clear instead of becoming
    /// ReauthFailure.
    /// </summary>
    public void OnMultiplayReauthFailure()
    {
        Debug.Log("OnMultiplayReauthFailure");
        cGameManager gm = cGameManager.GetInstance();
        if(gm != null) {
            cGameParamManager pm = gm.ParamManager;
            if(pm.MultiplayFieldData.isQuestClear()) {
                m_Multiplay.ResultStatus = eMultiplayResult.Clear;
                return;
            }
        }
        m_Multiplay.ResultStatus = eMultiplayResult.ReauthFailure;
    }

    /// <summary>
    /// Unlike OnMultiplayReauthFailure, this does not check for a clear first, and it runs the
    /// player callback.
    /// </summary>
    public void OnSuspendedReauthFailure()
    {
        this.m_Multiplay.ResultStatus = eMultiplayResult.ReauthFailure;
        this.m_Player.procCallback();
    }

    /// <summary>
    /// Passes the server's quest start time and current time to field data as ticks.
    /// </summary>
    public void OnMultiplaySyncTime(DateTime startTime, DateTime nowTime)
    {
        cGameManager gm = cGameManager.GetInstance();
        if(gm != null) {
            cGameParamManager pm = gm.ParamManager;
            pm.MultiplayFieldData.initTime(startTime.Ticks);
            pm.MultiplayFieldData.updateTime(nowTime.Ticks);
        }
    }

    public void OnMultiplayFieldRutine(MultiplayField field)
    {
        Debug.Log("OnMultiplayFieldRutine " + field);
        if(m_Player == null) {
            return;
        }
        if(m_Multiplay == null || m_Multiplay.isLogout) {
            return;
        }
        if(this.m_encountStatus != cFieldControllerMultiplay.eEncountStatus.None) {
            return;
        }
        // A player who logged out is released and their entry set to null. The entry keeps its
        // place, so a later login can reuse it.
        if(field.logouts.Length > 0) {
            for(int i = 0; i < field.logouts.Length; i++) {
                string login_playerId = field.logouts[i];
                if(login_playerId == m_Multiplay.playerId) {
                    continue;
                }
                for(int j = 0; j < m_Kunoichi.Count; j++) {
                    if(m_Kunoichi[j] != null && m_Kunoichi[j].login.Id == login_playerId) {
                        Debug.LogInfo("logout:" + m_Kunoichi[j].login.Name);
                        releaseKunoichi(m_Kunoichi[j]);
                        m_Kunoichi[j] = null;
                        break;
                    }
                }
            }
        }
        // Copies the newest unit onto each record. A record whose player is missing from this
        // snapshot keeps its old unit.
        foreach(cFieldKunoichi k in m_Kunoichi) {
            if(k == null || k.login == null) {
                continue;
            }
            else {
                foreach(MultiplayFieldPlayerUnit p in field.Players) {
                    if(k.login.Id == p.Id) {
                        k.unit = p;
                        break;
                    }
                }
            }
        }
        // Puts null entries first, then entries without a login, then entries without a unit, then
        // the rest from nearest to farthest. Distances are scaled by 100 before the square root,
        // so truncation keeps hundredths of a cell. Example: player at (0,0), a at (3,4) gives
        // 500, b at (1,1) gives 141, so b sorts first. Ties are broken by unit Id.
        m_Kunoichi.Sort(delegate(cFieldKunoichi a, cFieldKunoichi b) {
            if(a == null) {
                return (b == null) ? 0 : -1;
            }
            if(b == null) {
                return 1;
            }
            if(a.login == null) {
                return (b.login == null) ? 0 : -1;
            }
            if(b.login == null) {
                return 1;
            }
            if(a.unit == null) {
                return (b.unit == null) ? 0 : -1;
            }
            if(b.unit == null) {
                return 1;
            }
            int ax = (m_Player.X - a.unit.X) * 100;
            int ay = (m_Player.Y - a.unit.Y) * 100;
            int bx = (m_Player.X - b.unit.X) * 100;
            int by = (m_Player.Y - b.unit.Y) * 100;
            int result = (int)Mathf.Sqrt((ax * ax + ay * ay)) - (int)Mathf.Sqrt((bx * bx + by * by));
            if(result == 0) {
                return a.unit.Id.CompareTo(b.unit.Id);
            }
            else {
                return result;
            }
        });
        // count grows only for players that are loading or kept in view. After 10, every further
        // sorted entry is released, so the nearest players are the ones shown.
        int count = 0;
        foreach(cFieldKunoichi k in m_Kunoichi) {
            Debug.Log("k = " + k);
            if(k == null || k.login == null) {
                continue;
            }
            if(count >= 10) {
                releaseKunoichi(k);
            }
            else {
                k.reservedResource = cFieldKunoichi.eResource.None;
                // Without a slot, only a player with a known unit who is not in battle (Encount 0)
                // is marked for loading.
                if(k.gmId == -1) {
                    if(k.unit != null && k.unit.Encount == 0) {
                        k.reservedResource = cFieldKunoichi.eResource.Load;
                        count++;
                    }
                }
                else if(k.unit != null && k.gmId > 0) {
                    if(k.unit.Encount > 0) {
                        releaseKunoichi(k);
                    }
                    else {
                        cMbFieldActor kunoichi = getKunoichi(k.gmId);
                        if(k.unit.warp == 1) {
                            warpWithEffect(kunoichi, k.unit, true);
                            k.unit.warp = 0;
                        }
                        else {
                            (kunoichi as cMbFieldActorMultiplay).move(k.unit.X, k.unit.Y);
                        }
                        count++;
                    }
                }
            }
        }
        // Second pass: each player marked Load takes the first slot from 1 that is empty and not
        // locked. Locking before the coroutine starts stops two players claiming the same slot.
        // With no free slot, gmId stays -1 and a later update tries again.
        foreach(cFieldKunoichi k in m_Kunoichi) {
            if(k == null || k.login == null) {
                continue;
            }
            if(k.reservedResource == cFieldKunoichi.eResource.Load) {
                for(int i = 1; i < m_resourceController.Kunoichi.Length; i++) {
                    if(m_resourceController.Kunoichi[i] == null && !m_resourceController.KunoichiLock[i]) {
                        if(k.unit != null) {
                            m_resourceController.KunoichiLock[i] = true;
                            k.gmId = i;
                            cGameManager.StartCoroutine(CreateKunoichiCoroutine(k));
                        }
                        break;
                    }
                }
            }
        }
        // Enemies follow the same snapshot. playerUpdate(false) then checks for an encounter
        // without sending the position back.
        this.moveEnemy(field.Enemys);
        m_symbol.updateEnemyDisplay();
        m_symbol.updateMultiplayPlayerMoveDisplay();
        playerUpdate(false);
    }

    /// <summary>
    /// An encounter fails when field logic or the multiplay controller is missing, the logic's
    /// update check fails, or no quest time is left (questTimeCount &lt;= 0).
    /// </summary>
    public bool FailEncount()
    {
        return m_Logic == null || cMultiplayFieldController.GetInstance() == null || !m_Logic.UpdateCheck() || cMultiplayFieldController.GetInstance().questTimeCount <= 0;
    }
}
}
