///==========================================================+
/// <summary>
/// ロゴ
/// </summary>
///==========================================================+
#region using
using UnityEngine;

#endregion
namespace  Samurai.App.Title
{
    /// <summary>
    /// Title-screen logo controller: Awake resolves the button and logo objects, Start finishes
    /// initialization, Update samples the button into m_Press each frame, and the execute coroutine
    /// fades each logo in, holds it, and fades it out, cutting the hold short once m_Press is set.
    /// </summary>
    public class cPrefabControllerTitleUILogo : aPrefabController
    {
        #region 定数定義
        /// <summary>ロゴの数</summary>
        const int LogoMax = 1;
        /// <summary>ロゴ表示時間</summary>
        const float LogoTime = 1.5f;
        #endregion

        #region メンバ変数
        /// <summary>ボタン</summary>
        private Samurai.UI.cMbUIControlButton m_Button;
        /// <summary>プレス</summary>
        private bool m_Press; 
        /// <summary>ロゴ</summary>
        private GameObject[] m_Logo;
        #endregion

        #region Public メソッド
        //------------------------------------------------+
        // コンストラクタ
        //------------------------------------------------+
        public cPrefabControllerTitleUILogo(aSceneController parentScene) : base(parentScene)
        {
            // Only the array is allocated here; Awake fills its elements by name.
            m_Logo = new GameObject[LogoMax];
        }
        //------------------------------------------------+
        // 非同期実行
        //------------------------------------------------+
        public System.Collections.IEnumerator execute()
        {
            //------------------------------------------------+
            // 初期化待ち
            //------------------------------------------------+
            while (IsInitialize == false)
            {
                // Yields one frame per check until the base class reports IsInitialize; Start is
                // the only method here that calls InitializeEnd.
                yield return null;
            }
            //------------------------------------------------+
            // ロゴの非表示
            //------------------------------------------------+
            for (int i = 1; i < LogoMax; i++)
            {
                //------------------------------------------------+
                // 表示の更新
                //------------------------------------------------+
                CSTransform.SetSafeActive(m_Logo[i], false);
            }
            //------------------------------------------------+
            // ロゴの表示
            //------------------------------------------------+
            Show();
            //------------------------------------------------+
            // ロゴの表示
            //------------------------------------------------+
            for (int logoIndex = 0; logoIndex < LogoMax; logoIndex++)
            {
                //------------------------------------------------+
                // 表示の更新
                //------------------------------------------------+
                CSTransform.SetSafeActive(m_Logo[logoIndex], true);
                //------------------------------------------------+
                // フェードイン開始
                //------------------------------------------------+
                GenericUI.FadeIn();
                //------------------------------------------------+
                // フェードインの終了待ち
                //------------------------------------------------+
                while (GenericUI.IsFadePlaying == true)
                {
                    // Polls IsFadePlaying once per frame after FadeIn, so the hold timer below
                    // starts only when the fade-in has finished.
                    yield return null;
                }
                //------------------------------------------------+
                // ロゴ表示
                //------------------------------------------------+
                for (float t = 0; t < LogoTime; t += Time.deltaTime)
                {
                    //------------------------------------------------+
                    // 待機
                    //------------------------------------------------+
                    yield return null;
                    //------------------------------------------------+
                    // ロゴ終了判定
                    //------------------------------------------------+
                    if (m_Press == true)
                    {
                        // The hold loop adds Time.deltaTime after each yielded frame until it
                        // reaches LogoTime; at 60 fps (about 0.0167 s per frame) that is roughly
                        // 90 frames. The yield comes before the m_Press check, so at least one
                        // frame always passes, and a press seen by Update ends the hold early and
                        // goes straight to the fade-out.
                        break;
                    }
                }
                //------------------------------------------------+
                // フェードアウト開始
                //------------------------------------------------+
                GenericUI.FadeOut();
                //------------------------------------------------+
                // フェードアウトの終了待ち
                //------------------------------------------------+
                while (GenericUI.IsFadePlaying == true)
                {
                    // Waits for the fade-out to finish before the logo is deactivated, so it is
                    // not switched off while still visible; one more frame is then yielded before
                    // the next logo or Hide.
                    yield return null;
                }
                //------------------------------------------------+
                // 表示の更新
                //------------------------------------------------+
                CSTransform.SetSafeActive(m_Logo[logoIndex], false);
                //------------------------------------------------+
                // 更新待ち
                //------------------------------------------------+
                yield return null;
            }
            //------------------------------------------------+
            // ロゴの非表示
            //------------------------------------------------+
            Hide();
        }
        //------------------------------------------------+
        // 初期化
        //------------------------------------------------+
        public override void Awake()
        {
            //------------------------------------------------+
            // インデクサ取得
            //------------------------------------------------+
            var I = Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
            //------------------------------------------------+
            // ボタン
            //------------------------------------------------+
            m_Button = I.getGameObject("Button").GetComponent<Samurai.UI.cMbUIControlButton>();
            //------------------------------------------------+
            // インデックス取得
            //------------------------------------------------+
            for (int iLogo = 0; iLogo < LogoMax; iLogo++)
            {
                // Logos are looked up by one-based names, so index 0 resolves "Logo1"; with
                // LogoMax at 1 only that object is fetched.
                m_Logo[iLogo] = I.getGameObject("Logo" + (iLogo + 1));
            }
            //------------------------------------------------+
            // 非アクティブにしてる場合があるので
            // ここでアクティブを戻す
            //------------------------------------------------+
            ShowInit();
        }
        //------------------------------------------------+
        // 開始
        //------------------------------------------------+
        public override void Start()
        {
            //------------------------------------------------+
            // 初期化
            //------------------------------------------------+
            InitializeEnd();
        }
        //------------------------------------------------+
        // 更新
        //------------------------------------------------+
        public override void Update()
        {
            //------------------------------------------------+
            // 初期化チェック
            //------------------------------------------------+
            if (IsInitialize == false)
            {
                // Until initialization finishes m_Press is never written, so it keeps its default
                // false.
                return;
            }
            //------------------------------------------------+
            // 再生中なら全スキップ
            //------------------------------------------------+
            if (IsPlaying == true)
            {
                // While IsPlaying is true m_Press keeps its last value; otherwise it is
                // overwritten every frame and is true only on a frame where the button state is
                // Release.
                return;
            }
            //------------------------------------------------+
            // プレス
            //------------------------------------------------+
            m_Press = m_Button.State == eBtnState.Release;
        }
        #endregion
    }
}
