// Stand-in for Unity's engine: AssetBundle and its requests and manifest. A bundle is a zip archive with one entry per asset; an entry is
// found by its path, its file name or its file name without extension (case ignored) and loads as a TextAsset of its bytes, except the
// entry "AssetBundleManifest", a JSON object {"bundle name": ["every bundle it depends on", ...], ...} that loads as an AssetBundleManifest.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text.Json;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		readonly List<string> m_paths = new List<string>();
		readonly List<byte[]> m_contents = new List<byte[]>();
		readonly Object[] m_assets;

		AssetBundle(ZipArchive archive)
		{
			foreach (ZipArchiveEntry entry in archive.Entries)
			{
				if (entry.FullName.EndsWith("/"))
					continue;
				using (Stream stream = entry.Open())
				using (MemoryStream memory = new MemoryStream())
				{
					stream.CopyTo(memory);
					m_paths.Add(entry.FullName);
					m_contents.Add(memory.ToArray());
				}
			}
			m_assets = new Object[m_paths.Count];
		}

		public static AssetBundle LoadFromMemory(byte[] binary)
		{
			try
			{
				using (ZipArchive archive = new ZipArchive(new MemoryStream(binary), ZipArchiveMode.Read))
					return new AssetBundle(archive);
			}
			catch (InvalidDataException)
			{
				Debug.LogError("Failed to read data for the AssetBundle.");
				return null;
			}
		}

		public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary)
		{
			return new AssetBundleCreateRequest(LoadFromMemory(binary));
		}

		public static AssetBundleCreateRequest LoadFromFileAsync(string path)
		{
			if (!File.Exists(path))
			{
				Debug.LogError("Unable to open archive file: " + path);
				return new AssetBundleCreateRequest(null);
			}
			return new AssetBundleCreateRequest(LoadFromMemory(File.ReadAllBytes(path)));
		}

		public AssetBundleRequest LoadAssetAsync(string name)
		{
			for (int i = 0; i < m_paths.Count; i++)
			{
				string path = m_paths[i];
				if (string.Equals(path, name, StringComparison.OrdinalIgnoreCase)
					|| string.Equals(Path.GetFileName(path), name, StringComparison.OrdinalIgnoreCase)
					|| string.Equals(Path.GetFileNameWithoutExtension(path), name, StringComparison.OrdinalIgnoreCase))
				{
					Object asset = GetAsset(i);
					return new AssetBundleRequest(asset, new Object[] { asset });
				}
			}
			return new AssetBundleRequest(null, new Object[0]);
		}

		public AssetBundleRequest LoadAllAssetsAsync<T>()
		{
			List<Object> assets = new List<Object>();
			for (int i = 0; i < m_paths.Count; i++)
			{
				Object asset = GetAsset(i);
				if (asset is T)
					assets.Add(asset);
			}
			return new AssetBundleRequest(assets.Count > 0 ? assets[0] : null, assets.ToArray());
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects)
			{
				foreach (Object asset in m_assets)
				{
					if ((object)asset != null)
						DestroyImmediate(asset);
				}
			}
			DestroyImmediate(this);
		}

		Object GetAsset(int index)
		{
			if ((object)m_assets[index] == null)
			{
				string name = Path.GetFileNameWithoutExtension(m_paths[index]);
				if (name == "AssetBundleManifest")
					m_assets[index] = new AssetBundleManifest(JsonSerializer.Deserialize<Dictionary<string, string[]>>(m_contents[index]));
				else
					m_assets[index] = new TextAsset(name, m_contents[index]);
			}
			return m_assets[index];
		}
	}

	public class AssetBundleCreateRequest : AsyncOperation
	{
		readonly AssetBundle m_assetBundle;

		internal AssetBundleCreateRequest(AssetBundle assetBundle)
		{
			m_assetBundle = assetBundle;
			isDone = true;
			progress = 1f;
		}

		public AssetBundle assetBundle
		{
			get { return m_assetBundle; }
		}
	}

	public class AssetBundleRequest : AsyncOperation
	{
		readonly Object m_asset;
		readonly Object[] m_allAssets;

		internal AssetBundleRequest(Object asset, Object[] allAssets)
		{
			m_asset = asset;
			m_allAssets = allAssets;
			isDone = true;
			progress = 1f;
		}

		public Object asset
		{
			get { return m_asset; }
		}

		public Object[] allAssets
		{
			get { return m_allAssets; }
		}
	}

	public class AssetBundleManifest : Object
	{
		readonly Dictionary<string, string[]> m_dependencies;

		internal AssetBundleManifest(Dictionary<string, string[]> dependencies)
		{
			name = "AssetBundleManifest";
			m_dependencies = dependencies;
		}

		public string[] GetAllDependencies(string assetBundleName)
		{
			string[] dependencies;
			return m_dependencies.TryGetValue(assetBundleName, out dependencies) ? dependencies : new string[0];
		}
	}
}
