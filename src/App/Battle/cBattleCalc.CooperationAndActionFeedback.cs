/*
 * Works out and applies the cooperation effects between the player's samurai, then runs the
 * per-action feedback that writes a turn's results back to the battle state and the screen. Each
 * cooperation effect is split into a calc step and a feedback step. The calc step fills a result
 * list (HP, CP or buff) from each living samurai's intimate data, and the feedback step later
 * reads that list, changes the samurai, queues effects in m_BattleEffectBuffer and plays them
 * through m_BattleMain. Every feedback method keeps its own call counter, so repeat calls after
 * the first return early. actionFeedback returns its cached result on such calls.
 * actionFeedbackTotalDamage ends by showing series totals and death effects through
 * actionFeedbackOverkill.
 */
using Samurai.App.Common;
using Samurai.App.Field;
using Samurai.ThreeD;
using System;
using System.Collections;
using UnityEngine;

namespace Samurai.App.Battle
{
    /// <summary>
    /// バトル計算
    /// </summary>
    public partial class cBattleCalc : aBattleCalcBase
    {
        /// <summary>
        /// 縁Cフィードバック
        /// </summary>
        public void feedbackCooperationC()
        {
            // Only an enemy turn takes this path; on other actor sides the call does nothing.
            if (m_ActorSide != eActorSide.Enemy)
            {
                return;
            }

            // A missing result and a disabled result both mean nothing is cured.
            if (m_CooperationCResult == null)
            {
                return;
            }
            if (!m_CooperationCResult.enable)
            {
                return;
            }

            // The target is an index into the player's deck, not into the enemy array.
            int index = m_CooperationCResult.target;

            // The samurai is used without a null check, so the target index must name an occupied
            // deck slot.
            cSamurai samurai = m_GameParamManager.Player.Deck.getSamurai(index);
            // Stun is recovered first, and then Confuse, Fear and Angry are each cleared one by
            // one. Other negative statuses stay on the samurai.
            recoveryStun(samurai, false);
            samurai.clearAnyBattleStatus(eBattleStatus.Confuse);
            samurai.clearAnyBattleStatus(eBattleStatus.Fear);
            samurai.clearAnyBattleStatus(eBattleStatus.Angry);

            // The display is cured only after the data has changed, so the demo shows the
            // samurai's new state.
            m_BattleDemo.CureNegativeStatusEffectForSamurai(index);

            return;
        }

        /// <summary>
        /// 縁バリアフィードバック
        /// </summary>
        public void feedbackCooperationBarrier()
        {
            // The counter goes up on every call. Only the call that raises it to 1 applies the
            // barrier, so a second request in the same phase cannot stack the walls or reflects
            // twice.
            this.m_feedbackCooperationBarrierCounter++;
            if (this.m_feedbackCooperationBarrierCounter > 1)
            {
                // 2回目だったらリターン
                return;
            }

            // Only a player actor gets the barrier; on an enemy turn the call just bumps the
            // counter.
            if (m_ActorSide == eActorSide.Player)
            {
                string effectKeyName = "COOPERATION_BARRIER";

                // The actor controller is taken before the samurai null check because the effect
                // request needs it for each barrier.
                aMbActorControllerCommonBattle mbActor = this.BattleDemo.Samurai[m_ActorIndex];
                // Every one of the eight flags is set to true. The same array is passed to each
                // barrier status as its targets argument.
                bool[] targets = new bool[8];
                for (int i = 0; i < targets.Length; i++)
                {
                    targets[i] = true;
                }

                cSamurai samurai = this.m_Player.Deck.getSamurai(m_ActorIndex);
                // Without intimate data the barrier list stays empty, so no status is added.
                // playEffectBufferAll is still called when the samurai exists.
                cIntimateData intimateData = this.getIntimateData(samurai);

                ArrayList barrierList = new ArrayList();
                if (intimateData != null)
                {
                    // Block adds a physical wall and an elemental wall, and Reflect adds a
                    // physical reflect and an elemental reflect. Any other result value adds
                    // nothing.
                    switch (m_CooperationBarrierResult)
                    {
                    case eCooperationResultBarrier.Block:
                        // Both wall statuses take their last two arguments, a count and a status
                        // rate, from the intimate data's block fields. The two walls therefore
                        // share one count and one rate.
                        barrierList.Add(new cBattleStatus(eBattleStatus.WallPhysical, 1, -1, "クノイチ物理壁", false, eElement.None, eSex.None, eDispSamuraiType.None, false, false, false, eTimingSkillEffectEnd.None, null, eAttackType.None, eElement.None, targets, intimateData.CooperationBlockCount, intimateData.CooperationBlockStatusRate));
                        barrierList.Add(new cBattleStatus(eBattleStatus.WallElement, 1, -1, "クノイチ属性壁", false, eElement.None, eSex.None, eDispSamuraiType.None, false, false, false, eTimingSkillEffectEnd.None, null, eAttackType.None, eElement.None, targets, intimateData.CooperationBlockCount, intimateData.CooperationBlockStatusRate));
                        break;
                    case eCooperationResultBarrier.Reflect:
                        // The reflect pair takes its count and rate from the reflect fields of the
                        // same intimate data, mirroring the Block case.
                        barrierList.Add(new cBattleStatus(eBattleStatus.ReflexPhysical, 1, -1, "クノイチ物理反射", false, eElement.None, eSex.None, eDispSamuraiType.None, false, false, false, eTimingSkillEffectEnd.None, null, eAttackType.None, eElement.None, targets, intimateData.CooperationReflectCount, intimateData.CooperationReflectStatusRate));
                        barrierList.Add(new cBattleStatus(eBattleStatus.ReflexElement, 1, -1, "クノイチ属性反射", false, eElement.None, eSex.None, eDispSamuraiType.None, false, false, false, eTimingSkillEffectEnd.None, null, eAttackType.None, eElement.None, targets, intimateData.CooperationReflectCount, intimateData.CooperationReflectStatusRate));
                        break;
                    }
                }

                // A null samurai skips both the status additions and the effect playback.
                if (samurai != null)
                {
                    foreach (cBattleStatus barrier in barrierList)
                    {
                        if (barrier == null)
                        {
                            continue;
                        }
                        samurai.AddBattleStatus(barrier);

                        if (this.m_BattleEffectBuffer == null)
                        {
                            continue;
                        }
                        // Each barrier's effect is queued as a Hit on the acting samurai, using
                        // the queue name tied to that status ID. Queued effects are not shown
                        // until playEffectBufferAll runs.
                        this.m_BattleEffectBuffer.requestStatus(effectKeyName, mbActor, barrier, cBattleEffectBuffer.eKind.Hit, 0, false, mbActor.getQueNameBattleStatus(barrier.ID));
                    }
                    // Every queued barrier effect is played at once, after all statuses have been
                    // added.
                    this.m_BattleMain.playEffectBufferAll();
                }
            }
        }

