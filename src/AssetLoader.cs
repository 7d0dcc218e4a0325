/*
 * Loaders here each stand for one asset-bundle path and are reference counted from construction.
 * Each subclass constructor works out the bundle file path, the bundle name, the matching DLC
 * manifest and the kind of data the load yields. The download side of the program can then ask for
 * `abname`, the CDN URL and the cleanup of old files through `checkAndCleanupDlcAndFixedUrl`.
 * Subclasses override the coroutines to read assets either from a downloaded bundle held by a
 * `cWWW` or from `Resources`. Loaders derived from `aAssetLoaderTypeAssetLoadEnabled` register
 * what they load in their own `cAssetPool`, and can mirror each entry into a binder pool. Several
 * of the bundle coroutines hold the `AssetBundleRequest` critical section while they issue
 * requests.
 */
using UnityEngine;
using Samurai.App;
using Samurai.SDebug;
using Samurai.Network;
using System;
using System.Collections;
using System.IO;
using System.Collections.Generic;

namespace Samurai
{
	/// <summary>
	/// リソースローダー
	/// </summary>
	public abstract class aAssetLoader : aReferenceObject
	{
		/// <summary>
		/// asset bundle.
		/// </summary>
		protected cAssetBundle m_assetBundle;
		/// <summary>
		/// パス.
		/// </summary>
		protected string m_path;
		/// <summary>
		/// ローダーの種類（assetをコピーするか否か).
		/// </summary>
		protected eLoadType m_type;
		/// <summary>
		/// この読み込みで得られるデータの種類.
		/// </summary>
		protected eLoadDataType m_dataType;
		/// <summary>
		/// テキストアセット配列.
		/// </summary>
		protected TextAsset[] m_textAssets = null;
		/// <summary>
		/// 文字列型.
		/// </summary>
		protected string m_text = null;
		/// <summary>
		/// マニフェスト.
		/// </summary>
		protected AssetBundleManifest m_manifest = null;
		/// <summary>
		/// asset bundleファイルへのパス.
		/// </summary>
		protected string m_assetbundle_path = string.Empty;
		/// <summary>
		/// ファイル名（本体は含んでいない)
		/// </summary>
		protected string m_filename = string.Empty;
		/// <summary>
		/// asset bundle名.
		/// </summary>
		protected string m_abname = string.Empty;
		/// <summary>
		/// dlcマニフェスト.
		/// </summary>
		protected cDlcManifest m_DLCManifest = null;
		/// <summary>
		/// 共通要素判定.
		/// </summary>
		protected bool m_isCommon = false;
		/// <summary>
		/// システムデータの種類.
		/// </summary>
		protected eSystemDataType m_systemDataType = eSystemDataType.None;
		/// <summary>
		/// Only the `aAssetLoaderTypeAssetLoadEnabled` constructor sets this to true, so it marks
		/// loaders that register assets in a pool.
		/// </summary>
		protected bool m_addLoadEnabled = false;

		/// <summary>
		/// Filled on first use by the `mng` getter, so subclass constructors can look up DLC
		/// manifests without fetching the manager themselves.
		/// </summary>
		private cResourceManager m_mng = null;

		/// <summary>
		/// The new loader starts with one reference taken here, so whoever creates it owns a
		/// reference that must be given back through `Release`.
		/// </summary>
		public aAssetLoader(cAssetBundle assetBundle, string path, eLoadType type)
		{
			m_assetBundle = assetBundle;
			m_type = type;
			// Only trailing slashes are removed: "a/b//" becomes "a/b", while a leading slash is
			// kept.
			m_path = path.TrimEnd('/');
			
			// 参照カウントを増やしておく
			this.AddReference();
		}

		/// <summary>
		/// 読み込みパスを得る.
		/// </summary>
		public string path
		{
			get { return m_path; }
		}

		/// <summary>
		/// データの種類を得る.
		/// </summary>
		public eLoadDataType dataType
		{
			get { return m_dataType; }
		}

		/// <summary>
		/// ローダーの種類を得る.
		/// </summary>
		public eLoadType type
		{
			get { return m_type; }
		}

		/// <summary>
		/// テキストアセットを得る.
		/// </summary>
		public TextAsset[] textAssets
		{
			get { return m_textAssets; }
		}

		/// <summary>
		/// 文字列を得る.
		/// </summary>
		public string text
		{
			get { return m_text; }
		}

		/// <summary>
		/// マニフェストを得る.
		/// </summary>
		public AssetBundleManifest manifest
		{
			get { return m_manifest; }
		}

