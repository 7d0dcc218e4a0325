/*
 * A time budget for spreading work across frames: isYield reports true once more than span seconds
 * of real time have passed since the constructor, sync, or the last true result.
 */
using UnityEngine;

namespace Samurai
{
    public class cYieldSlicer
    {
        float m_oldtime;
        float m_span;

        public cYieldSlicer( float span )
        {
            m_oldtime = Time.realtimeSinceStartup;
            m_span = span;
        }

        /// <summary>
        /// A shared instance with a half-second budget.
        /// </summary>
        public static cYieldSlicer globalSlicer = new cYieldSlicer( 0.5f );

        public void sync()
        {
            m_oldtime = Time.realtimeSinceStartup;
        }

        public bool isYield
        {
            get{
                float now = Time.realtimeSinceStartup;
                bool isYield = (now - m_oldtime) > m_span;
                // Reading isYield resets the reference time whenever it returns true. For example,
                // with span 0.5, a reference of 10.0 and now 10.6, it returns true and the
                // reference becomes 10.6.
                if( isYield ) {
                    Debug.LogInfo( eTTY.System, "yield slice" );
                    m_oldtime = now;
                }
                return isYield;
            }
        }
    }
}
