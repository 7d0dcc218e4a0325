/*
 * Plain loading screen controller whose behavior all comes from the loading base class. Start
 * finishes initialization, and Update runs the base update only once initialization has ended.
 */
namespace Samurai.App.Generic
{
    /// <summary>
    /// 汎用ロード画面プレハブ制御.
    /// </summary>
    public class cPrefabControllerGenericLoading : aPrefabControllerGenericLoading
    {
        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="parentScene"></param>
        public cPrefabControllerGenericLoading( aSceneController parentScene ) : base( parentScene )
        {
        }
        public override void Awake()
        {
            base.Awake();
        }
        /// <summary>
        /// 初期化後のコールバック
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
            
            // The base update is skipped until InitializeEnd has run in Start.
            base.Update();
            // 再生中か.
            if ( this.IsPlaying ) {
                return;
            }
        }
    }
}
