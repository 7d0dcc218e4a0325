/*
 * Collects the names of battle demo assets for common, samurai and enemy use, groups them by
 * bundle folder, and loads them into a cBattleDemoDictionary. For solo battles, loadSolo can first
 * run loadSoloPreprocess, which fills m_commonDict, m_enemyDict and m_samuraiDict. It then passes
 * each group's folder map to loadDemoDataFromDict, which loads every folder and registers each
 * demo object, while side coroutines load reserved particles and common actor settings. PVP uses
 * loadPVP, which puts every name into a single common group. Single demos are requested through
 * loadDemoData, which registers a null placeholder and loads one name at a time. release and
 * releaseEnemy clear the dictionary.
 */
#define USE_LOG
#define USE_ASSERT

//----------------------------------------------------------------------
// 演出リソース管理
//----------------------------------------------------------------------

using System.Collections;
using Samurai.App.ActorSettings;
using Samurai.App.Common;
using Samurai.ThreeD;

namespace Samurai.App.Battle
{
    ///<summary>
    /// 演出リソース管理
    ///</summary>
    public class cBattleDemoResource
    {

        //-----------------------------------------------------------
        // 演出名部分一致キー
        private const string BATTLE_INTERMISSION_KEY_01 					= "PreloadBattleDemoKunoichi_Intermission01";	// 出陣中の勝鬨演出（しほのバージョン）
        private const string BATTLE_INTERMISSION_KEY_02 					= "PreloadBattleDemoKunoichi_Intermission02";	// 出陣中の勝鬨演出（しほ以外のバージョン）
        /// <summary>
        /// Each Preload key here names a Text entry, not a demo. Its value is used as the format
        /// string for string.Format, with the kunoichi enum value as the only argument.
        /// </summary>
        private const string BATTLE_COOPERATION_CURE_KEY					= "PreloadBattleDemoCooperationCure";			// 回復協力演出
        private const string BATTLE_COOPERATION_BUFF_KEY					= "PreloadBattleDemoCooperationBuff";			// バフ協力演出
        private const string BATTLE_COOPERATION_BARRIER_KEY					= "PreloadBattleDemoCooperationBarrier";		// バリア協力演出
        private const string BATTLE_KUNOICHI_ALLATTACK						= "PreloadBattleDemoKunoichiAllAttack";			// くノ一 Allアタック
        private const string BATTLE_KUNOICHI_ATTACK							= "PreloadBattleDemoKunoichiAttack";			// くノ一 通常攻撃
        private const string BATTLE_KUNOICHI_WIN							= "PreloadBattleDemoKunoichiWin";				// くノ一 勝利
        private const string BATTLE_KUNOICHI_LOSE							= "PreloadBattleDemoKunoichiLose";				// くノ一 敗北
        private const string BATTLE_KUNOICHI_SPECIALINSTRUCTION				= "PreloadBattleDemoKunoichiSpecialInstruction";// くノ一 タップ演出指示回避実行
        private const string BATTLE_KUNOICHI_HARDATTACK						= "PreloadBattleDemoKunoichiHardAttack";		// くノ一 強攻撃
        private const string BATTLE_KUNOICHI_NATTACK						= "PreloadBattleDemoKunoichiNAttack";			// くノ一 通常必殺
        private const string BATTLE_KUNOICHI_RETREAT						= "PreloadBattleDemoKunoichiRetreat";			// くノ一 自陣発動
        private const string BATTLE_KUNOICHI_WAKESAMURAI					= "PreloadBattleDemoKunoichiWakeSamurai";		// くノ一 武将起こし
        private const string BATTLE_KUNOICHI_PROTECTSAMURAI					= "PreloadBattleDemoKunoichiProtectSamurai";	// くノ一 護衛


        //-----------------------------------------------------------
        // その他の演出
        private const string COMMON_BATTLEDEMO_KEY				= "BattleDemo";        		// バトルデモファイルのあるフォルダ 
        /// <summary>
        /// loadSoloPreprocess adds these names to the common list as they are. None of them
        /// contains '/', so makeDict puts them all in the plain "BattleDemo" folder.
        /// </summary>
        public static readonly string[] C0MMON_DEMO_NAMES = new string[] {	// バトル毎に読み込んで良い演出（拡張を追加時はC0MMON_DEMO_NAMES_PVP見る）
            "KunoichiCommandEnd",
            "KunoichiCommandFade",
            "SamuraiLargeAttackWideStart001",
            "KunoichiCommand001",
            "KunoichiCommand002",
            "BattleContinue001",
            "BattleContinue002",
            "BattleContinue003",
            "BattleContinue004",
            "BattleContinue005",
            "SamuraiInterceptHit001",
            "EnemyReturn001",
            "EnemyReturn002",
            "SamuraiAttack_SlipDown",
            "EnemyAttack_SlipDown",
            "SamuraiFear001",
            "EnemyFear001",
        };
        /// <summary>
        /// loadPVP uses this list in place of C0MMON_DEMO_NAMES. Samurai demo names for both decks
        /// are appended to the same list.
        /// </summary>
        public static readonly string[] C0MMON_DEMO_NAMES_PVP = new string[] {	// PVP他の演出用
            "BattleStartPvp001",
            "SamuraiLargeAttackWideStart001",
            "BattleContinue001",
            "BattleContinue002",
            "BattleContinue003",
            "BattleContinue004",
            "BattleContinue005",
            "SamuraiInterceptHit001",
            "EnemyReturn001",
            "EnemyReturn002",
            "KunoichiImmobile",             // pvp他用
            "SamuraiAttack_SlipDown",
            "SamuraiFear001",
        };
        /// <summary>
        /// loadSoloPreprocess resolves each key with Text.Get and formats the result with the
        /// player's kunoichi ID.
        /// </summary>
        public static readonly string[] C0MMON_KUNOICHI_DEMO_KEYS = new string[] {
            BATTLE_INTERMISSION_KEY_01,
            BATTLE_INTERMISSION_KEY_02,
            BATTLE_COOPERATION_CURE_KEY,
            BATTLE_COOPERATION_BUFF_KEY,
            BATTLE_COOPERATION_BARRIER_KEY,
            BATTLE_KUNOICHI_ALLATTACK,
            BATTLE_KUNOICHI_ATTACK,
            BATTLE_KUNOICHI_WIN,
            BATTLE_KUNOICHI_LOSE,
            BATTLE_KUNOICHI_SPECIALINSTRUCTION,		// くノ一 タップ演出指示回避実行
            BATTLE_KUNOICHI_HARDATTACK,	
            BATTLE_KUNOICHI_NATTACK,	
            BATTLE_KUNOICHI_RETREAT,	
            BATTLE_KUNOICHI_WAKESAMURAI,
            BATTLE_KUNOICHI_PROTECTSAMURAI,
        };
        // 開始演出用キー
        private const string BATTLE_START_FMT                   = "BattleStart{0:000}";			// ○○開始演出キー
        /// <summary>
        /// The start index and end index form an inclusive range, 1 to 4. The pickup loop in
        /// loadSoloPreprocess reuses the end value.
        /// </summary>
        private const int    BATTLE_START_INDEX_ST              = 1;							// 読み込み開始Index
        private const int    BATTLE_START_INDEX_END             = 4;							// 読み込み終了Index
        /// <summary>
        /// The base is formatted with an index and then given a three-digit suffix to form a Text
        /// key. For example, index 2 and suffix 1 give "PreloadBattleDemoBattleStartNormal2_001".
        /// </summary>
        public  const string BATTLE_START_BASE_NORMAL          = "PreloadBattleDemoBattleStartNormal{0}_";
        public  const string BATTLE_START_BASE_WAVE            = "PreloadBattleDemoBattleStartWave{0}_";
        /// <summary>
        /// For example, getBattlePickupDemo(3) yields the Text key
        /// "PreloadBattleDemoBattleStartPickup3_001".
        /// </summary>
        private const string BATTLE_PICKUP_KEY_FORMAT           = "PreloadBattleDemoBattleStartPickup{0}_001";	// アイテムピックアップ演出
        /// <summary>
        /// This prefix is joined to a demo name to form the Text key of that demo's attack-finish
        /// follow-up. For example, "Foo" becomes "PreloadBattleDemoAttackFinish_Foo".
        /// </summary>
        private const string BATTLE_ATTACK_FINISH_KEY_BASE		= "PreloadBattleDemoAttackFinish_";				// 攻撃終了演出

