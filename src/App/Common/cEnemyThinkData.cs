/*
 * Holds one enemy AI rule read from binary data and answers whether that rule applies to the
 * current battle state. load fills the fields in a fixed order from a cBinaryReader, and no other
 * member writes them. The check methods test a random roll, turn windows, and HP/CP percentage
 * ranges for the target, the acting enemy, the samurai deck and the enemy side. They also test
 * target attributes such as element, weapon, display type and ID. checkSamurai and checkEnemy
 * combine these tests into a score; the other checks return plain pass or fail.
 */
using UnityEngine;
using System.Linq;

namespace Samurai.App.Common
{
    public class cEnemyThinkData
    {
        public static int XorMask;

        private int m_Add(int param, int count)
        {
            return ((param ^ XorMask) + count) ^ XorMask;
        }
        private int m_Xor(int count)
        {
            return count ^ XorMask;
        }

		/// <summary>
		/// Comes from the id argument of load, not from the reader, so the caller decides it.
		/// </summary>
		private int					m_UniqueID;
		public int					UniqueID							{ get { return(m_UniqueID); } }

		private eEnemyThink			m_ID;
		public eEnemyThink			ID									{ get { return(m_ID); } }
		private int					m_No;
		public int					No									{ get { return(m_No); } }
		private eEnemyThinkAction	m_Action;
		public eEnemyThinkAction	Action								{ get { return(m_Action); } }
		private eEnemyAction		m_ActionID;
		public eEnemyAction			ActionID							{ get { return(m_ActionID); } }
		private eEnemyThinkSpecialSituation	m_SpecialSituation;
		public eEnemyThinkSpecialSituation	SpecialSituation			{ get { return(m_SpecialSituation); } }
		/// <summary>
		/// A percent chance used by checkRandomRate; 100 and 0 are handled without rolling.
		/// </summary>
		private int					m_Rate;
		public int					Rate								{ get { return(m_Rate); } }
		private int					m_Group;
		public int					Group								{ get { return(m_Group); } }
		private int					m_ChainNo;
		public int					ChainNo								{ get { return(m_ChainNo); } }
		private int					m_ChainAction;
		public int					ChainAction							{ get { return(m_ChainAction); } }
		private int					m_Number;
		public int					Number								{ get { return(m_Number); } }
		private int					m_Repeat;
		public int					Repeat								{ get { return(m_Repeat); } }
		private eEnemyThinkTarget		m_Target;
		public eEnemyThinkTarget		Target							{ get { return(m_Target); } }
		private eEnemyThinkTargetElement	m_TargetElement;
		public eEnemyThinkTargetElement		TargetElement				{ get { return(m_TargetElement); } }
		private eEnemyThinkTargetWeapon		m_TargetWeapon;
		public eEnemyThinkTargetWeapon		TargetWeapon					{ get { return(m_TargetWeapon); } }
		private eEnemyThinkTargetDispType	m_TargetDispType;
		public eEnemyThinkTargetDispType		TargetDispType				{ get { return(m_TargetDispType); } }
		private eEnemyThinkTargetStrengths	m_TargetStrengths;
		public eEnemyThinkTargetStrengths		TargetStrengths				{ get { return(m_TargetStrengths); } }
		private eEnemyThinkTargetWeakness	m_TargetWeakness;
		public eEnemyThinkTargetWeakness		TargetWeakness				{ get { return(m_TargetWeakness); } }
		private eEnemyThinkTargetStatus		m_TargetStatus;
		public eEnemyThinkTargetStatus			TargetStatus				{ get { return(m_TargetStatus); } }
		private int					m_TargetID;
		public int					TargetID							{ get { return(m_TargetID); } }
		private int					m_TargetHPLower;
		public int					TargetHPLower						{ get { return(m_TargetHPLower); } }
		private int					m_TargetHPUpper;
		public int					TargetHPUpper						{ get { return(m_TargetHPUpper); } }
		private int					m_TargetCPLower;
		public int					TargetCPLower						{ get { return(m_TargetCPLower); } }
		private int					m_TargetCPUpper;
		public int					TargetCPUpper						{ get { return(m_TargetCPUpper); } }
		private int					m_EnemyHPLower;
		public int					EnemyHPLower						{ get { return(m_EnemyHPLower); } }
		private int					m_EnemyHPUpper;
		public int					EnemyHPUpper						{ get { return(m_EnemyHPUpper); } }
		private int					m_EnemyCPLower;
		public int					EnemyCPLower						{ get { return(m_EnemyCPLower); } }
		private int					m_EnemyCPUpper;
		public int					EnemyCPUpper						{ get { return(m_EnemyCPUpper); } }
		private int					m_SamuraiHPAverageLower;
		public int					SamuraiHPAverageLower				{ get { return(m_SamuraiHPAverageLower); } }
		private int					m_SamuraiHPAverageUpper;
		public int					SamuraiHPAverageUpper				{ get { return(m_SamuraiHPAverageUpper); } }
		private int					m_EnemyHPAverageLower;
		public int					EnemyHPAverageLower				{ get { return(m_EnemyHPAverageLower); } }
		private int					m_EnemyHPAverageUpper;
		public int					EnemyHPAverageUpper				{ get { return(m_EnemyHPAverageUpper); } }
		private int					m_Turn;
		public int					Turn								{ get { return(m_Turn); } }
		private int					m_TurnStart;
		public int					TurnStart							{ get { return(m_TurnStart); } }
		private int					m_TurnEnd;
		public int					TurnEnd								{ get { return(m_TurnEnd); } }

