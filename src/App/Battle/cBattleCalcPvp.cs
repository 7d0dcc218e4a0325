/*
 * Simulates a whole PvP fight in one pass and records it as a sequence of action queues in the
 * destination info. Calc builds decks from the source samurai, resets them, and hands clones of
 * them to a private cBattle. cBattle runs the leader skills and the start-of-battle skills, then
 * plays turns until one side is empty or the turn limit is reached, and finally sets the victory
 * flag and the survival of each slot. Within a turn, MakeTurnOrder fixes the order of the living
 * samurai. Each of them then goes through Act, which picks a command (SelectCommand,
 * CommandWeight), picks a target (SelectTarget) and resolves the result (ApplyAction, RollDamage).
 * A static lock serializes CalcInit and Calc.
 */
using System.Collections;
using System.Collections.Generic;
using Samurai.App.Common;
using Samurai.App.Pvp;

namespace Samurai.App.Battle
{
	/// <summary>
	/// PvP battle calculation. The whole fight is computed at once from the two decks in
	/// cPvPData.SrcInfo (on a worker thread, see cMbPrefabControllerPVPUIPvPVS) and written to
	/// cPvPData.DstInfo as a list of cPvpActionQueue entries that the battle scene
	/// (cBattlePvpMain) later plays back without rolling anything again.
	/// <para>
	/// The fight runs on copies of the samurai, so the player's own samurai keep their state. The
	/// samurai in SrcInfo are only reset to the battle start state (full HP, PvP starting chakra,
	/// no statuses), which is the state playback starts from.
	/// </para>
	/// <para>
	/// Rules: each turn every living samurai of both sides acts once, fastest (Agi) first. A
	/// samurai picks one usable command by the PvP weights of the battle constants, and the
	/// result is rolled with the same rules as the quest battle (cBattleCalcCommon: hit, critical,
	/// weak element, down, stun, damage formula) and scaled by PvpDamageRate. A stunned samurai
	/// loses its action. The battle ends when a side has nobody left or after PvpTurnMax turns;
	/// at time over the side with more survivors wins, then the one with the higher HP rate, and
	/// an even result goes to the defender.
	/// </para>
	/// </summary>
	public static class cBattleCalcPvp
	{
		/// <summary>
		/// Number of samurai slots on each side. In the combined turn-order numbering, the player
		/// takes slots 0 to SideMax-1 and the rival takes SideMax to 2*SideMax-1.
		/// </summary>
		private const int SideMax = cPvpDeck.MAX_SAMURAI_NUM;

		/// <summary>
		/// Held for the whole of Calc, so only one battle is computed at a time and CalcInit cannot
		/// swap the manager in the middle of a battle.
		/// </summary>
		private static readonly object s_Lock = new object();
		/// <summary>
		/// Stays null until CalcInit runs, and nothing shown here clears it afterwards.
		/// </summary>
		private static cGameParamManager s_ParamManager = null;

		/// <summary>
		/// Returns the cached manager and falls back to the game manager instance when CalcInit has
		/// not run yet.
		/// </summary>
		private static cGameParamManager ParamManager
		{
			get { return s_ParamManager ?? cGameManager.GetInstance().ParamManager; }
		}

		/// <summary>
		/// Read again on every access. It supplies the PvP command weights, the turn limit and the
		/// damage rate.
		/// </summary>
		private static cBattleConstantsData BC
		{
			get { return ParamManager.BattleConstantsData; }
		}

		/// <summary>
		/// Called on the main thread before Calc: takes the parameter manager that the worker
		/// thread then reads.
		/// </summary>
		public static void CalcInit()
		{
			lock (s_Lock)
			{
				s_ParamManager = cGameManager.GetInstance().ParamManager;
			}
		}

		/// <summary>
		/// Computes the whole battle of data.SrcInfo into data.DstInfo.
		/// </summary>
		public static void Calc(cPvPData data)
		{
			// A null data or source returns at once and leaves any existing DstInfo untouched.
			if (data == null || data.SrcInfo == null) return;
			lock (s_Lock)
			{
				// An existing DstInfo is reused, and Clear empties it before the new queues are
				// written.
				if (data.DstInfo == null) data.DstInfo = new cPvpDstInfo();
				cPvpDstInfo dst = data.DstInfo;
				dst.Clear();
				// Victory starts out false, and Judge overwrites it at the end of Run.
				dst.Victory = false;

				cPvpDeck srcPlayer = makeDeck(data.SrcInfo.Samurai);
				cPvpDeck srcRival = makeDeck(data.SrcInfo.Rival);
				// Playback starts from the samurai in SrcInfo, so they are put in the start state.
				srcPlayer.initializeParam();
				srcRival.initializeParam();

				// The simulation changes HP, MP and statuses on these clones, so the reset source
				// decks stay at the starting point that playback uses.
				cPvpDeck player = cloneDeck(srcPlayer);
				cPvpDeck rival = cloneDeck(srcRival);

				// Writes every queue into dst and sets Victory and the survival arrays through
				// Judge.
				new cBattle(player, rival, dst).Run();
			}
		}

