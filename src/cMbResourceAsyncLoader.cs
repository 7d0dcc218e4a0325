/*
 * Loads a cSoResource or a cUIAtlas by path, reusing one the resource manager already holds and
 * otherwise starting a coroutine that fetches the asset bundle. Callers poll IsLoading and then
 * read SoResource, UIAtlas or NotFound. The loader registers with cResourceManager in Awake, and
 * when its own count reaches zero it unregisters and destroys its GameObject. A resource the
 * coroutine creates gets one reference for each reference the loader holds at that moment.
 */
using System;
using System.Collections;
using System.IO;
using Samurai.App;
using Samurai.Network;
using Samurai.SDebug;
using UnityEngine;

namespace Samurai
{
    public class cMbResourceAsyncLoader : aMbReferenceObject
    {
        private bool m_IsLoading;
        private bool m_NotFound;
        private cSoResource m_SoResource;
        private cUIAtlas m_UIAtlas;
        /// <summary>
        /// In DLC mode the coroutines only make sure the asset's directory is loaded and cached;
        /// they never fill SoResource or UIAtlas.
        /// </summary>
        private bool m_DLCDownloadMode = false;

        public cMbResourceAsyncLoader()
        {
        }

        public bool DLCDownloadMode
        {
            get
            {
                return m_DLCDownloadMode;
            }
            set
            {
                m_DLCDownloadMode = value;
            }
        }

        public bool NotFound
        {
            get { return m_NotFound; }
        }

        public cSoResource SoResource
        {
            get { return m_SoResource; }
            set { m_SoResource = value; }
        }

        public cUIAtlas UIAtlas
        {
            get { return m_UIAtlas; }
            set { m_UIAtlas = value; }
        }

        public bool IsLoading
        {
            get { return m_IsLoading; }
        }

        public override void Awake()
        {
            base.Awake();
            cResourceManager.GetInstance().AddResourceLoaderList(this);
        }

        public override int Release()
        {
            int referenceCount = base.Release();
            if (referenceCount <= 0)
            {
                if (cResourceManager.GetInstance() != null)
                {
                    cResourceManager.GetInstance().RemoveResourceLoaderList(this);


                }

                // The GameObject is destroyed even when the manager is already gone.
                UnityEngine.Object.Destroy (this.gameObject);
                return 0;
            }
            return referenceCount;
        }

        public void LoadSoResource(string path)
        {
            // A resource found in the manager is taken as is and gets no extra references from
            // this loader, unlike one the coroutine creates.
            cSoResource so = cResourceManager.GetInstance().FindSoResource(path);
            if (so == null)
            {
                this.m_IsLoading = true;
                StartCoroutine(LoadSoResourceCoroutine(path));

            } else {
                this.m_IsLoading = false;
                m_SoResource = so;
            }


        }

        public void LoadUIAtlas(string path)
        {
            cUIAtlas atlas = cResourceManager.GetInstance().FindAtlas(path);
            if (atlas == null)
            {
                this.m_IsLoading = true;

                StartCoroutine(LoadUIAtlasCoroutine(path));
            } else {
                this.m_IsLoading = false;
                m_UIAtlas = atlas;
            }


        }

        private IEnumerator LoadSoResourceCoroutine(string path)
        {
            cAssetBundle ab = null;

            if (this.m_DLCDownloadMode)
            {
                // Only the directory part of path is loaded, and only when the load-all cache does
                // not have it yet.
                string dirName = Path.GetDirectoryName(path);
                if (!cResourceManager.GetInstance().IsExistsLoadAllFromPathCache(dirName))
                {
                    ab = cResourceManager.GetInstance().LoadDirectory(dirName, true, true);
                    // The bundle is marked permanent before the wait. The handle is released after
                    // loading and set to null, so the creation block below is skipped.
                    ab.Permanently = true;
                    while (ab.IsLoading)
                    {
                        yield return null;
                    }
                    ab.Release();
                    ab = null;
                }
            }
            else
            {
                ab = cResourceManager.GetInstance().Load(path, false);
                ab.Permanently = true;
                while (ab.IsLoading)
                {
                    yield return null;
                }
                // A missing object releases the bundle at once and sets NotFound. IsLoading still
                // ends false, so callers must check NotFound.
                if (ab.Object == null)
                {
                    ab.Release();
                    m_NotFound = true;
                }
            }
            if (ab != null && ab.Object != null)
            {
                cMemoryUsedChecker memChecker = null;
                // The first pool item's memory checker, when there is one, is shared with the new
                // resource.
                if (ab.assetPool != null && ab.assetPool.Count>0) {
                    cAssetPoolItem item = ab.assetPool[0] as cAssetPoolItem;
                    if (item!=null) {
                        memChecker = item.memChecker;
                    }
                }
                m_SoResource = new cSoResource(ab.Object as aSo, memChecker);
                m_SoResource.DetermineName = path;
                // If the loader holds two references, the new resource gets two AddReference calls
                // on top of whatever its constructor gives.
                for (int i = 0; i < ReferenceCount; i++)
                {
                    m_SoResource.AddReference();
                }
                // The bundle handle is released once the resource wraps its object.
                ab.Release();
            }

            this.m_IsLoading = false;

        }

        private IEnumerator LoadUIAtlasCoroutine(string path)
        {
            cAssetBundle ab = null;

            if (this.m_DLCDownloadMode)
            {
                string dirName = Path.GetDirectoryName(path);
                if (!cResourceManager.GetInstance().IsExistsLoadAllFromPathCache(dirName))
                {

                    ab = cResourceManager.GetInstance().LoadDirectory(dirName, true, true);
                    ab.Permanently = true;
                    while (ab.IsLoading)
                    {
                        yield return null;
                    }
                    ab.Release();
                    ab = null;
                }
            }
            else
            {
                ab = cResourceManager.GetInstance().LoadGameObject(path);
                ab.Permanently = true;
                while (ab.IsLoading)
                {
                    yield return null;
                }
                if (ab.Object == null)
                {
                    m_NotFound = true;
                    ab.Release();
                }
            }

            if (ab != null && ab.Object != null)
            {
                // A copy of the loaded object is instantiated and given the source name, dropping
                // the (Clone) suffix Unity adds. It is then parented under the resource manager's
                // loader object.
                UnityEngine.GameObject atlasObj = (UnityEngine.GameObject)(UnityEngine.Object.Instantiate(ab.Object));
                atlasObj.name = ab.Object.name;
                CSTransform.SetParent(atlasObj, cResourceManager.GetLoader().gameObject, true);
                m_UIAtlas = new cUIAtlas(atlasObj.GetComponent<UIAtlas>());
                m_UIAtlas.DetermineName = path;
                for (int i = 0; i < ReferenceCount; i++)
                {
                    m_UIAtlas.AddReference();
                }
                ab.Release();
                // The checker component ties the instantiated GameObject to the cUIAtlas wrapper.
                cMbResourceChecker resCheck = atlasObj.AddComponent<cMbResourceChecker>();

                resCheck.Initialize(eResourceChecker.UIAtlas, m_UIAtlas);
            }

            this.m_IsLoading = false;

        }
    }
}