        //-----------------------------------------------------------
        // 演出名に使われてる敵行動部分
        private const string ENEMY_CONFUSE_ACTION_LABEL			= "EnemyAttackConfuse";							// 混乱時の敵の固有行動
        /// <summary>
        /// These public names are the same strings as entries in the common name arrays. The
        /// slip-down and fear names are also listed in C0MMON_DEMO_NAMES.
        /// </summary>
        public  const string SLIPDOWN_SAMURAI = "SamuraiAttack_SlipDown";
        public  const string SLIPDOWN_ENEMY = "EnemyAttack_SlipDown";
        public  const string EXIT_BY_FEAR_SAMURAI = "SamuraiFear001";
        public  const string EXIT_BY_FEAR_ENEMY = "EnemyFear001";

        //-----------------------------------------------------------
        // プロパティ
        public int samuraiDictCount { get{ return m_samuraiDict.Count; } }
        /// <summary>
        /// The mode is read once, in the constructor. It limits how many command slots and deck
        /// slots are listed.
        /// </summary>
        private bool m_HighSpecMode;
        public cBattleDemoResource()
        {
            m_HighSpecMode = cGameManager.GetInstance().HighSpecMode;
        }
        /// <summary>
        /// This dictionary receives the loaded demo objects and resources. loadSolo, loadPVP and
        /// release all clear it.
        /// </summary>
        public cBattleDemoDictionary demo { get { return m_DemoResource; } }
        /// <summary>
        /// loadSoloPreprocess sets this to false when it starts and to true after the listing work
        /// finishes.
        /// </summary>
        public bool loadSoloPreprocessEnd								{ get; set; }	// 前処理終了しました
        /// <summary>
        /// loadSolo reports these phases in order. Each samurai group reports SamuraiLoadEnd1 plus
        /// its key, so key 0 gives SamuraiLoadEnd1 and key 2 gives SamuraiLoadEnd3.
        /// </summary>
        public enum eLoadSoloPhase
        {
            Start,
            ListingEnd,
            EnemyLoadEnd,
            CommonEnd,
            SamuraiLoadEnd1,
            SamuraiLoadEnd2,
            SamuraiLoadEnd3,
            SamuraiLoadEnd4,
            SamuraiLoadEnd5,
            SamuraiLoadEnd6,
            SamuraiLoadEnd7,
            Finish,
        }
        //-----------------------------------------------------------
        // メンバ変数
        private cBattleDemoDictionary					m_DemoResource = new cBattleDemoDictionary();//各バトルシーケンスで使う演出データ
        /// <summary>
        /// The key is fixed when the object is built. For samurai loads, argument holds the deck
        /// index and argument2 holds the samurai serial.
        /// </summary>
        private class cDemoLoadArgument<T, T2>
        {
            public cDemoLoadArgument(int _key) { key = _key; }
            public T argument { get; set; }
            public T2 argument2 { get; set; }
            public int key { get; private set; }
        }
        /// <summary>
        /// fullPath holds demo names, which may include one folder prefix, such as "Sub/Foo".
        /// makeDict turns fullPath into dict, which maps each bundle folder to the names it must
        /// provide.
        /// </summary>
        private class cDemoLoadIntermediate<T, T2> : cDemoLoadArgument<T, T2>
        {
            public cDemoLoadIntermediate(int _key) : base(_key)
            {
                fullPath = new System.Collections.Generic.List<string>();
                dict = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>>();
            }
            public System.Collections.Generic.List<string> fullPath { get; private set; }
            public System.Collections.Generic.Dictionary<string,
                System.Collections.Generic.List<string>> dict { get; private set; }
            /// <summary>
            /// Only the first segment becomes the folder. "Sub/Foo" goes under "BattleDemo/Sub" as
            /// "Foo", "A/B/C" goes under "BattleDemo/A" as "B/C", and "Bar" goes under
            /// "BattleDemo". The "BattleDemo" entry is created even when it stays empty, so its
            /// directory is still loaded. Duplicate names in fullPath are kept.
            /// </summary>
            public void makeDict()
            {
                dict.Clear();
                dict[COMMON_BATTLEDEMO_KEY] = new System.Collections.Generic.List<string>();
                fullPath.ForEach((string name) => {
                    string assetKey = COMMON_BATTLEDEMO_KEY;
                    System.Collections.Generic.List<string> nameList = null;
                    var splits = name.Split('/');
                    if (splits.Length > 1)
                    {
                        assetKey += "/" + splits[0];
                        if (!dict.TryGetValue(assetKey, out nameList))
                        {
                            nameList = new System.Collections.Generic.List<string>();
                            dict.Add(assetKey, nameList);
                        }
                        name = name.Remove(0, splits[0].Length + 1);
                    }
                    else
                    {
                        nameList = dict[assetKey];
                    }
                    nameList.Add(name);
                });
            }
            public void Clear()
            {
                fullPath.Clear();
                dict.Clear();
            }
        }
        /// <summary>
        /// loadSoloPreprocess adds one group per occupied deck slot, with the deck index as its
        /// key. reloadSoloSamurai finds a group by serial and adds one with key 0 when none
        /// matches.
        /// </summary>
        private System.Collections.Generic.List<
            cDemoLoadIntermediate<int, uint>> m_samuraiDict =					// 動的な値を含むので武将リソースは常に最新の情報で問い合わせする
            new System.Collections.Generic.List<cDemoLoadIntermediate<int, uint>>();
        /// <summary>
        /// loadSoloPreprocess clears and refills these groups. When loadSolo is called with preload
        /// set to false, it reuses whatever they still hold.
        /// </summary>
        private cDemoLoadIntermediate<int, int> m_commonDict =
            new cDemoLoadIntermediate<int, int>(0);
        private cDemoLoadIntermediate<int, int> m_enemyDict =
            new cDemoLoadIntermediate<int, int>(0);
        /// <summary>
        /// This scratch list is reused by every call to getSamuraiDemoName and cleared at the start
        /// of each call, so its contents only hold for one call.
        /// </summary>
        private System.Collections.ArrayList m_getSamuraiDemoName_DemoList = new System.Collections.ArrayList();
        /// <summary>
        /// Only one loadDemoData call loads a bundle at a time. The others wait while this flag is
        /// true.
        /// </summary>
        bool isLoadingDemo;												// デモデータが読み込み中
        /// <summary>
        /// loadDemoData adds a name here when its object is not found in the bundle. Callers that
        /// are waiting for that name then stop waiting.
        /// </summary>
        private System.Collections.Generic.HashSet<string> m_MissingDemoNames = new System.Collections.Generic.HashSet<string>();	// 見つからなかった演出名
        /// <summary>
        /// This returns true as soon as a null placeholder is registered, before the object has
        /// loaded.
        /// </summary>
        public bool isRequestedLoadDemoData( string demoName )
        {
            return m_DemoResource.ContainsKey(demoName);
        }
        /// <summary>
        /// The numeric values index the callback arrays in loadDemoDataFromDict: Common is 0,
        /// Samurai is 1 and Enemy is 2. The order of the two must match.
        /// </summary>
        private enum eLoadType
        {
            Common,									// コモン用
            Samurai,								// 武将用
            Enemy,									// 敵用
        };
        /// <summary>
        /// The numeric value indexes the three delegate arrays in getSamuraiDemoName, so this order
        /// must match the order of those arrays.
        /// </summary>
        private enum eSamuraiActorLoadMode
        {
            Solo,
            PVP_Player,
            PVP_Enemy,
        }

