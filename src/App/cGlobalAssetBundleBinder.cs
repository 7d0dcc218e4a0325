/*
 * Holds asset bundle binders that are pinned with Permanently, for shared actors, effects, UI
 * atlases and prefabs, and for per-entry thumbnails and atlases requested later. Initialize reads
 * the system memory size to decide HighSpecMode, fills the fixed m_Resident table, waits until
 * each binder has finished loading and then calls Standby on each. The has/load method pairs cache
 * on-demand binders in arrays that are allocated lazily and indexed by an ID or by a page derived
 * from it, and they load only in HighSpecMode. Uninitialize releases every non-null binder and
 * nulls the arrays, so the next use starts afresh.
 */
namespace Samurai.App {
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using UnityEngine;
    using Samurai.App.Common;
    using Debug = Samurai.Debug;

    public class cGlobalAssetBundleBinder
    {
        /// <summary>
        /// HighSpecMode is true only when the reported system memory is strictly above this many
        /// MB: 1024 gives true, 768 gives false.
        /// </summary>
        private const int LimitMemorySizeMB = 768;
        /// <summary>
        /// Set by Booting from SystemInfo.systemMemorySize; it stays 0 until then, so HighSpecMode
        /// reads false before Initialize runs.
        /// </summary>
        private int m_systemMemorySizeMB;

        /// <summary>
        /// Slot indices into m_Resident; Max sizes the array, so a new slot must be added before
        /// Max.
        /// </summary>
        public enum eResident
        {
            Actor_Public_CommonSettings,
            ParticleDLC_ActorEffect_Battle,
            ParticleDLC_ActorEffect_HardAttack,
            UI_GenericAtlas,
            UI_FieldAtlas,
            UI_CommonAtlas,
            UI_HomeAtlasCommon,
            UI_HomeAtlasQuest,
            UI_CommonUI,
            UI_HomeUI,
            UI_Actor2DDummyItemThumb,
            UI_ActorPublicCommonSettings,

            Max
        }

        /// <summary>
        /// Wraps a resident binder with a flag that says whether Standby should unload its asset
        /// bundle once loading has finished.
        /// </summary>
        public class cBinder
        {
            /// <summary>
            /// Fixed at construction; in Initialize only the UI group passes true.
            /// </summary>
            bool unloadAssetBundle;
            public cBinder(bool _unloadAssetBundle, cAssetBundleBinder _binder){
                unloadAssetBundle=_unloadAssetBundle;
                binder=_binder;
            }
            public cAssetBundleBinder binder{ get; private set; }
            /// <summary>
            /// Delegates to the wrapped binder; Initialize polls it once per frame until loading
            /// ends.
            /// </summary>
            public bool IsLoading{
                get{ return binder.IsLoading; }
            }
            /// <summary>
            /// Called after loading has finished: pins the binder as permanent, takes additive
            /// pooling from HighSpecMode, and calls UnloadAssetBundle(false) only for binders built
            /// with the unload flag.
            /// </summary>
            public void Standby(bool HighSpecMode){
                binder.Permanently=true;
                binder.assetPoolAdditiveMode=HighSpecMode;
                if(unloadAssetBundle) binder.assetBundle.UnloadAssetBundle(false);
            }
            public void Release(){
                binder.Release();
            }
        }
        /// <summary>
        /// Indexed by eResident. Slots stay null for entries that were never generated, such as
        /// UI_GenericAtlas when downloads are not used or the high-spec-only UI entries, so every
        /// loop over it checks for null.
        /// </summary>
        cBinder[] m_Resident;

        /// <summary>
        /// On-demand binder caches filled by the load methods below; each is allocated on first use
        /// by its has method and nulled by its unload method.
        /// </summary>
        cAssetBundleBinder[] m_samuraiThumb;
        cAssetBundleBinder[] m_samuraiActor2D;
        cAssetBundleBinder[] m_samuraiActor;
        cAssetBundleBinder[] m_kunoichiThumb;
        cAssetBundleBinder[] m_kunoichiActor2D;
        cAssetBundleBinder[] m_kunoichiMark;
        cAssetBundleBinder[] m_kunoichiPursuit;

