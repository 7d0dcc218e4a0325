/*
 * Scrolls a one-line message to the left when its widget is wider than the panel. A three-state
 * loop drives it. Wait holds for m_StartWaitSec, and only if scrolling is needed. Move slides the
 * widget at m_MovePixelPerSec until it has travelled the total distance. ScrollEnd holds for
 * m_EndWaitSec, then snaps back and waits again. Start records the widget's base position.
 * OnEnable restarts the cycle, but only after Start has run.
 */
using UnityEngine;

namespace Samurai.App.UICommon
{
	/// <summary>
	/// 1行メッセージ
	/// </summary>
	[AddComponentMenu("Samurai/UI/LineMessage")]
	public class cMbUICommonLineMessage : MonoBehaviour
	{
		[SerializeField]
		private UIWidget m_ScrollTarget;	//スクロールを行うウィジェット

		[SerializeField]
		private float m_MovePixelPerSec = 80f;	//1秒間にどのくらい動かすか

		[SerializeField]
		private float m_StartWaitSec = 2.0f;	//スクロール開始待ち

		[SerializeField]
		private float m_EndWaitSec = 0.5f;		//スクロール終了から折り返すまでの待ち

		private UIPanel m_Panel;
		private Vector3 m_TargetBasePosition;	//スクロールターゲットの基本座標
		private bool m_IsStart;

		//制御用
		private float m_Time;	//経過時間
		private eState m_State = eState.Wait;

		void Start()
		{
			m_Panel = GetComponent<UIPanel>();
			m_State = eState.Wait;
			m_Time = 0f;

			if(m_ScrollTarget != null)
			{
				// Every scroll offset and reset is measured from this position.
				m_TargetBasePosition = m_ScrollTarget.transform.localPosition;
			}
			else
			{
				m_TargetBasePosition = Vector3.zero;
			}

			m_IsStart = true;
		}

		void OnEnable()
		{
			// Before Start, no base position exists yet, so the reset is skipped.
			if(m_IsStart)
			{
				ResetScroll();
			}
		}

		/// <summary>
		/// スクロールターゲットを基本位置にもどして待機状態にする
		/// </summary>
		[ContextMenu("スクロールリセット")]
		void ResetScroll()
		{
			if(m_ScrollTarget == null)
			{
				return;
			}

			m_State = eState.Wait;
			m_Time = 0f;
			m_ScrollTarget.transform.localPosition = m_TargetBasePosition;
		}
		
		// Update is called once per frame
		void Update()
		{
			if(m_Panel == null || m_ScrollTarget == null)
			{
				return;
			}

			switch (m_State)
			{
				//----------
				case eState.Wait:
					float totalMoveDistance = calcTotalMoveDistance();
					// A negative distance means the text fits, so the timer does not advance.
					if(totalMoveDistance < 0.0f)
					{
						//移動が必要ない
						break;
					}
					m_Time += Time.deltaTime;
					if(m_Time > m_StartWaitSec)
					{
						m_Time = 0f;
						m_State = eState.Move;
					}
				break;

				//----------
				case eState.Move:
					m_Time += Time.deltaTime;
					// The offset grows from the base position, so at 80 px/s the widget is 160 px
					// left of base after 2s.
					float moveDist = m_Time * m_MovePixelPerSec;
					m_ScrollTarget.transform.localPosition = new Vector3(m_TargetBasePosition.x - moveDist, m_TargetBasePosition.y, m_TargetBasePosition.z);
					float totalDist = calcTotalMoveDistance();

					if(moveDist >= totalDist)
					{
						m_Time = 0f;
						m_State = eState.ScrollEnd;
					}

					break;

				//----------
				case eState.ScrollEnd:
					m_Time += Time.deltaTime;
					if(m_Time > m_EndWaitSec)
					{
						m_Time = 0f;
						m_State = eState.Wait;
						// Moves the widget back to its base position; the state and timer were
						// already reset above.
						ResetScroll();
					}
				break;
			}
		}

		/// <summary>
		/// パネルからはみ出した分のスクロールすべき総移動距離を計算する
		/// </summary>
		/// <returns></returns>
		private float calcTotalMoveDistance()
		{
			if(m_Panel == null || m_ScrollTarget == null)
			{
				return 0f;
			}

			//0. バウンディングボックスの左下座標、2.バウンディングボックスの右上座標
			float panelMinX = m_Panel.localCorners[0].x;
			float panelMaxX = m_Panel.localCorners[2].x;
			
			// The widget's right edge at its base position, derived from its width and pivot. With
			// pivot x = 0 this is base x + width.
			float target_maxX = m_TargetBasePosition.x + m_ScrollTarget.width * (1 - m_ScrollTarget.pivotOffset.x);

			// A right edge inside the panel returns -1, meaning no scroll is needed.
			if (target_maxX < panelMaxX)
			{
				return -1;
			}

			// The text travels until its right edge passes the panel's left edge. Panel corners at
			// -100 and 100 with a right edge of 200 give 200 + 100 + 1 = 301, which takes about
			// 3.8s at 80 px/s.
			float totalDist = target_maxX - panelMinX + 1;
			return totalDist;
		}

		private enum eState
		{
			Wait,
			Move,	//スクロール中
			ScrollEnd,	//スクロール終了
		}
	}
}