        /// <summary>
        /// The confuse label, figure and weapon are passed to cBattleDemo with false as the last
        /// argument.
        /// </summary>
        public static string getEnemyConfuseActionName(eEnemyFigure figure, eWeaponType weapon)
        {
            return cBattleDemo.exchangeBattleDemoConfuseActionName(ENEMY_CONFUSE_ACTION_LABEL, figure, weapon, false);
        }
        /// <summary>
        /// The result is still a format string that expects an index. loadSoloPreprocess fills the
        /// index and then adds a "001" to "999" suffix.
        /// </summary>
        public static string getBattleStartDemoBase(bool isWave)
        {
            return isWave ? BATTLE_START_BASE_WAVE : BATTLE_START_BASE_NORMAL;
        }
        public static string getBattlePickupDemo(int idx)
        {
            return string.Format(BATTLE_PICKUP_KEY_FORMAT, idx);
        }

        //-----------------------------------------------------------
        // スクリプトからリソースを取得(くノ一演出用)
        public static string getBattleIntermissionDemo01(eKunoichi kunoichi)
        {
            // Each kunoichi getter reads its Text entry and formats it with the enum value of the
            // kunoichi.
            return string.Format(Text.Get(BATTLE_INTERMISSION_KEY_01), (int)kunoichi);
        }
        public static string getBattleIntermissionDemo02(eKunoichi kunoichi)
        {
            return string.Format(Text.Get(BATTLE_INTERMISSION_KEY_02), (int)kunoichi);
        }
        public static string getBattleCooperationCureDemo(eKunoichi kunoichi)
        {
            return string.Format(Text.Get(BATTLE_COOPERATION_CURE_KEY), (int)kunoichi);
        }
        public static string getBattleCooperationBuffDemo(eKunoichi kunoichi)
        {
            return string.Format(Text.Get(BATTLE_COOPERATION_BUFF_KEY), (int)kunoichi);
        }
        public static string getBattleCooperationBarrierDemo(eKunoichi kunoichi)
        {
            return string.Format(Text.Get(BATTLE_COOPERATION_BARRIER_KEY), (int)kunoichi);
        }
        public static string getBattleKunoichiAllAttackDemo(eKunoichi kunoichi)
        {
            return string.Format(Text.Get(BATTLE_KUNOICHI_ALLATTACK), (int)kunoichi);
        }
        public static string getBattleKunoichiAttackDemo(eKunoichi kunoichi)
        {
            return string.Format(Text.Get(BATTLE_KUNOICHI_ATTACK), (int)kunoichi);
        }
        public static string getBattleKunoichiWinDemo(eKunoichi kunoichi)
        {
            return string.Format(Text.Get(BATTLE_KUNOICHI_WIN), (int)kunoichi);
        }
        public static string getBattleKunoichiLoseDemo(eKunoichi kunoichi)
        {
            return string.Format(Text.Get(BATTLE_KUNOICHI_LOSE), (int)kunoichi);
        }
        public static string getBattleKunoichiSpecialInstructionDemo(eKunoichi kunoichi)
        {
            return string.Format(Text.Get(BATTLE_KUNOICHI_SPECIALINSTRUCTION), (int)kunoichi);
        }

