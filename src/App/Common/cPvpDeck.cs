/*
 * Holds a PvP party of up to four samurai in fixed slots, where any slot may be null, and answers
 * party-wide questions by scanning every slot. Most queries skip empty slots, and many also skip
 * members whose IsDead is true. Battle code uses initializeParam to set each member's starting MP
 * from the battle constants, then addMp and addMpByAction to raise it after actions. Members are
 * held by reference: copy, clone and updateSamurai store the given cSamurai objects themselves, so
 * two decks can share the same members.
 */
using System;
using System.Collections;

namespace Samurai.App.Common
{
	/// <summary>
	/// PVP編成データ
	/// </summary>
	public class cPvpDeck
	{
		public const int MAX_SAMURAI_NUM = 4;

		/// <summary>
		/// Slot order matters: slot 0 is the leader, and packSamurai can close gaps.
		/// </summary>
		private cSamurai[] m_Samurai = new cSamurai[MAX_SAMURAI_NUM];
		
		public cPvpDeck()
		{
		}
		
		public int SamuraiMax
		{
			get{ return MAX_SAMURAI_NUM;}
		}

		public cSamurai[] Samurai
		{
			get{ return m_Samurai;}
		}

		/// <summary>
		/// The finalizer only nulls the slots.
		/// </summary>
		~cPvpDeck()
		{
			clear();
		}
		
		public void initializeParam()
		{
			// This sets a static on cSamurai, so the value applies to every samurai, not just this
			// deck's.
			cSamurai.HPMin = 0;
			global::Samurai.App.Battle.cBattleConstantsData pvpBC = cGameManager.GetInstance().ParamManager.BattleConstantsData;
			for( int i = 0; i < SamuraiMax; i++ )
			{
				if( m_Samurai[i] == null )
					continue;
				m_Samurai[i].initializeParam(false);
				// Starting MP is a percentage of MPMax chosen by weapon type, using integer maths:
				// MPMax 250 at 40 gives 10000 / 100 = 100, and MPMax 33 at 50 gives 1650 / 100 =
				// 16 after truncation.
				int chakra = m_Samurai[i].MPMax * pvpBC.GetPvpChakraInitialValue( m_Samurai[i].WeaponType ) / 100;
				m_Samurai[i].MP = chakra;
			}
		}
		
		public void clear()
		{
			for( int i = 0; i < SamuraiMax; i++ )
			{
				setSamurai( i, null );
			}
		}	

		public void setSamurai( int index, cSamurai samurai )
		{
			// Out-of-range indices are ignored silently.
			if( index >= 0 && index < SamuraiMax )
			{
				m_Samurai[index] = samurai;
			}
		}

		/// <summary>
		/// Moves the next filled slot into each empty one and keeps the members' order. For
		/// example, [A, null, null, B] becomes [A, B, null, null]: at i = 1 the scan finds B at j =
		/// 3, and at i = 2 nothing is left.
		/// </summary>
		public void packSamurai()
		{
			for( int i = 0; i < SamuraiMax; i++ )
			{
				if( m_Samurai[i] != null )
					continue;
				for( int j = i+1; j < SamuraiMax; j++ )
				{
					if( m_Samurai[j] == null )
						continue;
					m_Samurai[i] = m_Samurai[j];
					m_Samurai[j] = null;
					break;
				}
			}
		}
		
		public cSamurai getSamurai( int index )
		{
			if( index >= 0 && index < SamuraiMax )
			{
				return m_Samurai[index];
			}
			else
			{
				return null;
			}
		}

		public cSamurai getLeaderSamurai()
		{
			// This can be null unless slot 0 is filled, for example after packSamurai.
			return m_Samurai[0];
		}

		public void reset(
			)
		{
		}
		
		/// <summary>
		/// Empty and dead slots get nothing, because the per-slot overload checks for them.
		/// </summary>
		public void addMp( int num )
		{
			for( int i = 0; i < SamuraiMax; i++ )
			{
				addMp( i, num );
			}
		}
		
		public void addMp( int index, int num )
		{
			if( m_Samurai[index] == null )
			{
				return;
			}
			if( m_Samurai[index].IsDead == true )
			{
				return;
			}
			m_Samurai[index].MP += num;
		}

		public void addMpByAction( int actorIndex, bool isWeak, bool isCritical, eCommandAction action )
		{
			// MP is granted only when the actor's command index for this action is 1. A critical
			// hit takes priority over a weak-point hit, which takes priority over a normal hit.
			if( m_Samurai[actorIndex].getCommandActionIndex(action) != 1 )
				return;
					
			global::Samurai.App.Battle.cBattleConstantsData pvpBC = cGameManager.GetInstance().ParamManager.BattleConstantsData;
			if( isCritical == true )
			{
				addMp( actorIndex, pvpBC.MPRecoveryByAttackCriticalPvP );
			}
			else if( isWeak == true )
			{
				addMp( actorIndex, pvpBC.MPRecoveryByAttackWeakPvP );
			}
			else
			{
				addMp( actorIndex, pvpBC.MPRecoveryByAttackNormalPvP );
			}
		}
		