		/// <summary>
		/// Returns true with a Rate-in-100 chance; Rate 100 always passes and Rate 0 never does,
		/// and neither draws a random number.
		/// </summary>
		public bool			checkRandomRate()
		{
			if(Rate == 100)
			{
				return(true);
			}
			if(Rate == 0)
			{
				return(false);
			}
			// The int overload of Random.Range excludes its upper bound, so the roll is 0 to 99;
			// with Rate 30, rolls 0 to 29 pass, which is 30 of 100 outcomes.
			if(UnityEngine.Random.Range(0, 100) < Rate)
			{
				return(true);
			}
			return(false);
		}

		/// <summary>
		/// A rule with no element condition never matches here, so checkSamurai and checkEnemy add
		/// nothing for it.
		/// </summary>
		public bool			checkTargetElement(eElement e)
		{
			if(m_TargetElement == eEnemyThinkTargetElement.None)
			{
				return(false);
			}
			// The stored value is one above the element's own value, because 0 is taken by None;
			// eElement value 2 matches a stored 3.
			eEnemyThinkTargetElement target_element = (eEnemyThinkTargetElement)((int)e + 1);
			if(m_TargetElement == target_element)
			{
				return(true);
			}
			return(false);
		}

		public bool			checkTargetWeapon(eWeaponType w)
		{
			if(m_TargetWeapon == eEnemyThinkTargetWeapon.None)
			{
				return(false);
			}
			// Weapon types at or past Max never match, so the +1 mapping below never goes past the
			// valid values.
			if(w >= eWeaponType.Max)
			{
				return(false);
			}
			eEnemyThinkTargetWeapon target_weapon = (eEnemyThinkTargetWeapon)((int)w + 1);
			if(m_TargetWeapon == target_weapon)
			{
				return(true);
			}
			return(false);
		}

		public bool			checkTargetDispType(eDispSamuraiType st)
		{
			if(m_TargetDispType == eEnemyThinkTargetDispType.None)
			{
				return(false);
			}
			// Unlike element and weapon, the display type is compared with no +1 offset.
			eEnemyThinkTargetDispType target_dt = (eEnemyThinkTargetDispType)((int)st);
			if(m_TargetDispType == target_dt)
			{
				return(true);
			}
			return(false);
		}