        public static string getBattleKunoichiHardAttackDemo(eKunoichi kunoichi)
        {
            return string.Format(Text.Get(BATTLE_KUNOICHI_HARDATTACK), (int)kunoichi);
        }
        public static string getBattleKunoichiNAttackDemo(eKunoichi kunoichi) {
            return string.Format(Text.Get(BATTLE_KUNOICHI_NATTACK), (int)kunoichi);
        }
        public static string getBattleKunoichiRetreatDemo(eKunoichi kunoichi) {
            return string.Format(Text.Get(BATTLE_KUNOICHI_RETREAT), (int)kunoichi);
        }
        public static string getBattleKunoichiWakeSamuraiDemo(eKunoichi kunoichi) {
            return string.Format(Text.Get(BATTLE_KUNOICHI_WAKESAMURAI), (int)kunoichi);
        }
        public static string getBattleKunoichiProtectSamuraiDemo(eKunoichi kunoichi)
        {
            return string.Format(Text.Get(BATTLE_KUNOICHI_PROTECTSAMURAI), (int)kunoichi);
        }

        public static string getBattleAttackFinishDemoKey(string src) {
            return BATTLE_ATTACK_FINISH_KEY_BASE+src;
        }

        //-----------------------------------------------------------
        // 武将及び敵の演出名取得
        //-----------------------------------------------------------
        private void getSamuraiDemoName(
            cSamurai samurai,
            eSamuraiActorLoadMode mode,
            System.Collections.Generic.List<string> demoNameListFullPath
        ) {
            // The three delegate arrays pick the solo, PVP-player or PVP-rival lookup, indexed by
            // mode. Per command slot, both the normal name and the series name are collected, then
            // the confuse name is added once.
            var cFuncCas = new System.Func<eCommandAction, string>[] {
                ca=> samurai.getCommandDemoNameSolo( ca ),
                ca=> samurai.getCommandDemoNamePvpPlayer( ca ),
                ca=> samurai.getCommandDemoNamePvpRival( ca ),
            };
            var cFuncCasSri = new System.Func<eCommandAction, string>[] {
                ca=> samurai.getCommandDemoNameSoloSeries( ca ),
                ca=> samurai.getCommandDemoNamePvpPlayerSeries( ca ),
                ca=> samurai.getCommandDemoNamePvpRivalSeries( ca ),
            };
            var cFuncConfuse = new System.Func<string>[] {
                ()=> samurai.getConfuseCommandDemoNameSolo( ),
                ()=> samurai.getConfuseCommandDemoNamePvpPlayer( ),
                ()=> samurai.getConfuseCommandDemoNamePvpRival( ),
            };
            // demoNameArray is the same object as the shared scratch list, so clearing it here
            // also empties the array that the loop fills.
            System.Collections.ArrayList demoNameArray = m_getSamuraiDemoName_DemoList;
            m_getSamuraiDemoName_DemoList.Clear();
            for( int numCom = 0; numCom < cSamurai.SAMURAI_COMMAND_MAX; numCom ++ ) {
                if (!m_HighSpecMode)
                {
                    // Slots 0 and 1 are still read on low-spec devices. This gives up to four
                    // command names plus the confuse name.
                    if (numCom >= 2) continue;	// ローエンド端末では最初の演出だけ読み込む
                }
                demoNameArray.Add( cFuncCas[(int)mode].Invoke( samurai.getCommandAction( numCom, true ) ) );
                demoNameArray.Add(cFuncCasSri[(int)mode].Invoke(samurai.getCommandAction(numCom, true)));
            }
            demoNameArray.Add( cFuncConfuse[(int)mode].Invoke());	// 混乱時の行動

            foreach( string demoName in demoNameArray )
            {
                 // Null and empty names are skipped.
                 if( string.IsNullOrEmpty( demoName ) )				// 空データは無いのでスルー
                     continue;
				// The duplicate check scans the whole target list. In loadPVP that list is shared
				// by every samurai, so a name used by several samurai is listed once.
				int count= System.Array.FindIndex<string>(
					demoNameListFullPath.ToArray(),
					str=> demoName == str
					);
				if( count < 0 ){
	                demoNameListFullPath.Add( demoName );											// 名前登録
					// コマンド実行時演出
					var attackFinishKey = getBattleAttackFinishDemoKey( demoName );
	                // The attack-finish follow-up is added only for a demo name seen for the first
	                // time, and only when its Text key exists. The value of that Text entry
	                // becomes the extra name.
	                if( Text.Exists( attackFinishKey ) ){											// テキスト存在
	                    demoNameListFullPath.Add( Text.Get( attackFinishKey ) );					// 名前登録
	                }
				}
            }
        }

