/*
 * Holds ten status-ailment resistances in a table sized by eType.Max, which the base class load
 * fills in eType order. Each property reads the slot whose index equals its enum value.
 * getResistanceCondition maps an eType to that same value through the properties.
 */
using System.Linq;

namespace Samurai.App.Common
{
	/// <summary>
	/// 状態異常抵抗力クラス.
	/// </summary>
	public class cResistanceConditionData : cResistanceCommonData
	{
		//========================================================================
		/// <summary>
		/// 状態異常タイプ.
		/// </summary>
		public enum eType
		{
			/// <summary>
			/// Enum values are used as array indices, so they must stay contiguous from 0 and match
			/// the order of the loaded values; adding an entry before Max grows both the table and
			/// the number of shorts load reads.
			/// </summary>
			Incapacitate = 0,
			Confuse,
			Ban_Physical,
			Ban_Magic,
			Poison,
			HeavyPoison,
			Fear,
			Debility,
			Age,
			Angry,
			/// <summary>
			/// Max is a count, not an ailment: it sizes the table to 10 slots.
			/// </summary>
			Max
		}
		//========================================================================
		/**
		 * \brief	コンストラクタ.
		 */
		public cResistanceConditionData() : base((int)eType.Max)
		{
		}
		//========================================================================
		/// <summary>
		/// 行動不能.
		/// </summary>
		public int Incapacitate
		{
			get { return m_Values[(int)eType.Incapacitate]; }
		}
		//========================================================================
		/// <summary>
		/// 混乱.
		/// </summary>
		public int Confuse
		{
			get { return m_Values[(int)eType.Confuse]; }
		}
		//========================================================================
		/// <summary>
		/// 物理封印.
		/// </summary>
		public int Ban_Physical
		{
			get { return m_Values[(int)eType.Ban_Physical]; }
		}
		//========================================================================
		/// <summary>
		/// 魔法封印.
		/// </summary>
		public int Ban_Magic
		{
			get { return m_Values[(int)eType.Ban_Magic]; }
		}
		//========================================================================
		/// <summary>
		///  毒.
		/// </summary>
		public int Poison
		{
			get { return m_Values[(int)eType.Poison]; }
		}
		//========================================================================
		/// <summary>
		/// 猛毒.
		/// </summary>
		public int HeavyPoison
		{
			get { return m_Values[(int)eType.HeavyPoison]; }
		}
		//========================================================================
		/// <summary>
		/// 恐怖.
		/// </summary>
		public int Fear
		{
			get { return m_Values[(int)eType.Fear]; }
		}
		//========================================================================
		/// <summary>
		/// 弱体.
		/// </summary>
		public int Debility
		{
			get { return m_Values[(int)eType.Debility]; }
		}
		//========================================================================
		/// <summary>
		/// 老化.
		/// </summary>
		public int Age
		{
			get { return m_Values[(int)eType.Age]; }
		}
		//========================================================================
		/// <summary>
		/// 憤怒.
		/// </summary>
		public int Angry
		{
			get { return m_Values[(int)eType.Angry]; }
		}
		//========================================================================
		/// <summary>
		/// 状態異常を取得.
		/// </summary>
		public int getResistanceCondition(eType type)
		{
			// Goes through the named properties rather than m_Values[(int)type], so only the ten
			// named ailments ever index the table.
			switch (type)
			{
				case eType.Incapacitate:		return Incapacitate;
				case eType.Confuse:				return Confuse;
				case eType.Ban_Physical:		return Ban_Physical;
				case eType.Ban_Magic:			return Ban_Magic;
				case eType.Poison:				return Poison;
				case eType.HeavyPoison:			return HeavyPoison;
				case eType.Fear:				return Fear;
				case eType.Debility:			return Debility;
				case eType.Age:					return Age;
				case eType.Angry:				return Angry;
			}
			// Reached for eType.Max or any value cast from an int outside 0 to 9. That input gets
			// a fixed 100 without indexing the table, so it never throws an out-of-range error.
			return 100;
		}
	}
}
