/*
 * Drives the player's side of a battle turn. A command state machine, advanced one step per call,
 * reads the selected command, shows why it cannot be used, marks eligible targets and weak or
 * resisting enemies, and, once a target is confirmed, pays the cost and hands the target index to
 * the battle calculator. Around it sit cost checks and payments for samurai and kunoichi commands,
 * toggles for enemy status panels and player-side visibility, and the sync of auto-battle and
 * fast-forward from UI buttons. It also runs the continue and party-menu flows, a shared wait
 * timer, and the preloading and gaze setup for the all-attack cut-in. Most state lives in shared
 * fields such as m_CommandSelectState, m_BattleCalc and m_UIMain, so the step-wise methods rely on
 * being called repeatedly, once per frame, as their Time.deltaTime use shows.
 */
namespace Samurai.App.Battle
{
    using System;
    using UnityEngine;
    using Debug = Samurai.Debug;
    using System.Collections;
    using cPrefabControllerCommonUIQuestMenu = Samurai.App.Common.cPrefabControllerCommonUIQuestMenu;
    using cPrefabControllerCommonUIContinue = Samurai.App.Common.cPrefabControllerCommonUIContinue;
    using cMbBattlePointNode = Samurai.ThreeD.cMbBattlePointNode;
    using cSamurai = Samurai.App.Common.cSamurai;
    using cKunoichi = Samurai.App.Common.cKunoichi;
    using cActionCommonData = Samurai.App.Common.cActionCommonData;
    using cKunoichiCommandData = Samurai.App.Common.cKunoichiCommandData;
    using cBattleActor = Samurai.App.Common.cBattleActor;
    using cCommandActionData = Samurai.App.Common.cCommandActionData;
    using eBattleWeakType = Samurai.App.Common.eBattleWeakType;
    using eCommandCostType = Samurai.App.Common.eCommandCostType;
    using eAttackRange = Samurai.App.Common.eAttackRange;
    using eAttackType = Samurai.App.Common.eAttackType;
    using cMultiplayBattleController = Samurai.Network.cMultiplayBattleController;

    /// <summary>
    /// バトルのシーンコントローラクラスです。
    /// </summary>
    public partial class cSceneControllerBattleMain : aSceneController
    {
        /// <summary>
        /// オールアタック終了カットインを表示するかどうかをチェックする
        /// </summary>
        private void checkAllAttackFinishCutIn()
        {
            // オールアタック終了フラグが経ち、カットインオーダーが経ち、かつ、カットインを表示していない場合。
            if (m_AllAttackFinish && m_BattlePoint.AllAttackFinishCutIn && !m_ShowAllAttackFinishCutIn)
            {
                // Runs once per finish: setting m_ShowAllAttackFinishCutIn and clearing the battle
                // point's order flag makes the condition above false on later calls, so the BGM is
                // stopped only the first time all three flags line up.
                SoundManager.StopBGM();
                m_ShowAllAttackFinishCutIn = true;
                m_BattlePoint.AllAttackFinishCutIn = false;
            }
        }

        /// <summary>
        /// コンティニュー表示などを含めた更新を行うかどうかを戻り値に返す
        /// </summary>
        /// <returns></returns>
        private eUpdateContinueReturn UpdateContinue()
        {
            // No-continue and tower battles skip the continue dialog entirely and are recorded as
            // a loss before giving up.
            if (m_NoContinue || m_isTower)
            {
                this.m_ResultStatus = Samurai.App.Field.eBattleResult.Lose;
                return eUpdateContinueReturn.GiveUp;
            }

            // A retire gives up without touching m_ResultStatus here; CheckParty sets Lose at the
            // same time it sets m_Retire.
            if (m_Retire)
            {
                return eUpdateContinueReturn.GiveUp;
            }

            // The continue dialog is created lazily on the first call; create and execute are both
            // started in the same frame without waiting on each other, and this call reports
            // Execute so the caller keeps polling.
            if (m_UIContinue == null)
            {
                m_UIContinue = new cPrefabControllerCommonUIContinue(this, m_isTower);

                cGameManager.StartCoroutine(m_UIContinue.create());
                cGameManager.StartCoroutine(m_UIContinue.execute());
                return eUpdateContinueReturn.Execute;
            }
            else
            if (m_UIContinue.IsExecuting)
            {
                // While the dialog is still open every call returns Execute; only after
                // IsExecuting turns false is the player's choice read.
                return eUpdateContinueReturn.Execute;
            }

            // m_UIContinue is not cleared here, so once the dialog has finished, every later call
            // returns the same Continue or GiveUp answer from this stored result.
            var result = m_UIContinue.Result;

            if (result)
            {
                return eUpdateContinueReturn.Continue;
            }
            else
            {
                // Declining to continue counts as a loss, just like the no-continue and tower
                // paths.
                this.m_ResultStatus = Samurai.App.Field.eBattleResult.Lose;
                return eUpdateContinueReturn.GiveUp;
            }
        }

        /// <summary>
        /// 指定秒数が経過するまで待つ。
        /// </summary>
        /// <param name="sec">待ち時間（秒）。</param>
        /// <returns>待機中ならtrue。</returns>
        private bool wait(float sec = 1.0f)
        {
            // m_Time is a single shared accumulator, so only one wait may be in progress at a
            // time; interleaving two waits with different sec values would mix their elapsed time.
            m_Time += Time.deltaTime;
            // Returns true (still waiting) until the accumulated time reaches sec, then resets to
            // zero so the next wait starts fresh; e.g. at a steady 0.02 s per frame, wait(1.0f)
            // returns false on about the 50th call, float rounding aside.
            if (m_Time >= sec)
            {
                m_Time = 0.0f;
                return false;
            }

            return true;
        }

        /// <summary>
        /// マルチバトルサーバーからログアウトする。
        /// </summary>
        private void LogoutMultiBattleServer()
        {
            // Logout is sent before Destroy, and nothing happens when no multiplayer controller
            // instance exists.
            if (cMultiplayBattleController.GetInstance() != null)
            {
                cMultiplayBattleController.GetInstance().logout();
                cMultiplayBattleController.GetInstance().Destroy();
            }
        }

        /// <summary>
        /// 勝利リザルトを再生できるかどうか
        /// </summary>
        /// <returns></returns>
        private bool isPlayableResultWin()
        {
            // Outside wave battles the win result is always playable; in a wave battle it waits
            // until m_WaveCount reaches m_WaveEnemyCount, e.g. with 3 waves a count of 2 gives
            // false and 3 gives true.
            return !m_isWave || m_WaveCount >= m_WaveEnemyCount;
        }