		/// <summary>
		/// Takes at most SideMax entries. A null array gives an empty deck, and null entries are
		/// passed straight to setSamurai.
		/// </summary>
		private static cPvpDeck makeDeck(cSamurai[] samurai)
		{
			cPvpDeck deck = new cPvpDeck();
			for (int i = 0; i < SideMax && samurai != null && i < samurai.Length; ++i)
			{
				deck.setSamurai(i, samurai[i]);
			}
			return deck;
		}

		/// <summary>
		/// Empty slots stay empty in the clone.
		/// </summary>
		private static cPvpDeck cloneDeck(cPvpDeck src)
		{
			cPvpDeck deck = new cPvpDeck();
			for (int i = 0; i < SideMax; ++i)
			{
				cSamurai s = src.getSamurai(i);
				if (s == null) continue;
				cSamurai copy = new cSamurai(s);
				// initializeParam(false) resets the copy, and the MP line after it puts back the
				// chakra that the source got from its own reset.
				copy.initializeParam(false);
				copy.MP = s.MP;
				// Getaway is forced to false on every clone.
				copy.Getaway = false;
				deck.setSamurai(i, copy);
			}
			return deck;
		}

		/// <summary>
		/// One battle in progress.
		/// </summary>
		private class cBattle
		{
			private readonly cPvpDeck m_Player;
			private readonly cPvpDeck m_Rival;
			private readonly cPvpDstInfo m_Dst;
			/// <summary>
			/// Passed to every samurai-skill call of this battle, so skill bookkeeping carries over
			/// from one turn to the next.
			/// </summary>
			private readonly ArrayList m_SkillInfo = new ArrayList();
			/// <summary>
			/// Counts from 1 during the turns. After the loop it is one past the last turn that was
			/// played.
			/// </summary>
			private int m_Turn = 0;

			public cBattle(cPvpDeck player, cPvpDeck rival, cPvpDstInfo dst)
			{
				m_Player = player;
				m_Rival = rival;
				m_Dst = dst;
			}

			/// <summary>
			/// Any side other than Player counts as the rival.
			/// </summary>
			private cPvpDeck Deck(eActorSide side) { return side == eActorSide.Player ? m_Player : m_Rival; }
			private cPvpDeck OtherDeck(eActorSide side) { return side == eActorSide.Player ? m_Rival : m_Player; }

			/// <summary>
			/// Checked before each turn and before each action, so the battle stops as soon as
			/// either deck has no samurai left.
			/// </summary>
			private bool IsOver
			{
				get { return m_Player.getNumberOfExistSamurai() == 0 || m_Rival.getNumberOfExistSamurai() == 0; }
			}

			public void Run()
			{
				// リーダースキル
				cBattleCalcPvpLeaderSkill.Calc(m_Player, m_Rival);

				// 開始時侍スキル
				cPvpActionQueue start = new cPvpActionQueue(cPvpActionQueue.eQueueType.StartBattleSamuraiSkill, 0);
				// The start queue is recorded only when CalcStartBattle reports something, and
				// Feedback is applied before it is added.
				if (cBattleCalcPvpSamuraiSkill.CalcStartBattle(m_Player, m_Rival, start, 0, m_SkillInfo))
				{
					cBattleCalcPvpSamuraiSkill.Feedback(m_Player, m_Rival, start, eSkillTiming.StartBattle, m_SkillInfo);
					m_Dst.AddQueue(start);
				}

				int turnMax = BC.PvpTurnMax;
				// A turn limit of zero or less still plays one turn.
				if (turnMax <= 0) turnMax = 1;
				for (m_Turn = 1; m_Turn <= turnMax && !IsOver; ++m_Turn)
				{
					RunTurn();
				}
				// Runs whether the loop stopped on a wiped-out side or on the turn limit.
				Judge();
			}

