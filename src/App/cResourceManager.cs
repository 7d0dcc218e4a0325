/*
 * Keeps one shared registry of loaded resources and creates them on demand: asset bundles,
 * binders, web content, ScriptableObject and atlas loaders, asset pools and actor controllers. The
 * constructor sets the single instance and creates a persistent GameObject holding
 * cMbAssetBundleLoader, whose coroutines drive every download. Initialize must run as a coroutine
 * before DLC lookups: outside editor mode it downloads the bundle manifest and two DLC lists,
 * sorting entries into 16 buckets by the first hex digit of their name, then it loads localization
 * and the ADX2 ACF. The Load* methods reuse a registered entry and raise its reference count when
 * they can. The Instantiate* methods clone prefabs under the root object of a layer.
 */
namespace Samurai.App
{
	using System.Collections;
	using System.Collections.Generic;
	using System.IO;

	using UnityEngine;

	using Samurai;
	using Debug = Samurai.Debug;

	using Samurai.SDebug;

	using Samurai.ThreeD;
	using Samurai.Network;

	using Samurai.App.Battle;

	/// <summary>
	/// リソースマネージャ
	/// </summary>
	public class cResourceManager
	{
		// ==============================================================================================================
		// 定数

		const int DlcManifestListHex = 16;

		// ==============================================================================================================

		// コルーチン呼び出しマネージャ
		cMbAssetBundleLoader m_AssetBundleLoader;

		// エディタでは直接ファイルから取得する
		bool m_editorMode;

		// キャッシュ設定適用場所 : ゲーム起動時 = false, ダウンロード完了時 = true
		bool m_cacheSettingUsed;

		// サウンド再生のために必要なMB
		aMb m_mbForEditor;

		/// <summary>
		/// 全体リソースDLC一覧
		/// </summary>
		List<cDlcManifest> m_DlcManifestList;

		/// <summary>
		/// キーの16進数ごとのDLC一覧
		/// </summary>
		List<cDlcManifest>[] m_DlcManifestListHex = new List<cDlcManifest>[DlcManifestListHex];

		/// <summary>
		/// 初期化されているかどうか
		/// </summary>
		bool m_Initialize;


		/// <summary>
		/// AssetBunleのマニフェスト
		/// </summary>
		AssetBundleManifest m_manifest;


		// コンポーネントリスト
		List<cAssetBundle> m_AssetBundleList = new List<cAssetBundle>();
		List<cAssetBundleBinder> m_AssetBundleBinderList = new List<cAssetBundleBinder>();
		List<aWebContent> m_WebContentList = new List<aWebContent>();
		List<cWWW> m_wwwList = new List<cWWW>();
		List<aDownloadHandler> m_downloadHandlerList = new List<aDownloadHandler>();
		List<cSoResource> m_SoResourceList = new List<cSoResource>();
		List<cUIAtlas> m_UIAtlasList = new List<cUIAtlas>();
		List<cMbResourceAsyncLoader> m_ResourceLoaderList = new List<cMbResourceAsyncLoader>();
		List<cAssetPool> m_AssetPoolList = new List<cAssetPool>();
		List<cAssetPoolItem> m_AssetPoolItemList = new List<cAssetPoolItem>();
		List<aMbActorController> m_actorControllerList = new List<aMbActorController>();


		#region EventHandler : 再描画要求

		// 1frame待たないと再描画する必要はないかもしれない
		// 取り消せる等、たまに必要なので、取りあえずイベントを放出しておく

		public event System.Action WantRepaint;

		/// <summary>
		/// Returns the live list, not a copy, so enumerating it while a load adds or removes a
		/// bundle throws InvalidOperationException.
		/// </summary>
		public System.Collections.Generic.List<Samurai.cAssetBundle> AssetBundleList
		{
			get
			{
				return this.m_AssetBundleList;
			}
		}

		public System.Collections.Generic.List<Samurai.cAssetBundleBinder> AssetBundleBinderList
		{
			get
			{
				return this.m_AssetBundleBinderList;
			}
		}

		public System.Collections.Generic.List<Samurai.aWebContent> WebContentList
		{
			get
			{
				return this.m_WebContentList;
			}
		}

		public System.Collections.Generic.List<Samurai.Network.cWWW> WWWList
		{
			get
			{
				return this.m_wwwList;
			}
		}

		public System.Collections.Generic.List<Samurai.aDownloadHandler> downloadHandlerList
		{
			get
			{
				return this.m_downloadHandlerList;
			}
		}

		public System.Collections.Generic.List<Samurai.cSoResource> SoResourceList
		{
			get
			{
				return this.m_SoResourceList;
			}
		}

		public System.Collections.Generic.List<Samurai.cUIAtlas> UIAtlasList
		{
			get
			{
				return this.m_UIAtlasList;
			}
		}

		public System.Collections.Generic.List<Samurai.cMbResourceAsyncLoader> ResourceLoaderList
		{
			get
			{
				return this.m_ResourceLoaderList;
			}
		}

		public System.Collections.Generic.List<cAssetPool> AssetPoolList
		{
			get
			{
				return m_AssetPoolList;
			}
		}

		public System.Collections.Generic.List<cAssetPoolItem> AssetPoolItemList
		{
			get
			{
				return m_AssetPoolItemList;
			}
		}

		/// <summary>
		/// Returns the same list object as downloadHandlerList.
		/// </summary>
		public System.Collections.Generic.List<aDownloadHandler> DownloadHanlderList
		{
			get
			{
				return m_downloadHandlerList;
			}
		}

		public System.Collections.Generic.List<aMbActorController> ActorControllerList
		{
			get
			{
				return m_actorControllerList;
			}
		}

		/// <summary>
		/// Static, so it outlives DeleteInstance; Destroy does not clear it.
		/// </summary>
		static List<aMbManager> s_managerList = new List<aMbManager>();

		static public System.Collections.Generic.List<aMbManager> ManagerList
		{
			get
			{
				return s_managerList;
			}
		}

		public void CallRepaint()
		{
			if (WantRepaint != null) WantRepaint();
		}

		#endregion

		// サウンドデバッグ用
		bool m_voiceEnabled = true;

		public bool cacheSettingUsed
		{
			set
			{
				this.m_cacheSettingUsed = value;
			}

			get
			{
				return this.m_cacheSettingUsed;
			}
		}

		public bool voiceEnabled
		{
			set
			{
				this.m_voiceEnabled = value;
			}

			get
			{
				return this.m_voiceEnabled;
			}
		}


		/// <summary>
		/// 初期化されているかどうか
		/// </summary>
		public bool IsInitialize
		{
			get
			{
				return m_Initialize;
			}
		}

		public AssetBundleManifest manifest
		{
			get
			{
				return m_manifest;
			}
		}

		/// <summary>
		/// シングルトンクラス
		/// </summary>
		static private cResourceManager g_instance = null;

		public static cResourceManager GetInstance()
		{
			// Null before the constructor has run and after DeleteInstance.
			return g_instance;
		}

		/// <summary>
		/// コルーチン呼び出しマネージャを取得する
		/// </summary>
		/// <returns></returns>
		public static cMbAssetBundleLoader GetLoader()
		{
			// Dereferences g_instance, so it needs a live instance.
			return g_instance.m_AssetBundleLoader;
		}

