/*
 * Downloads a bundle's bytes into memory from the CDN URL, then uses them according to the load
 * type. A CPK becomes an in-memory cCpkFile registered with the CPK manager, a movie is written to
 * the loader's filename, and anything else becomes an AssetBundle built from memory. Initialize
 * must run before LoadAsync, because it sets m_url and m_localUrl.
 */
using System;
using System.Collections;
using UnityEngine;
using Samurai.SDebug;
using Samurai.App;
using Samurai.Network;

namespace Samurai
{
	public partial class cDownloadHandlerTypeOnMemory : aDownloadHandler
	{
		protected bool m_new_load;
		protected string m_localUrl;

		public cDownloadHandlerTypeOnMemory(aAssetLoader assetloader) : base(assetloader)
		{
		}

		public override bool Initialize()
		{
			// With a DLC manifest, the version comes from the manifest and localUrl equals url, so
			// www_loadRequest always downloads. Without one, the version comes from the network
			// manager, and a copy under the cache path is tried first.
			if (m_assetloader.DLCManifest != null)
			{
				string dlc_version = m_assetloader.DLCManifest.DlcVersion;
				m_url = cAssetBundle.GetCdnURL(m_assetloader.isCommon, dlc_version) + m_assetloader.abname;	// 小文字を使用するとCDNのファイルを読みにいかない
				m_localUrl = m_url;
				m_new_load = true;

				if (!m_new_load && m_assetloader.type == eLoadType.Cpk)
				{
					m_isDone = true;

					return false;
				}
			}
			else
			{
				cNetworkManager networkManager = cNetworkManager.GetInstance();
				string dlc_version = networkManager.DlcVersion;

				m_url = cAssetBundle.GetCdnURL(m_assetloader.isCommon, dlc_version) + m_assetloader.abname;
				m_localUrl = cAssetBundle.GetCachePath() + m_assetloader.abname;
			}

			return true;
		}

		protected override AssetBundleCreateRequest CreateAssetBundle()
		{
			// Reads m_resultBytes, which LoadAsync fills before it calls loadAssetBundleAsync.
			return AssetBundle.LoadFromMemoryAsync(m_resultBytes);
		}

		override public IEnumerator LoadAsync(cMbAssetBundleLoader loader, Func<bool> permanentlyCallback)
		{
			bool state = false;
			string error = null;
			string [] depNames = null;
			bool validateDependencies = this.HasDependencies(out depNames);

			// The report callback always returns true, so every failure reaches the error action.
			// No progress callback is given.
			loader.StartCooperativeCoroutine(www_loadRequest(
				m_url,
				m_localUrl,
				null,
				new Action<byte []>((b) => m_resultBytes = b),
				new Action<Exception>((e) => error = e.Message),
				new Func<cCmnNetwork.ePlatform, string, bool>((p, message) => { return true; })
			));

			// Polls once per frame until either an error message or the bytes arrive. After an
			// error, m_resultBytes stays null.
			while (true)
			{
				yield return null;

				// The error is logged and the loop ends; the branches below still run, and the CPK
				// and movie ones check whether the bytes arrived.
				if (error != null)
				{
					Debug.LogError(error);
					break;
				}
				else
				{
					if (m_resultBytes != null)
					{
						break;
					}
				}
			}

			// Webキャッシュの場合はすでにロード済み、ダウンロード失敗の場合は無い
			if (m_assetloader.type == eLoadType.Cpk)
			{
				if (validateDependencies)
				{
					// Dependency loading is started but not awaited before the CPK work.
					loader.StartCooperativeCoroutine(LoadAssetbundleDependenciesAsync(loader, depNames));
				}
				cGameManager gameMgr = cScriptReferences.GetGameManager(0);
				if (gameMgr != null)
				{
					if (gameMgr.GenericUI != null)
					{
						gameMgr.GenericUI.ShowConnectingDLC(true);
					}
				}

				cCpkManager cpk_mng = cScriptReferences.GetCpkManager();
				// Without bytes or a CPK manager, nothing is registered, but the handler is still
				// marked done.
				if (cpk_mng != null && m_resultBytes != null)
				{
					cDlcManifest manifest = m_assetloader.DLCManifest;
					cCpkFile cpk_file = new cCpkFile(loader, manifest);
					// 中身だけなので、ローカルファイルに保存はしない。解凍は非同期処理なので、テキスト配置の時に、開放しないようにする
					cpk_file.state = cCpkFile.cState.Read;

					// CPK または Assetbundle で byte 配列に格納して、解凍できる仕組み
					// www から取得した byte をメモリ上に一端おく。
					cpk_file.SetUpWork(m_resultBytes);

					file_system_init_async_exec(loader, cpk_file, permanentlyCallback);
					while ( cpk_file.IsLoadbundleProc() == true )
					{
						yield return null;
					}
					while (cpk_file.IsInitProc() == true)
					{
						yield return null;
					}
					cpk_mng.AddCpkFile(cpk_file);
				}
				m_isDone = true;
				state = true;
			}
			else
			if (m_assetloader.type == eLoadType.Movie)
			{
				if (m_resultBytes != null)
				{
					System.IO.File.WriteAllBytes(m_assetloader.filename, m_resultBytes);
				}
				m_isDone = true;
				state = true;
			}
			else 
			{
				if (validateDependencies)
				{
					loader.StartCooperativeCoroutine(LoadAssetbundleDependenciesAsync(loader, depNames));
				}
				// A reported mode of Once clears m_new_load. The yield waits for the whole bundle
				// load.
				yield return loader.StartCooperativeCoroutine(loadAssetBundleAsync((_code) => { if (_code == cDlcErrorHandler.eDialogMode.Once) m_new_load = false; }, permanentlyCallback, null));

				m_isDone = true;
				state = true;
			}

			// Hides the connecting indicator that the CPK branch showed.
			if (m_assetloader.type == eLoadType.Cpk)
			{
				cGameManager gameMgr = cScriptReferences.GetGameManager(0);
				if (gameMgr != null)
				{
					if (gameMgr.GenericUI != null)
					{
						gameMgr.GenericUI.ShowConnectingDLC(false);
					}
				}
			}
		}
	}
}
