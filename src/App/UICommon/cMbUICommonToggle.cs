/*
 * Implements an on/off switch whose knob is moved by a tween between two local positions. Update
 * polls the button each frame and raises Input for one frame, either on a tap release or on a
 * horizontal drag of at least one knob width toward the other state. Input never changes Current
 * itself; only Change and Set write it.
 */
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.UICommon
{
	[AddComponentMenu("Samurai/App/UICommon/cMbUICommonToggle")]
	public class cMbUICommonToggle : aMb
	{
		[SerializeField]private cMbUIControlButton m_Button;
		[SerializeField]private BoxCollider m_Collider;
		[SerializeField]private TweenPosition m_TweenPosition;
		[SerializeField]private Vector2 m_OnPosition;
		[SerializeField]private Vector2 m_OffPosition;

		private bool m_Input;
		private bool m_Current;
		private Vector2 m_TouchStart;
		private bool m_isPressFirst = true;
		private bool m_isSwitchSlide;
		private float m_KnobWidth;

		public bool Current
		{
			get{return m_Current;}
		}

		public bool Input
		{
			get{return m_Input;}
		}

		/// <summary>
		/// Flips the state and tweens the knob from wherever it currently sits, so toggling during
		/// a running tween starts from the in-between position instead of jumping.
		/// </summary>
		public bool Change()
		{
			m_Current = !m_Current;
			Vector3 pos = (m_Current) ? m_OnPosition : m_OffPosition;
			m_TweenPosition.to = pos;
			m_TweenPosition.from = m_TweenPosition.cachedTransform.localPosition;
			m_TweenPosition.ResetToBeginning();
			m_TweenPosition.Play(true);

			//音再生
			cGameManager gm = cGameManager.GetInstance();
			if (gm != null)
			{
				gm.SoundManager.PlaySE(ePermanentlySE.se014_TabButton);
			}

			return m_Current;
		}

		/// <summary>
		/// Snaps the knob straight to the target position and disables the tween, so a tween that
		/// is still running cannot move it afterwards.
		/// </summary>
		public void Set(bool value, bool anim = false)
		{
			m_Current = value;

			Vector3 pos = (m_Current) ? m_OnPosition : m_OffPosition;
			m_TweenPosition.cachedTransform.localPosition = pos;
			m_TweenPosition.enabled = false;
		}

		public override void Awake()
		{
			base.Awake();
			// The horizontal distance between the two knob positions is used as the drag
			// threshold; for example, on.x 30 and off.x -30 give 60.
			m_KnobWidth = (m_OnPosition.x - m_OffPosition.x);
		}

		// Update is called once per frame
		public void Update()
		{
			// Cleared every frame, so Input is true only on the frame a gesture is recognised.
			m_Input = false;
			
			switch (m_Button.State)
			{
				case eBtnState.Press:
				case eBtnState.Hold:
				case eBtnState.HoldOn:
					// Records the touch point once per press, so drag distance is measured from
					// where the finger went down.
					if (m_isPressFirst)
					{
						m_TouchStart = new Vector2();
						cCoordinates.GetTouchPointToNGUI(ref m_TouchStart);
						m_isPressFirst = false;
					}
					Vector2 moveStart = new Vector2();
					cCoordinates.GetTouchPointToNGUI(ref moveStart);
					
					if ((moveStart.x - m_TouchStart.x >= m_KnobWidth) && (m_Current == false))
					{//ONへの操作
						m_Input = true;
						// Resetting the start point makes the next frame measure from the current
						// finger position, and the slide flag stops the later release from
						// counting as a tap.
						m_isPressFirst = true;
						m_isSwitchSlide = true;
					}
					if ((moveStart.x - m_TouchStart.x <= -m_KnobWidth) && (m_Current == true))
					{//OFFへの操作
						m_Input = true;
						m_isPressFirst = true;
						m_isSwitchSlide = true;
					}
					
					break;
				default:
					// A release counts as a tap only if no slide was recognised during this press.
					if ((m_Button.State == eBtnState.Release)&&(m_isSwitchSlide == false))
					{//タップ操作
						m_Input = true;
					}
					
					m_isPressFirst = true;
					m_isSwitchSlide = false;
					break;
			}
		}
	}

}