		/// <summary>
		/// MBを取得する
		/// </summary>
		/// <returns></returns>
		public static aMb GetMb()
		{
			cGameManager cGameManager = cGameManager.GetInstance();

			// The game manager's MB is preferred. Without one, the persistent loader component
			// serves as the MB, which again needs a live instance.
			if (cGameManager != null)
			{
				return cGameManager.Mb;
			}
			else
			{
				return g_instance.m_AssetBundleLoader;
			}
		}

		public bool editorMode
		{
			get
			{
				return m_editorMode;
			}
		}

		// エディタ と ダウンロード両方許容か？
		public bool editorDownloadUsedMode
		{
			get
			{
				// This is just the negation of editorMode: true whenever files are not read
				// directly in the editor.
				return !m_editorMode;
			}
		}

		/// <summary>
		/// 削除
		/// </summary>
		public static void DeleteInstance()
		{
			if (g_instance != null)
			{
				// Destroy runs before the reference is dropped. A second call finds null and only
				// reassigns null.
				g_instance.Destroy();
			}
			g_instance = null;
		}

		/// <summary>
		/// 唯一のコンストラクタ
		/// </summary>
		/// <param name="editormode">エディタでデバッグするか</param>
		/// <param name="mb">エディタからサウンド等を再生する際のMB</param>
		public cResourceManager(bool editormode, aMb mb)
		{
			// These are assigned before the duplicate check. A second instance keeps its own mode
			// and MB, but it never becomes g_instance and never gets a loader.
			this.m_editorMode = editormode;
			this.m_mbForEditor = mb;

			// ２重生成チェック
			if (g_instance != null)
			{
				Debug.LogException(new System.Exception("cResourceManager が二重生成されました"));
				return;
			}

			g_instance = this;

			// 常駐化オブジェクトを作る
			GameObject dontDestroy = new GameObject("Asset bundle loader");
			// DontDestroyOnLoad keeps the loader across scene loads. Download coroutines run on
			// it, and the resource loader objects created below are parented under it.
			UnityEngine.Object.DontDestroyOnLoad(dontDestroy);
			m_AssetBundleLoader = dontDestroy.AddComponent<cMbAssetBundleLoader>();
		}

		/// <summary>
		/// DLCマニフェスト一覧を手に入れる
		/// </summary>
		/// <returns></returns>
		public List<cDlcManifest> getDlcManifestList()
		{
			// Null in editor mode, before Initialize, and after Destroy.
			return m_DlcManifestList;
		}

		/// <summary>
		/// DLCマニフェストを取得する
		/// </summary>
		/// <param name="name">バス付きのAssetBundleName</param>
		/// <returns></returns>
		public cDlcManifest getDlcManifest(string name, eDLCManifestGetMode mode = eDLCManifestGetMode.AssetBundleName)
		{
			// The lists exist only after Initialize has run outside editor mode.
			if (m_DlcManifestList == null) return null;
			if (name == string.Empty) return null;

			// PrefabName mode converts only the directory part of the path. DirectoryName mode
			// converts the whole path. AssetBundleName uses the name as given.
			switch (mode)
			{
			case eDLCManifestGetMode.PrefabName:
				string directory = System.IO.Path.GetDirectoryName(name);
				name = cAssetBundle.GetAssetBundleFileNameWithExecution(directory);
				break;
			case eDLCManifestGetMode.DirectoryName:
				name = cAssetBundle.GetAssetBundleFileNameWithExecution(name);
				break;
			}

			try
			{
				// The bucket comes from the first character of the converted name: 'b' gives
				// bucket 11 and '7' gives bucket 7. A character that is not hex gives -1; the
				// indexer then throws, the catch below logs it, and null is returned.
				List<cDlcManifest> list = m_DlcManifestListHex[decToHexChar(name[0])];

				if (list == null) return null;

				// An entry matches only on exact name equality; if names repeat in a bucket, the
				// first one added wins.
				return list.Find(x => x.name == name);
			}
			catch (System.Exception e)
			{
				Debug.LogException(e);
			}

			return null;
		}

		/// <summary>
		/// DLCマニフェストを取得する
		/// </summary>
		/// <param name="name">バス付きのCpkName</param>
		/// <returns></returns>
		public cDlcManifest getDlcManifestFromCpkPath(string name)
		{
			if (m_DlcManifestList == null) return null;
			if (name == string.Empty) return null;

			// Same bucket lookup as getDlcManifest, but with no try block, so a name whose first
			// character is not hex throws to the caller.
			name = cAssetBundle.GetCpkFileNameWithExecution(name);

			List<cDlcManifest> list = m_DlcManifestListHex[decToHexChar(name[0])];

			if (list == null) return null;

			return list.Find(x => x.name == name);
		}

		/// <summary>
		/// 破棄
		/// </summary>
		void Destroy()
		{
			// コルーチン呼び出しマネージャここだけ破棄する.
			g_instance.m_AssetBundleLoader.StopAllCoroutines();
			// Each tracked cWWW is unloaded forcibly before the loader GameObject is destroyed,
			// after its coroutines have been stopped.
			m_wwwList.ForEach((cWWW www) =>
			{
				www.UnloadForcibly(false);
			});
			UnityEngine.Object.DestroyImmediate(m_AssetBundleLoader.gameObject);

			// 言語データ消去
			Localization.dictionary.Clear();
			// Clearing the dictionary and the flag lets the next Initialize load localization
			// again through DownloadLocalization.
			Localization.localizationHasBeenSet = false;
			string[] NONAME_knowLanguage = Localization.knownLanguages;

			Debug.Log(NONAME_knowLanguage[0]);

			// DLCマニフェストを破棄する
			if (m_DlcManifestList != null)
			{
				m_DlcManifestList.Clear();
				// With the list set to null, getDlcManifest and getDlcManifestFromCpkPath return
				// null until Initialize runs again.
				m_DlcManifestList = null;
			}

			for (int i = 0; i < cResourceManager.DlcManifestListHex; i++)
			{
				if (m_DlcManifestListHex[i] != null)
				{
					m_DlcManifestListHex[i].Clear();
					m_DlcManifestListHex[i] = null;
				}
			}

			// IsInitialize reports false from now on.
			m_Initialize = false;
		}

#region util : 内部クラス
		/// <summary>
		/// 16進数
		/// </summary>
		/// <param name="c">文字</param>
		/// <returns></returns>
		int decToHexChar(char c)
		{
			// 10進
			if ('0' <= c && c <= '9')
			{
				// '0' to '9' give 0 to 9. A to F in either case give 10 to 15, so 'E' and 'e' both
				// give 14. Any other character gives -1.
				return c - '0';
			}

			// 16進
			int hex = (int)c;

			switch (hex)
			{
			case (int)'A':
			case (int)'a': return 10;
			case (int)'B':
			case (int)'b': return 11;
			case (int)'C':
			case (int)'c': return 12;
			case (int)'D':
			case (int)'d': return 13;
			case (int)'E':
			case (int)'e': return 14;
			case (int)'F':
			case (int)'f': return 15;
			}

			return -1;
		}
#endregion

		/// <summary>
		/// マニフェスト取得
		/// </summary>
		/// <returns></returns>
		IEnumerator DownloadManifest()
		{
			// マニフェスト 取得
			cAssetBundle assetBundle = LoadProcess("5c8c7cf0973a7f89471fdf7863f94be4/".Trim(new char[] { '/' }), eLoadType.Manifest);

			// 待ち
			while (assetBundle.IsLoading)
			{
				// Polled once per frame until the bundle stops loading.
				yield return null;
			}

			// The manifest is taken before the bundle is unloaded with false.
			m_manifest = assetBundle.manifest;
			assetBundle.Unload(false);
		}

