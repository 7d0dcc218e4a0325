/*
 * Computes the result of a kunoichi follow-up attack from a finished cBattleCalc. The constructor
 * that takes a cBattleCalc reads the player's pursuit type, and calcPursuit then averages the
 * positive damages from that calculation. It then either hits every living enemy (AttackForAll) or
 * picks one living enemy that is not down; with InstantDeath that enemy is downed outright unless
 * it is a boss. Results are stored per enemy slot in the Hit, Damage, Resist, Invalid and Down
 * arrays, each five long. One reused index list is cleared by each step that needs it, so no step
 * can rely on its earlier contents.
 */
using System.Collections.Generic;
using Samurai.App.Common;
using UnityEngine;
using System;

namespace Samurai.App.Battle
{
	/// <summary>
	/// クノイチ追撃の計算パラメータ
	/// </summary>
	public class cKunoichiPursuit
	{
		//----------------------------------------------------------------
		//  定数
		//----------------------------------------------------------------
		const int EnemyMax = 5;

		//----------------------------------------------------------------
		//  メンバ変数
		//----------------------------------------------------------------

		/// <summary>
		/// 追撃のタイプ
		/// </summary>
		private eKunoichiPursuit m_Pursuit;

		/// <summary>
		/// 攻撃対象の敵インデックス
		/// </summary>
		private int m_Index;

		/// <summary>
		/// 全攻撃か
		/// </summary>
		private bool m_ForAll;

		/// <summary>
		/// 即死
		/// </summary>
		private bool m_InstantDeath;

		/// <summary>
		/// 攻撃計算
		/// </summary>
		private cBattleCalc m_Calc;

		/// <summary>
		/// 攻撃判定結果
		/// </summary>
		private bool[] m_Hit = new bool[EnemyMax];

		/// <summary>
		/// 攻撃したダメージ
		/// </summary>
		private int[] m_Damage = new int[EnemyMax];

		/// <summary>
		/// 対象がレジストしたか
		/// </summary>
		private bool[] m_Resist = new bool[EnemyMax];

		/// <summary>
		/// 反射・ガード成功
		/// </summary>
		private bool[] m_Invalid = new bool[EnemyMax];

		/// <summary>
		/// ダウンが有るか
		/// </summary>
		private bool[] m_Down = new bool[EnemyMax];

		/// <summary>
		/// This scratch list is shared by calcPursuit, calcPursuitForAll and selectTarget. Fetch it
		/// through ClearAndGetIndexList so that it starts empty.
		/// </summary>
		private List<int> m_indexList = new List<int>();

		//----------------------------------------------------------------
		//  プロパティ
		//----------------------------------------------------------------

		public eKunoichiPursuit Pursuit
		{
			get { return m_Pursuit; }
		}

		public int Index
		{
			get { return m_Index; }
		}

		public bool ForAll
		{
			get { return m_ForAll; }
		}

		public bool InstantDeath
		{
			get { return m_InstantDeath; }
		}

		public bool[] Hit
		{
			get { return m_Hit; }
		}

		public int[] Damage
		{
			get { return m_Damage; }
		}

		public bool[] Resist
		{
			get { return m_Resist; }
		}

		public bool[] Invalid
		{
			get { return m_Invalid; }
		}

		public bool[] Down
		{
			get { return m_Down; }
		}

		private List<int> ClearAndGetIndexList
		{
			get
			{
				m_indexList.Clear();
				return m_indexList;
			}
		}

		private static cGameParamManager ParamManager
		{
			get { return cGameManager.GetInstance().ParamManager; }
		}

		private static cBattleConstantsData BC
		{
			get { return ParamManager.BattleConstantsData; }
		}

		private static System.Random Random
		{
			get { return ParamManager.Random; }
		}

		//----------------------------------------------------------------
		//  メソッド
		//----------------------------------------------------------------

		public cKunoichiPursuit()
		{
			m_Pursuit = ParamManager.Player.Kunoichi.Pursuit;
			m_Index = 0;
			m_ForAll = false;
			// ForAll and InstantDeath are both derived from the single pursuit type, so at most
			// one of them is true.
			if (m_Pursuit == eKunoichiPursuit.AttackForAll)
			{
				m_ForAll = true;
			}
			m_InstantDeath = false;
			if (m_Pursuit == eKunoichiPursuit.InstantDeath)
			{
				m_InstantDeath = true;
			}
			for (int i = 0; i < EnemyMax; ++i)
			{
				m_Hit[i] = false;
				m_Damage[i] = 0;
				m_Resist[i] = false;
				m_Invalid[i] = false;
				m_Down[i] = false;
			}
		}

