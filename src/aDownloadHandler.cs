/*
 * Base class for handlers that turn one asset bundle into a loaded AssetBundle wrapped in a cWWW,
 * either from downloaded bytes or from a stored file. The constructor registers the handler with
 * the resource manager, and Release unregisters it once the reference count falls to zero.
 * Subclasses set m_url in Initialize, drive loading in LoadAsync, and choose the source in
 * CreateAssetBundle. The shared helpers fetch bytes (www_loadRequest), load dependency bundles
 * (LoadAssetbundleDependenciesAsync), and create or reuse the bundle (loadAssetBundleAsync). That
 * last helper reads m_resultBytes and fills m_www, and callers poll isDone and abort.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Samurai.SDebug;
using UnityEngine;
using Samurai.Network;
using Samurai.App;

namespace Samurai
{

	/*
	* @brief AssetBundle ダウンロードハンドラ のベース
	*
	* ハンドラごとにファイルの直接読み込み／cache からの読み込み／キャッシュを経由しない直接の読み込みなど処理が異なる
	*/
	public abstract class aDownloadHandler : aReferenceObject
	{
		/// <summary>
		/// Filled on first use by the mng property. Code should go through mng rather than read
		/// this field directly.
		/// </summary>
		private cResourceManager m_mng = null;
		protected aAssetLoader m_assetloader;
		protected string m_url;
		protected cWWW m_www = null;
		protected bool m_abort = false;
		protected bool m_isDone = false;
		/// <summary>
		/// Bytes fetched by a subclass. loadAssetBundleAsync passes them to the cWWW factory, and
		/// CreateAssetBundle may read them.
		/// </summary>
		protected byte[] m_resultBytes;

		abstract public bool Initialize();
		abstract public IEnumerator LoadAsync(cMbAssetBundleLoader loader, Func<bool> permanentlyCallback);
		abstract protected AssetBundleCreateRequest CreateAssetBundle();

		/// <summary>
		/// Dependency bundles, each either reused with an added reference or newly created. Set to
		/// null on the final Release.
		/// </summary>
		protected ArrayList m_dependenciesAssetBundle;

		public aDownloadHandler(aAssetLoader assetloader)
		{
			this.m_assetloader = assetloader;
			// mng fetches the manager singleton at this point, so registration happens as the
			// handler is constructed.
			this.mng.AddDownloadHandlerList(this);
			this.m_dependenciesAssetBundle = new ArrayList();
		}

		public ArrayList dependenciesAssetBundle
		{
			get
			{
				return this.m_dependenciesAssetBundle;
			}
		}

		public string url
		{
			get
			{
				return this.m_url;
			}
		}

		public cWWW www
		{
			get
			{
				return this.m_www;
			}
		}

		public bool abort
		{
			get
			{
				return this.m_abort;
			}
		}

		public bool isDone
		{
			get
			{
				return this.m_isDone;
			}
		}

		public aAssetLoader assetLoader
		{
			get
			{
				return this.m_assetloader;
			}
		}

		public bool background
		{
			get;
			set;
		}

		public bool downloadOnly
		{
			get;
			set;
		}

		/// <summary>
		/// Caches the singleton. If GetInstance returns null, the next access asks again instead of
		/// keeping the null.
		/// </summary>
		protected cResourceManager mng
		{
			get
			{
				if (this.m_mng == null)
				{
					this.m_mng = cResourceManager.GetInstance();
				}
				return this.m_mng;
			}
		}

		/// <summary>
		/// Cleanup runs only when the base count reaches zero or below. It drops the dependency
		/// list and the loader, then removes the handler from the manager's list. The count is
		/// returned so callers can tell whether this was the final release.
		/// </summary>
		public override int Release()
		{
			int refCount = base.Release();
			if (refCount <= 0)
			{
				this.m_dependenciesAssetBundle = null;
				this.m_assetloader = null;
				if (this.mng != null)
				{
					this.mng.RemoveDownloadHanlderList(this);
				}
			}
			return refCount;
		}

		// 依存関係が存在するかどうか
		protected bool HasDependencies(out string [] depNames)
		{
			// Without a manifest there is no dependency information, so depNames comes back null
			// and the result is false.
			if (this.mng.manifest == null)
			{
				depNames = null;
				return false;
			}

			// If the manifest lists two dependencies, depNames holds both names and the result is
			// true. An empty array gives false.
			depNames = mng.manifest.GetAllDependencies(this.m_assetloader.unityAbName);
			return depNames != null && depNames.Length > 0;
		}

		/// <summary>
		/// Returns at once when no manifest is loaded. Otherwise it reuses dependency bundles the
		/// manager already holds and loads the remaining ones concurrently, waiting until all of
		/// them finish. Names without a DLC manifest are skipped and are not reported.
		/// </summary>
		protected IEnumerator LoadAssetbundleDependenciesAsync(cMbAssetBundleLoader loader, string[] depNames)
		{
              if (this.mng.manifest == null)
              {	
                       yield break;
              }

              ArrayList corList = new ArrayList();
              ArrayList abList = new ArrayList();
              ArrayList filenames = new ArrayList();

              foreach (string n in depNames)
              {
                // The manifest is looked up by the text before the first underscore, so a name
                // such as "x_y" uses "x". A name with no underscore is used whole.
                cDlcManifest manifest = m_mng.getDlcManifest(n.Split('_')[0], eDLCManifestGetMode.AssetBundleName);

                if (manifest != null)
                {
                  cAssetBundle ab = null;
                  cAssetBundle abb = mng.AssetBundleList.Find(delegate (cAssetBundle x)
                  {
                    return CSObject.IsSameDiscrimination(x.DetermineName, manifest.fileName);
                  });

                  if (abb != null)
                  {
                    // A reused bundle gets an extra reference and goes straight into the
                    // dependency list. Only names not found here are queued in filenames for
                    // loading.
                    abb.AddReference();
                    ab = abb;
                    this.m_dependenciesAssetBundle.Add( ab );
                  }

                  if (ab == null)
                  {
                       filenames.Add(manifest.fileName);
                  }
                }
              }

              // Dependenciesをロード
              for (int i = 0; i < filenames.Count; i++)
              {
                       cAssetBundle ab = new cAssetBundle(loader, (string) filenames[i], eLoadType.Dependencies, this.downloadOnly, this.background);
                       // Each load coroutine is only pooled into corList here. All of them are
                       // stepped together in the loop below instead of one after another.
                       cCoroutine.Pool(ab.LoadAsync(), corList);
                       abList.Add(ab);
              }

              // Dependenciesのロード完了を待つ
              for (; ; )
              {
                  // The loop ends when Run returns false. Otherwise one frame is yielded and the
                  // pool is stepped again.
                  if (cCoroutine.Run(corList, 50) == false)
                  {
                      break;
                  }
                  yield return null;
              }

              // New bundles are marked permanent and added to the list only after every load has
              // finished.
              foreach (cAssetBundle ab in abList)
              {
                  ab.Permanently = true;
                  this.m_dependenciesAssetBundle.Add(ab);
              }
		}

		/**
		* @brief ファイル取得 : localUrl にあればそこから、無ければ url からダウンロード
		*/
		protected IEnumerator www_loadRequest(string url, string localUrl, Action<float> progressCallback, Action<byte[]> loadedCallback, Action<Exception> errorCallback, Func<cCmnNetwork.ePlatform, string, bool> reportErrorCallback)
		{
			// A local copy that differs from url and exists on disk is returned synchronously,
			// with no network access. When localUrl equals url, the download path is always taken.
			if (!string.IsNullOrEmpty(localUrl) && localUrl != url && System.IO.File.Exists(localUrl))
			{
				loadedCallback(System.IO.File.ReadAllBytes(localUrl));
				yield break;
			}

			cWWW www = cWWWFactory.CreateForLoadWebContent();
			cDlcErrorHandler errorHandler = new cDlcErrorHandler();
			// errorCheck returning false ends the loop. Otherwise the error dialog is shown, and
			// the download repeats only if the user picked retry.
			do
			{
				yield return www.Load(url);
				if (!errorHandler.errorCheck(www))
				{
					break;
				}
				yield return errorHandler.ErrorDialog();
			} while (errorHandler.isRetrySelected);
			// Progress is reported once, after loading ends, not while it runs.
			if (progressCallback != null)
			{
				progressCallback(www.progress);
			}
			// The caller decides whether a failure on this platform is reported.
			if (www.errorCode != cWWW.eErrorCode.None)
			{
				// A timeout gives "timeout : " followed by the url. Any other error gives the
				// error text, " : ", and the url.
				string message = (www.errorCode == cWWW.eErrorCode.TimeoutError) ? "timeout : " + url : www.error + " : " + url;
				// A null reportErrorCallback means every failure reaches errorCallback. The
				// platform passed is always Android.
				if (reportErrorCallback == null || reportErrorCallback(cCmnNetwork.ePlatform.Android, message))
				{
					errorCallback(new Exception(message));
				}
			}
			else
			{
				loadedCallback(www.bytes);
			}
			// The cWWW is unloaded without its objects, after the callbacks have run.
			www.Unload(false);
		}

		/**
		* @brief CPK の初期化 : バインドしてファイルシステムから読めるようにする
		*/
		protected void file_system_init_async_exec(cMbAssetBundleLoader loader, cCpkFile cpkFile, Func<bool> permanentlyCallback)
		{
			// Only BindDone is called here. Callers then poll IsLoadbundleProc and IsInitProc
			// until binding and initialisation end.
			cpkFile.BindDone();
		}

		/**
		* @brief AssetBundle ロード
		*/
		protected IEnumerator loadAssetBundleAsync(Action<cDlcErrorHandler.eDialogMode> errorModeCallback, Func<bool> permanentlyCallback, Action<int> yieldCountCallback)
		{
			cYieldSlicer slicer = cYieldSlicer.globalSlicer;
			cDlcErrorHandler.eDialogMode errorDialogMode = cDlcErrorHandler.eDialogMode.Usually;

			// ロードするアセットがすでにリストに登録されていないか探す
			cWWW ab = mng.WWWList.Find(delegate (cWWW x)
			{
				return CSObject.IsSameDiscrimination(x.DetermineName, m_assetloader.abname);
			});

			// すでにロード済みならそれを使う
			if (ab != null)
			{
				ab.AddReference();
				while (ab.isLoadAssetBundle)
				{
					yield return null;
				}
				m_www = ab;
				errorDialogMode = m_www.errorDialogMode;
			}

			// してない場合はロードする
			if (slicer.isYield)
			{
				yield return null;
			}

			if (m_www == null)
			{
				AssetBundleCreateRequest assetBundleRequest = null;

				cMemoryUsedChecker checker = new cMemoryUsedChecker();
				try
				{
					// DetermineName is set to abname, the same key the WWWList search above
					// matches on. Permanently comes from the caller's callback.
					m_www = cWWWFactory.CreateForLoadAssetBundle(checker, m_resultBytes);

					m_www.Permanently = permanentlyCallback();
					checker.check("asset bundle:" + m_assetloader.filename, true);

					m_www.DetermineName = m_assetloader.abname;
					m_www.baseName = m_assetloader.path;
					m_www.AddReference();

					// The subclass decides the source, for example memory bytes or a file path.
					assetBundleRequest = CreateAssetBundle();
					assetBundleRequest.allowSceneActivation = true;
				}
				catch (System.Exception e)
				{
					Debug.LogError("aDownloadHandler.loadAssetBundleAsync() ... " + e.Message + ", " + e.Source);

					if (m_www != null)
					{
						m_www.errorDialogMode = errorDialogMode = cDlcErrorHandler.eDialogMode.ForceStop;
						m_www.setAssetbundle(null);
					}
				}

				if (assetBundleRequest != null)
				{
					while (!assetBundleRequest.isDone)
					{
						yield return null;
					}

					if (slicer.isYield)
					{
						yield return null;
					}

					AssetBundle assetBundle = assetBundleRequest.assetBundle;

					// A finished request with no bundle counts as failure. ForceStop is recorded
					// both on the cWWW and in the value handed to the callback.
					if (assetBundle == null)
					{
						m_www.errorDialogMode = errorDialogMode = cDlcErrorHandler.eDialogMode.ForceStop;
						m_www.setAssetbundle(null);
					}
					else
					{
						m_www.setAssetbundle(assetBundle);
					}
					if (slicer.isYield)
					{
						yield return null;
					}
				}
				else
				{
					if (m_www != null)
					{
						m_www.errorDialogMode = errorDialogMode = cDlcErrorHandler.eDialogMode.ForceStop;
						m_www.setAssetbundle(null);
					}
				}
			}

			// errorModeCallback must be non-null. It receives Usually on success, ForceStop on any
			// failure here, or the mode of a reused cWWW.
			errorModeCallback(errorDialogMode);
		}
	}
}
