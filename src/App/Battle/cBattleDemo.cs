/*
 * Drives the battle cutscenes ("demos") for the battle scene controller. It picks a demo name from
 * the current battle calculation and builds a camera-event demo instance with owner, target and
 * team nodes taken from the battle point. It then hands the instance to a parallel player that
 * tracks, skips and releases it. The chosen name depends on actor side, attack range, slip-down,
 * series count and game mode (single, multi, PVP), and player node names come from a
 * mode-dependent mapping of deck slot to position node. It also holds the player, reserve, enemy,
 * rival and kunoichi actors and offers per-slot helpers for down, stun, effects, visibility and
 * positions. An optional one-shot demo asset, loaded by a coroutine, is consumed by the very next
 * demo creation.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Samurai.App.Common;
using Samurai.ThreeD;
using eBattleSide = Samurai.App.Battle.eActorSide;

namespace Samurai.App.Battle
{
    /// <summary>
    /// Built per battle scene from a resource manager, the parent scene controller and a battle
    /// calculation. Every demo helper that takes an optional calculation falls back to the stored
    /// one when given null.
    /// </summary>
    public class cBattleDemo
    {
        private const float WAIT_BATTLE_END_TIME = 0.5f;    //リザルトが表示されるのに余韻を持たせる
        
        //==========================
        // インスタンス
        //==========================
        private cSceneControllerBattleMain              m_Parent;
        private cResourceManager                        m_ResourceManager;
        private cBattleCalc                             m_BattleCalc;
        /// <summary>
        /// Battle-start helper. It exists only between battleDemoBattleStartInstantiate and either
        /// battleDemoBattleStartEnd or Update seeing IsEnd. While present, battleStartDemo and
        /// continueDemo signal it to start its sequence.
        /// </summary>
        private cBattleDemoBattleStart                  m_BattleDemoBattleStart;
        /// <summary>
        /// Escape helper. Each escape demo call creates a new one, and Update advances it until
        /// battleDemoBattleEscapeEnd clears it.
        /// </summary>
        private cBattleDemoBattleEscape                 m_BattleDemoBattleEscape;

        //==========================
        // 制御関連
        //==========================  
	    
        //現在クノイチ指示アクション再生中か？
        private bool                                    m_KunoichiAttackInstruction;
	    
        //==========================
        // 戦場
        //==========================
        private bool                                    m_FF;
        /// <summary>
        /// Source of every named node. CreateDemo copies it into each instance, so it must be
        /// assigned before any demo is created.
        /// </summary>
        private cMbBattlePoint                          m_BattlePoint;              // 戦場
        private cBattleCamera                           m_BattleCamera;             // カメラ
        /// <summary>
        /// Indexed by deck slot, not by position node; getSamuraiNodeName translates a slot into
        /// the node that samurai stands on. Null entries are empty slots, and the helpers below
        /// skip them.
        /// </summary>
        private cMbActorControllerCommonSamurai[]       m_Samurai = new cMbActorControllerCommonSamurai[Constants.c_SamuraiMax]; // アクター
	    /// <summary>
	    /// Reserve actors, reached through getSamurai with indices past the main deck.
	    /// </summary>
	    private cMbActorControllerCommonSamurai[]       m_ReserveActorSamurai = new cMbActorControllerCommonSamurai[3]; // 控えアクター
        private cMbActorControllerCommonKunoichi        m_Kunoichi;                 // アクター
        /// <summary>
        /// Indexed by enemy slot, matching m_BattleCalc.Enemy. ReleaseEnemyAll nulls every entry,
        /// and checkBattleEnd treats an all-null array as the end of the fight.
        /// </summary>
        private cMbActorControllerCommonEnemy[]         m_EnemyActor = new cMbActorControllerCommonEnemy[Constants.c_EnemyMax];       // アクター
        private cMbActorControllerCommonKunoichi        m_EnemyKunoichi;           // アクター
        /// <summary>
        /// Rival side of a PVP fight, sized by the PVP deck limit. Rival node names are derived
        /// from the rival deck's samurai count, not from this array.
        /// </summary>
        private cMbActorControllerCommonSamurai[]       m_RivalSamurai = new cMbActorControllerCommonSamurai[cPvpDeck.MAX_SAMURAI_NUM];       // アクター
        private cMbFieldSettings                        m_Field;                    // 背景
        private cMbBattleEnvironment                    m_BattleEnvironment;        // 環境

        /// <summary>
        /// Registry of started demo instances. End checks, skipping, last-instance lookup,
        /// interrupts and bulk release all go through it.
        /// </summary>
        private cBattleDemoParallel                     m_DemoParralell;            // デモ
        /// <summary>
        /// Four fixed slots checked by allAttackBattleDemoIsEnd and freed by ReleaseAllAttack. An
        /// empty slot counts as finished.
        /// </summary>
        private cMbBattleDemoCameraEventListener[]      m_AllAttackDemoInstance = new cMbBattleDemoCameraEventListener[4];    //デモインスタンス
        /// <summary>
        /// Seconds accumulated by checkBattleEnd while no enemy actor remains.
        /// </summary>
        private float                                   m_WaitBattleEndCounter;

	    /// <summary>
	    /// Cache from a formatted battle-start key base to the text keys found for it.
	    /// GetOrGenerateDict fills each base only once.
	    /// </summary>
	    public Dictionary<string, List<string>> m_BattleStartDemoNameDict = new Dictionary<string, List<string>>();
	    public Dictionary<string, List<string>> m_battleIntermissionDemoDict = new Dictionary<string, List<string>>();
	    
	    /// <summary>
	    /// Demo assets by name. CreateDemo and the Exists checks use it whenever no one-shot asset
	    /// is pending.
	    /// </summary>
	    public cBattleDemoDictionary Demo { get; set; }
	    /// <summary>
	    /// Asset from the last one-shot load. CreateDemo takes it for the next demo whatever that
	    /// demo's name is, then clears it, so a load must directly precede the creation it is meant
	    /// for.
	    /// </summary>
	    private UnityEngine.Object m_OneShotDemo;
	    /// <summary>
	    /// Set by a one-shot load so that ClearOneShotDemo knows to unload unused assets.
	    /// </summary>
	    private bool m_usedOneShotDemo;

	    private cGameParamManager m_ParamManager;

	    //==========================
	    // コンストラクタ
	    //==========================
        public cBattleDemo(cResourceManager rm, cSceneControllerBattleMain parent, cBattleCalc calc)
	    {
		    // Stores the shared services. m_BattleCalc can later be replaced through the
		    // BattleCalc setter, and every fallback below then uses whichever calculation is
		    // stored at call time.
		    m_ResourceManager = rm;
            m_Parent = parent;
            m_BattleCalc = calc;

            // 初期化
            for(int ii=0; ii<4; ++ii)
            {
                m_AllAttackDemoInstance[ii] = null;
            }
            
            m_DemoParralell = new cBattleDemoParallel();

            // 描画ツリー作成
            if(cUtility.GetRoot(eLayer.Action3D2nd, true) == null)
            {
                // The root for the second 3D action layer is requested only when GetRoot reports
                // it missing. Its creation is started as a coroutine rather than awaited here.
                cGameManager.StartCoroutine(cUtility.CreateRoot(eLayer.Action3D2nd));
            }

            // Cached once. Deck, command data, enemy data and demo camera data are all read
            // through this reference.
            m_ParamManager = cGameManager.GetInstance().ParamManager;
	    }
        
        
	    //==========================
	    // プロパティ
	    //==========================
        public cResourceManager ResourceManager{get{return m_ResourceManager;}}
        /// <summary>
        /// True from the start of ExecuteKunoichiAttackInstruction until
        /// KunoichiAttackInstructionEnd clears it.
        /// </summary>
        public bool KunoichiAttackInstruction{get{return m_KunoichiAttackInstruction;} set{m_KunoichiAttackInstruction = value;}}        
        public cMbBattlePoint BattlePoint {get{return m_BattlePoint;} set{m_BattlePoint = value;}}
        public cBattleCamera BattleCamera {get{return m_BattleCamera;} set{m_BattleCamera = value;}}
        public cMbActorControllerCommonKunoichi Kunoichi {get{return m_Kunoichi;} set{m_Kunoichi = value;}}
        public cBattleDemoBattleStart BattleStart{get{return m_BattleDemoBattleStart;}}
        public cBattleDemoBattleEscape BattleEscape{get{return m_BattleDemoBattleEscape;}}
        public cMbActorControllerCommonSamurai[] Samurai {get{return m_Samurai;}}
        public cMbActorControllerCommonSamurai[] ReserveActorSamurai{get{return m_ReserveActorSamurai;}}
        public cMbActorControllerCommonEnemy[] Enemy{get{return m_EnemyActor;}}
        public cMbActorControllerCommonSamurai[] RivalSamurai {get{return m_RivalSamurai;}}
        public cMbFieldSettings Field {get{return m_Field;} set{m_Field = value;}}
        public bool FF{get{return m_FF;} set{m_FF = value;}}
        /// <summary>
        /// Write-only. Lets the scene swap in another calculation, which all later fallbacks then
        /// use.
        /// </summary>
        public cBattleCalc BattleCalc {set{m_BattleCalc = value;}}
        
        /// <summary>
        /// Creates a fresh battle-start helper. Update advances it and drops it once IsEnd reports
        /// true.
        /// </summary>
        public void battleDemoBattleStartInstantiate(bool bossflag)
        {
            m_BattleDemoBattleStart = new cBattleDemoBattleStart(this, bossflag);
        }
        
        public void battleDemoBattleStartEnd()
        {
            m_BattleDemoBattleStart = null;
        }
        
        public void battleDemoBattleEscapeInstantiate()
        {
            m_BattleDemoBattleEscape = new cBattleDemoBattleEscape(this);
        }
        
        public void battleDemoBattleEscapeEnd()
        {
            m_BattleDemoBattleEscape = null;
        }
        
        /// <summary>
        /// Entry point for a solo action. The player side goes to the samurai deciders and the
        /// other side to the enemy deciders. Slip-down goes through variants that use a fixed
        /// slip-down demo for single-target attacks.
        /// </summary>
        public void battleDemoDecision()
        {
            if(m_BattleCalc.ActorSide == eBattleSide.Player)
            {
                if(m_BattleCalc.SlipDown)
                {
                    battleDemoDecisionSlipdownSamurai();
                }
                else
                {
                    battleDemoDecisionSamurai();
                }
            }
            else
            {
                if(m_BattleCalc.SlipDown)
                {
                    battleDemoDecisionSlipdownEnemy();
                }
                else
                {
                    battleDemoDecisionEnemy();
                }
            }
            
            // The fade is left alone while skipping. Otherwise it is forced with duration 0 and
            // FadeIn(0), so it happens at once; this runs even when no demo name was found.
            if(!m_DemoParralell.Skip)
            {
            	m_Parent.GameManager.GenericUI.SetFadeDuration(0);
            	m_Parent.GameManager.GenericUI.FadeIn(0);// 強制フェードアウト
            }
        }
	    
        //==========================
        // 内部使用メンバ関数
        //==========================
	    
	    //サムライの戦闘デモイベント
	    private void battleDemoDecisionSamurai()
	    {
            // Demo names are per samurai and per command ID. A series attack (AttackSeriesCount
            // above 1, e.g. 2) replaces the solo name with the series variant.
            Samurai.App.Common.cSamurai samurai = m_ParamManager.Player.Deck.getSamurai(m_BattleCalc.ActorIndex);
            
            string name = samurai.getCommandDemoNameSolo( m_BattleCalc.CommandActionData.ID );
            
            if(m_BattleCalc.AttackSeriesCount > 1)
            {
                name = samurai.getCommandDemoNameSoloSeries( m_BattleCalc.CommandActionData.ID );
            }
            
            // An empty name means this command has no demo, so nothing is created; the caller
            // still forces its fade afterwards.
            if(name == string.Empty)
            {
                return;
            }
            
            
            // The range decides the node layout. EnemySingle uses one enemy target, EnemyAll
            // targets every present enemy, PartySingle and Myself share the party layout, and
            // PartyAll targets every living samurai.
            switch(m_BattleCalc.CommandActionData.Range)
            {
                case eAttackRange.EnemySingle:
                    SamuraiActionForEnemy(name);
                    break;
                case eAttackRange.EnemyAll:
                    SamuraiActionForEnemyAll(name);
                    break;
                case eAttackRange.PartySingle:
                case eAttackRange.Myself:
                    SamuraiActionForParty(name);
                    break;
                case eAttackRange.PartyAll:
                    SamuraiActionForPartyAll(name);
                    break;
            }
	    }

    	private void battleDemoDecisionEnemy()
    	{
            // The enemy's figure and weapon let a generic confuse action be rewritten into the
            // variant for this enemy before the name is checked for emptiness.
            cEnemy active_enemy = m_BattleCalc.Enemy[m_BattleCalc.ActorIndex];
            string name = m_BattleCalc.EnemyActionData.DemoSolo;
            name = exchangeBattleDemoConfuseActionName(name, active_enemy.Figure, active_enemy.WeaponType, false);
            
            Debug.Log(eTTY.Battle, "name:" + name);
            if(name == string.Empty)
            {
                return;
            }
            
            // Ranges are read from the enemy's viewpoint. EnemySingle and EnemyAll hit player
            // samurai, while PartySingle, Myself and PartyAll stay on the enemy's own side.
            switch(m_BattleCalc.EnemyActionData.Range)
            {
                case eAttackRange.EnemySingle:
                    EnemyActionForSamurai(name);
                    break;
                case eAttackRange.EnemyAll:
                    EnemyActionForSamuraiAll(name);
                    break;
                case eAttackRange.PartySingle:
                case eAttackRange.Myself:
                    EnemyActionForEnemy(name);
                    break;
                case eAttackRange.PartyAll:
                    EnemyActionForEnemyAll(name);
                    break;
            }
	    }

        /// <summary>
        /// Only a single-enemy attack has a dedicated slip-down demo. Every other range plays the
        /// samurai's normal command demo.
        /// </summary>
        private void battleDemoDecisionSlipdownSamurai()
        {
            switch(m_BattleCalc.CommandActionData.Range)
            {
                case eAttackRange.EnemySingle:
                    SamuraiActionForEnemy("SamuraiAttack_SlipDown");
                    break;
                case eAttackRange.EnemyAll:
                case eAttackRange.PartySingle:
                case eAttackRange.PartyAll:
                case eAttackRange.Myself:
                    battleDemoDecisionSamurai();
                    break;
            }
        }
        
    	/// <summary>
    	/// Same split for enemies: a single-target slip-down uses the fixed enemy slip-down demo,
    	/// and other ranges use the normal enemy demo.
    	/// </summary>
    	private void battleDemoDecisionSlipdownEnemy()
    	{
            switch(m_BattleCalc.EnemyActionData.Range)
            {
                case eAttackRange.EnemySingle:
                    EnemyActionForSamurai("EnemyAttack_SlipDown");
                    break;
                case eAttackRange.EnemyAll:
                case eAttackRange.PartySingle:
                case eAttackRange.PartyAll:
                case eAttackRange.Myself:
                    battleDemoDecisionEnemy();
                    break;
            }
	    }

        //マルチプレイ用サムライの戦闘デモイベント名を取得メソッド 
        ////////////////////////////////////////////////
        // ターン制マルチ用の戦闘デモイベント再生の名前取得メソッド 
        public string getBattleDemoDecisionNameMultiPlayer(eCommandAction ID)
        {
            // Multi-play demos are defined per command, not per samurai, so the name is simply the
            // command's DemoMulti field.
            cCommandActionData cmdActData = m_ParamManager.getCommandActionData( ID );
            
            return  cmdActData.DemoMulti;
        }
        ////////////////////////////////////////////////
        // ターン制マルチ用の戦闘デモイベント再生の判定メソッド 
        public void battleDemoDecisionMultiPlayer( eCommandAction ID, cBattleCalc battle_calc )
	    {
            // Callers may pass the calculation for a specific turn; null falls back to the stored
            // one. That object then supplies the range and indices to every helper.
            if (battle_calc == null) battle_calc = m_BattleCalc;
            string name = getBattleDemoDecisionNameMultiPlayer( ID );
            if(name == string.Empty)
            {
                return;
            }
            
            switch (battle_calc.CommandActionData.Range)
            {
                case eAttackRange.EnemySingle:
                    SamuraiActionForEnemy(name, battle_calc);
                    break;
                case eAttackRange.EnemyAll:
                    SamuraiActionForEnemyAll(name, battle_calc);
                    break;
                case eAttackRange.PartySingle:
                case eAttackRange.Myself:
                    SamuraiActionForParty(name, battle_calc);
                    break;
                case eAttackRange.PartyAll:
                    SamuraiActionForPartyAll(name, battle_calc);
                    break;
            }
	    }
        ////////////////////////////////////////////////
        public void battleDemoDecisionPvp(cBattlePvpMain pvpMain)
        {
            // Player-side actions read the PVP player deck and play from player nodes against
            // rival nodes. The rival side reads the rival deck and uses the enemy-side PVP
            // helpers. Both sides pick the series variant when AttackSeriesCount exceeds 1 and do
            // nothing on an empty name. No fade is forced here; only the two player helpers aimed
            // at the enemy side force it themselves.
            if (this.m_BattleCalc.ActorSide == eBattleSide.Player)
            {
                cSamurai samurai = pvpMain.PlayerDeck.getSamurai(this.m_BattleCalc.ActorIndex);
                string commandDemoNamePvpPlayer = samurai.getCommandDemoNamePvpPlayer(this.m_BattleCalc.CommandActionData.ID);
                if (this.m_BattleCalc.AttackSeriesCount > 1)
                {
                    commandDemoNamePvpPlayer = samurai.getCommandDemoNamePvpPlayerSeries(this.m_BattleCalc.CommandActionData.ID);
                }
                if (commandDemoNamePvpPlayer != string.Empty)
                {
                    switch (this.m_BattleCalc.CommandActionData.Range)
                    {
                        case eAttackRange.EnemySingle:
                            this.SamuraiActionForEnemyPvp(commandDemoNamePvpPlayer, pvpMain);
                            break;

                        case eAttackRange.EnemyAll:
                            this.SamuraiActionForEnemyAllPvp(commandDemoNamePvpPlayer, pvpMain);
                            break;

                        case eAttackRange.PartySingle:
                        case eAttackRange.Myself:
                            this.SamuraiActionForPartyPvp(commandDemoNamePvpPlayer, pvpMain);
                            break;

                        case eAttackRange.PartyAll:
                            this.SamuraiActionForPartyAllPvp(commandDemoNamePvpPlayer, pvpMain);
                            break;
                    }
                }
            }
            else
            {
                cSamurai rivalSamurai = pvpMain.RivalDeck.getSamurai(this.m_BattleCalc.ActorIndex);
                string commandDemoNamePvpRival = rivalSamurai.getCommandDemoNamePvpRival(this.m_BattleCalc.CommandActionData.ID);
                if (this.m_BattleCalc.AttackSeriesCount > 1)
                {
                    commandDemoNamePvpRival = rivalSamurai.getCommandDemoNamePvpRivalSeries(this.m_BattleCalc.CommandActionData.ID);
                }
                if (commandDemoNamePvpRival != string.Empty)
                {
                    switch (this.m_BattleCalc.CommandActionData.Range)
                    {
                        case eAttackRange.EnemySingle:
                            this.EnemyActionForSamuraiPvp(commandDemoNamePvpRival, pvpMain);
                            break;

                        case eAttackRange.EnemyAll:
                            this.EnemyActionForSamuraiAllPvp(commandDemoNamePvpRival, pvpMain);
                            break;

                        case eAttackRange.PartySingle:
                        case eAttackRange.Myself:
                            this.EnemyActionForEnemyPvp(commandDemoNamePvpRival, pvpMain);
                            break;

                        case eAttackRange.PartyAll:
                            this.EnemyActionForEnemyAllPvp(commandDemoNamePvpRival, pvpMain);
                            break;
                    }
                }
            }
        }

        public void battleDemoDecisionSlipdownPvp(cBattlePvpMain pvpMain)
        {
            // The samurai slip-down key is used for single-target attacks on both sides. Every
            // other range is handed to battleDemoDecisionSamurai.
            string demoKey = "SamuraiAttack_SlipDown";
            if (this.m_BattleCalc.ActorSide == eBattleSide.Player)
            {
                switch (this.m_BattleCalc.CommandActionData.Range)
                {
                    case eAttackRange.EnemySingle:
                        this.SamuraiActionForEnemyPvp(demoKey, pvpMain);
                        break;

                    case eAttackRange.EnemyAll:
                    case eAttackRange.PartySingle:
                    case eAttackRange.PartyAll:
                    case eAttackRange.Myself:
                        this.battleDemoDecisionSamurai();
                        break;
                }
            }
            else
            {
                switch (this.m_BattleCalc.CommandActionData.Range)
                {
                    case eAttackRange.EnemySingle:
                        this.EnemyActionForSamuraiPvp(demoKey, pvpMain);
                        break;

                    case eAttackRange.EnemyAll:
                    case eAttackRange.PartySingle:
                    case eAttackRange.PartyAll:
                    case eAttackRange.Myself:
                        this.battleDemoDecisionSamurai();
                        break;
                }
            }
        }
        
        // 敵の混乱アクションデモを書き換える
        public static string exchangeBattleDemoConfuseActionName(string src, eEnemyFigure figure, eWeaponType weapon, bool isMulti)
	    {
            // Only the generic confuse action is rewritten. Any other name, including an empty
            // one, is returned unchanged.
            if(src != "EnemyAttackConfuse")
            {
                return src;
            }
            
            string ret;
            // A figured enemy takes its confuse demo from its figure data. Otherwise, a weapon
            // strictly between None and Max gives a name with the weapon number padded to three
            // digits, e.g. weapon 7 gives EnemySamuraiAttackConfuse007. With no figure and no
            // valid weapon the result is empty, and callers then play nothing.
            if(figure != eEnemyFigure.None)
            {
                cEnemyFigureData data = cGameManager.GetInstance().ParamManager.getEnemyFigureData(figure);
                ret = data.ConfuseAction;
            }
            else if(eWeaponType.None < weapon && weapon < eWeaponType.Max)
            {
            	ret = string.Format("EnemySamuraiAttackConfuse{0:000}", (int)weapon);
            }
            else
            {
                ret = string.Empty;
            }
            
            return ret;
	    }
        
        //マルチプレイ用敵の戦闘デモイベント名を取得メソッド 
        ////////////////////////////////////////////////
        // ターン制マルチ用の敵の戦闘デモイベント再生の名前取得メソッド 
        public string getBattleDemoDecisionNameMultiEnemy(eEnemyAction ID, eEnemyFigure figure, eWeaponType weapon)
        {
            // DemoMulti may be the generic confuse name; it is rewritten with the figure and
            // weapon passed in.
            cEnemyActionData enemyActData = m_ParamManager.getEnemyActionData( ID );
            
            string ret = enemyActData.DemoMulti;
            ret = exchangeBattleDemoConfuseActionName(ret, figure, weapon, true);
            
            Debug.Log(eTTY.Battle, "name:" + ret);
            return  ret;
        }
        ////////////////////////////////////////////////
        // ターン制マルチ用の敵の戦闘デモイベント再生の判定メソッド 
        public void battleDemoDecisionMultiEnemy( eEnemyAction ID, cBattleCalc battle_calc = null )
	    {
            if (battle_calc == null) battle_calc = m_BattleCalc;
            
            // Without a calculation or an enemy in the acting slot, figure and weapon stay None. A
            // confuse action then resolves to an empty name and nothing plays.
            cEnemy active_enemy = battle_calc == null ? null : battle_calc.Enemy[battle_calc.ActorIndex];
            eEnemyFigure figure = eEnemyFigure.None;
            eWeaponType weapon = eWeaponType.None;
            if(active_enemy != null)
            {
                figure = active_enemy.Figure;
                weapon = active_enemy.WeaponType;
            }
            
            string name = getBattleDemoDecisionNameMultiEnemy(ID, figure, weapon);

            if(name == string.Empty)
            {
                return;
            }
            
            switch(battle_calc.EnemyActionData.Range)
            {
                case eAttackRange.EnemySingle:
                    EnemyActionForSamurai(name, battle_calc);
                    break;
                case eAttackRange.EnemyAll:
                    EnemyActionForSamuraiAll(name, battle_calc);
                    break;
                case eAttackRange.PartySingle:
                case eAttackRange.Myself:
                    EnemyActionForEnemy(name, battle_calc);
                    break;
                case eAttackRange.PartyAll:
                    EnemyActionForEnemyAll(name, battle_calc);
                    break;
            }
	    }
        ////////////////////////////////////////////////
        
        
        
	    //クノイチの指示デモイベント
        public void KunoichiCommandDemoDecision()
        {
            // Enemy-targeted commands always use KunoichiCommand002. For other ranges the effect
            // decides: no effect plays nothing, the two chakra-gain effects also use 002, and any
            // other effect uses 001.
            cKunoichiCommandData kunoichi_data = m_BattleCalc.KunoichiCommandData;
            switch(kunoichi_data.Range)
            {
                case eAttackRange.EnemySingle:
                case eAttackRange.EnemyAll:
                    KunoichiCommand002();
                    break;
                default:
                    if(kunoichi_data.KunoichiCommandEffect == eKunoichiCommandEffect.None)
                    {
                        //エフェクトなしはデモ無し
                    }
                    else if(kunoichi_data.KunoichiCommandEffect == eKunoichiCommandEffect.GetElementChakra 
                        ||  kunoichi_data.KunoichiCommandEffect == eKunoichiCommandEffect.GetRandomChakra)
                    {
                       //取得したエフェクトでデモを変更
                        KunoichiCommand002();
                    }
                    else
                    {
                        KunoichiCommand001();
                    }
                    break;
            }
        }

	    //クノイチの指示デモイベント終了
        public void KunoichiCommandDemoEnd()
        {
            // Plays the closing kunoichi command demo with the stored calculation.
            KunoichiCommandEnd();
        }

        //サムライの対象状態からの戻し
        public void resetSamuraiInterrupt(int index)
        {
    
            // Unlike the helpers further down, the two interrupt setters do not range-check the
            // index, so callers must pass a valid slot.
            if(m_Samurai[index]!=null)
            {
                m_Samurai[index].OnDemoPlayIdle();
                m_Samurai[index].Intercept = false;
                m_Samurai[index].OnDemoShowEtc();
            }
        }
        
        //サムライの対象状態へ
        public void setSamuraiInterrupt(int index)
        {
    
            if(m_Samurai[index]!=null)
            {
                m_Samurai[index].Intercept = true;
            }
        }

        //サムライガード状態へ
        public void backToSamuraiInterrupt()
        {
            
            // Only actors whose deck samurai exists, is alive and still has an Interrupt get the
            // guard pose, the Intercept mark and the blink. Everyone else is left as is. Slot i
            // indexes both the actor array and the deck, so actor slots must line up with deck
            // slots.
            for(int i=0; i<Constants.c_SamuraiMax; ++i)
            {
                if(m_Samurai[i]==null)
                {
                    continue;
                }
                
                cSamurai samurai = m_ParamManager.Player.Deck.getSamurai(i);

                if(samurai == null)
                {
                    continue;
                }
                
                if(samurai.IsDead == true)
                {
                    continue;
                }

                if(samurai.Interrupt != null)
                {
                    m_Samurai[i].OnDemoPlay("Guard");
                    m_Samurai[i].Intercept = true;
                    m_Samurai[i].startBlinkColor(true,0.375f,0.5f);
                }
            }
        }

        //サムライガード状態へ
        public void backToSamuraiGuard()
        {
            
            // Re-applies the guard animation to each living samurai whose IsGuard is set. Unlike
            // the interrupt version, it leaves Intercept and the blink colour untouched.
            for(int i=0; i<Constants.c_SamuraiMax; ++i)
            {
                if(m_Samurai[i]==null)
                {
                    continue;
                }
                
                cSamurai samurai = m_ParamManager.Player.Deck.getSamurai(i);

                if(samurai == null)
                {
                    continue;
                }
                
                if(samurai.IsDead == true)
                {
                    continue;
                }

                if(samurai.IsGuard == true)
                {
                    m_Samurai[i].OnDemoPlay("Guard");
                }
                
            }
        }

        //サムライダウン
        public void DownSamurai(int index)
        {
            // Out-of-range or empty slots are ignored. Down and stun both play the Down animation
            // and differ only in which effect is switched on; each turns the other effect off, so
            // at most one shows.
            if(index<0 || index>=Constants.c_SamuraiMax)
            {
                return;
            }
            
            if(m_Samurai[index]!=null)
            {
                m_Samurai[index].OnDemoPlay("Down");
                m_Samurai[index].SetDownEffect(true);                
                m_Samurai[index].SetStunEffect(false);                
            }            
        }
        
        //サムライダウンからの復帰
        public void resetDownSamurai(int index)
        {
            // Recovery clears both effects before resetting the animator and showing the extra
            // parts, so leaving down and leaving stun end in the same state.
            if(index<0 || index>=Constants.c_SamuraiMax)
            {
                return;
            }
            
            if(m_Samurai[index]!=null)
            {
                m_Samurai[index].SetDownEffect(false); 
                m_Samurai[index].SetStunEffect(false);                
                m_Samurai[index].OnDemoMechanimStateReset();
                m_Samurai[index].OnDemoShowEtc();
            }            
        }
        
        //サムライスタン
        public void StunSamurai(int index)
        {
            // Same Down animation as DownSamurai, but only the stun effect is shown.
            if(index<0 || index>=Constants.c_SamuraiMax)
            {
                return;
            }
            
            if(m_Samurai[index]!=null)
            {
                m_Samurai[index].OnDemoPlay("Down");
                m_Samurai[index].SetDownEffect(false);                               
                m_Samurai[index].SetStunEffect(true);                               
            }            
        }

        //サムライスタンからの復帰
        public void resetStunSamurai(int index)
        {
            if(index<0 || index>=Constants.c_SamuraiMax)
            {
                return;
            }
            
            if(m_Samurai[index]!=null)
            {
                m_Samurai[index].SetDownEffect(false);
                m_Samurai[index].SetStunEffect(false);                               
                m_Samurai[index].OnDemoMechanimStateReset();
                m_Samurai[index].OnDemoShowEtc();
            }            
        }
        
        //サムライアイドル状態へ
        public void resetToIdle(int index)
        {
            // Returns a samurai to idle and re-shows its extras without touching effects or
            // Intercept.
            if(index<0 || index>=Constants.c_SamuraiMax)
            {
                return;
            }
            
            if(m_Samurai[index]!=null)
            {
                m_Samurai[index].OnDemoPlayIdle();
                m_Samurai[index].OnDemoShowEtc();
            }
        }
        
        //エネミーアイドル状態へ
        public void resetToIdleEnemy(int index)
        {
            // Enemy counterpart of resetToIdle, bounded by c_EnemyMax.
            if(index < 0 || index >= Constants.c_EnemyMax)
            {
                return;
            }
            
            if(m_EnemyActor[index] != null)
            {
                m_EnemyActor[index].OnDemoPlayIdle();
                m_EnemyActor[index].OnDemoShowEtc();
            }
        }

        //エネミーダウン
        public void DownEnemy(int index)
        {

            // The enemy versions also require the battle calculation to still hold an enemy in
            // that slot. An actor whose enemy data is null is left untouched.
            if(index < 0 || index >= Constants.c_EnemyMax)
            {
                return;
            }
            
            if(m_EnemyActor[index] != null)
            {
                cEnemy enemy = m_BattleCalc.Enemy[index];
                
                if(enemy == null)
                {
                    return;
                }
                
                m_EnemyActor[index].OnDemoPlay("Down");
                m_EnemyActor[index].SetDownEffect(true);                               
                m_EnemyActor[index].SetStunEffect(false);                               
            }            
        }
        
        //エネミーダウンからの復帰
        public void resetDownEnemy(int index)
        {

            if(index < 0 || index >= Constants.c_EnemyMax)
            {
                return;
            }
            
            if(m_EnemyActor[index] != null)
            {
                cEnemy enemy = m_BattleCalc.Enemy[index];
                
                if(enemy == null)
                {
                    return;
                }
                
                // For enemies, the animator is reset before the effects are cleared. Both orders
                // end with the extras shown again.
                m_EnemyActor[index].OnDemoMechanimStateReset();
                m_EnemyActor[index].SetDownEffect(false);                               
                m_EnemyActor[index].SetStunEffect(false);                               
                m_EnemyActor[index].OnDemoShowEtc();
            }            
        }
        
        //エネミースタン
        public void StunEnemy(int index)
        {

            if(index < 0 || index >= Constants.c_EnemyMax)
            {
                return;
            }
            
            if(m_EnemyActor[index] != null)
            {
                cEnemy enemy = m_BattleCalc.Enemy[index];
                
                if(enemy == null)
                {
                    return;
                }
                
                m_EnemyActor[index].OnDemoPlay("Down");
                m_EnemyActor[index].SetStunEffect(true);                               
                m_EnemyActor[index].SetDownEffect(false);                               
            }            
        }
        
        //エネミースタンからの復帰
        public void resetStunEnemy(int index)
        {

            if(index < 0 || index >= Constants.c_EnemyMax)
            {
                return;
            }
            
            if(m_EnemyActor[index] != null)
            {
                cEnemy enemy = m_BattleCalc.Enemy[index];
                
                if(enemy == null)
                {
                    return;
                }
                
                m_EnemyActor[index].OnDemoMechanimStateReset();
                m_EnemyActor[index].SetStunEffect(false);                               
                m_EnemyActor[index].SetDownEffect(false);                               
                m_EnemyActor[index].OnDemoShowEtc();
            }            
        }
        
        //対戦相手サムライの対象状態からの戻し
        public void resetRivalSamuraiInterrupt(int index)
        {
    
            // Rival counterparts of the samurai helpers. These two do not range-check the index
            // either.
            if(m_RivalSamurai[index]!=null)
            {
                m_RivalSamurai[index].OnDemoPlayIdle();
                m_RivalSamurai[index].Intercept = false;
                m_RivalSamurai[index].OnDemoShowEtc();
            }
        }
        
        //対戦相手サムライの対象状態へ
        public void setRivalSamuraiInterrupt(int index)
        {
    
            if(m_RivalSamurai[index]!=null)
            {
                m_RivalSamurai[index].Intercept = true;
            }
        }

        //対戦相手サムライガード状態へ
        public void backToRivalSamuraiInterrupt(cPvpDeck pvpDeck)
        {
            
            // Same rule as backToSamuraiInterrupt, but the deck is passed in, so the caller
            // chooses which PVP deck supplies the alive and Interrupt flags.
            for(int i=0; i<cPvpDeck.MAX_SAMURAI_NUM; ++i)
            {
                if(m_RivalSamurai[i]==null)
                {
                    continue;
                }
                
                cSamurai samurai = pvpDeck.getSamurai(i);

                if(samurai == null)
                {
                    continue;
                }
                
                if(samurai.IsDead == true)
                {
                    continue;
                }

                if(samurai.Interrupt != null)
                {
                    m_RivalSamurai[i].OnDemoPlay("Guard");
                    m_RivalSamurai[i].Intercept = true;
                    m_RivalSamurai[i].startBlinkColor(true,0.375f,0.5f);
                }
            }
        }

        //対戦相手サムライダウン
        public void DownRivalSamurai(int index)
        {
            // Rival down, bounded by the PVP deck limit instead of c_SamuraiMax.
            if(index<0 || index>=cPvpDeck.MAX_SAMURAI_NUM)
            {
                return;
            }
            
            if(m_RivalSamurai[index]!=null)
            {
                m_RivalSamurai[index].OnDemoPlay("Down");
                m_RivalSamurai[index].SetDownEffect(true);                
                m_RivalSamurai[index].SetStunEffect(false);                
            }            
        }
        
        //対戦相手サムライダウンからの復帰
        public void resetDownRivalSamurai(int index)
        {
            if(index<0 || index>=cPvpDeck.MAX_SAMURAI_NUM)
            {
                return;
            }
            
            if(m_RivalSamurai[index]!=null)
            {
                m_RivalSamurai[index].SetDownEffect(false); 
                m_RivalSamurai[index].SetStunEffect(false);                
                m_RivalSamurai[index].OnDemoMechanimStateReset();
                m_RivalSamurai[index].OnDemoShowEtc();
            }            
        }
        
        //対戦相手サムライスタン
        public void StunRivalSamurai(int index)
        {
            if(index<0 || index>=cPvpDeck.MAX_SAMURAI_NUM)
            {
                return;
            }
            
            if(m_RivalSamurai[index]!=null)
            {
                m_RivalSamurai[index].OnDemoPlay("Down");
                m_RivalSamurai[index].SetDownEffect(false);                               
                m_RivalSamurai[index].SetStunEffect(true);                               
            }            
        }

        //対戦相手サムライスタンからの復帰
        public void resetStunRivalSamurai(int index)
        {
            if(index<0 || index>=cPvpDeck.MAX_SAMURAI_NUM)
            {
                return;
            }
            
            if(m_RivalSamurai[index]!=null)
            {
                m_RivalSamurai[index].SetDownEffect(false);
                m_RivalSamurai[index].SetStunEffect(false);                               
                m_RivalSamurai[index].OnDemoMechanimStateReset();
                m_RivalSamurai[index].OnDemoShowEtc();
            }            
        }
        //対戦相手サムライアイドル状態へ
        public void resetRivalToIdle(int index)
        {
            if(index<0 || index>=cPvpDeck.MAX_SAMURAI_NUM)
            {
                return;
            }
            
            if(m_RivalSamurai[index]!=null)
            {
                m_RivalSamurai[index].OnDemoPlayIdle();
                m_RivalSamurai[index].OnDemoShowEtc();
            }
        }

        //サムライ爆発
        public void BurstSamurai(int index)
        {
            // Burst only toggles its effect. No animation is played or reset.
            if(index<0 || index>=Constants.c_SamuraiMax)
            {
                return;
            }
            
            if(m_Samurai[index]!=null)
            {
                m_Samurai[index].SetBurstEffect(true);                
            }
            
        }
        //サムライ爆発からの復帰
        public void resetBurstSamurai(int index)
        {
            if(index<0 || index>=Constants.c_SamuraiMax)
            {
                return;
            }
            
            if(m_Samurai[index]!=null)
            {
                m_Samurai[index].SetBurstEffect(false);                
            }
        }
        
        
        // サムライ混乱エフェクト
        public void ConfusionEffectForSamurai(int index)
        {
            // Shows the confusion effect on a present samurai; out-of-range and empty slots are
            // ignored, as in the effect helpers below.
            if(index < 0 || index >= Constants.c_SamuraiMax)
            {
                return;
            }
            
            if(m_Samurai[index] != null)
            {
                m_Samurai[index].DisplayConfusionEffect();
            }
        }
        
        // サムライ激昂エフェクト
        public void FuryEffectForSamurai(int index)
        {
            if(index < 0 || index >= Constants.c_SamuraiMax)
            {
                return;
            }
            
            if(m_Samurai[index] != null)
            {
                m_Samurai[index].DisplayFuryEffect();
            }
        }

        // 敵混乱エフェクト
        public void ConfusionEffectForEnemy(int index)
        {
            if(index < 0 || index >= Constants.c_EnemyMax)
            {
                return;
            }
            
            if(m_EnemyActor[index] != null)
            {
                m_EnemyActor[index].DisplayConfusionEffect();
            }
        }

        // 敵激昂エフェクト
        public void FuryEffectForEnemy(int index)
        {
            if(index < 0 || index >= Constants.c_EnemyMax)
            {
                return;
            }
            
            if(m_EnemyActor[index] != null)
            {
                m_EnemyActor[index].DisplayFuryEffect();
            }
        }
        // 体力回復エフェクト
        public void HealHPEffectForSamurai(int index, int level)
        {
            // The level is passed unchanged to the actor's heal effect.
            if(index < 0 || index >= Constants.c_SamuraiMax)
            {
                return;
            }
            
            if(m_Samurai[index] != null)
            {
                m_Samurai[index].DisplayHealHPEffect(level);
            }
        }

        // 敵アクターからチャクラアウトのエフェクトを表示させる
        public void ChakraOutEffectFromEnemy(int index, eElement element)
        {
            // Plays the chakra-out effect of the given element from a present enemy actor.
            if(index < 0 || index >= Constants.c_EnemyMax)
            {
                return;
            }
            
            if(m_EnemyActor[index] != null)
            {
                m_EnemyActor[index].DisplayChakraOutEffect(element);
            }
        }

        // 味方サムライアクターからチャクラアウトのエフェクトを表示させる
        public void ChakraOutEffectFromSamurai(int index, eElement element)
        {
            if(index < 0 || index >= Constants.c_SamuraiMax)
            {
                return;
            }
            
            if(m_Samurai[index] != null)
            {
                m_Samurai[index].DisplayChakraOutEffect(element);
            }
        }
        
        // クノイチのチャクラゲットエフェクト
        public void ChakraGetEffect(eElement element)
        {
            // The single-element version plays only on the kunoichi and always passes 0 as the
            // second argument.
            if(m_Kunoichi != null)
            {
                m_Kunoichi.DisplayChakraGetEffect(element, 0);
            }
        }
        
        /// <summary>
        /// The list version plays the gain effect on the kunoichi and on every present samurai, all
        /// with the same element list.
        /// </summary>
        public void ChakraGetEffect(ArrayList elements)
        {
            if(m_Kunoichi != null)
            {
                m_Kunoichi.DisplayChakraGetEffect(elements);
            }
            
            for(int ii = 0; ii < Constants.c_SamuraiMax; ++ii)
            {
                if(m_Samurai[ii] != null)
                {
                    m_Samurai[ii].DisplayChakraGetEffect(elements);
                }
            }
        }
        
        // サムライアクターのチャクラゲットエフェクト
        public void ChakraGetEffectForSamurai(int index, eElement element)
        {
            // Plays the samurai's after-gain effect, a separate call from the list version's
            // DisplayChakraGetEffect.
            if(index < 0 || index >= Constants.c_SamuraiMax)
            {
                return;
            }
            
            if(m_Samurai[index] != null)
            {
                m_Samurai[index].DisplayChakraGetAfterEffect(element);
            }
        }
        
        // 敵状態異常回復エフェクト
        public void CureNegativeStatusEffectForEnemy(int index)
        {
            // Range and presence are checked in one condition; a missing actor is simply ignored.
            if(index < 0 || index >= Constants.c_EnemyMax || m_EnemyActor[index] == null)
            {
                return;
            }
            
            m_EnemyActor[index].DisplayCureNegativeStatusEffect();
        }
        
        // サムライ状態異常回復エフェクト
        public void CureNegativeStatusEffectForSamurai(int index)
        {
            if(index < 0 || index >= Constants.c_SamuraiMax || m_Samurai[index] == null)
            {
                return;
            }
            
            m_Samurai[index].DisplayCureNegativeStatusEffect();
        }
        
        //戦場のバトルデモ設定
        // デモ終了確認
        public bool battleDemoIsEnd(cMbBattleDemoCameraEventListener demoInstance)
        {
            // A null instance counts as finished, so empty slots never hold up an end check.
            // Otherwise the demo is finished once IsPlaying is false.
            if(demoInstance!=null)
            {
                if(!demoInstance.IsPlaying)
                {
                    return true;
                }
            }
            else
            {
                return true;
            }
            
            return false;
        }
        

        // デモ終了確認
        public bool battleDemoIsEnd()
        {
            // Delegates to the registry, which covers every instance registered by the play
            // helpers.
            return m_DemoParralell.battleDemoIsEndAll();
        }
        

        // 全攻撃バトルデモ終了確認
        public bool allAttackBattleDemoIsEnd()
        {
            // True only when all four all-attack slots and the registry report finished; the first
            // unfinished one returns false.
            for(int ii=0;ii<4;++ii)
            {
                if(!battleDemoIsEnd(m_AllAttackDemoInstance[ii]))
                {
                    return false;
                }
            }

            if(!battleDemoIsEnd())
            {
                return false;
            }
            
            return true;
        }

        // デモ作成メソッド
        private cMbBattleDemoCameraEventListener CreateDemo(string demoName,
                                                            cBattleCalc battle_calc,
                                                            cMbBattlePointNode ownerNode,
                                                            cMbBattlePointNode ownerTeamNode,
                                                            cMbBattlePointNode targetNode,
                                                            cMbBattlePointNode targetTeamNode)
    	{
            // Builds a demo but does not play it. The asset is the pending one-shot asset if there
            // is one, else the named entry of Demo; the one-shot slot is cleared either way, so a
            // loaded asset serves exactly one creation. Returns null, after logging, when no asset
            // was found.
            cMbBattleDemoCameraEventListener return_demo = null;
            cBattleCalc active_battle_calc = battle_calc != null ? battle_calc : m_BattleCalc;
            
            UnityEngine.Object abDemo = (m_OneShotDemo != null) ? m_OneShotDemo : Demo[demoName];
            m_OneShotDemo = null;

            if(abDemo != null)
    		{
                // Instantiated on the 3D action layer. The shared context below (battle point,
                // camera, UI, field, environment, calculation, FF flag) is copied into this new
                // object.
                return_demo = ResourceManager.InstantiateBattleDemo(abDemo, eLayer.Action3D, "");
                
                //デモに共通のパラメータを設定
                return_demo.BattlePoint = m_BattlePoint;
                return_demo.BattleCamera = m_BattleCamera;
                // A null owner or target node leaves the instance's own value in place, whereas
                // the team nodes are always written, null included.
                if(ownerNode!=null)
                {
                    return_demo.OwnerNode = ownerNode;
                }
                return_demo.OwnerTeamNode = ownerTeamNode;
                if(targetNode!=null)
                {
                    return_demo.TargetNode = targetNode;
                }
                return_demo.TargetTeamNode = targetTeamNode;
                return_demo.GenericUI = cGameManager.GetInstance().GenericUI;
                return_demo.Field = m_Field;
                return_demo.Environment = m_BattleEnvironment;
                return_demo.BattleCalc = active_battle_calc;
                return_demo.FF = m_FF;
                
                
                // デバッグ情報生成
                string info_own = string.Empty;
                // Builds a debug label of the form name(deck ids)(enemy ids): followed by the
                // owner and target node names. Each slot shows its ID or "empty" plus a space,
                // e.g. a deck of samurai 12 and one free slot gives "12 empty ".
                Samurai.App.Common.cPlayer player = m_ParamManager.Player;
                foreach(Samurai.App.Common.cSamurai samurai in player.Deck.Samurai)
                {
                    info_own += samurai != null ? samurai.ID.ToString() : "empty";
                    info_own += " ";
                }
                
                string info_enemy = string.Empty;
                foreach(cEnemy enemy in active_battle_calc.Enemy)
                {
                    info_enemy += enemy != null ? enemy.ID.ToString() : "empty";
                    info_enemy += " ";
                }
    			return_demo.DebugInfoString = string.Format("{0}({1})({2}):", demoName, info_own, info_enemy);
                if(ownerNode != null) return_demo.DebugInfoString += ownerNode.name + " ";
                if(targetNode != null) return_demo.DebugInfoString += targetNode.name + " ";
                
                // フリーカメラかデフォルトカメラか
                CheckDemoCamera(demoName);
    		}
            else
            {
                // In multi mode a missing demo is logged at info level only; in every other mode
                // it is logged as a warning.
                if(m_Parent.Mode == cSceneControllerBattleMain.eMode.Multi)
                {
                    Debug.LogInfo("(Multi) Demo is not found! name = " + demoName);
                }
                else
                {
                    Debug.LogWarning("Demo is not found! name = " + demoName);
                }
    		}
            return return_demo;
    	}
	    
        // パーティクルラベル設定
        private void setParticleLabelForSamuraiCommand(eCommandAction command, cMbBattleDemoCameraEventListener instance)
        {
            if(instance == null)
            {
                return;
            }
            
            // Copies the command's effect label into the instance as its reserved particle label.
            // A null instance is ignored.
            cCommandActionData commandActionData = m_ParamManager.getCommandActionData(command);
            
            instance.ReservedParticleLabel = commandActionData.EffectLabel;
        }
        
        // デモ再生
		private void playDemo(cMbBattleDemoCameraEventListener DemoInstance)
        {
            // Registers the demo before playing it, so the registry tracks it from the start. The
            // battle point's active light, when there is one, is attached to the demo camera only
            // after Play.
            if(DemoInstance == null)
            {
                return;
            }
            
            Light active_light = m_BattlePoint.getActiveLight();
            
            m_DemoParralell.registDemoInstance(DemoInstance);
            DemoInstance.Play();
            if(active_light != null)
            {
                DemoInstance.createLightOnActiveCamera(active_light);
            }
        }
	    
	    //クノイチの指示デモ終了
	    public void KunoichiAttackInstructionEnd()
        {
            // Sets the animator's State parameter back to 0 on the Kunoichi property's actor and
            // clears the instruction flag.
            int StateID = Animator.StringToHash("State");
            Kunoichi.Anim.SetInteger(StateID, 0);
		    m_KunoichiAttackInstruction = false;
        }
        
	    //クノイチの指示
	    public IEnumerator ExecuteKunoichiAttackInstruction(aMbActorControllerCommonBattle kunoichi)
        {
            // クノイチの指示
            m_KunoichiAttackInstruction = true;
            // Sets State to 1, then checks once per frame. The loop first waits until the base
            // layer has entered AttackInstruction and ends on the first later frame in Idle. It
            // also ends when the parent scene is destroyed. Either way
            // KunoichiAttackInstructionEnd runs; if the animator never reaches AttackInstruction,
            // the loop lasts until the scene is destroyed.
            int StateID = Animator.StringToHash("State");
            kunoichi.Anim.SetInteger(StateID, 1);
            
            bool instruction_now = false;
            while(!m_Parent.IsDestroy)
            {
                yield return null;
                
                // 攻撃指示中はIdle以外であるべき（外部のアクションで上書きされない限り）
                AnimatorStateInfo state = kunoichi.Anim.GetCurrentAnimatorStateInfo(0);  // baseに
                bool inIdle = state.IsName("Base Layer.Idle");
                bool inAttackInstruction = state.IsName("Base Layer.AttackInstruction"); 
                
                // 一度攻撃指示中になるまで待つ
                if(!inIdle)
                {
                    if(inAttackInstruction)
                    {
                        instruction_now = true;
                    }
                }
                
                // 攻撃指示中の後にアイドルになっていたら終わり
                if(inIdle && !inAttackInstruction)
                {
                    if(instruction_now!=false)
                    {
                        break;
                    }
                }
            }
            
            KunoichiAttackInstructionEnd();
        }
        
        //人物の位置を調整する（デモ用）
        public void ResetActorPosition()
        {
            // Restores only the current actor, chosen by side and ActorIndex; a negative index
            // means there is no actor. The parent goes back to its start position and rotation,
            // and the local offset is reset.
            int index = m_BattleCalc.ActorIndex;
            
            if(index < 0)
            {
                return;
            }
            
            if(m_BattleCalc.ActorSide == eBattleSide.Player)
            {
                cMbActorControllerCommonSamurai actor = m_Samurai[index];
                if(actor != null)
                {
                    actor.OnDemoShowReset();
                    actor.transform.parent.position = actor.StartPosition;
                    actor.transform.parent.rotation = actor.StartRotation;
                    actor.ResetLocalPosition();
                }
            }
            else
            {
                cMbActorControllerCommonEnemy actor = m_EnemyActor[index];
                if(actor != null)
                {
                    actor.OnDemoShowReset();
                    actor.transform.parent.position = actor.StartPosition;
                    actor.transform.parent.rotation = actor.StartRotation;
                    actor.ResetLocalPosition();
                }
            }
        }
        
        //クノイチの位置を調整する（デモ用）
        public void ResetKunoichiPosition()
        {
            // Also resets the animator. Only the parent's position is restored here; its rotation
            // is left as it is.
            if(m_Kunoichi!=null)
            {
                m_Kunoichi.OnDemoShowReset();
                m_Kunoichi.OnDemoMechanimReset();
                m_Kunoichi.transform.parent.position = m_Kunoichi.StartPosition;
                m_Kunoichi.ResetLocalPosition();
            }
        }
        
        //クノイチのステートを調整する（バトルアライブ防止）
        public void ResetKunoichiState()
        {
            if(m_Kunoichi!=null)
            {
                // Only the animator is force-reset; position and visibility are untouched.
                m_Kunoichi.OnDemoMechanimForceReset();
            }
        }
        
        //人物の位置を調整する（デモ用）
        public void ResetActorPositionAll(bool showReset = true)
        {
            // showReset applies only to player samurai, rivals and the player kunoichi. Enemies
            // and the enemy kunoichi always get OnDemoShowReset. Every present actor's parent
            // returns to its start position and rotation.
            foreach(cMbActorControllerCommonSamurai actor in Samurai)
            {
                if(actor != null)
                {
                    if(showReset) actor.OnDemoShowReset();
                    actor.transform.parent.position = actor.StartPosition;
                    actor.transform.parent.rotation = actor.StartRotation;
                    actor.ResetLocalPosition();
                }                
            }
            
            foreach(cMbActorControllerCommonSamurai actor in RivalSamurai)
            {
                if(actor != null)
                {
                    if(showReset) actor.OnDemoShowReset();
                    actor.transform.parent.position = actor.StartPosition;
                    actor.transform.parent.rotation = actor.StartRotation;
                    actor.ResetLocalPosition();
                }
            } 
            
            foreach(cMbActorControllerCommonEnemy actor in Enemy)
            {
                if(actor != null)
                {
                    actor.OnDemoShowReset();
                    actor.transform.parent.position = actor.StartPosition;
                    actor.transform.parent.rotation = actor.StartRotation;
                    actor.ResetLocalPosition();
                }
            }
            
            if(m_Kunoichi!=null)
            {
                if(showReset) m_Kunoichi.OnDemoShowReset();
                m_Kunoichi.transform.parent.position = m_Kunoichi.StartPosition;
                m_Kunoichi.transform.parent.rotation = m_Kunoichi.StartRotation;
                m_Kunoichi.ResetLocalPosition();
            }
            
            if(m_EnemyKunoichi!=null)
            {
                m_EnemyKunoichi.OnDemoShowReset();
                m_EnemyKunoichi.transform.parent.position = m_EnemyKunoichi.StartPosition;
                m_EnemyKunoichi.transform.parent.rotation = m_EnemyKunoichi.StartRotation;
                m_EnemyKunoichi.ResetLocalPosition();
            }
        }
        
        //サムライアクターの参加を制御する
        public void ShowPlayerSideActor(bool flag, int actor_index)
        {
            // actor_index picks one samurai to leave untouched. An out-of-range value such as -1
            // excludes nobody, which is how continueDemo shows everyone. The player kunoichi is
            // switched as well.
            cMbActorControllerCommonSamurai actor = null;
            if(0 <= actor_index && actor_index < Samurai.Length)
            {
                actor = Samurai[actor_index];
            }
            
            foreach(cMbActorControllerCommonSamurai samurai in m_Samurai)
            {
                if(samurai != null)
                {
                    // Equals against a null actor is false, so no samurai is skipped when nothing
                    // was picked.
                    if(samurai.Equals(actor))
                    {
                        continue;
                    }
                
                    if(flag)
                    {
                        samurai.OnDemoShowBodyWithoutEffect();
                    }
                    else
                    {
                        samurai.OnDemoHideBodyWithoutEffect();
                    }
                }
            }
            
            // クノイチアクターの参加を制御する
            if(m_Kunoichi != null)
            {
                if(flag)
                {
                    m_Kunoichi.OnDemoShowBodyWithoutEffect();
                }
                else
                {
                    m_Kunoichi.OnDemoHideBodyWithoutEffect();
                }
            }
        }
        
        //味方サムライアクターの参加を制御する
        public void setAlphaPlayerSideActor(float alpha, int actor_index)
        {
            // Applies the alpha, with 0 as the second argument, to every present samurai except
            // the picked one.
            cMbActorControllerCommonSamurai actor = null;
            if(0 <= actor_index && actor_index < Samurai.Length)
            {
                actor = Samurai[actor_index];
            }
            
            foreach(cMbActorControllerCommonSamurai samurai in m_Samurai)
            {
                if(samurai != null)
                {
                    if(samurai.Equals(actor))
                    {
                        continue;
                    }
                    
                    samurai.changeAlpha(alpha, 0);
                }
            }
        }
        
        //味方サムライアクターの参加を制御する
        public void setAlphaPlayerSideActorTarget(float alpha, int actor_index)
        {
            // Sets alpha only on the picked samurai. The party actions pass 1 here for their
            // target.
            if(0 <= actor_index && actor_index < Samurai.Length)
            {
                cMbActorControllerCommonSamurai actor = Samurai[actor_index];
                if(actor != null)
                {
                    actor.changeAlpha(alpha, 0);
                }
            }
        }
        
        //敵サムライアクターの参加を制御する
        public void ShowEnemySideActor(bool flag)
        {
            // Shows or hides every present enemy actor and the enemy kunoichi, with no exception
            // for the acting enemy.
            foreach(cMbActorControllerCommonEnemy enemy in Enemy)
            {
                if(enemy != null)
                {
                    if(flag)
                    {
                        enemy.OnDemoShowBodyWithoutEffect();
                    }
                    else
                    {
                        enemy.OnDemoHideBodyWithoutEffect();
                    }
                }
            }
            
            // クノイチアクターの参加を制御する
            if(m_EnemyKunoichi != null)
            {
                if(flag)
                {
                    m_EnemyKunoichi.OnDemoShowBodyWithoutEffect();
                }
                else
                {
                    m_EnemyKunoichi.OnDemoHideBodyWithoutEffect();
                }
            }
        }
        //全体攻撃のみの特殊リスト処理用コールバック
        private void attackAllListProcess(string label, aMbBattleDemoCameraAnimationListener demo)
        {
            // エネミーアクターのインデックスを詰めたリスト
            int[] enemy_index_list = new int[Constants.c_EnemyMax];
            // Packs present enemy slots into the front of the array. For example, actors in slots
            // 0, 2 and 3 give [0, 2, 3, ...] with size 3. Random.Range over ints excludes the
            // upper bound, so one of those three is chosen. With one actor or none, index 0 is
            // used, and with none the array's default 0 still names Enemy0/Samurai0.
            int list_size = 0;
            for(int i = 0; i < Constants.c_EnemyMax; i++)
            {
                if(m_EnemyActor[i] != null)
                {
                    enemy_index_list[list_size] = i;
                    list_size++;
                }
            }
            
            // ターゲットリストからランダムに選択してターゲットのインデックス設定
            // この処理は「アクター数が１以下」の際にリストが参照されないよう防ぐために行っている
            int enemy_index = 0;
            if(list_size > 1)
            {
                enemy_index = UnityEngine.Random.Range(0, list_size);
            }
            
            // ターゲット設定
            cMbBattlePointNode target_node = m_BattlePoint.GetTargetNode("Enemy0/Samurai"+enemy_index_list[enemy_index]);
            // The chosen node becomes this child demo's target. Owner and target actors are
            // pointed at the demo, and a battle-actor owner aims at the node's position.
            demo.TargetNode = target_node;
            
            // アクター達のデモノード設定
            if(demo.OwnerNode != null && demo.OwnerNode.Actor != null)
            {
                demo.OwnerNode.Actor.Demo = demo;
            }
            if(demo.TargetNode != null && demo.TargetNode.Actor != null)
            {
                demo.TargetNode.Actor.Demo = demo;
            }

            // 攻撃位置制御用ゲーム内クラスにターゲットの位置渡し
            if(demo.OwnerNode != null && demo.OwnerNode.Actor != null)
            {
                aMbActorControllerCommonBattle battle_actor = demo.OwnerNode.Actor as aMbActorControllerCommonBattle;
                if(battle_actor != null)
                {
                    battle_actor.AttackPosition = target_node.transform.position;
                }
            }
        }
        
        /// <summary>
        /// Used by every player-side action helper after creation and before play.
        /// </summary>
        private void AddPlayerKunoichiNode(cMbBattleDemoCameraEventListener DemoInstance)
        {
    		if(m_BattlePoint.HasTargetNode("Player/Kunoichi")) // クノイチのノードが無い場合は飛ばす
    		{
                if(DemoInstance.withKunoichi) // withKunoichiがOnのときだけクノイチを参加させる
                {
                    DemoInstance.AddOwnerNode(m_BattlePoint.GetTargetNode("Player/Kunoichi"));
                }
            }
        }
        
        private void AddEnemyKunoichiNode(cMbBattleDemoCameraEventListener DemoInstance)
        {
    		if(m_BattlePoint.HasTargetNode("Enemy0/Kunoichi")) // クノイチのノードが無い場合は飛ばす
    		{
                if(DemoInstance.withKunoichi) // withKunoichiがOnのときだけクノイチを参加させる
                {
                    DemoInstance.AddOwnerNode(m_BattlePoint.GetTargetNode("Enemy0/Kunoichi"));
                }
            }
        }
        
        private void attackAllOut(Samurai.App.Common.eKunoichi kunoichi, bool finish, cBattleCalc battle_calc = null)
        {
            // Builds the joint all-attack demo. The kunoichi node is the owner team, the enemy
            // team is the target team, and the label is finish or continue as the caller asks.
            cBattleCalc active_battle_calc = battle_calc != null ? battle_calc : m_BattleCalc;
            
            cMbBattleDemoCameraEventListener demoInstance = CreateDemo(  cBattleDemoResource.getBattleKunoichiAllAttackDemo(kunoichi),
                                                                        active_battle_calc,
                                                                        null,
                                                                        m_BattlePoint.GetTargetNode("Player/Kunoichi"),
                                                                        null,
                                                                        m_BattlePoint.GetTargetNode("Enemy0/Team") 
                                                                    );
            if(demoInstance == null)
            {
                return;
            }
    		demoInstance.DemoLabel = finish ? "finish" : "continue";

            // All five enemy nodes are added as targets in fixed order, whether or not an enemy
            // stands there.
            demoInstance.AddTargetNode(m_BattlePoint.GetTargetNode("Enemy0/Samurai0"));
            demoInstance.AddTargetNode(m_BattlePoint.GetTargetNode("Enemy0/Samurai1"));
            demoInstance.AddTargetNode(m_BattlePoint.GetTargetNode("Enemy0/Samurai2"));
            demoInstance.AddTargetNode(m_BattlePoint.GetTargetNode("Enemy0/Samurai3"));
            demoInstance.AddTargetNode(m_BattlePoint.GetTargetNode("Enemy0/Samurai4"));

            // チームノードの位置を取得
            Vector3 teamNodePos = demoInstance.TargetTeamNode.transform.position;
            
            // 味方アクターの攻撃位置を設定
            foreach(cMbActorControllerCommonSamurai samurai in m_Samurai)
            {
                if(samurai == null)
                {
                    continue;
                }
                
                samurai.AttackPosition = teamNodePos;
            }
            
            // クノイチの攻撃位置も設定
            if(m_Kunoichi != null)
            {
                m_Kunoichi.AttackPosition = teamNodePos;
            }

            // エネミーのインデックスを並び替える
            int[] enemyIndexes = new int[5];
            // まず存在しない前提で-1を代入しておく
            for(int ii=0; ii<5; ++ii)
            {
                // The array maps a position node (0 to 4) to the deck slot standing on it, with -1
                // for unused nodes. In Play mode with two samurai, slot 0 sits on node 2 and slot
                // 1 on node 3, giving [-1, -1, 0, 1, -1].
                enemyIndexes[ii] = -1;
            }

            // 存在するインデックスを登録
            Samurai.App.Common.cPlayer player = m_ParamManager.Player;
            int SamusNum = player.Deck.getNumberOfSamurai();
            for(int ii=0; ii<SamusNum; ++ii)
            {
                enemyIndexes[getSamuraiNodeIndex(ii)] = ii;
            }

            // 全体攻撃のチームスタートで、
            // 戦場Editor側からサムライノードを地均しターゲットからはじく様にした為、
            // ここでは座標順ではなくサムライの入力順になるようにしている
            for(int ii=0; ii<5; ++ii)
            {
                // Owners are added in node order, one per node. Unused nodes and samurai that
                // cannot join the all-attack get null, so each owner keeps its positional slot.
                // The kunoichi is appended as the sixth owner.
                int ei = enemyIndexes[ii];
                if(ei >= 0)
                {
                    Samurai.App.Common.cSamurai samurai = m_ParamManager.Player.Deck.getSamurai(ei);
                    if(samurai != null && samurai.enableAllAttack())
                    {
                        demoInstance.AddOwnerNode(m_BattlePoint.GetTargetNode(getSamuraiNodeName(ei)));
                    }
                    else
                    {
                        demoInstance.AddOwnerNode(null);
                    }
                }
                else
                {
                    demoInstance.AddOwnerNode(null);
                }
            }
            
            demoInstance.AddOwnerNode(m_BattlePoint.GetTargetNode("Player/Kunoichi"));

            // Registered first, then given the per-child callback that picks a random target for
            // each sub-demo, then played.
            m_DemoParralell.registDemoInstance(demoInstance);
            demoInstance.SetChildDemoNodeProcess(attackAllListProcess);
            demoInstance.Play();
        }
        
        private void SamuraiActionForEnemy(string name, cBattleCalc battle_calc = null)
        {
            if(name == string.Empty)
            {
                return;
            }
            
            cBattleCalc active_battle_calc = battle_calc != null ? battle_calc : m_BattleCalc;
            
            // If the text table has a finish variant for this demo and checkAttackFinish reports a
            // finishing blow, that variant's text replaces the name before creation.
            string finish_demo_key = cBattleDemoResource.getBattleAttackFinishDemoKey(name);
            if(Text.Exists(finish_demo_key) && active_battle_calc.checkAttackFinish())
            {
                name = Text.Get(finish_demo_key);
            }
            
            // The owner is the actor's mapped position node. The target is the enemy node with the
            // same number as TargetIndex, because enemy node names use the slot number directly.
            cMbBattleDemoCameraEventListener demoInstance = CreateDemo( name, 
                                                                        active_battle_calc,
                                                                        m_BattlePoint.GetTargetNode(getSamuraiNodeName(active_battle_calc.ActorIndex)),
                                                                        m_BattlePoint.GetTargetNode("Player/Team"),
                                                                        m_BattlePoint.GetTargetNode("Enemy0/Samurai"+active_battle_calc.TargetIndex),
                                                                        m_BattlePoint.GetTargetNode("Enemy0/Team")
                                                                    );
            if(demoInstance == null)
            {
                return;
            }
            AddPlayerKunoichiNode(demoInstance);
            
            // パーティクルラベル設定
            setParticleLabelForSamuraiCommand(active_battle_calc.CommandActionData.ID, demoInstance);
            
            // 攻撃位置制御用ゲーム内クラスにターゲットの位置渡し
            m_Samurai[active_battle_calc.ActorIndex].AttackPosition = demoInstance.TargetNode.transform.position;
            // クノイチにデモプレイヤーを渡しておく
            setupKunoichiActor(demoInstance);

            m_DemoParralell.registDemoInstance(demoInstance);
            demoInstance.Play();
        }
        
        private void SamuraiActionForEnemyAll(string name, cBattleCalc battle_calc = null)
        {
            if(name == string.Empty)
            {
                return;
            }
            cBattleCalc active_battle_calc = battle_calc != null ? battle_calc : m_BattleCalc;
            
            cMbBattleDemoCameraEventListener demoInstance = CreateDemo( name, 
                                                                        active_battle_calc,
                                                                        m_BattlePoint.GetTargetNode(getSamuraiNodeName(active_battle_calc.ActorIndex)),
                                                                        m_BattlePoint.GetTargetNode("Player/Team"),
                                                                        null,
                                                                        m_BattlePoint.GetTargetNode("Enemy0/Team")
                                                                    );
            if(demoInstance == null)
            {
                return;
            }
            AddPlayerKunoichiNode(demoInstance);
            // パーティクルラベル設定
            setParticleLabelForSamuraiCommand(active_battle_calc.CommandActionData.ID, demoInstance);
            
            // 敵の数だけループ
            for(int i = 0; i < Enemy.Length; i++)
            {
                // ターゲットが配置されているとき
                if(Enemy[i] != null)
                {
                    demoInstance.AddTargetNode(m_BattlePoint.GetTargetNode("Enemy0/Samurai"+i));
                }
            }

            // 全体攻撃のチームスタートで、
            // 戦場Editor側からサムライノードを地均しターゲットからはじく様にした為、
            // 記載無しで敵ノードのみ登録される
            
            // 攻撃位置制御用ゲーム内クラスにターゲットの位置渡し
            m_Samurai[active_battle_calc.ActorIndex].AttackPosition = demoInstance.TargetTeamNode.transform.position;
            // クノイチにデモプレイヤーを渡しておく
            setupKunoichiActor(demoInstance);
            
            m_DemoParralell.registDemoInstance(demoInstance);
			// The fade is forced to zero just before Play, as battleDemoDecision does.
			m_Parent.GameManager.GenericUI.SetFadeDuration(0);
			m_Parent.GameManager.GenericUI.FadeIn(0);// 強制フェードアウト
            demoInstance.Play();
        }
        
        private void SamuraiActionForParty(string name, cBattleCalc battle_calc = null)
        {
            if(name == string.Empty)
            {
                return;
            }
            cBattleCalc active_battle_calc = battle_calc != null ? battle_calc : m_BattleCalc;
            
            cMbBattleDemoCameraEventListener demoInstance = CreateDemo( name, 
                                                                        active_battle_calc,
                                                                        m_BattlePoint.GetTargetNode(getSamuraiNodeName(active_battle_calc.ActorIndex)),
                                                                        m_BattlePoint.GetTargetNode("Player/Team"),
                                                                        m_BattlePoint.GetTargetNode(getSamuraiNodeName(active_battle_calc.TargetIndex)),
                                                                        m_BattlePoint.GetTargetNode("Player/Team")
                                                                    );
            if(demoInstance == null)
            {
                return;
            }
            AddPlayerKunoichiNode(demoInstance);
            // パーティクルラベル設定
            setParticleLabelForSamuraiCommand(active_battle_calc.CommandActionData.ID, demoInstance);

            // 攻撃位置制御用ゲーム内クラスにターゲットの位置渡し
            m_Samurai[active_battle_calc.ActorIndex].AttackPosition = demoInstance.TargetNode.transform.position;
            // Only the target samurai gets alpha 1; the rest of the party keeps whatever alpha it
            // had.
            setAlphaPlayerSideActorTarget(1, active_battle_calc.TargetIndex);

            m_DemoParralell.registDemoInstance(demoInstance);
            demoInstance.Play();
        }
        
        private void SamuraiActionForPartyAll(string name, cBattleCalc battle_calc = null)
        {
            if(name == string.Empty)
            {
                return;
            }
            cBattleCalc active_battle_calc = battle_calc != null ? battle_calc : m_BattleCalc;
            
            cMbBattleDemoCameraEventListener demoInstance = CreateDemo( name, 
                                                                        active_battle_calc,
                                                                        m_BattlePoint.GetTargetNode(getSamuraiNodeName(active_battle_calc.ActorIndex)),
                                                                        m_BattlePoint.GetTargetNode("Player/Team"),
                                                                        null,
                                                                        m_BattlePoint.GetTargetNode("Player/Team")
                                                                    );
            if(demoInstance == null)
            {
                return;
            }
            AddPlayerKunoichiNode(demoInstance);
            // パーティクルラベル設定
            setParticleLabelForSamuraiCommand(active_battle_calc.CommandActionData.ID, demoInstance);

            // 存在しているサムライのノード名を取得
		    ArrayList list = getExistSamuraiNodeNameList();
		    
		    // 取得したノード名でターゲット設定
		    foreach(string node_name in list)
		    {
            	// Targets every living deck samurai, in deck order, via
            	// getExistSamuraiNodeNameList.
            	demoInstance.AddTargetNode(m_BattlePoint.GetTargetNode(node_name));
            }

            // 攻撃位置制御用ゲーム内クラスにターゲットの位置渡し
            m_Samurai[active_battle_calc.ActorIndex].AttackPosition = demoInstance.TargetTeamNode.transform.position;

            m_DemoParralell.registDemoInstance(demoInstance);
            demoInstance.Play();
        }
        
        
        
        private void EnemyActionForSamurai(string name, cBattleCalc battle_calc = null)
        {
            if(name == string.Empty)
            {
                return;
            }
            cBattleCalc active_battle_calc = battle_calc != null ? battle_calc : m_BattleCalc;
            
            //みかわしはクノイチをターゲットにする
            string target;
            if(active_battle_calc.CooperationD)
            {
                target = "Player/Kunoichi";
            }
            else
            {
                target = getSamuraiNodeName(active_battle_calc.TargetIndex);
            }
            
            
            // The acting enemy's node uses its slot number directly. The player target is mapped
            // through getSamuraiNodeName unless the kunoichi was chosen as the target above.
            cMbBattleDemoCameraEventListener demoInstance = CreateDemo( name, 
                                                                        active_battle_calc,
                                                                        m_BattlePoint.GetTargetNode("Enemy0/Samurai"+active_battle_calc.ActorIndex),
                                                                        m_BattlePoint.GetTargetNode("Enemy0/Team"),                                                                        
                                                                        m_BattlePoint.GetTargetNode(target),
                                                                        m_BattlePoint.GetTargetNode("Player/Team")
                                                                    );
            if(demoInstance == null)
            {
                return;
            }
            AddEnemyKunoichiNode(demoInstance);

            // 攻撃位置制御用ゲーム内クラスにターゲットの位置渡し
            m_EnemyActor[active_battle_calc.ActorIndex].AttackPosition = demoInstance.TargetNode.transform.position;

            m_DemoParralell.registDemoInstance(demoInstance);
            demoInstance.Play();
        }
        
        private void EnemyActionForSamuraiAll(string name, cBattleCalc battle_calc = null)
        {
            if(name == string.Empty)
            {
                return;
            }
            cBattleCalc active_battle_calc = battle_calc != null ? battle_calc : m_BattleCalc;
            
            cMbBattleDemoCameraEventListener demoInstance = CreateDemo( name, 
                                                                        active_battle_calc,
                                                                        m_BattlePoint.GetTargetNode("Enemy0/Samurai"+active_battle_calc.ActorIndex),
                                                                        m_BattlePoint.GetTargetNode("Enemy0/Team"),
                                                                        null,
                                                                        m_BattlePoint.GetTargetNode("Player/Team")
                                                                    );
            if(demoInstance == null)
            {
                return;
            }
            // The enemy kunoichi joins only when her node exists and the demo's withKunoichi is
            // on.
            AddEnemyKunoichiNode(demoInstance);
            
		    // 存在しているサムライのノード名を取得
		    ArrayList list = getExistSamuraiNodeNameList();
		    
		    // 取得したノード名でターゲット設定
		    foreach(string node_name in list)
		    {
                demoInstance.AddTargetNode(m_BattlePoint.GetTargetNode(node_name));
            }

            // 攻撃位置制御用ゲーム内クラスにターゲットの位置渡し
            if(demoInstance.TargetTeamNode == null)
            {
              return;
            }
            m_EnemyActor[active_battle_calc.ActorIndex].AttackPosition = demoInstance.TargetTeamNode.transform.position;

            m_DemoParralell.registDemoInstance(demoInstance);
            demoInstance.Play();
        }

        private void EnemyActionForEnemy(string name, cBattleCalc battle_calc = null)
        {
            if(name == string.Empty)
            {
                return;
            }
            cBattleCalc active_battle_calc = battle_calc != null ? battle_calc : m_BattleCalc;

            cMbBattleDemoCameraEventListener demoInstance = CreateDemo( name, 
                                                                        active_battle_calc,                                                                        
                                                                        m_BattlePoint.GetTargetNode("Enemy0/Samurai"+active_battle_calc.ActorIndex),
                                                                        m_BattlePoint.GetTargetNode("Enemy0/Team"),
                                                                        m_BattlePoint.GetTargetNode("Enemy0/Samurai"+active_battle_calc.TargetIndex),
                                                                        m_BattlePoint.GetTargetNode("Enemy0/Team")
                                                                    );
            if(demoInstance == null)
            {
                return;
            }
            AddEnemyKunoichiNode(demoInstance);
            // 攻撃位置制御用ゲーム内クラスにターゲットの位置渡し
            m_EnemyActor[active_battle_calc.ActorIndex].AttackPosition = demoInstance.TargetNode.transform.position;

            m_DemoParralell.registDemoInstance(demoInstance);
            demoInstance.Play();
        }
        
        private void EnemyActionForEnemyAll(string name, cBattleCalc battle_calc = null)
        {
            if(name == string.Empty)
            {
                return;
            }
            cBattleCalc active_battle_calc = battle_calc != null ? battle_calc : m_BattleCalc;
            
            cMbBattleDemoCameraEventListener demoInstance = CreateDemo( name, 
                                                                        active_battle_calc,                                                                        
                                                                        m_BattlePoint.GetTargetNode("Enemy0/Samurai"+active_battle_calc.ActorIndex),
                                                                        m_BattlePoint.GetTargetNode("Enemy0/Team"),
                                                                        null,
                                                                        m_BattlePoint.GetTargetNode("Enemy0/Team")
                                                                    );
            if(demoInstance == null)
            {
                return;
            }
            AddEnemyKunoichiNode(demoInstance);
            
            // 敵の数だけループ
            for(int i = 0; i < Enemy.Length; i++)
            {
                // ターゲットが配置されているとき
                if(Enemy[i] != null)
                {
                    demoInstance.AddTargetNode(m_BattlePoint.GetTargetNode("Enemy0/Samurai"+i));
                }
            }
            
            // 攻撃位置制御用ゲーム内クラスにターゲットの位置渡し
            m_EnemyActor[active_battle_calc.ActorIndex].AttackPosition = demoInstance.TargetTeamNode.transform.position;

            m_DemoParralell.registDemoInstance(demoInstance);
            demoInstance.Play();
        }
        
        // 追撃
        public void attackKunoichiPursuit( eKunoichi kunoichi, cBattleCalc battle_calc = null )
        {
            // The kunoichi owns this pursuit demo. Pursuit.ForAll decides the targets: every
            // present enemy, or only the enemy at Pursuit.Index. It plays through playDemo, which
            // also attaches the active light.
            cBattleCalc active_battle_calc = battle_calc != null ? battle_calc : m_BattleCalc;
            
            cMbBattleDemoCameraEventListener demoInstance = CreateDemo( cBattleDemoResource.getBattleKunoichiAttackDemo(kunoichi),
																		active_battle_calc,
																        m_BattlePoint.GetTargetNode("Player/Kunoichi"),
																        m_BattlePoint.GetTargetNode("Player/Team"),
																        null,
																        m_BattlePoint.GetTargetNode("Enemy0/Team") );
			if(demoInstance == null)
			{
				return;
			}
            
            // クノイチの追撃が全体対象の場合
            if(active_battle_calc.Pursuit.ForAll)
            {
                // 敵の数だけループ
                for(int i = 0; i < Enemy.Length; i++)
                {
                    // ターゲットが配置されているとき
                    if(Enemy[i] != null)
                    {
                        demoInstance.AddTargetNode(m_BattlePoint.GetTargetNode("Enemy0/Samurai"+i));
                    }
                }
            }
            else
            {
                demoInstance.AddTargetNode(m_BattlePoint.GetTargetNode("Enemy0/Samurai"+active_battle_calc.Pursuit.Index));
            }
            
            setupKunoichiActor(demoInstance);
            
            playDemo(demoInstance);
            return;
        }

        public string getAttackKunoichiNameMulti(eKunoichi kunoichi)
        {
            // Name getters like this one let multi-play code learn a demo name without playing it.
            return cBattleDemoResource.getBattleKunoichiNAttackDemo(kunoichi);
        }
        // クノイチ通常攻撃
        public void attackKunoichiMulti(eKunoichi kunoichi, cBattleCalc battle_calc = null)
        {
            if (battle_calc == null) battle_calc = m_BattleCalc;
            
            // In multi play, the normal kunoichi attack is owned by the acting samurai's node, not
            // the kunoichi node, and aims that samurai at the target enemy.
            cMbBattleDemoCameraEventListener demoInstance = CreateDemo( getAttackKunoichiNameMulti(kunoichi),
			                                                            battle_calc,
																        m_BattlePoint.GetTargetNode(getSamuraiNodeName(battle_calc.ActorIndex)),
																        m_BattlePoint.GetTargetNode("Player/Team"),
																		m_BattlePoint.GetTargetNode("Enemy0/Samurai"+battle_calc.TargetIndex),
																		m_BattlePoint.GetTargetNode("Enemy0/Team") );
			if(demoInstance == null)
			{
				return;
			}
            // 攻撃位置制御用ゲーム内クラスにターゲットの位置渡し
            m_Samurai[battle_calc.ActorIndex].AttackPosition = demoInstance.TargetNode.transform.position;
            
            playDemo(demoInstance);
        }

        public string getAttackHardKunoichiNameMulti(eKunoichi kunoichi)
        {
            return cBattleDemoResource.getBattleKunoichiHardAttackDemo(kunoichi);
        }
        // クノイチ猛攻アクション
        public void attackHardKunoichiMulti(eKunoichi kunoichi, cBattleCalc battle_calc = null)
        {
            if (battle_calc == null) battle_calc = m_BattleCalc;
            
            // The hard attack follows the same layout as the normal multi attack; only the demo
            // name differs.
            cMbBattleDemoCameraEventListener demoInstance = CreateDemo( getAttackHardKunoichiNameMulti(kunoichi),
																		battle_calc,
																        m_BattlePoint.GetTargetNode(getSamuraiNodeName(battle_calc.ActorIndex)),
																        m_BattlePoint.GetTargetNode("Player/Team"),
																		m_BattlePoint.GetTargetNode("Enemy0/Samurai"+battle_calc.TargetIndex),
																		m_BattlePoint.GetTargetNode("Enemy0/Team") );
			if(demoInstance == null)
			{
				return;
			}
            // 攻撃位置制御用ゲーム内クラスにターゲットの位置渡し
            m_Samurai[battle_calc.ActorIndex].AttackPosition = demoInstance.TargetNode.transform.position;
            
            playDemo(demoInstance);
        }

        public void KunoichiCommand001(cBattleCalc battle_calc = null)
        {
            if (battle_calc == null) battle_calc = m_BattleCalc;
            
            // Command demos use fixed names. 001 and 002 target the calculation's TargetIndex
            // enemy, while Fade and End always target Enemy0/Samurai0.
            cMbBattleDemoCameraEventListener demoInstance = CreateDemo( "KunoichiCommand001", 
			                                                            battle_calc,
																        m_BattlePoint.GetTargetNode("Player/Kunoichi"),
																        m_BattlePoint.GetTargetNode("Player/Team"),
                                                                        m_BattlePoint.GetTargetNode("Enemy0/Samurai"+battle_calc.TargetIndex),
                                                                        m_BattlePoint.GetTargetNode("Enemy0/Team")
                                                                        );
			if(demoInstance == null)
			{
				return;
			}
            
            m_DemoParralell.registDemoInstance(demoInstance);
            demoInstance.Play();
        }

        public void KunoichiCommand002(cBattleCalc battle_calc = null)
        {
            if (battle_calc == null) battle_calc = m_BattleCalc;
            
            cMbBattleDemoCameraEventListener demoInstance = CreateDemo( "KunoichiCommand002", 
			                                                            battle_calc,
																        m_BattlePoint.GetTargetNode("Player/Kunoichi"),
																        m_BattlePoint.GetTargetNode("Player/Team"),
                                                                        m_BattlePoint.GetTargetNode("Enemy0/Samurai"+battle_calc.TargetIndex),
                                                                        m_BattlePoint.GetTargetNode("Enemy0/Team")
                                                                        );
			if(demoInstance == null)
			{
				return;
			}
            
            m_DemoParralell.registDemoInstance(demoInstance);
            demoInstance.Play();
        }

        public void KunoichiCommandFade(cBattleCalc battle_calc = null)
        {
            if (battle_calc == null) battle_calc = m_BattleCalc;
            
            cMbBattleDemoCameraEventListener demoInstance = CreateDemo( "KunoichiCommandFade", 
			                                                            battle_calc,
																        m_BattlePoint.GetTargetNode("Player/Kunoichi"),
																        m_BattlePoint.GetTargetNode("Player/Team"),
                                                                        m_BattlePoint.GetTargetNode("Enemy0/Samurai0"),
                                                                        m_BattlePoint.GetTargetNode("Enemy0/Team")
                                                                        );
			if(demoInstance == null)
			{
				return;
			}
            
            m_DemoParralell.registDemoInstance(demoInstance);
            demoInstance.Play();
        }

        public void KunoichiCommandEnd(cBattleCalc battle_calc = null)
        {
            if (battle_calc == null) battle_calc = m_BattleCalc;
            
            cMbBattleDemoCameraEventListener demoInstance = CreateDemo( "KunoichiCommandEnd", 
			                                                            battle_calc,
																        m_BattlePoint.GetTargetNode("Player/Kunoichi"),
																        m_BattlePoint.GetTargetNode("Player/Team"),
                                                                        m_BattlePoint.GetTargetNode("Enemy0/Samurai0"),
                                                                        m_BattlePoint.GetTargetNode("Enemy0/Team")
                                                                        );
			if(demoInstance == null)
			{
				return;
			}
            
            m_DemoParralell.registDemoInstance(demoInstance);
            demoInstance.Play();
        }
        
        // 全体攻撃デモ再生
        public void attackAllOutStart(Samurai.App.Common.eKunoichi kunoichi, bool finish)
        {
            // Always uses the stored calculation.
            attackAllOut(kunoichi, finish);
        }
        
        // 必殺使用デモ実行
        public void KunoichiSpecialInstructionDemoStart(Samurai.App.Common.eKunoichi kunoichi, cBattleCalc battle_calc = null)
        {
            if (battle_calc == null) battle_calc = m_BattleCalc;
            
            // In single play the kunoichi node is the owner. The multi version below uses the
            // acting samurai's node with the same demo name.
            cMbBattleDemoCameraEventListener demoInstance = CreateDemo( cBattleDemoResource.getBattleKunoichiSpecialInstructionDemo(kunoichi),
                                                                        battle_calc,
                                                                        m_BattlePoint.GetTargetNode("Player/Kunoichi"),
                                                                        m_BattlePoint.GetTargetNode("Player/Team"),
                                                                        m_BattlePoint.GetTargetNode("Enemy0/Samurai"+battle_calc.TargetIndex),
                                                                        m_BattlePoint.GetTargetNode("Enemy0/Team") );
			if(demoInstance == null)
			{
				return;
			}
            playDemo(demoInstance);
        }   
        public string getKunoichiSpecialInstructionDemoStartNameMulti(eKunoichi kunoichi)
        {
            return cBattleDemoResource.getBattleKunoichiSpecialInstructionDemo(kunoichi);
        }
        // 必殺使用デモ実行
        public void KunoichiSpecialInstructionDemoStartMulti(Samurai.App.Common.eKunoichi kunoichi, cBattleCalc battle_calc = null)
        {
            if (battle_calc == null) battle_calc = m_BattleCalc;
            
            cMbBattleDemoCameraEventListener demoInstance = CreateDemo( getKunoichiSpecialInstructionDemoStartNameMulti(kunoichi),
                                                                        battle_calc,
                                                                        m_BattlePoint.GetTargetNode(getSamuraiNodeName(battle_calc.ActorIndex)),
                                                                        m_BattlePoint.GetTargetNode("Player/Team"),
                                                                        m_BattlePoint.GetTargetNode("Enemy0/Samurai"+battle_calc.TargetIndex),
                                                                        m_BattlePoint.GetTargetNode("Enemy0/Team") );
			if(demoInstance == null)
			{
				return;
			}
            playDemo(demoInstance);
        }
        
        // 全体攻撃指示デモ実行
        public void KunoichiAllAttackInstructionDemoStart(Samurai.App.Common.eKunoichi kunoichi, cBattleCalc battle_calc = null)
        {
            if (battle_calc == null) battle_calc = m_BattleCalc;
            
            // 必殺と同じデータで
            cMbBattleDemoCameraEventListener demoInstance = CreateDemo( cBattleDemoResource.getBattleKunoichiSpecialInstructionDemo(kunoichi),
                                                                        battle_calc,
                                                                        m_BattlePoint.GetTargetNode("Player/Kunoichi"),
                                                                        m_BattlePoint.GetTargetNode("Player/Team"),
                                                                        m_BattlePoint.GetTargetNode("Enemy0/Samurai"+battle_calc.TargetIndex),
                                                                        m_BattlePoint.GetTargetNode("Enemy0/Team") );
			if(demoInstance == null)
			{
				return;
			}
            playDemo(demoInstance);
        }

        // 割り込みデモ中断
        public void InterruptDemoPlay(string demoName,eInterruptBattleDemoPlayMode mode)
        {
            // Replaces the registry's current instance with demoName. The old instance is stopped
            // with Stop(false), and the new one reuses its calculation and nodes. Normal keeps the
            // roles, Reverse swaps the owner and target pairs, and ChangeOwnerKunoichi makes the
            // kunoichi the owner. With no current instance, nothing happens.
            cMbBattleDemoCameraEventListener instance = m_DemoParralell.getDemoInstance();
            
            if(instance != null)
            {
                instance.Stop(false);
                        
                cMbBattleDemoCameraEventListener demoInstance = null;
                switch(mode)
                {
                    case eInterruptBattleDemoPlayMode.Normal:
                	    // The stored BattleCalc is cast with as. If it is not a cBattleCalc, the
                	    // result is null and CreateDemo falls back to the stored calculation.
                	    demoInstance = CreateDemo(  demoName,
                                                    instance.BattleCalc as cBattleCalc,
                                                    instance.OwnerNode,
                                                    instance.OwnerTeamNode,
                                                    instance.TargetNode,
                                                    instance.TargetTeamNode );
                        break;
                        
                    case eInterruptBattleDemoPlayMode.Reverse:
                	    demoInstance = CreateDemo(  demoName,
                                                    instance.BattleCalc as cBattleCalc,
                                                    instance.TargetNode,
                                                    instance.TargetTeamNode,
                                                    instance.OwnerNode,
                                                    instance.OwnerTeamNode );
                        break;
                        
                    case eInterruptBattleDemoPlayMode.ChangeOwnerKunoichi:
                	    demoInstance = CreateDemo(  demoName,
                                                    instance.BattleCalc as cBattleCalc,
                                                    m_BattlePoint.GetTargetNode("Player/Kunoichi"),
                                                    instance.OwnerTeamNode,
                                                    instance.TargetNode,
                                                    instance.TargetTeamNode );
                        break;
                }
                        
                if(demoInstance != null)
                {
                    m_DemoParralell.registDemoInstance(demoInstance);
                    demoInstance.Play();
                }
                else
            	{
                    Debug.LogWarning("Demo is not found! name = " + demoName);
            	}
            }
        }
        
        // バトルスタートデモ
        public string getBattleStartDemoName(int idx, bool isWave)
        {
            // Node indices 0 and 2 are swapped before the key is built, then the result is made
            // 1-based. For example, in Play mode with one samurai, slot 0 stands on node 2, which
            // becomes 0, so the base is formatted with 1. Nodes 1 and 3 keep their index and give
            // 2 and 4.
            int index = getSamuraiNodeIndex(idx);
            if(index == 0)
            {
                index = 2;
            }
            else if(index == 2)
            {
                index = 0;
            }

            string base_name = cBattleDemoResource.getBattleStartDemoBase(isWave);
            string key_base = string.Format(base_name, index + 1);
	
            // 追加バージョン
            List<string> keys = GetOrGenerateDict(m_BattleStartDemoNameDict, key_base, 999, (int i, List<string> _keys) =>
            {
                string key = key_base + string.Format("{0:000}", i);
                if(!Text.Exists(key))
                {
                    return;
                }
                _keys.Add(key);
            });

            // Falls back to BattleStart001 when no key exists. Otherwise the text of a uniformly
            // random key becomes the demo name.
            string demoName = "BattleStart001";
            if(keys.Count > 0)
            {
                int rand = UnityEngine.Random.Range(0, keys.Count);
                Debug.Log(eTTY.Battle, string.Format("base_name:{0}, keys.Count:{1}, rand:{2}", key_base, keys.Count, rand));

                string key = keys[rand];
                demoName = Text.Get(key);
            }
            
            Debug.LogInfo(eTTY.Battle, "idx:" + idx + " index:" + index + " demoName:" + demoName);
            return demoName;
        }

        /// <summary>
        /// Builds the name, then plays it for the same slot with the stored calculation.
        /// </summary>
        public void battleStartDemo(int idx, bool isWave = false)
        {
            string demoName = getBattleStartDemoName(idx, isWave);
            battleStartDemo(demoName, idx);
        }

        public void battleStartDemo(string demoName, int idx, cBattleCalc battle_calc = null)
        {
            if (battle_calc == null) battle_calc = m_BattleCalc;
            
	        // The battle-start helper is signalled before the demo is created, so its sequence
	        // starts even when the demo asset is missing.
	        if (m_BattleDemoBattleStart != null)
	        {
            	m_BattleDemoBattleStart.StartSequence();
            }
            cMbBattleDemoCameraEventListener demoInstance = CreateDemo(demoName,
																		battle_calc,
																        m_BattlePoint.GetTargetNode(getSamuraiNodeName(idx)),
																        m_BattlePoint.GetTargetNode("Player/Team"),
                                                                        m_BattlePoint.GetTargetNode("Enemy0/Samurai"+0),
                                                                        m_BattlePoint.GetTargetNode("Enemy0/Team")
            );
            
			if(demoInstance == null)
			{
				return;
			}
            
            // The kunoichi joins as a second owner; the target is always the first enemy node.
            demoInstance.AddOwnerNode(m_BattlePoint.GetTargetNode("Player/Kunoichi"));
            
            m_DemoParralell.registDemoInstance(demoInstance);
            demoInstance.Play();
        }
        
        // サムライ拾得デモ
        public void battlePickupDemo(int idx, cBattleCalc battle_calc = null)
        {
            if (battle_calc == null) battle_calc = m_BattleCalc;
            
            // The pickup key uses the 1-based slot, and without a text entry nothing plays. Every
            // present enemy is added as a target.
            string key = cBattleDemoResource.getBattlePickupDemo(idx + 1);
            if(!Text.Exists(key))
            {
                return;
            }
            
            string name = Text.Get(key);
            cMbBattleDemoCameraEventListener demoInstance = CreateDemo( name, 
                                                                        battle_calc,
                                                                        m_BattlePoint.GetTargetNode(getSamuraiNodeName(idx)),
                                                                        m_BattlePoint.GetTargetNode("Player/Team"),
                                                                        null,
                                                                        m_BattlePoint.GetTargetNode("Enemy0/Team") );
			if(demoInstance == null)
			{
				return;
			}
            
            // 敵の数だけループ
            for(int i = 0; i < Enemy.Length; i++)
            {
                // ターゲットが配置されているとき
                if(Enemy[i] != null)
                {
                    demoInstance.AddTargetNode(m_BattlePoint.GetTargetNode("Enemy0/Samurai"+i));
                }
            }

            m_DemoParralell.registDemoInstance(demoInstance);
            demoInstance.Play();
        }
        
        // PVPバトルスタート
        public void battleStartDemoPvp()
        {
            // Only the two team nodes are set here. The four player nodes are then added in the
            // order 2, 0, 1, 3, and the four enemy nodes in order 0 to 3.
            cMbBattleDemoCameraEventListener demoInstance = CreateDemo("BattleStartPvp001",
                                                                       this.m_BattleCalc,
                                                                       null,
                                                                       this.m_BattlePoint.GetTargetNode("Player/Team"),
                                                                       null,
                                                                       this.m_BattlePoint.GetTargetNode("Enemy0/Team"));
            if (demoInstance == null)
            {
                return;
            }

            demoInstance.AddOwnerNode(this.m_BattlePoint.GetTargetNode("Player/Samurai2"));
            demoInstance.AddOwnerNode(this.m_BattlePoint.GetTargetNode("Player/Samurai0"));
            demoInstance.AddOwnerNode(this.m_BattlePoint.GetTargetNode("Player/Samurai1"));
            demoInstance.AddOwnerNode(this.m_BattlePoint.GetTargetNode("Player/Samurai3"));

            demoInstance.AddTargetNode(this.m_BattlePoint.GetTargetNode("Enemy0/Samurai0"));
            demoInstance.AddTargetNode(this.m_BattlePoint.GetTargetNode("Enemy0/Samurai1"));
            demoInstance.AddTargetNode(this.m_BattlePoint.GetTargetNode("Enemy0/Samurai2"));
            demoInstance.AddTargetNode(this.m_BattlePoint.GetTargetNode("Enemy0/Samurai3"));

            // Each actor's element is written as 0 followed by its number, e.g. element 3 gives
            // 03. Player samurai fill from index 0 without gaps, and rival samurai start at
            // c_PvpSamuraiMax, so the two halves keep fixed offsets.
            int index = 0;
            string[] addtiveStrings = new string[Constants.c_PvpActorMax];
            foreach (cMbActorControllerCommonSamurai samurai in this.m_Samurai)
            {
                if (samurai != null)
                {
                    addtiveStrings[index] = "0" + ((int)samurai.Element);
                    index++;
                }
            }

            index = Constants.c_PvpSamuraiMax;
            foreach (cMbActorControllerCommonSamurai samurai in this.m_RivalSamurai)
            {
                if (samurai != null)
                {
                    addtiveStrings[index] = "0" + ((int)samurai.Element);
                    index++;
                }
            }

            demoInstance.AddtiveString = addtiveStrings;
            this.m_DemoParralell.registDemoInstance(demoInstance);
            demoInstance.Play();
        }

        // 戦場間デモ再生
        public bool battleIntermissionDemo(Samurai.App.Common.eKunoichi kunoichi, int last_samurai, cBattleCalc battle_calc = null)
        {
            if (battle_calc == null) battle_calc = m_BattleCalc;
            
            // Chooses one of two kunoichi intermission names with equal chance; Random.Range over
            // ints gives 0 or 1. Returns false only when no demo could be created. The
            // last_samurai slot's node joins as a second owner.
            ArrayList list = new ArrayList();
            list.Add(cBattleDemoResource.getBattleIntermissionDemo01(kunoichi));
            list.Add(cBattleDemoResource.getBattleIntermissionDemo02(kunoichi));
            
            string name = (string)list[ UnityEngine.Random.Range(0, list.Count) ];
            
            cMbBattleDemoCameraEventListener demoInstance = CreateDemo( name, 
			                                                            battle_calc,
																        m_BattlePoint.GetTargetNode("Player/Kunoichi"),
																        m_BattlePoint.GetTargetNode("Player/Team"),
																        m_BattlePoint.GetTargetNode("Enemy0/Samurai"+0),
																        m_BattlePoint.GetTargetNode("Enemy0/Team") );
			if(demoInstance == null)
			{
				return false;
			}

            // 最後に倒したサムライのノードを設定
            demoInstance.AddOwnerNode( m_BattlePoint.GetTargetNode( getSamuraiNodeName( last_samurai ) ) );

            playDemo(demoInstance);
            return true;
        }
        
        // 撤退アクションイベント
        public void battleEscapeDemo(Samurai.App.Common.eKunoichi kunoichi, cBattleCalc battle_calc = null)
        {
            // The escape helper is created first, and its sequence starts only after the demo is
            // registered and playing. If the demo is missing, the helper exists but is never
            // started.
            if (battle_calc == null) battle_calc = m_BattleCalc;
            
            // 撤退信号機能のインスタンス化
            battleDemoBattleEscapeInstantiate();

	        cMbBattleDemoCameraEventListener demoInstance;
            string name;
            
            name = cBattleDemoResource.getBattleKunoichiRetreatDemo(kunoichi);
            
    		demoInstance = CreateDemo(  name,
			                            battle_calc,
										m_BattlePoint.GetTargetNode("Player/Kunoichi"),
										m_BattlePoint.GetTargetNode("Player/Team"),
                                        m_BattlePoint.GetTargetNode("Enemy0/Samurai"+0),
                                        m_BattlePoint.GetTargetNode("Enemy0/Team") );

			if(demoInstance == null)
			{
			    return;
			}
               m_DemoParralell.registDemoInstance(demoInstance);
               demoInstance.Play();
            
            
            // 撤退開始信号
            m_BattleDemoBattleEscape.StartSequence();
        }
        
        // 撤退デモ名を取得
        public string getBattleEscapeDemoNameMulti(eKunoichi kunoichi)
        {
            return cBattleDemoResource.getBattleKunoichiRetreatDemo(kunoichi);
        }
        // 撤退アクションイベント
        public void battleEscapeDemoMulti(Samurai.App.Common.eKunoichi kunoichi, cBattleCalc battle_calc = null)
        {
            // Same flow as battleEscapeDemo, but slot 0's node owns the demo instead of the
            // kunoichi.
            if (battle_calc == null) battle_calc = m_BattleCalc;
            
            // 撤退信号機能のインスタンス化
            battleDemoBattleEscapeInstantiate();
            
	        cMbBattleDemoCameraEventListener demoInstance;
            string name;
            
            name = getBattleEscapeDemoNameMulti(kunoichi);
            
    		demoInstance = CreateDemo(  name,
			                            battle_calc,
										m_BattlePoint.GetTargetNode(getSamuraiNodeName(0)),
										m_BattlePoint.GetTargetNode("Player/Team"),
                                        m_BattlePoint.GetTargetNode("Enemy0/Samurai"+0),
                                        m_BattlePoint.GetTargetNode("Enemy0/Team") );

			if(demoInstance == null)
			{
			    return;
			}
               m_DemoParralell.registDemoInstance(demoInstance);
               demoInstance.Play();
            
            
            // 撤退開始信号
            m_BattleDemoBattleEscape.StartSequence();
        }
        
        // 戦場間デモ再生
        public void battleEndDemo(bool win, Samurai.App.Common.eKunoichi kunoichi, int last_samurai, cBattleCalc battle_calc = null)
        {
            if (battle_calc == null) battle_calc = m_BattleCalc;
            
            cMbBattleDemoCameraEventListener demoInstance;
            string name;
            
            // Win or lose chooses the kunoichi demo. Only a win adds the last_samurai node as a
            // second owner.
            name = cBattleDemoResource.getBattleKunoichiWinDemo(kunoichi);
            
            if(!win)
            {
                name = cBattleDemoResource.getBattleKunoichiLoseDemo(kunoichi);
            }
            
    		demoInstance = CreateDemo(  name,
			                            battle_calc,
										m_BattlePoint.GetTargetNode("Player/Kunoichi"),
										m_BattlePoint.GetTargetNode("Player/Team"),
                                        m_BattlePoint.GetTargetNode("Enemy0/Samurai"+0),
                                        m_BattlePoint.GetTargetNode("Enemy0/Team") );

			if(demoInstance == null)
			{
			    return;
			}
            if(win)
            {
                // 最後に倒したサムライのノードを設定
                demoInstance.AddOwnerNode( m_BattlePoint.GetTargetNode( getSamuraiNodeName( last_samurai ) ) );
            }
            playDemo(demoInstance);
        }

        // 戦場間デモ再生
        public string getBattleEndDemoMulti(bool win, Samurai.App.Common.eKunoichi kunoichi)
        {
            if (win) return cBattleDemoResource.getBattleKunoichiWinDemo(kunoichi);
            else     return cBattleDemoResource.getBattleKunoichiLoseDemo(kunoichi);
        }
        // 戦場間デモ再生
        public void battleEndDemoMulti(bool win, Samurai.App.Common.eKunoichi kunoichi, cBattleCalc battle_calc = null)
        {
            if (battle_calc == null) battle_calc = m_BattleCalc;
            
            cMbBattleDemoCameraEventListener demoInstance;
            string name;
            // Multi version: slot 0's node owns the demo, and no extra owner is added on a win.
            name = getBattleEndDemoMulti(win, kunoichi);
            
    		demoInstance = CreateDemo(  name,
			                            battle_calc,
										m_BattlePoint.GetTargetNode(getSamuraiNodeName(0)),
										m_BattlePoint.GetTargetNode("Player/Team"),
                                        m_BattlePoint.GetTargetNode("Enemy0/Samurai"+0),
                                        m_BattlePoint.GetTargetNode("Enemy0/Team") );
			if(demoInstance == null)
			{
			    return;
			}
            playDemo(demoInstance);
        }
        
        //戦場継続
        public void continueDemo(int nextMoveSamuraiNumber, cBattleCalc battle_calc = null)
        {
            //デモ開始前に余計なシェイダーの影響を消しておく
            ShowPlayerSideActor(true, -1);
            // Shows every actor first, then signals the battle-start helper and plays
            // BattleContinue with a 1-based three-digit number, e.g. samurai 0 gives
            // BattleContinue001. Positions are reset only after Play, and only when the demo
            // exists.
            ShowEnemySideActor(true);
            
            if (battle_calc == null) battle_calc = m_BattleCalc;
            
	        if (m_BattleDemoBattleStart != null)
	        {
            	m_BattleDemoBattleStart.StartSequence();
            }
            cMbBattleDemoCameraEventListener demoInstance;
            string name =string.Format("BattleContinue{0:000}",nextMoveSamuraiNumber+1);
    		demoInstance = CreateDemo(  name,
			                            battle_calc,
										m_BattlePoint.GetTargetNode(getSamuraiNodeName(nextMoveSamuraiNumber)),
										m_BattlePoint.GetTargetNode("Player/Team"),
                                        m_BattlePoint.GetTargetNode("Enemy0/Samurai"+0),
                                        m_BattlePoint.GetTargetNode("Enemy0/Team") );
			if(demoInstance == null)
			{
			    return;
			}
            playDemo(demoInstance);
            
            //人物の位置を調整する
            ResetActorPositionAll();
        }

        // コントローラを開放する
        public void Release(cMbBattleDemoCameraEventListener demoInstance)
        {
            if(demoInstance != null)
            {
                // Destroys the demo's game object after a two-second delay rather than at once.
                UnityEngine.Object.Destroy(demoInstance.gameObject, 2);
                
                demoInstance = null;
            }
        }

        // エネミー関連コントローラを開放する
        public void ReleaseEnemyAll()
        {
            // Destroys each enemy actor object and clears every slot, so checkBattleEnd afterwards
            // sees no enemies.
            for(int i = 0; i < m_EnemyActor.Length; i++)
            {
                // 実在しているとき
                if(m_EnemyActor[i] != null)
                {
                    UnityEngine.Object.Destroy(m_EnemyActor[i].gameObject);
                }
                m_EnemyActor[i] = null;
            }
        }

        // デモインスタンスコントローラを開放する
        public void Release()
        {
            // Releases every instance held by the registry.
            m_DemoParralell.releaseDemoInstanceAll();
        }
        
        // 全攻撃コントローラを開放する
        public void ReleaseAllAttack()
        {
            // Frees the four all-attack slots, then the registry.
            for(int ii=0; ii<4; ++ii)
            {
                Release(m_AllAttackDemoInstance[ii]);
            }
            
            Release();
        }

        //環境を取得する
        public void bindEnvironment(cMbBattleEnvironment env)
        {
            // The environment receives the battle point held at this moment, so BattlePoint must
            // be set first; a later change is not passed on.
            m_BattleEnvironment = env;
            m_BattleEnvironment.BattlePoint = m_BattlePoint;
        }
	    
	    /// <summary>
	    /// The start helper is advanced each call and dropped as soon as it reports IsEnd. The
	    /// escape helper is advanced until battleDemoBattleEscapeEnd clears it. With neither
	    /// present, nothing happens.
	    /// </summary>
	    public void Update()
	    {
	        if (m_BattleDemoBattleStart != null)
	        {
	            m_BattleDemoBattleStart.Update();
				if( m_BattleDemoBattleStart.IsEnd() )
				{
					m_BattleDemoBattleStart = null;
				}
	        }
	        if (m_BattleDemoBattleEscape != null)
	        {
	            m_BattleDemoBattleEscape.Update();
	        }
	    }

        /// <summary>
        /// サムライ位置ノードに対して、
        /// 「バトル中、サムライのデモカメラ高さ制御用オフセットとして設定する値」
        /// を設定する
        /// waveのsamuraiResumeMotionの前に必ず呼ぶ
        /// </summary>
        public void SetBattlePointNodeCameraHeight()
        {
            // Does nothing without a battle point. For each slot holding an actor, the slot's
            // mapped position node receives that samurai's camera height.
            if(m_BattlePoint == null)
            {
                return;
            }
            
            for(int index = 0; index < Constants.c_SamuraiMax; ++index)
            {
                // サムライのノード
                cMbBattlePointNode node = m_BattlePoint.GetTargetNode( getSamuraiNodeName(index));
                
                // サムライ
                cMbActorControllerCommonSamurai samurai = m_Samurai[index];
                if(samurai == null)
                {
                    continue;
                }
                
                // 「バトル中、サムライのデモカメラ高さ制御用オフセットとして設定する値」
                // => カメラを何cs高くするかを取得（設定ファイルの'cz'値）
                float camera_height = samurai.GetCameraHeight();
                node.setCameraNodeHeight(camera_height);
            }
        }

        /// <summary>
        /// サムライ位置ノードに対して、
        /// 「バトルスタート戦場間、サムライのデモカメラ高さ制御用オフセットとして設定する値」
        /// を設定する
        /// waveのsamuraiResume/Motionの前に必ず呼ぶ
        /// </summary>
        public void SetBattlePointNodeCameraHeightForBattleStart(int index)
        {
            if(m_BattlePoint == null)
            {
                return;
            }
                
            // サムライのノード
            cMbBattlePointNode node = m_BattlePoint.GetTargetNode("Player/Samurai2");
                
            // サムライ
            cMbActorControllerCommonSamurai samurai = m_Samurai[index];
            if(samurai == null)
            {
                return;
            }
            
            // 「バトル中、サムライのデモカメラ高さ制御用オフセットとして設定する値」
            // => カメラを何cs高くするかを取得（設定ファイルの'cz'値）
            float camera_height = samurai.GetCameraHeight();
            Debug.Log(eTTY.Battle, "height:" + camera_height);
            node.setCameraNodeHeight(camera_height);
        }

        /// <summary>
        /// サムライ位置ノードに対して、
        /// バトル中、サムライのデモカメラ高さ制御用オフセットとして設定する値
        /// をリセットする(0にする）
        /// </summary>
        public void ResetBattlePointNodeCameraHeight()
        {
            if(m_BattlePoint == null)
            {
                return;
            }
            
            // Resets every mapped node up to c_SamuraiMax, whether or not an actor stands there.
            for(int index = 0; index < Constants.c_SamuraiMax; ++index)
            {
                // サムライのノード
                cMbBattlePointNode node = m_BattlePoint.GetTargetNode( getSamuraiNodeName(index));
                
                // 「バトル中、サムライのデモカメラ高さ制御用オフセットとして設定する値」
                // => カメラを何cs高くするかを取得（設定ファイルの'cz'値）
                node.resetCameraNodeHeight();
            }
        }
        

	    /// <summary>
	    /// Maps a deck slot to a position node number. Multi mode returns the slot unchanged,
	    /// before any range check. In other modes, a slot outside 0 to samurai_num-1 logs an error
	    /// and gives 0.
	    /// </summary>
	    private int getSamuraiNodeIndex(int idx, int samurai_num)
	    {
            // をマルチの場合はidxとインデックスを合わせる
            if(m_Parent.Mode == cSceneControllerBattleMain.eMode.Multi)
            {
                return idx;
            }
            
        	int[] samurai2_index = new int[2]{ 2, 3 };
        	int[] samu04_index = new int[4]{ 0, 1 ,2, 3 };
        	int index = 0;
        	
        	int SamusNum = samurai_num;
        	if( idx >= SamusNum || idx < 0 )
        	{
                Debug.LogError("cBattleDemo.getSamuraiNodeIndex( " + idx + " ) is Bad Request.");
        	    return 0;
        	}
            
            // Play mode puts one or two samurai on nodes 2 and 3, and three or four on nodes 0 to
            // 3. PVPStandard shifts one or two samurai up by one (slot 0 to node 1) and leaves
            // larger decks unchanged. Any other mode, and Play with more than four samurai, gives
            // 0.
            switch(m_Parent.Mode)
            {
                case cSceneControllerBattleMain.eMode.Play:
                {
                    // 何人が参戦するかで何が出るか決定する
				    switch(SamusNum)
				    {
					    case 1:
					    case 2:
						    // 1人2人
						    if( idx < samurai2_index.Length ) index = samurai2_index[ idx ];
						    else index = 0;
						    break;
					    case 3:
					    case 4:
						    // 3人4人
						    if( idx < samu04_index.Length ) index = samu04_index[ idx ];
						    else index = 0;
						    break;
					    default:
						    index = 0;
						    break;
				    }
                }
                break;
                    
                case cSceneControllerBattleMain.eMode.PVPStandard:
                {
                    switch(SamusNum)
                    {
                        case 1:
                        case 2:
                            index = idx + 1;
                            break;
                        case 3:
                        case 4:
                        default:
                            index = idx;
                            break;
                    }
                }
                break;
            }

            return index;
	    }
	    
	    public int getSamuraiNodeIndex(int idx)
	    {
            int samusNum;
            // The samurai count comes from the PVP player deck in PVPStandard and from the
            // player's deck otherwise.
            if(m_Parent.Mode == cSceneControllerBattleMain.eMode.PVPStandard)
            {
                samusNum = m_Parent.PvpMain.PlayerDeck.getNumberOfSamurai();
            }
            else
            {
                Samurai.App.Common.cPlayer player = m_ParamManager.Player;
                samusNum = player.Deck.getNumberOfSamurai();
            }
            
            return getSamuraiNodeIndex(idx, samusNum);
	    }
	    

	    /// <summary>
	    /// Always returns a Player/SamuraiN name; enemy-side code builds its Enemy0 names itself.
	    /// </summary>
	    public string getSamuraiNodeName(int idx)
	    {
        	int index = getSamuraiNodeIndex(idx);
            
        	string name = string.Format("Player/Samurai{0}", index);
            
            Debug.Log(eTTY.Battle, string.Format("getSamuraiNodeName({0}): name:{1}", idx, name));
            
        	return name;
	    }
        
        /// <summary>
        /// Uses the given deck's own count, so a rival deck is mapped the same way. For example, in
        /// PVPStandard a two-samurai rival deck puts slot 0 on node 1.
        /// </summary>
        public int getPvpSamuraiNodeIndex(cPvpDeck deck, int idx)
        {
            int samusNum = deck.getNumberOfSamurai();
            return getSamuraiNodeIndex(idx, samusNum);
        }
        
        /// <summary>
        /// The Player prefix is fixed even when a rival deck is passed in.
        /// </summary>
        public string getPvpSamuraiNodeName(cPvpDeck deck, int idx)
        {
            int index = getPvpSamuraiNodeIndex(deck, idx);
            string name = string.Format("Player/Samurai{0}", index);
            Debug.Log(eTTY.Battle, string.Format("getPvpSamuraiNodeName({0}): name:{1}", idx, name));
            return name;
        }
	    
        // 存在するサムライのノード名リストを取得
        public ArrayList getExistSamuraiNodeNameList()
        {
            ArrayList list = new ArrayList();
            
            // Scans the PVP player deck in PVPStandard and the main deck otherwise. It skips empty
            // and dead samurai and returns mapped node names in deck order.
            bool pvp = (m_Parent.Mode == cSceneControllerBattleMain.eMode.PVPStandard);
            int samuraiLength = pvp ? m_Parent.PvpMain.PlayerDeck.SamuraiMax : Constants.DECK_MAX_MAIN;
            
            // データ制作ツールでの編集とサム4テ予定数が整合性取れていないとダメ
		    for(int i = 0; i < samuraiLength; i++)
		    {
                Samurai.App.Common.cSamurai samurai = pvp ? m_Parent.PvpMain.PlayerDeck.getSamurai(i) :
                                                                      m_ParamManager.Player.Deck.getSamurai(i);

                if(samurai == null)
                {
                	continue;
                }

                if(samurai.IsDead == true)
                {
                    //キャラーステータスのライフチェック、戦闘不能の場合は戦場には配置しない
                    continue;
                }

                // 親子関係のオブジェクトの場合は親階層を表記する
                string nodeName = getSamuraiNodeName(i);
                
                list.Add(nodeName);
            }
            
            return list;
        }
        

        // 最後に再生したデモのカメラ状態を取得
        public eBattleDemoCamType getCamTypeLastDemo()
        {
            // Reports the first camera type of the last registered demo, or None when there is
            // none.
            cMbBattleDemoCameraEventListener demoInstance = m_DemoParralell.getLastDemoInstance();
            
            if(demoInstance != null)
            {
                return demoInstance.FirstType;
            }
            else
            {
                return eBattleDemoCamType.None;
            }
        }

        public bool checkBattleEnd()
        {
            // エネミー撃破判定
            foreach(cMbActorControllerCommonEnemy enemy in Enemy)
            {
                if(enemy != null)
                {
                    return false;
                }
            }
            
            m_WaitBattleEndCounter += Time.deltaTime;
            if(m_WaitBattleEndCounter < WAIT_BATTLE_END_TIME)
            {
                return false;
            }
            
            return true;
        }

        //スキップフェイズへ移行
        public void skipAllDemo()
        {
            if(m_DemoParralell != null)
            {
                // When the registry's skip returns true and field data exists, a battle-skip
                // tracking event is sent with the quest ID, the encounter enemy ID and the turn.
                bool single = m_DemoParralell.skipAllDemo();
                if(single && m_Parent.fieldData != null)
                {
                    string param = "QuestID="   + m_Parent.fieldData.ID +
                                   ", EnemyID=" + m_Parent.fieldData.getEncountEnemyID() +
                                   ", Turn="    + m_BattleCalc.Turn;

                    cMetaps.TrackEventBattleSkip(param);
                }
            }
        }

        //スキップ状態のリセット
        public void resetSkip()
        {
            // Ends skip mode for every registered instance.
            m_DemoParralell.SkipEndAll();
        }

        //敵の生死参照
        public cEnemy getEnemy(int index)
        {
            // No bounds check; the index goes straight to the calculation's enemy array.
            return m_BattleCalc.Enemy[index];
        }

        // PVP
        private void SamuraiActionForEnemyPvp(string name, cBattlePvpMain pvpMain)
        {
            if (name == string.Empty)
            {
                return;
            }
            // The PVP helpers always use the stored calculation. The rival target node comes from
            // the rival deck mapping, e.g. in PVPStandard target slot 0 of a two-samurai rival
            // deck becomes Enemy0/Samurai1.
            cBattleCalc battleCalc = m_BattleCalc;

            // トドメ
            string finish_demo_key = cBattleDemoResource.getBattleAttackFinishDemoKey(name);
            if(Text.Exists(finish_demo_key) && battleCalc.checkAttackFinish())
            {
                name = Text.Get(finish_demo_key);
            }

            cMbBattleDemoCameraEventListener instance = this.CreateDemo(name,
                                                                        battleCalc,
                                                                        this.m_BattlePoint.GetTargetNode(getPvpSamuraiNodeName(pvpMain.PlayerDeck, battleCalc.ActorIndex)),
                                                                        this.m_BattlePoint.GetTargetNode("Player/Team"),
                                                                        this.m_BattlePoint.GetTargetNode("Enemy0/Samurai" + getPvpSamuraiNodeIndex(pvpMain.RivalDeck, battleCalc.TargetIndex)),
                                                                        this.m_BattlePoint.GetTargetNode("Enemy0/Team"));

            if (instance != null)
            {
                this.AddPlayerKunoichiNode(instance);
                // パーティクルラベル設定
                this.setParticleLabelForSamuraiCommand(battleCalc.CommandActionData.ID, instance);

                // 攻撃位置制御用ゲーム内クラスにターゲットの位置渡し
                this.m_Samurai[battleCalc.ActorIndex].AttackPosition = instance.TargetNode.transform.position;

                this.m_DemoParralell.registDemoInstance(instance);
                // As in the single-play enemy helpers, the fade is forced to zero before Play.
                this.m_Parent.GameManager.GenericUI.SetFadeDuration(0f);
                this.m_Parent.GameManager.GenericUI.FadeIn(0f); // 強制フェードアウト
                instance.Play();
            }
        }

        private void SamuraiActionForEnemyAllPvp(string name, cBattlePvpMain pvpMain)
        {
            if (name == string.Empty)
            {
                return;
            }

            cBattleCalc battleCalc = m_BattleCalc;
            cMbBattleDemoCameraEventListener instance = this.CreateDemo(name,
                                                                        battleCalc,
                                                                        this.m_BattlePoint.GetTargetNode(getPvpSamuraiNodeName(pvpMain.PlayerDeck, battleCalc.ActorIndex)),
                                                                        this.m_BattlePoint.GetTargetNode("Player/Team"),
                                                                        null,
                                                                        this.m_BattlePoint.GetTargetNode("Enemy0/Team"));
            if (instance != null)
            {
                this.AddPlayerKunoichiNode(instance);

                // パーティクルラベル設定
                this.setParticleLabelForSamuraiCommand(battleCalc.CommandActionData.ID, instance);

                // Rival targets follow the rival actor array, with each slot mapped through the
                // rival deck's count.
                for (int index = 0; index < cPvpDeck.MAX_SAMURAI_NUM; index++)
                {
                    if (this.m_RivalSamurai[index] != null)
                    {
                        instance.AddTargetNode(this.m_BattlePoint.GetTargetNode("Enemy0/Samurai" + getPvpSamuraiNodeIndex(pvpMain.RivalDeck, index)));
                    }
                }

                this.m_Samurai[battleCalc.ActorIndex].AttackPosition = instance.TargetTeamNode.transform.position;
                this.m_DemoParralell.registDemoInstance(instance);
                this.m_Parent.GameManager.GenericUI.SetFadeDuration(0f);
                this.m_Parent.GameManager.GenericUI.FadeIn(0f); // 強制フェードアウト
                instance.Play();
            }
        }

        private void SamuraiActionForPartyPvp(string name, cBattlePvpMain pvpMain)
        {
            if (name == string.Empty)
            {
                return;
            }

            cBattleCalc battleCalc = m_BattleCalc;
            cMbBattleDemoCameraEventListener instance = this.CreateDemo(name,
                                                                        battleCalc,
                                                                        this.m_BattlePoint.GetTargetNode(getPvpSamuraiNodeName(pvpMain.PlayerDeck, battleCalc.ActorIndex)),
                                                                        this.m_BattlePoint.GetTargetNode("Player/Team"),
                                                                        this.m_BattlePoint.GetTargetNode(getPvpSamuraiNodeName(pvpMain.PlayerDeck, battleCalc.TargetIndex)),
                                                                        this.m_BattlePoint.GetTargetNode("Player/Team"));

            if (instance != null)
            {
                this.AddPlayerKunoichiNode(instance);

                // パーティクルラベル設定
                this.setParticleLabelForSamuraiCommand(battleCalc.CommandActionData.ID, instance);

                // 攻撃位置制御用ゲーム内クラスにターゲットの位置渡し
                this.m_Samurai[battleCalc.ActorIndex].AttackPosition = instance.TargetNode.transform.position;
                this.setAlphaPlayerSideActorTarget(1, battleCalc.TargetIndex);

                this.m_DemoParralell.registDemoInstance(instance);
                instance.Play();
            }
        }

        private void SamuraiActionForPartyAllPvp(string name, cBattlePvpMain pvpMain)
        {
            if (name == string.Empty)
            {
                return;
            }

            cBattleCalc battleCalc = m_BattleCalc;
            cMbBattleDemoCameraEventListener instance = this.CreateDemo(name,
                                                                        battleCalc,
                                                                        this.m_BattlePoint.GetTargetNode(getPvpSamuraiNodeName(pvpMain.PlayerDeck, battleCalc.ActorIndex)),
                                                                        this.m_BattlePoint.GetTargetNode("Player/Team"),
                                                                        null,
                                                                        this.m_BattlePoint.GetTargetNode("Player/Team"));
            if (instance != null)
            {
                this.AddPlayerKunoichiNode(instance);

                // パーティクルラベル設定
                this.setParticleLabelForSamuraiCommand(battleCalc.CommandActionData.ID, instance);

                // 存在しているサムライのノード名を取得
                ArrayList list = this.getExistSamuraiNodeNameList();

                // 取得したノード名でターゲット設定
                foreach (string node_name in list)
                {
                    instance.AddTargetNode(this.m_BattlePoint.GetTargetNode(node_name));
                }

                // 攻撃位置制御用ゲーム内クラスにターゲットの位置渡し
                this.m_Samurai[battleCalc.ActorIndex].AttackPosition = instance.TargetTeamNode.transform.position;

                this.m_DemoParralell.registDemoInstance(instance);
                instance.Play();
            }
        }

        private void EnemyActionForSamuraiPvp(string name, cBattlePvpMain pvpMain)
        {
            if (name == string.Empty)
            {
                return;
            }

            cBattleCalc battleCalc = this.m_BattleCalc;

            // The player target is mapped through the player deck.
            string target = getPvpSamuraiNodeName(pvpMain.PlayerDeck, battleCalc.TargetIndex);

            cMbBattleDemoCameraEventListener instance = this.CreateDemo(name,
                                                                        battleCalc,
                                                                        this.m_BattlePoint.GetTargetNode("Enemy0/Samurai" + getPvpSamuraiNodeIndex(pvpMain.RivalDeck, battleCalc.ActorIndex)),
                                                                        this.m_BattlePoint.GetTargetNode("Enemy0/Team"),
                                                                        this.m_BattlePoint.GetTargetNode(target),
                                                                        this.m_BattlePoint.GetTargetNode("Player/Team"));
            if (instance != null)
            {
                this.AddEnemyKunoichiNode(instance);

                // 攻撃位置制御用ゲーム内クラスにターゲットの位置渡し
                this.m_RivalSamurai[battleCalc.ActorIndex].AttackPosition = instance.TargetNode.transform.position;

                this.m_DemoParralell.registDemoInstance(instance);
                instance.Play();
            }
        }

        private void EnemyActionForSamuraiAllPvp(string name, cBattlePvpMain pvpMain)
        {
            if (name == string.Empty)
            {
                return;
            }

            cBattleCalc battleCalc = this.m_BattleCalc;
            cMbBattleDemoCameraEventListener instance = this.CreateDemo(name,
                                                                        battleCalc,
                                                                        this.m_BattlePoint.GetTargetNode("Enemy0/Samurai" + getPvpSamuraiNodeIndex(pvpMain.RivalDeck, battleCalc.ActorIndex)),
                                                                        this.m_BattlePoint.GetTargetNode("Enemy0/Team"),
                                                                        null,
                                                                        this.m_BattlePoint.GetTargetNode("Player/Team"));
            if (instance != null)
            {
                this.AddEnemyKunoichiNode(instance);

                // 存在しているサムライのノード名を取得
                ArrayList list = this.getExistSamuraiNodeNameList();

                // 取得したノード名でターゲット設定
                foreach (string node_name in list)
                {
                    instance.AddTargetNode(this.m_BattlePoint.GetTargetNode(node_name));
                }

                // 攻撃位置制御用ゲーム内クラスにターゲットの位置渡し
                this.m_RivalSamurai[battleCalc.ActorIndex].AttackPosition = instance.TargetTeamNode.transform.position;

                this.m_DemoParralell.registDemoInstance(instance);
                instance.Play();
            }
        }

        private void EnemyActionForEnemyPvp(string name, cBattlePvpMain pvpMain)
        {
            if (name == string.Empty)
            {
                return;
            }

            cBattleCalc battleCalc = this.m_BattleCalc;
            cMbBattleDemoCameraEventListener instance = this.CreateDemo(name,
                                                                        battleCalc,
                                                                        this.m_BattlePoint.GetTargetNode("Enemy0/Samurai" + getPvpSamuraiNodeIndex(pvpMain.RivalDeck, battleCalc.ActorIndex)),
                                                                        this.m_BattlePoint.GetTargetNode("Enemy0/Team"),
                                                                        this.m_BattlePoint.GetTargetNode("Enemy0/Samurai" + getPvpSamuraiNodeIndex(pvpMain.RivalDeck, battleCalc.TargetIndex)),
                                                                        this.m_BattlePoint.GetTargetNode("Enemy0/Team"));
            if (instance != null)
            {
                this.AddEnemyKunoichiNode(instance);

                // 攻撃位置制御用ゲーム内クラスにターゲットの位置渡し
                this.m_RivalSamurai[battleCalc.ActorIndex].AttackPosition = instance.TargetNode.transform.position;

                this.m_DemoParralell.registDemoInstance(instance);
                instance.Play();
            }
        }

        private void EnemyActionForEnemyAllPvp(string name, cBattlePvpMain pvpMain)
        {
            if (name == string.Empty)
            {
                return;
            }

            cBattleCalc battleCalc = this.m_BattleCalc;
            cMbBattleDemoCameraEventListener instance = this.CreateDemo(name,
                                                                        battleCalc,
                                                                        this.m_BattlePoint.GetTargetNode("Enemy0/Samurai" + getPvpSamuraiNodeIndex(pvpMain.RivalDeck, battleCalc.ActorIndex)),
                                                                        this.m_BattlePoint.GetTargetNode("Enemy0/Team"),
                                                                        null,
                                                                        this.m_BattlePoint.GetTargetNode("Enemy0/Team"));
            if (instance != null)
            {
                this.AddEnemyKunoichiNode(instance);
                // 敵の数だけループ
                for (int index = 0; index < this.m_RivalSamurai.Length; index++)
                {
                    // ターゲットが配置されているとき
                    if (this.m_RivalSamurai[index] != null)
                    {
                        // Targets every present rival actor, each mapped through the rival deck.
                        instance.AddTargetNode(this.m_BattlePoint.GetTargetNode("Enemy0/Samurai" + getPvpSamuraiNodeIndex(pvpMain.RivalDeck, index)));
                    }
                }

                // 攻撃位置制御用ゲーム内クラスにターゲットの位置渡し
                this.m_RivalSamurai[battleCalc.ActorIndex].AttackPosition = instance.TargetTeamNode.transform.position;

                this.m_DemoParralell.registDemoInstance(instance);
                instance.Play();
            }
        }

        /// <summary>
        /// Gives the kunoichi the demo and aims her at its target node, so the instance must
        /// already have a target node.
        /// </summary>
        private void setupKunoichiActor(cMbBattleDemoCameraEventListener DemoInstance)
        {
            if(m_Kunoichi != null)
            {
                // クノイチにデモプレイヤーを渡しておく
                // クノイチの攻撃位置も設定
                m_Kunoichi.Demo = DemoInstance;
                m_Kunoichi.AttackPosition = DemoInstance.TargetNode.transform.position;
            }
        }
        
        public void InitializeWaveStart()
        {
            // For each deck slot up to the deck count, resets the mapped node's transform and
            // shows living actors, then puts the kunoichi into Idle.
            int SamusNum = m_ParamManager.Player.Deck.getNumberOfSamurai();
            
            // 表示リセット
            for(int ii=0; ii<SamusNum; ++ii)
            {
                // デモポイントノード
                cMbBattlePointNode node = m_BattlePoint.GetTargetNode(getSamuraiNodeName(ii));
                if(node != null)
                {
                    node.ResetTransform();
                }
                
                // サムライ
                cMbActorControllerCommonSamurai samurai = this.Samurai[ii];
                if(samurai != null && !samurai.IsDead)
                {
                    samurai.Show();
                }
            }
            
            //クノイチ
            Kunoichi.OnDemoPlay("Idle");
        }
        
        public void CooperationRushOver(Samurai.App.Common.eKunoichi kunoichi, int target)
        {
            // The kunoichi owns the demo and the target samurai's node joins as a second owner. No
            // target or target team is set, as in the other cooperation demos.
            string name = cBattleDemoResource.getBattleKunoichiWakeSamuraiDemo(kunoichi);
            cBattleCalc battle_calc = m_BattleCalc;

            cMbBattleDemoCameraEventListener demoInstance =
                CreateDemo(
                    name,
                    battle_calc,
            		m_BattlePoint.GetTargetNode("Player/Kunoichi"),
            		m_BattlePoint.GetTargetNode("Player/Team"),
                    null,
                    null );
                    
			if(demoInstance == null)
			{
				return;
			}
            demoInstance.AddOwnerNode(m_BattlePoint.GetTargetNode(getSamuraiNodeName(target)));
            
            m_DemoParralell.registDemoInstance(demoInstance);
            demoInstance.Play();
        }
        
        public void CooperationProtectSamurai(Samurai.App.Common.eKunoichi kunoichi, int target)
        {
            string name = cBattleDemoResource.getBattleKunoichiProtectSamuraiDemo(kunoichi);
            cBattleCalc battle_calc = m_BattleCalc;

            cMbBattleDemoCameraEventListener demoInstance =
                CreateDemo(
                    name,
                    battle_calc,
            		m_BattlePoint.GetTargetNode("Player/Kunoichi"),
            		m_BattlePoint.GetTargetNode("Player/Team"),
                    null,
                    null );

			if(demoInstance == null)
			{
				return;
			}
            demoInstance.AddOwnerNode(m_BattlePoint.GetTargetNode(getSamuraiNodeName(target)));
            
            m_DemoParralell.registDemoInstance(demoInstance);
            demoInstance.Play();
        }
        
        public void CooperationCureSamurai(Samurai.App.Common.eKunoichi kunoichi)
        {
            // The kunoichi and the player team only; no extra owner or target is added.
            string name = cBattleDemoResource.getBattleCooperationCureDemo(kunoichi);
            cBattleCalc battle_calc = m_BattleCalc;

            var demoInstance = CreateDemo(
                                      name,
                                      battle_calc,
            		                  m_BattlePoint.GetTargetNode("Player/Kunoichi"),
            		                  m_BattlePoint.GetTargetNode("Player/Team"),
                                      null, 
                                      null );
                                      
			if(demoInstance == null)
			{
				return;
			}
            
            m_DemoParralell.registDemoInstance(demoInstance);
            demoInstance.Play();
        }

        public void CooperationBuffSamurai(Samurai.App.Common.eKunoichi kunoichi)
        {
            string name = cBattleDemoResource.getBattleCooperationBuffDemo(kunoichi);
            cBattleCalc battle_calc = m_BattleCalc;

            var demoInstance = CreateDemo(
                                      name,
                                      battle_calc,
            		                  m_BattlePoint.GetTargetNode("Player/Kunoichi"),
            		                  m_BattlePoint.GetTargetNode("Player/Team"),
                                      null, 
                                      null );
                                      
			if(demoInstance == null)
			{
				return;
			}
            
            m_DemoParralell.registDemoInstance(demoInstance);
            demoInstance.Play();
        }

        public void CooperationBarrierSamurai(Samurai.App.Common.eKunoichi kunoichi, int target)
        {
            // Like the rush-over demo, the target samurai's node joins as a second owner.
            string name = cBattleDemoResource.getBattleCooperationBarrierDemo(kunoichi);
            cBattleCalc battle_calc = m_BattleCalc;

            var demoInstance = CreateDemo(
                                      name,
                                      battle_calc,
            		                  m_BattlePoint.GetTargetNode("Player/Kunoichi"),
            		                  m_BattlePoint.GetTargetNode("Player/Team"),
                                      null,
                                      null );
                                      
			if(demoInstance == null)
			{
				return;
			}
            
            demoInstance.AddOwnerNode(m_BattlePoint.GetTargetNode(getSamuraiNodeName(target)));
            
            m_DemoParralell.registDemoInstance(demoInstance);
            demoInstance.Play();
        }

        public void GetawayByFearSamurai()
        {
            // Fear demos use fixed names. The enemy-type samurai version reuses the samurai fear
            // demo with enemy-side nodes.
            string name = string.Format("SamuraiFear001");
            cBattleCalc battle_calc = m_BattleCalc;
            var demoInstance = CreateDemo(
                                      name,
                                      battle_calc,
            		                  m_BattlePoint.GetTargetNode(getSamuraiNodeName(battle_calc.ActorIndex)),
                                      m_BattlePoint.GetTargetNode("Player/Team"),
                                      null,
                                      null );
            
			if(demoInstance == null)
			{
				return;
			}
            
            m_DemoParralell.registDemoInstance(demoInstance);
            demoInstance.Play();
        }

        public void GetawayByFearEnemy()
        {
            string name = string.Format("EnemyFear001");
            cBattleCalc battle_calc = m_BattleCalc;
            
            var demoInstance = CreateDemo(
                                      name,
                                      battle_calc,
            		                  m_BattlePoint.GetTargetNode("Enemy0/Samurai"+battle_calc.ActorIndex),
                                      m_BattlePoint.GetTargetNode("Enemy0/Team"),
                                      null, 
                                      null );
                                      
			if(demoInstance == null)
			{
				return;
			}
            
            m_DemoParralell.registDemoInstance(demoInstance);
            demoInstance.Play();
        }

        public void GetawayByFearEnemyTypeSamurai()
        {
            string name = string.Format("SamuraiFear001");
            cBattleCalc battle_calc = m_BattleCalc;
            
            var demoInstance = CreateDemo(
                                      name,
                                      battle_calc,
            		                  m_BattlePoint.GetTargetNode("Enemy0/Samurai"+battle_calc.ActorIndex),
                                      m_BattlePoint.GetTargetNode("Enemy0/Team"),
                                      null, 
                                      null );

			if(demoInstance == null)
			{
				return;
			}
            
            m_DemoParralell.registDemoInstance(demoInstance);
            demoInstance.Play();
	    }

        // サムライ取得
        public cMbActorControllerCommonSamurai getSamurai(int index)
        {
            // 出陣リストにインデックスが含まれている場合
            if(index < m_Samurai.Length)
            {
                return m_Samurai[index];
            }
            
            // 見込みの無い差分を削ることで入力値を控えリスト用インデックスに変更する
            index = index - Constants.DECK_MAX_MAIN;
            
            // 控えリストにインデックスが含まれている場合
            if(index < m_ReserveActorSamurai.Length)
            {
                return m_ReserveActorSamurai[index];
            }
            
            // 見つからなかったら null
            return null;
        }

	    /// <summary>
	    /// Returns the cached list for base_name, or builds one by calling the callback for 1 to
	    /// forMax inclusive, letting it append, and caches it. An empty list is cached too, so
	    /// later calls do not rescan.
	    /// </summary>
	    private static List<string> GetOrGenerateDict(Dictionary<string, List<string>> dict, string base_name, int forMax, Action<int, List<string>> addExecCallback)
	    {
	        if (dict.ContainsKey(base_name))
            {
                return dict[base_name];
            }

            List<string> result = new List<string>();
            for (int i = 1; i <= forMax; i++)
            {
                addExecCallback(i, result);
            }

            dict.Add(base_name, result);
            return result;
        }

		/// <summary>
		/// Unloads unused assets only if a one-shot load happened since the last clear, then resets
		/// the flag. The asset reference itself is cleared by CreateDemo.
		/// </summary>
		public void ClearOneShotDemo() 
		{
			if (m_usedOneShotDemo)
			{
				cGameManager.UnloadUnusedAssets();
            }
			m_usedOneShotDemo = false;
        }
	    
	    // demo solo for single
	    private string GetDemoNameSolo()
	    {
	        try
	        {
		        // Predicts the name the solo decision would use, so it can be checked or loaded in
		        // advance. A player slip-down single attack returns the finish variant's text when
		        // one applies. An enemy slip-down single attack returns the enemy slip-down name.
		        // Any exception is logged and yields an empty name.
		        if(m_BattleCalc.ActorSide == eBattleSide.Player)
	            {
		            if(m_BattleCalc.SlipDown && m_BattleCalc.CommandActionData.Range == eAttackRange.EnemySingle)
		            {
		                string finish_demo_key = cBattleDemoResource.getBattleAttackFinishDemoKey("SamuraiAttack_SlipDown");
		                if(Text.Exists(finish_demo_key) && m_BattleCalc.checkAttackFinish())
		                {
		                    return Text.Get(finish_demo_key);
		                }
		            }
		            
                    Samurai.App.Common.cSamurai samurai = m_ParamManager.Player.Deck.getSamurai(m_BattleCalc.ActorIndex);
                    
                    if(m_BattleCalc.AttackSeriesCount > 1)
                    {
                        return samurai.getCommandDemoNameSoloSeries(m_BattleCalc.CommandActionData.ID);
                    }
                    else
                    {
		            	return samurai.getCommandDemoNameSolo(m_BattleCalc.CommandActionData.ID);
                    }
	            }
	            else
	            {
		            if(m_BattleCalc.SlipDown && m_BattleCalc.EnemyActionData.Range == eAttackRange.EnemySingle)
		            {
		                return "EnemyAttack_SlipDown";
		            }
		            
                    cEnemy active_enemy = m_BattleCalc.Enemy[m_BattleCalc.ActorIndex];
                    string name = m_BattleCalc.EnemyActionData.DemoSolo;
                    return exchangeBattleDemoConfuseActionName(name, active_enemy.Figure, active_enemy.WeaponType, false);
			    }
            }
            catch(Exception e)
            {
                Debug.LogWarning(e.Message + ", " + e.Source);
            }
            
            return string.Empty;
	    }
	    
	    private bool ExistsOneShotDemo(string name)
	    {
            // Matches the loaded asset's name against the full name or its last slash-separated
            // part, e.g. a/b matches an asset named b.
            if(m_OneShotDemo != null)
            {
                if(m_OneShotDemo.name == name)
                {
                    return true;
                }
                else
                {
                    string[] split = name.Split('/');
                    if(split.Length > 0 && m_OneShotDemo.name == split[split.Length - 1])
                    {
                        return true;
                    }
                }
            }
            
            return false;
	    }
	    
	    public bool ExistsDemoSolo()
	    {
		    // An empty name counts as present, since there is nothing to load. Otherwise the
		    // result is true when the one-shot asset matches or Demo holds the name.
		    string key = GetDemoNameSolo();
		    if(string.IsNullOrEmpty(key))
		    {
		        return true;
		    }
	        
	        if(ExistsOneShotDemo(key))
	        {
	            return true;
	        }
	        
	        return Demo.ContainsKey(key);
		}
		
		public IEnumerator LoadOneShotDemoSolo()
		{
            // Coroutine that loads BattleDemo/ plus the predicted name and waits one frame at a
            // time while loading. It keeps the asset for the next CreateDemo, marks it for
            // ClearOneShotDemo and unloads the bundle wrapper. With no name it ends at once.
            string name = GetDemoNameSolo();

            if(string.IsNullOrEmpty(name))
		    {
		        yield break;
		    }

            cAssetBundle ab = ResourceManager.Load("BattleDemo/" + name);
            while(ab.IsLoading)
            {
                yield return null;
            }
            
            m_OneShotDemo = ab.Object;
            m_usedOneShotDemo = true;
            Debug.LogInfo(eTTY.Battle, "one shot demo load solo:" + name);
            ab.Unload();
		}
	    
	    // demo pvp for single
	    private string GetDemoNamePvp(cBattlePvpMain pvpMain)
	    {
	        // PVP counterpart: reads the acting deck by side and picks the series variant from the
	        // PVP queue's AttackSeriesCount. Slip-down is not considered.
	        try
	        {
		        if(m_BattleCalc.ActorSide == eBattleSide.Player)
	            {
                    Samurai.App.Common.cSamurai samurai = pvpMain.PlayerDeck.getSamurai(m_BattleCalc.ActorIndex);
                    
                    if(pvpMain.Queue.AttackSeriesCount > 1)
                    {
                        return samurai.getCommandDemoNamePvpPlayerSeries(m_BattleCalc.CommandActionData.ID);
                    }
                    else
                    {
		            	return samurai.getCommandDemoNamePvpPlayer(m_BattleCalc.CommandActionData.ID);
                    }
	            }
	            else
	            {
                    Samurai.App.Common.cSamurai samurai = pvpMain.RivalDeck.getSamurai(m_BattleCalc.ActorIndex);
                    
                    if(pvpMain.Queue.AttackSeriesCount > 1)
                    {
                        return samurai.getCommandDemoNamePvpRivalSeries(m_BattleCalc.CommandActionData.ID);
                    }
                    else
                    {
		            	return samurai.getCommandDemoNamePvpRival(m_BattleCalc.CommandActionData.ID);
                    }
			    }
            }
            catch(Exception e)
            {
                Debug.LogWarning(e.Message);
            }
            
            return string.Empty;
	    }
	    
	    public bool ExistsDemoPvp(cBattlePvpMain pvpMain)
	    {
		    // Same rules as ExistsDemoSolo, using the PVP name.
		    string key = GetDemoNamePvp(pvpMain);
		    if(string.IsNullOrEmpty(key))
		    {
		        return true;
		    }
	        
	        if(ExistsOneShotDemo(key))
	        {
	            return true;
	        }
	        
	        return Demo.ContainsKey(key);
		}
		
		public IEnumerator LoadOneShotDemoPvp(cBattlePvpMain pvpMain)
		{
            // Same loading flow as LoadOneShotDemoSolo, using the PVP name.
            string name = GetDemoNamePvp(pvpMain);

            if(string.IsNullOrEmpty(name))
		    {
		        yield break;
		    }

            cAssetBundle ab = ResourceManager.Load("BattleDemo/" + name);
            while(ab.IsLoading)
            {
                yield return null;
            }
            
            m_OneShotDemo = ab.Object;
            m_usedOneShotDemo = true;
            Debug.LogInfo(eTTY.Battle, "one shot demo load pvp:" + name);
            ab.Unload();
		}
		
		public bool isSkipping()
		{
		    // Reports the registry's skip flag, which battleDemoDecision also checks before
		    // forcing its fade.
		    return m_DemoParralell.Skip;
		}
        
        // カメラをフリーなデフォルトカメラにする必要があるか判定を行い設定する
        private bool CheckDemoCamera(string demoName)
        {
            // デモが指定しているカメラを取得
            // フリーのなデフォルトカメラを使用する場合はtrueが返される
            m_IsFreeCamera = m_ParamManager.BattleDemoData.checkFreeCamera(demoName);
            
            // デフォルトカメラを使用する場合はフリーカメラ除去
            if(!m_IsFreeCamera)
            {
                m_BattleCamera.disableFreeCamera();
            }
            // 使用しない場合はMOVE MODE以外だった場合にカメラをMOVE MODEに戻す
            else if(!m_BattlePoint.FreeCameraMode)
            {
                m_BattleCamera.changeFreeCamera();
            }
            
            return m_IsFreeCamera;
        }
        
        // フリーカメラかデフォルトカメラか
        public bool CheckFreeCamera()
        {
            // Returns the answer recorded for the most recently created demo.
            return m_IsFreeCamera;
        }
        
        /// <summary>
        /// Written only by CheckDemoCamera, which CreateDemo calls for every demo it builds.
        /// </summary>
        private bool m_IsFreeCamera = false;
	}
}
