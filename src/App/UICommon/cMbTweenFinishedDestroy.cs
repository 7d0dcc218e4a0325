/*
 * Destroys its own GameObject whenever OnFinished is invoked.
 */
using UnityEngine;


namespace Samurai.App.UICommon
{
	public class cMbTweenFinishedDestroy : aMb
	{
		public void OnFinished()
		{
			UnityEngine.Object.Destroy(this.gameObject);
		}
	}
}