		/// <summary>
		/// asset bundleファイルへのパス.
		/// </summary>
		public string assetbundle_path
		{
			get{ return m_assetbundle_path; }
		}

		/// <summary>
		/// ファイル名.
		/// </summary>
		public string filename
		{
			get{ return m_filename; }
		}

		/// <summary>
		/// asset bundle名.
		/// </summary>
		public string abname
		{
			// When a DLC manifest was found, its file name wins over `m_abname`, so the hash
			// suffix that subclass constructors append to `m_abname` is not what callers see here.
			get
			{
				if( m_DLCManifest != null )
				{
					return m_DLCManifest.fileName;
				}
				else
				{
					return m_abname;
				}
			}
		}

		/// <summary>
		/// Same choice as `abname`, but with the manifest's name that carries the Unity hash.
		/// </summary>
		public string unityAbName
		{
			get
			{
				if (m_DLCManifest != null)
				{
					return m_DLCManifest.fileNameWithUnityHash;
				}
				else
				{
					return m_abname;
				}
			}
		}

		public string basename
		{
			get
			{
				// Gives the manifest's plain name when one exists, otherwise the bundle name.
				return (m_DLCManifest != null) ? m_DLCManifest.name : m_abname;
			}
		}

		/// <summary>
		/// manifest.
		/// </summary>
		public cDlcManifest DLCManifest
		{
			get { return m_DLCManifest; }
		}

		/// <summary>
		/// 共通要素判定.
		/// </summary>
		public bool isCommon
		{
			get { return m_isCommon; }
		}

		public eSystemDataType systemDataType
		{
			get { return m_systemDataType; }
		}

		public bool isAddLoadEnabled
		{
			get { return m_addLoadEnabled; }
		}

		public virtual cAssetPool assetPool
		{
			// Only `aAssetLoaderTypeAssetLoadEnabled` overrides this, so reading it on any other
			// loader throws.
			get { throw new NotImplementedException("not implemented asset pool items."); }
		}

		public virtual cAssetPool binderAssetPool
		{
			set { throw new NotImplementedException("not implemented asset pool items."); }
		}

		protected cResourceManager mng
		{
			get
			{
				if (m_mng == null)
				{
					m_mng = cResourceManager.GetInstance();
				}
				return m_mng;
			}
		}
		
		/// <summary>
		/// The `extension` argument is ignored, because `Resources.Load` takes paths without
		/// extensions. It returns null when nothing is found at the path.
		/// </summary>
		public static T ResourcesLoad<T>(string path, string extension = "") where T : UnityEngine.Object
		{
			return Resources.Load<T>(path);
		}

		public static T[] ResourcesLoadAll<T>(string path, string extension = "") where T : UnityEngine.Object
		{
			return Resources.LoadAll<T>(path);
		}

		/// <summary>
		/// 非同期読み込み（複数).
		/// </summary>
		/// <param name="www"></param>
		/// <param name="filename">ファイル名.</param>
		/// <returns></returns>
		public virtual IEnumerator LoadAssetsAsync(cWWW www, params string[] filename )
		{
			// The base coroutines end at once without loading anything. Subclasses override the
			// variants they support.
			yield break;
		}

		public virtual IEnumerator LoadAssetsFromResource(params string[] filename)
		{
			yield break;
		}

		/// <summary>
		/// 非同期読み込み.
		/// </summary>
		/// <param name="www"></param>
		/// <returns></returns>
		public virtual IEnumerator LoadAssetAsync(cWWW www)
		{
			yield break;
		}

		public virtual void LoadAssetFromResource()
		{
			
		}

		/// <summary>
		/// Returns true as soon as one of the paths exists on disk. An empty array gives false.
		/// </summary>
		private static bool ExistsDownloadData(string[] checkUrls)
		{
			foreach (var checkUrl in checkUrls)
			{
				if (File.Exists(checkUrl) == true) return true;
			}
			return false;
		}

		/// <summary>
		/// Compares with `CSObject.IsSameDiscrimination` rather than `==`, so whatever matching
		/// rule that method applies decides which files count as kept.
		/// </summary>
		private static bool CheckDownloadData(string filename, string[] checkUrls)
		{
			foreach (var checkUrl in checkUrls)
			{
				if (CSObject.IsSameDiscrimination(filename, checkUrl) == true) return true;
			}
			return false;
		}

		/// <summary>
		/// A reusable buffer held per instance; it is cleared at the start of each call.
		/// </summary>
		private List<string> m_checkAndCleanupDlcAndFixedUrl_checkUrlList = new List<string>();

