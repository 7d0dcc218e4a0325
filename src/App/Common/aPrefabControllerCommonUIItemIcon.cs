/*
 * A base prefab controller for an item icon. It finds its child widgets by name, hides its
 * overlays, and shows a thumbnail from an item's atlas. It reports a press for one frame when its
 * button is released. Thumbnail loads wait on a flag so only one runs at a time. Each loaded item
 * holds one atlas reference, which releaseThumbAtlas gives back. Press handling stays off until
 * SetButtonMode enables it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Samurai.App.Common
{
    /// <summary>
    /// アイテムアイコン内容基盤
    /// </summary>
    public abstract class aPrefabControllerCommonUIItemIcon : aPrefabController
    {
        /// <summary>
        /// Reset at the start of every Update and set there only, so Press reads true for the
        /// single frame after the button reports Release.
        /// </summary>
        private bool m_Press = false;

        protected UISprite m_background = null;
        protected UIButton m_backgroundButton = null;
        protected Samurai.UI.cMbUIControlButton m_controlButton = null;
        protected UISprite m_dim = null;
        protected UISprite m_cross = null;
        protected UISprite m_thumbnail = null;
        protected UILabel m_labelGenerateOK = null;	// 創造可
        protected UILabel m_labelEquipOK = null;	// 装備可
        protected UISprite m_selected = null;

        bool m_AutoShow = false;

        protected iItemData m_itemData = null;
        /// <summary>
        /// True while a thumbnail load runs; later calls wait on it, so two loads never change
        /// m_itemData at once.
        /// </summary>
        bool m_loadNow = false;

        //コンストラクタ
        public aPrefabControllerCommonUIItemIcon(aSceneController parentScene) : base(parentScene)
        {
        }

        //タッチ判定
        public bool Press
        {
            get 
            {
                return m_Press;
            }
        }

        public void ClearPress()
        {
            m_Press =false;
        }

        protected IEnumerator loadThumbAtlas(Samurai.App.Common.iItemData data)
        {
            while(m_loadNow)
            {
                yield return null;
            }
            m_loadNow = true;

            // Loading the item already shown returns at once without taking another reference; a
            // different item has its reference released first.
            if(m_itemData != null)
            {
                if(m_itemData == data)
                {
                    m_loadNow = false;
                    yield break;
                }
                else
                {
                    releaseThumbAtlas();
                }
            }

            // Passing null releases the previous item but leaves the sprite showing its last
            // atlas.
            if(data !=null)
            {
                // An atlas not yet loaded is loaded by the item, otherwise a reference is added.
                // Either way this icon ends up holding one reference to give back in
                // releaseThumbAtlas.
                if(data.getThumbAtlas() == null)
                {
                    yield return cGameManager.StartCoroutine( data.loadThumbAtlas());
                }
                else
                {
                    data.AddReferenceThumbAtlas();
                }
                
                // The thumbnail always uses the sprite named "thumbnail" and takes its pixel size
                // from that atlas entry.
                var size = data.getThumbAtlasSize( "thumbnail");
                this.m_thumbnail.atlas = data.getThumbAtlas();
                this.m_thumbnail.spriteName = "thumbnail";
                this.m_thumbnail.width = (int)size.x;
                this.m_thumbnail.height = (int)size.y;

                m_itemData = data;
            }

            // One more frame passes before the flag clears and waiting loads may proceed.
            yield return null;

            m_loadNow = false;
        }
        
        protected void releaseThumbAtlas()
        {
            if(m_itemData != null)
            {
                m_itemData.releaseThumbAtlas();
                m_itemData = null;
            }
        }

        //--インターフェイス-↓↓--
        /// <summary>
        /// 初回のShowを自動的にする。
        /// </summary>
        public bool AutoShow
        {
            get
            {
                return m_AutoShow;
            }
            set
            {
                m_AutoShow = value;
            }
        }

        /// <summary>
        /// アイテムが持つ、サイズ（UIWidget.widthに対してシステム側で、代入するのは禁止）
        /// </summary>
        public int width
        { get { return m_background.width; } }

        /// <summary>
        /// アイテムが持つ、サイズ（UIWidget.height に対してシステム側で、代入するのは禁止）
        /// </summary>
        public int height
        { get { return m_background.height; } }

        /// <summary>
        /// ベースウィジェットに合わせて、スケールを設定する
        /// </summary>
        public void SetScale(UIWidget baseWidget)
        {
            float x, y;

            // Scale is the ratio of sizes: a 200x100 base over a 100x100 background gives (2, 1),
            // and the two-argument Vector3 sets z to 0.
            x = baseWidget.localSize.x / m_background.localSize.x;
            y = baseWidget.localSize.y / m_background.localSize.y;
            Object.transform.localScale = new Vector3(x,y);
        }
        
        /// <summary>
        /// ボタンモードを設定する
        /// </summary>
        public void SetButtonMode( bool enable)
        {
            // Turning this off also stops Update from reporting presses, because Update checks
            // this component's enabled state.
            m_controlButton.enabled = enable;
        }

        public void SetEnableButton( bool enable)
        {
            // Unlike SetButtonMode, this toggles the UIButton itself rather than the control
            // component that drives Press.
            m_backgroundButton.isEnabled = enable;
        }

        //--インターフェイス-↑↑--
        //-----------------------------------------
        //通常のアニメーション更新処理
        // m_animation.clip のFade/Out, Show/Hide を使う
        //-----------------------------------------
        public override void Awake()
        {
            // Every widget is found on a child by name, and three components share the
            // "Background" object. Overlays then start hidden and button mode starts off.
            m_background = this.SearchComponent<UISprite>("Background");
            m_controlButton = this.SearchComponent<Samurai.UI.cMbUIControlButton>("Background");
            m_backgroundButton = this.SearchComponent<UIButton>("Background");
            m_cross = this.SearchComponent<UISprite>("Cross");
            m_thumbnail = this.SearchComponent<UISprite>("Thumbnail");
            m_labelGenerateOK = this.SearchComponent<UILabel>("LabelGenerateOK");
            m_labelEquipOK = this.SearchComponent<UILabel>("LabelEquipOK");
            m_dim = this.SearchComponent<UISprite>("Dim");
            m_selected = this.SearchComponent<UISprite>("Selected");

            CSTransform.SetSafeActive( m_cross.gameObject, false);
            CSTransform.SetSafeActive( m_labelGenerateOK.gameObject, false);
            CSTransform.SetSafeActive( m_labelEquipOK.gameObject, false);
            CSTransform.SetSafeActive( m_dim.gameObject, false);
            CSTransform.SetSafeActive( m_selected.gameObject, false);

            SetButtonMode( false);
        }

        /// <summary>
        /// 共通属性でセットした、選択状態を表示する物の表示を切り替える。
        /// </summary>
        public void SetSelected( bool selected)
        {
            CSTransform.SetSafeActive( m_selected.gameObject, selected);
        }

        //-----------------------------------------
        //初期化設定
        //-----------------------------------------
        //フレームとき更新処理
        public override void Start()
        {
            InitializeEnd();
        }
        //時分割更新処理
        public override void Update()
        {
            m_Press = false;
            if ( !IsInitialize)
            {
                return;
            }

            // With AutoShow set, the first Update after initialization shows the icon immediately
            // and clears the flag, so it fires only once.
            if( AutoShow && IsShow == false)
            {
                Show( 0f);
                AutoShow = false;
            }

            if( IsPlaying)
                return;

            //プレスした瞬間はタッチしていない
            if( m_controlButton.enabled)
            {
                if( m_controlButton.State == eBtnState.Release)
                {
                    // タッチしていたかどうか
                    m_Press = true;
                }
            }
        }

        public void SetColor(Color color)
        {
            // The null checks let this run before Awake has found the widgets.
            if ( null != m_background) {
                m_background.color = color;
            }
            if ( null != m_thumbnail) {
                m_thumbnail.color = color;
            }
        }
    }
}
