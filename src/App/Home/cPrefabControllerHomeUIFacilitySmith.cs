/*
 * Loads the smith screen's UI prefab from its asset bundle and instantiates it on the UI layer;
 * Awake and Start only run the base show and initialize steps, and Update does nothing beyond its
 * state checks.
 */
using System.Collections;
using Samurai.App.Common;

namespace Samurai.App.Home
{
    /// <summary> 鍛冶屋 </summary>
    public class cPrefabControllerHomeUIFacilitySmith : aPrefabController
    {
        #region 初期処理
		//--------------------------------------------------
		// コンストラクタ.
		//--------------------------------------------------
		public cPrefabControllerHomeUIFacilitySmith(aSceneController parentScene)
            : base(parentScene)
        {
        }

		//--------------------------------------------------
		// プレハブ生成メソッド.
		//--------------------------------------------------
        public IEnumerator Create()
        {
            cResourceManager resourceManager = ParentScene.ResourceManager;

            cAssetBundle assetBundle = resourceManager.Load("UI/Home/UIFacilitySmith", false);

            // Polled once per frame; the bundle is unloaded only after InstantiatePrefabUI has
            // used its Object.
            while (assetBundle.IsLoading == true)
            {
                yield return null;
            }

            resourceManager.InstantiatePrefabUI(assetBundle.Object, this, eLayer.UI);

            assetBundle.Unload(false);
        }

        public override void Awake()
        {
            ShowInit();
        }

        //--------------------------------------------------
        // 初期化
        //--------------------------------------------------
        public override void Start()
        {
            InitializeEnd();
        }

		//--------------------------------------------------
		// 毎フレーム処理.
		//--------------------------------------------------
        public override void Update()
        {
            // イニシャライズ待ち.
            if (!IsInitialize)
                return;

            // プレイ中.
            if (IsPlaying)
                return;
        }

        #endregion 初期処理
    }
}