        /// <summary>
        /// 縁HP、CP計算
        /// </summary>
        public bool calcCooperationBeforeEnd()
        {
            // The result becomes true as soon as either the HP list or the CP list has at least
            // one entry.
            bool result = false;

            // The result lists are reset before filling, so entries from an earlier call do not
            // carry over into this one.
            this.initCooperationBeforeEnd();

            // HP
            for (int samuraiIndex = 0; samuraiIndex < Constants.DECK_MAX_MAIN; samuraiIndex++)
            {
                // 死亡していたら判定しない
                if (m_SamuraiDead[samuraiIndex])
                {
                    continue;
                }

                // サムライ取得
                cSamurai samurai = this.m_Player.Deck.getSamurai(samuraiIndex);
                // Samurai that fail checkCooperationHP get no HP entry. The CP pass below checks
                // separately, so one samurai can earn HP, CP, both or neither.
                if (!this.checkCooperationHP(samurai))
                {
                    continue;
                }

                // A samurai with no intimate data is skipped even when the HP check passed.
                cIntimateData intimateData = this.getIntimateData(samurai);
                if (intimateData == null)
                {
                    continue;
                }

                cCooperationResultValue hpResult = new cCooperationResultValue();
                hpResult.target = samuraiIndex;
                // The heal is a percentage of max HP. For example, HPMax 1200 with
                // CooperationHPValue 15 gives 1200 * 15 / 100 = 180.
                hpResult.value = samurai.HPMax * intimateData.CooperationHPValue / 100;

                this.m_CooperationHPResult.Add(hpResult);
            }
            // The HP list decides this part of the result before the CP pass begins.
            result = result || (this.m_CooperationHPResult.Count != 0);

            // CP
            for (int samuraiIndex = 0; samuraiIndex < Constants.DECK_MAX_MAIN; samuraiIndex++)
            {
                // 死亡していたら判定しない
                if (m_SamuraiDead[samuraiIndex])
                {
                    continue;
                }

                // サムライ取得
                cSamurai samurai = this.m_Player.Deck.getSamurai(samuraiIndex);
                if (!this.checkCooperationCP(samurai))
                {
                    continue;
                }

                cIntimateData intimateData = this.getIntimateData(samurai);
                if (intimateData == null)
                {
                    continue;
                }

                cCooperationResultValue cpResult = new cCooperationResultValue();
                cpResult.target = samuraiIndex;
                // The CP amount is a percentage of MPMax in the same way. For example, MPMax 200
                // with CooperationCPValue 25 gives 50.
                cpResult.value = samurai.MPMax * intimateData.CooperationCPValue / 100;

                this.m_CooperationCPResult.Add(cpResult);
            }
            // Because of the OR, the method returns true if either list got an entry. It returns
            // false only when both lists are empty.
            result = result || (this.m_CooperationCPResult.Count != 0);

            return result;
        }

