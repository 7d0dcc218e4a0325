using UnityEngine;
using System;

namespace Samurai.App.Battle
{
    public partial class cBattleCalc : Samurai.ThreeD.aBattleCalcBase
    {

        private void actionFeedbackKunoichiPursuit(int index)
        {
            cEnemy enemy = m_Enemy[index];
            if (enemy == null)
            {
                return;
            }
            if (enemy.IsDead)
            {
                return;
            }
            if (m_BattleDemo.Enemy[index].Object == null)
            {
                return;
            }
            GameObject enemyNodeCenter = cUtility.SearchObjectFromName(CenterNodeName, m_BattleDemo.Enemy[index].Object);


            if (!m_KunoichiPursuit.Hit[index])
            {
                m_UIMain.Damage(enemyNodeCenter, eDamageType.Miss, 0, 0);
                return;
            }
            if (m_KunoichiPursuit.Invalid[index])
            {
                m_UIMain.Damage(enemyNodeCenter, eDamageType.Invalid, 0, 0);
                return;
            }
            eDamageType type = eDamageType.Normal;
            if (m_KunoichiPursuit.Pursuit == Samurai.App.Common.eKunoichiPursuit.Critical)
            {
                type = eDamageType.Critical;
            }
            if (m_KunoichiPursuit.Resist[index])
            {
                type = eDamageType.Resist;
            }
            int damage = m_KunoichiPursuit.Damage[index];
            if (m_KunoichiPursuit.InstantDeath)
            {
                damage = (enemy.HPMax <= 99999) ? 99999 : enemy.HPMax;
                m_UIMain.BattleEffectInstantDeath(enemyNodeCenter);
            }
            else
            {
                m_UIMain.Damage(enemyNodeCenter, type, damage, 0);
            }
            cPrefabControllerBattleUIOrderItem enemyOrder = m_UIMain.GetEnemyOrder(index);
            enemy.HP -= damage;
#if CK_ENABLE_DEBUG
            if (m_UIMain.DebugInfinityEnemy && damage > 0)
            {
                enemy.HP += damage;
            }
#endif
            if (m_KunoichiPursuit.Down[index])
            {
                m_Down[index] = true;
                m_DownTotal[index] = true;
                downEnemy(index);
            }
            if (enemy.IsDead)
            {
                killEnemy(index);
                if (enemyOrder != null)
                {
                    enemyOrder.Hide();
                }
            }
            cPrefabControllerBattleUIEnemyStatus enemyStatus = m_UIMain.GetEnemyStatus(index);
            enemyStatus.SetHP(enemy.HP, enemy.HPMax);
            if (!enemy.IsDead)
            {
                enemyStatus.Show();
            }
            if (enemyOrder != null)
            {
                enemyOrder.UpdateHPMP(false);
            }
        }


        public void actionFeedbackAllAttack()
        {
            m_actionFeedbackCounter2++;
            if (m_actionFeedbackCounter2 > 1)
            {
                return;
            }

            for (int enemyIndex = 0; enemyIndex < eEnemyMax5; enemyIndex++)
            {
                cEnemy enemy = m_Enemy[enemyIndex];
                if (enemy == null)
                {
                    continue;
                }
                if (enemy.IsDead)
                {
                    continue;
                }
                if (m_BattleDemo.Enemy[enemyIndex].Object == null)
                {
                    continue;
                }
                GameObject enemyNodeCenter = cUtility.SearchObjectFromName(CenterNodeName, m_BattleDemo.Enemy[enemyIndex].Object);
                cPrefabControllerBattleUIOrderItem enemyOrder = m_UIMain.GetEnemyOrder(enemyIndex);
                int damage = m_AllAttackDamage[enemyIndex];
                eDamageType type = m_AllAttackDamageType[enemyIndex];

                m_UIMain.Damage(enemyNodeCenter, type, damage, 0);

                enemy.HP -= damage;
#if CK_ENABLE_DEBUG
                if (m_UIMain.DebugInfinityEnemy && damage > 0)
                {
                    enemy.HP += damage;
                }
#endif
                if (enemy.IsDead)
                {
                    killEnemy(enemyIndex);
                    if (enemyOrder != null)
                    {
                        enemyOrder.Hide();
                    }
                }
                cPrefabControllerBattleUIEnemyStatus enemyStatus = m_UIMain.GetEnemyStatus(enemyIndex);
                enemyStatus.SetHP(enemy.HP, enemy.HPMax);
                if (!enemy.IsDead)
                {
                    enemyStatus.Show();
                }
                if (enemyOrder != null)
                {
                    enemyOrder.UpdateHPMP(false);
                }
            }
            ActionFeedbackShowChakraGet();

            addBonusRateAllAttack();
            // 全滅完了ボーナス
            bool finish = true;
            foreach (cEnemy enemy in m_Enemy)
            {
                if (enemy == null)
                {
                    continue;
                }
                if (!enemy.IsDead)
                {
                    finish = false;
                    break;
                }
            }
            if (finish)
            {
                m_BonusRate += BC.BonusRateAllAttackFinish;
            }
#if PointQuest
            if (m_PointQuest != null)
            {
                m_PointQuest.AddAllAttack(finish);
            }
#endif
        }

