/*
 * Decides which enemy skills fire at each battle timing and applies their effects. The timing
 * entry points walk every enemy slot and roll each skill's chance. They test its conditions
 * against the action, targets, turn and damage held by m_BattleCalc, then record passing skills
 * and their chained skills in m_ActivatedSkill. getActivateEnemySkill hands out recorded entries
 * whose timing matches and counts a use for each. calcAddEnemySkillForEnemy and
 * calcAddEnemySkillForSamurai apply a skill as an immediate effect or as a lasting battle status.
 * The getTerm methods return shared scratch lists that the next such call clears.
 */
using System.Collections;
using System.Collections.Generic;
using Samurai.App.Battle;
using Samurai.App.Common;
using Samurai.App.Field;
using UnityEngine;
using UnityEngine.UI;

namespace Samurai.App.Battle
{
    /// <summary>
    /// Keeps no battle state of its own besides the activation list and scratch lists. Enemy slots,
    /// per-slot damage, the turn count, the current enemy or command action and the acting and
    /// targeted units are all read from m_BattleCalc when each check runs, so results depend on
    /// when a timing method is called.
    /// </summary>
    public class cBattleCalcEnemySkill
    {
        /// <summary>
        /// After construction it is used only to reselect the acting unit after a quick-action
        /// effect and to clear DefeatedFlag for LastmanStanding.
        /// </summary>
        private cSceneControllerBattleMain m_BattleMain = null;
        /// <summary>
        /// Source of the enemy slot array, the Damage array, Turn, the current actions and the
        /// targets. It is taken from the parent once, in the constructor.
        /// </summary>
        private cBattleCalc m_BattleCalc = null;

        private cGameParamManager m_GameParamManager = null;

        /// <summary>
        /// The player's deck supplies every samurai-side condition: main-deck slots for term lists,
        /// HP rate and reserve lookups.
        /// </summary>
        private cPlayer m_Player = null;

        //リスト保存場所
        private List<cEnemy> m_EnemyList = new List<cEnemy>();
        /// <summary>
        /// m_SamuraiList, like m_EnemyList above it, is a scratch list that the getTerm methods
        /// clear and return directly. A caller holding a list from one call sees it emptied and
        /// refilled by the next call of the same kind.
        /// </summary>
        private List<cSamurai> m_SamuraiList = new List<cSamurai>();

        /// <summary>
        /// Holds boxed sActivatedEnemySkill entries, one per distinct skill and enemy pair. This
        /// class only appends to it or overwrites entries in place, and the next effect key is
        /// derived from its count.
        /// </summary>
        private ArrayList m_ActivatedSkill = new ArrayList();

        /// <summary>
        /// Scratch record of the skill IDs already registered while following one chain. It is used
        /// to stop chains that loop back on themselves.
        /// </summary>
        private List<eEnemySkill> m_calcActivateSkill_addedSkillList = new List<eEnemySkill>();

        //--------------------------------------------------------
        //cBattleActor用の構造体
        //--------------------------------------------------------
        public struct sActivatedEnemySkill
        {
            /// <summary>
            /// Null here marks the empty value that getActivateEnemySkill returns when an entry is
            /// not handed out, so consumers must test it before use.
            /// </summary>
            public cEnemySkill EnemySkill;
            public cEnemy Enemy;
            public int Use;                 //発動済み内容
            public bool Activated;          //発動済み
            /// <summary>
            /// Shared by every skill registered in the same chain pass. calcActivateSkill sets it
            /// to the list count plus one when the chain starts.
            /// </summary>
            public int EffectKey;

            //コンストラクタ
            public sActivatedEnemySkill(cEnemySkill skill, cEnemy enemy, int key)
            {
                // A new entry starts with no uses and unmarked, so it is eligible on the next
                // matching getActivateEnemySkill call.
                EnemySkill = new cEnemySkill(skill);
                Enemy = enemy;

                Use = 0;
                Activated = false;

                EffectKey = key;
            }
            public sActivatedEnemySkill(sActivatedEnemySkill skill)
            {
                // Builds EnemySkill again through the cEnemySkill constructor and keeps the same
                // Enemy reference, null included.
                EnemySkill = new cEnemySkill(skill.EnemySkill);
                if (skill.Enemy != null)
                {
                    Enemy = skill.Enemy;
                }
                else
                {
                    Enemy = null;
                }
                Use = skill.Use;
                Activated = skill.Activated;

                EffectKey = skill.EffectKey;
            }

            //同じものか判定する
            public bool checkSameEnemySkill(eEnemySkill id,cEnemy enemy)
            {
                // Identity is the skill ID together with the exact enemy reference. Two enemies
                // carrying the same skill therefore get separate entries and separate use counts.
                // An entry without EnemySkill matches nothing.
                if(EnemySkill == null)
                {
                    return false;
                }

                if(EnemySkill.Data.EnemySkillID != id)
                {
                    return false;
                }
                if(Enemy != enemy)
                {
                    return false;
                }

                return true;
            }

            //スキルのタイミングを取得する
            public eSkillTiming getEnemySkillTiming()
            {
                // Hand-out timing comes from TimingWake, while registration tests TimingTrigger,
                // so the two timings may differ for one skill.
                if(EnemySkill != null && EnemySkill.Data != null)
                {
                    return EnemySkill.Data.TimingWake;
                }
                else
                {
                    return eSkillTiming.None;
                }
            }

            //スキルの登場回数を超えたかどうかを調べる
            public bool checkSkillUseNumOver()
            {
                // Returns true while the entry may still fire. A Count of 0 means unlimited. A
                // positive Count allows Use from 0 up to Count minus 1, so with Count 2 the entry
                // passes at Use 0 and 1 and fails at Use 2. A negative Count, or missing data that
                // leaves count at -1, fails.
                int count = -1;
                if (EnemySkill != null && EnemySkill.Data != null)
                {
                    count = EnemySkill.Data.Count;
                }

                if (count == 0)  //制限回数なしは実行OK
                {
                    return true;
                }
                else if (count > 0)
                {
                    if (count > Use)    //最大使用回数を超えていなければOK
                    {
                        return true;
                    }
                }

                return false;
            }

            //発動済みフラグを設定する
            public void setActivatedFlag(bool flag)
            {
                // As a struct method this changes only the copy it is called on. An entry taken
                // out of m_ActivatedSkill must be stored back to keep the change.
                Activated = flag;
            }
        }

        //コンストラクタ
        public cBattleCalcEnemySkill(cSceneControllerBattleMain parent)
        {
            // The parent's BattleCalc must already exist, because it is captured here once
            // together with the param manager and the player. Objects assigned in their place
            // later are not seen.
            m_BattleMain = parent;
            m_BattleCalc = m_BattleMain.BattleCalc;

            m_GameParamManager = cGameManager.GetInstance().ParamManager;

            m_Player = m_GameParamManager.Player;

            m_ActivatedSkill = new ArrayList();
        }

        public ArrayList ActivatedSkill
        {
            // Returns the live list itself, so a caller that changes it changes this object's
            // activation state.
            get { return m_ActivatedSkill; }
        }

        /// <summary>
        /// The parameterless timing wrappers scan all enemies with no acting enemy. Every living
        /// enemy is checked without the support filter.
        /// </summary>
        public bool calcActivateSkillStartBattle()
        {
            return calcActivateSkillForAll(eSkillTiming.StartBattle);
        }

        public bool calcActivateSkillEndBattle()
        {
            return calcActivateSkillForAll(eSkillTiming.EndBattle);
        }

        public bool calcActivateSkillEndTurn()
        {
            return calcActivateSkillForAll(eSkillTiming.EndTurn);
        }

        public bool calcActivateSkillStartAction()
        {
            return calcActivateSkillForAll(eSkillTiming.StartAction);
        }

        /// <summary>
        /// Unlike the wrappers above, this always takes the actor overload, even when Enemy is
        /// null. With a null actor every enemy differs from it, so each one counts as a supporter
        /// and only skills marked SupportActive are considered.
        /// </summary>
        public bool calcActivateSkillEndAction(cEnemy Enemy = null)
        {
            return calcActivateSkillForAll(eSkillTiming.EndAction, Enemy);
        }

        public bool calcActivateSkillStartTurn()
        {
            return calcActivateSkillForAll(eSkillTiming.StartTurn);
        }

        public bool calcActivateSkillBattleResult()
        {
            return calcActivateSkillForAll(eSkillTiming.BattleResult);
        }

        /// <summary>
        /// CheckStatus, CalcAction and ShowDirection pass the acting enemy. That enemy tests all
        /// its skills, while the others test only SupportActive ones.
        /// </summary>
        public bool calcActivateSkillCheckStatus(cEnemy Enemy)
        {
            return calcActivateSkillForAll(eSkillTiming.CheckStatus, Enemy);
        }

        public bool calcActivateSkillCalcAction(cEnemy Enemy)
        {
            return calcActivateSkillForAll(eSkillTiming.CalcAction, Enemy);
        }

        public bool calcActivateSkillShowDirection(cEnemy Enemy)
        {
            return calcActivateSkillForAll(eSkillTiming.ShowDirection, Enemy);
        }

