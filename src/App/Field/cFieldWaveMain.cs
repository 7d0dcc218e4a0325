/*
 * Runs the wave form of a quest. Coming from Home, execute either starts a new quest with the
 * server and deducts its cost, or resumes a saved one. NextState then consumes the battle result
 * stored in FieldData and picks the next step: grant pending chests and set up another encounter,
 * go to the result, or lose. execute reports a win or loss to the server, fades out, and releases
 * the asset caches unless an encounter is next. checkEncount and checkClear tell the caller which
 * way it went.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.Network;
using Samurai.App.Common;
using Samurai.App.Generic;

namespace Samurai.App.Field
{
    /// <summary>
    /// ウェーブゲーム開始メイン
    /// </summary>
    public class cFieldWaveMain
    {
        /// <summary>
        /// NextState and execute only ever assign six of these: InGame, Start, Clear, Lose, Result
        /// and Encount.
        /// </summary>
        enum ePhase {
            InGame,					// ゲーム中
            Start,					// フィールドスタート(外部から取得)
            Goal,					// ゴール地点に到達した
            Clear,					// クリア
            Lose,					// ゲームオーバー
            Escape,				    // 逃走
            Failure,				// 失敗（逃亡を除く）
            Option,					// オプション
            Encount,				// エンカウント
            ChakraGet,				// チャクラ取得
            ChakraGetSkill,			// チャクラ取得スキル
            DeckUnit,				// デッキユニット
            Kunoichi,				// 巫女技発動
            KunoichiMulti,			// 巫女技連続発動
            Warp,					// ワープ（看破界遁で及第点だったとき）
            Trap,					// 罠
            GateSwitch,				// ゲートスイッチ
            PowerSpot,				// パワースポット
            Chest,					// 宝箱
            Target,					// ターゲット方向に振り向く
            Result,					// 結果
            UseItem,				// アイテム発動
            WalkSkill,				// 歩行スキル発動
            Continue,				// コンティニューするかどうか
            Map,					// マップ
            Chat,                   // チャット
            Tutorial,               // チュートリアル
            Event,                  // イベント
            Next,                   // 次のウェーブを読み込む

        }
        
		public const int DepthBack  = 10;
		public const int DepthFront = 100;

        private aSceneController            m_ParentScene;
        private cFieldData                  m_FieldData;
        private ePhase                      m_Phase;
        private cPlayer                     m_Player;
        private int                         m_BgmNo;
		private bool						m_Cleared;
        private bool                        m_StartQuestError = false;

        private cSceneControllerGenericMain m_Generic;                  // ジェネリックシーンコントローラ

        private cQuestResumptionHandler     m_resumptionHandler;        //続き系

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="parentScene">親シーンコントローラ</param>
        public cFieldWaveMain(aSceneController parentScene)
        {
            // 自身が属するシーンコントローラを保持しておく
            m_ParentScene  = parentScene;
            cGameParamManager pm = parentScene.GameManager.ParamManager;
            m_Player       = pm.Player;
            m_Generic      = parentScene.GenericUI;

        }

        /// <summary>
        /// Set from the callback of the server's endQuest.
        /// </summary>
        public bool DlcUpdate { get; private set; }

        public bool StartQuestError{
            get{ return  m_StartQuestError; }
        }

        /// <summary>
        /// フィールドのメイン処理を実行する
        /// </summary>
        public IEnumerator execute()
        {
            // The fade and loading calls below need the generic UI to be ready.
            while (!m_Generic.IsInitialize) {
                yield return null;
            }

            m_Generic.FadeBlackOut();
            m_Generic.ShowLoading(true);


            cGameParamManager pm = m_ParentScene.GameManager.ParamManager;

            // Quest setup runs only when entering from Home. Otherwise the existing FieldData goes
            // straight to NextState.
            if (m_Player.GamePhase == ePlayerGamePhase.Home) {
                m_resumptionHandler = new cQuestResumptionHandler();
                if (!pm.checkFieldData()) {
                    yield return cGameManager.StartCoroutine(pm.loadFieldData(pm.FieldID));
                }
                pm.FieldData.initKunoichiSkill(m_Player.Kunoichi);
                pm.FieldData.initPointQuest();
                if(!m_resumptionHandler.IsOngoing)
                {
                    cQuestInfomation info = pm.QuestTable.get(pm.FieldData.ID);
                    cFriend friend        = pm.Player.QuestFriend;
                    pm.FieldData.IsWave     = true;
                    bool success = false;
                    // StartQuest reports through the callback. On failure the flag is set for the
                    // caller and the coroutine ends without NextState.
                    yield return cFieldLogic.StartQuest(pm.FieldData, friend, x => success = x);
                    if(!success)
                    {
                        m_StartQuestError = true;
                        m_Generic.ShowLoading(false);
                        yield break;
                    }
                    eQuestDifficulty d    = pm.FieldData.Difficulty;
                    pm.FieldData.WaveEnemyCount = info.getWaveEnemyCount(d);
                    pm.FieldData.WaveChestCount = info.getWaveChestCount(d);
                    // The cost is the base wave cost plus a per-character revision for this
                    // difficulty, taken from Kunoichi.Life.
                    int cost                    = info.getWaveCost(d) + info.getReviseWaveCost(m_Player.Kunoichi.ID, d);
                    m_Player.Kunoichi.Life -= cost;

                    pm.FieldData.initPower(m_Player.Deck.TotalPower, m_Player.Deck.TotalAgility);
                    pm.FieldData.SetupEnemyKilled(false);
                }
                else
                {
                    bool _break = false;
                    // If the saved quest is reported broken, a dialog is shown and the game aborts
                    // instead of continuing.
                    yield return cGameManager.StartCoroutine(m_resumptionHandler.Process(false,(bool a)=>{_break=a;}));
                    if(_break) {
                        yield return cGameManager.StartCoroutine(cQuestResumptionHandler.QuestBrokenDialog());
                        cGameManager.Abort(null);
                        yield break;
                    }

                    pm.FieldData.SetupEnemyKilled(true);
                    pm.resumeQuestSequence(pm.FieldData.ID,true);
                    
                }
				// Marking the Quest phase makes later runs of execute skip this setup.
				m_Player.GamePhase = ePlayerGamePhase.Quest;
            }
            cFieldAssetCache cache = cFieldAssetCache.get();
            NextState(cache);

            if (m_Phase == ePhase.InGame) {
                yield return null;
            }
        
            m_Generic.ShowLoading(false);

            // 遷移先を指定
            if (m_Phase == ePhase.Clear) {
                m_Phase = ePhase.Result;
            }
			
			if (m_Phase == ePhase.Result) {
				yield return cGameManager.StartCoroutine(executeResult());
			}
			else if (m_Phase == ePhase.Lose) {
				cGameServer server   = m_ParentScene.GameManager.ParamManager.GameServer;
				cFriend quest_friend = m_Player.QuestFriend;
				uint friend_id       = (quest_friend != null) ? quest_friend.ID : 0;
				yield return cGameManager.StartCoroutine(server.endQuest(m_FieldData, eResultStatus.Lose, friend_id, x => DlcUpdate = x));
				yield return cGameManager.StartCoroutine(server.syncKunoichi(m_Player.Kunoichi));
			}

            if (!m_Generic.IsFadeShow()) {
                m_Generic.FadeOut(0);
            }

            // フェード中は待機
            while (m_Generic.IsFadePlaying) {
                yield return null;
            }

            // Anything but an encounter ends the quest. The player goes back to Home, and the
            // caches are released only after loadDemoEnd is set.
            if (m_Phase != ePhase.Encount) {
                // ロビーに戻る処理のためにプレイヤーの状態を更新
                m_Player.GamePhase = ePlayerGamePhase.Home;
                do {
                    yield return null;
                } while (!cache.loadDemoEnd);

                cFieldAssetCache.release();
                cFieldAssetCacheFromHome.release();
            }
        }

        /// <summary>
        /// Reads and then clears the battle result. Example: WaveEnemyCount 3 and Win gives 2,
        /// saves locally and reaches Encount. At 1, a Win gives 0, which means Clear and deletes
        /// the local save. Lose or Escape deletes the save, and no result means a fresh start that
        /// saves.
        /// </summary>
        public void NextState(cFieldAssetCache cache = null)
        {
        
            eBattleResult battleRes;
            cGameParamManager pm = m_ParentScene.GameManager.ParamManager;
            m_FieldData          = pm.FieldData;
            battleRes            = m_FieldData.BattleResult;
            m_FieldData.clearBattleResult();

            switch (battleRes) {
            case eBattleResult.Win:
                m_FieldData.WaveEnemyCount --;		// クエストの残りモンスター数
                if(m_FieldData.WaveEnemyCount == 0){
                    m_Phase = ePhase.Clear;
                    m_Cleared = true;
					cFieldData.DeleteLocalStrage(false);
                }
                else {
                    m_Phase = ePhase.InGame;
                    m_FieldData.SaveLocalStrage(0, 0, eDir.None, true, null, false, null);
                }
                break;
            case eBattleResult.Lose:
                m_Phase = ePhase.Lose;
				cFieldData.DeleteLocalStrage(true);
                break;
            case eBattleResult.Escape:
                m_Phase = ePhase.Lose;
				cFieldData.DeleteLocalStrage(true);
                break;
            default:
                m_Phase = ePhase.Start;
                m_FieldData.SaveLocalStrage(0, 0, eDir.None, true, null, false, null);
                break;
            }

            m_FieldData.clearEncount();
            // The cache load starts without being awaited, and only when a cache is passed in and
            // not yet cached.
            if(null != cache && !cache.Cached){
				cGameManager.StartCoroutine(cache.load(m_ParentScene.ResourceManager, m_FieldData));
            }
			
            cGameManager.GCCollect(true);

            // Start and InGame are steps inside this method. Both are resolved below into Encount
            // or Result.
            if (m_Phase == ePhase.Start) {
                m_Phase = ePhase.InGame;
            }

            if (m_Phase == ePhase.InGame) {
                // All pending wave chests are granted before the next encounter is set up.
                while (m_FieldData.WaveChestCount > 0) {
                    m_FieldData.getWaveChest();
                    m_FieldData.WaveChestCount--;
                }
                if (m_FieldData.WaveEnemyCount > 0){
                    m_FieldData.setEncount(m_FieldData.getWaveEnemyIndex());
                    m_Phase = ePhase.Encount;
                }
                else {
                    m_Phase = ePhase.Result;
                }
            }
        }

        public bool checkEncount()
        {
            return (m_Phase == ePhase.Encount);
        }

        protected IEnumerator executeResult()
        {
            cGameServer server   = m_ParentScene.GameManager.ParamManager.GameServer;
            cFriend quest_friend = m_Player.QuestFriend;
            uint friend_id       = (quest_friend != null) ? quest_friend.ID : 0;
            yield return cGameManager.StartCoroutine(server.endQuest(m_FieldData, eResultStatus.Win, friend_id, x => DlcUpdate = x));
        }

        /// <summary>
        /// Copies the clear flag into FieldData as well as returning it.
        /// </summary>
        public bool checkClear()
        {
			m_FieldData.GameClear = m_Cleared;
            return m_Cleared;
        }
        /// <summary>
        /// BGMを再生する
        /// </summary>
        /// <param name="no">ＢＧＭの番号</param>
        private IEnumerator playBGM(int no)
        {
            m_BgmNo = no;
            string bgmname = string.Format("BGM_{0:0000}", m_BgmNo);
            yield return cGameManager.StartCoroutine(m_ParentScene.SoundManager.LoadCueSheet(bgmname));
            m_ParentScene.SoundManager.PlayBGM(bgmname);
        }

        /// <summary>
        /// Waits until the last BGM has really stopped before its cue sheet is released, and
        /// releases nothing while m_BgmNo is 0 or less.
        /// </summary>
        private IEnumerator stopBGM()
		{
			m_ParentScene.SoundManager.StopBGM();
            while (m_ParentScene.SoundManager.IsPlayLastBGM) {
				yield return null;
			}

			if (0 < m_BgmNo) {
				string bgmname = string.Format("BGM_{0:0000}", m_BgmNo);
				m_ParentScene.SoundManager.ReleaseCueSheet(bgmname);
			}
        }
    }
}
