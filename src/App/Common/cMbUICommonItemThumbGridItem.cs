/*
 * Adds list behaviour to an existing item thumbnail. The static factory attaches the component to
 * the thumbnail's object and remembers its controller and catalog flag. applyListItemParam pushes
 * a cItemThumbGridItemParam into the thumbnail, and does nothing if either the controller or the
 * parameter is of another type.
 */
using UnityEngine;

using Samurai.UI;

namespace Samurai.App.Common
{
	/// <summary>
	/// GridにアタッチするItem用の処理
	/// </summary>
	public class cMbUICommonItemThumbGridItem : aMbUICommonThumbGridItem
	{
		private bool m_CatalogMode;

		public bool CatalogMode
		{
			set { this.m_CatalogMode = value; }
		}

		public static cMbUICommonItemThumbGridItem AddComponentToItemThumb(cPrefabControllerCommonItemThumb thumb, bool catalog = false)
		{
			var script = thumb.Object.AddComponent<cMbUICommonItemThumbGridItem>();
			script.SetThumbController(thumb);
			script.CatalogMode = catalog;
			return script;
		}

		public override void applyListItemParam()
		{
			cPrefabControllerCommonItemThumb thumb = this.m_ThumbController as cPrefabControllerCommonItemThumb;
			cItemThumbGridItemParam param = this.m_GridItemParam as cItemThumbGridItemParam;

			if (thumb == null || param == null)
				return;

			// A non-zero MaterialValue turns the material check on and passes the value; 0 turns
			// it off.
			thumb.checkMaterial(!(param.MaterialValue == 0), param.MaterialValue);
			thumb.setItem(param.Item, eItemThumbType.Full);
			thumb.setCatalog(this.m_CatalogMode);
			thumb.setButtonMode(param.ButtonMode);
			thumb.check(param.Check);
		}
	}
}
