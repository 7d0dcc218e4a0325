/*
 * Builds this home actor's shadow from an asset bundle. The prefab is instantiated, attached under
 * the actor, switched to an alpha-blended particle shader, scaled by c_ShadowSizeRate and bound to
 * a cMbActorShadow that is given the actor.
 */
using Samurai.App.UICommon;

namespace Samurai.App.Home
{
	/// <summary>
	/// ホーム用
	/// </summary>
	[UnityEngine.AddComponentMenu("Samurai/Actor Controller/Editor")]
	public class cMbActorControllerOnsenKunoichi : aMbActorController 
	{
		public override UnityEngine.GameObject createShadow(cAssetBundle shadow_ab)
		{
			UnityEngine.GameObject shadow_go = UnityEngine.Object.Instantiate(shadow_ab.Object) as UnityEngine.GameObject;
			shadow_go.name = LABEL_SHADOW_OBJECT;
			
			// The shadow is parented before it is scaled, so the scale set below is relative to
			// the actor.
			CSTransform.SetParentNoChangeLocalTransform( shadow_go, this.gameObject, true );

			cUtility.GameObjectRecursiveProcessFromParent(shadow_go, (cUtility.dFuncGameObjectRecursiveProcess)((UnityEngine.GameObject o) =>
			{
				UnityEngine.Renderer renderer = o.GetComponent<UnityEngine.Renderer>();
				if(renderer != null)
				{
					// Reading renderer.material gives each renderer its own material instance, so
					// the shader swap leaves the shared asset material unchanged.
					UnityEngine.Material m = renderer.material;
					m.shader = UnityEngine.Shader.Find("Mobile/Particles/Alpha Blended");
				}
			}));

			// The scale is uniform on all axes. A rate of 0.5, for example, gives half the
			// prefab's size under the actor.
			UnityEngine.Vector3 new_scale = UnityEngine.Vector3.one * c_ShadowSizeRate;
			shadow_go.transform.localScale = new_scale;

			cMbActorShadow shadow = shadow_go.AddComponent<cMbActorShadow>();
			shadow.Actor = this.gameObject;

			return shadow_go;
		}
	}
}