		/// <summary>
		/// Returns true when no local copy of the bundle exists, and then passes the CDN URL to
		/// `urlCallback`. Returns false when a copy exists. In both cases, files named by the
		/// remove list are deleted only while no ".download" file shows a download in progress.
		/// When a copy exists, the matching copy itself is spared. `DLCManifest` is dereferenced
		/// unconditionally, so this needs a loader that found a manifest.
		/// </summary>
		public bool checkAndCleanupDlcAndFixedUrl(string url, Action<string> urlCallback = null)
		{
			var checkUrlList = m_checkAndCleanupDlcAndFixedUrl_checkUrlList;
			checkUrlList.Clear();

			checkUrlList.Add(url);
			// Movie files may sit on disk with an extension, so for "x" both "x" and "x.mp4" count
			// as a local copy.
			if (this.type == eLoadType.Movie)
			{
				checkUrlList.Add(url + ".mp4");
			}

			var checkUrls = checkUrlList.ToArray();
			// This path marks a download of `abname` that is still in progress; while it exists,
			// both branches skip deletion.
			var checkDownloadingUrls = new string[] { cAssetBundle.GetDownloadDataPath(this.abname, ".download") };

			var removeUrls = cAssetBundleConstants.GetRemoveUrls(this.DLCManifest.name);

			/**
			 * .downloadファイルが存在しない　かつ　全域にてチェック
			 * */
			if (ExistsDownloadData(checkUrls) == false)
			{
				if (ExistsDownloadData(checkDownloadingUrls) == false)
				{
					foreach (var removeUrl in removeUrls)
					{
						// Each remove entry is split into a directory and a file name, and the
						// file name is used as the `Directory.GetFiles` search pattern, so
						// wildcards in it match several files.
						var dirPath = Path.GetDirectoryName(removeUrl);
						var fileName = Path.GetFileName(removeUrl);

						// `Directory.GetFiles` throws if the directory does not exist, and that
						// exception leaves this method.
						var files = Directory.GetFiles(dirPath, fileName);
						foreach (var file in files)
						{
							cAssetBundle.DeleteFile(file);
						}
					}
				}

				if (urlCallback != null)
				{
					// Common bundles and DLC-versioned ones get different CDN bases; the bundle
					// name is appended directly, with no separator added.
					urlCallback.Invoke(cAssetBundle.GetCdnURL(this.isCommon, this.DLCManifest.DlcVersion) + this.abname);
				}

				return true;
			}
			else
			{
				/**
				 * .downloadファイルが存在しない　かつ　ないゲージ分のみ
				 * */
				if (ExistsDownloadData(checkDownloadingUrls) == false)
				{
					foreach (var removeUrl in removeUrls)
					{
						var dirPath = Path.GetDirectoryName(removeUrl);
						var fileName = Path.GetFileName(removeUrl);

						var files = Directory.GetFiles(dirPath, fileName);
						foreach (var file in files)
						{
							// The file that matches a candidate URL is the local copy just found,
							// so it is kept and only the other matches are deleted.
							if (CheckDownloadData(file, checkUrls) == true)
							{
								continue;
							}
							cAssetBundle.DeleteFile(file);
						}
					}
				}
			}

			return false;
		}
	}

	/// <summary>
	/// assetの登録を行うアセットローダー
	/// </summary>
	public class aAssetLoaderTypeAssetLoadEnabled : aAssetLoader
	{
		/// <summary>
		/// The loader's own pool, created in the constructor and released once this loader's
		/// reference count drops to zero.
		/// </summary>
		private cAssetPool m_assetPool = null;

		/// <summary>
		/// An optional second pool that receives every item registered after it is set; it holds a
		/// reference taken by the setter.
		/// </summary>
		private cAssetPool m_binderAssetPool = null;

		public aAssetLoaderTypeAssetLoadEnabled(cAssetBundle assetBundle, string path, eLoadType type)
			: base(assetBundle, path, type)
		{
			m_addLoadEnabled = true;

			m_assetPool = new cAssetPool();
			m_binderAssetPool = null;
		}

		public override string DetermineName
		{
			get { return base.DetermineName; }
			set
			{
				// The pool shares the loader's name, so `GetAssetPool` builds its lookup key from
				// the same prefix that the loader uses.
				var name = value;
				m_assetPool.DetermineName = name;
				base.DetermineName = name;
			}
		}

		public override cAssetPool assetPool
		{
			get { return m_assetPool; }
		}