		/// <summary>
		/// DLCマニフェスト取得
		/// </summary>
		IEnumerator DownloadDlcManifest(eLoadType type)
		{
			// DLC一覧 取得
			cAssetBundle assetBundle = LoadProcess("03729d9a8612fade0d05838f49d32fb2", type);

			// 待ち
			while (assetBundle.IsLoading)
			{
				// Polled once per frame until the DLC list bundle stops loading.
				yield return null;
			}

			// The raw bytes are read as back-to-back fixed-size records of
			// cDlcManifest.decodeDataSize bytes each. If the size were 64, 192 bytes would decode
			// as three records starting at 0, 64 and 128. The length must be a multiple of the
			// size, or Array.Copy throws on the last partial record.
			byte[] bytes = assetBundle.www.bytes;
			int index = 0;

			while (index < bytes.Length)
			{
				int size = cDlcManifest.decodeDataSize;
				byte[] line = new byte[size];

				System.Array.Copy(bytes, index, line, 0, size);

				cDlcManifest dlcManifest = new cDlcManifest(line);

				// Records that decode to an empty name are skipped.
				if (dlcManifest.name != string.Empty)
				{
					m_DlcManifestList.Add(dlcManifest);
					// Uses the same bucket key as the lookups. This needs the bucket lists that
					// Initialize creates before it starts this coroutine. The common and regular
					// DLC downloads append to the same lists.
					m_DlcManifestListHex[decToHexChar(dlcManifest.name[0])].Add(dlcManifest);
				}

				index += size;
			}
			

			// The bundle is released only after every record has been copied out of its bytes.
			assetBundle.Unload(false);
		}

		/// <summary>
		/// 言語設定取得
		/// </summary>
		/// <returns></returns>
		IEnumerator DownloadLocalization()
		{
			// 取得
			cAssetBundle assetBundle = LoadTextAsset("Localization/Localization");

			while (assetBundle.IsLoading)
			{
				yield return null;
			}

			// The dictionary load finishes before the text bundle is released.
			yield return Localization.AddLoadDictionary(assetBundle.TextAsset);
			assetBundle.Unload(false);
			Debug.Log("Localization");
		}

		/// <summary>
		/// APX2のACFファイルを取得
		/// </summary>
		/// <returns></returns>
		IEnumerator DownloadADX2ACF()
		{
			// 取得
			cAssetBundle assetBundle = LoadCPK("ADX2/ACF");

			while (assetBundle.IsLoading)
			{
				yield return null;
			}

			// The CPK is loaded and then released; this coroutine keeps no result.
			assetBundle.Unload(false);
		}

		/// <summary>
		/// アセットバンドルの初期化
		/// </summary>
		/// <returns></returns>
		public IEnumerator Initialize()
		{
			ArrayList corList;

			// エディタモードでない場合のみマニフェストとDLC一覧を取得する
			if (!m_editorMode)
			{
				// The lists must exist before the DLC coroutines add to them. In editor mode they
				// stay null, so DLC lookups return null.
				m_DlcManifestList = new List<cDlcManifest>();
				for (int i = 0; i < cResourceManager.DlcManifestListHex; i++)
				{
					m_DlcManifestListHex[i] = new List<cDlcManifest>();
				}

				// マニフェストとDLC一覧を並行処理
				corList = new ArrayList();

				// All three downloads are pooled and stepped together. The manifest and both DLC
				// lists load in parallel, not in sequence.
				cCoroutine.Pool(DownloadManifest(), corList, false);
				cCoroutine.Pool(DownloadDlcManifest(eLoadType.DlcManifestCommon), corList, false);
				cCoroutine.Pool(DownloadDlcManifest(eLoadType.DlcManifest), corList, false);

				// cCoroutine.Run is polled once per frame until it returns false.
				while (cCoroutine.Run(corList, 50))
				{
					yield return null;
				}

				corList = null;
			}

			// エディタ用のMBがある場合はそちらで順番に取得する
			if (m_mbForEditor != null)
			{
				// ローカライズデータ
				yield return m_mbForEditor.StartCoroutine(DownloadLocalization());

				// ADX2 ACF
				yield return m_mbForEditor.StartCoroutine(DownloadADX2ACF());
			}
			else
			{
				corList = new ArrayList();

				// ローカライズデータ
				cCoroutine.Pool(DownloadLocalization(), corList, false);

				// ADX2 ACF
				cCoroutine.Pool(DownloadADX2ACF(), corList, false);

				while (cCoroutine.Run(corList, 50))
				{
					yield return null;
				}

				corList = null;
			}

			// Set only after every download above has finished.
			m_Initialize = true;
		}

		/// <summary>
		/// アセットバンドルの数を取得する
		/// </summary>
		/// <returns></returns>
		public int GetAssetBundleCount()
		{
			return m_AssetBundleList.Count;
		}

		/// <summary>
		/// GenericAtlasを上書きする
		/// </summary>
		/// <returns></returns>
		public IEnumerator OverrideGenericAtlas(eLayer layer = eLayer.Generic)
		{
			// Needs a cGameManager instance with a global binder.
			cGlobalAssetBundleBinder binder = cGameManager.GetInstance().GlobalAssetBundleBinder;

			UIAtlas atlas = binder.GetGenericAtlas();

			// With no generic atlas loaded there is nothing to swap in, so the sprites are left
			// alone.
			if (atlas == null) yield break;

			yield return cUtility.GameObjectRecursiveProcessFromParentAsync(cUtility.GetRoot(layer, true), (o) =>
			{
				UISprite sprite = o.GetComponent<UISprite>();

				// A sprite is swapped only when it uses an atlas named "GenericAtlas" that is not
				// already the binder's one. Sprites with another atlas or none are skipped.
				if (sprite != null && sprite.atlas != null && sprite.atlas.name == "GenericAtlas" && sprite.atlas != atlas)
				{
					sprite.atlas = binder.GetGenericAtlas();
				}
			});
		}

		/// <summary>
		/// GenericAtlasを上書きする
		/// </summary>
		/// <returns></returns>
		public IEnumerator OverrideGenericAtlas(GameObject gameObject)
		{
			cGlobalAssetBundleBinder binder = cGameManager.GetInstance().GlobalAssetBundleBinder;

			UIAtlas atlas = binder.GetGenericAtlas();

			if (atlas == null) yield break;

			// Same swap as the layer overload, but it walks only the subtree of the given object.
			yield return cUtility.GameObjectRecursiveProcessFromParentAsync(gameObject, (o) =>
			{
				UISprite sprite = o.GetComponent<UISprite>();

				if (sprite != null && sprite.atlas != null && sprite.atlas.name == "GenericAtlas" && sprite.atlas != atlas)
				{
					sprite.atlas = binder.GetGenericAtlas();
				}
			});
		}

		/// <summary>
		/// 画面から離れるときなどに,リソースが残っていないか確認する
		/// </summary>
		public void CheckResourceLeek()
		{
		}

		#region リファレンスカウンタ加算処理

