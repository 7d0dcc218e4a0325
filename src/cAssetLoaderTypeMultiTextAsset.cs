/*
 * Loads every TextAsset under one asset bundle path into m_textAssets, either asynchronously from
 * a downloaded bundle or directly from Resources. The constructor resolves the bundle file name
 * from the path with slashes trimmed and, when a DLC manifest entry exists for it, appends an
 * underscore and that manifest's hash. LoadAssetAsync is a coroutine that yields each frame until
 * the bundle request completes, then copies the results into a typed array; both load methods
 * record memory use afterwards.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace Samurai
{
	/// <summary>
	/// アセットローダのクラス
	/// マルチテキストアセット用です。
	/// </summary>
	public class cAssetLoaderTypeMultiTextAsset : aAssetLoader
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public cAssetLoaderTypeMultiTextAsset(cAssetBundle assetBundle, string path, eLoadType type) : base(assetBundle, path, type)
		{
			//------------------------------------------------+
			// アセットバンドル 名取得
			//------------------------------------------------+
			m_assetbundle_path = path;
			m_abname = cAssetBundle.GetAssetBundleFileNameWithExecution(m_assetbundle_path.Trim('/'));
			m_DLCManifest = mng.getDlcManifest(m_abname, App.eDLCManifestGetMode.AssetBundleName);
			if (m_DLCManifest != null)
			{
				// For example, a name "ui_title" with hash "abc" becomes "ui_title_abc".
				m_abname = m_abname + "_" + m_DLCManifest.hash;
			}
			m_dataType = eLoadDataType.TextAssets;
		}
		/// <summary>
		/// アセットを非同期で読み込む
		/// </summary>
		/// <param name="www"></param>
		/// <returns></returns>
		public override IEnumerator LoadAssetAsync(Network.cWWW www)
		{
			var memChecker = new SDebug.cMemoryUsedChecker();
			//------------------------------------------------+
			// アセット取得
			//------------------------------------------------+
			var request = www.AssetBundle.LoadAllAssetsAsync<UnityEngine.TextAsset>();
			//------------------------------------------------+
			// load完了を待つ
			//------------------------------------------------+
			while (!request.isDone)
			{ yield return null; }

			m_textAssets = new UnityEngine.TextAsset[request.allAssets.Length];
			for (int i = 0; i < m_textAssets.Length; i++)
			{
				m_textAssets[i] = (UnityEngine.TextAsset)request.allAssets[i];
			}
			
			memChecker.check(www.baseName, true);
			yield break;
		}
		/// <summary>
		/// リソースからアセットを読み込む
		/// </summary>
		/// <returns></returns>
		public override void LoadAssetFromResource()
		{
			var memChecker = new SDebug.cMemoryUsedChecker();
			//------------------------------------------------+
			// リソースに直接入ってるデータ読み込み
			//------------------------------------------------+
			m_textAssets = ResourcesLoadAll<UnityEngine.TextAsset>(m_path, string.Empty);
			memChecker.check(m_path, true);
		}
	}
}