        //スキルの発動処理
        public bool calcActivateSkill(eSkillTiming timing,cEnemy enemy)
        {
            // Tests each skill slot of one enemy for the given timing with no actor, and registers
            // passing skills together with their chains. Returns true when at least one skill was
            // registered or re-armed.
            bool added_skill = false;

            //行動対象のスキルを発動させる
            for (int i = 0; i < cEnemyData.EnemySkillMax; i++)
            {
                // A null enemy skips every slot, so the method returns false without touching the
                // list.
                if(enemy == null)
                {
                    continue;
                }
                eEnemySkill skillID = enemy.getEnemySkill(i);
                if(skillID == eEnemySkill.None)
                {
                    continue;
                }
                Debug.Log(eTTY.Battle, string.Format("skillID:{0}", skillID));

                // The data returned here is dereferenced for its name at once, so every ID stored
                // on an enemy must resolve to skill data.
                cEnemySkillData enemySkill = m_GameParamManager.getEnemySkillData(skillID);
                Debug.Log(eTTY.Battle, string.Format("cEnemySkillData:{0}", enemySkill.Name));

                if (calcActivateEnemySkillData(enemySkill, timing, enemy, null))
                {
                    Debug.Log(eTTY.Battle, "activateEnemySkill");
                    // addeds is the member list itself, not a copy. Clearing it here restarts the
                    // visited set for each root skill that passes.
                    List<eEnemySkill> addeds = m_calcActivateSkill_addedSkillList;
                    m_calcActivateSkill_addedSkillList.Clear();
                    // All skills in this chain share one effect key, taken before any are added.
                    // With 3 entries already listed, the key is 4 for the root and for every
                    // chained skill.
                    int key = m_ActivatedSkill.Count + 1;
                    while (enemySkill != null)
                    {
                        // setActivatedSkill returns true for any non-null data, whether it appends
                        // a new entry or re-arms an existing one, so reaching this line makes the
                        // result true.
                        added_skill = setActivatedSkill(enemySkill,enemy,key);
                        addeds.Add(skillID);

                        // Follows Chain to the next skill. The loop ends on None, on an ID already
                        // visited in this chain, or on an ID that has no data. With A chaining to
                        // B and B back to A, A and B are registered once each. Chained skills skip
                        // the chance roll and the condition checks.
                        skillID = (eEnemySkill)enemySkill.Chain;
                        enemySkill = null;
                        if(skillID != eEnemySkill.None && !addeds.Contains(skillID))
                        {
                            enemySkill = m_GameParamManager.getEnemySkillData(skillID);
                        }
                    }
                }
            }
            if (added_skill)
            {
                Debug.Log(eTTY.Battle, string.Format("added:{0} activatedSkill:{1}", added_skill, m_ActivatedSkill.Count));
            }

            return added_skill;
        }


        /// <summary>
        /// Same as the overload above, but it passes the acting enemy to the condition checks. When
        /// isSupport is set, it skips skills not flagged SupportActive.
        /// </summary>
        public bool calcActivateSkill(eSkillTiming timing,cEnemy enemy,cEnemy actor, bool isSupport)
        {
            bool added_skill = false;

            //行動対象のスキルを発動させる
            for (int i = 0; i < cEnemyData.EnemySkillMax; i++)
            {
                if(enemy == null)
                {
                    continue;
                }
                eEnemySkill skillID = enemy.getEnemySkill(i);
                if(skillID == eEnemySkill.None)
                {
                    continue;
                }
                Debug.Log(eTTY.Battle, string.Format("skillID:{0}", skillID));

                cEnemySkillData enemySkill = m_GameParamManager.getEnemySkillData(skillID);
                Debug.Log(eTTY.Battle, string.Format("cEnemySkillData:{0}", enemySkill.Name));

				// The skip comes before calcActivateEnemySkillData, so a filtered skill consumes
				// no random roll.
				if (isSupport && !enemySkill.SupportActive)
				{
					continue;
				}

				if (calcActivateEnemySkillData(enemySkill, timing, enemy, actor))
                {
		            Debug.Log(eTTY.Battle, "activateEnemySkill");

                    List<eEnemySkill> addeds = m_calcActivateSkill_addedSkillList;
                    m_calcActivateSkill_addedSkillList.Clear();
                    int key = m_ActivatedSkill.Count + 1;
                    while (enemySkill != null)
                    {
                        added_skill = setActivatedSkill(enemySkill,enemy,key);
                        addeds.Add(skillID);

                        skillID = (eEnemySkill)enemySkill.Chain;
                        enemySkill = null;
                        if(skillID != eEnemySkill.None && !addeds.Contains(skillID))
                        {
                            enemySkill = m_GameParamManager.getEnemySkillData(skillID);
                        }
                    }
                }
            }
            if (added_skill)
            {
                Debug.Log(eTTY.Battle, string.Format("added:{0} activatedSkill:{1}", added_skill, m_ActivatedSkill.Count));
            }

            return added_skill;
        }

        private bool setActivatedSkill(cEnemySkillData data,cEnemy enemy,int effectKey)
        {
            // Registers or re-arms the entry for a skill and enemy pair. Returns false only for
            // null data.
            if(data == null)
            {
                return false;
            }

            bool isExists = false;
            bool added = false;

            //既に発動済みのスキルがすでに発動したか判定状態か判定する
            for (int i = 0; i < m_ActivatedSkill.Count; i++)
            {
                // Unboxing yields a copy, so the change below is written back into the list slot.
                sActivatedEnemySkill activatedSkill = (sActivatedEnemySkill)m_ActivatedSkill[i];

                if (activatedSkill.checkSameEnemySkill(data.EnemySkillID, enemy))
                {
                    sActivatedEnemySkill newActivatedSkill = (sActivatedEnemySkill)m_ActivatedSkill[i];
                    // Re-arming clears only Activated. Use and EffectKey keep their old values, so
                    // the use limit keeps counting across re-activations and the new effectKey is
                    // not stored.
                    newActivatedSkill.setActivatedFlag(false);

                    isExists = true;
                    m_ActivatedSkill[i] = newActivatedSkill;

                    Debug.Log(eTTY.Battle, string.Format("activated:{0}", ((sActivatedEnemySkill)m_ActivatedSkill[i]).Activated));
                    break;
                }
            }

            //存在していた場合フラグをfalseにして終了
            if (isExists)
            {
                return true;
            }
            else
            {
                added = true;
            }

            // A new pair is appended with Use 0 and Activated false under the given effect key.
            cEnemySkill skillEntry = new cEnemySkill(data);
            if (skillEntry != null)
            {
                sActivatedEnemySkill activated = new sActivatedEnemySkill(skillEntry, enemy, effectKey);
                m_ActivatedSkill.Add(activated);
                Debug.Log(eTTY.Battle, "activatedSkill skill:" + activated.EnemySkill.Data.Name + " enemy:" + activated.Enemy.Name);
            }
            return added;
        }

        public bool calcActivateSkillForAll(eSkillTiming timing)
        {
            bool added = false;

            // A None timing is rejected up front, so no enemy is scanned.
            if (timing == eSkillTiming.None)
            {
                return false;
            }

            // Walks the fixed enemy slots by index. The same index i selects that slot's entry in
            // m_BattleCalc.Damage.
            for (int i = 0; i < Constants.ENEMY_MAX; i++)
            {
                cEnemy enemy = m_BattleCalc.Enemy[i];
                if (enemy == null)
                {
                    continue;
                }

                // Dead enemies are skipped, except at EndAction when their slot took damage. An
                // enemy knocked out by the current action therefore still gets its EndAction
                // checks. At any other timing a dead enemy is not checked.
                bool isDamage = (timing == eSkillTiming.EndAction) && (m_BattleCalc.Damage[i] > 0);
                if (enemy.IsDead && !isDamage)
                {
                    continue;
                }

                if (calcActivateSkill(timing, enemy))
                {
                    added = true;
                }
            }
            return added;
        }

        public bool calcActivateSkillForAll(eSkillTiming timing,cEnemy actor)
        {
            bool added = false;

            if(timing == eSkillTiming.None)
            {
                return false;
            }

            for (int i = 0; i < Constants.ENEMY_MAX; i++)
            {
                cEnemy enemy = m_BattleCalc.Enemy[i];
                if (enemy == null)
                {
                    continue;
                }

                bool isDamage = (timing == eSkillTiming.EndAction) && (m_BattleCalc.Damage[i] > 0);
                if (enemy.IsDead && !isDamage)
                {
                    continue;
                }

                // isSupport is true for every enemy other than the actor. When actor is null no
                // enemy equals it, so all of them are treated as supporters.
                if (calcActivateSkill(timing, enemy, actor, enemy != actor))
                {
                    added = true;
                }
            }
            return added;
        }


