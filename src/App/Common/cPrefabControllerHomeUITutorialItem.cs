/*
 * Shows one tutorial page as an image, a text or both, stacked vertically, as a child of a UIGrid.
 * A caller uses entry to place the instance in the grid and setData to fill it from a
 * cTutorialData page. Both rely on the parts that Awake looks up by name.
 */
using UnityEngine;
using System;
using Samurai.UI;

namespace Samurai.App.Common{
	public class cPrefabControllerHomeUITutorialItem : aPrefabController {

        private const float Height = 500f;

        /// <summary>
        /// 画像
        /// </summary>
        private UISprite m_Image;

        /// <summary>
        /// テキスト
        /// </summary>
        private UILabel m_Text;

        /// <summary>
        /// ポイントスプライト
        /// </summary>
        private UISprite m_Point;

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public cPrefabControllerHomeUITutorialItem(aSceneController parentScene) : base(parentScene) {
		}

        /// <summary>
        /// ポイント
        /// </summary>
        /// <value>The position.</value>
        public UISprite Point {
            get {
                return m_Point;
            }
            set {
                m_Point = value;
            }
        }

        //------------------------------------------------------------
        // MonoBehaviour

        /// <summary>
        /// Awake this instance.
        /// </summary>
        public override void Awake() {
            var indexer = Object.GetComponent<cMbUIControlIndexer>();
            // Image and Text are fetched as child objects, and then their components are taken
            // from those objects.
            m_Image = indexer.getGameObject("Image").GetComponent<UISprite>();
            m_Text = indexer.getGameObject("Text").GetComponent<UILabel>();

            // 基本データ表示
            this.ShowInit();
        }

        /// <summary>
        /// Start this instance.
        /// </summary>
        public override void Start() {
            // 初期化完了通知.
            this.InitializeEnd();
		}

		/// <summary>
		/// Update this instance.
		/// </summary>
		public override void Update() {
            //----------------------------------------------------------
            // 初期化終了待ち.
            if(this.IsInitialize == false) {
                return;
            }

            // ダイアログ遷移中は抜ける.
            if(this.IsPlaying == true) {
                return;
            }
        }
        /// <summary>
        /// グリッドに追加
        /// </summary>
        public void entry(UIGrid grid) {
            // Position is zeroed before the item is added to the grid and scale is set to one
            // afterwards, so the item enters with a neutral transform whatever it had when
            // instantiated.
            Object.transform.localPosition = Vector3.zero;
            grid.AddChild(Object.transform);
            Object.transform.localScale = Vector3.one;
        }

        public void setData(cTutorialData data, int page) {

            // page selects both the atlas and the text from data. Either may be null, and setData
            // then hides that part.
            var atlas = data.getAtlas(page);

            if (atlas != null) {
                m_Image.atlas = atlas;
                // The sprite name is fixed, so each page's atlas must provide a sprite with that
                // name.
                m_Image.spriteName = "No1";
                m_Image.MakePixelPerfect();
            }

            var str = data.getText(page);
            if (str != null) {
                m_Text.text = str;
            }

            //画像またはテキストがnullだったら片方だけ表示にしてトランスフォーム追加する
            m_Image.gameObject.SetSafeActive(atlas != null);
            m_Text.gameObject.SetSafeActive(str != null);

            // With both parts, the image is raised by half the text's height and the text is
            // lowered by half the image's height. For example, a text height of 100 and an image
            // height of 200 put the image at y 50 and the text at y -100. With only one part, that
            // part sits at the origin.
            if (atlas != null && str != null) {
                m_Image.gameObject.transform.localPosition = new Vector3(0f,m_Text.height*0.5f,0);
                m_Text.gameObject.transform.localPosition = new Vector3(0f, m_Image.height*-0.5f, 0);

            } else {
                m_Text.gameObject.transform.localPosition = Vector3.zero;
                m_Image.gameObject.transform.localPosition = Vector3.zero;

            }

        }
    }
}
