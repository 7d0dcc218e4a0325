/*
 * Works out, for one battle action, which targets it reaches and whether each attached status
 * effect lands, depending on the range: one enemy, all enemies, one ally, the whole party or the
 * actor itself, for both samurai and enemy actors. The acting slot comes from m_ActorIndex, and
 * results go into shared state: m_Hit per target, m_Heal for heal commands, and m_SupportHitArray,
 * whose entry i holds the per-target flags for m_BattleStatus[i]. Each "All" variant loops over
 * the slots, skips null or dead ones and calls the matching "Single" variant, so skipped slots
 * keep their earlier flags. A confused actor aimed at its own side is sent to the attack path,
 * calcActionSingleCommon. Nested helpers sort enemies by HP, sort buffs by value and cap poison
 * damage so that it leaves 1 HP.
 */
using System.Collections;
using System.Collections.Generic;
using Samurai.App.Common;
using UnityEngine;

namespace Samurai.App.Battle
{
    public partial class cBattleCalc : Samurai.ThreeD.aBattleCalcBase
	{
		//----------------------------------------------------------------------------------------------------
		public class cCooperationResult
		{
			public bool enable  = false;
			public int  target = -1;
		}

		//----------------------------------------------------------------------------------------------------
		public class cCooperationResultValue
		{
			public int value;
			public int value2;
			public int target = -1;
		}

		//----------------------------------------------------------------------------------------------------
		public enum eBattleStatusCategory
		{
			PositiveParameter = 0,	// ポジバフ-ステータス
			PositiveStatus = 1,     // ポジバフ-状態
			PositiveAll = 2,        // ポジバフ全種類

		}

		public enum eCooperationResultBarrier
		{
			None    = 0,
			Block   = 1,
			Reflect = 2,
		}

		//----------------------------------------------------------------------------------------------------
		private class cSupportHit
		{
			/// <summary>
			/// -1 marks an entry that did not come from a weapon. IsWeapon tests only for this
			/// exact value, so a weapon rate of 0 still counts as a weapon.
			/// </summary>
			private const int c_NotWeapon = -1;

            public eCommandAction CommandAction;
		    public int WeaponRate = c_NotWeapon;
            public bool StatusAction = false;
			/// <summary>
			/// One hit flag per target slot, indexed by the target index the calc methods receive.
			/// All flags start false, so a slot that is never evaluated reads as not hit.
			/// </summary>
			public bool[] Hit = new bool[Constants.ENEMY_MAX];

			public cSupportHit()
			{
				for( int i=0; i<this.Hit.Length; ++i )
				{
					this.Hit[i] = false;
				}
			}

		    public cSupportHit(eCommandAction id, int weaponRate, bool statusAction)
		        : this()
		    {
		        // Every other constructor chains here, and this one first runs the parameterless
		        // constructor, so each instance starts with a cleared Hit array and is logged
		        // once.
		        this.CommandAction  = id;
		        this.WeaponRate = weaponRate;
		        this.StatusAction = statusAction;

                Debug.Log(eTTY.Battle, string.Format("{0},{1},{2}", CommandAction, WeaponRate, StatusAction));
            }

		    public cSupportHit(eCommandAction id)
                : this(id, c_NotWeapon, false)
            {
            }
            public cSupportHit(eCommandAction id, int weaponRate)
			    :this( id, weaponRate, false )
			{
			}

			/// <summary>
			/// Status-only entry, with no command action and no weapon rate.
			/// </summary>
			public cSupportHit(bool statusAction)
				:this( eCommandAction.None, c_NotWeapon, statusAction )
			{
			}

			public cSupportHit(eCommandAction id, bool statusAction)
				:this( id, c_NotWeapon, statusAction )
			{
			}

			public bool IsWeapon()
			{
				if( this.WeaponRate == c_NotWeapon ) return false;
				return true;
			}
		}

		//----------------------------------------------------------------------------------------------------
		public class cCompareEnemyHP : IComparer
		{
			private cBattleCalc m_bc;

			public cCompareEnemyHP( cBattleCalc bc ){
				m_bc = bc;
			}

