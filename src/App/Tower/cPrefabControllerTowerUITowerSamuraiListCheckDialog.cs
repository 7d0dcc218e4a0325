/*
 * Asks the player to confirm a tower selection. Create loads the dialog prefab on the UI_Over
 * layer, builds one thumbnail per selected samurai in a grid and writes the count and limit into
 * the label. Execute then shows the dialog and waits for Yes, or for No or the back button. It
 * hides the dialog and waits for atlas loading to finish. The caller reads IsYes afterwards and
 * destroys the dialog.
 */
namespace Samurai.App.Tower {
    using Samurai.App.Common;
    using Samurai.App.UICommon;
    using Samurai.UI;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class cPrefabControllerTowerUITowerSamuraiListCheckDialog : aPrefabController
    {
        private cThumbAtlasManager m_ThumbManager;
        private bool m_IsYes;
        private bool m_IsNo;
        private cMbUIControlButton m_Yes;
        private cMbUIControlButton m_No;
        private UILabel m_Label;
        private UIGrid m_Grid;
        private UIScrollView m_ScrollView;
        private BoxCollider m_ThumbDrag;
        private cPrefabControllerCommonSamuraiThumb[] m_Thumb;

        public cPrefabControllerTowerUITowerSamuraiListCheckDialog(aSceneController parentScene) : base(parentScene)
        {
        }

        public override void Awake()
        {
            cMbUIControlIndexer indexer = base.Object.GetComponent<cMbUIControlIndexer>();
            this.m_Yes = indexer.getComponent<cMbUIControlButton>("Yes");
            this.m_No = indexer.getComponent<cMbUIControlButton>("No");
            this.m_Label = indexer.getComponent<UILabel>("Label");
            this.m_Grid = indexer.getComponent<UIGrid>("Grid");
            this.m_ScrollView = indexer.getComponent<UIScrollView>("ScrollView");
            this.m_ThumbDrag = indexer.getGameObject("Collider").GetComponent<BoxCollider>();
            base.ShowInit();
        }

        public IEnumerator Create(cSamurai[] selectSamurai, int selectCount, int limit)
        {
            cResourceManager rm = base.ParentScene.ResourceManager;
            cAssetBundle ab = rm.Load("UI/Tower/UITowerSamuraiListCheckDialog", false);
            while (ab.IsLoading)
            {
                yield return null;
            }
            rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over, string.Empty);
            ab.Unload(false);
            // One thumb per selected samurai; only the first selectCount entries of selectSamurai
            // are read.
            this.m_Thumb = new cPrefabControllerCommonSamuraiThumb[selectCount];
            yield return cPrefabControllerCommonSamuraiThumb.createArray(base.ParentScene, this.m_Thumb, eLayer.UI_Over, 0.8f, true);
            for (int i = 0; i < selectCount; i++)
            {
                cPrefabControllerCommonSamuraiThumb thumb = this.m_Thumb[i];
                thumb.setSamurai(selectSamurai[i], eSamuraiThumbType.Normal);
                // Preview thumbs get the NoInput2 mode, so the only inputs the dialog acts on are
                // Yes and No.
                thumb.setButtonMode(eBtnInputMode.NoInput2);
                cListPanelUtility.Initialize(this.m_ScrollView.gameObject, thumb.Object);
                base.AddChildPrefabController(thumb);
                // Parented under the grid so that Reposition lays them out in order.
                thumb.Object.transform.parent = this.m_Grid.transform;
            }
            this.m_ThumbManager = new cThumbAtlasManager();
            // The drag collider is handed to the atlas manager together with the thumbs.
            this.m_ThumbManager.add(this.m_Thumb, this.m_ThumbDrag);
            this.m_Grid.Reposition();
            // The localized format receives the count and the limit, for example 12 and 50.
            this.m_Label.text = string.Format(Text.Get("TowerListUpCheckDialog"), selectCount, limit);
        }

        public IEnumerator Execute()
        {
            // Waits for Start to mark the controller initialized before showing it.
            while (!base.IsInitialize)
            {
                yield return null;
            }
            base.Show(0f);
            SoundManager.PlaySE("se009", false, string.Empty, string.Empty);
            this.m_Thumb.ForEach<cPrefabControllerCommonSamuraiThumb>(x => x.Show(0f));
            cGameManager.StartCoroutine(this.m_ThumbManager.execute());
            this.m_ScrollView.ResetPosition();
            while (true)
            {
                if (this.m_IsYes)
                {
                    this.IsYes = true;
                    break;
                }
                if (this.m_IsNo)
                {
                    this.IsYes = false;
                    break;
                }
                yield return null;
            }
            // Waits for the hide animation to finish before completing the atlas manager, so
            // Execute returns only when the dialog is fully closed.
            base.Hide(0f);
            while (base.IsPlaying)
            {
                yield return null;
            }
            yield return cGameManager.StartCoroutine(this.m_ThumbManager.finish());
        }

        public override void Start()
        {
            base.InitializeEnd();
        }

        /// <summary>
        /// The flags are recomputed every frame and are true only on a release frame, and the
        /// device back button counts as No.
        /// </summary>
        public override void Update()
        {
            if (this.IsInitialize && !this.IsPlaying)
            {
                this.m_IsYes = this.m_Yes.State == eBtnState.Release;
                this.m_IsNo = (this.m_No.State == eBtnState.Release) || base.BackButton;
            }
        }

        public bool IsYes { get; private set; }
    }
}
