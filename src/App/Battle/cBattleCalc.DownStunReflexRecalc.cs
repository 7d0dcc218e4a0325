/*
 * Applies the side effects of a battle action for both sides: it predicts and clears down and
 * stun, clears guard, rolls and stores the kunoichi pursuit, applies absorption and reflection
 * results, picks auto-attack targets, reorders the turn queue, and re-runs per-target action
 * maths. Most methods read the current actor from m_ActorSide and m_ActorIndex and the current
 * action from m_CommandActionData (samurai) or m_EnemyActionData (enemy). Results are kept in
 * per-slot arrays such as m_Damage, m_Down, m_DownTotal, m_Critical and m_Absorption, indexed by
 * target slot. Model changes are mirrored into m_BattleDemo animations and m_UIMain order bars and
 * gauges as they happen. Visual feedback is queued in m_BattleEffectBuffer and played later in one
 * batch.
 */
using Samurai.App.Battle;
using Samurai.App.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using eSide = Samurai.App.Battle.eActorSide;

namespace Samurai.App.Battle
{
    public partial class cBattleCalc : Samurai.ThreeD.aBattleCalcBase
    {
        #region 公開メソッド

        /// <summary>
        /// 対象がダウンするか（スキル使用後）
        /// </summary>
        /// <param name="samurai"></param>
        /// <returns></returns>
        public bool checkWillDownThisAction(cSamurai samurai)
        {
            // A series of early exits. The result is true only for a living samurai in the deck
            // who is not already down and not guarding, hit by an enemy action aimed at the
            // opposing party, whose slot has a critical or an elemental critical flagged.
            if (samurai == null)
                return false;
            if (samurai.IsDead)
                return false;
            // The deck slot is the key into the per-slot result arrays read below. A samurai who
            // is not in the deck yields -1 and can never be predicted down.
            int index_ = getSamuraiIndex(samurai);
            if (index_ == -1)
                return false;
            if (samurai.Down)
                return false;

            // Only an enemy action can down a samurai, so the enemy action data is checked. Heals
            // and self-targeted enemy skills are rejected by the range test.
            cEnemyActionData enemy_action_ = m_EnemyActionData;
            if (enemy_action_ == null)
                return false;
            if (enemy_action_.Range != eAttackRange.EnemySingle && enemy_action_.Range != eAttackRange.EnemyAll)
                return false;
            if (samurai.IsGuard)
                return false;

            // For example, if the enemy's action rolled a critical against deck slot 2,
            // m_Critical[2] is true and the samurai in slot 2 is predicted to go down.
            if (m_Critical[index_] || m_ElementCritical[index_])
                return true;

            return false;
        }

        /// <summary>
        /// 対象がダウンするか（スキル使用後）
        /// </summary>
        /// <param name="enemy"></param>
        /// <returns></returns>
        public bool checkWillDownThisAction(cEnemy enemy)
        {
            // Mirrors the samurai overload, but reads the samurai's command action, because only a
            // samurai command can down an enemy.
            if (enemy == null)
                return false;
            if (enemy.IsDead)
                return false;
            int index_ = getEnemyIndex(enemy);
            if (index_ == -1)
                return false;
            if (enemy.Down)
                return false;

            cCommandActionData command_action_ = m_CommandActionData;
            if (command_action_ == null)
                return false;
            if (command_action_.Range != eAttackRange.EnemySingle && command_action_.Range != eAttackRange.EnemyAll)
                return false;
            if (enemy.IsGuard)
                return false;

            // The same per-slot arrays are read here with the enemy slot index. They hold
            // whichever side is being targeted by the current action.
            if (m_Critical[index_] || m_ElementCritical[index_])
                return true;

            return false;
        }

        /// <summary>
        /// インデックスを取得
        /// </summary>
        /// <param name="samurai"></param>
        /// <returns></returns>
        public int getSamuraiIndex(cSamurai samurai)
        {
            if (samurai == null)
                return -1;
            // Matches by reference across all DECK_MAX slots, so reserve slots past DECK_MAX_MAIN
            // are searched too. The first match wins.
            for (int i = 0; i < Constants.DECK_MAX; i++)
            {
                if (samurai == m_Player.Deck.getSamurai(i))
                    return i;
            }
            // -1 means the samurai is not in the deck. Callers such as checkWillDownThisAction
            // treat this as "no slot".
            return -1;
        }

        /// <summary>
        /// インデックスを取得
        /// </summary>
        /// <param name="enemy"></param>
        /// <returns></returns>
        public int getEnemyIndex(cEnemy enemy)
        {
            if (enemy == null)
                return -1;
            // Matches by reference against m_Enemy. killEnemy nulls a slot, so an enemy killed
            // through it is no longer found here.
            for (int i = 0; i < Constants.ENEMY_MAX; i++)
            {
                if (enemy == m_Enemy[i])
                    return i;
            }
            return -1;
        }

        #endregion
        #region ダウン

        #region ダウン解除

        /// <summary>
        /// ダウン解除（回復スキル）
        /// </summary>
        /// <param name="samurai"></param>
        public void recoveryDown(cSamurai samurai, bool skillFlag = false)
        {
            if (samurai == null)
                return;
            if (samurai.IsDead)
                return;

            // The index is looked up before any state changes, so every later call addresses the
            // same deck slot.
            int index_ = getSamuraiIndex(samurai);

            // The idle animation reset has to run before clearDown. Otherwise the Down check would
            // already read false. A stunned samurai is also returned to idle here, even though
            // only down is cleared.
            if (samurai.Down || samurai.Stun)
            {
                m_BattleDemo.resetToIdle(index_);
            }
            // The down flag and the down visuals are cleared whether or not the samurai was
            // actually down, so calling this on a standing samurai is harmless.
            samurai.clearDown();
            m_BattleDemo.resetDownSamurai(index_);
            // Only skill-driven recovery shows the DownCancel popup at the actor's centre node,
            // and only skill-driven recovery recomputes the slot's place in the turn order.
            if (skillFlag)
            {
                GameObject game_object_ = cUtility.SearchObjectFromName(CenterNodeName, m_BattleDemo.Samurai[index_].Object);
                m_UIMain.Damage(game_object_, eDamageType.DownCancel, 0, 0);
                repositionActorTurn(index_);
            }
        } // recoveryDown

