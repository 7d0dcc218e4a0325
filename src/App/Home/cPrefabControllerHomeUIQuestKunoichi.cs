/*
 * Shows a kunoichi's life display on the quest screen. create instantiates the prefab on the given
 * layer, and Awake finds the life component. setKunoichi binds one kunoichi to both the display
 * and this controller. Update then calls cure on it every frame while the controller is
 * initialised and not playing.
 */
namespace Samurai.App.Home
{
    using Samurai.App.Common;
    using Samurai.App.UICommon;
    using Samurai.UI;
    using System;
    using System.Collections;

    public class cPrefabControllerHomeUIQuestKunoichi : aPrefabController
    {
        private cMbUICommonKunoichiLife m_MbKunoichiLife;
        private cKunoichi m_Kunoichi;

        public cPrefabControllerHomeUIQuestKunoichi(aSceneController parentScene) : base(parentScene)
        {
        }

        /// <summary>
        /// The layer defaults to UI_Over, but callers can place the panel on another layer.
        /// </summary>
        public IEnumerator create(eLayer layer = eLayer.UI_Over)
        {
            cResourceManager resourceManager = base.ParentScene.ResourceManager;
            cAssetBundle ab = resourceManager.Load("UI/Home/UIQuestKunoichi", false);
            while (ab.IsLoading)
            {
                yield return null;
            }
            resourceManager.InstantiatePrefabUI(ab.Object, this, layer, string.Empty);
            ab.Unload(false);
        }

        public override void Awake()
        {
            // The MbKunoichiLife component must be found here, because setKunoichi writes to it.
            this.m_MbKunoichiLife = base.Object.GetComponent<cMbUIControlIndexer>().getComponent<cMbUICommonKunoichiLife>("MbKunoichiLife");
            base.ShowInit();
        }

        public override void Start()
        {
            base.InitializeEnd();
        }

        public override void Update()
        {
            if (this.IsInitialize && !base.IsPlaying)
            {
                // This is null until setKunoichi runs, and no cure is applied before that.
                if (this.m_Kunoichi != null)
                {
                    this.m_Kunoichi.cure();
                }
            }
        }

        public void setKunoichi(cKunoichi kuno)
        {
            // Both references are set to the same object, so the display and the per-frame cure
            // act on one kunoichi.
            this.m_MbKunoichiLife.Kunoichi = kuno;
            this.m_Kunoichi = kuno;
        }
    }
}
