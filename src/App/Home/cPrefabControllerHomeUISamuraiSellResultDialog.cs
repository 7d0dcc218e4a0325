/*
 * Shows the result after a samurai is sold: the player's current money and a message containing
 * the amount gained. Create loads and instantiates the prefab on the UI layer. Awake finds the OK
 * button through the indexer. The caller then calls SetResult and polls PressOK, which Update
 * rewrites from the button's release state on each frame once initialization is done and no
 * animation is playing.
 */
using System.Collections;
using Samurai.App.Common;
using Samurai.UI;

namespace Samurai.App.Home
{
    /// <summary>
    /// 武将売却結果.
    /// </summary>
    public class cPrefabControllerHomeUISamuraiSellResultDialog : aPrefabController
    {
        /// <summary>
        /// インデクサー.
        /// </summary>
        cMbUIControlIndexer m_Indexer;

        /// <summary>
        /// OKボタン.
        /// </summary>
        cMbUIControlButton m_OKButton;
        /// <summary>
        /// OKボタン押下.
        /// </summary>
        bool m_PressOK;

        public cPrefabControllerHomeUISamuraiSellResultDialog(aSceneController parentScene)
            : base(parentScene)
        {
        }

        /// <summary>
        /// 作成.
        /// </summary>
        public IEnumerator Create()
        {
            // プレハブ生成.
            cResourceManager rm = ParentScene.ResourceManager;
            cAssetBundle ab = rm.Load("UI/Home/UIWeaponListSellResultDialog");
            while (ab.IsLoading) yield return null;
            // Instantiating the prefab runs Awake, which stores the indexer that SetResult depends
            // on.
            rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI);
            ab.Unload();
        }

        /// <summary>
        /// コールバック登録.
        /// </summary>
        public override void Awake()
        {
            m_Indexer = Object.GetComponent<cMbUIControlIndexer>();

            m_OKButton = m_Indexer.getComponent<cMbUIControlButton>("OKButton");

            ShowInit();
        }

        /// <summary>
        /// 開始処理.
        /// </summary>
        public override void Start()
        {
            InitializeEnd();
        }

        /// <summary>
        /// 更新.
        /// </summary>
        public override void Update()
        {
            if (!IsInitialize) return;
            // While an animation plays m_PressOK is left unchanged, so it keeps the value from the
            // last processed frame.
            if (IsPlaying) return;

            // OKボタン.
            m_PressOK = false;
            if (m_OKButton.State == eBtnState.Release)
            {
                m_PressOK = true;
            }


        }

        /// <summary>
        /// OKボタン押下.
        /// </summary>
        public bool PressOK
        {
            get { return m_PressOK; }
        }

        /// <summary>
        /// 売却結果の表示.
        /// </summary>
        /// <param name="getMoney">獲得金額.</param>
        public void SetResult(int getMoney)
        {
            // プレイヤー情報を取得
            var Player = cGameManager.GetInstance().ParamManager.Player;

            // The money label reads the player's balance when SetResult is called, so it should
            // follow the sale having been applied.
            cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "Money", delegate(UILabel text)
            {
                text.text = Player.Money.ToString();
            });

            cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "Result", delegate(UILabel text)
            {
                // The localized result text is formatted with the amount gained as its first
                // argument.
                text.text = string.Format(Text.Get("HomeSamuraiSellResultMes"), getMoney);
            });
        }
    }
}