        /// <summary>
        /// ダウン解除（回復スキル）
        /// </summary>
        /// <param name="enemy"></param>
        public void recoveryDown(cEnemy enemy, bool skillFlag = false)
        {
            if (enemy == null)
                return;
            if (enemy.IsDead)
                return;

            int index_ = getEnemyIndex(enemy);

            // Enemy counterpart of the samurai version. The idle reset happens before clearDown
            // for the same reason.
            if (enemy.Down || enemy.Stun)
            {
                m_BattleDemo.resetToIdleEnemy(index_);
            }
            enemy.clearDown();
            m_BattleDemo.resetDownEnemy(index_);
            if (skillFlag)
            {
                GameObject game_object_ = cUtility.SearchObjectFromName(CenterNodeName, m_BattleDemo.Enemy[index_].Object);
                m_UIMain.Damage(game_object_, eDamageType.DownCancel, 0, 0);
                // Beyond what the samurai version does, skill recovery of an enemy also drops any
                // stored kunoichi pursuit.
                repositionEnemyActorTurn(index_);

                //クノイチ追撃キャンセル
                cancelKunoichiPursuit(index_);
            }
        } // recoveryDown

        /// <summary>
        /// クノイチ追撃キャンセル
        /// </summary>
        /// <param name="index"></param>
        private void cancelKunoichiPursuit(int index)
        {
            // The index is not used. Whatever pursuit is stored is discarded by clearing the
            // single m_KunoichiPursuit slot.
            clearPursuit();
        } // cancelKunoichiPursuit

        #endregion

        #endregion
        #region エフェクト再生

        /// <summary>
        /// 演出再生
        /// </summary>
        public IEnumerator playEffectBufferAllCoroutine()
        {
            // The buffer's playEffect coroutine is started through cGameManager. The caller's
            // coroutine then resumes only after that coroutine finishes.
            yield return cGameManager.StartCoroutine(m_BattleEffectBuffer.playEffect());
        } // playEffectBufferAllCoroutine

        /// <summary>
        /// 演出再生中か
        /// </summary>
        /// <returns></returns>
        public bool isPlayingEffectBuffer()
        {
            // A polling alternative for callers that cannot yield on the coroutine above.
            return m_BattleEffectBuffer.isPlaying;
        } // isPlayingEffectBuffer

        #endregion
        #region アクションの対象に関する判定処理
        /// <summary>
        /// アクション対象が味方全員か
        /// </summary>
        /// <returns></returns>
        public bool isActionForAll()
        {
            // The samurai command takes priority over the enemy action when both are set. With
            // neither set, the range stays None and the result is false.
            eAttackRange range_ = eAttackRange.None;

            if (m_CommandActionData != null)
                range_ = m_CommandActionData.Range;
            else if (m_EnemyActionData != null)
                range_ = m_EnemyActionData.Range;

            // Both "all opponents" and "all allies" count. For example, an enemy PartyAll heal
            // with no samurai command set returns true.
            if (range_ == eAttackRange.EnemyAll || range_ == eAttackRange.PartyAll)
                return true;

            return false;
        } // isActionForAll
        #endregion
        #region スタン

        /// <summary>
        /// スタン: 敵
        /// </summary>
        /// <param name="index"></param>
        private bool stunEnemy(int index)
        {
            // Empty or dead slots return false and are left untouched, so callers can tell whether
            // a stun was actually applied.
            cEnemy enemy_ = m_Enemy[index];
            if (enemy_ == null)
                return false;
            if (enemy_.IsDead)
                return false;

            // The flag is set first, then the stun animation plays, then the enemy's next turn is
            // pushed back in the order.
            enemy_.Stun = true;

            m_BattleDemo.StunEnemy(index);
            delayEnemyActorTurn(index);

            return true;
        } // stunEnemy

        /// <summary>
        /// スタン: 侍
        /// </summary>
        /// <param name="index"></param>
        private bool stunSamurai(int index)
        {
            // Samurai counterpart of stunEnemy. It reads the deck slot instead of m_Enemy.
            cSamurai samurai_ = m_Player.Deck.getSamurai(index);

            if (samurai_ == null)
                return false;
            if (samurai_.IsDead)
                return false;

            // Same order as stunEnemy: set the flag, play the animation, delay the turn.
            samurai_.Stun = true;

            m_BattleDemo.StunSamurai(index);
            delayActorTurn(index);

            return true;
        } // stunSamurai

        /// <summary>
        /// スタン解除（回復スキル）
        /// </summary>
        /// <param name="samurai"></param>
        public void recoveryStun(cSamurai samurai, bool skillFlag = false)
        {
            if (samurai == null)
                return;
            if (samurai.IsDead)
                return;

            int index_ = getSamuraiIndex(samurai);

            // As in recoveryDown, the idle reset is tested before anything is cleared. Only the
            // stun is cleared here, so a samurai who was also down stays down.
            if (samurai.Down || samurai.Stun)
            {
                m_BattleDemo.resetToIdle(index_);
            }
            samurai.clearStun();
            m_BattleDemo.resetStunSamurai(index_);
        } // recoveryStun

        /// <summary>
        /// スタン解除（回復スキル）
        /// </summary>
        /// <param name="enemy"></param>
        public void recoveryStun(cEnemy enemy, bool skillFlag = false)
        {
            if (enemy == null)
                return;
            if (enemy.IsDead)
                return;

            int index_ = getEnemyIndex(enemy);

            // Enemy version. Down is left as it is, so an enemy that was both stunned and down
            // remains down.
            if (enemy.Down || enemy.Stun)
            {
                m_BattleDemo.resetToIdleEnemy(index_);
            }
            enemy.clearStun();
            m_BattleDemo.resetStunEnemy(index_);
        } // recoveryStun

        #endregion
        #region 防御態勢

        /// <summary>
        /// 防御態勢解除: 侍
        /// </summary>
        /// <param name="index"></param>
        private void clearGuardSamurai(int index)
        {
            // Acts only on a living samurai who is currently guarding. Anyone else is skipped
            // without touching the animation.
            cSamurai samurai_ = m_Player.Deck.getSamurai(index);
            if (samurai_ == null)
                return;
            if (samurai_.IsDead)
                return;
            if (!samurai_.IsGuard)
                return;

            samurai_.clearBattleStatusGuard();

            // After the guard status is removed, the guard pose is replaced by the idle animation.
            m_BattleDemo.resetToIdle(index);
        } // clearGuardSamurai

        /// <summary>
        /// 防御態勢解除: 敵
        /// </summary>
        /// <param name="index"></param>
        private void clearGuardEnemy(int index)
        {
            // Enemy counterpart of clearGuardSamurai, with the same guarding-only condition.
            cEnemy enemy_ = m_Enemy[index];
            if (enemy_ == null)
                return;
            if (enemy_.IsDead)
                return;
            if (!enemy_.IsGuard)
                return;

            enemy_.clearBattleStatusGuard();

            m_BattleDemo.resetToIdleEnemy(index);
        } // clearGuardEnemy

        #endregion
        #region ダウン

        /// <summary>
        /// このアクションでダウンしたか
        /// </summary>
        /// <returns></returns>
        private bool downThisAction()
        {
            // True as soon as any slot was downed at some point in this action. m_DownTotal is not
            // reset by clearBeforeRecalc, so it keeps downs from earlier recalculations within the
            // same action.
            foreach (bool down_ in m_DownTotal)
            {
                if (down_)
                    return true;
            }
            return false;
        } // downThisAction

