/*
 * Holds fifteen down resistances in the same layout as the damage table: eight element slots, then
 * seven weapon slots, filled by the base class load in eType order. Properties index the table by
 * enum value. The two lookups route eElement and eWeaponType values to those properties and fall
 * back to the None slot for anything they do not name. Its values are loaded separately from the
 * damage table even though the indices line up.
 */
using System.Linq;

namespace Samurai.App.Common
{
	/// <summary>
	/// ダウン抵抗力クラス.
	/// </summary>
	public class cResistanceDownData : cResistanceCommonData
	{
		//========================================================================
		/// <summary>
		/// ダウンタイプ.
		/// </summary>
		public enum eType
		{
			/// <summary>
			/// Order is the data order: ElementNone is the first short read and WeaponStaff the
			/// fifteenth, so reordering entries changes which loaded value each property returns.
			/// </summary>
			ElementNone	= 0,
			ElementFire,
			ElementWater,
			ElementThunder,
			ElementWind,
			ElementLight,
			ElementDark,
			ElementAlmighty,
			/// <summary>
			/// Index 8 begins the weapon block; the element lookup never reaches it and the weapon
			/// lookup never reads below it.
			/// </summary>
			WeaponNone,
			WeaponSword,
			WeaponAxe,
			WeaponSpear,
			WeaponBow,
			WeaponGun,
			WeaponStaff,
			/// <summary>
			/// Max is 15, the slot count passed to the base constructor.
			/// </summary>
			Max
		}
		//========================================================================
		/**
		 * \brief	コンストラクタ.
		 */
		public cResistanceDownData() : base((int)eType.Max)
		{
		}
		//========================================================================
		/// <summary>
		/// 属性無.
		/// </summary>
		public int ElementNone
		{
			// Like every property here, this returns 0 until load has filled the table.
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
		/// 属性・水.
		/// </summary>
		public int ElementWater
		{
			get { return m_Values[(int)eType.ElementWater]; }
		}
		//========================================================================
		/// <summary>
		/// 属性・雷.
		/// </summary>
		public int ElementThunder
		{
			get { return m_Values[(int)eType.ElementThunder]; }
		}
		//========================================================================
		/// <summary>
		/// 属性・風.
		/// </summary>
		public int ElementWind
		{
			get { return m_Values[(int)eType.ElementWind]; }
		}
		//========================================================================
		/// <summary>
		/// 属性・光.
		/// </summary>
		public int ElementLight
		{
			get { return m_Values[(int)eType.ElementLight]; }
		}
		//========================================================================
		/// <summary>
		/// 属性・闇.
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
		/// 武器・剣.
		/// </summary>
		public int WeaponSword
		{
			get { return m_Values[(int)eType.WeaponSword]; }
		}
		//========================================================================
		/// <summary>
		/// 武器・斧.
		/// </summary>
		public int WeaponAxe
		{
			get { return m_Values[(int)eType.WeaponAxe]; }
		}
		//========================================================================
		/// <summary>
		/// 武器・槍.
		/// </summary>
		public int WeaponSpear
		{
			get { return m_Values[(int)eType.WeaponSpear]; }
		}
		//========================================================================
		/// <summary>
		/// 武器・弓.
		/// </summary>
		public int WeaponBow
		{
			get { return m_Values[(int)eType.WeaponBow]; }
		}
		//========================================================================
		/// <summary>
		/// 武器・銃.
		/// </summary>
		public int WeaponGun
		{
			get { return m_Values[(int)eType.WeaponGun]; }
		}
		//========================================================================
		/// <summary>
		/// 武器・杖.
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
			// Element cases reach indices 0 to 7 through the properties; the numeric values of
			// eElement are never used as indices.
			switch (element)
			{
				// Falling through to None means an unknown element reads index 0; for example, an
				// int cast to eElement with no matching case returns ElementNone.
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
		/// 武器にあった値を取得.
		/// </summary>
		public int getResistanceWeapon(eWeaponType weapon)
		{
			// Weapon cases reach indices 8 to 14; an unlisted eWeaponType falls to the default and
			// reads WeaponNone.
			switch (weapon)
			{
				default:
				case eWeaponType.None:	return WeaponNone;
				case eWeaponType.Sword:	return WeaponSword;
				case eWeaponType.Axe:	return WeaponAxe;
				case eWeaponType.Spear:	return WeaponSpear;
				case eWeaponType.Bow:	return WeaponBow;
				case eWeaponType.Gun:	return WeaponGun;
				// Staff is the last slot, index 14; a new weapon needs an eType entry before Max,
				// a property, and a case here.
				case eWeaponType.Staff:	return WeaponStaff;
			}
		}
	}
}