			/// <summary>
			/// x and y are boxed enemy slot indices, not enemies, and an empty slot counts as 0 HP.
			/// The difference sorts ascending: HP 30 against 50 gives -20, so the weaker enemy
			/// comes first.
			/// </summary>
			int IComparer.Compare( object x, object y )
			{
				cEnemy enemyX = m_bc.Enemy[(int)x];
				cEnemy enemyY = m_bc.Enemy[(int)y];

				int hpX = (enemyX != null)? enemyX.HP : 0;
				int hpY = (enemyY != null)? enemyY.HP : 0;

				return hpX - hpY;
			}
		}

		private class cCalcPoisonDamage
		{
			private int m_Hp;
			private int m_Damage;

			public cCalcPoisonDamage( int hp, int damage )
			{
				//--------------------
				//--------------------
				m_Damage = damage;
				//--------------------
				//--------------------
				m_Hp = hp - damage;

				// Damage may not take HP below 1. With hp 10 and damage 15, m_Hp becomes -5 and
				// excess is 6, so Damage drops to 9 and Hp ends at 1.
				if( m_Hp < 1 )
				{
					int excess = 1 - m_Hp;

					m_Damage -= excess;
					m_Hp = 1;
				}
			}

			public int Hp
			{
				get{ return m_Hp; }
			}

			public int Damage
			{
				get{ return m_Damage; }
			}
		}

		//--------------------
		private class cBuffItem
		{
			public eBattleStatus status;
			public float value;

			public cBuffItem( eBattleStatus s, float v )
			{
				status = s;
				value  = v;
			}
		}

		private class cBuffComparer : IComparer
		{
			public cBuffComparer()
			{}

			/// <summary>
			/// Sorts buffs by descending value, strongest first. A null or non-cBuffItem argument
			/// compares as equal to anything.
			/// </summary>
			int IComparer.Compare( object sx, object sy )
			{
				cBuffItem x = sx as cBuffItem;
				cBuffItem y = sy as cBuffItem;

				if (x == null) return 0;
				if (y == null) return 0;

				if( x.value > y.value ) return -1;
				if( x.value < y.value ) return  1;

				return 0;
			}
		}

		#region 敵のステータス計算
		//----------------------------------------------------------------------------------------------------
		// 敵視点のサポートアクション
		//----------------------------------------------------------------------------------------------------
		private void calcSupportActionCommon( int targetIndex, cBattleActor actor, cBattleActor target )
        {
            // Runs once per attached status and writes this target's result into the cSupportHit
            // at the same index, so m_SupportHitArray must hold at least m_BattleStatus.Count
            // entries.
            for (int i = 0; i < this.m_BattleStatus.Count; ++i)
			{
				// 命中計算
				bool hit = cBattleCalcCommon.calcFormulaStatusHitAction( this.ActionCommonData, actor, target, (int)((cSupportHit)m_SupportHitArray[i]).WeaponRate, 100, 100 );

				// The overrides run in a fixed order. The debug flag and a direct-hit status can
				// only turn a miss into a hit, and the guard check comes last, so a guarding
				// target is never hit whatever came before.
				if( m_UIMain.DebugDown ) hit = true;

				// 状態異常耐性
				cBattleStatusData data = m_GameParamManager.getBattleStatusData( ((cBattleStatus)this.m_BattleStatus[i]).ID );
				// With no status data the direct-hit check is skipped. Only negative-trend
				// statuses can be forced through by the actor's direct-hit status.
				if( data != null
				&& data.StatusTrend == eStatusTrend.Negative )
				{
					// ネガティブ状態異常に耐性のあるステータスが付与された
					if( actor.checkBattleStatusDirectHitNegativeStatus() ) hit = true;
				}

				if (target.IsGuard) hit = false;

				((cSupportHit)m_SupportHitArray[i]).Hit[targetIndex] = hit;
			}
		}

