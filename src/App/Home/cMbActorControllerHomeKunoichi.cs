/*
 * Shows and hides the Kunoichi model, resets the auto-bone component on its Dummy001 child, and
 * lets callers fade the alpha of its shadow. createShadow records the shadow's material.
 * ChangeShadowAlpha then either sets the alpha at once or runs FadeAlpha, keeping at most one fade
 * running.
 */
using UnityEngine;
using Samurai.App;
using Samurai.App.Common;
using System.Collections;

namespace Samurai.App.Home
{
	// クノイチ用のアクターコントローラー
	[AddComponentMenu("Samurai/Actor Controller/Editor")]
	public class cMbActorControllerHomeKunoichi : aMbActorController
	{		
		public override void Show ()
		{
			if(Object != null)
			{
				CSTransform.SetSafeActive(Object, true);
			}
		}
		
		public override void Hide ()
		{
			if(Object != null)
			{
				CSTransform.SetSafeActive(Object, false);
			}
		}		
		
		public void ResetAutoBone() {
			Transform wepon_obj = Object.transform.Find("Dummy001");
			if(wepon_obj != null) {
				cAutoBoneManager auto_bone = wepon_obj.gameObject.GetComponent<cAutoBoneManager>();
				if(auto_bone != null) {
					auto_bone.Reset();
				}
			}
		}

		private Material m_ShadowMaterial = null;
		private Coroutine m_FadeCoroutine = null;

		public override GameObject createShadow (cAssetBundle shadow_ab)
		{
			var go = base.createShadow(shadow_ab);
			for (int i = 0; i < go.transform.childCount; i++)
			{
				var t = go.transform.GetChild(i);
				// Only a direct child named LABEL_SHADOW_OBJECT with a MeshRenderer that has
				// materials is used, and the first match supplies the material. Without a match,
				// ChangeShadowAlpha does nothing.
				if (t.name != LABEL_SHADOW_OBJECT) continue;
				var r = t.GetComponent<MeshRenderer>();
				if (r == null || r.materials.Length == 0) continue;
				// Reading Renderer.materials gives this renderer its own material instances, so
				// alpha changes affect only this shadow.
				m_ShadowMaterial = r.materials[0];
				break;
			}
			return go;
		}

		public void ChangeShadowAlpha(float alpha, float time = 0.3f)
		{
			if (m_ShadowMaterial != null)
			{
				// FadeAlpha is started with an IEnumerator, so it is stopped through the kept
				// Coroutine handle; keep that in mind when editing both calls.
				if (m_FadeCoroutine != null)
				{
					StopCoroutine(m_FadeCoroutine);
					m_FadeCoroutine = null;
				}
				// A time of 0 sets the alpha in the same frame instead of starting a fade.
				if (time == 0)
				{
					var c = m_ShadowMaterial.color;
					m_ShadowMaterial.color = new Color(c.r, c.g, c.b, alpha);
				}
				else
				{
					m_FadeCoroutine = StartCoroutine(FadeAlpha(alpha, time));
				}
			}
		}

		private IEnumerator FadeAlpha(float alpha, float duration)
		{
			var currentTime = 0f;
			var c = m_ShadowMaterial.color;
			// The fade starts from the alpha present when it begins, so a fade that is cut short
			// and replaced continues from its current value. The colour channels captured here
			// stay fixed throughout.
			var startAlpha = c.a;
			var endAlpha = alpha;
			while (duration > currentTime)
			{
				currentTime += Time.deltaTime;
				// Lerp clamps its factor to 1, so the last frame lands exactly on the target. For
				// a 0.3 second fade, alpha is halfway after 0.15 seconds.
				var a = Mathf.Lerp(startAlpha, endAlpha, currentTime / duration);
				m_ShadowMaterial.color = new Color(c.r, c.g, c.b, a);
				yield return null;
			}
		}

	}
}
