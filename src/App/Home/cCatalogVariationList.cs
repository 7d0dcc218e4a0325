/*
 * Holds the variations sharing one catalog ID, each paired with an open flag, and keeps a running
 * count of open ones. Add appends and counts. AddEnemy first merges into an existing variation of
 * the same element, only ever turning a flag from closed to open. cCatalogList keys and orders
 * buckets by CatalogID, uses CountOpen and IsOpenAny for visibility, and picks a thumbnail entry
 * through getOne or getFirst. Sort orders variations by rarity, by rarity and ID, or by element,
 * depending on Type.
 */
using System.Collections;

using System.Collections.Generic;
using Samurai.App.Common;
namespace Samurai.App.Home {
  namespace Catalog {

    /// <summary>
    /// echo Catalog List has List more than one catalog as variation.
    /// </summary>
    public class cCatalogVariationList
    {
        private eCatalogType		    m_Type;         // Catalog type.

        /// <summary>
        /// The meaning depends on the caller: a SortNo for samurai, weapons, enemies and items, a
        /// Story value or a samurai for quests.
        /// </summary>
        private int			            m_CatalogID;    // Sort ID for CatalogList.

        /// <summary>
        /// Only Add and AddEnemy change open flags, and both update this count with them, so it
        /// always equals the number of open variations.
        /// </summary>
        private int			            m_CountOpen;    // The number of open in list.

        private ArrayList               m_List;         // Variation List.

        /// <summary>
        /// Constructors.
        /// </summary>
        public cCatalogVariationList(eCatalogType type, int sortId)
        {
            m_CatalogID = sortId;
            m_CountOpen = 0;
            m_Type = type;
            m_List = new ArrayList();
        }

        /// <summary>
        /// Add variation.
        /// </summary>
        public void Add(object obj, bool isopen)
        {
            // No duplicate check: adding the same object twice makes two variations and, if open,
            // counts twice.
            m_List.Add(new _VariationItem(obj, isopen));
            if (isopen) {
                m_CountOpen++;
            }
        }

        /// <summary>
        /// Add enemy variation.
        /// </summary>
        public void AddEnemy(cEnemyData data, bool isopen)
        {
            // same elemnt check.
            foreach (_VariationItem _item in m_List) {
                // Every variation in the list is cast to cEnemyData, so this is only for enemy
                // buckets.
                cEnemyData  _enemy = (cEnemyData)_item.Item;
                
                // A matching element keeps the first enemy's data and only upgrades its flag. For
                // example, a closed fire enemy followed by an open fire enemy leaves one
                // variation, open, with CountOpen 1.
                if (_enemy.Element == data.Element) {
                    if (isopen && !_item.IsOpen) {
                        _item.IsOpen = true;
                        m_CountOpen++;
                    }
                    return;
                }
            }
            Add(data, isopen);
        }

        /// <summary>
        /// Get variation item. 
        /// </summary>
        public T get<T>(int idx) 
        {
            // An index at or past Count gives default(T). A stored object that is not a T makes
            // the cast throw InvalidCastException.
            if (idx >= m_List.Count) {
                return default(T);
            }
            return (T)(((_VariationItem)m_List[idx]).Item);
        }

        /// Get item for thumbnail. If open, return a latest opened catalog param. If not open, return catalog param.
        /// <summary>
        public T getOne<T>()
        {
            if (m_List == null) {
                return default(T);
            }
            if (m_List.Count == 0) {
                return default(T);
            }
            // Variation 0 is the fallback whether or not it is open. The loop walks from the end
            // down to index 1 and takes the last open variation; flags closed, closed, open return
            // index 2, and all closed return index 0.
            object      rtn = ((_VariationItem)m_List[0]).Item;
            if (m_List.Count > 1) {
                for (int i = m_List.Count - 1; i > 0; i--) {
                    _VariationItem _item = (_VariationItem)m_List[i];

                    if (_item.IsOpen) {
                        rtn = _item.Item;
                        break;
                    }
                }
            }
            return (T)rtn;
        }

        /// Get item for thumbnail. Get first item.
        /// <summary>
        public T getFirst<T>()
        {
            if (m_List == null) {
                return default(T);
            }
            if (m_List.Count == 0) {
                return default(T);
            }
            // Ignores open flags entirely, unlike getOne.
            object      rtn = ((_VariationItem)m_List[0]).Item;
            return (T)rtn;
        }

        /// <summary>
        /// Count variation.
        /// </summary>
        public int Count
        {
            get {
                return m_List.Count;
            }
        }
        /// <summary>
        /// Count open variation.
        /// </summary>
        public int CountOpen
        {
            get {
                return m_CountOpen;
            }
        }

