/*
 * Detects a swipe from NGUI drag messages on this object. OnDragStart resets, OnDrag sums each
 * event's delta into m_TotalDeltaPosition, and OnDragEnd raises m_isSwipe. Update clears the flag
 * on its next run, so IsSwipe can succeed only between the drag end and that Update.
 */
using UnityEngine;

namespace Samurai.UI
{
  [AddComponentMenu("Samurai/UIControl/Swipe (Box Collider Use)")]
  public class cMbUIControlSwipeBoxColliderUse : aMbUIControlSwipe
  {
    [SerializeField]
    private int m_SwipeDistance;

    private bool m_isSwipe;

    public override bool IsSwipe(eSwipeDirection direction, int distance = 0)
    {
      if (distance > 0)
      {
        m_SwipeDistance = distance;
      }

      // Needs a finished drag, a non-zero total movement and the base direction and distance test,
      // in that order.
      return m_isSwipe &&
             m_TotalDeltaPosition.sqrMagnitude > 0 &&
             base.IsSwipe(direction, m_SwipeDistance);
    }

    public void Update()
    {
      if (m_isSwipe)
      {
        m_isSwipe = false;
      }
    }

    void OnDragStart()
    {
      m_isSwipe = false;
      m_TotalDeltaPosition = Vector2.zero;
    }

    void OnDrag(Vector2 delta)
    {
      m_TotalDeltaPosition += delta;
    }

    void OnDragEnd()
    {
      m_isSwipe = true;
    }
  }
}