        /// <summary>
        /// 縁HP、CPフィードバック
        /// </summary>
        public void feedbackCooperationBeforeEnd()
        {
            // Only the first call after the counter is zero applies the heals. Later calls return
            // at once, so HP and CP are never added twice from one calc result.
            this.m_feedbackCooperationBeforeEndCounter++;
            if (this.m_feedbackCooperationBeforeEndCounter > 1)
            {
                // 2回目だったらリターン
                return;
            }

            // HP
            foreach (cCooperationResultValue hpResult in this.m_CooperationHPResult)
            {
                if (hpResult == null)
                {
                    continue;
                }

                // サムライ取得
                cSamurai samurai = this.m_Player.Deck.getSamurai(hpResult.target);
                if (samurai == null)
                {
                    continue;
                }
                
                // HP回復
                samurai.HP += hpResult.value;
                
                string key_name_hp_heal;
                // With no effect buffer the HP still rises, but no heal number is queued.
                if (this.m_BattleEffectBuffer != null)
                {
                    key_name_hp_heal = "COOPERATION_CURE_1HP";
                    // The heal popup shows the same amount that was just added to HP, on the
                    // target samurai's actor.
                    this.m_BattleEffectBuffer.requestDamage(key_name_hp_heal, this.BattleDemo.Samurai[hpResult.target], eDamageType.Cure, hpResult.value, 3, 0);
                }

                // Both the action-order item and the team-order item are refreshed, and either one
                // may be missing. This keeps the HP shown in the UI in step with the new value.
                cPrefabControllerBattleUIOrderItem target_action_order = this.m_UIMain.GetSamuraiOrder(hpResult.target);
                cPrefabControllerBattleUIOrderItem target_team_order = this.m_UIMain.GetSamuraiTeamOrder(hpResult.target);
                if (target_action_order != null)
                {
                    target_action_order.UpdateHPMP(false, false);
                }
                if (target_team_order != null)
                {
                    target_team_order.UpdateHPMP(false, false);
                }
            }
            
            // CP
            foreach (cCooperationResultValue cpResult in this.m_CooperationCPResult)
            {
                if (cpResult == null)
                {
                    continue;
                }

                // サムライ取得
                cSamurai samurai = this.m_Player.Deck.getSamurai(cpResult.target);
                if (samurai == null)
                {
                    continue;
                }
                
                // CP回復
                samurai.MP += cpResult.value;
                
                string key_name_cp_heal;
                if (this.m_BattleEffectBuffer != null)
                {
                    key_name_cp_heal = "COOPERATION_CURE_2CP";
                    // The CP popup uses the CureCP damage type, and its fourth numeric argument is
                    // 0 where the HP popup passes 3.
                    this.m_BattleEffectBuffer.requestDamage(key_name_cp_heal, this.BattleDemo.Samurai[cpResult.target], eDamageType.CureCP, cpResult.value, 0, 0);
                }

                cPrefabControllerBattleUIOrderItem target_action_order = this.m_UIMain.GetSamuraiOrder(cpResult.target);
                cPrefabControllerBattleUIOrderItem target_team_order = this.m_UIMain.GetSamuraiTeamOrder(cpResult.target);
                if (target_action_order != null)
                {
                    target_action_order.UpdateHPMP(false, false);
                }
                if (target_team_order != null)
                {
                    target_team_order.UpdateHPMP(false, false);
                }
            }

            // All HP and CP effects queued in the two loops are played together in one call at the
            // end.
            this.m_BattleMain.playEffectBufferAll();
        }

        /// <summary>
        /// 縁バフの効果値を取得
        /// </summary>
        private int calcCooperationTurnStartBuffValue(eBattleStatus status, cIntimateData data)
        {
            // The cooperation buff value for the status is 100 plus its per-stat value. For
            // example, CooperationBuffValueAtk 20 gives 120 for Atk_Up.
            switch (status)
            {
                case eBattleStatus.Def_Up:
                    return 100 + data.CooperationBuffValueDef;
                case eBattleStatus.Atk_Up:
                    return 100 + data.CooperationBuffValueAtk;
                case eBattleStatus.MDef_Up:
                    return 100 + data.CooperationBuffValueMDef;
                case eBattleStatus.MAtk_Up:
                    return 100 + data.CooperationBuffValueMAtk;
                case eBattleStatus.Agi_Up:
                    return 100 + data.CooperationBuffValueAgi;
                case eBattleStatus.Luck_Up:
                    return 100 + data.CooperationBuffValueLuck;
                case eBattleStatus.Care_Up:
                    return 100 + data.CooperationBuffValueCare;
                case eBattleStatus.SpDef_Up:
                    return 100 + data.CooperationBuffValueSPDef;
                case eBattleStatus.SpAtk_Up:
                    return 100 + data.CooperationBuffValueSPAtk;
            }

            // A status that is not one of the nine buffs gets the neutral 100.
            return 100;
        }