		public void AddAssetBundleList(cAssetBundle ab)
		{
			// The bundle registry that LoadProcess searches for reuse. Remove drops only the first
			// equal entry, so a bundle added twice needs two removals.
			m_AssetBundleList.Add(ab);
			CallRepaint();
		}

		public void RemoveAssetBundleList(cAssetBundle ab)
		{
			m_AssetBundleList.Remove(ab);
			CallRepaint();
		}

		public void AddAssetBundleBinderList(cAssetBundleBinder abb)
		{
			m_AssetBundleBinderList.Add(abb);
			CallRepaint();
		}

		public void RemoveAssetBundleBinderList(cAssetBundleBinder abb)
		{
			m_AssetBundleBinderList.Remove(abb);
			CallRepaint();
		}

		public void AddWebContentList(aWebContent ab)
		{
			m_WebContentList.Add(ab);
			CallRepaint();
		}

		public void RemoveWebContentList(aWebContent ab)
		{
			m_WebContentList.Remove(ab);
			CallRepaint();
		}

		public void AddWWWList(cWWW www)
		{
			m_wwwList.Add(www);
			CallRepaint();
		}

		public void RemoveWWWList(cWWW www)
		{
			m_wwwList.Remove(www);
			CallRepaint();
		}

		public void AddDownloadHandlerList(aDownloadHandler handler)
		{
			m_downloadHandlerList.Add(handler);
			CallRepaint();
		}

		public void RemoveDownloadHanlderList(aDownloadHandler handler)
		{
			m_downloadHandlerList.Remove(handler);
			CallRepaint();
		}

		public void AddActorControllerList(aMbActorController handler)
		{
			m_actorControllerList.Add(handler);
			CallRepaint();
		}

		public void RemoveActorControllerList(aMbActorController handler)
		{
			m_actorControllerList.Remove(handler);
			CallRepaint();
		}

		public static void AddManagerList(aMbManager handler)
		{
			// A static list, so unlike the instance registries it raises no WantRepaint.
			s_managerList.Add(handler);
		}

		public static void RemoveManagerList(aMbManager handler)
		{
			s_managerList.Remove(handler);
		}

		public void AddAssetPoolList(cAssetPool ap)
		{
			m_AssetPoolList.Add(ap);
			CallRepaint();
		}

		public void RemoveAssetPoolList(cAssetPool ap)
		{
			m_AssetPoolList.Remove(ap);
			CallRepaint();
		}

		public void AddAssetPoolItemList(cAssetPoolItem api)
		{
			m_AssetPoolItemList.Add(api);
			CallRepaint();
		}

		public void RemoveAssetPoolItemList(cAssetPoolItem api)
		{
			m_AssetPoolItemList.Remove(api);
			CallRepaint();
		}

		public void AddSoResourceList(cSoResource so)
		{
			m_SoResourceList.Add(so);
			CallRepaint();
		}

		public void RemoveSoResourceList(cSoResource so)
		{
			m_SoResourceList.Remove(so);
			CallRepaint();
		}

		public void AddUIAtlasList(cUIAtlas atlas)
		{
			m_UIAtlasList.Add(atlas);
			CallRepaint();
		}

		public void RemoveUIAtlasList(cUIAtlas atlas)
		{
			m_UIAtlasList.Remove(atlas);
			CallRepaint();
		}

		public void AddResourceLoaderList(cMbResourceAsyncLoader rl)
		{
			m_ResourceLoaderList.Add(rl);
			CallRepaint();
		}

		public void RemoveResourceLoaderList(cMbResourceAsyncLoader rl)
		{
			m_ResourceLoaderList.Remove(rl);
			CallRepaint();
		}

		#endregion


#region 内部関数
		/// <summary>
		/// AssetBundle読み込み処理の実態
		/// </summary>
		/// <param name="path"></param>
		/// <param name="type"></param>
		/// <param name="NotAffectedBinder"></param>
		/// <param name="downloadOnly"></param>
		/// <param name="background"></param>
		/// <returns></returns>
		cAssetBundle LoadProcess(string path, eLoadType type, bool NotAffectedBinder = false, bool downloadOnly = false, bool background = false)
		{
			cAssetBundle ab = null;
			// NotAffectedBinder skips reuse of binder bundles, but the registry lookup further
			// down still applies.
			if (!NotAffectedBinder)
			{
				// Binderにリファレンスがいないか
				if (
					type == eLoadType.SingleObject ||
					type == eLoadType.SingleGameObject ||
					type == eLoadType.TextAsset
					)
				{
					// The directory part of the path selects the binder; the file name part names
					// the asset inside its bundle.
					string dirPath = System.IO.Path.GetDirectoryName(path);
					string prefabName = System.IO.Path.GetFileName(path);

					cAssetBundleBinder abb = m_AssetBundleBinderList.Find(x => CSObject.IsSameDiscrimination(x.DetermineName, dirPath));

					if (abb != null)
					{
						// A new wrapper shares the binder's bundle, and Load runs only when the
						// asset object is not set yet. This path does not search
						// m_AssetBundleList.
						ab = new cAssetBundle(abb.assetBundle, prefabName, path, type, downloadOnly, background);
						if (ab.Object == null) ab.Load();
						return ab;
					}
				}

				if (type == eLoadType.MultiObjectNoLoadAsset)
				{
					// A directory load matches a binder on the whole path, and the binder's bundle
					// is wrapped without loading an asset.
					cAssetBundleBinder abb = m_AssetBundleBinderList.Find(x => CSObject.IsSameDiscrimination(x.DetermineName, path));

					if (abb != null)
					{
						ab = new cAssetBundle(abb.assetBundle, path, type);
						return ab;
					}
				}
			}

			// 既に取得済みのリソースがいないか
			if (type != eLoadType.Manifest &&
				type != eLoadType.DlcManifestCommon &&
				type != eLoadType.DlcManifest)
			{
				cAssetBundle load = m_AssetBundleList.Find(x => CSObject.IsSameDiscrimination(x.DetermineName, path));
				if (load != null)
				{
					// A reused bundle gets one more reference, so each caller owns one reference
					// per call.
					load.AddReference();
					return load;
				}
			}

			// 該当なし
			ab = new cAssetBundle(m_AssetBundleLoader, path, type, downloadOnly, background);
			ab.Load();

			return ab;
		}

		/// <summary>
		/// WebImage読み込み
		/// </summary>
		/// <param name="url"></param>
		/// <param name="filename"></param>
		/// <returns></returns>
		public cWebImage LoadWebImage(string url, string filename)
		{
			// Web content is matched on filename only. Two URLs with the same filename share one
			// entry.
			aWebContent work = m_WebContentList.Find((aWebContent x) =>
			{
				return (CSObject.IsSameDiscrimination(x.DetermineName, filename));
			});

			if (work != null)
			{
				work.AddReference();
				// The 'as' cast gives null if the entry found under this filename is not a
				// cWebImage, though its reference count has already been raised.
				return (work as cWebImage);
			}

			cWebImage webimage = new cWebImage(m_AssetBundleLoader);
			webimage.Load(url, filename);

			return webimage;
		}

		/// <summary>
		/// Web画像のダウンロードデフォルトURL
		/// </summary>
		/// <param name="filename"></param>
		/// <returns></returns>
		public cWebImage LoadWebImage(string filename)
		{
			// Uses cAssetBundle.GetBannerURL as the base URL.
			return LoadWebImage(cAssetBundle.GetBannerURL(), filename);
		}