        //
        // くのいち演出
        //

        // くのいちの演出
        public void FeedbackKunoichiCommand()
        {
            switch (m_KunoichiCommandData.KunoichiCommandEffect)
            {
                case Samurai.App.Common.eKunoichiCommandEffect.ReGenerateHp:
                    {
                        var command = new Samurai.App.Common.cKunoichiCommand(m_KunoichiCommandData);
                        m_KunoichiCommandArray.Add(command);
                        feedbackKunoichiCommandRegenerate();
                    }
                    break;

                case Samurai.App.Common.eKunoichiCommandEffect.Escape:
                    break;

                case Samurai.App.Common.eKunoichiCommandEffect.HealHp:
                    break;

                case Samurai.App.Common.eKunoichiCommandEffect.GetElementChakra:
                case Samurai.App.Common.eKunoichiCommandEffect.GetRandomChakra:
                    feedbackKunoichiCommandGetChakra();
                    break;

                case Samurai.App.Common.eKunoichiCommandEffect.ClearNegativeStatus:
                    feedbackKunoichiCommandClearNegativeStatus();
                    break;

                case Samurai.App.Common.eKunoichiCommandEffect.AttackUp:
                case Samurai.App.Common.eKunoichiCommandEffect.UnderPhysicalDamage:
                case Samurai.App.Common.eKunoichiCommandEffect.UnderMagicDamage:
                case Samurai.App.Common.eKunoichiCommandEffect.ClearPositiveStatus:
                case Samurai.App.Common.eKunoichiCommandEffect.BoostAllParam:
                default:
                    feedbackKunoichiCommandStatusBuff();
                    break;
            }

            m_BattleMain.playEffectBufferAll();
        }

        // チャクラ回復
        private void feedbackKunoichiCommandGetChakra()
        {
            if (m_MPGain == 0 || m_MPElement == Samurai.App.Common.eElement.None) return;

            for (int i = 0; i < Constants.DECK_MAX_MAIN; ++i)
            {
                var samurai = m_Player.Deck.getSamurai(i);
                if (samurai == null) continue;
                if (samurai.IsDead || samurai.Element != m_MPElement) continue;
                samurai.MP += samurai.MPMax * m_MPGain / 100;
            }
        }

        // ステータスバフ5種
        private void feedbackKunoichiCommandStatusBuff()
        {
            for( int i=0; i<m_BattleStatus.Count; i++ ) {
                var status = (Samurai.App.Common.cBattleStatus)m_BattleStatus[i];

                switch (m_KunoichiCommandData.Range)
                {
                    case Samurai.App.Common.eAttackRange.EnemySingle:
                        feedbackKunoichiCommandStatusBuffEnemy(m_TargetIndex, status);
                        break;

                    case Samurai.App.Common.eAttackRange.EnemyAll:
                        feedbackKunoichiCommandStatusBuffEnemyAll(status);
                        break;

                    case Samurai.App.Common.eAttackRange.PartySingle:
                        feedbackKunoichiCommandStatusBuffParty(m_TargetIndex, status);
                        break;

                    case Samurai.App.Common.eAttackRange.PartyAll:
                        feedbackKunoichiCommandStatusBuffPartyAll(status);
                        break;
                }
            }
            setDisplayBattleStatusAll();
        }

        // ヒーリング
        private void feedbackKunoichiCommandRegenerate()
        {
            for (int i = 0; i < Constants.DECK_MAX_MAIN; ++i)
            {
                regenerateEffect(i);
            }
        }

