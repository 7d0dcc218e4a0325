/*
 * Manages one reference-counted asset bundle or resource load and the static file and path helpers
 * that its downloads use. A constructor picks an aAssetLoader from a factory table by eLoadType
 * and registers the bundle with cResourceManager on its first reference. Load runs LoadAsync on
 * the loader MonoBehaviour. LoadAsync either shares or creates a download handler, at most four at
 * once, and lets the asset loader read the resulting cWWW, or it loads from resources. It then
 * copies the loader's results into fields. LoadAssetAsync adds later asset loads that run one at a
 * time in ticket order. When the reference count reaches zero, Unload releases the dependencies,
 * the cWWW and the loader, and unregisters the bundle.
 */
using MemoryExtend;

using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;

using Pkcs.Zlib;

using UnityEngine;

using Samurai.App;
using Samurai.Network;
using Samurai.ErrorLog;
using Samurai.Sound;
using Samurai.Security;

namespace Samurai
{
	/// <summary>
	/// Lifetime follows the aReferenceObject count: each constructor adds one reference, and Unload
	/// or Release tears the bundle down only when the count falls to zero or below.
	/// </summary>
	public class cAssetBundle : aReferenceObject
	{
        #region 定数

        //同時にダウンロード出来る総数
        public const int DownloadHanderLimit = 4;
        //アセットバンドルの圧縮形式
        public const Pkcs.Zlib.ZlibFormat CompressZlibFormat=ZlibFormat.Zlib;

        #endregion

        #region フィールド
        /// <summary>
        /// Per-type loader built by CreateAssetLoader; it owns the asset pool and the manifest and
        /// text results, and is null after ReleaseAssetLoader, which is why the accessors check it.
        /// </summary>
        private aAssetLoader m_assetLoader;
        private bool m_permanently;
        private string m_url;
        /// <summary>
        /// Downloaded data handle, either passed to a constructor or taken from the download
        /// handler in LoadAsync; UnloadAssetBundle unloads it and sets it to null.
        /// </summary>
        private cWWW m_loadWWW;
        /// <summary>
        /// Set by Load and cleared at LoadAsync's exit label; queued asset loads wait while it is
        /// true.
        /// </summary>
        private bool m_isLoading;
        /// <summary>
        /// Filled only by the constructor that finds a matching item in a binder bundle's pool;
        /// once set, Object and GetObjectFromName return it directly.
        /// </summary>
        private UnityEngine.Object m_loadObject;
        private TextAsset[] m_loadTextAssets;
        private string m_loadText;
        private AssetBundleManifest m_manifest;
        private cMbAssetBundleLoader m_loader;
        /// <summary>
        /// Bundles taken from the download handler; UnloadAssetBundle calls Unload on each, so this
        /// bundle owns one reference to every entry.
        /// </summary>
        private System.Collections.ArrayList m_dependenciesAssetBundle;
		/// <summary>
		/// Pool of a binder bundle that this bundle took a reference on; Unload releases it.
		/// </summary>
		private cAssetPool m_refAssetPool;
        /// <summary>
        /// Copied into every download handler this bundle creates.
        /// </summary>
        private readonly bool m_downloadOnly;
        private readonly bool m_background;

        /// <summary>
        /// Filled lazily by the mng property.
        /// </summary>
        private cResourceManager m_mng;

        /// <summary>
        /// Name-to-bytes copy built by TextAssetsThreadSafePreparation; reads lock on it.
        /// </summary>
        private Dictionary<string, byte[]> m_textAssetsByte;

        //アセットの非同期読み込みで複数同時リクエストされる事がある為、カウンタ管理する
        private int m_LoadingAssetsCounter = 0;
        //非同期ロード用リクエスト待ち行列
        private readonly Queue<int> m_LoadAssetAsyncQueue = new Queue<int>();

        /// <summary>
        /// Reused by every LoadAssetPreProcessAsync call and cleared at its start; the callback
        /// receives an array copy, so a later call does not change an earlier result.
        /// </summary>
        private readonly List<string> m_LoadAssetPreProcessAsync_loadNamesList = new List<string>();

        #endregion
        #region プロパティ
        /// <summary>
        /// Forwards to the loader's pool; reads give false and writes do nothing when there is no
        /// loader.
        /// </summary>
        public bool assetPoolAdditiveMode
        {
            get
            {
                if (this.m_assetLoader == null)
                    return false;

                return this.m_assetLoader.assetPool.additiveMode;
            }

            set
            {
                if (this.m_assetLoader == null)
                    return;

                this.m_assetLoader.assetPool.additiveMode = value;
            }
        }
        /// <summary>
        /// Caches the cResourceManager singleton on first access.
        /// </summary>
        private cResourceManager mng
        {
            get
            {
                if(this.m_mng == null)
                    this.m_mng = cResourceManager.GetInstance();
                return this.m_mng;
            }
        }
        public string url { get { return this.m_url; } }
        /// <summary>
        /// Kind of error dialog a failed load of this bundle shows.
        /// </summary>
        public cDlcErrorHandler.eDialogMode errorDialogMode { get; set; }
        /// <summary>
        /// Blob header that the web storage server returned for this bundle.
        /// </summary>
        public WebBlobHeader PreWebBlobHeader { get; set; }
        /// <summary>
        /// The setter also updates the current cWWW; LoadAsync copies the flag onto a cWWW it gets
        /// later and hands the download a lambda, so the value is read when needed.
        /// </summary>
        public bool Permanently
        {
            get { return m_permanently; }
            set
            {
                m_permanently = value;
                if (www != null)
                {
                    www.Permanently = value;
                }
            }
        }
        public cWWW www
        { 
            get {return m_loadWWW; } 
            set {m_loadWWW=value;}
        }
        /// <summary>
        /// Order of lookup: the bound m_loadObject, then the first pool item, otherwise null.
        /// </summary>
        public UnityEngine.Object Object
        {
            get
            {
                if (m_loadObject != null)
                    return m_loadObject;

                if ((assetPool != null) && (assetPool.Count > 0))
                    return assetPool[0].obj;

                return null;
            }
        }

        /// <summary>
        /// When m_loadObject is set it is returned whatever name is asked for. Otherwise the pool
        /// is searched by comparing the name to each item's object with
        /// CSObject.IsSameDiscrimination. A miss or an exception is logged, and the method returns
        /// null.
        /// </summary>
        public UnityEngine.Object GetObjectFromName(string name)
        {
            try
            {
                if(m_loadObject != null)
                    return m_loadObject;

                if (assetPool != null)
                {
                    var f = assetPool.Find(x => CSObject.IsSameDiscrimination(name, x.obj));
                    if (f != null)
                        return f.obj;
                }
            }
            catch(Exception e)
            {
                UnityEngine.Debug.LogException(e);
            }
            UnityEngine.Debug.LogException(new Exception("cAssetBundle.GetObjectFromName() "+name+" is not found!"));

            return null;
        }