		/// <summary>
		/// WebText読み込み
		/// </summary>
		/// <param name="url"></param>
		/// <param name="filename"></param>
		/// <returns></returns>
		public cWebText LoadWebText(string url, string filename)
		{
			aWebContent work = m_WebContentList.Find((aWebContent x) =>
			{
				return (CSObject.IsSameDiscrimination(x.DetermineName, filename));
			});

			if (work != null)
			{
				work.AddReference();
				// Same filename-only match as LoadWebImage; a matching entry that is not a
				// cWebText comes back as null.
				return (work as cWebText);
			}

			cWebText webtext = new cWebText(m_AssetBundleLoader);

			webtext.Load(url, filename);

			return webtext;
		}

		/// <summary>
		/// Web文書のダウンロードデフォルトURL
		/// </summary>
		/// <param name="filename"></param>
		/// <returns></returns>
		public cWebText LoadWebText(string filename)
		{
			return LoadWebText(cAssetBundle.GetBannerURL(), filename);
		}

		/// <summary>
		/// AssetBundleを読み込む
		/// </summary>
		/// <param name="path">AssetBundle内に存在するファイルパス</param>
		/// <param name="NotAffectedBinder">Binderの影響を受けない</param>
		/// <returns></returns>
		public cAssetBundle Load(string path, bool NotAffectedBinder = false)
		{
			return LoadProcess(path, eLoadType.SingleObject, NotAffectedBinder);
		}

		/// <summary>
		/// AssetBundleを読み込む
		/// </summary>
		/// <param name="path">AssetBundle内に存在するファイルパス</param>
		/// <returns></returns>
		public cAssetBundle LoadDirectory(string path, bool downloadOnly = false, bool background = false)
		{
			return LoadProcess(path, eLoadType.MultiObjectNoLoadAsset, false, downloadOnly, background);
		}

		/// <summary>
		/// Binderを読み込む
		/// </summary>
		/// <param name="dirPath"></param>
		/// <param name="prefabNames"></param>
		/// <returns></returns>
		public cAssetBundleBinder LoadBinder(string dirPath, params string[] prefabNames)
		{
			// A null callback makes MakeBinder fall back to abb.Load(dirPath, prefabNames).
			return MakeBinder(null, dirPath, prefabNames);
		}

		/// <summary>
		/// Binder読み込みInner
		/// </summary>
		/// <param name="prefabNames"></param>
		/// <returns></returns>
		public cAssetBundleBinder MakeBinder(System.Action<cAssetBundleBinder> loadExcecutionCallback, string dirPath, params string[] prefabNames)
		{
			if (loadExcecutionCallback == null)
			{
				loadExcecutionCallback = (abb) => { abb.Load(dirPath, prefabNames); };
			}

			try
			{
				cAssetBundleBinder abb = null;

				// The key for the prefab set is the CSV of the names wrapped in square brackets,
				// so the same names in another order give a different key.
				string determineName = "[" + CSObject.ToStringCsv(prefabNames) + "]";

				cAssetBundleBinder work = m_AssetBundleBinderList.Find(x => CSObject.IsSameDiscrimination(x.DetermineName, dirPath));

				// A binder already exists for this directory. The same prefab set shares it with
				// one more reference; a different set builds a new binder from the existing one.
				if (work != null)
				{
					if (determineName == work.DeterminePrefabName)
					{
						work.AddReference();
						return work;
					}
					else
					{
						abb = new cAssetBundleBinder(determineName, work);
					}
				}
				else
				{
					abb = new cAssetBundleBinder(determineName);
				}

				loadExcecutionCallback(abb);

				return abb;
			}
			catch (System.Exception e)
			{
				// Any exception, including one from the load callback, is logged and null is
				// returned.
				Debug.LogException(e);
			}

			return null;
		}

		/// <summary>
		/// シーンに配置可能なPrefabを読み込む
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		public cAssetBundle LoadGameObject(string path)
		{
			return LoadProcess(path, eLoadType.SingleGameObject);
		}

		/// <summary>
		/// TextAssetを読み込む
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		public cAssetBundle LoadTextAsset(string path)
		{
			return LoadProcess(path, eLoadType.TextAsset);
		}

		/// <summary>
		/// TextAssetをまとめて読み込む
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		public cAssetBundle LoadTextAssetAll(string path)
		{
			return LoadProcess(path, eLoadType.TextAssetAll);
		}

		/// <summary>
		/// パスキャッシュ初期化処理
		/// </summary>
		public void ClearExistsFromPathCache()
		{
			cAssetBundle.ClearPathCache();
		}

		public void InitExistsFromPathCache()
		{
			cAssetBundle.InitPathCache();
		}


		/// <summary>
		/// 不要なDLCを削除する
		/// </summary>
		/// <param name="DlcManifestList"></param>
		public void DeleteNeedlessDLC(List<cDlcManifest> DlcManifestList)
		{
			cAssetBundle.DeleteNeedlessDLC(DlcManifestList);
		}

		/// <summary>
		/// パスキャッシュ発見処理
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		public bool IsExistsLoadAllFromPathCache(string path)
		{
			return IsExistsFromPathCache(path, eLoadType.MultiObjectNoLoadAsset);
		}


		/// <summary>
		/// パスキャッシュ発見処理
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		public bool IsExistsCPKFromPathCache(string path)
		{
			return IsExistsFromPathCache(path, eLoadType.Cpk);
		}

		bool IsExistsFromPathCache(string path, eLoadType type)
		{
			cDlcManifest dlcManifest;
			// Only Cpk and directory lookups are supported; any other type throws
			// NotImplementedException.
			switch (type)
			{
			case eLoadType.Cpk:
				dlcManifest = getDlcManifestFromCpkPath(path);
				break;
			case eLoadType.MultiObjectNoLoadAsset:
				dlcManifest = getDlcManifest(path, eDLCManifestGetMode.DirectoryName);
				break;
			default:
				throw new System.NotImplementedException("type is CPK or Directory");
			}
			// dlcManifest is null when no entry matches or the lists do not exist, and it is
			// passed through as it is.
			return cAssetBundle.ExistsForPathCache(dlcManifest);
		}

		/// <summary>
		/// CPKを読み込む
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		public cAssetBundle LoadCPK(string path)
		{
			return LoadProcess(path, eLoadType.Cpk);
		}

		/// <summary>
		/// 映像
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		public cAssetBundle LoadMovie(string path)
		{
			return LoadProcess(path, eLoadType.Movie);
		}