		public override cAssetPool binderAssetPool
		{
			set
			{
				// Swapping binders: the old binder's reference is dropped first so it is never
				// leaked. The own pool gets AddReference followed by Release, which leaves its
				// count unchanged.
				if (m_binderAssetPool != null)
				{
					m_binderAssetPool.Release();
					m_binderAssetPool = null;
				}
				m_assetPool.AddReference();
				m_assetPool.Release();

				// Items already in the own pool are not copied into the new binder; only later
				// `RegistAssetPool` calls add to it. A null value just detaches the binder.
				m_binderAssetPool = value;
				if (m_binderAssetPool != null)
				{
					m_binderAssetPool.AddReference();
				}
			}
		}

		protected cAssetPoolItem GetAssetPool(string name)
		{
			// The key is the pool name combined with the asset name. The lookup returns null when
			// no item matches, and callers treat that as "not cached".
			var path = CSObject.CombineToDiscrimination(m_assetPool.DetermineName, name);
			return m_assetPool.Find(x =>
			{
				return CSObject.IsSameDiscrimination(x.DetermineName, path);
			});
		}

		/// <summary>
		/// Wraps the object in a pool item, adds it under `name` to the own pool and to the binder
		/// if one is set, and returns the item. On any failure it logs, records a footprint and
		/// returns null instead of throwing.
		/// </summary>
		public cAssetPoolItem RegistAssetPool(UnityEngine.Object obj, string name, cMemoryUsedChecker checker)
		{
			try
			{
				// `obj` is a `UnityEngine.Object`, so `==` uses Unity's overload and a destroyed
				// object also counts as null. Throwing here sends null through the same logging
				// path as other failures.
				if (obj == null) throw new System.NullReferenceException(" RegistAssetPool(obj=null)... name=" + name);

				var item = new cAssetPoolItem(obj, checker);
				m_assetPool.AddItem(item, name);

				if (m_binderAssetPool != null)
				{
					m_binderAssetPool.AddItem(item, name);
				}

				return item;
			}
			catch (Exception e)
			{
				Debug.LogError("assetpool=" + this.DetermineName + ", assetname=" + name + ", " + e.Message + ", " + e.Source + ", " + e.StackTrace);
				cGameManager.SetSmartBeatExtraFootprint("RegistAssetPool exception:" + e.Message, "_ab", false);
			}
			return null;
		}

		/// <summary>
		/// 非同期のアセット読み込みが完了するまで待つ.
		/// </summary>
		/// <param name="request"></param>
		/// <returns></returns>
		public IEnumerator wait(AssetBundleRequest request)
		{
			// Yields one frame per pass; `LoadAssetsAsync` steps this by hand with `MoveNext`
			// instead of starting it as a Unity coroutine.
			while (!request.isDone)
			{
				yield return null;
			}
		}

		/// <summary>
		/// 非同期読み込み（複数).
		/// </summary>
		/// <param name="www"></param>
		/// <param name="filenames">ファイル名.</param>
		/// <returns></returns>
		public override IEnumerator LoadAssetsAsync(cWWW www, params string[] filenames)
		{
			// アセット読み込みルーチンはクリティカルセクションを設定します.
			yield return cCriticalSectionManager.Lock<eCriticalSection>(eCriticalSection.AssetBundleRequest
				, true, "aAssetLoaderTypeAssetLoadEnabled.LoadAssetsAsync() ..." + CSObject.ToStringArray(filenames));

			// A single checker covers every batch, and it is checked once at the end against all
			// names.
			cMemoryUsedChecker checker = new cMemoryUsedChecker();

			// Names are handled in batches of up to 10 entries: 23 names give batches 0–9, 10–19
			// and 20–22. Skipped, duplicate and cached names still count toward the 10, so a batch
			// may issue fewer requests.
			var remain = filenames.Length;
			var cursor = 0;

			while (cursor < remain)
			{
				var subcnt = 0;
				var subtasks = new List<IEnumerator>();
				subtasks.Clear();

				var requests = new Dictionary<string, AssetBundleRequest>();
				requests.Clear();

				while (cursor < remain)
				{
					var filename = filenames[cursor];
					// A duplicate name is ignored only within the same batch, because `requests`
					// is recreated for each batch.
					if (string.IsNullOrEmpty(filename) == false
						&& filename != string.Empty
						&& requests.ContainsKey(filename) == false
						)
					{
						// キャッシュを確認する
						var item = this.GetAssetPool(filename);

						// キャッシュされていない場合、アセット読み込みを登録します.
						if (item == null)
						{
							// If opening the request throws (for example, when the bundle is
							// unavailable), the name is logged and skipped, and the rest of the
							// batch carries on.
							try
							{
								// アセットを開く（コルーチンで実行されます.
								var request = www.AssetBundle.LoadAssetAsync(filename);

								// コルーチンはディクショナリーにアセットの読み込みリクエストを登録します.
								requests.Add(filename, request);
								subtasks.Add(this.wait(request));
							}

							catch (System.Exception e)
							{
								UnityEngine.Debug.LogError(e.Message + " : filename = " + filename);
								cGameManager.SetSmartBeatExtraFootprint("LoadAssetsAsync exception:" + e.Message, "_ab", false);

							}
						}
					}

					cursor++;
					subcnt++;
					if (subcnt >= 10) break; // 数多くのコルーチン同時実行は避ける
				}

				// コルーチン同時処理
				while (subtasks.Count > 0)
				{
					// Each pending wait is stepped once per pass and finished ones are removed.
					// After a removal, the entry that shifts into its slot is stepped on the next
					// pass, one frame later.
					var index = 0;
					while (index < subtasks.Count)
					{
						var sub = subtasks[index];
						if (sub.MoveNext() == false)
						{
							subtasks.RemoveAt(index);
						}

						index++;
					}

					// 未処理のコルーチンが残っている場合、待ち状態へ.
					yield return null;
				}

				// 登録依頼を行います.
				foreach (var filename in requests.Keys)
				{
					// Registration happens only after the whole batch is done. A request whose
					// asset is missing yields null, which `RegistAssetPool` logs and skips.
					var request = requests[filename];
					this.RegistAssetPool(request.asset, filename, checker);
				}
			}

			// The unlock that follows runs only if the enumerator is driven to its end.
			checker.check(www.baseName, filenames, true);

			// アセット読み込みルーチンはクリティカルセクションを解除します.
			cCriticalSectionManager.Unlock<eCriticalSection>(eCriticalSection.AssetBundleRequest);
		}