        /// <summary>
        /// このアクションのダウンをクリア
        /// </summary>
        public void clearDownThisAction()
        {
            // Both arrays are cleared using m_Down.Length as the bound, so m_DownTotal must be at
            // least as long as m_Down.
            for (int index_ = 0; index_ < m_Down.Length; index_++)
            {
                m_Down[index_] = false;
                m_DownTotal[index_] = false;
            }
            m_LastActionIsDown = false;
            // Records whether every enemy was already down before the new action.
            // checkDownAllEnemyThisAction compares against this snapshot.
            m_AlreadyDownAllEnemy = checkDownAllEnemy();
            clearDownDamageAtOnce(); //ダウン時の巻き込みダメージ抑制をクリアする
        } // clearDownThisAction

        /// <summary>
        /// 敵のダウンとスタンを全解除
        /// </summary>
        public void clearDownAndStunAllEnemy()
        {
            // Empty and dead slots are skipped. Stun is checked first, and recoveryStun does not
            // clear down, so an enemy that is both stunned and down only loses the stun in this
            // pass.
            foreach (cEnemy enemy_ in m_Enemy)
            {
                if (enemy_ == null)
                    continue;
                if (enemy_.IsDead)
                    continue;
                if (enemy_.Stun)
                    recoveryStun(enemy_);
                else if (enemy_.Down)
                    recoveryDown(enemy_);
            }
        } // clearDownAndStunAllEnemy

        #endregion
        #region クノイチの追撃

        /// <summary>
        /// クノイチ追撃チェック
        /// </summary>
        /// <returns></returns>
        public bool enableKunoichiPursuitSituation()
        {
            // Pursuit is only possible when the actor is a samurai. That samurai must be present,
            // alive by HP and not flagged dead this action, must have downed someone this action,
            // and at least one enemy must still be standing.
            if (m_ActorSide != eSide.Samurai)
                return false;

            cSamurai samurai_ = m_Player.Deck.getSamurai(m_ActorIndex);
            if (samurai_ == null)
                return false;
            if (samurai_.IsDead)
                return false;

            // m_SamuraiDead is set by killSamurai, for example when reflected damage kills the
            // actor earlier in the same action.
            if (m_SamuraiDead[m_ActorIndex])
                return false;
            if (!downThisAction())
                return false;
            if (!checkExistStandingEnemy())
                return false;

            return true;
        } // enableKunoichiPursuitSituation

        /// <summary>
        /// クノイチの追撃を使えるか（行動発動前チェック：ダウン時）
        /// </summary>
        /// <returns></returns>
        public bool enableKunoichiPursuit()
        {
            // The actor is not re-checked below, because the situation check above has already
            // confirmed that the deck slot is a living samurai.
            if (!enableKunoichiPursuitSituation())
                return false;

            cSamurai samurai_ = m_Player.Deck.getSamurai(m_ActorIndex);

            bool result_ = false;

            // Random.Range(0, 100) returns 0 to 99, so a threshold of N gives an N percent chance.
            // Each later check runs only if every earlier one failed.
            int rand_ = UnityEngine.Random.Range(0, 100);
            if (rand_ < BC.KunoichiPursuitNormal)
                result_ = true;

            // 禁忌の協力チェック
            if (!result_ && checkCooperationB(getActorSamurai()))
                result_ = true;

            if (!result_)
            {
                // A second roll, made only when the actor's element matches the kunoichi's. For
                // example, with a normal threshold of 10 and an element threshold of 20, rolls of
                // 50 and then 15 still succeed.
                if (samurai_.Element == m_Player.Kunoichi.Element)
                {
                    rand_ = UnityEngine.Random.Range(0, 100);
                    if (rand_ < BC.KunoichiPursuitElement)
                        result_ = true;
                }
            }

            if (!result_)
            {
                // A last roll, made only when the actor's weapon type matches the kunoichi's, with
                // its own threshold.
                if (samurai_.WeaponType == m_Player.Kunoichi.WeaponType)
                {
                    rand_ = UnityEngine.Random.Range(0, 100);
                    if (rand_ < BC.KunoichiPursuitWeapon)
                        result_ = true;
                }
            }

            // This debug flag forces success after all the rolls have been made.
            if (m_UIMain.DebugPursuit100)
                result_ = true;

            return result_;
		} // enableKunoichiPursuit

        /// <summary>
        /// 追撃処理
        /// </summary>
        public void calcKunoichiPursuit()
        {
            // Only one pursuit can be stored at a time. Repeated calls do nothing until
            // clearPursuit empties the slot.
            if (m_KunoichiPursuit != null)
                return;

            cKunoichiPursuit kunoichi_pursuit_ = new cKunoichiPursuit(this);
            m_KunoichiPursuit = kunoichi_pursuit_;

            // The pursuit's feedback counter starts from zero each time a new pursuit is created.
            m_actionFeedbackCounter2 = 0;
        } // calcKunoichiPursuit

        #endregion
        #region その他
        /// <summary>
        /// このアクションでダウンした敵がすべて撃破されたか（あったか）
        /// </summary>
        /// <returns></returns>
        private bool checkDownAllEnemyThisAction()
        {
            // True only on the transition: all enemies are down now, but they were not all down
            // when clearDownThisAction took its snapshot.
            if (!checkDownAllEnemy())
                return false;
            if (m_AlreadyDownAllEnemy)
                return false;

            return true;
        } // checkDownAllEnemyThisAction
        #endregion
        #region 反射・吸収フィードバック

