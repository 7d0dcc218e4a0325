/*
 * Detects a swipe by polling input in LateUpdate: touch 0 on Android and iPhone, the left mouse
 * button elsewhere. Input moves a phase through None, Began, Moved and Ended, recording the start
 * position and storing the offset from it in m_TotalDeltaPosition once it passes a threshold.
 * IsSwipe returns true only while the phase is Ended, the start point lies inside the widget's box
 * and the base direction and distance test passes. A true result resets the phase, so each swipe
 * is reported once. Ended lasts until the next LateUpdate.
 */
using UnityEngine;
using Samurai.App;

namespace Samurai.UI
{
  [AddComponentMenu("Samurai/UIControl/Swipe")]
  public class cMbUIControlSwipe : aMbUIControlSwipe
  {
    private enum eTouchPhase
    {
      None,
      Began,
      Moved,
      Ended
    }

    /// <summary>
    /// Squared pixel threshold, about 5.66 pixels: a delta of (4,4) gives 32 and counts as
    /// movement, (3,4) gives 25 and does not.
    /// </summary>
    private const float m_moveSqrMagnitude = 32f;

    [SerializeField]
    private int m_SwipeDistance;

    private eTouchPhase m_phase = eTouchPhase.None;

    private Vector2 m_startPosition = Vector3.zero;

    public override bool IsSwipe( eSwipeDirection direction, int distance = 0 )
    {
      if( distance > 0 )
      {
        m_SwipeDistance = distance;
      }

      // A tap that never passed the threshold leaves the delta at zero, so it cannot count as a
      // swipe.
      if( m_phase == eTouchPhase.Ended && m_TotalDeltaPosition.sqrMagnitude > 0 )
      {
        var uiRoot = NGUITools.GetRoot( m_UIWidget.gameObject );
        var root = uiRoot.GetComponent<UIRoot>();
        // Converts the screen-space start point into the NGUI space of the widget's root, so it
        // can be compared with the widget box.
        var touchStartPosition = cCoordinates.ScreenToNgui(
          m_startPosition,
          root );

        var box = cCoordinates.GetUIWidgetWorldPositionBox( m_UIWidget );
        // Treats box[0] as the minimum corner and box[1] as the maximum; the test is half-open, so
        // a start exactly on the right or top edge fails.
        if ( box[0].x <= touchStartPosition.x &&
             touchStartPosition.x < box[1].x &&
             box[0].y <= touchStartPosition.y &&
             touchStartPosition.y < box[1].y &&
             base.IsSwipe(direction, m_SwipeDistance))
        {
          m_phase = eTouchPhase.None;
          return true;
        }
        // デバッグ用
        Debug.DrawBox2D( box[0], box[1] );
      }
      return false;
    }

    /// <summary>
    /// Ended is set in one LateUpdate, seen by IsSwipe calls during the next frame's Update, and
    /// cleared at the following LateUpdate.
    /// </summary>
    public void LateUpdate()
    {
      // Swipeを終了
      if (m_phase == eTouchPhase.Ended)
      {
        m_phase = eTouchPhase.None;
      }
      else if (Application.platform == RuntimePlatform.Android ||
               Application.platform == RuntimePlatform.IPhonePlayer )
      {
        if (Input.touchCount > 0)
        {
          Touch touch = Input.GetTouch(0);
          switch (touch.phase)
          {
            case TouchPhase.Began:
              // A new touch starts tracking only from None, so it cannot restart a swipe already
              // in progress.
              if (m_phase == eTouchPhase.None)
              {
                m_phase = eTouchPhase.Began;
                m_startPosition = touch.position;
                m_TotalDeltaPosition = Vector2.zero;
              }
              break;
            case TouchPhase.Moved:
              if (m_phase == eTouchPhase.Began ||
                   m_phase == eTouchPhase.Moved)
              {
                // The offset is measured from the start point rather than per frame, and it
                // replaces the stored total instead of adding to it.
                Vector2 delta = touch.position - m_startPosition;

                if (delta.sqrMagnitude >= m_moveSqrMagnitude)
                {
                  m_phase = eTouchPhase.Moved;
                  m_TotalDeltaPosition = delta;
                }
              }
              break;
            case TouchPhase.Ended:
            case TouchPhase.Canceled:
              if (m_phase == eTouchPhase.Began ||
                  m_phase == eTouchPhase.Moved)
              {
                m_phase = eTouchPhase.Ended;
              }
              else
              {
                // Release or cancel without a tracked press just returns to None.
                m_phase = eTouchPhase.None;
              }
              break;
            default:
              break;
          }
        }
      }
      else
      {
        var position = (Vector2)Input.mousePosition;
        // GetMouseButtonDown is true only on the frame of the press, so movement while the button
        // is held is handled in the final else branch.
        if (Input.GetMouseButtonDown(0))
        {
          // 開始
          if (m_phase == eTouchPhase.None)
          {
            m_TotalDeltaPosition = Vector2.zero;
            m_phase = eTouchPhase.Began;
            m_startPosition = position;
          }
          // Swipe中
          else if (m_phase == eTouchPhase.Began || m_phase == eTouchPhase.Moved)
          {
            if (Vector2.Distance(m_startPosition, position) > 0)
            {
              var delta = position - m_startPosition;
              if (delta.sqrMagnitude >= m_moveSqrMagnitude)
              {
                m_phase = eTouchPhase.Moved;
                m_TotalDeltaPosition = delta;
              }
            }
          }
        }
        // Swipe終了
        else if (Input.GetMouseButtonUp(0))
        {
          if (m_phase == eTouchPhase.Began ||
             m_phase == eTouchPhase.Moved)
          {
            m_phase = eTouchPhase.Ended;
          }
          else
          {
            m_phase = eTouchPhase.None;
          }
        }
        else
        {
          // No button event this frame: keep updating the offset while tracking, otherwise stay at
          // None.
          if (m_phase == eTouchPhase.Began ||
             m_phase == eTouchPhase.Moved)
          {
            var delta = position - m_startPosition;

            if (delta.sqrMagnitude >= m_moveSqrMagnitude)
            {
              m_phase = eTouchPhase.Moved;
              m_TotalDeltaPosition = delta;
            }
          }
          else
          {
            m_phase = eTouchPhase.None;
          }
        }
      }
    }
  }
}