			private void RunTurn()
			{
				// ターン開始
				cPvpActionQueue announce = new cPvpActionQueue(cPvpActionQueue.eQueueType.AnnounceTurn, m_Turn);
				// The announce queue is added every turn, even when no start-of-turn skill fires.
				// Regeneration follows the start-of-turn skills.
				cBattleCalcPvpSamuraiSkill.CalcStartTurn(m_Player, m_Rival, announce, m_Turn, m_SkillInfo);
				cBattleCalcPvpSamuraiSkill.Feedback(m_Player, m_Rival, announce, eSkillTiming.StartTurn, m_SkillInfo);
				m_Dst.AddQueue(announce);
				ReGenerate();

				// The order is fixed once at the start of the turn. A samurai that dies later in
				// the turn is skipped by the dead check in Act.
				int[] order = MakeTurnOrder();
				for (int pos = 0; pos < order.Length && !IsOver; ++pos)
				{
					// 先制スキル：後の侍がこの位置に割り込む
					cPvpActionQueue quick = cBattleCalcPvpSamuraiSkill.CalcBeforeAction(m_Player, m_Rival, order, pos, m_Turn, m_SkillInfo);
					// The slot is read after CalcBeforeAction, so a samurai moved into this
					// position by that call acts here, and the ActorCondition it prepared is
					// reused.
					int slot = order[pos];
					eActorSide side = slot < SideMax ? eActorSide.Player : eActorSide.Rival;
					int index = slot % SideMax;
					Act(side, index, pos, quick != null ? quick.ActorCondition : null);
				}
				// When the battle ended mid-turn, the end-of-turn status updates, skills and
				// regeneration are skipped, and no EndTurn queue is written.
				if (IsOver) return;

				// ターン終了
				m_Player.UpdateBattleStatusAll(eTimingSkillEffectEnd.EndTurn, null);
				m_Rival.UpdateBattleStatusAll(eTimingSkillEffectEnd.EndTurn, null);
				cPvpActionQueue end = new cPvpActionQueue(cPvpActionQueue.eQueueType.EndTurn, m_Turn);
				cBattleCalcPvpSamuraiSkill.CalcEndTurn(m_Player, m_Rival, end, m_Turn, m_SkillInfo);
				cBattleCalcPvpSamuraiSkill.Feedback(m_Player, m_Rival, end, eSkillTiming.EndTurn, m_SkillInfo);
				m_Dst.AddQueue(end);
				ReGenerate();
			}

			/// <summary>
			/// The living samurai of both sides as slots (0-3 player, 4-7 rival), fastest first;
			/// equal speed goes to a coin toss.
			/// </summary>
			private int[] MakeTurnOrder()
			{
				// Collects the living samurai only.
				List<int> slots = new List<int>();
				Dictionary<int, int> agi = new Dictionary<int, int>();
				Dictionary<int, int> toss = new Dictionary<int, int>();
				for (int slot = 0; slot < SideMax * 2; ++slot)
				{
					cSamurai s = (slot < SideMax ? m_Player : m_Rival).getSamurai(slot % SideMax);
					if (s == null || s.IsDead) continue;
					slots.Add(slot);
					agi[slot] = s.Agi;
					// Each slot draws one random key before sorting, so the comparer stays
					// consistent during the sort.
					toss[slot] = cBattleCalcCommon.RandomRange(0, 1 << 16);
				}
				// Sorts by Agi, highest first, and breaks ties with the lower key. For example,
				// player slot 1 and rival slot 5 both have Agi 50 and keys 300 and 120, so slot 5
				// acts first.
				slots.Sort((a, b) => agi[a] != agi[b] ? agi[b].CompareTo(agi[a]) : toss[a].CompareTo(toss[b]));
				return slots.ToArray();
			}

			/// <summary>
			/// Regeneration at turn start and turn end, as cBattlePvpMain.updateBattleStatusTurnBase
			/// shows it.
			/// </summary>
			private void ReGenerate()
			{
				// Dead and empty slots get nothing. Only positive amounts are added.
				foreach (cPvpDeck deck in new cPvpDeck[] { m_Player, m_Rival })
				{
					for (int i = 0; i < SideMax; ++i)
					{
						cSamurai s = deck.getSamurai(i);
						if (s == null || s.IsDead) continue;
						int heal = s.getReGenerateHP();
						if (heal > 0) s.HP += heal;
					}
				}
			}