        /// <summary>
        /// Order of lookup: the first loaded text asset, then m_loadObject cast to TextAsset (null
        /// when it is another type), then the first pool item cast the same way.
        /// </summary>
        public UnityEngine.TextAsset TextAsset
        {
            get 
            {
                if (m_loadTextAssets != null)
                    return m_loadTextAssets[0];

                if (m_loadObject != null)
                    return m_loadObject as TextAsset;

                if ((assetPool != null) && (assetPool.Count > 0))
                    return (assetPool[0].obj) as TextAsset;

                return null;
            }
        }

        /// <summary>
        /// Array.Find throws when m_loadTextAssets is null; that exception is caught and logged,
        /// then the not-found exception is logged as well and null is returned.
        /// </summary>
        public UnityEngine.TextAsset GetTextAssetFromName(string name)
        {
            try
            {
                var f = Array.Find<TextAsset>(m_loadTextAssets, x => CSObject.IsSameDiscrimination(x.name, name));
                if (f != null)
                    return f;
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
            }
            UnityEngine.Debug.LogException(new Exception("cAssetBundle.GetTextAssetFromName() " + name + " is not found!"));

            return null;
        }

        /// <summary>
        /// The dictionary from TextAssetsThreadSafePreparation is tried first under its lock; only
        /// when the name is absent does the method fall back to TextAsset.bytes.
        /// </summary>
        public byte[] GetTextAssetBytesFromName(string name)
        {
            try
            {
                if (m_textAssetsByte != null)
                {
                    lock (m_textAssetsByte)
                    {
                        if (m_textAssetsByte.ContainsKey(name))
                        {
                            return m_textAssetsByte[name];
                        }
                    }
                }
                var f = Array.Find<TextAsset>(m_loadTextAssets, x => CSObject.IsSameDiscrimination(x.name, name));
                if (f != null)
                    return f.bytes;
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
            }
            UnityEngine.Debug.LogException(new Exception("cAssetBundle.GetTextAssetFromName() " + name + " is not found!"));

            return null;
        }

        /// <summary>
        /// Needs the text assets loaded first. Dictionary.Add throws if two assets share a name.
        /// Each call replaces the dictionary.
        /// </summary>
        public void TextAssetsThreadSafePreparation()
        {
            m_textAssetsByte = new Dictionary<string, byte[]>();
            Array.ForEach(m_loadTextAssets, x => m_textAssetsByte.Add(x.name, x.bytes));
        }

        public string text
        {
            get { return m_loadText; }
        }
        public AssetBundleManifest manifest
        {
            get { return m_manifest; }
        }

		/// <summary>
		/// Null when no loader exists, for example after Unload.
		/// </summary>
		public cAssetPool assetPool
		{
			get {
                if (this.m_assetLoader != null)
                    return m_assetLoader.assetPool;
                return null;
			}
		}
        public aAssetLoader assetLoader
        {
            get 
            {
                return this.m_assetLoader;
            }
        }
        #endregion

        /// <summary>
        /// Builds the loader for type and uses path as the identity name. Manifest types get "_"
        /// plus the type name appended, so path "a/b" with DlcManifest becomes "a/b_DlcManifest"
        /// and does not collide with other loads of the same path. AddReference comes last and
        /// registers the bundle with the manager when the count reaches 1.
        /// </summary>
        public cAssetBundle(cMbAssetBundleLoader loader, String path, eLoadType type, bool downloadOnly, bool background)
		{
            this.m_downloadOnly = downloadOnly;
            this.m_background = background;
            this.m_loader = loader;
            this.m_refAssetPool = null;
			this.m_loadWWW = null;
            this.m_isLoading = false;
            this.m_loadTextAssets = null;
            this.m_loadObject = null;
            this.m_manifest=null;
            this.CreateAssetLoader(type, path);
            this.DetermineName = path;
            if (type == eLoadType.DlcManifest || type == eLoadType.DlcManifestCommon)
            {
                this.DetermineName += "_" + type.ToString();
            }
            this.AddReference();
		}
		/// <summary>
		/// Binds to an existing bundle's asset pool and references that pool. Unload releases the
		/// reference.
		/// </summary>
        /// <summary>
        /// A bundle whose data is already loaded into www.
        /// </summary>
        public cAssetBundle(cMbAssetBundleLoader loader, String path, eLoadType type, cWWW www) : this(loader, path, type, www, false)
        {
        }
        /// <summary>
        /// Runs the main constructor with downloadOnly false, then stores the ready cWWW, so the
        /// bundle starts with one reference and its data in place.
        /// </summary>
        public cAssetBundle(cMbAssetBundleLoader loader, String path, eLoadType type, cWWW www, bool background) : this(loader, path, type, false, background)
        {
            this.m_loadWWW = www;
        }
		/// <summary>
		/// The loader type and path are taken from the binder's loader, and the given path only
		/// names this bundle. When that loader type allows additive loads, the new loader reads
		/// from the binder's pool and this bundle takes a reference on that pool, which Unload
		/// releases; otherwise it logs an error and keeps no shared pool.
		/// </summary>
		public cAssetBundle(cAssetBundle binderAssetBundle, String path,eLoadType type)
		{
            this.m_loader = binderAssetBundle.m_loader;
            this.m_downloadOnly = binderAssetBundle.m_downloadOnly;
            this.m_background = binderAssetBundle.m_background;
            this.m_refAssetPool = null;
			this.m_loadWWW = null;
            this.m_isLoading = false;
            this.m_loadTextAssets = null;
            this.m_loadObject = null;
            this.m_manifest = null;
            this.CreateAssetLoader(binderAssetBundle.assetLoader.type,binderAssetBundle.assetLoader.path);
            this.DetermineName = path;
            this.AddReference();
            if (this.m_assetLoader.isAddLoadEnabled)
            {
                this.m_assetLoader.DetermineName = binderAssetBundle.DetermineName.Trim('/');
                this.m_assetLoader.binderAssetPool = binderAssetBundle.assetPool;
                this.m_refAssetPool = binderAssetBundle.assetPool;
                this.m_refAssetPool.AddReference();
            }
            else
            {
                UnityEngine.Debug.LogError("Load Asset Process:deny type = " + m_assetLoader.type);
            }
		}
        /// <summary>
        /// Looks up fileName in the binder's pool. On a hit, that object becomes m_loadObject and
        /// the item's update() is called. On a miss, the new loader gets the binder pool as
        /// binderAssetPool for later loads.
        /// </summary>
        public cAssetBundle(cAssetBundle binderAssetBundle, String fileName, String path, eLoadType type, bool downloadOnly, bool background)
		{
            this.m_downloadOnly = downloadOnly;
            this.m_background = background;
            this.m_loader = binderAssetBundle.m_loader;
            this.m_refAssetPool = null;
			this.m_loadWWW = null;
            this.m_isLoading = false;
            this.m_loadTextAssets = null;
            this.m_loadObject = null;
            this.m_manifest = null;
            this.CreateAssetLoader(type, path);
            this.DetermineName = path;
            AddReference();

            cAssetPoolItem f = null;
            f=binderAssetBundle.assetPool.Find(x=>CSObject.IsSameDiscrimination(fileName, x.obj));
            if(f != null)
            {
                this.m_loadObject = f.obj;
                f.update();

            }
            if (this.m_loadObject == null)
            {
                this.m_assetLoader.binderAssetPool = binderAssetBundle.assetPool;
            }
		}
        /// <summary>
        /// Caches the result of GetDocumentsPath.
        /// </summary>
        static private  string g_DocumentsPath = string.Empty;
        /// <summary>
        /// Full-path listings of the documents and cache folders taken by InitPathCache and cleared
        /// by ClearPathCache.
        /// </summary>
        static private string[] DocumentsPathes = null;
        static private string[] CachePathes = null;
        /// <summary>
        /// Reused by DeleteNeedlessDLC and cleared on each call.
        /// </summary>
        static private List<string> g_DeleteNeedlessDLC_needlessDLC = new List<string>();

