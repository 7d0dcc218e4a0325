/*
 * Picks one action and one target for an enemy each time it acts, following that enemy's think
 * pattern data. thinkAction first drains a queue of pending think entries, which come from
 * turn-triggered lists or from chains and repeats set up earlier. If the queue yields nothing, it
 * scans every think entry in order, filtering each by use limit, group, random rate, action
 * availability and battle situation. If that also fails, it falls back to a plain physical attack.
 * Every check writes its candidates into the shared m_EnemyActionList and m_TargetList, so
 * checkAction must run before checkSituation for the same entry. The public properties are meant
 * to be read after thinkAction returns true.
 */
using System;
using System.Collections;
using Random = UnityEngine.Random;

namespace Samurai.App.Common
{
    /// <summary>
    /// Holds the decision state of one enemy between calls. The pending queue, the chain flag, the
    /// action cycle and the per-entry use counts carry over from one thinkAction call to the next.
    /// </summary>
    public class cEnemyThink {

        /// <summary>
        /// The enemy this logic decides for. It supplies the pattern id, the action slots, the
        /// usability checks and its own place in the enemy array.
        /// </summary>
        private cEnemy m_Enemy;
        /// <summary>
        /// Queue of think entries still to be tried, read and removed from the front. It can hold
        /// turn-triggered entries, a group's entries, or one entry followed by its repeats and
        /// chain links.
        /// </summary>
        private ArrayList m_List = new ArrayList();
        /// <summary>
        /// The think pattern of this enemy. It is fixed at construction and gives the full entry
        /// list, the turn triggers, the groups and the chain lookup.
        /// </summary>
        private cEnemyThinkPatternData m_Data;
        /// <summary>
        /// Keeps the pending queue aside while a turn-triggered list takes its place. It is set to
        /// null once it has been put back.
        /// </summary>
        private ArrayList m_TmpList = new ArrayList();

        /// <summary>
        /// True while the entries left in m_List continue the current chain or repeat.
        /// clearAction(true) empties the queue only when this is set.
        /// </summary>
        private bool m_Chain;
        /// <summary>
        /// The think entry taken off the queue for this decision. decideActionAllCondition reads
        /// its Target and No.
        /// </summary>
        private cEnemyThinkData m_CurrentData;
        /// <summary>
        /// Group ids already tried during one scan of the pattern, so each group is considered once
        /// per call. It is cleared by every clearAction.
        /// </summary>
        private ArrayList m_GroupList = new ArrayList();
        /// <summary>
        /// The chosen action, or None after clearAction.
        /// </summary>
        private eEnemyAction m_EnemyAction;
        /// <summary>
        /// The chosen target. It is a deck slot for samurai, an array index for enemies, and -1
        /// when there is none or when the entry hits all.
        /// </summary>
        private int m_TargetIndex;
        /// <summary>
        /// Candidate actions for the entry being checked. checkAction reduces this list to a single
        /// element.
        /// </summary>
        private ArrayList m_EnemyActionList = new ArrayList();
        /// <summary>
        /// Candidate target indices for the entry being checked. The situation checks narrow it to
        /// at most one.
        /// </summary>
        private ArrayList m_TargetList = new ArrayList();
        /// <summary>
        /// How many actions this chain is expected to take. It is reset to the enemy's own ActCycle
        /// and raised to the queue length when a chain is built.
        /// </summary>
        private int m_ActCycle;

        /// <summary>
        /// Times each think entry has been chosen. These counts are compared with an entry's Number
        /// limit.
        /// </summary>
        private int[] m_UseCountList;

        /// <summary>
        /// Looks up the pattern for the enemy's EnemyThink value. It sizes the use counts to that
        /// pattern's entry count, with every count starting at zero.
        /// </summary>
        public cEnemyThink(cEnemy enemy) {
            m_Enemy = enemy;

            eEnemyThink thm = m_Enemy.EnemyThink;
            m_Data = ParamManager.getEnemyThinkPatternData(thm);
            
            m_UseCountList = new int[m_Data.EnemyThinkListCount];
        }

        /// <summary>
        /// Fetched through the game manager singleton on every access, so nothing is cached here.
        /// </summary>
        private cGameParamManager ParamManager { get { return cGameManager.GetInstance().ParamManager; } }
        /// <summary>
        /// Read-only views of the outcome, meaningful after thinkAction has returned.
        /// </summary>
        public bool Chain { get { return m_Chain; } }
        public eEnemyAction EnemyAction { get { return m_EnemyAction; } }
        public int TargetIndex { get { return m_TargetIndex; } }
        public int ActCycle { get { return m_ActCycle; } }