		/// <summary>
		/// A stored ID equal to eSamurai.None means no ID condition and never matches; otherwise
		/// the stored ID must equal id exactly.
		/// </summary>
		public bool			checkTargetID(int id)
		{
			if(m_TargetID == (int)eSamurai.None)
			{
				return(false);
			}
			if(m_TargetID == id)
			{
				return(true);
			}
			return(false);
		}
		/// <summary>
		/// Both overloads compare the enum's integer value against the same stored ID, so samurai
		/// and enemy IDs share one field.
		/// </summary>
		public bool			checkTargetID(eSamurai id)
		{
			return(checkTargetID((int)id));
		}
		public bool			checkTargetID(eEnemy id)
		{
			return(checkTargetID((int)id));
		}

		/// <summary>
		/// lower and upper are whole percents, and rate is a fraction; a range of 0 to 100 passes
		/// any rate, even one above 1. Otherwise both ends are inclusive.
		/// </summary>
		public bool			checkRate(float rate, int lower, int upper)
		{
			if(checkRateExclude(lower, upper))
			{
				return(true);
			}
			// With lower 20 and upper 50, f0 is 0.2 and f1 is 0.5, so a rate of 0.35 passes and
			// 0.55 fails.
			float f0 = (float)lower * 0.01f;
			float f1 = (float)upper * 0.01f;
			if(rate >= f0 && rate <= f1)
			{
				return(true);
			}
			return(false);
		}
		/// <summary>
		/// True only for the exact range 0 to 100, which marks the gauge condition as unset.
		/// </summary>
		public bool			checkRateExclude(int lower, int upper)
		{
			if(lower == 0 && upper == 100)
			{
				return(true);
			}
			return(false);
		}

		public bool			checkTargetHP(float rate)
		{
			return(checkRate(rate, TargetHPLower, TargetHPUpper));
		}
		public bool			checkTargetCP(float rate)
		{
			return(checkRate(rate, TargetCPLower, TargetCPUpper));
		}
		public bool			checkEnemyHP(float rate)
		{
			return(checkRate(rate, EnemyHPLower, EnemyHPUpper));
		}
		public bool			checkEnemyCP(float rate)
		{
			return(checkRate(rate, EnemyCPLower, EnemyCPUpper));
		}
		public bool			checkSamuraiHPAverage(float rate)
		{
			return(checkRate(rate, SamuraiHPAverageLower, SamuraiHPAverageUpper));
		}
		public bool			checkEnemyHPAverage(float rate)
		{
			return(checkRate(rate, EnemyHPAverageLower, EnemyHPAverageUpper));
		}

		/// <summary>
		/// A zero TurnStart, TurnEnd or Turn leaves that bound or period unchecked. With TurnStart
		/// 3, TurnEnd 9 and Turn 3, turns 3, 6 and 9 pass. With Turn 0, every turn from 3 to 9
		/// passes.
		/// </summary>
		public bool			checkTurn(int turn)
		{
			if(TurnStart != 0)
			{
				if(turn < TurnStart)
				{
					return(false);
				}
			}
			if(TurnEnd != 0)
			{
				if(turn > TurnEnd)
				{
					return(false);
				}
			}
			if(Turn != 0)
			{
				if((turn % Turn) != 0)
				{
					return(false);
				}
			}
			return(true);
		}
		/// <summary>
		/// Same window as checkTurn, but a zero Turn makes the rule never fire, so only rules with
		/// a period fire here.
		/// </summary>
		public bool			checkJustTurn(int turn)
		{
			if(Turn == 0)
			{
				return(false);
			}
			if((turn % Turn) != 0)
			{
				return(false);
			}
			if(TurnStart != 0)
			{
				if(turn < TurnStart)
				{
					return(false);
				}
			}
			if(TurnEnd != 0)
			{
				if(turn > TurnEnd)
				{
					return(false);
				}
			}
			return(true);
		}