			//-------------------------------------------------------------------------------------
			// 行動
			//-------------------------------------------------------------------------------------
			private void Act(eActorSide side, int index, int pos, cSamuraiActionCondition quickCondition)
			{
				cPvpDeck deck = Deck(side);
				cPvpDeck other = OtherDeck(side);
				cSamurai actor = deck.getSamurai(index);
				// A missing or dead actor leaves no record in the queue.
				if (actor == null || actor.IsDead) return;

				// スタン：この行動を失う
				if (actor.Stun)
				{
					// Stun and down are both cleared, and nothing is recorded for the lost action.
					actor.Stun = false;
					actor.Down = false;
					return;
				}
				// Down lasts only until the samurai's own next action. Clearing Interrupt ends any
				// counter stance from its previous action.
				actor.Down = false;
				actor.Interrupt = null;

				// コマンド選択
				int commandIndex;
				cCommandActionData action = SelectCommand(actor, deck, out commandIndex);
				// With no command available, no cost is paid and nothing is recorded.
				if (action == null) return;

				cPvpActionQueue q = new cPvpActionQueue(side, index, pos);
				// A condition prepared by a quick-action skill is kept; otherwise a new one starts
				// from the actor's current HP.
				q.ActorCondition = quickCondition ?? new cSamuraiActionCondition(actor.HP);
				q.CommandAction = action.ID;
				SelectTarget(q, actor, action, deck, other);

				// 行動前スキル
				cBattleCalcPvpSamuraiSkill.Calc(m_Player, m_Rival, q, eSkillTiming.StartAction, m_Turn, m_SkillInfo);
				cBattleCalcPvpSamuraiSkill.Feedback(m_Player, m_Rival, q, eSkillTiming.StartAction, m_SkillInfo);

				// コスト（再生と同じ払い方）
				cBattlePvpMain.ConsumeCommandCost(actor, action.ID);

				// A counter command only stores the stance. ApplyAction is skipped, but the queue
				// is still recorded.
				if (action.isCounterCommand)
				{
					// カウンター待機：打たれた時に反撃する
					actor.Interrupt = action;
				}
				else
				{
					ApplyAction(q, actor, action, commandIndex);
					// The EndAction status update applies only to actions that were carried out.
					actor.UpdateBattleStatus(eTimingSkillEffectEnd.EndAction, actor, false);
				}

				// 行動結果のスキル
				cBattleCalcPvpSamuraiSkill.Calc(m_Player, m_Rival, q, eSkillTiming.CalcAction, m_Turn, m_SkillInfo);
				cBattleCalcPvpSamuraiSkill.Feedback(m_Player, m_Rival, q, eSkillTiming.CalcAction, m_SkillInfo);

				// 行動者のステータス更新（cBattlePvpMain.UpdateActorStatus と同じ順）
				int poison = 0;
				int debility = 0;
				// When the actor died during its own action, these updates are skipped, and poison
				// and debility stay 0.
				if (!actor.IsDead)
				{
					actor.UpdateBattleStatus(0, false);
					actor.UpdateBattleStatus(eTimingSkillEffectEnd.EndActorTurn, actor, false);
					poison = actor.UpdateBattleStatusPoison(0);
					debility = actor.UpdateBattleStatusDebility(0);
					m_Player.UpdateBattleStatusAll(eTimingSkillEffectEnd.EndEffectSamuraiTurn, actor);
					m_Rival.UpdateBattleStatusAll(eTimingSkillEffectEnd.EndEffectSamuraiTurn, actor);
				}
				// One-shot statuses are cleared on both decks after every action, even when the
				// actor has died.
				m_Player.clearAllOneShotBattleStatus();
				m_Rival.clearAllOneShotBattleStatus();

				// 通常攻撃でのチャクラ回復
				cSamuraiActionCondition main = MainTargetCondition(q);
				// Chakra is gained only when the actor is alive, the action has a recorded main
				// target, and the action was not turned into a counter.
				if (!actor.IsDead && main != null && !q.Counter)
				{
					deck.addMpByAction(index, main.ElementCritical, main.Critical, q.CommandAction);
				}

				// 行動終了スキル
				cBattleCalcPvpSamuraiSkill.Calc(m_Player, m_Rival, q, eSkillTiming.EndAction, m_Turn, m_SkillInfo);
				cBattleCalcPvpSamuraiSkill.Feedback(m_Player, m_Rival, q, eSkillTiming.EndAction, m_SkillInfo);

				// 毒・衰弱
				if (!actor.IsDead && poison > 0)
				{
					q.ActorCondition.PoisonDamage = poison;
					actor.HP -= poison;
				}
				if (!actor.IsDead && debility > 0)
				{
					q.ActorCondition.DebilityDamage = debility;
					actor.MP -= debility;
				}
				// AfterHP is written last, so it already includes the poison damage.
				q.ActorCondition.AfterHP = actor.HP;

				// The queue is added after every step, so it holds all of the action's results.
				m_Dst.AddQueue(q);
			}

