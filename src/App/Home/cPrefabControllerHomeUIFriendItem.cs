/*
 * Controls one row of a friend list: a single button whose press is reported through Press, plus
 * name, date, friend badge and figure sprite. Entry places the row into a scroll view's grid, Set
 * fills the labels from a cFriend, and SetFigure fills the figure from a samurai's thumbnail
 * atlas. Unlike the training controllers, Press is true only between an Update that sees Release
 * and the next active Update.
 */
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
    /// <summary>
    /// UIプレハブコントローラ.
    /// </summary>
    public class cPrefabControllerHomeUIFriendItem : aPrefabController
    {
        // Control.
        private cMbUIControlButton m_controlButton = null;
        private bool m_Press = false;

        public cPrefabControllerHomeUIFriendItem(aSceneController parentScene) : base(parentScene)
        {
        }

        /// <summary>
        /// ボタン入力チェック.
        /// </summary>
        public bool Press { get{ return m_Press; } }

        #region Interface

        public override void Awake()
        {
            m_controlButton = CSTransform.GetSafeComponent<cMbUIControlButton>(Object);

            ShowInit();
        }
       
        // Use this for initialization
        public override void Start()
        {
            InitializeEnd();
        }

        // Update is called once per frame
        public override void Update()
        {
            if (!IsInitialize) return;
            if (IsPlaying) return;

            // Cleared at the start of each active Update, so a press lasts one update. While not
            // initialized or while playing, the last value is kept.
            m_Press = false;
            if (m_controlButton.State == eBtnState.Release)
            {
                m_Press = true;
            }
        }
        #endregion

        #region Method

        /// <summary>
        /// スクロールビューに追加.
        /// </summary>
        public void Entry(UIScrollView view,UIGrid grid)
        {
            // The position is zeroed before the grid takes the transform as a child. The drag
            // component is then pointed at the view so that dragging the row scrolls the list.
            Object.transform.localPosition = Vector3.zero;
            grid.AddChild(Object.transform);
            //ドラッグスクロールビュー設定.
            Object.GetComponent<UIDragScrollView>().scrollView = view;
        }

        /// <summary>
        /// スイッチ切り替え.
        /// </summary>
        public void Switch(bool flag)
        {
            Object.GetComponent<UIButton>().isEnabled = flag;
        }

        /// <summary>
        /// 初期化.
        /// </summary>
        public void Set(cFriend info)
        {
            //名前.
            SearchUILabelAndSetText("Name", info.Name);

            //日付.
            SearchUILabelAndSetText("Date", Text.Get("CommonUnknown"));
            // The date label always shows the unknown text, and the badge is shown only when the
            // player's friend list contains this ID.
            GameObject badge = SearchObjectFromName("Badge");
            bool isFriend = GameManager.ParamManager.Player.FriendList.checkFriend(info.ID);
            CSTransform.SetSafeActive(badge, isFriend);
        }

        /// <summary>
        /// フィギュア設定.
        /// </summary>
        public void SetFigure(cSamurai samurai)
        {
            GameObject figure = SearchObjectFromName("Figure");
            UISprite spr = CSTransform.GetSafeComponent<UISprite>(figure);
            // The sprite is resized to the atlas's thumbnail size. A null samurai clears the atlas
            // without changing the size.
            if (samurai != null)
            {
                Vector2 size = samurai.getThumbAtlasSize("thumbnail");
                spr.atlas = samurai.getThumbAtlas();
                spr.width = (int)size.x;
                spr.height = (int)size.y;
            }
            else {
                spr.atlas = null;
            }
        }
        #endregion
    }
}
