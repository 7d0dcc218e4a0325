/*
 * A serializable record of one locked object: a key value, a byte grid position and whether it is
 * opened. checkPosition matches both coordinates exactly.
 */
using UnityEngine;

namespace Samurai.App.Field
{
    [System.Serializable]
    public class cLockedObject
    {
        int     m_Key;
        byte    m_X;
        byte    m_Y;
        bool    m_Opened;

        public cLockedObject()
        {
        }

        public int Key
        {
            get { return m_Key; }
        }

        /// <summary>
        /// Leaves the position alone, so setPosition is a separate step.
        /// </summary>
        public void set(int key, bool opened)
        {
            m_Key     = key;
            m_Opened  = opened;
        }

        public void setPosition(byte x, byte y)
        {
            m_X     = x;
            m_Y     = y;
        }

        public bool checkPosition(byte x, byte y)
        {
            return ((m_X == x) && (m_Y == y));
        }

        public bool Opened {
            get { return m_Opened; }
            set { m_Opened = value; }
        }
    }
}
