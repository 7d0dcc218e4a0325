/*
 * Actor for demo scenes that, after the base Start, applies the Demo3D UI environment's outline
 * color and power, but only when the game manager, that entry and appearance all exist.
 */
using Samurai.App.Common;
using UnityEngine;

namespace Samurai.App.Demo
{
	[AddComponentMenu("Samurai/Demo(from Demo Scene Editor)/DemoActor")]
	public class cMbDemoActor : aMbActorController
	{
		public override void Start()
		{
			base.Start();
			// アウトラインパラメータ設定
			var gameManager = cGameManager.GetInstance();
			if(gameManager!=null) {
				var uiEnvironment = gameManager.ParamManager.UIEnvironmentTable.get(eUIEnvironment.Demo3D);
				if(uiEnvironment!=null && appearance!=null) {
					appearance.InitNoActorSettings();
					setOutlineParam(uiEnvironment.OutlineColor,uiEnvironment.OutlinePower);
				}
			}
		}
	}
}