        /// <summary>
        /// キャラクターを全員元の位置に戻す。
        /// </summary>
        /// <param name="showReset">位置を戻すための演出を入れるかフラグ。</param>
        public void ResetActorPositionAll(bool showReset = true)
        {
            // Forwards to the battle demo; resetBattlePointPosition below calls this with the
            // default showReset of true.
            m_BattleDemo.ResetActorPositionAll(showReset);
        }

        /// <summary>
        /// くのいち攻撃演出を中断して終了する。
        /// </summary>
        public void KunoichiAttackInstructionEnd()
        {
            m_BattleDemo.KunoichiAttackInstructionEnd();
        }

        /// <summary>
        /// 中断できるデモを中断する
        /// </summary>
        public void InterruptDemoPlay(string demoName, eInterruptBattleDemoPlayMode mode)
        {
            this.m_BattleDemo.InterruptDemoPlay(demoName, mode);
        }

        /// <summary>
        /// ステータスの表示切り替え
        /// </summary>
        private void DisplayStatus(bool flag)
        {
            // Only the enemy panels are switched here; nothing on the player side is touched.
            DisplayEnemyStatus(flag);
        }

        /// <summary>
        /// ステータスの表示切り替え
        /// </summary>
        private void DisplayEnemyStatus(bool flag)
        {
            // Each of the ENEMY_MAX slots is handled: a slot with a 3D enemy gets its panel shown
            // or hidden by the rules below, and a slot without one always has its panel hidden.
            for (int i = 0; i < Constants.ENEMY_MAX; ++i)
            {
                if (m_BattleDemo.Enemy[i] != null)
                {
                    cPrefabControllerBattleUIEnemyStatus enemyStatus = m_UIMain.GetEnemyStatus(i);

                    // The panel follows the calculator's enemy, not the 3D object, so a slot whose
                    // model still exists but whose enemy data is null or dead stays hidden even
                    // when flag is true.
                    cEnemy enemy = m_BattleCalc.Enemy[i];
                    if (enemy == null)
                    {
                        enemyStatus.Hide(0.0f);
                        continue;
                    }

                    if (enemy.IsDead)
                    {
                        // 死んでる敵には表示しない.
                        enemyStatus.Hide(0.0f);
                        continue;
                    }

                    if (flag)
                    {
                        // Panels are shown instantly (0 seconds); the status icon is then hidden
                        // again when the enemy has no battle status to display, so showing never
                        // leaves an empty icon.
                        enemyStatus.Show(0.0f);

                        // 表示状態異常がなければ自身のアイコンを表示しない
                        if (!enemyStatus.ExistEnemyBattleStatus())
                        {
                            enemyStatus.HideBattleStatusIcon();
                        }
                    }
                    else
                    {
                        enemyStatus.Hide(0.0f);
                    }
                }
                else
                {
                    // Unlike the branch above, this path checks the panel for null before hiding
                    // it.
                    cPrefabControllerBattleUIEnemyStatus enemyStatus = m_UIMain.GetEnemyStatus(i);
                    if (enemyStatus != null) enemyStatus.Hide(0.0f);
                }
            }
        }

        /// <summary>
        /// ステータスゲージが動作中かどうか
        /// </summary>
        /// <returns></returns>
        private bool isPlayingGauge()
        {
            for (int i = 0; i < Constants.ENEMY_MAX; ++i)
            {
                // Slots without a 3D enemy are skipped; the first panel whose gauge is still
                // animating makes the result true, and false means every present enemy's gauge has
                // settled.
                if (m_BattleDemo.Enemy[i] == null) continue;
                cPrefabControllerBattleUIEnemyStatus enemyStatus = m_UIMain.GetEnemyStatus(i);
                if (enemyStatus.isPlayingGauge()) return true;
            }

            return false;
        }

        /// <summary>
        /// シーン開始時に表示を待つ
        /// </summary>
        /// <returns></returns>
        protected override bool IsFirstShowWait() { return false; }

        /// <summary>
        /// シーン終了時に表示を待つ
        /// </summary>
        /// <returns></returns>
        protected override bool IsLastHideWait() { return false; }

        /// <summary>
        /// 行動パラメータをリセットする。
        /// </summary>
        private void resetActionParam()
        {
            // Order: the calculator's per-action state is reset first, then the flexible wait
            // timer is put back to its unarmed 1.0 s value, then every living actor is flagged to
            // recompute buffs.
            m_BattleCalc.resetActionParam(false);
            resetFlexWaitTime();
            reserveUpdateBuffValueAll();
        }

        /// <summary>
        /// 生存している全キャラクターのバフ値更新を予約する。
        /// </summary>
        private void reserveUpdateBuffValueAll()
        {
            // Samurai come from the player's deck up to DECK_MAX and enemies from the calculator;
            // empty and dead actors are skipped on both sides.
            for (int i = 0; i < Constants.DECK_MAX; ++i)
            {
                cSamurai samurai = m_Player.Deck.getSamurai(i);
                if (samurai == null) continue;
                if (samurai.IsDead) continue;

                samurai.reserveUpdateBuffValue();
            }

            for (int i = 0; i < Constants.ENEMY_MAX; ++i)
            {
                cEnemy enemy = m_BattleCalc.Enemy[i];
                if (enemy == null) continue;
                if (enemy.IsDead) continue;

                enemy.reserveUpdateBuffValue();
            }
        }

        /// <summary>
        /// くのいちコマンドに切り替える。
        /// </summary>
        private void switchKunoichiCommand()
        {
            // Flips the UI into kunoichi mode, clears every battle point target marker and moves
            // the turn into the KunoichiCommand state with its sub-state reset to None, so
            // kunoichi selection always starts from its first step.
            m_UIMain.SetKunoichiMode(true);
            m_UIMain.ShowActiveMark(true);
            m_BattlePoint.hideTargetAll();
            m_TurnState = eTurnState.KunoichiCommand;
            m_KunoichiCommandState = eKunoichiCommandState.None;
            // Passing false hides enemy status panels, shows the whole player side and clears
            // FirstAction through changeTargetCamera.
            changeTargetCamera(false);
        }

