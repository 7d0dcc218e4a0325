/*
 * Each frame, unless the field controller reports a failed encounter, nudges other kunoichi actors
 * away from this one when they stand almost on top of it, then runs the controller's encounter
 * check. Both the resource and field controllers must be assigned before Update runs.
 */
using UnityEngine;

namespace Samurai.App.Field
{
	public class cMbFieldActorCollision : aMb
	{
		private cFieldControllerMultiplay m_fieldController;
		private cFieldResourceController m_resourceController;
		private cMbFieldActor m_actor;

	    public cFieldControllerMultiplay fieldController { set { m_fieldController = value; } get { return m_fieldController; } }
	    public cFieldResourceController resourceController { set { m_resourceController = value; } get { return m_resourceController; } }

		public override void Awake()
		{
			base.Awake();
			m_actor = base.gameObject.GetComponent<cMbFieldActor>();
		}
		
		public void updateCollision() {
			// Starts at 1, so element 0 of the Kunoichi array is never pushed.
			for( int i = 1; i < m_resourceController.Kunoichi.Length; i++ ) {
				cMbFieldActorMultiplay  kunoichi = m_resourceController.Kunoichi[i] as cMbFieldActorMultiplay;
				if( kunoichi == null ) {
					continue;
				}

				Vector3 collisionDistance = m_actor.CenterObject.transform.position -  kunoichi.transform.position;

				float magnitude;
				float angle;
				
				{
					Vector2 point = new Vector2(collisionDistance.x, collisionDistance.z);
					
					magnitude = point.magnitude;
				}
				
				// Only overlaps under 0.1 in the horizontal plane are resolved. The push points
				// away from this actor, turned -30 degrees for odd indices and +30 for even ones
				// so stacked actors spread apart. Its length equals the overlap distance, e.g.
				// actors 0.06 apart move 0.06.
				if( magnitude < 0.1f ) {
					angle = (i % 2 != 0 ? -30f : 30f );
					
					collisionDistance = ( Quaternion.Euler( 0, angle, 0 ) * collisionDistance ).normalized;
					
					kunoichi.transform.position = ( kunoichi.transform.position - ( new Vector3( collisionDistance.x, 0 , collisionDistance.z ) ) * magnitude );
				}
			}
		}

		public void updateEncount() {
			m_fieldController.encountCheck();
		}

		public void Update()
		{
	        if (m_fieldController.FailEncount())
	        {
	            return;
	        }

			updateCollision();
	        updateEncount();
		}
	}
}