        /// <summary>
        /// For each enemy, this adds the DemoSolo name of every action slot and then one confuse
        /// name built from the enemy's figure and demo weapon type. Names already in the list are
        /// not added again.
        /// </summary>
        private void getEnemyDemoName( eEnemy[] enemyIds, System.Collections.Generic.List<string> demoNameListFullPath )
        {
            cGameParamManager pm = cGameManager.GetInstance().ParamManager;
            for( int nEnemy = 0; nEnemy < enemyIds.Length; nEnemy ++ ) {
                cEnemyData ed = pm.getEnemyData( enemyIds[ nEnemy ] );

                // An id without enemy data is skipped entirely, including its confuse name.
                if( ed == null ) continue;
                for( int nAction = 0; nAction < cEnemyData.EnemyActionMax; nAction ++ ) {
                    eEnemyAction action = ed.getEnemyAction( nAction );
                    // Empty action slots are marked Non and add no name.
                    if( action == eEnemyAction.Non ) continue;
                    cEnemyActionData actionData = pm.getEnemyActionData( action );
					string key = actionData.DemoSolo;
					int idx= System.Array.FindIndex<string>(
						demoNameListFullPath.ToArray(),
						str=> key == str
						);
					if( idx < 0 ){
                    	demoNameListFullPath.Add( key );
					}
                }
                {	// 混乱演出
					// The confuse name depends only on figure and weapon type, so enemies that
					// share both add a single entry.
					string key = getEnemyConfuseActionName(
                        ed.Figure, ed.WeaponTypeDemo);
					int idx= System.Array.FindIndex<string>(
						demoNameListFullPath.ToArray(),
						str=> key == str
						);
					if( idx < 0 ){
                    	demoNameListFullPath.Add( key );
					}
				}
            }
        }
        //-----------------------------------------------------------
        // 武将および敵のバトルデモ名称取得
        //-----------------------------------------------------------
        public System.Collections.IEnumerator loadSoloPreprocess(
            cGameParamManager pm,
            cPlayer player,
            eEnemy[] enemieIds
        ) {
            // The placeholder stays false until the listing work has finished.
            loadSoloPreprocessEnd = false;

            // All three groups are cleared first, so the lists describe only this player and these
            // enemies.
            m_commonDict.Clear();
            m_enemyDict.Clear();
            m_samuraiDict.Clear();
            // All listing work is passed to cThread.Start as one delegate. This coroutine waits on
            // what cThread.Start returns before it marks the preprocess as ended.
            yield return cThread.Start(() =>
            {
            // コモン演出
            for( int nCommon = 0; nCommon < C0MMON_DEMO_NAMES.Length; nCommon ++ )
                m_commonDict.fullPath.Add(C0MMON_DEMO_NAMES[nCommon]);
            for (int nCommon = 0; nCommon < C0MMON_KUNOICHI_DEMO_KEYS.Length; nCommon++) {
                var text = Text.Get(C0MMON_KUNOICHI_DEMO_KEYS[nCommon]);
                // The kunoichi keys are formatted with the player's kunoichi ID, so only that
                // kunoichi's versions are listed.
                m_commonDict.fullPath.Add(string.Format(text, (int)player.Kunoichi.ID));
            }
            // 開始演出
            foreach (bool isWave in new bool[] { false, true })
            {
                var fmt = getBattleStartDemoBase(isWave);
                for (int index = BATTLE_START_INDEX_ST; index <= BATTLE_START_INDEX_END; ++index)
                {
                    string baseKey = string.Format(fmt, index);
                    // Suffixes are tried from 001 up to 999, and the loop stops at the first
                    // missing key. If _001 and _002 exist but _003 does not, two names are read.
                    for (int replaceIndex = 1; replaceIndex <= 999; ++replaceIndex)
                    {
                        var key = baseKey + string.Format("{0:000}", replaceIndex);
                        if (!Text.Exists(key)) break;
                        string demoName = Text.Get(key);
                        // Different Text keys can resolve to the same demo, so the Contains check
                        // keeps each name once.
                        if (!m_commonDict.fullPath.Contains(demoName))
                            m_commonDict.fullPath.Add(demoName);
                    }
                }
            }
            // This tries the pickup keys for indexes 1 to 4, adding each one that exists.
            for (int i = 1; i <= BATTLE_START_INDEX_END; ++i)
            {
                var key = getBattlePickupDemo(i);
                if (Text.Exists(key))
                {
                    var demoName = Text.Get(key);
                    if (!m_commonDict.fullPath.Contains(demoName))
                        m_commonDict.fullPath.Add(demoName);
                }
            }
            // makeDict runs only after every common name has been added, because it rebuilds the
            // folder map from fullPath.
            m_commonDict.makeDict();
            // 武将演出
            int max = m_HighSpecMode ? Constants.DECK_MAX : Constants.DECK_MAX_MAIN;
            for( int nPlayerSamurai = 0; nPlayerSamurai < max; nPlayerSamurai ++ )
            {
                cDeck deck = player.Deck;
                cSamurai samurai = deck.getSamurai( nPlayerSamurai );
                if( samurai == null ) continue;

                // The group key is the deck index. loadSolo turns it into the phase
                // SamuraiLoadEnd1 plus that index.
                cDemoLoadIntermediate<int, uint> dict =
                    new cDemoLoadIntermediate<int, uint>(nPlayerSamurai);
                getSamuraiDemoName(
                    samurai,
                    eSamuraiActorLoadMode.Solo,
                    dict.fullPath);
                dict.makeDict();
                dict.argument = nPlayerSamurai;
                // The serial lets reloadSoloSamurai find this group again. It is also the key
                // under which loadDemoDataFromDict stores this samurai's demos.
                dict.argument2 = samurai.Serial;
                m_samuraiDict.Add(dict);
            }
            // With null enemy ids, the enemy group stays empty with no folder entries, and
            // loadSolo skips the enemy load.
            if (enemieIds != null)
            {
                getEnemyDemoName(enemieIds, m_enemyDict.fullPath);
                m_enemyDict.makeDict();
            }
            }, null );
            loadSoloPreprocessEnd = true;
        }

