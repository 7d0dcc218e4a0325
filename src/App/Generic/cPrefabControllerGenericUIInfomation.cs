/*
 * Shows one notice, taken from the shared information data by index, as a scrolling list that is
 * built at run time. Create loads the prefab. Awake, Start and Update run as its lifecycle
 * callbacks. Open waits for initialization, then CreateItem clones the hidden image and text
 * templates for each title image, text and image in the notice, stacks them down the container and
 * fills m_ItemList. Update records the first image button released as m_ItemPress, and
 * GetNextScene or OpenIfClickExternalLink consumes it. Close hides the panel and destroys the
 * clones.
 */
namespace Samurai.App.Generic
{
    using UnityEngine;
    using System.Collections;
    using System.Collections.Generic;
    using Samurai.UI;
    using Samurai.App.Common;

    /// <summary>
    /// インフォメーション
    /// </summary>
    public class cPrefabControllerGenericUIInfomation : aPrefabController
    {
        /// <summary>
        /// ボディアイテム
        /// </summary>
        protected struct cBodyItem
        {
            /// <summary>
            /// どんなもの? オブジェクト
            /// </summary>
            public GameObject Object;

            /// <summary>
            /// どんなもの? ボタン
            /// </summary>
            public cMbUIControlButton Button;

            /// <summary>
            /// どんなもの? ボディデータ
            /// </summary>
            public cOfficialInfomation.cBody Body;
        }

        /// <summary>
        /// グリッドキーとグリッドキーのマージン
        /// </summary>
        private const int MERGIN = 10;

        /// <summary>
        /// 画像サイズの倍率
        /// </summary>
        private const float ImageScale = 1.2207031f;

        /// <summary>
        /// 押したアイテムのインデックス
        /// </summary>
        private int m_ItemPress = 0;

        /// <summary>
        /// 閉じるボタンを押したかどうか
        /// </summary>
        private bool m_CloseButtonPress = false;

        /// <summary>
        /// コンテナ
        /// </summary>
        private GameObject m_Container;

        /// <summary>
        /// アイテムのアイコン
        /// </summary>
        private GameObject m_ItemIcon;

        /// <summary>
        /// アイテムのテキスト
        /// </summary>
        private GameObject m_ItemText;

        /// <summary>
        /// アイテムのイメージ
        /// </summary>
        private GameObject m_ItemImage;

        /// <summary>
        /// 閉じるボタン
        /// </summary>
        private GameObject m_CloseObject;

        /// <summary>
        /// アンカー
        /// </summary>
        private UIWidget m_AnchorBottom;

        /// <summary>
        /// 閉じるボタン
        /// </summary>
        private cMbUIControlButton m_CloseButton;

        /// <summary>
        /// どんなもの? ArrayList
        /// </summary>
        private ArrayList m_ItemList = null;

        /// <summary>
        /// 次のシーン
        /// </summary>
        private string m_NextScene;

        /// <summary>
        /// インフォメーション
        /// </summary>
        private cOfficialInfomation m_Infomation;

        /// <summary>
        /// 位置用オフセット(underline)
        /// </summary>
        private int m_BottomOffset;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="parentScene">親シーン</param>
        /// <param name="bottom_offset">位置用オフセット</param>
        public cPrefabControllerGenericUIInfomation(aSceneController parentScene, int bottom_offset) : base(parentScene)
        {
            // The notice data comes from the parameter manager when the controller is constructed,
            // and OnDestroy saves this same object.
            m_Infomation = GameManager.ParamManager.Infomation;
            m_BottomOffset = bottom_offset;

            // 次のシーンがあるかどうかのバッファを初期化
            m_NextScene = string.Empty;
        }

