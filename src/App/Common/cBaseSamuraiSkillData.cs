/*
 * Holds one skill's definition and answers whether the skill applies to a given samurai, enemy,
 * element or battle status. load fills the fields from a cBinaryReader in a fixed byte order. The
 * copy constructor duplicates another instance field by field into fresh arrays, and read-only
 * properties expose the values. The check methods use two kinds of filter: boolean masks where
 * all-false means no restriction, and single enum values compared against sentinels such as None,
 * eNone or eBase. Name and Flavor text come from subclasses.
 */
namespace Samurai.App.Common
{
	public abstract class cBaseSamuraiSkillData
	{
		protected int m_ID;
		protected eSkillType m_Type;
		protected eSkillTiming m_Timing;
		/// <summary>
		/// Each slot is a struct whose Term and Value stay at their zero defaults until load or the
		/// copy constructor writes them.
		/// </summary>
		protected sTerm[] m_Term = new sTerm[TermMax];
		protected short m_Ratio;
		protected eSkillEffect m_Effect;
		protected short m_Param;
		protected short m_Count;
		protected eAttackRange m_Range;
		protected eWeaponType m_WeaponType;
		protected eElement m_Element;
		protected eSex m_Sex;
		protected eDispSamuraiType m_DispSamuraiType;
		protected short m_Turn;
		protected int m_Chain;
		protected int m_Icon;
		protected eSamuraiSkillEnableForAll m_EnableForAll;
		/// <summary>
		/// Eight slots indexed directly by the eElement integer value in checkActionElement; if
		/// every slot is false, any element passes.
		/// </summary>
		protected bool[] m_ActionElement = new bool[8];

		protected bool m_NegativeIncapacitate;
		protected bool m_NegativeConfuse;
		protected bool m_NegativeBan_Physical;
		protected bool m_NegativeBan_Magic;
		protected bool m_NegativePoison;
		protected bool m_NegativeHeavyPoison;
		protected bool m_NegativeFear;
		protected bool m_NegativeDebility;
		protected bool m_NegativeAge;
		protected bool m_NegativeAngry;

		protected eTimingSkillEffectEnd m_TimingSkillEffectEnd;

		protected bool m_SupportActive;

		/// <summary>
		/// These counts size the mask arrays and the load loops, so each must equal the number of
		/// flag bytes stored for its block in the binary record.
		/// </summary>
		public static int TermMax = 3;
		public static int SamuraiElementMax = 6;
		public static int WeaponTypeMax = 6;
		public static int DispSamuraiTypeMax = 5;

		protected bool[] m_SamuraiElement = new bool[SamuraiElementMax];
		protected bool[] m_SamuraiWeaponType = new bool[WeaponTypeMax];
		protected bool[] m_SamuraiDispType = new bool[DispSamuraiTypeMax];
		protected eSex m_SamuraiSex;
		protected eAttackType m_AttackType;

		protected eElement m_ValidElement;

		/// <summary>
		/// Indexed by the eElement integer value; load fills only the slots from Fire through
		/// Almighty.
		/// </summary>
		protected bool[] m_ReflexWallElement = new bool[(int)eElement.Max];
		protected int m_ReflexWallCount;
		protected int m_ReflexWallRate;

		protected bool m_SimpleCutIn;

		protected bool m_ActionFlag;

