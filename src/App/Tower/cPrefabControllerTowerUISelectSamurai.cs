/*
 * Samurai-selection panel controller that does nothing beyond the shared lifecycle: Awake calls
 * ShowInit, Start finishes initialization, and Update only returns early before initialization or
 * while a tween plays.
 */
namespace Samurai.App.Tower {
	using Samurai.UI;

	public class cPrefabControllerTowerUISelectSamurai : aPrefabController {
		public cPrefabControllerTowerUISelectSamurai( aSceneController parentScene ) : base( parentScene ) {
		}

		public override void Awake() {
			ShowInit();
		}

		public override void Start() {
			InitializeEnd();
		}

		public override void Update() {
			if( IsInitialize == false ) {
				return;
			}

			// Tween中はタッチ処理をしない
			if( IsPlaying == true ) {
				return;
			}

		}
	}
}