		/// <summary>
		/// True when the rule sets none of the target conditions: element, weapon, display type,
		/// strengths, weakness, status or ID. Unless withoutGauge is set, the target HP and CP
		/// ranges must also be 0 to 100. Such a rule applies to any target.
		/// </summary>
		public bool			checkOpenTrigger(bool withoutGauge = false)
		{
			if(m_TargetElement != eEnemyThinkTargetElement.None)
			{
				return(false);
			}
			if(m_TargetWeapon != eEnemyThinkTargetWeapon.None)
			{
				return(false);
			}
			if(m_TargetDispType != eEnemyThinkTargetDispType.None)
			{
				return(false);
			}
			if(m_TargetStrengths != eEnemyThinkTargetStrengths.None)
			{
				return(false);
			}
			if(m_TargetWeakness != eEnemyThinkTargetWeakness.None)
			{
				return(false);
			}
			if(m_TargetStatus != eEnemyThinkTargetStatus.None)
			{
				return(false);
			}
			if(m_TargetID != 0)
			{
				return(false);
			}
			// Skipping the gauge test lets callers ask whether only the HP/CP ranges narrow the
			// rule.
			if(!withoutGauge)
			{
				if(!checkRateExclude(TargetHPLower, TargetHPUpper))
				{
					return(false);
				}
				if(!checkRateExclude(TargetCPLower, TargetCPUpper))
				{
					return(false);
				}
			}
Debug.Log(eTTY.Battle, "cEnemyThinkData::OpenTrigger");
			return(true);
		}
		public bool			checkOpenTriggerWithoutGauge()
		{
			return(checkOpenTrigger(true));
		}

		/// <summary>
		/// Returns 1 for a rule with no target conditions, and -1 when the samurai's HP or MP rate
		/// falls outside the target ranges. It also returns 1 when the gauge ranges are the only
		/// conditions and they pass. Otherwise it returns how many of element, weapon, display type
		/// and ID match, from 0 to 4.
		/// </summary>
		public int			checkSamurai(cSamurai samurai)
		{
			int	score = 0;
			if(checkOpenTrigger())
			{
				return(1);
			}
			if(!checkTargetHP(samurai.getHPRate()))
			{
				return(-1);
			}
			if(!checkTargetCP(samurai.getMPRate()))
			{
				return(-1);
			}
			// Reached only when the gauge ranges passed, so a rule limited only by HP/CP counts as
			// a plain match.
			if(checkOpenTriggerWithoutGauge())
			{
				return(1);
			}
			// Strengths, weakness and status block the open trigger above but add nothing to this
			// score.
			if(checkTargetElement(samurai.Element) == true)
			{
				score++;
			}
			if(checkTargetWeapon(samurai.WeaponType) == true)
			{
				score++;
			}
			if(checkTargetDispType(samurai.DispSamuraiType) == true)
			{
				score++;
			}
			if(checkTargetID(samurai.ID) == true)
			{
				score++;
			}
			return(score);
		}
		/// <summary>
		/// Same steps as checkSamurai, but the CP range is tested against getCPRate and there is no
		/// display type, so the score runs from 0 to 3.
		/// </summary>
		public int			checkEnemy(cEnemy enemy)
		{
			int	score = 0;
			if(checkOpenTrigger())
			{
				return(1);
			}
			if(!checkTargetHP(enemy.getHPRate()))
			{
				return(-1);
			}
			if(!checkTargetCP(enemy.getCPRate()))
			{
				return(-1);
			}
			if(checkOpenTriggerWithoutGauge())
			{
				return(1);
			}
			if(checkTargetElement(enemy.Element) == true)
			{
				score++;
			}
			if(checkTargetWeapon(enemy.WeaponType) == true)
			{
				score++;
			}
			if(checkTargetID(enemy.ID) == true)
			{
				score++;
			}
			return(score);
		}
		/// <summary>
		/// Tests the acting enemy's own HP and CP rates against the EnemyHP and EnemyCP ranges, not
		/// the Target ranges.
		/// </summary>
		public bool			checkActor(cEnemy enemy)
		{
			if(!checkEnemyHP(enemy.getHPRate()))
			{
				return(false);
			}
			if(!checkEnemyCP(enemy.getCPRate()))
			{
				return(false);
			}
			return(true);
		}
		/// <summary>
		/// The deck's HP rate counts dead samurai, as the method name says, before it is matched
		/// against the SamuraiHPAverage range.
		/// </summary>
		public bool			checkDeck(cDeck deck)
		{
			if(!checkSamuraiHPAverage(deck.getHPRateIncludeDead()))
			{
				return(false);
			}
			return(true);
		}
		/// <summary>
		/// Sums HP and HPMax over the non-null enemies and matches the overall ratio against the
		/// EnemyHPAverage range; an empty array fails at once.
		/// </summary>
		public bool			checkEnemyArray(cEnemy[] enemyArray)
		{
			if(enemyArray.Length == 0)
			{
				return(false);
			}
			int	enemy_hp     = 0;
			int	enemy_hp_max = 0;
			for(int i = 0; i < enemyArray.Length; i++)
			{
				cEnemy	enemy = enemyArray[i];
				if(enemy == null)
				{
					continue;
				}
				enemy_hp     += enemy.HP;
				enemy_hp_max += enemy.HPMax;
			}
			// When every entry is null, the sum is 0/0 and gives NaN, which passes only the 0 to
			// 100 range, since every other comparison with NaN is false.
			float	rate = (float)enemy_hp / (float)enemy_hp_max;
			if(!checkEnemyHPAverage(rate))
			{
				return(false);
			}
			return(true);
		}