		public int ID { get { return m_ID; } }
		public eSkillType Type { get { return m_Type; } }
		public eSkillTiming Timing { get { return m_Timing; } }
		public short Ratio { get { return m_Ratio; } }
		public eSkillEffect Effect { get { return m_Effect; } }
		public short Param { get { return m_Param; } }
		public short Count { get { return m_Count; } }
		public eAttackRange Range { get { return m_Range; } }
		public eWeaponType WeaponType { get { return m_WeaponType; } }
		public eElement Element { get { return m_Element; } }
		public eSex Sex { get { return m_Sex; } }
		public eDispSamuraiType DispSamuraiType { get { return m_DispSamuraiType; } }
		public short Turn { get { return m_Turn; } }
		public int Chain { get { return m_Chain; } }
		/// <summary>
		/// Array properties return this instance's own array, not a copy, so element writes by a
		/// caller change this skill.
		/// </summary>
		public sTerm[] Term { get { return m_Term; } }
		public int Icon { get { return m_Icon; } }
		public eSamuraiSkillEnableForAll EnableForAll { get { return m_EnableForAll; } }
		public bool NegativeIncapacitate { get { return m_NegativeIncapacitate; } }
		public bool NegativeConfuse { get { return m_NegativeConfuse; } }
		public bool NegativeBan_Physical { get { return m_NegativeBan_Physical; } }
		public bool NegativeBan_Magic { get { return m_NegativeBan_Magic; } }
		public bool NegativePoison { get { return m_NegativePoison; } }
		public bool NegativeHeavyPoison { get { return m_NegativeHeavyPoison; } }
		public bool NegativeFear { get { return m_NegativeFear; } }
		public bool NegativeDebility { get { return m_NegativeDebility; } }
		public bool NegativeAge { get { return m_NegativeAge; } }
		public bool NegativeAngry { get { return m_NegativeAngry; } }
		public eTimingSkillEffectEnd TimingSkillEffectEnd { get { return m_TimingSkillEffectEnd; } }
		public bool[] ActionElement { get { return m_ActionElement; } }

		public bool SupportActive { get { return m_SupportActive; } }
		public bool[] SamuraiElement { get { return m_SamuraiElement; } }
		public bool[] SamuraiWeaponType { get { return m_SamuraiWeaponType; } }
		public bool[] SamuraiDispType { get { return m_SamuraiDispType; } }
		public eSex SamuraiSex { get { return m_SamuraiSex; } }
		public eAttackType AttackType { get { return m_AttackType; } }
		public eElement ValidElement { get { return m_ValidElement; } }
		public bool[] ReflexWallElement{ get { return m_ReflexWallElement; } }
		public int ReflexWallCount { get { return m_ReflexWallCount; } }
		public int ReflexWallRate { get { return m_ReflexWallRate; } }
		public bool SimpleCutIn { get { return m_SimpleCutIn; } }
		public bool ActionFlag { get { return m_ActionFlag; } }

		/// <summary>
		/// Because sTerm is a value type, statements such as m_Term[i].Term = x update the array
		/// slot in place, while a copy held in a local would not.
		/// </summary>
		public struct sTerm
		{
			public eSkillTerm Term;
			public int Value;
		}

		public cBaseSamuraiSkillData()
		{
		}