        /// <summary>
        /// 縁バフ計算
        /// </summary>
        public bool calcCooperationTurnStart()
        {
            // The buff result list is reset before it is filled again.
            this.initCooperationTurnStart();

            // 敵の系統強さを算出
            float maxAtk = 0f;
            float maxDef = 0f;
            float maxMAtk = 0f;
            float maxMDef = 0f;
            float maxAgi = 0f;
            float maxLuck = 0f;
            float maxCare = 0f;
            float maxSP_Atk = 0f;
            float maxSP_Def = 0f;
            // Each stat keeps the highest value among the living enemies, starting from 0. Null
            // and dead enemies are skipped, so with no living enemies every maximum stays 0.
            foreach (cEnemy enemy in this.m_Enemy)
            {
                if (enemy == null)
                {
                    continue;
                }
                if(enemy.IsDead)
                {
                    continue;
                }

                // Mathf.Max takes floats, so the enemy stats are compared as floats here.
                maxAtk  = Mathf.Max(maxAtk, enemy.Atk);
                maxDef  = Mathf.Max(maxDef, enemy.Def);
                maxMAtk = Mathf.Max(maxMAtk, enemy.MAtk);
                maxMDef = Mathf.Max(maxMDef, enemy.MDef);
                maxAgi  = Mathf.Max(maxAgi, enemy.Agi);
                maxLuck = Mathf.Max(maxLuck, enemy.Luck);
                maxCare = Mathf.Max(maxCare, enemy.Care);
                maxSP_Atk = Mathf.Max(maxSP_Atk, enemy.Sp_Atk);
                maxSP_Def = Mathf.Max(maxSP_Def, enemy.Sp_Def);
            }

            //サムライ毎にバフ
            for (int samuraiIndex = 0; samuraiIndex < Constants.DECK_MAX_MAIN; samuraiIndex++)
            {
                // 死亡していたら判定しない
                if (m_SamuraiDead[samuraiIndex])
                {
                    continue;
                }

                // サムライ取得
                cSamurai samurai = this.m_Player.Deck.getSamurai(samuraiIndex);
                // Samurai that fail checkCooperationBuff, or that have no intimate data, get no
                // buff entries.
                if (!this.checkCooperationBuff(samurai))
                {
                    continue;
                }

                cIntimateData intimateData = this.getIntimateData(samurai);
                if (intimateData == null)
                {
                    continue;
                }

                // バフのステータスと値を算出する
                ArrayList buffList = new ArrayList();
                // Each buff's weight compares the strongest enemy's opposing stat with the
                // samurai's own stat, times a coefficient. A strong enemy Atk favours Def_Up, and
                // a strong enemy Def favours Atk_Up. For example, enemy max Atk 300, samurai Atk
                // 150 and coefficient 1.0 give a Def_Up weight of 2.0.
                buffList.Add(new cBuffItem(eBattleStatus.Def_Up, maxAtk / samurai.Atk * intimateData.CooperationBuffCoeffAtk));
                buffList.Add(new cBuffItem(eBattleStatus.Atk_Up, maxDef / samurai.Def * intimateData.CooperationBuffCoeffDef));
                buffList.Add(new cBuffItem(eBattleStatus.MDef_Up, maxMAtk / samurai.MAtk * intimateData.CooperationBuffCoeffMAtk));
                buffList.Add(new cBuffItem(eBattleStatus.MAtk_Up, maxMDef / samurai.MDef * intimateData.CooperationBuffCoeffMDef));
                buffList.Add(new cBuffItem(eBattleStatus.Agi_Up, maxAgi / samurai.Agi * intimateData.CooperationBuffCoeffAgi));
                buffList.Add(new cBuffItem(eBattleStatus.Luck_Up, maxLuck / samurai.Luck * intimateData.CooperationBuffCoeffLuck));
                buffList.Add(new cBuffItem(eBattleStatus.Care_Up, maxCare / samurai.Care * intimateData.CooperationBuffCoeffCare));
                buffList.Add(new cBuffItem(eBattleStatus.SpDef_Up, maxSP_Atk / samurai.Sp_Atk * intimateData.CooperationBuffCoeffSPAtk));
                buffList.Add(new cBuffItem(eBattleStatus.SpAtk_Up, maxSP_Def / samurai.Sp_Def * intimateData.CooperationBuffCoeffSPDef));
                
                //要素をソートして、最大値にリサイズすることによって有効である要素以外を切り捨てる
                buffList.Sort(new cBuffComparer());
                // The count is capped at the list's nine entries. For example,
                // CooperationBuffNumMax 3 keeps the first 3 entries in cBuffComparer order and
                // removes the other 6.
                int count = Mathf.Min(intimateData.CooperationBuffNumMax, buffList.Count);
                // The weight only picks which buffs are kept. The strength comes from
                // calcCooperationTurnStartBuffValue, not from the weight.
                buffList.RemoveRange(count, buffList.Count - count);
                
                foreach (cBuffItem buff in buffList)
                {
                    if (buff == null)
                    {
                        continue;
                    }

                    cCooperationResultValue buffResult = new cCooperationResultValue();
                    buffResult.target = samuraiIndex;
                    // value holds the buff strength, for example 120 for a +20 stat.
                    buffResult.value = this.calcCooperationTurnStartBuffValue(buff.status, intimateData);
                    // value2 carries the status as an int. The feedback step casts it back to
                    // eBattleStatus.
                    buffResult.value2 = (int)buff.status;
                    
                    this.m_CooperationBuffResult.Add(buffResult);
                }
            }

            // The result is true when at least one living samurai earned a buff.
            return this.m_CooperationBuffResult.Count > 0;
        }

        /// <summary>
        /// 縁バフフィードバック
        /// </summary>
        public void feedbackCooperationTurnStart()
        {
            // Only the first call after the counter is zero adds the buff statuses. Repeat calls
            // in the same turn add nothing.
            this.m_feedbackCooperationTurnStartCounter++;
            if(this.m_feedbackCooperationTurnStartCounter > 1)
            {
                // 2回目だったらリターン
                return;
            }

            //バフ
            foreach (cCooperationResultValue buffResult in this.m_CooperationBuffResult)
            {
                if (buffResult == null)
                {
                    continue;
                }

                // サムライ取得
                cSamurai samurai = this.m_Player.Deck.getSamurai(buffResult.target);
                if (samurai == null)
                {
                    continue;
                }

                // The status starts with one remaining turn, passes null targets, and has zero for
                // both its count and rate arguments.
                cBattleStatus battleStatus = new cBattleStatus((eBattleStatus)buffResult.value2, buffResult.value, 1/*残ターン数*/, "TurnStart", false, eElement.None, eSex.None, eDispSamuraiType.None, false, false, false, eTimingSkillEffectEnd.None, null, eAttackType.None, eElement.None, null, 0, 0);
                // The buff is flagged as a skill effect and set to end at EndTurn. It therefore
                // lasts only for the turn in which it was applied.
                battleStatus.SkillFlag = true;
                battleStatus.TimingSkillEffectEnd = eTimingSkillEffectEnd.EndTurn;
                samurai.AddBattleStatus(battleStatus);

                if (this.m_BattleEffectBuffer != null)
                {
                    string key_name_buff = "COOPERATION_BUFF";
                    aMbActorControllerCommonBattle mbActor = this.BattleDemo.Samurai[buffResult.target];
                    this.m_BattleEffectBuffer.requestStatus(key_name_buff, mbActor, battleStatus, cBattleEffectBuffer.eKind.Hit, 0, false, mbActor.getQueNameBattleStatus(battleStatus.ID));
                }
            }

            // The buff effects queued above are shown together, in one playback.
            this.m_BattleMain.playEffectBufferAll();
        }

