/*
 * Lazily created singleton holding a status string and a URL set by SetStatus. Status maps "tie"
 * and "untie" to enum values and anything else, including null, to Hide. The Open coroutine shows
 * the URL in a headline web view, waits until it finishes, and then destroys it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Samurai
{
	public class FgGID
	{
		static FgGID instance;

		string status;
		string url;

		private FgGID ()
		{
		}

		public static FgGID GetInstance ()
		{
			instance = instance != null ? instance : new FgGID ();
			
			return instance;
		}

		public void SetStatus (string status, string url)
		{
			this.status = status;
			this.url = url;
		}
		
		public FgGIDStatus Status ()
		{
			switch (status) {
				case "tie" : return FgGIDStatus.Tie;
				case "untie" : return FgGIDStatus.Untie;
			}
			
			return FgGIDStatus.Hide;
		}

		public IEnumerator Open ()
		{
			// Logs and stops at once if SetStatus has not supplied a URL.
			if (string.IsNullOrEmpty(url)) {
				Debug.LogError ("FgGID,Open() but url is null or empty");
				yield break;
			}
			
			App.Generic.cPrefabControllerGenericUIWebViewHeadline prefab = 
				new App.Generic.cPrefabControllerGenericUIWebViewHeadline(App.cSceneManager.GetInstance().CurrentSceneController);
			prefab.URL = url;
			
			yield return App.cGameManager.StartCoroutine (prefab.Create (App.Generic.eHeadline.FgGID, 0));
			yield return null;
			
			prefab.Open ();
			yield return App.cGameManager.StartCoroutine (prefab.Execute());
			prefab.Destroy (true);
			prefab = null;
		}
	}	
}