		//----------------------------------------------------------------------------------------------------
		// サムライ側アクション：対敵位置
		//----------------------------------------------------------------------------------------------------
		private void calcActionSamuraiEnemySingle( int targetIndex, bool recalc = false )
		{
			// The acting samurai comes from m_ActorIndex, and recalc is passed unchanged to
			// calcActionSingleCommon.
			cSamurai player = m_Player.Deck.getSamurai( m_ActorIndex );
			cEnemy   enemy  = m_Enemy[targetIndex];

			this.calcActionSingleCommon( targetIndex, player, enemy, recalc );
		}

		//----------------------------------------------------------------------------------------------------
		// サムライ側アクション：敵全員
		//----------------------------------------------------------------------------------------------------
		private void calcActionSamuraiEnemyAll()
		{
			for( int ei=0; ei<Constants.ENEMY_MAX; ++ei )
			{
				cEnemy enemy = m_Enemy[ei];

				if( enemy == null ) continue;
				if( enemy.IsDead ) continue;

				this.calcActionSamuraiEnemySingle( ei );
			}
		}

		//----------------------------------------------------------------------------------------------------
		// サムライ側アクション：サムライ回復
		//----------------------------------------------------------------------------------------------------
		private void calcActionSamuraiHeal()
		{
			// Only heal commands set m_Heal; for any other command it keeps its previous value.
			if( !m_CommandActionData.isHealCommand ) return;

			cSamurai samurai = m_Player.Deck.getSamurai( m_ActorIndex );

			int matk  = samurai.MAtk;
			int param = m_CommandActionData.getParam( this.getCommandLevel( samurai ) );

			// Heal is a percentage of magic attack set by the parameter for the command's level,
			// then scaled by the caster's heal rate. MAtk 200 with param 150 gives 300, and a heal
			// rate of 1.2 then gives 360, with any fraction dropped.
			m_Heal = matk * param * 1 / 100;

			m_Heal = (int)(m_Heal * samurai.getBattleStatusHealRate());

		}

		//----------------------------------------------------------------------------------------------------
		// サムライ側アクション：対サムライ位置
		//----------------------------------------------------------------------------------------------------
		private void calcActionSamuraiPartySingle( int targetIndex, bool recalc = false )
		{
			cSamurai player = m_Player.Deck.getSamurai( m_ActorIndex );

			// A confused samurai attacks the ally instead of supporting it, so the normal hit and
			// support steps are skipped.
			if (player.checkBattleStatusConfuse())
			{
                this.calcActionSamuraiAttackPartySingle(targetIndex, recalc);
                return;
			}

			// An action on an ally always reaches its target. Any attached statuses are then
			// handled without an accuracy roll.
			m_Hit[targetIndex] = true;

			if( m_BattleStatus.Count > 0 )
			{
				this.calcSupportActionSamuraiPartySingle( targetIndex );
			}
		}

		//----------------------------------------------------------------------------------------------------
		// サムライ側アクション：対サムライ全体
		//----------------------------------------------------------------------------------------------------
		private void calcActionSamuraiPartyAll()
		{
			for( int pi=0; pi<Constants.DECK_MAX_MAIN; ++pi )
			{
				cSamurai player = m_Player.Deck.getSamurai( pi );

				if( player == null ) continue;
				if( player.IsDead ) continue;

				this.calcActionSamuraiPartySingle( pi );
			}
		}

		//----------------------------------------------------------------------------------------------------
		// サムライ側アクション：自分自身
		//----------------------------------------------------------------------------------------------------
		private void calcActionSamuraiMyself()
		{
			cSamurai player = m_Player.Deck.getSamurai( m_ActorIndex );

			// A counter command is stored on the samurai as its pending Interrupt rather than
			// resolved now.
			if (m_CommandActionData.isCounterCommand) {
				player.Interrupt = m_CommandActionData;
			}

			if( m_BattleStatus.Count > 0 )
			{
				this.calcSupportActionSamuraiMyself();
			}
		}

