/*
 * Rotates and stretches a sprite so it points from its parent's origin toward a target object,
 * drawing a connector line in the UI.
 */
using System;
using UnityEngine;
namespace Samurai.App.Home
{
	//////////////////////////////////////////////////////////////////////////
	// スタート：　ゲーム専用のコード              　　　                                                   
	//////////////////////////////////////////////////////////////////////////
	

	/**
	 * HOMEゲーム専用：　HPUI用の足曲がった奴.
	 */
	[AddComponentMenu( "Samurai/UI/UIRoadConnect" )]
	[Serializable]
	 public class cMbUIRoadConnect: aMb {
			
		public GameObject m_Target;
		
		public void Start(){
			Calcurate();
		}
		/// <summary>
		/// Runs once from Start; it must be called again if the target moves.
		/// </summary>
		public void Calcurate(){
			if( m_Target != null ){
					
				// The target is taken into the parent's local space, so angle and length are
				// measured from the parent's origin.
				var pos		= transform.parent.InverseTransformPoint( m_Target.transform.position );
				var norm	= new Vector2( 1f, 0f );
				var a		= new Vector2( pos.x, pos.y );
				// Vector2.Angle is unsigned, from 0 to 180, so it is negated for targets below the
				// x axis: (3, -4) gives about -53.1 degrees.
				float ang	= Vector2.Angle( norm, a );
				if( a.y < 0f ){
					ang	= -ang;
				}
				transform.localEulerAngles = new Vector3( 0f, 0f, ang );
					
				UISprite spr = gameObject.GetComponent<UISprite>();
				if( spr != null ){
					// Width is the distance truncated to int, so (3, 4) gives 5.
					spr.width = (int)a.magnitude;
				}
			}
		}		
	}//end of class cMbUIRoadConnect
}//end of namespace
