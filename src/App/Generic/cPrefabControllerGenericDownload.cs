/*
 * Animates a download progress bar. Callers set a target with setProgressBarWidth, and each Update
 * moves the displayed rate toward it by a fixed step, writing the gauge fill and a percent label.
 * When the display reaches 1.0, a hide is reserved and carried out on a later Update, so the full
 * bar is drawn at least once before it closes. setProgressBarWidthDirect and its rise-only variant
 * write the display at once without changing the target.
 */
using Samurai.UI;

namespace Samurai.App.Generic
{
    /// <summary>
    /// 汎用ダウンロードプレハブ制御.
    /// </summary>
    public class cPrefabControllerGenericDownload : aPrefabControllerGenericLoading
    {
        /// <summary>
        /// Base step per frame, multiplied by m_IncreaseSpeedRate. With the default of 2.5 the bar
        /// advances 0.025 each frame, so going from 0 to a target of 0.5 takes 20 frames.
        /// </summary>
        private const float RATE_INCREASE_SPEED = 0.01f;   // 割合増加倍率.
        private float m_IncreaseSpeedRate = 2.5f;          // 割合増加倍率.（バーが止まると不安になるので、若干ずつ動かす）.

        private UISprite m_Gauge;       //!< ゲージ.
        private UILabel m_Percent;      //!< パーセント表示.
        private float m_TargetRate;     //!< 目標アニメーション割合.
        private float m_DisplayRate;    //!< アニメーション割合.
        private bool m_isReserveHide;   //!< 非表示予約.
        
        /// <summary>
        /// 割合増加倍率.
        /// </summary>
        public float IncreaseSpeedRate
        {
            // Zero or a negative value stops the per-frame animation entirely; the bar then
            // changes only through the direct setters.
            set { m_IncreaseSpeedRate = value; }
        }
        /// <summary>
        /// 目標アニメーション割合.
        /// </summary>
        public float TargetRate
        {
            get { return m_TargetRate; }
        }
        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="parentScene"></param>
        public cPrefabControllerGenericDownload( aSceneController parentScene ) : base( parentScene )
        {
        }
        /// <summary>
        /// 初期化
        /// </summary>
        public override void Awake()
        {
            base.Awake();
            // Gauge and Percent must exist under the indexer, because later updates use them
            // without checks.
            cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
            this.m_Gauge = indexer.getComponent<UISprite>( "Gauge" );
            this.m_Percent = indexer.getComponent<UILabel>( "Percent" );
        }
        /// <summary>
        /// 初期化後のコールバック.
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
            base.Update();
            
            // 再生中か.
            if ( this.IsPlaying ) {
                return;
            }
            if ( this.IsShow ) {
                // 非表示予約が入っていたら.
                if ( m_isReserveHide ) {
                    // The hide happens on the Update after the one that reached 1.0.
                    this.Hide( 0.0f );
                    m_isReserveHide = false;
                } else {
                    // UI処理.
                    if ( m_IncreaseSpeedRate > 0.0f ) {
                        this.m_DisplayRate += RATE_INCREASE_SPEED * this.m_IncreaseSpeedRate;
                        // Any display value above the target, including one written directly, is
                        // pulled back to the target here.
                        if ( this.m_DisplayRate >= this.m_TargetRate ) {
                            this.m_DisplayRate = this.m_TargetRate;
                        }
                        this.setProgressBarWidthDirect( this.m_DisplayRate );
                        // 1.0を超えたら非表示予約.
                        if ( this.m_DisplayRate >= 1.0f ) {
                            m_isReserveHide = true;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// the target bar width will be direct set.
        /// </summary>
        /// <param name='rate'>
        ///  x / 1.0f;
        /// </param>
        public void setProgressBarWidthDirect( float rate )
        {
            this.m_DisplayRate = rate;
            this.m_Gauge.fillAmount = rate;
            // The percent is truncated, not rounded: 0.999 shows 99. Text.Get supplies the format
            // string that receives this integer.
            this.m_Percent.text = string.Format( Text.Get( "GenericDownloadFmt" ), ((int)( rate * 100.0f )) );
        }
        // 値が多い時だけ更新.
        public void setProgressBarWidthDirectRiseOnly( float rate )
        {
            // Ignores values at or below the current display, so this call never moves the bar
            // backwards.
            if ( rate > m_DisplayRate ) {
                setProgressBarWidthDirect( rate );
            }
        }
        /// <summary>
        /// the target bar width will be set.
        /// </summary>
        /// <param name='rate'>
        ///  x / 1.0f;
        /// </param>
        public void setProgressBarWidth( float rate )
        {
            // Values at either end are clamped and applied at once to both target and display.
            // Values strictly between 0 and 1 only set the target, and Update's animation then
            // moves the bar to it.
            if ( rate >= 1.0f ) {
                this.m_TargetRate = 1.0f;
                this.setProgressBarWidthDirect( 1.0f );
            } else if ( rate <= 0.0f ) {
                this.m_TargetRate = 0.0f;
                this.setProgressBarWidthDirect( 0.0f );
            } else {
                this.m_TargetRate = rate;
            }
        }
    }
}