        // 浄化
        private void feedbackKunoichiCommandClearNegativeStatus()
        {
            switch (m_KunoichiCommandData.Range)
            {
                case Samurai.App.Common.eAttackRange.PartySingle:
                    if (TargetIndex >= 0)
                        cureAllNegativeStatus(TargetIndex);
                    break;

                case Samurai.App.Common.eAttackRange.PartyAll:
                    for (int i = 0; i < Constants.DECK_MAX_MAIN; ++i)
                        cureAllNegativeStatus(i);
                    break;
            }
            setDisplayBattleStatusAll();
        }
        private void feedbackKunoichiCommandStatusBuffEnemy(int index, Samurai.App.Common.cBattleStatus status)
        {
            string tag = "cBattleCalc.feedbackKunoichiCommandStatusBuffEnemy_9999";

            cEnemy enemy = m_Enemy[index];
            if (enemy == null)
            {
                return;
            }
            addBattleStatusForEnemy(tag, index, status, true);
        }
        private void feedbackKunoichiCommandStatusBuffEnemyAll( Samurai.App.Common.cBattleStatus status ) {
            for( int i=0; i<eEnemyMax5; i++ ) {
                feedbackKunoichiCommandStatusBuffEnemy( i, status ) ;
            }
        }
        private void feedbackKunoichiCommandStatusBuffParty(int index, Samurai.App.Common.cBattleStatus status)
        {
            string tag = "cBattleCalc.feedbackKunoichiCommandStatusBuffParty_6666";

            Samurai.App.Common.cSamurai samurai = m_Player.Deck.getSamurai(index);
            if (samurai == null)
            {
                return;
            }
            if (samurai.IsDead)
            {
                return;
            }

            addBattleStatusForSamurai(tag, index, status, true);
        }
        private void feedbackKunoichiCommandStatusBuffPartyAll(Samurai.App.Common.cBattleStatus status)
        {
            for (int i = 0; i < Constants.DECK_MAX_MAIN; ++i)
            {
                feedbackKunoichiCommandStatusBuffParty(i, status);
            }
        }

        // くのいち演出（倍速で表示）
        // ここでは、cBattleCalc.actionFeedback()とは異なり、
        // 次のターンに備えて、攻撃側・受け側の双方をすでに計算し尽くしているので、
        // en.action_result 側での整合性チェックは不要（ので、
        // cBattleCalc.actionFeedback()で行っている非表示などはしない）。
        private bool actionFeedbackSamuraiHealMulti(int index)
        {
            if (m_Hit[index])
            {
                m_Heal = -m_Damage[index];
                if (m_BattleDemo.Samurai[index].Object == null)
                {
                    return false;
                }
                addHealEffectForSamurai(index);
                m_BattleMain.updateUIHPKunoichiMulti(index, m_Damage[index]);
            }
            return false;
        }

        private bool actionFeedbackSamuraiHealAllMulti()
        {
            for (int i = 0; i < Constants.DECK_MAX_MAIN; i++)
            {
                actionFeedbackSamuraiHealMulti(i);
            }
            return false;
        }

        private bool actionFeedbackSamuraiAttackSamuraiSingleMulti(int index)
        {
            if (m_BattleDemo.Samurai[index] == null) return false;
            if (m_BattleDemo.Samurai[index].Object == null) return false;

            addDamageEffectForSamuraiAuto(index, false);
            if (m_Hit[index])
            {
                int damage = m_Damage[index];
                m_BattleMain.updateUIHPKunoichiMulti(index, damage);
            }
            cGameManager.StartCoroutine(m_BattleMain.playSkillCutInMulti(index));
            return false;
        }

        private bool actionFeedbackEnemySamuraiSingleMulti(int index)
        {
            if (m_BattleDemo.Samurai[index] == null) return false;
            if (m_BattleDemo.Samurai[index].Object == null) return false;

            // 「interruptHit → down進行不能バグ対応（呼び位置見る10）」
            bool isDownPrev = m_BattleMain.isDownKunoichiMulti(index);

            if (!m_InterruptHit)
            {
                addDamageEffectForSamuraiAuto(index, isDownPrev, m_EnemyActionData.AttackSeriesOverKill);

            }
            if (m_Hit[index])
            {
                bool down = false;
                int damage = m_Damage[index];
                if (m_ElementCritical[index])
                {
                    down = !isDownPrev; // ダウン済みならスルー // 後で必殺[業]
                }
                else if (m_Critical[index])
                {
                    down = !isDownPrev; // ダウン済みならスルー // 後で必殺[撃]
                }

                if (down)
                {
                    m_BattleDemo.DownSamurai(index);
                    m_BattleMain.setDownKunoichiMulti(index, true);
                    addDamageEffectForSamurai(index, eDamageType.Down, m_EnemyActionData.AttackSeriesOverKill);
                }
                m_BattleMain.updateUIHPKunoichiMulti(index, damage);
            }
            cGameManager.StartCoroutine(m_BattleMain.playSkillCutInMulti(index));
            return false;
        }

        private bool actionFeedbackEnemySamuraiAllMulti()
        {
            for (int i = 0; i < Constants.DECK_MAX_MAIN; i++)
            {
                actionFeedbackEnemySamuraiSingleMulti(i);
            }
            return false;
        }