        private bool calcActivateBaseSamuraiSkillData(cBaseSamuraiSkill2Data data, eSkillTiming timing, cEnemy enemy, cEnemy actor, float rateBoost = 1.0f)
        {
            // Chance and condition gate for a skill. Data, enemy and timing must match, the
            // for-all setting must allow the current action, the roll must pass and every term
            // must hold. Terms are checked only after the roll succeeds.
            if (data == null)
            {
                return false;
            }

            if (enemy == null)
            {
                return false;
            }

            if (timing != data.TimingTrigger)
            {
                return false;
            }

            // Only the Disable setting has an effect: it blocks the skill while
            // m_BattleCalc.isActionForAll() returns true.
            if (data.EnableForAll != eSamuraiSkillEnableForAll.None)
            {
                if (data.EnableForAll == eSamuraiSkillEnableForAll.Disable)
                {
                    if (m_BattleCalc.isActionForAll())
                    {
                        return false;
                    }
                }
            }

            // Unity's integer Random.Range excludes the upper bound, which gives 0 to 99. The
            // debug switch forces 0, so any non-negative ratio passes.
            int rand = UnityEngine.Random.Range(0, 100);
            if (m_BattleCalc.UIMain.DebugSkill100)
            {
                rand = 0;
            }
            // The boost adds percentage points. Ratio 30 with a boost of 1.2 gives 30 + 20 = 50,
            // and the skill fires when the roll is at most 50, which is 51 of 100 outcomes. Ratio
            // 0 still fires on a roll of 0, and a ratio of 99 or more always passes. The cast
            // truncates the float product toward zero.
            int ratio = data.Ratio + (int)((rateBoost - 1.0f) * 100.0f);

            Debug.Log(eTTY.Battle, string.Format("enemy:{0} skill:{1} timing:{2} rand:{3} <= Ratio:{4}", enemy.Name, data.Name, timing, rand, ratio));

            //実行率計算
            if (rand > ratio)
            {
                return false;
            }

            //発動条件を満たしているかどうか
            for (int i = 0; i < cBaseSamuraiSkill2Data.TermMax; i++)
            {
                // Every one of the TermMax term slots must pass. A term whose value is not listed
                // in checkActivateSkillTerm passes by default.
                cBaseSamuraiSkill2Data.sTerm term = data.Term[i];
                if (!checkActivateSkillTerm(term, enemy, actor, data))
                {
                    return false;
                }
            }

            return true;
        }

        private bool calcActivateBaseSamuraiSkill2Data(cBaseSamuraiSkill2Data data,eSkillTiming timing,cEnemy enemy,cEnemy actor,float rateBoost = 1.0f)
        {
            // Same gate as calcActivateBaseSamuraiSkillData, except that the boost scales the
            // ratio instead of adding to it.
            if (data == null)
            {
                return false;
            }

            if(enemy == null)
            {
                return false;
            }

            if(timing != data.TimingTrigger)
            {
                return false;
            }

            if (data.EnableForAll != eSamuraiSkillEnableForAll.None)
            {
                if (data.EnableForAll == eSamuraiSkillEnableForAll.Disable)
                {
                    if (m_BattleCalc.isActionForAll())
                    {
                        return false;
                    }
                }
            }

            int rand = UnityEngine.Random.Range(0, 100);
            if(m_BattleCalc.UIMain.DebugSkill100)
            {
                rand = 0;
            }
            // Ratio 30 with a boost of 1.2 gives 36 here, against 50 in the additive form. A boost
            // of 0 brings any ratio to 0, so only a roll of 0 passes.
            int ratio = (int)(data.Ratio * rateBoost);

            Debug.Log(eTTY.Battle,string.Format("enemy:{0} skill:{1} timing:{2} rand:{3} <= Ratio:{4}", enemy.Name,data.Name,timing,rand,ratio));

            //実行率計算
            if(rand > ratio)
            {
                return false;
            }

            //発動条件を満たしているかどうか
            for (int i = 0; i < cBaseSamuraiSkill2Data.TermMax; i++)
            {
                cBaseSamuraiSkill2Data.sTerm term = data.Term[i];
                if(!checkActivateSkillTerm(term,enemy,actor,data))
                {
                    return false;
                }
            }

            return true;
        }

        //敵スキルの発動判定
        public bool calcActivateEnemySkillData(cEnemySkillData skill, eSkillTiming timing, cEnemy enemy, cEnemy actor)
        {
            // Activation test for an enemy skill. After the null and timing checks, it refuses a
            // skill whose recorded entry for this enemy has used up its Count. It then defers to
            // the chance and term gate, using the enemy's skill-rate boost.
            if(skill == null)
            {
                return false;
            }

            if(enemy == null)
            {
                return false;
            }

            if(timing != skill.TimingTrigger)
            {
                return false;
            }

            Debug.Log(eTTY.Battle,string.Format("skill:{0} timing:{1} enemy:{2}", skill.Name,timing,enemy.Name));
            //複数回発動チェックモード
            for (int i = 0; i < m_ActivatedSkill.Count; i++)
            {
                // Only the first entry matching this skill and enemy is checked. A skill not yet
                // recorded for the enemy has no use limit applied.
                sActivatedEnemySkill activated = (sActivatedEnemySkill)m_ActivatedSkill[i];
                if (activated.checkSameEnemySkill(skill.EnemySkillID, enemy))
                {
                    //登場回数を超えた
                    if (!((sActivatedEnemySkill)m_ActivatedSkill[i]).checkSkillUseNumOver())
                    {
                        return false;
                    }

                    break;
                }
            }

            // getBattleStatusSamuraiSkillRate feeds the additive boost, so a returned 1.5 adds 50
            // points to the skill's Ratio.
            return calcActivateBaseSamuraiSkillData(skill, timing, enemy, actor, enemy.getBattleStatusSamuraiSkillRate());
        }

