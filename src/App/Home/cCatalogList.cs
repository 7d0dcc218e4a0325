/*
 * Groups catalog entries of one type into cCatalogVariationList buckets keyed by a catalog ID, and
 * marks each entry open or closed by checking a static book shared by all instances. InitBook has
 * to finish before any Add call, because every Add overload and CheckOpen read that book; TermBook
 * clears it again. After adding, SortAndCheckOpen orders the buckets and, for samurai, weapon,
 * enemy and kunoichi weapon catalogs, the variations inside each bucket. The count properties and
 * the index getters then read the ordered buckets. Items get one bucket each, while samurai,
 * weapons, enemies and quests merge into an existing bucket with the same ID.
 */
using System.Collections;

using System.Collections.Generic;
using Samurai.App.Common;
using Samurai.Network;
namespace Samurai.App.Home {
  namespace Catalog {

    /// <summary>
    /// Container of catalog param for catalog.
    /// It is sorted and has open informations.
    /// </summary>
    public class cCatalogList
    {
        /// <summary>
        /// Item list filters of cCatalogUtil.getItemList: materials, mobile, equip, parts, and
        /// boost with weapon progress.
        /// </summary>
        public const int MarkMaterial = 0;
        public const int MarkL = 1;
        public const int MarkM = 2;
        public const int MarkR = 3;
        public const int MarkBook = 4;

        /// <summary>
        /// Selects the comparer in SortAndCheckOpen and decides whether variations inside buckets
        /// are sorted too.
        /// </summary>
        private eCatalogType		m_Type;         // Catalog type.

        /// <summary>
        /// Static, so every cCatalogList reads the same book. InitBook creates it before waiting on
        /// the server sync, so callers must let InitBook run to completion before adding entries.
        /// </summary>
        private static cBook        m_Book;         // Synced book of opened catalog.

        // variation param list.
        // param order -> Book open taking priority.
        private ArrayList           m_List;

        /// <summary>
        /// Starts with no buckets; the Add overloads create them one catalog ID at a time.
        /// </summary>
        public cCatalogList(eCatalogType type)
        {
            m_Type = type;
            m_List = new ArrayList();
        }

        /// <summary>
        /// The catalog quest flags are synced first, and only then does the game server fill the
        /// new book. Each step runs as a coroutine started through cGameManager and is awaited
        /// before the next.
        /// </summary>
        public static IEnumerator InitBook()
        {
            cGameManager    gm = cGameManager.GetInstance();
            m_Book = new cBook();
            yield return cGameManager.StartCoroutine(gm.ParamManager.QuestTable.syncCatalogQuestFlag());
            cGameServer  server = gm.ParamManager.GameServer;
            yield return cGameManager.StartCoroutine(server.syncBook(m_Book));
        }

        /// <summary>
        /// After this, Add and CheckOpen have no book to read until InitBook runs again.
        /// </summary>
        public static void TermBook()
        {
            m_Book = null;
        }

        /// <summary>
        /// Get count of catalog list.
        /// </summary>
        public int CountMaxList
        {
            get {
                // Counts buckets, one per catalog ID, not the variations inside them.
                return m_List.Count;
            }
        }

        /// <summary>
        /// Get count of all variations.
        /// </summary>
        public int CountMaxVariation
        {
            get {
                // Sums variations over all buckets; for example, buckets holding 3 and 2
                // variations give 5.
                int     cnt = 0;
                
                foreach (cCatalogVariationList li in m_List) {
                    cnt += li.Count;
                }
                return cnt;
            }
        }

        /// <summary>
        /// Get count of open max.
        /// </summary>
        public int CountOpen
        {
            get {
                int cnt = 0;
                
                foreach (cCatalogVariationList li in m_List) {
                    // Sums each bucket's open count, so a bucket with two open variations adds 2.
                    cnt += li.CountOpen;
                }
                return cnt;
            }
        }

        /// <summary>
        /// Get counts Open Catalog No.
        /// </summary>
        public int CountOpenCatalogNo
        {
            get {
                int     catalnum = 0;
                
                foreach (cCatalogVariationList li in m_List) {
                    // A bucket counts once if any of its variations is open; buckets with 3, 0 and
                    // 1 open give 2.
                    if (li.CountOpen > 0) {
                        catalnum++;
                    }
                }
                return catalnum;
            }
        }

        /// <summary>
        /// Returns the internal ArrayList itself, so callers that reorder or add to it change this
        /// catalog.
        /// </summary>
        public ArrayList List
        {
            get {
                return m_List;
            }
        }

        /// <summary>
        /// Check open idx.
        /// </summary>
        public bool IsOpen(int idx)
        {
            // An index at or past Count gives false instead of throwing; otherwise the bucket is
            // open when any of its variations is open.
            return (idx < m_List.Count && ((cCatalogVariationList)m_List[idx]).IsOpenAny);
        }