        /// <summary>
        /// The dictionary is cleared first. When preload is false, the groups from an earlier
        /// loadSoloPreprocess call are loaded again as they are.
        /// </summary>
        public IEnumerator loadSolo(
            cGameParamManager pm,
            cPlayer player,
            eEnemy[] enemieIds,
            bool preload = true,
            System.Action<eLoadSoloPhase> phaseCallback = null
        ) {
            m_DemoResource.Clear();
            // A no-op default callback lets the code below report phases without null checks.
            if (phaseCallback == null) phaseCallback = (p) => { };
            phaseCallback(eLoadSoloPhase.Start);
            if (preload)
            {
                yield return loadSoloPreprocess(pm, player, enemieIds);
            }
            phaseCallback(eLoadSoloPhase.ListingEnd);
            // 敵・コモン演出読み込みコルーチン開始
            System.Collections.ArrayList corList = new System.Collections.ArrayList();
            // The enemy and common loads are pooled in corList and driven together. cCoroutine.Run
            // is called with 50, marked as ms, each frame until it returns false.
            UnityEngine.Coroutine cor = null;
            if (enemieIds != null)
                cCoroutine.Pool(loadDemoDataFromDict( m_enemyDict.dict, eLoadType.Enemy, null,//enemy
                (t, a) => { phaseCallback( eLoadSoloPhase.EnemyLoadEnd ); } ), corList);
            cCoroutine.Pool(loadDemoDataFromDict( m_commonDict.dict, eLoadType.Common, null,//common
                (t, a) => { phaseCallback( eLoadSoloPhase.CommonEnd ); } ), corList );
            // ↑だけ先に調べて演出のファイルをキャッシュする
            while( cCoroutine.Run( corList, 50/*ms*/ ) ) { yield return null; }
            // CommonEnd is reported again here after both pooled loads finish. This is in addition
            // to the report from the common load's own callback.
            phaseCallback( eLoadSoloPhase.CommonEnd );
            // 武将演出読み込みコルーチン
            foreach( var dict in m_samuraiDict)
            {
                // Each callback maps the group key to a phase. For example, key 1 reports
                // SamuraiLoadEnd2.
                System.Action<eLoadType, cDemoLoadArgument<int, uint>> cb = (t, a) =>
                {
                    phaseCallback( eLoadSoloPhase.SamuraiLoadEnd1 + a.key );
                };
                // cCoroutine.PoolOrStartByLimit is given corList and a limit of 3. When it returns
                // a coroutine, this loop waits for it before handling the next samurai.
                cor = cCoroutine.PoolOrStartByLimit(
                    loadDemoDataFromDict( dict.dict, eLoadType.Samurai, dict, cb ), corList, /*BATABATAを減らす*/3 );
                if( cor != null ) 	yield return cor;
            }

            // 終了を検出
            while( cCoroutine.Run( corList, 50/*ms*/ ) ) { yield return null; }
            phaseCallback( eLoadSoloPhase.Finish );
        }
        // 敵のデータだけリロード
        public IEnumerator reloadSoloEnemy( eEnemy[] enemieIds )
        {
            // Enemy entries are dropped first. New names are then listed into a local group, and
            // m_enemyDict is left unchanged.
            releaseEnemy();		// 敵
            cDemoLoadIntermediate<int, int> enemyDict = new cDemoLoadIntermediate<int, int>(0);
            yield return cThread.Start( ()=> {
                getEnemyDemoName( enemieIds, enemyDict.fullPath );
                enemyDict.makeDict();
            }, null );

            // リロードする
            yield return loadDemoDataFromDict( enemyDict.dict, eLoadType.Enemy );
        }
        /// <summary>
        /// This reloads one deck slot. It stops at once if the slot is empty, or if the dictionary
        /// already tracks this slot index with the same serial.
        /// </summary>
        public IEnumerator reloadSoloSamurai(cPlayer player, int samuraiDeckIndex)
        {
            // 武将
            cDeck deck = player.Deck;
            cSamurai samurai = deck.getSamurai(samuraiDeckIndex);
            if (samurai == null)
            {
                yield break;
            }
            // 参照中は処理中断
            if (m_DemoResource.ContainSamuraiDict(samuraiDeckIndex, samurai.Serial))
            {
                yield break;
            }
            // The old tracking for this slot index is removed before loading, so the
            // AddSamuraiDict call in loadDemoDataFromDict starts a new count.
            m_DemoResource.RemoveSamuraiDict(samuraiDeckIndex);
            // A name group built earlier for the same serial is reused. Otherwise a group is built
            // with key 0 and added to m_samuraiDict.
            var samuraiDict = m_samuraiDict.Find(x=> x.argument2 == samurai.Serial);
            if (samuraiDict == null)
            {
                yield return cThread.Start(() =>
                {
                    samuraiDict = new cDemoLoadIntermediate<int, uint>( 0 );
                    getSamuraiDemoName(samurai, eSamuraiActorLoadMode.Solo, samuraiDict.fullPath);
                    samuraiDict.makeDict();
                    samuraiDict.argument = samuraiDeckIndex;
                    samuraiDict.argument2 = samurai.Serial;
                    m_samuraiDict.Add(samuraiDict);
                }, null);
            }
            // loadDemoDataFromDict reads only the deck index and serial from this argument. The
            // key of 0 is not used, because no endCallback is passed.
            cDemoLoadArgument<int, uint> arg = new cDemoLoadArgument<int, uint>( 0 );
            arg.argument = samuraiDeckIndex;
            arg.argument2 = samurai.Serial;
            yield return loadDemoDataFromDict(samuraiDict.dict, eLoadType.Samurai, arg );
        }
        //-----------------------------------------------------------
        // 指定名演出のみをリソース登録
        // Requestable
        //-----------------------------------------------------------
        public IEnumerator loadDemoData( string demoName ) {
            if( isRequestedLoadDemoData( demoName ) ) { // 登録済み
                // This waits until another caller's load replaces the null placeholder. It stops
                // early if the name was not found, or if the entry is removed, for example by Clear
                // during release.
                while( m_DemoResource[ demoName ] == null )
                { 
                    if (m_MissingDemoNames.Contains(demoName)) yield break;
                    yield return null;//リクエスト直後にする、・ロード待ち
                    if (!isRequestedLoadDemoData(demoName)) yield break;
                }
                yield break;
            }
            // The placeholder is added before this call waits for isLoadingDemo. Other requests
            // for the same name then take the wait path above instead of loading it a second time.
            m_DemoResource.AddCommon( demoName, null );// ⇒//リクエスト直後にする・・もう登録された
            while( isLoadingDemo ) yield return null;	// ロード中

            // From here until the end, other names requested through loadDemoData wait for this
            // one.
            isLoadingDemo = true;
            int loadCounter = 0;
            cResourceManager rmng = cResourceManager.GetInstance();
            // Each name is loaded from its own "BattleDemo/" bundle path, such as "BattleDemo/Foo"
            // for "Foo".
            cAssetBundle ab = rmng.Load( "BattleDemo/"+demoName, false );
            while( ab.IsLoading )
            { 
                yield return null;//⇒リソース取得処理
            }
            UnityEngine.Object obj = ab.GetObjectFromName( demoName );
            if( obj != null ) {
                UnityEngine.GameObject gobj = (UnityEngine.GameObject) obj;
                cMbBattleDemoCameraEventListener listener = gobj.GetComponent<cMbBattleDemoCameraEventListener>();
                // Each reserved particle is initialized in its own coroutine. The counter goes up
                // by one when a coroutine starts and down by one when it finishes, and this loop
                // waits while the counter is 10 or more.
                foreach( cReservedParticle p in listener.ReservedParticleList ) {
                    while( loadCounter >= 10 ) yield return null;
                    cGameManager.StartCoroutine(initializeReservedParticle( p, (n) => { loadCounter += n; } ) );		// 予約パーティクルを登録
                }
                // Common actor settings are loaded only when their key is not yet present. The
                // preload coroutine registers a null entry for that key at once, so later demos
                // that share the key skip it.
                if( !m_DemoResource.ContainsResourceKey( listener.CommonActorSettingName ) ) {
                    while( loadCounter >= 10 ) yield return null;
                    cGameManager.StartCoroutine( loadBattleDemoCommonSettingsPreLoad(
                        listener.CommonActorSettingName,
                         ( k, v ) => { m_DemoResource.AddCommonResource( k, v ); },
                         ( n ) => { loadCounter += n; } ) );
                }
                // The object is stored only if the name is still registered. If release cleared
                // the dictionary during the load, the object is not added back.
                if( isRequestedLoadDemoData( demoName ) ) {
                    m_DemoResource.AddCommon( demoName, obj );
                }
            }else{
                Debug.LogWarning( "Battle Demo name is not found! : " + demoName );
                // Recording the name lets waiting callers stop. The entry in the dictionary keeps
                // its null placeholder.
                m_MissingDemoNames.Add( demoName );
            }
            while( loadCounter > 0 ) yield return null;

            // The bundle is unloaded with false only after the counter is back to zero, so all
            // particle and settings coroutines have finished first.
            ab.Unload(false);
            isLoadingDemo = false;
        }

