/**
 * @brief バトル用キャラクタクラス
 */

using UnityEngine;
using System.Collections;
using System.Xml.Serialization;
using System.Reflection;

using Samurai.App.Battle;

namespace Samurai.App.Common
{
	/// <summary>
	/// Battle-side state of one combatant: down, burst and stun flags, the down gauge, the list of
	/// active cBattleStatus entries, and cached buff totals derived from that list. Name, stat and
	/// resistance hooks are virtual and return fixed defaults here, such as 0, false or null. Each
	/// method here that adds or removes list entries calls reserveUpdateBuffValue. Readers such as
	/// HPMax or ElementDamageRate go through calcParamBuffValue, which rebuilds the totals on
	/// demand.
	/// </summary>
	public class cBattleActor
	{
		/// <summary>
		/// Upper bound that checkBoostLimit applies to boost multipliers; 2.0 means the effect can
		/// at most double.
		/// </summary>
		protected const float c_BoostLimitRate = 2.0f;
		/// <summary>
		/// Cap in percent points for parameters that have no per-parameter limit in the constants
		/// data. For Faith, Sp_MAtk and Sp_MDef it limits the total buff level to 200, a 2.0
		/// multiplier, and the debuff reduction to 200 points. It is also the default for both caps
		/// in the private rate helper.
		/// </summary>
		protected const int c_BuffLimit = 200;
		
		/// <summary>
		/// Length of every buff array. An eBattleStatusTarget value cast to int indexes them, and
		/// updateBuffValue walks indices 0 to SIZE-1 as targets.
		/// </summary>
		const int SIZE = 301;
		
		protected int m_HP;
		
		/// <summary>
		/// m_Down is the current down state and m_AlreadyDown is the copy taken by updateDown, so
		/// together they tell whether the down happened since the last copy.
		/// </summary>
		protected bool m_Down;
		protected bool m_AlreadyDown;
		
		protected bool m_Burst;
		protected bool m_AlreadyBurst;
		
		/// <summary>
		/// Stun uses the same pairing. updateStun first copies m_Stun into m_AlreadyStun, and on
		/// its next call clears both along with the down flags.
		/// </summary>
		protected bool m_Stun;
		protected bool m_AlreadyStun;

		/// <summary>
		/// Active statuses held as cBattleStatus objects. Code that edits the list returned by
		/// BattleStatus must call reserveUpdateBuffValue itself; otherwise HPMax and the other
		/// buffed values keep their cached results.
		/// </summary>
		protected ArrayList m_BattleStatus = new ArrayList();
		
		/// <summary>
		/// Read by isSwitchable, which refuses to switch out an actor with this flag set.
		/// </summary>
		protected bool m_Getaway;
		protected bool m_OverKill;
		
		/// <summary>
		/// Set to true when a reflect or wall status leaves the list through an update or
		/// clearReflexWall. Within this class only the PickReflexWall setter turns it back to
		/// false.
		/// </summary>
		protected bool m_PickReflexWall;
		
		/// <summary>
		/// Down gauge. checkDown and addDownDamage compare m_DownParam with m_DownParamLimit in the
		/// way m_DownType selects, and down() resets m_DownParam to 0.
		/// </summary>
		protected eBattleDownType m_DownType;
		protected int m_DownParam;
		protected int m_DownParamLimit;
		
		/// <summary>
		/// Constants fetched once in the constructor. The static getBattleStatusBuffRate looks them
		/// up again because it has no instance.
		/// </summary>
		protected cBattleConstantsData m_Constants;
		
		/// <summary>
		/// Value drawn by setRandom on each rebuild of the buff totals, so RandomValue stays the
		/// same until the cache is invalidated.
		/// </summary>
		protected float m_Random;

		/// <summary>
		/// True while m_BuffValue and m_BuffValueP reflect the current status list.
		/// reserveUpdateBuffValue clears it, and updateBuffValue sets it after a rebuild.
		/// </summary>
		private bool m_BuffValueUpdated = false;
		/// <summary>
		/// Last expanded final-formula text per target, written by calcParamBuffValuePrivate and
		/// read by getBuffValueExpand; invalidation leaves it in place.
		/// </summary>
		private string[] m_BuffValueExpand = new string[SIZE];
		/// <summary>
		/// Folded buff amount per target from every status in the list, clamped to the range of
		/// that target's BuffFormula.
		/// </summary>
		private float[] m_BuffValue = new float[SIZE];
		/// <summary>
		/// Same fold as m_BuffValue, but fed only by statuses whose isDisplayableIcon is false.
		/// </summary>
		private float[] m_BuffValueP = new float[SIZE];
		/// <summary>
		/// Three memo caches, one each for calcParamBuffValue, calcParamBuffValueP and
		/// calcParamBuffValueNoP. Each flag marks whether the matching value slot holds a result
		/// computed since the last invalidation.
		/// </summary>
		private bool[] m_BuffValueParamUpdated = new bool[SIZE];
		private float[] m_BuffValueParam = new float[SIZE];
		private bool[] m_BuffValueParamUpdatedP = new bool[SIZE];
		private float[] m_BuffValueParamP = new float[SIZE];
		private bool[] m_BuffValueParamUpdatedNoP = new bool[SIZE];
		private float[] m_BuffValueParamNoP = new float[SIZE];
	
		/// <summary>
		/// Requires cGameManager and its ParamManager to be ready, because the constants are read
		/// here and kept for the actor's lifetime.
		/// </summary>
		public cBattleActor()
		{
			m_Constants = cGameManager.GetInstance().ParamManager.BattleConstantsData;
		}
		
		/// <summary>
		/// Name, Level, TotalPower, HP, MP and the stat properties below return fixed values in
		/// this class, and their setters discard the value; the base class keeps no storage for
		/// them.
		/// </summary>
		public virtual string Name
		{
			get
			{
				return string.Empty;
			}
		}
		
		public virtual int Level
		{
			get
			{
				return 1;
			}
			set
			{
			}
		}

		public virtual int TotalPower
		{
			get{
				return 0;
			}
		}
		
		public virtual int HP
		{
			get
			{
				return 0;
			}
			set
			{

			}
		}

		public virtual int MP
		{
			get
			{
				return 0;
			}
			set
			{

			}
		}

		/// <summary>
		/// Unbuffed maximums. HPMax and MPMax add status buffs on top through the formula pipeline,
		/// while CPMax and CPMax_ just forward to the MP pair.
		/// </summary>
		public virtual int HPMax_
		{
			get
			{
				return 0;
			}
		}

		public virtual int MPMax_
		{
			get
			{
				return 0;
			}
		}

		/// <summary>
		/// Buffed maximum from calcParamBuffValue for the _HPMax target. The int cast truncates
		/// toward zero, so 152.9 becomes 152.
		/// </summary>
		public int HPMax
		{ 
			get
			{
				return (int)calcParamBuffValue(eBattleStatusTarget._HPMax);
			}
		}
		
		/// <summary>
		/// Reads the _CPMax target, which is why CPMax below is only an alias for this value.
		/// </summary>
		public int MPMax
		{ 
			get
			{
				return (int)calcParamBuffValue(eBattleStatusTarget._CPMax);
			}
		}

		public int CPMax
		{
			get
			{
				return MPMax;
			}
		}

		public int CPMax_
		{
			get
			{
				return MPMax_;
			}
		}

		/// <summary>
		/// checkEnableSkill and isSwitchable consult this. The base default of false means a plain
		/// cBattleActor does not count as dead.
		/// </summary>
		public virtual bool IsDead
		{
			get
			{
				return false;
			}
		}
		
		public virtual bool IsOverKill
		{
			get
			{
				return m_OverKill;
			}
			set
			{
				m_OverKill = value;
			}
		}

		/// <summary>
		/// The underscore stats are virtual hooks separate from the plain Atk, Def and the rest
		/// below. Protection_ derives from Luck_ in the same way that Protection derives from Luck.
		/// </summary>
		public virtual int Atk_
		{
			get
			{
				return 0;
			}
		}
		public virtual int Def_
		{
			get
			{
				return 0;
			}
		}
		public virtual int MAtk_
		{
			get
			{
				return 0;
			}
		}
		public virtual int MDef_
		{
			get
			{
				return 0;
			}
		}
		public virtual int Agi_
		{
			get
			{
				return 0;
			}
		}
		public virtual int Luck_
		{
			get
			{
				return 0;
			}
		}
		public virtual int Faith_
		{
			get
			{
				return 0;
			}
		}
		public virtual int Care_
		{
			get
			{
				return 0;
			}
		}
		public virtual int Sp_Atk_
		{
			get
			{
				return 0;
			}
		}
		public virtual int Sp_Def_
		{
			get
			{
				return 0;
			}
		}
		public virtual int Sp_MAtk_
		{
			get
			{
				return 0;
			}
		}
		public virtual int Sp_MDef_
		{
			get
			{
				return 0;
			}
		}
		
		public int Protection_
		{
			get
			{
				return Luck_;
			}
		}

		public virtual int Atk
		{
			get
			{
				return 0;
			}
		}
		public virtual int Def
		{
			get
			{
				return 0;
			}
		}
		public virtual int MAtk
		{
			get
			{
				return 0;
			}
		}
		public virtual int MDef
		{
			get
			{
				return 0;
			}
		}
		public virtual int Agi
		{
			get
			{
				return 0;
			}
		}
		public virtual int Luck
		{
			get
			{
				return 0;
			}
		}
		public virtual int Faith
		{
			get
			{
				return 0;
			}
		}
		public virtual int Care
		{
			get
			{
				return 0;
			}
		}
		public virtual int Sp_Atk
		{
			get
			{
				return 0;
			}
		}
		public virtual int Sp_Def
		{
			get
			{
				return 0;
			}
		}
		public virtual int Sp_MAtk
		{
			get
			{
				return 0;
			}
		}
		public virtual int Sp_MDef
		{
			get
			{
				return 0;
			}
		}
		public int Protection
		{
			get
			{
				return Luck;
			}
		}

		/// <summary>
		/// The permanentOnly hooks return 0 here like the others. Protection_permanentOnly reads
		/// Luck_permanentOnly through the same Luck mapping.
		/// </summary>
		public virtual int Atk_permanentOnly
		{
			get
			{
				return 0;
			}
		}
		public virtual int Def_permanentOnly
		{
			get
			{
				return 0;
			}
		}
		public virtual int MAtk_permanentOnly
		{
			get
			{
				return 0;
			}
		}
		public virtual int MDef_permanentOnly
		{
			get
			{
				return 0;
			}
		}
		public virtual int Agi_permanentOnly
		{
			get
			{
				return 0;
			}
		}
		public virtual int Luck_permanentOnly
		{
			get
			{
				return 0;
			}
		}
		public virtual int Faith_permanentOnly
		{
			get
			{
				return 0;
			}
		}
		public virtual int Care_permanentOnly
		{
			get
			{
				return 0;
			}
		}
		public virtual int Sp_Atk_permanentOnly
		{
			get
			{
				return 0;
			}
		}
		public virtual int Sp_Def_permanentOnly
		{
			get
			{
				return 0;
			}
		}
		public virtual int Sp_MAtk_permanentOnly
		{
			get
			{
				return 0;
			}
		}
		public virtual int Sp_MDef_permanentOnly
		{
			get
			{
				return 0;
			}
		}
		public int Protection_permanentOnly
		{
			get
			{
				return Luck_permanentOnly;
			}
		}

		public bool Down
		{
			get
			{
				return m_Down;
			}
			set
			{
				m_Down = value;
			}
		}
		
		public virtual float getResistDown()
		{
			return (0.0f);
		}

		public bool AlreadyDown
		{
			get
			{
				return m_AlreadyDown;
			}
			set
			{
				m_AlreadyDown = value;
			}
		}

		public bool Burst
		{
			get
			{
				return m_Burst;
			}
			set
			{
				m_Burst = value;
			}
		}
		
		public bool AlreadyBurst
		{
			get
			{
				return m_AlreadyBurst;
			}
			set
			{
				m_AlreadyBurst = value;
			}
		}
		
		public bool Stun
		{
			get
			{
				return m_Stun;
			}
			set
			{
				m_Stun = value;
			}
		}
		
		/// <summary>
		/// Integer form of Stun, 1 or 0, for consumers that need a number.
		/// </summary>
		public int StunInt
		{
			get
			{
				return (m_Stun ? 1 : 0);
			}
		}
		
		public bool AlreadyStun
		{
			get
			{
				return m_AlreadyStun;
			}
			set
			{
				m_AlreadyStun = value;
			}
		}
		
		/// <summary>
		/// The getter hands out the live list, not a copy.
		/// </summary>
		public ArrayList BattleStatus
		{
			get
			{
				return m_BattleStatus;
			}
			set
			{
				m_BattleStatus = value;
				// Replacing the whole list changes every buff source, so the cached totals are
				// marked stale.
				reserveUpdateBuffValue();
			}
		}
		
		public bool IsGuard
		{
			get
			{
				return checkBattleStatusGuard();
			}
		}
		
		public bool Getaway
		{
			get
			{
				return m_Getaway;
			}
			set
			{
				m_Getaway = value;
			}
		}
		
		public eBattleDownType DownType
		{
			get
			{
				return m_DownType;
			}
			set
			{
				m_DownType = value;
			}
		}
		
		public int DownParam
		{
			get
			{
				return m_DownParam;
			}
			set
			{
				m_DownParam = value;
			}
		}
		
		public int DownParamLimit
		{
			get
			{
				return m_DownParamLimit;
			}
			set
			{
				m_DownParamLimit = value;
			}
		}
		
		public bool PickReflexWall
		{
			get
			{
				return m_PickReflexWall;
			}
			set
			{
				m_PickReflexWall = value;
			}
		}

		/// <summary>
		/// Null in the base class. WeaponType and the underscore resistance methods depend on it.
		/// </summary>
		public virtual cUnitCommonData UnitCommonData{ get{ return null; } }
		
		public virtual eElement WeaponElement { get { return eElement.None; } }
		
		public virtual eWeapon Weapon { get { return eWeapon.None; } }

		/// <summary>
		/// Dereferences UnitCommonData directly, so it needs a non-null value.
		/// getResistance(action, actor) and evalWeakType reach it through the attacking actor.
		/// </summary>
		public eWeaponType WeaponType { get { return UnitCommonData.WeaponType; } }
		
		/// <summary>
		/// Stores a new cBattleStatus built from st rather than st itself, so the caller's object
		/// is not the one ticked or removed later. A null st is ignored without logging.
		/// </summary>
		public void AddBattleStatus( cBattleStatus st )
		{
			if (st == null)
			{
				return;
			}
			
			m_BattleStatus.Add( new cBattleStatus( st ) );
			reserveUpdateBuffValue();

			Debug.Log( eTTY.Battle, "AddBattleStatus:" + st.ID + " name:" + st.Name);
		}
		