			/// <summary>
			/// Returns null when there is no single target index, or when no condition was written
			/// for that target.
			/// </summary>
			private static cSamuraiActionCondition MainTargetCondition(cPvpActionQueue q)
			{
				if (q.TargetIndex < 0) return null;
				return q.targetIsPlayer() ? q.PlayerCondition[q.TargetIndex] : q.RivalCondition[q.TargetIndex];
			}

			//-------------------------------------------------------------------------------------
			// コマンド選択
			//-------------------------------------------------------------------------------------

			/// <summary>
			/// Picks one usable command (normal attack to special move) at random, weighted by the
			/// PvP rate of its kind. Heals are only wanted when an ally is under half HP. A
			/// confused samurai uses the confusion command of its weapon; with nothing usable the
			/// normal attack is used.
			/// </summary>
			private static cCommandActionData SelectCommand(cSamurai actor, cPvpDeck deck, out int commandIndex)
			{
				// Starts at the normal attack, which stays the choice when no command has a
				// positive weight.
				commandIndex = cSamurai.NormalAttack;
				if (actor.checkBattleStatusConfuse())
				{
					// The confusion command bypasses the weighted choice. The index is set to -1,
					// so it matches none of the numbered commands.
					commandIndex = -1;
					return ParamManager.getCommandActionData(cBattleCalcCommon.getCommandActionConfuse(actor.WeaponType));
				}

				List<int> indices = new List<int>();
				List<int> weights = new List<int>();
				int total = 0;
				// Covers the command indices from NormalAttack through Special5, and skips any
				// that cannot be used or have no data.
				for (int i = cSamurai.NormalAttack; i <= cSamurai.Special5; ++i)
				{
					if (!actor.checkCommandActionUsable(i)) continue;
					cCommandActionData data = ParamManager.getCommandActionData(actor.getCommandAction(i));
					if (data == null) continue;
					int weight = CommandWeight(i, data, deck);
					if (weight <= 0) continue;
					indices.Add(i);
					weights.Add(weight);
					total += weight;
				}
				if (total > 0)
				{
					// Weighted roll. For example, with weights 30, 10 and 60 (total 100), a roll
					// of 35 passes the first entry and leaves 5, which is below 10, so the second
					// command is chosen.
					int roll = cBattleCalcCommon.RandomRange(0, total);
					for (int k = 0; k < indices.Count; ++k)
					{
						if (roll < weights[k])
						{
							commandIndex = indices[k];
							break;
						}
						roll -= weights[k];
					}
				}
				eCommandAction id = actor.getCommandAction(commandIndex, true);
				// An empty command slot makes Act record nothing for this action.
				if (id == eCommandAction.None) return null;
				return ParamManager.getCommandActionData(id);
			}

			private static int CommandWeight(int index, cCommandActionData data, cPvpDeck deck)
			{
				// Special5 always gets the special-move rate, whatever kind of command it holds.
				if (index == cSamurai.Special5) return BC.PvpSpecialMoveRate;
				// Ranges that hit a whole side use the All variant of each rate.
				bool all = data.Range == eAttackRange.EnemyAll || data.Range == eAttackRange.PartyAll || data.Range == eAttackRange.PartyWithoutMyself;
				// Heals are checked before the icon, so a heal command never uses an icon rate.
				if (data.isHealCommand)
				{
					return deck.checkExistUnderHalfHPSamurai() ? BC.PvpHealHPRate : 0;
				}
				switch (data.Icon)
				{
					case eCommandActionIcon.Positive:
						if (cBattleCalcCommon.checkClearBattleStatus(data.AddStatus))
							return all ? BC.PvpClearNegativeAllRate : BC.PvpClearNegativeStatusRate;
						return all ? BC.PvpSupportPositiveAllRate : BC.PvpSupportPositiveRate;
					case eCommandActionIcon.Negative:
						if (cBattleCalcCommon.checkClearBattleStatus(data.AddStatus))
							return all ? BC.PvpClearPositiveAllRate : BC.PvpClearPositiveStatusRate;
						return all ? BC.PvpSupportNegativeAllRate : BC.PvpSupportNegativeRate;
					// For this icon, Command3 uses the second special-attack rate and every other
					// index uses the first.
					case eCommandActionIcon.Special:
						return index == cSamurai.Command3 ? BC.PvpSpecialAttack2Rate : BC.PvpSpecialAttackRate;
					case eCommandActionIcon.Guard:
					case eCommandActionIcon.Leave:
					case eCommandActionIcon.Item:
					case eCommandActionIcon.Chakra:
					// These icons get a weight of 0, so the random pick never chooses them.
					case eCommandActionIcon.None:
						return 0;
				}
				// Any other icon falls back to a weight by attack type, magic or physical.
				if (data.AttackType == eAttackType.Magic)
					return all ? BC.PvpMagicAttackAllRate : BC.PvpMagicAttackRate;
				return all ? BC.PvpPhysicalAttackAllRate : BC.PvpPhysicalAttackRate;
			}

