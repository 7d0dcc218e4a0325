/*
 * Moves a player-side actor across the multiplayer field grid and fades it by its distance from
 * the camera. Path finding and segmenting match the enemy actor: move cancels any walk, moveTo
 * queries the tracer one step at a time and merges same-direction steps, and moveAnimation plays
 * the segments after a random delay of up to 1.75 seconds. Every placement adds the Offsets entry
 * chosen by Index, so several actors on one cell stand apart. Update calls updateAlpha each frame,
 * which turns renderers off at zero alpha and otherwise passes the alpha to the appearance
 * component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// マルチフィールド用動くオブジェクト
/// </summary>
using Samurai.App.Field;

namespace Samurai.App.Field
{
	public class cMbFieldActorMultiplay : cMbFieldActor
	{
		/// <summary>
		/// Distance from the camera centre on x or z beyond which the actor starts fading; one unit
		/// further it is fully transparent.
		/// </summary>
		private const float AlphaFarClip = 5.0f;				// 表示の端
		/// <summary>
		/// Radius around the camera itself inside which the actor fades further.
		/// </summary>
		private const float AlphaNearClip = 0.5f;				// 移動時に透明にする範囲

		private const float RANDOM_MOVE_RANGE_MIN = 0;			// ランダム移動下限
		private const float RANDOM_MOVE_RANGE_MAX = 1.75f;		// ランダム移動上限

		/// <summary>
		/// Scales the Offsets table; e.g. entry 1 becomes (-0.225, 0, 0).
		/// </summary>
		private const float OffsetMag = 0.45f;

		private int m_targetX;
		private int m_targetY;
		private bool m_isMoving = false;
		
		private int m_index;
		
		private cFieldTraceMultiplay m_Trace;
		private GameObject	m_Head;
				
		private ArrayList m_Renderers;
		private cMbControlActorAppearance m_appearance;
		

		
		/// <summary>
		/// Seconds already waited in moveAnimation before the walk begins.
		/// </summary>
		private float m_moveTimer;       //移動までに必要な経過時間を測る
    
	    /// <summary>
	    /// Per-index standing offsets; Index selects one of these ten entries, so it must lie in
	    /// 0..9.
	    /// </summary>
	    readonly Vector3[] Offsets = { Vector3.zero,
    									new Vector3(-0.5f, 0, 0) * OffsetMag,
    									new Vector3( 0.5f, 0, 0) * OffsetMag,
    									new Vector3( 0,	0, 0.5f) * OffsetMag,
    									new Vector3( 0,	0,-0.5f) * OffsetMag,
    									new Vector3(-0.3f, 0, 0.3f) * OffsetMag,
    									new Vector3( 0.3f, 0, 0.3f) * OffsetMag,
    									new Vector3(-0.3f, 0,-0.3f) * OffsetMag,
    									new Vector3( 0.3f, 0,-0.3f) * OffsetMag,
										new Vector3(-0.7f, 0, 0) * OffsetMag,
	    };

		private bool m_Display = true;
		private float m_alpha = 1.0f;
		
		private ArrayList m_tracePoints = new ArrayList();
		
		public cMbFieldActorMultiplay() : base()
		{

		}
		
		public override aFieldController Controller
		{
			set 
			{
				base.Controller = value;
				m_Trace = new cFieldTraceMultiplay(value);
				
				// Only renderers enabled at this moment are recorded and later toggled.
				m_Renderers = new ArrayList();
				cUtility.GameObjectRecursiveProcessFromParent( this.Object, delegate(GameObject o)
				{
					Renderer renderer = o.GetComponent<Renderer>();
					if(renderer != null)
					{
						if(renderer.enabled)
						{
							m_Renderers.Add(renderer);
						}
					}
				}
				);
			}
		
		}

		public float alpha{get{return m_alpha;}}
		public int targetX{get{return m_targetX;}}
		public int targetY{get{return m_targetY;}}
		public int Index{set{m_index = value;}get{return m_index;}}
        public bool isMoving { get { return m_isMoving; } }

		public override void Awake()
		{
			base.Awake();
			
			// Reuses an existing appearance component or adds one, so updateAlpha always has one
			// to call.
			m_appearance = gameObject.GetComponent<cMbControlActorAppearance>();
			if (m_appearance == null)
			{
				m_appearance = gameObject.AddComponent<cMbControlActorAppearance>();
			}
		}

		public override void Update()
		{
			 base.Update();
			 updateAlpha();
		}
		
	    private void setPosition(float x, float y, float z)
	    {
	        // This overload takes already converted local coordinates and only adds the offset.
	        gameObject.transform.localPosition = new Vector3(x, y, z) + Offsets[m_index];
	    }

		/// <summary>
		/// Grid y maps to negative local z, and the actor is raised 0.03 above the field height.
		/// </summary>
		public void setPosition(float x, float y)
		{
			float height = Controller.FieldData.getHeightAroundCoord(x, y);
			
			 gameObject.transform.localPosition = new Vector3( x, height+0.03f , -y ) + Offsets[m_index];
		} 
		
		private void setAngle(float ang)
		{
		    gameObject.transform.localRotation = Quaternion.Euler( 0 , ang , 0 );
		}
		
		/// <summary>
		/// Rotation about y is -90 degrees times the enum value.
		/// </summary>
		public void setAngle(eDir dir)
		{
	        Dir = dir;
			setAngle(-90.0f * (int)dir);
		}

		public void move(int _targetX, int _targetY)
		{
            // ForwardValue is cleared here because the stopped coroutine will not reach its own
            // reset at the end.
            if (m_isMoving == true)
            {
                StopAllCoroutines();
                ForwardValue = false;
                m_isMoving = false;
            }
			m_tracePoints.Clear();
			m_targetX = _targetX;
			m_targetY = _targetY;
			moveTo();
		}
	
		public void moveTo()
		{
			if (m_Trace == null) {
				return;
			}

			eDir currentDir = eDir.None;
			cFieldMultiTrace currentTrace = null;
			
			int posX = X;
			int posY = Y;
			
			// Runs one full search per step and ends when Next is null (already on target) or no
			// route exists; same-direction steps extend the current segment instead of adding one.
			while( m_Trace.Search(posX, posY, m_targetX, m_targetY)) {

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
			
			// The random delay is drawn per move, so actors told to move in the same frame start
			// at different times.
			if (m_tracePoints.Count > 0) {
				// 移動までに必要な経過時間を初期化する
				m_moveTimer = 0.0f;
				StartCoroutine (moveAnimation (Random.Range (RANDOM_MOVE_RANGE_MIN, RANDOM_MOVE_RANGE_MAX)));
			}
		}

       	/// <summary>
       	/// m_isMoving is already true during the delay, so a new move during the wait cancels this
       	/// coroutine as well.
       	/// </summary>
       	private IEnumerator moveAnimation(float timeMax)
        {
            m_isMoving = true;

			// ランダムな値だけ経過時間待つ
            while (m_moveTimer < timeMax) {

                m_moveTimer += Time.deltaTime;
    
                yield return null;
            }

			//移動アニメーションを再生
            ForwardValue = true;

			// Grid X, Y and Dir take each segment's end cell at once, while the transform is
			// interpolated over frames.
			foreach( cFieldMultiTrace trace in m_tracePoints ) {
				PrevX = X;
				PrevY = Y;
				
				X = trace.p.x;
				Y = trace.p.y;
				Dir = trace.dir;
				
				Transform objectTransform = gameObject.transform;
				
				float    t = 0.0f;
				float	 tr = 0.0f;
				
				// Every segment starts from the current position, which already includes the offset.
				Vector3 p0 = objectTransform.localPosition;
				Vector3 p1 = new Vector3( trace.p.x, Controller.FieldData.getHeightAroundCoord( trace.p.x, trace.p.y ) + 0.03f, -trace.p.y ) + Offsets[m_index];
				
				Quaternion q0 = objectTransform.localRotation;
				Quaternion q1 = Quaternion.Euler( 0 , -90.0f * (int)(trace.dir) , 0 );

				// Position advances by 2/step per second, so a segment of n cells takes n/2
				// seconds (step 3 takes 1.5 s); the turn always completes in half a second.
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
					
					yield return null;
				}
				// Snaps to the end values because the final frame can overshoot 1.
				objectTransform.localPosition = p1;
				objectTransform.localRotation = q1;
			}
			

			ForwardValue = false;
			m_isMoving = false;
		}

		/// <summary>
		/// Does nothing before Controller has collected renderers or while setDisplay has hidden
		/// the actor.
		/// </summary>
		public void updateAlpha()
		{
            if (m_Renderers == null)
            {
                return;
            }
            if (!m_Display)
            {
                return;
            }

			Transform camera = cFieldResourceController.Instance.CameraObject.transform;
			Transform cameraCenter = cFieldResourceController.Instance.CameraCenter.transform;

			// Previous alpha, compared below to detect a crossing to or from zero.
			float alpha   = m_alpha;
				
			m_alpha = 1.0f;
			
			float distanceX = Object.transform.position.x - cameraCenter.position.x;
			float distanceZ = Object.transform.position.z - cameraCenter.position.z;
			
			float alphaX   = 1.0f;
			float alphaZ   = 1.0f;
			
			//キャラ同士の距離
			if (distanceX < -AlphaFarClip)
			{
				// Each unit beyond the far clip removes one from that axis's alpha.
				alphaX -= -AlphaFarClip - distanceX;
			}
			else if (distanceX > AlphaFarClip)
			{
				alphaX -= distanceX -  AlphaFarClip; 
			}
			if (distanceZ < -AlphaFarClip)
			{
				alphaZ -= -AlphaFarClip - distanceZ;
			}
			else if (distanceZ > AlphaFarClip)
			{
				alphaZ -= distanceZ -  AlphaFarClip; 
			}

			// Uses the smaller axis value, cubed. Example: distanceX 5.5 and distanceZ 2 give
			// alphaX 0.5 and alphaZ 1, so alpha becomes 0.125.
			m_alpha = (alphaX < alphaZ) ? alphaX * alphaX * alphaX : alphaZ * alphaZ * alphaZ;  

			distanceX = Object.transform.position.x - camera.position.x;
			distanceZ = Object.transform.position.z - camera.position.z;

			// Horizontal distance to the camera itself, not to the camera centre.
			float radius = Mathf.Sqrt(distanceX *  distanceX + distanceZ * distanceZ);

			//カメラとキャラの距離
			if (radius < AlphaNearClip)
			{
				// Example: radius 0.25 gives ratio 0.5 and a factor of 0.5^5 = 0.03125.
				float ratio = radius / AlphaNearClip;
				
				m_alpha *= Mathf.Pow(ratio, 5f);
			}
			
			// Clamps to 0..1 and rounds anything above 0.99 up to full opacity.
			if (m_alpha < 0)
			{
				m_alpha = 0;
			}
			else if (m_alpha > 0.99f)
			{
				m_alpha = 1.0f;
			}
			
			// Renderers are switched off only on the frame alpha falls to zero from a positive
			// value. On any other frame they are switched back on if the previous alpha was zero
			// or less, and the appearance component receives the new alpha.
			if (m_alpha <= 0 && alpha > 0)
			{
				foreach(Renderer renderer in m_Renderers) {
					renderer.enabled = false;
				}
			}
			else
			{
				if (alpha <= 0)
				{
					foreach(Renderer renderer in m_Renderers) {
						renderer.enabled = true;
					}
				}
				
				m_appearance.startChangeAlpha(m_alpha , 0.0f);
			}
		}
		
		/// <summary>
		/// Looked up by name under the actor on first use and cached; if it is not found, the
		/// search runs again on the next access.
		/// </summary>
		public GameObject Head{ get{
				if (m_Head == null) {
					m_Head = cUtility.SearchObjectFromName( "Bip001 Head", Object);
				}
				return m_Head;
			}
		}

		public bool isDisplay()
		{
			return m_Display;
		}
		
		/// <summary>
		/// Sets the visibility flag that updateAlpha respects; renderers must already have been
		/// collected by setting Controller.
		/// </summary>
		public void setDisplay(bool flag)
		{
			m_Display = flag;
            foreach (Renderer renderer in m_Renderers)
            {
				renderer.enabled = flag;
            }
		}
		
		private class cFieldMultiTrace
		{
			public cPoint p;
			public int step;
			public eDir dir;
		}
	}
}
