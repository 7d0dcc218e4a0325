/*
 * Loads and instantiates the catalog detail UI prefab for one samurai. Create first loads that
 * samurai's atlas and only then instantiates the prefab. Awake hides the panel, Start marks
 * initialization finished, and Update does nothing beyond its guard checks.
 */
namespace Samurai.App.Home.CatalogDetail
{
    using UnityEngine;

    using System.Collections;

    using Samurai.App.Common;

    /// <summary>
    /// カタログ詳細LookAt
    /// </summary>
    public class cPrefabControllerHomeUICatalogDetail : aPrefabController
    {
        /// <summary>
        /// 侍
        /// </summary>
        private cSamurai m_Samurai;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="parentScene">親シーン</param>
        public cPrefabControllerHomeUICatalogDetail(aSceneController parentScene)
            : base(parentScene)
        {
        }

        /// <summary>
        /// 生成時のコールバック
        /// </summary>
        public override void Awake()
        {
            // Puts the panel into its hidden starting state until a caller shows it.
            ShowInit();
        }


        /// <summary>
        /// 開始処理
        /// </summary>
        public override void Start()
        {
            // 初期化おわったデー
            InitializeEnd();
        }

        /// <summary>
        /// 更新処理
        /// </summary>
        public override void Update()
        {
            // 初期化終わってなかったら飛ばす
            if (!IsInitialize)
            {
                // Update does no work after these checks.
                return;
            }

            // アニメーション中は飛ばす
            if (IsPlaying)
            {
                return;
            }
        }

        /// <summary>
        /// 作る
        /// </summary>
        /// <param name="sam">侍</param>
        /// <returns>enumerator</returns>
        public IEnumerator Create(cSamurai sam)
        {
            // The samurai must be set before its atlas is loaded below.
            m_Samurai = sam;

            // リソース取得
            cResourceManager rm = ParentScene.ResourceManager;
            // The atlas load starts only after the bundle has finished loading, and the prefab is
            // instantiated only after the atlas is ready.
            cAssetBundle ab = rm.Load("UI/Home/UICatalogDetail", false);

            // ロード 待ち
            while (ab.IsLoading)
            {
                yield return null;
            }

            // 侍のアトラス読み込み
            yield return cGameManager.StartCoroutine(m_Samurai.loadAtlas(false));

            // ゲームオブジェクトにアタッチ
            rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI);

            // アセットバンドルを解放
            ab.Unload(false);
        }
    }
}