		/// <summary>
		/// ScriptableObjectを読み込む
		/// </summary>
		/// <param name="path"></param>
		/// <param name="DLCDownloadMode">DLCダウンロードにも対応させる</param>
		/// <returns></returns>
		public cMbResourceAsyncLoader LoadSoAsync(string path, bool DLCDownloadMode = false)
		{
			GameObject work = null;
			cMbResourceAsyncLoader asyncResourceLoader = null;
			cMbResourceChecker checker;

			cSoResource cSoResource;
			// FindSoResource raises the reference count of a loaded resource it finds. A new
			// loader object then wraps it with its own reference, so the caller gets a loader
			// whichever path is taken.
			if ((cSoResource = FindSoResource(path)) != null)
			{
				work = new GameObject("SoResource load : " + path);
				asyncResourceLoader = work.AddComponent<cMbResourceAsyncLoader>();
				asyncResourceLoader.SoResource = cSoResource;
				asyncResourceLoader.AddReference();
				// DetermineName keeps the path without trailing '/' characters: "Data/Items/" is
				// stored as "Data/Items".
				asyncResourceLoader.DetermineName = path.TrimEnd(new char[] { '/' });
				CSTransform.SetParent(work, this.m_AssetBundleLoader.gameObject, true);
				checker = work.AddComponent<cMbResourceChecker>();
				checker.InitializeFromLoader(asyncResourceLoader, "SoResource Referenced");
				return asyncResourceLoader;
			}

			cMbResourceAsyncLoader loader;
			// The loader list is shared with LoadUIAtlasAsync, so any loader with the same name
			// matches, whatever kind of resource it holds.
			if ((loader = m_ResourceLoaderList.Find(x => CSObject.IsSameDiscrimination(x.DetermineName, path))) != null)
			{
				loader.AddReference();
				return loader;
			}

			work = new GameObject("SoResource load : " + path);
			asyncResourceLoader = work.AddComponent<cMbResourceAsyncLoader>();
			asyncResourceLoader.DetermineName = path.TrimEnd(new char[] { '/' });
			// The DLC flag is set before LoadSoResource so that the load sees it.
			asyncResourceLoader.DLCDownloadMode = DLCDownloadMode;
			asyncResourceLoader.AddReference();
			asyncResourceLoader.LoadSoResource(path);
			// New loaders are parented under the persistent loader object and get a
			// cMbResourceChecker tagged with how they were obtained.
			CSTransform.SetParent(work, this.m_AssetBundleLoader.gameObject, true);
			checker = work.AddComponent<cMbResourceChecker>();
			checker.InitializeFromLoader(asyncResourceLoader, "new load");
			return asyncResourceLoader;
		}

		/// <summary>
		/// SoResourceを検索する
		/// </summary>
		/// <param name="path"></param>
		/// <returns>見つかったらインスタンス。見つからなかったらnull</returns>
		public cSoResource FindSoResource(string path)
		{
			cSoResource cSoResource;
			if ((cSoResource = m_SoResourceList.Find(x => CSObject.IsSameDiscrimination(x.DetermineName, path))) != null)
			{
				// A match raises the reference count here, so each caller of this method owns one
				// reference.
				cSoResource.AddReference();
				return cSoResource;
			}

			return null;
		}

		/// <summary>
		/// UIAtlasを読み込む
		/// </summary>
		/// <param name="path"></param>
		/// <param name="DLCDownloadMode">DLCダウンロードにも対応させる</param>
		/// <returns></returns>
		public cMbResourceAsyncLoader LoadUIAtlasAsync(string path, bool DLCDownloadMode = false)
		{
			GameObject work = null;
			cMbResourceAsyncLoader asyncResourceLoader = null;
			cMbResourceChecker checker;

			cUIAtlas cUIAtlas;
			// Same three paths as LoadSoAsync: wrap a loaded atlas, reuse a loader with the same
			// name, or start a new atlas load.
			if ((cUIAtlas = FindAtlas(path)) != null)
			{
				work = new GameObject("UIAtlas load : " + path);
				asyncResourceLoader = work.AddComponent<cMbResourceAsyncLoader>();
				asyncResourceLoader.UIAtlas = cUIAtlas;
				asyncResourceLoader.AddReference();
				asyncResourceLoader.DetermineName = path.TrimEnd(new char[] { '/' });
				CSTransform.SetParent(work, this.m_AssetBundleLoader.gameObject, true);
				checker = work.AddComponent<cMbResourceChecker>();
				checker.InitializeFromLoader(asyncResourceLoader, "UI Atlas Referenced");
				return asyncResourceLoader;
			}

			cMbResourceAsyncLoader loader;
			if ((loader = m_ResourceLoaderList.Find(x => CSObject.IsSameDiscrimination(x.DetermineName, path))) != null)
			{
				loader.AddReference();
				return loader;
			}

			work = new GameObject("UIAtlas load : " + path);
			asyncResourceLoader = work.AddComponent<cMbResourceAsyncLoader>();
			asyncResourceLoader.DetermineName = path.TrimEnd(new char[] { '/' });
			asyncResourceLoader.AddReference();
			asyncResourceLoader.DLCDownloadMode = DLCDownloadMode;
			asyncResourceLoader.LoadUIAtlas(path);
			CSTransform.SetParent(work, this.m_AssetBundleLoader.gameObject, true);
			checker = work.AddComponent<cMbResourceChecker>();
			checker.InitializeFromLoader(asyncResourceLoader, "new load");
			return asyncResourceLoader;
		}

		/// <summary>
		/// Atlasを検索する
		/// </summary>
		/// <param name="path"></param>
		/// <returns>見つかったらインスタンス。見つからなかったらnull</returns>
		public cUIAtlas FindAtlas(string path)
		{
			cUIAtlas cUIAtlas;
			if ((cUIAtlas = m_UIAtlasList.Find(x => CSObject.IsSameDiscrimination(x.DetermineName, path))) != null)
			{
				// A match raises the reference count here, so a caller that only wants to check
				// existence still holds a reference.
				cUIAtlas.AddReference();
				return cUIAtlas;
			}

			return null;
		}

		/// <summary>
		/// AssetPoolの再足しを依頼する
		/// </summary>
		public void flushAssetPool()
		{
			// Passes false to each pool's flush.
			m_AssetPoolList.ForEach(x => x.flush(false));
		}

		/// <summary>
		/// AssetPoolの足りない要素を再足しを依頼する（要素数が+1以上の要素を残している場合でも、規定値までLoadを走らせる版）
		/// </summary>
		public void flushForceAssetPool()
		{
			// Passes true to each pool's flush.
			m_AssetPoolList.ForEach(x => x.flush(true));
		}

		/// <summary>
		/// インスタンス
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="position"></param>
		/// <param name="rotation"></param>
		/// <param name="layer"></param>
		/// <param name="extraName"></param>
		/// <param name="bChangeLocalTransform"></param>
		/// <returns></returns>
		public GameObject InstantiatePrefab(UnityEngine.Object obj, Vector3 position, Quaternion rotation, eLayer layer = eLayer.Action3D, string extraName = "", bool bChangeLocalTransform = false)
		{
			try
			{
				// 指定レイヤーを設定する
				if ((obj as GameObject).layer != (int)layer)
				{
					Debug.LogInfo(eTTY.Resource, "other UI/Actor change layer : obj layer = "+ (obj as GameObject).layer+ ", setting layer = "+ (int)layer+ ", name="+obj.name);

					CSTransform.ChangeLayerWithChildren(obj as GameObject, layer);
				}

				Object work = Object.Instantiate(obj);

				// An empty extraName keeps the source name, which drops the "(Clone)" suffix that
				// Object.Instantiate adds.
				if (extraName == string.Empty)
				{
					work.name = obj.name;
				}
				else
				{
					work.name = extraName;
				}

				GameObject add = (work as GameObject);
				GameObject parent = cUtility.GetRoot(layer, true);

				// bChangeLocalTransform chooses SetParent with true; otherwise the local transform
				// is kept and the layer is changed only if the source layer still differs.
				if (bChangeLocalTransform)
				{
					CSTransform.SetParent(add, parent, true);
				}
				else
				{
					bool bChangeLayer = !((obj as GameObject).layer == (int)layer);

					CSTransform.SetParentNoChangeLocalTransform(add, parent, bChangeLayer);
				}

				// World position and rotation are set after parenting, so the parenting call
				// cannot change them.
				add.transform.position = position;
				add.transform.rotation = rotation;

				return add;
			}
			catch (System.Exception e)
			{
				// Any exception is logged and null is returned. This includes obj not being a
				// GameObject, where the 'as' cast gives null.
				Debug.LogException(e);
			}

			return null;
		}

