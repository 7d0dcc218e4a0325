// Stand-in for Unity's engine: Resources, reading text assets, prefabs (.prefab) and ScriptableObjects (.asset, both in ViewFile's form) from the folder "Resources" beside the program (AppContext.BaseDirectory/Resources/<path>.<ext>); anything else loads as null.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly string[] s_textExtensions = { ".txt", ".bytes", ".json", ".xml", ".csv", ".html", ".htm", ".yaml", ".fnt" };

		static string Folder
		{
			get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
		}

		public static Object Load(string path)
		{
			return Load<Object>(path);
		}

		/// <summary>
		/// Each call builds a new object from the file. Unity instead gives back the same loaded
		/// asset object every time the same path is loaded.
		/// </summary>
		public static T Load<T>(string path) where T : Object
		{
			string file = Path.Combine(Folder, path);
			string dir = Path.GetDirectoryName(file);
			if (!Directory.Exists(dir))
				return null;
			if (typeof(T).IsAssignableFrom(typeof(GameObject)) && File.Exists(file + ".prefab"))
				return (T)(Object)ViewFile.LoadPrefab(file + ".prefab");
			if (typeof(ScriptableObject).IsAssignableFrom(typeof(T)) || typeof(T).IsAssignableFrom(typeof(ScriptableObject)))
			{
				if (File.Exists(file + ".asset"))
					return (T)(Object)ViewFile.LoadAsset(file + ".asset", typeof(T));
			}
			if (!typeof(T).IsAssignableFrom(typeof(TextAsset)))
				return null;
			string name = Path.GetFileName(file);
			foreach (string ext in s_textExtensions)
			{
				if (File.Exists(file + ext))
					return (T)(Object)new TextAsset(name, File.ReadAllBytes(file + ext));
			}
			return null;
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			List<T> list = new List<T>();
			string dir = Path.Combine(Folder, path);
			if (!typeof(T).IsAssignableFrom(typeof(TextAsset)) || !Directory.Exists(dir))
				return list.ToArray();
			string[] files = Directory.GetFiles(dir, "*", SearchOption.AllDirectories);
			Array.Sort(files, StringComparer.Ordinal);
			foreach (string file in files)
			{
				if (Array.IndexOf(s_textExtensions, Path.GetExtension(file).ToLowerInvariant()) >= 0)
					list.Add((T)(Object)new TextAsset(Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(file)));
			}
			return list.ToArray();
		}

		public static T[] FindObjectsOfTypeAll<T>() where T : Object
		{
			List<T> list = new List<T>();
			foreach (Object o in Player.AllObjects(typeof(T), true))
				list.Add((T)o);
			return list.ToArray();
		}

		/// <summary>
		/// Unlike Unity, which unloads unused assets over later frames, this stub frees nothing and
		/// returns an operation that is already done.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation operation = new AsyncOperation();
			operation.isDone = true;
			operation.progress = 1f;
			return operation;
		}
	}

	public class TextAsset : Object
	{
		readonly byte[] m_bytes;

		internal TextAsset(string name, byte[] bytes)
		{
			this.name = name;
			m_bytes = bytes;
		}

		public byte[] bytes
		{
			get { return m_bytes; }
		}

		public string text
		{
			get
			{
				using (StreamReader reader = new StreamReader(new MemoryStream(m_bytes), System.Text.Encoding.UTF8, true))
					return reader.ReadToEnd();
			}
		}
	}
}
