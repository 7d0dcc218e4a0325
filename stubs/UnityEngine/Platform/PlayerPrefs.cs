// Stand-in for Unity's engine: PlayerPrefs, kept in memory and written by Save to PlayerPrefs.json under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		sealed class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		static readonly object s_lock = new object();
		static Store s_store;
		static string s_path;

		static Store Current
		{
			get
			{
				string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
				if (s_store == null || s_path != path)
				{
					s_path = path;
					s_store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) : new Store();
				}
				return s_store;
			}
		}

		public static void SetInt(string key, int value)
		{
			lock (s_lock)
			{
				Store store = Current;
				store.strings.Remove(key);
				store.ints[key] = value;
			}
		}

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public static int GetInt(string key, int defaultValue)
		{
			lock (s_lock)
			{
				int value;
				return Current.ints.TryGetValue(key, out value) ? value : defaultValue;
			}
		}

		public static void SetString(string key, string value)
		{
			lock (s_lock)
			{
				Store store = Current;
				store.ints.Remove(key);
				store.strings[key] = value;
			}
		}

		public static string GetString(string key)
		{
			return GetString(key, "");
		}

		public static string GetString(string key, string defaultValue)
		{
			lock (s_lock)
			{
				string value;
				return Current.strings.TryGetValue(key, out value) ? value : defaultValue;
			}
		}

		public static bool HasKey(string key)
		{
			lock (s_lock)
			{
				Store store = Current;
				return store.ints.ContainsKey(key) || store.strings.ContainsKey(key);
			}
		}

		public static void DeleteKey(string key)
		{
			lock (s_lock)
			{
				Store store = Current;
				store.ints.Remove(key);
				store.strings.Remove(key);
			}
		}

		public static void DeleteAll()
		{
			lock (s_lock)
			{
				Store store = Current;
				store.ints.Clear();
				store.strings.Clear();
			}
		}

		public static void Save()
		{
			lock (s_lock)
			{
				Store store = Current;
				File.WriteAllText(s_path, JsonSerializer.Serialize(store));
			}
		}
	}
}