        //スキルの条件チェック部分
        private bool checkActivateSkillTerm(cBaseSamuraiSkill2Data.sTerm term, cEnemy enemy, cEnemy actor, cBaseSamuraiSkill2Data data)
        {
            // Evaluates one condition. Each case returns false when its check fails, and any value
            // not listed falls through to true. The caller's loop therefore acts as an AND over
            // all terms.
            switch (term.Term)
            {
                case eSkillTerm.No001:              //自分のHPが発動割合を下回ったら
                    // term.Value is read as a percentage here and in the other HP terms. The turn
                    // terms read it as a turn number and the unique-unit terms as an ID.
                    if (!checkActivateSkillTermSamuraiHPRate(term.Value))
                    {return false;}
                    break;
                case eSkillTerm.No002:              //ボス戦であること
                    if (!checkActivateSkillTermSymbolEnemy())
                    {return false;}
                    break;
                case eSkillTerm.No003:              //《混乱》状態の敵がいること
                    if (!checkActivateSkillTermConfuseEnemy())
                    {return false;}
                    break;
                case eSkillTerm.No004:              //《待機》状態の場合
                    if (!checkActivateSkillTermWaitingEnemy(enemy))
                    {return false;}
                    break;
                case eSkillTerm.No005:              //デバフ方をかけられている侍にコマンドを実行する
                    if (!checkActivateSkillTermNegativeStatus(enemy, data))
                    {return false;}
                    break;
                case eSkillTerm.No006:              //通常攻撃を行う
                    // Passing eAttackType.None turns off the attack type filter. The damage flag
                    // decides whether support actions are excluded.
                    if (!checkActivateSkillTermAttackAction(enemy, actor, data, eAttackType.None, false))
                    {return false;}
                    break;
                case eSkillTerm.No007:              //物理攻撃を行う
                    if (!checkActivateSkillTermAttackAction(enemy, actor, data, eAttackType.Physical, false))
                    {return false;}
                    break;
                case eSkillTerm.No008:              //魔法攻撃を行う
                    if (!checkActivateSkillTermAttackAction(enemy, actor, data, eAttackType.Magic, false))
                    {return false;}
                    break;
                case eSkillTerm.No009:              //ダメージを与える物理攻撃を行う
                    if (!checkActivateSkillTermAttackAction(enemy, actor, data, eAttackType.Physical, true))
                    {return false;}
                    break;
                case eSkillTerm.No010:              //ダメージを与える魔法攻撃を行う
                    if (!checkActivateSkillTermAttackAction(enemy, actor, data, eAttackType.Magic, true))
                    {return false;}
                    break;
                case eSkillTerm.No011:              //デバフ技を入れる
                    if (!checkActivateSkillTermAddNegativeStatus())
                    {return false;}
                    break;
                case eSkillTerm.No012:              //ダメージ物理攻撃をうける
                    if (!checkActivateSkillTermUnderAttack(enemy, data, eAttackType.Physical, eElement.None, true))
                    {return false;}
                    break;
                case eSkillTerm.No013:              //ダメージ魔法攻撃をうける
                    if (!checkActivateSkillTermUnderAttack(enemy, data, eAttackType.Magic, eElement.None, true))
                    {return false;}
                    break;
                case eSkillTerm.No014:              //デバフ技を受ける
                    if (!checkActivateSkillTermReceiveNegativeStatus(enemy, data, false))
                    {return false;}
                    break;
                case eSkillTerm.No015:              //HP回復を行う
                    if (!checkActivateSkillTermHealAction(enemy, data))
                    {return false;}
                    break;
                case eSkillTerm.No016:              //くノ一の追撃が呼ばれる
                    // Reads the pursuit state straight from m_BattleCalc. The enemy and the term
                    // data play no part.
                    if (!m_BattleCalc.checkCallKunoichiPursuit())
                    {return false;}
                    break;
                case eSkillTerm.No017:              //戦闘不能状態に陥る
                    if (!checkActivateSkillTermDead(enemy, data))
                    {return false;}
                    break;
                case eSkillTerm.No018:              //戦闘不能状態になる
                    if (!checkActivateSkillTermDown(enemy))
                    {return false;}
                    break;
                case eSkillTerm.No019:              //戦闘不能状態を受ける
                    if (!checkActivateSkillTermWillDown(enemy))
                    {return false;}
                    break;
                case eSkillTerm.No020:              //《全体》攻撃を行う
                    if (!checkActivateSkillTermAttackAction(enemy, actor, data, eAttackType.None,true))
                    { return false; }
                    break;
                case eSkillTerm.No021:              //《全体》ダメージ攻撃を受ける
                    if (!checkActivateSkillTermUnderAttack(enemy, data, eAttackType.None, eElement.None, true))
                    { return false; }
                    break;
                case eSkillTerm.No022:              //《炎》ダメージ攻撃を受ける
                    if (!checkActivateSkillTermUnderAttack(enemy, data, eAttackType.None, eElement.Fire, false))
                    { return false; }
                    break;
                case eSkillTerm.No023:              //《水》ダメージ攻撃を受ける
                    if (!checkActivateSkillTermUnderAttack(enemy, data, eAttackType.None, eElement.Water, false))
                    { return false; }
                    break;
                case eSkillTerm.No024:              //《雷》ダメージ攻撃を受ける
                    if (!checkActivateSkillTermUnderAttack(enemy, data, eAttackType.None, eElement.Thunder, false))
                    { return false; }
                    break;
                case eSkillTerm.No025:              //《風》ダメージ攻撃を受ける
                    if (!checkActivateSkillTermUnderAttack(enemy, data, eAttackType.None, eElement.Wind, false))
                    { return false; }
                    break;
                case eSkillTerm.No026:              //《光》ダメージ攻撃を受ける
                    if (!checkActivateSkillTermUnderAttack(enemy, data, eAttackType.None, eElement.Light, false))
                    { return false; }
                    break;
                case eSkillTerm.No027:              //《闇》ダメージ攻撃を受ける
                    if (!checkActivateSkillTermUnderAttack(enemy, data, eAttackType.None, eElement.Dark, false))
                    { return false; }
                    break;
                case eSkillTerm.No028:              //《選択属性》ダメージ攻撃を受ける
                    if (!checkActivateSkillTermUnderAttackSelectedElement(enemy, data))
                    { return false; }
                    break;
                case eSkillTerm.No029:              //デバフ技を受ける(継続のみ)
                    if (!checkActivateSkillTermReceiveNegativeStatus(enemy, data, true))
                    { return false; }
                    break;
                case eSkillTerm.No030:              //《継》デバフ継続もしくは種別による条件
                    if (!checkActivateSkillTermAddNegativeStatus(data))
                    {return false;}
                    break;
                case eSkillTerm.No031:              //特定のターン数になる
                    // For a Value of 3, turn 3 passes all three turn terms. Turn 2 passes only the
                    // at-most term, and turn 4 only the at-least term.
                    if (!checkActivateSkillTermTriggerTurn(term.Value))
                    {return false;}
                    break;
                case eSkillTerm.No032:              //ターン数以上になる
                    if (!checkActivateSkillTermTriggerTurnOver(term.Value))
                    {return false;}
                    break;
                case eSkillTerm.No033:              //ターン数以下になる
                    if (!checkActivateSkillTermTriggerTurnBefore(term.Value))
                    {return false;}
                    break;
                case eSkillTerm.No034:              //デッキ内に特定の侍がいるかどうか
                    if (!checkActivateSkillTermUniqueSamuraiInDeck(term.Value))
                    {return false;}
                    break;
                case eSkillTerm.No035:              //侍ユニット条件チェック(special)
                    if (!checkActivateSkillTermSpecificUnitInSamurai(data))
                    {return false;}
                    break;
                case eSkillTerm.No036:              //指定の侍ユニットがパーティにいる(special)
                    if (!checkActivateSkillTermSpecificUnitInSamurai(data))
                    {return false;}
                    break;
                case eSkillTerm.No037:              //敵パーティのHPが発動割合を下回ったら
                    // No037 sums the enemy side's HP, while No001 and No038 both test the samurai
                    // deck.
                    if (!checkActivateSkillTermPartyHPRate(term.Value))
                    {return false;}
                    break;
                case eSkillTerm.No038:              //侍パーティのHPが発動割合を下回ったら
                    if (!checkActivateSkillTermSamuraiHPRate(term.Value))
                    {return false;}
                    break;
                case eSkillTerm.No039:              //指定の敵ユニットがデッキ内にいる(special)
                {
                        if (!checkActivateSkillTermUniqueEnemyInDeck(term.Value))
                        {return false;}
                }
                    break;
                case eSkillTerm.No040:              //指定の侍ユニットがデッキ内にいる(special_OR)
                    if (!checkActivateSkillTermUniqueSamuraiInDeck(term.Value))
                    {return false;}
                    break;
                case eSkillTerm.No041:              //指定の敵ユニットがパーティにいる(special_OR)
                    if (!checkActivateSkillTermSpecificUnitInParty(data,actor,enemy))
                    {return false;}
                    break;
                case eSkillTerm.No042:              //指定の侍ユニットがパーティにいる
                    if (!checkActivateSkillTermSpecificUnitInSamurai(data))
                    {return false;}
                    break;
            }

            return true;
        }

        //指定した侍の属性が含まれているかどうか
        private bool checkActivateSkillTermSamuraiElement(eElement element)
        {
            // Scans deck slots 0 to 6 and returns true at the first living samurai whose element
            // matches. Empty and dead slots are skipped.
            for (int i = 0; i < 7; i++)
            {
                cSamurai samurai = m_Player.Deck.getSamurai(i);
                if (samurai == null)
                {
                    continue;
                }
                if (samurai.IsDead)
                {
                    continue;
                }

                if (samurai.Element == element)
                {
                    return true;
                }
            }

            return false;
        }

        //敵のパーティHPが規定値以下化どうか
        private bool checkActivateSkillTermPartyHPRate(int rate)
        {
            // Sums current and maximum HP over every filled enemy slot, dead enemies included, and
            // compares the fraction for the whole party.
            int hp = 0;
            int hp_max = 0;
            foreach (cEnemy enemy in m_BattleCalc.Enemy)
            {
                if (enemy == null)
                {
                    continue;
                }

                hp += enemy.HP;
                hp_max += enemy.HPMax;
            }

            // With hp_max at 0, the float division gives NaN or infinity and the comparison below
            // is false.
            float rate_particle = (float)hp / (float)hp_max;

            // The test is strictly below. With 300 of 1000 HP left, 0.3 passes a rate of 40 but
            // fails a rate of 30.
            if (rate_particle < rate * 0.01f)
            {
                return true;
            }

            return false;
        }

        //自分のHPが規定値以下化どうか
        private bool checkActivateSkillTermSamuraiHPRate(int rate)
        {
            // Converts the percentage to a fraction, so a Value of 25 is passed as 0.25.
            return m_Player.Deck.checkUnderHPRateIncludeDead(rate * 0.01f);
        }

        //ボス戦闘中かどうか
        private bool checkActivateSkillTermSymbolEnemy()
        {
            //フィールド上の象徴系モンスターとの戦闘かどうかを判定する

            cGameParamManager gameParamManager = cGameManager.GetInstance().ParamManager;
            // Looks up the encounter through the global game manager rather than
            // m_GameParamManager. Any missing link in that chain counts as not a boss battle.
            if(gameParamManager == null)
            {
                return false;
            }

            cFieldData fieldData = gameParamManager.FieldData;
            if (fieldData == null)
            {
                return false;
            }

            cEnemyParty encountEnemy = fieldData.getEncountEnemyParty();
            if (encountEnemy == null)
            {
                return false;
            }

            if (encountEnemy.BossFlag)
            {
                return true;
            }

            return false;
        }

        //敵が攻撃できない状態かどうか
        private bool checkActivateSkillTermConfuseEnemy()
        {
            // True when any living enemy carries Confuse. Dead enemies are skipped even if they
            // still hold the status.
            for (int i = 0; i < Constants.ENEMY_MAX; i++)
            {
                cEnemy enemy = m_BattleCalc.Enemy[i];
                if (enemy == null)
                {
                    continue;
                }
                if (enemy.IsDead)
                {
                    continue;
                }

                if (enemy.checkBattleStatus(eBattleStatus.Confuse))
                {
                    return true;
                }
            }

            return false;
        }

        //待機かどうか
        private bool checkActivateSkillTermWaitingEnemy(cEnemy enemy)
        {
            return m_BattleCalc.checkEnemyWaitPerform(enemy);
        }

        //敵が負のBSを受けた
        private bool checkActivateSkillTermNegativeStatus(cEnemy enemy, cBaseSamuraiSkill2Data data)
        {
            // Builds the term actor list with no actor, so a Myself range yields this enemy. The
            // first pass asks the skill data about each listed enemy. The second pass accepts any
            // listed enemy holding a negative status. Either pass can make the result true.
            List<cEnemy> enemys = getTermActorEnemyList(data, null, enemy);
            if (enemys == null || enemys.Count == 0)
            {
                return false;
            }

            //受けた
            foreach (var actor in enemys)
            {
                if (data.checkActorNegativeStatus(actor))
                {
                    return true;
                }
            }

            //与えた
            foreach (var actor in enemys)
            {
                if (actor.checkBattleStatusNegative())
                {
                    return true;
                }
            }

            return false;
        }
        
