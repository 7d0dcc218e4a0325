/*
 * A deck-slot unit icon for the field UI, built on the battle order item; updateParam forwards to
 * the base UpdateParam with its first flag fixed to false.
 */
namespace Samurai.App.Field {
	using Samurai.App.Battle;
	using Samurai.UI;
	using Samurai.App.Common;

	/// <summary>
	/// フィールドUI部隊Prefabコントローラ.
	/// </summary>
	public class cPrefabControllerFieldUIUnit : cPrefabControllerBattleUIOrderItem {
		public cPrefabControllerFieldUIUnit(aSceneController parentScene, cSamurai samurai, int index) : base (parentScene) {
		}

		public void updateParam(bool force = false) {
			this.UpdateParam(false, force);
		}
	}
}
