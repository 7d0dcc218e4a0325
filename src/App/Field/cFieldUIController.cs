/*
 * Turns one touch button and two side-step buttons into per-frame direction flags. Update runs a
 * small state machine over the touch (None, Press, Hold, Release), counts short taps inside a
 * double-tap window, then rebuilds the flags. A drag while holding gives a direction, a still
 * single tap gives Up, and a still double tap near a screen side or a step-button release gives a
 * side step. m_Now holds this frame's bits, m_Prev holds last frame's, and m_Triger holds only the
 * bits that are newly set. Update must run once per frame, and init resets everything.
 */
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Field
{
    public class cFieldUIController
    {
        /// <summary>
        /// Distance in the 1136-wide virtual space built by GetTapPosition. A drag must exceed it
        /// on one axis to count as a direction, and a tap must stay under it on both axes.
        /// </summary>
        const float Threshold   = 30.0f;
        /// <summary>
        /// A release counts as a tap only if it comes while m_TapTime, started at this value on
        /// press, is still above zero.
        /// </summary>
        const float TapTime     = 0.2f;
        /// <summary>
        /// Length of the window in which a second tap turns into a double tap. It is started only
        /// by the first press of a sequence.
        /// </summary>
        const float DoubleTapTime = 0.35000002f;
        const float SideStepGuideTime = 0.5f;
        /// <summary>
        /// A double tap gives a side step only if it began more than 100 virtual units left or
        /// right of the screen centre, so taps in the middle strip give nothing.
        /// </summary>
        const float SideStepThreshold = 100.0f;

        /// <summary>
        /// Each button is a distinct bit in m_Now, m_Prev and m_Triger. Update sets at most one of
        /// them per frame.
        /// </summary>
        const byte ButtonUp     = 0x01;
        const byte ButtonRight  = 0x02;
        const byte ButtonDown   = 0x04;
        const byte ButtonLeft   = 0x08;
        const byte ButtonRight2 = 0x10;
        const byte ButtonLeft2  = 0x20;

        /// <summary>
        /// Release, Tap1, Tap2, ButtonL and ButtonR last a single frame, because the switch's
        /// default case sends them back to None on the next Update.
        /// </summary>
        enum eState {
            None,               // 反応無し
            Press,              // 押された
            Hold,               // ホールド
            Release,            // リリース
            Tap1,               // シングルタップ
            Tap2,               // ダブルタップ
            ButtonL,
            ButtonR,
        }
        Samurai.UI.cMbUIControlButton   m_Touch;
        Samurai.UI.cMbUIControlButton   m_StepL;
        Samurai.UI.cMbUIControlButton   m_StepR;
        eState  m_TapState;
        Vector2 m_TouchPos  = new Vector2();
        Vector2 m_MovePos = new Vector2();
        Vector2 m_TmpPos  = new Vector2();
        int     m_TouchCount;
        int     m_TapCount;
        byte    m_Prev;
        byte    m_Now;
        /// <summary>
        /// Bits that are set this frame but were clear in the previous one, computed by
        /// updateInput.
        /// </summary>
        byte    m_Triger;
        bool    m_Enable;
        float   m_TapTime;
        float   m_DoubleTapTime;

        /// <summary>
        /// Both step buttons start disabled, and only Enable or SetSideStepButton turns them on.
        /// </summary>
        public cFieldUIController(cMbUIControlButton TouchButton, cMbUIControlButton ButtonL, cMbUIControlButton ButtonR)
        {
            m_Enable = true;
            m_Touch  = TouchButton;
            m_StepL  = ButtonL;
            m_StepR  = ButtonR;
            SetSideStepButton(false, false);
        }

        public bool Up
        {
            get{return (m_Now & ButtonUp) != 0;}
        }
        public bool Down
        {
            get{return (m_Now & ButtonDown) != 0;}
        }
        public bool Left
        {
            get{return (m_Now & ButtonLeft) != 0;}
        }
        public bool Right
        {
            get{return (m_Now & ButtonRight) != 0;}
        }

        /// <summary>
        /// True only on the first frame Left is set, unlike Left, which stays true for the whole
        /// drag.
        /// </summary>
        public bool LeftTriger
        {
            get{return (m_Triger & ButtonLeft) != 0;}
        }
        public bool RightTriger
        {
            get{return (m_Triger & ButtonRight) != 0;}
        }

        public bool Neutral
        {
            get{return (m_Now == 0);}
        }
        public void Print()
        {
            Debug.Log(m_Now);
        }

        // ステップの取得･判定
        public bool LeftStep
        {
            get {return (m_Now & ButtonLeft2) != 0;}
        }
        public bool RightStep
        {
            get {return (m_Now & ButtonRight2) != 0;}
        }

        /// <summary>
        /// Clears flags, tap counting and the touch button state, but leaves the step-button modes
        /// as they are.
        /// </summary>
        public void init()
        {
            m_Enable = true;
            m_Prev = m_Now = m_Triger = 0;
            m_TapState = eState.None;
            m_TapTime = m_DoubleTapTime = 0;
            m_TouchCount = m_TapCount = 0;
            m_Touch.StateClear();
        }

        /// <summary>
        /// Moves this frame's bits into m_Prev before new ones are set, so updateInput can compare
        /// the two.
        /// </summary>
        private void clear()
        {
            m_Prev = m_Now;
            m_Now = 0;
            m_Triger = 0;
        }
        private void updateInput()
        {
            // Example: m_Prev 0x08 and m_Now 0x08 give 0, so no trigger while Left is held. m_Prev
            // 0 and m_Now 0x08 give 0x08, so LeftTriger is true.
            m_Triger = (byte)(~m_Prev & m_Now);
        }
        private void setInput(byte flag)
        {
            m_Now |= flag;
        }

        // Update is called once per frame
        public void Update ()
        {
            if (!m_Enable) {
                return;
            }

            // A new press is only noticed from None, so a press in the frame right after a release
            // is picked up one frame later.
            switch (m_TapState) {
            case eState.None:
                // A touch press wins over a step-button release in the same frame.
                if (m_Touch.State == eBtnState.Press) {
                    m_TapState   = eState.Press;
                    m_TouchCount = cInput.TouchCount;
                    m_TapTime    = TapTime;
                    StartTapPosition();
                    // The window is not restarted for the second press, so it still counts from
                    // the first one.
                    if (m_TapCount == 0) {
                        m_DoubleTapTime = DoubleTapTime;
                    }
                }
                else if (m_StepL.State == eBtnState.Release) {
                    m_TapState = eState.ButtonL;
                }
                else if (m_StepR.State == eBtnState.Release) {
                    m_TapState = eState.ButtonR;
                }
                break;

            // Press lasts exactly one frame before moving to Hold.
            case eState.Press:
                MoveTapPosition();
                m_TouchCount = cInput.TouchCount;
                m_TapState   = eState.Hold;
                break;

            case eState.Hold:
                MoveTapPosition();
                m_TouchCount = cInput.TouchCount;
                // The hold ends when no fingers remain. It counts as a tap only if it ended within
                // 0.2 s of the press.
                if (m_TouchCount == 0) {
                    m_TapState = eState.Release;

                    if (m_TapTime > 0) {
                        m_TapCount++;
                    }
                }
                break;

            default:
                m_TapState   = eState.None;
                break;
            }

            // Example: a tap released after 0.1 s and a second tap released before 0.35 s make
            // m_TapCount 2, which gives Tap2 at once. If the window runs out with a count of 1,
            // Tap1 is set, so a single tap is only reported after the window ends.
            if (m_DoubleTapTime > 0) {
                if (m_TapCount >= 2) {
                    m_TapState   = eState.Tap2;
                    m_TapCount   = 0; 
                    m_DoubleTapTime = 0.0f;
                }
                else {
                    m_DoubleTapTime -= Time.deltaTime;
                    if (m_DoubleTapTime <= 0.0f) {
                        if (m_TapCount == 1) {
                            m_TapState = eState.Tap1;
                        }
                        m_TapCount  = 0;
                        m_DoubleTapTime = 0.0f;
                    }
                }
            }

            if (m_TapTime > 0) {
                m_TapTime -= Time.deltaTime;
            }

            // Flags are rebuilt from nothing every frame, so a direction lasts only while its
            // state keeps producing it.
            clear();
            if (m_TapState == eState.Hold) {
                // The dominant axis picks the direction. Example: vec (-50, 20) has absX 50, which
                // is above 30 and above 20, and x is negative, so Left is set. A positive y gives
                // Up.
                Vector2 vec = m_MovePos - m_TouchPos;
                float absX = Mathf.Abs(vec.x);
                float absY = Mathf.Abs(vec.y);

                if (absX > Threshold || absY > Threshold) {
                    if (absX > absY) {
                        if (vec.x < 0) {
                            setInput(ButtonLeft);
                        }
                        else {
                            setInput(ButtonRight);
                        }
                    }
                    else {
                        if (vec.y < 0) {
                            setInput(ButtonDown);
                        }
                        else {
                            setInput(ButtonUp);
                        }
                    }
                }
            }

            else if (m_TapState == eState.Tap1) {
                Vector2 vec = m_MovePos - m_TouchPos;
                if (Mathf.Abs(vec.x) < Threshold && Mathf.Abs(vec.y) < Threshold) {
                    setInput(ButtonUp);
                }
            }

            else if (m_TapState == eState.Tap2) {
                // m_TouchPos here is the start of the second tap, because StartTapPosition ran
                // again on that press.
                Vector3 vec = m_MovePos - m_TouchPos;
                if(Mathf.Abs(vec.x) < Threshold && Mathf.Abs(vec.y) < Threshold){
                    if( m_TouchPos.x < -SideStepThreshold ) {
                        setInput(ButtonLeft2);                        
                    }
                    else if( m_TouchPos.x > SideStepThreshold){
                        setInput(ButtonRight2);                        
                    }
                }
            }

            else if (m_TapState == eState.ButtonL) {
                setInput(ButtonLeft2);
            }
            else if (m_TapState == eState.ButtonR) {
                setInput(ButtonRight2);
            }

            // Must come after every setInput call of the frame, or m_Triger would miss the new
            // bits.
            updateInput();
        }

        /// <summary>
        /// Disabling zeroes both flag sets and disables the step buttons. Because Update then
        /// returns early, all direction properties read false. Enabling turns both step buttons
        /// back on.
        /// </summary>
        public bool Enable
        {
            get{ return m_Enable; }
            set {
                m_Enable = value;

                if (!m_Enable) {
                    m_Prev = m_Now = 0;
                }

                SetSideStepButton(value, value);
            }
        }

        /// <summary>
        /// The position is only sampled with exactly one finger down, so a multi-touch press keeps
        /// the previous value.
        /// </summary>
        private void StartTapPosition()
        {
            if (cInput.TouchCount == 0) {
                return;
            }

            if (cInput.TouchCount == 1) {
                GetTapPosition(ref m_TouchPos);
            }
        }
        private void MoveTapPosition()
        {
            if (cInput.TouchCount == 0) {
                return;
            }

            if (cInput.TouchCount == 1) {
                GetTapPosition(ref m_MovePos);
            }
        }
        /// <summary>
        /// Maps pixels to a space 1136 units wide centred on the screen, with the height scaled by
        /// the aspect ratio. Example: on 1920x1080, x 1440 gives (0.75-0.5)*1136 = 284, and dy =
        /// 639, so the top edge is y 319.5. On failure the output is left untouched.
        /// </summary>
        private bool GetTapPosition(ref Vector2 outScreenPosition)
        {
            if (cInput.GetTouchScreenPosition(ref m_TmpPos, 0)) {
                float dx = 1136.0f;
                float dy = dx * Screen.height / Screen.width;

                outScreenPosition.x = (m_TmpPos.x / Screen.width  - 0.5f) * dx;
                outScreenPosition.y = (m_TmpPos.y / Screen.height - 0.5f) * dy;
                return true;
            }

            return false;
        }

        // 歩行・ステップの設定モード変更（=有効・無効の切り替え）
        public void SetSideStepButton(bool L, bool R)
        {
            m_StepL.Mode = (L)? eBtnInputMode.Normal : eBtnInputMode.Invalid;
            m_StepR.Mode = (R)? eBtnInputMode.Normal : eBtnInputMode.Invalid;
        }
    }
}