        static string _dataPath, _persistentDataPath, _temporaryCachePath;
        /// <summary>
        /// tvOS serves as the "not initialised" marker that the platform property checks.
        /// </summary>
        static RuntimePlatform _platform = RuntimePlatform.tvOS;
        public static bool DlcErrorFromResourceRoad = false;

        /// <summary>
        /// Splits on both '/' and '\', returns every segment except the last joined with '/', and
        /// puts the last one in filename. For "a\b/c.x" it returns "a/b" with filename "c.x"; for
        /// "c.x" it returns an empty string.
        /// </summary>
        public static string GetAssetBundleFilePath(string filepath ,out string filename)
        {
			Debug.Log (eTTY.Resource,"GetAssetBundleFilePath() "+filepath);
            var FilePath = filepath.Split(new char[] { '/', '\\' });
            var paths = string.Empty;
            for (var i = 0; i < FilePath.Length - 1; i++)
            {
                paths += FilePath[i];
                if (i < FilePath.Length - 2) paths += "/";
            }
            filename = FilePath[FilePath.Length - 1];
            return paths;
        }
        /// <summary>
        /// Removes "Assets/Fixdata/", turns each '/' into "-_-", appends ".assetbundle" and returns
        /// cMd5.get of the result. For example, "Assets/Fixdata/ui/icon" is hashed as
        /// "ui-_-icon.assetbundle".
        /// </summary>
        public static string GetAssetBundleFileNameWithExecution(string path)
        {
            var Removed = path.Replace("Assets/Fixdata/", string.Empty);
            var Replace = Removed.Replace("/", "-_-") + ".assetbundle";
            var md5 = new Samurai.Security.cMd5();
            return md5.get(Replace);
        }
        /// <summary>
        /// Same as the asset bundle name but with a ".cpk" suffix, so a cpk and an asset bundle
        /// from the same path hash to different names.
        /// </summary>
        public static string GetCpkFileNameWithExecution(string path)
        {
            var Removed = path.Replace("Assets/Fixdata/", string.Empty);
            var Replace = Removed.Replace("/", "-_-") + ".cpk";
            var md5 = new Samurai.Security.cMd5();
            return md5.get(Replace);
        }

        public delegate aAssetLoader dAssetLoaderFactory(cAssetBundle ab, string path, eLoadType type);

        /// <summary>
        /// CreateAssetLoader indexes this table by (int)eLoadType, so entry order must match the
        /// enum values. It holds 14 entries and the last two both build cAssetLoaderTypeCatch; a
        /// type value of 14 or more throws IndexOutOfRangeException.
        /// </summary>
        static readonly dAssetLoaderFactory[] AssetLoaderFactory =
        {
            (ab,path,type)=>new cAssetLoaderTypeDlcManifest(ab,path,type),
            (ab,path,type)=>new cAssetLoaderTypeDlcManifestCommon(ab,path,type),
            (ab,path,type)=>new cAssetLoaderTypeManifest(ab,path,type),
            (ab,path,type)=>new cAssetLoaderTypeSingleObject(ab,path,type),
            (ab,path,type)=>new cAssetLoaderTypeSingleGameObject(ab,path,type),
            (ab,path,type)=>new cAssetLoaderTypeTextAsset(ab,path,type),
            (ab,path,type)=>new cAssetLoaderTypeTextAssetAll(ab,path,type),
            (ab,path,type)=>new cAssetLoaderTypeMultiObjectNoLoadAsset(ab,path,type,eLoadDataType.None),
            (ab,path,type)=>new cAssetLoaderTypeDependencies(ab,path,type),
            (ab,path,type)=>new cAssetLoaderTypeCpk(ab,path,type),
            (ab,path,type)=>new cAssetLoaderTypeMovie(ab,path,type),
            (ab,path,type)=>new cAssetLoaderTypeMultiTextAsset(ab,path,type),
            (ab,path,type)=>new cAssetLoaderTypeCatch(ab,path,type),
            (ab,path,type)=>new cAssetLoaderTypeCatch(ab,path,type),
        };
        #region ReleaseAssetBundle
        /// <summary>
        /// Calls Release on each atlas in array order.
        /// </summary>
        public static void ReleaseUIAtlases(cUIAtlas[] atlases)
        {
            for (int i = 0; i < atlases.Length; i++)
            {
                atlases[i].Release();
            }
        }
        #endregion ReleaseAssetBundle

        public bool IsLoading
        {
            get { return this.m_isLoading; }
            set { this.m_isLoading = value; }
        }
        /// <summary>
        /// True while any LoadAssetAsync request is still queued, including the one running now.
        /// </summary>
        public bool IsLoadingAssets
        {
            get
            {
                return (this.m_LoadAssetAsyncQueue.Count > 0);
            }
        }

