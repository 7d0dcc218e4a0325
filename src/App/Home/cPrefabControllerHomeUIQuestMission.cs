/*
 * Shows a quest's clear reward and up to three mission rewards for the selected difficulty. create
 * builds four item thumbs: the first three are rooted at the mission icons and the fourth at the
 * clear-reward icon. change hides the panel and releases the old thumb atlases, then fills every
 * row from the field data. It then loads the new atlases together and shows the panel. execute
 * shows the panel until Update reports a Back release, then hides it and releases the atlases
 * again.
 */
namespace Samurai.App.Home
{
    using Samurai.App.Common;
    using Samurai.App.Field;
    using Samurai.UI;
    using System;
    using System.Collections;
    using UnityEngine;

    public class cPrefabControllerHomeUIQuestMission : aPrefabController
    {
        /// <summary>
        /// This scale is passed to createArray for all four thumbs.
        /// </summary>
        private const float THUMB_SCALE = 0.75f;
        private cFieldData m_FieldData;
        /// <summary>
        /// sInfo is a struct, so rows are written through m_Cleared and through array elements of
        /// m_Mission in place. Copying a row into a local and writing to the copy would leave the
        /// stored row unchanged.
        /// </summary>
        private sInfo m_Cleared;
        private sInfo[] m_Mission;
        private cMbUIControlButton m_Button;
        private bool m_ButtonPress;
        private UIGrid m_Grid;
        private cMbHomeUIQuestSelectEnemyInfo m_mbEnemyInfo;
        private cPrefabControllerCommonItemThumb[] m_Thumb;
        private int MissionMax = 3;
        /// <summary>
        /// ThumbMax is MissionMax + 1. The extra thumb at index MissionMax belongs to the
        /// clear-reward row.
        /// </summary>
        private int ThumbMax = 4;

        public cPrefabControllerHomeUIQuestMission(aSceneController parentScene) : base(parentScene)
        {
            this.m_Mission = new sInfo[this.MissionMax];
            this.m_Thumb = new cPrefabControllerCommonItemThumb[this.ThumbMax];
        }

        public IEnumerator change(cFieldData data)
        {
            this.Hide(0f);
            // Atlases from the previous quest are released before the thumbs are given new items,
            // and the hide animation is waited for.
            yield return cGameManager.StartCoroutine(this.releaseThumbAtlas());
            while (base.IsPlaying)
            {
                yield return null;
            }
            this.m_FieldData = data;
            cQuestInfomation info = GameManager.ParamManager.QuestTable.get(data.ID);
            cQuestData.sDifficultyParam param = this.m_FieldData.QuestData.getDifficultyParam((int) this.m_FieldData.Difficulty);
            ArrayList corList = new ArrayList();
            // A null trophy hides the whole clear-reward block.
            if (param.Trophy != null)
            {
                cItem tro = param.Trophy;
                this.m_Cleared.Thumb.setItem(tro, eItemThumbType.Simple);
                this.m_Cleared.ItemData = tro.ItemData;
                // The atlas load is only queued here; all queued loads run together in the Run
                // loop below.
                cCoroutine.Pool(this.m_Cleared.Thumb.loadAtlas(), corList, false);
                this.m_Cleared.Thumb.setButtonMode(eBtnInputMode.NoInput);
                // Mark rewards use a fixed text and the mark's name. Other items pick the text by
                // Ratio: below 100 (for example 50) gives QuestClearRewardText, and 100 or more
                // gives QuestClearRewardText2.
                if (tro.Category == eItemCategory.Mark)
                {
                    this.m_Cleared.Text.text = Text.Get("QuestClearRewardMarkText");
                    this.m_Cleared.Name.text = tro.MarkItem.Name;
                }
                else
                {
                    if (param.Ratio < 100)
                    {
                        this.m_Cleared.Text.text = Text.Get("QuestClearRewardText");
                    }
                    else
                    {
                        this.m_Cleared.Text.text = Text.Get("QuestClearRewardText2");
                    }
                    this.m_Cleared.Name.text = Utility.getItemNameWithCounterSuffix(tro.Category, tro.Name, tro.ID, tro.Count);
                }
                CSTransform.SetSafeActive(this.m_Cleared.Base, true);
            }
            else
            {
                CSTransform.SetSafeActive(this.m_Cleared.Base, false);
            }
            this.m_mbEnemyInfo.SetFieldData(this.m_FieldData);
            for (int i = 0; i < this.MissionMax; i++)
            {
                // A mission index with no reward for this difficulty hides its row.
                cItem mis_item = this.m_FieldData.QuestData.getMissionReward((int) this.m_FieldData.Difficulty, i);
                if (mis_item != null)
                {
                    this.m_Mission[i].Thumb.setItem(mis_item, eItemThumbType.Simple);
                    this.m_Mission[i].ItemData = mis_item.ItemData;
                    cCoroutine.Pool(this.m_Mission[i].Thumb.loadAtlas(), corList, false);
                    this.m_Mission[i].Thumb.setButtonMode(eBtnInputMode.NoInput);
                    this.m_Mission[i].Name.text = Utility.getItemNameWithCounterSuffix(mis_item.Category, mis_item.Name, mis_item.ID, mis_item.Count);
                    // The mission text and the completed or not-completed sprite both depend on
                    // checkMissionClear for the same difficulty and index.
                    this.m_Mission[i].Text.text = this.m_FieldData.QuestData.getMissionText((int) this.m_FieldData.Difficulty, i, info.checkMissionClear(this.m_FieldData.Difficulty, i));
                    this.m_Mission[i].Finish.spriteName = !info.checkMissionClear(this.m_FieldData.Difficulty, i) ? "st_mnp_notcomp" : "st_mnp_attain";
                    CSTransform.SetSafeActive(this.m_Mission[i].Base, true);
                }
                else
                {
                    CSTransform.SetSafeActive(this.m_Mission[i].Base, false);
                }
            }
            // The loop repeats once per frame until Run reports that no pooled load is left.
            while (cCoroutine.Run(corList, 50))
            {
                yield return null;
            }
            // The panel is shown only after every pooled atlas load has finished; the star
            // positions and the grid layout are updated after that.
            this.Show(0f);
            this.RepositionStar();
            this.m_Grid.Reposition();
        }