		/// <summary>
		/// Returns the position of the first entry whose Name equals the argument, or -1. The index
		/// is only valid until the list changes.
		/// </summary>
		public int findBattleStatusIndex( string Name )
		{
			int index = 0;
			foreach ( cBattleStatus bst in m_BattleStatus )
			{
				if ( bst.Name == Name )
				{
					return index;
				}
				index++;
			}
			return -1;
		}

		// バトルステータスの時間による更新
		public virtual void UpdateBattleStatus(int care, bool isReserved)
		{
			// Ticks time-based statuses by care. Poison, HeavyPoison and Debility entries, and
			// entries with KunoichiCommandFlag, are skipped here because UpdateBattleStatusPoison,
			// UpdateBattleStatusDebility and UpdateBattleStatusKunoichiCommand tick them. When
			// isReserved is set, only entries whose Data.FlagReserve is set are ticked.
			int index = 0;
			while ( index < m_BattleStatus.Count )
			{
				cBattleStatus st = (cBattleStatus)m_BattleStatus[index];

				// "時間経過で消えないものは差っ引く"

				if (st.ID == eBattleStatus.Poison ||
					st.ID == eBattleStatus.HeavyPoison ||
					st.ID == eBattleStatus.Debility ||
					st.KunoichiCommandFlag)
				{
					index++;
				}
				else if (isReserved && !st.Data.FlagReserve)
				{
					index++;
				}
				else if (st.Update(care))
				{
					// Update returning true means the entry has expired. The index stays put after
					// RemoveAt because the next entry shifts into this slot: removing A from
					// [A,B,C] at index 0 leaves B at index 0 to be checked next.
					m_BattleStatus.RemoveAt(index);
					reserveUpdateBuffValue();
					// Expiry of a reflect or wall status is recorded in m_PickReflexWall.
					if (st.isReflexWall()) { m_PickReflexWall = true; }
				}
				else
				{
					index++;
				}
			}
		}
		
		/// <summary>
		/// Ticks Poison and HeavyPoison entries, excluding those with KunoichiCommandFlag, and
		/// returns the damage for this tick. The damage for each kind is assigned, not added, so
		/// two Poison entries still yield PoisonDamage1 once. With both kinds present the result is
		/// PoisonDamage1 + PoisonDamage2, and with neither it is 0.
		/// </summary>
		public virtual int UpdateBattleStatusPoison(int care = 0)
		{
			int index = 0;
			int poisonDamage = 0;
			int heavyPoisonDamage = 0;

			while ( index < m_BattleStatus.Count )
			{
				cBattleStatus st = (cBattleStatus)m_BattleStatus[index];

				if (st.KunoichiCommandFlag)
				{
					index++;
					continue;
				}

				switch ( st.ID )
				{
					case eBattleStatus.Poison:
						poisonDamage = m_Constants.PoisonDamage1;
						break;
					case eBattleStatus.HeavyPoison:
						heavyPoisonDamage = m_Constants.PoisonDamage2;
						break;
					default:
						index++;
						continue;
				}
				
				// The damage was taken before this Update call, so a status that expires on this
				// tick still deals its damage.
				if ( st.Update(care) )
				{
					m_BattleStatus.RemoveAt(index);
					reserveUpdateBuffValue();
				}
				else
				{
					index++;
				}
			}
			
			return (poisonDamage + heavyPoisonDamage);
		}
		
		/// <summary>
		/// Debility counterpart of UpdateBattleStatusPoison. It returns m_Constants.DebilityMP once
		/// if any Debility entry without KunoichiCommandFlag exists, however many there are, and
		/// ticks each such entry.
		/// </summary>
		public virtual int UpdateBattleStatusDebility(int care = 0)
		{
			int index = 0;
			int damage = 0;

			while ( index < m_BattleStatus.Count )
			{
				cBattleStatus st = (cBattleStatus)m_BattleStatus[index];

				if (st.KunoichiCommandFlag)
				{
					index++;
					continue;
				}

				switch ( st.ID )
				{
					case eBattleStatus.Debility:
						damage = m_Constants.DebilityMP;
						break;
					default:
						index++;
						continue;
				}
				
				if ( st.Update(care) )
				{
					m_BattleStatus.RemoveAt(index);
					reserveUpdateBuffValue();
				}
				else
				{
					index++;
				}
			}
			
			return (damage);
		}
		
		/// <summary>
		/// Ticks only entries with KunoichiCommandFlag, the ones the other updates skip. Unlike
		/// UpdateBattleStatus, it does not set m_PickReflexWall when it removes an entry.
		/// </summary>
		public virtual void UpdateBattleStatusKunoichiCommand(int care = 0)
		{
			int index = 0;
			while ( index < m_BattleStatus.Count )
			{
				cBattleStatus st = (cBattleStatus)m_BattleStatus[index];
				
				if (!st.KunoichiCommandFlag)
				{
					index++;
					continue;
				}

				if ( st.Update(care) )
				{
					m_BattleStatus.RemoveAt(index);
					reserveUpdateBuffValue();
				}
				else
				{
					index++;
				}
			}
		}
		
		// バトルステータスのタイミングによる更新
		public virtual void UpdateBattleStatus(eTimingSkillEffectEnd timing, cBattleActor actor, bool isReserved)
		{
			// Same filtering as the care-based UpdateBattleStatus, but each remaining entry
			// decides expiry from the timing and the acting actor via Update(timing, actor).
			int index = 0;
			while ( index < m_BattleStatus.Count )
			{
				cBattleStatus st = (cBattleStatus)m_BattleStatus[index];

				// "時間経過で消えないものは差っ引く"
				if (st.ID == eBattleStatus.Poison ||
				    st.ID == eBattleStatus.HeavyPoison ||
				    st.ID == eBattleStatus.Debility||
					st.KunoichiCommandFlag)
				{
					index++;
				}
				else if (isReserved && !st.Data.FlagReserve)
				{
					index++;
				}
				else if ( st.Update(timing, actor) )
				{
					m_BattleStatus.RemoveAt(index);
					reserveUpdateBuffValue();
					if (st.isReflexWall()) { m_PickReflexWall = true; }
				}
				else
				{
					index++;
				}
			}
		}

		// 1ターンのみ有効なバトルステータスを消去する
		public void clearOneShotBattleStatus()
		{
			// Removes every OneShot entry, including ones that report isResistClear.
			int index = 0;
			while ( index < m_BattleStatus.Count )
			{
				cBattleStatus st = (cBattleStatus)m_BattleStatus[index];
				if ( st.OneShot )
				{
					m_BattleStatus.RemoveAt( index );
					reserveUpdateBuffValue();
				}
				else
				{
					index++;
				}
			}
		}
		//くの一コマンド「影縫い」の解除用
		public void clearAnyBattleStatus(eBattleStatus statusID)
		{
			// Removes all entries with the given ID regardless of isResistClear, unlike
			// clearBattleStatus, which keeps those.
			int index = 0;
			while (index < m_BattleStatus.Count)
			{
				cBattleStatus st = (cBattleStatus)m_BattleStatus[index];
				if (st.ID == statusID)
				{
					m_BattleStatus.RemoveAt(index);
					reserveUpdateBuffValue();
				}
				else
				{
					index++;
				}
			}
		}

		/// <summary>
		/// Combines baseRate with the buff and debuff levels for one parameter. Each parameter maps
		/// to its own Up/Down status pair and to caps from the constants, except Faith, Sp_MAtk and
		/// Sp_MDef, which use c_BuffLimit. With a null list it returns 1.0 and drops baseRate.
		/// </summary>
		public static float getBattleStatusBuffRate(eBattleParameter param, ArrayList BattleStatus, float baseRate = 1f, bool permanentOnly = false)
		{
			if ( BattleStatus == null )
			{
				return (1.0f);
			}
			
			float rate = baseRate;
			cBattleConstantsData constants = cGameManager.GetInstance().ParamManager.BattleConstantsData;

			switch ( param )
			{
				case eBattleParameter.Atk:
				rate *= getBattleStatusBuffRate( BattleStatus, eBattleStatus.Atk_Up, eBattleStatus.Atk_Down, constants.BuffRateMaxAtk, constants.DebuffRateMaxAtk, permanentOnly );
				break;
				case eBattleParameter.Def:
				rate *= getBattleStatusBuffRate( BattleStatus, eBattleStatus.Def_Up, eBattleStatus.Def_Down, constants.BuffRateMaxDef, constants.DebuffRateMaxDef, permanentOnly );
				break;
				case eBattleParameter.MAtk:
				rate *= getBattleStatusBuffRate( BattleStatus, eBattleStatus.MAtk_Up, eBattleStatus.MAtk_Down, constants.BuffRateMaxMAtk, constants.DebuffRateMaxMAtk, permanentOnly );
				break;
				case eBattleParameter.MDef:
				rate *= getBattleStatusBuffRate( BattleStatus, eBattleStatus.MDef_Up, eBattleStatus.MDef_Down, constants.BuffRateMaxMDef, constants.DebuffRateMaxMDef, permanentOnly );
				break;
				case eBattleParameter.Agi:
				rate *= getBattleStatusBuffRate( BattleStatus, eBattleStatus.Agi_Up, eBattleStatus.Agi_Down, constants.BuffRateMaxAgi, constants.DebuffRateMaxAgi, permanentOnly );
				break;
				case eBattleParameter.Luck:
				rate *= getBattleStatusBuffRate( BattleStatus, eBattleStatus.Luck_Up, eBattleStatus.Luck_Down, constants.BuffRateMaxLuck, constants.DebuffRateMaxLuck, permanentOnly );
				break;
				case eBattleParameter.Faith:
				rate *= getBattleStatusBuffRate( BattleStatus, eBattleStatus.Faith_Up, eBattleStatus.Faith_Down, c_BuffLimit, c_BuffLimit, permanentOnly );
				break;
				case eBattleParameter.Care:
				rate *= getBattleStatusBuffRate( BattleStatus, eBattleStatus.Care_Up, eBattleStatus.Care_Down, constants.BuffRateMaxCare, constants.DebuffRateMaxCare, permanentOnly );
				break;
				case eBattleParameter.Sp_Atk:
				rate *= getBattleStatusBuffRate( BattleStatus, eBattleStatus.SpAtk_Up, eBattleStatus.SpAtk_Down, constants.BuffRateMaxSp_Atk, constants.DebuffRateMaxSp_Atk, permanentOnly );
				break;
				case eBattleParameter.Sp_Def:
				rate *= getBattleStatusBuffRate( BattleStatus, eBattleStatus.SpDef_Up, eBattleStatus.SpDef_Down, constants.BuffRateMaxSp_Def, constants.DebuffRateMaxSp_Def, permanentOnly );
				break;
				case eBattleParameter.Sp_MAtk:
				rate *= getBattleStatusBuffRate( BattleStatus, eBattleStatus.SpMAtk_Up, eBattleStatus.SpMAtk_Down, c_BuffLimit, c_BuffLimit, permanentOnly );
				break;
				case eBattleParameter.Sp_MDef:
				rate *= getBattleStatusBuffRate( BattleStatus, eBattleStatus.SpMDef_Up, eBattleStatus.SpMDef_Down, c_BuffLimit, c_BuffLimit, permanentOnly );
				break;
				// Parameters outside the mapping, Hp and Mp among them, get exactly 1 and lose
				// baseRate, together with any Age or Angry factor folded into it.
				default:
				rate = 1f;
				break;
			}

			return rate;
		}

		/// <summary>
		/// Works in percent points. Buff entries and AllParam_Up add Param-100 to a level that
		/// starts at 100 and is capped at buffMax. Debuff entries and AllParam_Down add Param-100
		/// to a reduction that starts at 0 and is floored at -debuffMax. The sum is floored at 0
		/// and divided by 100. Example, with caps above these values: Atk_Up 130 and AllParam_Up
		/// 150 give 180, Atk_Down 70 gives -30, so the rate is 1.5.
		/// </summary>
		static float getBattleStatusBuffRate(ArrayList BattleStatus, eBattleStatus buff, eBattleStatus debuff, int buffMax = c_BuffLimit, int debuffMax = c_BuffLimit, bool permanentOnly = false)
		{
			float rate = 1.0f;			
			if ( BattleStatus != null )
			{
				int param = 100;
				int debparam = 0;
				for (int i = 0; i < BattleStatus.Count; i++)
				{
					cBattleStatus status = (cBattleStatus)BattleStatus[i];
					// With permanentOnly set, statuses that show an icon are left out and only the
					// others count.
					if (permanentOnly && status.isDisplayableIcon) { continue; }
						
					if ( status.ID == buff || status.ID == eBattleStatus.AllParam_Up )
					{
						// AllParam_Up counts toward the buff level of every parameter, and
						// AllParam_Down below toward every reduction.
						param += ( status.Param - 100 );
					}
					if ( status.ID == debuff || status.ID == eBattleStatus.AllParam_Down )
					{
						debparam += ( status.Param - 100);
					}
				}
				// buffMax caps the total level, not the added part: with buffMax 200, buffs can
				// raise the rate to 2.0 at most.
				if( param > buffMax )
				{
					param = buffMax;
				}
				// debuffMax caps the size of the reduction: with debuffMax 50, debuffs lower the
				// level by at most 50 points.
				if ( debparam < (-debuffMax) )
				{
					debparam = -debuffMax;
				}

				// The floor keeps the multiplier from going negative when debuffs outweigh the
				// level; 100 - 150 gives 0.
				int temparam = (param + debparam);
				if ( temparam < 0 )
				{
					temparam = 0;
				}
				rate = (float)temparam / 100.0f;
			}
			return rate;

		}

		/// <summary>
		/// Instance entry point. It folds the Age and Angry multipliers into baseRate, then lets
		/// the static version apply the buff levels. Example: Age present with AgeParamRate 80 and
		/// an Atk_Up of 150 gives 0.8 × 1.5 = 1.2 for Atk.
		/// </summary>
		public float getBattleStatusBuffRate(eBattleParameter param, bool permanentOnly = false)
		{
			float statusRate = 1.0f;

			// 年齢以外のパラメータ
			if ( checkBattleStatusAge() && param != eBattleParameter.Hp && param != eBattleParameter.Mp )
			{
				// Age scales every parameter except Hp and Mp. The constants are whole
				// percentages, hence the 0.01.
				statusRate *= ( (float)m_Constants.AgeParamRate ) * 0.01f;
			}

			// 怒りによる追加の効果
			if ( checkBattleStatusAngry() )
			{
				// Angry scales Atk by AngryParamAtkRate, and Def, MDef and Luck by
				// AngryParamDefRate. Other parameters pass through unchanged.
				switch ( param )
				{
					case eBattleParameter.Atk:
					statusRate *= ( (float)m_Constants.AngryParamAtkRate) * 0.01f;
					break;
					case eBattleParameter.Def:
					case eBattleParameter.MDef:
					case eBattleParameter.Luck:
					statusRate *= ( (float)m_Constants.AngryParamDefRate ) * 0.01f;
					break;
				}
			}

			return ( getBattleStatusBuffRate( param, m_BattleStatus, statusRate, permanentOnly ) );
		}

		
		/// <summary>
		/// True when any entry has the ID, whatever its isResistClear or other flags. Most
		/// checkBattleStatusX helpers below are this call with a fixed ID.
		/// </summary>
		public bool checkBattleStatus( eBattleStatus id )
		{
			foreach ( cBattleStatus st in m_BattleStatus )
			{
				if ( st.ID == id )
				{
					return true;
				}
			}
			return false;
		}