        /// <summary>
        /// フィードバックを消化した場合にTrue
        /// </summary>
        /// <returns></returns>
        public bool FeedbackAbsorptionAndReflex()
        {
            // The counter makes the method run once. The first call while the counter is zero does
            // the work, and every later call returns false until the counter is set back to zero.
            m_FeedbackAbsorptionAndReflexCounter++;
            if (m_FeedbackAbsorptionAndReflexCounter > 1)
                return false;

            bool result_ = false;

            // A positive m_Absorption entry means that slot absorbed the action. Who gains the HP
            // depends on the actor's side and the range. For example, a samurai EnemyAll attack
            // absorbed by enemy slot 1 heals enemy 1.
            for (int index_ = 0; index_ < m_Absorption.Length; index_++)
            {
                if (m_Absorption[index_] > 0)
                {
                    result_ = true;
                    if (m_ActorSide == eSide.Samurai)
                    {
                        switch (m_CommandActionData.Range)
                        {
                            case eAttackRange.EnemySingle:
                            case eAttackRange.EnemyAll:
                                FeedbackAbsorptionEnemy(index_);
                                break;
                            case eAttackRange.PartySingle:
                            case eAttackRange.PartyAll:
                            case eAttackRange.Myself:
                                FeedbackAbsorptionSamurai(index_);
                                break;
                        }
                    }
                    else
                    {
                        // Enemy actor: the directions are reversed. Enemy-targeting ranges hit
                        // samurai, and party or self ranges stay among the enemies.
                        switch (m_EnemyActionData.Range)
                        {
                            case eAttackRange.EnemySingle:
                            case eAttackRange.EnemyAll:
                                FeedbackAbsorptionSamurai(index_);
                                break;
                            case eAttackRange.PartySingle:
                            case eAttackRange.PartyAll:
                            case eAttackRange.Myself:
                                FeedbackAbsorptionEnemy(index_);
                                break;
                        }
                    }
                }
            }
            // Reflected damage, reflection turned into absorption, and reflection nullified are
            // all applied to the actor itself. Each one that occurs also makes the result true.
            if (m_ReflexDamage > 0)
            {
                result_ = true;
                FeedbackReflexDamage();
            }
            if (m_ReflexToAbsorption > 0)
            {
                result_ = true;
                FeedbackReflexToAbsorption();
            }
            if (m_ReflexToInvalid)
            {
                result_ = true;
                FeedbackReflexToInvalid();
            }

            // The feedback methods only queue effects into the buffer. They are played here in one
            // batch, and only if something was applied.
            if (result_)
				m_BattleMain.playEffectBufferAll();
            return result_;
        } // FeedbackAbsorptionAndReflex

        /// <summary>
        /// 吸収フィードバック（侍）
        /// </summary>
        /// <param name="index"></param>
        private void FeedbackAbsorptionSamurai(int index)
        {
            // An empty or dead slot gains nothing, so a fallen target's absorption is dropped.
            cSamurai samurai_ = m_Player.Deck.getSamurai(index);
			if (samurai_ == null)
				return;
			if (samurai_.IsDead)
				return;

			// The absorption effect is queued before HP is raised. The bar refreshes below then
			// read the new HP.
			addAbsorptionEffectForSamurai(index);
			samurai_.HP += m_Absorption[index];
            // Each samurai can appear in two UI lists, the actor order and the team order, and
            // each is refreshed when present.
            cPrefabControllerBattleUIOrderItem item_order_ = m_UIMain.GetActorOrder(index);
            cPrefabControllerBattleUIOrderItem item_team_order_ = m_UIMain.GetSamuraiTeamOrder(index);
            if (item_order_ != null)
                item_order_.UpdateHPMP(false, false);
            if (item_team_order_ != null)
                item_team_order_.UpdateHPMP(false, false);
		} // FeedbackAbsorptionSamurai

		/// <summary>
		/// 吸収フィードバック（敵）
		/// </summary>
		/// <param name="index"></param>
		private void FeedbackAbsorptionEnemy(int index)
        {
			// Same flow as the samurai version, with the enemy status gauge updated from HP and
			// HPMax.
			cEnemy enemy_ = m_Enemy[index];
			if (enemy_ == null)
				return;
			if (enemy_.IsDead)
				return;

			addAbsorptionEffectForEnemy(index);
			enemy_.HP += m_Absorption[index];
			cPrefabControllerBattleUIEnemyStatus item_enemy_status_ = m_UIMain.GetEnemyStatus(index);
			item_enemy_status_.SetHP(enemy_.HP, enemy_.HPMax);
            cPrefabControllerBattleUIOrderItem item_order_ = m_UIMain.GetEnemyOrder(index);
            if (item_order_ != null)
                item_order_.UpdateHPMP(false, false);
		} // FeedbackAbsorptionEnemy

		/// <summary>
		/// 反射フィードバック
		/// </summary>
		private void FeedbackReflexDamage()
        {
            // Reflection always hits the current actor, so the actor index is used and not a
            // target index.
            int index_ = m_ActorIndex;

			if (m_ActorSide == eSide.Samurai)
			{
				cSamurai samurai_ = m_Player.Deck.getSamurai(index_);
				if (samurai_ == null)
					return;
				if (samurai_.IsDead)
					return;

				addDamageEffectForSamurai(index_, eDamageType.Normal, m_ReflexDamage);
				// Debug modes undo the damage. Infinity always restores it, and the reserve mode
				// restores it unless isDebugReserveSamuraiHit says this slot may take hits.
				samurai_.HP -= m_ReflexDamage;
                if (m_UIMain.DebugInfinitySamurai)
                    samurai_.HP += m_ReflexDamage;
                else if(m_UIMain.DebugReserveSamurai && !isDebugReserveSamuraiHit(index_))
					samurai_.HP += m_ReflexDamage;
				// Taking reflected damage halves the actor's hate with integer division. For
				// example, 7 becomes 3.
				m_SamuraiHate[index_] /= 2;

                cPrefabControllerBattleUIOrderItem item_order_ = m_UIMain.GetActorOrder(index_);
                cPrefabControllerBattleUIOrderItem item_team_order_ = m_UIMain.GetSamuraiTeamOrder(index_);
                // If the reflection was lethal, any down pose is reset first, then statuses are
                // cleared, the death is recorded, the order item is hidden and hate is zeroed.
                if (samurai_.IsDead)
				{
					if (samurai_.Down)
						m_BattleDemo.resetDownSamurai(index_);
					samurai_.clearStatus(true);
					killSamurai(index_);
					if (item_order_ != null)
						item_order_.Hide(0);
					m_SamuraiHate[index_] = 0;
				}
				// The bars are refreshed even after a death, so they show the final HP.
				if (item_order_ != null)
					item_order_.UpdateHPMP(false, false);
                if (item_team_order_ != null)
                    item_team_order_.UpdateHPMP(false, false);
			}
			else
			{
				cEnemy enemy_ = m_Enemy[index_];
				if (enemy_ == null)
					return;
				if (enemy_.IsDead)
					return;

				// Enemy actor path: the effect is queued, HP is reduced, and the Infinity debug
				// flag can undo it.
				addDamageEffectForEnemy(index_, eDamageType.Normal, m_ReflexDamage);
				cPrefabControllerBattleUIOrderItem item_order_ = m_UIMain.GetActorOrder(index_);
				enemy_.HP -= m_ReflexDamage;
                if (m_UIMain.DebugInfinityEnemy)
                    enemy_.HP += m_ReflexDamage;
                // A lethal reflection kills the enemy, which nulls its slot, and adds c_HateFatal
                // hate to m_ActorIndex.
                if (enemy_.IsDead)
				{
					killEnemy(index_);
					if (item_order_ != null)
						item_order_.Hide(0);
					addHate(m_ActorIndex, Constants.c_HateFatal);
				}
				if (item_order_ != null)
					item_order_.UpdateHPMP(false, false);
				cPrefabControllerBattleUIEnemyStatus item_enemy_status_ = m_UIMain.GetEnemyStatus(index_);
				item_enemy_status_.SetHP(enemy_.HP, enemy_.HPMax);
                // Reflected damage dealt to an enemy is also credited to the point quest when one
                // is active, together with the slot's elemental critical flag.
                if(m_PointQuest != null && m_ReflexDamage > 0) {
                    m_PointQuest.SetDealDamage(m_ReflexDamage, m_ElementCritical[index_]);
                } // if
			}
		} // FeedbackReflexDamage

