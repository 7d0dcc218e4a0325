/*
 * Loading screen that shows a random tip. Show fills the Title and Caption labels from the game
 * parameter manager, but only when the screen is hidden, so repeated Show calls while it is
 * visible keep the same tip.
 */
namespace Samurai.App.Generic
{
    /// <summary>
    /// 汎用ロード画面プレハブ制御.
    /// </summary>
    public class cPrefabControllerGenericTips : aPrefabControllerGenericLoading
    {
        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="parentScene"></param>
        public cPrefabControllerGenericTips( aSceneController parentScene ) : base( parentScene )
        {
        }
        public override void Awake()
        {
            base.Awake();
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
        }
        private void setTips()
        {
            cGameManager gameManager = cGameManager.GetInstance();
            // If the game manager or its parameter manager is missing, the labels keep whatever
            // text they had.
            if ( gameManager == null ) { return; }
            cGameParamManager pm = gameManager.ParamManager;
            if ( pm == null ) { return; }
            // Tipsはランダムで選ばれる.
            int id = pm.getTipsIdAtRandom();
            // Both "Title" and "Caption" must be present under the indexer.
            Samurai.UI.cMbUIControlIndexer indexer = Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
            indexer.getComponent<UILabel>( "Title" ).text = pm.getTipsTitle( id );
            indexer.getComponent<UILabel>( "Caption" ).text = pm.getTips( id );
        }
        /// <summary>
        /// 開始.
        /// </summary>
        /// <param name="delay"></param>
        public override void Show( float delay = 0.0f )
        {
            if ( !IsShow ) {
                setTips();
            }
            // The requested delay is ignored; the screen always starts showing with no delay.
            base.Show( 0.0f );
        }
    }
}
