/*
 * Makes a spirit drift around its starting local position. Update drives a phase machine: Init
 * records the home position and picks a target, Move eases along a curve toward that target, and
 * Wait pauses for a random time before Init's target picking runs again. Every target is offset
 * from the first recorded position, not from the current one, so the spirit never wanders off over
 * time.
 */
using UnityEngine;

namespace Samurai.App.Tower
{
	public class cMbTowerSpirit : MonoBehaviour
	{
		private enum ePhase
		{
			Init,
			Move,
			Wait,
		}

		[SerializeField]
		private int minX;
		[SerializeField]
		private int maxX;
		[SerializeField]
		private int minY;
		[SerializeField]
		private int maxY;
		[SerializeField]
		private int minMoveTime;
		[SerializeField]
		private int maxMoveTime;
		[SerializeField]
		private float minWaitTime;
		[SerializeField]
		private float maxWaitTime;

		private bool m_Looping = false;
		private ePhase m_Phase = ePhase.Init;
		private float m_TimeCount,m_MoveCount;
		private float m_MoveX, m_MoveY;
		private Vector3 defaultPos;
		private Vector3 m_StartPos;
		private Vector3 m_EndPos;
		
		public bool isLooping
		{
			get{ return this.m_Looping; }
		}
		
		public void stop()
		{
			this.m_Looping = false;
		}
		
		void Start ()
		{
		}
		
		// Update is called once per frame
		void Update ()
		{
			switch(this.m_Phase)
			{
			case ePhase.Init:
				// defaultPos is captured only here, and later cycles call initPosition directly,
				// so the home point is fixed after the first frame.
				defaultPos = transform.localPosition;
				initPosition();
				break;
			case ePhase.Move:
				movePosition();
				break;
			case ePhase.Wait:
				waitPosition();
				break;
			}
		}
		
		private void initPosition()
		{
			// These integer overloads exclude the maximum: minX -10 and maxX 10 give offsets from
			// -10 to 9, and move times are whole seconds.
			this.m_MoveY = Random.Range(minY, maxY);
			this.m_MoveX = Random.Range(minX, maxX);
			this.m_MoveCount = Random.Range(minMoveTime, maxMoveTime);
			this.m_TimeCount = 0f;
			m_StartPos = transform.localPosition;
			// Z is always 0 on both the end point and every moved position.
			m_EndPos = new Vector3(defaultPos.x + m_MoveX, defaultPos.y + m_MoveY);
			
			this.movePosition();
			this.m_Phase = ePhase.Move;
		}
		
		private void movePosition()
		{
			this.m_TimeCount += Time.deltaTime;
			
			float s = m_TimeCount/m_MoveCount;
			s = BezierAnimationCurve(s);
			// With the control point at (start.x, end.y), the quadratic Bezier leaves the start
			// moving vertically and arrives at the end moving horizontally.
			Vector3 control = new Vector3(m_StartPos.x, m_EndPos.y, 0);
			
			float x = (1-s) * (1-s) * m_StartPos.x + 2 * (1-s) * s * control.x + s * s * m_EndPos.x;
			float y = (1-s) * (1-s) * m_StartPos.y + 2 * (1-s) * s * control.y + s * s * m_EndPos.y;
			this.transform.localPosition =  new Vector3(x, y, 0);
			
			if(this.m_TimeCount >= this.m_MoveCount)
			{
				this.m_TimeCount = 0f;
				// m_MoveCount is reused to hold the wait duration; the float overload includes
				// both bounds.
				this.m_MoveCount = Random.Range(minWaitTime, maxWaitTime);
				this.m_Phase = ePhase.Wait;
			}
		}
		
		private void waitPosition()
		{
			this.m_TimeCount += Time.deltaTime;
			if(this.m_TimeCount >= this.m_MoveCount)
				this.initPosition();
		}
		
		private float BezierAnimationCurve(float t)
		{
			// Ease-in-out on 0..1: t=0.25 gives 0.125, t=0.5 gives 0.5, t=0.75 gives 0.875, t=1
			// gives 1.
			return t < 0.5f ? 2 * t * t : -1  + (4 - 2 * t) * t;
		}
	}
}