		public cBaseSamuraiSkillData( cBaseSamuraiSkillData data )
		{
			m_ID = data.ID;
			m_Type = data.Type;
			m_Timing = data.Timing;
			m_Ratio = data.Ratio;
			m_Effect = data.Effect;
			m_Param = data.Param;
			m_Count = data.Count;
			m_Range = data.Range;
			m_WeaponType = data.WeaponType;
			m_Element = data.Element;
			m_Sex = data.Sex;
			m_DispSamuraiType = data.DispSamuraiType;
			m_Turn = data.Turn;
			m_Chain = data.Chain;
			m_Icon = data.Icon;
			m_EnableForAll = data.EnableForAll;
			m_NegativeIncapacitate = data.NegativeIncapacitate;
			m_NegativeConfuse = data.NegativeConfuse;
			m_NegativeBan_Physical = data.NegativeBan_Physical;
			m_NegativeBan_Magic = data.NegativeBan_Magic;
			m_NegativePoison = data.NegativePoison;
			m_NegativeHeavyPoison = data.NegativeHeavyPoison;
			m_NegativeFear = data.NegativeFear;
			m_NegativeDebility = data.NegativeDebility;
			m_NegativeAge = data.NegativeAge;
			m_NegativeAngry = data.NegativeAngry;
			m_TimingSkillEffectEnd = data.TimingSkillEffectEnd;
			m_SupportActive = data.SupportActive;
			// Copying element by element into arrays created for this instance means the two
			// objects share no array, so later edits to one don't show in the other.
			for( int i = 0 ; i < TermMax ; i++ )
			{
				m_Term[i].Term = data.Term[i].Term;
				m_Term[i].Value = data.Term[i].Value;
			}

			for( int i = 0; i < m_ActionElement.Length; ++i )
			{
				// The source's private field is read directly, which C# allows inside the same
				// class; it is the same array that the ActionElement property returns.
				m_ActionElement[i] = data.m_ActionElement[i];
			}

			for( int i = 0 ; i < m_SamuraiElement.Length ; i++ )
			{
				m_SamuraiElement[i] = data.SamuraiElement[i];
			}

			for( int i = 0 ; i < m_SamuraiWeaponType.Length ; i++ )
			{
				m_SamuraiWeaponType[i] = data.SamuraiWeaponType[i];
			}

			for( int i = 0 ; i < m_SamuraiDispType.Length ; i++ )
			{
				m_SamuraiDispType[i] = data.SamuraiDispType[i];
			}
			m_SamuraiSex = data.SamuraiSex;
			m_AttackType = data.AttackType;
			m_ValidElement = data.ValidElement;

			for( int i = 0 ; i < m_ReflexWallElement.Length ; i++ )
			{
				m_ReflexWallElement[i] = data.ReflexWallElement[i];
			}
			m_ReflexWallCount = data.ReflexWallCount;
			m_ReflexWallRate = data.ReflexWallRate;
			m_SimpleCutIn = data.SimpleCutIn;
			m_ActionFlag = data.ActionFlag;
		}

		public abstract string Name { get; }
		public abstract string Flavor { get; }

		public eSkillTerm getTerm( int index )
		{
			// An index outside 0..TermMax-1 yields None here and 0 in getTermValue instead of
			// throwing; with TermMax 3, getTerm(3) returns None.
			if( index < 0 || index >= TermMax ) return eSkillTerm.None;
			return m_Term[index].Term;
		}
		public int getTermValue( int index )
		{
			if( index < 0 || index >= TermMax ) return 0;
			return m_Term[index].Value;
		}

		/// <summary>
		/// Returns true only for a non-null array whose entries are all false (an empty array also
		/// counts), which the check methods treat as "accept anything". A null array returns false,
		/// so the caller goes on to index it.
		/// </summary>
		private bool isNoCheck( bool[] array )
		{
			if( array == null ) return false;

			foreach( bool b in array )
			{
				if( b ) return false;
			}

			return true;
		}

		public bool checkActionElement( eElement element )
		{
			// The no-restriction test comes before the range test, so an unset mask accepts even
			// an element at or beyond eElement.Max.
			if( isNoCheck( m_ActionElement ) ) return true;
			if( element >= eElement.Max ) return false;
			return m_ActionElement[(int)element];
		}

		public bool checkSamuraiElement( eElement element )
		{
			if( isNoCheck( m_SamuraiElement ) ) return true;
			// The mask is indexed by the enum's integer value minus one: a value of 1 reads slot 0
			// and a value of 6 reads slot 5, the last of the SamuraiElementMax slots.
			if( element <= eElement.None || element > eElement.Dark ) return false;
			return m_SamuraiElement[( int )element - 1];
		}

		public bool checkSamuraiWeaponType( eWeaponType type )
		{
			if( isNoCheck( m_SamuraiWeaponType ) ) return true;
			// Material and every value above it are rejected, and as with elements the slot is the
			// integer value minus one.
			if( type <= eWeaponType.None || type >= eWeaponType.Material ) return false;
			return m_SamuraiWeaponType[( int )type - 1];
		}