        /// <summary>
        /// Sort varitation.
        /// </summary>
        public void Sort()
        {
            // Only these four types are sorted; other types keep the order in which variations
            // were added.
            switch (Type) {
                case eCatalogType.Samurai:
                    m_List.Sort(new _SamSort());
                    break;
                case eCatalogType.Weapon:
                    m_List.Sort(new _WepSort());
                    break;
                case eCatalogType.Enemy:
                    m_List.Sort(new _EnmSort());
                    break;
                case eCatalogType.KunoichiWeapon:
                    m_List.Sort(new _WepSort());
                    break;
            }
        }

        /// <summary>
        /// Get Catalog type for result.
        /// </summary>
        public eCatalogType Type
        {
            get {
                return m_Type;
            }
        }

        /// <summary>
        /// Get Catalog sort id.
        /// </summary>
        public int CatalogID {
            get {
                return m_CatalogID;
            }
        }
        
        /// <summary>
        /// Get catalog open State.
        /// </summary>
        public bool IsOpen(int idx)
        {
            if (idx >= m_List.Count) {
                return false;
            }
            return ((_VariationItem)m_List[idx]).IsOpen;
        }

        /// <summary>
        /// Check open any variation.
        /// </summary>
        public bool IsOpenAny
        {
            get {
                return m_CountOpen > 0;
            }
        }

        /// <summary>
        /// Container variation item.
        /// </summary>
        private class _VariationItem
        {
            private object m_Item;      // Param.
            private bool   m_IsOpen;    // Open flag.

            /// <summary>
            /// Constructiors.
            /// </summary>
            public _VariationItem(object item, bool isopen)
            {
                m_Item = item;
                m_IsOpen = isopen;
            }

            /// <summary>
            /// Param.
            /// </summary>
            public object Item
            {
                get {
                    return m_Item;
                }
            }

            /// <summary>
            /// Open flag.
            /// </summary>
            public bool IsOpen
            {
                get {
                    return m_IsOpen;
                }
                set {
                    m_IsOpen = value;
                }
            }
        }

        /// <summary>
        /// Sort samurai.
        /// </summary>
        private class _SamSort : IComparer
        {
            int IComparer.Compare(object x0, object y0)
            {
                object  x = ((_VariationItem)x0).Item;
                object  y = ((_VariationItem)y0).Item;

                cSamuraiData    xp = (cSamuraiData)x;
                cSamuraiData    yp = (cSamuraiData)y;

                // Ascending rarity; variations of equal rarity may come out in any order, since
                // ArrayList.Sort is not stable.
                return (int)xp.Rare - (int)yp.Rare;
            }
        }

        /// <summary>
        /// Sort item.
        /// </summary>
        private class _WepSort : IComparer
        {
            int IComparer.Compare(object x0, object y0)
            {
                object  x = ((_VariationItem)x0).Item;
                object  y = ((_VariationItem)y0).Item;
                int     xpr, ypr;

                cWeaponData    xp = (cWeaponData)x;
                cWeaponData    yp = (cWeaponData)y;

                // Rarity dominates because it is scaled by 1000. Rarity 2 with ID 15 gives 2015,
                // which sorts after rarity 1 with ID 999, giving 1999.
                xpr = (int)xp.Rare * 1000 + (int)xp.ID;
                ypr = (int)yp.Rare * 1000 + (int)yp.ID;

                return xpr - ypr;
            }
        }

        /// <summary>
        /// Sort enemy.
        /// </summary>
        private class _EnmSort : IComparer
        {
            int IComparer.Compare(object x0, object y0)
            {
                object  x = ((_VariationItem)x0).Item;
                object  y = ((_VariationItem)y0).Item;

                cEnemyData    xp = (cEnemyData)x;
                cEnemyData    yp = (cEnemyData)y;

                // Ascending element. AddEnemy keeps at most one variation per element, so no two
                // variations compare equal.
                return (int)xp.Element - (int)yp.Element;
            }
        }

        /// <summary>
        /// Sort Story Quest.
        /// </summary>
        private class _StorySort : IComparer
        {
            int IComparer.Compare(object x0, object y0)
            {
                object  x = ((_VariationItem)x0).Item;
                object  y = ((_VariationItem)y0).Item;
                int         vx, vy;

                cQuestInfomation    xq = (cQuestInfomation)x;
                cQuestInfomation    yq = (cQuestInfomation)y;

                // Part outranks Stage through the factor of 100; part 2 stage 5 gives 205, which
                // sorts after part 1 stage 40, giving 140.
                vx = xq.Part * 100 + xq.Stage;
                vy = yq.Part * 100 + yq.Stage;
                return vx - vy;
            }
        }

        /// <summary>
        /// Sort Chara Quest.
        /// </summary>
        private class _CharaSort : IComparer
        {
            int IComparer.Compare(object x0, object y0)
            {
                object  x = ((_VariationItem)x0).Item;
                object  y = ((_VariationItem)y0).Item;

                cQuestInfomation    xq = (cQuestInfomation)x;
                cQuestInfomation    yq = (cQuestInfomation)y;

                // Ascending by Stage alone.
                return xq.Stage - yq.Stage;
            }
        }
    }
  }
}