		//----------------------------------------------------------------------------------------------------
		// サムライ行動:対敵位置
		//----------------------------------------------------------------------------------------------------
		private void calcActionSamuraiAttackPartySingle( int targetIndex, bool recalc = false )
		{
			// Reached when a confused samurai targets an ally: the ally takes the defender's place
			// in the shared single-target calculation.
			cSamurai player = m_Player.Deck.getSamurai( m_ActorIndex );
			cSamurai target  = m_Player.Deck.getSamurai( targetIndex );

			this.calcActionSingleCommon( targetIndex, player, target, recalc );
		}

		//----------------------------------------------------------------------------------------------------
		// 敵行動：対サムライ位置
		//----------------------------------------------------------------------------------------------------
		private void calcActionEnemySamuraiSingle( int targetIndex, bool recalc = false )
		{
			cEnemy   enemy  = m_Enemy[m_ActorIndex];
			cSamurai player = m_Player.Deck.getSamurai( targetIndex );

			this.calcActionSingleCommon( targetIndex, enemy, player, recalc );
		}

		//----------------------------------------------------------------------------------------------------
		// 敵行動：対サムライ全体
		//----------------------------------------------------------------------------------------------------
		private void calcActionEnemySamuraiAll()
		{
			for( int pi=0; pi<Constants.DECK_MAX_MAIN; ++pi )
			{
				cSamurai player = m_Player.Deck.getSamurai( pi );

				if( player == null ) continue;
				if( player.IsDead ) continue;

				this.calcActionEnemySamuraiSingle( pi );
			}
		}

		//----------------------------------------------------------------------------------------------------
		// 敵行動：対敵位置
		//----------------------------------------------------------------------------------------------------
		private void calcActionEnemyPartySingle( int targetIndex, bool recalc = false )
		{
			cEnemy enemy = m_Enemy[m_ActorIndex];

			if (enemy.checkBattleStatusConfuse())
			{
                this.calcActionEnemyAttackEnemySingle(targetIndex, false);
                return;
            }

            m_Hit[targetIndex] = true;

			if( m_BattleStatus.Count > 0 )
			{
				this.calcSupportActionEnemyPartySingle( targetIndex );
			}
		}

		//----------------------------------------------------------------------------------------------------
		private void calcActionEnemyAttackEnemySingle(int targetIndex, bool recalc = false)
		{
			cEnemy attacker = m_Enemy[m_ActorIndex];
			cEnemy defencer = m_Enemy[targetIndex];

			// A non-confused enemy never damages its own side; in that case the method does
			// nothing.
			if (!attacker.checkBattleStatusConfuse()) return;

            this.calcActionSingleCommon(targetIndex, attacker, defencer, recalc);
		}

		//----------------------------------------------------------------------------------------------------
		// 敵行動：敵回復
		//----------------------------------------------------------------------------------------------------
		private void calcActionEnemyHeal()
		{
			if( !m_EnemyActionData.isHealCommand ) return;

			cEnemy enemy = m_Enemy[m_ActorIndex];

			int matk  = enemy.MAtk;
			int param = m_EnemyActionData.Param;

			// Same formula as the samurai heal, but the parameter comes straight from the enemy
			// action, with no command level. MAtk 80 and Param 50 give 40 before the heal-rate
			// multiplier.
			m_Heal = matk * param * 1 / 100;

			m_Heal = (int)(m_Heal * enemy.getBattleStatusHealRate());
		}

		//----------------------------------------------------------------------------------------------------
		// 敵行動：対敵全員
		//----------------------------------------------------------------------------------------------------
		private void calcActionEnemyPartyAll()
		{
			for( int pi=0; pi<Constants.ENEMY_MAX; ++pi )
			{
				cEnemy enemy = m_Enemy[pi];

				if( enemy == null ) continue;
				if( enemy.IsDead ) continue;

				this.calcActionEnemyPartySingle( pi );
			}

		}

		//----------------------------------------------------------------------------------------------------
		// 敵行動：自分自身
		//----------------------------------------------------------------------------------------------------
		private void calcActionEnemyMyself()
		{
			// Only the attached statuses matter here. Non-weapon entries are marked hit at the
			// actor's own slot through the samurai-side self routine.
			if( m_BattleStatus.Count > 0 )
			{
				this.calcSupportActionSamuraiMyself();
			}
		}