        /// <summary>
        /// プレイヤーのコマンド選択を行う。
        /// </summary>
        /// <returns>コマンド選択が完了したらtrue。</returns>
        private bool playerCommandSelect()
        {
            bool result = false;

            // While the samurai detail view or the member change window is open, selection is
            // frozen and false is returned without advancing any state.
            if (UIMain.isShowingSamuraiStatusDetail)
            {
                return result;
            }

            if (m_ShowMemberChangeWindow)
            {
                return result;
            }

            bool switched_kunoichi = false;
            // A kunoichi switch still lets the rest of this call run; switched_kunoichi only stops
            // the None state from reloading the samurai's command list over the kunoichi UI.
            if (KunoichiCommandEnable && m_UIMain.ChangeButtonPress)
            {
                switchKunoichiCommand();
                m_UIMain.HideTarget(m_BattleDemo);
                UIMain.SetKunoichiCommandSkipMode(false);
                switched_kunoichi = true;
            }

            // Pressing member change only raises the flag; it takes effect from the next call
            // through the early return above.
            if (MemberChangeEnable && m_UIMain.isPressMemberChange())
            {
                m_ShowMemberChangeWindow = true;
            }

            // The acting samurai is read from the deck at the calculator's ActorIndex on every
            // call and used by all states below.
            cSamurai samurai = m_Player.Deck.getSamurai(m_BattleCalc.ActorIndex);

            // m_CommandSelectState steps None, then Action, then Target, then on to a value
            // handled by default. Default resets to None and is the only place true is returned,
            // so a full selection takes at least four calls.
            switch (m_CommandSelectState)
            {
                case eCommandSelectState.None:
                    if (!switched_kunoichi)
                    {
                        // Fills the command menu from the samurai, shows it and the order cursor,
                        // then moves on to Action.
                        m_UIMain.SetActionCommand(samurai);
                    }
                    m_UIMain.ShowCommand(true, true);
                    m_UIMain.ShowOrderCursor(true);
                    m_CommandSelectState++;
                    break;

                case eCommandSelectState.Action:
                    {
                        // The chosen command is stored in the calculator now so the Target state
                        // can detect a change by reference comparison.
                        m_BattleCalc.CommandActionData = m_UIMain.GetActionCommand(samurai);
                        // Reasons are checked in priority order and only the first that applies is
                        // shown: usage count, then HP, then CP, then kunoichi CP. An HP cost needs
                        // HP strictly above the cost, e.g. HP 30 with cost 30 is refused, while CP
                        // and kunoichi CP allow spending down to exactly zero, e.g. MP 20 with
                        // cost 20 passes.
                        eCommandCostType cost_type = m_BattleCalc.CommandActionData.CostType;

                        // 使用できない理由を表示する.
                        if (!samurai.getCommand(m_UIMain.GetSelectedIndex()).isUsage())
                        {
                            m_UIMain.ShowMessage(Text.Get("BattleMainCommandDisableCount"));
                        }
                        else if (cost_type == eCommandCostType.HP && samurai.HP <= samurai.getCommandMp(m_UIMain.GetSelectedIndex()))
                        {
                            m_UIMain.ShowMessage(Text.Get("BattleMainCommandDisableHP"));
                        }
                        else if (cost_type == eCommandCostType.CP && samurai.MP < samurai.getCommandMp(m_UIMain.GetSelectedIndex()))
                        {
                            m_UIMain.ShowMessage(Text.Get("BattleMainCommandDisableMP"));
                        }
                        else if (cost_type == eCommandCostType.KunoichiCP && m_Player.Kunoichi.MP < samurai.getCommandMp(m_UIMain.GetSelectedIndex()))
                        {
                            m_UIMain.ShowMessage(Text.Get("BattleMainCommandDisableMP"));
                        }
                        else
                        {
                            // When no reason applies, any earlier reason message is cleared.
                            UIMain.HideMessage();
                        }

                        // Weak or resist markers are drawn on enemy panels only for commands that
                        // ask for them; otherwise all five markers are cleared on every panel.
                        if (m_BattleCalc.CommandActionData.checkDisplayWeak())
                        {
                            setEnemyWeak(m_BattleCalc.CommandActionData, samurai);
                        }
                        else
                        {
                            hideEnemyWeak();
                        }

                        // Each range restores its own remembered cursor (enemy or samurai index),
                        // shows matching target marks and sets the side visibility; a range not
                        // listed here shows no marks.
                        switch (m_BattleCalc.CommandActionData.Range)
                        {
                            case eAttackRange.EnemySingle:
                                m_UIMain.TargetIndex = m_TargetIndexForEnemy;
                                ShowEnemyTarget(null);
                                changeTargetCamera(true);
                                break;

                            case eAttackRange.EnemyAll:
                                ShowTargetAll(true);
                                changeTargetCamera(true);
                                break;

                            case eAttackRange.PartySingle:
                                m_UIMain.TargetIndex = m_TargetIndexForSamurai;
                                ShowSamuraiTarget();
                                changeTargetCamera(false);
                                break;

                            case eAttackRange.PartyAll:
                                ShowTargetAll(false);
                                changeTargetCamera(false);
                                DisplayEnemyStatus(m_BattleCalc.CommandActionData.checkDisplayWeak());
                                break;

                            case eAttackRange.Myself:
                                ShowSamuraiTarget(m_BattleCalc.ActorIndex);
                                // A true result means the actor's 3D object exists, and only then
                                // is FirstAction cleared.
                                if (changeSamuraiMyselfCamera(m_BattleCalc.ActorIndex, true))
                                {
                                    m_BattleCalc.FirstAction = false;
                                }
                                DisplayEnemyStatus(m_BattleCalc.CommandActionData.checkDisplayWeak());
                                break;
                        }

                        // The state advances even when a usage reason was shown above; whether the
                        // command can actually be committed is decided in the Target state.
                        m_CommandSelectState++;
                    }
                    break;

                case eCommandSelectState.Target:
                    // Re-shows the command menu if it has been fully hidden, and nothing further
                    // happens while the menu is idle.
                    if (!m_UIMain.isShowCommand() && m_UIMain.isHideCommand())
                    {
                        m_UIMain.ShowCommand(true, true);
                    }

                    if (m_UIMain.IsCommandIdle())
                    {
                        break;
                    }

                    // Reference inequality means the menu now points at another command, so the
                    // state steps back to Action to redraw targets and messages for it.
                    if (m_BattleCalc.CommandActionData != m_UIMain.GetActionCommand(samurai))
                    {
                        // 選択コマンドが変わったので選び直す.
                        m_CommandSelectState--;
                    }
                    else
                    {
                        // Menu index 0 confirmed with the center button targets the actor itself
                        // and sets m_FlexWaitTime to 0.01 without arming the timer flag; index 1
                        // confirmed with the center button takes the calculator's automatic
                        // target.
                        UIMain.UpdateTargetOne();

                        bool decided = false;
                        if (m_UIMain.GetSelectedIndex() == 0)
                        {
                            if (m_UIMain.GetCommandCenterPressed())
                            {
                                decided = true;
                                UIMain.TargetIndex = m_BattleCalc.ActorIndex;
                                m_FlexWaitTime = 0.01f;
                            }
                        }
                        else if (m_UIMain.GetSelectedIndex() == 1 && m_UIMain.GetCommandCenterPressed())
                        {
                            decided = true;
                            UIMain.TargetIndex = m_BattleCalc.getAutoAttackTarget();
                        }

                        // Otherwise the target comes from the range. Single-target ranges take the
                        // picked index and remember it with MemorizeTargetIndex, all-target ranges
                        // store 0 once confirmed, and Myself takes the pick without remembering
                        // it. A pick below 0 means nothing is chosen yet, so the state stays in
                        // Target.
                        if (!decided)
                        {
                            switch (m_BattleCalc.CommandActionData.Range)
                            {
                                case eAttackRange.EnemySingle:
                                case eAttackRange.PartySingle:
                                    {
                                        int target = m_UIMain.GetTargetOne();
                                        if (target >= 0)
                                        {
                                            UIMain.TargetIndex = target;
                                            MemorizeTargetIndex(target);
                                            decided = true;
                                        }
                                    }
                                    break;

                                case eAttackRange.EnemyAll:
                                case eAttackRange.PartyAll:
                                    if (m_UIMain.GetTargetAll())
                                    {
                                        UIMain.TargetIndex = 0;
                                        decided = true;
                                    }
                                    break;

                                case eAttackRange.Myself:
                                    {
                                        int target = m_UIMain.GetTargetOne();
                                        if (target >= 0)
                                        {
                                            UIMain.TargetIndex = target;
                                            decided = true;
                                        }
                                    }
                                    break;
                            }
                        }

                        // In auto battle the calculator's own target replaces whatever was picked.
                        if (m_AutoBattle)
                        {
                            UIMain.TargetIndex = m_BattleCalc.TargetIndex;
                        }

                        // Commit needs a decision, a non-negative target and direct actions
                        // enabled. The menu is then hidden and the cost paid here, before the
                        // action plays. The target is passed to the calculator, every target
                        // marker is cleared and the state advances, so the next call returns true.
                        if (decided && UIMain.TargetIndex >= 0 && UIMain.isEnableActionCommandDirect())
                        {
                            m_UIMain.ShowCommand(false, true);
                            UseCommandActionCost(m_BattleCalc.ActorIndex, m_BattleCalc.CommandActionData);
                            m_BattleCalc.TargetIndex = UIMain.TargetIndex;
                            m_UIMain.HideTarget(m_BattleDemo);
                            m_UIMain.hideTargetAll();
                            m_BattlePoint.hideTargetAll();
                            m_CommandSelectState++;
                        }
                    }

                    // In auto battle the Target state always falls back to None, so while auto is
                    // on it cannot hand over to default.
                    if (m_AutoBattle)
                    {
                        m_CommandSelectState = eCommandSelectState.None;
                    }
                    break;

                default:
                    // Reached on the call after a commit; resets to None for the next actor and
                    // reports completion.
                    m_CommandSelectState = eCommandSelectState.None;
                    result = true;
                    break;
            }

            return result;
        }

