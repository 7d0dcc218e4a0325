/*
 * Loads and shows the training facility mascot panel. Create waits for its bundle, instantiates it
 * with this controller and unloads the bundle. Awake, Start and Update only run the base show and
 * initialise steps and handle no input.
 */
using System;
using System.Collections;
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUIFacilityTrainingMascot : aPrefabController
	{
		public cPrefabControllerHomeUIFacilityTrainingMascot(aSceneController parentScene)
			: base( parentScene ) {
		}

		public IEnumerator Create() {
			cResourceManager RM = ParentScene.ResourceManager;
			cAssetBundle ab = RM.Load( "UI/Home/UIFacilityTrainingMascot" );
			while( ab.IsLoading ) {
				yield return null;
			}
			RM.InstantiatePrefabUI( ab.Object, this, eLayer.UI );
			ab.Unload( false );
		}
		
		// 継承関数
		public override void Awake() {
			ShowInit();
		}
		public override void Start() {
			InitializeEnd();
		}
		public override void Update() {
			if( IsInitialize == false ) { return; }
			if( IsPlaying ) { return; }
		}
	}
}