		//----------------------------------------------------------------------------------------------------
		// サポート行動：サムライ視点 対敵位置
		//----------------------------------------------------------------------------------------------------
		private void calcSupportActionSamuraiEnemySingle( int targetIndex )
            {
			cSamurai player   = m_Player.Deck.getSamurai( m_ActorIndex );
			cEnemy   enemy    = m_Enemy[targetIndex];

			// Unlike calcSupportActionCommon, this path uses the target's resistance to the status
			// and a support hit rate, not the attack hit formula.
			for( int i=0; i<this.m_BattleStatus.Count; ++i )
			{
                bool directHit = false;
			    int resist = 0;
                cBattleStatusData data = m_GameParamManager.getBattleStatusData( ((cBattleStatus)this.m_BattleStatus[i]).ID );
				if( data != null )
				{
					// Resistance is the enemy's condition rate for this status. With no status
					// data it stays 0 and no direct hit applies.
					resist = enemy.ConditionRate(data.ID);
					if (data.StatusTrend == eStatusTrend.Negative)
					{
                        // ネガティブ状態異常に耐性のあるステータスが付与された
                        if (player.checkBattleStatusDirectHitNegativeStatus()) directHit = true;
                    }
                }

				float rate;
				// A positive weapon rate is used as the hit rate; otherwise the rate comes from
				// the samurai and the command. A WeaponRate of 0 takes this fallback, although
				// IsWeapon reports it as a weapon.
				if( ((cSupportHit)m_SupportHitArray[i]).WeaponRate > 0 ) rate = ((cSupportHit)m_SupportHitArray[i]).WeaponRate;
				else                                                         rate = cBattleCalcCommon.calcSupportHitRate( player, this.m_CommandActionData );

			    // A direct-hit status raises the rate to 100, but the resistance is still passed
			    // to the accuracy check.
			    if (directHit) rate = 100;

				bool hit = cBattleCalcCommon.calcSupportAccuracy( rate, enemy, resist );

				if( m_UIMain.DebugDown ) hit = true;
				// Guard is checked after the debug override, so a guarding enemy is never hit.
				if (enemy.IsGuard) hit = false;

				((cSupportHit)m_SupportHitArray[i]).Hit[targetIndex] = hit;
			}
		}

		//----------------------------------------------------------------------------------------------------
		// サポート行動：サムライ視点 敵全員
		//----------------------------------------------------------------------------------------------------
		private void calcSupportActionSamuraiEnemyAll()
		{
			for( int ei=0; ei<Constants.ENEMY_MAX; ++ei )
			{
				cEnemy enemy = m_Enemy[ei];

				if( enemy == null ) continue;
				if( enemy.IsDead ) continue;

				this.calcSupportActionSamuraiEnemySingle( ei );
			}
		}

		//----------------------------------------------------------------------------------------------------
		// サポート行動：サムライ視点 対サムライ位置
		//----------------------------------------------------------------------------------------------------
		private void calcSupportActionSamuraiPartySingle( int targetIndex )
		{
			// Support aimed at an ally skips accuracy, resistance and guard. Every non-weapon
			// entry is marked hit, and weapon entries keep their previous flag for this slot.
			foreach( cSupportHit supportHit in m_SupportHitArray )
			{
				// 武器攻撃ではない場合
				if( !supportHit.IsWeapon() )
				{
					supportHit.Hit[targetIndex] = true;	// 命中させる
				}
			}
		}

		//----------------------------------------------------------------------------------------------------
		// サポート行動：サムライ視点 対サムライ全員
		//----------------------------------------------------------------------------------------------------
		private void calcSupportActionSamuraiPartyAll()
		{
			for( int pi=0; pi<Constants.DECK_MAX_MAIN; ++pi )
			{
				cSamurai player = m_Player.Deck.getSamurai( pi );

				if( player == null ) continue;
				if( player.IsDead ) continue;

				this.calcSupportActionSamuraiPartySingle( pi );
			}
		}

