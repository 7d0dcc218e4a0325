/*
 * Drives an on/off toggle whose knob is reparented between an "on" anchor and an "off" anchor.
 * Awake looks up the button, knob and anchors through the prefab's indexer and caches the knob
 * sprite's width, which Update uses as the swipe distance. While the button is pressed or held,
 * Update compares the horizontal travel since the first touch point with that width to slide the
 * switch; a release with no slide flips it instead. Every change goes through setStatus, which
 * moves the knob and then invokes the OnChangeValue listener.
 */
using System;
using UnityEngine;

namespace Samurai.App.Common
{
    public class cPrefabControllerCommonToggleSwitch : aPrefabController
    {
        /// <summary>
        /// 状態が変更された時に呼ばれるAction.
        /// </summary>
        public delegate void onChangeValue(bool value);

        // UI
        private Samurai.UI.cMbUIControlButton           m_Button            = null;
        /// <summary>
        /// Knob and its two anchors; setStatus parents the knob under m_AnchorOn when the status is
        /// true and under m_AnchorOff otherwise.
        /// </summary>
        private GameObject                              m_Knob              = null;
        private GameObject                              m_AnchorOn          = null;
        private GameObject                              m_AnchorOff         = null;

        /// <summary>
        /// True until the current press has a recorded start point; a slide sets it back to true so
        /// the next slide is measured from a fresh touch point.
        /// </summary>
        private bool                                    m_isPressFirst      = true;     /// 切替ボタンを押され直した
        private Vector2                                 m_TouchStart        ;           /// 押した時の座標
        /// <summary>
        /// Set once a press has changed the status by swiping, so the Release that ends that press
        /// does not also flip it.
        /// </summary>
        private bool                                    m_isSwitchSlide     = false;    /// スワイプで切り替えたか
        /// <summary>
        /// Pixel width of the knob sprite, read once in Awake; a press must travel at least this
        /// far horizontally to count as a slide.
        /// </summary>
        private float                                   m_KnobWidth         = 0;

        /// <summary>
        /// 現在のステータス.
        /// </summary>
        public bool Status
        {
            get { return this.m_Status; }
            set
            {
                // The field is written first and setStatus then runs with force left at true, so
                // the knob is reparented and the listener is called even when the value has not
                // changed.
                this.m_Status = value;
                this.setStatus(value);
            }
        }
        /// <summary>
        /// 現在のステータス.
        /// </summary>
        private bool m_Status = false;

        /// <summary>
        /// Optional listener; while it is null, status changes only move the knob.
        /// </summary>
        private onChangeValue               m_OnChangeValue;
        /// <summary>
        /// ステータス変更時のAction.
        /// </summary>
        public onChangeValue OnChangeValue {
            set
            {
                // Assignment replaces any earlier listener rather than adding to it, and assigning
                // null removes it.
                this.m_OnChangeValue = value;
            }
        }

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="parentScene">親シーン.</param>
        public cPrefabControllerCommonToggleSwitch(aSceneController parentScene)
            : base(parentScene)
        {
        }

        /// <summary>
        /// 初期化１.
        /// </summary>
        public override void Awake()
        {
            var indexer     = this.Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
            this.m_Button   = indexer.getComponent<Samurai.UI.cMbUIControlButton>("Button");
            this.m_Knob     = indexer.getGameObject( "Knob" );
            this.m_AnchorOn = indexer.getGameObject( "AnchorOn" );
            this.m_AnchorOff= indexer.getGameObject( "AnchorOff" );
            // Cached here so Update can use it as the swipe threshold without reading the sprite
            // each frame.
            this.m_KnobWidth = this.m_Knob.GetComponent< UISprite >().width;
            //UIの初期化完了
            this.ShowInit();
        }

        /// <summary>
        /// 初期化2.
        /// </summary>
        public override void Start()
        {
            //このスクリプトの初期化完了
            this.InitializeEnd();
        }

