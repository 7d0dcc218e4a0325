/*
 * Turns a full-screen sprite button into a latched touch flag. Update records a button release in
 * m_Press, and reading Press returns that flag and clears it, so each touch is reported to one
 * read only. PressClear drops a pending touch and resets the button.
 */
using Samurai.UI;

namespace Samurai.App.Generic
{
    /// <summary>
    /// 汎用フルスクリーンタッチプレハブ制御.
    /// </summary>
    public class cPrefabControllerGenericTouchFullscreen : aPrefabController
    {
        private cMbUIControlButton m_controlButton;
        private bool m_Press;
        
        /// <summary>
        /// 強制的に画面のボタンが押された状態にする.
        /// </summary>
        public bool Press
        {
            get {
                // Read and clear: two reads after one touch give true, then false.
                bool b = m_Press;
                m_Press = false;
                return b;
            }
        }
        
        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="parentScene"></param>
        public cPrefabControllerGenericTouchFullscreen( aSceneController parentScene ) : base( parentScene )
        {
        }
        /// <summary>
        /// 初期化前に呼ばれる.
        /// </summary>
        public override void Awake()
        {
            UnityEngine.GameObject obj = this.SearchObjectFromName( "Sprite" );
            m_controlButton = CSTransform.GetSafeComponent<Samurai.UI.cMbUIControlButton>( obj );
            // 初期化表示.
            this.ShowInit();
        }
        /// <summary>
        /// Awake後の初期化直後のコールバック.
        /// </summary>
        public override void Start()
        {
            // 初期化が終わったらキックされる.
            this.InitializeEnd();
        }
        public override void Update()
        {
            // 初期化が終わっていない場合は何もしない.
            if ( !this.IsInitialize ) {
                return;
            }
            // 再生中か.
            if ( this.IsPlaying ) {
                return;
            }
            // Input is ignored until initialization ends and while the prefab animates. Once set,
            // the flag stays set until it is read or cleared.
            if ( m_controlButton.State == eBtnState.Release ) {
                m_Press = true;
            }
        }
        public void PressClear()
        {
            m_Press = false;
            m_controlButton.Reset();
        }
    }
}
