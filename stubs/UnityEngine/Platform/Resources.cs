// Stand-in for Unity's engine: Resources, reading text assets from the folder "Resources" beside the program (AppContext.BaseDirectory/Resources/<path>.<ext>, ext one of Unity's text-asset extensions); no art ships, so any other asset loads as a blank placeholder of the asked type, and a missing text asset as null.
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

		public static T Load<T>(string path) where T : Object
		{
			string file = Path.Combine(Folder, path);
			string name = Path.GetFileName(file);
			if (typeof(T).IsAssignableFrom(typeof(TextAsset)) && Directory.Exists(Path.GetDirectoryName(file)))
			{
				foreach (string ext in s_textExtensions)
				{
					if (File.Exists(file + ext))
						return (T)(Object)new TextAsset(name, File.ReadAllBytes(file + ext));
				}
			}
			return (T)Placeholder(typeof(T), name);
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

		/// <summary>
		/// The blank asset that stands for art that does not ship: a GameObject with only its
		/// Transform (kept out of every scene, as a prefab asset is), or an empty texture or
		/// material. A text asset is data, not art: none is made up.
		/// </summary>
		internal static Object Placeholder(Type type, string name)
		{
			Object asset;
			if (type.IsAssignableFrom(typeof(GameObject)))
			{
				GameObject go = new GameObject(name);
				go.transform.SetParent(AssetHolder.transform, false);
				return go;
			}
			if (type.IsAssignableFrom(typeof(Texture2D)))
				asset = new Texture2D(0, 0);
			else if (type == typeof(Material))
				asset = new Material((Shader)null);
			else
				return null;
			asset.name = name;
			return asset;
		}

		static GameObject s_assetHolder;

		/// <summary>
		/// Placeholder prefabs hang under this inactive object, which belongs to no scene: scene
		/// loads leave them, GameObject.Find and FindObjectOfType do not see them, and a clone of
		/// one is active as its own activeSelf says.
		/// </summary>
		static GameObject AssetHolder
		{
			get
			{
				if ((object)s_assetHolder == null)
				{
					s_assetHolder = new GameObject("Assets");
					s_assetHolder.SetActive(false);
					Player.RootTransforms().Remove(s_assetHolder.transform);
					s_assetHolder.m_scene = 0;
				}
				return s_assetHolder;
			}
		}

		public static T[] FindObjectsOfTypeAll<T>() where T : Object
		{
			List<T> list = new List<T>();
			foreach (Object o in Player.AllObjects(typeof(T), true))
				list.Add((T)o);
			return list.ToArray();
		}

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
