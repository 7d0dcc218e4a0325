/*
 * Walks the parallel ItemGacha arrays of GalnovoDemoDataPool and turns each slot with a positive
 * item id into an ILoad. Samurai entries become a SamuraiLoad and every other category becomes an
 * ItemLoad. Each loader's init coroutine creates its thumbnail prefab controller on the UI layer,
 * fills it with data, waits for its atlas to load and then shows it. dispose releases that atlas
 * again. The caller receives an array copy of a shared static list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Samurai.App.Demo;

namespace Samurai.App.Demo
{
    /// <summary>
    /// Builds one thumbnail loader per drawn entry from the parallel ItemGacha arrays in
    /// GalnovoDemoDataPool.
    /// </summary>
    class GalnovoDemoDataPoolExtention
    {
        /// <summary>
        /// Reused by every call and cleared at the start of LoadGacha, which is why the method
        /// returns a ToArray copy instead of the list.
        /// </summary>
        static List<ILoad> loads = new List<ILoad>();
        public static ILoad[] LoadGacha(aSceneController controller)
        {
            // The category array's length bounds the loop, so ItemGacha_ItemId, ItemGacha_IsNew
            // and ItemGacha_Count must each be at least as long as it.
            var cat = GalnovoDemoDataPool.ItemGacha_Category;
            loads.Clear();

            for (int i = 0; i < cat.Length; i++)
            {
                var id = GalnovoDemoDataPool.ItemGacha_ItemId[i];
                // Slots with an id of zero or below are skipped, so they produce no loader and
                // take no index.
                if (id <= 0) continue;
                var category = cat[i];
                var isNew = GalnovoDemoDataPool.ItemGacha_IsNew[i];
                var count = GalnovoDemoDataPool.ItemGacha_Count[i];

                ILoad load;
                if (category == App.Common.eItemCategory.Samurai)
                {
                    // loads.Count is the position among kept entries, not i: with ids {5, 0, 7}
                    // the two loaders get indexes 0 and 1. Samurai loaders get no drawn count.
                    load = new SamuraiLoad(new Samurai.App.Common.cPrefabControllerCommonSamuraiThumb(controller), category, isNew, id, loads.Count, controller);
                }
                else
                {
                    // Item loaders also carry the drawn count from ItemGacha_Count.
                    load = new ItemLoad(new Samurai.App.Common.cPrefabControllerCommonItemThumb(controller), category, isNew, id, loads.Count, controller, count);
                }

                loads.Add(load);
            }

            // Because the static list is cleared on the next call, this copy is what callers
            // should keep.
            return loads.ToArray();
        }
    }

    /// <summary>
    /// Loader for a non-samurai thumbnail; it holds its construction arguments and applies them in
    /// init.
    /// </summary>
    class ItemLoad : ILoad
    {
        readonly App.Common.cPrefabControllerCommonItemThumb item;
        readonly App.Common.eItemCategory category;
        readonly bool isNew;
        readonly int id;
        readonly int i;
        readonly aSceneController cont;
        readonly int count;


        public ItemLoad(App.Common.cPrefabControllerCommonItemThumb thumbnailController, App.Common.eItemCategory category,
            bool isNew, int id, int i, aSceneController controller, int count)
        {
            this.item = thumbnailController;
            this.category = category;
            this.isNew = isNew;
            this.id = id;
            this.i = i;
            this.cont = controller;
            this.count = count;
        }

        public App.Common.cPrefabControllerCommonItemThumb prerabController()
        {
            return item;
        }
        public int index()
        {
            return i;
        }

        /// <summary>
        /// Pumps each nested coroutine by hand and re-yields every step, so whoever runs init waits
        /// for creation and atlas loading in order. Data is set only after create completes and
        /// before the atlas loads.
        /// </summary>
        public System.Collections.IEnumerator init()
        {
            var e = item.create(eLayer.UI, 500);
            while (e.MoveNext()) yield return e.Current;
            if (category == App.Common.eItemCategory.Weapon)
            {
                // Weapon entries reinterpret the id as an eWeapon value. Every other category
                // passes the id as an unsigned item id together with the drawn count.
                item.setWeapon(new App.Common.cWeapon((App.Common.eWeapon)id, 0), false, App.Common.eItemThumbType.None);
            }
            else
            {
                item.setItem(new App.Common.cItem(category, (uint)id, count), App.Common.eItemThumbType.Normal);
            }
            e = item.loadAtlas();
            while (e.MoveNext()) yield return e.Current;

            item.setNew(true, true);

            item.Show(0);
        }

        /// <summary>
        /// The root name is fixed per loader type, "ItemThumb" here and "SamuraiThumb" for samurai.
        /// </summary>
        public string rootName()
        {
            return "ItemThumb";
        }

        public void dispose()
        {
            item.releaseAtlas();
        }
    }

    /// <summary>
    /// Loader for a samurai thumbnail. It follows the same create, fill, load-atlas and show
    /// sequence as ItemLoad.
    /// </summary>
    class SamuraiLoad : ILoad
    {
        readonly App.Common.cPrefabControllerCommonSamuraiThumb item;
        readonly App.Common.eItemCategory category;
        readonly bool isNew;
        readonly int id;
        readonly int i;
        readonly aSceneController cont;

        public SamuraiLoad(App.Common.cPrefabControllerCommonSamuraiThumb thumbnailController, App.Common.eItemCategory category, bool isNew, int id, int i, aSceneController controller)
        {
            this.item = thumbnailController;
            this.category = category;
            this.isNew = isNew;
            this.id = id;
            this.i = i;
            this.cont = controller;
        }

        public App.Common.cPrefabControllerCommonSamuraiThumb prerabController()
        {
                 return item;
        }
        public int index()
        {
                 return i;
        }

        public System.Collections.IEnumerator init()
        {
            var e = item.create(eLayer.UI, 500);
            while (e.MoveNext()) yield return e.Current;

            // Samurai data is looked up through the controller's ParamManager, with the id cast to
            // eSamurai.
            var samData = cont.ParamManager.getSamuraiData((App.Common.eSamurai)id);
            item.setSamurai(new App.Common.cSamurai(samData, (uint)id), App.Common.eSamuraiThumbType.Normal);

            e = item.loadAtlas();
            while (e.MoveNext()) yield return e.Current;

            // The new marker follows the isNew value taken from the pool.
            item.setNew(isNew);

            item.Show(0);
        }

        public string rootName()
        {
            return "SamuraiThumb";
        }

        public void dispose()
        {
            item.releaseAtlas();
        }
    }
}