        public IEnumerator create()
        {
            // createArray fills all four m_Thumb slots before the panel prefab is loaded.
            yield return cGameManager.StartCoroutine(cPrefabControllerCommonItemThumb.createArray(base.ParentScene, this.m_Thumb, eLayer.UI, THUMB_SCALE, 0, true));
            cResourceManager resourceManager = base.ParentScene.ResourceManager;
            cAssetBundle ab = resourceManager.Load("UI/Home/UIQuestMission", false);
            while (ab.IsLoading)
            {
                yield return null;
            }
            resourceManager.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over, string.Empty);
            ab.Unload(false);
            for (int i = 0; i < this.MissionMax; i++)
            {
                // Each thumb becomes a child controller, is rooted under its icon and is centred
                // on it by the zero local position.
                this.AddChildPrefabController(this.m_Thumb[i]);
                this.m_Thumb[i].setRootObject(this.m_Mission[i].Icon, false);
                this.m_Thumb[i].Object.transform.localPosition = Vector3.zero;
                this.m_Mission[i].Thumb = this.m_Thumb[i];
            }
            this.AddChildPrefabController(this.m_Thumb[this.MissionMax]);
            this.m_Thumb[this.MissionMax].setRootObject(this.m_Cleared.Icon, false);
            this.m_Thumb[this.MissionMax].Object.transform.localPosition = Vector3.zero;
            this.m_Cleared.Thumb = this.m_Thumb[this.MissionMax];
        }

        public IEnumerator execute()
        {
            // The button flag is checked only after at least one yield, and a release ends the
            // loop.
            this.Show(0f);
            while (true)
            {
                yield return null;
                if (this.m_ButtonPress)
                {
                    break;
                }
            }
            this.Hide(0f);
            yield return cGameManager.StartCoroutine(this.releaseThumbAtlas());
            while (base.IsPlaying)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Only thumbs whose checkState is true get a release queued; the queued releases then run
        /// together until none is left.
        /// </summary>
        private IEnumerator releaseThumbAtlas()
        {
            ArrayList corList = new ArrayList();
            for (int i = 0; i < this.ThumbMax; i++)
            {
                if (this.m_Thumb[i].checkState())
                {
                    cCoroutine.Pool(this.m_Thumb[i].releaseAtlas(), corList, false);
                }
            }
            while (cCoroutine.Run(corList, 50))
            {
                yield return null;
            }
        }

        /// <summary>
        /// Only the three mission thumbs are repositioned; the clear-reward thumb is skipped.
        /// </summary>
        private void RepositionStar()
        {
            for (int i = 0; i < this.MissionMax; i++)
            {
                this.m_Thumb[i].RepositionStar();
            }
        }

        public override void Awake()
        {
            cMbUIControlIndexer indexer = base.Object.GetComponent<cMbUIControlIndexer>();
            this.m_Grid = indexer.getGameObject("Grid").GetComponent<UIGrid>();
            this.m_mbEnemyInfo = indexer.getComponent<cMbHomeUIQuestSelectEnemyInfo>("mbEnemyInfo");
            // Suffix 0 names the clear-reward objects, and suffixes 1 to 3 name the missions; for
            // example, i = 0 looks up Icon1, Name1, Text1, Comp1 and Item1.
            this.m_Cleared.Icon = indexer.getGameObject("Icon0");
            this.m_Cleared.Name = indexer.getGameObject("Name0").GetComponent<UILabel>();
            this.m_Cleared.Text = indexer.getGameObject("Text0").GetComponent<UILabel>();
            this.m_Cleared.Base = indexer.getGameObject("Item0");
            for (int i = 0; i < this.MissionMax; i++)
            {
                int j = i + 1;
                this.m_Mission[i].Icon = indexer.getGameObject("Icon" + j);
                this.m_Mission[i].Name = indexer.getGameObject("Name" + j).GetComponent<UILabel>();
                this.m_Mission[i].Text = indexer.getGameObject("Text" + j).GetComponent<UILabel>();
                this.m_Mission[i].Finish = indexer.getGameObject("Comp" + j).GetComponent<UISprite>();
                this.m_Mission[i].Base = indexer.getGameObject("Item" + j);
            }
            this.m_Button = indexer.getGameObject("Back").GetComponent<cMbUIControlButton>();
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
                // The flag is recomputed every frame and is true only while the state is Release.
                // It keeps its last value while the panel is playing.
                this.m_ButtonPress = this.m_Button.State == eBtnState.Release;
            }
        }

        public bool Press
        {
            get
            {
                return this.m_ButtonPress;
            }
        }

        /// <summary>
        /// sInfo holds one reward row: the objects found in Awake plus the thumb and item data
        /// assigned later.
        /// </summary>
        private struct sInfo
        {
            public iItemData ItemData;
            public GameObject Base;
            public GameObject Icon;
            public UILabel Name;
            public UILabel Text;
            public UISprite Finish;
            public cPrefabControllerCommonItemThumb Thumb;
        }
    }
}