        /// <summary>
        /// Returns true when m_EnemyAction and m_TargetIndex hold a decision, and false when
        /// nothing fits, not even a physical attack. firstAction marks the start of the enemy's
        /// turn: it brings in the turn triggers and recomputes m_ActCycle. oneMore is only used by
        /// the OneMore special situation, and hateArray is indexed by deck slot.
        /// </summary>
        public bool thinkAction(cDeck deck, cEnemy[] enemyArray, int turn, int[] hateArray, bool oneMore, bool firstAction) {
            // Resets only this call's results and candidate lists. The queue, the chain flag and
            // the use counts stay, so a chain begun earlier resumes here.
            clearAction();

            if (firstAction) {
                m_ActCycle = m_Enemy.ActCycle;

                // When this turn has trigger entries they take over the queue, and a nonempty
                // pending queue is parked in m_TmpList. For example, if two chained entries were
                // pending and turn 3 has a trigger, the trigger runs first and the two return on a
                // later turn with no trigger, once the queue is empty.
                ArrayList tlist = m_Data.getTurnTriggerList(turn);
                if (tlist.Count > 0) {
                    if (m_List.Count > 0) {
                        m_TmpList = m_List;
                    }
                    m_List = tlist;
                } else if (m_List.Count == 0 && m_TmpList != null && m_TmpList.Count > 0) {
                    m_List = m_TmpList;
                    m_TmpList = null;
                }
            }

            // Queue phase. A queued entry is forced: checkAction skips usability tests, and
            // checkSituation falls back to a random target when no target qualifies. This is what
            // lets a chain carry on even when a step would not pass on its own.
            while (m_List.Count > 0) {
                cEnemyThinkData td = (cEnemyThinkData)m_List[0];
                // An entry that has no usable action at all, even when forced, is dropped and the
                // next one is tried.
                if (!checkAction(td, true)) {
                    m_List.RemoveAt(0);
                    continue;
                }

                // Moves the entry into m_CurrentData and off the queue, so the loop still advances
                // when the situation check below fails.
                decideAction(firstAction);

                // This can still fail on turn, actor, deck, enemy-array or special-situation
                // conditions. In that case the entry is already consumed and the loop moves on.
                if (checkSituation(m_CurrentData, true, deck, enemyArray, turn, hateArray, oneMore)) {
                    decideActionAllCondition();
                    return true;
                }
            }

            // The queue is exhausted. This resets m_ActCycle and ends any chain before the fresh
            // scan.
            clearActionAll();

            // Scan phase. Entries are tried in pattern order and the first one that passes every
            // filter wins, so earlier entries take priority.
            for (int i = 0; i < m_Data.EnemyThinkListCount; i++) {
                cEnemyThinkData td = m_Data.get(i);

                // A Number of 0 means no limit. Otherwise, for example, a Number of 2 makes the
                // entry unavailable once it has been chosen twice.
                if (td.Number > 0 && m_UseCountList[i] >= td.Number) {
                    continue;
                }

                // Only the first entry met from each group is considered in this call. The group
                // is marked before the random and action checks, so later members are skipped even
                // if that first one fails.
                if (td.Group > 0) {
                    if (m_GroupList.Contains(td.Group)) {
                        continue;
                    }
                    m_GroupList.Add(td.Group);
                }

                // A random draw, as the name suggests, made fresh on each call, so the same entry
                // can pass on one turn and not on the next.
                if (td.checkRandomRate() == false) {
                    continue;
                }

                // Unforced here, so the action has to be usable right now, not merely owned by the
                // enemy.
                if (checkAction(td, false) == false) {
                    continue;
                }

                // Unforced, so a failed target selection rejects the entry instead of picking a
                // random target.
                if (checkSituation(td, false, deck, enemyArray, turn, hateArray, oneMore) == false) {
                    continue;
                }

                // Fills the queue from this entry: its whole group, or the entry with its repeats
                // and chain links.
                decideThinkAction(td);

                // Takes the first queued entry as m_CurrentData. For a group this is the group
                // list's first entry, which may differ from td.
                decideAction();

                // Checked again, forced, for m_CurrentData. This rebuilds m_TargetList for the
                // entry that will really act, reusing the action candidate left by checkAction.
                if (checkSituation(m_CurrentData, true, deck, enemyArray, turn, hateArray, oneMore)) {
                    decideActionAllCondition();
                    return true;
                }
            }

            // The last resort when neither the queue nor the scan produced a decision.
            if (tryPhysicalAttack(deck)) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// With all false it clears only per-call results. With all true it also restores
        /// m_ActCycle and, when a chain was running, discards the rest of the queue. Use counts and
        /// the parked m_TmpList are never touched here.
        /// </summary>
        public void clearAction(bool all = false) {
            m_CurrentData = null;
            m_EnemyAction = eEnemyAction.None;
            m_TargetIndex = -1;
            m_GroupList.Clear();
            m_EnemyActionList.Clear();
            m_TargetList.Clear();

            // The queue is emptied only while m_Chain is set, so a turn-triggered queue that is
            // not chaining survives a full clear.
            if (all) {
                m_ActCycle = m_Enemy.ActCycle;
                if (m_Chain) {
                    m_Chain = false;
                    m_List.Clear();
                }
            }
        }

        /// <summary>
        /// Clears everything clearAction(true) covers. thinkAction uses it before scanning, and
        /// other callers can use it to break off a chain.
        /// </summary>
        public void clearActionAll() {
            clearAction(true);
        }

        /// <summary>
        /// Pops the front of the queue into m_CurrentData and works out whether a chain continues.
        /// On the first action of a turn it also recomputes m_ActCycle. An empty queue leaves
        /// everything unchanged.
        /// </summary>
        private void decideAction(bool firstAction = false) {
            if (m_List.Count <= 0) {
                return;
            }

            m_CurrentData = (cEnemyThinkData)m_List[0];
            m_List.RemoveAt(0);

            // The popped entry chains when it links to another entry or repeats.
            if (m_CurrentData.ChainAction > 0 || m_CurrentData.Repeat > 1) {
                m_Chain = true;
            } else {
                m_Chain = false;
            }

            // With nothing left to run, there is no chain to continue whatever the entry says.
            if (m_List.Count <= 0) {
                m_Chain = false;
            }

            // Counts this action plus each following queued entry that itself chains or repeats,
            // stopping at the first that does not. Example: the queue is A(chain), B(chain),
            // C(Repeat 2), D(plain). Popping A leaves B, C, D, so the count goes 1, then 2 for B,
            // 3 for C, and stops at D, giving 3.
            if (firstAction) {
                m_ActCycle = 1;
                if (m_Chain) {
                    foreach (cEnemyThinkData td in m_List) {
                        if (td.ChainAction > 0 || td.Repeat > 1) {
                            m_ActCycle++;
                        } else {
                            break;
                        }
                    }
                }
                // The enemy's own ActCycle acts as a floor, so a short chain never lowers it.
                if (m_ActCycle < m_Enemy.ActCycle) {
                    m_ActCycle = m_Enemy.ActCycle;
                }
            }

            Debug.LogInfo(eTTY.Battle, string.Format("decideAction():{0},Remain:{1},Chain:{2},ActCycle:{3}", m_CurrentData.No, m_List.Count, m_Chain, m_ActCycle));
        }

        /// <summary>
        /// Builds the queue for a newly chosen entry. In the non-group case, ActCycle is raised to
        /// the queue length when a chain results.
        /// </summary>
        private void decideThinkAction(cEnemyThinkData thinkData) {
            // The group branch replaces the queue outright and leaves m_Chain as it was.
            // decideAction then sets m_Chain from the entry it pops.
            if (thinkData.Group > 0) {
                m_List = m_Data.getGroupList(thinkData.Group);
            } else {
                // Appended, so anything already in the queue runs before this entry.
                m_List.Add(thinkData);
                cEnemyThinkData td = thinkData;
                // Repeat counts the total runs. A Repeat of 3 adds two more copies, giving three
                // queued entries.
                if (td.Repeat > 1) {
                    m_Chain = true;

                    for (int i = 0; i < td.Repeat - 1; i++) {
                        m_List.Add(td);
                    }
                }
                // Follows ChainAction links until an entry with no chain. A chain that links back
                // on itself stops at the first entry already visited.
                ArrayList visited = new ArrayList();
                // The starting entry is marked first, so a link back to it stops the walk. Its
                // repeat copies are queued by this point.
                visited.Add(td);
                while (td.ChainAction > 0) {
                    cEnemyThinkData ctd = m_Data.getByChainNo(td.ChainAction);
                    if (visited.Contains(ctd)) {
                        break;
                    }
                    visited.Add(ctd);
                    m_List.Add(ctd);
                    m_Chain = true;
                    td = ctd;
                    if (td.Repeat > 1) {
                        for (int i = 0; i < td.Repeat - 1; i++) {
                            m_List.Add(td);
                        }
                    }
                }
            }
            // Example: A has Repeat 2 and chains to B, which has Repeat 1 and no link. The queue
            // becomes A, A, B, so m_ActCycle rises to 3 if it was lower.
            if (m_Chain && m_ActCycle < m_List.Count) {
                m_ActCycle = m_List.Count;
            }
        }

        /// <summary>
        /// Commits the decision from the single remaining action and target candidates. It relies
        /// on checkAction and checkSituation having left at least one element in each list.
        /// </summary>
        private void decideActionAllCondition() {
            m_EnemyAction = (eEnemyAction)m_EnemyActionList[0];
            m_TargetIndex = (int)m_TargetList[0];
            // All-target entries still pick a single index during selection. It is replaced by -1
            // here, so readers treat -1 as hitting everyone.
            if (m_CurrentData.Target == eEnemyThinkTarget.SamuraiAll || m_CurrentData.Target == eEnemyThinkTarget.EnemyAll) {
                m_TargetIndex = -1;
            }
            // Counted only for decisions made through think entries. The fallback physical attack
            // does not count.
            incrementUseCount();
        }

        /// <summary>
        /// Indexes by the entry's No. The Number limit in thinkAction reads m_UseCountList[i] by
        /// list position, so the two agree when an entry's No equals its position.
        /// </summary>
        private void incrementUseCount() {
            m_UseCountList[m_CurrentData.No]++;
        }

        /// <summary>
        /// Builds the candidate action list for one entry and reduces it to one randomly chosen
        /// action. It returns false when none remains. force skips the usability tests but not
        /// ownership or the existence of action data.
        /// </summary>
        private bool checkAction(cEnemyThinkData thinkData, bool force = false) {
            if (thinkData == null) {
                return false;
            }

            // Cleared after the null test, so a null entry leaves the previous candidates in
            // place.
            m_EnemyActionList.Clear();
            // A fixed ActionID must belong to the enemy. The Action category below can add further
            // candidates alongside it.
            if (thinkData.ActionID != eEnemyAction.None) {
                Debug.Log(eTTY.Battle, string.Format("checkAction({0}):{1}",
                                                     thinkData.No, thinkData.ActionID));
                if (!m_Enemy.checkEnemyAction(thinkData.ActionID)) {
                    return false;
                }
                Debug.Log(eTTY.Battle, string.Format("checkAction:checkEnemyAction"));

                // IsUsable is asked only when not forced. Queued steps of a chain therefore ignore
                // it.
                if (!force && !m_Enemy.IsUsable(thinkData.ActionID)) {
                    return false;
                }
                Debug.Log(eTTY.Battle, string.Format("checkAction:IsUsable"));

                m_EnemyActionList.Add(thinkData.ActionID);
            }

            // Each category adds every matching action the enemy has. If a category finds none,
            // the whole entry fails even when a fixed ActionID was already added. A category value
            // not listed here adds nothing.
            switch (thinkData.Action) {
                case eEnemyThinkAction.Physical:
                    if (!checkActionPhysical(force)) {
                        return false;
                    }
                    break;
                case eEnemyThinkAction.PhysicalHPCost:
                    if (!checkActionPhysicalHPCost(force)) {
                        return false;
                    }
                    break;
                case eEnemyThinkAction.TypicalAttack:
                    if (!checkActionTypicalAttack(force)) {
                        return false;
                    }
                    break;
                case eEnemyThinkAction.TypicalHeal:
                    if (!checkActionTypicalHeal(force)) {
                        return false;
                    }
                    break;
                case eEnemyThinkAction.Magic:
                    if (!checkActionMagic(force)) {
                        return false;
                    }
                    break;
                case eEnemyThinkAction.HealHP:
                    if (!checkActionHealHP(force)) {
                        return false;
                    }
                    break;
                case eEnemyThinkAction.HealCP:
                    if (!checkActionHealCP(force)) {
                        return false;
                    }
                    break;
                case eEnemyThinkAction.ClearNegativeStatus:
                    if (!checkActionClearNegativeStatus(force)) {
                        return false;
                    }
                    break;
                case eEnemyThinkAction.ClearNegativeParameter:
                    if (!checkActionClearNegativeParameter(force)) {
                        return false;
                    }
                    break;
                case eEnemyThinkAction.ClearNegative:
                    if (!checkActionClearNegative(force)) {
                        return false;
                    }
                    break;
                case eEnemyThinkAction.BuffStatus:
                    if (!checkActionBuffStatus(force)) {
                        return false;
                    }
                    break;
                case eEnemyThinkAction.BuffParameter:
                    if (!checkActionBuffParameter(force)) {
                        return false;
                    }
                    break;
                case eEnemyThinkAction.Buff:
                    if (!checkActionBuff(force)) {
                        return false;
                    }
                    break;
                case eEnemyThinkAction.DebuffStatus:
                    if (!checkActionDebuffStatus(force)) {
                        return false;
                    }
                    break;
                case eEnemyThinkAction.DebuffParameter:
                    if (!checkActionDebuffParameter(force)) {
                        return false;
                    }
                    break;
                case eEnemyThinkAction.Debuff:
                    if (!checkActionDebuff(force)) {
                        return false;
                    }
                    break;
                case eEnemyThinkAction.Special:
                    if (!checkActionSpecial(force)) {
                        return false;
                    }
                    break;
                case eEnemyThinkAction.Guard:
                    if (!checkActionGuard()) {
                        return false;
                    }
                    break;
            }
            // An entry with neither a fixed ActionID nor a matching category action has nothing to
            // perform.
            if (m_EnemyActionList.Count == 0) {
                return false;
            }


            // Removes candidates with no action data, or whose range does not fit the entry's
            // Target. The index advances only when a candidate stays, because RemoveAt shifts the
            // later ones down.
            int index = 0;
            while (m_EnemyActionList.Count > 0 && m_EnemyActionList.Count > index) {
                cEnemyActionData ad = ParamManager.getEnemyActionData((eEnemyAction)m_EnemyActionList[index]);
                if (ad == null) {
                    m_EnemyActionList.RemoveAt(index);
                    continue;
                }
                if (!checkTargetRange(thinkData.Target, ad.Range)) {
                    m_EnemyActionList.RemoveAt(index);
                    continue;
                }

                index++;
            }

            if (m_EnemyActionList.Count == 0) {
                return false;
            }

            // Removing random candidates until one is left makes each remaining element equally
            // likely to survive. A duplicate weighs double: if the fixed ActionID was also found
            // by its category, next to one other candidate, it survives with probability 2/3.
            while (m_EnemyActionList.Count > 1) {
                int r = Random.Range(0, m_EnemyActionList.Count);
                m_EnemyActionList.RemoveAt(r);
            }

            return true;
        }

        /// <summary>
        /// Matches the entry's target kind to an action's range. Samurai targets need the Enemy
        /// ranges, enemy targets need the Party ranges, and Myself accepts Myself or PartySingle.
        /// Any other target kind matches nothing.
        /// </summary>
        private bool checkTargetRange(eEnemyThinkTarget t, eAttackRange r) {
            switch (t) {
                case eEnemyThinkTarget.SamuraiSingle:
                    if (r == eAttackRange.EnemySingle) {
                        return true;
                    }
                    break;
                case eEnemyThinkTarget.SamuraiAll:
                    if (r == eAttackRange.EnemyAll) {
                        return true;
                    }
                    break;
                case eEnemyThinkTarget.EnemySingle:
                    if (r == eAttackRange.PartySingle) {
                        return true;
                    }
                    break;
                case eEnemyThinkTarget.EnemyAll:
                    if (r == eAttackRange.PartyAll) {
                        return true;
                    }
                    break;
                case eEnemyThinkTarget.Myself:
                    if (r == eAttackRange.Myself || r == eAttackRange.PartySingle) {
                        return true;
                    }
                    break;
            }
            return false;
        }

        /// <summary>
        /// Adds the enemy's single physical attack action. Unless forced, that action must be
        /// usable right now. It fails when the enemy has none.
        /// </summary>
        private bool checkActionPhysical(bool force) {
            eEnemyAction physical = eEnemyAction.None;
            physical = m_Enemy.getEnemyActionPhysicalAttack();
            if (physical != eEnemyAction.None) {
                if (!force && !m_Enemy.IsUsable(physical)) {
                    return false;
                }
                m_EnemyActionList.Add(physical);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Scans each of the enemy's action slots. Empty slots and actions without data are
        /// skipped, as are actions outside the category and, unless forced, unusable ones. Every
        /// match is added, so the result can hold several candidates.
        /// </summary>
        private bool checkActionPhysicalHPCost(bool force) {
            bool finded = false;
            for (int i = 0; i < cEnemyData.EnemyActionMax; i++) {
                eEnemyAction ea = eEnemyAction.None;
                ea = m_Enemy.getEnemyAction(i);
                if (ea == eEnemyAction.None) {
                    continue;
                }
                cEnemyActionData ad = ParamManager.getEnemyActionData(ea);
                if (ad == null) {
                    continue;
                }
                if (!ad.isPhysicalHPCost) {
                    continue;
                }
                if (!force && !m_Enemy.IsUsable(ad)) {
                    continue;
                }
                m_EnemyActionList.Add(ea);
                finded = true;
            }
            return finded;
        }

        /// <summary>
        /// Same slot scan, keeping actions flagged isTypicalAttack. All matches are added for the
        /// later random pick.
        /// </summary>
        private bool checkActionTypicalAttack(bool force) {
            bool finded = false;
            for (int i = 0; i < cEnemyData.EnemyActionMax; i++) {
                eEnemyAction ea = eEnemyAction.None;
                ea = m_Enemy.getEnemyAction(i);
                if (ea == eEnemyAction.None) {
                    continue;
                }
                cEnemyActionData ad = ParamManager.getEnemyActionData(ea);
                if (ad == null) {
                    continue;
                }
                if (!ad.isTypicalAttack) {
                    continue;
                }
                if (!force && !m_Enemy.IsUsable(ad)) {
                    continue;
                }
                m_EnemyActionList.Add(ea);
                finded = true;
            }
            return finded;
        }

        private bool checkActionTypicalHeal(bool force) {
            return false;
        }

        /// <summary>
        /// Same slot scan for actions flagged isMagicAttack. Returns false if no slot qualifies.
        /// </summary>
        private bool checkActionMagic(bool force) {
            bool finded = false;
            for (int i = 0; i < cEnemyData.EnemyActionMax; i++) {
                eEnemyAction ea = eEnemyAction.None;
                ea = m_Enemy.getEnemyAction(i);
                if (ea == eEnemyAction.None) {
                    continue;
                }
                cEnemyActionData ad = ParamManager.getEnemyActionData(ea);
                if (ad == null) {
                    continue;
                }
                if (!ad.isMagicAttack) {
                    continue;
                }
                if (!force && !m_Enemy.IsUsable(ad)) {
                    continue;
                }
                m_EnemyActionList.Add(ea);
                finded = true;
            }
            return finded;
        }

        /// <summary>
        /// Same slot scan for actions flagged isHealHP. Unless forced, only usable ones are kept.
        /// </summary>
        private bool checkActionHealHP(bool force) {
            bool finded = false;
            for (int i = 0; i < cEnemyData.EnemyActionMax; i++) {
                eEnemyAction ea = eEnemyAction.None;
                ea = m_Enemy.getEnemyAction(i);
                if (ea == eEnemyAction.None) {
                    continue;
                }
                cEnemyActionData ad = ParamManager.getEnemyActionData(ea);
                if (ad == null) {
                    continue;
                }
                if (!ad.isHealHP) {
                    continue;
                }
                if (!force && !m_Enemy.IsUsable(ad)) {
                    continue;
                }
                m_EnemyActionList.Add(ea);
                finded = true;
            }
            return finded;
        }

        private bool checkActionHealCP(bool force) {
            return false;
        }

        /// <summary>
        /// Same slot scan for actions flagged isClearNegativeStatus.
        /// </summary>
        private bool checkActionClearNegativeStatus(bool force) {
            bool finded = false;
            for (int i = 0; i < cEnemyData.EnemyActionMax; i++) {
                eEnemyAction ea = eEnemyAction.None;
                ea = m_Enemy.getEnemyAction(i);
                if (ea == eEnemyAction.None) {
                    continue;
                }
                cEnemyActionData ad = ParamManager.getEnemyActionData(ea);
                if (ad == null) {
                    continue;
                }
                if (!ad.isClearNegativeStatus) {
                    continue;
                }
                if (!force && !m_Enemy.IsUsable(ad)) {
                    continue;
                }
                m_EnemyActionList.Add(ea);
                finded = true;
            }
            return finded;
        }

        /// <summary>
        /// Same slot scan for actions flagged isClearNegativeParameter.
        /// </summary>
        private bool checkActionClearNegativeParameter(bool force) {
            bool finded = false;
            for (int i = 0; i < cEnemyData.EnemyActionMax; i++) {
                eEnemyAction ea = eEnemyAction.None;
                ea = m_Enemy.getEnemyAction(i);
                if (ea == eEnemyAction.None) {
                    continue;
                }
                cEnemyActionData ad = ParamManager.getEnemyActionData(ea);
                if (ad == null) {
                    continue;
                }
                if (!ad.isClearNegativeParameter) {
                    continue;
                }
                if (!force && !m_Enemy.IsUsable(ad)) {
                    continue;
                }
                m_EnemyActionList.Add(ea);
                finded = true;
            }
            return finded;
        }

        /// <summary>
        /// Same slot scan using isClearNegativeAll, not the status or parameter flags.
        /// </summary>
        private bool checkActionClearNegative(bool force) {
            bool finded = false;
            for (int i = 0; i < cEnemyData.EnemyActionMax; i++) {
                eEnemyAction ea = eEnemyAction.None;
                ea = m_Enemy.getEnemyAction(i);
                if (ea == eEnemyAction.None) {
                    continue;
                }
                cEnemyActionData ad = ParamManager.getEnemyActionData(ea);
                if (ad == null) {
                    continue;
                }
                if (!ad.isClearNegativeAll) {
                    continue;
                }
                if (!force && !m_Enemy.IsUsable(ad)) {
                    continue;
                }
                m_EnemyActionList.Add(ea);
                finded = true;
            }
            return finded;
        }

        /// <summary>
        /// Same slot scan for actions flagged isBuffStatus.
        /// </summary>
        private bool checkActionBuffStatus(bool force) {
            bool finded = false;
            for (int i = 0; i < cEnemyData.EnemyActionMax; i++) {
                eEnemyAction ea = eEnemyAction.None;
                ea = m_Enemy.getEnemyAction(i);
                if (ea == eEnemyAction.None) {
                    continue;
                }
                cEnemyActionData ad =ParamManager.getEnemyActionData(ea);
                if (ad == null) {
                    continue;
                }
                if (!ad.isBuffStatus) {
                    continue;
                }
                if (!force && !m_Enemy.IsUsable(ad)) {
                    continue;
                }
                m_EnemyActionList.Add(ea);
                finded = true;
            }
            return finded;
        }

        /// <summary>
        /// Same slot scan for actions flagged isBuffParameter.
        /// </summary>
        private bool checkActionBuffParameter(bool force) {
            bool finded = false;
            for (int i = 0; i < cEnemyData.EnemyActionMax; i++) {
                eEnemyAction ea = eEnemyAction.None;
                ea = m_Enemy.getEnemyAction(i);
                if (ea == eEnemyAction.None) {
                    continue;
                }
                cEnemyActionData ad = ParamManager.getEnemyActionData(ea);
                if (ad == null) {
                    continue;
                }
                if (!ad.isBuffParameter) {
                    continue;
                }
                if (!force && !m_Enemy.IsUsable(ad)) {
                    continue;
                }
                m_EnemyActionList.Add(ea);
                finded = true;
            }
            return finded;
        }

        /// <summary>
        /// Same slot scan using isBuffAll.
        /// </summary>
        private bool checkActionBuff(bool force) {
            bool finded = false;
            for (int i = 0; i < cEnemyData.EnemyActionMax; i++) {
                eEnemyAction ea = eEnemyAction.None;
                ea = m_Enemy.getEnemyAction(i);
                if (ea == eEnemyAction.None) {
                    continue;
                }
                cEnemyActionData ad = ParamManager.getEnemyActionData(ea);
                if (ad == null) {
                    continue;
                }
                if (!ad.isBuffAll) {
                    continue;
                }
                if (!force && !m_Enemy.IsUsable(ad)) {
                    continue;
                }
                m_EnemyActionList.Add(ea);
                finded = true;
            }
            return finded;
        }

        /// <summary>
        /// Same slot scan for actions flagged isDebuffStatus.
        /// </summary>
        private bool checkActionDebuffStatus(bool force) {
            bool finded = false;
            for (int i = 0; i < cEnemyData.EnemyActionMax; i++) {
                eEnemyAction ea = eEnemyAction.None;
                ea = m_Enemy.getEnemyAction(i);
                if (ea == eEnemyAction.None) {
                    continue;
                }
                cEnemyActionData ad = ParamManager.getEnemyActionData(ea);
                if (ad == null) {
                    continue;
                }
                if (!ad.isDebuffStatus) {
                    continue;
                }
                if (!force && !m_Enemy.IsUsable(ad)) {
                    continue;
                }
                m_EnemyActionList.Add(ea);
                finded = true;
            }
            return finded;
        }

        /// <summary>
        /// Same slot scan for actions flagged isDebuffParameter.
        /// </summary>
        private bool checkActionDebuffParameter(bool force) {
            bool finded = false;
            for (int i = 0; i < cEnemyData.EnemyActionMax; i++) {
                eEnemyAction ea = eEnemyAction.None;
                ea = m_Enemy.getEnemyAction(i);
                if (ea == eEnemyAction.None) {
                    continue;
                }
                cEnemyActionData ad = ParamManager.getEnemyActionData(ea);
                if (ad == null) {
                    continue;
                }
                if (!ad.isDebuffParameter) {
                    continue;
                }
                if (!force && !m_Enemy.IsUsable(ad)) {
                    continue;
                }
                m_EnemyActionList.Add(ea);
                finded = true;
            }
            return finded;
        }

        /// <summary>
        /// Same slot scan using isDebuffAll.
        /// </summary>
        private bool checkActionDebuff(bool force) {
            bool finded = false;
            for (int i = 0; i < cEnemyData.EnemyActionMax; i++) {
                eEnemyAction ea = eEnemyAction.None;
                ea = m_Enemy.getEnemyAction(i);
                if (ea == eEnemyAction.None) {
                    continue;
                }
                cEnemyActionData ad = ParamManager.getEnemyActionData(ea);
                if (ad == null) {
                    continue;
                }
                if (!ad.isDebuffAll) {
                    continue;
                }
                if (!force && !m_Enemy.IsUsable(ad)) {
                    continue;
                }
                m_EnemyActionList.Add(ea);
                finded = true;
            }
            return finded;
        }

        /// <summary>
        /// Same slot scan for actions flagged isSpecial.
        /// </summary>
        private bool checkActionSpecial(bool force) {
            bool finded = false;
            for (int i = 0; i < cEnemyData.EnemyActionMax; i++) {
                eEnemyAction ea = eEnemyAction.None;
                ea = m_Enemy.getEnemyAction(i);
                if (ea == eEnemyAction.None) {
                    continue;
                }
                cEnemyActionData ad = ParamManager.getEnemyActionData(ea);
                if (ad == null) {
                    continue;
                }
                if (!ad.isSpecial) {
                    continue;
                }
                if (!force && !m_Enemy.IsUsable(ad)) {
                    continue;
                }
                m_EnemyActionList.Add(ea);
                finded = true;
            }
            return finded;
        }

        /// <summary>
        /// Adds the enemy's guard action if it has one. There is no force parameter, so usability
        /// is never checked here.
        /// </summary>
        private bool checkActionGuard() {
            eEnemyAction guard = eEnemyAction.None;
            guard = m_Enemy.getEnemyActionGuard();
            if (guard != eEnemyAction.None) {
                m_EnemyActionList.Add(guard);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Tests an entry's conditions and then selects targets into m_TargetList. The target step
        /// reads m_EnemyActionList[0], so checkAction must have succeeded first. force replaces a
        /// failed target selection with a random living target. It does not get around the earlier
        /// condition checks.
        /// </summary>
        private bool checkSituation(cEnemyThinkData thinkData, bool force, cDeck deck, cEnemy[] enemyArray, int turn, int[] hateArray, bool oneMore) {
            // The condition checks run in a fixed order and the first failure returns false,
            // before m_TargetList is touched.
            if (thinkData.checkTurn(turn) == false) {
                return false;
            }

            if (thinkData.checkActor(m_Enemy) == false) {
                return false;
            }

            if (thinkData.checkDeck(deck) == false) {
                return false;
            }

            if (thinkData.checkEnemyArray(enemyArray) == false) {
                return false;
            }

            if (!checkSpecialSituation(thinkData.SpecialSituation, oneMore)) {
                return false;
            }

            // Cleared here so that candidates left from a previous entry cannot leak into this
            // selection.
            m_TargetList.Clear();
            switch (thinkData.Target) {
                case eEnemyThinkTarget.SamuraiSingle:
                case eEnemyThinkTarget.SamuraiAll:
                    // Single and All targets share the same weighted pick. For All, the chosen
                    // index is later replaced by -1.
                    if (checkSituationSamuraiSingle(thinkData, deck, hateArray) == false) {
                        if (force) {
                            randomTargetSamurai(deck);
                        } else {
                            return false;
                        }
                    }
                    break;
                case eEnemyThinkTarget.EnemySingle:
                case eEnemyThinkTarget.EnemyAll:
                    if (checkSituationEnemySingle(thinkData, enemyArray) == false) {
                        if (force) {
                            randomTargetEnemy(enemyArray);
                        } else {
                            return false;
                        }
                    }
                    break;
                // Targets this enemy's own index, found by reference in enemyArray. If it is not
                // in the array, the list stays empty.
                case eEnemyThinkTarget.Myself:
                    for (int i = 0; i < enemyArray.Length; i++) {
                        if (enemyArray[i] == m_Enemy) {
                            m_TargetList.Add(i);
                            break;
                        }
                    }
                    break;
            }

            return true;
        }

        /// <summary>
        /// Only OneMore adds a requirement, namely that the caller passed oneMore as true. Every
        /// other value passes.
        /// </summary>
        private bool checkSpecialSituation(eEnemyThinkSpecialSituation specialSituation, bool oneMore) {
            switch (specialSituation) {
                case eEnemyThinkSpecialSituation.OneMore:
                    if (!oneMore) {
                        return false;
                    }
                    break;
            }

            return true;
        }

        /// <summary>
        /// Weighted target choice among the regular deck slots. Each living samurai starts from the
        /// entry's checkSamurai score, where -1 excludes it. It then gains one point for matching
        /// TargetStatus, one for the highest hate, one for the highest chosen stat and one for the
        /// lowest. The highest weight above zero wins, and ties are broken at random.
        /// </summary>
        private bool checkSituationSamuraiSingle(cEnemyThinkData thinkData, cDeck deck, int[] hateArray) {
            int[] weightArray = new int[cDeck.RegularMax];

            for (int i = 0; i < cDeck.RegularMax; i++) {
                cSamurai s = deck.getSamurai(i);
                if (s == null) {
                    continue;
                }
                if (s.IsDead) {
                    continue;
                }

                // A base of -1 excludes the samurai. Empty and dead slots keep weight 0, and the
                // final pass ignores both.
                weightArray[i] = thinkData.checkSamurai(s);
                if (weightArray[i] == -1) {
                    continue;
                }

                // Listed even when its base is 0. A samurai that stays at 0 after the bonuses is
                // still dropped at the end.
                m_TargetList.Add(i);

                // Looked up for the WeakElement test, using the candidate action that checkAction
                // left.
                cEnemyActionData ad = ParamManager.getEnemyActionData((eEnemyAction)m_EnemyActionList[0]);
                switch (thinkData.TargetStatus) {
                    case eEnemyThinkTargetStatus.Normal:
                        if (!s.Down && !s.Stun) {
                            weightArray[i]++;
                        }
                        break;
                    case eEnemyThinkTargetStatus.Down:
                        if (s.Down && !s.Stun) {
                            weightArray[i]++;
                        }
                        break;
                    case eEnemyThinkTargetStatus.Stun:
                        if (s.Stun) {
                            weightArray[i]++;
                        }
                        break;
                    case eEnemyThinkTargetStatus.WeakElement:
                        if (s.checkWeakResistance(ad, m_Enemy)) {
                            weightArray[i]++;
                        }
                        break;
                    case eEnemyThinkTargetStatus.Leader:
                        if (s == deck.getLeaderSamurai()) {
                            weightArray[i]++;
                        }
                        break;
                    case eEnemyThinkTargetStatus.BuffParameter:
                        if (s.checkBattleStatusPositiveParameterWithoutSkill()) {
                            weightArray[i]++;
                        }
                        break;
                    case eEnemyThinkTargetStatus.DebuffParameter:
                        if (s.checkBattleStatusNegativeParameterWithoutSkill()) {
                            weightArray[i]++;
                        }
                        break;
                    case eEnemyThinkTargetStatus.BuffStatus:
                        if (s.checkBattleStatusPositiveStatusWithoutSkill()) {
                            weightArray[i]++;
                        }
                        break;
                    case eEnemyThinkTargetStatus.DebuffStatus:
                        if (s.checkBattleStatusNegativeStatusWithoutSkill()) {
                            weightArray[i]++;
                        }
                        break;
                }
            }
            // No samurai passed the entry's own filter.
            if (m_TargetList.Count <= 0) {
                return false;
            }

            // HighestHate is scored here rather than in the switch because it compares candidates
            // with one another. The comparison is strict, so on a tie the earliest slot gets the
            // point.
            if (thinkData.TargetStatus == eEnemyThinkTargetStatus.HighestHate) {
                int h = -1;
                int hi = -1;
                for (int i = 0; i < m_TargetList.Count; i++) {
                    int t = (int)m_TargetList[i];
                    int hate = hateArray[t];
                    if (h == -1 || h < hate) {
                        h = hate;
                        hi = t;
                    }
                }
                weightArray[hi]++;
            }

            // One point goes to the candidate with the highest value of the chosen stat, and the
            // earliest slot wins ties. An unlisted stat kind rejects the whole selection.
            if (thinkData.TargetStrengths != eEnemyThinkTargetStrengths.None) {
                int s = -1;
                int si = -1;
                for (int i = 0; i < m_TargetList.Count; i++) {
                    int t = (int)m_TargetList[i];
                    cSamurai sa = deck.getSamurai(t);
                    if (sa == null) {
                        continue;
                    }
                    if (sa.IsDead) {
                        continue;
                    }

                    int stat = -1;
                    switch (thinkData.TargetStrengths) {
                        case eEnemyThinkTargetStrengths.HP:
                            stat = sa.HP;
                            break;
                        case eEnemyThinkTargetStrengths.CP:
                            stat = sa.MP;
                            break;
                        case eEnemyThinkTargetStrengths.Atk:
                            stat = sa.Atk;
                            break;
                        case eEnemyThinkTargetStrengths.Def:
                            stat = sa.Def;
                            break;
                        case eEnemyThinkTargetStrengths.MAtk:
                            stat = sa.MAtk;
                            break;
                        case eEnemyThinkTargetStrengths.MDef:
                            stat = sa.MDef;
                            break;
                        case eEnemyThinkTargetStrengths.Agi:
                            stat = sa.Agi;
                            break;
                        case eEnemyThinkTargetStrengths.Luck:
                            stat = sa.Luck;
                            break;
                        case eEnemyThinkTargetStrengths.Care:
                            stat = sa.Care;
                            break;
                        case eEnemyThinkTargetStrengths.Sp_Atk:
                            stat = sa.Sp_Atk;
                            break;
                        case eEnemyThinkTargetStrengths.Sp_Def:
                            stat = sa.Sp_Def;
                            break;
                        default:
                            return false;
                    }
                    if (s == -1 || s < stat) {
                        s = stat;
                        si = t;
                    }
                }
                weightArray[si]++;
            }

            // Mirror of the strengths pass: one point goes to the lowest value of the chosen stat.
            if (thinkData.TargetWeakness != eEnemyThinkTargetWeakness.None) {
                int s = -1;
                int si = -1;
                for (int i = 0; i < m_TargetList.Count; i++) {
                    int t = (int)m_TargetList[i];
                    cSamurai sa = deck.getSamurai(t);
                    if (sa == null) {
                        continue;
                    }
                    if (sa.IsDead) {
                        continue;
                    }

                    int stat = -1;
                    switch (thinkData.TargetWeakness) {
                        case eEnemyThinkTargetWeakness.HP:
                            stat = sa.HP;
                            break;
                        case eEnemyThinkTargetWeakness.CP:
                            stat = sa.MP;
                            break;
                        case eEnemyThinkTargetWeakness.Atk:
                            stat = sa.Atk;
                            break;
                        case eEnemyThinkTargetWeakness.Def:
                            stat = sa.Def;
                            break;
                        case eEnemyThinkTargetWeakness.MAtk:
                            stat = sa.MAtk;
                            break;
                        case eEnemyThinkTargetWeakness.MDef:
                            stat = sa.MDef;
                            break;
                        case eEnemyThinkTargetWeakness.Agi:
                            stat = sa.Agi;
                            break;
                        case eEnemyThinkTargetWeakness.Luck:
                            stat = sa.Luck;
                            break;
                        case eEnemyThinkTargetWeakness.Care:
                            stat = sa.Care;
                            break;
                        case eEnemyThinkTargetWeakness.Sp_Atk:
                            stat = sa.Sp_Atk;
                            break;
                        case eEnemyThinkTargetWeakness.Sp_Def:
                            stat = sa.Sp_Def;
                            break;
                        default:
                            return false;
                    }
                    if (s == -1 || s > stat) {
                        s = stat;
                        si = t;
                    }
                }
                weightArray[si]++;
            }

            // Example: three samurai with base 1 and TargetStatus Down, where slot 1 is down, give
            // weights 1, 2, 1. TargetWeakness HP with slot 2 the lowest gives 1, 2, 2. Slots 1 and
            // 2 tie at 2 and one is picked at random.
            int max = -1;
            m_TargetList.Clear();
            for (int i = 0; i < cDeck.RegularMax; i++) {
                if (weightArray[i] <= 0) {
                    continue;
                }
                if (max == -1 || max < weightArray[i]) {
                    m_TargetList.Clear();
                    m_TargetList.Add(i);
                    max = weightArray[i];
                } else if (max == weightArray[i]) {
                    m_TargetList.Add(i);
                }
            }

            if (m_TargetList.Count == 0) {
                return false;
            }

            // Random removal down to one leaves each tied slot equally likely.
            if (m_TargetList.Count > 1) {
                while (m_TargetList.Count > 1) {
                    int r = Random.Range(0, m_TargetList.Count);
                    m_TargetList.RemoveAt(r);
                }
            }

            return true;
        }

        /// <summary>
        /// The enemy-side counterpart of checkSituationSamuraiSingle, indexed by enemyArray
        /// position. Leader means a boss here, CP reads the enemy's CP, and HighestHate gives no
        /// bonus.
        /// </summary>
        private bool checkSituationEnemySingle(cEnemyThinkData thinkData, cEnemy[] enemyArray) {
            int[] weightArray = new int[enemyArray.Length];

            for (int i = 0; i < enemyArray.Length; i++) {
                cEnemy e = enemyArray[i];
                if (e == null) {
                    continue;
                }
                if (e.IsDead) {
                    continue;
                }

                // A score of -1 from checkEnemy excludes this enemy, just as checkSamurai does for
                // samurai.
                weightArray[i] = thinkData.checkEnemy(e);
                if (weightArray[i] == -1) {
                    continue;
                }

                m_TargetList.Add(i);

                cEnemyActionData ad = ParamManager.getEnemyActionData((eEnemyAction)m_EnemyActionList[0]);
                switch (thinkData.TargetStatus) {
                    case eEnemyThinkTargetStatus.Normal:
                        if (!e.Down && !e.Stun) {
                            weightArray[i]++;
                        }
                        break;
                    case eEnemyThinkTargetStatus.Down:
                        if (e.Down && !e.Stun) {
                            weightArray[i]++;
                        }
                        break;
                    case eEnemyThinkTargetStatus.Stun:
                        if (e.Stun) {
                            weightArray[i]++;
                        }
                        break;
                    case eEnemyThinkTargetStatus.WeakElement:
                        if (e.checkWeakResistance(ad, m_Enemy)) {
                            weightArray[i]++;
                        }
                        break;
                    case eEnemyThinkTargetStatus.Leader:
                        // On the enemy side, Leader gives its point to any boss, so several bosses
                        // can each gain it.
                        if (e.IsBoss()) {
                            weightArray[i]++;
                        }
                        break;
                    case eEnemyThinkTargetStatus.BuffParameter:
                        if (e.checkBattleStatusPositiveParameterWithoutSkill()) {
                            weightArray[i]++;
                        }
                        break;
                    case eEnemyThinkTargetStatus.DebuffParameter:
                        if (e.checkBattleStatusNegativeParameterWithoutSkill()) {
                            weightArray[i]++;
                        }
                        break;
                    case eEnemyThinkTargetStatus.BuffStatus:
                        if (e.checkBattleStatusPositiveStatusWithoutSkill()) {
                            weightArray[i]++;
                        }
                        break;
                    case eEnemyThinkTargetStatus.DebuffStatus:
                        if (e.checkBattleStatusNegativeStatusWithoutSkill()) {
                            weightArray[i]++;
                        }
                        break;
                }
            }
            if (m_TargetList.Count <= 0) {
                return false;
            }

            // One point goes to the strongest candidate in the chosen stat, and the earliest index
            // wins ties.
            if (thinkData.TargetStrengths != eEnemyThinkTargetStrengths.None) {
                int s = -1;
                int si = -1;
                for (int i = 0; i < m_TargetList.Count; i++) {
                    int t = (int)m_TargetList[i];
                    cEnemy e = enemyArray[t];
                    if (e == null) {
                        continue;
                    }
                    if (e.IsDead) {
                        continue;
                    }

                    int stat = -1;
                    switch (thinkData.TargetStrengths) {
                        case eEnemyThinkTargetStrengths.HP:
                            stat = e.HP;
                            break;
                        // Enemies expose CP directly, where samurai use MP for the same kind.
                        case eEnemyThinkTargetStrengths.CP:
                            stat = e.CP;
                            break;
                        case eEnemyThinkTargetStrengths.Atk:
                            stat = e.Atk;
                            break;
                        case eEnemyThinkTargetStrengths.Def:
                            stat = e.Def;
                            break;
                        case eEnemyThinkTargetStrengths.MAtk:
                            stat = e.MAtk;
                            break;
                        case eEnemyThinkTargetStrengths.MDef:
                            stat = e.MDef;
                            break;
                        case eEnemyThinkTargetStrengths.Agi:
                            stat = e.Agi;
                            break;
                        case eEnemyThinkTargetStrengths.Luck:
                            stat = e.Luck;
                            break;
                        case eEnemyThinkTargetStrengths.Care:
                            stat = e.Care;
                            break;
                        case eEnemyThinkTargetStrengths.Sp_Atk:
                            stat = e.Sp_Atk;
                            break;
                        case eEnemyThinkTargetStrengths.Sp_Def:
                            stat = e.Sp_Def;
                            break;
                        default:
                            return false;
                    }
                    if (s == -1 || s < stat) {
                        s = stat;
                        si = t;
                    }
                }
                weightArray[si]++;
            }

            // One point goes to the weakest candidate in the chosen stat.
            if (thinkData.TargetWeakness != eEnemyThinkTargetWeakness.None) {
                int s = -1;
                int si = -1;
                for (int i = 0; i < m_TargetList.Count; i++) {
                    int t = (int)m_TargetList[i];
                    cEnemy e = enemyArray[t];
                    if (e == null) {
                        continue;
                    }
                    if (e.IsDead) {
                        continue;
                    }

                    int stat = -1;
                    switch (thinkData.TargetWeakness) {
                        case eEnemyThinkTargetWeakness.HP:
                            stat = e.HP;
                            break;
                        case eEnemyThinkTargetWeakness.CP:
                            stat = e.CP;
                            break;
                        case eEnemyThinkTargetWeakness.Atk:
                            stat = e.Atk;
                            break;
                        case eEnemyThinkTargetWeakness.Def:
                            stat = e.Def;
                            break;
                        case eEnemyThinkTargetWeakness.MAtk:
                            stat = e.MAtk;
                            break;
                        case eEnemyThinkTargetWeakness.MDef:
                            stat = e.MDef;
                            break;
                        case eEnemyThinkTargetWeakness.Agi:
                            stat = e.Agi;
                            break;
                        case eEnemyThinkTargetWeakness.Luck:
                            stat = e.Luck;
                            break;
                        case eEnemyThinkTargetWeakness.Care:
                            stat = e.Care;
                            break;
                        case eEnemyThinkTargetWeakness.Sp_Atk:
                            stat = e.Sp_Atk;
                            break;
                        case eEnemyThinkTargetWeakness.Sp_Def:
                            stat = e.Sp_Def;
                            break;
                        default:
                            return false;
                    }
                    if (s == -1 || s > stat) {
                        s = stat;
                        si = t;
                    }
                }
                weightArray[si]++;
            }

            // Keeps only the indices with the top positive weight and then picks one uniformly, as
            // on the samurai side.
            int max = -1;
            m_TargetList.Clear();
            for (int i = 0; i < enemyArray.Length; i++) {
                if (weightArray[i] <= 0) {
                    continue;
                }
                if (max == -1 || max < weightArray[i]) {
                    m_TargetList.Clear();
                    m_TargetList.Add(i);
                    max = weightArray[i];
                } else if (max == weightArray[i]) {
                    m_TargetList.Add(i);
                }
            }

            if (m_TargetList.Count == 0) {
                return false;
            }

            if (m_TargetList.Count > 1) {
                while (m_TargetList.Count > 1) {
                    int r = Random.Range(0, m_TargetList.Count);
                    m_TargetList.RemoveAt(r);
                }
            }

            return true;
        }

        /// <summary>
        /// Clears the targets and picks one living samurai from the regular slots, each with equal
        /// chance. If none is alive the list stays empty.
        /// </summary>
        private void randomTargetSamurai(cDeck deck) {
            m_TargetList.Clear();

            for (int i = 0; i < cDeck.RegularMax; i++) {
                cSamurai s = deck.getSamurai(i);
                if (s == null) {
                    continue;
                }
                if (s.IsDead) {
                    continue;
                }

                m_TargetList.Add(i);
            }

            if (m_TargetList.Count > 1) {
                while (m_TargetList.Count > 1) {
                    int r = Random.Range(0, m_TargetList.Count);
                    m_TargetList.RemoveAt(r);
                }
            }
        }

        /// <summary>
        /// Adds each living enemy's index to m_TargetList and then reduces the list to one element
        /// at random.
        /// </summary>
        private void randomTargetEnemy(cEnemy[] enemyArray) {
            for (int i = 0; i < enemyArray.Length; i++) {
                cEnemy e = enemyArray[i];
                if (e == null) {
                    continue;
                }
                if (e.IsDead) {
                    continue;
                }

                m_TargetList.Add(i);
            }

            if (m_TargetList.Count > 1) {
                while (m_TargetList.Count > 1) {
                    int r = Random.Range(0, m_TargetList.Count);
                    m_TargetList.RemoveAt(r);
                }
            }
        }

        /// <summary>
        /// Fallback used only when no think entry applies. It needs a usable physical attack. It
        /// bypasses checkTargetRange, the use counts and m_CurrentData.
        /// </summary>
        private bool tryPhysicalAttack(cDeck deck) {
            m_EnemyActionList.Clear();
            if (!checkActionPhysical(false)) {
                return false;
            }
            // Reading m_TargetList[0] just after this requires at least one living samurai in the
            // deck.
            randomTargetSamurai(deck);

            // Set directly rather than through decideActionAllCondition, so no use count changes.
            m_EnemyAction = (eEnemyAction)m_EnemyActionList[0];
            m_TargetIndex = (int)m_TargetList[0];
            return true;
        }
    }
}