		/// <summary>
		/// 非同期読み込み（複数).
		/// </summary>
		/// <param name="filenames">ファイル名.</param>
		/// <returns></returns>
		public override IEnumerator LoadAssetsFromResource(params string[] filenames)
		{
			// Loads one resource per frame and registers it under the bare file name, without
			// taking any lock.
			cMemoryUsedChecker checker = new cMemoryUsedChecker();
			foreach (var filename in filenames)
			{
				if (string.IsNullOrEmpty(filename) == true
					|| filename == string.Empty
					)
				{
					continue;
				}

				var path = string.Empty;
				// For multi-object loads the path itself is the folder; otherwise its parent is
				// used. "ui/icons/a" with "b" loads "ui/icons/b".
				if (this.type == eLoadType.MultiObjectNoLoadAsset) path = m_path.Trim('/');
				else path = Path.GetDirectoryName(m_path).Trim('/');

				var ret = ResourcesLoad<UnityEngine.Object>(path + "/" + filename);

				// A resource that is not found comes back null and is logged by `RegistAssetPool`.
				this.RegistAssetPool(ret, filename, checker);

				yield return null;
			}

			checker.check(string.Empty, filenames, true);
		}

		/// <summary>
		/// 参照カウントを減らして、０になったら削除を行う.
		/// </summary>
		/// <returns></returns>
		public override int Release()
		{
			// The binder is detached on every `Release` call, not only the last one: each own item
			// is removed from it and its reference is dropped.
			if (m_binderAssetPool != null)
			{
				foreach (var item in m_assetPool)
				{
					m_binderAssetPool.RemoveItem(item);
				}
				m_binderAssetPool.Release();
				m_binderAssetPool = null;
			}

			// もう私のプールが不要なら破棄.
			var count = base.Release();
			// The own pool is released only when this loader's count reaches zero; after that
			// `assetPool` returns null.
			if (count <= 0)
			{
				m_assetPool.Release();
				m_assetPool = null;
			}

			return count;
		}
	}

	/// <summary>
	/// CPK読み込み.
	/// </summary>
	public class cAssetLoaderTypeCpk : aAssetLoader
	{
		public cAssetLoaderTypeCpk(cAssetBundle assetBundle, string path, eLoadType type)
			: base(assetBundle, path, type)
		{
			m_assetbundle_path = path;
			// The bundle name is derived from the path without its slashes. If the manager has a
			// DLC manifest for it, "_" plus the manifest hash is appended, so "voice" with hash
			// "h1" becomes "voice_h1".
			m_abname = cAssetBundle.GetCpkFileNameWithExecution(m_assetbundle_path.Trim('/'));
			// The manager is reached through `mng` during construction, so `cResourceManager` must
			// already be available when a loader is created.
			m_DLCManifest = mng.getDlcManifest(m_abname, eDLCManifestGetMode.AssetBundleName);
			if (m_DLCManifest != null)
			{
				m_abname += "_" + m_DLCManifest.hash;
			}
			m_dataType = eLoadDataType.NoneAssetBundle;

			// cpkはコモンのみ
			m_isCommon = true;
		}
	}

