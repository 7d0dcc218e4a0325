/*
 * Shows a short field message. Print sets the label text, starts a three-second countdown, shows
 * the panel and plays a sound, and Update hides the panel when the countdown runs out. Calling
 * Print again restarts the full countdown.
 */
using UnityEngine;
using Samurai.UI;
using Samurai.App;
using Samurai.App.Common;
using Samurai.App.Field;

namespace Samurai.App.Field {
    // メッセージ
    public class cPrefabControllerFieldUIMessage : aPrefabController {

        // 表示時間
        const float DispCount = 3.0f;

        // テキスト
        UILabel m_Label;

        // 表示カウント
        float m_Count;

        // 初期化
        public cPrefabControllerFieldUIMessage(aSceneController parentScene) : base(parentScene) {
        }

        public override void Awake() {
            m_Label = this.SearchObjectFromName("Text").GetComponent<UILabel>();
            ShowInit();
        }

        public override void Start() {
            this.InitializeEnd();
        }

        /// <summary>
        /// The countdown only advances while initialized and not animating, so frames spent in a
        /// show or hide animation are not counted.
        /// </summary>
        public override void Update() {
            if(!this.IsInitialize) {
                return;
            }
            if(this.IsPlaying) {
                return;
            }

            // 表示管理
            if(m_Count > 0.0f) {
                m_Count -= Time.deltaTime;
                if(m_Count <= 0.0f) {
                    this.Hide(0.0f);
                }
            }
        }

        // 表示
        public void Print(string text) {

            // メッセージ設定
            m_Label.text = text;

            // 表示
            m_Count = DispCount;

            // 表示
            this.Show(0.0f);

            // 音再生
            SoundManager.PlaySE("se023", false, string.Empty, string.Empty);
        }
    }
}