		/// <summary>
		/// The total deck cost of the filled slots, so an empty deck costs 0.
		/// </summary>
		public int Cost
		{
			get
			{
				int cost = 0;
				for( int i = 0; i < SamuraiMax; i++ )
				{
					if( m_Samurai[i] == null )
						continue;
					cost += m_Samurai[i].Data.DeckCost;
				}
				return cost;
			}
		}

		public cPvpDeck clone()
		{
			cPvpDeck pvpDeck = new cPvpDeck();

			pvpDeck.copy( this );
			return pvpDeck;
		}

		/// <summary>
		/// Copies slot references from src, so both decks then point at the same members.
		/// </summary>
		public void copy( cPvpDeck src )
		{
			for( int i = 0; i < SamuraiMax; i++ )
			{
				setSamurai( i, src.getSamurai(i) );
			}
			reset();
		}
		/// <summary>
		/// This and the three checks below return true when every filled slot matches, including a
		/// deck with no members at all.
		/// </summary>
		public bool checkElementSet( eElement e )
		{
			for( int i = 0; i < SamuraiMax; i++ )
			{
				if( m_Samurai[i] == null )
					continue;
				if( m_Samurai[i].Element != e )
					return false;
			}
			return true;
		} 
		public bool checkTypeSet( eSamuraiType t )
		{
			for( int i = 0; i < SamuraiMax; i++ )
			{
				if( m_Samurai[i] == null )
					continue;
				if( m_Samurai[i].SamuraiType != t )
					return false;
			}
			return true;
		} 
		public bool checkSexSet( eSex s )
		{
			for( int i = 0; i < SamuraiMax; i++ )
			{
				if( m_Samurai[i] == null )
					continue;
				if( m_Samurai[i].Sex != s )
					return false;
			}
			return true;
		} 
		public bool checkWeaponTypeSet( eWeaponType t )
		{
			for( int i = 0; i < SamuraiMax; i++ )
			{
				if( m_Samurai[i] == null )
					continue;
				if( m_Samurai[i].WeaponType != t )
					return false;
			}
			return true;
		} 
		/// <summary>
		/// Swaps in the new object in every slot whose Serial matches. Nothing changes when the
		/// game manager instance is null.
		/// </summary>
		public void updateSamurai( cSamurai samurai )
		{
			for( int i = 0; i < SamuraiMax; i++ )
			{
				if( m_Samurai[i] == null )
					continue;
				if( m_Samurai[i].Serial == samurai.Serial )
				{
					cGameManager gameManager = cGameManager.GetInstance();
					if( gameManager != null )
					{
			        	m_Samurai[i] = samurai;
	                }
				}
			}
		}
			
		//戦闘力の合計の取得
		public int TotalPower
		{
			get
			{
				int sum = 0;
				for( int i = 0; i < SamuraiMax; i++ )
				{
					if( m_Samurai[i] == null )
						continue;
					sum += m_Samurai[i].TotalPower;
				}
				return sum;
			}
		}
		//敏捷の合計の取得
		public int TotalAgility
		{
			get
			{
				int sum = 0;
				for( int i = 0; i < SamuraiMax; i++ )
				{
					if( m_Samurai[i] == null )
						continue;
					sum += m_Samurai[i].Agi;
				}
				return sum;
			}

		}
		/// <summary>
		/// Counts the members that are not dead; getAliveSamuraiNum gives the same count.
		/// </summary>
		public int getNumberOfExistSamurai()
		{
			int count = 0;
			foreach( cSamurai samurai in m_Samurai )
			{
				if( samurai == null ) continue;
				if( samurai.IsDead == false )
					count++;
			}
			return count;
		}
		public int getTotalHpOfExistSamurai()
		{
			int total = 0;
			foreach( cSamurai samurai in m_Samurai )
			{
				if( samurai == null ) continue;
				if( samurai.IsDead == true ) continue;
				total += samurai.HP;
			}
			return total;
		}
		/// <summary>
		/// Unlike the two methods above, this one also sums the HP and HPMax of dead members.
		/// </summary>
		public float getTotalHpRateOfExistSamurai()
		{
			int total = 0;
			int totalMax = 0;
			foreach( cSamurai samurai in m_Samurai )
			{
				if( samurai == null ) continue;
				total+= samurai.HP;
				totalMax+= samurai.HPMax;
			}
			return ( float )total / ( float )totalMax;
		}
		public int getNumberOfSamurai()
		{
			int count = 0;
			foreach( cSamurai samurai in m_Samurai )
			{
				if( samurai == null )
					continue;
				count++;
			}
			return count;
		}
		public ArrayList getExistSamuraiList()
		{
			ArrayList list = new ArrayList();
			foreach( cSamurai samurai in m_Samurai )
			{
				if( samurai == null ) continue;
				if( samurai.IsDead == true ) continue;
				list.Add( samurai );
			}
			return list;
		}