        //物理攻撃攻撃を行うかどうか
        private bool checkActivateSkillTermAttackAction(cEnemy enemy, cEnemy actor, cBaseSamuraiSkill2Data data,eAttackType type = eAttackType.None, bool damage = false)
        {
            // Tests the enemy action being performed. The term actor list must be non-empty, and
            // the action's range must be EnemySingle or EnemyAll. The type, damage and element
            // filters must pass, and the targeted samurai, if any, must be in the coactee list.
            List<cEnemy> enemys = getTermActorEnemyList(data, actor, enemy);
            if (enemys == null || enemys.Count == 0)
            {
                return false;
            }

            cEnemyActionData enemyActionData = m_BattleCalc.EnemyActionData;
            if (enemyActionData == null)
            {
                return false;
            }
            if ((enemyActionData.Range != eAttackRange.EnemySingle) && (enemyActionData.Range != eAttackRange.EnemyAll))    //単体と全体以外は弾く
            {
                return false;
            }
            if ((type != eAttackType.None) && (enemyActionData.AttackType != type))     //指定の攻撃でない
            {
                return false;
            }

            //ダメージを与える場合は回復・蘇生・補助系はスルー
            if (damage)
            {
                if (cBattleCalcCommon.checkSupportAction(enemyActionData))
                {
                    return false;
                }
            }

            //属性のチェック
            if(!data.checkActionElement(enemyActionData.Element))
            {
                return false;
            }

            // With no targeted samurai the membership test is skipped, but the coactee list must
            // still be non-empty.
            cSamurai target = m_BattleCalc.getTargetSamurai();

            List<cSamurai> x = getTermCoacteeSamuraiList(data,target);
            if (x == null || x.Count == 0)
            {
                return false;
            }

            if(target != null && !x.Contains(target))
            {
                return false;
            }

            return true;
        }

        //デバフ技を入れる
        private bool checkActivateSkillTermAddNegativeStatus()
        {
            // True when the enemy action adds a status whose data has a negative trend. No term
            // data is consulted.
            cEnemyActionData enemyActionData = m_BattleCalc.EnemyActionData;
            if (enemyActionData == null)
            {
                return false;
            }
            if ((enemyActionData.Range != eAttackRange.EnemySingle) && (enemyActionData.Range != eAttackRange.EnemyAll))    //単体と全体以外は弾く
            {
                return false;
            }

            eBattleStatus status = enemyActionData.AddStatus;
            if (status == eBattleStatus.None)
            {
                return false;
            }
            cBattleStatusData battlestatus = m_GameParamManager.getBattleStatusData(status);
            if (battlestatus == null)
            {
                return false;
            }

            if (battlestatus.StatusTrend == eStatusTrend.Negative)
            {
                return true;
            }

            return false;
        }


        //デバフ継続タイプを入れるかどうか
        private bool checkActivateSkillTermAddNegativeStatus(cBaseSamuraiSkill2Data skill)
        {
            // Variant for the continuing-debuff term. The added status is judged by the skill
            // data's own negative status list instead of by the status trend.
            cEnemyActionData enemyActionData = m_BattleCalc.EnemyActionData;
            if (enemyActionData == null)
            {
                return false;
            }
            if ((enemyActionData.Range != eAttackRange.EnemySingle) && (enemyActionData.Range != eAttackRange.EnemyAll))    //単体と全体以外は弾く
            {
                return false;
            }

            eBattleStatus status = enemyActionData.AddStatus;
            if (status == eBattleStatus.None)
            {
                return false;
            }

            if (skill.checkNegativeStatus(status))
            {
                return true;
            }

            return false;
        }

        //デバフ方を受け取ったかどうか
        private bool checkActivateSkillTermReceiveNegativeStatus(cEnemy enemy, cBaseSamuraiSkill2Data data, bool badStatus = false)
        {
            // Checks a samurai command aimed at the enemy side. The acting samurai must be in the
            // term actor list and the command must exist. Optionally, at least one added status
            // must be in the skill's negative list. The targeted enemy, if any, must be in the
            // coactee list.
            if (enemy == null)
            {
                return false;
            }
            cSamurai self = m_BattleCalc.getActorSamurai();
            if (self == null)
            {
                return false;
            }

            List<cSamurai> x = getTermActorSamuraiList(data,self);
            if (x == null || x.Count == 0)
            {
                return false;
            }

            if(!x.Contains(self))
            {
                return false;
            }

            cCommandActionData commandActionData = m_BattleCalc.CommandActionData;
            if (commandActionData == null)
            {
                return false;
            }
            //デバフ継続タイプにのみ反応する設定
            if (badStatus)
            {
                // With badStatus set, the command must add at least one status that
                // data.checkNegativeStatus accepts. None entries are ignored.
                bool badFlag = false;
                foreach (eBattleStatus statusID in commandActionData.AddStatusList)
                {
                    if (statusID == eBattleStatus.None)
                        continue;

                    if (!data.checkNegativeStatus(statusID))
                        continue;

                    if (!badFlag)
                    {
                        badFlag = true;
                    }
                }

                if (!badFlag)
                {
                    return false;
                }
            }

            cEnemy target = m_BattleCalc.getTargetEnemy();
            List<cEnemy> y = getTermCoacteeEnemyList(data,target,enemy);
            if (y == null || y.Count == 0)
            {
                return false;
            }

            if(target != null && !y.Contains(target))
            {
                return false;
            }

            return true;
        }

        //HP回復を行うかどうか
        public bool checkActivateSkillTermHealAction(cEnemy enemy, cBaseSamuraiSkill2Data data)
        {
            // Branches on which side the term actor belongs to. The enemy side checks the acting
            // enemy and a Heal icon on the enemy action. The samurai side checks the acting
            // samurai, and a Heal icon or a Heal1 special type on the command. The membership
            // checks run before the action is read.
            if (enemy == null)
            {
                return false;
            }

            if (data.TermActor.isActorSide())    //発動対象が味方踏みてい
            {
                cEnemy self = m_BattleCalc.getActorEnemy();
                if(self == null)
                {
                    return false;
                }

                // x and the later y are the same shared m_EnemyList. x is fully checked before y
                // is built, and reading x after that call would show y's contents.
                List<cEnemy> x = getTermActorEnemyList(data,self,enemy);
                if (x == null || x.Count == 0)
                {
                    return false;
                }

                if(!x.Contains(self))
                {
                    return false;
                }

                cEnemy target = m_BattleCalc.getTargetEnemy();

                List<cEnemy> y = getTermCoacteeEnemyList(data,target,enemy);
                if (y == null || y.Count == 0)
                {
                    return false;
                }

                if(target != null && !y.Contains(target))
                {
                    return false;
                }

                cEnemyActionData enemyActionData = m_BattleCalc.EnemyActionData;
                if (enemyActionData == null)
                {
                    return false;
                }

                if (enemyActionData.Icon == eCommandActionIcon.Heal)
                {
                    return true;
                }
            }
            else
            {
                cSamurai self = m_BattleCalc.getActorSamurai();
                if(self == null)
                {
                    return false;
                }

                List<cSamurai> x = getTermActorSamuraiList(data,self);
                if (x == null || x.Count == 0)
                {
                    return false;
                }

                if(!x.Contains(self))
                {
                    return false;
                }

                cSamurai target = m_BattleCalc.getTargetSamurai();

                // y reuses the list that x came from. x is not needed once self has been found in
                // it.
                List<cSamurai> y = getTermCoacteeSamuraiList(data,target);
                if (y == null || y.Count == 0)
                {
                    return false;
                }

                if(target != null && !y.Contains(target))
                {
                    return false;
                }

                cCommandActionData commandActionData = m_BattleCalc.CommandActionData;
                if (commandActionData == null)
                {
                    return false;
                }

                if (commandActionData.Icon == eCommandActionIcon.Heal)
                {
                    return true;
                }

                // A command counts as healing either by its icon or by the Heal1 special type, so
                // a special heal without the Heal icon still triggers.
                if(commandActionData.SpecialDataType == eSamuraiSpecialType.Heal1)        //他のもののへの攻撃系は含まれない
                {
                    return true;
                }
            }

            return false;
        }

