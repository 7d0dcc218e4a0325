/*
 * Shows a scrollable help page built from a text asset. create loads and instantiates the dialog
 * prefab. Execute then loads "Help/" plus a page name, parses it into text and image items, lays
 * them out top-down in the scroll view and shows the dialog. It polls each frame until the shared
 * help menu asks to leave or the back or background button is released, then hides the dialog and
 * destroys the generated items. IsDownLoading reports whether a text or image load is in progress.
 */
using Samurai;
using Samurai.UI;
using System;
using System.Collections;
using Samurai.Network;
using UnityEngine;

namespace Samurai.App.Common
{
    /// <summary>
    /// ヘルプダイアログのインスタンスコントローラクラス
    /// </summary>
    public class cPrefabControllerCommonUIHelpDialog : aPrefabController
    {
        ///////////////////////////////////////////////////////////////
        // Item
        ///////////////////////////////////////////////////////////////

        protected struct sItem
        {
            public GameObject Object;
            public cMbUIControlButton Button;
            /// <summary>
            /// When true, the item is an image and Text holds the web image name; Align and Size
            /// are then unused.
            /// </summary>
            public Boolean Image;
            public string Text;
            public NGUIText.Alignment Align;
            public int Size;
        }

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="parentScene">親Sceneの参照</param>
        public cPrefabControllerCommonUIHelpDialog(aSceneController parentScene) : base(parentScene)
        {
        }

        public bool IsDownLoading
        {
            get { return m_DownLoading;}
        }

		/// <summary>
		/// Waits on the bundle each frame. The bundle is unloaded only after the prefab has been
		/// instantiated on the UI layer and bound to this controller.
		/// </summary>
		public IEnumerator	create() {
			var rm = ParentScene.ResourceManager;
			var ab = rm.Load("UI/Common/UIHelpDialog");
			while( ab.IsLoading ) {
				yield return null;
			}
            rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI);
			ab.Unload();
		}
		
        /// <summary>
        /// The caller's help menu must keep updating while this runs, because its Execute is called
        /// here each frame to learn whether to leave.
        /// </summary>
        public IEnumerator Execute(cPrefabControllerCommonUIHelp CommonMenu, string urlname )
        {
            while (!IsInitialize)
            {
                yield return null;
            }

            yield return cGameManager.StartCoroutine(loadAssetText("Help/" + urlname));

            yield return cGameManager.StartCoroutine(instantiateItem(true));

            Show(0.0f);

            // Scroll position and bounds are reset after the items are placed, so the view starts
            // at the top of the new content.
            m_ScrollView.ResetPosition();
            m_ScrollView.InitScrollBounds(false, true);

            while (IsPlaying)
            {
                yield return null;
            }

            while (true)
            {
                yield return null;

                if (!CommonMenu.Execute())
                {
                    break;
                }

                if (m_BackBtn.State == eBtnState.Release || m_BgBtn.State == eBtnState.Release)
                {
                    break;
                }
            }


            Hide(0.0f);

            while (IsPlaying)
            {
                yield return null;
            }

            // Items are destroyed only after the hide transition ends, so they do not vanish
            // partway through the animation.
            releaseItem();
        }

        public void SetTitle(string text)
        {
            m_TitleLabel.text = text;
        }

        /// <summary>
        /// Splits on "&amp;&amp;" into groups of four fields: kind, font size, alignment and text.
        /// For example,
        /// "Text&amp;&amp;24&amp;&amp;Left&amp;&amp;Hello&amp;&amp;Image&amp;&amp;0&amp;&amp;0&amp;&amp;pic"
        /// gives a 24-point left-aligned label followed by an image named pic. Trailing fields that
        /// do not fill a group of four are dropped. Images ignore the size and alignment fields,
        /// any alignment other than Center or Left becomes Right, and a non-numeric size makes
        /// int.Parse throw.
        /// </summary>
        private void setText(string text)
        {
            string[] wk = text.Split(new[] { "&&" }, StringSplitOptions.None);
            int count = wk.Length / 4;
            m_Item = new sItem[count];
            for (int i = 0, j = 0; i < m_Item.Length; i++, j += 4)
            {
                if (wk[j] == "Image")
                {
                    m_Item[i].Image = true;
                }
                else
                {
                    m_Item[i].Size = int.Parse(wk[j + 1]);
                    if (wk[j + 2] == "Center")
                    {
                        m_Item[i].Align = NGUIText.Alignment.Center;
                    }
                    else if (wk[j + 2] == "Left")
                    {
                        m_Item[i].Align = NGUIText.Alignment.Left;
                    }
                    else
                    {
                        m_Item[i].Align = NGUIText.Alignment.Right;
                    }
                }
                m_Item[i].Text = wk[j + 3];
            }
        }

