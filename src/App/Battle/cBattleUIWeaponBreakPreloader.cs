/*
 * Preloads the UI/Battle/UIWeaponBreak asset bundle by passing that path and the resource manager
 * to the base preloader.
 */
using UnityEngine;

using Samurai.App;
using Samurai.App.Battle;

namespace Samurai.App.Battle
{
	public class cBattleUIWeaponBreakPreloader : aAssetBundlePreloader
	{
		public cBattleUIWeaponBreakPreloader (){
		}

		public override void StartLoad(cResourceManager rm){
			StartLoadAssetBundle(rm, "UI/Battle/UIWeaponBreak");
		}
	}
}