        /// <summary>
        /// オートバトルを設定する。
        /// </summary>
        private void setAutoBattle(bool flag)
        {
            // Device sleep is disabled while auto battle is on and re-enabled when it ends; target
            // markers are hidden in both directions.
            Debug.Log(eTTY.Battle, string.Format("setAutoBattle({0})", flag));
            m_AutoBattle = flag;
            m_UIMain.SetAutoMode(flag);
            m_BattlePoint.hideTargetAll();

            if (flag)
            {
                cUtility.DisableSleep();
            }
            else
            {
                cUtility.EnableSleep();
            }
        }

        /// <summary>
        /// オートボタンの状態を反映する。
        /// </summary>
        private void execAutoButton()
        {
            // Acts only when the UI toggle and m_AutoBattle disagree; entering auto also hides
            // target marks and the command menu, and either direction restarts command selection
            // from None.
            if (m_UIMain.isAutoMode != m_AutoBattle)
            {
                setAutoBattle(m_UIMain.isAutoMode);
                if (m_UIMain.isAutoMode)
                {
                    m_UIMain.HideTarget(m_BattleDemo);
                    m_UIMain.ShowCommand(false, true);
                }
                m_CommandSelectState = eCommandSelectState.None;
            }
        }

        /// <summary>
        /// 早送りボタンの状態を反映する。
        /// </summary>
        private void execFFButton()
        {
            // Copies the UI fast-forward state to the battle demo only when they differ.
            if (m_BattleDemo.FF != m_UIMain.isFFMode)
            {
                m_BattleDemo.FF = m_UIMain.isFFMode;
            }
        }

        /// <summary>
        /// 味方のターゲットを表示する。
        /// </summary>
        private void ShowSamuraiTarget()
        {
            // All three target displays are cleared first so a previous selection never lingers;
            // if direct actions are disabled nothing is marked.
            m_BattlePoint.hideTargetAll();
            m_UIMain.hideTargetAll();
            m_UIMain.isTargetEnemySide = false;
            m_UIMain.HideTarget(m_BattleDemo);

            if (!m_UIMain.isEnableActionCommandDirect())
            {
                return;
            }

            // Marks every samurai slot that the calculator accepts as a target and that has a 3D
            // model; the two false flags mean party side and no weak marker.
            for (int i = 0; i < Constants.c_SamuraiMax; ++i)
            {
                if (!m_BattleCalc.checkTargetSamurai(i, false)) continue;

                if (m_BattleDemo.Samurai[i] != null)
                {
                    GameObject mark_node = m_BattleDemo.Samurai[i].getSelectMarkNode();
                    m_UIMain.TargetOne(i, mark_node, m_BattleDemo.Samurai[i].getTargetMark(), false, false);
                }
            }
        }