		//----------------------------------------------------------------------------------------------------
		// サポート行動：サムライ 自分自身
		//----------------------------------------------------------------------------------------------------
		private void calcSupportActionSamuraiMyself()
		{
			// Self-targeting reuses the ally path with the actor's own slot.
			this.calcSupportActionSamuraiPartySingle( this.m_ActorIndex );
		}

		//----------------------------------------------------------------------------------------------------
		// サポート行動：敵 対サムライ位置
		//----------------------------------------------------------------------------------------------------
		private void calcSupportActionEnemySamuraiSingle( int index )
		{
			cEnemy   enemy   = m_Enemy[this.m_ActorIndex];
			cSamurai player  = m_Player.Deck.getSamurai( index );

			for( int i=0; i<this.m_BattleStatus.Count; ++i )
			{
				cSupportHit hit = (cSupportHit)m_SupportHitArray[i];

				int resist = 0;
                bool directHit = false;
				cBattleStatusData data = m_GameParamManager.getBattleStatusData( ((cBattleStatus)this.m_BattleStatus[i]).ID );
				if( data != null )
				{
					// Resistance comes from the target samurai. For negative statuses, the enemy's
					// direct-hit status can force the rate to 100.
					resist = player.ConditionRate(data.ID);
					if( data.StatusTrend == eStatusTrend.Negative )
					{
						// ネガティブ状態異常に耐性のあるステータスが付与された
						if( enemy.checkBattleStatusDirectHitNegativeStatus() ) directHit = true;
					}
				}

				float rate;
				// The fallback rate is the enemy action's AddStatusRate, not a value computed from
				// the actor.
				if( hit.WeaponRate > 0 ) rate = hit.WeaponRate;
				else                        rate = this.m_EnemyActionData.AddStatusRate;

			    if (directHit) rate = 100;

				bool calcHit = cBattleCalcCommon.calcSupportAccuracy( rate, player, resist );

				// The enemy side uses the DebugMortalEnemy flag rather than DebugDown, and guard
				// still overrides it.
				if( m_UIMain.DebugMortalEnemy ) calcHit = true;
				if (player.IsGuard) calcHit = false;

				hit.Hit[index] = calcHit;
			}
		}

		//----------------------------------------------------------------------------------------------------
		// サポート行動：敵 対サムライ全員
		//----------------------------------------------------------------------------------------------------
		private void calcSupportActionEnemySamuraiAll()
		{
			for( int pi=0; pi<Constants.DECK_MAX_MAIN; ++pi )
			{
				cSamurai player = m_Player.Deck.getSamurai( pi );

				if( player == null ) continue;
				if( player.IsDead ) continue;

				this.calcSupportActionEnemySamuraiSingle( pi );
			}
		}

		//----------------------------------------------------------------------------------------------------
		// サポート行動：敵 対敵位置
		//----------------------------------------------------------------------------------------------------
		private void calcSupportActionEnemyPartySingle( int targetIndex )
		{
			// Same as the samurai-side ally support: non-weapon entries hit unconditionally, and
			// weapon entries are left as they were.
			foreach( cSupportHit supportHit in m_SupportHitArray )
			{
                // 武器攻撃ではない場合
				if( !supportHit.IsWeapon() )
				{
					supportHit.Hit[targetIndex] = true;	// 命中させる
				}
			}
		}


		//----------------------------------------------------------------------------------------------------
		// サポート行動：敵 対敵全員
		//----------------------------------------------------------------------------------------------------
		private void calcSupportActionEnemyPartyAll()
		{
			for( int ei=0; ei<Constants.ENEMY_MAX; ++ei )
			{
				cEnemy enemy = m_Enemy[ei];

				if( enemy == null ) continue;
				if( enemy.IsDead ) continue;

				this.calcSupportActionEnemyPartySingle( ei );
			}
		}

		//----------------------------------------------------------------------------------------------------
		// サポート行動：敵 自分自身
		//----------------------------------------------------------------------------------------------------
		private void calcSupportActionEnemyMyself()
		{
			// Marks the enemy's own slot through the enemy-side ally routine.
			this.calcSupportActionEnemyPartySingle( this.m_ActorIndex );
		}
		#endregion
	}
}
