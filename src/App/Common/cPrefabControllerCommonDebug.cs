/*
 * Shows a debug button panel and reports which button was released. Create loads and instantiates
 * the prefab, and Awake looks up one button component for each eButton value below Max. Update
 * records in Press the button released on the current frame, or Continue when none was.
 */
using UnityEngine;
using System.Collections;
using Samurai.UI;

namespace Samurai.App.Common
{
    /// <summary>共通デバッグ表示</summary>
    public class cPrefabControllerCommonDebug : aPrefabController
    {
        /// <summary>ボタン</summary>
        public enum eButton
        {
            /// <summary>
            /// Values from tmp1 up to Exit are indexes into the button array. Max is their count,
            /// 13, and Continue, -1, marks no press.
            /// </summary>
            tmp1,
            Tutorial,
            Movie,

            /// <summary>ローカル通知</summary>
            LocalNortification,

            ErrorLogTest,
            DemoScene,
            Demo2D,
            Leaderboard,
            Payment,
            Clipboard,
            Twitter,
            GameCenter,

            Exit,

            Max,
            Continue = -1,
        }



        private eButton m_Press;

        private cMbUIControlButton[] m_Button = new cMbUIControlButton[(int)eButton.Max];


        /// <summary>コンストラクタ</summary>
        public cPrefabControllerCommonDebug(aSceneController parentScene)
            : base(parentScene)
        {
            m_Press = eButton.Continue;
        }

        
        /// <summary>押したボタン</summary>
        public eButton Press
        {
            get { return m_Press; }
        }
        
        /// <summary>データの作成</summary>
        /// <returns>なし</returns>
        public IEnumerator Create()
        {
            // リソースデータの読み込みを登録
            cResourceManager rm     = ParentScene.ResourceManager;
            cAssetBundle ab     = rm.Load("UI/Test/CommonDebug", false );
            while (ab.IsLoading)
            {
                yield return null;
            }

            rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI);

            ab.Unload(false);
        }

        // 初期化
        public override void Awake()
        {
            // Buttons before Exit are found by name from Button1 upward, so index 0 uses Button1
            // and GameCenter at index 11 uses Button12. Exit is looked up under its own name.
            for (int i=0 ; i<(int)eButton.Exit ; i++)
            {
                m_Button[i]     = CSTransform.GetSafeComponent<cMbUIControlButton>(SearchObjectFromName("Button" + (i+1)));
            }
            m_Button[(int)eButton.Exit] = CSTransform.GetSafeComponent<cMbUIControlButton>(SearchObjectFromName("ButtonExit"));

            ShowInit();
        }

        // 初期化完了を待機
        public override void Start()
        {
            this.InitializeEnd();
        }

        // 更新
        public override void Update()
        {
            if (IsInitialize == false)
            {
                return;
            }

            if (IsPlaying == true)
            {
                return;
            }

            // Press is reset every frame, so it holds a button only on the frame its release was
            // seen. If several buttons are released together, the lowest index wins.
            m_Press = eButton.Continue;

            // 押された判定
            for (int i = 0; i < (int)eButton.Max; i++)
            {
                if (m_Button[i].State == eBtnState.Release)
                {
                    m_Press = (eButton)i;
                    break;
                }
            }
        }
    }
}