		/// <summary>
		/// 反射吸収フィードバック
		/// </summary>
		private void FeedbackReflexToAbsorption()
        {
            // Reflection turned into absorption heals the actor by m_ReflexToAbsorption. A dead or
            // empty actor slot gains nothing.
            int index_ = m_ActorIndex;

			if (m_ActorSide == eSide.Samurai)
			{
				cSamurai samurai_ = m_Player.Deck.getSamurai(index_);
				if (samurai_ == null)
					return;
				if (samurai_.IsDead)
					return;

				addAbsorptionEffectForSamurai(index_, m_ReflexToAbsorption);
				samurai_.HP += m_ReflexToAbsorption;
				cPrefabControllerBattleUIOrderItem item_order_ = m_UIMain.GetActorOrder(index_);
                cPrefabControllerBattleUIOrderItem item_team_order_ = m_UIMain.GetSamuraiTeamOrder(index_);
                if (item_order_ != null)
					item_order_.UpdateHPMP(false, false);
                if (item_team_order_ != null)
                    item_team_order_.UpdateHPMP(false, false);
            }
            else
			{
				cEnemy enemy_ = m_Enemy[index_];
				if (enemy_ == null)
					return;
				if (enemy_.IsDead)
					return;

				addAbsorptionEffectForEnemy(index_, m_ReflexToAbsorption);
				cPrefabControllerBattleUIOrderItem item_order_ = m_UIMain.GetActorOrder(index_);
				// After the heal is applied, the enemy's order bar and status gauge are refreshed.
				enemy_.HP += m_ReflexToAbsorption;
                if (m_UIMain.DebugInfinityEnemy)
                    enemy_.HP += m_ReflexToAbsorption;
                if (item_order_ != null)
					item_order_.UpdateHPMP(false, false);
				cPrefabControllerBattleUIEnemyStatus item_enemy_status_ = m_UIMain.GetEnemyStatus(index_);
				item_enemy_status_.SetHP(enemy_.HP, enemy_.HPMax);
			}
		} // FeedbackReflexToAbsorption

		/// <summary>
		/// 反射無効フィードバック
		/// </summary>
		private void FeedbackReflexToInvalid()
        {
            // A nullified reflection only queues an Invalid popup on the actor. HP is not changed.
            int index_ = m_ActorIndex;

			if (m_ActorSide == eSide.Samurai)
			{
				cSamurai samurai_ = m_Player.Deck.getSamurai(index_);
				if (samurai_ == null)
					return;
				if (samurai_.IsDead)
					return;

				addDamageEffectForSamurai(index_, eDamageType.Invalid, false);
			}
            else
			{
				cEnemy enemy_ = m_Enemy[index_];
				if (enemy_ == null)
					return;
				if (enemy_.IsDead)
					return;

				addDamageEffectForEnemy(index_, eDamageType.Invalid, false);
			}
		} // FeedbackReflexToInvalid

		/// <summary>
		/// 生存している人数を取得
		/// </summary>
		/// <returns></returns>
		private int getAliveSamuraiCount()
        {
            // All DECK_MAX slots are counted, reserves included. Empty, dead and Getaway samurai
            // are excluded.
            int count_ = 0;

            for (int i = 0; i < Constants.DECK_MAX; i++)
            {
                cSamurai samurai_ = m_Player.Deck.getSamurai(i);
                if (samurai_ != null && !samurai_.IsDead && !(samurai_.Getaway))
                    count_++;
            }

            return count_;
        } // getAliveSamuraiCount

        /// <summary>
        /// 生存している人数を取得
        /// </summary>
        /// <returns></returns>
        private int getAliveEnemyCount()
        {
            // Counts non-null living enemies. Slots emptied by killEnemy are not counted.
            int count_ = 0;

            foreach (cEnemy enemy_ in m_Enemy)
            {
                if (enemy_ != null && !enemy_.IsDead)
                    count_++;
            }

            return count_;
        } // getAliveEnemyCount
        #endregion

        /// <summary>
        /// スリップダウンフィードバック
        /// </summary>
        public bool feedbackSlipDown()
        {
            // When the action set m_SlipDown, the actor itself is knocked down on its own side. It
            // returns whether that happened.
            if (!m_SlipDown)
                return false;

            if (m_ActorSide == eSide.Samurai)
                downSamurai(m_ActorIndex);
            else
                downEnemy(m_ActorIndex);

            return true;
        } // feedbackSlipDown

        /// <summary>
        /// 全体攻撃時おまけ
        /// </summary>
        private void addBonusRateAllAttack()
        {
            // Each bonus is added to m_BonusRate at most once while its flag stays set. For
            // example, a weak-point critical adds BonusRateWeak and BonusRateCritical once each,
            // however many targets qualify.
            if (!m_isAllAttackBonusAdded)
            {
                m_BonusRate += BC.BonusRateAllAttack;
                m_isAllAttackBonusAdded = true;
            }
        } // addBonusRateAllAttack

        /// <summary>
        /// 弱点の追加ダメージボーナス
        /// </summary>
        private void addBonusRateWeak()
        {
            if (!m_isWeakBonusAdded)
            {
                m_BonusRate += BC.BonusRateWeak;
                m_isWeakBonusAdded = true;
            }
        } // addBonusRateWeak

        /// <summary>
        /// 会心の一撃ボーナス
        /// </summary>
        private void addBonusRateCritical()
        {
            if (!m_isCriticalBonusAdded)
            {
                m_BonusRate += BC.BonusRateCritical;
                m_isCriticalBonusAdded = true;
            }
        } // addBonusRateCritical

        /// <summary>
        /// 陰陽スキルの親密度を取得（メイン外から使うための関数）
        /// </summary>
        public int getIntimacy()
        {
            // Returns 0 when an enemy is acting or the actor's deck slot is empty. Otherwise it
            // reads the kunoichi's intimacy level for the actor's UniqueId.
            if (this.ActorSide == eSide.Samurai)
            {
                cSamurai samurai_ = m_GameParamManager.Player.Deck.getSamurai(this.ActorIndex);
                if (samurai_ != null)
                    return m_GameParamManager.Player.Kunoichi.GetIntimacyLevel(samurai_.UniqueId);
            }
            return 0;
        } // getIntimacy
        #region クノイチの追撃

        /// <summary>
        /// 追撃セットしているか
        /// </summary>
        /// <returns></returns>
        public bool readyPursuit()
        {
            // True while calcKunoichiPursuit has stored a pursuit that clearPursuit has not yet
            // discarded.
            return m_KunoichiPursuit != null;
        } // readyPursuit

