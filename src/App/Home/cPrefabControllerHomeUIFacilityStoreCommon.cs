/*
 * Shows the store header with the player's money, gems and store level, and turns the back, menu
 * and town buttons into press flags. Awake resolves the buttons and the store data, fills the
 * labels once through UpdateShow, and then calls ShowInit. UpdateShow can be called again to
 * refresh the labels. Update recomputes the flags each frame once the controller is initialized
 * and not playing.
 */
using Samurai.UI;
using System.Collections;

namespace Samurai.App.Home
{
    public class cPrefabControllerHomeUIFacilityStoreCommon : aPrefabController
    {
        private cMbUIControlIndexer m_Indexer = null;

        private cMbUIControlButton m_BackButton = null;
        private bool m_PressBack = false;
        private cMbUIControlButton m_MenuButton = null;
        private bool m_PressMenu = false;
        private cMbUIControlButton m_TownButton = null;
        private bool m_PressTown = false;

        private cFacilityMarket m_Store = null;

        /// <summary>
        /// Also true when BackButton is, so either source counts as a back press.
        /// </summary>
        public bool PressBack { get { return m_PressBack || BackButton; } }
        public bool PressMenu { get { return m_PressMenu; } }
        public bool PressTown { get { return m_PressTown; } }

        public cPrefabControllerHomeUIFacilityStoreCommon(aSceneController parentScene) : base(parentScene) { }

        /// <summary>
        /// 非同期リソースの生成を開始する
        /// </summary>
        /// <returns></returns>
        public IEnumerator Create()
        {
            cResourceManager rm = this.ParentScene.ResourceManager;
            cAssetBundle ab = rm.Load(@"UI/Home/UIFacilityStoreCommon", false);
            while (ab.IsLoading)
            {
                yield return null;
            }
            rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI, string.Empty);
            ab.Unload(false);
        }

        /// <summary>
        /// 更新
        /// </summary>
        public void UpdateShow() 
        {
            // Each label is looked up by its path under the indexer and filled from the current
            // player or store values.
            this.m_Indexer.searchIndexAndSetupComponent<UILabel>("Money/num", (text) =>
            {
                text.text = GameManager.ParamManager.Player.Money.ToString();
            });

            this.m_Indexer.searchIndexAndSetupComponent<UILabel>("Gem", (text) =>
            {
                text.text = GameManager.ParamManager.Player.Gem.ToString();
            });

            this.m_Indexer.searchIndexAndSetupComponent<UILabel>("StoreLv", (text) =>
            {
                // Levels below 20 show the number and 20 or above show the localized max text. For
                // example, level 19 shows "19" and level 20 shows the max text.
                text.text = (this.m_Store.Level < 20) ? this.m_Store.Level.ToString() : Text.Get("CommonTextAnimMAX");
            });
        }

        public override void Awake()
        {
            this.m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
            this.m_BackButton = m_Indexer.getUIController<cMbUIControlButton>("BackButton");
            this.m_MenuButton = m_Indexer.getUIController<cMbUIControlButton>("MenuButton");
            this.m_TownButton = m_Indexer.getUIController<cMbUIControlButton>("TownButton");

            // Must be set before UpdateShow, because the level label reads it.
            this.m_Store = GameManager.ParamManager.Store;

            this.UpdateShow();

            this.ShowInit();
        }

        public override void Start()
        {
            this.InitializeEnd();
        }

        public override void Update()
        {
            if (!this.IsInitialize) return;
            if (this.IsPlaying) return;

            // Each flag is true only in frames where its button reports Release. While the
            // controller is playing, the flags keep their last values.
            this.m_PressBack = (this.m_BackButton.State == eBtnState.Release);
            this.m_PressMenu = (this.m_MenuButton.State == eBtnState.Release);
            this.m_PressTown = (this.m_TownButton.State == eBtnState.Release);
        }
    }
}
