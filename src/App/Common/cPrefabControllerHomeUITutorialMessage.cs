/*
 * Shows a tutorial message with a button and reports through Press whether the button is currently
 * released. Awake finds the label and the button, setData fills the text from cTutorialData, and
 * Update refreshes the flag each frame.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using Samurai.UI;

namespace Samurai.App.Common {
    public class cPrefabControllerHomeUITutorialMessage : aPrefabController {
        /// <summary>
        /// ボタン押した？
        /// </summary>
        private bool m_Press;

        /// <summary>
        /// ボタン
        /// </summary>
        private cMbUIControlButton m_Button;

        /// <summary>
        /// テキスト
        /// </summary>
        private UILabel m_Text;

        /// <inheritdoc />
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public cPrefabControllerHomeUITutorialMessage(aSceneController parentScene) : base(parentScene) {
        }

        /// <summary>
        /// ボタンが押されたかどうかを取得。
        /// </summary>
        public bool Press {
            get { return m_Press; }
        }

        public override void Awake() {
            var index = Object.GetComponent<cMbUIControlIndexer>();

            m_Text = index.getGameObject("Text").GetComponent<UILabel>();
            m_Button = index.getGameObject("Button").GetComponent<cMbUIControlButton>();

            ShowInit();
        }

        public override void Start() {
            InitializeEnd();
        }

        public override void Update() {
            if (IsInitialize == false) {
                return;
            }

            if (IsPlaying == true) {
                return;
            }

            // Once initialization is done and no transition is playing, Press is recomputed every
            // frame. It is true only in a frame where the button state is Release, and false in
            // other frames. During a transition the last value stays.
            this.m_Press = this.m_Button.State == eBtnState.Release;
        }
        /// <summary>
        /// メッセージのセット
        /// </summary>
        public void setData(cTutorialData data) {
            m_Text.text = data.getMessage();
        }
    }
}