        /// <summary>
        /// Copies in chunks until Read returns zero or less, writing only the number of bytes each
        /// read returned.
        /// </summary>
        public static void CopyToStream(Stream from, Stream to, long bufferSize = 1024L)
        {
            bufferSize = 0x1000 * 0x10;
            var buf = new byte[bufferSize];

            while (true)
            {
                var len = from.Read(buf, 0, buf.Length);
                if (len <= 0) break;
                to.Write(buf, 0, len);
            }
        }
        /// <summary>
        /// FileMode.Create truncates an existing file, then the whole array is written.
        /// </summary>
        public static void WriteFile(string path, byte[] bytes, long filesize)
        {
            var fs = new System.IO.FileStream(path, System.IO.FileMode.Create);
            fs.Write(bytes, 0, bytes.Length);
            fs.Close();
        }
        /// <summary>
        /// Coroutine that writes downloaded data to a file at path, or to a MemoryStream when
        /// onMemoryResultCallback is given. The source is bytes when non-null; otherwise it is the
        /// ".compress" file in the cache folder named after path. The data is zlib-inflated when
        /// isCompress is set. Setup failures report (e, false) and stop. Copy failures report
        /// whether the error was a write-stream IO error. The .compress file is deleted only after
        /// a copy with no error.
        /// </summary>
        static System.Collections.IEnumerator DlcStreamWriteAsync(string path, byte[] bytes, bool isCompress, Action<Stream, int> onMemoryResultCallback, Action<System.Exception, bool> errorCallback)
        {
            System.IO.Stream memory = null;
            System.IO.Stream reader = null;
            System.IO.Stream writer = null;
            var YieldBreak = false;
            var compressPath = string.Empty;
            var isReadForMemory = onMemoryResultCallback != null;
            try
            {
                if (bytes != null)
                {
                    // Wraps the caller's array.
                    memory = new System.IO.MemoryStream(bytes);
                }
                else
                {
                    // For example, path "/docs/abc" gives "<temporaryCachePath>/abc.compress".
                    compressPath = GetDownloadDataPath(path, ".compress");
                    if (System.IO.File.Exists(compressPath))
                    {
                        memory = System.IO.File.OpenRead(compressPath);
                    }
                    else
                    {
                        throw new FileNotFoundException(compressPath + "'s not found!");
                    }
                }

                // When compressed, reader wraps memory and memory is kept for later disposal; when
                // not, reader takes over the stream and memory is set to null so it is not
                // disposed twice.
                if (isCompress)
                    reader = ZlibUtilStream.Decompress(memory, ZlibFormat.Zlib);
                else
                {
                    reader = memory;
                    memory = null;
                }
                // FileMode.Create replaces any existing file at path.
                if (isReadForMemory == false)
                    writer = System.IO.File.Open(path, System.IO.FileMode.Create);
                else
                    writer = new MemoryStream();
            }
            catch (System.Exception e)
            {
                errorCallback(e, false);
                YieldBreak = true;
            }
            // C# does not allow yield inside a try that has a catch, so the failure is kept in a
            // flag and the coroutine stops here.
            if(YieldBreak)
                yield break;

            // cStreamWriter copies in 2048-byte steps while this coroutine checks Done once per
            // frame.
            var streamWriter = cStreamWriter.Start(reader, writer, 2048);
            while (!streamWriter.Done)
            {
                yield return null;
            }

            // On a copy error the streams are disposed and the method returns before the .compress
            // file is deleted.
            if (streamWriter.Error != null)
            {
                errorCallback(streamWriter.Error, streamWriter.ErrorState == cStreamWriter.eErrorState.WriteStreamIOException);
                try
                {
                    if (memory != null)
                        memory.Dispose();
                    if (writer != null)
                        writer.Dispose();
                    if (reader != null)
                        reader.Dispose();
                }
                catch (System.Exception ee)
                {
                    UnityEngine.Debug.LogError(ee.Message);
                }
                yield break;
            }

            try
            {
                // The callback gets the writer before it is disposed, along with the byte count
                // that cStreamWriter copied.
                if(isReadForMemory)
                    onMemoryResultCallback(writer, streamWriter.length);
                if (memory != null)
                    memory.Dispose();
                if (writer != null)
                    writer.Dispose();
                if (reader != null)
                    reader.Dispose();
            }
            catch (System.Exception e)
            {
                errorCallback(e, false);
            }
            if (string.IsNullOrEmpty(compressPath) == false)
                System.IO.File.Delete(compressPath);


        }
        /// <summary>
        /// Passes the IO-error flag through to the caller.
        /// </summary>
        public static System.Collections.IEnumerator DlcWriteFileAsync(string path, byte[] bytes, bool isCompress, Action<Exception, bool> errorCallback)
        {
            return DlcStreamWriteAsync(path, bytes, isCompress, null, (e, io) =>
            {
                errorCallback(e, io);
            });
        }
        /// <summary>
        /// MemoryStream.GetBuffer returns the internal buffer, which can be longer than the data,
        /// so Array.Resize trims it to the copied length; for example, 3000 bytes in a 4096-byte
        /// buffer become a 3000-byte array.
        /// </summary>
        public static System.Collections.IEnumerator DlcWriteOnMemoryAsync(string path, byte[] bytes, bool isCompress, Action<byte[]> onMemoryDataCallback, Action<Exception> errorCallback)
        {

            return DlcStreamWriteAsync(path, bytes, isCompress, (s, l) =>
            {
                var buffer = (s as MemoryStream).GetBuffer();
                Array.Resize<byte>(ref buffer, l);
                onMemoryDataCallback(buffer);
            }, (e, io) =>
            {
                errorCallback(e);
            });
        }
        /// <summary>
        /// Deletes only when the file exists.
        /// </summary>
        public static void DeleteFile(string path)
        {
            if (System.IO.File.Exists(path))
            {
                System.IO.File.Delete(path);
            }
        }

        /// <summary>
        /// Appends the DLC version without trailing slashes to the CDN base URL, then adds one of
        /// two fixed folder segments chosen by common, ending with '/'. For example, version "v1/"
        /// gives base + "v1/" + segment + "/".
        /// </summary>
        public static string GetCdnURL(bool common, string DlcVersion)
        {
            if (common)
                return Samurai.Network.cNetworkManager.GetInstance().cdnURL + DlcVersion.TrimEnd('/') + "/b5077c0466bfa3b3e196f02b87073354/";
            return Samurai.Network.cNetworkManager.GetInstance().cdnURL + DlcVersion.TrimEnd('/') + "/5c8c7cf0973a7f89471fdf7863f94be4/";
        }

        public static string GetBannerURL()
        {
            return Samurai.Network.cNetworkManager.GetInstance().bannerURL;
        }

