/*
 * Puts text on the Android system clipboard through JNI, taking the current activity from
 * UnityPlayer and building a plain-text ClipData labelled "simple text".
 */
using UnityEngine;
using Samurai;

namespace Samurai {
	/// <summary>
	/// 클립보드 다룸
	/// </summary>
	public static class cClipboard {
		
		public static void ExportText(string exportData)
		{
			AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject activity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
			
			// Clipboard access is posted to the activity's UI thread, so it happens after this
			// method returns.
			activity.Call("runOnUiThread", new AndroidJavaRunnable(()=>{
				var clipboard = activity.Call<AndroidJavaObject> ("getSystemService", "clipboard");
				var clip = new AndroidJavaClass ("android.content.ClipData");
				var data = clip.CallStatic<AndroidJavaObject> ("newPlainText", "simple text", exportData);
				
				clipboard.Call ("setPrimaryClip", data);
			}));

		}
	}

}
