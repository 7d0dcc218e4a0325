/*
 * Extends the first onsen cut with object toggles for the second. After the base Load finishes, it
 * looks up the Kunoichi object in the 3D action layer for InactivateKunoichi to hide;
 * ActivateKurama shows the serialized object only when one is assigned.
 */
using UnityEngine;
using System.Collections;
using Samurai.UI;
using System.Collections.Generic;

namespace Samurai.App.Demo
{
	/// <summary>
	/// 温泉イベント
	/// </summary>
	public class cMbDemoSceneOnsenCutOnsen002 : cMbDemoSceneOnsenCutOnsen001
	{
		private GameObject kunoichi;
		[SerializeField] private GameObject kurama;

		public override IEnumerator Load(aSceneController sceneController)
		{
			// 読み込み
			yield return base.Load(sceneController);
			
			// The lookup runs only after the base load has fully completed.
			this.kunoichi	= cUtility.FindGameObject(eLayer.Action3D, "Kunoichi");
		}
		
		// くのいちの非表示
		public void InactivateKunoichi()
		{
			CSTransform.SetSafeActive(this.kunoichi, false);
		}

		// クラマの表示
		public void ActivateKurama()
		{
			if (this.kurama != null) {
				CSTransform.SetSafeActive(this.kurama, true);
			}
		}
	}
}
