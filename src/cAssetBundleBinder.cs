/*
 * Loads a cAssetBundle for a path and a set of prefab names, and ties the bundle's lifetime to
 * this object's reference count. The bundle is either derived from another binder's bundle or
 * loaded as a directory through cResourceManager. LoadAsync runs as a coroutine that advances one
 * frame at a time until loading finishes, then names the bundle and takes the first reference,
 * which registers the binder with the manager. Release at zero unloads the bundle, unregisters the
 * binder and asks for unused assets to be unloaded.
 */
namespace Samurai
{
    using Samurai.App;
    using System.Collections;
    using UnityEngine;

    public class cAssetBundleBinder : aReferenceObject
    {
        private readonly cAssetBundleBinder m_baseBinder;
        public cAssetBundleBinder(string _DeterminePrefabName)
        {
            this.DeterminePrefabName = _DeterminePrefabName;
            this.m_baseBinder = null;
        }

        public cAssetBundleBinder(string _DeterminePrefabName, cAssetBundleBinder baseBinder)
        {
            this.DeterminePrefabName = _DeterminePrefabName;
            this.m_baseBinder = baseBinder;
        }

        public string DeterminePrefabName { get; private set; }

        public cAssetBundle assetBundle { get; private set; }
        /// <summary>
        /// Reports true before LoadAsync has assigned a bundle, so callers can poll it right after
        /// Load without a null check.
        /// </summary>
        public bool IsLoading
        {
            get
            {
                if (this.assetBundle == null)
                {
                    return true;
                }
                else
                {
                    return this.m_IsLoading;
                }
            }
        }
        private bool m_IsLoading;
        /// <summary>
        /// Holds a Permanently value set before the bundle exists, so LoadAsync can apply it after
        /// loading.
        /// </summary>
        private bool m_PermanentlyReserved;
        public bool Permanently
        {
            get
            {
                if (this.assetBundle == null)
                {
                    return false;
                }
                return this.assetBundle.Permanently;
            }
            set
            {
                m_PermanentlyReserved = value;
                if (this.assetBundle != null)
                {
                    this.assetBundle.Permanently = value;
                }
            }
        }

        public bool assetPoolAdditiveMode
        {
            get
            {
                if (this.assetBundle == null)
                {
                    return false;
                }
                return this.assetBundle.assetPoolAdditiveMode;
            }
            // Without a bundle the value is dropped, unlike Permanently.
            set
            {
                if (this.assetBundle != null)
                {
                    this.assetBundle.assetPoolAdditiveMode = value;
                }
            }
        }

        public IEnumerator LoadAsync(string path, params string[] prefabNames)
        {
            this.m_IsLoading = true;

            if (this.m_baseBinder != null)
            {
                // The base binder's bundle is read at this moment, so if that binder has not
                // finished loading it is still null.
                this.assetBundle = new cAssetBundle(this.m_baseBinder.assetBundle, path, eLoadType.MultiObjectNoLoadAsset);

                this.assetBundle.LoadAssetAsync(prefabNames);

                while (this.assetBundle.IsLoadingAssets)
                {
                    yield return null;
                }

                this.DetermineName = path;
                // The bundle name joins path and prefab name, so path chars/a with prefab hero
                // gives chars/a_hero.
                this.assetBundle.DetermineName = this.DetermineName + "_" + this.DeterminePrefabName;
                this.AddReference();

                /// prefab はメモリに常駐させておきたいので、 SamuraiShodown には cAssetBundleBinder.Permanently=true をして、メモリを解放しない
            }
            else
            {
                this.assetBundle = cResourceManager.GetInstance().LoadDirectory(path, false, false);

                while (this.assetBundle.IsLoading)
                {
                    yield return null;
                }

                this.assetBundle.LoadAssetAsync(prefabNames);

                while (this.assetBundle.IsLoadingAssets)
                {
                    yield return null;
                }

                this.DetermineName = path;
                this.assetBundle.DetermineName = this.DetermineName + "_" + this.DeterminePrefabName;
                this.AddReference();

                /// prefab はメモリに常駐させておきたいので、 SamuraiShodown には cAssetBundleBinder.Permanently=true をして、メモリを解放しない
            }

            /// prefab はメモリに常駐させておきたいので、 SamuraiShodown には cAssetBundleBinder.Permanently=true をして、メモリを解放しない
            if (m_PermanentlyReserved)
            {
                // Only a reserved true is applied; a reserved false leaves the bundle's setting as
                // loaded.
                this.assetBundle.Permanently = m_PermanentlyReserved;
            }

            this.m_IsLoading = false;
        }

        public void Load(string path, params string[] prefabNames)
        {
            // Returns at once; watch IsLoading to know when the bundle is ready.
            cGameManager.StartCoroutine(this.LoadAsync(path, prefabNames));
        }

        public override int AddReference()
        {
            int referenceCount = base.AddReference();
            // Only the first reference registers the binder, and that happens at the end of
            // LoadAsync.
            if (referenceCount == 1)
            {
                cResourceManager.GetInstance().AddAssetBundleBinderList(this);
            }
            return referenceCount;
        }

        public void rewriteDetermineNameForHash()
        {
            var manager = cResourceManager.GetInstance();
            // Looks up the DLC manifest by the directory name held in DetermineName. On a hit,
            // both the binder and its bundle are renamed to the manifest's fileName, so name bg
            // with hash 1f gives bg_1f. With no manifest nothing changes, and assetBundle must
            // already be set.
            var manifest = manager.getDlcManifest(DetermineName, eDLCManifestGetMode.DirectoryName);
            if (manifest == null) {
                return;
            }
            var file_name = manifest.fileName;
            this.DetermineName = file_name;
            assetBundle.DetermineName = file_name;
        }

        public override int Release()
        {
            int referenceCount = base.Release();
            if (referenceCount <= 0)
            {
                // Needs a finished LoadAsync, because assetBundle is dereferenced here.
                this.assetBundle.Unload(false);

                if (cResourceManager.GetInstance() != null)
                {
                    cResourceManager.GetInstance().RemoveAssetBundleBinderList(this);
                }
                cGameManager.UnloadUnusedAssets ();
            }
            return referenceCount;
        }

    }
}