        private bool actionFeedbackEnemyHealMulti(int index)
        {
            if (EnemyActionData.Icon != Samurai.App.Common.eCommandActionIcon.Heal)
            {
                cEnemy enemy = m_Enemy[index];
                // ダウンしたなら true にする
                bool down = false;
                if (m_BattleDemo.Enemy[index] == null) return down;
                if (m_BattleDemo.Enemy[index].Object == null) return down;

                addDamageEffectForEnemyAuto(index, false);

                if (m_Hit[index])
                {
                    if (m_ElementCritical[index])
                    {
                        if (enemy.checkBattleStatusAvoidDown())
                        {
                            m_Down[index] = false;
                        }
                        if (m_Down[index])
                        {
                            down = true;
                            addDamageEffectForEnemy(index, eDamageType.Down, false);
                        }
                    }
                    else if (m_Critical[index])
                    {
                        if (enemy.checkBattleStatusAvoidDown())
                        {
                            m_Down[index] = false;
                        }
                        if (m_Down[index])
                        {
                            down = true;
                            addDamageEffectForEnemy(index, eDamageType.Down, false);
                        }
                    }
                    enemy.HP -= m_Damage[index];
                    if (enemy.IsDead)
                    {
                        killEnemy(index);
                    }
                }
                cPrefabControllerBattleUIEnemyStatus enemyStatus = m_UIMain.GetEnemyStatus(index);
                enemyStatus.SetHP(enemy.HP, enemy.HPMax);

                return down;
            }
            else
            {
                m_Heal = -m_Damage[index];
                return actionFeedbackEnemyHeal(index);
            }
        }

        private bool actionFeedbackEnemyHealAllMulti()
        {
            for (int i = 0; i < eEnemyMax5; i++)
            {
                cEnemy enemy = m_Enemy[i];
                if (enemy == null) continue;
                if (enemy.IsDead) continue;
                actionFeedbackEnemyHealMulti(i);
            }
            return false;
        }

        private bool actionFeedbackEnemyAttackedInterruptMulti()
        {
            // 怒りの闘気使用サムライの index
            int index = m_ActorIndex;

            cEnemy enemy = m_Enemy[index];
            // ダウンしたなら true にする
            bool down = false;

            if (m_BattleDemo.Enemy[index].Object == null) return false;

            if (m_InterruptHit)
            {
                addHate(m_TargetIndex, Constants.c_HateSingleAttack);

                if (m_InterruptElementCritical)
                {
                    addInterruptDamageEffectForEnemy(index, eDamageType.Weak);

                    if (!enemy.Down && !enemy.checkBattleStatusAvoidDown())
                    {
                        down = true;

                        getChakraFromEnemy(index);

                        addAllAttackCount(1);
                    }

                }
                else
                {
                    addInterruptDamageEffectForEnemy(index, eDamageType.Normal);
                }

                enemy.HP -= m_InterruptDamage;
#if CK_ENABLE_DEBUG
                if (m_UIMain.DebugInfinityEnemy && m_InterruptDamage > 0)
                {
                    enemy.HP += m_InterruptDamage;
                }
#endif
                if (enemy.IsDead)
                {
                    killEnemy(index);
                }

                if (down)
                {
                    downEnemy(index);
                    checkBurstFlagForCounter();
                    addHate(m_TargetIndex, Constants.c_HateDown);
                }

                cPrefabControllerBattleUIEnemyStatus enemyStatus = m_UIMain.GetEnemyStatus(index);
                enemyStatus.SetHP(enemy.HP, enemy.HPMax);

                // 演出倍速対応
                if (m_BattleMain.Mode != cSceneControllerBattleMain.eMode.Multi)
                {
                    if (!enemy.IsDead)
                    {
                        enemyStatus.Show();
                    }
                }
            }

            return down;
        }

        // 援護演出倍速処理後
        private bool supportActionFeedbackSamuraiPartySingleMulti(int index)
        {
            string tag = "NOGENRE_";

            if (m_BattleDemo.Samurai[index] == null) return false;
            if (m_BattleDemo.Samurai[index].Object == null) return false;
            for (int i = 0; i < m_BattleStatus.Count; ++i)
            {
                cSupportHit supportHit = (cSupportHit)m_SupportHitArray[i];
                
                // ウエポンは除外
                if (supportHit.IsWeapon()) continue;
                
                if (supportHit.Hit[index])
                {
                    // 自分の援護演出は発動させない
                    if (index == m_ActorIndex)
                    {
                        ((Samurai.App.Common.cBattleStatus)m_BattleStatus[i]).Activated = true;
                    }
                    else
                    {
                        ((Samurai.App.Common.cBattleStatus)m_BattleStatus[i]).Activated = false;
                    }
                    addBattleStatusForKunoichi(tag + i.ToString(), index, (Samurai.App.Common.cBattleStatus)m_BattleStatus[i], true);
                }
                else
                {
                    addBattleStatusEffectNoHitForSamurai(tag + i.ToString(), index, (Samurai.App.Common.cBattleStatus)m_BattleStatus[i]);
                }
            }
            return false;
        }

