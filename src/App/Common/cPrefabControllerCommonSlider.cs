/*
 * Drives an integer slider: a label shows the number, a gauge sprite fills in proportion to it,
 * and a knob button is dragged to change it. Awake looks up those parts by name. Resolution sets
 * the upper bound and the pixel width of one step. Update turns a drag on the knob into a new
 * value through setValue, which clamps it, redraws the parts and notifies listeners. The press,
 * per-frame drag, release and value-change callbacks are each a single delegate that callers
 * assign.
 */
using UnityEngine;
using System.Collections;

using Samurai.UI;

namespace Samurai.App.Common
{
    public class cPrefabControllerCommonSlider : aPrefabController
    {
        public delegate void onChangeValue(int value);
        public delegate void onPress(int value);
        public delegate void onRelease(int value);
        public delegate void onUpdatePressed(int value);

        private UILabel         m_Label = null;
        private UISprite        m_Gauge = null;
        private GameObject      m_Knob = null;
        private bool            m_isPressFirst = true;
        private cMbUIControlButton  m_Button = null;
    
        /// <summary>
        /// Starts at -1, outside the clamped range, so with a non-negative Resolution the first
        /// setValue call fires OnChangeValue even when the value is 0.
        /// </summary>
        private int         m_Value         = -1;
        private Vector2     m_TouchStart    = Vector2.zero;
        private int         m_ValueStart    = 0;
        /// <summary>
        /// Gauge pixels per step: gauge width divided by Resolution, so a 200-pixel gauge with
        /// Resolution 10 gives 20.
        /// </summary>
        private float       m_GaugeWidthUnit        = 0;

        private onChangeValue       m_OnChangeValue  = null;
        private onUpdatePressed     m_OnUpdatePressed = null;
        private onPress             m_OnPress       = null;
        private onPress             m_OnRelease     = null;

        private int                 m_Resolution    = 0;
        public int                  Value
        {
            get { return  m_Value; }
        }

        public onChangeValue OnChangeValue
        {
            set { m_OnChangeValue = value; }
        }
        public onUpdatePressed OnUpdatePressed
        {
            set { m_OnUpdatePressed = value; }
        }

        public onPress  OnPress
        {
            set { m_OnPress = value; }
        }
        public onPress  OnRelease
        {
            set { m_OnRelease = value; }
        }

        public int  Resolution
        {
            get { return m_Resolution; }
            // The step width is only recomputed when the gauge has already been looked up, so
            // Resolution should be set after Awake; setting it earlier leaves the width unit
            // unchanged.
            set
            {
                m_Resolution = value;
                if(m_Gauge != null)
                {
                    m_GaugeWidthUnit = ((float)(m_Gauge.width) / (float)(value));
                }
            }
        }

        //--------------------------------------------------------
        public cPrefabControllerCommonSlider(aSceneController parentScene)
        : base(parentScene)
        {
        }
        //--------------------------------------------------------
        public override void Awake()
        {
            var control = this.Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();

            m_Label = control.getComponent<UILabel>("Label");
            m_Gauge = control.getComponent<UISprite>("Gauge");
            m_Knob  = control.getGameObject("Knob");
            m_Button = m_Knob.GetComponent<Samurai.UI.cMbUIControlButton>();
            this.ShowInit();
        }
        //--------------------------------------------------------
        public override void Start()
        {
            this.InitializeEnd();
        }
        //--------------------------------------------------------
        public override void Update()
        {
            if(!this.IsInitialize)
            {
                return ;
            }
            if(this.IsPlaying)
            {
                return ;
            }
            switch(this.m_Button.State)
            {
            case eBtnState.Press:
            case eBtnState.Hold:
            case eBtnState.HoldOn:
                // On the first pressed frame the current value and touch point are captured as the
                // drag origin, so later frames measure the total drag from there rather than
                // per-frame movement.
                if(m_isPressFirst)
                {
                    m_ValueStart    = m_Value;
                    m_TouchStart    = Vector2.zero;
                    cCoordinates.GetTouchPointToNGUI(ref m_TouchStart);
                    m_isPressFirst  = false;
                    if(m_OnPress != null)
                    {
                        m_OnPress(m_Value);
                    }
                }
                Vector2 v = Vector2.zero;
                cCoordinates.GetTouchPointToNGUI(ref v);
                // The horizontal drag is divided by the step width and truncated toward zero: with
                // a 20-pixel step, 45 to the right gives 2 and 45 to the left gives -2, so a start
                // of 3 becomes 5 or 1.
                int value = (int)((v.x - m_TouchStart.x) / m_GaugeWidthUnit);
                this.setValue(m_ValueStart + value);

                if(m_OnUpdatePressed != null)
                {
                    m_OnUpdatePressed(m_Value);
                }
                break;

            default:
                // Every non-pressed state re-arms the drag origin for the next press, but
                // OnRelease fires only for the two release states.
                m_isPressFirst = true;
                switch(this.m_Button.State)
                {
                case eBtnState.Release:
                case eBtnState.HoldRelease:
                    if(m_OnRelease != null)
                    {
                        m_OnRelease(m_Value);
                    }
                    break;
                }
                break;
            }
        }

        //--------------------------------------------------------
        public IEnumerator Create()
        {
            cResourceManager rm = this.ParentScene.ResourceManager;
            // The coroutine polls the bundle each frame until it has loaded, then instantiates the
            // prefab on the UI layer with this controller, then unloads the bundle.
            cAssetBundle bundle = rm.Load("UI/Common/Slider");
            while(bundle.IsLoading)
            {
                yield return null;
            }

            rm.InstantiatePrefabUI(bundle.Object, this, eLayer.UI);

            bundle.Unload(false);
        }
        //---
        public void setValue(int value)
        {
            // The value is clamped to 0..Resolution before the label, fill and knob are updated.
            // The knob's x is the fill fraction times the gauge width, so 5 of 10 on a 200-pixel
            // gauge puts it at 100.
            if(value > m_Resolution)
            {
                value   = m_Resolution;
            }
            else if(value < 0)
            {
                value   = 0;
            }
            this.m_Label.text           = value.ToString();
            this.m_Gauge.fillAmount     = (float)value / (float)m_Resolution;
            this.m_Knob.transform.localPosition = new Vector3(m_Gauge.fillAmount * m_Gauge.width, 0f);
            // The callback runs before m_Value is stored, and only when the clamped value differs,
            // so dragging past either end does not repeat the notification.
            if(m_Value != value)
            {
                if(m_OnChangeValue != null)
                {
                    m_OnChangeValue(value);
                }
            }
            this.m_Value                = value;
        }

        public void setDepth(int depth)
        {
            // Only a UIPanel on the root object is changed; if there is none, the call does
            // nothing.
            UIPanel panel = this.Object.GetComponent<UIPanel>();
            if(panel != null)
            {
                panel.depth = depth;
            }
        }
        public void setMoveCheck(bool enable)
        {
            // Before Awake has found the knob button this is a no-op.
            if(this.m_Button == null)
            {
                return ;
            }
            this.m_Button.MoveCheck = enable;
        }
    }
}