		/// <summary>
		/// インスタンスしてコントローラーをアタッチ
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="pController"></param>
		/// <param name="layer"></param>
		/// <param name="extraName"></param>
		/// <returns></returns>
		public GameObject InstantiatePrefabUI(Object obj, aPrefabController pController, eLayer layer = eLayer.UI, string extraName = "")
		{
			// A null obj throws before the try block, and so do errors from the layer change; only
			// errors while cloning and binding are caught.
			if (obj == null) throw new UnityException("obj is not found!", new System.NullReferenceException());

			// 指定レイヤーを設定する
			if ((obj as GameObject).layer != (int)layer)
			{
				Debug.LogInfo(eTTY.Resource, "UI change layer : obj layer = "+ (obj as GameObject).layer+ ", setting layer = "+(int)layer+", name="+obj.name);

				CSTransform.ChangeLayerWithChildren(obj as GameObject, layer);
			}

			try
			{
				Object work = Object.Instantiate(obj);

				if (extraName == string.Empty)
				{
					work.name = obj.name;
				}
				else
				{
					work.name = extraName;
				}

				GameObject add = (work as GameObject);
				GameObject parent = cUtility.GetRoot(layer, true);
				bool bChangeLayer = !((obj as GameObject).layer == (int)layer);

				CSTransform.SetParentNoChangeLocalTransform(add, parent, bChangeLayer);

				// The controller is bound to the clone, then Awake and SetAwakeEnd are called in
				// that order.
				if (pController != null)
				{
					pController.SetObject(work);
					pController.Awake();
					pController.SetAwakeEnd();
				}

				return add;
			}
			catch (System.Exception e)
			{
				Debug.LogException(e);
			}

			return null;
		}

		/// <summary>
		/// 新しいオブジェクトを作らずに、コントローラーをアタッチ
		/// </summary>
		/// <param name="prefab"></param>
		/// <param name="pController"></param>
		/// <param name="layer"></param>
		/// <returns></returns>
		public GameObject AttachPrefabUI(GameObject prefab, aPrefabController pController, eLayer layer = eLayer.UI)
		{
			// No object is created. Without a controller, the prefab is returned unchanged.
			if (pController != null)
			{
				pController.SetObject(prefab);
				pController.Awake();
				pController.SetAwakeEnd();
			}

			return prefab;
		}

		/// <summary>
		/// 新しいオブジェクトを作らずに、コントローラーをアタッチ
		/// </summary>
		/// <param name="path"></param>
		/// <param name="pController"></param>
		/// <param name="layer"></param>
		/// <returns></returns>
		public GameObject AttachPrefabUI(string path, aPrefabController pController, eLayer layer = eLayer.UI)
		{
			// The object is looked up under the layer root by path and may be null, which is
			// passed on to the other overload.
			GameObject prefab = cUtility.FindGameObject(layer, path);

			return AttachPrefabUI(prefab, pController, layer);
		}

		/// <summary>
		/// MBのシーン用アクターコンポーネントを生成する
		/// </summary>
		/// <param name="model"></param>
		/// <param name="actor_scene"></param>
		/// <param name="anicon"></param>
		/// <param name="actorControllerClassName"></param>
		/// <param name="scene"></param>
		public aMbActorController InstantiatePrefabActor(Object model, eActorScene actor_scene, Object anicon, string actorControllerClassName, aSceneController scene, eLayer layer = eLayer.Action3D, string extraName = "", float scale = 1f)
		{
			cAssetPoolItem api = null;

			// 指定レイヤーを設定する
			if ((model as GameObject).layer != (int)layer)
			{
				Debug.LogInfo(eTTY.Resource, "Actor change layer : obj layer = "+ (model as GameObject).layer+ ", setting layer = "+(int)layer+", name="+model.name);

				CSTransform.ChangeLayerWithChildren(model as GameObject, layer);
			}

			GameObject modelGameObject = model as GameObject;

			// スケール変更
			Vector3 scaleBak = modelGameObject.transform.localScale;
			modelGameObject.transform.localScale = new Vector3(scale, scale, scale);

			// The checker measures memory around Instantiate and is handed to a controller added
			// below.
			cMemoryUsedChecker memChecker = new cMemoryUsedChecker();
			Object work = Object.Instantiate(modelGameObject);

			memChecker.check(modelGameObject.name + "(instance)", true);

			// スケールを戻す
			modelGameObject.transform.localScale = scaleBak;

			if (extraName == string.Empty)
			{
				work.name = model.name;
			}
			else
			{
				work.name = extraName;
			}
			
			GameObject add = (work as GameObject);
			GameObject parent = cUtility.GetRoot(layer, true);

			// LocalTransformを変えずに親子付けをおこなう
			bool bChangeLayer = !((model as GameObject).layer == (int)layer);

			CSTransform.SetParentNoChangeLocalTransform(add, parent, bChangeLayer);

			cMbActorSettings mbActorSettings = add.GetComponent<cMbActorSettings>();

			// シーンごとのアニメーションリストを使用する場合と制限をかけられないモデルは
			// RuntimeAnimatorController型で指定する
			RuntimeAnimatorController settingsAnimatorController = null;

			if (mbActorSettings != null)
			{
				// The scene picks the controller from cMbActorSettings. Home falls back to the
				// battle AniCon when it has no Home controller. If no settings controller is
				// found, the anicon argument is used.
				switch (actor_scene)
				{
				case eActorScene.Battle: settingsAnimatorController = mbActorSettings.AniCon; break;
				case eActorScene.Field: settingsAnimatorController = mbActorSettings.AniConField; break;
				case eActorScene.Home:
					settingsAnimatorController = mbActorSettings.AniConHome;
					// ホーム用が無ければバトル用を使う
					if (settingsAnimatorController == null) settingsAnimatorController = mbActorSettings.AniCon;
					break;
				}
			}

			RuntimeAnimatorController runtimeAnimatorController = null;

			if (settingsAnimatorController != null)
			{
				runtimeAnimatorController = settingsAnimatorController;
			}
			else
			{
				runtimeAnimatorController = (anicon as RuntimeAnimatorController);
			}

			settingsAnimatorController = null;

			Animator anim = null;

			// 呼び出しはObjectにアタッチされてから
			anim = add.GetComponent<Animator>();

			// 最低限必要
			if (anim == null)
			{
				Debug.LogException(new UnityException("Animator Component not found! : " + model.name));
				Object.Destroy(work);

				return null;
			}

			anim.runtimeAnimatorController = runtimeAnimatorController;

			// The controller is looked up by class name. If it is missing, the type "Samurai.App."
			// plus the name is resolved and added. Only in that case does the memory checker get
			// registered.
			aMbActorController actor = add.GetComponent(actorControllerClassName) as aMbActorController;

			if (actor == null)
			{
				System.Type t = System.Type.GetType("Samurai.App."+actorControllerClassName);

				actor = add.AddComponent(t) as aMbActorController;
				actor.registMemChecker(memChecker);

				if (runtimeAnimatorController != null)
				{
					actor.registAniConPoolItem(api);
				}
			}

			actor.Object = add;
			actor.ParentScene = scene;
			actor.Anim = anim;

			// シーンごとのアプリ共通設定はデプロイしたくない
			mbActorSettings = actor.GetComponent<cMbActorSettings>();

			// AniCon and AniConField are cleared on the clone's settings; AniConHome is left in
			// place.
			if (mbActorSettings != null)
			{
				mbActorSettings.AniCon = null;
				mbActorSettings.AniConField = null;
			}

			aMbActorControllerCommonBattle actorCommonBattle = (actor as aMbActorControllerCommonBattle);

			if (actorCommonBattle != null)
			{
				// 不可視を解除しないと見えない
				actorCommonBattle.OnDemoHideHiddenItemAll();
			}

			// 外見つかさどりコンポーネントのアタッチ
			actor.AttachAppearanceComponent();

			return actor;
		}