        /// <summary>
        /// Jagged by item category: the outer array gets a fixed 31 slots, and each inner array is
        /// allocated when its category is first queried.
        /// </summary>
        cAssetBundleBinder[][] m_ItemThumb;
        cAssetBundleBinder[][] m_Item;
        cAssetBundleBinder[] m_weaponActor;

        public cGlobalAssetBundleBinder()
        {
        }

        /// <summary>
        /// Looked up on every access rather than cached.
        /// </summary>
        cResourceManager ResourceManager{
            get{ return cResourceManager.GetInstance(); }
        }

        public bool HighSpecMode{
            get{ return m_systemMemorySizeMB>LimitMemorySizeMB; }
        }

        // resident
        cBinder GenerateBinder(bool unloadAssetBundle, string path, params string[] assetArray){
            // Starts a load through the resource manager for the path and asset names; the
            // returned binder may still be loading, which Initialize waits out through IsLoading.
            return new cBinder(unloadAssetBundle, ResourceManager.LoadBinder(path, assetArray));
        }
        /// <summary>
        /// Only caches the memory size; Initialize calls it first so that HighSpecMode is valid for
        /// the rest of the setup.
        /// </summary>
        public void Booting(){
            m_systemMemorySizeMB=SystemInfo.systemMemorySize;
        }
        /// <summary>
        /// Returns null unless downloads are in use and m_Resident has been built, because the
        /// UI_GenericAtlas slot is filled only under that condition; otherwise it casts the named
        /// object to a GameObject and takes its UIAtlas component.
        /// </summary>
        public UIAtlas GetGenericAtlas()
        {
            if (cAssetBundle.isDownloadUsed() && m_Resident != null)
            {
                return ((GameObject)m_Resident[(int)eResident.UI_GenericAtlas].binder.assetBundle.GetObjectFromName("GenericAtlas")).GetComponent<UIAtlas>();
            }
            return null;
        }
        public IEnumerator Initialize()
        {
            Booting();
            Debug.LogInfo("HighSpecMode="+HighSpecMode+", memory size="+m_systemMemorySizeMB+"MB");
            // The heavier first group is built only while m_Resident is null; later calls skip it
            // and rebuild only the UI entries below.
            if(m_Resident==null){
                // 最初に内包配列を作る
                m_Resident=new cBinder[(int)eResident.Max];

                // 若干重めだけどあると便利系
                // actor共通
                m_Resident[(int)eResident.Actor_Public_CommonSettings]=GenerateBinder(false, "Actor/Public/CommonSettings");
                m_Resident[(int)eResident.ParticleDLC_ActorEffect_Battle]=GenerateBinder(false, "ParticleDLC/ActorEffect_Battle");
                m_Resident[(int)eResident.ParticleDLC_ActorEffect_HardAttack]=GenerateBinder(false, "ParticleDLC/ActorEffect_HardAttack");

                // UI のアトラス共通
                if (cAssetBundle.isDownloadUsed())
                {
                    // Only when downloads are in use; otherwise this slot stays null and
                    // GetGenericAtlas returns null.
                    m_Resident[(int)eResident.UI_GenericAtlas] = GenerateBinder(false, "UI/GenericAtlas", "GenericAtlas");
                }
                m_Resident[(int)eResident.UI_CommonAtlas]=GenerateBinder(false, "UI/CommonAtlas");
                m_Resident[(int)eResident.UI_FieldAtlas]=GenerateBinder(false, "UI/FieldAtlas");
                m_Resident[(int)eResident.UI_HomeAtlasCommon]=GenerateBinder(false, "UI/HomeAtlasCommon");
                m_Resident[(int)eResident.UI_HomeAtlasQuest]=GenerateBinder(false, "UI/HomeAtlasQuest");

                // 上記それぞれロード
                // Generic用は後ほど
                foreach(cBinder binder in m_Resident){
                    if(binder!=null){
                        while(binder.IsLoading){ yield return null; }
                        binder.binder.rewriteDetermineNameForHash();
                    }
                }
				// Runs only after the loop above, so every binder in the first group has finished
				// loading by then.
				yield return cResourceManager.GetInstance().OverrideGenericAtlas(eLayer.Generic);
            }

            // UI 共通
            ArrayList commonPrefabs=new ArrayList();
            commonPrefabs.Add("SamuraiThumb");
            commonPrefabs.Add("ItemThumb");
            commonPrefabs.Add("UISkillIcon");
            commonPrefabs.Add("UICommandSkillButton");
            commonPrefabs.Add("UIHexIcon");
            commonPrefabs.Add("UIStaminaGauge");
            commonPrefabs.Add("UIStaminaGauge2");
            // High-spec devices also keep the background and the item info popups among the loaded
            // prefabs.
            if(HighSpecMode){
                commonPrefabs.Add("Background");
                commonPrefabs.Add("UIItemInfoPopup");
                commonPrefabs.Add("UIItemInfoPopupWeapon");
                commonPrefabs.Add("UIItemInfoPopupSamurai");
            }
            // ToArray with typeof(string) gives a string[] of the names in the order they were
            // added.
            string[] commonPrefabsArray=(string[])commonPrefabs.ToArray(typeof(string));
            // Built with the unload flag, so Standby unloads this bundle after the listed prefabs
            // have loaded.
            m_Resident[(int)eResident.UI_CommonUI]=GenerateBinder(true, "UI/Common", commonPrefabsArray);

            // UI ホーム
            if(HighSpecMode){
                string[] HomePrefabs={"UIKunoichiList","UIKunoichiListThumbnail"};
                m_Resident[(int)eResident.UI_HomeUI]=GenerateBinder(true, "UI/Home", HomePrefabs);
            }

            // DummyItemThumb
			if(HighSpecMode){
                m_Resident[(int)eResident.UI_Actor2DDummyItemThumb]=GenerateBinder(true, "Actor2D/DummyItemThumb/No000");
            }

			// common 
			if(HighSpecMode){
                // Same path as the Actor_Public_CommonSettings slot, but held in its own slot with
                // the unload flag set.
                m_Resident[(int)eResident.UI_ActorPublicCommonSettings]=GenerateBinder(true, "Actor/Public/CommonSettings");
            }

            // ロード終了を待つ
            while(IsLoadingUI){ 
                yield return null; 
            }

            // assetBundle開放
            if(m_Resident!=null){
                // Standby runs only after all loading has ended, so no bundle is unloaded while
                // its binder is still loading.
                foreach(cBinder binder in m_Resident){ 
                    if(binder!=null) binder.Standby(HighSpecMode);
                }
            }
        }
        /// <summary>
        /// True while any non-null resident binder is still loading; false when m_Resident is null.
        /// </summary>
        bool IsLoadingUI{
            get{
                if(m_Resident!=null){
                    foreach(cBinder binder in m_Resident){ 
                        if(binder!=null && binder.IsLoading) return true; 
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// Nulling m_Resident makes the next Initialize rebuild the whole resident table.
        /// </summary>
        public void Uninitialize()
        {
            // 内部
            if(m_Resident!=null){
                foreach(cBinder binder in m_Resident){ 
                    if(binder!=null) binder.Release();
                }
                m_Resident=null;
            }
            
            // サムライ
            unloadSamuraiThumb();
            unloadSamuraiActor2D();
            unloadSamuraiActor();

            // くのいち
            unloadKunoichiThumb();
            unloadKunoichiActor2D();
            unloadKunoichiMark();
            unloadKunoichiPursuit();

            // アイテム
            unloadItemThumb();
            unloadItem();

            unloadWeaponActor();
        }

        /// <summary>
        /// Allocates the page array on the first call from cSamuraiData.Count, one page per 100
        /// entries plus one: a Count of 250 gives 3 pages, and AtlasSrc 137 maps to page 1. The
        /// load methods call this first, so the array exists before they index it.
        /// </summary>
        public bool hasSamuraiThumb(cSamuraiData data)
        {
            int page=0;
            if(m_samuraiThumb==null){
                int count=cSamuraiData.Count;
                page=count/100 + 1;
                m_samuraiThumb=new cAssetBundleBinder[page];
            }
            page=(int)data.AtlasSrc/100;
            return m_samuraiThumb[page]!=null;
        }
        /// <summary>
        /// In low-spec mode it returns at once without loading. The slot is filled before the load
        /// is awaited, so a has call made during the load already returns true and does not start a
        /// second load for that page.
        /// </summary>
        public IEnumerator loadSamuraiThumb(cSamuraiData data)
        {
            if(HighSpecMode){
                if(!hasSamuraiThumb(data)){
                    int page=(int)data.AtlasSrc/100;
                    string dir=Path.GetDirectoryName(data.ThumbAtlasPath);
                    bool load=false;
                    m_samuraiThumb[page]=ResourceManager.MakeBinder(delegate(cAssetBundleBinder abb){
                        load=true;
                    },dir);
                    m_samuraiThumb[page].Permanently=true;
                    m_samuraiThumb[page].assetPoolAdditiveMode=true;

                    // LoadAsync is awaited only if the MakeBinder callback has already set load by
                    // the time MakeBinder returns.
                    if(load){ yield return m_samuraiThumb[page].LoadAsync(dir); }
                    m_samuraiThumb[page].assetBundle.UnloadAssetBundle(false);
                }
            }
        }
        /// <summary>
        /// Releases each loaded page and nulls the array, so the next has call reallocates it from
        /// the current Count.
        /// </summary>
        void unloadSamuraiThumb()
        {
            if(m_samuraiThumb!=null){
                foreach(cAssetBundleBinder binder in m_samuraiThumb){
                    if(binder!=null) binder.Release();
                }
                m_samuraiThumb=null;
            }
        }

        /// <summary>
        /// Not paged: one slot per entry, indexed directly by AtlasSrc and sized from
        /// cSamuraiData.Count on the first call.
        /// </summary>
        public bool hasSamuraiActor2D(cSamuraiData data)
        {
            if(m_samuraiActor2D==null){
                int count=cSamuraiData.Count;
                m_samuraiActor2D=new cAssetBundleBinder[count];
            }
            return (m_samuraiActor2D[(int)data.AtlasSrc]!=null);
        }
        public IEnumerator loadSamuraiActor2D(cSamuraiData data)
        {
            if(HighSpecMode){
                if(!hasSamuraiActor2D(data)){
                    int id=(int)data.AtlasSrc;
                    string dir=Path.GetDirectoryName(data.AtlasPath);
                    bool load=false;
                    m_samuraiActor2D[id]=ResourceManager.MakeBinder(delegate(cAssetBundleBinder abb){
                        load=true;
                    },dir);
                    m_samuraiActor2D[id].Permanently=true;
                    m_samuraiActor2D[id].assetPoolAdditiveMode=true;

                    if(load){ yield return m_samuraiActor2D[id].LoadAsync(dir); }
                    m_samuraiActor2D[id].assetBundle.UnloadAssetBundle(false);
                }
            }
        }
        void unloadSamuraiActor2D()
        {
            if(m_samuraiActor2D!=null){
                foreach(cAssetBundleBinder binder in m_samuraiActor2D){
                    if(binder!=null) binder.Release();
                }
                m_samuraiActor2D=null;
            }
        }

        /// <summary>
        /// Same layout as hasSamuraiActor2D, but kept in a separate array for the actor bundles.
        /// </summary>
        public bool hasSamuraiActor(cSamuraiData data)
        {
            if(m_samuraiActor==null){
                int count=cSamuraiData.Count;
                m_samuraiActor=new cAssetBundleBinder[count];
            }
            return (m_samuraiActor[(int)data.AtlasSrc]!=null);
        }
        /// <summary>
        /// Loads from the directory of ActorPath and otherwise follows the same steps as
        /// loadSamuraiThumb.
        /// </summary>
        public IEnumerator loadSamuraiActor(cSamuraiData data)
        {
            if(HighSpecMode){
                if(!hasSamuraiActor(data)){
                    int id=(int)data.AtlasSrc;
                    string dir=Path.GetDirectoryName(data.ActorPath);
                    bool load=false;
                    m_samuraiActor[id]=ResourceManager.MakeBinder(delegate(cAssetBundleBinder abb){
                        load=true;
                    },dir);
                    m_samuraiActor[id].Permanently=true;
                    m_samuraiActor[id].assetPoolAdditiveMode=true;

                    if(load){ yield return m_samuraiActor[id].LoadAsync(dir); }
                    m_samuraiActor[id].assetBundle.UnloadAssetBundle(false);
                }
            }
        }
        void unloadSamuraiActor()
        {
            if(m_samuraiActor!=null){
                foreach(cAssetBundleBinder binder in m_samuraiActor){
                    if(binder!=null) binder.Release();
                }
                m_samuraiActor=null;
            }
        }

        /// <summary>
        /// Pages by ID in steps of 100: ID 205 maps to page 2.
        /// </summary>
        public bool hasKunoichiThumb(cKunoichiData data)
        {
            int page=0;
            if(m_kunoichiThumb==null){
                int count=cKunoichiData.Count;
                page=count/100 + 1;
                m_kunoichiThumb=new cAssetBundleBinder[page];
            }
            page=(int)data.ID/100;
            return m_kunoichiThumb[page]!=null;
        }
        public IEnumerator loadKunoichiThumb(cKunoichiData data)
        {
            if(HighSpecMode){
                if(!hasKunoichiThumb(data)){
                    int id=(int)data.ID/100;
                    string dir=Path.GetDirectoryName(data.ThumbAtlasPath);
                    bool load=false;
                    m_kunoichiThumb[id]=ResourceManager.MakeBinder(delegate(cAssetBundleBinder abb){
                        load=true;
                    },dir);
                    m_kunoichiThumb[id].Permanently=true;
                    m_kunoichiThumb[id].assetPoolAdditiveMode=true;

                    if(load){ yield return m_kunoichiThumb[id].LoadAsync(dir); }
                    m_kunoichiThumb[id].assetBundle.UnloadAssetBundle(false);
                }
            }
        }
        void unloadKunoichiThumb()
        {
            if(m_kunoichiThumb!=null){
                foreach(cAssetBundleBinder binder in m_kunoichiThumb){
                    if(binder!=null) binder.Release();
                }
                m_kunoichiThumb=null;
            }
        }

        /// <summary>
        /// Pages in steps of 10 rather than 100: a Count of 45 gives 5 pages, and ID 23 maps to
        /// page 2.
        /// </summary>
        public bool hasKunoichiActor2D(cKunoichiData data)
        {
            int page=0;
            if(m_kunoichiActor2D==null){
                int count=cKunoichiData.Count;
                page=count/10 + 1;
                m_kunoichiActor2D=new cAssetBundleBinder[page];
            }
            page=(int)data.ID/10;
            return m_kunoichiActor2D[page]!=null;
        }
        /// <summary>
        /// The skin mode only selects the directory to load; the slot is keyed by the ID page
        /// alone.
        /// </summary>
        public IEnumerator loadKunoichiActor2D(cKunoichiData data, eKunoichiSkinMode skinMode)
        {
            if(HighSpecMode){
                if(!hasKunoichiActor2D(data)){
                    int id=(int)data.ID/10;
                    string dir=Path.GetDirectoryName(data.AtlasPathFromSkin(skinMode));
                    bool load=false;
                    m_kunoichiActor2D[id]=ResourceManager.MakeBinder(delegate(cAssetBundleBinder abb){
                        load=true;
                    },dir);
                    m_kunoichiActor2D[id].Permanently=true;
                    m_kunoichiActor2D[id].assetPoolAdditiveMode=true;

                    if(load){ yield return m_kunoichiActor2D[id].LoadAsync(dir); }
                    m_kunoichiActor2D[id].assetBundle.UnloadAssetBundle(false);
                }
            }
        }
        void unloadKunoichiActor2D()
        {
            if(m_kunoichiActor2D!=null){
                foreach(cAssetBundleBinder binder in m_kunoichiActor2D){
                    if(binder!=null) binder.Release();
                }
                m_kunoichiActor2D=null;
            }
        }

        /// <summary>
        /// One slot per kunoichi, indexed directly by ID.
        /// </summary>
        public bool hasKunoichiMark(cKunoichiData data)
        {
            if(m_kunoichiMark==null){
                int count=cKunoichiData.Count;
                m_kunoichiMark=new cAssetBundleBinder[count];
            }
            return (m_kunoichiMark[(int)data.ID]!=null);
        }
        public IEnumerator loadKunoichiMark(cKunoichiData data)
        {
            if(HighSpecMode){
                if(!hasKunoichiMark(data)){
                    int id=(int)data.ID;
                    string dir=Path.GetDirectoryName(data.MarkPath);
                    bool load=false;
                    m_kunoichiMark[id]=ResourceManager.MakeBinder(delegate(cAssetBundleBinder abb){
                        load=true;
                    },dir);
                    m_kunoichiMark[id].Permanently=true;
                    m_kunoichiMark[id].assetPoolAdditiveMode=true;

                    if(load){ yield return m_kunoichiMark[id].LoadAsync(dir); }
                    m_kunoichiMark[id].assetBundle.UnloadAssetBundle(false);
                }
            }
        }
        void unloadKunoichiMark()
        {
            if(m_kunoichiMark!=null){
                foreach(cAssetBundleBinder binder in m_kunoichiMark){
                    if(binder!=null) binder.Release();
                }
                m_kunoichiMark=null;
            }
        }

        public bool hasKunoichiPursuit(cKunoichiData data)
        {
            if(m_kunoichiPursuit==null){
                int count=cKunoichiData.Count;
                m_kunoichiPursuit=new cAssetBundleBinder[count];
            }
            return (m_kunoichiPursuit[(int)data.ID]!=null);
        }
        /// <summary>
        /// The skin mode only selects the directory; the slot is keyed by ID alone.
        /// </summary>
        public IEnumerator loadKunoichiPursuit(cKunoichiData data, eKunoichiSkinMode skinMode)
        {
            if(HighSpecMode){
                if(!hasKunoichiPursuit(data)){
                    int id=(int)data.ID;
                    string dir=Path.GetDirectoryName(data.PursuitPathFromSkin(skinMode));
                    bool load=false;
                    m_kunoichiPursuit[id]=ResourceManager.MakeBinder(delegate(cAssetBundleBinder abb){
                        load=true;
                    },dir);
                    m_kunoichiPursuit[id].Permanently=true;
                    m_kunoichiPursuit[id].assetPoolAdditiveMode=true;

                    if(load){ yield return m_kunoichiPursuit[id].LoadAsync(dir); }
                    m_kunoichiPursuit[id].assetBundle.UnloadAssetBundle(false);
                }
            }
        }
        void unloadKunoichiPursuit()
        {
            if(m_kunoichiPursuit!=null){
                foreach(cAssetBundleBinder binder in m_kunoichiPursuit){
                    if(binder!=null) binder.Release();
                }
                m_kunoichiPursuit=null;
            }
        }

        /// <summary>
        /// A negative thumb ID reports false before anything is allocated. The page is IDtoIntThumb
        /// divided by ThumbFrac when that is positive, otherwise the ID itself: ID 45 with
        /// ThumbFrac 20 maps to page 2, and with ThumbFrac 0 to slot 45.
        /// </summary>
        public bool hasItemThumb(iItemData data)
        {
            if(data.IDtoIntThumb<0) return false;
            if(m_ItemThumb==null){
                m_ItemThumb=new cAssetBundleBinder[31][];
            }
            if(m_ItemThumb[data.category]==null){
                m_ItemThumb[data.category]=new cAssetBundleBinder[data.IDMaxThumb];
            }
            int thumbFrac=data.ThumbFrac;
            int page=(thumbFrac>0 ? data.IDtoIntThumb/thumbFrac : data.IDtoIntThumb);
            return m_ItemThumb[data.category][page]!=null;
        }
        /// <summary>
        /// Repeats the page calculation from hasItemThumb, so it writes the same slot that was
        /// checked.
        /// </summary>
        public IEnumerator loadItemThumb(iItemData data)
        {
            if(HighSpecMode){
                if(!hasItemThumb(data)){
                    int thumbFrac=data.ThumbFrac;
                    int page=(thumbFrac>0 ? data.IDtoIntThumb/thumbFrac : data.IDtoIntThumb);
                    string dir=Path.GetDirectoryName(data.GetThumbAtlasPath());
                    bool load=false;
                    m_ItemThumb[data.category][page]=ResourceManager.MakeBinder(delegate(cAssetBundleBinder abb){
                        load=true;
                    },dir);
                    m_ItemThumb[data.category][page].Permanently=true;
                    m_ItemThumb[data.category][page].assetPoolAdditiveMode=true;

                    if(load){ yield return m_ItemThumb[data.category][page].LoadAsync(dir); }
                    m_ItemThumb[data.category][page].assetBundle.UnloadAssetBundle(false);
                }
            }
        }
        /// <summary>
        /// Releases the binders in every allocated category and then nulls the outer array.
        /// </summary>
        void unloadItemThumb()
        {
            if(m_ItemThumb!=null){
                foreach(cAssetBundleBinder[] bindArray in m_ItemThumb){
                    if(bindArray!=null){
                        foreach(cAssetBundleBinder binder in bindArray){
                            if(binder!=null) binder.Release();
                        }
                    }
                }
                m_ItemThumb=null;
            }
        }

        /// <summary>
        /// Same scheme as hasItemThumb, using IDtoInt, AtlasFrac and IDMax for the main atlas.
        /// </summary>
        public bool hasItem(iItemData data)
        {
            if(data.IDtoInt<0) return false;
            if(m_Item==null){
                m_Item=new cAssetBundleBinder[31][];
            }
            if(m_Item[data.category]==null){
                m_Item[data.category]=new cAssetBundleBinder[data.IDMax];
            }
            int atlasFrac=data.AtlasFrac;
            int page=(atlasFrac>0 ? data.IDtoInt/atlasFrac : data.IDtoInt);
            return m_Item[data.category][page]!=null;
        }
        public IEnumerator loadItem(iItemData data)
        {
            if(HighSpecMode){
                if(!hasItem(data)){
                    int atlasFrac=data.AtlasFrac;
                    int page=(atlasFrac>0 ? data.IDtoInt/atlasFrac : data.IDtoInt);
                    string dir=Path.GetDirectoryName(data.GetAtlasPath());
                    bool load=false;
                    m_Item[data.category][page]=ResourceManager.MakeBinder(delegate(cAssetBundleBinder abb){
                        load=true;
                    },dir);
                    m_Item[data.category][page].Permanently=true;
                    m_Item[data.category][page].assetPoolAdditiveMode=true;

                    if(load){ yield return m_Item[data.category][page].LoadAsync(dir); }
                    m_Item[data.category][page].assetBundle.UnloadAssetBundle(false);
                }
            }
        }
        void unloadItem()
        {
            if(m_Item!=null){
                foreach(cAssetBundleBinder[] bindArray in m_Item){
                    if(bindArray!=null){
                        foreach(cAssetBundleBinder binder in bindArray){
                            if(binder!=null) binder.Release();
                        }
                    }
                }
                m_Item=null;
            }
        }

        /// <summary>
        /// Allocated once with a fixed 2001 slots and indexed directly by weapon ID.
        /// </summary>
        public bool hasWeaponActor(cWeaponData data)
        {
            if(m_weaponActor==null){
                m_weaponActor=new cAssetBundleBinder[2001];
            }
            return (m_weaponActor[(int)data.ID]!=null);
        }
        public IEnumerator loadWeaponActor(cWeaponData data)
        {
            if(HighSpecMode){
                if(!hasWeaponActor(data)){
                    int id=(int)data.ID;
                    string dir=Path.GetDirectoryName(data.ActorPath);
                    bool load=false;
                    m_weaponActor[id]=ResourceManager.MakeBinder(delegate(cAssetBundleBinder abb){
                        load=true;
                    },dir);
                    m_weaponActor[id].Permanently=true;
                    m_weaponActor[id].assetPoolAdditiveMode=true;

                    if(load){ yield return m_weaponActor[id].LoadAsync(dir); }
                    m_weaponActor[id].assetBundle.UnloadAssetBundle(false);
                }
            }
        }
        void unloadWeaponActor()
        {
            if(m_weaponActor!=null){
                foreach(cAssetBundleBinder binder in m_weaponActor){
                    if(binder!=null) binder.Release();
                }
                m_weaponActor=null;
            }
        }
    }
}