        private bool supportActionFeedbackSamuraiPartyAllMulti()
        {
            bool down = false;
            for (int i = 0; i < Constants.DECK_MAX_MAIN; ++i)
            {
                bool singleDown = supportActionFeedbackSamuraiPartySingleMulti(i);
                if (singleDown)
                {
                    down = singleDown;
                }
            }
            return down;
        }

        private bool supportActionFeedbackSamuraiMyselfMulti()
        {
            // 自己対象の場合は自分がindex
            int index = m_ActorIndex;
            return supportActionFeedbackSamuraiPartySingleMulti(index);
        }

		//
		//	計算
		//

		public void calcAction()
        {
            m_AttackSeriesCount++;

            if (m_ActorSide == eActorSide.Samurai)
            {
                m_isApprovedAttackSeries = ((m_AttackSeriesCount < m_CommandActionData.AttackSeriesMax) ? 
					m_CommandActionData.AttackSeriesRandom : false);

                // 戦闘ステータスの追加。サポートアクションかどうかの配列要素の追加も
                if (m_CommandActionData.AddStatus != Samurai.App.Common.eBattleStatus.None)
                {
                    Samurai.App.Common.cBattleStatus battleStatus = cBattleCalcCommon.createBattleStatus(
						m_CommandActionData, getActorSamurai());
                    m_BattleStatus.Add(battleStatus);
                    m_SupportHitArray.Add(new cSupportHit(m_CommandActionData.ID, true));
                }

                // ウエポン効果発動
                if (m_CommandActionData.Icon == Samurai.App.Common.eCommandActionIcon.Physical && m_Player.Deck.getSamurai(m_ActorIndex).getWeaponEffect() != Samurai.App.Common.eWeaponEffect.None)
                {
                    calcWeaponEffectBattleStatus();
                }

                if (checkActionIsSupport())
                {
                    //サポートアクションの計算
                    m_StatusAction = true;

                    switch (m_CommandActionData.Range)
                    {
                        case Samurai.App.Common.eAttackRange.EnemySingle:
                            calcSupportActionSamuraiEnemySingle(m_TargetIndex);
                            break;
                        case Samurai.App.Common.eAttackRange.EnemyAll:
                            calcSupportActionSamuraiEnemyAll();
                            break;
                        case Samurai.App.Common.eAttackRange.PartySingle:
                            calcSupportActionSamuraiPartySingle(m_TargetIndex);
                            break;
                        case Samurai.App.Common.eAttackRange.PartyAll:
                            calcSupportActionSamuraiPartyAll();
                            break;
                        case Samurai.App.Common.eAttackRange.Myself:
                            calcSupportActionSamuraiMyself();
                            break;
                    }
                }
                else
                {
                    //通常アクションの計算
                    switch (m_CommandActionData.Range)
                    {
                        case Samurai.App.Common.eAttackRange.EnemySingle:
                            calcActionSamuraiEnemySingle(m_TargetIndex);
                            break;
                        case Samurai.App.Common.eAttackRange.EnemyAll:
                            calcActionSamuraiEnemyAll();
							if ( readyPursuit() ) {
								m_TargetIndex = m_KunoichiPursuit.Index;
							}
                            break;
                        case Samurai.App.Common.eAttackRange.PartySingle:
                            calcActionSamuraiHeal();
							calcActionSamuraiPartySingle(m_TargetIndex);
                            break;
                        case Samurai.App.Common.eAttackRange.PartyAll:
                            calcActionSamuraiHeal();
                            calcActionSamuraiPartyAll();
                            break;
						case Samurai.App.Common.eAttackRange.Myself:
							calcActionSamuraiMyself();
							break;
                    }
                }

                if (CommandActionData.SpecialData != null)
                {
                    m_SpecialAction.isPvp = false;
                    m_SpecialAction.SamuraiDeck = m_Player.Deck;
                    m_SpecialAction.Enemy = Enemy;
                    m_SpecialAction.SamuraiMax = Constants.DECK_MAX_MAIN;
                    m_SpecialAction.EnemyMax = Constants.ENEMY_MAX;
                    m_SpecialAction.calcAction(CommandActionData.SpecialData, CommandActionData.Range,
                        CommandActionData.Name, ActorIndex, TargetIndex, getCommandLevel(), this );
                }
            }
            else
            {
                // 敵サイドの処理
                m_isApprovedAttackSeries = ((m_AttackSeriesCount < m_EnemyActionData.AttackSeriesMax) ? 
					m_EnemyActionData.AttackSeriesRandom : false);

                // 戦闘ステータスの追加とサポートアクションかどうかの配列要素の追加も
                if (m_EnemyActionData.AddStatus != Samurai.App.Common.eBattleStatus.None)
                {
                    Samurai.App.Common.cBattleStatus battleStatus = cBattleCalcCommon.createBattleStatus(m_EnemyActionData);
                    m_BattleStatus.Add(battleStatus);
                    m_SupportHitArray.Add(new cSupportHit(true));
                }

                if (checkActionIsSupport())
                {
                    // サポートアクションの計算
                    m_StatusAction = true;

                    switch (m_EnemyActionData.Range)
                    {
                        case Samurai.App.Common.eAttackRange.EnemySingle:
                            calcSupportActionEnemySamuraiSingle(m_TargetIndex);
                            break;
                        case Samurai.App.Common.eAttackRange.EnemyAll:
                            calcSupportActionEnemySamuraiAll();
                            break;
                        case Samurai.App.Common.eAttackRange.PartySingle:
                            calcSupportActionEnemyPartySingle(m_TargetIndex);
                            break;
                        case Samurai.App.Common.eAttackRange.PartyAll:
                            calcSupportActionEnemyPartyAll();
                            break;
                        case Samurai.App.Common.eAttackRange.Myself:
                            calcSupportActionEnemyMyself();
                            break;
                    }
                }
                else
                {
                    // 通常アクションの計算
                    switch (m_EnemyActionData.Range)
                    {
                        case Samurai.App.Common.eAttackRange.EnemySingle:
                            calcActionEnemySamuraiSingle(m_TargetIndex);
                            break;
                        case Samurai.App.Common.eAttackRange.EnemyAll:
                            calcActionEnemySamuraiAll();
                            break;
                        case Samurai.App.Common.eAttackRange.PartySingle:
                            calcActionEnemyHeal();
                            calcActionEnemyPartySingle(m_TargetIndex);
                            break;
                        case Samurai.App.Common.eAttackRange.PartyAll:
                            calcActionEnemyHeal();
                            calcActionEnemyPartyAll();
                            break;
                        case Samurai.App.Common.eAttackRange.Myself:
                            calcActionEnemyMyself();
                            break;
                    }
                }
            }

			m_isApprovedAttackSeries = ( m_isApprovedAttackSeries && checkApprovedAttackSeries() );
        }