		/// <summary>
		/// Runs the parameterless constructor first, so the pursuit type and cleared arrays are in
		/// place before calcPursuit reads them.
		/// </summary>
		public cKunoichiPursuit(cBattleCalc calc)
			: this()
		{
			m_Calc = calc;

			calcPursuit();
		}

		/// <summary>
		/// Copies the flags, target index and calculation reference. The five result arrays are
		/// copied element by element, so the copy's arrays are separate from the source's. The
		/// scratch list is not copied; each instance has its own.
		/// </summary>
		public cKunoichiPursuit(cKunoichiPursuit s)
		{
			m_Pursuit = s.m_Pursuit;
			m_Index = s.m_Index;
			m_ForAll = s.m_ForAll;
			m_InstantDeath = s.m_InstantDeath;
			m_Calc = s.m_Calc;
			for (int i = 0; i < EnemyMax; ++i)
			{
				m_Hit[i] = s.m_Hit[i];
				m_Damage[i] = s.m_Damage[i];
				m_Resist[i] = s.m_Resist[i];
				m_Invalid[i] = s.m_Invalid[i];
				m_Down[i] = s.m_Down[i];
			}
		}

		private void calcPursuit()
		{
			// ダメージの平均を求める
			int damage = 0;
			// The average is finished before selectTarget or calcPursuitForAll clears this same
			// list for its own use.
			List<int> damageList = ClearAndGetIndexList;
			foreach (int d in m_Calc.Damage)
			{
				if (d > 0)
				{
					damage += d;
					damageList.Add(d);
				}
			}
			// Zero and negative damages are skipped, and the sum is divided only when two or more
			// hits were counted. For example, {120, 0, 80} gives 200 / 2 = 100. A single hit keeps
			// its own value, and no hits gives 0.
			if (damageList.Count > 1)
			{
				damage = damage / damageList.Count;
			}

			if (m_ForAll)
			{
				calcPursuitForAll(damage);
			}
			else
			{
				// On the single-target path, a successful instant death on a non-boss ends the
				// calculation here with no damage. Otherwise normal damage is computed for the
				// chosen enemy.
				selectTarget();
				if (!calcInstantDeath())
				{
					calcPursuitSingle(m_Index, damage);
				}
			}
		}

		private void calcPursuitForAll(int damage)
		{
			List<int> indexList = ClearAndGetIndexList;
			for (int i = 0; i < EnemyMax; ++i)
			{
				cEnemy enemy = m_Calc.Enemy[i];
				if (enemy == null)
				{
					continue;
				}
				if (enemy.IsDead)
				{
					continue;
				}
				indexList.Add(i);
			}
			// pursuitIndex counts the targets already processed, so PursuitHitRateAttackForAll
			// needs an entry for each living enemy, up to five.
			int pursuitIndex = 0;
			while (indexList.Count > 0)
			{
				// The targets are visited in random order, because pursuitIndex selects the hit rate from
				// PursuitHitRateAttackForAll, so each later target can use a different rate.
				int randomIndex = Random.Next(indexList.Count);
				int index = indexList[randomIndex];
				calcPursuitSingle(index, damage, pursuitIndex);
				indexList.RemoveAt(randomIndex);
				pursuitIndex++;
			}
		}