        /// <summary>
        /// Get CatalogType.
        /// </summary>
        public eCatalogType Type
        {
            get {
                return m_Type;
            }
        }

        /// <summary>
        /// Checl opend catalog item.
        /// </summary>
        private bool CheckOpen(cItem item)
        {
            // Casts the item's numeric ID to the enum of its category and asks the book for that
            // record; a non-null answer means open. Categories without a case here are always
            // closed.
            switch (item.Category) {
                case eItemCategory.Boost:
                    return (m_Book.getBoostItemData((eBoostItem)item.ID) != null);
                case eItemCategory.Mobile:
                    return (m_Book.getMobileItemData((eMobileItem)item.ID) != null);
                case eItemCategory.Equip:
                    return (m_Book.getEquipItemData((eEquipItem)item.ID) != null);
                case eItemCategory.Material:
                    return (m_Book.getMaterialItemData((eMaterialItem)item.ID) != null);
                case eItemCategory.Parts:
                    return (m_Book.getSamuraiPartsData((eSamuraiParts)item.ID) != null);
                case eItemCategory.WeaponProgress:
                    return (m_Book.getWeaponProgressItemData((eWeaponProgressItem)item.ID) != null);
            }
            return false;
        }

        /// <summary>
        /// Sort 
        /// </summary>
        public void SortAndCheckOpen()
        {
            // Item buckets are ordered by category and then by SortNo; every other type is ordered
            // by catalog ID alone.
            if (m_Type == eCatalogType.Item) {
                m_List.Sort(new cItemSort());
            } else {
                m_List.Sort(new cCommonSort());
                // Only these four types also sort inside each bucket; quest buckets keep the order
                // in which quests were added.
                if (m_Type == eCatalogType.Samurai || m_Type == eCatalogType.Weapon || 
                    m_Type == eCatalogType.Enemy || m_Type == eCatalogType.KunoichiWeapon) {
                    foreach (cCatalogVariationList li in m_List) {
                        li.Sort();
                    }
                }
            }
        }

        /// <summary>
        /// Add samurai by Param.
        /// </summary>
        public void Add(cSamuraiData sam)
        {
            // Open when the book holds this samurai's ID. SortNo is the bucket key, so samurai
            // sharing a SortNo become variations of one catalog entry.
            bool    isOpen = (m_Book.getSamurai(sam.ID) != null);
            int     catalogId = sam.SortNo;

            // Linear search for a bucket with the same key. When none matches, including when the
            // list is empty, control falls through to create one.
            if (m_List.Count > 0) {
                foreach (cCatalogVariationList li in m_List) {
                    if (li.CatalogID == catalogId) {
                        li.Add(sam, isOpen);
                        return;
                    }
                }
            }
            {
                cCatalogVariationList   li = new cCatalogVariationList(eCatalogType.Samurai, catalogId);
                li.Add(sam, isOpen);
                m_List.Add(li);
            }
        }

        /// <summary>
        /// Add weapon by Param.
        /// </summary>
        public void Add(cWeaponData wep)
        {
            // Same grouping as for samurai, with the book's weapon record deciding open state and
            // SortNo as the key.
            bool    isOpen = (m_Book.getWeapon(wep.ID) != null);
            int     catalogId = wep.SortNo;

            if (m_List.Count > 0) {
                foreach (cCatalogVariationList li in m_List) {
                    if (li.CatalogID == catalogId) {
                        li.Add(wep, isOpen);
                        return;
                    }
                }
            }
            {
                cCatalogVariationList   li = new cCatalogVariationList(eCatalogType.Weapon, catalogId);
                li.Add(wep, isOpen);
                m_List.Add(li);
            }
        }

        /// <summary>
        /// Add item by Param.
        /// </summary>
        public void Add(cItem itm)
        {
            // Unlike the other overloads, every item gets a new bucket even when SortNo repeats,
            // so CountMaxList equals the number of items added.
            bool    isOpen = CheckOpen(itm);
            int     catalogId = itm.ItemData.SortNo;

            cCatalogVariationList   li = new cCatalogVariationList(eCatalogType.Item, catalogId);
            li.Add(itm, isOpen);
            m_List.Add(li);
        }

        /// <summary>
        /// Add enemy by Param.
        /// </summary>
        public void Add(cEnemyData enm)
        {
            // Keyed by SortNo like samurai and weapons, with the book's enemy record deciding open
            // state.
            bool    isOpen = (m_Book.getEnemy(enm.ID) != null);
            int     catalogId = enm.SortNo;

            if (m_List.Count > 0) {
                foreach (cCatalogVariationList li in m_List) {
                    if (li.CatalogID == catalogId) {
                        // Merging goes through AddEnemy, which collapses variations of the same
                        // element; the first enemy in a new bucket uses plain Add.
                        li.AddEnemy(enm, isOpen);
                        return;
                    }
                }
            }
            {
                cCatalogVariationList   li = new cCatalogVariationList(eCatalogType.Enemy, catalogId);
                li.Add(enm, isOpen);
                m_List.Add(li);
            }
        }

