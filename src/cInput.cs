/*
 * Turns the first touch, or else the left mouse button, into one press, move, hold or release
 * state per call, along with a screen position. GetStateAndScreenPosition keeps static state
 * between calls, so it is meant to be called once per frame. m_Touch and m_MouseTouchTime remember
 * that a contact was live, so the next call without one reports Release at m_TouchPosition, the
 * last stored position. The other members are thin wrappers over UnityEngine.Input for one-shot
 * taps, the multi-touch setting and indexed touch positions.
 */
using System;
using UnityEngine;

namespace Samurai
{
    public static class cInput
    {
        public enum eState
        {
            None = 0,
            Press,
            Hold,
            Move,
            Release,
        }

        /// <summary>
        /// Set while any touch is present, so that the first call with no touches reports Release
        /// exactly once.
        /// </summary>
        private static bool m_Touch;
        private static Vector2 m_TouchPosition;
        /// <summary>
        /// Seconds the mouse button has been down, summed from Time.deltaTime; a nonzero value
        /// marks a live mouse press.
        /// </summary>
        private static float m_MouseTouchTime;

        public static eState GetStateAndScreenPosition( out Vector2 outScreenPosition )
        {
            if ( 0 < Input.touchCount )
            {
                m_Touch = true;
                Touch touch = Input.GetTouch( 0 );
                if ( touch.phase == TouchPhase.Began )
                {
                    outScreenPosition = m_TouchPosition = touch.position;
                    return eState.Press;
                }
                else if ( touch.phase == TouchPhase.Moved )
                {
                    outScreenPosition = m_TouchPosition = touch.position;
                    return eState.Move;
                }
                else if ( touch.phase == TouchPhase.Stationary )
                {
                    outScreenPosition = m_TouchPosition = touch.position;
                    return eState.Hold;
                }
            }
            else if ( m_Touch == true )
            {
                m_Touch = false;
                outScreenPosition = m_TouchPosition;
                return eState.Release;
            }
            if ( Input.GetMouseButtonDown(0) == true )
            {
                // Starting the timer here makes it nonzero, so a release is still detected after a
                // one-frame click.
                m_MouseTouchTime += Time.deltaTime;
                outScreenPosition = m_TouchPosition = Input.mousePosition;
                return eState.Press;
            }
            else if ( Input.GetMouseButton(0) == true )
            {
                m_MouseTouchTime += Time.deltaTime;
                outScreenPosition = Input.mousePosition;
                // The offset is measured from the previous call's position, not the press
                // position, so Move reports motion since the last frame.
                Vector2 xy = outScreenPosition - m_TouchPosition;
                m_TouchPosition = outScreenPosition;
                // Move needs more than one pixel of motion: an offset of (0.6, 0.6) has
                // sqrMagnitude 0.72 and is not Move. A still button within its first 0.5 s falls
                // through and returns None with a zero position.
                if ( 1.0f < xy.sqrMagnitude )
                {
                    return eState.Move;
                }
                else
                {
                    if ( 0.5f <= m_MouseTouchTime )
                    {
                        return eState.Hold;
                    }
                }
            }
            else if ( 0 < m_MouseTouchTime )
            {
                m_MouseTouchTime = 0.0f;
                outScreenPosition = m_TouchPosition;
                return eState.Release;
            }

            outScreenPosition = Vector2.zero;
            return eState.None;
        }

        [Obsolete("obsolated function. Let's used GetStateAndScreenPosition(). ")]
        public static bool GetTapScreenPosition( out Vector2 outScreenPosition )
        {
            if ( 0 < Input.touchCount )
            {
                Touch touch = Input.GetTouch(0);
                if ( touch.phase == TouchPhase.Began )
                {
                    outScreenPosition = touch.position;
                    return true;
                }
            }

            if ( Input.GetMouseButtonDown(0) == true )
            {
                outScreenPosition = Input.mousePosition;
                return true;
            }

            outScreenPosition = Vector2.zero;
            return false;
        }

        public static bool MultiTouch
        {
            get
            {
                return Input.multiTouchEnabled;
            }
            
            set
            {
                Input.multiTouchEnabled = value;
            }
        }

        public static int TouchCount
        {
            get
            {
                int touchCount = Input.touchCount;
                
                return touchCount;
            }
        }
        
        public static bool GetTouchScreenPosition( ref Vector2 outScreenPosition, int index )
        {
            // An index past the touch count falls back to the left mouse button, so on desktop any
            // index returns the cursor while the button is held.
            if ( Input.touchCount > index )
            {
                Touch touch = Input.GetTouch(index);
                outScreenPosition = touch.position;
                return true;
            }
            if ( Input.GetMouseButton(0) )
            {
                outScreenPosition = Input.mousePosition;
                return true;
            }

            outScreenPosition = Vector2.zero;
            return false;
        }
    }
}