        //-----------------------------------------------------------
        // コモン演出読み込みコルーチン生成
        //-----------------------------------------------------------
        private static System.Collections.IEnumerator loadBattleDemoCommonSettingsPreLoad(
            string CommonActorSettingName,
            System.Action<string, cSoResource> resultCallback,
            System.Action<int> countCallabck )
        {
            // The counter is raised and a null result is registered right away, before loading, so
            // callers checking the key see it as taken. The final count of -1 comes after
            // cs.Initialize, so callers waiting for zero also wait for initialization.
            countCallabck( 1 );
            resultCallback(CommonActorSettingName, null);
            while( cResourceManager.GetInstance() == null ) { yield return null; }
            cMbResourceAsyncLoader loader = cResourceManager.GetInstance().LoadSoAsync( CommonActorSettingName, false );

            while( loader.IsLoading ) { yield return null; }
            cSoResource sor = loader.SoResource;
            // The SoResource is read before the loader is released.
            loader.Release();
            resultCallback(CommonActorSettingName, sor);

            cSoCommonSettings cs = sor.So as cSoCommonSettings;
            if( cs != null ) {
                yield return cs.Initialize();					// レイヤリソースを事前登録
            }
            countCallabck( -1 );
        }

        //-----------------------------------------------------------
        // 演出毎に予約されてるパーティクル読み込みコルーチン生成
        //-----------------------------------------------------------
        private static System.Collections.IEnumerator initializeReservedParticle( cReservedParticle p, System.Action<int> countCallabck ) {
            // This wrapper exists so that callers can count initializations that are still
            // running.
            countCallabck( 1 );
            yield return p.Initialize();
            countCallabck( -1 );
        }

