/*
 * Provides a base for the spa result displays: subclasses supply a create coroutine, while the
 * shared lifecycle sets the initial show state on Awake and marks initialization ended on Start.
 */
namespace Samurai.App.Home
{
	/*!
     *  @brief スパリザルト表示の仲介
     */
    public abstract class aPrefabControllerHomeUISpaResultCommon : aPrefabController
    {
        public abstract System.Collections.IEnumerator create();

        // コンストラクタ
        public aPrefabControllerHomeUISpaResultCommon(aSceneController parentScene) : base(parentScene) { }

        // 生成時
        public override void Awake()
        {
            ShowInit();
        }

        // リソース読み込み後
        public override void Start()
        {
            // Initialization ends here, when Start runs after resources load.
            InitializeEnd();
        }

        // 破棄まで毎フレーム
        public override void Update()
        {
            if (IsInitialize == false) return;
            if (IsPlaying == true) return;
        }
    }
}