		public bool checkBattleStatusIncapacitate()
		{
			return checkBattleStatus( eBattleStatus.Incapacitate );
		}

		public bool checkBattleStatusConfuse()
		{
			return checkBattleStatus( eBattleStatus.Confuse );
		}

		public bool checkBattleStatusBanPhysical()
		{
			return checkBattleStatus( eBattleStatus.Ban_Physical );
		}

		public bool checkBattleStatusBanMagic()
		{
			return checkBattleStatus( eBattleStatus.Ban_Magic );
		}

		public bool checkBattleStatusDirectHit()
		{
			return checkBattleStatus( eBattleStatus.DirectHit );
		}

		public bool checkBattleStatusCritical()
		{
			return checkBattleStatus( eBattleStatus.Critical );
		}

		public bool checkBattleStatusDirectHitNegativeStatus()
		{
			return ( checkBattleStatus( eBattleStatus.DirectHitNegativeStatus ) );
		}

		public bool checkBattleStatusGuard()
		{
			return checkBattleStatus( eBattleStatus.Guard );
		}

		public bool checkBattleStatusGainHate()
		{
			return checkBattleStatus( eBattleStatus.GainHate );
		}

		public bool checkBattleStatusFear()
		{
			return checkBattleStatus( eBattleStatus.Fear );
		}

