/*
 * Drives one battle scene from start to exit as a chain of Unity coroutines. Exec waits for the
 * scene and UI to be ready and fills the order, status and enemy panels. It then runs one battle,
 * or a series of waves, through Exec_One (start API plus main loop) and Exec_OneResult (result
 * demo, result screen or game over), with tower bookkeeping and wave rebuild steps in between.
 * Finally it releases resources and picks the next scene by mode and result. The steps share the
 * result, wave and tower fields of the partial class, so each step relies on what the earlier step
 * left in them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Samurai.Network;
using Samurai.ThreeD;
using Samurai.App.Common;
using Samurai.App.Field;

namespace Samurai.App.Battle
{
    public partial class cSceneControllerBattleMain : aSceneController
    {
        /// <summary>
        /// Swaps the deck slot index with target (4 by default) and rebuilds the 3D actor for index
        /// only when the swap changes the samurai ID or its weapon. The UI parameters are refreshed
        /// whenever the swap succeeds. IsSwappingNow_Test is true for the whole run and is cleared
        /// whether or not the swap succeeds.
        /// </summary>
        public IEnumerator SwapSamuraiActor_Test(int index, int target = 4)
        {
            IsSwappingNow_Test = true;

            // The loader places the new actor on the Action3D layer; the call further down passes
            // scale 1f and the asset cache for reuse.
            var samuraiLoader = new cSamuraiResourceLoader(this, eLayer.Action3D);
            cFieldAssetCache cache = cFieldAssetCache.get();
            ArrayList corList = new ArrayList();
            cAssetBundle shadow_ab = null;
            cAssetBundle active_ab = null;
            // The shadow bundle comes from the field asset cache when it is filled; otherwise it
            // is loaded here and its loading coroutine is queued in corList to be run together
            // with the active-marker load below.
            if (cache != null && (cache.Cached))
            {
                shadow_ab = cache.getAssetBundle(cFieldAssetCache.eCache.Shadow);
            }
            else
            {
                shadow_ab = ResourceManager.Load("Actor/Public/shadow/shadow");
                cCoroutine.Pool(cCoroutine.IsLoading(shadow_ab), corList);
            }
            // ユニットの予約
            if (ParamManager.Player.Deck.swapReservedSamurai(index,target))
            {
                // After a successful swap, getSamurai(index) returns the samurai now placed in the
                // slot, and baseSamurai is the one now in target.
                cSamurai samurai = ParamManager.Player.Deck.getSamurai(index);
                cSamurai baseSamurai = ParamManager.Player.Deck.getSamurai(target);
                // If both ID and default-resolved weapon match, the current actor already looks
                // right, so only the UI parameters are updated below.
                if (samurai.Data.ID != baseSamurai.Data.ID || samurai.WeaponWithDefault != baseSamurai.WeaponWithDefault)
                {
                    active_ab = ResourceManager.Load("Actor/Public/Active/Active");
                    cCoroutine.Pool(cCoroutine.IsLoading(active_ab), corList);
                    // Runs every queued load each frame until cCoroutine.Run reports nothing left;
                    // the shadow and active bundles must both be ready before createShadow and
                    // createTarget use them.
                    while (cCoroutine.Run(corList, 50))
                    {
                        yield return null;
                    }

                    // The old actor object is destroyed before the new one is loaded, so the slot
                    // has no visible actor while the load runs.
                    Object.Destroy(m_BattleDemo.Samurai[index].Object);

                    // Outside high-spec mode the cache reloads this slot's samurai assets before
                    // the loader reads from the cache.
                    if (cache != null && cGameManager.GetInstance().HighSpecMode == false)
                    {
                        yield return cGameManager.StartCoroutine(cache.reloadSamurai(index));
                    }

                    yield return cGameManager.StartCoroutine(samuraiLoader.Load(samurai, index, cache ,1f));

                    // The loader only exposes the actor it built last, so it is read right after
                    // Load finishes.
                    var actor = samuraiLoader.getLastLoadSamuraiActor();
                    actor.createShadow(shadow_ab);
                    actor.createTarget(active_ab);
                    actor.InterceptDemoName = "SamuraiInterceptHit001";

                    // Both bundles are unloaded with false, which in Unity keeps the objects
                    // already created from them (the shadow and target just attached).
                    shadow_ab.Unload(false);
                    active_ab.Unload(false);

                    // Binds the new actor to the slot's battle point so it stands in the formation
                    // position of index.
                    AttachBattlePointSamuraiActor(actor, samurai, index);
                }

                m_UIMain.UpdateUnitParam(index, samurai);
            }
            IsSwappingNow_Test = false;
        }

        /// <summary>
        /// Main coroutine of the scene. Tower progress is saved to local storage first, but only
        /// when a tower battle is open. Then it waits for ExecWait and for the UI, sets up the
        /// first battle's UI, runs the battle or waves, and switches scenes.
        /// </summary>
        public override IEnumerator Exec()
        {
            if (m_isTower && ParamManager.Tower.IsOpened)
            {
                ParamManager.Tower.SaveLocalStrage(true, true);
            }

            // ExecWait is set outside this method; nothing below starts until it turns true.
            while (!ExecWait)
            {
                yield return null;
            }

            // Paired with setSleepByMode(false) after the battles end, so the sleep setting chosen
            // by mode applies only while the battle runs.
            setSleepByMode(true);

	        // m_UIMain may still be null or half built here, and the option setters and Show below
	        // use it.
	        while ( m_UIMain == null || (m_UIMain.IsInitialize == false) ){
	            yield return null;
	        }

            setFFModeFromOptionSetting();
            setAutoModeFromOptionSetting();
            setCommandModeFromOptionSetting();

            m_UIMain.Show(0.0f);

            // Each slot may be empty; only existing samurai actors get BattleInit before their
            // default positions are reset.
            foreach(var actor in m_BattleDemo.Samurai)
            {
                if (actor != null)
                {
                    actor.BattleInit();
                }
            }
            BattlePoint.resetDefaultPositionPlayer();

            // Order, status and enemy panels are only filled in Standard mode; other modes skip
            // straight to hiding the enemy status.
            if ( m_Mode == eMode.Standard ){
                // 侍の情報
                //   戦闘中は固定なので”最初の一回だけ”設定してよろしい
                for ( int i = 0; i < Constants.DECK_MAX_MAIN; i++ ){
                    // A slot is set up only when it has a 3D actor; the deck samurai for the same
                    // index supplies element and battle status.
                    if ( m_BattleDemo.Samurai[i] != null ) {
                        cSamurai samurai = m_Player.Deck.getSamurai( i );

                        // 表示オーダーアイテム
                        cPrefabControllerBattleUIOrderItem order = m_UIMain.GetSamuraiOrder( i );
                        cPrefabControllerBattleUIOrderItem teamOrder = m_UIMain.GetSamuraiTeamOrder( i );

			            order.UpdateSamurai( false,false );
			            // Samurai take orders 0 and up by slot index; enemies below take i +
			            // c_SamuraiMax, so enemy order items always sort after all samurai slots
			            // (enemy 0 gets c_SamuraiMax).
			            order.Order = i;
                        order.SetElement( samurai.Element );

                        teamOrder.UpdateSamurai( false,false );
                        teamOrder.Order = i;
                        teamOrder.SetElement( samurai.Element );
                        teamOrder.Show(0.0f);

                        // ステータス表示
                        cPrefabControllerBattleUIStatusItem status = m_UIMain.GetSamuraiStatusItem( i );
                        status.SetBattleStatusList( samurai.BattleStatus );
                    }
                }
                // 敵の情報
                //   戦闘中は変更する可能性があるのでここで設定しない
                //   下のUIのセットだけしておく
                for ( int i = 0; i < Constants.ENEMY_MAX; i++ ){
                    // An enemy slot is filled only when it has an actor; HP, name, level and
                    // status come from m_BattleCalc.Enemy for the same index, and the panel
                    // follows the actor's center node.
                    if ( m_BattleDemo.Enemy[i] != null ) {
					    cPrefabControllerBattleUIEnemyStatus enemyStatus = m_UIMain.GetEnemyStatus( i );
                        enemyStatus.Target = m_BattleDemo.Enemy[i].getCenterNode();
					    cEnemy enemy = m_BattleCalc.Enemy[i];
					    enemyStatus.SetHP( enemy.HP,enemy.HPMax );
                        enemyStatus.SetDown( enemy );
                        enemyStatus.SetElement( enemy.Element );
					    enemyStatus.SetName( enemy.Name );
                        enemyStatus.SetLevel( enemy.Level );
					    enemyStatus.Show(0.0f);
                        enemyStatus.SetEnemyStatus( enemy );

                        cPrefabControllerBattleUIOrderItem order = m_UIMain.GetEnemyOrder( i );
			            order.SetEnemy( enemy, i );
			            order.Order = i+Constants.c_SamuraiMax;
                        order.SetElement( enemy.Element );

                        // ステータス表示
                        cPrefabControllerBattleUIStatusItem status = m_UIMain.GetEnemyStatusItem( i );
                        status.SetBattleStatusList( enemy.BattleStatus );
                    }
                }

                // 侍オブジェクトの初期化
                m_BattleCalc.initActorCursor();

	            // 	順番・カーソル初期化
	            m_UIMain.ShowOrderCursor( true );
	        }
            // Enemy status panels are filled above but stay hidden at this point.
            DisplayEnemyStatus(false);
	        
            // ユーザーがスキップ可能な要素の完了を待つ

            while(!m_UIMain.isInitializeMemberChange())
            {
                yield return null;
            }

            // IsFirstShowWait lets the first-show elements finish, or be skipped by the user,
            // before combat starts.
            while(IsFirstShowWait())
            {
                yield return null;
            }

            //  戦闘開始 
            if ( m_isWave ){
                // One pass per remaining wave, starting at m_WaveCount-1. Example: m_WaveCount 1
                // and m_WaveEnemyCount 3 give i = 0, 1, 2. The loop moves on only after a win on a
                // wave that is not the last and when Exec_WaveDummyField sets m_WaveEncount; any
                // other outcome ends the loop.
                for ( int i = m_WaveCount -1; i < m_WaveEnemyCount; i ++ ){
                    yield return Exec_One();
                    if (m_isTower)
                    {
                        // In tower battles the tower result runs before the normal result, so a
                        // won wave with a next floor gets m_WaveEncount from the tower.
                        yield return Exec_TowerResult();
                    }
                    yield return Exec_OneResult();
                    // Exec_WaveClose nulls the battle calculators, so any step after it that reads
                    // m_BattleCalc needs Exec_WaveSetup to have rebuilt the battle objects first.
                    yield return Exec_WaveClose();
                    if ( i < m_WaveEnemyCount-1 && m_ResultStatus == eBattleResult.Win )
                    {
                        // For tower battles m_FieldData is not used here; in a non-field battle
                        // Exec_WaveDummyField sets m_WaveEncount from the local wave count. That
                        // overwrites the value Exec_TowerResult stored.
                        yield return Exec_WaveDummyField();
                        if ( m_WaveEncount )
                        {
                            yield return Exec_WaveSetup();
                        }
                        else
                        {
                            break;
                        }
                    }
                    else
                    {
                        break;
                    }
                }
            }
            else{
                yield return Exec_One();
                yield return Exec_OneResult();
            }

            // 侍・敵の参照を切る
            yield return Exec_ReleaseResources(false);

            setSleepByMode(false);

            // モードによって帰るシーンは違うからここで分岐する
            if ( m_Mode != eMode.PVPStandard )
            {
                // On a loss, field and quest state are cleared and the player goes home (or to
                // TowerMain for the tower). Multiplayer instead logs out of the multi server and
                // clears its local storage with true.
                if ( m_ResultStatus == eBattleResult.Lose )
                {
                    string nextSceneName = string.Empty;
                    // シーン戻る
                    bool DlcUpdate = false;
                    if (m_Mode != eMode.Multi)
                    {
                        cFieldData.DeleteLocalStrage();
                        // enddungeonのAPI
                        if ( m_FieldData != null )
                        {
                            // endQuest reports the loss with 0 as its third argument; its callback
                            // flags a DLC update. The Kunoichi sync then runs only after endQuest
                            // is done.
                            var server = GameManager.ParamManager.GameServer;
                            yield return cGameManager.StartCoroutine( server.endQuest( m_FieldData,eResultStatus.Lose,0, (x) => {
                                DlcUpdate = x;
                            }) );
                            yield return cGameManager.StartCoroutine(server.syncKunoichi( m_Player.Kunoichi ));
                        }
                        // The player is sent back to the home phase and the borrowed friend
                        // samurai and quest sequence are dropped, because the quest is over.
                        m_Player.GamePhase = ePlayerGamePhase.Home;
                        m_Player.Deck.clearFriendSamurai();
                        m_Player.QuestFriend = null;
                        GameManager.ParamManager.clearQuestSequence();
                        // Both field asset caches are released because a lost quest never returns
                        // to the field.
                        cFieldAssetCache.release();
                        cFieldAssetCacheFromHome.release();

                        nextSceneName = (m_isTower == false)? ParamManager.QuestTable.getHomeScene() : "TowerMain";
                    }
                    else
                    {
                        nextSceneName = ParamManager.QuestTable.getHomeScene();
                        //マルチ処理
                        LogoutMultiBattleServer();
                        cFieldData.DeleteLocalStrage(true);

                        m_Player.GamePhase = ePlayerGamePhase.Home;
                        GameManager.ParamManager.clearQuestSequence();
                        cFieldAssetCache.release();
                        cFieldAssetCacheFromHome.release();
                    }
                    // The tower deck is reset on both loss paths, multi and non-multi.
                    if (m_isTower)
                    {
                        m_GameParamManager.Player.resetTowerDeck();
                    }
                    // When endQuest reported a DLC version change, an error dialog is shown and
                    // the game is aborted instead of changing scene.
                    if(DlcUpdate == true){
                        var errorhandler = new cApiErrorHandler(cApiErrorHandler.eErrorCode.DLCVersion, false);
                        yield return cGameManager.StartCoroutine(errorhandler.ErrorDialog());
                        cGameManager.Abort();
                        yield break;
                    }
                    SoundManager.StopBGM();
                    SceneManager.NextScene( nextSceneName );
                }
                else
                {
                    // Called on the non-loss path in every mode except PVP.
                    LogoutMultiBattleServer();

                    // Otherwise control goes back to the scene that opened the battle. Only
                    // FieldMain and FieldWaveMain are loaded additively with caches kept, because
                    // the field assets will be used again.
                    string nextSceneName = SceneManager.PreviousSceneName;
                    eSceneMode nextSceneMode = eSceneMode.Single;
                    if (nextSceneName != "FieldMain" && nextSceneName != "FieldWaveMain")
                    {
                        // フィールドから来たのではない場合はキャッシュしない
                        cFieldAssetCache.release();
                        cFieldAssetCacheFromHome.release();
                    }
                    else
                    {
                        nextSceneMode = eSceneMode.Additive;
                    }

                    // Tower battles always go to FieldResult and add "Tower=1" to the scene
                    // parameters. The scene mode chosen above stays as it was.
                    if (m_isTower)
                    {
                        m_GameParamManager.Player.resetTowerDeck();
                        nextSceneName = "FieldResult";
                        m_SceneParamaters.Add("Tower=1");
                    }

                    SoundManager.StopBGM();
                    SceneManager.NextScene(nextSceneName, nextSceneMode, m_SceneParamaters.ToArray());
                }
            }
            else
            {
                // PVP battles release the preloaded PVP demo settings from the field cache, if it
                // exists, and return to PVPMain in result mode.
                cFieldAssetCache fieldCache = cFieldAssetCache.get();
                if ( fieldCache != null )
                {
                    RleaseBattleDemoCommonSettingsPreLoad_EntryPvp( fieldCache );
                }

                string nextSceneName = "PVPMain?Mode=Result";
                SoundManager.StopBGM();
                SceneManager.NextScene(nextSceneName);
            }
        }

        /// <summary>
        /// Records a tower floor result. On a win with a next wave, it saves or deletes local
        /// storage and returns without ending the tower. Otherwise it clears local storage and
        /// fires the retire or end API. That call is started and not waited for.
        /// </summary>
        IEnumerator Exec_TowerResult()
        {
            if (!m_isTower)
            {
                yield break;
            }

            var win = m_ResultStatus == eBattleResult.Win;
            var tower = ParamManager.Tower;
            if (win)
            {
                // A win cancels any retire request, so the end path below calls endTower(true) and
                // not retireTower.
                m_Retire = false;
                tower.ClearEnemyDamage();
                
                // NextWave moves the tower forward and reports whether another wave follows; Exec
                // reads m_WaveEncount to decide on wave setup.
                m_WaveEncount = GameManager.ParamManager.Tower.NextWave();

                // 次があるなら処理終了
                if (m_WaveEncount)
                {
                    if (tower.IsOpened)
                    {
                        tower.SaveLocalStrage(true, true);
                    }
                    else
                    {
                        tower.DeleteLocalStrage();
                    }
                    yield break;
                }
            }
            else
            {
                // On a loss, a retire reloads the tower members' saved HP and MP. A plain defeat
                // saves each enemy's damage and MP so the tower can use them later.
                if (m_Retire)
                {
                    ParamManager.Player.TowerMember.LoadHPMP();
                }
                else
                {
                    SaveTowerEnemyDamage();
                }
            }

            // 終了
            tower.DeleteLocalStrage();
            var server = GameManager.ParamManager.GameServer;
            if ( true == m_Retire ){
                cGameManager.StartCoroutine(server.retireTower(tower.ID));
            }else{
                cGameManager.StartCoroutine(server.endTower(win));
            }
        }
        /// <summary>
        /// Stores, for each enemy slot, damage taken as HPMax minus HP and current CP as MP.
        /// Example: HPMax 1000 and HP 250 store damage 750. An empty slot stores int.MaxValue
        /// damage and 0 MP.
        /// </summary>
        private void SaveTowerEnemyDamage ()
        {
            var tower = ParamManager.Tower;
            for (int i = 0; i < Constants.ENEMY_MAX; ++i)
            {
                var enemy = m_BattleCalc.Enemy[i];
                int damage = (enemy != null) ? enemy.HPMax - enemy.HP : int.MaxValue;
                tower.SaveEnemyDamage(i, damage);
                tower.SaveEnemyMP(i, (enemy != null) ? enemy.CP : 0);
            }
        }

        /// <summary>
        /// Runs one battle: in non-multi field battles it calls the start API and saves the
        /// encounter first, then runs the main loop until the battle ends.
        /// </summary>
        IEnumerator Exec_One()
        {
            // クエスト開始API
            if (m_Mode != eMode.Multi && m_FieldData != null)
            {
                // getEncountEnemyID picks the encounter sent to startBattle; the encounter is
                // saved right after the start call returns, so local data exists if the battle is
                // interrupted.
                var server = GameManager.ParamManager.GameServer;

                int id = m_FieldData.getEncountEnemyID();

                // クエスト開始
                yield return server.startBattle(m_BattleInfo, id);// 対象IDはクリティカルしたフィールドが帰ってくる
                // クエストデータ保存
                m_FieldData.SaveEncount(true, false, m_BattleInfo);// 成功、失敗は後で・・・
            }
            // The state is reset to Initialize for each wave, so the main loop starts every battle
            // from its initial state.
            m_MainState = eMainState.Initialize;

            // メインループ
            yield return Exec_MainLoop();

            // 処理を抜けたということは終了
            m_UIMain.HideAutoMsg();

            // オーダー表示を切っておく
            if ( m_Mode == eMode.Standard && m_isWave ) {
                // In Standard wave battles the order, command, target and enemy UI are hidden
                // between waves.
                m_UIMain.ShowTeamOrder( false );
                m_UIMain.ShowCommand( false , false);
                m_UIMain.HideTarget( m_BattleDemo );
                DisplayEnemyStatus( false );
            }
        }

        /// <summary>
        /// Handles the end of one battle. It reports Standard quest results, plays the win, lose or
        /// escape demos, runs the result screen on a win, fades out on a non-win, and releases the
        /// battle demo.
        /// </summary>
        IEnumerator Exec_OneResult()
        {
            bool win = false;

            // まず負荷軽減モードを解除する
            nonApplyFFMode();

            // Fullscreen touch is turned off so taps during the result sequence don't reach the
            // battle UI.
            m_UIMain.SetEnabledTouchFullscreen(false);

            if ( m_Mode == eMode.Standard ){
                // win is only set inside these mode branches; PVP and Standard take it from
                // m_ResultStatus, and it stays false on any other result.
                win = m_ResultStatus == eBattleResult.Win;
                bool escape = m_ResultStatus == eBattleResult.Escape;

                var server = GameManager.ParamManager.GameServer;

                // クエストのデータやりとり
                if ( m_BattleInfo != null )
                {
                    // Field data is updated only when there is both battle info and field data. A
                    // win clears the enemy party, dead samurai are flagged, and the turn count is
                    // added to the field's total before the encounter is saved as finished.
                    if ( m_FieldData != null )
                    {
                        if ( win == true )
                        {
                            m_FieldData.winEnemyParty();
                        }
                        if (m_BattleCalc.PointQuest != null)
                        {
                            m_BattleCalc.PointQuest.AddTurn(m_BattleCalc.Turn);
                            m_BattleCalc.PointQuest.FinishWave(m_Player.Deck);
                        }
                        if (m_Player.Deck.checkDead() == true)
                        {
                            m_FieldData.SamuraiDead = true;
                        }
                        m_FieldData.BattleTurnTotal += m_BattleCalc.Turn;

                        m_FieldData.SaveEncount( false ,win ,null);

                        // endBattle is started without waiting, so its network call runs during
                        // the demos; later code waits on isProcessing_endBattle before the result
                        // or game-over screen.
                        Debug.LogInfo(string.Format("BonusRate = {0}", m_BattleCalc.BonusRate));
                        // battleAPIにまとめました
                        cGameManager.StartCoroutine( server.endBattle( m_BattleInfo ,win , escape ,m_BattleCalc.BonusRate ) );
                    }
                }


                if (m_ResultStatus == eBattleResult.Lose)
                {
                    // フィールド APIの終了を待つ
                    if (m_FieldData != null)
                    {
                        // Field and tower battles both wait for endBattle to finish here; other
                        // losses go straight on to the weapon-break notice.
                        while (server.isProcessing_endBattle)
                        {
                            yield return null;
                        }
                    }
                    else if (m_isTower)  // tower APIの終了を待つ
                    {
                        while (server.isProcessing_endBattle)
                        {
                            yield return null;
                        }
                    }

                    // 武器の破壊APIの終了を待つ
                    yield return cGameManager.StartCoroutine(notifyWeaponBroken());

                    // BGMを止めます
                    SoundManager.StopBGM();

                    // 敗北ダイアログ表示
                    yield return cGameManager.StartCoroutine(m_UIMain.ShowGameOver());
                    // コンティニュー
                    if (m_UIContinue != null)
                    {
                        // The continue UI is destroyed with true and the field is nulled so later
                        // code sees no continue screen.
                        m_UIContinue.Destroy(true);
                        m_UIContinue = null;
                    }
                }
            }
            else
            {
                win = m_ResultStatus == eBattleResult.Win;

                // Non-Standard modes only finish the chat state here; their quest results are not
                // reported from this method.
                if (m_UIMain.ChatManager != null)
                {
                    // おしゃべりステート終了
                    yield return cGameManager.StartCoroutine(m_UIMain.ChatManager.ExecFinish());
                }
            }

            // バトル終了時にBGMを止める
            if (isPlayableResultWin()) { SoundManager.StopBGM(); }

            // モードによっては演出を無視と処理の終了をする
            if ( m_Mode != eMode.PVPStandard )
            {
                // Battle status is cleared for every mode except PVP before the result demos play.
                m_BattleCalc.clearStatus();

			    // 敵・侍の全滅
                switch ( m_ResultStatus )
                {
                    // The win path plays a victory demo only when isPlayableResultWin allows it;
                    // otherwise a wave battle plays a short intermission demo.
                    case eBattleResult.Win:
                    // 勝利
                    // 演出
                    // Bgm再生

                    if (isPlayableResultWin())
                    {
                            // フェード
                            if (!m_AllAttackFinish)
                            {
                                // Fades to half-transparent white over 0.1 seconds to hide the
                                // snap back to idle poses; skipped when m_AllAttackFinish is set.
                                GenericUI.SetFadeProperty(new Color(1f, 1f, 1f, 0f), new Color(1f, 1f, 1f, 0.5f), 0.1f);
                                GenericUI.FadeOut(0);
                                while (GenericUI.IsFadePlaying)
                                {
                                    yield return null;
                                }
                            }
                            
                            // 待機状態にする 手に持っている武器がなくなる
                            for(int i = 0; i < Constants.c_SamuraiMax; i++){
                                m_BattleDemo.resetToIdle(i);
                            }

                            // 戦闘終了
                            if (m_Mode != eMode.Multi)
                            {
                                if (!m_AllAttackFinish)
                                {
                                    showPlayerSideAll();
                                    m_BattleDemo.battleEndDemo(win, ParamManager.Player.Kunoichi.ID, m_LastSamurai);
                                    // 5割侍　残り5割くノ一
                                    if (Random.value < 0.5f)
                                    {
                                        // Random.value < 0.5 gives about even odds between a
                                        // samurai victory voice and a Kunoichi win voice.
                                        playSamuraiVoiceActor(Constants.SAMURAI_VOICE_VICTORY);
                                    }
                                    else
                                    {
                                        playKunoichiVoice(Constants.KUNOICHI_VOICE_WIN, eKunoichi.None);
                                    }
                                }
                            }
                            else
                            {
                                // Multiplayer plays its end demo as a coroutine and waits for it,
                                // unlike the non-multi demo, which is only started.
                                yield return cGameManager.StartCoroutine(playDemoEndBattleMulti_corroutine(win, ParamManager.Player.Kunoichi.ID));
                            }

                            // フェード
                            if (!m_AllAttackFinish)
                            {
                                GenericUI.FadeIn(0);
                                while (GenericUI.IsFadePlaying)
                                {
                                    yield return null;
                                }
                                GenericUI.SetFadeDefaultProperty();
                            }

                            // Finish_PreCreate removes battle UI before the result dialog preload
                            // starts; Finish then removes the rest afterward.
                            if (!m_AllAttackFinish)
                            {
                                // 戦闘用UIを消す
                                yield return cGameManager.StartCoroutine(m_UIMain.Finish_PreCreate(win));
                            }

                            // リザルトの初回ダイアログ表示部分の事前準備開始を要求する
                            m_BattleResult.StartPreloadFirstShowDialog(m_isWave,m_AllAttackFinish);

                            if (!m_AllAttackFinish)
                            {
                                // 戦闘用UIを消す
                                yield return cGameManager.StartCoroutine(m_UIMain.Finish(win));
                            }
                    }
                    else if (m_isWave)
                    {
							// applyFFMode and nonApplyFFMode wrap the intermission demo; the
							// do-while waits at least one frame before checking battleDemoIsEnd.
							applyFFMode();//この時のモードはFFで固定

                            m_BattleDemo.battleIntermissionDemo( ParamManager.Player.Kunoichi.ID, m_LastSamurai );
                            do
                            {
                                yield return null;
                            }
                            while(BattleDemo.battleDemoIsEnd() == false);
                            nonApplyFFMode();
                    }
                    break;

                    // 敗北
                    case eBattleResult.Lose:
                    // 演出
                    // 死亡アニメーション
                    if ( m_Mode == eMode.Multi ){
		                // Only multiplayer plays a lose demo here; a single-player loss already
		                // showed the game-over dialog above.
		                yield return cGameManager.StartCoroutine( loseDemo(true) );
                    }
                    break;

                    // 逃げる成功
                    case eBattleResult.Escape:
                    // 演出
                    // 全滅演出リセット
                    // ダウンリセット
                    // 戦闘のお辞儀をリセット
                    // ズームのリセット
                    // 逃げる演出再生

                    for(int i = 0; i < Constants.c_SamuraiMax; i++){
                        // Every samurai slot is reset to idle and freed from stun before the
                        // escape demo, so no down or stun pose shows during it.
                        m_BattleDemo.resetToIdle(i);
                        m_BattleDemo.resetStunSamurai(i);
                    }

                    if ( m_Mode != eMode.Multi ){
                        m_BattleDemo.battleEscapeDemo( ParamManager.Player.Kunoichi.ID );
                    }else
                    {
                        yield return cGameManager.StartCoroutine( playDemoEscapeMulti_corroutine( ParamManager.Player.Kunoichi.ID ) );
                    }
                    // Both escape paths wait here until the escape demo reports it has ended.
                    while(!m_BattleDemo.BattleEscape.IsEnd())
                    {
                        yield return null;
                    }
                    break;

                    case eBattleResult.None:
                    break;
                }

                // 逃げるの場合、暗転をマイナスしているのでここで戻す
                if(m_ResultStatus == eBattleResult.Escape)
                {
                    m_BattleDemo.battleDemoBattleEscapeEnd();
                }

                // 勝利の場合、リザルトへ
                if ( win == true )
                {
                    // Non-multi wins wait for endBattle before the result screen, so the result
                    // shows data the server has already accepted. The weapon-break notice is sent
                    // after it.
                    if ( m_Mode != eMode.Multi )
                    {
                        // 経験値の画面分割読み込み開始前の舞台消去
                        m_UIMain.ReleaseFinishResource();

                        // APIの終了を待つ
                        if ( m_FieldData != null )
                        {
                            var server = GameManager.ParamManager.GameServer;
                            while(server.isProcessing_endBattle)
                            {
                                yield return null;
                            }
                        }
                        else if (m_isTower) // tower APIの終了を待つ
                        {
                            var server = GameManager.ParamManager.GameServer;
                            while (server.isProcessing_endBattle)
                            {
                                yield return null;
                            }
                        }

                        // リザルト
                        yield return cGameManager.StartCoroutine( m_BattleResult.Execute( true, m_isWave, m_AllAttackFinish ) );

                        // 武器の破壊APIの終了を待つ
                        yield return cGameManager.StartCoroutine(notifyWeaponBroken());

                        // 戦闘終了でUIを消す
                        yield return cGameManager.StartCoroutine( m_UIMain.Finish() );
                    }else{
                        //リザルト終了後は暗転する
                        yield return cGameManager.StartCoroutine( m_BattleResult.Execute( false,m_isWave, m_AllAttackFinish ));

                        // In multiplayer the screen fades to black over 0.3 seconds once the
                        // result ends, and that fade is not waited on.
                        GenericUI.SetFadeProperty( new Color(0f, 0f, 0f, 0f),Color.black, 0.3f);
                        GenericUI.FadeOut(0);
                    }

                }
                else if (m_ResultStatus != eBattleResult.Lose)
                {
                    // 負け又は逃げるの場合、武器の破壊が発生していたら終了待ち
                    yield return cGameManager.StartCoroutine(notifyWeaponBroken());
                }
            }

            // The result bundles are released for every mode, PVP included.
            m_BattleResult.ReleaseAssetBundle();
            if ( m_Mode != eMode.PVPStandard )
            {
                if ( win == false )
                {
                    // フェードアウト
                    GenericUI.SetFadeDefaultProperty();
                    // Escape gets a 0.6 second fade and a loss gets 1.8 seconds, the same ratio
                    // the inline comment notes for game over.
                    GenericUI.SetFadeDuration( (m_ResultStatus != eBattleResult.Lose)? 0.6f : 1.8f ); // ゲームオーバーの場合はフェードを遅く
                    GenericUI.FadeOut(0);
                    while ( GenericUI.IsFadePlaying ) { yield return null; }
                    GenericUI.SetFadeDefaultProperty();

                    m_UIMain.ReleaseGameOverResource();
                }
            }
			// Cut-in coroutines are stopped and waited for before the attack-finish objects and
			// the battle demo are released.
			yield return cGameManager.StartCoroutine(m_UIMain.DestroyAllAttackCutIn());//リザルトやゲームオーバー中にPlayerCutIn_Destroyコルーチン走らないように止める
            m_UIMain.DestroyAllAttackFinish();

            m_BattleDemo.Release();
            m_BattleDemo.ReleaseEnemyAll();
        }

        /// <summary>
        /// Clears the per-wave battle calculators and the demo so that Exec_WaveSetup can build
        /// fresh ones; it yields once so the release takes effect before setup.
        /// </summary>
        IEnumerator Exec_WaveClose()
        {
            m_BattleCalc = null;
            m_BattleCalcSamuraiSkill = null;
            m_BattleCalcEnemySkill = null;
            m_BattleDemo.Release();
            yield return null;
        }

        /// <summary>
        /// Rebuilds a wave. It recreates battle objects, loads tower or field data, switches BGM
        /// when needed, loads shadow, target and enemy assets, then resets surviving samurai and
        /// rebinds the enemy UI before the battle states are reset.
        /// </summary>
        IEnumerator Exec_WaveSetup()
        {
            InstantiateBattleObjects( true );
            if (m_isTower)
            {
                yield return cGameManager.StartCoroutine(LoadTowerData());
            }
            else
            {
                yield return cGameManager.StartCoroutine(LoadFieldData());
            }

            string BGMName = getBgmName();
            if ( BGMName != m_BGMName )
            {
                // 再生しているBGMを開放
                SoundManager.StopBGM();
                // The old cue sheet is released only when one was loaded; the new one must finish
                // loading before playBgm.
                if ( m_BGMName != null ) { SoundManager.ReleaseCueSheet( m_BGMName ); }
                m_BGMName = BGMName;
                yield return cGameManager.StartCoroutine(SoundManager.LoadCueSheet( m_BGMName ));
                // 再生
                // 親決めコルーチンに任せて止める
                playBgm(false);
            }

            // Shadow and target bundles are loaded first because Load_EnemyActorSolo needs the
            // shadow bundle to give new enemies shadows.
            var corList = new ArrayList();

            cFieldAssetCache cache = cFieldAssetCache.get();

            cAssetBundle shadow_ab = null;
            cAssetBundle target_ab = null;
            if ( cache != null && cache.Cached )
            {
                shadow_ab = cache.getAssetBundle(cFieldAssetCache.eCache.Shadow);
            }
            else
            {
                shadow_ab = ResourceManager.Load("Actor/Public/shadow/shadow");
                cCoroutine.Pool(cCoroutine.IsLoading(shadow_ab), corList);
            }
            target_ab = ResourceManager.Load("Actor/Public/Target/Target");
            cCoroutine.Pool(cCoroutine.IsLoading(target_ab), corList);

            while ( cCoroutine.Run(corList,50))
            {
                yield return null;
            }
            corList.Clear();

            // 敵のリソース
            cCoroutine.Pool(Load_EnemyActorSolo(shadow_ab, cache), corList);
            // Enemy actors and the enemy thumbnail atlas load in parallel through one coroutine
            // list.
            cCoroutine.Pool(m_UIMain.loadEnemyListThumbAtlas(m_BattleCalc.Enemy), corList);

            // 読み込み
            while ( cCoroutine.Run(corList,50))
            {
                yield return null;
            }

            shadow_ab.Unload(false);
            target_ab.Unload(false);

            // 味方の情報を更新
            for ( int i = 0; i < Constants.c_SamuraiMax; i++ )
            {
                // Empty and dead samurai slots are skipped; survivors are cleared of down state
                // and interrupts and set back to idle for the next wave.
                var samurai = m_BattleDemo.Samurai[i];
                if (samurai == null) { continue; }
                if (samurai.IsDead) { continue; }

                m_BattleDemo.resetDownSamurai(i);
                m_BattleDemo.resetSamuraiInterrupt(i);
                // 後　アクションに応じて戦闘中モーションに戻す
                m_BattleDemo.resetToIdle(i);
            }
            // 敵の情報を更新
            for ( int i = 0; i < Constants.ENEMY_MAX; i++ ){
				// Each enemy slot needs both an actor and battle data to be shown; if either is
				// missing, its status panel and status item are hidden and its order item is
				// cleared with null.
				cMbActorControllerCommonEnemy enemy_actor = m_BattleDemo.Enemy[i];
				cPrefabControllerBattleUIEnemyStatus enemyStatus = m_UIMain.GetEnemyStatus( i );
				cPrefabControllerBattleUIOrderItem order = m_UIMain.GetEnemyOrder( i );
				cPrefabControllerBattleUIStatusItem status = m_UIMain.GetEnemyStatusItem( i );

            	cEnemy enemy = m_BattleCalc.Enemy[i];
                if ( enemy_actor != null && enemy != null )
                {
                    enemyStatus.Target = enemy_actor.getCenterNode();
					enemyStatus.SetHP( enemy.HP,enemy.HPMax );
                    enemyStatus.SetDown( enemy );
				    enemyStatus.SetElement( enemy.Element );
				    enemyStatus.SetName( enemy.Name );
                    enemyStatus.SetLevel( enemy.Level );
					enemyStatus.Show(0.0f);
                    enemyStatus.SetEnemyStatus( enemy );

			        //状態異常データセット
			        order.SetEnemy( enemy, i );
			        order.Order = i+Constants.c_SamuraiMax;
                    order.SetElement( enemy.Element );

                    //3人攻撃に延期になったときHPを残量にする
                    order.UpdateHPMP(false,false);

                    // Status effects are rebound from the new enemy's battle status, so effects
                    // from the last wave don't stay in the panel.
                    status.SetBattleStatusList( enemy.BattleStatus );
                }
                else
                {
			        order.SetEnemy( null, i );
                    // 表示オーダーアイテム
                    enemyStatus.Hide(0.0f);
                    status.Hide(0.0f);
                }
            }
            
		    DisplayEnemyStatus( false );

		    // 残り回数を転送
		    m_UIMain.UpdateWave( m_WaveCount, m_WaveEnemyCount );

			// 侍オブジェクトの初期化
			m_BattleCalc.initActorCursor();

			// 	順番・カーソル初期化
			m_UIMain.ShowOrderCursor( true );

		    m_BattleResult.Initialize();

		    // Auto mode is restored from m_AutoBattleEnd, so the next wave keeps the auto setting
		    // the last wave ended with.
		    setAutoBattle( m_AutoBattleEnd );

			// Battle states and flags are reset before the turn array is built, so the new turn
			// order starts from a clean state.
			InitializeBattleStates();
			InitializeBattleFlags();

			m_BattleCalc.setActorTurnArray();
        }

        /// <summary>
        /// Decides whether another wave follows. Field battles run a throwaway cFieldWaveMain for
        /// one state step and ask it for an encounter. Without field data an encounter happens
        /// while m_WaveCount-1 &lt; m_WaveEnemyCount; for example 2 and 3 give 1 &lt; 3, so it is
        /// true.
        /// </summary>
        IEnumerator Exec_WaveDummyField()
        {
            if ( m_FieldData != null )
            {
                cFieldWaveMain waveField = new cFieldWaveMain( this );
                // 次のWaveをセットアップして
                // エンカウント演出
                waveField.NextState( null );
                // エンカウントチェック
                m_WaveEncount = waveField.checkEncount();

                // 捨てます
                waveField = null;
            }
            else
            {
                // ローカルで指定したMAXより小さかったらエンカウントさせる
                m_WaveEncount = (m_WaveCount-1 < m_WaveEnemyCount);
            }
            // Yields once so the caller's loop resumes on the next frame.
            yield return null;
        }

        /// <summary>
        /// Runs the two battle pipelines side by side from one shared list; the battle ends when
        /// cCoroutine.Run reports nothing left.
        /// </summary>
        IEnumerator Exec_MainLoop()
        {
            // The shared list is cleared first so pipelines from an earlier wave are not run
            // again.
            m_Exec_MainLoop_corList.Clear();
            // パイプラインコルーチン
            cCoroutine.Pool( Exec_Pipeline01(),m_Exec_MainLoop_corList );
            cCoroutine.Pool( Exec_Pipeline02(),m_Exec_MainLoop_corList );
            while ( cCoroutine.Run(m_Exec_MainLoop_corList,50) ) { yield return null; }
        }
    }
}