        /// <summary>
        /// 追撃を削除
        /// </summary>
        public void clearPursuit()
        {
            m_KunoichiPursuit = null;
        } // clearPursuit

        #endregion
        #region Actor発動順

        /// <summary>
        /// 行動済みにする
        /// </summary>
        /// <param name="index"></param>
        public void performedActor(int index)
        {
            // Moves the actor into the current turn position and shifts the entries in between one
            // step later. For example, with [3,0,1,5,…], m_ActorTurn 1 and index 5, the result is
            // [3,5,0,1,…].
            int current_turn_index_ = m_ActorTurn;
            int actor_target_index_ = -1;

            for (int i = 0; i < Constants.c_ActorMax; i++)
            {
                if (index == m_ActorTurnArray[i])
                {
                    actor_target_index_ = i;
                    break;
                }
            }
            // Nothing changes if the actor is already at or before the current position, or is not
            // in the array at all (target -1).
            if (current_turn_index_ >= actor_target_index_)
                return;

            // The shift runs from back to front so that no entry is overwritten before it is
            // copied. Each moved entry's UI order slot is updated too.
            for (int i = actor_target_index_ - 1; i >= current_turn_index_; i--)
            {
                m_ActorTurnArray[i + 1] = m_ActorTurnArray[i];
                m_UIMain.SetActorOrder(m_ActorTurnArray[i + 1], i + 1, false);
            }
            m_ActorTurnArray[current_turn_index_] = index;
            m_UIMain.SetOrderCursor(current_turn_index_, false);
            m_UIMain.SetActorOrder(index, current_turn_index_, false);
            // The log prints the first eight entries of the turn array.
            Samurai.Debug.Log(eTTY.Battle, "m_ActorTurnArray:" + m_ActorTurnArray[0] + "," + m_ActorTurnArray[1] + "," + m_ActorTurnArray[2] + "," + m_ActorTurnArray[3] + "," + m_ActorTurnArray[4] + "," + m_ActorTurnArray[5] + "," + m_ActorTurnArray[6] + "," + m_ActorTurnArray[7]);
            // The moved actor is remembered in m_actorSkipIndex.
            m_actorSkipIndex = index;
		} // performedActor

		#endregion

		#region 自動攻撃の対象選択
		/// <summary>
		/// 敵にランダムに攻撃する場合の対象を取得
		/// </summary>
		/// <returns></returns>
		public int getAutoAttackTarget()
        {
            // A reused candidate list is cleared and refilled on every call. It first gathers
            // enemies the current command can actually hurt.
            ArrayList list_random = m_getAutoAttackTarget_candidate;

            list_random.Clear();
            for (int i = 0; i < Enemy.Length; i++)
            {
                cEnemy enemy_ = Enemy[i];
                if (enemy_ == null)
                    continue;
                if (enemy_.IsDead)
                    continue;
                // Enemies are skipped when this command would be nullified by buffs, damage or
                // physical invalidation, or when the enemy reflects or absorbs the command's
                // element.
                if (m_CommandActionData.EnableBuff && enemy_.getBattleStatusAntiPhysicalRate() <= 0.0f)
                    continue;
                if (m_CommandActionData.EnableInvalidDamage && enemy_.checkBattleStatusInvalidDamage())
                    continue;
                if (m_CommandActionData.EnableInvalidPhysical && enemy_.checkBattleStatusInvalidPhysical())
                    continue;
                if (enemy_.checkReflexElement(m_CommandActionData.Element))
                    continue;
                if (enemy_.checkAbsorptionElement(m_CommandActionData.Element))
                    continue;

                list_random.Add(i);
			}
            // Candidates are ordered with cCompareEnemyHP, so the final fallback is whichever
            // candidate that comparer ranks first.
            list_random.Sort(new cCompareEnemyHP(this));

			if (list_random.Count > 0)
			{
				// The preference order is: a downed enemy that is not stunned, then a stunned
				// enemy, then the first candidate in sorted order.
				foreach (int index_ in list_random)
				{
                    cEnemy enemy_ = Enemy[index_];
					if (enemy_.Down && !enemy_.Stun)
						return index_;
				}
				foreach (int index_ in list_random)
				{
                    cEnemy enemy_ = Enemy[index_];
					if (enemy_.Stun)
						return index_;
				}
                return (int)list_random[0];
			}

			// If no enemy is damageable, any living enemy is chosen at random. Random.Range with
			// int bounds excludes the maximum, so every index in the list is valid.
			list_random.Clear();
			{
				for (int i = 0; i < Enemy.Length; i++)
				{
					cEnemy enemy_ = Enemy[i];
					if (enemy_ == null)
						continue;
					if (enemy_.IsDead)
						continue;
                    list_random.Add(i);
				}
				if (list_random.Count > 0)
				{
					int rand_ = UnityEngine.Random.Range(0, list_random.Count);
					return (int)list_random[rand_];
				}
				// Only when no enemy is alive at all does this log an error and return -1.
				Debug.LogError("no target");
				return -1;
			}
        } // getAutoAttackTarget
        #endregion
        #region 再計算

        /// <summary>
        /// 対象を再計算（スキルにより何度も対象変更有）
        /// </summary>
		public void recalcAction(bool isSamurai, int index)
        {
            // ダメージ砲表として計算した情報をリセット消去する.
            clearBeforeRecalc(index);
            
            // The target is skipped after its slot has been cleared if the slot is empty or dead,
            // so it stays at the reset values.
            if (isSamurai)
            {
                cSamurai samurai_ = m_Player.Deck.getSamurai(index);
                if (samurai_ == null)
                    return;
                if (samurai_.IsDead)
                    return;
            }
            else
            {
                cEnemy enemy_ = m_Enemy[index];
                if (enemy_ == null)
                    return;
                if (enemy_.IsDead)
                    return;
            }

            Debug.Log(eTTY.Battle, string.Format("recalcAction({0}, {1})", isSamurai, index));

            // Recalculation always runs the per-target calculation in simulation mode.
            bool simulate_ = true;
            // The four combinations of actor side and target side choose the matching
            // single-target calculation. For example, an enemy acting on a samurai uses
            // calcActionEnemySamuraiSingle.
            if (m_ActorSide == eSide.Samurai)
            {
                if (!isSamurai)
                    calcActionSamuraiEnemySingle(index, simulate_);
                else
                    calcActionSamuraiPartySingle(index, simulate_);
            }
            else
            {
                if (!isSamurai)
                    calcActionEnemyAttackEnemySingle(index, simulate_);
                else
                    calcActionEnemySamuraiSingle(index, simulate_);
            }
        } // recalcAction

        /// <summary>
        /// Samurai再計算
        /// </summary>
        /// <param name="index"></param>
        public void recalcActionForSamurai(int index)
        {
            // Samurai entry point for the single-target recalculation above.
            recalcAction(true, index);
        } // recalcActionForSamurai