		public bool checkSamuraiDispType( eDispSamuraiType type )
		{
			if( isNoCheck( m_SamuraiDispType ) ) return true;
			// Valid values run above None and below Max, mapped to slots 0..DispSamuraiTypeMax-1
			// by subtracting one.
			if( type <= eDispSamuraiType.None || type >= eDispSamuraiType.Max ) return false;
			return m_SamuraiDispType[( int )type - 1];
		}

		public bool checkSamuraiSex( eSex sex )
		{
			// Sex is a single value rather than a mask, so None plays the role that an all-false
			// mask plays in the other checks.
			if( SamuraiSex == eSex.None ) return true;
			if( sex == SamuraiSex ) return true;
			return false;
		}

		/// <summary>
		/// All four conditions must hold; evaluation stops at the first failure, so later checks
		/// don't run for a rejected samurai.
		/// </summary>
		public bool checkTermSamurai( cSamurai samurai )
		{
			if( samurai == null ) return false;
			if( checkSamuraiElement( samurai.Element ) == false ) return false;
			if( checkSamuraiWeaponType( samurai.WeaponType ) == false ) return false;
			if( checkSamuraiDispType( samurai.DispSamuraiType ) == false ) return false;
			if( checkSamuraiSex( samurai.Sex ) == false ) return false;
			return true;
		}

		/// <summary>
		/// Only the element and weapon masks apply to an enemy; the display-type and sex conditions
		/// play no part here.
		/// </summary>
		public bool checkTermEnemy( cEnemy enemy )
		{
			if( enemy == null ) return false;
			if( checkSamuraiElement( enemy.Element ) == false ) return false;
			if( checkSamuraiWeaponType( enemy.WeaponType ) == false ) return false;
			return true;
		}

		/// <summary>
		/// Statuses not listed in the switch fall through with ret still false.
		/// </summary>
		public bool checkNegativeStatus( eBattleStatus status )
		{
			bool ret = false;
			switch( status )
			{
			case eBattleStatus.Incapacitate: ret = m_NegativeIncapacitate; break;
			case eBattleStatus.Confuse: ret = m_NegativeConfuse; break;
			case eBattleStatus.Ban_Physical: ret = m_NegativeBan_Physical; break;
			case eBattleStatus.Ban_Magic: ret = m_NegativeBan_Magic; break;
			case eBattleStatus.Poison: ret = m_NegativePoison; break;
			case eBattleStatus.HeavyPoison: ret = m_NegativeHeavyPoison; break;
			case eBattleStatus.Fear: ret = m_NegativeFear; break;
			case eBattleStatus.Debility: ret = m_NegativeDebility; break;
			case eBattleStatus.Age: ret = m_NegativeAge; break;
			case eBattleStatus.Angry: ret = m_NegativeAngry; break;
			}
			return ret;
		}

		/// <summary>
		/// Unlike checkTermSamurai, this compares the single-value fields Element, WeaponType, Sex
		/// and DispSamuraiType for an exact match. Each is skipped when it holds its sentinel
		/// (eNone, eBase or None).
		/// </summary>
		public bool checkTargetSamurai( cSamurai samurai )
		{
			if( samurai == null ) return false;
			if( WeaponType != eWeaponType.eNone && samurai.WeaponType != WeaponType ) return false;
			if( Element != eElement.eBase && samurai.Element != Element ) return false;
			if( Sex != eSex.None && samurai.Sex != Sex ) return false;
			if( DispSamuraiType != eDispSamuraiType.eNone && samurai.DispSamuraiType != DispSamuraiType ) return false;
			return true;
		}

		/// <summary>
		/// The enemy variant tests only weapon type and element against their sentinels.
		/// </summary>
		public bool checkTargetEnemy( cEnemy enemy )
		{
			if( enemy == null ) return false;
			if( WeaponType != eWeaponType.eNone && enemy.WeaponType != WeaponType ) return false;
			if( Element != eElement.eBase && enemy.Element != Element ) return false;
			return true;
		}