        /// <summary>
        /// バトル計算式を算出
        /// </summary>
        /// <param name="formula"></param>
        /// <param name="actor"></param>
        /// <param name="target"></param>
        /// <param name="numbers"></param>
        /// <returns></returns>
        public float calculateBattleFormulaDebug(string formula, cBattleActor actor, cBattleActor target, float[] numbers)
        {
            // This debug entry builds the same parameters as the game's own calculation, but runs
            // the formula without the profiling wrapper.
            cBattleFormulaParams param = cleateBattleFormulaParams(actor, target, numbers);

            return this.m_GameParamManager.BattleFormulaCalculator.calculate(formula, param);
        }

        /// <summary>
        /// Instead of the evaluated number, this returns the text that the calculator's
        /// getFormulaDirect produces for the same parameters.
        /// </summary>
        public string getBattleFormulaDirectDebug(string formula, cBattleActor actor, cBattleActor target, float[] numbers)
        {
            cBattleFormulaParams param = cleateBattleFormulaParams(actor, target, numbers);

            return this.m_GameParamManager.BattleFormulaCalculator.getFormulaDirect(formula, param);
        }

        /// <summary>
        /// Like the other debug entries, this returns expandFormula's text for the formula, built
        /// from the same actor, target and numbers.
        /// </summary>
        public string expandBattleFormulaDebug(string formula, cBattleActor actor, cBattleActor target, float[] numbers)
        {
            cBattleFormulaParams param = cleateBattleFormulaParams(actor, target, numbers);

            return this.m_GameParamManager.BattleFormulaCalculator.expandFormula(formula, param);
        }

        /// <summary>
        /// The parameters bundle the actor, the target, this calculation's ActionCommonData and the
        /// caller's numbers. Each debug entry goes through here.
        /// </summary>
        private cBattleFormulaParams cleateBattleFormulaParams(cBattleActor actor, cBattleActor target, float[] numbers)
        {
            cBattleFormulaParams param = new cBattleFormulaParams(actor, target, this.ActionCommonData, numbers); 

            return param;
        }

        /// <summary>
        /// バトル計算式を算出
        /// </summary>
        /// <param name="formula"></param>
        /// <param name="actor"></param>
        /// <param name="target"></param>
        /// <param name="numbers"></param>
        /// <returns></returns>
        private float calculateBattleFormula(string formula, cBattleActor actor, cBattleActor target, float[] numbers)
        {
            cBattleFormulaParams param = new cBattleFormulaParams(actor, target, this.ActionCommonData, numbers);
            // The result starts at 0 and is set inside the lambda. The method returns whatever the
            // closure stored once WrappingProfile has run it.
            float result = 0;

            // The profiling label includes the formula text, so each formula is reported under its
            // own name.
            cUtility.WrappingProfile("cBattleCalc_Formula.calculateBattleFormula() " + formula, () =>
                {
                    result = this.m_GameParamManager.BattleFormulaCalculator.calculate(formula, param);
                } );

            return result;
        }