        /// <summary>
        /// Samurai再計算
        /// </summary>
        /// <param name="samurai"></param>
        public void recalcActionForSamurai(cSamurai samurai)
        {
            // If the samurai is not in the deck, the index is -1. clearBeforeRecalc ignores that
            // index, but recalcAction still reads the slot.
            recalcActionForSamurai(getSamuraiIndex(samurai));
        } // recalcActionForSamurai

        /// <summary>
        /// Enemy再計算
        /// </summary>
        /// <param name="index"></param>
        public void recalcActionForEnemy(int index)
        {
            // Enemy entry point for the single-target recalculation above.
            recalcAction(false, index);
        } // recalcActionForEnemy

        /// <summary>
        /// Enemy再計算
        /// </summary>
        /// <param name="enemy"></param>
        public void recalcActionForEnemy(cEnemy enemy)
        {
            recalcActionForEnemy(getEnemyIndex(enemy));
        } // recalcActionForEnemy

        /// <summary>
        /// Every enemy slot is visited, and recalcAction skips the empty or dead ones.
        /// </summary>
        public void recalcActionForEnemyAll()
        {
            for (int i = 0; i < m_Enemy.Length; i++)
            {
                recalcActionForEnemy(i);
            }
        } // recalcActionForEnemyAll

        public void recalcActionForSamuraiAll()
        {
            // Only main deck slots are recalculated. Reserves are never targets here.
            for (int i = 0; i < Constants.DECK_MAX_MAIN; i++)
            {
                recalcActionForSamurai(i);
            }
        } // recalcActionForSamuraiAll

        /// <summary>
        /// アクションの対象を再計算する
        /// </summary>
        public void recalcAction()
        {
            // Re-runs the whole current action according to its range, using the same side and
            // range switch as FeedbackAbsorptionAndReflex.
            if (m_ActorSide == eSide.Samurai)
            {
                switch (m_CommandActionData.Range)
                {
                    case eAttackRange.EnemySingle:
                        recalcActionForEnemy(m_TargetIndex);
                        break;
                    case eAttackRange.EnemyAll:
                        recalcActionForEnemyAll();
                        // After an all-enemy recalculation, a stored pursuit redirects
                        // m_TargetIndex to the pursuit's own Index.
                        if (readyPursuit())
                            m_TargetIndex = m_KunoichiPursuit.Index;
                        break;
                    case eAttackRange.PartySingle:
                        // The heal calculation for the whole action runs before the per-target
                        // recalculation, for both single and all-ally heals.
                        calcActionSamuraiHeal();
                        recalcActionForSamurai(m_TargetIndex);
                        break;
                    case eAttackRange.PartyAll:
                        calcActionSamuraiHeal();
                        recalcActionForSamuraiAll();
                        break;
                    case eAttackRange.Myself:
                        calcActionSamuraiMyself();
                        break;
                }
            }
            else
            {
                switch (m_EnemyActionData.Range)
                {
                    case eAttackRange.EnemySingle:
                        recalcActionForSamurai(m_TargetIndex);
                        break;
                    case eAttackRange.EnemyAll:
                        recalcActionForSamuraiAll();
                        break;
                    case eAttackRange.PartySingle:
                        // The enemy side uses the same pattern. Its heal calculation runs before
                        // the per-target recalculation.
                        calcActionEnemyHeal();
                        recalcActionForEnemy(m_TargetIndex);
                        break;
                    case eAttackRange.PartyAll:
                        calcActionEnemyHeal();
                        recalcActionForEnemyAll();
                        break;
                    case eAttackRange.Myself:
                        calcActionEnemyMyself();
                        break;
                }
            }
        } // recalcAction

        /// <summary>
        /// 再計算を行う前に呼ばれるクリア.
        /// 情報は、CalcActionXXにて計算処理されて情報かが代入されている
        /// 計算処理の前にいくつかクリアされていない部分がある.
        /// 場呼んた箇所は、CalcActionをを呼びだすのでここでクリア
        /// </summary>
        /// <param name="index"></param>
        public void clearBeforeRecalc(int index)
        {
            // Indices outside 0 to ENEMY_MAX-1 are ignored, including the -1 for "not found". The
            // same bound is used whichever side the slot belongs to.
            if (index < 0 || index >= Constants.ENEMY_MAX)
                return;
            
            // The target's hit flag is reset in every support hit, so stale support hits do not
            // survive the recalculation.
            foreach (cSupportHit support_ in m_SupportHitArray)
            {
                support_.Hit[index] = false;
            }
            
            m_Damage[index] = 0;
            m_ElementCritical[index] = false;
            // The resist rate goes back to 1.0, the neutral multiplier. The down and stun flags
            // for the slot are reset, but m_DownTotal is kept.
            m_ResistElementRate[index] = 1.0f;
            m_Down[index] = false;
            m_Stun[index] = false;            
        }

        /// <summary>
        /// 侍死亡
        /// </summary>
        /// <param name="index"></param>
        private void killSamurai(int index)
        {
            // Marks the samurai dead for this action, plays the death animation, marks the slot as
            // having acted so it will not take a turn, and plays the death voice.
            m_SamuraiDead[index] = true;
            m_BattleDemo.Samurai[index].SetDead(false, 0.5f);
            m_Performed[index] = true;
            m_BattleMain.playSamuraiVoiceDeckID(Constants.SAMURAI_VOICE_DEAD, index);
        } // killSamurai

        /// <summary>
        /// 死亡
        /// </summary>
        /// <param name="index"></param>
        private void killEnemy(int index)
        {
            // The enemy's slot is nulled, so later loops and getEnemyIndex skip it. A result code
            // is also recorded for the slot.
            m_BattleDemo.Enemy[index].SetDead(false, 0.5f);
            m_Enemy[index] = null;
            m_EnemyResult[index] = 0x01 << 1;
            // Enemies share the performed array with samurai and are offset by DECK_MAX_MAIN.
            m_Performed[Constants.DECK_MAX_MAIN + index] = true;
        } // killEnemy

        #endregion
        #region 行動前後の敵味方ステータスを更新している処理

        /// <summary>
        /// BattleStatusを更新（行動者）
        /// </summary>
        /// <param name="timing"></param>
        public void updateBattleStatusActor(eTimingSkillEffectEnd timing)
        {
            cBattleActor battle_actor_ = null;

            // m_Performer uses one combined index range. Values below DECK_MAX_MAIN are samurai
            // slots, and larger values are enemy slots after subtracting DECK_MAX_MAIN.
            if (m_Performer < Constants.DECK_MAX_MAIN)
            {
                int index_ = m_Performer;
                cSamurai samurai_ = m_Player.Deck.getSamurai(index_);
                if (samurai_ != null)
                    battle_actor_ = samurai_;
            }
            else
            {
                int index_ = m_Performer - Constants.DECK_MAX_MAIN;
                cEnemy enemy_ = m_Enemy[index_];
                if (enemy_ != null)
                    battle_actor_ = enemy_;
            }

            if (battle_actor_ == null)
                return;

            // The performer is passed as both target and cause, with the reserve flag off.
            battle_actor_.UpdateBattleStatus(timing, battle_actor_, false);
        } // updateBattleStatusActor