        /// <summary>
        /// 生成
        /// </summary>
        /// <returns>enumerator</returns>
        /// <param name="layer">レイヤー</param>
        public IEnumerator Create(eLayer layer = eLayer.UI)
        {
            // リソース取得
            cResourceManager rm = ParentScene.ResourceManager;
            // The asset bundle is released right after the prefab is instantiated, so it only has
            // to live for this one coroutine.
            cAssetBundle ab = rm.Load("UI/Generic/UIInfomation", false);

            // ロード 待ち
            while (ab.IsLoading)
            {
                // Waits one frame at a time until the bundle has finished loading.
                yield return null;
            }

            // プレハブ生成
            rm.InstantiatePrefabUI(ab.Object, this, layer);

            // アセットバンドルを解放
            ab.Unload(false);
        }

        /// <summary>
        /// 開く
        /// </summary>
        /// <param name="index">index</param>
        /// <param name="buttonoff">ボタンoff</param>
        /// <returns>enumerator</returns>
        public IEnumerator Open(int index, bool buttonoff = false)
        {
            // 次のシーンがあるかどうかのバッファを初期化
            m_NextScene = string.Empty;
            // -1 means no item is pressed, so a press left over from a previous notice cannot
            // choose a scene for this one.
            m_ItemPress = -1;

            // 初期化 待ち
            while (IsInitialize == false)
            {
                // CreateItem reads the template objects that Awake looks up, so it must not run
                // before initialization ends.
                yield return null;
            }

            // アイテム生成
            yield return cGameManager.StartCoroutine(CreateItem(index, buttonoff));

            // 表示
            Show(0f);

            // 表示 待ち
            while (IsPlaying == true)
            {
                // The caller's coroutine resumes only once the show animation has finished.
                yield return null;
            }
        }

        /// <summary>
        /// 次のシーン取得
        /// </summary>
        /// <returns>次のシーン</returns>
        public string GetNextScene()
        {
            // アイテムが押されている場合は処理を行う
            if (m_ItemPress >= 0)
            {
                // m_ItemPress is a position in m_ItemList. The title image, when there is one,
                // takes index 0, so indices match list order and not the order of the notice's
                // bodies.
                cBodyItem bi = (cBodyItem)m_ItemList[m_ItemPress];
                // Items built without a body, such as the title image, have a null Link here, so
                // they cannot change the scene.
                if (bi.Body.Link != null)
                {
                    // 次のシーンがあるかどうかのチェック
                    if (hasExternalLink(bi.Body.Link) == true)
                    {
                        // リンクを開く
                        Application.OpenURL(bi.Body.Link);
                    }
                    else
                    {
                        // A link that does not start with "http" is treated as a scene name. It
                        // stays in m_NextScene on later calls until Open clears it again.
                        m_NextScene = bi.Body.Link;
                    }
                }

                // もう押されていないことにする
                m_ItemPress = -1;
            }

            // 次のシーン返却
            return m_NextScene;
        }

        /// <summary>
        /// アイテムが押された場合、外部リンクのときだけブラウザを表示する
        /// </summary>
        public void OpenIfClickExternalLink()
        {
            // アイテムが押されている場合は処理を行う
            if (m_ItemPress >= 0)
            {
                // Works the same way as GetNextScene, except that it never sets m_NextScene.
                // Internal links are still consumed and dropped.
                cBodyItem bi = (cBodyItem)m_ItemList[m_ItemPress];
                if (bi.Body.Link != null)
                {
                    // 外部リンクならば開く
                    if (hasExternalLink(bi.Body.Link) == true)
                    {
                        // リンクを開く
                        Application.OpenURL(bi.Body.Link);
                    }
                }

                // もう押されていないことにする
                m_ItemPress = -1;
            }
        }

        /// <summary>
        /// 閉じるボタンが押されたわどうか
        /// </summary>
        public bool CloseButtonPress
        {
            // Update recomputes this every frame after initialization. During an animation it
            // keeps its last value.
            get { return m_CloseButtonPress; }
        }

