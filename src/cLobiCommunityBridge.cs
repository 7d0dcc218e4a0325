/*
 * Opens a game community page on Android through Unity's Java bridge. It asks the package manager
 * for a launch intent for the community app's package. If there is none, it opens the web page in
 * a browser instead. If there is one, it starts a VIEW intent carrying the app's own URI scheme.
 */
using UnityEngine;

/// <summary>
/// Lobi ゲームコミュニティ Android ブリッジ
/// </summary>
public class cLobiCommunityBridge
{


    // Constructor
    public cLobiCommunityBridge ()
	{
	}

    static void OpenOfficialCommunity_android()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                using (AndroidJavaObject pm = currentActivity.Call<AndroidJavaObject>("getPackageManager"))
                {
                    AndroidJavaObject intent = null;

                    // Any exception from the lookup is swallowed, leaving intent null, so a failed
                    // lookup also falls back to the browser.
                    try
                    {
                        intent = pm.Call<AndroidJavaObject>("getLaunchIntentForPackage", "com.kayac.nakamap");

                    }
                    catch (System.Exception)
                    {
                    }

                    if (intent == null)
                    {
                        Application.OpenURL("https://web.lobi.co/special/community-lp/shinobi_nightmare?backScheme=shinobina:");

                    }
                    else
                    {
                        // The launch intent only shows that the app is installed; it is released,
                        // and a new intent is built for the URI.
                        intent.Dispose();

                        using (AndroidJavaObject baseIntent = new AndroidJavaObject("android.content.Intent"))
                        {
                            using (AndroidJavaClass uri = new AndroidJavaClass("android.net.Uri"))
                            {
                                // setAction and setData return the Intent, which is why they are
                                // called with the AndroidJavaObject result type.
                                baseIntent.Call<AndroidJavaObject>("setAction", "android.intent.action.VIEW");
                                baseIntent.Call<AndroidJavaObject>("setData", uri.CallStatic<AndroidJavaObject>("parse", "lobi://game_community?gameId=shinobi_nightmare&backScheme=shinobina:"));
                                currentActivity.Call("startActivity", baseIntent);
                            }
                        }


                    }
                }
            }
        }
    }

    /// <summary>
    /// Public entry point that simply forwards to the Android routine above.
    /// </summary>
    public static void officialCommunityHandler()
    {
        OpenOfficialCommunity_android();

    }

}
