/*
 * Loads and drives the shared background UI prefab, switching its layout between a default look
 * and a catalog look. create loads the asset bundle, waits for it, instantiates the prefab and
 * releases the bundle. Awake then finds the layout component and selects the default type. A
 * static Null instance is available where no real background is wanted.
 */
using UnityEngine;
using System.Collections;
using Samurai.UI;

namespace Samurai.App.Common
{
    /// <summary>共通背景</summary>
    public class cPrefabControllerCommonBackground : aPrefabController, IBackground
    {
        /// <summary>共通背景のNull拡張</summary>
        public static readonly IBackground Null = new cPrefabControllerCommonBackgroundNull();

        private const int Type_Default = 0;
        private const int Type_Catalog = 1;

        private cMbUILayoutControllerBase m_Layout;
        private bool m_IsCatalogMode;


        /// <summary>コンストラクタ</summary>
        public cPrefabControllerCommonBackground(aSceneController parentScene)
            : base(parentScene)
        {
        }
        

        /// <summary>データの作成</summary>
        /// <returns>なし</returns>
        public IEnumerator create()
        {
            // リソースデータの読み込みを登録
            cResourceManager rm     = ParentScene.ResourceManager;
            // The coroutine yields once per frame until loading finishes, because the bundle's
            // Object is used right after.
            cAssetBundle     ab     = rm.Load("UI/Common/Background", false);
            while (ab.IsLoading)
            {
                yield return null;
            }

            rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI);

            ab.Unload(false);
        }

        /// <summary>背景の切り替え</summary>
        /// <param name="isCatalogMode">図鑑モードか</param>
        /// <returns>切り替え前の状態</returns>
        public bool SetCatalogMode(bool isCatalogMode)
        {
            // Returns the previous mode. The layout Type is written only when the mode actually
            // changes; with no layout component found, nothing changes and the stored mode is
            // reported.
            var result = m_IsCatalogMode;

            if (m_Layout != null)
            {
                if (isCatalogMode != m_IsCatalogMode)
                {
                    m_Layout.Type = isCatalogMode == false
                        ? Type_Default : Type_Catalog;

                    m_IsCatalogMode = isCatalogMode;
                }
            }

            return result;
        }

        // 初期化
        public override void Awake()
        {
            m_Layout = Object.GetComponent<cMbUILayoutControllerBase>();
            if (m_Layout != null)
            {
                m_Layout.Type = Type_Default;
            }

            ShowInit();
        }

        // 初期化完了を待機
        public override void Start()
        {
            this.InitializeEnd();
        }

        // 更新
        public override void Update()
        {
            // Both checks only return early; no per-frame work follows them.
            if (IsInitialize == false)
            {
                return;
            }

            if (IsPlaying == true)
            {
                return;
            }
        }

        /// <summary>
        /// Explicit implementation so callers holding an IBackground read the base IsInitialize.
        /// </summary>
        bool IBackground.IsInitialize
        {
            get { return IsInitialize; }
        }
    }
}
