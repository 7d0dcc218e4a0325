/*
 * Wraps one loaded UnityEngine.Object with a reference count, an optional memory checker and a
 * lastUpdate stamp that cAssetPool checks against its lifespan. The constructor registers the item
 * with cResourceManager and takes a reference on the checker; flush undoes both once the count is
 * zero or less.
 */
namespace Samurai.Network
{
    using System;
    using Samurai.App;
    using UnityEngine;
    using Samurai.SDebug;

    public class cAssetPoolItem : aReferenceObject
    {
        public cAssetPoolItem(UnityEngine.Object obj, cMemoryUsedChecker checker)
        {
            this.memChecker = checker;
            if (this.memChecker != null) {
                this.memChecker.AddReference ();
            }
            this.obj = obj;
            // obj is dereferenced here, so it must not be null.
            this.name = obj.name;
            this.lastUpdate = DateTime.UtcNow;

            // pool item needs to be added to resources manager to allow more finegrained control of resources.
            cResourceManager.GetInstance().AddAssetPoolItemList(this);
        }

        public UnityEngine.Object obj { get; private set; }

        public cMemoryUsedChecker memChecker { get; private set; }

        public bool additiveMode { get; set; }

        public DateTime lastUpdate { get; private set; }

        public string name { get; private set; }

        public override string DetermineName
        {
            get
            {
                return base.DetermineName;
            }

            set
            {
                this.update();
                base.DetermineName = value;
            }
        }

        /// <summary>
        /// Adding, releasing and renaming all refresh lastUpdate, so an additive pool's
        /// three-minute timer counts from the last of these.
        /// </summary>
        public override int AddReference()
        {
            this.update();
            return base.AddReference();
        }

        public override int Release()
        {
            this.update();
            return base.Release();
        }

        public void eradication()
        {
            // Tick zero is the earliest DateTime, so any lifespan check sees the item as expired.
            this.lastUpdate = new DateTime (0);
        }

        public void update()
        {
            this.lastUpdate = DateTime.UtcNow;
        }

        public void flush()
        {
            if (this.ReferenceCount <= 0)
            {
                if (memChecker!=null)
                {
                    memChecker.Release();
                    // Cleared so that a second flush does not release the checker again.
                    memChecker = null;
                }
                if (cResourceManager.GetInstance() != null)
                {
                    cResourceManager.GetInstance().RemoveAssetPoolItemList(this);
                }
            }
        }
    }
}
