/*
 * A yes/no confirmation dialog for selling a samurai. Create loads the prefab, and Awake finds the
 * two buttons through the indexer. The caller fills the sale amount and message with SetInit and
 * then polls PressYes and PressNo, which Update rewrites from button releases on each frame once
 * initialization is done and no animation is playing.
 */
using Samurai.App.Common;
using Samurai.UI;
using System.Collections;

namespace Samurai.App.Home
{
    /// <summary>
    /// 武将売却確認.
    /// </summary>
    public class cPrefabControllerHomeUISamuraiSellDialog : aPrefabController
    {
        /// <summary>
        /// インデクサー.
        /// </summary>
        cMbUIControlIndexer m_Indexer;

        /// <summary>
        /// はいボタン.
        /// </summary>
        cMbUIControlButton m_YesButton;
        /// <summary>
        /// はいボタン押下.
        /// </summary>
        bool m_PressYes;

        /// <summary>
        /// いいえボタン.
        /// </summary>
        cMbUIControlButton m_NoButton;
        /// <summary>
        /// いいえボタン押下.
        /// </summary>
        bool m_PressNo;

        public cPrefabControllerHomeUISamuraiSellDialog(aSceneController parentScene)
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
            cAssetBundle ab = rm.Load("UI/Home/UIUnitSamuraiSellDialog");
            while (ab.IsLoading) yield return null;
            // Instantiating the prefab triggers Awake, which needs the indexer on the created
            // object.
            rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over);
            ab.Unload();

            // This extra frame lets Awake and Start run before the caller continues.
            yield return null;
        }

        /// <summary>
        /// コールバック登録.
        /// </summary>
        public override void Awake()
        {
            m_Indexer = Object.GetComponent<cMbUIControlIndexer>();

            m_YesButton = m_Indexer.getComponent<cMbUIControlButton>("YesButton");

            m_NoButton = m_Indexer.getComponent<cMbUIControlButton>("NoButton");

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
            // While an animation plays the flags are not reset, so a press recorded on the last
            // processed frame is still reported.
            if (IsPlaying) return;

            // YESボタン.
            m_PressYes = false;
            // A press counts only on the release frame.
            if (m_YesButton.State == eBtnState.Release)
            {
                m_PressYes = true;
            }

            // NOボタン.
            m_PressNo = false;
            if (m_NoButton.State == eBtnState.Release)
            {
                m_PressNo = true;
            }

        }

        /// <summary>
        /// 初期化.
        /// </summary>
        public void SetInit(bool rare, int getMoney)
        {
            // SetInit must come after Awake, because it looks up the labels through the indexer
            // stored there.
            cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "GetMoney", delegate(UILabel text)
            {
                text.text = getMoney.ToString();
            });

            // 希少表記
            cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "Confirm", delegate(UILabel text)
            {
                // The rare flag picks between two localized confirmation texts; Format is given no
                // arguments and only passes the text through.
                if (rare)
                {
                    text.text = string.Format(Text.Get("HomeSamuraiSellConfirmMesRare"));
                }
                else
                {
                    text.text = string.Format(Text.Get("HomeSamuraiSellConfirmMes"));
                }
            });

        }

        /// <summary>
        /// いいえボタン押下.
        /// </summary>
        public bool PressNo
        {
            // The base class's BackButton also counts as No, so a back action cancels the sale.
            get { return m_PressNo || BackButton; }
        }

        /// <summary>
        /// はいボタン押下.
        /// </summary>
        public bool PressYes
        {
            get { return m_PressYes; }
        }
    }
}
