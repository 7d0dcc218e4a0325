/*
 * Resolves several parts of an enemy or player action within the partial cBattleCalc. It covers
 * the heal after an all-attack, down and reflect-wall upkeep, overkill flags, and mapping the
 * performer and target indices to actors. Its largest part is enemyCommandSelect, which picks the
 * acting enemy's action, picks its target, pays the cost and refreshes the enemy UI. The
 * cooperation part rolls chances from each samurai's intimacy data into result fields. Those
 * fields are cleared by the initCooperation methods, filled by calcCooperation, and read through
 * the Cooperation properties and feedbackCooperationA.
 */
using System.Collections;
using Samurai.ThreeD;
using Samurai.App.Common;

namespace Samurai.App.Battle
{
	/// <summary>
	/// 戦闘計算クラス.
	/// </summary>
	public partial class cBattleCalc : aBattleCalcBase
	{
		/// <summary>
		/// [味方全員対象] オールアタックして全員生き残ったら回復する
		/// </summary>
		public void cureAfterAllAttack()
		{
			// Only the main deck slots are visited, so reserve samurai never get the all-attack
			// heal.
			for(int index = 0; index < Constants.DECK_MAX_MAIN; ++index)
			{
				cSamurai samurai = m_Player.Deck.getSamurai(index);
				if(samurai == null)	{ continue; }
				// enableAllAttack is the single gate here, so a null, dead or unequipped samurai
				// gets neither HP nor CP.
				if(!samurai.enableAllAttack())	{ continue; }	// 生きてないやオールアタック未装備は対象外

				// The rate is applied to the maximum and truncated toward zero: MPMax 250 at rate
				// 0.1 gives 25, and HPMax 1234 at rate 0.05 gives 61.7, stored as 61.
				int addCP = (int)((float)samurai.MPMax * BC.AllAttackCureCPRate);
				int healHP = (int)((float)samurai.HPMax * BC.AllAttackCureHPRate);
				samurai.MP += addCP;
				samurai.HP += healHP;
				// The stats are raised before this check, so the heal still applies when no effect
				// buffer exists; only the popups are skipped.
				if(m_BattleEffectBuffer != null)
				{
					// A popup is requested only for a positive rate, so a zero rate adds nothing
					// and shows no "+0" number.
					if(BC.AllAttackCureHPRate > 0f)
					{
						string sequenceName = "cBattleCalc.cureAfterAllAttackHP";
						m_BattleEffectBuffer.requestDamage(sequenceName, BattleDemo.Samurai[index], eDamageType.Cure, healHP, 1, 1);
					}
					if(BC.AllAttackCureCPRate > 0f)
					{
						string sequenceName = "cBattleCalc.cureAfterAllAttackCP";
						m_BattleEffectBuffer.requestDamage(sequenceName, BattleDemo.Samurai[index], eDamageType.CureCP, addCP, 1, 1);
					}
				}
			}
		}

		/// <summary>
		/// ダウン値を一度にクリアする
		/// </summary>
		void clearDownDamageAtOnce()
		{
			{
				// First pass: living samurai in the main deck slots clear their down damage in one
				// step.
				for (int index = 0; index < Constants.DECK_MAX_MAIN; index++)
				{
					cSamurai samurai = m_Player.Deck.getSamurai(index);
					if (samurai == null) { continue; }
					if (samurai.IsDead) { continue; }

					samurai.clearDownDamageAtOnce();
				}
			}

			// Second pass covers every enemy slot, and the status panel with the same index is
			// refreshed so its down display matches the cleared value.
			for (int index = 0; index < m_Enemy.Length; index++)
			{
				cEnemy enemy = m_Enemy[index];
				if (enemy == null) { continue; }
				if (enemy.IsDead) { continue; }

				enemy.clearDownDamageAtOnce();

				cPrefabControllerBattleUIEnemyStatus uiEnemyStatus = m_UIMain.GetEnemyStatus(index);
				uiEnemyStatus.SetDown(enemy);
			}
		}

