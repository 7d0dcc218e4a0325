/*
 * Holds fifteen damage resistances, eight by element and seven by weapon, in one table that the
 * base class load fills in eType order. The element and weapon lookups turn the game's eElement
 * and eWeaponType values into table reads through the properties, so this eType never has to share
 * numbering with those enums. Any element or weapon value without its own case falls back to the
 * matching None slot.
 */
using System.Linq;

namespace Samurai.App.Common
{
	/// <summary>
	/// ダメージ抵抗力クラス.
	/// </summary>
	public class cResistanceDamageData : cResistanceCommonData
	{
		//========================================================================
		/// <summary>
		/// ダメージタイプ.
		/// </summary>
		public enum eType
		{
			/// <summary>
			/// Indices 0 to 7 are elements and 8 to 14 are weapons; the loaded data must give the
			/// elements first in this exact order, then the weapons.
			/// </summary>
			ElementNone = 0,
			ElementFire,
			ElementWater,
			ElementThunder,
			ElementWind,
			ElementLight,
			ElementDark,
			ElementAlmighty,
			/// <summary>
			/// WeaponNone sits at index 8, right after the last element, so the weapon block starts
			/// where the element block ends.
			/// </summary>
			WeaponNone,
			WeaponSword,
			WeaponAxe,
			WeaponSpear,
			WeaponBow,
			WeaponGun,
			WeaponStaff,
			/// <summary>
			/// Max equals 15 and sizes the table; it has no property of its own.
			/// </summary>
			Max
		}
		//========================================================================
		/**
		 * \brief	コンストラクタ.
		 */
		public cResistanceDamageData() : base((int)eType.Max)
		{
		}
		//========================================================================
		/// <summary>
		/// 属性無.
		/// </summary>
		public int ElementNone
		{
			// Each property reads one fixed slot; before load runs it returns 0, the default of a
			// fresh int array.
			get { return m_Values[(int)eType.ElementNone]; }
		}
		//========================================================================
		/// <summary>
		/// 属性・炎.
		/// </summary>
		public int ElementFire
		{
			get { return m_Values[(int)eType.ElementFire]; }
		}
		//========================================================================
		/// <summary>
		/// 属性・流水.
		/// </summary>
		public int ElementWater
		{
			get { return m_Values[(int)eType.ElementWater]; }
		}
		//========================================================================
		/// <summary>
		/// 属性・雷鳴.
		/// </summary>
		public int ElementThunder
		{
			get { return m_Values[(int)eType.ElementThunder]; }
		}
		//========================================================================
		/// <summary>
		/// 属性・疾風.
		/// </summary>
		public int ElementWind
		{
			get { return m_Values[(int)eType.ElementWind]; }
		}
		//========================================================================
		/// <summary>
		/// 属性・聖光.
		/// </summary>
		public int ElementLight
		{
			get { return m_Values[(int)eType.ElementLight]; }
		}
		//========================================================================
		/// <summary>
		/// 属性・闇光.
		/// </summary>
		public int ElementDark
		{
			get { return m_Values[(int)eType.ElementDark]; }
		}
		//========================================================================
		/// <summary>
		/// 属性・全能.
		/// </summary>
		public int ElementAlmighty
		{
			get { return m_Values[(int)eType.ElementAlmighty]; }
		}
		//========================================================================
		/// <summary>
		/// 武器無.
		/// </summary>
		public int WeaponNone
		{
			get { return m_Values[(int)eType.WeaponNone]; }
		}
		//========================================================================
		/// <summary>
		/// 武器・刀剣.
		/// </summary>
		public int WeaponSword
		{
			get { return m_Values[(int)eType.WeaponSword]; }
		}
		//========================================================================
		/// <summary>
		/// 武器・斧角.
		/// </summary>
		public int WeaponAxe
		{
			get { return m_Values[(int)eType.WeaponAxe]; }
		}
		//========================================================================
		/// <summary>
		/// 武器・槍棒.
		/// </summary>
		public int WeaponSpear
		{
			get { return m_Values[(int)eType.WeaponSpear]; }
		}
		//========================================================================
		/// <summary>
		/// 武器・弓背.
		/// </summary>
		public int WeaponBow
		{
			get { return m_Values[(int)eType.WeaponBow]; }
		}
		//========================================================================
		/// <summary>
		/// 武器・銃火.
		/// </summary>
		public int WeaponGun
		{
			get { return m_Values[(int)eType.WeaponGun]; }
		}
		//========================================================================
		/// <summary>
		/// 武器・杖術.
		/// </summary>
		public int WeaponStaff
		{
			get { return m_Values[(int)eType.WeaponStaff]; }
		}
		//========================================================================
		/// <summary>
		/// 属性にあった値を取得.
		/// </summary>
		public int getResistanceElement(eElement element)
		{
			// Switches on the game's eElement, not on this class's eType, so each case names the
			// property to read instead of relying on shared numbers.
			switch (element)
			{
				// The default label shares the None case, so an unlisted or out-of-range element
				// gets the ElementNone value at index 0 instead of failing.
				default:
				case eElement.None:			return ElementNone;
				case eElement.Fire:			return ElementFire;
				case eElement.Water:		return ElementWater;
				case eElement.Thunder:		return ElementThunder;
				case eElement.Wind:			return ElementWind;
				case eElement.Light:		return ElementLight;
				case eElement.Dark:			return ElementDark;
				case eElement.Almighty:		return ElementAlmighty;
			}
		}
		//========================================================================
		/// <summary>
		/// 武器の値を取得.
		/// </summary>
		public int getResistanceWeapon(eWeaponType weapon)
		{
			// Maps eWeaponType to properties the same way the element lookup does; the weapon
			// slots start at index 8 of the table.
			switch (weapon)
			{
				// An unlisted weapon type, such as an out-of-range cast value, reads WeaponNone at
				// index 8.
				default:
				case eWeaponType.None:	return WeaponNone;
				case eWeaponType.Sword:	return WeaponSword;
				case eWeaponType.Axe:	return WeaponAxe;
				case eWeaponType.Spear:	return WeaponSpear;
				case eWeaponType.Bow:	return WeaponBow;
				case eWeaponType.Gun:	return WeaponGun;
				case eWeaponType.Staff:	return WeaponStaff;
			}
		}
	}
}
