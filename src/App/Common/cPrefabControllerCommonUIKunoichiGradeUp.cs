/*
 * Shows the grade-up effect for a kunoichi with the old and new grade numbers. Create loads the
 * prefab onto the UI_Over layer and makes the tap checker. Initialize then takes the kunoichi,
 * sets the digit sprites and clears the tap flag. Once initialized and not animating, Update polls
 * taps so that the caller can read OnTap to close the effect.
 */
using UnityEngine;
using System.Collections;
using Samurai.UI;

namespace Samurai.App.Common
{
    /// <summary>
    /// くノ一グレードアップ時のエフェクト
    /// </summary>
    public class cPrefabControllerCommonUIKunoichiGradeUp : aPrefabController
    {
        private cKunoichi m_Kunoichi;
        private UISprite m_Before1R;
        private UISprite m_Before2L;
        private UISprite m_After1L;
        private UISprite m_After2R;

        private cTapChecker m_TapChecker;
        /// <summary>
        /// Recomputed every frame in Update and cleared by Initialize, so a tap from an earlier
        /// showing does not carry over.
        /// </summary>
        private bool m_OnTap;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="parentScene"></param>
        public cPrefabControllerCommonUIKunoichiGradeUp(aSceneController parentScene) : base(parentScene) { }
        //--------------------------------

        //--------------------------------
        // プロパティ
        public bool OnTap { get { return this.m_OnTap; } }
        //--------------------------------

        /// <summary>
        /// 生成(初回1回だけ呼び出してください)
        /// </summary>
        public override void Awake()
        {
            cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();
            m_Before1R = indexer.getComponent<UISprite>("GradeBefore1R");
            m_Before2L = indexer.getComponent<UISprite>("GradeBefore2L");

            m_After1L = indexer.getComponent<UISprite>("GradeAfter1L");
            m_After2R = indexer.getComponent<UISprite>("GradeAfter2R");

            ShowInit();
        }

        /// <summary>
        /// 数字をセット
        /// </summary>
        void SetNumber()
        {
            // The old grade is taken to be one less than the current one, and each number is split
            // into digits for sprites.
            int currNum = this.m_Kunoichi.Grade;
            int beforeNum = (currNum - 1);

            //新しい
            if (currNum >= 10)
            {
                // Two-digit grades use the tens digit on After1L and the ones digit on After2R.
                // Grade 12, for example, gives "no_po1" and "no_po2". MakePixelPerfect resizes
                // each sprite to its native size.
                m_After1L.spriteName = "no_po" + (currNum / 10);
                m_After2R.spriteName = "no_po" + (currNum % 10);
                m_After2R.MakePixelPerfect();
            }
            else
            {
                // One-digit grades use only After1L and blank out After2R.
                m_After1L.spriteName = "no_po" + currNum;
                m_After2R.spriteName = string.Empty;
            }
            m_After1L.MakePixelPerfect();

            //古い
            if (beforeNum >= 10)
            {
                // The old number lays its digits out the other way: tens on Before2L and ones on
                // Before1R. Old grade 11 gives "no_p1" on both.
                m_Before2L.spriteName = "no_p" + (beforeNum / 10);
                m_Before2L.MakePixelPerfect();
                m_Before1R.spriteName = "no_p" + (beforeNum % 10);
            }
            else
            {
                // Grade 10 gives an old grade of 9, which takes this branch: Before1R shows
                // "no_p9" and Before2L is blanked.
                m_Before1R.spriteName = "no_p" + beforeNum;
                m_Before2L.spriteName = string.Empty;
            }
            m_Before1R.MakePixelPerfect();
        }

        /// <summary>
        /// 生成
        /// </summary>
        public IEnumerator Create()
        {
            cResourceManager rm = ParentScene.ResourceManager;
            cAssetBundle ab = rm.Load("UI/Common/UIKunoichiGradeUp");
            while (ab.IsLoading) yield return null;
            rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over, string.Empty);
            ab.Unload();

            // Update depends on this checker, so Create must complete before the controller is
            // initialized and updated.
            m_TapChecker = new cTapChecker();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="kuno"></param>
        public void Initialize(cKunoichi kuno)
        {
            m_Kunoichi = kuno;
            SetNumber();
            m_OnTap = false;
        }

        public override void Start()
        {
            this.InitializeEnd();
        }

        /// <summary>
        /// 更新
        /// </summary>
        public override void Update()
        {
            if (!this.IsInitialize) return;
            if (this.IsPlaying) return;
            this.m_TapChecker.Update();
            // True on a screen tap or on the scene's back input.
            this.m_OnTap = this.m_TapChecker.Tap || this.BackButton;
        }
    }
}