		/// <summary>
		/// num is read only for AttackForAll; with the other pursuit types, a living target is
		/// always hit.
		/// </summary>
		private void calcPursuitSingle(int index, int damage, int num = 0)
		{
			cEnemy enemy = m_Calc.Enemy[index];
			if (enemy == null)
			{
				return;
			}
			if (enemy.IsDead)
			{
				return;
			}

			m_Hit[index] = true;
			if (m_Pursuit == eKunoichiPursuit.AttackForAll)
			{
				int probability = BC.PursuitHitRateAttackForAll[num];
				if (probability == 100)
				{
					m_Hit[index] = true;
				}
				else
				{
					// r falls between 0 and 99, and the hit is cancelled only when r is above
					// probability.
					int r = Random.Next(100);
					if ((r - probability) > 0)
					{
						m_Hit[index] = false;
					}
				}
			}

			if (m_Hit[index])
			{
				// 命中

				// 食らい判定
				const eElement elm = eElement.Almighty;					// 常時無属性としてチェック
				// The attack is always checked as Almighty. A hit that is reflected, or that the
				// enemy cannot take, is marked Invalid and deals no damage.
				if (enemy.checkStatusAndReserveReflexPhysical(elm) > 0f ||
					!enemy.checkEnableDamage(elm, eWeaponType.None, eAttackType.Physical))
				{
					m_Invalid[index] = true;
				}
				else
				{
					// 最終的にかかるダメージ
					// (基本ダメージ * rate) * weak * resistance * anti * wall * random

					// 追撃の種類によるダメージ倍率
					float damage_gain = getDamageRate();

					// 弱点補正
					float weak = enemy.checkWeakResistance(elm, eWeaponType.None, eAttackType.Physical) ? BC.DamageRateWeak * 0.01f : 1.0f;

					// 耐性
					float resistance = Mathf.Max(enemy.getResistance(elm, eWeaponType.None, eAttackType.None), 0.0f) * 0.01f;

					// 耐性による軽減あり
					if (resistance < 1.0f)
					{
						// Resistance is the enemy's percentage clamped to at least 0 and scaled by
						// 0.01. A value of 100 means full damage, and anything lower counts as
						// resisted; for example, 50 becomes 0.5.
						m_Resist[index] = true;
					}
					if (resistance < 0.0f)
					{
						resistance = 0.0f;
					}

					// アンチ属性倍率
					float anti = enemy.getBattleStatusAntiElementRate(elm);

					// 味方防壁倍率
					float wall = (100 - enemy.checkStatusAndReserveWallPhysical(elm)) * 0.01f;

					// ランダム幅
					// 0.9倍 〜 1.099倍
					float random = 0.9f + Random.Next(200) * 0.001f;

					// Example: base 100, rate 1.5, weak 1.0, resistance 1.0, anti 1.0, wall 30
					// (giving 0.7) and random 0.95 produce 100 × 1.5 × 0.7 × 0.95 = 99.75, which
					// truncates to 99.
					m_Damage[index] = (int)((damage * damage_gain) * weak * resistance * anti * wall * random);
					Debug.Log(eTTY.Battle, string.Format("Damage:{0} : base:{1} rate:{2} weak:{3} resist:{4} anti:{5} wall:{6} random:{7}", m_Damage[index], damage, damage_gain, weak, resistance, anti, wall, random));

					// 残り体力１
					if (enemy.checkMicroDamage(eElement.None, eAttackType.None))
					{
						// An enemy for which checkMicroDamage is true takes exactly 1 damage,
						// overriding the computed value.
						m_Damage[index] = 1;
					}

					if (m_Pursuit == eKunoichiPursuit.Critical)
					{
						// Only the Critical type downs a target through damage; the instant-death
						// path sets Down separately.
						m_Down[index] = true;
					}
				}
			}
		}

		/// <summary>
		/// Picks uniformly among enemies that exist, are alive and are not down. When there is only
		/// one candidate, Random is not consulted.
		/// </summary>
		private void selectTarget()
		{
			List<int> indexList = ClearAndGetIndexList;
			for (int i = 0; i < EnemyMax; ++i)
			{
				cEnemy enemy = m_Calc.Enemy[i];
				if (enemy == null)
				{
					continue;
				}
				if (enemy.IsDead)
				{
					continue;
				}
				if (enemy.Down)
				{
					continue;
				}
				indexList.Add(i);
			}
			if (indexList.Count == 1)
			{
				m_Index = indexList[0];
			}
			else
			{
				int index = Random.Next(indexList.Count);
				m_Index = indexList[index];
			}
		}

		/// <summary>
		/// Returns true only when instant death applies to a non-boss. For a boss, m_InstantDeath
		/// is cleared and the caller falls back to damage. That damage still uses the
		/// failed-instant-death rate, because m_Pursuit is unchanged.
		/// </summary>
		private bool calcInstantDeath()
		{
			if (!m_InstantDeath)
			{
				return false;
			}
			cEnemy checkEnemy = m_Calc.Enemy[m_Index];
			if (checkEnemy.IsBoss())
			{
				// ボスは即死無し
				m_InstantDeath = false;
				return false;
			}
			m_Hit[m_Index] = true;
			m_Down[m_Index] = true;
			return true;
		}

		/// <summary>
		/// Any pursuit type not listed gets a rate of 0, which makes the computed damage 0.
		/// </summary>
		private float getDamageRate()
		{
			float rate = 0.0f;
			switch (m_Pursuit)
			{
				case eKunoichiPursuit.Critical:
					rate = BC.PursuitDamageRateCritical;
					break;
				case eKunoichiPursuit.AttackForAll:
					rate = BC.PursuitDamageRateAttackForAll;
					break;
				case eKunoichiPursuit.InstantDeath:
					rate = BC.PursuitDamageRateFailedInstantDeath;
					break;
			}
			return rate;
		}
	}
}