        public void calcActionTotalDamage()
        {
            for (int i = 0; i < m_Damage.Length; i++)
            {
                if (m_Absorption[i] > 0)
                {
                    m_TotalDamage[i] -= m_Absorption[i];
                    if (m_TotalDamage[i] < 0)
                    {
                        m_TotalDamage[i] = 0;
                    }
                }
                else
                {
                    m_TotalDamage[i] += m_Damage[i];
                }
            }
        }

		//
		//	計算(プロセスの共通処理：ダメージ系)
		//

		private void calcActionSingleCommon(int targetIndex,
			Samurai.App.Common.cBattleActor actor, 
			Samurai.App.Common.cBattleActor target,
			bool recalc = false)
		{
			int resistance = target.getResistance(ActionCommonData.Element, actor.WeaponType, ActionCommonData.AttackType);
			int luck = actor.Luck;
			int targetLuck = target.Luck;

			// 命中判定
			bool hit = cBattleCalcCommon.calcAccuracy(luck, targetLuck);

			// 必中状態なら確実に当てる
			if(actor.checkBattleStatusDirectHit()){
				hit = true;
			}

            bool reflex = false;
            bool wall = false;
            bool absorption = false;

            if (cBattleCalcCommon.checkStatusAndReserveReflexCategory(ActionCommonData, target) > 0)
            {
                reflex = true;
            }
            else if (cBattleCalcCommon.checkStatusAndReserveWallCategory(ActionCommonData, target) > 0)
            {
                wall = true;
            }
            else
            {
                absorption = target.checkAbsorptionElement(ActionCommonData.Element);
                if (!absorption)
                {
                    reflex = target.checkReflexElement(ActionCommonData.Element);
                }
            }

			// 反射、吸収ならば確実に当たる
			if(absorption || reflex || wall) {
				hit = true;
			}

#if CK_ENABLE_DEBUG
            // デバッグ
            if (m_UIMain.DebugDown || m_UIMain.DebugMortalSamurai)
            {
                hit = true;
            }
#endif

            // 常に同じ命中結果
            if (recalc)
            {
				hit = m_Hit[targetIndex];
			}
			m_Hit[targetIndex] = hit;

            // ダメージ計算
			bool critical = false;
            bool down = false;
			int damage=0, absorptionDamage=0, reflexDamage=0, reflexDamageAbs=0, reflexDamageRef=0;
            bool stun = false;
            bool approvalDown = false;
			Samurai.App.Common.cBattleFormulaParams formulaParams 
				= cBattleCalcCommon.createBattleFormulaParamsDamage(ActionCommonData, actor, target, false);
            if (hit)
            {
                // ダメージ計算設定
                int power = 0;
                int defence = 0;
                float wallRate = 1.0f;
                bool unmatched = false;

                switch (ActionCommonData.AttackType)
                {
					case Samurai.App.Common.eAttackType.Physical:
                        power = actor.Sp_Atk;
                        defence = target.Sp_Def;
                        break;

					case Samurai.App.Common.eAttackType.Magic:
                        break;
                }

                if (wall)
                {
                    int rate = cBattleCalcCommon.checkStatusAndReserveWallCategory(ActionCommonData, target); 
                    if (rate == 100)
                    {
                        // 完全ガードはダメージ無しの演出にする
                        unmatched = true;
                    }
                    wallRate = (100 - rate) * 0.01f;
                }
                m_WallRate[targetIndex] = wallRate;
                if (!unmatched && resistance <= 0)
                {
                    // 耐性無しはダメージ無し扱い
                    unmatched = true;
                }
                // 相手の属性耐性が１以上で相手がエッジ・ヴェール・ストーンじゃない場合は会心と必殺系は無し
				bool isAllAttack = false;
				if (ActionCommonData.Range == Samurai.App.Common.eAttackRange.EnemyAll) {
					isAllAttack = true;
				}
                if (!unmatched && target.getResistance(ActionCommonData, actor) > 0 && !absorption && !reflex &&  ActionCommonData.AttackType != Samurai.App.Common.eAttackType.Magic)
                {
                    critical = cBattleCalcCommon.calcCritical(power, defence, isAllAttack, target.Stun);
					// 常に同じ会心結果
					if(recalc)
						critical = m_Critical[targetIndex];

                    if (actor.checkBattleStatusCritical()) {
						critical = true;
					}
#if CK_ENABLE_DEBUG
                    if (m_UIMain.DebugDown)
                    {
                        critical = true;
                    }
#endif
                }
				if(target.checkEnableDown(ActionCommonData, actor) && !unmatched ) {
					down = true;
				}

				Samurai.App.Common.cBattleFormulaParams downFormulaParams;
                if(critical || down){
					downFormulaParams = cBattleCalcCommon.createBattleFormulaParamsDown(ActionCommonData, actor, target);
                    approvalDown = cBattleCalcCommon.calcFormulaDownAction(ActionCommonData, downFormulaParams);
                }
               // ダメージ量の計算
				formulaParams = cBattleCalcCommon.createBattleFormulaParamsDamage(ActionCommonData, actor, target, critical);
                damage = cBattleCalcCommon.calcFormulaActionDamage(ActionCommonData, formulaParams);
				absorptionDamage = cBattleCalcCommon.calcFormulaActionAbsorption(ActionCommonData, formulaParams);
				reflexDamage = cBattleCalcCommon.calcFormulaActionReflex(ActionCommonData, formulaParams);

				m_ReflexDamageType = eDamageType.Normal;
				if(reflexDamage > 0){
					int weakRate;
					Samurai.App.Common.eBattleWeakType weakType = actor.evalWeakType(ActionCommonData, actor, out weakRate );
					// typeは吸収^反射
					m_ReflexDamageType = cBattleCalcCommon.convertWeakToDamage(weakType);
					if(m_ReflexDamageType == eDamageType.Reflex){
						reflexDamageRef = reflexDamage;
					}
					else if(m_ReflexDamageType == eDamageType.Absorption){
						reflexDamageAbs =   (-weakRate * reflexDamage) / 100;
					}
					else{
						reflexDamage =  ( weakRate * reflexDamage) / 100;
					}
				}
				if(target.checkMicroDamage(ActionCommonData.Element, ActionCommonData.AttackType)) {
					damage = 1;
					absorptionDamage = 0;
					reflexDamage = 0;
				}

				if (!unmatched && !reflex && !absorption ) {
					if (m_BattleStatus.Count > 0) {
						// サポートアクションの計算
						bool isSamuraiActor = actor is Samurai.App.Common.cSamurai;
						bool isEnemyTarget = target is cEnemy;
						if (isSamuraiActor) {
							if (isEnemyTarget)
								calcSupportActionSamuraiEnemySingle(targetIndex);
							else
								calcSupportActionSamuraiPartySingle(targetIndex);
						}
						else if (isEnemyTarget)
							calcSupportActionEnemyPartySingle(targetIndex);
						else
							calcSupportActionEnemySamuraiSingle(targetIndex);
					}
				}
#if CK_ENABLE_DEBUG
                // デバッグ
                if (actor is Samurai.App.Common.cSamurai && m_UIMain.DebugMortalSamurai
                    ||
                    !(actor is Samurai.App.Common.cSamurai) && m_UIMain.DebugMortalEnemy )
                {
					damage = 99999;
					absorptionDamage = 0;
					reflexDamage = 0;
                }
#endif

                // ダメージ量が０ならダウンや会心は無し
				if (damage == 0) {
					approvalDown = false;
					critical = false;
					down = false;
				}

                if (absorption || reflex) {

                    if (absorption) {
                        m_Hit[targetIndex] = false;
                        m_AbsorptionRate[targetIndex] = target.getAbsorptionElement(ActionCommonData.Element);
                        m_Absorption[targetIndex] = (int)(damage * m_AbsorptionRate[targetIndex]);
                    } else if (reflex) {
                        m_Hit[targetIndex] = false;

                        // 反射・吸収は使われたスキル属性適用
						Samurai.App.Common.eElement elementType = ActionCommonData.Element;

						if( cBattleCalcCommon.checkStatusAndReserveReflexCategory(ActionCommonData, target) > 0 ){
							m_ReflexRate[targetIndex] = cBattleCalcCommon.checkStatusAndReserveReflexCategory(ActionCommonData, target) * 0.01f;
                        } else { 
							m_ReflexRate[targetIndex] = target.getReflexElement(elementType); 
						}
                        int reflectDamage = (int)(damage * m_ReflexRate[targetIndex]);
						if (actor.checkAbsorptionElement(elementType)) {
                            m_ReflexToAbsorptionRate = actor.getAbsorptionElement(elementType);
                            m_ReflexToAbsorption += (int)(reflectDamage * m_ReflexToAbsorptionRate);
						} else if (actor.checkReflexElement(elementType) || cBattleCalcCommon.checkStatusAndReserveReflexCategory(ActionCommonData, actor) > 0) {
                            m_ReflexToInvalid = true;
                        } else {
                            m_ReflexDamage += reflectDamage;
                        }
                    }
                    damage = 0;
                    absorptionDamage = 0;
                    reflexDamage = 0;
                    approvalDown = false;
                    down = false;
				}

                // ダウンフラグ（防御していたら、ダウン計算スルー）
                if (approvalDown && !target.Down && !target.IsGuard) {
					approvalDown = cBattleCalcCommon.calcDown(actor, target, damage);
				} 
                // ダウン中で、スタンじゃなかったら、スタンフラグをたてる 
                else if(!unmatched && target.Down && !target.Stun) {
					stun = cBattleCalcCommon.calcStun( critical, down, true );
					approvalDown = false;
				}
                else {
					approvalDown = false;
					stun = false;
                }
			} else {
				if(!isApprovedAttackSeries && AttackSeriesCount <= 1) {
					m_SlipDown = cBattleCalcCommon.calcSlip(ActionCommonData);
				}
			}

			m_Critical[targetIndex] = critical;
			m_ElementCritical[targetIndex] = down;
			m_Damage[targetIndex] = damage;
			m_DamageAbsorption[targetIndex] = absorptionDamage;
			m_DamageReflex[targetIndex] = reflexDamage;
			m_DamageReflexAbs[targetIndex] = reflexDamageAbs;
			m_DamageReflexRef[targetIndex] = reflexDamageRef;

            Debug.Log(Samurai.eTTY.Battle, string.Format("index:{0} damage:{1} critical:{2} element:{3}", targetIndex, m_Damage[targetIndex], m_Critical[targetIndex], m_ElementCritical[targetIndex]));
         
			m_Down[targetIndex] = approvalDown;
			m_Stun[targetIndex] = stun;

            // 表示用のダメージタイプをセット
			if( m_Hit[targetIndex] ) {
				int weakRate;
				// typeは吸収^反射
				Samurai.App.Common.eBattleWeakType weakType = target.evalWeakType(ActionCommonData, formulaParams, out weakRate );
				m_DamageType[targetIndex] = cBattleCalcCommon.convertWeakToDamage(weakType);
				if( m_Critical[targetIndex] ) {
					m_DamageType[targetIndex] = eDamageType.Critical;
				}
			} else {
				if( m_Absorption[targetIndex]>0 ) {
					m_DamageType[targetIndex] = eDamageType.Absorption;
				} else if( m_ReflexRate[targetIndex]>0f ) {
					m_DamageType[targetIndex] = eDamageType.Reflex;
				} else {
					m_DamageType[targetIndex] = eDamageType.Miss;
				}
			}
		}
    }
}