        /// <summary>
        /// BattleStatusを更新
        /// </summary>
        /// <param name="timing"></param>
        public void updateBattleStatusAll(eTimingSkillEffectEnd timing, cBattleActor actor = null)
        {
            // Living samurai in all deck slots are updated, and reserve slots are flagged. Only
            // main-party samurai get their positive status effects erased when PickReflexWall is
            // set.
            for (int i = 0; i < Constants.DECK_MAX; i++)
            {
                cSamurai samurai_ = m_Player.Deck.getSamurai(i);
                bool reserve_ = i >= Constants.DECK_MAX_MAIN;

                if (samurai_ == null)
                    continue;
                if (samurai_.IsDead)
                    continue;

                samurai_.UpdateBattleStatus(timing, actor, reserve_);
                if (!reserve_ && samurai_.PickReflexWall)
                {
                    //画面に仕様しているエフェクトを削除用メソッドを呼び出し
                    BattleDemo.Samurai[i].DisplayErasePositiveStatusEffect();
                }
            }
            // Living enemies are updated the same way, and their positive status effects are
            // erased when PickReflexWall is set.
            for (int i = 0; i < Constants.ENEMY_MAX; i++)
            {
                cEnemy enemy_ = m_Enemy[i];

                if (enemy_ == null)
                    continue;
                if (enemy_.IsDead)
                    continue;

                enemy_.UpdateBattleStatus(timing, actor, false);
                if (enemy_.PickReflexWall)
                {
                    //画面に仕様しているエフェクトを削除用メソッドを呼び出し
                    BattleDemo.Enemy[i].DisplayErasePositiveStatusEffect();
                }
            }
        } // updateBattleStatusAll

        /// <summary>
        /// BattleStatusを更新（控え侍のみ）
        /// </summary>
        /// <param name="timing"></param>
        public void updateBattleStatusReserveAll(eTimingSkillEffectEnd timing, cBattleActor actor = null)
        {
            // Updates only the reserve slots, from DECK_MAX_MAIN up to DECK_MAX, always with the
            // reserve flag on.
            for (int i = Constants.DECK_MAX_MAIN; i < Constants.DECK_MAX; i++)
            {
                cSamurai samurai_ = m_Player.Deck.getSamurai(i);

                if (samurai_ == null)
                    continue;
                if (samurai_.IsDead)
                    continue;

                samurai_.UpdateBattleStatus(timing, actor, true);
            }
        } // updateBattleStatusReserveAll

        /// <summary>
        /// この攻撃で倒すか
        /// </summary>
        /// <returns></returns>
        public bool checkAttackFinish()
        {
            // There is no finish without a valid target that was hit.
            if (TargetIndex < 0)
                return false;
            if (!Hit[TargetIndex])
                return false;

            if (m_BattleMain.PvpMain != null)
            {
                // PvP: a Loose attack series cannot finish while the rival still has more than one
                // living samurai. Otherwise the PvP controller decides.
                if (m_isApprovedAttackSeries && CommandActionData != null && CommandActionData.AttackSeriesType == eAttackSeriesType.Loose)
                {
                    int alive_samurai_num = m_BattleMain.PvpMain.RivalDeck.getAliveSamuraiNum();
                    if (alive_samurai_num > 1)
                        return false;
                }
                return m_BattleMain.PvpMain.checkAttackFinish();
            }
            else
            {
                // An overkill target never counts as finished here. A Loose series requires
                // exactly one living enemy.
                if (Enemy[TargetIndex].IsOverKill)
                    return false;
                if (m_isApprovedAttackSeries && CommandActionData != null && CommandActionData.AttackSeriesType == eAttackSeriesType.Loose)
                {
                    int alive_enemy_num = 0;
                    foreach (cEnemy enemy_ in Enemy)
                    {
                        if (enemy_ == null)
                            continue;
                        if (!enemy_.IsDead)
                            alive_enemy_num++;
                    }
                    if (alive_enemy_num > 1)
                        return false;
                }
                // Finishes when the computed damage at least equals the current HP. For example,
                // HP 120 against damage 150 returns true.
                return Enemy[TargetIndex].HP <= Damage[TargetIndex];
            }
        } // checkAttackFinish

        /// <summary>
        /// HOT回復を反映
        /// </summary>
        public void UpdateBattleStatusTurnBase()
        {
            // For each living main-party samurai, any positive regeneration is added to HP with a
            // Cure popup and a heal effect.
            for (int i = 0; i < Constants.DECK_MAX_MAIN; i++)
            {
                cSamurai samurai_ = m_Player.Deck.getSamurai(i);

                if (samurai_ == null)
                    continue;
                if (samurai_.IsDead)
                    continue;

                // HOT
                int regenerate_ = samurai_.getReGenerateHP();
                if (regenerate_ > 0)
                {
                    samurai_.HP += regenerate_;

                    GameObject game_object_ = cUtility.SearchObjectFromName(CenterNodeName, m_BattleDemo.Samurai[i].Object);
                    m_UIMain.Damage(game_object_, eDamageType.Cure, regenerate_);
                    m_BattleDemo.HealHPEffectForSamurai(i, 1);
                }

                // Both order bars are refreshed for every living main samurai, even when nothing
                // was regenerated.
                cPrefabControllerBattleUIOrderItem item_order_ = m_UIMain.GetActorOrder(i);
                cPrefabControllerBattleUIOrderItem item_team_order_ = m_UIMain.GetSamuraiTeamOrder(i);
                if (item_order_ != null)
                    item_order_.UpdateHPMP(false, false);
                if (item_team_order_ != null)
                    item_team_order_.UpdateHPMP(false, false);
            }
        } // UpdateBattleStatusTurnBase
        #endregion
        #region 禁忌

        /// <summary>
        /// 行動時CP付与
        /// </summary>
        public void AddEnemyCpByAction()
        {
            // Only an enemy actor can gain CP, and only when it is present and alive.
            if (m_ActorSide == eSide.Samurai)
                return;

            cEnemy enemy = m_Enemy[m_ActorIndex];
            if (enemy == null)
                return;
            if (enemy.IsDead)
                return;

            // CP is gained only for a no-cost physical command that hit.
            if (m_EnemyActionData != null
                    && m_EnemyActionData.isNoCostCommand
                    && m_EnemyActionData.isPhysicalAttack
                    && actionIsHit()) {
                enemy.GainCP();
            }
        }
        #endregion
    } // cBattleCalc
}