        /// <summary>
        /// 閉じる
        /// </summary>
        /// <returns>enumerator</returns>
        public IEnumerator Close()
        {
            // バナー閉じる
            Hide(0f);

            // 表示 待ち
            while (IsPlaying == true)
            {
                // Items are destroyed only after the hide animation ends, so they stay visible
                // while the panel fades out.
                yield return null;
            }

            // アイテムを削除
            DestroyItem();
        }

        /// <summary>
        /// アイテム作成
        /// </summary>
        /// <param name="index">index</param>
        /// <param name="buttonoff">ボタンoff</param>
        /// <returns>コルーチン(のIEnumerator)</returns>
        private IEnumerator CreateItem(int index, bool buttonoff)
        {
            // 作成
            cOfficialInfomation.cHead head = m_Infomation.GetHead(index);
            // An unknown index leaves m_ItemList unchanged, and the panel is then shown with
            // whatever it held before.
            if (head == null)
            {
                yield break;
            }

            // A new list is made for each open. Anything that was in the old list is not destroyed
            // here, which is Close's job.
            m_ItemList = new ArrayList();

            // The templates are switched on while they are cloned, so each copy starts active.
            // They are switched off again at the end of this method.
            CSTransform.SetSafeActive(m_ItemImage, true);
            CSTransform.SetSafeActive(m_ItemText, true);

            // アイコン
            UISprite icon = m_ItemIcon.GetComponent<UISprite>();
            // The notice icon is used for every subcategory except Failure.
            if (head.SubCategory == cOfficialInfomation.eSubCategory.Failure)
            {
                icon.spriteName = "st_nt_failure_icon";
            }
            else
            {
                icon.spriteName = "st_nt_notice_icon";
            }

            // 位置
            float y = m_ItemIcon.transform.localPosition.y - MERGIN;

            // ヘッダー画像
            if (head.TitleImage != null)
            {
                // The title image goes into the list with no Body or Button. Update therefore
                // never reports it as pressed.
                GameObject titleImageObj = UnityEngine.Object.Instantiate<GameObject>(m_ItemImage);
                UI2DSprite sprite = titleImageObj.GetComponent<UI2DSprite>();
                sprite.sprite2D = null;
                // The sprite is cleared first so that the template's image cannot show while the
                // download is running. The layout waits for each download, because the final
                // height decides where the next item goes.
                yield return cGameManager.StartCoroutine(cOfficialInfomation.DownLoadWebImage(sprite, head.TitleImage));
                // Both sides are scaled by the same factor and truncated to whole pixels. For
                // example, a width of 100 becomes 122.
                sprite.width = (int)(sprite.width * ImageScale);
                sprite.height = (int)(sprite.height * ImageScale);
                // SetItemPosition returns the y at which the next item's top edge starts.
                y = SetItemPosition(titleImageObj, y, sprite.height);

                // アイテムのリストの先頭に追加
                cBodyItem item = new cBodyItem();
                item.Object = titleImageObj;

                // ボタンは押せなくする
                titleImageObj.GetComponent<cMbUIControlButton>().Mode = eBtnInputMode.NoInput;

                // リストに追加
                m_ItemList.Add(item);
            }

            // Item
            foreach (cOfficialInfomation.cBody body in head.Body)
            {
                // テキスト
                if (body.Text != null)
                {
                    // Text items get no cMbUIControlButton, so clicks on them are handled only by
                    // the UIEventListener below.
                    GameObject textObj = UnityEngine.Object.Instantiate<GameObject>(m_ItemText);
                    UILabel font = textObj.GetComponent<UILabel>();
                    // The label resizes its collider to fit the text. The collider and the
                    // drag-scroll view let the text be tapped and let the list be scrolled by
                    // dragging on it.
                    font.autoResizeBoxCollider = true;
                    textObj.AddComponent<BoxCollider>();
                    textObj.AddComponent<UIDragScrollView>();
                    font.text = body.Text;

                    // The label height is read after the text is assigned, so the layout uses the
                    // height of the new content.
                    y = SetItemPosition(textObj, y, font.height);

                    // アイテムのリストに追加
                    cBodyItem item = new cBodyItem();
                    item.Object = textObj;

                    // ブラウザを開く
                    UIEventListener.VoidDelegate func = delegate (GameObject go)
                    {
                        // Opens only the URL under the last touch position. A tap that does not
                        // land on a link gives an empty result, which refer ignores.
                        refer(font.GetUrlAtPosition(UICamera.lastWorldPosition));
                    };
                    // font and textObj are captured for each item, so each handler reads its own
                    // label.
                    UIEventListener.Get(textObj).onClick += func;

                    // リストに追加
                    m_ItemList.Add(item);
                }

                // イメージ
                if (body.Image != null)
                {
                    GameObject imageObj = UnityEngine.Object.Instantiate<GameObject>(m_ItemImage);
                    UI2DSprite sprite = imageObj.GetComponent<UI2DSprite>();
                    sprite.sprite2D = null;
                    // The same download and scale steps as the title image. Any explicit width or
                    // height in the body data then overrides the scaled value.
                    yield return cGameManager.StartCoroutine(cOfficialInfomation.DownLoadWebImage(sprite, body.Image));
                    sprite.width = (int)(sprite.width * ImageScale);
                    sprite.height = (int)(sprite.height * ImageScale);

                    // 幅が指定されていれば適応
                    if (body.ImageWidth > 0)
                    {
                        // The width override does not keep the aspect ratio. Only the axes that
                        // are given change.
                        sprite.width = body.ImageWidth;
                    }

                    // 高さが指定されていれば適応
                    if (body.ImageHeight > 0)
                    {
                        sprite.height = body.ImageHeight;
                    }

                    // Runs after the overrides, so the layout uses the final height.
                    y = SetItemPosition(imageObj, y, sprite.height);

                    // アイテムのリストに追加
                    cBodyItem item = new cBodyItem();
                    item.Object = imageObj;
                    // Only image items carry their Body, and only they can make GetNextScene act.
                    item.Body = body;
                    item.Object = imageObj;
                    item.Button = imageObj.GetComponent<cMbUIControlButton>();

                    // ボタンが押せない
                    if (body.Link == null || (buttonoff && !hasExternalLink(body.Link)))
                    {
                        // The button is disabled if there is no link at all. With buttonoff set,
                        // it is also disabled for scene links, while external http links stay
                        // tappable.
                        item.Button.Mode = eBtnInputMode.NoInput;
                    }

                    // リストに追加
                    m_ItemList.Add(item);
                }
            }

            // Turning the templates off again keeps the originals themselves from showing in the
            // list.
            CSTransform.SetSafeActive(m_ItemImage, false);
            CSTransform.SetSafeActive(m_ItemText, false);
        }