		/// <summary>
		/// Reads one record in a fixed order; each read advances the reader, so adding, removing or
		/// reordering a read shifts every later field. ID and ActionFlag are not read here and keep
		/// the values the instance already has.
		/// </summary>
		public void load( cBinaryReader reader )
		{
			m_Type = (eSkillType)reader.getByte();
			m_Timing = (eSkillTiming)reader.getByte();

			for( int i = 0 ; i < TermMax ; i++ )
			{
				m_Term[i].Term = (eSkillTerm)reader.getUShort();
				// Read as unsigned 16 bits, so a stored Value lies in 0..65535 even though the
				// field is an int.
				m_Term[i].Value = reader.getUShort();
			}

			m_Ratio = reader.getShort();
			m_Effect = (eSkillEffect)reader.getUShort();
			m_Param = reader.getShort();
			m_Count = reader.getShort();
			m_Range = (eAttackRange)reader.getUShort();
			m_WeaponType = (eWeaponType)reader.getByte();
			m_Element = (eElement)reader.getByte();
			m_Sex = (eSex)reader.getByte();
			m_DispSamuraiType = (eDispSamuraiType)reader.getByte();

			m_Turn = reader.getShort();
			// Chain and Icon are also unsigned 16-bit reads, while Ratio, Param, Count and Turn
			// are signed.
			m_Chain = reader.getUShort();
			m_Icon = reader.getUShort();
			m_EnableForAll = (eSamuraiSkillEnableForAll)reader.getByte();

			for( int i=0; i<m_ActionElement.Length; ++i )
			{
				// A flag is true only when its byte is exactly 1; 0, 2 or any other value reads as
				// false.
				m_ActionElement[i] = (reader.getByte() == 1) ? true : false;
			}
			m_NegativeIncapacitate = (reader.getByte() == 1) ? true : false;
			m_NegativeConfuse = (reader.getByte() == 1) ? true : false;
			m_NegativeBan_Physical = (reader.getByte() == 1) ? true : false;
			m_NegativeBan_Magic = (reader.getByte() == 1) ? true : false;
			m_NegativePoison = (reader.getByte() == 1) ? true : false;
			m_NegativeHeavyPoison = (reader.getByte() == 1) ? true : false;
			m_NegativeFear = (reader.getByte() == 1) ? true : false;
			m_NegativeDebility = (reader.getByte() == 1) ? true : false;
			m_NegativeAge = (reader.getByte() == 1) ? true : false;
			m_NegativeAngry = (reader.getByte() == 1) ? true : false;
			m_TimingSkillEffectEnd = (eTimingSkillEffectEnd)reader.getByte();
			m_SupportActive = (reader.getByte() == 1) ? true : false;

			for( int i = 0 ; i < SamuraiElementMax ; i++ )
			{
				m_SamuraiElement[i] =  (reader.getByte() == 1) ? true : false;
			}

			for( int i = 0 ; i < WeaponTypeMax ; i++ )
			{
				m_SamuraiWeaponType[i] = (reader.getByte() == 1) ? true : false;
			}

			for( int i = 0 ; i < DispSamuraiTypeMax ; i++ )
			{
				m_SamuraiDispType[i] = (reader.getByte() == 1) ? true : false;
			}
			m_SamuraiSex = (eSex)reader.getByte();
			m_AttackType = (eAttackType)reader.getByte();
			m_ValidElement = (eElement)reader.getByte();

			// The loop consumes one byte per element from Fire through Almighty inclusive; slots
			// outside that range keep their earlier values.
			for( int i = (int)eElement.Fire ; i <= (int)eElement.Almighty ; i++ )
			{
				m_ReflexWallElement[i] = ( reader.getByte() == 1 ) ? true : false;
			}
			m_ReflexWallCount = reader.getUShort();
			// The rate is stored in a single byte, so it lies in 0..255.
			m_ReflexWallRate = reader.getByte();
			m_SimpleCutIn = (reader.getByte() == 1) ? true : false;
		}
	}
}
