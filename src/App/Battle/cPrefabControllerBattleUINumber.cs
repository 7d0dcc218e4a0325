/*
 * Reuses the common number display for battle screens; it only forwards the parent scene to the
 * base constructor.
 */
using Samurai.UI;
using Samurai.App.Battle;
using Samurai.App.Common;
using UnityEngine;

namespace Samurai.App.Battle
{
	/// <summary>
	/// cPrefabControllerBattleUINumber
	/// バトル画面の数字表示のプレハブのコントローラです。
	/// </summary>
	public class cPrefabControllerBattleUINumber : cPrefabControllerCommonUINumber
	{
		public cPrefabControllerBattleUINumber( aSceneController parentScene )
			: base( parentScene )
		{
		}
	}
}