        /// <summary>
        /// アイテムの位置を合わせる
        /// </summary>
        /// <returns>Y軸Offset</returns>
        /// <param name="obj">アイテム</param>
        /// <param name="y">Y</param>
        /// <param name="height">高さ</param>
        private float SetItemPosition(GameObject obj, float y, float height)
        {
            // スケールをハック
            obj.transform.localScale = Vector3.one;

            // 高さの半分
            height = height * 0.5f;

            // 親の位置を設定
            obj.transform.parent = m_Container.gameObject.transform;

            // 位置を合わせる
            y = y - height;
            // Positions are local to the container. x is fixed at 0, so every item is centered
            // horizontally.
            obj.transform.localPosition = new Vector3(0f, y, 0f);
            obj.transform.localScale = Vector3.one;

            // 足しこみ
            y = y - (height + MERGIN);

            // Example: with y = 100 and height = 40, the item's center goes at 80 and the method
            // returns 50. The next item then starts 10 units below this one's bottom edge at 60.
            return y;
        }

        /// <summary>
        /// 初期化時のコールバック
        /// </summary>
        public override void Awake()
        {
            // Every part of the panel is found by name through the indexer on the instantiated
            // prefab.
            cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();

            // 取得
            this.m_Container = indexer.getGameObject("Container");
            this.m_ItemImage = indexer.getGameObject("ItemImage");
            this.m_ItemText = indexer.getGameObject("ItemText");
            this.m_ItemIcon = indexer.getGameObject("Icon");
            this.m_CloseObject = indexer.getGameObject("CloseObject");
            this.m_CloseButton = indexer.getComponent<cMbUIControlButton>("CloseButton");

            // ボタンは非表示から始まる
            ShowCloseButton(false);

            // 位置を取得
            this.m_AnchorBottom = indexer.getComponent<UIWidget>("Anchor");
            // The constructor's offset is added to the anchor's current absolute bottom value, not
            // written in its place.
            this.m_AnchorBottom.bottomAnchor.absolute += m_BottomOffset;

            // みえないよー
            ShowInit();
        }

