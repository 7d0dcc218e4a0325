/*
 * A battle variant of the generic full-screen touch prefab controller; Awake, Start and Update
 * only forward to the base class.
 */
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Battle
{
	public class cPrefabControllerBattleUITouchFullscreen : Generic.cPrefabControllerGenericTouchFullscreen
	{
		public cPrefabControllerBattleUITouchFullscreen(aSceneController parentScene) : base(parentScene){

		}
		public override void Awake(){
			base.Awake();
		}

		public override void Start(){
			base.Start();
		}
		public override void Update(){
			base.Update();
		}
	
	}
}