		/// <summary>
		/// Compares by reference, so passing null returns true when any slot is empty.
		/// </summary>
		public bool checkSamuraiInclude( cSamurai sam )
		{
			foreach( cSamurai tmp in m_Samurai )
			{
				if( tmp == sam )
					return true;
			}
			return false;
		}
		public bool checkDamagedSamurai()
		{
			foreach( cSamurai samurai in m_Samurai )
			{
				if( samurai == null )
					continue;
				if( samurai.HP < samurai.HPMax )
					return true;
			}
			return false;
		}
		public bool checkExistUnderHalfHPSamurai()
		{
			foreach( cSamurai samurai in m_Samurai )
			{
				if( samurai == null )
					continue;
				if( samurai.IsDead == false && samurai.getHPRate() < 0.5f )
					return true;
			}
			return false;
		}

		/// <summary>
		/// Dead members are included here as well.
		/// </summary>
		public void clearAllOneShotBattleStatus()
		{
			foreach( cSamurai samurai in m_Samurai )
			{
				if( samurai == null )
					continue;
				samurai.clearOneShotBattleStatus();
				samurai.updateDown();
			}
		}

		/**
		 * パーティーの体力が指定したレートを下回っているかチェックする
		 * includeDeadがtrueの場合、死んでいるメンバーも体力0として既定の体力に計上します。
		 * 
		 * @param	rate
		 * @param	includeDead
		 * @return
		 */
		public bool checkUnderHPRate( float rate, bool includeDead = false )
		{
			int index;
			
			int totalMax = 0;
			int totalHp = 0;
			for( index = 0; index < this.SamuraiMax; ++index )
			{
				cSamurai samurai = this.getSamurai( index );
				if ( samurai == null ) continue;
				if ( includeDead == false && samurai.IsDead == true ) continue;

				totalMax += samurai.HPMax;
				totalHp += samurai.HP;
			}
			// Example: a living member at 60/100 and a dead one at 0/100 give 0.6 when the dead
			// are excluded and 0.3 when they are included, so with a rate of 0.5 the result is
			// false and then true.
			float current = ( float )totalHp / ( float )totalMax;
			if ( current < rate )
			{
				return true;
			}
			return false;
		}
		
		/**
		 * パーティーの体力が指定したレートを下回っているかチェックする、死んだメンバーも含める。
		 * @param	rate
		 * @return
		 */
		public bool checkUnderHPRateIncludeDead( float rate )
		{
			return this.checkUnderHPRate( rate, true );
		}

		public void UpdateBattleStatusAll( eTimingSkillEffectEnd timing, cSamurai samurai )
		{
			foreach( cSamurai battler in m_Samurai )
			{
				if( battler == null ) continue;
				if( battler.IsDead == true ) continue;
				battler.UpdateBattleStatus( timing, samurai, false );
			}
		}
		
		public bool checkUniqueSamurai( eSamurai uniqueId )
		{
			foreach( cSamurai battler in m_Samurai )
			{
				if( battler == null ) continue;
				if( battler.IsDead == true ) continue;
				if( battler.UniqueId == uniqueId ) return true;
			}
			return false;
		}
		
		public bool checkUniqueSamurai( int uniqueId )
		{
			return checkUniqueSamurai( (eSamurai) uniqueId );
		}
		
		public bool checkElementSamurai( eElement element )
		{
			foreach( cSamurai battler in m_Samurai )
			{
				if( battler == null ) continue;
				if( battler.IsDead == true ) continue;
				if( battler.Element == element ) return true;
			}
			return false;
		}
		
		public bool checkWeaponTypeSamurai( eWeaponType weaponType )
		{
			foreach( cSamurai battler in m_Samurai )
			{
				if( battler == null ) continue;
				if( battler.IsDead == true ) continue;
				if( battler.WeaponType == weaponType ) return true;
			}
			return false;
		}
		
		public cSamurai getRandomAliveSamuraiOnReserve()
		{
			ArrayList aliveSamurais = new ArrayList();
			for( int i = 0; i < this.SamuraiMax; ++i )
			{
				cSamurai battler = this.getSamurai( i );
				if( battler == null ) continue;
				if( battler.IsDead == true ) continue;
				aliveSamurais.Add( battler );
			}
			if( aliveSamurais.Count <= 0 ) return null;
			// Unity's integer Random.Range excludes the maximum, so every alive member can be
			// picked, from index 0 to Count - 1.
			return (cSamurai) aliveSamurais[ UnityEngine.Random.Range( 0, aliveSamurais.Count ) ];
		}

		/**
		 * 生存サムライ数を取得する。
		 * 
		 * @return	生存サムライ数
		 */
		public int getAliveSamuraiNum()
		{
			int count = 0;
			for( int i = 0; i < this.SamuraiMax; ++i )
			{
				cSamurai battler = this.getSamurai( i );
				if ( battler == null ) continue;
				if ( battler.IsDead == true ) continue;
				count++;
			}
			return count;
		}

		public void updateBuffValue()
		{
			for( int i = 0; i < this.SamuraiMax; ++i )
			{
				cSamurai battler = this.getSamurai( i );
				if ( battler == null ) continue;
				if ( battler.IsDead == true ) continue;
				// Only queues the buff update on living members; it is not applied here.
				battler.reserveUpdateBuffValue();
			}
		}
	}
}