        /// <summary>
        /// Hashes data_name into a cpk or asset bundle file name. It then gets remove patterns from
        /// cAssetBundleConstants. Each pattern is split into a directory and a file-name search
        /// pattern for Directory.GetFiles, and every match is deleted with its backslashes turned
        /// into '/'.
        /// </summary>
        public static void DeleteDlcContents(bool cpk, string data_name)
        {
            var path = !cpk ? GetAssetBundleFileNameWithExecution(data_name) : GetCpkFileNameWithExecution(data_name);
            var remove = cAssetBundleConstants.GetRemoveUrls(path);
            foreach (var url in remove)
            {
                var p = System.IO.Path.GetDirectoryName(url);
                var n = System.IO.Path.GetFileName(url);
                var fs = System.IO.Directory.GetFiles(p, n);
                foreach (var fss in fs)
                    DeleteFile(fss.Replace("\\", "/"));
            }
        }
        public static string GetDownloadDataPath(string url, string exe = ".compress")
        {
            var pathfilename = System.IO.Path.GetFileName(url);
            return cAssetBundle.GetCachePath() + pathfilename + exe;
        }

        static string MakeDirectroyNoExists(string path)
        {
            return path;
        }

        /// <summary>
        /// Computes the path once and reuses it; Initialize calls this by default.
        /// </summary>
        public static string GetDocumentsPath()
        {
            if (string.IsNullOrEmpty(g_DocumentsPath)) g_DocumentsPath = _GetDocumentsPath();
            return g_DocumentsPath;
        }
        /// <summary>
        /// On iPhone, takes SystemInfo.operatingSystem from its first digit and reads the major
        /// version before the first '.'. For example, "iOS 9.3.2" gives 9, which is at least 8, so
        /// persistentDataPath + "/" is used. A failed parse counts as 8. Below 8, the path drops
        /// the trailing "/Data" and the last folder from dataPath, then appends "/Documents/".
        /// Android uses persistentDataPath + "/", and other platforms use dataPath +
        /// "/../Documents/".
        /// </summary>
        private static string _GetDocumentsPath()
        {
            var DocumentsPath = string.Empty;
            switch (cAssetBundle.platform)
            {
                case RuntimePlatform.IPhonePlayer:
                    {
                        var version = SystemInfo.operatingSystem;
                        var verfixind = version.FindIndex(c => "0123456789".FindIndex(cc => cc == c) >= 0);
                        var verfix = version.Substring(verfixind, version.Length - verfixind);
                        var versionString = verfix.Split('.');
                        var floatVersionString = -1f;
                        if (float.TryParse(versionString[0], out floatVersionString) == false)
                        {
                            Debug.LogInfo("versionString calculate missing. string = " + verfix);

                            floatVersionString = 8f;
                        }
                        if (floatVersionString >= 8f)
                        {
                            return MakeDirectroyNoExists(cAssetBundle.persistentDataPath + "/");
                        }
                        else
                        {
                            DocumentsPath = cAssetBundle.dataPath.Substring(0, cAssetBundle.dataPath.Length - "/Data".Length);
                            DocumentsPath = DocumentsPath.Substring(0, DocumentsPath.LastIndexOf('/'));
                            return MakeDirectroyNoExists(DocumentsPath + "/Documents/");
                        }
                    }
                case RuntimePlatform.Android:
                    DocumentsPath = cAssetBundle.persistentDataPath;
                    return MakeDirectroyNoExists(DocumentsPath + "/");
                default:
                    return MakeDirectroyNoExists(cAssetBundle.dataPath + "/../Documents/");
            }
        }
        public static string GetCachePath()
        {
            return cAssetBundle.temporaryCachePath + "/";
        }
        /// <summary>
        /// Files in the cache folder; common and quest data share it.
        /// </summary>
        public static string[] GetCacheList(bool common)
        {
            // The listings are snapshots; files written later appear only after ClearPathCache or
            // InitPathCache runs.
            if (CachePathes == null) InitPathCache();
            return CachePathes;
        }
        /// <summary>
        /// Files in the documents folder, where downloads are written.
        /// </summary>
        public static string[] GetWorkList()
        {
            if (DocumentsPathes == null) InitPathCache();
            return DocumentsPathes;
        }
        public static void ClearPathCache()
        {
            DocumentsPathes = null;
            CachePathes = null;
        }
        /// <summary>
        /// Directory.GetFiles returns full paths, and matching code compares only their file names.
        /// </summary>
        public static void InitPathCache()
        {
            DocumentsPathes = System.IO.Directory.GetFiles(GetDocumentsPath());
            CachePathes = System.IO.Directory.GetFiles(GetCachePath());
        }
        /// <summary>
        /// Does nothing for an empty manifest list. A documents file matches when a manifest has
        /// the same fileName and a cache type other than OnMemory. An unmatched file is deleted
        /// only when its name has the shape 32 characters, '_', 32 characters (65 in all). A
        /// matched Cpk entry is deleted when cSoundManager.IsReleaseAndRemove returns true for its
        /// base name. The listings are taken again at the end.
        /// </summary>
        public static void DeleteNeedlessDLC(List<cDlcManifest> DlcManifestList)
        {
            if (DlcManifestList.Count == 0) return;
            var needlessDLC = g_DeleteNeedlessDLC_needlessDLC;
            needlessDLC.Clear();
            if (DocumentsPathes == null) InitPathCache();
            foreach (var path in DocumentsPathes)
            {
                var filename = System.IO.Path.GetFileName(path);
                int i = DlcManifestList.FindIndex(x => x.fileName == filename && x.cache != eCacheType.OnMemory);
                if (i < 0 && filename.Length == 65 && filename[32] == '_') needlessDLC.Add(path);
                if (i >= 0)
                {
                    var t = DlcManifestList[i];
                    if (t.dataType == eDataType.Cpk)
                    {
                        if (Samurai.Sound.cSoundManager.IsReleaseAndRemove(t.baseDlcName)) needlessDLC.Add(path);
                    }
                }
            }
            foreach (var path in needlessDLC)
            {
                System.IO.File.Delete(path);
            }
            InitPathCache();
        }
        /// <summary>
        /// Checks both listings by file name with IsSameDiscrimination; a null manifest gives
        /// false.
        /// </summary>
        public static bool ExistsForPathCache(cDlcManifest manifest)
        {
            if (DocumentsPathes == null) InitPathCache();

            if (manifest != null)
            {
                var pathes = new string[][] { DocumentsPathes, CachePathes };
                foreach (var ps in pathes)
                {
                    if (Array.Find(ps, x => CSObject.IsSameDiscrimination(System.IO.Path.GetFileName(x), manifest.fileName)) != null) return true;
                }
            }
            return false;
        }
        /// <summary>
        /// If a load is still running, a footprint is recorded through cGameManager and teardown
        /// continues anyway. Each dependency gets Unload, which drops this bundle's reference, and
        /// the list is set to null, so a second call skips this step.
        /// </summary>
        public void UnloadAssetBundle(bool unloadAllLoadedObjects)
        {
            if (this.m_isLoading || this.IsLoadingAssets)
            {
                cGameManager.SetSmartBeatExtraFootprint("cAssetBundle.UnloadAssetBundle:During data reading, it was called the release procedure!:" + this.url, "_uab", true);
            }
            if (this.m_dependenciesAssetBundle != null)
            {
                foreach (cAssetBundle ab in this.m_dependenciesAssetBundle)
                {
                    ab.Unload(unloadAllLoadedObjects);
                }
                this.m_dependenciesAssetBundle.Clear();
                this.m_dependenciesAssetBundle = null;
            }

            if (this.m_loadWWW != null)
            {
                this.m_loadWWW.Unload(unloadAllLoadedObjects);
                this.m_loadWWW = null;
            }
        }