        /// <summary>
        /// 更新処理.
        /// </summary>
        public override void Update()
        {
            //初期化&show待ち
            if ( !this.IsInitialize ) { return; }
            if ( this.IsPlaying     ) { return; }

            // Press, Hold and HoldOn all mean a finger is on the switch; every other state goes to
            // the default branch.
            switch (this.m_Button.State)
            {
                case eBtnState.Press:
                case eBtnState.Hold:
                case eBtnState.HoldOn:
                    var current = new Vector2();
                    // On the first frame of a press the touch start point is stored, converted to
                    // NGUI coordinates.
                    if( this.m_isPressFirst )
                    {
                        this.m_TouchStart = new Vector2();
                        cCoordinates.GetTouchPointToNGUI( ref this.m_TouchStart );
                        this.m_isPressFirst = false;
                    }
                    current = new Vector2();
                    cCoordinates.GetTouchPointToNGUI( ref current );
                    //右にスワイプしたらtrue, 左にスワイプしたらfalseへ
                    if ( current.x - this.m_TouchStart.x >= this.m_KnobWidth )
                    {
                        // Example: knob width 60, start x 100, current x 165 gives 65 >= 60, so
                        // the switch turns on. force is false, so the listener runs only if the
                        // status really changes, and resetting m_isPressFirst makes the next frame
                        // take a new start point.
                        this.setStatus( true, false );
                        this.m_isPressFirst = true;
                        this.m_isSwitchSlide = true;
                    }
                    if ( current.x - this.m_TouchStart.x <= -this.m_KnobWidth )
                    {
                        // Mirror of the right swipe: moving left by at least the knob width turns
                        // the switch off.
                        this.setStatus( false, false );
                        this.m_isPressFirst = true;
                        this.m_isSwitchSlide = true;
                    }
                    break;
                default:
                    //なんにも触ってないときに反転させる
                    if ( this.m_Button.State == eBtnState.Release && this.m_isSwitchSlide == false )
                    {
                        // A Release that ends a press without a slide flips the status; this call
                        // uses force, so the listener runs whenever one is set.
                        this.setStatus( ! this.m_Status );
                    }
                    // Any state other than a press clears both flags, so the next press starts a
                    // new measurement and its release may flip the switch.
                    this.m_isPressFirst = true;
                    this.m_isSwitchSlide = false;
                    break;
            
            }
        }

        /// <summary>
        /// gameObjectのステータスを設定.
        /// </summary>
        /// <param name="value">状態のbool.</param>
        private void setStatus( bool value, bool force = true )
        {
            // With force false an unchanged value returns early, which keeps further swipes in the
            // same direction from calling the listener again.
            if( ! force && this.m_Status == value )
            {
                return;
            }
            // The status is stored before the knob moves; the knob then goes under AnchorOn for
            // true or AnchorOff for false.
            this.m_Status = value;
            //ステータスによってParentを設定
            CSTransform.SetParentNoChangeLocalTransform( this.m_Knob, ((!this.m_Status)?this.m_AnchorOff:this.m_AnchorOn ), true );
            //呼ばれていたら引数付きで呼び出し
            if (this.m_OnChangeValue != null)
            {
                // The listener receives the new value after the knob has been reparented.
                this.m_OnChangeValue(value);
            }
        }

        /// <summary>
        /// 深度設定.
        /// </summary>
        /// <param name="depth">深度.</param>
        public void setDepth(int depth)
        {
            var panel = this.Object.GetComponent< UIPanel >();
            // Does nothing when the prefab root has no UIPanel.
            if( null != panel )
            {
                panel.depth = depth;
            }
        }

        /// <summary>
        /// ラベル設定.
        /// </summary>
        public void setLabel(string label_on, string label_off)
        {
            var indexer = this.Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
            
            //ON
            var obj_on = indexer.getGameObject("LabelOn");
            var lab_on = obj_on.GetComponent<UILabel>();
            lab_on.text = label_on;
            var loc_on = obj_on.GetComponent<UILocalize>();
            // UILocalize is disabled on both labels so the supplied strings stay as set here.
            loc_on.enabled = false;

            //OFF
            var obj_off = indexer.getGameObject("LabelOff");
            var lab_off = obj_off.GetComponent<UILabel>();
            lab_off.text = label_off;
            var loc_off = obj_off.GetComponent<UILocalize>();
            loc_off.enabled = false;
        }

        /// <summary>
        /// ボタンの活性状態を切り替え.
        /// </summary>
        public void SetButtonActive(bool enable)
        {
            // Returns without effect when Awake has not yet looked up the button.
            if (this.m_Button == null)
            {
                return;
            }

            // NoInput stops the button from reacting to touches; Normal restores it.
            this.m_Button.Mode = enable ? eBtnInputMode.Normal : eBtnInputMode.NoInput;
        }
    }
}
