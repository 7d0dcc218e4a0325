/*
 * Shows a dialog listing the quests where an item can be obtained, and reports which quest the
 * player picked. Create loads the dialog prefab and sets the title. It refreshes quest and
 * campaign data from the server, then builds one stage panel per drop entry inside the grid.
 * Execute shows the dialog and polls each frame until Update records a cancel or a panel press.
 * Along the way it watches the panels' AP campaigns and refreshes them when one ends. Create must
 * finish before Execute, since Execute, Update and the campaign check all read the panels Create
 * builds.
 */
namespace Samurai.App.Home
{
    using Samurai.App.Common;
    using Samurai.Network;
    using Samurai.UI;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    public class cPrefabControllerHomeUIPartsQuestListDialog : aPrefabController
    {
        private cMbUIControlButton m_CancelButton;
        private GameObject m_NoGetParts;
        private UIGrid m_Grid;
        private UILabel m_Title;
        /// <summary>
        /// Filled by Create in sorted drop order, then read by Execute, Update and
        /// updateCampaignIDList.
        /// </summary>
        private List<cPrefabControllerHomeUIFacilityPharmacyStagePanel> m_StagePanels = new List<cPrefabControllerHomeUIFacilityPharmacyStagePanel>();
        /// <summary>
        /// Rewritten every frame by Update while the dialog is idle; Execute leaves its loop when
        /// this is true.
        /// </summary>
        private bool IsCancelButton;
        /// <summary>
        /// Distinct AP campaign IDs of all listed quests; while null, checkEndApCampaign reports
        /// false.
        /// </summary>
        private uint[] m_ApCampaignIDList;

        public cPrefabControllerHomeUIPartsQuestListDialog(aSceneController parentScene) : base(parentScene)
        {
        }

        /// <summary>
        /// Resets the selection first, so a QuestID of zero means nothing has been chosen yet.
        /// </summary>
        public IEnumerator Create(cItem item)
        {
            // Event quests are refreshed before the drop data for the item is read below.
            yield return this.ParamManager.GameServer.updateEventQuest();
            this.QuestID = 0;
            this.QuestStageID = 0;
            this.Difficulty = eQuestDifficulty.Normal;
            cResourceManager resourceManager = this.ParentScene.ResourceManager;
            cAssetBundle bundle = resourceManager.Load("UI/Home/UIPartsQuestListDialog", false);
            while (bundle.IsLoading)
            {
                yield return null;
            }
            resourceManager.InstantiatePrefabUI(bundle.Object, this, eLayer.UI_Over, string.Empty);
            bundle.Unload(false);
            yield return null;
            // Parts items share one fixed title; any other item shows its own name.
            if (item.Category == eItemCategory.Parts)
            {
                this.m_Title.text = Text.Get("HomePartsQuestDialogTitle");
            }
            else
            {
                this.m_Title.text = item.Name;
            }
            List<cQuestMaterialDrop.cQuestData> dataList = cGameManager.GetInstance().ParamManager.GetQuestMaterialDrop().GetData(item);
            bool hasData = (dataList != null) && (dataList.Count > 0);
            // The "no parts" object is shown only when the item has no drop entries.
            CSTransform.SetSafeActive(this.m_NoGetParts, !hasData);
            if (hasData)
            {
                // The panel prefab starts loading here so the server requests below overlap with
                // it; the wait for it comes after sorting.
                bundle = resourceManager.Load("UI/Home/UIUnitStagePanel", false);
                cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;
                if (this.GameManager.ParamManager.ManagementData.CheckUpdateCampaignInfomation(true))
                {
                    yield return server.getCampaignInfomation();
                }
                // Sync uses the unsorted IDs; order does not matter there because entries are
                // filtered and genres deduplicated.
                yield return this.syncEntryCount((from v in dataList select v.ID).ToArray<int>());
                dataList = cGameManager.GetInstance().ParamManager.GetQuestMaterialDrop().GetSortedList(dataList);
                while (bundle.IsLoading)
                {
                    yield return null;
                }
                foreach (cQuestMaterialDrop.cQuestData questData in dataList)
                {
                    cPrefabControllerHomeUIFacilityPharmacyStagePanel panel = new cPrefabControllerHomeUIFacilityPharmacyStagePanel(this.ParentScene);
                    resourceManager.InstantiatePrefabUI(bundle.Object, panel, eLayer.UI_Over, string.Empty);
                    panel.SetQuest(questData.ID, questData.Difficulty);
                    this.m_StagePanels.Add(panel);
                    this.m_Grid.AddChild(panel.Object.transform);
                    // Position and scale are reset after the panel is added to the grid, so the
                    // grid's Reposition in Execute lays it out.
                    panel.Object.transform.position = Vector3.zero;
                    panel.Object.transform.localScale = Vector3.one;
                }
                bundle.Unload(false);
            }
            // Runs even when no panels were built, which gives an empty campaign list rather than
            // null.
            this.updateCampaignIDList();
            yield return null;
        }

        public IEnumerator Execute()
        {
            this.Show(0f);
            foreach (cPrefabControllerHomeUIFacilityPharmacyStagePanel panel in this.m_StagePanels)
            {
                panel.Show(0f);
            }
            // The grid is repositioned only after every panel is shown.
            this.m_Grid.Reposition();
            while (this.IsPlaying)
            {
                yield return null;
            }
            SoundManager.PlaySE("se009", false, string.Empty, string.Empty);
            while (true)
            {
                // The campaign check comes before the cancel and selection checks. An ended
                // campaign is therefore announced and the panels reapplied before the dialog can
                // close.
                if (this.checkEndApCampaign())
                {
                    GenericUI.ShowOkDialog(Text.Get("QuestCampaignApIsGoneTitle3"), Text.Get("QuestCampaignApIsGoneMain3"));
                    // Waits until the player dismisses the OK dialog.
                    yield return new WaitWhile(() => GenericUI.IsShowDialog);
                    foreach (cPrefabControllerHomeUIFacilityPharmacyStagePanel panel in this.m_StagePanels)
                    {
                        panel.Apply();
                    }
                    // The campaign list is rebuilt from the reapplied panels' quests.
                    this.updateCampaignIDList();
                }
                else
                {
                    if (this.IsCancelButton)
                    {
                        break;
                    }
                    // A nonzero QuestID means Update saw a panel press.
                    if (this.QuestID != 0)
                    {
                        cSceneControllerHomeQuestSelect.InitializeStaticComponent();
                        if (cSceneControllerHomeUnitGrowthDetail.Prop != null)
                        {
                            cSceneControllerHomeUnitGrowthDetail.Prop.CapacityLimitDialogCaller = null;
                        }
                        break;
                    }
                }
                yield return null;
            }
            // Hides the dialog and waits for that animation to finish before the coroutine ends.
            this.Hide(0f);
            while (this.IsPlaying)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Controls are looked up by their indexer names, so the prefab must contain Cancel,
        /// NoGetParts, Grid and Title.
        /// </summary>
        public override void Awake()
        {
            cMbUIControlIndexer indexer = base.Object.GetComponent<cMbUIControlIndexer>();
            this.m_CancelButton = indexer.getComponent<cMbUIControlButton>("Cancel");
            this.m_NoGetParts = indexer.getGameObject("NoGetParts");
            this.m_Grid = indexer.getComponent<UIGrid>("Grid");
            this.m_Title = indexer.getComponent<UILabel>("Title");
            this.ShowInit();
        }

        private bool checkEndApCampaign()
        {
            return ((this.m_ApCampaignIDList != null) && ParamManager.ManagementData.checkEndCampaign(this.m_ApCampaignIDList));
        }

        /// <summary>
        /// Makes one play-count request covering only the quests that have an entry limit. It then
        /// syncs quest flags once per distinct genre. For example, IDs whose genres are X, X and Y
        /// lead to two syncQuestFlag calls.
        /// </summary>
        private IEnumerator syncEntryCount(int[] ids)
        {
            cQuestTable qt = cGameManager.GetInstance().ParamManager.QuestTable;
            cGameServer server = ParamManager.GameServer;
            int[] syncEntryTarget = (from v in ids
                where qt.get(v).checkEntryLimit()
                select v).ToArray<int>();
            // The play-count request is skipped when no quest has an entry limit.
            if (syncEntryTarget.Length > 0)
            {
                yield return server.getQuestPlayCount2(syncEntryTarget);
            }
            ArrayList syncQuestFlagTarget = new ArrayList();
            ids.ForEach<int>(delegate (int v) {
                cQuestInfomation information = qt.get(v);
                if (!syncQuestFlagTarget.Contains(information.Genre))
                {
                    syncQuestFlagTarget.Add(information.Genre);
                }
            });
            foreach (eQuestGenre genre in syncQuestFlagTarget)
            {
                yield return qt.syncQuestFlag(genre);
            }
        }

        public override void Start()
        {
            this.InitializeEnd();
        }

        /// <summary>
        /// Builds the union of the effective AP campaign IDs of each panel's stage quest and drops
        /// duplicates. For example, panels with {1,2} and {2,3} give {1,2,3}.
        /// </summary>
        private void updateCampaignIDList()
        {
            if (this.m_StagePanels == null)
            {
                this.m_ApCampaignIDList = null;
            }
            else
            {
                List<uint> list = new List<uint>();
                foreach (cPrefabControllerHomeUIFacilityPharmacyStagePanel panel in this.m_StagePanels)
                {
                    cQuestInfomation information = ParamManager.QuestTable.get(panel.questStageID);
                    foreach (uint campaignID in information.getEffectiveApCampaignID())
                    {
                        if (!list.Contains(campaignID))
                        {
                            list.Add(campaignID);
                        }
                    }
                }
                this.m_ApCampaignIDList = list.ToArray();
            }
        }

        /// <summary>
        /// Input is read only after initialization and while no show or hide animation is playing.
        /// </summary>
        public override void Update()
        {
            if (this.IsInitialize && !this.IsPlaying)
            {
                // Cancel is either the button reaching its Release state or the back button.
                this.IsCancelButton = (this.m_CancelButton.State == eBtnState.Release) || base.BackButton;
                using (List<cPrefabControllerHomeUIFacilityPharmacyStagePanel>.Enumerator enumerator = this.m_StagePanels.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        cPrefabControllerHomeUIFacilityPharmacyStagePanel current = enumerator.Current;
                        // Every panel is checked; if several report a press in one frame, the last
                        // one in list order sets the selection.
                        if (current.Press())
                        {
                            this.QuestID = current.questID;
                            this.QuestStageID = current.questStageID;
                            this.Difficulty = current.Difficulty;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Zero until a panel press sets it.
        /// </summary>
        public int QuestID { get; private set; }

        public int QuestStageID { get; private set; }

        public eQuestDifficulty Difficulty { get; private set; }
    }
}