        /// <summary>
        /// base.Release decrements the count. At zero or below, teardown runs in this order: drop
        /// object references, release the borrowed pool, unload the data and dependencies, release
        /// the loader, and unregister from the manager.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects = false)
        {
            var count = base.Release();
            if (count <= 0)
            {

                this.m_loadObject = null;
                this.m_loadTextAssets = null;

                if (this.m_refAssetPool != null)
                {
                    this.m_refAssetPool.Release();
                    this.m_refAssetPool = null;
                }

                this.UnloadAssetBundle(unloadAllLoadedObjects);
                this.ReleaseAssetLoader();
                if (cResourceManager.GetInstance() != null)
                    cResourceManager.GetInstance().RemoveAssetBundleList(this);
            }
        }

        /// <summary>
        /// Registers with the manager on the change from 0 to 1, so a bundle whose count went back
        /// to zero registers again on its next reference.
        /// </summary>
        public override int AddReference()
        {
            var count = base.AddReference();
            if (count == 1)
            {
                cResourceManager.GetInstance().AddAssetBundleList(this);
            }
            return count;
        }
        /// <summary>
        /// Goes through Unload so teardown runs, then returns the remaining count; Unload calls
        /// base.Release, which avoids recursion.
        /// </summary>
        public override int Release()
        {
            Unload(false);
            return ReferenceCount;
        }

        /// <summary>
        /// Caches the Application paths and platform so the static getters can return them later
        /// without calling Application again.
        /// </summary>
        public static void Initialize(bool withGetDocumentsPath=true)
        {
            _dataPath = UnityEngine.Application.dataPath;
            _persistentDataPath = UnityEngine.Application.persistentDataPath;
            _temporaryCachePath = UnityEngine.Application.temporaryCachePath;
            _platform = UnityEngine.Application.platform;

            UnityEngine.Debug.Log("dataPath=" + _dataPath);
            UnityEngine.Debug.Log("persistentDataPath=" + _persistentDataPath);
            UnityEngine.Debug.Log("temporaryCachePath=" + _temporaryCachePath);
            UnityEngine.Debug.Log("platform=" + _platform);

            if(withGetDocumentsPath)
                GetDocumentsPath();
        }

        /// <summary>
        /// Reinitialises when the cached value is empty; the persistentDataPath and
        /// temporaryCachePath getters below do the same.
        /// </summary>
        public static string dataPath
        {
            get
            {
                if (String.IsNullOrEmpty(_dataPath))
                {
                    //レガシー処置
                    Initialize(false);
                }
                return _dataPath;
            }
        }

        public static string persistentDataPath
        {
            get
            {
                if (String.IsNullOrEmpty(_persistentDataPath))
                {
                    //レガシー処置
                    Initialize(false);
                }
                return _persistentDataPath;
            }
        }

        public static string temporaryCachePath
        {
            get
            {
                if (String.IsNullOrEmpty(_temporaryCachePath))
                {
                    //レガシー処置
                    Initialize(false);
                }
                return _temporaryCachePath;
            }
        }

        public static RuntimePlatform platform
        {
            get
            {
                if (_platform == RuntimePlatform.tvOS)
                {
                    //レガシー処置
                    Initialize(false);
                }
                return _platform;
            }
        }

        /// <summary>
        /// Releases any previous loader before building the new one from the factory table.
        /// </summary>
        private void CreateAssetLoader(eLoadType type, string path)
        {
            if (this.m_assetLoader != null)
                this.ReleaseAssetLoader();

            this.m_assetLoader = AssetLoaderFactory[(int)type](this,path,type);
        }

        /// <summary>
        /// Records a footprint if a load is still running, but releases the loader anyway.
        /// </summary>
        private void ReleaseAssetLoader()
        {
            if (this.m_assetLoader != null)
			{
				if(this.m_isLoading || this.IsLoadingAssets)
				{
					cGameManager.SetSmartBeatExtraFootprint("cAssetBundle.ReleaseAssetLoader:During data reading, it was called the release procedure!:" + this.url, "_ual", true);
				}
                this.m_assetLoader.Release();
                this.m_assetLoader = null;
            }
        }

        public static bool isDownloadUsed()
        {
            bool isUsed = true;

            return isUsed;
        }