	/// <summary>
	/// 保存済みファイル.
	/// </summary>
	public class cAssetLoaderTypeCatch : aAssetLoader
	{
		public cAssetLoaderTypeCatch(cAssetBundle assetBundle, string path, eLoadType type)
			: base(assetBundle, path, type)
		{
			m_assetbundle_path = path;
			// The bundle name is just the last segment of the trimmed path. No DLC manifest is
			// looked up, so `abname` returns this name.
			m_abname = Path.GetFileName(m_path);
			m_dataType = eLoadDataType.None;
		}
	}

	/// <summary>
	/// 依存アセットバンドル読み込み.
	/// </summary>
	public class cAssetLoaderTypeDependencies : aAssetLoader
	{
		public cAssetLoaderTypeDependencies(cAssetBundle assetBundle, string path, eLoadType type)
			: base(assetBundle, path, type)
		{
			m_assetbundle_path = path.Trim('/');
			m_abname = m_assetbundle_path;
			// The manifest is looked up by the part before the first underscore, so "chara_01"
			// searches for "chara", while `m_abname` keeps the full "chara_01".
			m_DLCManifest = mng.getDlcManifest(m_abname.Split('_')[0], eDLCManifestGetMode.AssetBundleName);
			m_dataType = eLoadDataType.None;
		}
	}

	/// <summary>
	/// DL.Cリスト.
	/// </summary>
	public class cAssetLoaderTypeDlcManifest : aAssetLoader
	{
		public cAssetLoaderTypeDlcManifest(cAssetBundle assetBundle, string path, eLoadType type) : base(assetBundle, path, type)
		{
			m_assetbundle_path = path.Trim('/');
			m_abname = m_assetbundle_path;

			m_dataType = eLoadDataType.Text;
			m_systemDataType = eSystemDataType.DlcManifest;
		}

		/// <summary>
		/// 非同期読み込み.
		/// </summary>
		/// <param name="www"></param>
		/// <returns></returns>
		public override IEnumerator LoadAssetAsync(cWWW www)
		{
			cMemoryUsedChecker checker = new cMemoryUsedChecker();

			// The downloaded text is stored as is, with no lock and no pool registration.
			m_text = www.text;

			checker.check(www.baseName, true);

			yield break;
		}
	}

	/// <summary>
	/// DL.Cリスト.
	/// </summary>
	public class cAssetLoaderTypeDlcManifestCommon : cAssetLoaderTypeDlcManifest
	{
		public cAssetLoaderTypeDlcManifestCommon(cAssetBundle assetBundle, string path, eLoadType type) : base(assetBundle, path, type)
		{
			// The only difference from the base class: `isCommon` selects the common CDN base in
			// `checkAndCleanupDlcAndFixedUrl`.
			m_isCommon = true;
		}
	}

	/// <summary>
	/// マニフェスト.
	/// </summary>
	public class cAssetLoaderTypeManifest : aAssetLoader
	{
		public cAssetLoaderTypeManifest(cAssetBundle assetBundle, string path, eLoadType type) : base(assetBundle, path, type)
		{
			m_assetbundle_path = path.Trim('/');
			m_abname = m_assetbundle_path;
			m_dataType = eLoadDataType.Manifest;
			m_systemDataType = eSystemDataType.AssetBundleManifest;
		}

		/// <summary>
		/// 非同期読み込み.
		/// </summary>
		/// <param name="www"></param>
		/// <returns></returns>
		public override IEnumerator LoadAssetAsync(cWWW www)
		{
			yield return cCriticalSectionManager.Lock<eCriticalSection>(eCriticalSection.AssetBundleRequest, true, string.Empty);

			cMemoryUsedChecker checker = new cMemoryUsedChecker();

			// The bundle Unity builds for a manifest holds an asset named "AssetBundleManifest",
			// which is what gets loaded below.
			AssetBundle manifestAssetBundle = www.AssetBundle;

			// アセットを開く（コルーチンで実行されます.
			AssetBundleRequest request = manifestAssetBundle.LoadAssetAsync("AssetBundleManifest");
			while (!request.isDone)
			{
				// 次のフレームへ
				yield return null;
			}

			// `as` leaves `m_manifest` null if the asset is missing or of another type.
			m_manifest = request.asset as AssetBundleManifest;

			checker.check("manifest", true);

			cCriticalSectionManager.Unlock<eCriticalSection>(eCriticalSection.AssetBundleRequest);
		}
	}

