/*
 * Remembers which of up to 32 IDs are new, meaning not yet read, and persists that through a data
 * cache. Load restores the saved object and clears each entry's exist bit. Add then re-marks IDs
 * that are still present and registers unseen ones as new, and Save drops entries not re-marked
 * since load before writing. Read clears the new bit and CheckNew tests it.
 */
using UnityEngine;
using System;

namespace Samurai.App.Common
{
    [Serializable]
    internal class cNewState
    {
        const int Count = 32;
        const string KeyName = "2d9a38eb8ca5f5f50af13940d4924d9a";
        private const byte STATE_NEW = (1 << 0);
        private const byte STATE_EXIST = (1 << 1);

        /// <summary>
        /// Parallel arrays indexed together; an ID of 0 marks a free entry, so an ID of 0 matches a
        /// free entry's index.
        /// </summary>
        private int[] m_ID = new int[Count];
        private byte[] m_State = new byte[Count];

        public cNewState()
        {
        }

        public void Add(int id)
        {
            int index = Array.IndexOf(m_ID, id);
            if (index >= 0)
            {
                m_State[index] |= STATE_EXIST;
                return;
            }

            // When all 32 entries are taken, the ID is not stored and CheckNew reports it as not
            // new.
            index = Array.IndexOf(m_ID, 0);
            if (index < 0)
            {
                return;
            }

            m_ID[index] = id;
            m_State[index] = (STATE_NEW | STATE_EXIST);
        }

        public void Read(int id)
        {
            int index = Array.IndexOf(m_ID, id);
            if (index < 0)
            {
                return;
            }

            // Clears only STATE_NEW and keeps STATE_EXIST.
            m_State[index] &= (byte)(m_State[index] & (~STATE_NEW));
        }

        public bool CheckNew(int id)
        {
            int index = Array.IndexOf(m_ID, id);
            if (index < 0)
            {
                return false;
            }

            return (m_State[index] & STATE_NEW) > 0;
        }

        private void Initialize()
        {
            for (int i = 0; i < Count; i++)
            {
                // Clears STATE_EXIST while keeping STATE_NEW, so an entry survives the next Flush
                // only if Add is called for it again.
                m_State[i] &= (byte)(m_State[i] & (~STATE_EXIST));
            }
        }

        private void Flush()
        {
            for (int i = 0; i < Count; i++)
            {
                if ((m_State[i] & STATE_EXIST) == 0)
                {
                    m_ID[i] = 0;
                    m_State[i] = 0;
                }
            }
        }

        public void Save()
        {
            Flush();

            cDataCache cache = new cDataCache(KeyName, string.Empty);
            cache.Serialize(this);
        }

        public static cNewState Load()
        {
            cDataCache cache = new cDataCache(KeyName, string.Empty);

            if (cache.Exists())
            {
                cNewState obj = cache.Deserialize<cNewState>();
                if (obj != null)
                {
                    obj.Initialize();
                    return obj;
                }
            }

            return new cNewState();
        }

        public static void Delete()
        {
            cDataCache cache = new cDataCache(KeyName, string.Empty);
            if (cache.Exists())
            {
                cache.Delete();
            }
        }
    }
}
