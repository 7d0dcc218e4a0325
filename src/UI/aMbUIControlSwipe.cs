/*
 * Base for swipe-aware UI controls. IsSwipe tests the accumulated drag in m_TotalDeltaPosition
 * against a threshold, and Start caches the object's UIWidget.
 */
using UnityEngine;

namespace Samurai.UI {
	public abstract class aMbUIControlSwipe : aMbUIControl
	{
		protected const int SWIPE_DISTANCE_DEFAULT = 40;
		
		protected UIWidget		m_UIWidget;
		
		protected Vector2		m_TotalDeltaPosition;
		
		public virtual bool IsSwipe( eSwipeDirection direction, int distance = 0 )
		{
			// A zero or negative distance selects the 40 unit default.
			if( distance <= 0 )
			{
				distance = SWIPE_DISTANCE_DEFAULT;
			}
			
			switch( direction )
			{
			case eSwipeDirection.Left:
				// The sign picks the direction, and the size must exceed distance strictly: with
				// the default, x = -50 counts as Left but x = -40 does not.
				if( 0 > m_TotalDeltaPosition.x )
				{
 					if( distance < Mathf.Abs( m_TotalDeltaPosition.x ) )
					{
						return true;
					}
				}
				break;
			case eSwipeDirection.Right:
				if( 0 < m_TotalDeltaPosition.x )
				{
					if( distance < Mathf.Abs( m_TotalDeltaPosition.x ) )
					{
						return true;
					}
				}
				break;
			case eSwipeDirection.Up:
				if( 0 < m_TotalDeltaPosition.y )
				{
					if( distance < Mathf.Abs( m_TotalDeltaPosition.y ) )
					{
						return true;
					}
				}
				break;
			case eSwipeDirection.Down:
				if( 0 > m_TotalDeltaPosition.y )
				{
					if( distance < Mathf.Abs( m_TotalDeltaPosition.y ) )
					{
						return true;
					}
				}
				break;
			}
			return false;
		}

		public override void Awake()
		{
			base.Awake();
		}

		public void Start()
		{
			m_UIWidget = CSTransform.GetSafeComponent<UIWidget>( gameObject );
		}
	}
}