		/// <summary>
		/// パーティクルパス補正, SlashTrailDataPath補正
		/// </summary>
		/// <param name="particle"></param>
		/// <param name="position"></param>
		/// <param name="rotation"></param>
		/// <param name="layer"></param>
		/// <param name="extraName"></param>
		/// <returns></returns>
		public cMbParticleController InstantiateParticle(Object particle, Vector3 position, Quaternion rotation, eLayer layer = eLayer.Action3D, string extraName = "", bool bChangeLocalTransform = false)
		{
			// The source's component is read before cloning, so the clone can be reattached from
			// it.
			cMbParticleController originMbParticleController = (particle as GameObject).GetComponent<cMbParticleController>();

			GameObject instanceGameObject = InstantiatePrefab(particle, position, rotation, layer, extraName, bChangeLocalTransform);
			cMbParticleController instanceMbParticleController = instanceGameObject.GetComponent<cMbParticleController>();

			instanceMbParticleController.ReattachFromBaseComponent(originMbParticleController);

			return instanceMbParticleController;
		}

		/// <summary>
		/// MBのシーン用フィールドコンポーネントを生成する
		/// </summary>
		/// <param name="field"></param>
		public cMbFieldSettings InstantiateField(Object field, Vector3 position, Quaternion rotation, eLayer layer = eLayer.Action3D, string extraName = "")
		{
			GameObject add = InstantiatePrefab(field, position, rotation, layer, extraName);

			// GetComponent gives null if the field prefab has no cMbFieldSettings.
			return add.GetComponent<cMbFieldSettings>();
		}

		/// <summary>
		/// MBのシーン用戦闘ポイントコンポーネントを生成する
		/// </summary>
		/// <param name="battlePoint"></param>
		public cMbBattlePoint InstantiateBattlePoint(Object battlePoint, Vector3 position, Quaternion rotation, eLayer layer = eLayer.Action3D, string extraName = "")
		{
			GameObject add = InstantiatePrefab(battlePoint, position, rotation, layer, extraName);

			return add.GetComponent<cMbBattlePoint>();
		}

		/// <summary>
		/// MBのシーン用バトルデモコンポーネントを生成する
		/// </summary>
		/// <param name="battleDemo"></param>
		public cMbBattleDemoCameraEventListener InstantiateBattleDemo(Object battleDemo, eLayer layer = eLayer.Action3D, string extraName = "")
		{
			// パスを取得する
			cMbBattleDemoCameraEventListener battleDemoOrigin = (battleDemo as GameObject).GetComponent<cMbBattleDemoCameraEventListener>();

			// 作成
			GameObject work = InstantiatePrefab(battleDemo, Vector3.zero, Quaternion.identity, layer, extraName);

			// 再セット
			cMbBattleDemoCameraEventListener battleDemoInstanciate = work.GetComponent<cMbBattleDemoCameraEventListener>();

			// The clone is reattached from the component on the source prefab.
			battleDemoInstanciate.ReattachFromBaseComponent(battleDemoOrigin);

			// 再生成対策
			aMbDemo.currentDemo = battleDemoInstanciate;

			// The new demo is stored in the static aMbDemo.currentDemo and returned through it.
			return aMbDemo.currentDemo as cMbBattleDemoCameraEventListener;
		}

		/// <summary>
		/// MBのシーン用デモモデルを生成する
		/// </summary>
		/// <param name="obj"></param>
		public GameObject InstantiateDemo(Object obj, string extraName = "")
		{
			// Unlike the other Instantiate methods, this one neither changes the layer nor parents
			// the clone, so it stays at the scene root.
			Object work = Object.Instantiate(obj);

			if (extraName == string.Empty)
			{
				work.name = obj.name;
			}
			else
			{
				work.name = extraName;
			}

			GameObject add = (work as GameObject);

			return add;
		}

#endregion

		#region キャッシュクリーン

		public static void CleanCache()
		{
			try
			{
				// Deletes only files directly in the cache folder, not subfolders. Any exception
				// is swallowed, and it stops the remaining deletions.
				foreach (string path in Directory.GetFiles(cAssetBundle.GetCachePath()))
				{
					cAssetBundle.DeleteFile(path);
				}
			}
			catch
			{
			}
		}

		public static void CleanUnityCache()
		{
			try
			{
				// Clears Unity's own asset bundle cache; errors are swallowed.
				Caching.CleanCache();
			}
			catch
			{
			}
		}

		public static void CleanDocuments()
		{
			try
			{
				// Same top-level file deletion as CleanCache, applied to the documents folder.
				foreach (string path in Directory.GetFiles(cAssetBundle.GetDocumentsPath()))
				{
					cAssetBundle.DeleteFile(path);
				}
			}
			catch
			{
			}
		}
#endregion


#region InnerClass : アプリケーション独自処理
		/// <summary>
		/// アクターを配置するシーンの種類
		/// </summary>
		public enum eActorScene
		{
			/// <summary>
			/// These values are the switch keys in InstantiatePrefabActor and hasAniConInActor.
			/// </summary>
			Battle = 0,
			Field = 1,
			Home = 2,
		}

		/// <summary>
		/// モデルがシーン用のアニメーターコントローラーを持っているか
		/// </summary>
		public bool hasAniConInActor(Object model, eActorScene actor_scene)
		{
			GameObject modelGameObject = (model as GameObject);
			cMbActorSettings mbActorSettings = modelGameObject.GetComponent<cMbActorSettings>();

			// シーンごとのアニメーションリストを使用する場合と制限をかけられないモデルは
			// RuntimeAnimatorController型で指定する
			RuntimeAnimatorController settingsAnimatorController = null;

			// Unlike InstantiatePrefabActor, Home does not fall back to AniCon here. A model with
			// only AniCon gives false for Home, and so does a model without cMbActorSettings.
			if (mbActorSettings != null)
			{
				switch (actor_scene)
				{
				case eActorScene.Battle: settingsAnimatorController = mbActorSettings.AniCon; break;
				case eActorScene.Field: settingsAnimatorController = mbActorSettings.AniConField; break;
				case eActorScene.Home: settingsAnimatorController = mbActorSettings.AniConHome; break;
				}
			}

			return settingsAnimatorController != null;
		}
#endregion
	}
}
