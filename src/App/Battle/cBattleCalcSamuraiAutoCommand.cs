/*
 * Chooses the action and target for the player-side samurai whose turn it is in an automatic
 * command mode. Think is the only public entry: confusion and anger are handled first, then a
 * fixed priority chain of CalcThinkAction_* candidates runs, stopping at the first that returns
 * true. Each candidate filters the actor's command slots, checks the battle situation and usually
 * rolls a chance, and on success writes Calc.CommandActionData and passes a priority list of
 * eActionTarget rules to CalcThinkAction_Target, which writes Calc.TargetIndex. Results live on
 * the parent cBattleCalc; the scratch lists here are cleared before each use.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Samurai.App.Common;

namespace Samurai.App.Battle
{
    /// <summary>
    /// Keeps no battle state of its own beyond scratch buffers and the last matched command slot.
    /// Every decision is written to the cBattleCalc passed to the constructor. Think reads the
    /// actor from the deck at Calc.ActorIndex without a null check, so that index must name a
    /// samurai that is present.
    /// </summary>
    public class cBattleCalcSamuraiAutoCommand
    {
        /// <summary>
        /// Parent calculator. It is read for ActorIndex, Enemy, BossFlag, PvpFlag and BattleDemo,
        /// and written for CommandActionData and TargetIndex, which are the only outputs of the
        /// whole decision process.
        /// </summary>
        private cBattleCalc m_BattleCalc;

        /// <summary>
        /// Target rules understood by CalcThinkAction_Target. Callers list several in priority
        /// order, and the first rule that does not skip decides. EnemyAll and PartyAll only confirm
        /// the action's range and leave TargetIndex as it was. The other rules compute an index
        /// into Calc.Enemy or into the player's deck, depending on their side.
        /// </summary>
        private enum eActionTarget
        {
            EnemyAll,
            WeakEnemy,
            HighestHpEnemy,
            PartyAll,
            LowestHpParty,
            PartyLeader,
            EnemyLeader,
            PartyRandom,
            PartyRandomWithoutSelf,
            EnemyRandom,
            PartyNegativeLeader,
            PartyNegativeRandom,
            PartyNegativeParameterLeader,
            PartyNegativeParameterRandom,
            PartyNegativeStatusLeader,
            PartyNegativeStatusRandom,
            EnemyPositiveParameterLeader,
            EnemyPositiveParameterRandom,
            EnemyPositiveParameterHighestHp,
            EnemyPositiveStatusLeader,
            EnemyPositiveStatusRandom,
            EnemyPositiveStatusHighestHp,
            Myself,
            EnemyEnableDamage,
            EnemyEnableDown,
            EnemyEnableStun,
            EnemyDowned,
            EnemyStunned,
            EnemyEnableDamageStanding,
        }
        /// <summary>
        /// Reused rule list for CalcThinkAction_Target. Each candidate clears it, appends its rules
        /// and passes it straight on, so its contents matter only within that one call.
        /// </summary>
        private List<eActionTarget> m_ActionTargetList = new List<eActionTarget>();
        /// <summary>
        /// Command slot on the actor that holds the chosen action, for the caller's highlighting.
        /// -1 means no slot matched. It is also the value after the confusion and anger early
        /// returns, because Think resets it first.
        /// </summary>
        private int m_selectCommandIndex = -1;
        /// <summary>
        /// Shared scratch list of candidate actions. Every CalcThinkAction_* method that gathers
        /// candidates clears it first, so no result from an earlier candidate leaks into a later
        /// one within the same Think call.
        /// </summary>
        private List<cCommandActionData> m_CommandActionDataList = new List<cCommandActionData>();
        /// <summary>
        /// Non-generic list of deck indices, used only by the confusion branch. Entries are stored
        /// as boxed ints and read back with an (int) cast.
        /// </summary>
        private ArrayList m_Think_idxArray = new ArrayList();

        /// <summary>
        /// Only stores the parent. The scratch lists come from their field initializers, so the
        /// object is ready for Think right after construction.
        /// </summary>
        public cBattleCalcSamuraiAutoCommand(cBattleCalc parent)
        {
            m_BattleCalc = parent;
        }

        private cBattleCalc Calc { get { return m_BattleCalc; } }

        /// <summary>
        /// Resolved through the game manager singleton on every access, so the parameter manager is
        /// never cached on this object.
        /// </summary>
        private cGameParamManager ParamManager { get { return cGameManager.GetInstance().ParamManager; } }
        /// <summary>
        /// Battle tuning constants that supply every AI rate used below. Most are percentages,
        /// either scaled by 0.01f into a probability or compared against an integer roll from 0 to
        /// 99.
        /// </summary>
        private cBattleConstantsData BC { get { return ParamManager.BattleConstantsData; } }
        /// <summary>
        /// The player whose deck members act and are targeted here, and whose kunoichi MP feeds the
        /// collaboration attack chance.
        /// </summary>
        private cPlayer Player { get { return ParamManager.Player; } }

        /// <summary>
        /// Read-only view of m_selectCommandIndex, valid after Think returns.
        /// </summary>
        public int selectCommandIndex { get { return m_selectCommandIndex; } }

        /// <summary>
        /// Depends on the declared order of eAutoCommandMode: any mode at or after Auto counts. In
        /// Think this gate turns on the heal candidates, the skill-based down attack, the long
        /// support and debuff block, and the late mustDo fallbacks.
        /// </summary>
        private bool IsAutoCommand(cSceneControllerBattleMain.eAutoCommandMode mode)
        {
            if (mode >= cSceneControllerBattleMain.eAutoCommandMode.Auto)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same ordering rule as IsAutoCommand with AutoPlusSpecial as the threshold. In Think it
        /// gates the whole special-attack block, including the collaboration attack in boss and PvP
        /// fights.
        /// </summary>
        private bool IsAutoSpecial(cSceneControllerBattleMain.eAutoCommandMode mode)
        {
            if (mode >= cSceneControllerBattleMain.eAutoCommandMode.AutoPlusSpecial)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Picks the actor's action for this turn. Confusion and anger end the method early.
        /// Otherwise candidates run in a fixed order, and findFlag records the first success so
        /// every later block is skipped. Modes below Auto still reach the down-style basic attacks,
        /// normal attacks and guard. Guard is last and returns true unconditionally, so the chain
        /// never falls through without trying it.
        /// </summary>
        public void Think(cSceneControllerBattleMain.eAutoCommandMode mode)
        {
            // Reset before any early return so that a slot chosen for a previous actor is never
            // reported for this one.
            m_selectCommandIndex = -1;

            //===============================================
            // 行動主を決める
            //===============================================
            cSamurai actor = Player.Deck.getSamurai(Calc.ActorIndex);
            // Both names refer to the same samurai. The confusion branch uses actor, and the rest
            // of the chain uses actor2.
            cSamurai actor2 = actor;

            //===============================================
            // ★混乱状態
            //===============================================
            //===============================================
            // 味方、敵、自分...とランダムで選ばれて攻撃してくる
            //===============================================
            eCommandAction commandAction = eCommandAction.None;
            // These two locals are used only by the confusion branch. The priority chain writes
            // its choice directly to Calc instead.
            cCommandActionData commandActionData = null;

            // Confusion takes precedence over everything else. The actor uses the weapon-specific
            // confuse action on a random living ally other than itself, and bypasses both the
            // priority chain and CalcThinkAction_Target.
            if (actor.checkBattleStatusConfuse() == true)
            {
                // The effect plays before the seal check, so it is shown even when the actor then
                // does nothing this turn.
                Calc.BattleDemo.ConfusionEffectForSamurai(Calc.ActorIndex);

                // A seal on physical actions ends the turn here with nothing written to Calc, so
                // CommandActionData and TargetIndex keep whatever values they already held.
                if (actor.checkBattleStatusBanPhysical() == true)    // 【封印】
                {
                    return;
                }

                eWeaponType weaponType = actor.WeaponType;
                // The confuse action depends only on the weapon type. If no data exists for it,
                // the turn ends without writing to Calc.
                commandAction = cBattleCalcCommon.getCommandActionConfuse(weaponType);
                commandActionData = ParamManager.getCommandActionData(commandAction);
                if (commandActionData == null)
                {
                    return;
                }

                // The shared index list is cleared before use, so entries from an earlier confused
                // turn cannot be chosen.
                ArrayList idxList = m_Think_idxArray;
                idxList.Clear();

                // 攻撃対象を決める
                for (int i = 0; i < cPlayer.DECK_SAMURAI_NUM; i++)
                {
                    cSamurai samurai = Player.Deck.getSamurai(i);
                    if (samurai == null) { continue; }
                    if (samurai.IsDead == true) { continue; }
                    // Reference comparison skips the actor itself, so a confused samurai never
                    // targets its own slot. Empty slots and dead members are skipped before this.
                    if (samurai == actor) { continue; }

                    idxList.Add(i);
                }
                // When the actor is the only living deck member there is no one to hit, and the
                // turn ends with no action written.
                if (idxList.Count == 0)
                {
                    return;
                }

                // With one candidate the roll is skipped. Otherwise the int overload of
                // Random.Range excludes its upper bound, so each position from 0 to Count-1 is
                // equally likely; with three allies, each has a one-in-three chance.
                int targetIndex = (int)idxList[0];
                if (idxList.Count > 1)
                {
                    targetIndex = (int)idxList[Random.Range(0, idxList.Count)];
                }

                // TargetIndex here is a deck slot, not an enemy slot, and it is written without
                // going through the negative-index fallback in CalcThinkAction_Target.
                Calc.CommandActionData = commandActionData;
                Calc.TargetIndex = targetIndex;
                return;
            }

            //===============================================
            // ★怒り状態
            //===============================================
            //===============================================
            // 敵全体の中からランダムで選ばれる通常攻撃
            // テンション、協力、必殺は使わない
            //===============================================
            bool findFlag = false;

            // Anger is checked only when the actor is not confused. The actor makes a basic attack
            // on a random living enemy and skips the normal priority chain.
            if (actor2.checkBattleStatusAngry() == true)
            {
                // As with confusion, the effect plays before the seal check.
                Calc.BattleDemo.FuryEffectForSamurai(Calc.ActorIndex);

                // A sealed angry actor ends the turn here rather than falling through to the
                // chain, leaving Calc untouched.
                if (actor.checkBattleStatusBanPhysical() == true)    // 【封印】
                {
                    return;
                }
                // NormalAttackAngry returns false only on the same seal check already passed
                // above. An angry actor therefore returns from this block.
                findFlag = CalcThinkAction_NormalAttackAngry(actor2);
                if (findFlag == true)
                {
                    return;
                }
            }

            // Heals come first among the chain's candidates in auto modes. The party-wide heal is
            // tried before the single-target heal, so when both are available and their gates
            // pass, the wide heal wins.
            if (IsAutoCommand(mode) == true)
            {
                //===============================================
                // ○味方全員HPバフ
                //===============================================
                if (findFlag == false)
                {
                    findFlag = CalcThinkAction_HealHPAll(actor2);
                }
                //===============================================
                // ○味方単体HPバフ
                //===============================================
                if (findFlag == false)
                {
                    findFlag = CalcThinkAction_HealHP(actor2);
                }
            }

            //===============================================
            // ○物攻撃DOWN攻撃
            //===============================================
            if (findFlag == false)
            {
                // Tried in every mode. It is a basic attack aimed at an enemy the basic attack can
                // down, with no random roll, so whenever such an enemy exists and the actor is not
                // sealed, nothing below this point runs.
                findFlag = CalcThinkAction_NormalDownAttack(actor2);
            }

            //===============================================
            // ○ダウン攻撃
            //===============================================
            if (IsAutoCommand(mode) == true)
            {
                if (findFlag == false)
                {
                    // Skill-based down attack, in auto modes only. It is reached when the basic
                    // attack had no downable target or was sealed, and it picks the cheapest
                    // qualifying skill by MP.
                    findFlag = CalcThinkAction_DownAttack(actor2);
                }
            }

            //===============================================
            // ○通常：必殺付加ダウン攻撃
            //===============================================
            if (findFlag == false)
            {
                // Basic attack on the best standing enemy, used when some enemy is already down
                // and a per-enemy roll succeeds. This applies in every mode.
                findFlag = CalcThinkAction_WishDownAttack(actor2);
            }

            //===============================================
            // ○通常：必殺全体攻撃
            //===============================================
            if (findFlag == false)
            {
                // Basic attack used when exactly one standing enemy is damageable beside at least
                // one downed enemy. Like the previous candidate, it aims at the standing enemy
                // with the highest critical rate.
                findFlag = CalcThinkAction_WishAllAttack(actor2);
            }

            //===============================================
            // ○奥義
            //===============================================
            if (IsAutoSpecial(mode) == true)
            {
                // Boss and PvP fights read separate BC rates and put the kunoichi collaboration
                // attack ahead of the samurai's own specials. Other fights try only the Wish2
                // special and then the Typical specials.
                if (Calc.BossFlag == true || Calc.PvpFlag == true)
                {
                    //===============================================
                    // ○くのいちコラボ攻撃
                    //===============================================
                    if (findFlag == false)
                    {
                        // Fires only when the collaboration command is usable and the
                        // kunoichi-MP-weighted roll succeeds; otherwise the boss specials follow.
                        findFlag = CalcThinkAction_KunoichiCollaboAttack(actor2);
                    }

                    //===============================================
                    // ○必殺技2ボス
                    //===============================================
                    if (findFlag == false)
                    {
                        // The Wish2 special is tried before the Typical specials, so when its roll
                        // passes, the Typical ones are never considered this turn.
                        findFlag = CalcThinkAction_SpecialAttack2Boss(actor2);
                    }

                    //===============================================
                    // ○必殺技ボス
                    //===============================================
                    if (findFlag == false)
                    {
                        findFlag = CalcThinkAction_SpecialAttackBoss(actor2);
                    }
                }
                else
                {
                    //===============================================
                    // ○必殺技2
                    //===============================================
                    if (findFlag == false)
                    {
                        // Same Wish2 logic as in boss fights, but it reads the non-boss rate
                        // constant.
                        findFlag = CalcThinkAction_SpecialAttack2(actor2);
                    }

                    //===============================================
                    // ○必殺技
                    //===============================================
                    if (findFlag == false)
                    {
                        findFlag = CalcThinkAction_SpecialAttack(actor2);
                    }
                }
            }


            // Auto-mode block of skill attacks, cleanses, buff removal, buffs, debuffs and special
            // moves. Each candidate rolls its own chance, so a turn can pass through all of them
            // without a hit and go on to the basic attacks below.
            if (IsAutoCommand(mode) == true)
            {
                //===============================================
                // ○物理攻撃弱体
                //===============================================
                if (findFlag == false)
                {
                    // Damaging skill attacks come first, in this order: non-HP-cost physical
                    // attacks (down, then stun), HP-cost physical attacks (down, then stun), then
                    // magic attacks (down, then stun).
                    findFlag = CalcThinkAction_PhysicalAttackDown(actor2);
                }
                //===============================================
                // ○物理攻撃戦闘不能付与
                //===============================================
                if (findFlag == false)
                {
                    findFlag = CalcThinkAction_PhysicalAttackStun(actor2);
                }
                //===============================================
                // ○物理攻撃HP消費弱体
                //===============================================
                if (findFlag == false)
                {
                    findFlag = CalcThinkAction_PhysicalAttackHPCostDown(actor2);
                }
                //===============================================
                // ○物理攻撃HP消費戦闘不能付与
                //===============================================
                if (findFlag == false)
                {
                    findFlag = CalcThinkAction_PhysicalAttackHPCostStun(actor2);
                }
                //===============================================
                // ○魔法攻撃弱体付与
                //===============================================
                if (findFlag == false)
                {
                    findFlag = CalcThinkAction_MagicAttackDown(actor2);
                }
                //===============================================
                // ○魔法攻撃戦闘不能付与
                //===============================================
                if (findFlag == false)
                {
                    findFlag = CalcThinkAction_MagicAttackStun(actor2);
                }
                //===============================================
                // ○味方全員異常解除
                //===============================================
                if (findFlag == false)
                {
                    // Cleanses are tried from widest to narrowest: all negatives, then
                    // parameter-only, then status-only. The whole party is tried before a single
                    // ally.
                    findFlag = CalcThinkAction_ClearNegativeAll(actor2);
                }
                //===============================================
                // ○味方全員異常解除(全パラメーター)
                //===============================================
                if (findFlag == false)
                {
                    findFlag = CalcThinkAction_ClearNegativeParameterAll(actor2);
                }
                //===============================================
                // ○味方全員異常解除(状態異常全種類)
                //===============================================
                if (findFlag == false)
                {
                    findFlag = CalcThinkAction_ClearNegativeStatusAll(actor2);
                }

                //===============================================
                // ○味方異常解除
                //===============================================
                if (findFlag == false)
                {
                    findFlag = CalcThinkAction_ClearNegative(actor2);
                }
                //===============================================
                // ○味方異常解除(全パラメーター)
                //===============================================
                if (findFlag == false)
                {
                    findFlag = CalcThinkAction_ClearNegativeParameter(actor2);
                }
                //===============================================
                // ○味方異常解除(状態異常全種類)
                //===============================================
                if (findFlag == false)
                {
                    findFlag = CalcThinkAction_ClearNegativeStatus(actor2);
                }

                //===============================================
                // ○敵全体強化解除
                //===============================================
                if (findFlag == false)
                {
                    // Enemy buff removal tries the whole enemy side first, each with a higher
                    // total-buff threshold, and then a single target.
                    findFlag = CalcThinkAction_ClearPositiveAll(actor2);
                }
                //===============================================
                // ○敵全体強化解除(全パラメーター)
                //===============================================
                if (findFlag == false)
                {
                    findFlag = CalcThinkAction_ClearPositiveParameterAll(actor2);
                }
                //===============================================
                // ○敵全体強化解除(状態異常全種類)
                //===============================================
                if (findFlag == false)
                {
                    findFlag = CalcThinkAction_ClearPositiveStatusAll(actor2);
                }

                //===============================================
                // ○敵単体強化解除(全パラメーター)
                //===============================================
                if (findFlag == false)
                {
                    findFlag = CalcThinkAction_ClearPositiveParameter(actor2);
                }
                //===============================================
                // ○敵単体強化解除(状態異常全種類)
                //===============================================
                if (findFlag == false)
                {
                    findFlag = CalcThinkAction_ClearPositiveStatus(actor2);
                }

                //===============================================
                // ○味方全体強化
                //===============================================
                if (findFlag == false)
                {
                    // Buffs come before debuffs: party-wide, then one ally, then self. Enemy-wide
                    // and single-enemy debuffs follow, with special moves last in this block.
                    findFlag = CalcThinkAction_SupportPositiveAll(actor2);
                }
                //===============================================
                // ○味方単体強化
                //===============================================
                if (findFlag == false)
                {
                    findFlag = CalcThinkAction_SupportPositive(actor2);
                }
                //===============================================
                // ○味方単体強化(自分のみ)
                //===============================================
                if (findFlag == false)
                {
                    findFlag = CalcThinkAction_SupportPositiveSelf(actor2);
                }
                //===============================================
                // ○敵全体弱体
                //===============================================
                if (findFlag == false)
                {
                    findFlag = CalcThinkAction_SupportNegativeAll(actor2);
                }
                //===============================================
                // ○敵単体弱体
                //===============================================
                if (findFlag == false)
                {
                    findFlag = CalcThinkAction_SupportNegative(actor2);
                }
                //===============================================
                // ○特殊
                //===============================================
                if (findFlag == false)
                {
                    findFlag = CalcThinkAction_SpecialMove(actor2);
                }
            }

            //===============================================
            // ○物理攻撃
            //===============================================
            if (findFlag == false)
            {
                // Basic attacks in every mode: first on a downed enemy that is not stunned, then
                // on a stunned one, then on any damageable enemy. None of these roll a chance, so
                // the first whose precondition holds ends the chain.
                findFlag = CalcThinkAction_NormalAttackDown(actor2);
            }

            //===============================================
            // ○物理攻撃
            //===============================================
            if (findFlag == false)
            {
                findFlag = CalcThinkAction_NormalAttackStun(actor2);
            }

            //===============================================
            // ○通常：攻撃
            //===============================================
            if (findFlag == false)
            {
                findFlag = CalcThinkAction_NormalAttack(actor2);
            }

            // Late fallback in auto modes, reached when no basic attack was possible. mustDo skips
            // the MP or HP roll, so a damaging magic or HP-cost skill is used rather than falling
            // to guard.
            if (IsAutoCommand(mode) == true)
            {
                //===============================================
                // ○魔法攻撃部位命中
                //===============================================
                if (findFlag == false)
                {
                    findFlag = CalcThinkAction_MagicAttackDown(actor2, true);
                }
                //===============================================
                // ○HPを消費する物理攻撃部位命中
                //===============================================
                if (findFlag == false)
                {
                    findFlag = CalcThinkAction_PhysicalAttackHPCostDown(actor2, true);
                }
            }

            //===============================================
            // ○通常：防御
            //===============================================
            if (findFlag == false)
            {
                // Guard is the final candidate and always returns true.
                findFlag = CalcThinkAction_Guard(actor2);
            }

            //===============================================
            // ★元々行動しようとしていたスキルなら強調演出に使用する
            //===============================================
            if (Calc.CommandActionData == null)
            {
                // Reached only when the guard data lookup returned null. m_selectCommandIndex then
                // stays -1.
                return;
            }

            // Maps the chosen action back to a command slot by ID for highlighting. The loop has
            // no break, so if the same ID sits in several slots, the highest matching slot wins.
            // If it is in none, the value stays -1.
            for (int i = 0; i < cSamurai.SAMURAI_COMMAND_MAX; i++)
            {
                eCommandAction samuraiCommandAction = actor2.getCommandAction(i);
                if (samuraiCommandAction == Calc.CommandActionData.ID)
                {
                    m_selectCommandIndex = i;
                }
            }
        }


        //===============================================
        // ○味方単体(最もHPの低い）HP回復
        //===============================================
        private bool CalcThinkAction_HealHP(cSamurai actor)
        {
            // Single-target heal on the living ally with the lowest HP. All usable PartySingle
            // heal commands in any slot are candidates, and one is picked at random. It is
            // considered only when the deck reports a member at or under half HP.
            cCommandActionData action = null;

            m_CommandActionDataList.Clear();
            // 発動可能なアクションをピックアップ
            for (int samuraiCommandIndex = 0; samuraiCommandIndex < cSamurai.SAMURAI_COMMAND_MAX; samuraiCommandIndex++)
            {
                cSamuraiCommand command = actor.getCommand(samuraiCommandIndex);
                if (command == null) { continue; }

                action = command.Data;
                if (action.Icon != eCommandActionIcon.Heal) { continue; }
                if (action.Range != eAttackRange.PartySingle) { continue; }
                if (actor.checkCommandActionUsable(samuraiCommandIndex) == false) { continue; }
                m_CommandActionDataList.Add(action);
            }
            // Candidate pattern shared by most methods below: one candidate is used directly,
            // several are picked uniformly with the exclusive int Random.Range, and none returns
            // false. At that point nothing has been written to Calc.
            if (m_CommandActionDataList.Count == 1)
            {
                action = m_CommandActionDataList[0];
            }
            else if (m_CommandActionDataList.Count > 1)
            {
                int idx = Random.Range(0, m_CommandActionDataList.Count);
                action = m_CommandActionDataList[idx];
            }
            else
            {
                return false;
            }

            // 味方が５０％以下？
            if (Player.Deck.checkExistUnderHalfHPSamurai() == false)
            {
                // The situational gate runs after the candidate is picked, so a chosen skill is
                // dropped when nobody is low enough. That consumes one random draw, which matters
                // only for reproducing rolls.
                return false;
            }

            // 発動率判定
            int rand = Random.Range(0, 100);
            // The roll is 0 to 99 and passes when rand is at most the rate. A rate of 30 passes 31
            // of 100 draws, and any rate of 99 or more always passes.
            if (rand > BC.SamuraiAIHealHPRate)
            {
                return false;
            }

            // The action must be stored before targeting, because CalcThinkAction_Target reads it
            // back from Calc to check ranges and damage.
            Calc.CommandActionData = action;
            List<eActionTarget> targetList = m_ActionTargetList;
            targetList.Clear();
            // LowestHpParty picks the living ally with the smallest HP, and the earliest slot on
            // ties. The actor itself can be chosen.
            targetList.Add(eActionTarget.LowestHpParty);

            // 攻撃対象を決める
            CalcThinkAction_Target(actor, targetList);

            return true;
        }

        //===============================================
        // ○味方全体HP回復（HP７０％以下の味方がいる場合）
        //===============================================
        private bool CalcThinkAction_HealHPAll(cSamurai actor)
        {
            // Party-wide heal. It uses the same candidate filter as the single heal but requires
            // PartyAll range, the deck's 0.7 HP check and SamuraiAIHealHPAllRate.
            cCommandActionData action = null;

            m_CommandActionDataList.Clear();
            // 発動可能なアクションをピックアップ
            for (int samuraiCommandIndex = 0; samuraiCommandIndex < cSamurai.SAMURAI_COMMAND_MAX; samuraiCommandIndex++)
            {
                cSamuraiCommand command = actor.getCommand(samuraiCommandIndex);
                if (command == null) { continue; }

                action = command.Data;
                if (action.Icon != eCommandActionIcon.Heal) { continue; }
                if (action.Range != eAttackRange.PartyAll) { continue; }
                if (actor.checkCommandActionUsable(samuraiCommandIndex) == false) { continue; }
                m_CommandActionDataList.Add(action);
            }
            if (m_CommandActionDataList.Count == 1)
            {
                action = m_CommandActionDataList[0];
            }
            else if (m_CommandActionDataList.Count > 1)
            {
                int idx = Random.Range(0, m_CommandActionDataList.Count);
                action = m_CommandActionDataList[idx];
            }
            else
            {
                return false;
            }

            // 味方が７０％以下？
            float rate = 0.7f;
            // The 0.7 threshold is passed to the deck, which decides how members are compared
            // against it.
            if (Player.Deck.checkUnderHPRate(rate) == false)
            {
                return false;
            }

            // 発動率判定
            int rand = Random.Range(0, 100);
            if (rand > BC.SamuraiAIHealHPAllRate)
            {
                return false;
            }

            Calc.CommandActionData = action;
            List<eActionTarget> targetList = m_ActionTargetList;
            targetList.Clear();
            // The PartyAll rule only confirms the range and ends the search without changing
            // TargetIndex.
            targetList.Add(eActionTarget.PartyAll);

            // 攻撃対象を決める
            CalcThinkAction_Target(actor, targetList);

            return true;
        }

        /// <summary>
        /// Collaboration attack. It needs the collaboration command to be usable and at least one
        /// living enemy it can damage. The chance multiplies the kunoichi's MP rate, the actor's
        /// collaboration usage rate and the BC percentage: with 0.8, 0.5 and 50, burst is 0.8 × 0.5
        /// × 0.5 = 0.2, so roughly one roll in five fires.
        /// </summary>
        private bool CalcThinkAction_KunoichiCollaboAttack(cSamurai actor)
        {
            if (actor.checkCollaboCommandActionUsable() == false)
            {
                return false;
            }

            cCommandActionData action = ParamManager.getCommandActionData(actor.getCollaboCommandAction());
            // checkExistEnemyEnableDamage also returns false whenever the action's range is not
            // EnemySingle or EnemyAll.
            if (checkExistEnemyEnableDamage(action, actor) == false)
            {
                return false;
            }

            // くのいちMPに設定値をかけた上で使用回数かけ合わせた数が発動確率
            float kunoichiMpRate = Player.Kunoichi.getMPRate();
            float usageRate = actor.getUsageCollaboCommandRate();
            float useFactor = BC.AutoCommandKunoichiCollaboAttackRate * 0.01f;

            float burst = kunoichiMpRate * usageRate * useFactor;
            // The float overload of Random.Range includes both ends, and the check passes when
            // rand is at most burst. A burst of 1 or more always fires, and a burst of 0 fires
            // only on an exact 0 draw.
            float rand = Random.Range(0f, 1f);
            if (rand > burst)
            {
                return false;
            }

            Calc.CommandActionData = action;
            List<eActionTarget> targetList = m_ActionTargetList;
            targetList.Clear();


            // For a single-target action the rules are tried in order: a downable enemy, then any
            // damageable enemy, then the highest-HP enemy. HighestHpEnemy never skips, so it ends
            // the search even when it finds nobody and sets -1.
            if (action.Range == eAttackRange.EnemySingle)
            {
                targetList.Add(eActionTarget.EnemyEnableDown);
                targetList.Add(eActionTarget.EnemyEnableDamage);
                targetList.Add(eActionTarget.HighestHpEnemy);
            }
            else if (action.Range == eAttackRange.EnemyAll)
            {
                targetList.Add(eActionTarget.EnemyAll);
            }
            else if (action.Range == eAttackRange.PartyAll)
            {
                targetList.Add(eActionTarget.PartyAll);
            }
            else if (action.Range == eAttackRange.Myself)
            {
                targetList.Add(eActionTarget.Myself);
            }

            //=====================================================
            // 攻撃対象を決める
            //=====================================================
            CalcThinkAction_Target(actor, targetList);

            return true;
        }

        /// <summary>
        /// Wish2 special in boss or PvP fights. It requires checkSpecialCommandUsable and a
        /// damageable enemy, and fires with a chance of MP rate × Wish2 usage rate ×
        /// SamuraiAISpecialAttack2BossRate / 100.
        /// </summary>
        private bool CalcThinkAction_SpecialAttack2Boss(cSamurai actor)
        {
            if (actor.checkSpecialCommandUsable() == false)
            {
                return false;
            }

            cCommandActionData action = ParamManager.getCommandActionData(actor.getCommandAction((int)cSamurai.eSamuraiCommand.Wish2));
            if (checkExistEnemyEnableDamage(action, actor) == false)
            {
                return false;
            }

            // 使用回数の少ない回数の少ない攻撃を確立する為、残りMP割合にスキル使用回数割合をかけ合わせたものが発動確率
            float mpRate = actor.getMPRate();
            float usageRate = actor.getUsageSamuraiCommandRate((int)cSamurai.eSamuraiCommand.Wish2);
            float useFactor = BC.SamuraiAISpecialAttack2BossRate * 0.01f;

            // Worked example: with MP rate 1.0, usage rate 0.25 and a BC value of 80, burst is 1.0
            // × 0.25 × 0.8 = 0.2.
            float burst = mpRate * usageRate * useFactor;
            float rand = Random.Range(0f, 1f);
            if (rand > burst)
            {
                return false;
            }

            Calc.CommandActionData = action;
            List<eActionTarget> targetList = m_ActionTargetList;
            targetList.Clear();


            // Uses the same target priority as the other specials. A single-target special
            // therefore prefers enemies it can down over merely damageable ones.
            if (action.Range == eAttackRange.EnemySingle)
            {
                targetList.Add(eActionTarget.EnemyEnableDown);
                targetList.Add(eActionTarget.EnemyEnableDamage);
                targetList.Add(eActionTarget.HighestHpEnemy);
            }
            else if (action.Range == eAttackRange.EnemyAll)
            {
                targetList.Add(eActionTarget.EnemyAll);
            }
            else if (action.Range == eAttackRange.PartyAll)
            {
                targetList.Add(eActionTarget.PartyAll);
            }
            else if (action.Range == eAttackRange.Myself)
            {
                targetList.Add(eActionTarget.Myself);
            }

            //=====================================================
            // 攻撃対象を決める
            //=====================================================
            CalcThinkAction_Target(actor, targetList);

            return true;
        }

        /// <summary>
        /// Typical special in boss or PvP fights. The loop returns false as soon as any
        /// Typical-icon command is unusable or has no damageable enemy. Every Typical command must
        /// qualify before one of them is picked at random.
        /// </summary>
        private bool CalcThinkAction_SpecialAttackBoss(cSamurai actor)
        {
            cCommandActionData action = null;

            // タイプ必殺技は全て使用出来ない場合は奥義は使用不可
            m_CommandActionDataList.Clear();
            for (int i = 0; i < cSamurai.SAMURAI_COMMAND_MAX; i++)
            {
                cSamuraiCommand command = actor.getCommand(i);
                if (command == null) { continue; }

                action = command.Data;
                if (action.Icon != eCommandActionIcon.Typical) { continue; }
                if (actor.checkCommandActionUsable(i) == false) { return false; }
                if (checkExistEnemyEnableDamage(action, actor) == false) { return false; }
                m_CommandActionDataList.Add(action);
            }
            if (m_CommandActionDataList.Count == 1)
            {
                action = m_CommandActionDataList[0];
            }
            else if (m_CommandActionDataList.Count > 1)
            {
                int idx = Random.Range(0, m_CommandActionDataList.Count);
                action = m_CommandActionDataList[idx];
            }
            else
            {
                return false;
            }

            // 使用回数の少ない回数の少ない攻撃を確立する為、残りMP割合にスキル使用回数割合をかけ合わせたものが発動確率
            float mpRate = actor.getMPRate();
            // The picked action's slot is found by ID, held in a float and cast back to int for
            // the usage lookup. If the same ID fills several slots, the slot returned by
            // getCommandActionIndex is the one used.
            float commandIndex = actor.getCommandActionIndex(action.ID);
            float usageRate = actor.getUsageSamuraiCommandRate((int)commandIndex);
            float useFactor = BC.SamuraiAISpecialAttackBossRate * 0.01f;

            // Same burst formula as Wish2: MP rate × that slot's usage rate ×
            // SamuraiAISpecialAttackBossRate / 100.
            float burst = mpRate * usageRate * useFactor;
            float rand = Random.Range(0f, 1f);
            if (rand > burst)
            {
                return false;
            }

            Calc.CommandActionData = action;
            List<eActionTarget> targetList = m_ActionTargetList;
            targetList.Clear();


            if (action.Range == eAttackRange.EnemySingle)
            {
                targetList.Add(eActionTarget.EnemyEnableDown);
                targetList.Add(eActionTarget.EnemyEnableDamage);
                targetList.Add(eActionTarget.HighestHpEnemy);
            }
            else if (action.Range == eAttackRange.EnemyAll)
            {
                targetList.Add(eActionTarget.EnemyAll);
            }
            else if (action.Range == eAttackRange.PartyAll)
            {
                targetList.Add(eActionTarget.PartyAll);
            }
            else if (action.Range == eAttackRange.Myself)
            {
                targetList.Add(eActionTarget.Myself);
            }

            //=====================================================
            // 攻撃対象を決める
            //=====================================================
            CalcThinkAction_Target(actor, targetList);

            return true;
        }

        /// <summary>
        /// Wish2 special outside boss and PvP fights. It matches the boss version step for step,
        /// except that it reads SamuraiAISpecialAttack2Rate.
        /// </summary>
        private bool CalcThinkAction_SpecialAttack2(cSamurai actor)
        {
            if (actor.checkSpecialCommandUsable() == false)
            {
                return false;
            }

            cCommandActionData action = ParamManager.getCommandActionData(actor.getCommandAction((int)cSamurai.eSamuraiCommand.Wish2));
            if (checkExistEnemyEnableDamage(action, actor) == false)
            {
                return false;
            }

            // 使用回数の少ない回数の少ない攻撃を確立する為、残りMP割合にスキル使用回数割合をかけ合わせたものが発動確率
            float mpRate = actor.getMPRate();
            float usageRate = actor.getUsageSamuraiCommandRate((int)cSamurai.eSamuraiCommand.Wish2);
            float useFactor = BC.SamuraiAISpecialAttack2Rate * 0.01f;

            float burst = mpRate * usageRate * useFactor;
            float rand = Random.Range(0f, 1f);
            if (rand > burst)
            {
                return false;
            }

            Calc.CommandActionData = action;
            List<eActionTarget> targetList = m_ActionTargetList;
            targetList.Clear();


            if (action.Range == eAttackRange.EnemySingle)
            {
                targetList.Add(eActionTarget.EnemyEnableDown);
                targetList.Add(eActionTarget.EnemyEnableDamage);
                targetList.Add(eActionTarget.HighestHpEnemy);
            }
            else if (action.Range == eAttackRange.EnemyAll)
            {
                targetList.Add(eActionTarget.EnemyAll);
            }
            else if (action.Range == eAttackRange.PartyAll)
            {
                targetList.Add(eActionTarget.PartyAll);
            }
            else if (action.Range == eAttackRange.Myself)
            {
                targetList.Add(eActionTarget.Myself);
            }

            //=====================================================
            // 攻撃対象を決める
            //=====================================================
            CalcThinkAction_Target(actor, targetList);

            return true;
        }

        /// <summary>
        /// Typical special outside boss and PvP fights. It applies the same all-or-nothing rule
        /// across Typical-icon commands as the boss version, and reads SamuraiAISpecialAttackRate.
        /// </summary>
        private bool CalcThinkAction_SpecialAttack(cSamurai actor)
        {
            cCommandActionData action = null;

            // タイプ必殺技の攻撃用の必殺技を絞る
            m_CommandActionDataList.Clear();
            for (int i = 0; i < cSamurai.SAMURAI_COMMAND_MAX; i++)
            {
                cSamuraiCommand command = actor.getCommand(i);
                if (command == null) { continue; }

                action = command.Data;
                if (action.Icon != eCommandActionIcon.Typical) { continue; }
                // Returning here, rather than skipping the slot, is what makes one unusable
                // Typical command block all of them.
                if (actor.checkCommandActionUsable(i) == false) { return false; }
                if (checkExistEnemyEnableDamage(action, actor) == false) { return false; }
                m_CommandActionDataList.Add(action);
            }
            if (m_CommandActionDataList.Count == 1)
            {
                action = m_CommandActionDataList[0];
            }
            else if (m_CommandActionDataList.Count > 1)
            {
                int idx = Random.Range(0, m_CommandActionDataList.Count);
                action = m_CommandActionDataList[idx];
            }
            else
            {
                return false;
            }


            // 使用回数の少ない回数の少ない攻撃を確立する為、残りMP割合にスキル使用回数割合をかけ合わせたものが発動確率
            float mpRate = actor.getMPRate();
            float commandIndex = actor.getCommandActionIndex(action.ID);
            float usageRate = actor.getUsageSamuraiCommandRate((int)commandIndex);
            float useFactor = BC.SamuraiAISpecialAttackRate * 0.01f;

            float burst = mpRate * usageRate * useFactor;
            float rand = Random.Range(0f, 1f);
            if (rand > burst)
            {
                return false;
            }

            Calc.CommandActionData = action;
            List<eActionTarget> targetList = m_ActionTargetList;
            targetList.Clear();


            if (action.Range == eAttackRange.EnemySingle)
            {
                targetList.Add(eActionTarget.EnemyEnableDown);
                targetList.Add(eActionTarget.EnemyEnableDamage);
                targetList.Add(eActionTarget.HighestHpEnemy);
            }
            else if (action.Range == eAttackRange.EnemyAll)
            {
                targetList.Add(eActionTarget.EnemyAll);
            }
            else if (action.Range == eAttackRange.PartyAll)
            {
                targetList.Add(eActionTarget.PartyAll);
            }
            else if (action.Range == eAttackRange.Myself)
            {
                targetList.Add(eActionTarget.Myself);
            }

            //=====================================================
            // 攻撃対象を決める
            //=====================================================
            CalcThinkAction_Target(actor, targetList);

            return true;
        }

        //===============================================
        // ○物理攻撃
        // HPを消費しない物理攻撃部位命中(弱体付与)
        //===============================================
        private bool CalcThinkAction_NormalDownAttack(cSamurai actor)
        {
            // Basic attack on an enemy that the basic attack can down. There is no random roll, so
            // whenever it applies it wins over everything after it in Think.
            eCommandAction commandAction = actor.getCommandAction((int)cSamurai.eSamuraiCommand.NormalAttack);

            cCommandActionData commonData = ParamManager.getCommandActionData(commandAction);

            // カタナにはないので検索前にチェック
            if (actor.checkBattleStatusBanPhysical() == true)
            {
                return false;
            }
            // 弱体有効ターゲットを持ってない場合は実行しない
            if (checkExistEnemyEnableDown(commonData, actor) == false)
            {
                // checkExistEnemyEnableDown also requires the basic attack's range to be
                // EnemySingle or EnemyAll.
                return false;
            }

            // The same data is looked up again here and stored for CalcThinkAction_Target, which
            // then picks among downable enemies.
            Calc.CommandActionData = ParamManager.getCommandActionData(commandAction);
            List<eActionTarget> targetList = m_ActionTargetList;
            targetList.Clear();
            targetList.Add(eActionTarget.EnemyEnableDown);

            //=====================================================
            // 攻撃対象を決める
            //=====================================================
            CalcThinkAction_Target(actor, targetList);

            return true;
        }


        //===============================================
        // ○ダウン攻撃
        //===============================================
        private bool CalcThinkAction_DownAttack(cSamurai actor)
        {
            // Skill-based down attack. It considers usable skills from the Wish slot onward that
            // can down a living enemy, excluding Typical, Typical2, Positive and Negative icons.
            // The cheapest by MP is used, with a flat BC chance.
            cCommandActionData action = null;

            // ダウン攻撃の可能性があるスキルをピックアップしておく
            m_CommandActionDataList.Clear();
            // The loop starts at the Wish index, so slots before it are never considered here.
            for (int i = (int)cSamurai.eSamuraiCommand.Wish; i < cSamurai.SAMURAI_COMMAND_MAX; i++)
            {
                cSamuraiCommand command = actor.getCommand(i);
                if (command == null) { continue; }

                action = command.Data;
                if (action.Icon == eCommandActionIcon.Typical || action.Icon == eCommandActionIcon.Typical2 || action.Icon == eCommandActionIcon.Positive || action.Icon == eCommandActionIcon.Negative) { continue; }
                if (actor.checkCommandActionUsable(i) == false) { continue; }
                if (checkExistEnemyEnableDown(command.Data, actor) == false) { continue; }
                bool isInsert = false;
                // Insertion keeps the list sorted by MP, ascending. A new entry goes before the
                // first strictly costlier one, so equal costs keep slot order. Costs 10, 5, 10 in
                // slot order give [5, 10, 10], and the 5-MP skill is chosen.
                for (int j = 0; j < m_CommandActionDataList.Count; j++)
                {
                    if (action.MP < m_CommandActionDataList[j].MP)
                    {
                        m_CommandActionDataList.Insert(j, action);
                        isInsert = true;
                        break;
                    }
                }
                if (isInsert == false)
                {
                    m_CommandActionDataList.Add(action);
                }
            }
            if (m_CommandActionDataList.Count >= 1)
            {
                action = m_CommandActionDataList[0];
            }
            else
            {
                return false;
            }

            // A flat chance with no MP scaling: a BC value of 40 gives 0.4, so the roll passes
            // about two times in five.
            float rate = BC.SamuraiAIDownAttackRate * 0.01f;
            float burst = rate;
            float rand = Random.Range(0f, 1f);
            if (rand > burst)
            {
                return false;
            }

            Calc.CommandActionData = action;
            List<eActionTarget> targetList = m_ActionTargetList;
            targetList.Clear();

            // EnemyAll ends the search for all-enemy skills. Single-target skills fall through to
            // the EnemyEnableDown rule.
            targetList.Add(eActionTarget.EnemyAll);
            targetList.Add(eActionTarget.EnemyEnableDown);

            //=====================================================
            // 攻撃対象を決める
            //=====================================================
            CalcThinkAction_Target(actor, targetList);

            return true;
        }

        //===============================================
        // ○物理攻撃：必殺付加ダウン攻撃
        //===============================================
        private bool CalcThinkAction_WishDownAttack(cSamurai actor)
        {
            // Basic attack when some enemy is already down and a standing enemy passes a
            // critical-rate roll. It then targets the standing enemy with the highest critical
            // rate.
            eCommandAction commandAction = actor.getCommandAction((int)cSamurai.eSamuraiCommand.NormalAttack);

            // カタナにはないので検索前にチェック
            if (actor.checkBattleStatusBanPhysical() == true)
            {
                return false;
            }
            // The check rolls for each standing enemy, so this gate is random even though the
            // method has no separate rate constant.
            if (checkExistEnemyDownAndEnableDamage(actor) == false)
            {
                return false;
            }

            Calc.CommandActionData = ParamManager.getCommandActionData(commandAction);
            List<eActionTarget> targetList = m_ActionTargetList;
            targetList.Clear();
            // The standing rule sorts damageable, non-downed enemies by critical rate and takes
            // the top one.
            targetList.Add(eActionTarget.EnemyEnableDamageStanding);

            //=====================================================
            // 攻撃対象を決める
            //=====================================================
            CalcThinkAction_Target(actor, targetList);

            return true;
        }

        //===============================================
        // ○物理攻撃：必殺全体攻撃
        //===============================================
        private bool CalcThinkAction_WishAllAttack(cSamurai actor)
        {
            // Basic attack used when at least one enemy is down and exactly one standing enemy
            // remains, and that enemy is damageable. Unlike the previous candidate, it makes no
            // roll.
            eCommandAction commandAction = actor.getCommandAction((int)cSamurai.eSamuraiCommand.NormalAttack);

            // カタナにはないので検索前にチェック
            if (actor.checkBattleStatusBanPhysical() == true)
            {
                return false;
            }
            // This check uses the basic attack's properties in a fixed form, with no element and
            // no weapon type, rather than the actor's weapon.
            if (checkExistEnemyDownAndEnableDamageOne() == false)
            {
                return false;
            }

            Calc.CommandActionData = ParamManager.getCommandActionData(commandAction);
            List<eActionTarget> targetList = m_ActionTargetList;
            targetList.Clear();
            targetList.Add(eActionTarget.EnemyEnableDamageStanding);

            //=====================================================
            // 攻撃対象を決める
            //=====================================================
            CalcThinkAction_Target(actor, targetList);

            return true;
        }

        //===============================================
        // ○物理攻撃弱体
        //===============================================
        private bool CalcThinkAction_PhysicalAttackDown(cSamurai actor)
        {
            // Physical2-icon skill without the HP-cost flag, from the Wish slot onward. Each
            // candidate needs a damageable living enemy, and the chance scales with remaining MP.
            cCommandActionData action = null;

            m_CommandActionDataList.Clear();
            for (int i = (int)cSamurai.eSamuraiCommand.Wish; i < cSamurai.SAMURAI_COMMAND_MAX; i++)
            {
                cSamuraiCommand command = actor.getCommand(i);
                if (command == null) { continue; }

                action = command.Data;
                if (action.Icon != eCommandActionIcon.Physical2) { continue; }
                if (action.FlagHP == true) { continue; }
                if (actor.checkCommandActionUsable(i) == false) { continue; }
                if (checkExistEnemyEnableDamage(command.Data, actor) == false) { continue; }
                m_CommandActionDataList.Add(action);
            }
            if (m_CommandActionDataList.Count == 0)
            {
                return false;
            }

            // idx defaults to 0, so a single candidate skips the random pick.
            int idx = 0;
            if (m_CommandActionDataList.Count > 1)
            {
                idx = Random.Range(0, m_CommandActionDataList.Count);
            }
            action = m_CommandActionDataList[idx];

            // 残りＭＰに設定値をかけた上で発動率
            // 残りＭＰが少ないほど発動確率低い
            float restMpRate = actor.getMPRate();
            float rate = BC.SamuraiAIPhysicalAttackDownRate * 0.01f;
            // With an MP rate of 0.5 and a BC value of 60, burst is 0.3, so less MP means fewer
            // uses.
            float burst = restMpRate * rate;
            float rand = Random.Range(0f, 1f);
            if (rand > burst)
            {
                return false;
            }

            Calc.CommandActionData = action;
            List<eActionTarget> targetList = m_ActionTargetList;
            targetList.Clear();

            // EnemyAll ends the search for all-enemy skills. A single-target skill aims at a
            // downable enemy first, then at any damageable one.
            targetList.Add(eActionTarget.EnemyAll);
            targetList.Add(eActionTarget.EnemyEnableDown);
            targetList.Add(eActionTarget.EnemyEnableDamage);

            //=====================================================
            // 攻撃対象を決める
            //=====================================================
            CalcThinkAction_Target(actor, targetList);

            return true;
        }

        //===============================================
        // ○物理攻撃戦闘不能
        //===============================================
        private bool CalcThinkAction_PhysicalAttackStun(cSamurai actor)
        {
            // Same skill filter as the non-HP-cost physical down attack, but a skill qualifies
            // only if it can stun a living enemy, and it uses its own BC rate.
            cCommandActionData action = null;

            m_CommandActionDataList.Clear();
            for (int i = (int)cSamurai.eSamuraiCommand.Wish; i < cSamurai.SAMURAI_COMMAND_MAX; i++)
            {
                cSamuraiCommand command = actor.getCommand(i);
                if (command == null) { continue; }

                action = command.Data;
                if (action.Icon != eCommandActionIcon.Physical2) { continue; }
                if (action.FlagHP == true) { continue; }
                if (actor.checkCommandActionUsable(i) == false) { continue; }
                if (checkExistEnemyEnableStun(command.Data, actor) == false) { continue; }
                m_CommandActionDataList.Add(action);
            }
            if (m_CommandActionDataList.Count == 0)
            {
                return false;
            }

            int idx = 0;
            if (m_CommandActionDataList.Count > 1)
            {
                idx = Random.Range(0, m_CommandActionDataList.Count);
            }
            action = m_CommandActionDataList[idx];

            float restMpRate = actor.getMPRate();
            float rate = BC.SamuraiAIPhysicalAttackStunRate * 0.01f;
            float burst = restMpRate * rate;
            float rand = Random.Range(0f, 1f);
            if (rand > burst)
            {
                return false;
            }

            Calc.CommandActionData = action;
            List<eActionTarget> targetList = m_ActionTargetList;
            targetList.Clear();

            // A single-target skill aims at a stunnable enemy. If that rule finds none, it skips,
            // and the negative-index fallback picks a random living enemy only if TargetIndex is
            // below zero.
            targetList.Add(eActionTarget.EnemyAll);
            targetList.Add(eActionTarget.EnemyEnableStun);

            //=====================================================
            // 攻撃対象を決める
            //=====================================================
            CalcThinkAction_Target(actor, targetList);

            return true;
        }

        //===============================================
        // ○物理攻撃HP消費弱体
        //===============================================
        private bool CalcThinkAction_PhysicalAttackHPCostDown(cSamurai actor, bool mustDo = false)
        {
            // Physical2-icon skill with the HP-cost flag set. The chance scales with the actor's
            // HP rate, not MP. mustDo commits the skill without a roll.
            cCommandActionData action = null;

            m_CommandActionDataList.Clear();
            for (int i = (int)cSamurai.eSamuraiCommand.Wish; i < cSamurai.SAMURAI_COMMAND_MAX; i++)
            {
                cSamuraiCommand command = actor.getCommand(i);
                if (command == null) { continue; }

                action = command.Data;
                if (action.Icon != eCommandActionIcon.Physical2) { continue; }
                if (action.FlagHP != true) { continue; }
                if (actor.checkCommandActionUsable(i) == false) { continue; }
                if (checkExistEnemyEnableDamage(command.Data, actor) == false) { continue; }
                m_CommandActionDataList.Add(action);
            }
            if (m_CommandActionDataList.Count == 0)
            {
                return false;
            }

            int idx = 0;
            if (m_CommandActionDataList.Count > 1)
            {
                idx = Random.Range(0, m_CommandActionDataList.Count);
            }
            action = m_CommandActionDataList[idx];

            // Think passes mustDo as true only in its late auto-mode fallback, after every basic
            // attack has failed.
            if (!mustDo)
            {
                float restHpRate = actor.getHPRate();
                float rate = BC.SamuraiAIPhysicalAttackHPCostDownRate * 0.01f;
                // With an HP rate of 0.25 and a BC value of 80, burst is 0.2. A samurai on low HP
                // rarely spends HP on these skills.
                float burst = restHpRate * rate;
                float rand = Random.Range(0f, 1f);
                if (rand > burst)
                {
                    return false;
                }
            }

            Calc.CommandActionData = action;
            List<eActionTarget> targetList = m_ActionTargetList;
            targetList.Clear();

            targetList.Add(eActionTarget.EnemyAll);
            targetList.Add(eActionTarget.EnemyEnableDown);
            targetList.Add(eActionTarget.EnemyEnableDamage);

            //=====================================================
            // 攻撃対象を決める
            //=====================================================
            CalcThinkAction_Target(actor, targetList);

            return true;
        }

        //===============================================
        // ○物理攻撃HP消費戦闘不能
        //===============================================
        private bool CalcThinkAction_PhysicalAttackHPCostStun(cSamurai actor)
        {
            // HP-cost physical skill that qualifies by being able to stun a living enemy. It
            // always rolls on HP rate × its BC percentage and has no mustDo path.
            cCommandActionData action = null;

            m_CommandActionDataList.Clear();
            for (int i = (int)cSamurai.eSamuraiCommand.Wish; i < cSamurai.SAMURAI_COMMAND_MAX; i++)
            {
                cSamuraiCommand command = actor.getCommand(i);
                if (command == null) { continue; }

                action = command.Data;
                if (action.Icon != eCommandActionIcon.Physical2) { continue; }
                if (action.FlagHP != true) { continue; }
                if (actor.checkCommandActionUsable(i) == false) { continue; }
                if (checkExistEnemyEnableStun(command.Data, actor) == false) { continue; }
                m_CommandActionDataList.Add(action);
            }
            if (m_CommandActionDataList.Count == 0)
            {
                return false;
            }

            int idx = 0;
            if (m_CommandActionDataList.Count > 1)
            {
                idx = Random.Range(0, m_CommandActionDataList.Count);
            }
            action = m_CommandActionDataList[idx];

            float restHpRate = actor.getHPRate();
            float rate = BC.SamuraiAIPhysicalAttackHPCostStunRate * 0.01f;
            float burst = restHpRate * rate;
            float rand = Random.Range(0f, 1f);
            if (rand > burst)
            {
                return false;
            }

            Calc.CommandActionData = action;
            List<eActionTarget> targetList = m_ActionTargetList;
            targetList.Clear();

            targetList.Add(eActionTarget.EnemyAll);
            targetList.Add(eActionTarget.EnemyEnableStun);

            //=====================================================
            // 攻撃対象を決める
            //=====================================================
            CalcThinkAction_Target(actor, targetList);

            return true;
        }

        //===============================================
        // ○魔法攻撃弱体付与
        //===============================================
        private bool CalcThinkAction_MagicAttackDown(cSamurai actor, bool mustDo = false)
        {
            // Magic-icon skill from the Wish slot onward that can damage a living enemy. The
            // MP-scaled roll is skipped when mustDo is true.
            cCommandActionData action = null;

            m_CommandActionDataList.Clear();
            for (int i = (int)cSamurai.eSamuraiCommand.Wish; i < cSamurai.SAMURAI_COMMAND_MAX; i++)
            {
                cSamuraiCommand command = actor.getCommand(i);
                if (command == null) { continue; }

                action = command.Data;
                if (action.Icon != eCommandActionIcon.Magic) { continue; }
                if (actor.checkCommandActionUsable(i) == false) { continue; }
                if (checkExistEnemyEnableDamage(command.Data, actor) == false) { continue; }
                m_CommandActionDataList.Add(action);
            }
            if (m_CommandActionDataList.Count == 0)
            {
                return false;
            }

            int idx = 0;
            if (m_CommandActionDataList.Count > 1)
            {
                idx = Random.Range(0, m_CommandActionDataList.Count);
            }
            action = m_CommandActionDataList[idx];

            // 残りＭＰに設定値をかけた上で発動率
            // 残りＭＰが少ないほど発動確率低い
            if (!mustDo)
            {
                float restMpRate = actor.getMPRate();
                float rate = BC.SamuraiAIMagicAttackDownRate * 0.01f;
                float burst = restMpRate * rate;
                float rand = Random.Range(0f, 1f);
                if (rand > burst)
                {
                    return false;
                }
            }

            Calc.CommandActionData = action;
            List<eActionTarget> targetList = m_ActionTargetList;
            targetList.Clear();

            // Same target order as the physical down attacks: all-enemy range first, then
            // downable, then damageable.
            targetList.Add(eActionTarget.EnemyAll);
            targetList.Add(eActionTarget.EnemyEnableDown);
            targetList.Add(eActionTarget.EnemyEnableDamage);

            //=====================================================
            // 攻撃対象を決める
            //=====================================================
            CalcThinkAction_Target(actor, targetList);

            return true;
        }

        //===============================================
        // ○魔法攻撃戦闘不能付与
        //===============================================
        private bool CalcThinkAction_MagicAttackStun(cSamurai actor)
        {
            // Magic-icon skill that qualifies by being able to stun a living enemy. It always
            // rolls on MP rate × SamuraiAIMagicAttackStunRate / 100.
            cCommandActionData action = null;

            m_CommandActionDataList.Clear();
            for (int i = (int)cSamurai.eSamuraiCommand.Wish; i < cSamurai.SAMURAI_COMMAND_MAX; i++)
            {
                cSamuraiCommand command = actor.getCommand(i);
                if (command == null) { continue; }

                action = command.Data;
                if (action.Icon != eCommandActionIcon.Magic) { continue; }
                if (actor.checkCommandActionUsable(i) == false) { continue; }
                if (checkExistEnemyEnableStun(command.Data, actor) == false) { continue; }
                m_CommandActionDataList.Add(action);
            }
            if (m_CommandActionDataList.Count == 0)
            {
                return false;
            }

            int idx = 0;
            if (m_CommandActionDataList.Count > 1)
            {
                idx = Random.Range(0, m_CommandActionDataList.Count);
            }
            action = m_CommandActionDataList[idx];

            float restMpRate = actor.getMPRate();
            float rate = BC.SamuraiAIMagicAttackStunRate * 0.01f;
            float burst = restMpRate * rate;
            float rand = Random.Range(0f, 1f);
            if (rand > burst)
            {
                return false;
            }

            Calc.CommandActionData = action;
            List<eActionTarget> targetList = m_ActionTargetList;
            targetList.Clear();

            targetList.Add(eActionTarget.EnemyAll);
            targetList.Add(eActionTarget.EnemyEnableStun);

            //=====================================================
            // 攻撃対象を決める
            //=====================================================
            CalcThinkAction_Target(actor, targetList);

            return true;
        }

        //===============================================
        // ○味方全員異常解除
        //===============================================
        private bool CalcThinkAction_ClearNegativeAll(cSamurai actor)
        {
            // Party-wide full cleanse. Candidates are commands for which
            // isClearNegativeAll(PartyAll) holds, in any slot. It needs at least three negative
            // effects counted across the deck and the SamuraiAIClearNegativeAllRate roll.
            cCommandActionData action = null;

            m_CommandActionDataList.Clear();
            for (int i = 0; i < cSamurai.SAMURAI_COMMAND_MAX; i++)
            {
                cSamuraiCommand command = actor.getCommand(i);
                if (command == null) { continue; }

                action = command.Data;
                if (action.isClearNegativeAll(eAttackRange.PartyAll) == false) { continue; }
                if (actor.checkCommandActionUsable(i) == false) { continue; }
                m_CommandActionDataList.Add(action);
            }
            if (m_CommandActionDataList.Count == 1)
            {
                action = m_CommandActionDataList[0];
            }
            else if (m_CommandActionDataList.Count > 1)
            {
                action = m_CommandActionDataList[Random.Range(0, m_CommandActionDataList.Count)];
            }
            else
            {
                return false;
            }

            // 味方の異常を集計
            int playerCountBSN = 0;
            // Every non-null deck slot adds its count, and IsDead is not checked here. The true
            // argument is passed unchanged to the counting method.
            for (int i = 0; i < cPlayer.DECK_SAMURAI_NUM; i++)
            {
                cSamurai samurai = Player.Deck.getSamurai(i);
                if (samurai == null) { continue; }
                playerCountBSN += samurai.checkCountBattleStatusNegative(true);
            }
            // The total must reach 3. Two allies with 1 and 2 negatives give 3 and pass; a single
            // ally with 2 does not.
            if (playerCountBSN < 3)
            {
                return false;
            }

            // 発動率判定
            int rand = Random.Range(0, 100);
            if (rand > BC.SamuraiAIClearNegativeAllRate)
            {
                return false;
            }

            Calc.CommandActionData = action;
            List<eActionTarget> targetList = m_ActionTargetList;
            targetList.Clear();

            targetList.Add(eActionTarget.PartyAll);

            //=====================================================
            // 攻撃対象を決める
            //=====================================================
            CalcThinkAction_Target(actor, targetList);
            return true;
        }

        //===============================================
        // ○味方全員異常解除(全パラメーター)
        //===============================================
        private bool CalcThinkAction_ClearNegativeParameterAll(cSamurai actor)
        {
            // Party-wide cleanse of negative parameters only. It needs a deck total of at least 2
            // negative parameter effects and the SamuraiAIClearNegativeParameterAllRate roll.
            cCommandActionData action = null;

            m_CommandActionDataList.Clear();
            for (int i = 0; i < cSamurai.SAMURAI_COMMAND_MAX; i++)
            {
                cSamuraiCommand command = actor.getCommand(i);
                if (command == null) { continue; }

                action = command.Data;
                if (action.isClearNegativeParameter(eAttackRange.PartyAll) == false) { continue; }
                if (actor.checkCommandActionUsable(i) == false) { continue; }
                m_CommandActionDataList.Add(action);
            }
            if (m_CommandActionDataList.Count == 1)
            {
                action = m_CommandActionDataList[0];
            }
            else if (m_CommandActionDataList.Count > 1)
            {
                action = m_CommandActionDataList[Random.Range(0, m_CommandActionDataList.Count)];
            }
            else
            {
                return false;
            }

            // 味方の異常を集計
            int playerCountBSN = 0;
            for (int i = 0; i < cPlayer.DECK_SAMURAI_NUM; i++)
            {
                cSamurai samurai = Player.Deck.getSamurai(i);
                if (samurai == null) { continue; }
                playerCountBSN += samurai.checkCountBattleStatusNegativeParameter(true);
            }
            if (playerCountBSN < 2)
            {
                return false;
            }

            // 発動率判定
            int rand = Random.Range(0, 100);
            if (rand > BC.SamuraiAIClearNegativeParameterAllRate)
            {
                return false;
            }

            Calc.CommandActionData = action;
            List<eActionTarget> targetList = m_ActionTargetList;
            targetList.Clear();

            targetList.Add(eActionTarget.PartyAll);

            //=====================================================
            // 攻撃対象を決める
            //=====================================================
            CalcThinkAction_Target(actor, targetList);
            return true;
        }

        //===============================================
        // ○味方全員異常解除(状態異常全種類)
        //===============================================
        private bool CalcThinkAction_ClearNegativeStatusAll(cSamurai actor)
        {
            // Party-wide cleanse of negative statuses only. It needs a deck total of at least 2
            // negative statuses and the SamuraiAIClearNegativeStatusAllRate roll.
            cCommandActionData action = null;

            m_CommandActionDataList.Clear();
            for (int i = 0; i < cSamurai.SAMURAI_COMMAND_MAX; i++)
            {
                cSamuraiCommand command = actor.getCommand(i);
                if (command == null) { continue; }

                action = command.Data;
                if (action.isClearNegativeStatus(eAttackRange.PartyAll) == false) { continue; }
                if (actor.checkCommandActionUsable(i) == false) { continue; }
                m_CommandActionDataList.Add(action);
            }
            if (m_CommandActionDataList.Count == 1)
            {
                action = m_CommandActionDataList[0];
            }
            else if (m_CommandActionDataList.Count > 1)
            {
                action = m_CommandActionDataList[Random.Range(0, m_CommandActionDataList.Count)];
            }
            else
            {
                return false;
            }

            // 味方の異常を集計
            int playerCountBSN = 0;
            for (int i = 0; i < cPlayer.DECK_SAMURAI_NUM; i++)
            {
                cSamurai samurai = Player.Deck.getSamurai(i);
                if (samurai == null) { continue; }
                playerCountBSN += samurai.checkCountBattleStatusNegativeStatus(true);
            }
            if (playerCountBSN < 2)
            {
                return false;
            }

            // 発動率判定
            int rand = Random.Range(0, 100);
            if (rand > BC.SamuraiAIClearNegativeStatusAllRate)
            {
                return false;
            }

            Calc.CommandActionData = action;
            List<eActionTarget> targetList = m_ActionTargetList;
            targetList.Clear();

            targetList.Add(eActionTarget.PartyAll);

            //=====================================================
            // 攻撃対象を決める
            //=====================================================
            CalcThinkAction_Target(actor, targetList);
            return true;
        }

        //===============================================
        // ○味方異常解除
        // 対象はランダム
        //===============================================
        private bool CalcThinkAction_ClearNegative(cSamurai actor)
        {
            // Single-ally full cleanse. It needs at least one negative effect anywhere in the
            // deck. The roll reads SamuraiAIClearNegativeAllRate, the same constant as the
            // party-wide version, so tuning one changes both.
            cCommandActionData action = null;

            m_CommandActionDataList.Clear();
            for (int i = 0; i < cSamurai.SAMURAI_COMMAND_MAX; i++)
            {
                cSamuraiCommand command = actor.getCommand(i);
                if (command == null) { continue; }

                action = command.Data;
                if (action.isClearNegativeAll(eAttackRange.PartySingle) == false) { continue; }
                if (actor.checkCommandActionUsable(i) == false) { continue; }
                m_CommandActionDataList.Add(action);
            }
            if (m_CommandActionDataList.Count == 1)
            {
                action = m_CommandActionDataList[0];
            }
            else if (m_CommandActionDataList.Count > 1)
            {
                action = m_CommandActionDataList[Random.Range(0, m_CommandActionDataList.Count)];
            }
            else
            {
                return false;
            }

            // 味方の異常を集計
            int playerCountBSN = 0;
            for (int i = 0; i < cPlayer.DECK_SAMURAI_NUM; i++)
            {
                cSamurai samurai = Player.Deck.getSamurai(i);
                if (samurai == null) { continue; }
                playerCountBSN += samurai.checkCountBattleStatusNegative(true);
            }
            if (playerCountBSN < 1)
            {
                return false;
            }

            // 発動率判定
            int rand = Random.Range(0, 100);
            if (rand > BC.SamuraiAIClearNegativeAllRate)
            {
                return false;
            }

            Calc.CommandActionData = action;
            List<eActionTarget> targetList = m_ActionTargetList;
            targetList.Clear();

            // The leader is chosen if it is alive and has any negative effect. Otherwise a random
            // living ally that has one is chosen. If neither exists, the PartySingle fallback
            // picks any living ally.
            targetList.Add(eActionTarget.PartyNegativeLeader);
            targetList.Add(eActionTarget.PartyNegativeRandom);

            //=====================================================
            // 攻撃対象を決める
            //=====================================================
            CalcThinkAction_Target(actor, targetList);
            return true;
        }

        //===============================================
        // ○味方異常解除(全パラメーター)
        // 対象はランダム
        //===============================================
        private bool CalcThinkAction_ClearNegativeParameter(cSamurai actor)
        {
            // Single-ally cleanse of negative parameters. It needs at least one in the deck, rolls
            // SamuraiAIClearNegativeParameterRate, and targets the leader before a random
            // afflicted ally.
            cCommandActionData action = null;

            m_CommandActionDataList.Clear();
            for (int i = 0; i < cSamurai.SAMURAI_COMMAND_MAX; i++)
            {
                cSamuraiCommand command = actor.getCommand(i);
                if (command == null) { continue; }

                action = command.Data;
                if (action.isClearNegativeParameter(eAttackRange.PartySingle) == false) { continue; }
                if (actor.checkCommandActionUsable(i) == false) { continue; }
                m_CommandActionDataList.Add(action);
            }
            if (m_CommandActionDataList.Count == 1)
            {
                action = m_CommandActionDataList[0];
            }
            else if (m_CommandActionDataList.Count > 1)
            {
                action = m_CommandActionDataList[Random.Range(0, m_CommandActionDataList.Count)];
            }
            else
            {
                return false;
            }

            // 味方の異常を集計
            int playerCountBSN = 0;
            for (int i = 0; i < cPlayer.DECK_SAMURAI_NUM; i++)
            {
                cSamurai samurai = Player.Deck.getSamurai(i);
                if (samurai == null) { continue; }
                playerCountBSN += samurai.checkCountBattleStatusNegativeParameter(true);
            }
            if (playerCountBSN < 1)
            {
                return false;
            }

            // 発動率判定
            int rand = Random.Range(0, 100);
            if (rand > BC.SamuraiAIClearNegativeParameterRate)
            {
                return false;
            }

            Calc.CommandActionData = action;
            List<eActionTarget> targetList = m_ActionTargetList;
            targetList.Clear();

            targetList.Add(eActionTarget.PartyNegativeParameterLeader);
            targetList.Add(eActionTarget.PartyNegativeParameterRandom);

            //=====================================================
            // 攻撃対象を決める
            //=====================================================
            CalcThinkAction_Target(actor, targetList);
            return true;
        }

        //===============================================
        // ○味方異常解除(状態異常全種類)
        // 対象はランダム
        //===============================================
        private bool CalcThinkAction_ClearNegativeStatus(cSamurai actor)
        {
            // Single-ally cleanse of negative statuses. It needs at least one in the deck, rolls
            // SamuraiAIClearNegativeStatusRate, and targets the leader before a random afflicted
            // ally.
            cCommandActionData action = null;

            m_CommandActionDataList.Clear();
            for (int i = 0; i < cSamurai.SAMURAI_COMMAND_MAX; i++)
            {
                cSamuraiCommand command = actor.getCommand(i);
                if (command == null) { continue; }

                action = command.Data;
                if (action.isClearNegativeStatus(eAttackRange.PartySingle) == false) { continue; }
                if (actor.checkCommandActionUsable(i) == false) { continue; }
                m_CommandActionDataList.Add(action);
            }
            if (m_CommandActionDataList.Count == 1)
            {
                action = m_CommandActionDataList[0];
            }
            else if (m_CommandActionDataList.Count > 1)
            {
                action = m_CommandActionDataList[Random.Range(0, m_CommandActionDataList.Count)];
            }
            else
            {
                return false;
            }

            // 味方の異常を集計
            int playerCountBSN = 0;
            for (int i = 0; i < cPlayer.DECK_SAMURAI_NUM; i++)
            {
                cSamurai samurai = Player.Deck.getSamurai(i);
                if (samurai == null) { continue; }
                playerCountBSN += samurai.checkCountBattleStatusNegativeStatus(true);
            }
            if (playerCountBSN < 1)
            {
                return false;
            }

            // 発動率判定
            int rand = Random.Range(0, 100);
            if (rand > BC.SamuraiAIClearNegativeStatusRate)
            {
                return false;
            }

            Calc.CommandActionData = action;
            List<eActionTarget> targetList = m_ActionTargetList;
            targetList.Clear();

            targetList.Add(eActionTarget.PartyNegativeStatusLeader);
            targetList.Add(eActionTarget.PartyNegativeStatusRandom);

            //=====================================================
            // 攻撃対象を決める
            //=====================================================
            CalcThinkAction_Target(actor, targetList);
            return true;
        }

        //===============================================
        // ○敵全体強化解除
        //===============================================
        private bool CalcThinkAction_ClearPositiveAll(cSamurai actor)
        {
            // Removes buffs from the whole enemy side. It needs the positive effects summed over
            // the enemy array to reach 10.
            cCommandActionData action = null;

            m_CommandActionDataList.Clear();
            for (int i = 0; i < cSamurai.SAMURAI_COMMAND_MAX; i++)
            {
                cSamuraiCommand command = actor.getCommand(i);
                if (command == null) { continue; }

                action = command.Data;
                if (action.isClearPositiveAll(eAttackRange.EnemyAll) == false) { continue; }
                if (actor.checkCommandActionUsable(i) == false) { continue; }
                m_CommandActionDataList.Add(action);
            }
            if (m_CommandActionDataList.Count == 1)
            {
                action = m_CommandActionDataList[0];
            }
            else if (m_CommandActionDataList.Count > 1)
            {
                action = m_CommandActionDataList[Random.Range(0, m_CommandActionDataList.Count)];
            }
            else
            {
                return false;
            }

            // 敵の強化を集計
            int monsterCountBSP = 0;
            // The foreach covers every entry of Calc.Enemy. Only null entries are skipped, so dead
            // enemies still add to the total.
            foreach (cEnemy enemy in Calc.Enemy)
            {
                if (enemy == null) { continue; }
                monsterCountBSP += enemy.checkCountBattleStatusPositive(true);
            }
            // The threshold is a total across enemies: two enemies with 6 and 4 buffs give 10 and
            // pass.
            if (monsterCountBSP < 10)
            {
                return false;
            }

            // 発動率判定
            int rand = Random.Range(0, 100);
            if (rand > BC.SamuraiAIClearPositiveAllRate)
            {
                return false;
            }

            Calc.CommandActionData = action;
            List<eActionTarget> targetList = m_ActionTargetList;
            targetList.Clear();

            targetList.Add(eActionTarget.EnemyAll);

            //=====================================================
            // 攻撃対象を決める
            //=====================================================
            CalcThinkAction_Target(actor, targetList);
            return true;
        }

        //===============================================
        // ○敵全体強化解除(全パラメーター)
        //===============================================
        private bool CalcThinkAction_ClearPositiveParameterAll(cSamurai actor)
        {
            // Removes parameter buffs from all enemies. It needs at least 5 positive effects in
            // total, and at least one of them must be a parameter buff, so a side buffed only by
            // statuses is left alone.
            cCommandActionData action = null;

            m_CommandActionDataList.Clear();
            for (int i = 0; i < cSamurai.SAMURAI_COMMAND_MAX; i++)
            {
                cSamuraiCommand command = actor.getCommand(i);
                if (command == null) { continue; }

                action = command.Data;
                if (action.isClearPositiveParameter(eAttackRange.EnemyAll) == false) { continue; }
                if (actor.checkCommandActionUsable(i) == false) { continue; }
                m_CommandActionDataList.Add(action);
            }
            if (m_CommandActionDataList.Count == 1)
            {
                action = m_CommandActionDataList[0];
            }
            else if (m_CommandActionDataList.Count > 1)
            {
                action = m_CommandActionDataList[Random.Range(0, m_CommandActionDataList.Count)];
            }
            else
            {
                return false;
            }

            // 敵の強化を集計
            int monsterCountBSP = 0;
            int monsterCountBSPP = 0;
            foreach (cEnemy enemy in Calc.Enemy)
            {
                if (enemy == null) { continue; }
                monsterCountBSP += enemy.checkCountBattleStatusPositive(true);
                monsterCountBSPP += enemy.checkCountBattleStatusPositiveParameter(true);
            }
            if (monsterCountBSP < 5)
            {
                return false;
            }
            if (monsterCountBSPP == 0)
            {
                return false;
            }

            // 発動率判定
            int rand = Random.Range(0, 100);
            if (rand > BC.SamuraiAIClearPositiveParameterAllRate)
            {
                return false;
            }

            Calc.CommandActionData = action;
            List<eActionTarget> targetList = m_ActionTargetList;
            targetList.Clear();

            targetList.Add(eActionTarget.EnemyAll);

            //=====================================================
            // 攻撃対象を決める
            //=====================================================
            CalcThinkAction_Target(actor, targetList);
            return true;
        }

        //===============================================
        // ○敵全体強化解除(状態異常全種類)
        //===============================================
        private bool CalcThinkAction_ClearPositiveStatusAll(cSamurai actor)
        {
            // Removes status buffs from all enemies. It needs at least 5 positive effects in
            // total, and at least one of them must be a positive status.
            cCommandActionData action = null;

            m_CommandActionDataList.Clear();
            for (int i = 0; i < cSamurai.SAMURAI_COMMAND_MAX; i++)
            {
                cSamuraiCommand command = actor.getCommand(i);
                if (command == null) { continue; }

                action = command.Data;
                if (action.isClearPositiveStatus(eAttackRange.EnemyAll) == false) { continue; }
                if (actor.checkCommandActionUsable(i) == false) { continue; }
                m_CommandActionDataList.Add(action);
            }
            if (m_CommandActionDataList.Count == 1)
            {
                action = m_CommandActionDataList[0];
            }
            else if (m_CommandActionDataList.Count > 1)
            {
                action = m_CommandActionDataList[Random.Range(0, m_CommandActionDataList.Count)];
            }
            else
            {
                return false;
            }

            // 敵の強化を集計
            int monsterCountBSP = 0;
            int monsterCountBSPP = 0;
            foreach (cEnemy enemy in Calc.Enemy)
            {
                if (enemy == null) { continue; }
                monsterCountBSP += enemy.checkCountBattleStatusPositive(true);
                monsterCountBSPP += enemy.checkCountBattleStatusPositiveStatus(true);
            }
            if (monsterCountBSP < 5)
            {
                return false;
            }
            if (monsterCountBSPP == 0)
            {
                return false;
            }

            // 発動率判定
            int rand = Random.Range(0, 100);
            if (rand > BC.SamuraiAIClearPositiveStatusAllRate)
            {
                return false;
            }

            Calc.CommandActionData = action;
            List<eActionTarget> targetList = m_ActionTargetList;
            targetList.Clear();

            targetList.Add(eActionTarget.EnemyAll);

            //=====================================================
            // 攻撃対象を決める
            //=====================================================
            CalcThinkAction_Target(actor, targetList);
            return true;
        }

        //===============================================
        // ○敵単体強化解除(全パラメーター)
        //===============================================
        private bool CalcThinkAction_ClearPositiveParameter(cSamurai actor)
        {
            // Removes parameter buffs from one enemy. It needs any parameter buff on the enemy
            // side, then targets the highest-HP living enemy that has one.
            cCommandActionData action = null;

            m_CommandActionDataList.Clear();
            for (int i = 0; i < cSamurai.SAMURAI_COMMAND_MAX; i++)
            {
                cSamuraiCommand command = actor.getCommand(i);
                if (command == null) { continue; }

                action = command.Data;
                if (action.isClearPositiveParameter(eAttackRange.EnemySingle) == false) { continue; }
                if (actor.checkCommandActionUsable(i) == false) { continue; }
                m_CommandActionDataList.Add(action);
            }
            if (m_CommandActionDataList.Count == 1)
            {
                action = m_CommandActionDataList[0];
            }
            else if (m_CommandActionDataList.Count > 1)
            {
                action = m_CommandActionDataList[Random.Range(0, m_CommandActionDataList.Count)];
            }
            else
            {
                return false;
            }

            // 敵の強化を集計
            int monsterCountBSPP = 0;
            foreach (cEnemy enemy in Calc.Enemy)
            {
                if (enemy == null) { continue; }
                monsterCountBSPP += enemy.checkCountBattleStatusPositiveParameter(true);
            }
            if (monsterCountBSPP == 0)
            {
                return false;
            }

            // 発動率判定
            int rand = Random.Range(0, 100);
            if (rand > BC.SamuraiAIClearPositiveParameterRate)
            {
                return false;
            }

            Calc.CommandActionData = action;
            List<eActionTarget> targetList = m_ActionTargetList;
            targetList.Clear();

            // The rule returns -1 when no living buffed enemy has positive HP. The EnemySingle
            // fallback then picks a random living enemy.
            targetList.Add(eActionTarget.EnemyPositiveParameterHighestHp);

            //=====================================================
            // 攻撃対象を決める
            //=====================================================
            CalcThinkAction_Target(actor, targetList);
            return true;
        }

        //===============================================
        // ○敵単体強化解除(状態異常全種類)
        //===============================================
        private bool CalcThinkAction_ClearPositiveStatus(cSamurai actor)
        {
            // Removes status buffs from one enemy. It needs any positive status on the enemy side,
            // then targets the highest-HP living enemy carrying one.
            cCommandActionData action = null;

            m_CommandActionDataList.Clear();
            for (int i = 0; i < cSamurai.SAMURAI_COMMAND_MAX; i++)
            {
                cSamuraiCommand command = actor.getCommand(i);
                if (command == null) { continue; }

                action = command.Data;
                if (action.isClearPositiveStatus(eAttackRange.EnemySingle) == false) { continue; }
                if (actor.checkCommandActionUsable(i) == false) { continue; }
                m_CommandActionDataList.Add(action);
            }
            if (m_CommandActionDataList.Count == 1)
            {
                action = m_CommandActionDataList[0];
            }
            else if (m_CommandActionDataList.Count > 1)
            {
                action = m_CommandActionDataList[Random.Range(0, m_CommandActionDataList.Count)];
            }
            else
            {
                return false;
            }

            // 敵の強化を集計
            int monsterCountBSPP = 0;
            foreach (cEnemy enemy in Calc.Enemy)
            {
                if (enemy == null) { continue; }
                monsterCountBSPP += enemy.checkCountBattleStatusPositiveStatus(true);
            }
            if (monsterCountBSPP == 0)
            {
                return false;
            }

            // 発動率判定
            int rand = Random.Range(0, 100);
            if (rand > BC.SamuraiAIClearPositiveStatusRate)
            {
                return false;
            }

            Calc.CommandActionData = action;
            List<eActionTarget> targetList = m_ActionTargetList;
            targetList.Clear();

            targetList.Add(eActionTarget.EnemyPositiveStatusHighestHp);

            //=====================================================
            // 攻撃対象を決める
            //=====================================================
            CalcThinkAction_Target(actor, targetList);
            return true;
        }

        //===============================================
        // ○味方全体強化
        //===============================================
        private bool CalcThinkAction_SupportPositiveAll(cSamurai actor)
        {
            // Party-wide buff. Candidates are Positive-icon PartyAll commands for which
            // isInClearBattleStatus is false. There is no situational gate, only usability and the
            // SamuraiAISupportPositiveAllRate roll.
            cCommandActionData action = null;

            m_CommandActionDataList.Clear();
            for (int i = 0; i < cSamurai.SAMURAI_COMMAND_MAX; i++)
            {
                cSamuraiCommand command = actor.getCommand(i);
                if (command == null) { continue; }

                action = command.Data;
                if (action.Icon != eCommandActionIcon.Positive) { continue; }
                if (action.Range != eAttackRange.PartyAll) { continue; }
                if (action.isInClearBattleStatus() == true) { continue; }
                if (actor.checkCommandActionUsable(i) == false) { continue; }
                m_CommandActionDataList.Add(action);
            }
            if (m_CommandActionDataList.Count == 1)
            {
                action = m_CommandActionDataList[0];
            }
            else if (m_CommandActionDataList.Count > 1)
            {
                action = m_CommandActionDataList[Random.Range(0, m_CommandActionDataList.Count)];
            }
            else
            {
                return false;
            }

            // 発動率判定
            int rand = Random.Range(0, 100);
            if (rand > BC.SamuraiAISupportPositiveAllRate)
            {
                return false;
            }

            Calc.CommandActionData = action;
            List<eActionTarget> targetList = m_ActionTargetList;
            targetList.Clear();

            targetList.Add(eActionTarget.PartyAll);

            //=====================================================
            // 攻撃対象を決める
            //=====================================================
            CalcThinkAction_Target(actor, targetList);
            return true;
        }

        //===============================================
        // ○味方単体強化
        //===============================================
        private bool CalcThinkAction_SupportPositive(cSamurai actor)
        {
            // Buff on one ally. Candidates are Positive-icon PartySingle commands for which
            // isInClearBattleStatus is false, and it passes on usability and the
            // SamuraiAISupportPositiveRate roll alone.
            cCommandActionData action = null;

            m_CommandActionDataList.Clear();
            for (int i = 0; i < cSamurai.SAMURAI_COMMAND_MAX; i++)
            {
                cSamuraiCommand command = actor.getCommand(i);
                if (command == null) { continue; }

                action = command.Data;
                if (action.Icon != eCommandActionIcon.Positive) { continue; }
                if (action.Range != eAttackRange.PartySingle) { continue; }
                if (action.isInClearBattleStatus() == true) { continue; }
                if (actor.checkCommandActionUsable(i) == false) { continue; }
                m_CommandActionDataList.Add(action);
            }
            if (m_CommandActionDataList.Count == 1)
            {
                action = m_CommandActionDataList[0];
            }
            else if (m_CommandActionDataList.Count > 1)
            {
                action = m_CommandActionDataList[Random.Range(0, m_CommandActionDataList.Count)];
            }
            else
            {
                return false;
            }

            // 発動率判定
            int rand = Random.Range(0, 100);
            if (rand > BC.SamuraiAISupportPositiveRate)
            {
                return false;
            }

            Calc.CommandActionData = action;
            List<eActionTarget> targetList = m_ActionTargetList;
            targetList.Clear();

            // The leader rule writes deck index 0 whenever the leader is present and alive. If
            // not, a random living ally is chosen, the actor included.
            targetList.Add(eActionTarget.PartyLeader);
            targetList.Add(eActionTarget.PartyRandom);

            //=====================================================
            // 攻撃対象を決める
            //=====================================================
            CalcThinkAction_Target(actor, targetList);
            return true;
        }

        //===============================================
        // ○味方単体強化(自分のみ)
        //===============================================
        private bool CalcThinkAction_SupportPositiveSelf(cSamurai actor)
        {
            // Self-only buff with the Myself range. The roll reads SamuraiAISupportPositiveRate,
            // shared with the single-ally buff.
            cCommandActionData action = null;

            m_CommandActionDataList.Clear();
            for (int i = 0; i < cSamurai.SAMURAI_COMMAND_MAX; i++)
            {
                cSamuraiCommand command = actor.getCommand(i);
                if (command == null) { continue; }

                action = command.Data;
                if (action.Icon != eCommandActionIcon.Positive) { continue; }
                if (action.Range != eAttackRange.Myself) { continue; }
                if (action.isInClearBattleStatus() == true) { continue; }
                if (actor.checkCommandActionUsable(i) == false) { continue; }
                m_CommandActionDataList.Add(action);
            }
            if (m_CommandActionDataList.Count == 1)
            {
                action = m_CommandActionDataList[0];
            }
            else if (m_CommandActionDataList.Count > 1)
            {
                action = m_CommandActionDataList[Random.Range(0, m_CommandActionDataList.Count)];
            }
            else
            {
                return false;
            }

            // 発動率判定
            int rand = Random.Range(0, 100);
            if (rand > BC.SamuraiAISupportPositiveRate)
            {
                return false;
            }

            Calc.CommandActionData = action;
            List<eActionTarget> targetList = m_ActionTargetList;
            targetList.Clear();

            targetList.Add(eActionTarget.Myself);

            //=====================================================
            // 攻撃対象を決める
            //=====================================================
            CalcThinkAction_Target(actor, targetList);
            return true;
        }

        //===============================================
        // ○敵全体弱体
        //===============================================
        private bool CalcThinkAction_SupportNegativeAll(cSamurai actor)
        {
            // Debuff on all enemies. Candidates are Negative-icon EnemyAll commands for which
            // isInClearBattleStatus is false, gated only by the SamuraiAISupportNegativeAllRate
            // roll.
            cCommandActionData action = null;

            m_CommandActionDataList.Clear();
            for (int i = 0; i < cSamurai.SAMURAI_COMMAND_MAX; i++)
            {
                cSamuraiCommand command = actor.getCommand(i);
                if (command == null) { continue; }

                action = command.Data;
                if (action.Icon != eCommandActionIcon.Negative) { continue; }
                if (action.Range != eAttackRange.EnemyAll) { continue; }
                if (action.isInClearBattleStatus() == true) { continue; }
                if (actor.checkCommandActionUsable(i) == false) { continue; }
                m_CommandActionDataList.Add(action);
            }
            if (m_CommandActionDataList.Count == 1)
            {
                action = m_CommandActionDataList[0];
            }
            else if (m_CommandActionDataList.Count > 1)
            {
                action = m_CommandActionDataList[Random.Range(0, m_CommandActionDataList.Count)];
            }
            else
            {
                return false;
            }

            // 発動率判定
            int rand = Random.Range(0, 100);
            if (rand > BC.SamuraiAISupportNegativeAllRate)
            {
                return false;
            }

            Calc.CommandActionData = action;
            List<eActionTarget> targetList = m_ActionTargetList;
            targetList.Clear();

            targetList.Add(eActionTarget.EnemyAll);

            //=====================================================
            // 攻撃対象を決める
            //=====================================================
            CalcThinkAction_Target(actor, targetList);
            return true;
        }

        //===============================================
        // ○敵単体弱体
        //===============================================
        private bool CalcThinkAction_SupportNegative(cSamurai actor)
        {
            // Debuff on one enemy. Candidates are Negative-icon EnemySingle commands for which
            // isInClearBattleStatus is false, and the highest-HP living enemy is targeted.
            cCommandActionData action = null;

            m_CommandActionDataList.Clear();
            for (int i = 0; i < cSamurai.SAMURAI_COMMAND_MAX; i++)
            {
                cSamuraiCommand command = actor.getCommand(i);
                if (command == null) { continue; }

                action = command.Data;
                if (action.Icon != eCommandActionIcon.Negative) { continue; }
                if (action.Range != eAttackRange.EnemySingle) { continue; }
                if (action.isInClearBattleStatus() == true) { continue; }
                if (actor.checkCommandActionUsable(i) == false) { continue; }
                m_CommandActionDataList.Add(action);
            }
            if (m_CommandActionDataList.Count == 1)
            {
                action = m_CommandActionDataList[0];
            }
            else if (m_CommandActionDataList.Count > 1)
            {
                action = m_CommandActionDataList[Random.Range(0, m_CommandActionDataList.Count)];
            }
            else
            {
                return false;
            }

            // 発動率判定
            int rand = Random.Range(0, 100);
            if (rand > BC.SamuraiAISupportNegativeRate)
            {
                return false;
            }

            Calc.CommandActionData = action;
            List<eActionTarget> targetList = m_ActionTargetList;
            targetList.Clear();

            targetList.Add(eActionTarget.HighestHpEnemy);

            //=====================================================
            // 攻撃対象を決める
            //=====================================================
            CalcThinkAction_Target(actor, targetList);
            return true;
        }

        //===============================================
        // ○特殊スキル
        //===============================================
        private bool CalcThinkAction_SpecialMove(cSamurai actor)
        {
            // Special-icon command from any slot, gated only by usability and the
            // SamuraiAISpecialMoveRate roll. It targets the actor.
            cCommandActionData action = null;

            m_CommandActionDataList.Clear();
            for (int i = 0; i < cSamurai.SAMURAI_COMMAND_MAX; i++)
            {
                cSamuraiCommand command = actor.getCommand(i);
                if (command == null) { continue; }

                action = command.Data;
                if (action.Icon != eCommandActionIcon.Special) { continue; }
                if (actor.checkCommandActionUsable(i) == false) { continue; }
                m_CommandActionDataList.Add(action);
            }
            if (m_CommandActionDataList.Count == 1)
            {
                action = m_CommandActionDataList[0];
            }
            else if (m_CommandActionDataList.Count > 1)
            {
                action = m_CommandActionDataList[Random.Range(0, m_CommandActionDataList.Count)];
            }
            else
            {
                return false;
            }

            // 発動率判定
            int rand = Random.Range(0, 100);
            if (rand > BC.SamuraiAISpecialMoveRate)
            {
                return false;
            }

            Calc.CommandActionData = action;
            List<eActionTarget> targetList = m_ActionTargetList;
            targetList.Clear();

            targetList.Add(eActionTarget.Myself);

            //=====================================================
            // 攻撃対象を決める
            //=====================================================
            CalcThinkAction_Target(actor, targetList);
            return true;
        }




        //===============================================
        // ○物理攻撃
        //===============================================
        private bool CalcThinkAction_NormalAttackStun(cSamurai actor)
        {
            // Basic attack on a stunned enemy the basic attack can damage. It has no roll and is
            // tried in every mode.
            eCommandAction commandAction = actor.getCommandAction((int)cSamurai.eSamuraiCommand.NormalAttack);

            cCommandActionData commonData = ParamManager.getCommandActionData(commandAction);

            // カタナにはないので検索前にチェック
            if (actor.checkBattleStatusBanPhysical() == true)
            {
                return false;
            }
            // 戦闘不能有効ターゲットを持ってない場合は実行しない
            if (checkExistEnemyStunnedEnableDamage(commonData, actor) == false)
            {
                return false;
            }

            Calc.CommandActionData = ParamManager.getCommandActionData(commandAction);
            List<eActionTarget> targetList = m_ActionTargetList;
            targetList.Clear();

            targetList.Add(eActionTarget.EnemyStunned);

            //=====================================================
            // 攻撃対象を決める
            //=====================================================
            CalcThinkAction_Target(actor, targetList);

            return true;
        }

        //===============================================
        // ○物理攻撃
        //===============================================
        private bool CalcThinkAction_NormalAttackDown(cSamurai actor)
        {
            // Basic attack on a downed enemy that is not stunned and can be damaged. It has no
            // roll.
            eCommandAction commandAction = actor.getCommandAction((int)cSamurai.eSamuraiCommand.NormalAttack);

            cCommandActionData commonData = ParamManager.getCommandActionData(commandAction);

            // カタナにはないので検索前にチェック
            if (actor.checkBattleStatusBanPhysical() == true)
            {
                return false;
            }
            // ダウン中の有効ターゲットを持ってない場合は実行しない
            if (checkExistEnemyDownedEnableDamage(commonData, actor) == false)
            {
                return false;
            }

            Calc.CommandActionData = ParamManager.getCommandActionData(commandAction);
            List<eActionTarget> targetList = m_ActionTargetList;
            targetList.Clear();

            targetList.Add(eActionTarget.EnemyDowned);

            //=====================================================
            // 攻撃対象を決める
            //=====================================================
            CalcThinkAction_Target(actor, targetList);

            return true;
        }

        //===============================================
        // ○物理攻撃
        //===============================================
        private bool CalcThinkAction_NormalAttack(cSamurai actor)
        {
            // Plain basic attack on a random damageable living enemy. It has no roll and fails
            // only when the actor is sealed or no enemy can be damaged.
            eCommandAction commandAction = actor.getCommandAction((int)cSamurai.eSamuraiCommand.NormalAttack);

            cCommandActionData commonData = ParamManager.getCommandActionData(commandAction);

            // カタナにはないので検索前にチェック
            if (actor.checkBattleStatusBanPhysical() == true)
            {
                return false;
            }
            // 有効ターゲットを持ってない場合は実行しない
            if (checkExistEnemyEnableDamage(commonData, actor) == false)
            {
                return false;
            }

            Calc.CommandActionData = ParamManager.getCommandActionData(commandAction);
            List<eActionTarget> targetList = m_ActionTargetList;
            targetList.Clear();

            targetList.Add(eActionTarget.EnemyEnableDamage);

            //=====================================================
            // 攻撃対象を決める
            //=====================================================
            CalcThinkAction_Target(actor, targetList);

            return true;
        }

        //===============================================
        // ○怒り状態中に通常：攻撃
        //，敵全体の中からランダムで選ばれる通常攻撃
        //，テンション，協力，必殺は使わない
        //===============================================
        private bool CalcThinkAction_NormalAttackAngry(cSamurai actor)
        {
            // Basic attack on a uniformly random living enemy, with no damage check. It is used
            // only while the actor is angry.
            eCommandAction commandAction = actor.getCommandAction((int)cSamurai.eSamuraiCommand.NormalAttack);

            if (actor.checkBattleStatusBanPhysical() == true)
            {
                return false;
            }

            Calc.CommandActionData = ParamManager.getCommandActionData(commandAction);
            List<eActionTarget> targetList = m_ActionTargetList;
            targetList.Clear();

            targetList.Add(eActionTarget.EnemyRandom);

            //=====================================================
            // 攻撃対象を決める
            //=====================================================
            CalcThinkAction_Target(actor, targetList);

            return true;
        }

        //===============================================
        // ○通常：防御
        //（他のスキルを検索して特に使えるスキルがなかった場合）
        //===============================================
        private bool CalcThinkAction_Guard(cSamurai actor)
        {
            // Guard on the actor itself. It performs no check, so it is the guaranteed last step
            // of Think's chain.
            eCommandAction commandAction = actor.getCommandAction((int)cSamurai.eSamuraiCommand.Guard);

            Calc.CommandActionData = ParamManager.getCommandActionData(commandAction);
            List<eActionTarget> targetList = m_ActionTargetList;
            targetList.Clear();

            targetList.Add(eActionTarget.Myself);

            //=====================================================
            // 攻撃対象を決める
            //=====================================================
            CalcThinkAction_Target(actor, targetList);

            return true;
        }







        //===============================================
        // 色々な条件で攻撃対象を決める
        //===============================================
        private void CalcThinkAction_Target(cBattleActor actor, List<eActionTarget> list)
        {

            // Applies the rules in list order. Inside the switch, continue skips to the next rule,
            // and break leaves the switch and then hits the loop's final break, so at most one
            // rule decides. A rule that breaks without writing an index still ends the search. A
            // single-target action left with a negative TargetIndex afterward gets a random living
            // target.
            cCommandActionData action = Calc.CommandActionData;
            foreach (eActionTarget eActionTarget in list)
            {
                switch (eActionTarget)
                {
                    case eActionTarget.EnemyAll:
                        {
                            // Any other range skips this rule so a later single-target rule can
                            // choose an index. An EnemyAll action ends the search without changing
                            // TargetIndex.
                            if (action.Range != eAttackRange.EnemyAll)
                            {
                                continue;
                            }
                            // キルブロックバグ対応(敵の後攻タイミング以外では0にしない)
                        }
                        break;
                    case eActionTarget.WeakEnemy:
                        {
                            // Collects living enemies for which checkWeakResistance holds for this
                            // action and actor, then chooses one of them uniformly.
                            bool isOK = false;
                            List<int> ary = new List<int>();
                            int targetIndex = -1;

                            // 弱点がある敵を抽出して
                            for (int i = 0; i < cPlayer.ENEMY_NUM; i++)
                            {
                                cEnemy enemy = Calc.Enemy[i];
                                if (enemy == null) { continue; }
                                if (enemy.IsDead == true) { continue; }

                                if (enemy.checkWeakResistance(action, actor))
                                {
                                    ary.Add(i);
                                }
                            }
                            if (ary.Count == 0) { continue; }

                            // ランダム(複数いたらランダムに決める)
                            if (ary.Count == 1)
                            {
                                targetIndex = ary[0];
                            }
                            else
                            {
                                targetIndex = ary[Random.Range(0, ary.Count)];
                            }
                            Calc.TargetIndex = targetIndex;
                            isOK = true;

                            if (isOK)
                            {
                                break;
                            }
                        }
                        break;
                    case eActionTarget.HighestHpEnemy:
                        {
                            // maxHp starts at 0 and the comparison is strict. Ties go to the
                            // lowest index, and enemies at 0 HP are never chosen. With no
                            // candidate, TargetIndex is set to -1 and the final fallback decides.
                            // HP 40, 90, 90 selects index 1.
                            int maxHp = 0;
                            int targetIndex = -1;

                            for (int i = 0; i < cPlayer.ENEMY_NUM; i++)
                            {
                                cEnemy enemy = Calc.Enemy[i];
                                if (enemy == null) { continue; }
                                if (enemy.IsDead == true) { continue; }

                                if (maxHp < enemy.HP)
                                {
                                    maxHp = enemy.HP;
                                    targetIndex = i;
                                }
                            }
                            Calc.TargetIndex = targetIndex;
                        }
                        break;
                    case eActionTarget.PartyAll:
                        {
                            if (action.Range != eAttackRange.PartyAll)
                            {
                                continue;
                            }
                        }
                        break;
                    case eActionTarget.LowestHpParty:
                        {
                            // The -1 sentinel makes the first living ally the initial pick. Only
                            // strictly lower HP replaces it, so ties keep the earliest slot. HP
                            // 50, 30, 30 selects slot 1.
                            int minHp = -1;
                            int targetIndex = -1;

                            for (int i = 0; i < cPlayer.DECK_SAMURAI_NUM; i++)
                            {
                                cSamurai player = Player.Deck.getSamurai(i);
                                if (player == null) { continue; }
                                if (player.IsDead == true) { continue; }

                                if (minHp == -1 || minHp > player.HP)
                                {
                                    minHp = player.HP;
                                    targetIndex = i;
                                }
                            }
                            Calc.TargetIndex = targetIndex;
                        }
                        break;
                    case eActionTarget.PartyLeader:
                        {
                            // Deck slot 0 is written for the leader, and the rule skips when the
                            // leader is missing or dead.
                            cSamurai player = Player.Deck.getLeaderSamurai();
                            if (player == null) { continue; }
                            if (player.IsDead == true) { continue; }
                            Calc.TargetIndex = 0;
                        }
                        break;
                    case eActionTarget.EnemyLeader:
                        {
                            // Enemy slot 0 is treated as the enemy leader. The rule skips when
                            // that slot is empty or dead.
                            cEnemy enemy = Calc.Enemy[0];
                            if (enemy == null) { continue; }
                            if (enemy.IsDead == true) { continue; }
                            Calc.TargetIndex = 0;
                        }
                        break;
                    case eActionTarget.PartyRandom:
                        {
                            // Uniform pick among all living deck members, the actor included. The
                            // rule skips only when nobody is alive.
                            List<int> targetList = new List<int>();

                            for (int i = 0; i < cPlayer.DECK_SAMURAI_NUM; i++)
                            {
                                cSamurai samurai = Player.Deck.getSamurai(i);
                                if (samurai == null) { continue; }
                                if (samurai.IsDead == true) { continue; }

                                targetList.Add(i);
                            }
                            if (targetList.Count == 0) { continue; }

                            int targetIndex = 0;
                            if (targetList.Count > 1)
                            {
                                targetIndex = Random.Range(0, targetList.Count);
                            }
                            Calc.TargetIndex = targetList[targetIndex];
                        }
                        break;

                    case eActionTarget.PartyRandomWithoutSelf:
                        {
                            List<int> targetList = new List<int>();

                            for (int i = 0; i < cPlayer.DECK_SAMURAI_NUM; i++)
                            {
                                cSamurai samurai = Player.Deck.getSamurai(i);
                                if (samurai == null) { continue; }
                                if (samurai.IsDead == true) { continue; }
                                // The actor's own slot is left out. With exactly one other living
                                // ally, that ally is chosen without a roll.
                                if (Calc.ActorIndex == i) { continue; }

                                targetList.Add(i);
                            }

                            int targetIndex = 0;
                            if (targetList.Count > 1)
                            {
                                targetIndex = Random.Range(0, targetList.Count);
                            }
                            else if (targetList.Count == 0)
                            {
                                // 自分が上げるためそのまま進める
                                continue;
                            }
                            Calc.TargetIndex = targetList[targetIndex];
                        }
                        break;

                    case eActionTarget.EnemyRandom:
                        {
                            List<int> targetList = new List<int>();

                            // Uniform pick over living enemies with no damage check. This is what
                            // lets the angry attack hit any enemy.
                            for (int i = 0; i < cPlayer.ENEMY_NUM; i++)
                            {
                                cEnemy enemy = Calc.Enemy[i];
                                if (enemy == null) { continue; }
                                if (enemy.IsDead == true) { continue; }

                                targetList.Add(i);
                            }
                            if (targetList.Count == 0) { continue; }

                            int targetIndex = 0;
                            if (targetList.Count > 1)
                            {
                                targetIndex = Random.Range(0, targetList.Count);
                            }
                            Calc.TargetIndex = targetList[targetIndex];
                        }
                        break;
                    case eActionTarget.PartyNegativeLeader:
                        {
                            cSamurai player = Player.Deck.getLeaderSamurai();
                            if (player == null) { continue; }
                            if (player.IsDead == true) { continue; }
                            // The leader counts only if it has at least one negative effect;
                            // otherwise the next rule, usually the random variant, decides.
                            if (player.checkCountBattleStatusNegative(true) == 0) { continue; }
                            Calc.TargetIndex = 0;
                        }
                        break;
                    case eActionTarget.PartyNegativeRandom:
                        {
                            List<int> targetList = new List<int>();
                            for (int i = 0; i < cPlayer.DECK_SAMURAI_NUM; i++)
                            {
                                // Only living members with at least one negative effect enter the
                                // pool, so a cleanse is not spent on a clean ally.
                                cSamurai samurai = Player.Deck.getSamurai(i);
                                if (samurai == null) { continue; }
                                if (samurai.IsDead == true) { continue; }
                                if (samurai.checkCountBattleStatusNegative(true) == 0) { continue; }

                                targetList.Add(i);
                            }
                            if (targetList.Count == 0) { continue; }

                            int targetIndex = 0;
                            if (targetList.Count > 1)
                            {
                                targetIndex = Random.Range(0, targetList.Count);
                            }
                            Calc.TargetIndex = targetList[targetIndex];
                        }
                        break;
                    case eActionTarget.PartyNegativeParameterLeader:
                        {
                            cSamurai player = Player.Deck.getLeaderSamurai();
                            if (player == null) { continue; }
                            if (player.IsDead == true) { continue; }
                            // Same leader logic, limited to negative parameter effects.
                            if (player.checkCountBattleStatusNegativeParameter(true) == 0) { continue; }
                            Calc.TargetIndex = 0;
                        }
                        break;
                    case eActionTarget.PartyNegativeParameterRandom:
                        {
                            List<int> targetList = new List<int>();
                            for (int i = 0; i < cPlayer.DECK_SAMURAI_NUM; i++)
                            {
                                cSamurai samurai = Player.Deck.getSamurai(i);
                                if (samurai == null) { continue; }
                                if (samurai.IsDead == true) { continue; }
                                if (samurai.checkCountBattleStatusNegativeParameter(true) == 0) { continue; }

                                targetList.Add(i);
                            }
                            if (targetList.Count == 0) { continue; }

                            int targetIndex = 0;
                            if (targetList.Count > 1)
                            {
                                targetIndex = Random.Range(0, targetList.Count);
                            }
                            Calc.TargetIndex = targetList[targetIndex];
                        }
                        break;
                    case eActionTarget.PartyNegativeStatusLeader:
                        {
                            cSamurai player = Player.Deck.getLeaderSamurai();
                            if (player == null) { continue; }
                            if (player.IsDead == true) { continue; }
                            // Same leader logic, limited to negative statuses.
                            if (player.checkCountBattleStatusNegativeStatus(true) == 0) { continue; }
                            Calc.TargetIndex = 0;
                        }
                        break;
                    case eActionTarget.PartyNegativeStatusRandom:
                        {
                            List<int> targetList = new List<int>();
                            for (int i = 0; i < cPlayer.DECK_SAMURAI_NUM; i++)
                            {
                                cSamurai samurai = Player.Deck.getSamurai(i);
                                if (samurai == null) { continue; }
                                if (samurai.IsDead == true) { continue; }
                                if (samurai.checkCountBattleStatusNegativeStatus(true) == 0) { continue; }

                                targetList.Add(i);
                            }
                            if (targetList.Count == 0) { continue; }

                            int targetIndex = 0;
                            if (targetList.Count > 1)
                            {
                                targetIndex = Random.Range(0, targetList.Count);
                            }
                            Calc.TargetIndex = targetList[targetIndex];
                        }
                        break;
                    case eActionTarget.EnemyPositiveParameterLeader:
                        {
                            cEnemy enemy = Calc.Enemy[0];
                            if (enemy == null) { continue; }
                            if (enemy.IsDead == true) { continue; }
                            // Enemy slot 0 is chosen only when it is alive and has a parameter
                            // buff.
                            if (enemy.checkCountBattleStatusPositiveParameter(true) == 0) { continue; }
                            Calc.TargetIndex = 0;
                        }
                        break;
                    case eActionTarget.EnemyPositiveParameterRandom:
                        {
                            List<int> targetList = new List<int>();
                            for (int i = 0; i < cPlayer.ENEMY_NUM; i++)
                            {
                                cEnemy enemy = Calc.Enemy[i];
                                if (enemy == null) { continue; }
                                if (enemy.IsDead == true) { continue; }
                                if (enemy.checkCountBattleStatusPositiveParameter(true) == 0) { continue; }

                                targetList.Add(i);
                            }
                            if (targetList.Count == 0) { continue; }

                            int targetIndex = 0;
                            if (targetList.Count > 1)
                            {
                                targetIndex = Random.Range(0, targetList.Count);
                            }
                            Calc.TargetIndex = targetList[targetIndex];
                        }
                        break;
                    case eActionTarget.EnemyPositiveParameterHighestHp:
                        {
                            // Same highest-HP scan as HighestHpEnemy, restricted to enemies with a
                            // parameter buff. It writes -1 when none qualify.
                            int maxHp = 0;
                            int targetIndex = -1;

                            for (int i = 0; i < cPlayer.ENEMY_NUM; i++)
                            {
                                cEnemy enemy = Calc.Enemy[i];
                                if (enemy == null) { continue; }
                                if (enemy.IsDead == true) { continue; }
                                if (enemy.checkCountBattleStatusPositiveParameter(true) == 0) { continue; }

                                if (maxHp < enemy.HP)
                                {
                                    maxHp = enemy.HP;
                                    targetIndex = i;
                                }
                            }
                            Calc.TargetIndex = targetIndex;
                        }
                        break;
                    case eActionTarget.EnemyPositiveStatusLeader:
                        {
                            cEnemy enemy = Calc.Enemy[0];
                            if (enemy == null) { continue; }
                            if (enemy.IsDead == true) { continue; }
                            if (enemy.checkCountBattleStatusPositiveStatus(true) == 0) { continue; }
                            Calc.TargetIndex = 0;
                        }
                        break;
                    case eActionTarget.EnemyPositiveStatusRandom:
                        {
                            List<int> targetList = new List<int>();
                            for (int i = 0; i < cPlayer.ENEMY_NUM; i++)
                            {
                                cEnemy enemy = Calc.Enemy[i];
                                if (enemy == null) { continue; }
                                if (enemy.IsDead == true) { continue; }
                                if (enemy.checkCountBattleStatusPositiveStatus(true) == 0) { continue; }

                                targetList.Add(i);
                            }
                            if (targetList.Count == 0) { continue; }

                            int targetIndex = 0;
                            if (targetList.Count > 1)
                            {
                                targetIndex = Random.Range(0, targetList.Count);
                            }
                            Calc.TargetIndex = targetList[targetIndex];
                        }
                        break;
                    case eActionTarget.EnemyPositiveStatusHighestHp:
                        {
                            // Same highest-HP scan, restricted to enemies with a positive status.
                            // It writes -1 when none qualify.
                            int maxHp = 0;
                            int targetIndex = -1;

                            for (int i = 0; i < cPlayer.ENEMY_NUM; i++)
                            {
                                cEnemy enemy = Calc.Enemy[i];
                                if (enemy == null) { continue; }
                                if (enemy.IsDead == true) { continue; }
                                if (enemy.checkCountBattleStatusPositiveStatus(true) == 0) { continue; }

                                if (maxHp < enemy.HP)
                                {
                                    maxHp = enemy.HP;
                                    targetIndex = i;
                                }
                            }
                            Calc.TargetIndex = targetIndex;
                        }
                        break;
                    case eActionTarget.Myself:
                        {
                            // The actor's slot is written only while the actor is alive. A Myself
                            // action that skips here still gets ActorIndex from the final
                            // fallback.
                            cSamurai samurai = Player.Deck.getSamurai(Calc.ActorIndex);
                            if (samurai == null) { continue; }
                            if (samurai.IsDead == true) { continue; }
                            Calc.TargetIndex = Calc.ActorIndex;
                        }
                        break;
                    case eActionTarget.EnemyEnableDamage:
                        {
                            // The pool is every living enemy that checkEnableDamage accepts for
                            // this action and actor, with one chosen uniformly at random.
                            List<int> targetList = new List<int>();

                            for (int i = 0; i < cPlayer.ENEMY_NUM; i++)
                            {
                                cEnemy enemy = Calc.Enemy[i];
                                if (enemy == null) { continue; }
                                if (enemy.IsDead == true) { continue; }
                                if (enemy.checkEnableDamage(action, actor) == false) { continue; }

                                targetList.Add(i);
                            }
                            if (targetList.Count == 0) { continue; }

                            int targetIndex = 0;
                            if (targetList.Count > 1)
                            {
                                targetIndex = Random.Range(0, targetList.Count);
                            }
                            Calc.TargetIndex = targetList[targetIndex];
                        }
                        break;
                    case eActionTarget.EnemyEnableDown:
                        {
                            // The pool is every living enemy that checkEnableDown accepts for this
                            // action and actor.
                            List<int> targetList = new List<int>();

                            for (int i = 0; i < cPlayer.ENEMY_NUM; i++)
                            {
                                cEnemy enemy = Calc.Enemy[i];
                                if (enemy == null) { continue; }
                                if (enemy.IsDead == true) { continue; }
                                if (enemy.checkEnableDown(action, actor) == false) { continue; }

                                targetList.Add(i);
                            }
                            if (targetList.Count == 0) { continue; }

                            int targetIndex = 0;
                            if (targetList.Count > 1)
                            {
                                targetIndex = Random.Range(0, targetList.Count);
                            }
                            Calc.TargetIndex = targetList[targetIndex];
                        }
                        break;
                    case eActionTarget.EnemyEnableStun:
                        {
                            // The pool is every living enemy that checkEnableStun accepts for this
                            // action and actor.
                            List<int> targetList = new List<int>();

                            for (int i = 0; i < cPlayer.ENEMY_NUM; i++)
                            {
                                cEnemy enemy = Calc.Enemy[i];
                                if (enemy == null) { continue; }
                                if (enemy.IsDead == true) { continue; }
                                if (enemy.checkEnableStun(action, actor) == false) { continue; }

                                targetList.Add(i);
                            }
                            if (targetList.Count == 0) { continue; }

                            int targetIndex = 0;
                            if (targetList.Count > 1)
                            {
                                targetIndex = Random.Range(0, targetList.Count);
                            }
                            Calc.TargetIndex = targetList[targetIndex];
                        }
                        break;
                    case eActionTarget.EnemyDowned:
                        {
                            List<int> targetList = new List<int>();

                            // 戦闘不能付与＆解除対応
                            for (int i = 0; i < cPlayer.ENEMY_NUM; i++)
                            {
                                cEnemy enemy = Calc.Enemy[i];
                                if (enemy == null) { continue; }
                                if (enemy.IsDead == true) { continue; }
                                // Only downed enemies that this action can damage are pooled. Stun
                                // is not checked in this rule.
                                if (enemy.Down == false) { continue; }
                                if (enemy.checkEnableDamage(action, actor) == false) { continue; }

                                targetList.Add(i);
                            }
                            if (targetList.Count == 0) { continue; }

                            int targetIndex = 0;
                            if (targetList.Count > 1)
                            {
                                targetIndex = Random.Range(0, targetList.Count);
                            }
                            Calc.TargetIndex = targetList[targetIndex];
                        }
                        break;
                    case eActionTarget.EnemyStunned:
                        {
                            List<int> targetList = new List<int>();

                            // 戦闘不能付与＆解除対応
                            for (int i = 0; i < cPlayer.ENEMY_NUM; i++)
                            {
                                cEnemy enemy = Calc.Enemy[i];
                                if (enemy == null) { continue; }
                                if (enemy.IsDead == true) { continue; }
                                // Only stunned enemies that this action can damage are pooled.
                                if (enemy.Stun == false) { continue; }
                                if (enemy.checkEnableDamage(action, actor) == false) { continue; }

                                targetList.Add(i);
                            }
                            if (targetList.Count == 0) { continue; }

                            int targetIndex = 0;
                            if (targetList.Count > 1)
                            {
                                targetIndex = Random.Range(0, targetList.Count);
                            }
                            Calc.TargetIndex = targetList[targetIndex];
                        }
                        break;
                    case eActionTarget.EnemyEnableDamageStanding:
                        {
                            // Damageable, living, non-downed enemies are kept in a list sorted by
                            // critical rate, highest first, and the top one is chosen, with no
                            // randomness.
                            List<int> targetList = new List<int>();
                            List<float> rateList = new List<float>();
                            // The acting samurai's Sp_Atk is compared with each enemy's Sp_Def,
                            // and the enemy's Stun flag is passed on to calcCriticalRate.
                            cSamurai tanto = Player.Deck.getSamurai(Calc.ActorIndex);

                            for (int i = 0; i < cPlayer.ENEMY_NUM; i++)
                            {
                                cEnemy enemy = Calc.Enemy[i];
                                if (enemy == null) { continue; }
                                if (enemy.IsDead == true) { continue; }
                                if (enemy.Down == true) { continue; }
                                if (enemy.checkEnableDamage(action, actor) == false) { continue; }

                                //===============================================
                                // 部位命中レートを算出
                                //===============================================
                                float rate = cBattleCalcCommon.calcCriticalRate(tanto.Sp_Atk, enemy.Sp_Def, false, enemy.Stun);

                                bool result = false;
                                //===============================================
                                // 部位命中レートで降順ソート
                                //===============================================
                                for (int j = 0; j < targetList.Count; j++)
                                {
                                    // A new enemy is inserted before the first strictly lower
                                    // rate, so ties keep enemy order. Rates 0.1, 0.3 and 0.3 for
                                    // enemies 0, 1 and 2 sort to [1, 2, 0].
                                    if (rate > rateList[j])
                                    {
                                        targetList.Insert(j, i);
                                        rateList.Insert(j, rate);

                                        result = true;
                                        break;
                                    }
                                }
                                if (result == false)
                                {
                                    targetList.Add(i);
                                    rateList.Add(rate);

                                }
                            }
                            if (targetList.Count == 0) { continue; }

                            //===============================================
                            // 部位命中レートの最も高い敵を選択する
                            //===============================================
                            int targetIndex = 0;

                            // Index 0 of the sorted list is the enemy with the highest rate, enemy
                            // 1 in the example above.
                            Calc.TargetIndex = targetList[targetIndex];
                        }
                        break;

                }

                //===============================================
                // AIで既にターゲットが決まっている場合は更新しない
                //===============================================
                break;
            }

            // この値が０未満だと敵なし動作としてターン飛ばしてしまう
            if (action.Range == eAttackRange.EnemySingle && Calc.TargetIndex < 0)
            {
                // Only single-target ranges are patched. EnemyAll and PartyAll actions keep
                // whatever TargetIndex they had, and a Myself action falls back to the actor's own
                // slot.
                getRandomTargetEnemy();
            }
            else if (action.Range == eAttackRange.PartySingle && Calc.TargetIndex < 0)
            {
                getRandomTargetSamurai();
            }
            else if (action.Range == eAttackRange.Myself && Calc.TargetIndex < 0)
            {
                Calc.TargetIndex = Calc.ActorIndex;
            }
        }

        //===============================================
        // Calc.TargetIndexが０未満だと敵なし動作としてターン飛ばしてしまうのでまだ残っている敵の中からセットする
        //===============================================
        private void getRandomTargetEnemy()
        {
            // Uniform pick over living enemies. When none remain, index 0 is written so the value
            // is never negative.
            List<int> aliveEnemyIndexList = new List<int>();

            for (int i = 0; i < cPlayer.ENEMY_NUM; i++)
            {
                cEnemy enemy = Calc.Enemy[i];
                if (enemy == null) { continue; }
                if (enemy.IsDead == true) { continue; }

                aliveEnemyIndexList.Add(i);
            }
            if (aliveEnemyIndexList.Count > 0)
            {
                int idx = Random.Range(0, aliveEnemyIndexList.Count);
                Calc.TargetIndex = aliveEnemyIndexList[idx];
                return;
            }
            // No enemy is alive here. Writing 0 keeps the turn from being treated as having no
            // target.
            Calc.TargetIndex = 0;
        }

        //===============================================
        // Calc.TargetIndexが０未満だと敵なし動作としてターン飛ばしてしまうのでまだ残っている侍の中からセットする
        //===============================================
        private void getRandomTargetSamurai()
        {
            // Uniform pick over living deck members. When none remain, slot 0 is written so the
            // value is never negative.
            List<int> aliveSamuraiIndexList = new List<int>();

            for (int i = 0; i < cPlayer.DECK_SAMURAI_NUM; i++)
            {
                cSamurai samurai = Player.Deck.getSamurai(i);
                if (samurai == null) { continue; }
                if (samurai.IsDead == true) { continue; }

                aliveSamuraiIndexList.Add(i);
            }
            if (aliveSamuraiIndexList.Count > 0)
            {
                int idx = Random.Range(0, aliveSamuraiIndexList.Count);
                Calc.TargetIndex = aliveSamuraiIndexList[idx];
                return;
            }

            Calc.TargetIndex = 0;
        }

        //===============================================
        // checkExistEnemyEnableDamage
        //===============================================
        private bool checkExistEnemyEnableDamage(cActionCommonData action, cBattleActor actor)
        {
            // Returns true as soon as one living enemy accepts damage from this action. Actions
            // whose range is not an enemy range always return false.
            eAttackRange range = action.Range;
            if (range != eAttackRange.EnemySingle && range != eAttackRange.EnemyAll)
            {
                return false;
            }

            // 敵全体をチェック
            foreach (cEnemy enemy in Calc.Enemy)
            {
                if (enemy == null) { continue; }
                if (enemy.IsDead == true) { continue; }

                if (enemy.checkEnableDamage(action, actor) == true)
                {
                    return true;
                }
            }

            return false;
        }

        //===============================================
        // checkExistEnemyEnableDown
        //===============================================
        private bool checkExistEnemyEnableDown(cActionCommonData action, cBattleActor actor)
        {
            // 敵に作用する攻撃でないとダメ
            eAttackRange range = action.Range;
            // Same range gate, then true as soon as any living enemy can be downed by this action.
            if (range != eAttackRange.EnemySingle && range != eAttackRange.EnemyAll)
            {
                return false;
            }


            // 敵全体をチェック
            foreach (cEnemy enemy in Calc.Enemy)
            {
                if (enemy == null) { continue; }
                if (enemy.IsDead == true) { continue; }

                if (enemy.checkEnableDown(action, actor) == true)
                {
                    return true;
                }
            }

            return false;
        }

        //===============================================
        // checkExistEnemyEnableStun
        //===============================================
        private bool checkExistEnemyEnableStun(cActionCommonData action, cBattleActor actor)
        {
            // 敵に作用する攻撃でないとダメ
            eAttackRange range = action.Range;
            // Same range gate, then true as soon as any living enemy can be stunned by this
            // action.
            if (range != eAttackRange.EnemySingle && range != eAttackRange.EnemyAll)
            {
                return false;
            }


            // 敵全体をチェック
            foreach (cEnemy enemy in Calc.Enemy)
            {
                if (enemy == null) { continue; }
                if (enemy.IsDead == true) { continue; }

                if (enemy.checkEnableStun(action, actor) == true)
                {
                    return true;
                }
            }

            return false;
        }

        //===============================================
        // checkExistEnemyDownedEnableDamage
        //===============================================
        private bool checkExistEnemyDownedEnableDamage(cActionCommonData action, cBattleActor actor)
        {
            // 敵に作用する攻撃でないとダメ
            eAttackRange range = action.Range;
            // Same range gate. It looks only at downed enemies that are not stunned, and returns
            // true on the first one the action can damage.
            if (range != eAttackRange.EnemySingle && range != eAttackRange.EnemyAll)
            {
                return false;
            }


            // 敵全体をチェック
            foreach (cEnemy enemy in Calc.Enemy)
            {
                if (enemy == null) { continue; }
                if (enemy.IsDead == true) { continue; }
                if (enemy.Down == false) { continue; }

                // 戦闘不能になっていたらダウンさせない
                if (enemy.Stun == true) { continue; }

                // ダメージが有効ならtrue
                if (enemy.checkEnableDamage(action, actor) == true)
                {
                    return true;
                }
            }

            return false;
        }

        //===============================================
        // checkExistEnemyStunnedEnableDamage
        //===============================================
        private bool checkExistEnemyStunnedEnableDamage(cActionCommonData action, cBattleActor actor)
        {
        
            // 敵に作用する攻撃でないとダメ
            eAttackRange range = action.Range; 
            // Same range gate. It looks only at stunned enemies, and returns true on the first one
            // the action can damage.
            if ( range != eAttackRange.EnemySingle && range != eAttackRange.EnemyAll )
            { 
                return false; 
            } 

        
            // 敵全体をチェック 
            foreach ( cEnemy enemy in Calc.Enemy )
            { 
                if ( enemy == null ) { continue; } 
                if ( enemy.IsDead == true ) { continue; } 
                if ( enemy.Stun == false ) { continue; } 

            
                // ダメージが有効ならtrue 
                if ( enemy.checkEnableDamage(action, actor) == true ) 
                { 
                    return true; 
                } 
            } 

            return false; 
        }

        //===============================================
        // ダウン状態確認
        //===============================================
        private bool checkExistEnemyDownAndEnableDamage(cSamurai samurai)
        {
            // Scans every living enemy and remembers two facts: whether any enemy is down, and
            // whether any standing, physically damageable enemy won a critical-rate roll. Both
            // must hold, and enemy order does not matter.
            bool Down_Mem = false;
            bool HitWish_Mem = false;
            // 敵全体をチェック
            foreach (cEnemy enemy in Calc.Enemy)
            {
                if (enemy == null) { continue; }
                if (enemy.IsDead == true) { continue; }

                if (enemy.Down == true)
                {
                    Down_Mem = true;
                }
                else if (enemy.checkEnableDamage(eElement.None, samurai.WeaponType, eAttackType.Physical) == true)
                {
                    // The rate comes from the samurai's Sp_Atk against the enemy's Sp_Def, with
                    // both flags false. A non-positive rate skips the enemy without a roll.
                    float rate = cBattleCalcCommon.calcCriticalRate(samurai.Sp_Atk,enemy.Sp_Def, false, false);
                    if (rate <=0.0f)
                    { 
                       continue;

                    }
                    // The rate is scaled by the BC multiplier and compared with a draw in [0,
                    // 100]. The test rand - rate < 0 is the same as rand < rate, so a scaled value
                    // of 25 passes about one draw in four.
                    rate *= BC.SamuraiAIWishDownAttackRate;// 「サムライＡＩ必殺ダウン攻撃部位命中倍率」が設定されているので

                    float rand = Random.Range(0.0f, 100.0f);
                    if (rand - rate < 0.0f)
                    {
                        // Rolls continue for the remaining enemies after a success; one success
                        // anywhere is enough.
                        HitWish_Mem=true;
                    }
                }
            }
            if ( Down_Mem == true)
            {
                if (HitWish_Mem==true)
                {
                    return true;
                }
            }

            return false; 
        }

        //===============================================
        // ダウン状態確認
        //===============================================
        private bool checkExistEnemyDownAndEnableDamageOne()
        {
            // Counts downed enemies and standing enemies that a plain physical hit can damage. It
            // returns true only for at least one downed enemy plus exactly one such standing
            // enemy.
            int Down_Mem = 0;
            int HitWish_Mem = 0;
            // 敵全体をチェック
            foreach (cEnemy enemy in Calc.Enemy)
            {
                if (enemy == null) { continue; }
                if (enemy.IsDead == true) { continue; }

                if (enemy.Down == true)
                {
                    ++Down_Mem;
                }
                else if (enemy.checkEnableDamage(eElement.None, eWeaponType.None, eAttackType.Physical) == true)
                {
                    // A second damageable standing enemy fails the whole check at once.
                    ++HitWish_Mem;
                    if ( HitWish_Mem > 1)
                    {
                        return false;
                    }
                }
                else
                {
                    // Any living standing enemy that cannot be damaged also fails the check
                    // immediately, even when the other conditions would hold.
                    return false;
                }
               
            }
            // For example, one downed enemy and one damageable standing enemy pass. Two downed
            // enemies and no standing ones fail, because the standing count is 0.
            if (HitWish_Mem == 1 && Down_Mem > 0)
            {
                return true;
            }
            return false;
        }

    }
}