			//-------------------------------------------------------------------------------------
			// 対象選択
			//-------------------------------------------------------------------------------------
			private static void SelectTarget(cPvpActionQueue q, cSamurai actor, cCommandActionData action, cPvpDeck deck, cPvpDeck other)
			{
				bool confuse = actor.checkBattleStatusConfuse();
				// SetTargetSide(true) aims at the opposing deck and false at the actor's own deck,
				// as the default branch shows.
				switch (action.Range)
				{
					case eAttackRange.EnemyAll:
						// A confused samurai using a whole-enemy command hits its own side
						// instead.
						q.SetTargetSide(!confuse);
						q.ForAll = true;
						break;
					case eAttackRange.PartyAll:
					case eAttackRange.PartyWithoutMyself:
						q.SetTargetSide(false);
						q.ForAll = true;
						break;
					case eAttackRange.PartySingle:
						q.SetTargetSide(false);
						// A single-ally heal goes to the ally with the lowest HP rate. Other
						// single-ally commands pick any living ally, the actor included.
						q.TargetIndex = action.isHealCommand ? LowestHpRate(deck) : RandomAlive(deck, -1);
						break;
					case eAttackRange.Myself:
						q.SetTargetSide(false);
						q.TargetIndex = q.ActorIndex;
						break;
					// Covers single-enemy commands and every range not listed above.
					default:
						if (confuse)
						{
							// 混乱：味方（自分以外）を狙う
							q.SetTargetSide(false);
							int t = RandomAlive(deck, q.ActorIndex);
							// A confused samurai with no living ally targets itself.
							q.TargetIndex = t >= 0 ? t : q.ActorIndex;
						}
						else
						{
							q.SetTargetSide(true);
							// Can be -1 when no enemy is alive, and ApplyAction then has no
							// target.
							q.TargetIndex = RandomAlive(other, -1);
						}
						break;
				}
			}

			/// <summary>
			/// Returns a uniformly random living index other than exclude, or -1 when there is
			/// none.
			/// </summary>
			private static int RandomAlive(cPvpDeck deck, int exclude)
			{
				List<int> alive = new List<int>();
				for (int i = 0; i < SideMax; ++i)
				{
					cSamurai s = deck.getSamurai(i);
					if (s == null || s.IsDead || i == exclude) continue;
					alive.Add(i);
				}
				if (alive.Count == 0) return -1;
				return alive[cBattleCalcCommon.RandomRange(0, alive.Count)];
			}

			/// <summary>
			/// Returns -1 when nobody is alive. Because the comparison is strict, a tie goes to the
			/// lowest index.
			/// </summary>
			private static int LowestHpRate(cPvpDeck deck)
			{
				int best = -1;
				float bestRate = float.MaxValue;
				for (int i = 0; i < SideMax; ++i)
				{
					cSamurai s = deck.getSamurai(i);
					if (s == null || s.IsDead) continue;
					float rate = s.getHPRate();
					if (rate < bestRate)
					{
						bestRate = rate;
						best = i;
					}
				}
				return best;
			}

