/*
 * Shows a connecting indicator that several callers share through a reference count. Each Show
 * adds one and each Hide removes one, and the indicator only disappears when the count falls to
 * zero. ShowForcibly and HideForcibly bypass the count. HideForcibly can also block later Show
 * calls until the count drains. A touch guard sprite found in Awake can be switched on and off
 * separately.
 */
namespace Samurai.App.Generic
{
    /// <summary>
    /// サーバ通信中プレハブ制御.
    /// </summary>
    public class cPrefabControllerGenericConnecting : aPrefabController
    {
        public int ShowCount
        {
            get { return this.m_ShowCount; }
        }

        /// <summary>
        /// Number of outstanding Show calls; Hide keeps it at zero or above.
        /// </summary>
        private int m_ShowCount;
        /// <summary>
        /// Set by HideForcibly without zeroClear. While it is set, Show only counts and does not
        /// display the indicator again.
        /// </summary>
        private bool m_hideForcibly = false;
        private UnityEngine.GameObject m_Sprite_TouchGuard;

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="parentScene"></param>
        public cPrefabControllerGenericConnecting( aSceneController parentScene ) : base( parentScene )
        {
        }
        public void SetActiveTouchGuard( bool enable )
        {
            CSTransform.SetSafeActive( m_Sprite_TouchGuard, enable );
        }
        public override void Awake()
        {
            m_Sprite_TouchGuard  = SearchObjectFromName( "Sprite_TouchGuard" );
            // 初期化表示.
            this.ShowInit();
        }
        public override void Start()
        {
            this.InitializeEnd();
        }
        public override void Update()
        {
            // 表示とか.
            if ( !this.IsInitialize ) {
                return;
            }
            if ( this.IsPlaying ) {
                return;
            }
        }

        #region Controllで使う関数類
        /// <summary>
        /// 表示開始.
        /// </summary>
        /// <param name="delay"></param>
        public override void Show( float delay = 0.0f )
        {
            // Only a call that finds the indicator hidden and not blocked actually shows it, and
            // it restarts the count from zero, dropping any stale value. Example: Show, Show gives
            // a count of 2; one Hide leaves 1 and the indicator stays visible. The delay argument
            // is not used; the indicator always starts showing with no delay.
            if ( !this.IsShow && !m_hideForcibly ) {
                base.Show( 0.0f );
                m_ShowCount = 0;
            }
            m_ShowCount++;
        }
        /// <summary>
        /// 表示終了.
        /// </summary>
        /// <param name="delay"></param>
		public override void Hide( float delay = 0.0f )
        {
			// Decrements first, so a Hide without a matching Show drives the count to zero or
			// below; the block below clamps it back to zero.
			m_ShowCount--;
            if ( this.IsShow && m_ShowCount <= 0 ) {
                base.Hide( 0.0f );
            }
			// Once every caller has released the indicator, the forced-hide block is also lifted.
			if ( m_ShowCount <= 0 ) {
				m_ShowCount = 0;
				m_hideForcibly = false;
			}
        }
        /// <summary>
        /// 強制的に表示を行う.
        /// </summary>
        /// <param name="delay"></param>
        public void ShowForcibly( float delay = 0.0f )
        {
            // Shows the indicator whatever the count is and lifts any block, without changing the
            // count.
            base.Show( 0.0f );
            m_hideForcibly = false;
        }
        /// <summary>
        /// 強制的に表示を消す.
        /// </summary>
        /// <param name="delay"></param>
        /// <param name="zeroClear"></param>
        public void HideForcibly( float delay = 0.0f, bool zeroClear = false )
        {
            // Hides the indicator whatever the count is. With zeroClear the count and the block
            // are reset. Otherwise the count is kept, and Show stays blocked until matching Hide
            // calls bring the count to zero.
            base.Hide( 0.0f );
            if ( zeroClear ) {
                m_ShowCount = 0;
                m_hideForcibly = false;
            } else {
                m_hideForcibly = true;
            }
        }
        #endregion // Controllで使う関数類
    }
}