        //-----------------------------------------------------------
        // リソース読み込みコルーチン
        //-----------------------------------------------------------
        private System.Collections.IEnumerator loadDemoDataFromDict(
            System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>> demoNameDict,
            eLoadType mode,
            cDemoLoadArgument<int, uint> argument = null,
            System.Action<eLoadType, cDemoLoadArgument< int, uint > > endCallback = null
        ) {
            // This works through each bundle folder in the map: it loads the directory, loads the
            // listed assets, registers each object under mode, then calls endCallback once at the
            // end.
            if (endCallback == null) {
                endCallback = ( t, a )=> { };
            }
            // Without an argument, the deck index and serial default to 0.
            int samuraiDeckIndex = 0;
            uint samuraiSerial = 0;
            if (argument != null) { 
                samuraiDeckIndex = argument.argument;
                samuraiSerial = argument.argument2;
            }
            if (mode == eLoadType.Samurai)
            {
                // AddSamuraiDict returns a count for this slot. Above 1, an earlier load already
                // tracks it, so this returns without loading and without calling endCallback.
                int refCount = m_DemoResource.AddSamuraiDict(samuraiDeckIndex, samuraiSerial);
                if (refCount > 1)
                {
                    yield break;
                }
            }
            // These callback arrays are indexed by (int)mode and ordered Common, Samurai, Enemy.
            // Samurai entries are stored under the serial captured above.
            System.Action<string, cSoResource>[] addResourceCallback = new System.Action<string, cSoResource>[]{
                 ( k, v )=> { m_DemoResource.AddCommonResource( k, v ); },
                ( k, v )=> { m_DemoResource.AddSamuraiResource( samuraiSerial, k, v ); },
                ( k, v )=> { m_DemoResource.AddEnemyResource( k, v ); },
            };
            System.Action<string, UnityEngine.Object>[] addDemoCallback = new System.Action<string, UnityEngine.Object>[]{
                 ( k, v )=> { m_DemoResource.AddCommon( k, v ); },
                ( k, v )=> { m_DemoResource.AddSamurai( samuraiSerial, k, v ); },
                ( k, v )=> { m_DemoResource.AddEnemy( k, v ); },
            };
            // All three entries run the same shared resource-key check, so a settings key already
            // loaded for any type is not loaded again.
            System.Func<string, bool>[] containResourceCallback = new System.Func<string, bool>[] {
                x => m_DemoResource.ContainsResourceKey(x),
                x => m_DemoResource.ContainsResourceKey(x),
                x => m_DemoResource.ContainsResourceKey(x),
            };
            cResourceManager rmng = cResourceManager.GetInstance();
            // The keys are copied first, so the loop reads a fixed list while it waits across
            // frames.
            System.Collections.Generic.List<string> keyList =
                new System.Collections.Generic.List<string>(demoNameDict.Keys);
            foreach ( string key in keyList ) {//複数区分
                int loadCounter = 0;
                System.Collections.Generic.List<string> demoNameList = demoNameDict[key];
                // Each key is a folder path such as "BattleDemo" or "BattleDemo/Sub". The two
                // false flags are passed to LoadDirectory as they are.
                cAssetBundle ab = rmng.LoadDirectory( key, false, false );
                while( ab.IsLoading ) { 
                    yield return null;//⇒リソース取得処理
                }
                // Only the names listed for this folder are requested. Objects are read after the
                // asset load completes.
                ab.LoadAssetAsync( demoNameList.ToArray() );
                while( ab.IsLoadingAssets ) { 
                    yield return null;//⇒アセット読み込み完了待ち
                }
                foreach( string demoName in demoNameList ) {
                    if( demoName == null ) continue;
                    if( demoName == string.Empty ) continue;//空データは無いのでスルー
                    UnityEngine.Object obj = ab.GetObjectFromName( demoName );
                    if( obj != null ) {
                        UnityEngine.GameObject gobj = (UnityEngine.GameObject) obj;
                        cMbBattleDemoCameraEventListener listener = gobj.GetComponent<cMbBattleDemoCameraEventListener>();
                        foreach( cReservedParticle p in listener.ReservedParticleList ) {
                            while( loadCounter >= 10 ) yield return null;
                            cGameManager.StartCoroutine(initializeReservedParticle( p, (n) => { loadCounter += n; } ) );		// 予約パーティクルを登録
                        }
                        if( !containResourceCallback[(int)mode].Invoke( listener.CommonActorSettingName ) ) {
                            while( loadCounter >= 10 ) yield return null;
                        
                            cGameManager.StartCoroutine( loadBattleDemoCommonSettingsPreLoad(
                                listener.CommonActorSettingName,
                                addResourceCallback[(int)mode],
                                ( n ) => { loadCounter += n; }
                            ) );
                        }
                        // The plain folder stores bare names. A subfolder key such as
                        // "BattleDemo/Sub" with the name "Foo" stores "Sub/Foo", which matches the
                        // fullPath entry makeDict split it from.
                        string demoResourceKey = key == COMMON_BATTLEDEMO_KEY ?
                            demoName :
                            key.Replace("BattleDemo/",string.Empty) + "/" + demoName;//バトルデモコモンをベースに中で分ける
                        addDemoCallback[(int)mode].Invoke( demoResourceKey, obj );
                    }else{
                        Debug.LogWarning( "Battle Demo name is not found! : " + demoName );
                    }
                }
                while( loadCounter > 0 ) yield return null;
                ab.Unload(false);
            }
            // endCallback receives the same mode and argument that were passed in.
            endCallback(mode, argument);
        }

        //-----------------------------------------------------------
        // リソース読み込みコルーチン:PVP用
        //-----------------------------------------------------------
        public IEnumerator loadPVP( cBattlePvpMain pvpMain ) {
            // PVP puts the fixed PVP names and the demos of both decks into one common group, with
            // no per-samurai tracking.
            m_DemoResource.Clear();

            cDemoLoadIntermediate<int, int> commonDict = new cDemoLoadIntermediate<int, int>( 0 );
            for( int nCommon = 0; nCommon < C0MMON_DEMO_NAMES_PVP.Length; nCommon ++ )
                commonDict.fullPath.Add( C0MMON_DEMO_NAMES_PVP[ nCommon ] );
            // 武将演出
            for( int nPlayerSamurai = 0; nPlayerSamurai < 9; nPlayerSamurai ++ ) {
                cSamurai samurai;
                eSamuraiActorLoadMode mode;
                // Slots below c_PvpSamuraiMax read the player deck. Higher slots read the rival
                // deck at slot minus c_PvpSamuraiMax, using the rival name lookup.
                if( nPlayerSamurai < Constants.c_PvpSamuraiMax ) {
                    samurai = pvpMain.PlayerDeck.getSamurai( nPlayerSamurai );
                    mode = eSamuraiActorLoadMode.PVP_Player;
                }else{
                    samurai = pvpMain.RivalDeck.getSamurai( nPlayerSamurai - Constants.c_PvpSamuraiMax );
                    mode = eSamuraiActorLoadMode.PVP_Enemy;
                }
                if( samurai == null ) continue;

                // Every samurai appends to the same list. getSamuraiDemoName's duplicate check
                // keeps each name once across both decks.
                getSamuraiDemoName(samurai, mode, commonDict.fullPath);
            }
            commonDict.makeDict();

            // The whole group is loaded as the Common type.
            yield return loadDemoDataFromDict( commonDict.dict, eLoadType.Common );
        }

        //-----------------------------------------------------------
        // リソースの解放
        //-----------------------------------------------------------
        public void release( bool keepCommonResource = false )
        {
            // Clearing also removes null placeholders, so loadDemoData waiters stop and loads that
            // are still running do not store their object.
            m_DemoResource.Clear();
        }
        public void releaseEnemy()
        {
            // Only enemy entries are dropped. Common and samurai entries stay loaded.
            m_DemoResource.ClearEnemy();// 敵毎
        }
    }
}
