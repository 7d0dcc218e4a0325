/*
 * Holds one loaded cue sheet's file binder, the names of its cues and an optional memory-use
 * checker, on top of the reference counting of aReferenceObject. When Release drops the count to
 * zero, the checker is released. Dispose frees the binder separately.
 */
using UnityEngine;
using System.Collections.Generic;

using Samurai;
using Samurai.App;

namespace Samurai.Sound
{
    //  再生中のCueSheet
    public class cSoundCueSheet : aReferenceObject
    {
        /// <summary>
        /// Raised by the constructor and lowered by the finalizer, so it counts instances not yet
        /// collected rather than ones released or disposed.
        /// </summary>
        static int
            g_counter;

        /// <summary>
        /// A counter separate from the base reference count, changed only by AddReleaseCounter and
        /// DecReleaseCounter, with no lower bound.
        /// </summary>
        int
            m_ReleaseCounter;

        List<string>
            m_cueNameList = new List<string>();

        CriFsBinder
            m_binder;

        Samurai.SDebug.cMemoryUsedChecker
            m_memChecker;

        public cSoundCueSheet()
        {
            cSoundCueSheet.g_counter++;
            this.m_binder = null;
        }

        public List<string> cueNameList
        {
            get { return m_cueNameList; }
        }

        ~cSoundCueSheet()
        {
            cSoundCueSheet.g_counter--;
        }

        public void Dispose()
        {
            // A second call does nothing, since the binder is set to null after disposal.
            if (this.m_binder != null)
            {
                this.m_binder.Dispose();
                this.m_binder = null;
            }
        }

        public override int Release()
        {
            int count = base.Release();

            if (count <= 0)
            {
                if (this.m_memChecker != null)
                {
                    this.m_memChecker.Release();
                    this.m_memChecker = null;
                }
            }

            return count;
        }

        public void setMemChecker(uint memSize, string filename)
        {
            this.m_memChecker = new Samurai.SDebug.cMemoryUsedChecker(memSize, filename);
            // The checker takes its own reference here, which Release gives back when the count
            // reaches zero.
            this.m_memChecker.AddReference();
        }

        public void preloadCueNameList(string cueName, CriAtomCueSheet cueSheet)
        {
            if (cueSheet == null)
            {
                return;
            }

            var acb = cueSheet.acb;
            if (acb == null)
            {
                return;
            }

            // Appends every cue name in the ACB; names already in the list are added again on a
            // repeat call.
            var cueInfoList = acb.GetCueInfoList();
            for (int i = 0; i < cueInfoList.Length; i++)
            {
                m_cueNameList.Add(cueInfoList[i].name);
            }
        }

        public CriFsBinder binder
        {
            get
            {
                return this.m_binder;
            }
            set
            {
                this.m_binder = value;
            }
        }

        public static int Counter
        {
            get
            {
                return cSoundCueSheet.g_counter;
            }
        }

        public void AddReleaseCounter()
        {
            this.m_ReleaseCounter++;
        }

        public void DecReleaseCounter()
        {
            this.m_ReleaseCounter--;
        }

        public int ReleaseCounter
        {
            get { return this.m_ReleaseCounter; }
        }
    }
}