        /// <summary>
        /// アクションフィードバック
        /// </summary>
        /// <returns>true:行動失敗</returns>
        public override bool actionFeedback()
        {
            // The result is true only when the action failed. The value is cached so that later
            // calls can return it again.
            bool result = false;

            // Only the first call after the counter is zero runs the feedback. Later calls return
            // m_actionFeedbackReturn from that first run.
            this.m_actionFeedbackCounter++;
            if (this.m_actionFeedbackCounter > 1)
            {
                // 2回目だったらリターン
                return this.m_actionFeedbackReturn;
            }

            // This flag is set on m_BattleMain before any branch runs, including the PvP branch.
            m_BattleMain.FlexWaitTimeFlag = true;
            {
                // PvP hands all feedback to PvpMain, and result stays false for that path.
                if (PvpFlag)
                {
                    // PVPの場合
                    this.m_BattleMain.PvpMain.actionFeedback(m_BattleDemo, m_BattleEffectBuffer);
                }
                else if (m_ActorSide == eActorSide.Player)
                {
                    // サムライ側の処理
                    if ((m_BattleStatus.Count > 0) || checkActionIsSupport())
                    {
                        // The support pass runs when the action carries battle statuses or is
                        // itself a support action. It dispatches on the command's range, and in
                        // Multi mode party and self targets use the Multi variants.
                        switch (m_CommandActionData.Range)
                        {
                            case eAttackRange.EnemySingle:
                                result = this.supportActionFeedbackSamuraiEnemySingle(m_TargetIndex);
                                break;
                            case eAttackRange.EnemyAll:
                                result = this.supportActionFeedbackSamuraiEnemyAll();
                                break;
                            case eAttackRange.PartySingle:
                                if (this.m_BattleMain.Mode == cSceneControllerBattleMain.eMode.Multi)
                                {
                                    result = this.supportActionFeedbackSamuraiPartySingleMulti(m_TargetIndex);
                                }
                                else
                                {
                                    result = this.supportActionFeedbackSamuraiPartySingle(m_TargetIndex);
                                }
                                break;
                            case eAttackRange.PartyAll:
                                if (this.m_BattleMain.Mode == cSceneControllerBattleMain.eMode.Multi)
                                {
                                    result = this.supportActionFeedbackSamuraiPartyAllMulti();
                                }
                                else
                                {
                                    result = this.supportActionFeedbackSamuraiPartyAll();
                                }
                                break;
                            case eAttackRange.Myself:
                                if (this.m_BattleMain.Mode == cSceneControllerBattleMain.eMode.Multi)
                                {
                                    result = this.supportActionFeedbackSamuraiMyselfMulti();
                                }
                                else
                                {
                                    result = this.supportActionFeedbackSamuraiMyself();
                                }
                                break;
                        }
                    }

                    // A non-support action that also carries statuses runs both passes. result
                    // then holds whatever the second, damage or heal, pass returned.
                    if (!checkActionIsSupport())
                    {
                        // Enemy ranges go to the attack feedback, and party ranges go to heal
                        // feedback on the target or on the whole party.
                        switch (m_CommandActionData.Range)
                        {
                            case eAttackRange.EnemySingle:
                                result = this.actionFeedbackSamuraiEnemySingle(m_TargetIndex);
                                break;
                            case eAttackRange.EnemyAll:
                                result = this.actionFeedbackSamuraiEnemyAll();
                                break;
                            case eAttackRange.PartySingle:
                                if (this.m_BattleMain.Mode == cSceneControllerBattleMain.eMode.Multi)
                                {
                                    result = this.actionFeedbackSamuraiHealMulti(m_TargetIndex);
                                }
                                else
                                {
                                    result = this.actionFeedbackSamuraiHeal(m_TargetIndex);
                                }
                                break;
                            case eAttackRange.PartyAll:
                                if (this.m_BattleMain.Mode == cSceneControllerBattleMain.eMode.Multi)
                                {
                                    result = this.actionFeedbackSamuraiHealAllMulti();
                                }
                                else
                                {
                                    result = this.actionFeedbackSamuraiHealAll();
                                }
                                break;
                            // In the non-support pass a self-targeted action does work only in
                            // Multi mode. Outside Multi this case leaves result unchanged.
                            case eAttackRange.Myself:
                                if (this.m_BattleMain.Mode == cSceneControllerBattleMain.eMode.Multi)
                                {
                                    result = this.actionFeedbackSamuraiAttackSamuraiSingleMulti(m_ActorIndex);
                                }
                                break;
                        }
                    }
                    
                    // 各種フラグチェック
                    checkBurstFlag();                   // 必殺
                    // A pending quick actor index is reset to -1 once its action has been fed
                    // back.
                    if (m_QuickActorIndex >= 0)         // QUICK
                    {
                        m_QuickActorIndex = -1;
                    }

                    
                    // Special actions get their own feedback for the acting samurai, after the
                    // normal range dispatch.
                    if (CommandActionData.SpecialData != null)
                    {
                        // SPECIAL
                        this.m_SpecialAction.actionFeedback(ActorIndex);
                    }


                    // ポイントクエスト処理
                    if (m_PointQuest != null)
                    {
                        cSamurai samurai = this.m_Player.Deck.getSamurai(m_ActorIndex);
                        if (samurai != null)
                        {
                            if (!samurai.checkBattleStatusConfuse())
                            {
                                // When the actor is not confused, each enemy's positive total
                                // damage is reported to the point quest. Each report says whether
                                // that damage was a Weak hit.
                                for (int i = 0; i < Constants.ENEMY_MAX; i++)
                                {
                                    if (m_TotalDamage[i] <= 0)
                                    {
                                        continue;
                                    }
                                    
                                    bool weak = (m_DamageType[i] == eDamageType.Weak);

                                    m_PointQuest.SetDealDamage(m_TotalDamage[i], weak);
                                }
                            }
                        }
                    }
                }
                else
                {
                    //enemy側の処理
                    if ((m_BattleStatus.Count > 0) || checkActionIsSupport())
                    {
                        // On the enemy side, EnemySingle and EnemyAll aim at the samurai and
                        // PartySingle and PartyAll aim at the enemy party. The support pass is
                        // dispatched on m_EnemyActionData.Range.
                        switch (m_EnemyActionData.Range)
                        {
                            case eAttackRange.EnemySingle:
                                if (this.m_BattleMain.Mode == cSceneControllerBattleMain.eMode.Multi)
                                {
                                    result = this.supportActionFeedbackEnemySamuraiSingleMulti(m_TargetIndex);
                                }
                                else
                                {
                                    result = this.supportActionFeedbackEnemySamuraiSingle(m_TargetIndex);
                                }
                                break;
                            case eAttackRange.EnemyAll:
                                if (this.m_BattleMain.Mode == cSceneControllerBattleMain.eMode.Multi)
                                {
                                    result = this.supportActionFeedbackEnemySamuraiAllMulti();
                                }
                                else
                                {
                                    result = this.supportActionFeedbackEnemySamuraiAll();
                                }
                                break;
                            case eAttackRange.PartySingle:
                                result = this.supportActionFeedbackEnemyPartySingle(m_TargetIndex);
                                break;
                            case eAttackRange.PartyAll:
                                result = this.supportActionFeedbackEnemyPartyAll();
                                break;
                            case eAttackRange.Myself:
                                result = this.supportActionFeedbackEnemyMyself();
                                break;
                        }
                    }

                    // A single-target enemy attack runs the attack feedback and then the
                    // interrupt-cancel feedback for being attacked. A self-targeted enemy action
                    // does nothing in this pass.
                    if (!checkActionIsSupport())
                    {
                        switch (m_EnemyActionData.Range)
                        {
                            case eAttackRange.EnemySingle:
                                if (this.m_BattleMain.Mode == cSceneControllerBattleMain.eMode.Multi)
                                {
                                    result = this.actionFeedbackEnemySamuraiSingleMulti(m_TargetIndex);
                                    // 攻撃されて割り込みキャンセルフィードバック
                                    result = this.actionFeedbackEnemyAttackedInterruptMulti();
                                }
                                else
                                {
                                    result = this.actionFeedbackEnemySamuraiSingle(m_TargetIndex);
                                    // 攻撃されて割り込みキャンセルフィードバック
                                    result = this.actionFeedbackEnemyAttackedInterrupt();
                                }
                                break;
                            case eAttackRange.EnemyAll:
                                if (this.m_BattleMain.Mode == cSceneControllerBattleMain.eMode.Multi)
                                {
                                    result = this.actionFeedbackEnemySamuraiAllMulti();
                                }
                                else
                                {
                                    result = this.actionFeedbackEnemySamuraiAll();
                                }
                                break;
                            case eAttackRange.PartySingle:
                                if (this.m_BattleMain.Mode == cSceneControllerBattleMain.eMode.Multi)
                                {
                                    result = this.actionFeedbackEnemyHealMulti(m_TargetIndex);
                                }
                                else
                                {
                                    result = this.actionFeedbackEnemyHeal(m_TargetIndex);
                                }
                                break;
                            case eAttackRange.PartyAll:
                                if (this.m_BattleMain.Mode == cSceneControllerBattleMain.eMode.Multi)
                                {
                                    result = this.actionFeedbackEnemyHealAllMulti();  // 敵全体回復
                                }
                                else
                                {
                                    result = this.actionFeedbackEnemyHealAll();  // 敵全体回復
                                }
                                break;
                            case eAttackRange.Myself:
                                break;
                        }
                    }

                    // Whatever the dispatch returned, an enemy action always reports false to the
                    // caller.
                    result = false;
                }

                // Effects queued by any branch, PvP included, are played here before MP and hate
                // are updated.
                this.m_BattleMain.playEffectBufferAll();

                // MP増加
                addMpMulti();

                // PVP時はHATE計算を行わない
                if (!PvpFlag)
                {
                    // HATE計算処理
                    calcHateControl();
                }
                
                // Each enemy's down flag from this action is OR-ed into the running total. Once an
                // enemy has been down, the total stays true.
                for (int i = 0; i < Constants.ENEMY_MAX; i++)
                {
                    this.m_DownTotal[i] |= this.m_Down[i];
                }
            }

            // The result is stored so that repeat calls can return the same answer without running
            // the feedback again.
            this.m_actionFeedbackReturn = result;

            return result;
        }