        //戦闘不能状態に陥る
        public bool checkActivateSkillTermDead(cEnemy enemy, cBaseSamuraiSkill2Data data)
        {
            // Can be true only for EndAction-triggered skills, because other timings leave
            // isDamage false. Some listed unit must be dead, and its slot must show damage this
            // action.
            if (enemy == null)
            {
                return false;
            }

            if (data.TermActor.isActorSide())    //発動対象が味方側
            {
                // Prefers the targeted enemy and falls back to the skill owner, which was checked
                // for null above.
                cEnemy self = m_BattleCalc.getTargetEnemy();
                if(self == null)
                {
                    self = enemy;
                }

                List<cEnemy> x = getTermActorEnemyList(data,self,enemy);
                if (x == null || x.Count == 0)
                {
                    return false;
                }

                if(self != null && !x.Contains(self))
                {
                    return false;
                }

                foreach(var actor in x)
                {
                    int index = m_BattleCalc.getEnemyIndex(actor);
                    // The slot index of each listed enemy selects its Damage entry.
                    bool isDamage = (data.TimingTrigger == eSkillTiming.EndAction) && (m_BattleCalc.Damage[index] > 0);
                    if (actor.IsDead)
                    {
                        if(isDamage)
                        {
                            return true;
                        }
                    }
                }
            }
            else
            {
                cSamurai self = m_BattleCalc.getTargetSamurai();
                if(self == null)
                {
                    self = m_BattleCalc.getActorSamurai();
                }

                List<cSamurai> x = getTermActorSamuraiList(data,self);
                if (x == null || x.Count == 0)
                {
                    return false;
                }

                if(self != null && !x.Contains(self))
                {
                    return false;
                }

                foreach(var actor in x)
                {
                    int index = m_BattleCalc.getSamuraiIndex(actor);
                    bool isDamage = (data.TimingTrigger == eSkillTiming.EndAction) && (m_BattleCalc.Damage[index] > 0);
                    if (actor.IsDead && isDamage)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        //自分が戦闘不能状態に陥る
        public bool checkActivateSkillTermDown(cEnemy enemy)
        {
            return m_BattleCalc.checkDownThisAction(enemy);
        }

        //自分が戦闘不能状態になる
        public bool checkActivateSkillTermWillDown(cEnemy enemy)
        {
            return m_BattleCalc.checkWillDownThisAction(enemy);
        }

        
        //攻撃を受けたかどうか
        private bool checkActivateSkillTermUnderAttack(cEnemy enemy, cBaseSamuraiSkill2Data data, eAttackType type = eAttackType.None,eElement element = eElement.None,bool damage = false)
        {
            // Checks a samurai command hitting the enemy side. The acting samurai must be in the
            // term actor list and the command range must be EnemySingle or EnemyAll. Then the
            // damage, type and element filters apply, with eAttackType.None and eElement.None
            // meaning any.
            if (enemy == null)
            {
                return false;
            }

            cSamurai target = m_BattleCalc.getActorSamurai();
            if(target == null)
            {
                return false;
            }

            List<cSamurai> x = getTermActorSamuraiList(data,target);
            if (x == null || x.Count == 0)
            {
                return false;
            }

            if(!x.Contains(target))
            {
                return false;
            }

            cCommandActionData commandActionData = m_BattleCalc.CommandActionData;
            if (commandActionData == null)
            {
                return false;
            }

            if((commandActionData.Range != eAttackRange.EnemySingle) && (commandActionData.Range != eAttackRange.EnemyAll))    //単体と全体以外は弾く
            {
                return false;
            }

            //ダメージを与えるかどうかのチェック
            if (damage)
            {
                if (cBattleCalcCommon.checkSupportAction(commandActionData))
                {
                    return false;
                }
            }

            if (type != eAttackType.None && commandActionData.AttackType != type)     //指定の攻撃でない
            {
                return false;
            }
            if(element != eElement.None && commandActionData.Element != element)
            {
                return false;
            }

            //物理攻撃に耐性がある場合は発動させない
            if (commandActionData.AttackType == eAttackType.Physical)
            {
                // A physical attack whose element this enemy absorbs or reflects does not count as
                // being hit.
                if (enemy.checkAbsorptionElement(commandActionData.Element) || enemy.checkReflexElement(commandActionData.Element))
                {
                    return false;
                }
            }

            // The targeted enemy, when there is one, must be in the coactee list. A Myself coactee
            // range therefore requires the skill owner to be the target.
            cEnemy target2 = m_BattleCalc.getTargetEnemy();

            List<cEnemy> y = getTermCoacteeEnemyList(data,target2,enemy);
            if (y == null || y.Count == 0)
            {
                return false;
            }

            if(target2 != null && !y.Contains(target2))
            {
                return false;
            }

            return true;
        }

        //属性選択ダメージ攻撃技を受ける
        private bool checkActivateSkillTermUnderAttackSelectedElement(cEnemy enemy, cBaseSamuraiSkill2Data data)
        {
            // Same checks as checkActivateSkillTermUnderAttack, but the element must be one the
            // skill data accepts, and there is no damage or type filter.
            if (enemy == null)
            {
                return false;
            }

            cSamurai target = m_BattleCalc.getActorSamurai();
            if(target == null)
            {
                return false;
            }

            List<cSamurai> x = getTermActorSamuraiList(data, target);
            if (x == null || x.Count == 0)
            {
                return false;
            }

            if (!x.Contains(target))
            {
                return false;
            }

            cCommandActionData commandActionData = m_BattleCalc.CommandActionData;
            if (commandActionData == null)
            {
                return false;
            }

            //中身チェック
            if ((commandActionData.Range != eAttackRange.EnemySingle) && (commandActionData.Range != eAttackRange.EnemyAll))    //単体と全体以外は弾く
            {
                return false;
            }
            //属性のチェック
            if (!data.checkActionElement(commandActionData.Element))
            {
                return false;
            }


            //物理攻撃に耐性がある場合は発動させない
            if (commandActionData.AttackType == eAttackType.Physical)
            {
                if (enemy.checkAbsorptionElement(commandActionData.Element) || enemy.checkReflexElement(commandActionData.Element))
                {
                    return false;
                }
            }

            cEnemy target2 = m_BattleCalc.getTargetEnemy();

            List<cEnemy> y = getTermCoacteeEnemyList(data, target2, enemy);
            if (y == null || y.Count == 0)
            {
                return false;
            }

            if (target2 != null && !y.Contains(target2))
            {
                return false;
            }

            return true;
        }

        //自分のターンが指定値化どうかを調べる
        public bool checkActivateSkillTermTriggerTurn(int turn)
        {
            if(m_BattleCalc.Turn == turn)
            {
                return true;
            }

            return false;
        }
        //自分のターンが指定値以上化どうかを調べる
        public bool checkActivateSkillTermTriggerTurnOver(int turn)
        {
            if (m_BattleCalc.Turn >= turn)
            {
                return true;
            }

            return false;
        }
        //自分のターンが指定値以下かどうかを調べる
        public bool checkActivateSkillTermTriggerTurnBefore(int turn)
        {
            if (m_BattleCalc.Turn <= turn)
            {
                return true;
            }

            return false;
        }

        //デッキ内に特定の敵がいるかどうか
        public bool checkActivateSkillTermUniqueEnemyInDeck(int id)
        {
            // Compares the ID of each filled slot, cast to int, with the term value. Dead enemies
            // still count.
            foreach (cEnemy enemy in m_BattleCalc.Enemy)
            {
                if (enemy == null)
                    continue;
                
                if ((int)enemy.ID == id)
                {
                    return true;
                }
            }

            return false;
        }

        //デッキ内に特定の侍がいるかどうか
        public bool checkActivateSkillTermUniqueSamuraiInDeck(int id)
        {
            if (m_Player.Deck.checkUniqueSamuraiOnReserve(id))
            {
                return true;
            }

            return false;
        }

        //指定の敵ユニットがバトルパーティにいるかどうか
        public bool checkActivateSkillTermSpecificUnitInParty(cBaseSamuraiSkill2Data data,cEnemy actor,cEnemy enemy)
        {
            // Passes when at least one enemy satisfies the term actor filter. The list contents
            // are not inspected further.
            List<cEnemy> x = getTermActorEnemyList(data, actor, enemy);
            if (x == null || x.Count == 0)
            {
                return false;
            }

            return true;
        }

        //指定の侍ユニットがデッキ内にいるかどうか
        public bool checkActivateSkillTermSpecificUnitInSamurai(cBaseSamuraiSkill2Data data)
        {
            // Passes when at least one main-deck samurai satisfies the term actor filter.
            cSamurai target = m_BattleCalc.getActorSamurai();
            if (target == null)
            {
                target = m_BattleCalc.getTargetSamurai();
            }

            List<cSamurai> x = getTermActorSamuraiList(data, target);
            if (x == null || x.Count == 0)
            {
                return false;
            }

            return true;
        }

        //--------------------------------------------------------
        //スキル発動効果処理
        //--------------------------------------------------------
        //敵にスキル効果を付与する
        public bool calcAddEnemySkillForEnemy(cEnemy actor,cEnemySkill skill, cEnemy enemy, int effect_key)
        {
            // Applies one enemy skill to an enemy. Returns true only when a lasting status was
            // added. False covers a rejected target and also a one-shot effect that has already
            // run.
            string index = string.Empty;
            int i = 0;
            // Finds the actor's slot. If the actor is in no slot, i ends equal to the array
            // length, and that number goes into the cut-in string.
            for (; i < m_BattleCalc.Enemy.Length; i++)
            {
                if (m_BattleCalc.Enemy[i] == actor)
                {
                    break;
                }
            }

            if(skill.Data.SimpleCutIn)
            {
                // For an actor in slot 2 and skill ID 105, the cut-in index is enemy2/105. Without
                // SimpleCutIn it stays empty.
                index = "enemy" + i + "/" + skill.Data.ID;
            }

            if(!checkSkillTarget(skill.Data,enemy))
            {
                return false;
            }
            
            // checkOneShotSkill performs the immediate effect itself when it recognises the skill.
            // Only the cut-in request follows, and no status is added.
            if(checkOneShotSkill(actor,skill.Data,enemy))
            {
                eEnemySkill id = (eEnemySkill)skill.Data.ID;
                if(id != eEnemySkill.None)
                {
                    if(actor != null)
	                {
		                // The cut-in key embeds the chain's effect key, so skills registered in
		                // one chain share a key.
		                string key = "ENEMY_SKILL_" + effect_key;
		                m_BattleCalc.BattleEffectBuffer.requestEnemySkillCutin(key,actor,id,cBattleEffectBuffer.eCutinType.Solo,index);                        
					}
                }
                return false;
            }

            // A lasting effect becomes a battle status built from the skill data and the actor. It
            // is added to the enemy with the same effect key and cut-in index.
            cBattleStatus battleStatus = calcBattleStatus(skill.Data, actor);
            m_BattleCalc.addBattleStatusForEnemy(enemy, battleStatus, true, effect_key,null,eSamuraiSkill.None, actor, (eEnemySkill)skill.Data.ID, index);

            return true;
        }

        public bool calcAddEnemySkillForSamurai(cEnemy actor,cEnemySkill skill, cSamurai samurai, int effect_key)
        {
            // Samurai counterpart of calcAddEnemySkillForEnemy, with the same slot search, cut-in
            // index and meaning of the return value.
            string index = string.Empty;
            int i = 0;
            for (; i < m_BattleCalc.Enemy.Length; i++)
            {
                if (m_BattleCalc.Enemy[i] == actor)
                {
                    break;
                }
            }

            if (skill.Data.SimpleCutIn)
            {
                index = "enemy" + i + "/" + skill.Data.ID;
            }

            if (!checkSkillTarget(skill.Data, samurai))
            {
                return false;
            }

            // The samurai overload of checkOneShotSkill only classifies the skill and runs no
            // effect. A one-shot skill aimed at a samurai therefore produces only the cut-in
            // request.
            if (checkOneShotSkill(actor, skill.Data, samurai))
	        {
                eEnemySkill id = (eEnemySkill)skill.Data.ID;
                if(id != eEnemySkill.None)
                {
                    if(actor != null)
					{
						string key = "ENEMY_SKILL_" + effect_key;
						m_BattleCalc.BattleEffectBuffer.requestEnemySkillCutin(key,actor,id,cBattleEffectBuffer.eCutinType.Solo,index);
					}
                }
                return false;
            }

            cBattleStatus battleStatus = calcBattleStatus(skill.Data, actor);
            m_BattleCalc.addBattleStatusForSamurai(samurai, battleStatus, effect_key, true, null, eSamuraiSkill.None, actor, (eEnemySkill)skill.Data.ID, false, index);

            return true;
        }

        //効果付与を行うかどうかと特別処理用ターゲットチェック
        private bool checkSkillTarget(cBaseSamuraiSkill2Data data, cEnemy enemy)
        {
            // Accepts an enemy as the target of a skill effect. The enemy must exist and pass the
            // data's target filter, and some effects also require a matching state. Effects not
            // named in the switch are accepted.
            bool checkFlag = false;

            //戦闘不能の場合は弾く
            if (enemy == null)
            {
                return false;
            }

            //武器種で弾く
            if(!data.checkTargetEnemy(enemy))
            {
                return false;
            }

            switch (data.Effect)
            {
                            /////
            /// 共通カテゴリー
            /// シリーズを作成する場合はここがベース
            /////
                //通常攻撃の武器種
                case eSkillEffect.BoostSword:
                {
                    // Weapon boosts apply only to an enemy wielding that weapon, so BoostAxe on a
                    // sword enemy is rejected.
                    if(enemy.WeaponType == eWeaponType.Sword)
                    {
                        checkFlag = true;
                    }
                }
                break;
                case eSkillEffect.BoostAxe:
                {
                    if(enemy.WeaponType == eWeaponType.Axe)
                    {
                        checkFlag = true;
                    }
                }
                break;
                case eSkillEffect.BoostSpear:
                {
                    if(enemy.WeaponType == eWeaponType.Spear)
                    {
                        checkFlag = true;
                    }
                }
                break;
                case eSkillEffect.BoostBow:
                {
                    if(enemy.WeaponType == eWeaponType.Bow)
                    {
                        checkFlag = true;
                    }
                }
                break;
                case eSkillEffect.BoostGun:
                {
                    if(enemy.WeaponType == eWeaponType.Gun)
                    {
                        checkFlag = true;
                    }
                }
                break;
                case eSkillEffect.BoostStaff:
                {
                    if(enemy.WeaponType == eWeaponType.Staff)
                    {
                        checkFlag = true;
                    }
                }
                break;
                // BoostMen and BoostWomen leave checkFlag false, so this method rejects them for
                // every enemy.
                case eSkillEffect.BoostMen:
                break;
                case eSkillEffect.BoostWomen:
                break;
                // The conditional effects from here on are accepted only when the enemy or battle
                // is in the state each one checks: confused, waiting, holding a negative status, a
                // pending pursuit, or a knockout this action.
                case eSkillEffect.CureConfuse:
                {
                    if(enemy.checkBattleStatus(eBattleStatus.Confuse))
                    {
                        checkFlag = true;
                    }
                }
                break;
                case eSkillEffect.QuickActionMyself:
                {
                    if(m_BattleCalc.checkEnemyWaitPerform(enemy))
                    {
                        checkFlag = true;
                    }
                }
                break;
                case eSkillEffect.ClearNegativeStatus:
                {
                    if(enemy.checkBattleStatusNegative())
                    {
                        checkFlag = true;
                    }
                }
                break;
                case eSkillEffect.KunoichiPursuit:             
                {
                    if(m_BattleCalc.checkCallKunoichiPursuit())
                    {
                        checkFlag = true;
                    }
                }
                break;
                case eSkillEffect.RecoveryDown:
                {
                    if(m_BattleCalc.checkDownThisAction(enemy))
                    {
                        checkFlag = true;
                    }
                }
                break;
                       //割合によるパラメーター倍率調整
                case eSkillEffect.BoostPhysical:
                case eSkillEffect.BoostSamuraiSkillRate:
                case eSkillEffect.BattleRewardNumber:
                case eSkillEffect.BattleRewardBoostExp:
                case eSkillEffect.SuccessHit:
                case eSkillEffect.SuccessNegativeStatus:
                case eSkillEffect.AvoidPhysical:
                case eSkillEffect.AvoidMagic:
                case eSkillEffect.AvoidNegativeStatus:
                case eSkillEffect.BoostHealHP:
                case eSkillEffect.AddAllAttackCount:
                case eSkillEffect.LastmanStanding:
                case eSkillEffect.UnderMagicDamage:
                case eSkillEffect.BoostFaith:
                case eSkillEffect.BoostSpDef:
                case eSkillEffect.BoostSpMAtk:
                case eSkillEffect.BoostSpMDef:
                case eSkillEffect.BoostDamage:
                case eSkillEffect.UnderFireDamage:
                case eSkillEffect.UnderWaterDamage:
                case eSkillEffect.UnderThunderDamage:
                case eSkillEffect.UnderWindDamage:
                case eSkillEffect.UnderLightDamage:
                case eSkillEffect.UnderDarkDamage:
                case eSkillEffect.AvoidDown:
                default:
                {
                    checkFlag = true;
                }
                break;
            }

            return checkFlag;
        }

        private bool checkSkillTarget(cBaseSamuraiSkill2Data data, cSamurai samurai)
        {
            //戦闘不能の場合は弾く
            if (samurai == null)
            {
                return false;
            }
            // Dead samurai are rejected here, while the enemy overload lets dead enemies through
            // to the effect checks.
            if(samurai.IsDead )
            {
                return false;
            }

            //属性で弾く
            if(!data.checkTargetSamurai(samurai))
            {
                return false;
            }

            return true;
        }

        private bool checkOneShotSkill(cEnemy actor,cBaseSamuraiSkill2Data data,cEnemy enemy)
        {
            // Runs an immediate effect and returns true when the effect is one of the listed
            // one-shot kinds. For anything else it does nothing and returns false, so a lasting
            // status is added instead. Calling it twice runs the effect twice.
            eSkillEffect effect = data.Effect;

            switch (effect)
            {
                //指定対象の行動を変化
                case eSkillEffect.QuickAction:
                case eSkillEffect.QuickActionMyself:
                {
                    m_BattleCalc.quickActorTurn(enemy);
                    m_BattleMain.reSelectActor();
                }
                break;
                //HPを回復する
                case eSkillEffect.HealHp:
                {
                     // Param is cast to int, which truncates any fraction, so 12.9 becomes 12
                     // before skillHealHP.
                     m_BattleCalc.skillHealHP(actor,enemy,(int)(data.Param));
                }
                break;

                //回避を強制発動させる
                case eSkillEffect.AvoidPhysical:        //物理攻撃を自分が受けたときに回避を強制発動させる
                {
                    m_BattleCalc.avoidEnemyAttackOverride(enemy, eAttackType.Physical);
                }
                break;
                case eSkillEffect.AvoidMagic:           //魔法攻撃を自分が受けたときに回避を強制発動させる
                {
                    m_BattleCalc.avoidEnemyAttackOverride(enemy, eAttackType.Magic);
                }
                break;
                case eSkillEffect.AvoidPhysicalAndMagic://物理攻撃も魔法攻撃も回避を強制発動させる
                case eSkillEffect.AvoidAgainstAction:   //どんな攻撃がきても回避を強制発動させる（追撃）
                {
                    m_BattleCalc.avoidEnemyAttackOverride(enemy);
                }
                break;
                //状態異常解除
                case eSkillEffect.CureConfuse:
                {
                    m_BattleCalc.cureEnemyConfuse(enemy);
                }
                break;
                case eSkillEffect.ClearNegativeStatus:
                {
                    m_BattleCalc.cureEnemyAllNegativeStatus(enemy);
                }
                break;

                //くノ一追撃発動
                case eSkillEffect.KunoichiPursuit:
                {
                    m_BattleCalc.forceKunoichiPursuit();
                }
                break;

                case eSkillEffect.AvoidNegativeStatus:      //デバフ回避する
                {
                    m_BattleCalc.avoidEnemyNegativeStatusOverride(enemy);
                }
                break;
                // Returns true without any action, so this effect neither adds a status nor
                // changes anything here.
                case eSkillEffect.AddAllAttackCount:        //全体回数を増加させる
                {
                      //こちらは特殊処理
                }
                break;
                case eSkillEffect.LastmanStanding:
                {
                    // Besides overriding this enemy's damage, it clears the scene's DefeatedFlag.
                    m_BattleCalc.lastmanStandingEnemyDamageOverride(enemy);

                    //戦闘不能にならない
                    m_BattleMain.DefeatedFlag = false;
                }
                break;
                case eSkillEffect.RecoveryDown:
                {
                    m_BattleCalc.recoveryDown(enemy,true);
                }
                break;

                default:
                    return false;
            }

            return true;
        }

        private bool checkOneShotSkill(cEnemy actor,cBaseSamuraiSkill2Data data,cSamurai samurai)
        {
            // Only reports, through cBattleCalcCommon, whether the skill is one-shot. Unlike the
            // enemy overload, it applies nothing.
            if(!checkIsOneShotSkill(data))
            {
                return false;
            }

            return true;
        }

        //瞬間スキルかどうかチェック
        private bool checkIsOneShotSkill(cBaseSamuraiSkill2Data data)
        {
            return cBattleCalcCommon.checkIsOneShotSkill(data);
        }

        //ステータス付与情報
        private cBattleStatus calcBattleStatus(cBaseSamuraiSkill2Data data, cBattleActor actor)
        {
            // The status is built by cBattleCalcCommon from the skill data and the acting unit.
            return cBattleCalcCommon.createBattleStatus(data,actor);
        }

        //--------------------------------------------------------
        //存在判定
        public sActivatedEnemySkill[] getActivateEnemySkill(eSkillTiming timing)
        {
            // Returns one slot per recorded entry, in list order. Entries not handed out come back
            // as default values with a null EnemySkill, so callers must skip them.
            sActivatedEnemySkill[] activedList = new sActivatedEnemySkill[m_ActivatedSkill.Count];

            for (int i = 0; i < m_ActivatedSkill.Count; i++)
            {
                activedList[i] = getActivateEnemySkill(timing,i);
            }

            return activedList;
        }

        public sActivatedEnemySkill getActivateEnemySkill(eSkillTiming timing,int number)
        {
            // number must be a valid index into m_ActivatedSkill.
            sActivatedEnemySkill actived = (sActivatedEnemySkill)m_ActivatedSkill[number];

            if (actived.EnemySkill == null)
            {
                return new sActivatedEnemySkill();
            }

            // An entry is handed out only when it is unmarked and its skill's TimingWake equals
            // the timing. Use is counted and the entry marked, then written back because the
            // unboxed value is a copy. A second call at the same timing returns empty values until
            // setActivatedSkill re-arms the entry.
            if (!actived.Activated && timing == actived.getEnemySkillTiming())
            {
                actived.Use++;
                actived.Activated = true;
                Debug.Log(eTTY.Battle, "getActivatedEnemySkill skill:" + actived.EnemySkill.Data.Name + " enemy:" + actived.Enemy.Name + " Use:" + actived.Use);

                m_ActivatedSkill[number] = actived;
                return actived;
            }
            return new sActivatedEnemySkill();
        }

        //指定のリストを取得する(敵向け)
        public List<cEnemy> getTermActorEnemyList(cBaseSamuraiSkill2Data data, cEnemy actor, cEnemy skillActor)
        {
            // Collects the enemies that satisfy the skill's term actor filter, shaped by its
            // range. Myself gives only skillActor, and PartyWithoutMyself gives every filtered
            // enemy except skillActor. Every other range gives every filtered enemy. Returns null
            // only for null data.
            if (data == null)
            {
                return null;
            }

            // The result is the member scratch list itself. The next getTermActorEnemyList or
            // getTermCoacteeEnemyList call clears it.
            List<cEnemy> addList = m_EnemyList;
            m_EnemyList.Clear();


            switch (data.TermActor.Range)
            {
                case eAttackRange.None:
                case eAttackRange.EnemySingle:  //エネミー単体
                case eAttackRange.EnemyAll:     //エネミー全体
                case eAttackRange.PartySingle:  //パーティ単体
                case eAttackRange.PartyAll:     //パーティ全体
                default:
                {
                    for (int i = 0; i < Constants.ENEMY_MAX; i++)
                    {
                        cEnemy enemy = m_BattleCalc.Enemy[i];
                        if (enemy == null)
                        {
                            continue;
                        }
                        if (!data.TermActor.check(enemy))
                        {
                            continue;
                        }

                        addList.Add(enemy);
                    }
                }
                break;

                case eAttackRange.Myself:       //自分
                {
                    // Myself adds skillActor with neither the filter check nor a null check. A
                    // null skillActor therefore yields a one-item list containing null, which
                    // still counts as non-empty.
                    addList.Add(skillActor);
                }
                break;
                case eAttackRange.PartyWithoutMyself:   //マイセルフ以外全員
                {
                    for (int i = 0; i < Constants.ENEMY_MAX; i++)
                    {
                        cEnemy enemy = m_BattleCalc.Enemy[i];
                        if (enemy == null)
                        {
                            continue;
                        }
                        if (enemy == skillActor)
                        {
                            continue;
                        }
                        if (!data.TermActor.check(enemy))
                        {
                            continue;
                        }

                        addList.Add(enemy);
                    }
                }
                break;
            }

            return addList;
        }

        //指定のリストを取得する(侍向け)
        public List<cSamurai> getTermActorSamuraiList(cBaseSamuraiSkill2Data data, cSamurai samurai)
        {
            // Returns the main-deck samurai in slots below DECK_MAX_MAIN that pass the term actor
            // filter, dead ones included unless the filter rejects them. The result is the shared
            // m_SamuraiList.
            if (data == null)
            {
                return null;
            }

            List<cSamurai> addList = m_SamuraiList;
            m_SamuraiList.Clear();

            for (int i = 0; i < Constants.DECK_MAX_MAIN; i++)
            {
                cSamurai entry = m_Player.Deck.getSamurai(i);
                if (entry == null)
                {
                    continue;
                }
                if (!data.TermActor.check(entry))
                {
                    continue;
                }

                addList.Add(entry);
            }

            return addList;
        }

        //指定のリストを取得する(敵向け)
        public List<cEnemy> getTermCoacteeEnemyList(cBaseSamuraiSkill2Data data, cEnemy target, cEnemy skillActor)
        {
            // Coactee counterpart of getTermActorEnemyList. It uses the TermCoactee filter with
            // the same range handling and the same shared scratch list.
            if (data == null)
            {
                return null;
            }

            List<cEnemy> addList = m_EnemyList;
            m_EnemyList.Clear();


            switch (data.TermCoactee.Range)
            {
                case eAttackRange.PartySingle:  //パーティ単体
                case eAttackRange.PartyAll:     //パーティ全体
                default:
                {
                    for (int i = 0; i < Constants.ENEMY_MAX; i++)
                    {
                        cEnemy enemy = m_BattleCalc.Enemy[i];
                        if (enemy == null)
                        {
                            continue;
                        }
                        if (!data.TermCoactee.check(enemy))
                        {
                            continue;
                        }

                        addList.Add(enemy);
                    }
                }
                break;

                case eAttackRange.Myself:       //自分
                {
                    // As in the actor list, Myself adds skillActor unfiltered.
                    addList.Add(skillActor);
                }
                break;
                case eAttackRange.PartyWithoutMyself:   //マイセルフ以外全員
                {
                    for (int i = 0; i < Constants.ENEMY_MAX; i++)
                    {
                        cEnemy enemy = m_BattleCalc.Enemy[i];
                        if (enemy == null)
                        {
                            continue;
                        }
                        if (enemy == skillActor)
                        {
                            continue;
                        }
                        if (!data.TermCoactee.check(enemy))
                        {
                            continue;
                        }

                        addList.Add(enemy);
                    }
                }
                break;
            }

            return addList;
        }

        //指定のリストを取得する(侍向け)
        public List<cSamurai> getTermCoacteeSamuraiList(cBaseSamuraiSkill2Data data, cSamurai samurai)
        {
            // Coactee counterpart of getTermActorSamuraiList. It clears and refills the same
            // m_SamuraiList, so an earlier samurai actor list is replaced.
            if (data == null)
            {
                return null;
            }

            List<cSamurai> addList = m_SamuraiList;
            m_SamuraiList.Clear();

            for (int i = 0; i < Constants.DECK_MAX_MAIN; i++)
            {
                cSamurai entry = m_Player.Deck.getSamurai(i);
                if (entry == null)
                {
                    continue;
                }
                if (!data.TermCoactee.check(entry))
                {
                    continue;
                }

                addList.Add(entry);
            }

            return addList;
        }
    }
}