        /// <summary>
        /// Add quest.
        /// </summary>
        public void Add(cQuestInfomation quest)
        {
            bool            isOpen = false;
            eCatalogType    type = eCatalogType.None;
            int             catalogId = quest.ID;
            bool            isfindSameId = false;

            // Picks the bucket type and key from the genre. Scenario and event quests are keyed by
            // Story, chara quests by TermSamurai as an int, and key quests by Story plus 10000, so
            // Story 3 gives 10003 and stays apart from the event bucket for Story 3. Quests of any
            // other genre are not added.
            switch (quest.Genre) {
                case eQuestGenre.Scenario:
                    isfindSameId = true;
                    type = eCatalogType.StoryQuest;
                    catalogId = quest.Story;
                    break;
                case eQuestGenre.Chara:
                    type = eCatalogType.CharaQuest;
                    isfindSameId = true;
                    catalogId = (int)quest.TermSamurai;
                    break;
                case eQuestGenre.Event:
                    isfindSameId = true;
                    type = eCatalogType.EventQuest;
                    catalogId = quest.Story;
                    break;
                case eQuestGenre.Key:
                    isfindSameId = true;
                    type = eCatalogType.EventQuest;
                    catalogId = quest.Story + 10000;
                    break;
                default:
                    return;
            }
            // Quest open state comes from the quest's own isEventDemoOpen flag, not from the book.
            isOpen = quest.isEventDemoOpen;
            // Every genre that reaches here set isfindSameId, so a quest always joins an existing
            // bucket with the same key.
            if (isfindSameId && m_List.Count > 0) {
                foreach (cCatalogVariationList li in m_List) {
                    if (li.CatalogID == catalogId) {
                        li.Add(quest, isOpen);
                        return;
                    }
                }
            }
            {
                cCatalogVariationList   li = new cCatalogVariationList(type, catalogId);
                li.Add(quest, isOpen);
                m_List.Add(li);
            }
        }

        /// <summary>
        /// Get one open param for thumbnail list. 
        /// </summary>
        public T get<T>(int idx, bool force = false)
        {
            if (idx >= m_List.Count) {
                return default(T);
            }
            // With force set, the bucket's representative is returned even when the bucket is
            // closed, so thumbnails can still be built for locked entries. getOne prefers the last
            // open variation.
            if (IsOpen(idx) || force) {
                return ((cCatalogVariationList)(List[idx])).getOne<T>();
            }
            return default(T);
        }
        /// <summary>
        /// Get first param for thumbnail list. 
        /// </summary>
        public T getFirst<T>(int idx, bool force = false)
        {
            if (idx >= m_List.Count) {
                return default(T);
            }
            // Returns variation 0 of the bucket whatever its open state. The open check only gates
            // whether anything is returned.
            if (IsOpen(idx) || force) {
                return ((cCatalogVariationList)(List[idx])).getFirst<T>();
            }
            return default(T);
        }

        /// <summary>
        /// Get cCataalogVariationList.
        /// </summary>
        public cCatalogVariationList getVariationList(int idx)
        {
            // An index past the end gives null; the open state is not checked here.
            if (idx >= m_List.Count) {
                return null;
            }
            return (cCatalogVariationList)List[idx];
        }

        /// <summary>
        /// Sort common.
        /// </summary>
        private class cCommonSort : IComparer
        {
            int IComparer.Compare(object x0, object y0)
            {
                cCatalogVariationList  cx = (cCatalogVariationList)x0;
                cCatalogVariationList  cy = (cCatalogVariationList)y0;
                // Ascending CatalogID by subtraction; for example, 5 against 12 gives -7, so 5
                // comes first.
                return cx.CatalogID - cy.CatalogID;
            }
        }

        /// <summary>
        /// Sort item.
        /// </summary>
        private class cItemSort : IComparer
        {
            int IComparer.Compare(object x0, object y0)
            {
                // Buckets built by Add(cItem) hold exactly one item, so variation 0 is that item.
                cItem  cx = ((cCatalogVariationList)x0).get<cItem>(0);
                cItem  cy = ((cCatalogVariationList)y0).get<cItem>(0);

                // Items of the same category are ordered by SortNo, so two Equip items with SortNo
                // 20 and 7 put 7 first.
                if (cx.Category == cy.Category) {
                    return cx.ItemData.SortNo - cy.ItemData.SortNo;
                }
                // Different categories are ordered by the enum value of the category, ahead of any
                // SortNo comparison.
                return (int)cx.Category - (int)cy.Category;
            }
       }
    }
  }
}