		public bool checkBattleStatusFearBreak()
		{
			// 恐怖の場合に確率で解除（引き分け用）
			if ( checkBattleStatus( eBattleStatus.Fear ) )
			{
				cGameParamManager param = cGameManager.GetInstance().ParamManager;
				// Each call rolls anew, so repeated calls give independent results and advance the
				// shared generator. The check succeeds when the drawn value is below the FearBreak
				// constant; with FearBreak 30, a draw of 29 succeeds and 30 fails.
				if ( param.Random.Next( 0, 100 ) < m_Constants.FearBreak )
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Same roll, but against the FearGetaway constant. An actor without Fear returns false
		/// without drawing.
		/// </summary>
		public bool checkBattleStatusFearGetaway()
		{
			// 恐怖の場合に確率で解除（クリア用）
			if ( checkBattleStatus( eBattleStatus.Fear ) )
			{
				cGameParamManager param = cGameManager.GetInstance().ParamManager;
				if ( param.Random.Next( 0, 100 ) < m_Constants.FearGetaway )
				{
					return true;
				}
			}
			return false;
		}

		public bool checkBattleStatusDebility()
		{
			return checkBattleStatus( eBattleStatus.Debility );
		}

		public bool checkBattleStatusAge()
		{
			return checkBattleStatus( eBattleStatus.Age );
		}

		public bool checkBattleStatusAngry()
		{
			return checkBattleStatus( eBattleStatus.Angry );
		}
		
		/// <summary>
		/// Adds the Param of every GainHate entry and caps the sum at 100. No lower clamp is
		/// applied.
		/// </summary>
		public int getBattleStatusGainHate()
		{
			int hatemax = 0;
			foreach ( cBattleStatus st in m_BattleStatus )
			{
				if ( st.ID == eBattleStatus.GainHate )
				{
					hatemax += st.Param;
				}
			}
			if ( hatemax > 100 )
			{
				hatemax = 100;
			}
			return ( hatemax );
		}

		/// <summary>
		/// Multiplier from all entries with the ID: start at 100, add Param-100 for each entry,
		/// then divide by 100. No entries give 1.0; entries of 120 and 90 give 1.1. The result is
		/// not clamped, so callers clamp it themselves.
		/// </summary>
		public float getBattleStatusBoostActionRate(eBattleStatus id)
		{
			float rate = 1.0f;
			int buffparam = 100;
			foreach ( cBattleStatus st in m_BattleStatus )
			{
				if ( st.ID == id )
				{
					buffparam += (st.Param - 100);
				}
			}
			rate = (float)buffparam / 100.0f;

			return rate;
		}
		
		/// <summary>
		/// Each source contributes its deviation from 1.0, and checkBoostLimit clamps the total to
		/// 0..2. Example: Anti_Physical 70 and Guard 50 give 1 - 0.3 - 0.5 = 0.2. Anti_Physical 30
		/// and Guard 30 would reach -0.4 and are clamped to 0.
		/// </summary>
		public float getBattleStatusAntiPhysicalRate()
		{
			float rate = 1.0f;
			rate += ( getBattleStatusBoostActionRate( eBattleStatus.UnderPhysicalDamage_Down ) - 1.0f );	// 物理与ダメ減少
			rate += ( getBattleStatusBoostActionRate( eBattleStatus.Anti_Physical ) - 1.0f );				// 物理被ダメ減少
			rate += ( getBattleStatusBoostActionRate( eBattleStatus.UnderDamage_Down ) - 1.0f );				// 総与ダメ減少
			rate += ( getBattleStatusBoostActionRate( eBattleStatus.Guard ) - 1.0f );						// 状態：ガード中
			checkBoostLimit(ref rate);
			
			return rate;
		}
		
		/// <summary>
		/// Magic counterpart of getBattleStatusAntiPhysicalRate. UnderDamage_Down and Guard feed
		/// both rates.
		/// </summary>
		public float getBattleStatusAntiMagicRate()
		{
			float rate = 1.0f;
			rate += ( getBattleStatusBoostActionRate( eBattleStatus.UnderMagicDamage_Down ) - 1.0f );		// 魔法与ダメ減少
			rate += ( getBattleStatusBoostActionRate( eBattleStatus.Anti_Magic ) - 1.0f );					// 魔法被ダメ減少
			rate += ( getBattleStatusBoostActionRate( eBattleStatus.UnderDamage_Down ) - 1.0f );				// 総与ダメ減少
			rate += ( getBattleStatusBoostActionRate( eBattleStatus.Guard ) - 1.0f );						// 状態：ガード中
			checkBoostLimit(ref rate);
			
			return rate;
		}
		
		/// <summary>
		/// Unlike the counting methods below, this also considers entries that report
		/// isResistClear.
		/// </summary>
		public bool checkBattleStatusNegative()
		{
			foreach ( cBattleStatus st in m_BattleStatus )
			{
				if ( st.checkNegativeStatus() )
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The counting methods default withoutSkill to true and skip isResistClear entries. The
		/// boolean check methods below default it to false and include them.
		/// </summary>
		public int checkCountBattleStatusNegative(bool withoutSkill = true)
		{
			int count = 0;
			foreach ( cBattleStatus st in m_BattleStatus )
			{
				if ( st.checkNegativeStatus() )
				{
					if (withoutSkill && st.isResistClear()) { continue; }
					count++;
				}
			}
			return (count);
		}

		/// <summary>
		/// Counts negative entries of type Status only; checkCountBattleStatusNegativeParameter
		/// does the same for type Parameter.
		/// </summary>
		public int checkCountBattleStatusNegativeStatus(bool withoutSkill = true)
		{
			int count = 0;
			foreach ( cBattleStatus st in m_BattleStatus )
			{
				if ( st.checkNegativeStatus() )
				{
					if (withoutSkill && st.isResistClear()) { continue; }
					if (st.getBattleStatusType() == eBattleStatusType.Status)
					{
						count++;
					}
				}
			}
			return (count);
		}

		public int checkCountBattleStatusNegativeParameter(bool withoutSkill = true)
		{
			int count = 0;
			foreach ( cBattleStatus st in m_BattleStatus )
			{
				if ( st.checkNegativeStatus() )
				{
					if (withoutSkill && st.isResistClear()) { continue; }
					if (st.getBattleStatusType() == eBattleStatusType.Parameter)
					{
						count++;
					}
				}
			}
			return (count);
		}

		public bool checkBattleStatusNegativeStatus(bool withoutSkill = false)
		{
			foreach ( cBattleStatus st in m_BattleStatus )
			{
				if ( st.checkNegativeStatus() )
				{
					if (withoutSkill && st.isResistClear()) { continue; }
					if (st.getBattleStatusType() == eBattleStatusType.Status)
					{
						return true;
					}
				}
			}
			return (false);
		}
		
		public bool checkBattleStatusNegativeStatusWithoutSkill()
		{
			return ( checkBattleStatusNegativeStatus( true ) );
		}
		
		public bool checkBattleStatusNegativeParameter(bool withoutSkill = false)
		{
			foreach ( cBattleStatus st in m_BattleStatus )
			{
				if ( st.checkNegativeStatus() )
				{
					if (withoutSkill && st.isResistClear()) { continue; }
					if (st.getBattleStatusType() == eBattleStatusType.Parameter)
					{
						return true;
					}
				}
			}
			return (false);
		}
		
		public bool checkBattleStatusNegativeParameterWithoutSkill()
		{
			return ( checkBattleStatusNegativeParameter( true ) );
		}
		
		/// <summary>
		/// Removes negative entries except those with isResistClear, and returns true if at least
		/// one was removed.
		/// </summary>
		public bool clearBattleStatusNegative()
		{
			int index = 0;
			bool ret = false;
			while ( index < m_BattleStatus.Count )
			{
				cBattleStatus st = (cBattleStatus)m_BattleStatus[index];
				if ( st.checkNegativeStatus() && !st.isResistClear() )
				{
					m_BattleStatus.RemoveAt(index);
					reserveUpdateBuffValue();
					ret = true;
				}
				else
				{
					index++;
				}
			}
			return (ret);
		}
		
		/// <summary>
		/// The positive checks mirror the negative ones: withoutSkill defaults to false, and the
		/// WithoutSkill wrappers pass true.
		/// </summary>
		public bool checkBattleStatusPositiveStatus(bool withoutSkill = false)
		{
			foreach ( cBattleStatus st in m_BattleStatus )
			{
				if ( st.checkPositiveStatus() )
				{
					if (withoutSkill && st.isResistClear()) { continue; }
					if ( st.getBattleStatusType() == eBattleStatusType.Status )
					{
						return true;
					}
				}
			}
			return (false);
		}

		public bool checkBattleStatusPositiveStatusWithoutSkill()
		{
			return ( checkBattleStatusPositiveStatus( true ) );
		}
		
		public bool checkBattleStatusPositiveParameter( bool withoutSkill = false )
		{
			foreach ( cBattleStatus st in m_BattleStatus )
			{
				if ( st.checkPositiveStatus() )
				{
					if (withoutSkill && st.isResistClear()) { continue; }
					if ( st.getBattleStatusType() == eBattleStatusType.Parameter )
					{
						return true;
					}
				}
			}
			return (false);
		}
		
		public bool checkBattleStatusPositiveParameterWithoutSkill()
		{
			return ( checkBattleStatusPositiveParameter( true ) );
		}
		
		/// <summary>
		/// Removes every entry with the ID that is not isResistClear. An empty name matches any
		/// Name; otherwise only entries whose Name equals it are removed. Returns true if anything
		/// was removed.
		/// </summary>
		public bool clearBattleStatus(eBattleStatus id, string name = "")
		{
			int index = 0;
			bool ret = false;
			while ( index < m_BattleStatus.Count )
			{
				cBattleStatus st = (cBattleStatus)m_BattleStatus[index];
				if ( st.ID == id && !st.isResistClear() )
				{
					if ( name == string.Empty || name == st.Name )
					{
						m_BattleStatus.RemoveAt(index);
						reserveUpdateBuffValue();
						ret = true;
					}
					else
					{
						index++;
					}
				}
				else
				{
					index++;
				}
			}
			return (ret);
		}
		
		/// <summary>
		/// Keeps entries with KunoichiSkillFlag unless notKeepKunoichiSkill is set. Keeps entries
		/// with ActiveTurn at or below 0 unless notKeepPassiveStatus is set. Removes the rest
		/// without consulting isResistClear.
		/// </summary>
		private void clearBattleStatusConditionally(bool notKeepKunoichiSkill, bool notKeepPassiveStatus)
		{
			int index = 0;
			while ( index < m_BattleStatus.Count )
			{
				if ( !notKeepKunoichiSkill && ((cBattleStatus)m_BattleStatus[index]).KunoichiSkillFlag)
				{
					index++;
				}
				else if ( !notKeepPassiveStatus && ((cBattleStatus)m_BattleStatus[index]).ActiveTurn <= 0 )
				{
					index++;
				}
				else
				{
					m_BattleStatus.RemoveAt(index);
					reserveUpdateBuffValue();
				}
			}
		}
		
		public bool clearBattleStatusConfuse()
		{
			return ( clearBattleStatus( eBattleStatus.Confuse ) );
		}
		
		public bool clearBattleStatusGuard()
		{
			return ( clearBattleStatus( eBattleStatus.Guard ) );
		}
		
		/// <summary>
		/// Physical damage multiplier. The up sources, PhysicalDamage_Up plus Damage_Up, are capped
		/// at BuffRateMaxDamagePhysical percent. The down source is floored at
		/// -DebuffRateMaxDamagePhysical percent. Then 1 + up + down is floored at 0. Example: Up
		/// 150 and Damage_Up 130 give 0.8, which a limit of 50 caps at 0.5; Down 80 gives -0.2; the
		/// rate is 1.3.
		/// </summary>
		public float getBattleStatusPhysicalDamageRate()
		{
			float rate = 1.0f;
			float apd = 0.0f;
			float mpd = 0.0f;
			apd += ( getBattleStatusBoostActionRate( eBattleStatus.PhysicalDamage_Up ) - 1.0f );
			apd += ( getBattleStatusBoostActionRate( eBattleStatus.Damage_Up ) - 1.0f );
			
			mpd += ( getBattleStatusBoostActionRate( eBattleStatus.PhysicalDamage_Down ) - 1.0f );
			
			// The up cap only limits from above and the down cap only from below, so an up entry
			// under 100 can still lower the rate.
			float physicalupmax = m_Constants.BuffRateMaxDamagePhysical * 0.01f;
			float physicaldownmax = m_Constants.DebuffRateMaxDamagePhysical * -0.01f;
			if ( apd > physicalupmax )
			{
				apd = physicalupmax;
			}
			if ( mpd < physicaldownmax )
			{
				mpd = physicaldownmax;
			}
			
			rate += ( apd + mpd );
			if ( rate < 0 )
			{
				rate = 0;
			}
			return ( rate );
		}
		
		/// <summary>
		/// Same shape as getBattleStatusPhysicalDamageRate, using MagicDamage_Up/Down and the magic
		/// caps. Damage_Up feeds both rates.
		/// </summary>
		public float getBattleStatusMagicDamageRate()
		{
			float rate = 1.0f;
			float apd = 0.0f;
			float mpd = 0.0f;
			apd += ( getBattleStatusBoostActionRate( eBattleStatus.MagicDamage_Up ) - 1.0f );
			apd += ( getBattleStatusBoostActionRate( eBattleStatus.Damage_Up ) - 1.0f );
			
			mpd += ( getBattleStatusBoostActionRate( eBattleStatus.MagicDamage_Down ) - 1.0f );
			
			float magicupmax = m_Constants.BuffRateMaxDamageMagic * 0.01f;
			float magicdownmax = m_Constants.DebuffRateMaxDamageMagic * -0.01f;
			if ( apd > magicupmax )
			{
				apd = magicupmax;
			}
			if ( mpd < magicdownmax )
			{
				mpd = magicdownmax;
			}
			
			rate += ( apd + mpd );
			if ( rate < 0 )
			{
				rate = 0;
			}
			return ( rate );
		}
		
		/// <summary>
		/// Per-element version of the same up/down scheme, using the element caps. Elements without
		/// a status pair, such as None and Almighty, return 1 without looking at any status.
		/// </summary>
		public float getBattleStatusElementRate( eElement element )
		{
			float rate = 1.0f;
			float apd = 0.0f;
			float mpd = 0.0f;
			eBattleStatus up = eBattleStatus.None;
			eBattleStatus down = eBattleStatus.None;
			switch ( element )
			{
				case eElement.Fire:
				up = eBattleStatus.Fire_Up;
				down = eBattleStatus.Fire_Down;
				break;
				case eElement.Water:
				up = eBattleStatus.Water_Up;
				down = eBattleStatus.Water_Down;
				break;
				case eElement.Thunder:
				up = eBattleStatus.Thunder_Up;
				down = eBattleStatus.Thunder_Down;
				break;
				case eElement.Wind:
				up = eBattleStatus.Wind_Up;
				down = eBattleStatus.Wind_Down;
				break;
				case eElement.Light:
				up = eBattleStatus.Light_Up;
				down = eBattleStatus.Light_Down;
				break;
				case eElement.Dark:
				up = eBattleStatus.Dark_Up;
				down = eBattleStatus.Dark_Down;
				break;
				default:
				return ( rate );
			}
			
			apd += ( getBattleStatusBoostActionRate( up ) - 1.0f );
			mpd += ( getBattleStatusBoostActionRate( down ) - 1.0f );
			
			float elementupmax = m_Constants.BuffRateMaxDamageElement * 0.01f;
			float elementdownmax = m_Constants.DebuffRateMaxDamageElement * -0.01f;
			if ( apd > elementupmax )
			{
				apd = elementupmax;
			}
			if ( mpd < elementdownmax )
			{
				mpd = elementdownmax;
			}
			
			rate += ( apd + mpd );
			if ( rate < 0 )
			{
				rate = 0;
			}
			
			return ( rate );
		}
		
		/// <summary>
		/// Returns 1 plus the deviation of the element's Reduce entries, clamped to ±
		/// DebuffRateMaxHurtElement percent. Example: Fire_Reduce 60 with a limit of 80 gives 0.6;
		/// with a limit of 50 it becomes 0.5. Elements without a Reduce status return 1 unclamped.
		/// </summary>
		public float getBattleStatusAntiElementRate( eElement element )
		{
			float rate = 1.0f;
			eBattleStatus brake = eBattleStatus.None;
			switch ( element )
			{
				case eElement.Fire:
				brake = eBattleStatus.Fire_Reduce;
				break;
				case eElement.Water:
				brake = eBattleStatus.Water_Reduce;
				break;
				case eElement.Thunder:
				brake = eBattleStatus.Thunder_Reduce;
				break;
				case eElement.Wind:
				brake = eBattleStatus.Wind_Reduce;
				break;
				case eElement.Light:
				brake = eBattleStatus.Light_Reduce;
				break;
				case eElement.Dark:
				brake = eBattleStatus.Dark_Reduce;
				break;
				default:
				return ( rate );
			}
			
			rate += ( getBattleStatusBoostActionRate( brake ) - 1.0f );
			
			float elementmax = m_Constants.DebuffRateMaxHurtElement * 0.01f;
			if ( rate > elementmax )
			{
				rate = elementmax;
			}
			if ( rate < (-elementmax) )
			{
				rate = ( -elementmax );
			}
			
			return ( rate );
		}
		
		/// <summary>
		/// Heal multiplier from BoostHeal entries, clamped to 0..2. One BoostHeal of 130 gives 1.3;
		/// three of 150 give 2.5, which is clamped to 2.0.
		/// </summary>
		public float getBattleStatusHealRate()
		{
			float rate = 1.0f;
			rate  += ( getBattleStatusBoostActionRate( eBattleStatus.BoostHeal ) - 1.0f );
			checkBoostLimit(ref rate);

			return ( rate );
		}
		
		// サムライ必殺技計算の倍率取得用の割合を取得
		public float getBattleStatusSamuraiSkillRate()
		{
			// BoostSamuraiSkillRate entries go through the same 0..2 clamp as the heal rate.
			float rate = 1.0f;
			rate  += ( getBattleStatusBoostActionRate( eBattleStatus.BoostSamuraiSkillRate ) - 1.0f );
			checkBoostLimit(ref rate);
			
			return ( rate );
		}
		
		/// <summary>
		/// With both flags true, the default, the list is emptied outright, including isResistClear
		/// entries and entries with KunoichiSkillFlag. Any false flag switches to
		/// clearBattleStatusConditionally.
		/// </summary>
		public void ClearBattleStatus(bool notKeepKunoichiSkill = true, bool notKeepPassiveStatus = true)
		{
			if (notKeepKunoichiSkill && notKeepPassiveStatus != false )
			{
				m_BattleStatus.Clear();
				reserveUpdateBuffValue();
			}
			else
			{
				clearBattleStatusConditionally(notKeepKunoichiSkill, notKeepPassiveStatus);
			}
		}
		
		/// <summary>
		/// Removes entries whose getStatusTrend equals trend and whose getBattleStatusType equals
		/// type; when type is All, any type matches. isResistClear entries are kept. Returns true
		/// if anything was removed.
		/// </summary>
		public bool ClearBattleStatus(eStatusTrend trend, eBattleStatusType type)
		{
			Debug.Log(eTTY.Battle, string.Format("ClearBattleStatus: {0}, {1}", trend, type));
			int index = 0;
			bool ret = false;
			while ( index < m_BattleStatus.Count )
			{
				cBattleStatus st = (cBattleStatus)m_BattleStatus[index];
				if ( st.isResistClear() )
				{
					index ++;
					continue;
				}
				if ( st.getStatusTrend() == trend)
				{
					bool option = false;
					if ( type == eBattleStatusType.All)
					{  
						option = true;
					} 
					else if ( st.getBattleStatusType() == type)
					{
						option = true;
					}
					if (option)
					{  
						Debug.Log(eTTY.Battle, "ClearBattleStatus:" + st.Name);
						m_BattleStatus.RemoveAt(index);
						reserveUpdateBuffValue();
						ret = true;
					}
					else 
					{
						index++;
					}
					
				}
				else
				{
					index++;
				}
			}
			return (ret);
		}
		
		/// <summary>
		/// After this call checkDownThisAction returns false until Down becomes true while
		/// m_AlreadyDown is false.
		/// </summary>
		public void updateDown()
		{
			m_AlreadyDown = m_Down;
		}
		
		public void clearDown()
		{
			m_Down = m_AlreadyDown = false;
		}
		
		/// <summary>
		/// True only for a down that happened since the last updateDown: Down is set but
		/// m_AlreadyDown is not.
		/// </summary>
		public bool checkDownThisAction()
		{
			if ( m_Down && !m_AlreadyDown )
			{
				return ( true );
			}
			else
			{
				return ( false );
			}
		}		

		/// <summary>
		/// Clamps rate in place to 0..c_BoostLimitRate; 2.5 becomes 2.0 and -0.3 becomes 0.
		/// </summary>
		static void checkBoostLimit(ref float rate)
		{
			if ( rate >= c_BoostLimitRate )
			{
				rate = c_BoostLimitRate;
			}
			if ( rate <= 0 )
			{
				rate = 0;
			}
		}

		
		/// <summary>
		/// Positive counterparts of the negative counts, with the same withoutSkill default of
		/// true.
		/// </summary>
		public int checkCountBattleStatusPositive(bool withoutSkill = true)
		{
			int count = 0;
			foreach ( cBattleStatus st in m_BattleStatus )
			{
				if ( st.checkPositiveStatus() )
				{
					if (withoutSkill && st.isResistClear()) { continue; }
					count++;
				}
			}
			return (count);
		}
		public int checkCountBattleStatusPositiveStatus(bool withoutSkill = true)
		{
			int count = 0;
			foreach ( cBattleStatus st in m_BattleStatus )
			{
				if ( st.checkPositiveStatus() )
				{
					if (withoutSkill && st.isResistClear()) { continue; }
					if (st.getBattleStatusType() == eBattleStatusType.Status)
					{
						count++;
					}
				}
			}
			return (count);
		}
		public int checkCountBattleStatusPositiveParameter(bool withoutSkill = true)
		{
			int count = 0;
			foreach ( cBattleStatus st in m_BattleStatus )
			{
				if ( st.checkPositiveStatus() )
				{
					if (withoutSkill && st.isResistClear()) { continue; }
					if (st.getBattleStatusType() == eBattleStatusType.Parameter)
					{
						count++;
					}
				}
			}
			return (count);
		}

		public bool checkBattleStatusAvoidDown()
		{
			return ( checkBattleStatus( eBattleStatus.AvoidDown ) );
		}
		
		public bool checkBattleStatusInvalidDamage()
		{
			return ( checkBattleStatus( eBattleStatus.InvalidDamage ) );
		}
		
		public bool checkBattleStatusInvalidPhysical()
		{
			return ( checkBattleStatus( eBattleStatus.InvalidPhysical ) );
		}
		
		public bool checkBattleStatusInvalidMagic()
		{
			return ( checkBattleStatus( eBattleStatus.InvalidMagic ) );
		}
		
		/// <summary>
		/// True when InvalidDamage or InvalidPhysical is present; checkInvalidMagicDamage pairs
		/// InvalidDamage with InvalidMagic.
		/// </summary>
		public bool checkInvalidPhysicalDamage()
		{
			if ( checkBattleStatusInvalidDamage() || checkBattleStatusInvalidPhysical() )
			{
				return ( true );
			}
			else
			{
				return ( false );
			}
		}
		
		public bool checkInvalidMagicDamage()
		{
			if ( checkBattleStatusInvalidDamage() || checkBattleStatusInvalidMagic() )
			{
				return ( true );
			}
			else
			{
				return ( false );
			}
		}
		
		/// <summary>
		/// Checks in order: death (skipped when allowDead is set), Down, Incapacitate, Confuse. The
		/// first one that holds returns false. Stun is not checked here.
		/// </summary>
		public bool checkEnableSkill(bool allowDead = false)
		{
			if (!allowDead && IsDead) { return false; }
			if (Down) { return false; }
			if (checkBattleStatusIncapacitate()) { return false; }
			if (checkBattleStatusConfuse()) { return false; }
			return true;
		}
		public bool checkEnableSkillAllowDead()
		{
			return ( checkEnableSkill( true ) );
		}
		
		// スタン可能か
		public bool enableStun()
		{
			// Only a downed actor that is not already stunned qualifies.
			return m_Down && !m_Stun;
		}
		
		// スタン解除カウント
		public void updateStun()
		{
			// Two-call countdown. The first call after Stun is set copies it into m_AlreadyStun,
			// and the next call clears stun and down together. With neither flag set, nothing
			// happens.
			if ( m_AlreadyStun )
			{
				clearStun();
			}
			else if ( m_Stun )
			{
				m_AlreadyStun = m_Stun;
			}
		}
		
		// スタン解除
		public void clearStun()
		{
			// Also clears both down flags through clearDown, so Down is false after a stun ends.
			m_AlreadyStun = m_Stun = false;
			clearDown();
		}

		/// <summary>
		/// Resistance hooks; both return false in this class.
		/// </summary>
		public virtual bool resistBattleStatus(eBattleStatus id)
		{
			return (false);
		}
		
		public virtual bool resistBattleStatusPerfectly(eBattleStatus id)
		{
			return (false);
		}
		
		
		
		/// <summary>
		/// CP cost multiplier from ReduceCP entries, clamped to 0..2; a ReduceCP of 70 gives 0.7.
		/// </summary>
		public float getBattleStatusReduceCPRate()
		{
			float rate = 1.0f;
			rate  += ( getBattleStatusBoostActionRate( eBattleStatus.ReduceCP ) - 1.0f );	// CPの消費軽減効果
			checkBoostLimit(ref rate);
			return ( rate );
		}

		/// <summary>
		/// The heal for each entry is Param percent of the caster's current MAtk, truncated before
		/// it is added to the sum. Entries without a SkillActor are skipped. Example: Param 20 with
		/// a caster MAtk of 250 gives 50.
		/// </summary>
		public int getReGenerateHP()
		{
			int hp = 0;
			foreach ( cBattleStatus st in m_BattleStatus )
			{
				if ( st.ID == eBattleStatus.HpRegenerate )
				{
					cBattleActor khActor = st.SkillActor;
					if (khActor == null)
					{
						continue;
					}
					float regen = ((float)st.Param) * ((float)khActor.MAtk) * 0.01f;
					hp += (int)regen;
				}
			}

			if (hp > 0)
			{
				Debug.Log(eTTY.Battle, string.Format("getReGenerateHP:{0}", hp));
			}

			return (hp);
		}

		// CHANGE ENEMY
		// 交換可能か
		public bool isSwitchable()
		{
			// Rejects an actor that is dead, has Getaway set, is stunned or is downed. It then
			// rejects the actor if any status has Data.FlagSwitch false. Null list entries are
			// skipped.
			if (IsDead) { return false; }
			if (Getaway) { return false; }
			if (Stun) { return false; }
			if (Down) { return false; }
			foreach (cBattleStatus st in BattleStatus)
			{
				if (st == null) { continue; }
				if (!st.Data.FlagSwitch) { return false; }	// 交換不可
			}
			return true;
		}

		/// <summary>
		/// A plain MicroDamage entry returns true at once. Otherwise, when MicroDamageElement or
		/// MicroDamageAttackType entries exist, the result is true unless one of them matches the
		/// given element or attack type. Example: a single MicroDamageElement with ValidElement
		/// Fire gives false for a Fire hit and true for a Water hit. With none of these entries,
		/// the result is false.
		/// </summary>
		public bool checkMicroDamage(eElement element = eElement.None, eAttackType attackType = eAttackType.None)
		{
			bool bOption = false;
			bool bElement = false;
			bool bAttackType = false;
			foreach ( cBattleStatus st in m_BattleStatus )
			{
				if(st.ID == eBattleStatus.MicroDamage)
				{
					return (true);
				}
				else if(st.ID == eBattleStatus.MicroDamageElement)
				{
					bOption = true;
					if (st.ValidElement == element)
					{
						bElement = true;
					}
				}
				else if(st.ID == eBattleStatus.MicroDamageAttackType)
				{
					bOption = true;
					if (st.AttackType == attackType)
					{
						bAttackType = true;
					}
				}
			}
			
			if (bOption)
			{
				if (bElement || bAttackType)
				{
					return false;
				}
				return true;
			}
			
			return (false);
		}
		
		/// <summary>
		/// Predicts whether this hit downs the actor without changing any state; a downed or
		/// stunned actor returns false. Damage types compare DownParam + damage with the limit.
		/// Critical types count the hit as one more critical and ignore damage. Any other DownType
		/// downs at once. Example: DownParam 70, limit 100 and damage 40 give 110, so the result is
		/// true.
		/// </summary>
		public bool checkDown(int damage)
		{
			if (Down || Stun) { return false; }

			bool willDown = false;
			switch (DownType)
			{
			case eBattleDownType.CumulativeDamage:
			case eBattleDownType.DamageAtOnce:
				int downparam = DownParam + damage;
				if (downparam >= DownParamLimit)
				{
					willDown = true;
				}
				break;
			case eBattleDownType.CumulativeCritical:
			case eBattleDownType.CumulativeCriticalAtOnce:
				int criticalnum = DownParam + 1;
				if (criticalnum >= DownParamLimit)
				{
					willDown = true;
				}
				break;
			default:
				willDown = true;
				break;
			}
			return willDown;
		}

		/// <summary>
		/// Commits what checkDown predicted: the damage for the damage types, one count for the
		/// critical types. Nothing changes while the actor is downed or stunned, or for other
		/// types.
		/// </summary>
		public void addDownDamage(int damage)
		{
			if (Down || Stun) { return; }
			if ((DownType == eBattleDownType.CumulativeDamage) || (DownType == eBattleDownType.DamageAtOnce))
			{
				DownParam += damage;
			}
			else if ((DownType == eBattleDownType.CumulativeCritical) || (DownType == eBattleDownType.CumulativeCriticalAtOnce))
			{
				DownParam += 1;
			}
		}

		/// <summary>
		/// Resets the gauge only for the AtOnce types, so their counters cover the span between
		/// resets while the Cumulative types keep accumulating.
		/// </summary>
		public void clearDownDamageAtOnce()
		{
			if ((DownType == eBattleDownType.DamageAtOnce) || (DownType == eBattleDownType.CumulativeCriticalAtOnce))
			{
				DownParam = 0;
			}
		}
		
		/// <summary>
		/// Leaves m_AlreadyDown alone, so checkDownThisAction reports true until the next
		/// updateDown. Stun is cleared and the gauge restarts at 0.
		/// </summary>
		public void down()
		{
			Down = true;
			Stun = false;
			AlreadyStun = false;
			DownParam = 0;
		}
		
		/// <summary>
		/// Finds the first entry with the ID whose element check passes; element None skips the
		/// check. Returns that entry's ReflexWallRate, or 0 if there is none. With reserve set,
		/// only that entry is marked ReflexWallReserve.
		/// </summary>
		public int checkStatusAndReserveReflexWall( eBattleStatus id, eElement element, bool reserve )
		{
			foreach ( cBattleStatus st in m_BattleStatus )
			{
				if ( st.ID == id )
				{
					// エレメントタイプが0なら属性指定無し
					if ((element != eElement.None) &&
				    	!st.checkReflexWallElement(element) )
					{
						continue;
					}
					if ( reserve )
					{
						st.ReflexWallReserve = true;
						Debug.Log( eTTY.Battle, "checkAndReserveReflexWall( " + id + ", " + element + " ):" + st.ReflexWallRate );
					}
					return ( st.ReflexWallRate );
				}
			}
			return ( 0 );
		}
		
		/// <summary>
		/// The Reserve variants mark the entry they find; the checkStatus variants below only read
		/// its rate.
		/// </summary>
		public int checkStatusAndReserveReflexPhysical( eElement e )
		{
			return ( checkStatusAndReserveReflexWall( eBattleStatus.ReflexPhysical, e, true ) );
		}
		
		public int checkStatusAndReserveReflexElement( eElement e )
		{
			return ( checkStatusAndReserveReflexWall( eBattleStatus.ReflexElement, e, true ) );
		}
		
		public int checkStatusAndReserveWallPhysical( eElement e )
		{
			return ( checkStatusAndReserveReflexWall( eBattleStatus.WallPhysical, e, true ) );
		}
		
		public int checkStatusAndReserveWallElement( eElement e )
		{
			return ( checkStatusAndReserveReflexWall( eBattleStatus.WallElement, e, true ) );
		}
		
		public int checkStatusReflexPhysical( eElement e )
		{
			return ( checkStatusAndReserveReflexWall( eBattleStatus.ReflexPhysical, e, false ) );
		}
		
		public int checkStatusReflexElement( eElement e )
		{
			return ( checkStatusAndReserveReflexWall( eBattleStatus.ReflexElement, e, false ) );
		}
		
		public int checkStatusWallPhysical( eElement e )
		{
			return ( checkStatusAndReserveReflexWall( eBattleStatus.WallPhysical, e, false ) );
		}
		
		public int checkStatusWallElement( eElement e )
		{
			return ( checkStatusAndReserveReflexWall( eBattleStatus.WallElement, e, false ) );
		}
		
		public bool clearReflexWall(eBattleStatus id, bool[] elementArray)
		{
			bool ret = false;
Debug.Log( eTTY.Battle, "clearReflexWall( " + id + ", " + elementArray + " )" );
			// Returns false without scanning when cBattleCalcCommon.isClearReflexWall rejects the
			// ID. Otherwise it removes each entry whose own clearReflexWall(id, elementArray)
			// agrees, sets m_PickReflexWall, and returns true if anything was removed.
			if (!cBattleCalcCommon.isClearReflexWall(id))
			{
				return (false);
			}

			int index = 0;
			while ( index < m_BattleStatus.Count )
			{
				cBattleStatus st = (cBattleStatus)m_BattleStatus[index];
				if (st.clearReflexWall(id, elementArray))
				{
Debug.Log( eTTY.Battle, "clearReflexWall::RemoveAt(" + index + ")" );
					m_BattleStatus.RemoveAt(index);
					reserveUpdateBuffValue();
					m_PickReflexWall = true;
					ret = true;
				}
				else
				{
					index++;
				}
			}
			return (ret);
		}
		
		/// <summary>
		/// Ticks only reflect and wall entries, with a care of 0, and sets m_PickReflexWall for
		/// each one that expires.
		/// </summary>
		public virtual void UpdateBattleStatusReflexWall()
		{
			int index = 0;
			while ( index < m_BattleStatus.Count )
			{
				cBattleStatus st = (cBattleStatus)m_BattleStatus[index];
				if (!st.isReflexWall())
				{
					index++;
					continue;
				}
				if ( st.Update(0) )
				{
					m_BattleStatus.RemoveAt(index);
					reserveUpdateBuffValue();
					m_PickReflexWall = true;
				}
				else
				{
					index++;
				}
			}
		}

        /// <summary>
        /// Upper half of a damage-rate percentage, clamped to 100..200.
        /// </summary>
        private static int calcPlusDamageRate(int value)
		{
			return Mathf.Min(Mathf.Max(100, value), 200);
		}

        /// <summary>
        /// Lower half of a damage-rate percentage, clamped to 0..100.
        /// </summary>
        private static int calcMinusDamageRate(int value)
		{
			return Mathf.Min(Mathf.Max(0, value), 100);
		}
		
        /// <summary>
        /// Recombines the two halves around the neutral 100: plus 150 and minus 100 give 150; plus
        /// 100 and minus 60 give 60.
        /// </summary>
        private static int calcPlusMinusDamageRate(int plus, int minus)
		{
			return plus + minus - 100;
		}

        /// <summary>
        /// The net effect is a clamp to 0..200: 250 gives 200 + 100 - 100 = 200, and -30 gives 100
        /// + 0 - 100 = 0.
        /// </summary>
        public static int calcDamageRate(int value)
        {
    		int plus = calcPlusDamageRate(value);
			int minus = calcMinusDamageRate(value);
			return calcPlusMinusDamageRate(plus, minus);
		}

        /// <summary>
        /// Absorption amount from the signed resistance encoding, where -1..-100 means absorb that
        /// percent: -40 gives 40. Values below -100 belong to reflection and give 0, as do positive
        /// values.
        /// </summary>
        public static int calcAbsDamageRate(int value)
		{
			if (value < -100) { value = 0; }
			return Mathf.Min(Mathf.Max(0, -value), 100);
		}

        /// <summary>
        /// Reflection amount for values below -100, read as -value - 100: -150 gives 50, -250 is
        /// clamped to 100, and -100 or above gives 0.
        /// </summary>
        public static int calcRefDamageRate(int value)
        {
			return Mathf.Min(Mathf.Max(0, -value-100), 100);
		}

		/// <summary>
		/// Raw resistance from the unit's data, or a neutral 100 when there is no unit data or no
		/// damage table.
		/// </summary>
		public int ElementResistanceDamage_(eElement element)
		{
			if (UnitCommonData == null)
			{ return 100; }
			cResistanceDamageData data = UnitCommonData.ResistanceDamageData;
			if (data == null)
			{ return 100; }
			return data.getResistanceElement(element);
		}

		/// <summary>
		/// Same 0..200 clamp as calcDamageRate, done in two halves.
		/// </summary>
		public int ElementDamageRate_(eElement element)
		{ 
    		int plus = ElementPlusDamageRate_(element);
			int minus = ElementMinusDamageRate_(element);
			return calcPlusMinusDamageRate(plus, minus);
		}

		public int ElementPlusDamageRate_(eElement element)
		{ 
			return calcPlusDamageRate(ElementResistanceDamage_(element));
		}

		public int ElementMinusDamageRate_(eElement element)
		{ 
			return calcMinusDamageRate(ElementResistanceDamage_(element));
		}

		public int ElementAbsDamageRate_(eElement element)
		{ 
			return calcAbsDamageRate(ElementResistanceDamage_(element));
		}

		public int ElementRefDamageRate_(eElement element)
		{ 
			return calcRefDamageRate(ElementResistanceDamage_(element));
		}

		public int WeaponResistanceDamage_(eWeaponType weapon)
		{
			if (UnitCommonData == null)
			{ return 100; }
			cResistanceDamageData data = UnitCommonData.ResistanceDamageData;
			if (data == null)
			{ return 100; }
			return data.getResistanceWeapon(weapon);
		}

		public int WeaponDamageRate_(eWeaponType weapon)
		{ 
    		int plus = WeaponPlusDamageRate_(weapon);
			int minus = WeaponMinusDamageRate_(weapon);
			return calcPlusMinusDamageRate(plus, minus);
		}

		public int WeaponPlusDamageRate_(eWeaponType weapon)
		{ 
			return calcPlusDamageRate(WeaponResistanceDamage_(weapon));
		}

		public int WeaponMinusDamageRate_(eWeaponType weapon)
		{ 
			return calcMinusDamageRate(WeaponResistanceDamage_(weapon));
		}

		public int WeaponAbsDamageRate_(eWeaponType weapon)
		{ 
			return calcAbsDamageRate(WeaponResistanceDamage_(weapon));
		}

		public int WeaponRefDamageRate_(eWeaponType weapon)
		{ 
			return calcRefDamageRate(WeaponResistanceDamage_(weapon));
		}
		
		/// <summary>
		/// Down rate from the unit's down table, clamped to 0..100; 100 when the table is missing.
		/// </summary>
		public int ElementDownRate_(eElement element)
		{ 
			if (UnitCommonData == null)
			{ return 100; }
			cResistanceDownData data = UnitCommonData.ResistanceDownData;
			if (data == null)
			{ return 100; }
			int rate = data.getResistanceElement(element);
			return Mathf.Min(Mathf.Max(0, rate), 100);
		}

		public int WeaponDownRate_(eWeaponType weapon)
		{ 
			if (UnitCommonData == null)
			{ return 100; }
			cResistanceDownData data = UnitCommonData.ResistanceDownData;
			if (data == null)
			{ return 100; }
			int rate = data.getResistanceWeapon(weapon);
			return Mathf.Min(Mathf.Max(0, rate), 100);
		}

		public int ConditionAddRate_(cResistanceConditionData.eType type)
		{ 
			if (UnitCommonData == null)
			{ return 100; }
			cResistanceConditionData data = UnitCommonData.ResistanceConditionData;
			if (data == null)
			{ return 100; }
			// Shifts the table value so that 100 becomes 0, then clamps to -100..100: 150 gives 50
			// and 30 gives -70. A missing table returns 100 instead, the top of that range.
			int rate = data.getResistanceCondition(type)-100;
			return Mathf.Min(Mathf.Max(-100, rate), 100);
		}

#region Wrapper
		/// <summary>
		/// Parameterless named properties for each element and weapon, so these values can be read
		/// by name, as GetProperty does through reflection.
		/// </summary>
		public int RPlsDmg_ENone_ { get { return ElementPlusDamageRate_(eElement.None); } }
		public int RPlsDmg_Fire_ { get { return ElementPlusDamageRate_(eElement.Fire); } }
		public int RPlsDmg_Water_ { get { return ElementPlusDamageRate_(eElement.Water); } }
		public int RPlsDmg_Thunder_ { get { return ElementPlusDamageRate_(eElement.Thunder); } }
		public int RPlsDmg_Wind_ { get { return ElementPlusDamageRate_(eElement.Wind); } }
		public int RPlsDmg_Light_ { get { return ElementPlusDamageRate_(eElement.Light); } }
		public int RPlsDmg_Dark_ { get { return ElementPlusDamageRate_(eElement.Dark); } }
		public int RPlsDmg_Almighty_ { get { return ElementPlusDamageRate_(eElement.Almighty); } }

		public int RPlsDmg_WNone_ { get { return WeaponPlusDamageRate_(eWeaponType.None); } }
		public int RPlsDmg_Sword_ { get { return WeaponPlusDamageRate_(eWeaponType.Sword); } }
		public int RPlsDmg_Axe_ { get { return WeaponPlusDamageRate_(eWeaponType.Axe); } }
		public int RPlsDmg_Spear_ { get { return WeaponPlusDamageRate_(eWeaponType.Spear); } }
		public int RPlsDmg_Bow_ { get { return WeaponPlusDamageRate_(eWeaponType.Bow); } }
		public int RPlsDmg_Gun_ { get { return WeaponPlusDamageRate_(eWeaponType.Gun); } }
		public int RPlsDmg_Staff_ { get { return WeaponPlusDamageRate_(eWeaponType.Staff); } }

		public int RMnsDmg_ENone_ { get { return ElementMinusDamageRate_(eElement.None); } }
		public int RMnsDmg_Fire_ { get { return ElementMinusDamageRate_(eElement.Fire); } }
		public int RMnsDmg_Water_ { get { return ElementMinusDamageRate_(eElement.Water); } }
		public int RMnsDmg_Thunder_ { get { return ElementMinusDamageRate_(eElement.Thunder); } }
		public int RMnsDmg_Wind_ { get { return ElementMinusDamageRate_(eElement.Wind); } }
		public int RMnsDmg_Light_ { get { return ElementMinusDamageRate_(eElement.Light); } }
		public int RMnsDmg_Dark_ { get { return ElementMinusDamageRate_(eElement.Dark); } }
		public int RMnsDmg_Almighty_ { get { return ElementMinusDamageRate_(eElement.Almighty); } }

		public int RMnsDmg_WNone_ { get { return WeaponMinusDamageRate_(eWeaponType.None); } }
		public int RMnsDmg_Sword_ { get { return WeaponMinusDamageRate_(eWeaponType.Sword); } }
		public int RMnsDmg_Axe_ { get { return WeaponMinusDamageRate_(eWeaponType.Axe); } }
		public int RMnsDmg_Spear_ { get { return WeaponMinusDamageRate_(eWeaponType.Spear); } }
		public int RMnsDmg_Bow_ { get { return WeaponMinusDamageRate_(eWeaponType.Bow); } }
		public int RMnsDmg_Gun_ { get { return WeaponMinusDamageRate_(eWeaponType.Gun); } }
		public int RMnsDmg_Staff_ { get { return WeaponMinusDamageRate_(eWeaponType.Staff); } }

		public int RAbsDmg_ENone_ { get { return ElementAbsDamageRate_(eElement.None); } }
		public int RAbsDmg_Fire_ { get { return ElementAbsDamageRate_(eElement.Fire); } }
		public int RAbsDmg_Water_ { get { return ElementAbsDamageRate_(eElement.Water); } }
		public int RAbsDmg_Thunder_ { get { return ElementAbsDamageRate_(eElement.Thunder); } }
		public int RAbsDmg_Wind_ { get { return ElementAbsDamageRate_(eElement.Wind); } }
		public int RAbsDmg_Light_ { get { return ElementAbsDamageRate_(eElement.Light); } }
		public int RAbsDmg_Dark_ { get { return ElementAbsDamageRate_(eElement.Dark); } }
		public int RAbsDmg_Almighty_ { get { return ElementAbsDamageRate_(eElement.Almighty); } }

		public int RAbsDmg_WNone_ { get { return WeaponAbsDamageRate_(eWeaponType.None); } }
		public int RAbsDmg_Sword_ { get { return WeaponAbsDamageRate_(eWeaponType.Sword); } }
		public int RAbsDmg_Axe_ { get { return WeaponAbsDamageRate_(eWeaponType.Axe); } }
		public int RAbsDmg_Spear_ { get { return WeaponAbsDamageRate_(eWeaponType.Spear); } }
		public int RAbsDmg_Bow_ { get { return WeaponAbsDamageRate_(eWeaponType.Bow); } }
		public int RAbsDmg_Gun_ { get { return WeaponAbsDamageRate_(eWeaponType.Gun); } }
		public int RAbsDmg_Staff_ { get { return WeaponAbsDamageRate_(eWeaponType.Staff); } }

		public int RRefDmg_ENone_ { get { return ElementRefDamageRate_(eElement.None); } }
		public int RRefDmg_Fire_ { get { return ElementRefDamageRate_(eElement.Fire); } }
		public int RRefDmg_Water_ { get { return ElementRefDamageRate_(eElement.Water); } }
		public int RRefDmg_Thunder_ { get { return ElementRefDamageRate_(eElement.Thunder); } }
		public int RRefDmg_Wind_ { get { return ElementRefDamageRate_(eElement.Wind); } }
		public int RRefDmg_Light_ { get { return ElementRefDamageRate_(eElement.Light); } }
		public int RRefDmg_Dark_ { get { return ElementRefDamageRate_(eElement.Dark); } }
		public int RRefDmg_Almighty_ { get { return ElementRefDamageRate_(eElement.Almighty); } }

		public int RRefDmg_WNone_ { get { return WeaponRefDamageRate_(eWeaponType.None); } }
		public int RRefDmg_Sword_ { get { return WeaponRefDamageRate_(eWeaponType.Sword); } }
		public int RRefDmg_Axe_ { get { return WeaponRefDamageRate_(eWeaponType.Axe); } }
		public int RRefDmg_Spear_ { get { return WeaponRefDamageRate_(eWeaponType.Spear); } }
		public int RRefDmg_Bow_ { get { return WeaponRefDamageRate_(eWeaponType.Bow); } }
		public int RRefDmg_Gun_ { get { return WeaponRefDamageRate_(eWeaponType.Gun); } }
		public int RRefDmg_Staff_ { get { return WeaponRefDamageRate_(eWeaponType.Staff); } }

		public int RDwn_ENone_ { get { return ElementDownRate_(eElement.None); } }
		public int RDwn_Fire_ { get { return ElementDownRate_(eElement.Fire); } }
		public int RDwn_Water_ { get { return ElementDownRate_(eElement.Water); } }
		public int RDwn_Thunder_ { get { return ElementDownRate_(eElement.Thunder); } }
		public int RDwn_Wind_ { get { return ElementDownRate_(eElement.Wind); } }
		public int RDwn_Light_ { get { return ElementDownRate_(eElement.Light); } }
		public int RDwn_Dark_ { get { return ElementDownRate_(eElement.Dark); } }
		public int RDwn_Almighty_ { get { return ElementDownRate_(eElement.Almighty); } }

		public int RDwn_WNone_ { get { return WeaponDownRate_(eWeaponType.None); } }
		public int RDwn_Sword_ { get { return WeaponDownRate_(eWeaponType.Sword); } }
		public int RDwn_Axe_ { get { return WeaponDownRate_(eWeaponType.Axe); } }
		public int RDwn_Spear_ { get { return WeaponDownRate_(eWeaponType.Spear); } }
		public int RDwn_Bow_ { get { return WeaponDownRate_(eWeaponType.Bow); } }
		public int RDwn_Gun_ { get { return WeaponDownRate_(eWeaponType.Gun); } }
		public int RDwn_Staff_ { get { return WeaponDownRate_(eWeaponType.Staff); } }

		public int RCond_Incapacitate_ { get { return ConditionAddRate_(cResistanceConditionData.eType.Incapacitate); } }
		public int RCond_Confuse_ { get { return ConditionAddRate_(cResistanceConditionData.eType.Confuse); } }
		public int RCond_Ban_Physical_ { get { return ConditionAddRate_(cResistanceConditionData.eType.Ban_Physical); } }
		public int RCond_Ban_Magic_ { get { return ConditionAddRate_(cResistanceConditionData.eType.Ban_Magic); } }
		public int RCond_Poison_ { get { return ConditionAddRate_(cResistanceConditionData.eType.Poison); } }
		public int RCond_HeavyPoison_ { get { return ConditionAddRate_(cResistanceConditionData.eType.HeavyPoison); } }
		public int RCond_Fear_ { get { return ConditionAddRate_(cResistanceConditionData.eType.Fear); } }
		public int RCond_Debility_ { get { return ConditionAddRate_(cResistanceConditionData.eType.Debility); } }
		public int RCond_Age_ { get { return ConditionAddRate_(cResistanceConditionData.eType.Age); } }
		public int RCond_Angry_ { get { return ConditionAddRate_(cResistanceConditionData.eType.Angry); } }
		
		// 属性攻撃与ダメブースト倍率。
		public float ElementBoostRate(eElement element)
		{ 
			// Buffed damage multiplier for the six listed elements; None, Almighty and any other
			// element get 1.
			switch (element)
			{
				case eElement.Fire: return calcParamBuffValue(eBattleStatusTarget._Damage_Fire);
				case eElement.Water: return calcParamBuffValue(eBattleStatusTarget._Damage_Water);
				case eElement.Thunder: return calcParamBuffValue(eBattleStatusTarget._Damage_Thunder);
				case eElement.Wind: return calcParamBuffValue(eBattleStatusTarget._Damage_Wind);
				case eElement.Light: return calcParamBuffValue(eBattleStatusTarget._Damage_Light);
				case eElement.Dark: return calcParamBuffValue(eBattleStatusTarget._Damage_Dark);
			}
			return 1f;
		}
		// 属性対被ダメ増減。
		public int ElementDamageRate(eElement element)
		{ 
			// Reads the plus and minus halves through the buff pipeline and recombines them. An
			// element outside the switch keeps both halves at 100 and yields 100. Example: plus
			// 130 and minus 100 give 130.
			float plus = 100.0f;
			float minus = 100.0f;
			switch (element)
			{
				case eElement.None:    plus = calcParamBuffValue(eBattleStatusTarget._RPlsDmg_ENone);   minus = calcParamBuffValue(eBattleStatusTarget._RMnsDmg_ENone);    break;
				case eElement.Fire:    plus = calcParamBuffValue(eBattleStatusTarget._RPlsDmg_Fire);    minus = calcParamBuffValue(eBattleStatusTarget._RMnsDmg_Fire);     break;
				case eElement.Water:   plus = calcParamBuffValue(eBattleStatusTarget._RPlsDmg_Water);   minus = calcParamBuffValue(eBattleStatusTarget._RMnsDmg_Water);    break;
				case eElement.Thunder: plus = calcParamBuffValue(eBattleStatusTarget._RPlsDmg_Thunder); minus = calcParamBuffValue(eBattleStatusTarget._RMnsDmg_Thunder);  break;
				case eElement.Wind:    plus = calcParamBuffValue(eBattleStatusTarget._RPlsDmg_Wind);    minus = calcParamBuffValue(eBattleStatusTarget._RMnsDmg_Wind);     break;
				case eElement.Light:   plus = calcParamBuffValue(eBattleStatusTarget._RPlsDmg_Light);   minus = calcParamBuffValue(eBattleStatusTarget._RMnsDmg_Light);    break;
				case eElement.Dark:    plus = calcParamBuffValue(eBattleStatusTarget._RPlsDmg_Dark);    minus = calcParamBuffValue(eBattleStatusTarget._RMnsDmg_Dark);     break;
				case eElement.Almighty: plus = calcParamBuffValue(eBattleStatusTarget._RPlsDmg_Almighty);    minus = calcParamBuffValue(eBattleStatusTarget._RMnsDmg_Almighty);     break;
			}
			return calcPlusMinusDamageRate((int)plus, (int)minus);
		}

		// 武器対被ダメ増減。
		public int WeaponDamageRate(eWeaponType weapon)
		{ 
			// Weapon counterpart of ElementDamageRate, giving a neutral 100 for types outside the
			// switch.
			float plus = 100.0f;
			float minus = 100.0f;
			switch (weapon)
			{
				case eWeaponType.None:  plus = calcParamBuffValue(eBattleStatusTarget._RPlsDmg_WNone);  minus = calcParamBuffValue(eBattleStatusTarget._RMnsDmg_WNone);  break;
				case eWeaponType.Sword: plus = calcParamBuffValue(eBattleStatusTarget._RPlsDmg_Sword); minus = calcParamBuffValue(eBattleStatusTarget._RMnsDmg_Sword); break;
				case eWeaponType.Axe:   plus = calcParamBuffValue(eBattleStatusTarget._RPlsDmg_Axe);   minus = calcParamBuffValue(eBattleStatusTarget._RMnsDmg_Axe);   break;
				case eWeaponType.Spear: plus = calcParamBuffValue(eBattleStatusTarget._RPlsDmg_Spear); minus = calcParamBuffValue(eBattleStatusTarget._RMnsDmg_Spear); break;
				case eWeaponType.Bow:   plus = calcParamBuffValue(eBattleStatusTarget._RPlsDmg_Bow);   minus = calcParamBuffValue(eBattleStatusTarget._RMnsDmg_Bow);   break;
				case eWeaponType.Gun:   plus = calcParamBuffValue(eBattleStatusTarget._RPlsDmg_Gun);   minus = calcParamBuffValue(eBattleStatusTarget._RMnsDmg_Gun);   break;
				case eWeaponType.Staff: plus = calcParamBuffValue(eBattleStatusTarget._RPlsDmg_Staff); minus = calcParamBuffValue(eBattleStatusTarget._RMnsDmg_Staff); break;
			}
			return calcPlusMinusDamageRate((int)plus, (int)minus);
		}

		/// <summary>
		/// Buffed absorption percent per element, 0 for elements outside the switch.
		/// getResistanceElement treats any positive value as absorption.
		/// </summary>
		public int ElementAbsorptionRate(eElement element)
		{
			switch (element)
			{
				case eElement.None: return (int)calcParamBuffValue(eBattleStatusTarget._RAbsDmg_ENone);
				case eElement.Fire: return (int)calcParamBuffValue(eBattleStatusTarget._RAbsDmg_Fire);
				case eElement.Water: return (int)calcParamBuffValue(eBattleStatusTarget._RAbsDmg_Water);
				case eElement.Thunder: return (int)calcParamBuffValue(eBattleStatusTarget._RAbsDmg_Thunder);
				case eElement.Wind: return (int)calcParamBuffValue(eBattleStatusTarget._RAbsDmg_Wind);
				case eElement.Light: return (int)calcParamBuffValue(eBattleStatusTarget._RAbsDmg_Light);
				case eElement.Dark: return (int)calcParamBuffValue(eBattleStatusTarget._RAbsDmg_Dark);
				case eElement.Almighty: return (int)calcParamBuffValue(eBattleStatusTarget._RAbsDmg_Almighty);
			}
			return 0;
		}
		public int WeaponAbsorptionRate(eWeaponType weapon)
		{
			switch (weapon)
			{
				case eWeaponType.None: return (int)calcParamBuffValue(eBattleStatusTarget._RAbsDmg_ENone);
				case eWeaponType.Sword: return (int)calcParamBuffValue(eBattleStatusTarget._RAbsDmg_Sword);
				case eWeaponType.Axe: return (int)calcParamBuffValue(eBattleStatusTarget._RAbsDmg_Axe);
				case eWeaponType.Spear: return (int)calcParamBuffValue(eBattleStatusTarget._RAbsDmg_Spear);
				case eWeaponType.Bow: return (int)calcParamBuffValue(eBattleStatusTarget._RAbsDmg_Bow);
				case eWeaponType.Gun: return (int)calcParamBuffValue(eBattleStatusTarget._RAbsDmg_Gun);
				case eWeaponType.Staff: return (int)calcParamBuffValue(eBattleStatusTarget._RAbsDmg_Staff);
			}
			return 0;
		}
		public int ElementReflexRate(eElement element)
		{ 
			switch (element)
			{
				case eElement.None:    return (int)calcParamBuffValue(eBattleStatusTarget._RRefDmg_ENone);
				case eElement.Fire:    return (int)calcParamBuffValue(eBattleStatusTarget._RRefDmg_Fire);
				case eElement.Water:   return (int)calcParamBuffValue(eBattleStatusTarget._RRefDmg_Water);
				case eElement.Thunder: return (int)calcParamBuffValue(eBattleStatusTarget._RRefDmg_Thunder);
				case eElement.Wind:    return (int)calcParamBuffValue(eBattleStatusTarget._RRefDmg_Wind);
				case eElement.Light:   return (int)calcParamBuffValue(eBattleStatusTarget._RRefDmg_Light);
				case eElement.Dark:    return (int)calcParamBuffValue(eBattleStatusTarget._RRefDmg_Dark);
				case eElement.Almighty:    return (int)calcParamBuffValue(eBattleStatusTarget._RRefDmg_Almighty);
			}
			return 0;
		}
		
		public int WeaponReflexRate(eWeaponType weapon)
		{ 
			switch (weapon)
			{
				case eWeaponType.None:  return (int)calcParamBuffValue(eBattleStatusTarget._RRefDmg_ENone);
				case eWeaponType.Sword: return (int)calcParamBuffValue(eBattleStatusTarget._RRefDmg_Sword);
				case eWeaponType.Axe:   return (int)calcParamBuffValue(eBattleStatusTarget._RRefDmg_Axe);
				case eWeaponType.Spear: return (int)calcParamBuffValue(eBattleStatusTarget._RRefDmg_Spear);
				case eWeaponType.Bow:   return (int)calcParamBuffValue(eBattleStatusTarget._RRefDmg_Bow);
				case eWeaponType.Gun:   return (int)calcParamBuffValue(eBattleStatusTarget._RRefDmg_Gun);
				case eWeaponType.Staff: return (int)calcParamBuffValue(eBattleStatusTarget._RRefDmg_Staff);
			}
			return 0;
		}
		
		// 属性対ダウン率。
		public int ElementDownRate(eElement element)
		{ 
			// Buffed down rate per element; 100 for anything outside the switch.
			float rate = 100.0f;
			switch (element)
			{
				case eElement.None:    rate = calcParamBuffValue(eBattleStatusTarget._RDwn_ENone);   break;
				case eElement.Fire:    rate = calcParamBuffValue(eBattleStatusTarget._RDwn_Fire);    break;
				case eElement.Water:   rate = calcParamBuffValue(eBattleStatusTarget._RDwn_Water);   break;
				case eElement.Thunder: rate = calcParamBuffValue(eBattleStatusTarget._RDwn_Thunder); break;
				case eElement.Wind:    rate = calcParamBuffValue(eBattleStatusTarget._RDwn_Wind);    break;
				case eElement.Light:   rate = calcParamBuffValue(eBattleStatusTarget._RDwn_Light);   break;
				case eElement.Dark:    rate = calcParamBuffValue(eBattleStatusTarget._RDwn_Dark);    break;
				case eElement.Almighty: rate = calcParamBuffValue(eBattleStatusTarget._RDwn_Almighty);    break;
				default: rate = 100.0f; break;
			}
			return (int)rate;
		}

		// 武器対ダウン率。
		public int WeaponDownRate(eWeaponType weapon)
		{ 
			float rate = 100.0f;
			switch (weapon)
			{
				case eWeaponType.None:  rate = calcParamBuffValue(eBattleStatusTarget._RDwn_WNone);  break;
				case eWeaponType.Sword: rate = calcParamBuffValue(eBattleStatusTarget._RDwn_Sword); break;
				case eWeaponType.Axe:   rate = calcParamBuffValue(eBattleStatusTarget._RDwn_Axe);   break;
				case eWeaponType.Spear: rate = calcParamBuffValue(eBattleStatusTarget._RDwn_Spear); break;
				case eWeaponType.Bow:   rate = calcParamBuffValue(eBattleStatusTarget._RDwn_Bow);   break;
				case eWeaponType.Gun:   rate = calcParamBuffValue(eBattleStatusTarget._RDwn_Gun);   break;
				case eWeaponType.Staff: rate = calcParamBuffValue(eBattleStatusTarget._RDwn_Staff); break;
				default: rate = 100.0f; break;
			}
			return (int)rate;
		}

		// 状異付与確率。
		public int ConditionRate(cResistanceConditionData.eType type)
		{ 
            // Buffed adjustment to the chance of inflicting each condition; 0 for types outside
            // the switch.
            switch (type)
			{
			case cResistanceConditionData.eType.Incapacitate: 	return (int)calcParamBuffValue(eBattleStatusTarget._RCond_Incapacitate);
			case cResistanceConditionData.eType.Confuse:       	return (int)calcParamBuffValue(eBattleStatusTarget._RCond_Confuse);
			case cResistanceConditionData.eType.Ban_Physical:   return (int)calcParamBuffValue(eBattleStatusTarget._RCond_Ban_Physical);
			case cResistanceConditionData.eType.Ban_Magic:     	return (int)calcParamBuffValue(eBattleStatusTarget._RCond_Ban_Magic);
			case cResistanceConditionData.eType.Poison:        	return (int)calcParamBuffValue(eBattleStatusTarget._RCond_Poison);
			case cResistanceConditionData.eType.HeavyPoison:   	return (int)calcParamBuffValue(eBattleStatusTarget._RCond_HeavyPoison);
			case cResistanceConditionData.eType.Fear:   		return (int)calcParamBuffValue(eBattleStatusTarget._RCond_Fear);
			case cResistanceConditionData.eType.Debility:      	return (int)calcParamBuffValue(eBattleStatusTarget._RCond_Debility);
			case cResistanceConditionData.eType.Age:      		return (int)calcParamBuffValue(eBattleStatusTarget._RCond_Age);
			case cResistanceConditionData.eType.Angry:      	return (int)calcParamBuffValue(eBattleStatusTarget._RCond_Angry);
            }
			return 0;
		}
		/// <summary>
		/// Maps a status ID to its condition type and reuses ConditionRate. Statuses without a
		/// condition type return 0 before any lookup.
		/// </summary>
		public int ConditionRate(eBattleStatus status)
		{ 
	       	cResistanceConditionData.eType type = cResistanceConditionData.eType.Max;
		    switch(status)
	        {     
	            case eBattleStatus.Incapacitate:  type = cResistanceConditionData.eType.Incapacitate;  break;
	            case eBattleStatus.Confuse:       type = cResistanceConditionData.eType.Confuse;        break;
	            case eBattleStatus.Ban_Physical:  type = cResistanceConditionData.eType.Ban_Physical;   break;
	            case eBattleStatus.Ban_Magic:     type = cResistanceConditionData.eType.Ban_Magic;      break;
	            case eBattleStatus.Poison:        type = cResistanceConditionData.eType.Poison;         break;
	            case eBattleStatus.HeavyPoison:   type = cResistanceConditionData.eType.HeavyPoison;    break;
	            case eBattleStatus.Fear:          type = cResistanceConditionData.eType.Fear;           break;
	            case eBattleStatus.Debility:      type = cResistanceConditionData.eType.Debility;       break;
	            case eBattleStatus.Age:           type = cResistanceConditionData.eType.Age;            break;
	            case eBattleStatus.Angry:         type = cResistanceConditionData.eType.Angry;          break;
                default: return 0;
	        }
			return ConditionRate(type);
		}
		
		/// <summary>
		/// Hooks for element absorption and reflection beyond the resistance tables.
		/// checkAbsorption, checkReflex, checkEnableDamage and evalWeakType all consult them; here
		/// they report none.
		/// </summary>
		public virtual float getAbsorptionElement(eElement e)
		{
			return ( 0.0f );
		}
		
		public virtual bool checkAbsorptionElement(eElement e)
		{
			return ( false );
		}
		
		public virtual float getReflexElement(eElement e)
		{
			return ( 0.0f );
		}
		
		public virtual bool checkReflexElement(eElement e)
		{
			return ( false );
		}
#endregion

		/// <summary>
		/// actor is the attacker: the action supplies the element and attack type, and the attacker
		/// supplies the weapon type.
		/// </summary>
		public int getResistance(cActionCommonData action, cBattleActor actor)
		{ 
			return getResistance(action.Element, actor.WeaponType, action.AttackType);
		}

		/// <summary>
		/// Encodes one signed value. Reflection wins over absorption, which wins over the plain
		/// damage rate. Reflect 30 gives -130, absorb 40 gives -40, and otherwise the result is the
		/// 0..200 damage rate.
		/// </summary>
		public int getResistanceElement(eElement e)
		{
			int reflex = ElementReflexRate(e);
			if (reflex > 0) { return -(reflex + 100); }
			int absorption = ElementAbsorptionRate(e);
			if (absorption > 0) { return -absorption; }
			return ElementDamageRate(e);
		}

		public int getResistanceWeaponType(eWeaponType w)
		{ 
			int reflex = WeaponReflexRate(w);
			if (reflex > 0) { return -(reflex + 100); }
			int absorption = WeaponAbsorptionRate(w);
			if (absorption > 0) { return -absorption; }
			return WeaponDamageRate(w);
		}

		/// <summary>
		/// Magic uses the element alone. Otherwise 100 counts as neutral, so a side at 100 defers
		/// to the other, and when both sides differ from 100 the lower value wins. Examples for a
		/// physical hit: element 150 and weapon 50 give 50; element 100 and weapon 150 give 150; an
		/// element absorb of -40 beats a weapon weakness of 150.
		/// </summary>
		public int getResistance(eElement e, eWeaponType w, eAttackType a)
		{ 
			int mj = getResistanceElement(e);
			int bj = getResistanceWeaponType(w);
			if (a == eAttackType.Magic)
			{
				return mj;
			}
			else
			if (mj == 100)
			{
				return bj;
			}
			else
			if (bj == 100)
			{
				return mj;
			}
			else
			if (mj < bj)
			{
				return mj;
			}
			else
			if (mj > bj)
			{
				return bj;
			}
			else
			{
				return mj;
			}
		}
		
		public bool checkWeakResistance(cActionCommonData action, cBattleActor actor)
		{
			return checkWeakResistance( action.Element, actor.WeaponType, action.AttackType );
		}

		/// <summary>
		/// Bands on the getResistance value: above 100 is weak, 1..99 resist, 0 invalid, -100..-1
		/// absorb, and below -100 reflect.
		/// </summary>
		public bool checkWeakResistance(eElement e, eWeaponType w, eAttackType a)
		{
			return getResistance(e, w, a) > 100;
		}

		public bool checkResistResistance(cActionCommonData action, cBattleActor actor)
		{
			return checkResistResistance( action.Element, actor.WeaponType, action.AttackType );
		}

		public bool checkResistResistance(eElement e, eWeaponType w, eAttackType a)
		{
			int r = getResistance(e, w, a);
			return (r > 0 && r < 100);
		}

		public bool checkInvalidResistance(cActionCommonData action, cBattleActor actor)
		{
			return checkInvalidResistance( action.Element, actor.WeaponType, action.AttackType );
		}

		public bool checkInvalidResistance(eElement e, eWeaponType w, eAttackType a)
		{
			int r = getResistance(e, w, a);
			return r == 0;
		}

		public bool checkAbsorptionResistance(cActionCommonData action, cBattleActor actor)
		{
			return checkAbsorptionResistance( action.Element, actor.WeaponType, action.AttackType );
		}

		public bool checkAbsorptionResistance(eElement e, eWeaponType w, eAttackType a)
		{
			int r = getResistance(e, w, a);
			return (-100 <= r && r < 0);
		}

		public bool checkReflexResistance(cActionCommonData action, cBattleActor actor)
		{
			return checkReflexResistance( action.Element, actor.WeaponType, action.AttackType );
		}

		public bool checkReflexResistance(eElement e, eWeaponType w, eAttackType a)
		{ 
			int r = getResistance(e, w, a);
			return r < -100;
		}

		public bool checkAbsorption(cActionCommonData action, cBattleActor actor)
		{
			return checkAbsorption( action.Element, actor.WeaponType, action.AttackType );
		}

		/// <summary>
		/// Adds the element hook on top of the resistance band, so either source is enough.
		/// </summary>
		public bool checkAbsorption(eElement e, eWeaponType w, eAttackType a)
		{
			return checkAbsorptionResistance(e, w, a) || checkAbsorptionElement(e);
		}

		public bool checkReflex(cActionCommonData action, cBattleActor actor)
		{
			return checkReflex( action.Element, actor.WeaponType, action.AttackType );
		}

		public bool checkReflex(eElement e, eWeaponType w, eAttackType a)
		{ 
			return checkReflexResistance(e, w, a) || checkReflexElement(e);
		}

		public bool checkEnableDamage(cActionCommonData action, cBattleActor actor)
		{
			return checkEnableDamage( action.Element, actor.WeaponType, action.AttackType );
		}

		/// <summary>
		/// No damage when the combined resistance is 0 or negative (invalid, absorb or reflect), or
		/// when an element hook absorbs or reflects.
		/// </summary>
		public bool checkEnableDamage(eElement e, eWeaponType w, eAttackType a)
		{
			if (getResistance(e, w, a) <= 0) { return false; }
			if (checkAbsorptionElement(e)) { return false; }
			if (checkReflexElement(e)) { return false; }
			return true;
		}

		public bool checkEnableDown(cActionCommonData action, cBattleActor actor)
		{
			return checkEnableDown( action.Element, actor.WeaponType, action.AttackType );
		}

		/// <summary>
		/// Down needs a weakness: the actor must not be down, must take damage, and the resistance
		/// must exceed 100, so a neutral hit at 100 cannot down.
		/// </summary>
		public bool checkEnableDown(eElement e, eWeaponType w, eAttackType a)
		{
			if (Down) { return false; }
			if (!checkEnableDamage(e, w, a)) { return false; }
			if (getResistance(e, w, a) <= 100) { return false; }
			return true;
		}

		public bool checkEnableStun(cActionCommonData action, cBattleActor actor)
		{
			return checkEnableStun( action.Element, actor.WeaponType, action.AttackType );
		}

		/// <summary>
		/// Stun needs a downed, unstunned actor and a hit that deals damage; no weakness is
		/// required.
		/// </summary>
		public bool checkEnableStun(eElement e, eWeaponType w, eAttackType a)
		{
			if (!enableStun()) { return false; }
			if (!checkEnableDamage(e, w, a)) { return false; }
			return true;
		}

		public eBattleWeakType evalWeakType(cActionCommonData action, cBattleActor actor, out int resistance)
		{
			resistance = 0;
			// A missing action or attacker reports Normal with resistance 0.
			if (action == null) { return eBattleWeakType.Normal; }
			if (actor == null) { return eBattleWeakType.Normal; }
			// Builds damage formula parameters with this actor as the target, then classifies
			// through the overload that takes those parameters.
			cBattleFormulaParams param = cBattleCalcCommon.createBattleFormulaParamsDamage(action, actor, this, false);
			return evalWeakType(action, param, out resistance);
		}

		/// <summary>
		/// Magic uses the element resistance only. Physical attacks combine the action's resistance
		/// with that of the equipped weapon's own element, using the same rule as getResistance: a
		/// side at 100 defers to the other, otherwise the lower value wins. The result is written
		/// to resistance and then sorted into bands from reflection down to weakness.
		/// </summary>
		public eBattleWeakType evalWeakType(cActionCommonData action, cBattleFormulaParams param, out int resistance)
		{
			resistance = 0;
			cGameParamManager manager = cGameManager.GetInstance().ParamManager;
			if (manager == null) { return eBattleWeakType.Normal; }
			cBattleActor actor = param.Actor;
			if (action.AttackType == eAttackType.Magic)
			{
				resistance = getResistanceElement(action.Element);
			}
			else
			{
				int resistanceWeaponType = getResistance(action.Element, actor.WeaponType, action.AttackType);
				if (actor.Weapon == eWeapon.None)
				{
					resistance = resistanceWeaponType;
				}
				else
				{
					// Needs weapon data for actor.Weapon; its Element is checked alongside the
					// action's element.
					cWeaponData weapon = manager.getWeaponData(actor.Weapon);
					int resistanceElement = getResistance(weapon.Element, actor.WeaponType, action.AttackType);
					if (resistanceWeaponType == 100)
					{
						resistance = resistanceElement;
					}
					else
					if (resistanceElement == 100)
					{
						resistance = resistanceWeaponType;
					}
					else
					{
						resistance = Mathf.Min(resistanceWeaponType, resistanceElement);
					}
				}
			}
			// Order matters: reflection is tested before absorption, and absorption before the
			// positive bands, so -150 maps to Reflection rather than Absorb. The hooks use the
			// action's element, not the weapon's.
			if (resistance < -100 || checkReflexElement(action.Element)) { return eBattleWeakType.Reflection; }
			if (resistance < 0 || checkAbsorptionElement(action.Element)) { return eBattleWeakType.Absorb; }
			if (resistance == 0) { return eBattleWeakType.Invailed; }
			if (resistance < 100) { return eBattleWeakType.Resist; }
			if (resistance == 100) { return eBattleWeakType.Normal; }
			return eBattleWeakType.Weak;
		}

		/// <summary>
		/// While the actor is downed, returns the DownLuckRate constant as a fraction (50 gives
		/// 0.5), otherwise 1. The two properties below do the same with DownSpDefRate and
		/// DownSpMDefRate.
		/// </summary>
		public float DownParamProtectionRate{ get{
			cGameParamManager manager = cGameManager.GetInstance().ParamManager;
			if (manager == null) { return 1.0f; }
			return Down ? (manager.BattleConstantsData.DownLuckRate * 0.01f) : 1.0f;
		} }
		public float DownParamSp_DefRate{ get{
			cGameParamManager manager = cGameManager.GetInstance().ParamManager;
			if (manager == null) { return 1.0f; }
			return Down ? (manager.BattleConstantsData.DownSpDefRate * 0.01f) : 1.0f;
		} }
		public float DownParamSp_MDefRate{ get{
			cGameParamManager manager = cGameManager.GetInstance().ParamManager;
			if (manager == null) { return 1.0f; }
			return Down ? (manager.BattleConstantsData.DownSpMDefRate * 0.01f) : 1.0f;
		} }

		/// <summary>
		/// Triggers a cache rebuild when needed, so the value is redrawn only after the status list
		/// changes and stays fixed between invalidations.
		/// </summary>
		public float RandomValue { get { updateBuffValue(); return m_Random; } }
		/// <summary>
		/// Draws from the shared ParamManager generator, so each call shifts later rolls such as
		/// the fear checks.
		/// </summary>
		public void setRandom() { cGameParamManager manager = cGameManager.GetInstance().ParamManager; m_Random = CSObject.NextNormalizedValue(manager.Random); }

#region Wrapper
		/// <summary>
		/// Looks on the runtime type, so public properties of overriding types count. A property
		/// with only a non-public setter gives false.
		/// </summary>
		public bool ContainsSetProperty(string prop_name)
		{
			PropertyInfo pi = this.GetType().GetProperty(prop_name, BindingFlags.Public | BindingFlags.Instance);
			if (pi == null) { return false; }
			MethodInfo mi = pi.GetSetMethod();
			if (mi == null) { return false; }
			return true;
		}
		public bool ContainsGetProperty(string prop_name)
		{
			PropertyInfo pi = this.GetType().GetProperty(prop_name, BindingFlags.Public | BindingFlags.Instance);
			if (pi == null) { return false; }
			MethodInfo mi = pi.GetGetMethod();
			if (mi == null) { return false; }
			return true;
		}
		/// <summary>
		/// Supports int, string and float properties only. value is unboxed by a cast, so it must
		/// be exactly that boxed type; a boxed long for an int property fails. Every failure,
		/// including an unknown name or a get-only property, is logged and swallowed rather than
		/// thrown.
		/// </summary>
		public void SetProperty(string prop_name, object value)
		{
			try
			{
				PropertyInfo pi = this.GetType().GetProperty(prop_name, BindingFlags.Public | BindingFlags.Instance);
				if (pi.PropertyType == typeof(int))
				{
					pi.SetValue(this, (int)value, null);
				}
				else
				if (pi.PropertyType == typeof(string))
				{
					pi.SetValue(this, (string)value, null);
				}
				else
				if (pi.PropertyType == typeof(float))
				{
					pi.SetValue(this, (float)value, null);
				}
				else
				{
					throw new System.NotSupportedException("value type is not supported! type=" + pi.PropertyType);
				}
			}
			catch (System.Exception ex)
			{
				Debug.LogError("cBattleActor.SetProperty(\"" + prop_name + "\"," + value + ") is failed! ... " + ex.Message);
			}
		}
		public float GetProperty(string prop_name)
		{
			try
			{
				PropertyInfo pi = this.GetType().GetProperty(prop_name, BindingFlags.Public | BindingFlags.Instance);
				object ret = pi.GetValue(this, null);
				return (float)System.Convert.ToDouble(ret);
			}
			catch (System.Exception ex)
			{
				Debug.LogError("cBattleActor.GetProperty(\"" + prop_name + "\") is failed! ... " + ex.Message);
			}
			return (0);
		}
		/// <summary>
		/// Invalidates all buff caches. The arrays are reset only while m_BuffValueUpdated is true,
		/// so repeated calls cost nothing. m_BuffValue, m_BuffValueP and m_BuffValueExpand keep
		/// their old contents until the next rebuild or calculation.
		/// </summary>
		public void reserveUpdateBuffValue()
		{
			if (m_BuffValueUpdated)
			{
				m_BuffValueUpdated = false;
				for (int i = 0; i < SIZE; ++i)
				{
					m_BuffValueParamUpdated[i] = false;
					m_BuffValueParam[i] = 0f;
					m_BuffValueParamUpdatedP[i] = false;
					m_BuffValueParamP[i] = 0f;
					m_BuffValueParamUpdatedNoP[i] = false;
					m_BuffValueParamNoP[i] = 0;
				}
			}
		}
		/// <summary>
		/// When stale, rebuilds both buff totals from scratch. It seeds each active target with
		/// BuffInit, folds in each status's contributions, then clamps. A new random value is drawn
		/// on each rebuild.
		/// </summary>
		private void updateBuffValue()
		{
			cUtility.WrappingProfile("cBattleActor.updateBuffValue()", ()=>{
			if (m_BuffValueUpdated) { return; }
			setRandom();
			cGameParamManager manager = cGameManager.GetInstance().ParamManager;
			// Targets whose Target is None keep their old values and are not clamped here.
			for (int i=0; i<SIZE; ++i)
			{
				cBattleStatusTargetData target = manager.getBattleStatusTargetData((eBattleStatusTarget)i);
				if (target.Target == eBattleFormulaUnitWork.None) { continue; }
				m_BuffValue[i] = target.BuffInit;
				m_BuffValueP[i] = target.BuffInit;
			}
			// Statuses are folded in list order, and each step feeds the running total back into
			// BuffFormula, so the result depends on order unless that formula is
			// order-independent.
			foreach (cBattleStatus st in m_BattleStatus)
			{
				if (st == null) { continue; }
				float[] numbers = new float[1] { st.Param };
				// Each status data has up to 12 calculation slots. Each slot names a target and a
				// formula that is evaluated with the status Param as its only number.
				for (int j=0; j<12; ++j)
				{
					eBattleStatusTarget target_type = st.Data.getCalcTarget(j);
					if (target_type == eBattleStatusTarget._None) { continue; }
					cBattleStatusTargetData target_data = manager.getBattleStatusTargetData(target_type);
					if (target_data.Target == eBattleFormulaUnitWork.None) { continue; }
					cBattleFormulaParams param = new cBattleFormulaParams(this, null, null, numbers);
					// The slot formula turns Param into a contribution. The target's BuffFormula
					// then combines the current total and that contribution, which are passed as
					// two numbers.
					float value = manager.BattleFormulaCalculator.calculate(st.Data.getCalcFormula(j), param);
					param.Numbers = new float[2] { m_BuffValue[(int)target_type], value };
					m_BuffValue[(int)target_type] = manager.BattleFormulaCalculator.calculate(target_data.BuffFormula.Formula, param);
					// Statuses without an icon also feed the separate m_BuffValueP total.
					if (!st.isDisplayableIcon)
					{
						param.Numbers = new float[2] { m_BuffValueP[(int)target_type], value };
						m_BuffValueP[(int)target_type] = manager.BattleFormulaCalculator.calculate(target_data.BuffFormula.Formula, param);
					}
				}
			}
			// Clamping happens once, after all statuses, so an intermediate total may leave the
			// Min..Max range.
			for (int i=0; i<SIZE; ++i)
			{
				cBattleStatusTargetData target = manager.getBattleStatusTargetData((eBattleStatusTarget)i);
				if (target.Target == eBattleFormulaUnitWork.None) { continue; }
				float min = target.BuffFormula.Min;
				float max = target.BuffFormula.Max;
				m_BuffValue[i] = Mathf.Max(min, Mathf.Min(max, m_BuffValue[i]));
				m_BuffValueP[i] = Mathf.Max(min, Mathf.Min(max, m_BuffValueP[i]));
			}
			m_BuffValueUpdated = true;
			});
		}
		/// <summary>
		/// Unbuffed base value. Passes the enum name of the target's unit-work field to
		/// calculateACT for this actor. Returns 0 when the manager is missing or the target has no
		/// unit work.
		/// </summary>
		public float getParamBuffValue(eBattleStatusTarget target)
		{ 
			float result = 0f;
			cUtility.WrappingProfile("cBattleActor.calcParamBuffValuePrivate() " + target, ()=>{
			cGameParamManager manager = cGameManager.GetInstance().ParamManager;
			if (manager == null) { return; }
			cBattleStatusTargetData target_data = manager.getBattleStatusTargetData(target);
			if (target_data.Target == eBattleFormulaUnitWork.None) { return; }
			result = manager.BattleFormulaCalculator.calculateACT(this, target_data.Target.ToString());
			});
			return result;
		}
		/// <summary>
		/// Memoized per target until reserveUpdateBuffValue. On a miss it refreshes the buff
		/// totals, takes the base from getParamBuffValue and applies the final formula. Base stats
		/// that change without an invalidation keep returning the older cached result.
		/// </summary>
		public float calcParamBuffValue(eBattleStatusTarget target)
		{
			if (!m_BuffValueParamUpdated[(int)target])
			{
				updateBuffValue();
				float value = calcParamBuffValuePrivate(target, m_BuffValue[(int)target]);
				m_BuffValueParamUpdated[(int)target] = true;
				m_BuffValueParam[(int)target] = value;
				return value;
			}
			return m_BuffValueParam[(int)target];
		}
		/// <summary>
		/// Same memo scheme, fed by m_BuffValueP, the total from statuses without an icon.
		/// </summary>
		public float calcParamBuffValueP(eBattleStatusTarget target)
		{
			if (!m_BuffValueParamUpdatedP[(int)target])
			{
				updateBuffValue();
				float value = calcParamBuffValuePrivate(target, m_BuffValueP[(int)target]);
				m_BuffValueParamUpdatedP[(int)target] = true;
				m_BuffValueParamP[(int)target] = value;
				return value;
			}
			return m_BuffValueParamP[(int)target];
		}
		/// <summary>
		/// Gives the final formula the difference between the full total and the no-icon total as
		/// the buff amount; a full total of 50 and a no-icon total of 20 pass 30.
		/// </summary>
		public float calcParamBuffValueNoP(eBattleStatusTarget target)
		{
			if (!m_BuffValueParamUpdatedNoP[(int)target])
			{
				updateBuffValue();
				float value = calcParamBuffValuePrivate(target, m_BuffValue[(int)target] - m_BuffValueP[(int)target]);
				m_BuffValueParamUpdatedNoP[(int)target] = true;
				m_BuffValueParamNoP[(int)target] = value;
				return value;
			}
			return m_BuffValueParamNoP[(int)target];
		}
		private float calcParamBuffValuePrivate(eBattleStatusTarget target, float target_value)
		{
			float src = getParamBuffValue(target);
			return calcParamBuffValuePrivate(src, target, target_value);
		}
		/// <summary>
		/// Expands FinalFormula with the base as the first number and the buff total as the second.
		/// It evaluates the text with cMath.Evaluate, records the text for getBuffValueExpand, and
		/// clamps to the FinalFormula Min..Max. It returns an unclamped 0 when the manager or the
		/// unit work is missing.
		/// </summary>
		private float calcParamBuffValuePrivate(float src, eBattleStatusTarget target, float target_value)
		{ 
			float result = 0f;
			cUtility.WrappingProfile("cBattleActor.calcParamBuffValuePrivate() + " + src + ", " + target, ()=>{
			cGameParamManager manager = cGameManager.GetInstance().ParamManager;
			if (manager == null) { return; }
			cBattleStatusTargetData target_data = manager.getBattleStatusTargetData(target);
			if (target_data.Target == eBattleFormulaUnitWork.None) { return; }
			cBattleFormulaParams param = new cBattleFormulaParams(this, null, null, null);
			float value = target_value;
			param.Numbers = new float[2] { src, value };
			string expand = manager.BattleFormulaCalculator.expandFormula(target_data.FinalFormula.Formula, param);
			float post = (float)cMath.Evaluate(expand);
			m_BuffValueExpand[(int)target] = expand;
			float min = target_data.FinalFormula.Min;
			float max = target_data.FinalFormula.Max;
			result = Mathf.Max(min, Mathf.Min(max, post));
			});
			return result;
		}
		/// <summary>
		/// Uncached variant for a base supplied by the caller. It still refreshes the totals and
		/// overwrites the stored expansion for the target.
		/// </summary>
		public float calcParamBuffValue(float src, eBattleStatusTarget target)
		{
			updateBuffValue();
			return calcParamBuffValuePrivate(src, target, m_BuffValue[(int)target]);
		}
		/// <summary>
		/// Raw folded total read without triggering a rebuild, so it may lag behind the status
		/// list; indices at or beyond SIZE give 0.
		/// </summary>
		public float getBuffValue(eBattleStatusTarget target)
		{
			if ((int)target >= SIZE) { return 0; }
			return m_BuffValue[(int)target];
		}
		public float getBuffValueP(eBattleStatusTarget target)
		{
			if ((int)target >= SIZE) { return 0; }
			return m_BuffValueP[(int)target];
		}
		/// <summary>
		/// Empty for out-of-range targets, and null for a target that has never been calculated,
		/// since the array starts unfilled.
		/// </summary>
		public string getBuffValueExpand(eBattleStatusTarget target)
		{
			if ((int)target >= SIZE) { return string.Empty; }
			return m_BuffValueExpand[(int)target];
		}
#endregion

	}
}