        /// <summary>
        /// 指定した味方のターゲットを表示する。
        /// </summary>
        private void ShowSamuraiTarget(int index)
        {
            m_BattlePoint.hideTargetAll();
            m_UIMain.hideTargetAll();
            m_UIMain.isTargetEnemySide = false;
            m_UIMain.HideTarget(m_BattleDemo);

            if (!m_UIMain.isEnableActionCommandDirect())
            {
                return;
            }

            // Only the given slot is considered; once the calculator accepts it, the 3D samurai at
            // that index is used directly.
            if (!m_BattleCalc.checkTargetSamurai(index, false))
            {
                return;
            }

            GameObject mark_node = m_BattleDemo.Samurai[index].getSelectMarkNode();
            m_UIMain.TargetOne(index, mark_node, m_BattleDemo.Samurai[index].getTargetMark(), false, false);
        }

        /// <summary>
        /// 全体ターゲットを表示する。
        /// </summary>
        private void ShowTargetAll(bool enemyFlag)
        {
            // Unlike the single-target helpers, the UI's per-actor marks are not cleared here; the
            // side-wide marker is shown on the battle point and in the UI.
            m_BattlePoint.hideTargetAll();
            m_UIMain.HideTarget(m_BattleDemo);

            if (!m_UIMain.isEnableActionCommandDirect())
            {
                return;
            }

            if (enemyFlag)
            {
                m_BattlePoint.showTargetAllEnemy();
            }
            else
            {
                m_BattlePoint.showTargetAllPlayer();
            }

            // Counts targets that the calculator accepts and that have a 3D model; zero shows the
            // no-target message, otherwise any message is cleared.
            int count = 0;
            if (!enemyFlag)
            {
                for (int i = 0; i < Constants.c_SamuraiMax; ++i)
                {
                    if (!m_BattleCalc.checkTargetSamurai(i, false)) continue;
                    if (m_BattleDemo.Samurai[i] == null) continue;
                    count++;
                }
            }
            else
            {
                for (int i = 0; i < Constants.ENEMY_MAX; ++i)
                {
                    if (!m_BattleCalc.checkTargetEnemy(i)) continue;
                    if (m_BattleDemo.Enemy[i] == null) continue;
                    count++;
                }
            }

            if (enemyFlag)
            {
                m_UIMain.showTargetAllEnemy();
            }
            else
            {
                m_UIMain.showTargetAllPlayer();
            }

            if (count == 0)
            {
                m_UIMain.ShowMessage(Text.Get("CommonNoTargetDialogText"));
            }
            else
            {
                m_UIMain.HideMessage();
            }

            // Called last, after the all-target markers are up.
            m_UIMain.disableTarget();
        }

        /// <summary>
        /// 敵のターゲットを表示する。
        /// </summary>
        private void ShowEnemyTarget(cCommandActionData cad = null)
        {
            m_BattlePoint.hideTargetAll();
            m_UIMain.hideTargetAll();
            m_UIMain.isTargetEnemySide = true;

            // A null argument falls back to the command currently held by the calculator.
            cCommandActionData action = cad;
            if (cad == null)
            {
                action = m_BattleCalc.CommandActionData;
            }

            m_UIMain.HideTarget(m_BattleDemo);

            if (!m_UIMain.isEnableActionCommandDirect())
            {
                return;
            }

            // In multiplayer the acting samurai comes from the UI's direct index rather than the
            // calculator's actor index; the deck is read from ParamManager.Player.
            cSamurai samurai = ParamManager.Player.Deck.getSamurai(m_Mode == eMode.Multi ? m_UIMain.GetSamuraiIndexDirect() : m_BattleCalc.ActorIndex);
            for (int i = 0; i < Constants.ENEMY_MAX; ++i)
            {
                cEnemy enemy = m_BattleCalc.Enemy[i];
                if (!m_BattleCalc.checkTargetEnemy(i)) continue;
                if (m_BattleDemo.Enemy[i] == null) continue;

                bool weak = false;
                // Each eligible enemy's mark is flagged weak when checkWeakResistance passes for
                // this command and samurai.
                if (enemy.checkWeakResistance(action, samurai))
                {
                    weak = true;
                }

                GameObject mark_node = m_BattleDemo.Enemy[i].getSelectMarkNode();
                m_UIMain.TargetOne(i, mark_node, m_BattleDemo.Enemy[i].getTargetMark(), true, weak);
            }
        }

        /// <summary>
        /// コマンドのコストが払えるかチェックする。
        /// </summary>
        private bool CheckCommandActionCost(int index, cCommandActionData data)
        {
            bool result = false;

            // Checks run in this order: null data and an empty deck slot fail, a ban on the
            // command's attack type fails, debug cost-free or Burst passes, and only then is the
            // command looked up in the samurai's list and tested for usability.
            if (data == null)
            {
                return false;
            }

            cSamurai samurai = m_Player.Deck.getSamurai(index);
            if (samurai != null)
            {
                switch (data.AttackType)
                {
                    case eAttackType.Physical:
                        // Ban checks come before the cost-free and Burst shortcuts, so a banned
                        // attack type is refused even in Burst.
                        if (samurai.checkBattleStatusBanPhysical())
                        {
                            return false;
                        }
                        break;

                    case eAttackType.Magic:
                        if (samurai.checkBattleStatusBanMagic())
                        {
                            return false;
                        }
                        break;
                }

                if (m_UIMain.DebugCostFree)
                {
                    return true;
                }

                if (samurai.Burst)
                {
                    return true;
                }

                int command_index = samurai.getCommandActionIndex(data.ID);
                if (command_index >= 0 && samurai.checkCommandActionUsable(command_index))
                {
                    result = true;
                }

                // Slot 5 gets a second chance: if its own check fails, the same command is checked
                // against slot 4, e.g. a command missing from slot 5's list but usable by slot 4
                // returns true. Other indexes do not fall back.
                if (!result && index == 5)
                {
                    return CheckCommandActionCost(index - 1, data);
                }
            }

            return result;
        }

