/*
 * Drives an enemy across the multiplayer field grid. Assigning Controller creates the path tracer
 * and records the enabled renderers and particle controllers beneath the object. move cancels any
 * running walk and calls moveTo, which repeatedly asks the tracer for one step from the last
 * reached cell and merges consecutive same-direction steps into segments. moveAnimation then plays
 * those segments as a coroutine. setDisappear and setDisplay hide or show the model, with
 * disappearance overriding display, and checkEncount adds a short-range proximity test to the base
 * check.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// マルチエネミー基底
/// </summary>

namespace Samurai.App.Field
{
	public class cMbFieldActorEnemyMultiplay : aMbFieldActorEnemy, iMbFieldActorEnemyMultiplay
	{		
		/// <summary>
		/// Target grid cell set by move.
		/// </summary>
		private int m_targetX;
		private int m_targetY;
		private bool m_isMoving = false;
		private bool m_Display = true;
		private bool m_Disappear;
		
		private int m_index;
		
		private cFieldTraceMultiplay m_Trace;
		
		/// <summary>
		/// Filled only when Controller is set; setDisappear and setDisplay iterate these lists, so
		/// Controller must be set first.
		/// </summary>
		private ArrayList m_Renderers;
		private ArrayList m_ParticleSystems;
		

		
		/// <summary>
		/// Segments of the current walk; cleared at the start of each move.
		/// </summary>
		private ArrayList m_tracePoints = new ArrayList();
		
		public cMbFieldActorEnemyMultiplay() : base()
		{

		}
		
		public override aFieldController Controller
		{
			set 
			{
				base.Controller = value;
				m_Trace = new cFieldTraceMultiplay(value);
				
				m_Renderers = new ArrayList();
				m_ParticleSystems = new ArrayList();
				// Only renderers enabled at this moment are recorded, so renderers disabled now
				// are never switched on by setDisplay or setDisappear.
				cUtility.GameObjectRecursiveProcessFromParent(this.Object, delegate(GameObject o)
				                                              {
					Renderer renderer = o.GetComponent<Renderer>();
					if (renderer != null) {
						if (renderer.enabled) {
							m_Renderers.Add(renderer);
						}
					}
					
					cMbParticleController p = o.GetComponent<cMbParticleController>();
					if (p != null) {
						m_ParticleSystems.Add(p);
					}
				}
				);
			}
		
		}	
		/// <summary>
		/// Re-scans for particle controllers only while the list is empty, picking up ones added
		/// after Controller was set.
		/// </summary>
		private void findParticleController()
		{
			if (m_ParticleSystems.Count == 0) {
				cUtility.GameObjectRecursiveProcessFromParent (Object, delegate(GameObject o) {
					cMbParticleController p = o.GetComponent<cMbParticleController> ();
					if (p != null) {
						m_ParticleSystems.Add(p);
					}
				}
				);
			}
		}
		public bool isMoving{get{return m_isMoving;}}

		public bool isDisapear{get{return m_Disappear;}}

		public void move(int targetX, int targetY)
		{
			// Stops the running walk so only one coroutine moves the object; the transform stays
			// wherever the stopped walk left it.
			if (m_isMoving == true) {
				StopAllCoroutines();
				m_isMoving = false;
			}
			m_tracePoints.Clear();
			m_targetX = targetX;
			m_targetY = targetY;
			moveTo();
		}
		
		public void moveTo()
		{
			if (m_Trace == null) {
				return;
			}

			if (!gameObject.activeSelf) {
				//inactiveのオブジェなら移動生成しない
				return;
			}

			eDir currentDir = eDir.None;
			cFieldMultiTrace currentTrace = null;

			int posX = X;
			int posY = Y;

			Debug.Log ("enemy=" + Index + " x=" +  m_targetX + " y=" + m_targetY);

			// The tracer returns only the next cell, so a full search runs for each step. The loop
			// ends when Next is null (start equals target) or no route is found. Example: route
			// (0,0),(1,0),(2,0),(2,1) yields a Right segment ending at (2,0) with step 2, then a
			// Back segment ending at (2,1) with step 1.
			while (m_Trace.Search (posX, posY, m_targetX, m_targetY)) {
				
				cPoint next = m_Trace.Next;
				
				if( next == null )
				{
					break;
				}
				
				eDir oldDir= currentDir;
				// Decreasing x is Left and increasing x is Right; with x unchanged, decreasing y
				// is Forward and anything else is Back.
				if (next.x < posX)
				{
					currentDir = eDir.Left;
				}
				else if (next.x > posX)
				{
					currentDir = eDir.Right;
				}
				else if (next.y < posY)
				{
					currentDir = eDir.Forward;
				}
				else
				{
					currentDir = eDir.Back;
				}
				if( currentDir != oldDir || currentTrace == null)
				{
					currentTrace = new cFieldMultiTrace ();
					
					currentTrace.p = new cPoint(next.x, next.y);
					currentTrace.dir = currentDir;
					currentTrace.step = 1;
					
					m_tracePoints.Add(currentTrace);
				}
				else
				{
					currentTrace.p = new cPoint(next.x, next.y);
					currentTrace.step++;
				}
				

				posX = next.x;
				posY = next.y;
			}

			// No coroutine starts when the enemy is already on the target or the target is
			// unreachable.
			if (m_tracePoints.Count > 0) {
				StartCoroutine (moveAnimation ());
			}
		}

		/// <summary>
		/// Grid X, Y and Dir jump to each segment's end cell as the segment begins, while the
		/// transform catches up over the following frames.
		/// </summary>
		private IEnumerator moveAnimation()
		{
			PlayForward();
			m_isMoving = true;

			foreach( cFieldMultiTrace trace in m_tracePoints ) {
				PrevX = X;
				PrevY = Y;
				
				X = trace.p.x;
				Y = trace.p.y;
				Dir = trace.dir;
				
				Transform objectTransform = gameObject.transform;
				
				Vector3 p0 = objectTransform.localPosition;
				// Grid y maps to negative local z; the height is the field height plus 0.03.
				Vector3 p1 = new Vector3( trace.p.x, Controller.FieldData.getHeightAroundCoord( trace.p.x, trace.p.y ) + 0.03f, -trace.p.y );
				
				Quaternion q0 = objectTransform.localRotation;
				Quaternion q1 = Quaternion.Euler( 0 , -90.0f * (int)(trace.dir) , 0 );

				float    t = 0.0f;
				float	 tr = 0.0f;

				// Position progress grows by 2/step per second, so a segment of n cells takes n/2
				// seconds, while the turn (tr) always finishes in half a second.
				while (t < 1.0f)
				{
					//キャラの位置更新
					t += Time.deltaTime * 2.0f / trace.step;
					tr += Time.deltaTime * 2.0f ;
					
					float easing = Common.Utility.easeInOut(t);
					objectTransform.localPosition = Vector3.Lerp(p0, p1, easing);
					
					if (tr < 1.0f)
					{
						//キャラの回転
						float rot_easing = Common.Utility.easeInOut(tr);
						objectTransform.localRotation = Quaternion.Lerp(q0, q1, rot_easing);
					}
					else
					{
						objectTransform.localRotation = q1;
					}
					
					updateShadow();
					
					yield return null;
				}
				// Snaps to the exact end values because the last frame can overshoot t = 1.
				objectTransform.localPosition = p1;
				objectTransform.localRotation = q1;
				
				updateShadow();
			}

			PlayIdle();
			m_isMoving = false;
		}

		/// <summary>
		/// Returns false when the state is unchanged; otherwise it returns true when the enemy was
		/// made visible and false when it was hidden. Besides renderers, it toggles particle
		/// objects and the shadow, which setDisplay does not.
		/// </summary>
		public bool setDisappear(bool flag)
		{
			if (m_Disappear == flag) {
				return false;
			}

			foreach(Renderer renderer in m_Renderers) {
				renderer.enabled = !flag;
			}

			findParticleController();
			foreach(cMbParticleController p in m_ParticleSystems) {
				CSTransform.SetSafeActive (p.gameObject, !flag);
			}
						
			m_Disappear = flag;
			CSTransform.SetSafeActive (m_Shadow, !flag);

			return !flag;


		}
		
		public override void setDisplay(bool flag)
		{
			// A disappeared enemy stays hidden whatever flag is passed.
			if (m_Disappear) {
				flag = false;
			}

			if( m_Display == flag ) {
				return;
			}
			
			foreach(Renderer renderer in m_Renderers) {
				renderer.enabled = flag;
			}
			
			findParticleController();
			
			m_Display = flag;
		}
		
		public override bool isDisplay()
		{
			return !m_Disappear && m_Display;
		}

		/// <summary>
		/// Adds an encounter when the player's centre and this object are under 0.1 apart on the
		/// horizontal plane, even if the base check said no.
		/// </summary>
		public override bool checkEncount(cMbFieldActor player)
		{
			bool encount = base.checkEncount(player);

			if (!encount) {
				Vector3 d = player.CenterObject.transform.position -  gameObject.transform.position;

				float magnitude;
			
				{
					Vector2 point = new Vector2(d.x, d.z);
					
					magnitude = point.magnitude;
				}
			
				if(magnitude < 0.1f)
				{
					encount = true;
				}


			}

			return encount;
		}

		private class cFieldMultiTrace
		{
			public cPoint p;
			public int step;
			public eDir dir;
		}
	}
}