			//-------------------------------------------------------------------------------------
			// 行動結果
			//-------------------------------------------------------------------------------------
			private void ApplyAction(cPvpActionQueue q, cSamurai actor, cCommandActionData action, int commandIndex)
			{
				cPvpDeck targetDeck = q.targetIsPlayer() ? m_Player : m_Rival;
				cSamuraiActionCondition[] conditions = q.targetIsPlayer() ? q.PlayerCondition : q.RivalCondition;
				// Compares sides instead of ranges, so a confused hit on an ally counts as a hit
				// on its own side: no counter, no support accuracy roll, no weapon effect.
				bool enemyTarget = q.TargetSide != q.ActorSide;

				List<int> targets = new List<int>();
				if (q.ForAll)
				{
					for (int i = 0; i < SideMax; ++i)
					{
						cSamurai s = targetDeck.getSamurai(i);
						if (s == null || s.IsDead) continue;
						// PartyWithoutMyself skips the actor only when it hits the actor's own
						// side.
						if (action.Range == eAttackRange.PartyWithoutMyself && !enemyTarget && i == q.ActorIndex) continue;
						targets.Add(i);
					}
				}
				else if (q.TargetIndex >= 0)
				{
					targets.Add(q.TargetIndex);
				}

				// カウンター：単体攻撃を受けた侍が反撃の構えなら、攻撃の代わりに反撃する
				if (enemyTarget && !q.ForAll && targets.Count == 1 && !cBattleCalcCommon.checkSupportAction(action) && !action.isHealCommand)
				{
					cSamurai target = targetDeck.getSamurai(targets[0]);
					if (target != null && !target.IsDead && target.Interrupt != null)
					{
						// The stance is used up. The counter's damage is rolled against the actor
						// into ActorCondition, and the original action deals nothing and adds no
						// status.
						cCommandActionData counter = target.Interrupt;
						target.Interrupt = null;
						q.Counter = true;
						RollDamage(q.ActorCondition, counter, target, actor);
						// The target's condition entry is created if missing, so playback has a
						// record for it.
						if (conditions[targets[0]] == null) conditions[targets[0]] = new cSamuraiActionCondition(target.HP);
						return;
					}
				}

				foreach (int t in targets)
				{
					cSamurai target = targetDeck.getSamurai(t);
					if (target == null) continue;
					cSamuraiActionCondition cond = conditions[t];
					// Reuses a condition that skills already wrote for this target this action.
					if (cond == null)
					{
						cond = new cSamuraiActionCondition(target.HP);
						conditions[t] = cond;
					}
					cond.BeforeHP = target.HP;

					bool landed = true;
					if (action.isHealCommand)
					{
						// Heal = MAtk * param / 100 with integer division, then scaled by the heal
						// rate and truncated. For example, MAtk 250 and param 40 give 100, and a
						// rate of 1.2 gives 120.
						int param = action.getParam(cBattleCalcCommon.getCommandLevel(actor, action));
						int heal = (int)((actor.MAtk * param / 100) * actor.getBattleStatusHealRate());
						cond.Hit = true;
						cond.Heal = heal;
						target.HP += heal;
						cond.AfterHP = target.HP;
					}
					else if (!cBattleCalcCommon.checkSupportAction(action))
					{
						landed = RollDamage(cond, action, actor, target);
					}
					else
					{
						// Support commands leave HP unchanged and record only the current value.
						cond.AfterHP = target.HP;
					}

					// 付与ステータス
					if (landed && action.AddStatus != eBattleStatus.Default && !target.IsDead)
					{
						cBattleStatus status = cBattleCalcCommon.createBattleStatus(action.ID, actor);
						if (status != null)
						{
							bool hit = true;
							// Only enemy targets roll for the status; allies always receive it.
							if (enemyTarget)
							{
								float rate = cBattleCalcCommon.calcSupportHitRate(actor, action);
								// Direct-hit raises the rate to 100 for negative statuses, but the
								// accuracy roll and the guard check still apply.
								if (status.isNegativeStatus() && actor.checkBattleStatusDirectHitNegativeStatus()) rate = 100f;
								hit = cBattleCalcCommon.calcSupportAccuracy(rate, target, target.ConditionRate(status.ID));
								if (target.IsGuard) hit = false;
							}
							cond.SupportHit = hit;
							if (hit)
							{
								// Marked as activated only when a samurai puts the status on
								// itself.
								status.Activated = target == actor;
								cBattleCalcCommon.AddBattleStatus(target, status);
							}
						}
					}

					// 武器効果
					if (enemyTarget && cond.Hit && !target.IsDead && actor.getWeapon() != null)
					{
						cBattleStatus weaponStatus = cBattleCalcCommon.createBattleStatusFromWeapon(actor);
						if (weaponStatus != null)
						{
							bool hit = cBattleCalcCommon.calcSupportAccuracy(actor.getWeapon().EffectRatio, target, target.ConditionRate(weaponStatus.ID));
							cond.WeaponSupportHit = hit;
							if (hit) cBattleCalcCommon.AddBattleStatus(target, weaponStatus);
						}
					}
				}
			}