        /// <summary>
        /// Download path: used when the loader has a DLC manifest and the manager is not in editor
        /// mode, or when the loader has a system data type; otherwise assets come from resources.
        /// The exit label always clears m_isLoading. UpdateAssetData runs only when the code
        /// reaches the end normally, not when it jumps to the label.
        /// </summary>
        public IEnumerator LoadAsync()
        {
			cYieldSlicer slicer = Samurai.cYieldSlicer.globalSlicer;


			bool isErrorDialog=false;
            if ((m_assetLoader.DLCManifest != null && (this.mng.editorMode == false && isDownloadUsed()))
                || m_assetLoader.systemDataType != eSystemDataType.None)
            {
				// Either shared from an in-flight handler or created here, and released after the
				// asset load or on abort. Before that, the coroutine waits each frame while the
				// manager already tracks DownloadHanderLimit (4) handlers.
				aDownloadHandler downloadHandler = null;

				//When you are more than downloads ... waiting until I can

                while (this.mng.DownloadHanlderList.Count >= cAssetBundle.DownloadHanderLimit)
                    yield return null;

				//重複 ... 面倒になるので焼き増しスルー施行
				if (slicer.isYield)
					yield return null;

				//重複管理
				aDownloadHandler adh=null;
				// A handler already running for the same abname is found by its DetermineName.
				adh = this.mng.DownloadHanlderList.Find(x => CSObject.IsSameDiscrimination(x.DetermineName, m_assetLoader.abname));

                // After waiting for it to finish, the handler is shared only when the loader types
                // are equal or are the Dependencies and MultiObjectNoLoadAsset pair in either
                // order. Otherwise a new handler is created below.
                if (adh != null)
                {
                    while (!adh.isDone) yield return null;

                    //重複 ... 面倒になるので焼き増しスルー施行
                    if (slicer.isYield)
                        yield return null;

                    if (adh.assetLoader != null)
                    {
                        if (adh.assetLoader.type == m_assetLoader.type ||
                            ((adh.assetLoader.type == eLoadType.Dependencies && m_assetLoader.type == eLoadType.MultiObjectNoLoadAsset) ||
                             (adh.assetLoader.type == eLoadType.MultiObjectNoLoadAsset && m_assetLoader.type == eLoadType.Dependencies)))
                        {
                            downloadHandler = adh;
                            downloadHandler.AddReference();
                        }
                    }
                    //重複 ... 面倒になるので焼き増しスルー施行
                    if (slicer.isYield)
                        yield return null;
                }

				// slicer.isYield gives up a frame when the global slicer decides this frame's work
				// budget is used.
				if (slicer.isYield)
					yield return null;
                //New download if not sharing enabled

                if (downloadHandler == null)
                {
                    // System data is always held in memory.
                    if (m_assetLoader.systemDataType != eSystemDataType.None)
                    {
                        downloadHandler = new cDownloadHandlerTypeOnMemory(m_assetLoader);
                    }
                    else
                    {
                        // m_mng is already set here because mng was read by the wait loop. Without
                        // cacheSettingUsed the data goes to Documents, otherwise to Cache. Any
                        // basename containing "Param/" is forced to OnMemory. For example, a
                        // non-common "Param/x" gets cDownloadHandlerTypeOnMemory, while a common
                        // one goes to storage with false.
                        var cache = ((!m_mng.cacheSettingUsed) ? eCacheType.Documents : eCacheType.Cache);
                        m_assetLoader.DLCManifest.cache = cache;

                        if (m_assetLoader.basename.IndexOf("Param/") != -1)
                        {
                            m_assetLoader.DLCManifest.cache = eCacheType.OnMemory;
                        }
                        switch (m_assetLoader.DLCManifest.cache)
                        {
                            case eCacheType.UnityCache:
                            case eCacheType.Cache:
                                downloadHandler = new cDownloadHandlerTypeOnStrage(m_assetLoader, true);
                                break;
                            case eCacheType.Documents:
                                downloadHandler = new cDownloadHandlerTypeOnStrage(m_assetLoader, false);
                                break;
                            case eCacheType.OnMemory:
                                if (m_assetLoader.isCommon)
                                    downloadHandler = new cDownloadHandlerTypeOnStrage(m_assetLoader, false);
                                else
                                    downloadHandler = new cDownloadHandlerTypeOnMemory(m_assetLoader);
                                break;
                        }
                    }
					//重複 ... 面倒になるので焼き増しスルー施行
					if (slicer.isYield)
						yield return null;
                    // DetermineName is set to abname so later loads of the same bundle find this
                    // handler in the shared-handler search.
                    downloadHandler.downloadOnly = m_downloadOnly;
                    downloadHandler.background = m_background;
                    m_assetLoader.DetermineName = DetermineName.Trim('/');
                    downloadHandler.AddReference();
                    downloadHandler.DetermineName = m_assetLoader.abname;
					//重複 ... 面倒になるので焼き増しスルー施行
					if (slicer.isYield)
						yield return null;
					// When Initialize fails, the URL is kept, the handler is released and the load
					// ends without reading assets.
					if (downloadHandler.Initialize() == false)
                    {
                        m_url = downloadHandler.url;
                        downloadHandler.Release();
                        downloadHandler = null;
                        goto __LoadExit;
                    }
					//重複 ... 面倒になるので焼き増しスルー施行
					if (slicer.isYield)
						yield return null;
                    // Permanently is passed as a lambda so the download reads its current value.
                    yield return downloadHandler.LoadAsync(m_loader, () => Permanently);
					
					//重複 ... 面倒になるので焼き増しスルー施行
					if (slicer.isYield)
						yield return null;

                    // An exception here shows an Invalid error dialog, then aborts the game
                    // through cGameManager.
                    try
                    {
                        m_loadWWW = downloadHandler.www;
                        if (m_loadWWW != null)
                        {
                            m_loadWWW.Permanently = m_permanently;
                        }
                        m_dependenciesAssetBundle = downloadHandler.dependenciesAssetBundle;
                    }
                    catch (Exception aE)
                    {
                        isErrorDialog = true;
                        cLog.Get().PoolErrorLog(Text.Get("HttpErrorCode_InvalidCode") + " " + aE.Message, "Invalid Error", null);
                    }
                    if (isErrorDialog)
                    {
                        cDlcErrorHandler errorDialog = new cDlcErrorHandler(cDlcErrorHandler.eDialogMode.Invalid);
                        yield return errorDialog.ErrorDialog();
                        cGameManager.Abort(null);
                    }
                }
                else
                {

                    // A shared handler's cWWW also belongs to another bundle, so it takes an extra
                    // reference here.
                    try
                    {
                        m_loadWWW = downloadHandler.www;
                        m_loadWWW.AddReference();

                        m_dependenciesAssetBundle = downloadHandler.dependenciesAssetBundle;
                    }
                    catch (Exception aE)
                    {
                        isErrorDialog = true;
                        cLog.Get().PoolErrorLog(Text.Get("HttpErrorCode_InvalidCode") + " " + aE.Message, "Invalid Error", null);
                    }
                    if (isErrorDialog)
                    {
                        cDlcErrorHandler errorDialog = new cDlcErrorHandler(cDlcErrorHandler.eDialogMode.Invalid);
                        yield return errorDialog.ErrorDialog();
                        cGameManager.Abort(null);
                    }
                }

				//重複 ... 面倒になるので焼き増しスルー施行
				m_url = downloadHandler.url;
				// Throws, for example, when the loader was released while this coroutine waited;
				// in that case the load ends with a warning.
				try
				{
					m_assetLoader.DetermineName = DetermineName.Trim('/');
				}
				catch (Exception)
				{
					Debug.LogWarning("cAssetBundle.ReleaseAssetLoader:During data reading, it was called the release procedure! : " + m_url);
					goto __LoadExit;
				}
				// An aborted download is released and no assets are read.
				if (downloadHandler.abort)
				{
					downloadHandler.Release();
					downloadHandler = null;
					goto __LoadExit;
				}
                // The loader reads assets from the cWWW, then this bundle's reference to the
                // handler is dropped.
                yield return m_assetLoader.LoadAssetAsync(m_loadWWW);
                downloadHandler.Release();
                downloadHandler = null;

            }
            else
            {
                // Loads from resources in one step, then yields a single frame.
                try
                {
                    m_assetLoader.DetermineName = DetermineName.Trim('/');
                    m_assetLoader.LoadAssetFromResource();
                }
                catch (Exception)
                {
                    Debug.LogWarning("cAssetBundle.ReleaseAssetLoader:During data reading, it was called the release procedure! : " + m_url);
                    goto __LoadExit;
                }
                yield return null;
            }
            UpdateAssetData();

		// Reached on success and by every goto exit.
		__LoadExit:
			m_isLoading = false;
		}