	/// <summary>
	/// ムービー.
	/// </summary>
	public class cAssetLoaderTypeMovie : aAssetLoader
	{
		public cAssetLoaderTypeMovie(cAssetBundle assetBundle, string path, eLoadType type)
			: base(assetBundle, path, type)
		{
			m_assetbundle_path = path;
			// Built the same way as the CPK loader, but the data type recorded is `NoneCompress`.
			m_abname = cAssetBundle.GetCpkFileNameWithExecution(m_assetbundle_path.Trim('/'));
			m_DLCManifest = mng.getDlcManifest(m_abname, eDLCManifestGetMode.AssetBundleName);
			if (m_DLCManifest != null)
			{
				m_abname += "_" + m_DLCManifest.hash;
			}
			m_dataType = eLoadDataType.NoneCompress;

			// ムービーはコモンのみ
			m_isCommon = true;
		}
	}

	/// <summary>
	/// マルチオブジェクト読み込み.
	/// </summary>
	public class cAssetLoaderTypeMultiObjectNoLoadAsset : aAssetLoaderTypeAssetLoadEnabled
	{
		public cAssetLoaderTypeMultiObjectNoLoadAsset(cAssetBundle assetBundle, string path, eLoadType type, eLoadDataType loadDataType)
			: base(assetBundle, path, type)
		{
			m_assetbundle_path = path;
			m_abname = cAssetBundle.GetAssetBundleFileNameWithExecution(m_assetbundle_path.Trim('/'));
			m_DLCManifest = mng.getDlcManifest(m_abname, eDLCManifestGetMode.AssetBundleName);
			if (m_DLCManifest != null)
			{
				m_abname += "_" + m_DLCManifest.hash;
			}
			// The data type comes from the caller. No single file name is stored, so assets are
			// named per call to `LoadAssetsAsync` or `LoadAssetsFromResource`.
			m_dataType = loadDataType;
		}
	}

	/// <summary>
	/// シングルオブジェクト.
	/// </summary>
	public class cAssetLoaderTypeSingleGameObject : cAssetLoaderTypeSingleObject
	{
		public cAssetLoaderTypeSingleGameObject(cAssetBundle assetBundle, string path, eLoadType type)
			: base(assetBundle, path, type)
		{
		}

		/// <summary>
		/// 非同期読み込み.
		/// </summary>
		/// <param name="www"></param>
		/// <returns></returns>
		public override IEnumerator LoadAssetAsync(cWWW www)
		{
			// In the bundle the asset is named with ".prefab" and registered under that name,
			// whereas `LoadAssetFromResource` registers the same object under the name without the
			// extension.
			return LoadAssetsAsync(www, new string[] { m_filename + ".prefab" });
		}

		public override void LoadAssetFromResource()
		{
			var checker = new cMemoryUsedChecker();

			// The ".prefab" argument is ignored by `ResourcesLoad`, so this loads `m_path` as
			// written.
			var ret = ResourcesLoad<GameObject>(m_path, ".prefab");

			var filename = Path.GetFileName(m_path);

			this.RegistAssetPool(ret, filename, checker);
			checker.check(m_path, true);
		}
	}

	/// <summary>
	/// シングルオブジェクト.
	/// </summary>
	public class cAssetLoaderTypeSingleObject : aAssetLoaderTypeAssetLoadEnabled
	{
		public cAssetLoaderTypeSingleObject(cAssetBundle assetBundle, string path, eLoadType type)
			: base(assetBundle, path, type)
		{
			// `GetAssetBundleFilePath` splits the path into the bundle path and, through `out`,
			// the asset's file name that `LoadAssetAsync` later asks for.
			m_assetbundle_path = cAssetBundle.GetAssetBundleFilePath(path, out m_filename);
			m_abname = cAssetBundle.GetAssetBundleFileNameWithExecution(m_assetbundle_path);
			m_DLCManifest = mng.getDlcManifest(m_abname, eDLCManifestGetMode.AssetBundleName);
			if (m_DLCManifest != null)
			{
				m_abname += "_" + m_DLCManifest.hash;
			}
			m_dataType = eLoadDataType.Objects;
		}

		/// <summary>
		/// 非同期読み込み.
		/// </summary>
		/// <param name="www"></param>
		/// <returns></returns>
		public override IEnumerator LoadAssetAsync(cWWW www)
		{
			// Returns the multi-name coroutine directly, so locking, batching and registration all
			// come from `LoadAssetsAsync`.
			return LoadAssetsAsync(www, new string[] { m_filename });
		}

