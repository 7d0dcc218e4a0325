/*
 * Controls a full-screen color fade built on a color in/out animation and its TweenColor. Callers
 * set colors and duration through the SetFade methods. They then either show the fade directly or
 * use ReserveShow to delay the show by a wait time that Update counts down. Update also switches
 * the object off once the tween's target alpha is zero and nothing is playing or reserved, so a
 * fade to transparent leaves no active object behind.
 */
namespace Samurai.App.Generic
{
    /// <summary>
    /// 汎用フェードプレハブ制御.
    /// </summary>
    public class cPrefabControllerGenericFade : aPrefabController
    {
        private Samurai.UI.cMbUIInOutAnimationColor m_Color;    //!< カラーアニメーション.
        private TweenColor m_TweenColor;                        //!< カスタムEaseタイプをセットするための情報。
        /// <summary>
        /// Remaining wait in seconds, reduced by the frame time while a show is reserved.
        /// </summary>
        private float m_waitShow = 0.0f;                        //!< 表示保留するための時間.
        private float m_dulationShow = 0.0f;                    //!< 表示アニメーションの時間を保存しておく.
        private bool m_isReserveShow = false;                   //!< 表示保留中.

        /// <summary>
        /// 表示保留中かどうか.
        /// </summary>
        public bool IsReserveShow
        {
            get { return m_isReserveShow; }
        }

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="parentScene"></param>
        public cPrefabControllerGenericFade( aSceneController parentScene ) : base( parentScene )
        {
        }
        /// <summary>
        /// 初期化前に呼ばれる.
        /// </summary>
        public override void Awake()
        {
            UnityEngine.GameObject obj = this.SearchObjectFromName( "Sprite" );
            m_Color = CSTransform.GetSafeComponent<Samurai.UI.cMbUIInOutAnimationColor>( obj );
            // Both components come from the same "Sprite" object. Update reads m_TweenColor every
            // frame, so it must be present.
            m_TweenColor = CSTransform.GetSafeComponent<TweenColor>( obj );
            // 初期化表示.
            this.ShowInit();
        }
        
        /// <summary>
        /// フェードプロパティを設定する.
        /// </summary>
        /// <param name="fromColor"></param>
        /// <param name="toColor"></param>
        /// <param name="duration"></param>
        public void SetFadeProperty( UnityEngine.Color fromColor, UnityEngine.Color toColor, float duration )
        {
            m_Color.SetProperty(fromColor, toColor, duration);
        }
        /// <summary>
        /// フェード時間のみ設定する.
        /// </summary>
        /// <param name="duration"></param>
        public void SetFadeDuration( float duration )
        {
            m_Color.SetDuration(duration);
        }
        /// <summary>
        /// フェードプロパティを設定する.
        /// </summary>
        public void SetFadeDefautlProperty()
        {
            m_Color.SetDefaultProperty();
        }
        /// <summary>
        /// Awake後の初期化直後のコールバック.
        /// </summary>
        public override void Start()
        {
            // 初期化が終わったらキックされる.
            this.InitializeEnd();
        }
        /// <summary>
        /// 毎フレームの更新処理.
        /// </summary>
        public override void Update()
        {
            // The wait is checked before it is reduced. ReserveShow with a wait of 0 therefore
            // shows on the next Update, and a wait of 0.5 shows on the first frame after half a
            // second has passed.
            if ( m_isReserveShow ) {
                if ( m_waitShow <= 0.0f ) {
                    // Show receives the stored m_dulationShow as its argument.
                    this.Show( m_dulationShow );
                    m_isReserveShow = false;
                }
                m_waitShow -= UnityEngine.Time.deltaTime;
            }
            
            // α値が0なら、非表示にする.
            if ( m_TweenColor.to.a <= 0.0f && !IsPlaying && !m_isReserveShow ) {
                // This Update has no IsInitialize check, so this runs even before initialization
                // finishes. It leaves the object inactive when the fade target is fully
                // transparent.
                this.SetSafeActive( false );
            }
        }
        
        /// <summary>
        /// y秒後に、x時間表示予約する.
        /// </summary>
        /// <param name="wait"></param>
        /// <param name="dulation"></param>
        public void ReserveShow( float wait, float dulation )
        {
            // Calling this again while a show is pending restarts the wait.
            m_isReserveShow = true;
            m_waitShow = wait;
        }
    }
}
