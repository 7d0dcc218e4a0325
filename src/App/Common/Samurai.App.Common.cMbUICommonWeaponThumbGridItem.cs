/*
 * Attaches a grid-item component to an item thumbnail and, when the grid applies a
 * cWeaponThumbGridItemParam, pushes that param's weapon, button mode and check count into the
 * thumbnail controller. Material weapons show the check as a material count with a stock badge in
 * the top left. Other weapons use the plain check mark and hide the stock. An optional callback
 * runs last, after the thumbnail is filled.
 */
namespace Samurai.App.Common
{
	using System;
	using UnityEngine;

	public class cMbUICommonWeaponThumbGridItem : aMbUICommonThumbGridItem
	{
		private Action<cWeapon, cPrefabControllerCommonItemThumb> applyCallBack;
		private bool m_CatalogMode;

		/// <summary>
		/// Catalog mode is set once here and then passed to setWeapon on every later apply.
		/// </summary>
		public static cMbUICommonWeaponThumbGridItem AddComponentToItemThumb(cPrefabControllerCommonItemThumb thumb, bool catalog = false)
		{
			cMbUICommonWeaponThumbGridItem gridItem = thumb.Object.AddComponent<cMbUICommonWeaponThumbGridItem>();
			gridItem.SetThumbController(thumb);
			gridItem.CatalogMode = catalog;
			return gridItem;
		}

		public override void applyListItemParam()
		{
			cWeaponThumbGridItemParam param = base.m_GridItemParam as cWeaponThumbGridItemParam;
			cPrefabControllerCommonItemThumb thumbController = base.m_ThumbController as cPrefabControllerCommonItemThumb;
			// If either cast fails, the param is ignored and the callback does not run.
			if ((thumbController != null) && (param != null))
			{
				thumbController.setWeapon(param.Weapon, this.m_CatalogMode, eItemThumbType.Full);
				thumbController.setButtonMode(param.ButtonMode);
				if (thumbController.Weapon.Data.IsMaterial)
				{
					// A check above zero turns the material marker on: Check 3 shows it with count
					// 3, and Check 0 hides it.
					thumbController.checkMaterial(param.Check > 0, param.Check);
					thumbController.check(0);
					thumbController.setStock(true, param.Weapon.Count, cPrefabControllerCommonItemThumb.StockPosition.TopLeft);
				}
				else
				{
					thumbController.checkMaterial(false, 0);
					thumbController.check(param.Check);
					thumbController.setStock(false, 0, cPrefabControllerCommonItemThumb.StockPosition.TopLeft);
				}
				if (this.applyCallBack != null)
				{
					this.applyCallBack(param.Weapon, thumbController);
				}
			}
		}

		public void SetApplyCallback(Action<cWeapon, cPrefabControllerCommonItemThumb> callback)
		{
			this.applyCallBack = callback;
		}

		public bool CatalogMode
		{
			set
			{
				this.m_CatalogMode = value;
			}
		}
	}
}
