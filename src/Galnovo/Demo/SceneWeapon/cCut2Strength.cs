/*
 * Starts the root script's IsKunoichiSkill coroutine on this component and waits for it to end.
 */
using System.Collections;
using UnityEngine;

namespace Galnovo.Demo.SceneWeapon
{
	public class cCut2Strength : cCutAnimation
	{
		/// <summary> 成長1 </summary>
		private IEnumerator IsKunoichiSkill()
		{
			yield return this.StartCoroutine(this.RootScript.IsKunoichiSkill());
		}
	}
}
