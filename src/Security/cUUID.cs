/*
 * Builds a UUID-shaped identifier by hashing the platform name, the Wi-Fi MAC address and the
 * current tick count, then inserting dashes into the MD5 hex. The MAC address is read through
 * Android Java calls.
 */
using System;
using UnityEngine;

namespace Samurai.Security
{
    public static class cUUID
    {
        private static string GetMacAddress()
        {
            AndroidJavaObject wifiManager = null;
            string macAddress = string.Empty;
            if (wifiManager == null)
            {
                var unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                using (AndroidJavaObject unityActivity = unityClass.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    wifiManager = unityActivity.Call<AndroidJavaObject>("getSystemService", "wifi");
                }
            }
            // Calls WifiManager.getConnectionInfo().getMacAddress() on the Android side, reached
            // through the current Unity activity.
            macAddress = wifiManager.Call<AndroidJavaObject>("getConnectionInfo").Call<string>("getMacAddress");
            return macAddress;
        }

        public static string create()
        {
            string item = Application.platform.ToString();
            string mac = GetMacAddress();
            string ticks = DateTime.Now.Ticks.ToString();
            item += mac;
            item += ticks;

            cMd5 md5 = new cMd5(item);
            item = md5.get();

            // The 32 hex characters get a dash after the 8th, 12th, 16th and 20th, which gives the
            // 8-4-4-4-12 layout, 36 characters in all.
            string sb = string.Empty;
            int i = 0;
            foreach (char c in item.ToCharArray())
            {
                sb += new string(c, 1);
                i++;
                switch (i)
                {
                    case 8:
                    case 12:
                    case 16:
                    case 20:
                        sb += "-";
                        break;
                }
            }
            return sb;
        }

    }
}
