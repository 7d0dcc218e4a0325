/*
 * Attaches a weapon actor to a battle actor's left or right weapon node and hands the weapon's
 * renderers over to that actor. AttachTo resets the chosen child object, optionally turns the
 * weapon, and picks the hand node. It then binds the weapon to the actor, reparents it, and calls
 * AddRendererToSamurai, which adds renderer entries to the actor's runtime list and drops matching
 * ones from the weapon's own list. Both animators are rebound last so they pick up the new
 * hierarchy.
 */
using System.Collections.Generic;

using UnityEngine;

using Samurai.App;
using Samurai.App.Battle;

namespace Samurai.App.Battle
{
	public abstract class aMbActorControllerCommonWeapon : aMbActorControllerCommonBattle
	{
		protected aMbActorControllerCommonWeapon() : base() {
			
		}

		/// <summary>
		/// Empty hook for subclasses; the base class does nothing when asked to attach to the left
		/// or right hand.
		/// </summary>
		public virtual void AttachToLeft(aMbActorControllerCommonBattle samurai) {
			
		}

		public virtual void AttachToRight(aMbActorControllerCommonBattle samurai) {
			
		}

		/// <summary>
		/// Uses the child named dummy as the attach point, or the weapon's own object when no such
		/// child exists. Any attach_to other than RightHand is treated as the left hand.
		/// </summary>
		protected void AttachTo(aMbActorControllerCommonBattle samurai, string dummy, eAttachTo attach_to, bool is_rotate) {
			GameObject obj = CSTransform.SearchObjectFromName(gameObject, dummy);
			if(obj == null) {
				obj = gameObject;//なかったらデフォルト位置にくっつける
			}
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localEulerAngles = Vector3.zero;
			obj.transform.localScale = Vector3.one;

			// Pre-multiplies a half turn that maps left onto right, so the weapon's world rotation
			// is flipped about an axis that Unity chooses.
			if(is_rotate) {
				Quaternion rotation = Quaternion.FromToRotation(Vector3.left, Vector3.right);
				transform.rotation = rotation * transform.rotation;
			}

			GameObject node = null;
			string dummy_label = "";
			string buki_label = "";
			switch (attach_to) {
				case eAttachTo.RightHand:
					node = samurai.GetBukiNodeRight();
					dummy_label = "R_" + "Buki" + "_" + "Dummy";
					buki_label = LABEL_WEAPON_R_RENDERER;
					samurai.BindBukiRight(this);
					break;

				case eAttachTo.LeftHand:
				default:
					node = samurai.GetBukiNodeLeft();
					dummy_label = "L_" + "Buki" + "_" + "Dummy";
					buki_label = LABEL_WEAPON_L_RENDERER;
					samurai.BindBukiLeft(this);
					break;
			}
			// With no hand node, the weapon is parented to the actor's root and no renderers are
			// registered with the actor.
			if(node != null) {
				CSTransform.SetParentNoChangeLocalTransform(gameObject, node, true);
				CSTransform.SetParent(obj, node, true);
				obj.name = dummy_label;

				AddRendererToSamurai(samurai, obj, buki_label);
			} else {
				CSTransform.SetParentNoChangeLocalTransform(gameObject, samurai.gameObject, true);
			}
			// Rebinding after the reparenting lets both animators bind to the transforms in their
			// new places.
			samurai.Anim.Rebind();
			Anim.Rebind();
		}

		protected void AddRendererToSamurai(aMbActorControllerCommonBattle samurai, GameObject dummy_node, string buki_label) {
			// The lambda captures i, so the count carries across every object visited in the
			// hierarchy.
			int i = 1;
			cUtility.GameObjectRecursiveProcessFromParent(
			  dummy_node,
			  (GameObject obj) => {
				Renderer renderer = obj.GetComponent<Renderer>();
			  	if (renderer != null) {
					// i counts only objects that carry a Renderer. With label L, the first and
					// third renderers get names ending in _L_001 and _L_003, and labels L_001 and
					// L_003.
					obj.name = obj.name + string.Empty + string.Format("_{1}_{0:D3}", i, buki_label);
					ActorSettings.cRenderer buki_renderer = new ActorSettings.cRenderer(obj.transform);
					buki_renderer.Label = buki_label + string.Empty + string.Format("_{0:D3}", i);
					buki_renderer.Parent = samurai.Settings;
					samurai.Settings.RendererListRuntime.Add(buki_renderer);
					i++;
					if (this.appearance != null) {
						ActorSettings.cRenderer appearance_renderer = new ActorSettings.cRenderer(renderer.transform);
						this.appearance.AddWeaponMaterialInfo(appearance_renderer);
					}
					// An entry for the same transform in the weapon's own list keeps its label as
					// a suffix and is removed from that list. The break right after Remove ends
					// the foreach before the changed list is enumerated again.
					foreach (var elem in Settings.RendererListRuntime) {
						if (elem.transform == buki_renderer.transform) {
							buki_renderer.Label = buki_label + "_" + elem.Label;
							Settings.RendererListRuntime.Remove(elem);
							break;
						}
					}
				}
			});
		}

		public override void OnDemoDamage(string label) {
			
		}
	}
}