        /// <summary>
        /// The templates are activated so the clones start active, then deactivated once all items
        /// are placed. Each item is centered half its height below the running y, and y then drops
        /// by the other half plus a 10-unit gap. With a 400-high panel, y starts at 196; a 40-high
        /// label is centered at 176 and leaves y at 146 for the next item.
        /// </summary>
        private IEnumerator instantiateItem(Boolean enable)
        {
            CSTransform.SetSafeActive(m_ItemImage, true);
            CSTransform.SetSafeActive(m_ItemText, true);

            UIPanel panel = m_ScrollView.gameObject.GetComponent<UIPanel>();
            float y = panel.height / 2.0f - 4.0f;
            Transform parent = m_ScrollView.gameObject.transform;

            for (int i = 0; i < m_Item.Length; i++)
            {
                float height;
                if (m_Item[i].Image)
                {
                    m_Item[i].Object = (GameObject)GameObject.Instantiate(m_ItemImage);
                    UI2DSprite sprite = m_Item[i].Object.GetComponent<UI2DSprite>();
                    // The image must finish loading before its height is read, so downloads run
                    // one after another. If a load fails, the clone keeps the template's height.
                    yield return cGameManager.StartCoroutine(downLoadWebImage(sprite, m_Item[i].Text));

                    height = sprite.height * 0.5f;
                }
                else
                {
                    m_Item[i].Object = (GameObject)GameObject.Instantiate(m_ItemText);
                    UILabel label = m_Item[i].Object.GetComponent<UILabel>();
                    label.alignment = m_Item[i].Align;
                    label.fontSize = m_Item[i].Size;
                    cUILabelExtension.SetStandardizationTextJP(label, m_Item[i].Text);

                    height = label.height * 0.5f;
                }
                m_Item[i].Object.transform.parent = parent;
                y = y - height;
                m_Item[i].Object.transform.localPosition = new Vector3(0.0f, y, 0.0f);
                m_Item[i].Object.transform.localScale = Vector3.one;
                y = y - (height + 10.0f);
            }

            CSTransform.SetSafeActive(m_ItemImage, false);
            CSTransform.SetSafeActive(m_ItemText, false);
        }

        public override void Awake()
        {
            var indexer = Object.GetComponent<cMbUIControlIndexer>();
            
            m_ScrollView = indexer.getGameObject("ScrollView").GetComponent<UIScrollView>();
            m_ItemImage  = indexer.getGameObject("ItemImage");
            m_ItemText   = indexer.getGameObject("ItemText");
            m_TitleLabel = indexer.getGameObject("Label_Title").GetComponent<UILabel>();
            m_BgBtn      = indexer.getGameObject("BgBtn").GetComponent<cMbUIControlButton>();
            m_BackBtn    = indexer.getGameObject("BackBtn").GetComponent<cMbUIControlButton>();

            ShowInit();
        }

        public override void Start()
        {
            InitializeEnd();
        }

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

        /// <summary>
        /// Both Execute and OnDestroy call this; a second call does nothing because the array is
        /// null by then.
        /// </summary>
        private void releaseItem()
        {
            if (m_Item != null)
            {
                for (int i = 0; i < m_Item.Length; i++)
                {
                    if (m_Item[i].Object != null)
                    {
                        GameObject.Destroy(m_Item[i].Object);
                        m_Item[i].Object = null;
                    }
                }
                m_Item = null;
            }
        }

        /// <summary>
        /// SPをWwwで取ってきて表示
        /// </summary>
        /// <param name="sprite">表示先スプライト</param>
        /// <param name="name">ファイル名</param>
        IEnumerator downLoadWebImage(UI2DSprite sprite, string name)
        {
            // This flag is shared with loadAssetText and is cleared whether or not the load
            // succeeds.
            m_DownLoading = true;
            var webimg = ParentScene.ResourceManager.LoadWebImage(name);
            while (webimg.IsLoading)
            {
                yield return null;
            }
            if (webimg.Success)
            {
                sprite.sprite2D = webimg.sprite;
                // Sizes the widget to the downloaded sprite's native pixels; that height then
                // drives the layout in instantiateItem.
                sprite.MakePixelPerfect();

                GameManager.UIWidgetFadeInManager.AddSprite(sprite);
            }
            webimg.Release();
            m_DownLoading = false;
        }

        private IEnumerator loadAssetText(string filename)
        {
            m_DownLoading = true;

            // Uses the global resource manager rather than the parent scene's one that create and
            // the image download use.
            var resourceManager = cResourceManager.GetInstance();
            var assetBundle = resourceManager.LoadTextAsset(filename);
            while (assetBundle.IsLoading)
            {
                yield return null;
            }
            setText(assetBundle.TextAsset.text);
            assetBundle.Unload();
            m_DownLoading = false;
        }

        public override void OnDestroy()
        {
            releaseItem();
        }

        #region protected variable

        private Boolean m_DownLoading;
        private Boolean m_Break;
        private UILabel m_TitleLabel;
        private UIScrollView m_ScrollView;
        private GameObject m_ItemText;
        private GameObject m_ItemImage;
        private cMbUIControlButton m_BgBtn;
        private cMbUIControlButton m_BackBtn;
        private sItem[] m_Item;

        #endregion
    }
}