		public override void LoadAssetFromResource()
		{
			var checker = new cMemoryUsedChecker();

			var ret = ResourcesLoad<UnityEngine.Object>(m_path);

			// Registered under the last path segment, so "ui/icon" is stored as "icon".
			var filename = Path.GetFileName(m_path);

			this.RegistAssetPool(ret, filename, checker);
			checker.check(m_path, true);
		}
	}

	/// <summary>
	/// テキストアセット.
	/// </summary>
	public class cAssetLoaderTypeTextAsset : cAssetLoaderTypeSingleObject
	{
		public cAssetLoaderTypeTextAsset(cAssetBundle assetBundle, string path, eLoadType type)
			: base(assetBundle, path, type)
		{
			m_dataType = eLoadDataType.TextAssets;
		}

		/// <summary>
		/// 非同期読み込み.
		/// </summary>
		/// <param name="www"></param>
		/// <returns></returns>
		public override IEnumerator LoadAssetAsync(cWWW www)
		{
			// A pool hit is used as is. On a miss, the asset is loaded into `m_textAssets` but
			// never registered in the pool, so later calls miss again unless something else
			// registers it.
			var item = GetAssetPool(this.filename);
			if (item != null)
			{
				m_textAssets = new TextAsset[] { (TextAsset)item.obj };
			}
			else
			{

				// アセット読み込みルーチンはクリティカルセクションを設定します.
				yield return cCriticalSectionManager.Lock<eCriticalSection>(eCriticalSection.AssetBundleRequest, true, string.Empty);

				cMemoryUsedChecker checker = new cMemoryUsedChecker();

				// アセットを開く（コルーチンで実行されます.
				AssetBundleRequest request = www.AssetBundle.LoadAssetAsync(this.filename);
				while (!request.isDone)
				{
					// 次のフレームへ
					yield return null;
				}

				// The explicit cast throws if the asset is not a `TextAsset`; a missing asset
				// gives an array holding one null.
				m_textAssets = new TextAsset[] { (TextAsset)request.asset };
				checker.check(www.baseName, true);

				// アセット読み込みルーチンはクリティカルセクションを解除します.
				cCriticalSectionManager.Unlock<eCriticalSection>(eCriticalSection.AssetBundleRequest);

			}
		}

		public override void LoadAssetFromResource()
		{
			cMemoryUsedChecker checker = new cMemoryUsedChecker();

			var ret = ResourcesLoad<TextAsset>(m_path);

			// `Resources.Load` returns null when nothing is found, which leaves an array with one
			// null element rather than an empty array.
			m_textAssets = new TextAsset[] { ret };

			checker.check(m_path, true);
			
		}
	}

	/// <summary>
	/// テキストアセット（全部).
	/// </summary>
	public class cAssetLoaderTypeTextAssetAll : aAssetLoader
	{
		public cAssetLoaderTypeTextAssetAll(cAssetBundle assetBundle, string path, eLoadType type)
			: base(assetBundle, path, type)
		{
			m_assetbundle_path = path;
			m_abname = cAssetBundle.GetAssetBundleFileNameWithExecution(m_assetbundle_path.Trim('/'));
			m_DLCManifest = mng.getDlcManifest(m_abname, eDLCManifestGetMode.AssetBundleName);
			if (m_DLCManifest != null)
			{
				m_abname += "_" + m_DLCManifest.hash;
			}
			m_dataType = eLoadDataType.TextAssets;
		}

		/// <summary>
		/// 非同期読み込み.
		/// </summary>
		/// <param name="www"></param>
		/// <returns></returns>
		public override IEnumerator LoadAssetAsync(cWWW www)
		{
			cMemoryUsedChecker checker = new cMemoryUsedChecker();

			// アセットを開く（コルーチンで実行されます.
			AssetBundleRequest request = www.AssetBundle.LoadAllAssetsAsync<TextAsset>();
			while (!request.isDone)
			{
				// 次のフレームへ
				yield return null;
			}

			// The typed array mirrors `allAssets` one to one, in the order Unity returns them.
			m_textAssets = new TextAsset[request.allAssets.Length];
			for (int i=0;i< m_textAssets.Length;++i)
			{
				m_textAssets[i] = (TextAsset)request.allAssets[i];
			}
			checker.check(www.baseName, true);
		}

		public override void LoadAssetFromResource()
		{
			cMemoryUsedChecker checker = new cMemoryUsedChecker();

			// Loads every `TextAsset` under the `m_path` folder; an empty folder gives an empty
			// array.
			m_textAssets = ResourcesLoadAll<TextAsset>(m_path);

			checker.check(m_path, true);
		}
	}
}
