using UnityEngine;
using Samurai.Sound;

namespace Samurai.UI
{
	/// <summary>
	/// The game's button over NGUI's press, click and drag messages. State goes None, Press, Hold
	/// and, once held for HOLD_TIME, HoldOn; letting go gives Release for a tap (from the click)
	/// or HoldRelease after a hold. Press, Release and HoldRelease are seen through the Updates of
	/// the frame after they happen and then move on; Hold and HoldOn last while the press does.
	/// Mode decides which of these the button reports.
	/// </summary>
	[AddComponentMenu("Samurai/UIControl/Button")]
	public class cMbUIControlButton : aMbUIControl
	{
		private const float HOLD_TIME = 0.5f;
		private const float MOVE_LIMIT = 20.0f;
		private const int MODE_FLAGS = (int)eBtnInputMode.Press | (int)eBtnInputMode.Hold;

		public Color m_DisabledColor = new Color(0.5f, 0.5f, 0.5f, 1.0f);

		[SerializeField]
		private eBtnInputMode m_Mode = eBtnInputMode.Enable;

		private UIButton m_Button;
		private eBtnState m_State;
		private int m_StateFrame;
		private bool m_Pressing;
		private bool m_HoldFired;
		private bool m_Moved;
		private float m_PressTime;
		private Vector2 m_DragDelta;
		private bool m_Pressed;
		private bool m_MoveCheck = true;

		public eBtnState State
		{
			get { return m_State; }
		}

		/// <summary>
		/// Set by a tap and seen, as Release is, through the Updates of the frame after it; Reset drops it sooner.
		/// </summary>
		public bool Pressed
		{
			get { return m_Pressed; }
		}

		/// <summary>
		/// When true, dragging further than MOVE_LIMIT cancels the press.
		/// </summary>
		public bool MoveCheck
		{
			get { return m_MoveCheck; }
			set { m_MoveCheck = value; }
		}

		/// <summary>
		/// Called when a tap is refused in the TapBuzzer modes.
		/// </summary>
		public System.Action<cMbUIControlButton> OnTapBuzzer { get; set; }

		public UIButton button
		{
			get
			{
				if (m_Button == null)
				{
					m_Button = GetComponent<UIButton>();
				}
				return m_Button;
			}
		}

		public eBtnInputMode Mode
		{
			get { return m_Mode; }
			set
			{
				m_Mode = value;
				ApplyMode();
			}
		}

		public bool SafeCheckTap()
		{
			return isActiveAndEnabled && m_State == eBtnState.Release;
		}

		/// <summary>
		/// True in the frame after the press reaches HoldOn, not for the rest of the hold.
		/// </summary>
		public bool SafeCheckHold()
		{
			return isActiveAndEnabled && m_State == eBtnState.HoldOn && m_StateFrame >= UnityEngine.Time.frameCount - 1;
		}

		/// <summary>
		/// Drops the state and the press in progress; its release reports nothing.
		/// </summary>
		public void StateClear()
		{
			m_State = eBtnState.None;
			m_Pressing = false;
			m_HoldFired = false;
			m_Moved = false;
		}

		public void Reset()
		{
			StateClear();
			m_Pressed = false;
		}

		private eBtnInputMode BaseMode
		{
			get { return (eBtnInputMode)((int)m_Mode & ~MODE_FLAGS); }
		}

		private bool AcceptsTap
		{
			get
			{
				if (((int)m_Mode & (int)eBtnInputMode.Press) != 0)
				{
					return true;
				}
				switch (BaseMode)
				{
				case eBtnInputMode.Enable:
				case eBtnInputMode.Grayout:
				case eBtnInputMode.ButtonScaleOff:
					return true;
				}
				return false;
			}
		}

		private bool AcceptsHold
		{
			get
			{
				if (((int)m_Mode & (int)eBtnInputMode.Hold) != 0)
				{
					return true;
				}
				switch (BaseMode)
				{
				case eBtnInputMode.Enable:
				case eBtnInputMode.Grayout:
				case eBtnInputMode.ButtonScaleOff:
				case eBtnInputMode.TapDisable:
				case eBtnInputMode.HoldOnly:
				case eBtnInputMode.TapBuzzer:
				case eBtnInputMode.TapBuzzer2:
					return true;
				}
				return false;
			}
		}