        public void actionFeedbackTotalDamage()
        {
            // Only the first call after the counter is zero shows the total damage and the death
            // results.
            this.m_actionFeedbackTotalDamageCounter++;
            if (this.m_actionFeedbackTotalDamageCounter > 1)
            {
                // 2回目だったらリターン
                return;
            }

            // Whenever a PvpMain exists, the PvP path is taken and the method returns early. Its
            // check is on PvpMain, not on PvpFlag.
            if (this.m_BattleMain.PvpMain != null)
            {
                // PVP連撃判定
                if (!this.isApprovedAttackSeries)
                {
                    // An attack series that was not approved clears the overkill state on PvpMain
                    // before it is tested.
                    m_BattleMain.PvpMain.setOverKill(false);
                }

                // With no overkill there is nothing more to show, so neither path plays effects.
                if (!this.isOverkill)
                {
                    return;
                }

                this.m_BattleMain.PvpMain.actionFeedbackOverkill(m_BattleDemo, m_BattleEffectBuffer);

                this.m_BattleMain.playEffectBufferAll();
                
                return;
            }

            // This is the non-PvP version of the same step, and it clears this calculation's own
            // overkill state.
            if (!this.isApprovedAttackSeries)
            {
                setOverKill(false);
            }

            if (!this.isOverkill)
            {
                return;
            }

            // Totals are added only for an attack series of more than one hit that was not
            // approved. The side is picked by whichever action data is present, and only
            // enemy-targeted ranges count.
            if (!this.isApprovedAttackSeries)
            {
                if ((AttackSeriesCount > 1))
                {
                    // A player command totals damage on every enemy slot. An enemy action instead
                    // totals damage on every main-deck samurai slot.
                    if (this.m_CommandActionData != null)
                    {
                        switch (this.m_CommandActionData.Range)
                        {
                            case eAttackRange.EnemySingle:
                            case eAttackRange.EnemyAll:
                                for (int i = 0; i < Constants.ENEMY_MAX; i++)
                                {
                                    this.addDamageEffectForEnemyTotal(i);
                                }
                                break;
                        }
                    }
                    else if (this.m_EnemyActionData != null)
                    {
                        switch (this.m_EnemyActionData.Range)
                        {
                            case eAttackRange.EnemySingle:
                            case eAttackRange.EnemyAll:
                                for (int i = 0; i < Constants.DECK_MAX_MAIN; i++)
                                {
                                    this.addDamageEffectForSamuraiTotal(i);
                                }
                                break;
                        }
                    }
                }
            }

            // The series overkill numbers and the death checks run after the totals above, and are
            // played together with them.
            this.actionFeedbackOverkill();

            this.m_BattleMain.playEffectBufferAll();
        }

