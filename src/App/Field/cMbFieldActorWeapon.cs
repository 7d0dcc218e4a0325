/*
 * Attaches a weapon model to an enemy's hand and registers the weapon's renderers with the enemy's
 * settings. Attach picks a placement from the suffix of the weapon data's ActorController string,
 * then calls AttachTo or AttachBowTo. Both reset the weapon's dummy node, reparent the weapon and
 * that dummy under the enemy's hand dummy, add renderers through AddRendererToSamurai and rebind
 * both Animators. Attach ends by storing this component as the enemy's Weapon.
 */
using Samurai.App.Common;
using Samurai.App.ActorSettings;
using UnityEngine;

namespace Samurai.App.Field {
	public class cMbFieldActorWeapon : aMbActorController {
		private const string    L_BUKI_DUMMY = "L_Buki_Dummy";
		private const string    R_BUKI_DUMMY = "R_Buki_Dummy";
		private const string    L_HAND_DUMMY = "L_Hand_Dummy";
		private const string    R_HAND_DUMMY = "R_Hand_Dummy";
		private const string    L_BUKI = "Buki_L";
		private const string    R_BUKI = "Buki_R";

		public cMbFieldActorWeapon() : base() {}

		/// <summary>
		/// OnDemoHideHiddenItemAll runs when the component starts and runs again at the end of each
		/// Attach.
		/// </summary>
		public override void Start() {
			base.Start();
			{
				OnDemoHideHiddenItemAll();
				return;
			}
		}

		public void Attach(aMbFieldActorEnemy actor, eWeaponType weaponType, cWeaponData data) {
			string c = data.ActorController;
			// A controller string that matches none of the three suffixes is attached like a
			// right-hand weapon.
			if (c.EndsWith("cMbActorControllerCommonWeaponRight")) {
				AttachTo(actor, R_BUKI_DUMMY, false, false);
			}
			else if (c.EndsWith("cMbActorControllerCommonWeaponLeft")) {
				AttachTo(actor, R_BUKI_DUMMY, true, false);
			}
			else if (c.EndsWith("cMbActorControllerCommonWeaponBow")) {
				AttachBowTo(actor);
			}
			else {
				AttachTo(actor, R_BUKI_DUMMY, false, false);
			}
			{
				OnDemoHideHiddenItemAll();
				actor.Weapon = this;
				return;
			}
		}

		private void AttachTo(aMbFieldActorEnemy actor, string dummy, bool left, bool is_rotate) {
			// If the weapon has no child with the dummy's name, the weapon root itself is reset
			// and used in its place.
			GameObject weaponDummy = CSTransform.SearchObjectFromName(gameObject, dummy);
			if (weaponDummy == null) {
				weaponDummy = gameObject;
			}
			weaponDummy.transform.localPosition = Vector3.zero;
			weaponDummy.transform.localEulerAngles = Vector3.zero;
			weaponDummy.transform.localScale = Vector3.one;
			// is_rotate turns the weapon half a turn before it is reparented. Attach passes false
			// on every path.
			if (is_rotate) {
				Quaternion quaternion = Quaternion.FromToRotation(Vector3.left, Vector3.right);
				transform.rotation = quaternion * transform.rotation;
			}
			GameObject handDummy;
			string dummyName;
			string label;
			if (left) {
				handDummy = cUtility.SearchObjectFromName(L_HAND_DUMMY, actor.Object);
				dummyName = L_BUKI_DUMMY;
				label = L_BUKI;
			} else {
				handDummy = cUtility.SearchObjectFromName(R_HAND_DUMMY, actor.Object);
				dummyName = R_BUKI_DUMMY;
				label = R_BUKI;
			}
			// With a hand dummy, the weapon and its dummy move under that hand, the dummy takes
			// the side's name and its renderers are registered. Without one, the weapon is only
			// parented to the enemy root and no renderers are added.
			if (handDummy != null) {
				CSTransform.SetParentNoChangeLocalTransform(gameObject, handDummy, true);
				CSTransform.SetParent(weaponDummy, handDummy, true);
				weaponDummy.name = dummyName;
				AddRendererToSamurai(actor, weaponDummy, label);
			} else {
				CSTransform.SetParentNoChangeLocalTransform(gameObject, actor.gameObject, true);
			}
			// Both Animators are rebound so they pick up the changed hierarchy.
			actor.Anim.Rebind();
			Anim.Rebind();
		}

		private void AddRendererToSamurai(aMbFieldActorEnemy actor, GameObject dummy_node, string buki_label) {
			// Numbering starts at 1 and rises only for nodes that carry a Renderer. With the label
			// Buki_R, the first such node, named Blade, becomes Blade_Buki_R_001 with the label
			// Buki_R_001.
			int rendererNumber = 1;
			cUtility.GameObjectRecursiveProcessFromParent(dummy_node, delegate(GameObject obj) {
				Renderer renderer = obj.GetComponent<Renderer>();
				if (renderer != null) {
					obj.name = obj.name + string.Format("_{1}_{0:D3}", rendererNumber, buki_label);
					cRenderer weaponRenderer = new cRenderer(obj.transform);
					weaponRenderer.Label = buki_label + string.Format("_{0:D3}", rendererNumber);
					weaponRenderer.Parent = actor.Settings;
					actor.Settings.RendererListRuntime.Add(weaponRenderer);
					rendererNumber++;
					if (appearance != null) {
						cRenderer materialRenderer = new cRenderer(renderer.transform);
						appearance.AddWeaponMaterialInfo(materialRenderer);
					}
					// If this component's own settings already list a renderer for the same
					// transform, that entry is removed and its label is appended to the new label.
					// The break keeps the foreach from continuing after the list has changed.
					foreach (cRenderer existing in Settings.RendererListRuntime) {
						if (existing.transform == weaponRenderer.transform) {
							weaponRenderer.Label = buki_label + "_" + existing.Label;
							Settings.RendererListRuntime.Remove(existing);
							break;
						}
					}
				}
			});
		}

		private void AttachBowTo(aMbFieldActorEnemy actor) {
			// The bow always goes to the left hand. After its renderers are registered, any
			// right-hand dummy left on the weapon is destroyed.
			GameObject weaponDummy = CSTransform.SearchObjectFromName(gameObject, "L_Buki_Dummy");
			weaponDummy.transform.localPosition = Vector3.zero;
			weaponDummy.transform.localEulerAngles = Vector3.zero;
			weaponDummy.transform.localScale = Vector3.one;
			GameObject handDummy = cUtility.SearchObjectFromName("L_Hand_Dummy", actor.Object);
			CSTransform.SetParentNoChangeLocalTransform(gameObject, handDummy, true);
			CSTransform.SetParent(weaponDummy, handDummy, true);
			AddRendererToSamurai(actor, weaponDummy, "Buki_L");
			actor.Anim.Rebind();
			Anim.Rebind();
			GameObject rightDummy = CSTransform.SearchObjectFromName(gameObject, "R_Buki_Dummy");
			if (rightDummy != null) {
				UnityEngine.Object.Destroy(rightDummy);
			}
		}
	}
}