        /// <summary>
        /// 開始処理
        /// </summary>
        public override void Start()
        {
            // 初期化終わったよー
            InitializeEnd();
        }

        /// <summary>
        /// 更新処理
        /// </summary>
        public override void Update()
        {
            // 初期化終わってなかったら飛ばす
            if (IsInitialize == false)
            {
                return;
            }

            // アニメーション中は飛ばす
            if (IsPlaying == true)
            {
                return;
            }

            // 削除された時があるから、null かどうかを判定
            if (m_ItemList != null)
            {
                // クリックされたかどうか
                for (int i = 0; i < m_ItemList.Count; i++)
                {
                    // m_ItemList holds boxed structs, so each one is cast back and read as a copy.
                    cBodyItem item = (cBodyItem)m_ItemList[i];
                    // ボタンが押されたか
                    if (item.Button != null)
                    {
                        // Items with no button, such as the title image and text, are skipped.
                        if (item.Button.State == eBtnState.Release)
                        {
                            // Only the first released button is recorded. An earlier press that
                            // has not yet been consumed is overwritten.
                            m_ItemPress = i;
                            break;
                        }
                    }
                }
            }

            // 閉じるボタン
            m_CloseButtonPress = (m_CloseButton.State == eBtnState.Release);
        }

        /// <summary>
        /// アイテム破棄
        /// </summary>
        private void DestroyItem()
        {
            // 削除
            if (m_ItemList != null)
            {
                // 破棄
                for (int i = 0; i < m_ItemList.Count; i++)
                {
                    // Also runs from OnDestroy after Close, which is why a null list is tolerated.
                    cBodyItem item = (cBodyItem)m_ItemList[i];
                    if (item.Object != null)
                    {
                        // 破棄
                        UnityEngine.Object.Destroy(item.Object);
                        item.Object = null;
                    }
                }

                // リストもバイバイ
                m_ItemList = null;
            }
        }

        /// <summary>
        /// このコントローラー吹っ飛んだとき
        /// </summary>
        public override void OnDestroy()
        {
            // アイテム破棄
            DestroyItem();

            // インフォメーションの状態をセーブ
            m_Infomation.Save();
        }

        /// <summary>
        /// 閉じるボタンの表示OnOff
        /// </summary>
        /// <param name="flag">OnOff</param>
        public void ShowCloseButton(bool flag)
        {
            CSTransform.SetSafeActive(m_CloseObject, flag);
        }

        /// <summary>
        /// 外部リンクを持っているかどうか
        /// </summary>
        /// <returns><c>true</c>, if external link was hased, <c>false</c> otherwise.</returns>
        /// <param name="text">テキスト</param>
        private bool hasExternalLink(string text)
        {
            // Any string that starts with "http" counts, including https. Callers check for null
            // before calling.
            return text.StartsWith("http");
        }

        /// <summary>
        /// ブラウザを開く
        /// </summary>
        /// <param name="url">ブラウザリンク</param>
        private void refer(string url)
        {
            // Empty results come from taps on a text label that are not on a link.
            if (string.IsNullOrEmpty(url) == false)
            {
                Application.OpenURL(url);
            }
        }
    }
}
