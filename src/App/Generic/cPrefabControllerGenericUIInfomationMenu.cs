/*
 * Wraps a prefab with a menu button and a back control as a controller. Each Update after
 * initialization, while no animation is playing, it turns the buttons' released state into
 * MenuPress and BackPress flags for the owning scene to poll. During an animation the flags keep
 * their values from the last frame they were computed.
 */
namespace Samurai.App.Generic
{
    using Samurai.UI;

    /// <summary>
    /// ユニティちゃん版バンナーメニューボタン
    /// </summary>
    public class cPrefabControllerGenericUIInfomationMenu : aPrefabController
    {
        /// <summary>
        /// メニュボタン
        /// </summary>
        private cMbUIControlButton m_MenuButton;

        /// <summary>
        /// 戻るボタン
        /// </summary>
        private cMbUIControlButton m_BackButton;

        /// <summary>
        /// 後ろのフィルタ
        /// ほんとはBackButtonだけでいいんだけど・・・
        /// </summary>
        private cMbUIControlButton m_BackFilter;

        /// <summary>
        /// メニューボタンが押されたか
        /// </summary>
        private bool m_MenuPress;

        /// <summary>
        /// 戻るボタンが押されたか
        /// </summary>
        private bool m_BackPress;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="parentScene">親シーン</param>
        public cPrefabControllerGenericUIInfomationMenu(aSceneController parentScene)
            : base(parentScene)
        {
        }

        /// <summary>
        /// メニューボタンが押されたか
        /// </summary>
        public bool MenuPress
        {
            get { return m_MenuPress; }
        }

        /// <summary>
        /// 戻るボタンが押されたか
        /// </summary>
        public bool BackPress
        {
            get { return m_BackPress; }
        }

        /// <summary>
        /// 初期化時のコールバック
        /// </summary>
        public override void Awake()
        {
            cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();

            // ボタンの取得
            this.m_MenuButton = indexer.getGameObject("MenuButton").GetComponent<cMbUIControlButton>();
            this.m_BackButton = indexer.getGameObject("BackButton").GetComponent<cMbUIControlButton>();
            // The back filter is also fetched as a button, so a tap on it can count as going back.
            this.m_BackFilter = indexer.getGameObject("BackFilter").GetComponent<cMbUIControlButton>();

            // みえないよー
            ShowInit();
        }


        /// <summary>
        /// 開始処理
        /// </summary>
        public override void Start()
        {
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

            // ボタンチェック
            m_MenuPress = (m_MenuButton.State == eBtnState.Release);
            // Going back is reported when the back button or the back filter is released, or when
            // the inherited BackButton flag is set. Any one of the three is enough.
            m_BackPress = (m_BackButton.State == eBtnState.Release) || (m_BackFilter.State == eBtnState.Release) || (BackButton == true);
        }

    }
}