		/// <summary>
		/// [エディバルからコピー] アクションはヒットしているかどうか.
		/// </summary>
		public bool actionIsHit()
		{
			// True as soon as any entry of m_Hit is set; an empty array, or one with every entry
			// false, gives false.
			foreach (bool is_hit in m_Hit)
			{
				if (is_hit)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// ワンモアするかどうか.
		/// </summary>
		public bool isOneMore()
		{
			// For the player side the limit stays 1, so any cycle count above 1 counts as one
			// more.
			int cycle = 1;
			if (ActorSide == eActorSide.Enemy)
			{
				cEnemy enemy = Enemy[ActorIndex];
				if (enemy == null) { return false; }

				// An enemy uses its own ActCycle as the limit: with ActCycle 2, m_ActCycle 3 gives
				// true and m_ActCycle 2 gives false.
				cycle = enemy.ActCycle;
			}
			return m_ActCycle > cycle;
		}

		/// <summary>
		/// 戦闘ステータスの反射障壁構築値とダウン構築値を減らす.
		/// 反射障壁が構築されてるかのチェックも行う。
		/// </summary>
		public void updateBattleStatusReflexWallAll()
		{
			// The bound of 7 walks the main slots and then the reserve slots.
			for (int index = 0; index < 7; ++index)
			{
				cSamurai samurai = m_Player.Deck.getSamurai(index);
				// Reserve slots still have their reflect-wall values updated, but the visual erase
				// and the flag reset below are skipped for them.
				bool is_reserve = index >= Constants.DECK_MAX_MAIN;
				if (samurai == null)	{ continue; }
				if (samurai.IsDead)	{ continue; }

				samurai.UpdateBattleStatusReflexWall();

				// PickReflexWall is consumed here: the erase effect plays once and the flag is
				// cleared, so the effect is not repeated on the next update.
				if (!is_reserve && samurai.PickReflexWall)
				{
					BattleDemo.Samurai[index].DisplayErasePositiveStatusEffect();
					samurai.PickReflexWall = false;
				}
			}
			for (int index = 0; index < Constants.ENEMY_MAX; ++index)
			{
				cEnemy enemy = m_Enemy[index];
				if (enemy == null)	{ continue; }
				if (enemy.IsDead)	{ continue; }

				enemy.UpdateBattleStatusReflexWall();

				if (enemy.PickReflexWall)
				{
					BattleDemo.Enemy[index].DisplayErasePositiveStatusEffect();
					enemy.PickReflexWall = false;
				}
			}
		}

		/// <summary>
		/// [エディバルからコピー] オーバーキルをセットする.
		/// </summary>
		public void setOverKill(bool overkill_param)
		{
			// Both the argument and the isOverkill property must be true; either one being false
			// writes false to every collected actor.
			bool is_overkill = overkill_param && isOverkill;
			// 対象配列作る
			ArrayList actors = new ArrayList();
			// Only living enemies and living main-deck samurai are gathered, so dead actors keep
			// whatever IsOverKill value they already had.
			foreach (cEnemy enemy in Enemy)
			{
				if (enemy == null) { continue; }
				if (enemy.IsDead) { continue; }

				actors.Add(enemy);
			}
			for (int index = 0; index < Constants.DECK_MAX_MAIN; index++)
			{
				cSamurai samurai = m_Player.Deck.getSamurai(index);
				if (samurai == null) { continue; }
				if (samurai.IsDead) { continue; }

				actors.Add(samurai);
			}

			foreach (cBattleActor actor in actors)
			{
				if (actor == null) { continue; }
				actor.IsOverKill = is_overkill;
			}
		}

		/// <summary>
		/// 現在の行動者を返す.
		/// </summary>
		public cBattleActor getPerformNowActor()
		{
			cBattleActor performer = null;
			// m_Performer is one combined index: values below DECK_MAX_MAIN are samurai slots, and
			// larger values are enemy slots offset by DECK_MAX_MAIN.
			if (m_Performer < Constants.DECK_MAX_MAIN)
			{
				int index_samurai = m_Performer;
				cSamurai samurai = m_Player.Deck.getSamurai(index_samurai);
				if (samurai != null)
				{
					performer = samurai;
				}
			}
			else
			{
				// For example, m_Performer = DECK_MAX_MAIN + 1 reads m_Enemy[1].
				int index_enemy = m_Performer - Constants.DECK_MAX_MAIN;
				cEnemy enemy = m_Enemy[index_enemy];
				if (enemy != null)
				{
					performer = enemy;
				}
			}
			return performer;
		}

		/// <summary>
		/// ターゲットのアクター情報を返す.
		/// </summary>
		public cBattleActor getTargetActor()
		{
			// A negative index means no target is set, and the side lookup is skipped.
			if (m_TargetIndex < 0) { return null; }

			cBattleActor actor = null;
			// m_TargetIndex always points at the side opposite the actor: a player actor targets
			// m_Enemy, and any other side targets a deck slot.
			if (m_ActorSide == eActorSide.Player)
			{
				cEnemy enemy = m_Enemy[m_TargetIndex];
				if (enemy != null)
				{
					actor = enemy;
				}
			}
			else
			{
				cSamurai samurai = m_Player.Deck.getSamurai(m_TargetIndex);
				if (samurai != null)
				{
					actor = samurai;
				}
			}
			return actor;
		}
		
		/// <summary>
		/// 敵のコマンドを選択する.
		/// </summary>
		public void enemyCommandSelect()
		{
			// The steps run in a fixed order: seal check, action choice, target choice, optional
			// debug override, cost payment, and then the UI refresh.
			cEnemy enemy = m_Enemy[m_ActorIndex];
			
			bool banPhysical = enemy.checkBattleStatusBanPhysical();	// 物理禁止か
			bool banMagic = enemy.checkBattleStatusBanMagic();			// 魔法禁止か

			// どっち選んでも封印されてる場合はスキップする
			if (banPhysical && banMagic)
			{
				// With both attack kinds sealed, the method returns before any action, target,
				// cost or UI update.
				return;
			}

			cEnemyActionData actionData = null;

			bool isConfuse = enemy.checkBattleStatusConfuse();

			// 混乱してる
			if (isConfuse)
			{
				// Confusion plays its effect even when the action is then cancelled by a physical
				// seal just below.
				m_BattleDemo.ConfusionEffectForEnemy(m_ActorIndex);

				if (banPhysical)
				{
					return;
				}

				// A confused enemy always uses this fixed action entry, no matter what its turn
				// table holds.
				actionData = m_GameParamManager.getEnemyActionData(eEnemyAction.No540);
			}
			// 怒り:怒りの通常攻撃以外にも使えるので、別のとこでやってる
			else if (enemy.checkBattleStatusAngry())
			{
				m_BattleDemo.FuryEffectForEnemy(m_ActorIndex);

				if (banPhysical)
				{
					return;
				}

				// An angry enemy uses the action in slot 0 of its own action list.
				actionData = m_GameParamManager.getEnemyActionData(enemy.getEnemyAction(0));
			}
			// 考えるする敵チェック
			else if(enemy.IsThink)
			{
				// firstAction is true only while m_ActCycleNum is 0.
				bool firstAction = false;
				if(m_ActCycleNum == 0) { firstAction = true; }
				if(enemy.Think.thinkAction(m_Player.Deck, m_Enemy, m_Turn, m_SamuraiHate, isOneMore(), firstAction))
				{
					// Setting m_EnemyActionData and m_TargetIndex here makes the thinking enemy
					// skip the generic target selection below.
					actionData = m_GameParamManager.getEnemyActionData(enemy.Think.EnemyAction);
					m_EnemyActionData = actionData;
					m_TargetIndex = enemy.Think.TargetIndex;
					// m_ActCycle is only raised, never lowered, by the thinking result.
					if(m_ActCycle < enemy.Think.ActCycle)
					{
						m_ActCycle = enemy.Think.ActCycle;
					}
				}
			}
			else
			{
				// At most 10 turn-table entries are tried, starting at the current cycle and
				// wrapping: with m_ActCycleNum 8 the order is 8, 9, 0, 1 up to 7.
				for (int index = 0; index < 10; ++index)
				{
					var action = enemy.getTurn((m_ActCycleNum + index) % 10); // 使用する行動

					actionData = m_GameParamManager.getEnemyActionData(action);

					// 物理封印の場合でも魔法なら使える
					eAttackType attack_type = actionData.AttackType;
					// A sealed entry is skipped and the next one is tried. If every entry is
					// sealed, actionData stays null and the method returns with no action.
					if (attack_type == eAttackType.Physical && banPhysical ||
						attack_type == eAttackType.Magic && banMagic)
					{
						// ターン表をどんどん進める訳にはいかない
						// このフレーム内では封印で使えないと判断されただけで
						// 別のフレームだったら使えてたかもしれない可能性がある
						actionData = null;
						continue;
					}

					// 使用できないよ
					if (!enemy.IsUsable(actionData))
					{
						// An unusable action under a physical seal ends the method, because the
						// physical fallback would be sealed as well.
						if (banPhysical) { return; }

						// その場合は、通常攻撃を使う（ない場合は別の通常攻撃、あるいは何もせず終了）
						actionData = enemy.getEnemyActionDataPhysicalAttack();
						// With no physical attack to fall back on, the loop moves on to the next
						// turn-table entry.
						if (actionData == null) { continue; }
					}

					// The first entry that is neither sealed nor unusable, or its physical
					// fallback, is kept.
					break;
				}
			}

			// Every path that found no action ends here, with no target, no cost and no UI
			// refresh.
			if (actionData == null) { return; }

			// 敵自身を対象にするやつなら選んでおく（こうしないとハートリーフが使えない）
			if (actionData.Range == eAttackRange.Myself)
			{
				// A self-range action targets the actor's own enemy slot. Filling
				// m_EnemyActionData here skips the target selection block.
				m_TargetIndex = m_ActorIndex;
				m_EnemyActionData = actionData;
			}

			// ターゲット選択が必要な場合
			// >single選択でターゲットに変化がない場合
			if (m_EnemyActionData == null)
			{
				// Target selection runs only while m_EnemyActionData is still null after the
				// branches above.
				int selectMax = 0;
				eSelectTarget[] selectTargetList = new eSelectTarget[5];
				// Up to 5 selection rules are read, stopping at the first None. If more than one
				// is read, one is drawn uniformly at random.
				for (int index = 0; index < 5; ++index)
				{
					eSelectTarget target = actionData.getSelectTarget(index);
					if (target == eSelectTarget.None)
					{
						break;
					}
					selectTargetList[selectMax] = target;
					++selectMax;
				}
				eSelectTarget selectTarget = selectTargetList[0];
				if (selectMax > 1)
				{
					selectTarget = selectTargetList[UnityEngine.Random.Range(0, selectMax)];
				}

				switch (selectTarget)
				{
				// ランダム
				case eSelectTarget.Random:
				{
					// 選択可能対象を調べる（共闘中の敵を取り除く処置を入れておく）
					int targetMax = 0;
					int[] targetIndexArray;
					// EnemySingle means a single player-side target, so the pool is the living
					// main-deck samurai. Any other range draws from the living enemies.
					if (actionData.Range == eAttackRange.EnemySingle)
					{
						targetIndexArray = new int[Constants.DECK_MAX_MAIN];
						for (int index = 0; index < Constants.DECK_MAX_MAIN; ++index)
						{
							cSamurai samurai = m_Player.Deck.getSamurai(index);
							if (samurai == null) { continue; }
							if (samurai.IsDead) { continue; }

							targetIndexArray[targetMax] = index;
							++targetMax;
						}
					}
					else
					{
						targetIndexArray = new int[Constants.ENEMY_MAX];
						for (int index = 0; index < Constants.ENEMY_MAX; ++index)
						{
							cEnemy candidate = m_Enemy[index];
							if (candidate == null) { continue; }
							if (candidate.IsDead) { continue; }
							// A confused enemy never picks itself from its own side.
							if (isConfuse && enemy == candidate) { continue; }

							targetIndexArray[targetMax] = index;
							++targetMax;
						}
					}
					if (targetMax == 0)
					{
						// An empty pool ends the method before m_EnemyActionData is stored, so no
						// cost is paid.
						return;
					}

					int targetIndex = targetIndexArray[0];
					if (targetMax > 1)
					{
						int rnd = UnityEngine.Random.Range(0, targetMax);
						targetIndex = targetIndexArray[rnd];
					}

					m_TargetIndex = targetIndex;
					break;
				}
				// [全部の敵が選択]
				case eSelectTarget.EnemyAll:
				{
					// An all-target action keeps m_TargetIndex as it is.
					break;
				}
				// [味方の中でもっともHPが多い（侍のみ使用）]
				case eSelectTarget.HighestHP:
				{
					int targetIndex = 0;
					int targetHP = 0;
					for (int index = 0; index < Constants.DECK_MAX_MAIN; ++index)
					{
						cSamurai samurai = m_Player.Deck.getSamurai(index);
						if (samurai == null) { continue; }
						if (samurai.IsDead) { continue; }

						// Strict greater-than keeps the lowest slot on a tie, and slot 0 is used
						// when no living samurai has HP above 0.
						if (samurai.HP > targetHP)
						{
							targetIndex = index;
							targetHP = samurai.HP;
						}
					}
					m_TargetIndex = targetIndex;
					break;
				}
				// [もっともヘイトが高い味方を対象にする]
				case eSelectTarget.HighestHate:
				{
					var indexList = m_enemyCommandSelectDict.ClearAndGet("indexList");
					int hateMax = 0;
					for (int index = 0; index < Constants.DECK_MAX_MAIN; ++index)
					{
						cSamurai samurai = m_Player.Deck.getSamurai(index);
						if (samurai == null) { continue; }
						if (samurai.IsDead) { continue; }

						// Ties at the highest hate are collected and one is drawn at random: hates
						// 3, 5, 5 give slots {1, 2}.
						if (m_SamuraiHate[index] > hateMax)
						{
							indexList.Clear();
							indexList.Add(index);
							hateMax = m_SamuraiHate[index];
						}
						else if (m_SamuraiHate[index] == hateMax)
						{
							indexList.Add(index);
						}
					}
					if (indexList.Count > 1)
					{
						int rnd = UnityEngine.Random.Range(0, indexList.Count);
						m_TargetIndex = indexList[rnd];
					}
					else if (indexList.Count == 1)
					{
						m_TargetIndex = indexList[0];
					}
					else
					{
						Debug.LogError("indexList.Count == 0");
					}
					break;
				}
				// [弱点、ダウン、スタンの順で選び、いなければもっともHPの少ない味方を対象にする]
				case eSelectTarget.WeakEnemy:
				{
					eElement element = actionData.Element;
					var downableList = m_enemyCommandSelectDict.ClearAndGet("downableList");
					var downList = m_enemyCommandSelectDict.ClearAndGet("downList");
					var stunList = m_enemyCommandSelectDict.ClearAndGet("stunList");
					int hpMin = -1;
					int minIndex = -1;

					for (int index = 0; index < Constants.DECK_MAX_MAIN; ++index)
					{
						cSamurai samurai = m_Player.Deck.getSamurai(index);
						if (samurai == null) { continue; }
						if (samurai.IsDead) { continue; }

						// A living samurai can land in several lists at once. Each list is checked
						// in a fixed priority order further below.
						if (samurai.checkWeakResistance(element, enemy.WeaponType, actionData.AttackType))
						{
							downableList.Add(index);
						}
						if (samurai.Down)
						{
							downList.Add(index);
						}
						if (samurai.Stun)
						{
							stunList.Add(index);
						}
						// hpMin of -1 marks that nothing has been seen yet, so the first living
						// samurai always sets it. Later ones replace it only with strictly lower
						// HP.
						if (samurai.HP < hpMin || hpMin == -1)
						{
							hpMin = samurai.HP;
							minIndex = index;
						}
					}
					// Priority is weakness first, then down, then stun, then lowest HP. For HPs
					// 120, 80 and 200 with no weakness, down or stun, slot 1 is chosen.
					if (downableList.Count > 0)
					{
						if (downableList.Count > 1)
						{
							int rnd = UnityEngine.Random.Range(0, downableList.Count);
							m_TargetIndex = downableList[rnd];
						}
						else
						{
							m_TargetIndex = downableList[0];
						}
					}
					else if (downList.Count > 0)
					{
						if (downList.Count > 1)
						{
							int rnd = UnityEngine.Random.Range(0, downList.Count);
							m_TargetIndex = downList[rnd];
						}
						else
						{
							m_TargetIndex = downList[0];
						}
					}
					else if (stunList.Count > 0)
					{
						if (stunList.Count > 1)
						{
							int rnd = UnityEngine.Random.Range(0, stunList.Count);
							m_TargetIndex = stunList[rnd];
						}
						else
						{
							m_TargetIndex = stunList[0];
						}
					}
					else
					{
						m_TargetIndex = minIndex;
					}
					break;
				}
				// [ターゲット属性が弱点（targetList=対象、allList=全部）]
				case eSelectTarget.WeakElement:
				{
					eElement element = actionData.Element;
					var targetList = m_enemyCommandSelectDict.ClearAndGet("targetList");
					var allList = m_enemyCommandSelectDict.ClearAndGet("allList");
					for (int index = 0; index < Constants.DECK_MAX_MAIN; ++index)
					{
						cSamurai samurai = m_Player.Deck.getSamurai(index);
						if (samurai == null) { continue; }
						if (samurai.IsDead) { continue; }
						if (samurai.checkWeakResistance(element, enemy.WeaponType, actionData.AttackType))
						{
							targetList.Add(index);
						}
						allList.Add(index);
					}
					// Living samurai weak to this element and attack type are preferred. When none
					// match, any living samurai is drawn at random.
					if (targetList.Count > 0)
					{
						if (targetList.Count > 1)
						{
							int rnd = UnityEngine.Random.Range(0, targetList.Count);
							m_TargetIndex = targetList[rnd];
						}
						else
						{
							m_TargetIndex = targetList[0];
						}
					}
					else
					{
						if (allList.Count > 1)
						{
							int rnd = UnityEngine.Random.Range(0, allList.Count);
							m_TargetIndex = allList[rnd];
						}
						else
						{
							m_TargetIndex = allList[0];
						}
					}
					break;
				}
				// [指定した単一特徴タイプの侍を対象にする（targetList=対象、allList=全部）]
				case eSelectTarget.SamuraiType:
				{
					eDispSamuraiType type = actionData.TargetSamuraiType;
					var targetList = m_enemyCommandSelectDict.ClearAndGet("targetList");
					var allList = m_enemyCommandSelectDict.ClearAndGet("allList");
					for (int index = 0; index < Constants.DECK_MAX_MAIN; ++index)
					{
						cSamurai samurai = m_Player.Deck.getSamurai(index);
						if (samurai == null) { continue; }
						if (samurai.IsDead) { continue; }
						// The match is on the displayed samurai type named by the action. The
						// fallback to all living samurai works as in the element case.
						if (samurai.DispSamuraiType == type)
						{
							targetList.Add(index);
						}
						allList.Add(index);
					}
					if (targetList.Count > 0)
					{
						if (targetList.Count > 1)
						{
							int rnd = UnityEngine.Random.Range(0, targetList.Count);
							m_TargetIndex = targetList[rnd];
						}
						else
						{
							m_TargetIndex = targetList[0];
						}
					}
					else
					{
						if (allList.Count > 1)
						{
							int rnd = UnityEngine.Random.Range(0, allList.Count);
							m_TargetIndex = allList[rnd];
						}
						else
						{
							m_TargetIndex = allList[0];
						}
					}
					break;
				}
				// [指定した武器タイプの侍を対象にする（targetList=対象、allList=全部）]
				case eSelectTarget.WeaponType:
				{
					eWeaponType type = actionData.TargetWeaponType;
					var targetList = m_enemyCommandSelectDict.ClearAndGet("targetList");
					var allList = m_enemyCommandSelectDict.ClearAndGet("allList");
					for (int index = 0; index < Constants.DECK_MAX_MAIN; ++index)
					{
						cSamurai samurai = m_Player.Deck.getSamurai(index);
						if (samurai == null) { continue; }
						if (samurai.IsDead) { continue; }
						// The match is on the samurai's weapon type, with the same fallback to all
						// living samurai.
						if (samurai.WeaponType == type)
						{
							targetList.Add(index);
						}
						allList.Add(index);
					}
					if (targetList.Count > 0)
					{
						if (targetList.Count > 1)
						{
							int rnd = UnityEngine.Random.Range(0, targetList.Count);
							m_TargetIndex = targetList[rnd];
						}
						else
						{
							m_TargetIndex = targetList[0];
						}
					}
					else
					{
						if (allList.Count > 1)
						{
							int rnd = UnityEngine.Random.Range(0, allList.Count);
							m_TargetIndex = allList[rnd];
						}
						else
						{
							m_TargetIndex = allList[0];
						}
					}
					break;
				}
				// [パラメータ一番高い]
				case eSelectTarget.HighestParameter:
				{
					eBattleParameter parameterType = actionData.TargetBattleParameter;
					var targetList = m_enemyCommandSelectDict.ClearAndGet("targetList");
					int hightParameter = -1;
					for (int index = 0; index < Constants.DECK_MAX_MAIN; ++index)
					{
						cSamurai samurai = m_Player.Deck.getSamurai(index);
						if (samurai == null) { continue; }
						if (samurai.IsDead) { continue; }

						int parameter = samurai.getBattleParameter(parameterType);
						// -1 marks the first living samurai, so it always seeds the list.
						// Parameter values 40, 70, 70 end with slots {1, 2} and one of them is
						// drawn.
						if (parameter > hightParameter || hightParameter == -1)
						{
							hightParameter = parameter;
							targetList.Clear();
							targetList.Add(index);
						}
						else if (parameter == hightParameter)
						{
							targetList.Add(index);
						}
					}
					if (targetList.Count > 0)
					{
						if (targetList.Count > 1)
						{
							int rnd = UnityEngine.Random.Range(0, targetList.Count);
							m_TargetIndex = targetList[rnd];
						}
						else
						{
							m_TargetIndex = targetList[0];
						}
					}
					break;
				}
				// [パラメータ一番低い]
				case eSelectTarget.LowestParameter:
				{
					eBattleParameter parameterType = actionData.TargetBattleParameter;
					var targetList = m_enemyCommandSelectDict.ClearAndGet("targetList");
					int lowParameter = -1;
					for (int index = 0; index < Constants.DECK_MAX_MAIN; ++index)
					{
						cSamurai samurai = m_Player.Deck.getSamurai(index);
						if (samurai == null) { continue; }
						if (samurai.IsDead) { continue; }

						int parameter = samurai.getBattleParameter(parameterType);
						// This mirrors the highest case with the comparison reversed: values 30,
						// 10, 10 end with slots {1, 2}.
						if (parameter < lowParameter || lowParameter == -1)
						{
							lowParameter = parameter;
							targetList.Clear();
							targetList.Add(index);
						}
						else if (parameter == lowParameter)
						{
							targetList.Add(index);
						}
					}
					if (targetList.Count > 0)
					{
						if (targetList.Count > 1)
						{
							int rnd = UnityEngine.Random.Range(0, targetList.Count);
							m_TargetIndex = targetList[rnd];
						}
						else
						{
							m_TargetIndex = targetList[0];
						}
					}
					break;
				}
				// 親玉（※1匹しかいない想定）
				case eSelectTarget.PartyBoss:
				{
					var indexList = m_enemyCommandSelectDict.ClearAndGet("indexList");
					var allList = m_enemyCommandSelectDict.ClearAndGet("allList");

					for (int index = 0; index < Constants.ENEMY_MAX; ++index)
					{
						cEnemy candidate = m_Enemy[index];
						if (candidate == null) { continue; }
						if (candidate.IsDead) { continue; }
						// Every living boss is collected. More than one boss is resolved by a
						// random draw, and no boss falls back to any living enemy.
						if (candidate.IsBoss())
						{
							indexList.Add(index);
						}
						allList.Add(index);
					}

					if (indexList.Count > 0)
					{
						int targetIndex = indexList[0];
						if (indexList.Count > 1)
						{
							int rnd = UnityEngine.Random.Range(0, indexList.Count);
							targetIndex = indexList[rnd];
						}
						m_TargetIndex = targetIndex;
					}
					else if (allList.Count > 1)
					{
						int rnd = UnityEngine.Random.Range(0, allList.Count);
						m_TargetIndex = allList[rnd];
					}
					else
					{
						m_TargetIndex = allList[0];
					}
					break;
				}
				// 指定した敵ID（IDで絞れなかった時は全部だしてランダムにする）
				case eSelectTarget.EnemyID:
				{
					eEnemy enemyID = actionData.TargetEnemyID;
					var indexList = m_enemyCommandSelectDict.ClearAndGet("indexList");
					var allList = m_enemyCommandSelectDict.ClearAndGet("allList");

					for (int index = 0; index < Constants.ENEMY_MAX; ++index)
					{
						cEnemy candidate = m_Enemy[index];
						if (candidate == null) { continue; }
						if (candidate.IsDead) { continue; }
						// Enemies are matched on their ID against the action's target ID, with the
						// same fallback to any living enemy.
						if (candidate.ID == enemyID)
						{
							indexList.Add(index);
						}
						allList.Add(index);
					}

					if (indexList.Count > 0)
					{
						int targetIndex = indexList[0];
						if (indexList.Count > 1)
						{
							int rnd = UnityEngine.Random.Range(0, indexList.Count);
							targetIndex = indexList[rnd];
						}
						m_TargetIndex = targetIndex;
					}
					else if (allList.Count > 1)
					{
						int rnd = UnityEngine.Random.Range(0, allList.Count);
						m_TargetIndex = allList[rnd];
					}
					else
					{
						m_TargetIndex = allList[0];
					}
					break;
				}
				}

				// The action is stored only after a target case finishes, which is what later code
				// and the cost payment read.
				m_EnemyActionData = actionData;
			}

			// デバッグ機能：侍の順番を指定
			if (m_UIMain.DebugReserveSamurai && m_TargetIndex >= 0)
			{
				for (int index = 0; index < m_ActorTurnArray.Length; ++index)
				{
					// Turn-array values below DECK_MAX_MAIN are samurai slots. The first such
					// entry becomes the forced target.
					if (m_ActorTurnArray[index] < Constants.DECK_MAX_MAIN)
					{
						int samuraiIndex = m_ActorTurnArray[index];

						cSamurai samurai = m_Player.Deck.getSamurai(samuraiIndex);
						// 侍が空きの場合はデバッグ機能が効かないので抜ける
						if (samurai == null) { return; }
						// 侍が死んでいたら待っても無駄なので抜ける
						if (samurai.IsDead) { return; }

						m_TargetIndex = m_ActorTurnArray[index];
						break;
					}
				}
			}

			// コストを払う
			if (m_EnemyActionData != null)
			{
				// The cost is paid only once an action has been stored, so the early returns above
				// leave the enemy's resources untouched.
				enemy.PayActionCost(m_EnemyActionData);
			}

			// HP、CP再描画
			cPrefabControllerBattleUIOrderItem order = m_UIMain.GetEnemyOrder(m_ActorIndex);
			if (order != null)
			{
				order.UpdateHPMP(false, false);
			}

			// 敵のHP描画
			cPrefabControllerBattleUIEnemyStatus uiEnemyStatus = m_UIMain.GetEnemyStatus(m_ActorIndex);
			uiEnemyStatus.SetHP(enemy.HP, enemy.HPMax);
		}

		/// <summary>
		/// デバッグ機能：侍を狙えるかどうか.
		/// </summary>
		bool isDebugReserveSamuraiHit(int index)
		{
			// With m_ActorTurn at 0 there is no previous turn slot to inspect, so the result is
			// false.
			if (m_ActorTurn <= 0)
			{
				return false;
			}

			// FindIndex returns the first position holding this samurai index, or -1 when it is
			// absent.
			int turnPosition = System.Array.FindIndex<int>(m_ActorTurnArray, x => x == index);
			if (turnPosition < 0)
			{
				return false;
			}
			// True only when the previous turn slot belongs to an enemy and this samurai is at the
			// current position. For example, with the array {e, 2, ...}, where e is at least
			// DECK_MAX_MAIN, m_ActorTurn 1 and index 2 give true.
			return m_ActorTurnArray[m_ActorTurn - 1] >= Constants.DECK_MAX_MAIN && turnPosition == m_ActorTurn;
		}

		void initCooperation()
		{
			// Setting the A, C and D results to null makes their properties report false and a
			// target of -1 until calcCooperation runs again.
			m_CooperationAResult = null;
			m_CooperationCResult = null;
			m_CooperationDResult = null;
			m_CooperationBarrierResult = eCooperationResultBarrier.None;
			m_feedbackCooperationBarrierCounter = 0;
		}
		void initCooperationTurnStart()
		{
			// This reset covers the turn-start group: its counter and the buff results.
			m_feedbackCooperationTurnStartCounter = 0;
			m_CooperationBuffResult.Clear();
		}
		void initCooperationBeforeEnd()
		{
			// This reset covers the before-end group: its counter and the HP and CP result lists.
			m_feedbackCooperationBeforeEndCounter = 0;
			m_CooperationHPResult.Clear();
			m_CooperationCPResult.Clear();
		}

		/// <summary>
		/// 共闘Aが発生したかどうか
		/// </summary>
		public bool CooperationA
		{
			get
			{
				// A null result counts as not triggered.
				return m_CooperationAResult != null ? m_CooperationAResult.enable : false;
			}
		}
		/// <summary>
		/// 共闘Aのターゲットが誰か
		/// </summary>
		public int CooperationATarget
		{
			get
			{
				// -1 means there is no target, and is also returned when no result exists.
				return m_CooperationAResult != null ? m_CooperationAResult.target : -1;
			}
		}

		/// <summary>
		/// 共闘Cが発生したかどうか
		/// </summary>
		public bool CooperationC
		{
			get
			{
				return m_CooperationCResult != null ? m_CooperationCResult.enable : false;
			}
		}
		/// <summary>
		/// 共闘Cのターゲットが誰か
		/// </summary>
		public int CooperationCTarget
		{
			get
			{
				return m_CooperationCResult != null ? m_CooperationCResult.target : -1;
			}
		}

		/// <summary>
		/// 共闘Dが発生したかどうか
		/// </summary>
		public bool CooperationD
		{
			get
			{
				return m_CooperationDResult != null ? m_CooperationDResult.enable : false;
			}
		}
		/// <summary>
		/// 共闘Dのターゲットが誰か
		/// </summary>
		public int CooperationDTarget
		{
			get
			{
				return m_CooperationDResult != null ? m_CooperationDResult.target : -1;
			}
		}

		/// <summary>
		/// 共闘HPが発生したかどうか
		/// </summary>
		public bool CooperationHP
		{
			get
			{
				// The HP result is a list rather than a single target, so it counts as triggered
				// whenever the list holds any entry.
				return m_CooperationHPResult.Count > 0;
			}
		}
		/// <summary>
		/// 共闘HPのターゲットが誰か
		/// </summary>
		public ArrayList CooperationHPTarget
		{
			get
			{
				// The same list instance is returned, so changes made by a caller show up here.
				return m_CooperationHPResult;
			}
		}

		/// <summary>
		/// 共闘CPが発生したかどうか
		/// </summary>
		public bool CooperationCP
		{
			get
			{
				return m_CooperationCPResult.Count > 0;
			}
		}
		/// <summary>
		/// 共闘CPのターゲットが誰か
		/// </summary>
		public ArrayList CooperationCPTarget
		{
			get
			{
				return m_CooperationCPResult;
			}
		}

		/// <summary>
		/// 共闘Buffが発生したかどうか
		/// </summary>
		public bool CooperationBuff
		{
			get
			{
				return m_CooperationBuffResult.Count > 0;
			}
		}

		/// <summary>
		/// 共闘Barrierが発生したかどうか
		/// </summary>
		public bool CooperationBarrier
		{
			get
			{
				// Block and Reflect count as triggered. None, and any other value, do not.
				switch (m_CooperationBarrierResult)
				{
				case eCooperationResultBarrier.Block:
				case eCooperationResultBarrier.Reflect:
					return true;
				}
				return false;
			}
		}
		/// <summary>
		/// どっちの共闘Barrierが発生したか
		/// </summary>
		public eCooperationResultBarrier CooperationBarrierType
		{
			get
			{
				return m_CooperationBarrierResult;
			}
		}

		/// <summary>
		/// 親密度を返す。
		/// </summary>
		/// <param name="samurai">侍</param>
		/// <returns>親密度レベル</returns>
		public int getIntimacy(cSamurai samurai)
		{
			if (samurai != null)
			{
				// The level comes from the player's intimacy store, keyed by the samurai's unique
				// id. A null samurai gives level 0.
				return m_GameParamManager.Player.Kunoichi.GetIntimacyLevel(samurai.UniqueId);
			}
			return 0;
		}
		/// <summary>
		/// 親密度のデータを返す
		/// </summary>
		/// <param name="samurai">侍</param>
		/// <returns>データ</returns>
		cIntimateData getIntimateData(cSamurai samurai)
		{
			if (samurai != null)
			{
				// The raw intimacy value is used here rather than the level. A negative value
				// yields no data, and every checkCooperation method then returns false.
				int intimacy = m_GameParamManager.Player.Kunoichi.GetIntimacy(samurai.UniqueId);
				if (intimacy >= 0)
				{
					return m_GameParamManager.getIntimateDataFromNum((uint)intimacy);
				}
			}
			return null;
		}

		/// <summary>
		/// 指定した確率で発生するかどうかを計算する
		/// </summary>
		bool checkCooperationRate(int rate)
		{
			// Unity's integer Random.Range excludes its upper bound, so roll is 1 to 99. Rate 50
			// passes on 50 of 99 rolls, rate 0 never passes, and any rate of 99 or more always
			// passes.
			int roll = UnityEngine.Random.Range(1, 100);
			return roll <= rate;
		}
		/// <summary>
		/// 共闘Aが発生するかどうか。
		/// getIntimateDataの代わりにsamuraiを入れて使う
		/// </summary>
		public bool checkCooperationA(cSamurai samurai)
		{
			cIntimateData intimateData = getIntimateData(samurai);
			return intimateData != null && checkCooperationRate(intimateData.CooperationARate);
		}
		/// <summary>
		/// 共闘Bが発生するかどうか。
		/// getIntimateDataの代わりにsamuraiを入れて使う
		/// 共闘B='ダメージバリアのエフェクト出現確率'（だそう）
		/// </summary>
		public bool checkCooperationB(cSamurai samurai)
		{
			cIntimateData intimateData = getIntimateData(samurai);
			return intimateData != null && checkCooperationRate(intimateData.CooperationBRate);
		}
		/// <summary>
		/// 共闘Cが発生するかどうか。
		/// getIntimateDataの代わりにsamuraiを入れて使う
		/// </summary>
		public bool checkCooperationC(cSamurai samurai)
		{
			cIntimateData intimateData = getIntimateData(samurai);
			return intimateData != null && checkCooperationRate(intimateData.CooperationCRate);
		}
		/// <summary>
		/// 共闘Dが発生するかどうか。
		/// getIntimateDataの代わりにtargetの侍を入れて使う
		/// </summary>
		public bool checkCooperationD()
		{
			// Chance D is rolled with the intimacy data of the current target samurai rather than
			// a samurai passed in.
			cIntimateData intimateData = getIntimateData(getTargetSamurai());
			return intimateData != null && checkCooperationRate(intimateData.CooperationDRate);
		}
		/// <summary>
		/// 共闘HPが発生するかどうか
		/// </summary>
		public bool checkCooperationHP(cSamurai samurai)
		{
			cIntimateData intimateData = getIntimateData(samurai);
			return intimateData != null && checkCooperationRate(intimateData.CooperationHPRate);
		}
		/// <summary>
		/// 共闘CPが発生するかどうか
		/// </summary>
		public bool checkCooperationCP(cSamurai samurai)
		{
			cIntimateData intimateData = getIntimateData(samurai);
			return intimateData != null && checkCooperationRate(intimateData.CooperationCPRate);
		}
		/// <summary>
		/// 共闘バフが発生するかどうか
		/// </summary>
		public bool checkCooperationBuff(cSamurai samurai)
		{
			cIntimateData intimateData = getIntimateData(samurai);
			return intimateData != null && checkCooperationRate(intimateData.CooperationBuffRate);
		}
		/// <summary>
		/// 共闘ブロックが発生するかどうか
		/// </summary>
		public bool checkCooperationBlock(cSamurai samurai)
		{
			cIntimateData intimateData = getIntimateData(samurai);
			return intimateData != null && checkCooperationRate(intimateData.CooperationBlockRate);
		}
		/// <summary>
		/// 共闘反射障壁が発生するかどうか
		/// </summary>
		public bool checkCooperationReflect(cSamurai samurai)
		{
			cIntimateData intimateData = getIntimateData(samurai);
			return intimateData != null && checkCooperationRate(intimateData.CooperationReflectRate);
		}

		/// <summary>
		/// 共闘の確率計算を行う
		/// </summary>
		public bool calcCooperation()
		{
			var result = false;
			// New A and C results are made on every call and the barrier is reset, so results left
			// over from an earlier action never carry over. D is not reset here.
			m_CooperationAResult = new cCooperationResult();
			m_CooperationCResult = new cCooperationResult();
			m_CooperationBarrierResult = eCooperationResultBarrier.None;

			if (m_ActorSide == eActorSide.Player)
			{// 侍側行動中は共闘：障壁チェック
				var activeSamurai = m_Player.Deck.getSamurai(m_ActorIndex);
				if(activeSamurai != null)
				{
					// 反射は最優先
					if(checkCooperationReflect(activeSamurai))
					{
						m_CooperationBarrierResult = eCooperationResultBarrier.Reflect;
						result = true;
					}
					// ブロックは反射が失敗したとき
					else if(checkCooperationBlock(activeSamurai))
					{
						m_CooperationBarrierResult = eCooperationResultBarrier.Block;
						result = true;
					}
				}
			}
			if (ActorSide == eActorSide.Enemy)
			{// 敵行動中は共闘：A or Cチェック
				// 共闘A
				for (int index = 0; index < Constants.DECK_MAX_MAIN; ++index)
				{
					// Only living samurai that are down are tried. The first one whose roll passes
					// takes A, so lower slots get the first chance.
					if (m_SamuraiDead[index]) { continue; }
					if (!m_Down[index]) { continue; }

					// 一つでも確率通ったら抜ける
					if (!checkCooperationA(m_Player.Deck.getSamurai(index))) { continue; }

					m_CooperationAResult.enable = true;
					m_CooperationAResult.target = index;
					result = true;
					break;
				}
				// 共闘C
				if (m_EnemyActionData != null)
				{
					// 共闘Cのチェック
					// スタンしたか相手の行動による攻撃対象（敵単体or敵全体）時に相手の行動が混乱or恐怖or怒りだったら抽選が発動する
					if (m_EnemyActionData.Range == eAttackRange.EnemySingle ||
						m_EnemyActionData.Range == eAttackRange.EnemyAll)
					{
						bool[] supportHit = new bool[Constants.DECK_MAX_MAIN];
						for (int index = 0; index < Constants.DECK_MAX_MAIN; ++index)
						{
							supportHit[index] = false;
						}
						// m_BattleStatus and m_SupportHitArray are read in parallel by index. For
						// each confuse, fear or angry status, the per-samurai hit flags of the
						// entry at the same index are OR-ed together.
						for (int index = 0; index < m_BattleStatus.Count; ++index)
						{
							cBattleStatus battleStatus = m_BattleStatus[index] as cBattleStatus;
							if (battleStatus == null) { continue; }
							if (battleStatus.ID != eBattleStatus.Confuse &&
								battleStatus.ID != eBattleStatus.Fear &&
								battleStatus.ID != eBattleStatus.Angry) { continue; }

							cSupportHit supportHitItem = (cSupportHit)m_SupportHitArray[index];
							for (int samuraiIndex = 0; samuraiIndex < Constants.DECK_MAX_MAIN; ++samuraiIndex)
							{
								supportHit[samuraiIndex] |= supportHitItem.Hit[samuraiIndex];
							}
						}

						for (int index = 0; index < Constants.DECK_MAX_MAIN; ++index)
						{
							if (m_SamuraiDead[index]) { continue; }
							// スタンはアクター毎にきちんと保存されてるのでスタンを参照しておく
							if (!m_Stun[index] && !supportHit[index]) { continue; }

							// 一つでも確率通ったら抜ける
							if (!checkCooperationC(m_GameParamManager.Player.Deck.getSamurai(index))) { continue; }

							m_CooperationCResult.enable = true;
							m_CooperationCResult.target = index;
							result = true;
							break;
						}
					}
				}
			}
			// True when any barrier, A or C roll succeeded during this call.
			return result;
		}

		/// <summary>
		/// 共闘Aのフィードバックを行う(実行する時点でon/off分かれてる事)
		/// </summary>
		public void feedbackCooperationA()
		{
			// 敵単体もしくは全体向け攻撃に対してのアクションなら発生する
			if (ActorSide == eActorSide.Enemy && 
				m_CooperationAResult != null && m_CooperationAResult.enable)
			{
				int targetIndex = m_CooperationAResult.target;
				cSamurai samurai = m_GameParamManager.Player.Deck.getSamurai(targetIndex);
				// The A target is recovered from down before the down value for this action is
				// cleared.
				recoveryDown(samurai, false);
				clearDownThisAction();	// 敵からの行動と値が小さくなっても反映しないようにするため
				m_BattleDemo.HealHPEffectForSamurai(targetIndex, 0);
			}
		}
	}
}
