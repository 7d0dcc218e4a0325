/*
 * Stores, reads and removes string values by key through Unity PlayerPrefs, and Get returns the
 * given default when a key is absent.
 */
using UnityEngine;

namespace Samurai.Security
{
    public static class cKeyChain
    {
        public static string Get(string key, string defaultValue)
        {
            return PlayerPrefs.GetString(key, defaultValue);
        }

        public static void Set(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
        }

        public static void Delete(string key)
        {
            PlayerPrefs.DeleteKey(key);
        }
    }
}
