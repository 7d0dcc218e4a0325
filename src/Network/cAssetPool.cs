/*
 * Keeps a reference-counted pool of cAssetPoolItem objects and decides when unreferenced items are
 * dropped. The pool registers itself with cResourceManager when its own count first reaches one
 * and unregisters when it falls to zero. AddItem and RemoveItem move each item's count up and
 * down, and flush removes items whose count is zero or less. In normal mode flush removes them at
 * once; in additive mode it waits until an item has gone three minutes without an update, unless
 * forced. Releasing the pool to zero takes one reference from each item whose count is still
 * positive and then force-flushes.
 */
namespace Samurai.Network
{
    using Samurai.App;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class cAssetPool : aReferenceObject, IEnumerable, IEnumerable<cAssetPoolItem>
    {
        private List<cAssetPoolItem> m_assetPool = null;

        /// <summary>
        /// An additive pool keeps a zero-count item until this long after its lastUpdate, so an
        /// item touched two minutes ago stays and one touched four minutes ago is removed.
        /// </summary>
        private static readonly TimeSpan AssetPoolItemLifeSpan = new TimeSpan (0, 3,  0); // 3 minutes

        // flush用
        private ArrayList m_flush_removeAssetPool = new ArrayList();

        public cAssetPool()
        {
            this.m_assetPool = new List<cAssetPoolItem>();

            // The constructor takes the first reference itself, so a new pool is already
            // registered with cResourceManager and needs one Release to be dropped.
            this.AddReference();
        }

        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// AddItem copies this onto items, and it chooses between the timed and immediate branches
        /// of flush and Release.
        /// </summary>
        public bool additiveMode { get; set; }

        public IEnumerator<cAssetPoolItem> GetEnumerator()
        {
            foreach (cAssetPoolItem assetPool in this.m_assetPool)
            {
                yield return assetPool;
            }
        }

        public cAssetPoolItem this[int i]
        {
            get
            {
                return this.m_assetPool[i];
            }
        }

        public cAssetPoolItem Find(string filename)
        {
            // Matches on DetermineName through CSObject.IsSameDiscrimination and returns null when
            // nothing matches.
            return this.m_assetPool.Find(x => { return CSObject.IsSameDiscrimination(x.DetermineName, filename); });
        }

        public cAssetPoolItem Find(Predicate<cAssetPoolItem> match)
        {
            return this.m_assetPool.Find(match);
        }


        public int Count
        {
            get
            {
                return this.m_assetPool.Count;
            }
        }

        /// <summary>
        /// Adding an item that is already listed does not duplicate it but still adds a reference,
        /// so each AddItem call needs its own RemoveItem. An item with no name yet is named from
        /// the pool's DetermineName combined with name.
        /// </summary>
        public void AddItem(cAssetPoolItem item, string name)
        {
            int index = this.m_assetPool.FindIndex(x => { return x == item; });

            if (index < 0)
            {
                this.m_assetPool.Add(item);

                if (string.IsNullOrEmpty(item.DetermineName))
                {
                    item.DetermineName = CSObject.CombineToDiscrimination(this.DetermineName, name);
                }
            }

            item.AddReference();
            
            // プールモードが固定されている場合は、セットしない
            if (!item.additiveMode)
            {
                // Once an item is true it is never set back to false here.
                item.additiveMode = this.additiveMode;
            }
        }

        /// <summary>
        /// Items not in this pool are ignored. In a non-additive pool, the release that brings the
        /// count to zero backdates the item through eradication and flushes the whole pool at once.
        /// In an additive pool the item waits for a later flush.
        /// </summary>
        public void RemoveItem(cAssetPoolItem item)
        {
            int index = this.m_assetPool.FindIndex(x => { return x == item; });

            if (index >= 0)
            {
                int referenceCount = item.Release();
                if (referenceCount<=0 && !additiveMode)
                {
                    item.eradication ();
                    this.flush ();
                }
            }
        }

        /// <summary>
        /// Only the step from zero to one registers the pool, so later references do not add it to
        /// the manager again.
        /// </summary>
        public override int AddReference()
        {
            int referenceCount = base.AddReference();
            if (referenceCount == 1)
            {
                cResourceManager.GetInstance().AddAssetPoolList(this);
            }
            return referenceCount;
        }

        private bool LifeSpanExhausted(cAssetPoolItem item)
        {
            // Uses UTC to match the UtcNow stamps that cAssetPoolItem sets.
            return DateTime.UtcNow - item.lastUpdate > AssetPoolItemLifeSpan;
        }

        public void flush(bool force=false)
        {
            // 取り敢えず参照カウントが0のやつを一旦リストにして
            System.Collections.ArrayList removeAssetPool = this.m_flush_removeAssetPool;
            // The same ArrayList is reused by every flush, so it is cleared first and its contents
            // only matter during this call.
            removeAssetPool.Clear ();

            // Candidates are gathered first and removed in a second loop, so m_assetPool is never
            // changed while it is walked by index.
            for (int index = 0; index < this.m_assetPool.Count; index++)
            {
                cAssetPoolItem item = this.m_assetPool[index];
                int referenceCount = item.ReferenceCount;
                if (referenceCount <= 0)
                {
                    removeAssetPool.Add(item);
                }
            }

            foreach (cAssetPoolItem item in removeAssetPool)
            {
                // Passing force skips the lifespan test.
                if (this.additiveMode)
                {
                    //AssetPoolItemLifeSpan内なら放置しておく
                    if (force || LifeSpanExhausted(item))
                    {
                        this.m_assetPool.Remove(item);
                        item.flush();
                    }
                } else {
                    // A non-additive pool drops every zero-count item. An item that is itself
                    // additive is only taken out of the list, and its own flush is skipped.
                    this.m_assetPool.Remove(item);

                    if (!item.additiveMode)
                    {
                        item.flush();
                    }
                }
            }
        }

        /// <summary>
        /// A non-additive pool force-flushes on every Release. A Release on a pool already at zero
        /// only does that flush and returns 0.
        /// </summary>
        public override int Release()
        {
            if (ReferenceCount > 0) {
                int referenceCount = base.Release();
                if (referenceCount <= 0) {
                    if (cResourceManager.GetInstance () != null) {
                        cResourceManager.GetInstance ().RemoveAssetPoolList (this);
                    }

                    for (int index = 0; index < this.m_assetPool.Count; index++) {
                        cAssetPoolItem item = this.m_assetPool [index];
                        if (item.ReferenceCount > 0) {
                            item.Release ();
                        }
                    }

                    flush (true);
                }

                if (!additiveMode) {
                    flush (true);
                }

                return referenceCount;
            } else {
                if (!additiveMode) {
                    flush (true);
                }
                return 0;
            }
        }
    }
}
