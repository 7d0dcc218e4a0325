/*
 * Detects a tap from the touch count alone and ignores the mouse; Update must run once per frame.
 */
using UnityEngine;

namespace Samurai
{
    /// <summary>
    /// タップを検知します.
    /// </summary>
    public class cTapChecker
    {
        private bool m_Tap;
        private bool m_Touch;

        /// <summary>
        /// タップされたかどうか.
        /// </summary>
        public bool Tap{ get{ return m_Tap; } }

        /// <summary>
        /// タッチされたどうか.
        /// </summary>
        public bool Touch{ get{ return m_Touch; } }

        public void Clear()
        {
            m_Tap = m_Touch = false;
        }

        public void Update()
        {
            m_Tap = false;
            int count = Input.touchCount;
            // Tap is true for exactly one Update, the first one with no touches after touches were
            // seen; Clear drops a pending touch.
            if ( m_Touch && count == 0 )
            {
                m_Touch = false;
                m_Tap = true;
            }
            else if ( count > 0 )
            {
                m_Touch = true;
            }
        }
    }
}