			/// <summary>
			/// One damaging hit of actor on target with the quest battle's rules, written to cond
			/// and applied to the target. Returns whether the hit landed.
			/// </summary>
			private static bool RollDamage(cSamuraiActionCondition cond, cCommandActionData action, cSamurai actor, cSamurai target)
			{
				cond.BeforeHP = target.HP;
				bool absorption = target.checkAbsorptionElement(action.Element);
				// An absorbed element always hits, and so does an attacker with direct-hit;
				// otherwise Luck decides.
				bool hit = absorption || actor.checkBattleStatusDirectHit() || cBattleCalcCommon.calcAccuracy(actor.Luck, target.Luck);
				cond.Hit = hit;
				if (!hit)
				{
					cond.DamageType = eDamageType.Miss;
					cond.AfterHP = target.HP;
					return false;
				}

				int resistance = target.getResistance(action.Element, actor.WeaponType, action.AttackType);
				// No resistance means zero damage unless the element is absorbed.
				bool unmatched = resistance <= 0 && !absorption;
				bool critical = false;
				// A critical is rolled only for non-magic, non-absorbed hits on a target with
				// positive resistance. Whole-enemy range and the target's stun feed the roll, and
				// the critical status forces it.
				if (!unmatched && !absorption && action.AttackType != eAttackType.Magic && target.getResistance(action, actor) > 0)
				{
					critical = cBattleCalcCommon.calcCritical(actor.Sp_Atk, target.Sp_Def, action.Range == eAttackRange.EnemyAll, target.Stun)
						|| actor.checkBattleStatusCritical();
				}
				bool weak = !unmatched && !absorption && target.checkEnableDown(action, actor);

				cBattleFormulaParams formula = cBattleCalcCommon.createBattleFormulaParamsDamage(action, actor, target, critical);
				int damage = unmatched ? 0 : cBattleCalcCommon.calcFormulaActionDamage(action, formula);
				// Scaled by PvpDamageRate and truncated. For example, 180 at a rate of 0.5 gives
				// 90.
				damage = (int)(damage * BC.PvpDamageRate);
				if (target.checkMicroDamage(action.Element, action.AttackType)) damage = System.Math.Min(damage, 1);
				// Zero damage cancels critical and weak, so it can cause neither down nor stun.
				if (damage <= 0)
				{
					damage = 0;
					critical = false;
					weak = false;
				}

				// Absorption heals the target by damage times its absorption factor (for example
				// 90 * 0.5 = 45) and returns before the down and guard handling.
				if (absorption)
				{
					int absorb = (int)(damage * target.getAbsorptionElement(action.Element));
					cond.DamageType = eDamageType.Absorption;
					cond.DamageAbsorption = absorb;
					cond.Damage = 0;
					target.HP += absorb;
					cond.AfterHP = target.HP;
					return true;
				}

				// ダウン・スタン
				bool down = false;
				bool stun = false;
				if (critical || weak)
				{
					bool approval = cBattleCalcCommon.calcFormulaDownAction(action, cBattleCalcCommon.createBattleFormulaParamsDown(action, actor, target));
					// A down is tried only against a target that is neither down nor guarding. A
					// target that is already down and not stunned can be stunned instead.
					if (approval && !target.Down && !target.IsGuard)
					{
						down = cBattleCalcCommon.calcDown(actor, target, damage) && !target.checkBattleStatusAvoidDown();
					}
					else if (target.Down && !target.Stun)
					{
						stun = cBattleCalcCommon.calcStun(critical, weak, true);
					}
				}

				int weakRate;
				// Critical takes priority over the weak-element damage type.
				cond.DamageType = critical ? eDamageType.Critical : cBattleCalcCommon.convertWeakToDamage(target.evalWeakType(action, formula, out weakRate));
				cond.Damage = damage;
				cond.Critical = critical;
				cond.ElementCritical = weak;
				target.HP -= damage;
				cond.AfterHP = target.HP;
				if (target.IsDead)
				{
					// A killing hit clears the target's statuses and cancels any down or stun.
					target.clearStatus(true);
					down = false;
					stun = false;
				}
				cond.Down = down;
				cond.Stun = stun;
				if (down) target.Down = true;
				if (stun) target.Stun = true;
				// Guard is removed by any hit the target survives, including a zero-damage one.
				if (!target.IsDead && target.IsGuard) target.clearBattleStatusGuard();
				return true;
			}

			//-------------------------------------------------------------------------------------
			// 判定
			//-------------------------------------------------------------------------------------
			private void Judge()
			{
				int playerAlive = m_Player.getNumberOfExistSamurai();
				int rivalAlive = m_Rival.getNumberOfExistSamurai();
				bool victory;
				// When both sides are empty, the result is a loss.
				if (rivalAlive == 0) victory = playerAlive > 0;
				else if (playerAlive == 0) victory = false;
				else if (playerAlive != rivalAlive) victory = playerAlive > rivalAlive;
				else victory = m_Player.getTotalHpRateOfExistSamurai() > m_Rival.getTotalHpRateOfExistSamurai();
				m_Dst.Victory = victory;

				for (int i = 0; i < SideMax; ++i)
				{
					cSamurai p = m_Player.getSamurai(i);
					cSamurai r = m_Rival.getSamurai(i);
					// Empty slots count as not surviving.
					m_Dst.PlayerSurvival[i] = p != null && !p.IsDead;
					m_Dst.RivalSurvival[i] = r != null && !r.IsDead;
				}
			}
		}
	}
}