		/// <summary>
		/// Fields are read in this exact order and width, byte or ushort, so any change must match
		/// the binary layout. Ranges and Rate come from single bytes, and group, chain and turn
		/// values come from ushorts.
		/// </summary>
		public void			load(int id, cBinaryReader reader)
		{
			m_UniqueID					= id;
			m_ID						= (eEnemyThink)reader.getUShort();
			m_No						= reader.getByte();
			m_Action					= (eEnemyThinkAction)reader.getByte();
			m_ActionID					= (eEnemyAction)reader.getUShort();
			m_SpecialSituation			= (eEnemyThinkSpecialSituation)reader.getByte();
			m_Rate						= reader.getByte();
			m_Group						= reader.getUShort();
			m_ChainNo					= reader.getUShort();
			m_ChainAction				= reader.getUShort();
			m_Number					= reader.getUShort();
			m_Repeat					= reader.getUShort();
			m_Target					= (eEnemyThinkTarget)reader.getByte();
			m_TargetElement				= (eEnemyThinkTargetElement)reader.getByte();
			m_TargetWeapon				= (eEnemyThinkTargetWeapon)reader.getByte();
			m_TargetDispType			= (eEnemyThinkTargetDispType)reader.getByte();
			m_TargetStrengths			= (eEnemyThinkTargetStrengths)reader.getByte();
			m_TargetWeakness			= (eEnemyThinkTargetWeakness)reader.getByte();
			m_TargetStatus				= (eEnemyThinkTargetStatus)reader.getByte();
			m_TargetID					= reader.getUShort();
			m_TargetHPLower				= reader.getByte();
			m_TargetHPUpper				= reader.getByte();
			m_TargetCPLower				= reader.getByte();
			m_TargetCPUpper				= reader.getByte();
			m_EnemyHPLower				= reader.getByte();
			m_EnemyHPUpper				= reader.getByte();
			m_EnemyCPLower				= reader.getByte();
			m_EnemyCPUpper				= reader.getByte();
			m_SamuraiHPAverageLower		= reader.getByte();
			m_SamuraiHPAverageUpper		= reader.getByte();
			m_EnemyHPAverageLower		= reader.getByte();
			m_EnemyHPAverageUpper		= reader.getByte();
			m_Turn						= reader.getUShort();
			m_TurnStart					= reader.getUShort();
			m_TurnEnd					= reader.getUShort();
		}
	}
}
