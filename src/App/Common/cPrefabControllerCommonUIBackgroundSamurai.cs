/*
 * Shows a samurai sprite behind a screen and fades it in or out through a simple fade component.
 * Awake finds the sprite and the fade through the prefab's indexer and forces the fade hidden.
 * Show and Hide call the base versions and then start the fade, recording the requested visibility
 * in m_ShowFlag. setAtlas reads that flag: when a show was requested before the sprite had an
 * atlas, it replays the fade once the atlas arrives. The SetPos methods move and rescale the
 * sprite for particular screens by changing its parent, position, anchor offsets and scale.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Samurai.App.Common
{
    public class cPrefabControllerCommonUIBackgroundSamurai : aPrefabController
    {
        /// <summary>
        /// Local position given to the sprite's parent, and absolute top and bottom anchor offsets
        /// given to the sprite, by SetPosForCatalogCharaQuest.
        /// </summary>
        private const int CATALOG_CHARA_QUEST_POS_X = -310;
        private const int CATALOG_CHARA_QUEST_POS_Y = -130;
        private const int CATALOG_CHARA_QUEST_ANCHOR_ABSOLUTE_TOP = 0;
        private const int CATALOG_CHARA_QUEST_ANCHOR_ABSOLUTE_BOTTOM = -100;
        /// <summary>
        /// Offset and uniform scale that SetPosGrowthDetail passes to setupDetailCommon.
        /// </summary>
        private const int GROWTH_DETAIL_POS_X = 0;
        private const int GROWTH_DETAIL_POS_Y = 0;
        private const float GROWTH_DETAIL_SCALE = 1.25f;

        /// <summary>
        /// Both anchor offsets start from -50 and have posY added, so a posY of 0 puts top and
        /// bottom at -50.
        /// </summary>
        private const int DETAIL_ANCHOR_BASE_TOP    = -50;          /// 詳細テーブルで使用する際に出現場所の基礎となるY座標
        private const int DETAIL_ANCHOR_BASE_BOTTOM = -50;          /// 詳細テーブルで使用する際に出現場所の基礎となるY座標


        // UI.
        private Samurai.UI.cMbUIControlIndexer          m_Indexer           = null;
        private UISprite                                m_Samurai           = null;
        private Samurai.UI.cMbUISimpleFade              m_mbFade            = null;

        /// <summary>
        /// True from StartFadeIn until StartFadeOut; setAtlas reads it to decide whether an atlas
        /// arriving late should trigger a fade-in.
        /// </summary>
        private bool                                    m_ShowFlag          = false;
        private bool                                    m_PixelPerfect      = false;

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="parentScene">親シーン.</param>
        public cPrefabControllerCommonUIBackgroundSamurai(aSceneController parentScene)
            : base(parentScene)
        {
        }

        /// <summary>
        /// 初期化１.
        /// </summary>
        public override void Awake()
        {
            //UIの設定
            this.m_Indexer              = this.Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
            this.m_Samurai              = this.m_Indexer.getComponent<UISprite>("Samurai");
            this.m_mbFade               = m_Indexer.getComponent<Samurai.UI.cMbUISimpleFade>("mbFade");
            // Starts hidden, so nothing appears until Show or StartFadeIn runs.
            this.m_mbFade.HideForce();
            //UIの初期化完了
            this.ShowInit();
        }

        /// <summary>
        /// 初期化2.
        /// </summary>
        public override void Start()
        {
            //このスクリプトの初期化完了
            this.InitializeEnd();
        }

        /// <summary>
        /// 更新.
        /// </summary>
        public override void Update()
        {
            //初期化&show待ち
            if ( !this.IsInitialize ) { return ; }
            if ( this.IsPlaying     ) { return ; }
        }

        /// <summary>
        /// アトラスの設定をする
        /// </summary>
        public void setAtlas( UIAtlas atlas )
        {
            // 忍者が見えてなかったら出す
            if( this.m_Samurai.atlas == null && this.m_ShowFlag )
            {
                // The sprite had no atlas while a show was pending, so the fade is reset to hidden
                // and played again to reveal the sprite now that it can be drawn.
                this.m_mbFade.HideForce();
                this.m_mbFade.Show();
            }
            // The atlas is assigned in every case; only the fade replay depends on the previous
            // atlas being null.
            this.m_Samurai.atlas = atlas;
            if( this.m_PixelPerfect )
            {
                this.m_Samurai.MakePixelPerfect();
            }

        }

        /// <summary>
        /// リソースなどの生成.
        /// </summary>
        public System.Collections.IEnumerator Create()
        {
            var rm = this.ParentScene.ResourceManager;
            var ab = rm.Load( "UI/Common/UIBackgroundSamurai" );
            // Yields one frame at a time until the load finishes.
            while( ab.IsLoading ) { yield return null; }

            // Instantiates the loaded prefab bound to this controller on the UI layer, then
            // unloads the loaded resource with false.
            rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI );
            ab.Unload( false );
        }

        /// <summary>
        /// カタログ・キャラ図鑑クエスト
        /// </summary>
        public void SetPosForCatalogCharaQuest()
        {
            // Moves the sprite's parent rather than the sprite itself, to (-310, -130).
            var parent = CSTransform.GetParent( this.m_Samurai.gameObject );
            var pos = new Vector3( CATALOG_CHARA_QUEST_POS_X, CATALOG_CHARA_QUEST_POS_Y );
            parent.transform.localPosition = pos;

            // With offsets 0 and -100 the top and bottom anchors sit 100 units apart relative to
            // their targets.
            this.m_Samurai.topAnchor.absolute    = CATALOG_CHARA_QUEST_ANCHOR_ABSOLUTE_TOP;
            this.m_Samurai.bottomAnchor.absolute = CATALOG_CHARA_QUEST_ANCHOR_ABSOLUTE_BOTTOM;

            // Puts the scale back to 1, undoing the scale setupDetailCommon applies.
            this.m_Samurai.gameObject.transform.localScale = Vector3.one;
        }

        /// <summary>
        /// 装備強化シーン
        /// </summary>
        public void SetPosGrowthDetail()
        {
            // 親の変更を行う
            this.setupDetailCommon( GROWTH_DETAIL_POS_X, GROWTH_DETAIL_POS_Y, GROWTH_DETAIL_SCALE );
        }
        /// <summary>
        /// 詳細シーン上に配置するためのコンテナのセットアップ
        /// </summary>
        private void setupDetailCommon( int posX, int posY, float scale )
        {
            var parent = this.m_Indexer.getGameObject( "DetailParent" );
            // The sprite moves under DetailParent with its transform reset, so the offsets and
            // scale below start from a clean state.
            CSTransform.SetParentAndResetTransform( this.m_Samurai.gameObject, parent );
            // With the growth detail values, posY 0 gives both anchors -50, x 0, and scale 1.25 on
            // X and Y with Z kept at 1.
            this.m_Samurai.topAnchor.absolute    = DETAIL_ANCHOR_BASE_TOP + posY;
            this.m_Samurai.bottomAnchor.absolute = DETAIL_ANCHOR_BASE_BOTTOM + posY;
            CSTransform.SetLocalX( this.m_Samurai.transform , posX );
            this.m_Samurai.transform.localScale  = new Vector3( scale, scale, 1.0f );
        }

        /// <summary>
        /// 色の指定
        /// </summary>
        public void SetColor( Color col )
        {
            this.m_Samurai.color = col;
        }
        
        /// <summary>
        /// 色を元に戻す
        /// </summary>
        public void SetColorWhite()
        {
            // White leaves the sprite's own colours untinted.
            this.SetColor( Color.white );
        }

        /// <summary>
        /// サムライ表示.
        /// </summary>
        public void StartFadeIn()
        {
            // The flag is set before the fade so a later setAtlas knows a show was requested.
            this.m_ShowFlag = true;
            this.m_mbFade.Show();
        }

        /// <summary>
        /// サムライ非表示.
        /// </summary>
        public void StartFadeOut()
        {
            this.m_ShowFlag = false;
            this.m_mbFade.Hide();
        }
        
        /// <summary>
        /// 表示
        /// </summary>
        public override void Show( float delay = 0f )
        {
            // StartFadeIn runs right after the base show and does not receive the delay.
            base.Show( delay );
            StartFadeIn();
        }

        /// <summary>
        /// 非表示
        /// </summary>
        public override void Hide( float delay = 0f )
        {
            base.Hide( delay );
            StartFadeOut();
        }
    }
}