        private void actionFeedbackOverkill()
        {
            if (!this.isApprovedAttackSeries)
            {
                if ((AttackSeriesCount > 1))
                {
                    // The side is chosen by m_isEnemySideTotalDamage, not by which action data
                    // exists. The else branch reads m_EnemyActionData.
                    if (this.m_isEnemySideTotalDamage)
                    {
                        //連撃オーバーキル時のエフェクトを消さない
                        if (this.m_CommandActionData.AttackSeriesOverKill && this.m_CommandActionData.AttackSeriesType == eAttackSeriesType.Loose)
                        {
                            // Totals are shown only for a Loose series with overkill enabled, and
                            // only on enemies whose total damage is above zero.
                            for (int i = 0; i < m_Enemy.Length; i++)
                            {
                                cEnemy enemy = this.m_Enemy[i];
                                if (enemy == null)
                                {
                                    continue;
                                }
                                if (m_TotalDamage[i] <= 0)
                                {
                                    continue;
                                }

                                // ダメージエフェクトフィードバック
                                string key_name = "TOTALDAMAGE_ENEMY_8888";
                                // The final argument passes the series hit count along with the
                                // total, so the popup gets both.
                                this.m_BattleEffectBuffer.requestDamage(key_name, this.BattleDemo.Enemy[i], eDamageType.Total, this.m_TotalDamage[i], 0, AttackSeriesCount);
                            }
                        }
                    }
                    //味方側全体攻撃
                    else
                    {
                        //連撃オーバーキル時のエフェクトを消さない
                        if (this.m_EnemyActionData.AttackSeriesOverKill && this.m_EnemyActionData.AttackSeriesType == eAttackSeriesType.Loose)
                        {
                            // m_TotalDamage is indexed by samurai slot here and by enemy slot in
                            // the branch above, so one array serves whichever side was hit.
                            for (int i = 0; i < Constants.DECK_MAX_MAIN; i++)
                            {
                                cSamurai samurai = this.m_Player.Deck.getSamurai(i);
                                if (samurai == null)
                                {
                                    continue;
                                }
                                if (m_TotalDamage[i] <= 0)
                                {
                                    continue;
                                }

                                // ダメージエフェクトフィードバック
                                string key_name = "TOTALDAMAGE_SAMURAI_7777";
                                this.m_BattleEffectBuffer.requestDamage(key_name, this.BattleDemo.Samurai[i], eDamageType.Total, this.m_TotalDamage[i], 0, AttackSeriesCount);
                            }
                        }
                    }
                }
            }

            //死亡判定
            for (int i = 0; i < m_Enemy.Length; i++)
            {
                // Every dead enemy is passed to actionFeedbackDeadEnemy, whether or not it died
                // during this action.
                cEnemy enemy = this.m_Enemy[i];
                if (enemy == null)
                {
                    // いない場合は判定しない
                    continue;
                }

                // いた場合死んでたらエフェクトを出す
                if (enemy.IsDead)
                {
                    actionFeedbackDeadEnemy(i);
                }
            }
            // Samurai already marked in m_SamuraiDead are skipped, so only samurai that died in
            // this action get death feedback.
            for (int i = 0; i < Constants.DECK_MAX_MAIN; i++)
            {
                cSamurai samurai = m_Player.Deck.getSamurai(i);
                if (samurai == null)
                {
                    // いない場合は判定しない
                    continue;
                }
                if(m_SamuraiDead[i])
                {
                    //倒したキャラは判定しない
                    continue;
                }


                // いた場合死んでたらエフェクトを出す
                if (samurai.IsDead)
                {
                    actionFeedbackDeadSamurai(i);
                }
            }
        }

        /// <summary>
        /// 敵死亡のフィードバック
        /// </summary>
        private void actionFeedbackDeadEnemy(int index)
        {
            // 順番表示を非表示
            cPrefabControllerBattleUIOrderItem orderItem = this.m_UIMain.GetEnemyOrder(index);

            // 行動結果に死亡を設定
            this.m_EnemyResult[index] = 2u;

            // 行動不能化
            this.killEnemy(index);

            // Hide is called with 0f, and the order item may be missing.
            if (orderItem != null)
            {
                orderItem.Hide(0f);
            }

            // フェイタルヘイト
            this.addHate(this.m_ActorIndex, Constants.c_HateFatal);

            // ダウンしていたらダウンさせる
            if (m_Down[index])
            {
                m_LastActionIsDown = true;
            }
        }
    }
}
