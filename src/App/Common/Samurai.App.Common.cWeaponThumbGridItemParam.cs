/*
 * Holds the data one weapon thumbnail cell applies: the weapon, a check count and a button mode
 * that starts as Enable. The nested comparer orders params by passing their weapons to a
 * cWeaponSortManager.
 */
namespace Samurai.App.Common
{
	using Samurai.App.Home;
	using UnityEngine;

	public class cWeaponThumbGridItemParam
	{
		public cWeapon Weapon;
		public int Check;
		public eBtnInputMode ButtonMode = eBtnInputMode.Enable;

		public cWeaponThumbGridItemParam(cWeapon wp = null)
		{
			this.Weapon = wp;
		}

		public class cComparer : System.Collections.IComparer
		{
			private cWeaponSortManager m_Sort;

			public cComparer(cWeaponSortManager sort)
			{
				this.m_Sort = sort;
			}

			/// <summary>
			/// Each argument is cast directly, so anything other than a cWeaponThumbGridItemParam
			/// throws InvalidCastException.
			/// </summary>
			int System.Collections.IComparer.Compare(object x, object y)
			{
				cWeaponThumbGridItemParam paramX = (cWeaponThumbGridItemParam) x;
				cWeaponThumbGridItemParam paramY = (cWeaponThumbGridItemParam) y;
				return this.m_Sort.Compare(paramX.Weapon, paramY.Weapon);
			}
		}
	}
}
