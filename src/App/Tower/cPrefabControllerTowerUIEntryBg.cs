/*
 * Background panel controller with no behavior of its own: Awake calls ShowInit, Start marks
 * initialization done, and Update only makes the usual early exits before initialization or during
 * a tween.
 */
namespace Samurai.App.Tower {
	using Samurai.UI;

	public class cPrefabControllerTowerUIEntryBg : aPrefabController {
		public cPrefabControllerTowerUIEntryBg( aSceneController parentScene ) : base( parentScene ) {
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
