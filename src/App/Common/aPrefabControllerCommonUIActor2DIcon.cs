/*
 * A prefab controller that exposes an aCommonUI2DIcon's atlas and lock and forwards loading and
 * release to it. Atlases it loads always go into the shared atlas list. Destroying the prefab
 * releases the held atlas.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Samurai.App.Common
{
    /// <summary>
    /// 表情アトラス取得用抽象クラス
    /// </summary>
    public abstract class aPrefabControllerCommonUIActor2DIcon : aPrefabController
    {
        private aCommonUI2DIcon m_icon = null;

        public cUIAtlas AtlasAsset
        {
            get
            {
                // With no icon object, AtlasAsset is null, Lock is false and getIconPath returns
                // an empty string.
                return (m_icon != null) ? m_icon.AtlasAsset : null;
            }
        }
        
        protected bool Lock
        {
            get
            {
                return (m_icon != null) ? m_icon.Lock : false;
            }
        }

        //コンストラクタ
        public aPrefabControllerCommonUIActor2DIcon(aSceneController parentScene, aCommonUI2DIcon icon) : base(parentScene)
        {
            this.m_icon = icon;
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        public override void Awake()
        {
            // ShowInit runs only when the prefab object carries a control indexer component;
            // otherwise Awake does nothing else.
            var indexer = Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
            if (indexer == null)
            {
                return;
            }

            ShowInit();
        }

        /// <summary>
        /// 時分割更新処理
        /// </summary>
        public override void Start()
        {
            InitializeEnd();
        }
        
        /// <summary>
        /// フレームとき更新処理
        /// </summary>
        public override void Update()
        {
            if (!IsInitialize)
            {
                return;
            }

            if (IsPlaying)
            {
                return;
            }
        }
        
        //UI利用可能オブジェクト--
        
        /// <summary>
        /// アイコンパスを取得する
        /// </summary>
        /// <param name="icon">アイコン</param>
        /// <returns>アイコンパス</returns>
        public string getIconPath(int icon)
        {
            return (m_icon != null) ? m_icon.getIconPath(icon) : string.Empty;
        }
        
        //--UI利用可能オブジェクト

        /// <summary>
        /// アイコンのアトラス情報を非同期読み込み
        /// </summary>
        /// <param name="icon">差分情報</param>
        protected IEnumerator loadAtlas(int icon)
        {
            // Always registers the atlas in the shared list, so a later releaseAtlasAll frees it
            // too.
            return m_icon.loadAtlas(icon, true);
        }
        
        /// <summary>
        /// アトラス情報を解放
        /// </summary>
        protected void releaseAtlas()
        {
            m_icon.releaseAtlas();
        }

        /// <summary>
        /// プレハブおよびインスタンスが破棄された際に呼ばれるデストラクタ
        /// </summary>
        public override void OnDestroy()
        {
            // If a load is still running at destruction, this release returns without freeing,
            // because releaseAtlas does nothing while locked.
            this.releaseAtlas();
        }
    }
}