		private bool IsBuzzer
		{
			get { return BaseMode == eBtnInputMode.TapBuzzer || BaseMode == eBtnInputMode.TapBuzzer2; }
		}

		private void ApplyMode()
		{
			UIButton b = button;
			if (b != null)
			{
				b.disabledColor = m_DisabledColor;
				b.isEnabled = BaseMode != eBtnInputMode.Disable || ((int)m_Mode & MODE_FLAGS) != 0;
			}
			UIButtonScale scale = GetComponent<UIButtonScale>();
			if (scale != null)
			{
				scale.enabled = BaseMode != eBtnInputMode.ButtonScaleOff;
			}
		}

		private void SetState(eBtnState state)
		{
			m_State = state;
			m_StateFrame = UnityEngine.Time.frameCount;
		}

		private void OnPress(bool isDown)
		{
			if (isDown)
			{
				if (!enabled || (!AcceptsTap && !AcceptsHold && !IsBuzzer))
				{
					return;
				}
				m_Pressing = true;
				m_HoldFired = false;
				m_Moved = false;
				m_PressTime = 0f;
				m_DragDelta = Vector2.zero;
				SetState(eBtnState.Press);
				return;
			}
			if (!m_Pressing)
			{
				return;
			}
			m_Pressing = false;
			SetState(m_HoldFired ? eBtnState.HoldRelease : eBtnState.None);
		}

		private void OnClick()
		{
			if (!enabled || m_Moved || m_HoldFired)
			{
				m_HoldFired = false;
				return;
			}
			m_Pressing = false;
			if (AcceptsTap)
			{
				m_Pressed = true;
				SetState(eBtnState.Release);
				PlayTapSound();
			}
			else if (IsBuzzer)
			{
				SetState(eBtnState.None);
				cSoundManager sound = cSoundManager.GetInstance();
				if (sound != null)
				{
					sound.PlaySE(ePermanentlySE.se006_TapBuzzer, false);
				}
				if (OnTapBuzzer != null)
				{
					OnTapBuzzer(this);
				}
			}
		}

		private void OnDrag(Vector2 delta)
		{
			if (!m_Pressing || !m_MoveCheck)
			{
				return;
			}
			m_DragDelta += delta;
			if (m_DragDelta.sqrMagnitude > MOVE_LIMIT * MOVE_LIMIT)
			{
				m_Moved = true;
				m_Pressing = false;
				m_HoldFired = false;
				SetState(eBtnState.None);
			}
		}

		private void PlayTapSound()
		{
			cSoundManager sound = cSoundManager.GetInstance();
			if (sound == null)
			{
				return;
			}
			cMbUIControlPlaySound se = GetComponent<cMbUIControlPlaySound>();
			if (se != null && se.m_SE != ePermanentlySE.None)
			{
				sound.PlaySE(se.m_SE, false);
			}
			cMbUIControlPlaySoundFromQueSheet cue = GetComponent<cMbUIControlPlaySoundFromQueSheet>();
			if (cue != null)
			{
				sound.PlaySE(cue.QueSheetName, cue.QueName, false);
			}
		}

		public void LateUpdate()
		{
			if (m_Pressing)
			{
				m_PressTime += UnityEngine.Time.unscaledDeltaTime;
				if (!m_HoldFired && AcceptsHold && m_PressTime >= HOLD_TIME)
				{
					m_HoldFired = true;
					SetState(eBtnState.HoldOn);
					return;
				}
			}
			if (m_StateFrame >= UnityEngine.Time.frameCount)
			{
				return;
			}
			switch (m_State)
			{
			case eBtnState.Press:
				m_State = m_Pressing ? eBtnState.Hold : eBtnState.None;
				break;
			case eBtnState.Hold:
			case eBtnState.HoldOn:
				if (!m_Pressing)
				{
					m_State = eBtnState.None;
				}
				break;
			case eBtnState.Release:
			case eBtnState.HoldRelease:
				m_State = eBtnState.None;
				m_Pressed = false;
				break;
			}
		}

		public void OnDisable()
		{
			StateClear();
		}
	}
}