        /// <summary>
        /// Copies the loader's result into this bundle's fields by data type. None and Objects keep
        /// their results in the asset pool. A missing loader records a footprint and returns.
        /// </summary>
        void UpdateAssetData()
        {
            if (m_assetLoader == null)
            {
                cGameManager.SetSmartBeatExtraFootprint("asset loader is null!", "_ab", true);
                return;
            }
            switch (m_assetLoader.dataType)
            {
                case eLoadDataType.None:
                case eLoadDataType.Objects:
                    break;
                case eLoadDataType.Manifest:
                    this.m_manifest = m_assetLoader.manifest;
                    break;
                case eLoadDataType.Text:
                    this.m_loadText = m_assetLoader.text;
                    break;
                case eLoadDataType.TextAssets:
                    this.m_loadTextAssets = m_assetLoader.textAssets;
                    break;
            }
        }

        /// <summary>
        /// Runs the name check through cThread. The check uses the borrowed pool when one is bound
        /// and the bundle's own pool otherwise. Names found in neither are collected for loading. A
        /// name found in the borrowed pool but absent from the own pool is added to the own pool
        /// with an extra reference. The callback runs only when some names still need loading, so
        /// the caller sees null otherwise.
        /// </summary>
        private IEnumerator LoadAssetPreProcessAsync(string[] prefabNames, Action<string[]> loadNameCallback)
        {
            var loadNamesList = m_LoadAssetPreProcessAsync_loadNamesList;
            loadNamesList.Clear();
            if (m_assetLoader.isAddLoadEnabled == false)
            {
                UnityEngine.Debug.LogError("Load Asset Process:deny type = " + m_assetLoader.type);
                yield break;
            }
            yield return cThread.Start(() =>
            {
                var pool = this.m_refAssetPool == null ? m_assetLoader.assetPool : this.m_refAssetPool;
                foreach (var prefabName in prefabNames)
                {
                    var pfb = pool.Find(x => CSObject.IsSameDiscrimination(prefabName, x.name));
                    if (pfb == null)
                        loadNamesList.Add(prefabName);
                    else
                    {
                        if (this.m_refAssetPool != null && m_assetLoader.assetPool.Find(x => CSObject.IsSameDiscrimination(prefabName, x.name)) == null)
                        {
                            m_assetLoader.assetPool.AddItem(pfb, prefabName);
                            pfb.AddReference();
                        }
                    }
                }
            });
            if (loadNamesList.Count == 0)
                yield break;
            loadNameCallback(loadNamesList.ToArray());
        }


        /// <summary>
        /// The ticket is the counter value before it is incremented. Two calls get tickets 0 and 1,
        /// and the second waits until the first dequeues.
        /// </summary>
        public void LoadAssetAsync(params string[] prefabNames)
        {
            var count = this.m_LoadingAssetsCounter;
            this.m_LoadAssetAsyncQueue.Enqueue(this.m_LoadingAssetsCounter++);
            this.m_loader.StartCoroutine(_LoadAssetAsync(count, prefabNames));
        }
        /// <summary>
        /// An empty queue here means no ticket was enqueued for this coroutine, so it logs and
        /// stops.
        /// </summary>
        private IEnumerator _LoadAssetAsync(int myCount, params string[] prefabNames)
        {
            if (this.m_LoadAssetAsyncQueue.Count == 0)
            {
                UnityEngine.Debug.LogException(new UnityException("_LoadAssetAsync: fatal error!"));
                yield break;
            }
            // Waits until no full load is running and this ticket is at the head of the queue.
            while (this.m_isLoading || this.m_LoadAssetAsyncQueue.Peek() != myCount)
                yield return null;

            string[] loadNames = null;
            yield return LoadAssetPreProcessAsync(prefabNames, (x) => { loadNames = x; });

            // Checks again after the pre-process, since a full load may have started while it ran.
            while (this.m_isLoading || this.m_LoadAssetAsyncQueue.Peek() != myCount)
                yield return null;

            // Nothing left to load: the ticket is removed without calling UpdateAssetData.
            if (loadNames == null)
            {
                this.m_LoadAssetAsyncQueue.Dequeue();
                yield break;
            }

            // If the data is not downloaded yet, Load runs first. This ticket stays at the head
            // while m_isLoading holds the wait.
            if (m_assetLoader.DLCManifest != null && this.mng.editorMode == false && isDownloadUsed())
            {
                if (m_loadWWW == null)
                {
                    Load();
                    while (this.m_isLoading || this.m_LoadAssetAsyncQueue.Peek() != myCount)
                        yield return null;
                }
                // The loader is null when the bundle was released during the waits; only a warning
                // is logged.
                if (m_assetLoader == null)
                {
                    Debug.LogWarning("cAssetBundle.ReleaseAssetLoader:During data reading, it was called the release procedure! : " + m_url);
                }
                else
                {
                    yield return m_assetLoader.LoadAssetsAsync(m_loadWWW, loadNames);
                }

            }
            else
            {
                if (m_assetLoader == null)
                {
                    Debug.LogWarning("cAssetBundle.ReleaseAssetLoader:During data reading, it was called the release procedure! : " + m_url);
                }
                else
                {
                    yield return m_assetLoader.LoadAssetsFromResource(loadNames);
                }
            }
            // Dequeueing removes this ticket from the head of the queue, so the next waiting
            // request can start.
            UpdateAssetData();

            this.m_LoadAssetAsyncQueue.Dequeue();
        }
        /// <summary>
        /// The flag is set before StartCoroutine, so queued requests see a running load even during
        /// the coroutine's first synchronous step.
        /// </summary>
        public void Load()
        {
            this.m_isLoading = true;
            this.m_loader.StartCoroutine(LoadAsync());
        }

    }
}