        /// <summary>
        /// コマンドのコストを消費する。
        /// </summary>
        private void UseCommandActionCost(int index, cCommandActionData data)
        {
            cSamurai samurai = m_Player.Deck.getSamurai(index);
            if (samurai != null)
            {
                // Nothing is paid under debug cost-free or Burst, matching the shortcuts in
                // CheckCommandActionCost.
                if (m_UIMain.DebugCostFree)
                {
                    return;
                }

                if (samurai.Burst)
                {
                    return;
                }

                // data.MP only decides whether the command costs anything; the amount charged is
                // the samurai's own getCommandMp value for that command slot. With ExemptChakra
                // set, or when the command is not in the samurai's list, nothing is charged.
                if (data.MP > 0 && !m_BattleCalc.ExemptChakra)
                {
                    int command_index = samurai.getCommandActionIndex(data.ID);
                    if (command_index >= 0)
                    {
                        int cost = samurai.getCommandMp(command_index);
                        switch (data.CostType)
                        {
                            case eCommandCostType.CP:
                                // CP and kunoichi CP payments mark the field data as having used
                                // chakra; HP payments do not, and each type drops by the full
                                // cost.
                                samurai.MP -= cost;
                                if (m_FieldData != null)
                                {
                                    m_FieldData.useChakra = true;
                                }
                                break;

                            case eCommandCostType.HP:
                                samurai.HP -= cost;
                                break;

                            case eCommandCostType.KunoichiCP:
                                m_Player.Kunoichi.MP -= cost;
                                if (m_FieldData != null)
                                {
                                    m_FieldData.useChakra = true;
                                }
                                break;
                        }

                        // Usage is counted for every charged cost type and only when this charging
                        // path is reached; the free cases above return before it.
                        samurai.countUseSamuraiCommand(command_index);

                        if (m_UIMain != null)
                        {
                            m_UIMain.UpdateMPHP();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// くのいちコマンドのコストが払えるかチェックする。
        /// </summary>
        private bool CheckKunoichiCommandCost(cKunoichiCommandData data)
        {
            // A missing kunoichi fails and debug cost-free passes. A zero-cost command always
            // passes, and a costed one must be in the kunoichi's command list and affordable with
            // MP at least the cost, e.g. MP 20 against cost 20 passes.
            cKunoichi kunoichi = m_Player.Kunoichi;
            if (kunoichi != null)
            {
                if (m_UIMain.DebugCostFree)
                {
                    return true;
                }

                if (data.MP > 0)
                {
                    int command_index = kunoichi.getCommandIndex(data);
                    if (command_index == -1)
                    {
                        return false;
                    }

                    return kunoichi.MP >= data.MP;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// くのいちコマンドのコストを消費する。
        /// </summary>
        private void UseKunoichiCommandCost(cKunoichiCommandData data)
        {
            cKunoichi kunoichi = m_Player.Kunoichi;
            if (kunoichi != null)
            {
                if (m_UIMain.DebugCostFree)
                {
                    return;
                }

                // Unlike samurai commands, the amount charged is data.MP itself, and commands not
                // in the kunoichi's list are not charged.
                if (data.MP > 0)
                {
                    int command_index = kunoichi.getCommandIndex(data);
                    if (command_index == -1)
                    {
                        return;
                    }

                    kunoichi.MP -= data.MP;
                    if (m_FieldData != null)
                    {
                        m_FieldData.useChakra = true;
                    }
                }
            }
        }

        /// <summary>
        /// ターゲットの演出用のダミーの位置を設定する。
        /// </summary>
        private void setTargetBattlePointPosition()
        {
            // Rows 0 to 4 are the party nodes Player/Samurai0 to 4. Rows 5 to 7 map to
            // Enemy0/Samurai0 to 2.
            float[,] set_positions = new float[,]
            {
                // Player
                {   -2.8f, 0.2f, -6.35f },
                {   -1.5f, 0.2f, -5.29f },
                {    0.0f, 0.2f, -4.55f },
                {   1.62f, 0.2f, -4.50f },
                {   3.16f, 0.2f, -4.75f },
                {   0.00f, 0.2f,  4.00f },
                {  -2.80f, 0.2f,  4.00f },
                //  敵を倒した後にキャンセルするとカメラのターゲットがなくなった為、
                //  ターゲットを増やす。
                {   2.80f, 0.2f,  4.80f },
            };

            // The loop length comes from the table's row count, so each added row needs a node
            // with the matching composed name; the node is used without a null check.
            for (int i = 0; i < set_positions.GetLength(0); i++)
            {
                cMbBattlePointNode node = null;
                // The index is split at 5. For example, row 6 becomes Enemy0/Samurai1.
                if (i < 5)
                {
                    // Builds names such as Player/Samurai3 for rows below 5.
                    node = m_BattlePoint.GetTargetNode("Player/Samurai" + i);
                }
                else
                {
                    int j = i - 5;
                    node = m_BattlePoint.GetTargetNode("Enemy0/Samurai" + j);
                }
                node.transform.position = new Vector3(set_positions[i, 0], set_positions[i, 1], set_positions[i, 2]);
            }
        }

        /// <summary>
        /// 移動したターゲットの演出用のダミーを元の位置に戻す。
        /// </summary>
        private void resetBattlePointPosition()
        {
            // Delegates to ResetActorPositionAll with showReset at its default of true.
            ResetActorPositionAll();
        }

        /// <summary>
        /// ターゲットの座標を再計算する
        /// </summary>
        private void changeTargetCamera(bool enemy, bool use_calc = true, eActorSide side = eActorSide.Player)
        {
            // With use_calc the side argument is ignored and the calculator's actor side is used
            // instead.
            if (use_calc)
            {
                side = m_BattleCalc.ActorSide;
            }

            // Enemy mode shows living enemies' status panels and calls hidePlayerSideOthers; party
            // mode hides those panels and shows every player-side actor. FirstAction is cleared in
            // party mode and for enemy-side actors in enemy mode, but only when use_calc is true.
            if (enemy)
            {
                // 敵モード.
                if (side == eActorSide.Player)
                {
                    int index = m_BattleCalc.ActorIndex;
                    if (index >= 0)
                    {
                        // プレイヤーの行動.
                    }
                }
                else
                {
                    if (use_calc)
                    {
                        m_BattleCalc.FirstAction = false;
                    }
                }
                DisplayEnemyStatus(true);
                hidePlayerSideOthers();
            }
            else
            {
                if (use_calc)
                {
                    m_BattleCalc.FirstAction = false;
                }
                DisplayEnemyStatus(false);
                showPlayerSideAll();
            }
        }

        /// <summary>
        /// ターゲットの座標を再計算する
        /// 
        /// return false : 自分のキャラクターの3Dオブジェクトがない
        /// </summary>
        private bool changeSamuraiMyselfCamera(int actor_index, bool is_hide_chara = true)
        {
            bool result = false;

            int index = actor_index;
            // The result only reports whether the actor's 3D Object exists; the visibility call
            // below runs either way when is_hide_chara is set.
            if (m_BattleDemo.Samurai[index].Object == null)
            {
                // 何もしない
            }
            else
            {
                result = true;
            }

            if (is_hide_chara)
            {
                hidePlayerSideOthers();
            }

            return result;
        }

        /// <summary>
        /// パーティチェック状態に移行
        /// </summary>
        /// <returns></returns>
        private IEnumerator CheckParty()
        {
            // The quest menu is created, polled each frame until initialized, then executed to
            // completion before its retire choice is read.
            cPrefabControllerCommonUIQuestMenu ui = new cPrefabControllerCommonUIQuestMenu(this, m_isTower);
            yield return cGameManager.StartCoroutine(ui.Create());
            while (!ui.IsInitialize) yield return null;
            yield return cGameManager.StartCoroutine(ui.Execute());

            // Retiring sets a lose result and the Lose turn state, and UpdateContinue gives up on
            // m_Retire without opening the continue dialog. The menu is destroyed on both paths.
            m_Retire = ui.Retire;
            if (m_Retire)
            {
                m_ResultStatus = Samurai.App.Field.eBattleResult.Lose;
                m_TurnState = eTurnState.Lose;
            }

            ui.Destroy(true);
            ui = null;
        }

        /// <summary>
        /// ターン開始に移行
        /// </summary>
        private IEnumerator CheckTrun()
        {
            // Completes only when the UI's turn menu coroutine has finished.
            yield return cGameManager.StartCoroutine(m_UIMain.showTurnMenu());
        }

        /// <summary>
        /// バトルスタート開始時に体力の最大値を一度整合性チェックを行う。
        /// </summary>
        private void initializeSamuraiStatus()
        {
            // Outside standard PVP, a missing player skips the check; standard PVP reads its deck
            // and size from m_PvpMain instead of DECK_MAX.
            if (m_Mode != eMode.PVPStandard && m_Player == null)
            {
                return;
            }

            int samurai_max = (m_Mode != eMode.PVPStandard) ? Constants.DECK_MAX : m_PvpMain.PlayerDeck.SamuraiMax;
            for (int i = 0; i < samurai_max; ++i)
            {
                cSamurai samurai = (m_Mode != eMode.PVPStandard) ? m_Player.Deck.getSamurai(i) : m_PvpMain.PlayerDeck.getSamurai(i);
                if (samurai == null) continue;

                // Each present samurai has its battle status cleared and its Getaway flag reset
                // before the battle begins.
                samurai.ClearBattleStatus(false, true);
                samurai.Getaway = false;
            }
        }

        /// <summary>
        /// 選択中のコマンドの敵への効果を調べてターゲット画面に反映する
        /// </summary>
        private void setEnemyWeak(cActionCommonData action, cBattleActor actor)
        {
            // weak_type の値は無視.
            int weak_type;
            // Exactly one of the five markers is set per enemy, chosen by evalWeakType; a result
            // outside those five clears all of them. Slots without calculator enemy data keep
            // whatever markers they had.
            for (int i = 0; i < Constants.ENEMY_MAX; ++i)
            {
                if (m_BattleCalc.Enemy[i] != null)
                {
                    cBattleActor target_enemy = m_BattleCalc.Enemy[i];

                    // 弱点耐性チェック.
                    eBattleWeakType result = target_enemy.evalWeakType(action, actor, out weak_type);
                    m_UIMain.GetEnemyStatus(i).SetWeak(result == eBattleWeakType.Weak);
                    m_UIMain.GetEnemyStatus(i).SetInvailed(result == eBattleWeakType.Invailed);
                    m_UIMain.GetEnemyStatus(i).SetResist(result == eBattleWeakType.Resist);
                    m_UIMain.GetEnemyStatus(i).SetAbsorb(result == eBattleWeakType.Absorb);
                    m_UIMain.GetEnemyStatus(i).SetReflection(result == eBattleWeakType.Reflection);
                }
            }
        }

        /// <summary>
        /// 敵への効果をリセットする
        /// </summary>
        private void hideEnemyWeak()
        {
            for (int i = 0; i < Constants.ENEMY_MAX; ++i)
            {
                cPrefabControllerBattleUIEnemyStatus enemyStatus = m_UIMain.GetEnemyStatus(i);
                if (enemyStatus == null) continue;
                // Clears every marker on each existing panel, whether or not an enemy is present.
                enemyStatus.SetWeak(false);
                enemyStatus.SetInvailed(false);
                enemyStatus.SetResist(false);
                enemyStatus.SetAbsorb(false);
                enemyStatus.SetReflection(false);
            }
        }

        /// <summary>
        /// 攻撃などの再生終了を待つタイマー値を無効にする。
        /// </summary>
        void resetFlexWaitTime()
        {
            // Both helpers disarm the timer; this one leaves 1.0 s ready for the next arm, while
            // clearFlexWaitTime leaves 0.
            m_FlexWaitTimeFlag = false;
            m_FlexWaitTime = 1.0f;
        }

        /// <summary>
        /// 攻撃などの再生終了を待つタイマー値を経過時間で更新する。
        /// </summary>
        void updateFlexWaitTime()
        {
            // Counts down only while armed; e.g. armed at 1.0 with 0.25 s frames, it reaches 0 on
            // the fourth call and is then disarmed at 0.
            if (m_FlexWaitTimeFlag)
            {
                m_FlexWaitTime -= Time.deltaTime;
                if (m_FlexWaitTime <= 0)
                {
                    clearFlexWaitTime();
                }
            }
        }

        /// <summary>
        /// 攻撃などの再生終了を待つタイマー値を無効にする。
        /// </summary>
        void clearFlexWaitTime()
        {
            m_FlexWaitTimeFlag = false;
            m_FlexWaitTime = 0.0f;
        }

        /// <summary>
        /// わい、全体攻撃の視線対象。
        /// </summary>
        /// <param name="samurai_index"></param>
        private void lookatTargetAllEnemy(int samurai_index)
        {
            GameObject lookat_target_object;
            // An index outside the samurai array is logged and falls back to dummy object 2;
            // otherwise the dummy with the same index as the samurai is used.
            if ((samurai_index < 0) || (m_BattleDemo.Samurai.Length <= samurai_index))
            {
                Debug.Log(eTTY.Battle, "samurai_index = " + samurai_index);
                lookat_target_object = m_LookatDummyObject[2];
            }
            else
            {
                lookat_target_object = m_LookatDummyObject[samurai_index];
            }

            // Every present enemy turns its gaze to that dummy; disableLookatTargetAllEnemy undoes
            // this by passing null.
            foreach (cMbActorControllerCommonEnemy enemy in m_BattleDemo.Enemy)
            {
                if (enemy != null)
                {
                    enemy.LookAtCharacter(null, lookat_target_object);
                }
            }
        }

        /// <summary>
        /// わい、全体攻撃の視線対象設定を元に戻す対象。
        /// </summary>
        private void disableLookatTargetAllEnemy()
        {
            foreach (cMbActorControllerCommonEnemy enemy in m_BattleDemo.Enemy)
            {
                if (enemy != null)
                {
                    enemy.LookAtCharacter(null, null);
                }
            }
        }

        /// <summary>
        /// LookatTargetAllEnemyで使用するダミーオブジェクトを生成する。
        /// </summary>
        /// <param name="node">位置を決めるのに使用するオブジェクト</param>
        /// <param name="actor">ダミーオブジェクトの名前を決定するオブジェクト。</param>
        /// <returns>登録したダミーオブジェクト</returns>
        private GameObject createLookatDummyObject(cMbBattlePointNode node, cMbActorControllerCommonSamurai actor)
        {
            // The node only gates creation: the result is null when it is null, and its position
            // is never used.
            if (node != null)
            {
                string dummy_object_name = "LookatDummyObject_" + actor.name;
                // An existing object with the same name is reused, so repeated calls for the same
                // actor return one object rather than creating duplicates.
                GameObject dummy_object = GameObject.Find(dummy_object_name);
                if (dummy_object == null)
                {
                    dummy_object = new GameObject(dummy_object_name);
                }

                GameObject bip001_head = actor.SearchObjectFromName("Bip001 Head");
                if (bip001_head != null)
                {
                    // With a head bone the dummy sits at its world position; otherwise only the
                    // local height is set to LOOKAT_POS_HEIGHT and x and z are kept, which for a
                    // reused object means its previous x and z.
                    dummy_object.transform.position = bip001_head.transform.position;
                }
                else
                {
                    Vector3 dummyPosition = dummy_object.transform.localPosition;
                    dummyPosition.y = LOOKAT_POS_HEIGHT;
                    dummy_object.transform.localPosition = dummyPosition;
                }

                return dummy_object;
            }

            return null;
        }

        /// <summary>
        /// コマンド選択時、ターゲットの対象をActorとしているプレイヤー側のオブジェクトの表示をオフにする。
        /// </summary>
        private void hidePlayerSideNotarget()
        {
            // Acts only on enemy turns, setting every player-side actor visible at full opacity.
            if (m_BattleCalc.ActorSide == eActorSide.Enemy)
            {
                m_BattleDemo.ShowPlayerSideActor(true, -1);
                m_BattleDemo.setAlphaPlayerSideActor(1.0f, -1);
            }
        }

        /// <summary>
        /// コマンド実行時、ターゲットの対象をActorとしているプレイヤー側のオブジェクトの表示をオフにする。
        /// </summary>
        private void hidePlayerSideOthers()
        {
            // Acts only on player turns, with the same effect: every player-side actor visible at
            // full opacity.
            if (m_BattleCalc.ActorSide == eActorSide.Player)
            {
                m_BattleDemo.ShowPlayerSideActor(true, -1);
                m_BattleDemo.setAlphaPlayerSideActor(1.0f, -1);
            }
        }

        /// <summary>
        /// プレイヤー側のオブジェクトの表示をオンにする。
        /// </summary>
        private void showPlayerSideAll()
        {
            // Same effect as the two helpers above, without a side check.
            m_BattleDemo.ShowPlayerSideActor(true, -1);
            m_BattleDemo.setAlphaPlayerSideActor(1.0f, -1);
        }

        /// <summary>
        /// プレイヤー側のオブジェクトの表示をオフにする。
        /// </summary>
        private void hidePlayerSideAll()
        {
            m_BattleDemo.ShowPlayerSideActor(true, -1);
            // The actors stay shown and are faded to zero opacity rather than deactivated.
            m_BattleDemo.setAlphaPlayerSideActor(0.0f, -1);
        }

        /// <summary>
        /// リセットして再選択状態にする
        /// </summary>
        public void reSelectActor()
        {
            // Clears FirstAction and resets action state before asking the calculator to pick the
            // next actor; when it picks none, the cursor and gaze are left as they were.
            m_BattleCalc.FirstAction = false;
            resetActionParam();

            if (m_BattleCalc.selectActor())
            {
                if (m_BattleCalc.ActorSide == eActorSide.Player)
                {
                    // For a samurai the order cursor is shown and enemies look at that samurai's
                    // dummy; for an enemy actor the cursor is hidden.
                    m_UIMain.ShowOrderCursor(true);
                    this.lookatTargetAllEnemy(m_BattleCalc.ActorIndex);
                }
                else
                {
                    m_UIMain.ShowOrderCursor(false);
                }
            }
        }

        /// <summary>
        /// くのいちカットインコマンドの呼び出しに必要なアセットを先読み込みする
        /// </summary>
        private IEnumerator preloadAllAttackCutIn(bool prepre = false)
        {
            // m_isMovingLoad stops a second preload from starting while one is running; the flag
            // is cleared only after the UI preload finishes.
            if (m_isMovingLoad) yield break;
            m_isMovingLoad = true;

            cKunoichi kunoichi = m_Player.Kunoichi;
            int lead;
            // lead is a deck index that selects the 3D samurai passed to the UI; the prepre
            // variant does not receive the kunoichi.
            ArrayList samuraiList = m_Player.Deck.getSamuraiListEnableAllAttack(out lead);

            // 全体攻撃で必要なオブジェクトを先に読み込む.
            if (prepre)
            {
                yield return cGameManager.StartCoroutine(m_UIMain.PrePreloadAllAttackCutIn(samuraiList, BattleDemo.Samurai[lead]));
            }
            else
            {
                yield return cGameManager.StartCoroutine(m_UIMain.PreloadAllAttackCutIn(kunoichi, samuraiList, BattleDemo.Samurai[lead]));
            }

            m_isMovingLoad = false;
        }

        /// <summary>
        /// くのカットインコマンド再生
        /// </summary>
        private void startAllAttackCutIn()
        {
            Debug.Log(eTTY.Battle, "startAllAttackCutIn");
            // The cut-in parameters are set before the flag is raised, so anything watching
            // m_AllAttackCutIn sees them ready.
            setKunoichiCutInParam();
            m_AllAttackCutIn = true;
        }
    }
}
