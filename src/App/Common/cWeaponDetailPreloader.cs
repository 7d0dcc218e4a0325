/*
 * Queues the preload of four weapon-detail UI bundles, two under UI/Home and two under UI/Common,
 * when StartLoad runs.
 */
using Samurai.UI;
using UnityEngine;

namespace Samurai.App.Common
{
	public class cWeaponDetailPreloader : aAssetBundlePreloader
	{
		public cWeaponDetailPreloader()
		{
		}

		public override void StartLoad(cResourceManager rm)
		{
			StartLoadBinder(rm, "UI/Home",		new string[] { "UIWeaponDetailStatus",		"UIWeaponDetailProfile" });
			StartLoadBinder(rm, "UI/Common",	new string[] { "UIWeaponDetail",			"UIWeaponDetailMaterialProfile" });
		}
	}
}
