/*
 * Drives the home screen's tabbed mission panel, which lists missions per group and lets the
 * player claim rewards, open a mission's detail or start a challenge. create fetches the mission
 * list from the server and builds one cMissionList per group. It then instantiates the prefab and
 * wires a fixed pool of grid items, each owning six thumbnails. In execute, Update turns taps into
 * the m_Mode, m_ChangePress and m_ClosePress flags, and the execute loop reacts to those flags and
 * to each item's press flags. The loop ends with NextScene null on close or holding a scene name,
 * after which thumbnails and the reward-get controller are released.
 */
using Samurai.App.Common;
using Samurai.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Samurai.Network;
using Samurai.App.Field;
using UnityEngine;

namespace Samurai.App.Home
{
    public class cPrefabControllerHomeMainUIGenericMission : aPrefabController
    {
        /// <summary>
        /// Each grid item shows up to this many reward thumbnails; create allocates GridItemMax
        /// times this many and hands item i the slice starting at i * 6.
        /// </summary>
        private const int MaxNumOfThumbPerItem = 6;

        /// <summary>
        /// callBack, when given, runs after every successful reward claim in CallAcceptance, once
        /// the list, badges and tab info are refreshed.
        /// </summary>
        public cPrefabControllerHomeMainUIGenericMission(aSceneController parentScene, Action callBack = null)
            : base(parentScene)
        {
            this.m_ItemGetCallBack = callBack;
        }

        /// <summary>
        /// Empty while execute runs, null once the panel was closed, otherwise the scene a detail
        /// dialog or a challenge asked for.
        /// </summary>
        public string NextScene { get { return this.m_NextScene; } }

        /// <summary>
        /// Set when execute ends: true when the Daily category has no mission left that can be
        /// challenged.
        /// </summary>
        public bool IsCompDaily { get { return this.m_IsCompDaily; } }

        /// <summary>
        /// Pairs a mission group ID with the tab component that selects it; Tab is filled in Awake,
        /// not at construction.
        /// </summary>
        class cMissionList
        {
            public int GroupID;
            public cMbHomeMainUIGenericMissionTab Tab;
            public cMissionList(int id)
            {
                this.GroupID = id;
            }
        }

        /// <summary>
        /// Fixed group IDs whose tabs exist in the prefab (Daily, Game, Event); any other group ID
        /// gets a tab instantiated at run time.
        /// </summary>
        private const int DAILY_ID = 1;
        private const int GAME_ID = 2;
        private const int LIMIT_ID = 3;
        private const int Margin = 10;

        // Unity object.
        private UIScrollView m_ScrollView = null;
        /// <summary>
        /// Holds GridItemMax item instances and receives the whole parameter list through SetParam.
        /// </summary>
        private cMbUIVirtualGrid m_Grid = null;
        /// <summary>
        /// Shown by setTapBlock for the length of a reward claim so no other tap is taken
        /// meanwhile.
        /// </summary>
        private GameObject m_LoadingTapBlocker = null;

        /// <summary>
        /// Drag collider handed to the thumbnail atlas manager together with all thumbnails.
        /// </summary>
        private Collider m_ScrollArea = null;

        private cPrefabControllerCommonUIItemGet m_ItemGet = null;

        /// <summary>
        /// Rebuilt by ShowMissionItems with one cGenericMissionGridItemParam per listed mission,
        /// then passed to the grid.
        /// </summary>
        private ArrayList m_ItemData = new ArrayList();
        /// <summary>
        /// Template item from the prefab; create clones it GridItemMax times and then deactivates
        /// it.
        /// </summary>
        private cMbHomeMainUIGenericMissionGridItem m_ItemBase = null;

        // Thumb.
        private cMbHomeMainUIGenericMissionGridItem[] m_Items = null;
        private cPrefabControllerCommonItemThumb[] m_ItemThumb = null;

        /// <summary>
        /// Group IDs reported by the mission data after the server fetch; Awake uses them to hide
        /// the Game and Event tabs when those groups are absent.
        /// </summary>
        private List<int> m_GroupIDs = null;
        private cMissionList m_DailyMission = null;
        private cMissionList m_GameMission = null;
        private cMissionList m_DefaultLimitMission = null;
        /// <summary>
        /// Groups other than 1 to 3, each given a tab instantiated from TabPrefab in Awake.
        /// </summary>
        private List<cMissionList> m_LimitMissions = new List<cMissionList>();

        /// <summary>
        /// Receives every thumbnail in create; its execute runs while the panel is open and its
        /// finish is awaited on close.
        /// </summary>
        private cThumbAtlasManager m_Manager = null;

        /// <summary>
        /// Button.
        /// </summary>
        private cMbUIControlButton m_CloseButton = null;
        private cMbUIControlButton m_BlockerButton = null;


        /// <summary>
        /// Recomputed by Update every frame once initialized and not animating; execute only reads
        /// them.
        /// </summary>
        private bool m_ClosePress = false;
        private bool m_ChangePress = false;

        /// <summary>
        /// Group ID of the tab currently shown; starts at Daily and keeps its value between runs of
        /// execute.
        /// </summary>
        private int m_Mode = DAILY_ID;
        private bool m_IsCompDaily = false;

        private string m_NextScene = string.Empty;

        private Action m_ItemGetCallBack = null;

        private GameObject m_NoItem = null;

        private GameObject m_TabInfoName = null;
        private GameObject m_TabInfoEnd = null;

        private UILabel m_TabInfoNameLabel = null;
        private UILabel m_TabInfoEndLabel = null;
        private UILabel m_TabInfoCountLabel = null;

        private UIGrid m_TabGrid = null;
        private UIScrollView m_TabScrollView = null;

        /// <summary>
        /// ミッションの詳細数を取得する.
        /// </summary>
        private void InitMissionCount()
        {
            // Must run before the prefab is instantiated, because Awake assigns Tab on these
            // entries and reads m_GroupIDs.
            var target = GameManager.ParamManager.Mission;
            this.m_GroupIDs = target.GetGroupIdList();
            this.m_DailyMission = new cMissionList(DAILY_ID);
            this.m_GameMission = new cMissionList(GAME_ID);
            this.m_DefaultLimitMission = new cMissionList(LIMIT_ID);
            // Cleared first so a repeated call rebuilds the list instead of appending to it.
            this.m_LimitMissions.Clear();
            foreach (var id in this.m_GroupIDs)
            {
                // The three fixed groups keep their own entries and every other ID gets one here,
                // so each ID in m_GroupIDs maps to a cMissionList in GetTabTarget.
                if (id == DAILY_ID || id == GAME_ID || id == LIMIT_ID)
                {
                    continue;
                }
                this.m_LimitMissions.Add(new cMissionList(id));
            }
        }

        /// <summary>
        /// 解放処理を実行する.
        /// </summary>
        /// <returns></returns>
        public IEnumerator Release()
        {
            // Collects the atlas release of every thumbnail and the item-get release, then steps
            // them together each frame until cCoroutine.Run reports none left.
            ArrayList release = new ArrayList();

            if (this.m_ItemThumb != null)
            {
                this.m_ItemThumb.ForEach((x) =>
                {
                    cCoroutine.Pool(x.releaseAtlas(), release, false);
                });
            }

            if (this.m_ItemGet != null)
            {
                cCoroutine.Pool(this.m_ItemGet.Release(), release, false);
            }

            while (cCoroutine.Run(release, 50))
            {
                yield return null;
            }
        }

        /// <summary>
        /// 解放処理を実行する.
        /// </summary>
        public override void OnDestroy()
        {
            // Destroys the objects Release frees, plus the grid's item instances.
            if (this.m_ItemThumb != null)
            {
                this.m_ItemThumb.ForEach((x) => x.Destroy(true));
            }

            if (this.m_ItemGet != null)
            {
                this.m_ItemGet.Destroy(true);
            }

            this.m_Grid.DestroyItems();
        }

        public IEnumerator create()
        {
            // Mission data must be fresh before InitMissionCount reads group IDs from it.
            yield return GameManager.ParamManager.GameServer.GetMissionList();

            InitMissionCount();

            cResourceManager rm = this.ParentScene.ResourceManager;
            cAssetBundle ab = rm.Load("UI/HomeMain/UIGenericMission", false);

            while (ab.IsLoading)
            {
                yield return null;
            }

            // m_Grid, m_ItemBase and m_ScrollArea used below are looked up in Awake from this
            // prefab's indexer.
            rm.InstantiatePrefabUI(ab.Object, this, eLayer.Generic, string.Empty);
            ab.Unload(false);

            ParamManager.QuestTable.updateCampaign();

            // サムネール作成.
            {
                // One thumbnail per slot; with a GridItemMax of 5, for example, this allocates 30.
                this.m_ItemThumb = new cPrefabControllerCommonItemThumb[this.m_Grid.GridItemMax * MaxNumOfThumbPerItem];
                yield return cPrefabControllerCommonItemThumb.createArray(this.ParentScene, this.m_ItemThumb, eLayer.Generic, 1.0f, 0, true);
                this.m_Manager = new cThumbAtlasManager();
            }

            // アイテムインスタンス作成.
            {
                this.m_Items = new cMbHomeMainUIGenericMissionGridItem[this.m_Grid.GridItemMax];
                for (int i = 0; i < this.m_Grid.GridItemMax; i++)
                {
                    this.m_Items[i] = GameObject.Instantiate(this.m_ItemBase);
                    CSTransform.SetSafeActive(this.m_Items[i].gameObject, true);
                    this.m_Grid.AddItem(this.m_Items[i]);
                }
                // The template stays in the hierarchy only as a hidden source for clones.
                CSTransform.SetSafeActive(this.m_ItemBase.gameObject, false);

                cGameManager.StartCoroutine(this.m_Grid.CoroutineMode());
            }

            // Grid <-- cMbHomeMainUIGenericMissionGridItem <-- Thumb.
            for (int i = 0; i < this.m_Grid.GridItemMax; i++)
            {
                cPrefabControllerCommonItemThumb[] tmpThumb = new cPrefabControllerCommonItemThumb[MaxNumOfThumbPerItem];

                for (int j = 0; j < MaxNumOfThumbPerItem; j++)
                {
                    // Item i owns thumbnails i*6 to i*6+5; for example, item 2, slot 3 takes index
                    // 15.
                    int index = i * MaxNumOfThumbPerItem + j;

                    tmpThumb[j] = this.m_ItemThumb[index];
                    tmpThumb[j].setButtonMode(eBtnInputMode.NoInput2);
                }
                this.m_Items[i].SetThumb(tmpThumb);
                tmpThumb = null;
            }

            // アイテム受け取り.
            {
                this.m_ItemGet = new cPrefabControllerCommonUIItemGet(this.ParentScene);
                yield return this.m_ItemGet.create();
            }

            // Registered last, after every thumbnail exists and has been assigned to its item.
            this.m_Manager.add(this.m_ItemThumb, this.m_ScrollArea);
        }

        /// <summary>
        /// Runs the mission list until it is closed (NextScene null) or a mission leads to another
        /// scene (NextScene); rewards are claimed in place.
        /// </summary>
        public IEnumerator execute()
        {
            // Reset so the wait loop below runs until a press yields a scene or the panel is
            // closed.
            this.m_NextScene = string.Empty;
            while (this.IsInitialize == false)
            {
                yield return null;
            }
            // First display plays no tab sound; SetTabButton also fills the tab info labels.
            this.ShowMissionItems(this.m_Mode);
            this.UpdateAcquisitionCount();
            this.SetTabButton(false);
            cGameManager.StartCoroutine(this.m_Manager.execute());
            this.Show();
            // Waits for the show animation; Update ignores input while IsPlaying.
            while (this.IsPlaying)
            {
                yield return null;
            }

            var mission = GameManager.ParamManager.Mission;
            // Each pass yields one frame before reading the flags that Update sets.
            while (string.IsNullOrEmpty(this.m_NextScene))
            {
                yield return null;
                if (this.m_ClosePress)
                {
                    // Null rather than empty ends the loop and tells the caller the panel was
                    // simply closed.
                    this.m_NextScene = null;
                    break;
                }
                if (this.m_ChangePress)
                {
                    // m_Mode already holds the new group; Update clears m_ChangePress on its next
                    // run.
                    this.SetTabButton();
                    yield return this.ReloadMissionList(this.m_Mode);
                    continue;
                }
                // Only the first pressed item is handled per pass.
                foreach (var item in this.m_Items)
                {
                    if (item.PressAcceptance)
                    {
                        yield return this.CallAcceptance(item);
                        break;
                    }
                    if (item.PressDetail)
                    {
                        var dialog = new cPrefabControllerHomeUIMissionDetail(this.ParentScene);
                        yield return dialog.Create(item.ID, mission.GetAcquisition(item.ID));
                        yield return dialog.Execute();
                        dialog.Destroy(true);
                        // A dialog that returns no scene leaves the loop running.
                        this.m_NextScene = dialog.NextScene ?? string.Empty;
                        break;
                    }
                    if (item.PressChallenge)
                    {
                        // getOnChallenge returns a coroutine function that is invoked with the
                        // mission ID; a non-empty scene from GetScene then ends the loop.
                        yield return mission.getOnChallenge(item.ID)(item.ID);
                        this.m_NextScene = mission.GetScene(item.ID);
                        break;
                    }
                }
            }
            this.m_IsCompDaily = mission.GetCanChallangeCount(eMissionCategory.Daily) == 0;

            this.Hide();
            // The thumbnail manager is finished before Release frees the atlases.
            yield return this.m_Manager.finish();
            while (this.IsPlaying)
            {
                yield return null;
            }
            yield return this.Release();
        }

        private void ResetPosition(bool resetscroll)
        {
            if (resetscroll)
            {
                // Jumps back to the top only when asked; claims reload with resetscroll false to
                // keep the player's place.
                this.m_ScrollView.ResetPosition();
            }

            this.m_ScrollView.UpdateScrollbars(true);

            // The tab strip is repositioned too, since the Event tab may have been hidden after a
            // claim.
            this.m_TabGrid.Reposition();
            this.m_TabScrollView.UpdateScrollbars(true);
        }

        private void ShowMissionItems(int group, bool resetscroll = true)
        {
            var missionData = GameManager.ParamManager.Mission;

            bool noItem = true;
            int current;
            int max;

            // The length of this sorted ID list is also the total shown in the tab info.
            uint[] idArray = missionData.GetIDListSortClear(group);

            this.m_ItemData.Clear();

            for (uint i = 0; i < idArray.Length; i++)
            {
                uint id = idArray[i];

                var items = missionData.Rewards(id);
                // Only the first reward decides whether a mission is listed; a null one skips it,
                // and when every mission is skipped or the group is empty, NoItem is shown.
                cItem item = items[0];
                if (item == null)
                {
                    continue;
                }

                noItem = false;
                // Progress goes to the grid item as strings; 3 of 10, for example, becomes "3" and
                // "10".
                missionData.GetProgress(id, out current, out max);
                bool completed = missionData.GetComplete(id);
                string title = missionData.GetTitle(id);
                eMissionType type = missionData.GetMissionType(id);

                this.m_ItemData.Add(new cGenericMissionGridItemParam(id, group, type, items, title, current.ToString(), max.ToString(), completed));
            }

            this.m_Grid.SetParam(this.m_ItemData);
            this.m_NoItem.SetActive(noItem);

            this.ResetPosition(resetscroll);
        }

        /// <summary>
        /// 初期化処理を実行する.
        /// </summary>
        public override void Awake()
        {
            cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();
            this.m_ScrollView = indexer.getGameObject("ScrollView").GetComponent<UIScrollView>();
            this.m_Grid = indexer.getGameObject("Grid").GetComponent<cMbUIVirtualGrid>();
            this.m_ScrollArea = indexer.getGameObject("Drag").GetComponent<Collider>();
            this.m_LoadingTapBlocker = indexer.getGameObject("LoadingTapBlocker");
            this.m_DailyMission.Tab = indexer.getComponent<cMbHomeMainUIGenericMissionTab>("Daily");
            this.m_GameMission.Tab = indexer.getComponent<cMbHomeMainUIGenericMissionTab>("Game");
            this.m_DefaultLimitMission.Tab = indexer.getComponent<cMbHomeMainUIGenericMissionTab>("Event");
            this.m_NoItem = indexer.getGameObject("NoItem");
            this.m_ItemBase = indexer.getComponent<cMbHomeMainUIGenericMissionGridItem>("ItemBase");

            // Daily is lit at first; SetTabButton at the end re-highlights from m_Mode.
            this.m_DailyMission.Tab.UpdateTabSprite(true);
            this.m_GameMission.Tab.UpdateTabSprite(false);
            this.m_DefaultLimitMission.Tab.UpdateTabSprite(false);

            this.m_CloseButton = indexer.getGameObject("Close").GetComponent<cMbUIControlButton>();

            this.m_BlockerButton = indexer.getGameObject("Blocker").GetComponent<cMbUIControlButton>();

            this.m_TabInfoName = indexer.getGameObject("TabInfoName");
            this.m_TabInfoEnd = indexer.getGameObject("TabInfoEnd");

            this.m_TabInfoNameLabel = indexer.getComponent<UILabel>("TabInfoNameLabel");
            this.m_TabInfoEndLabel = indexer.getComponent<UILabel>("TabInfoEndLabel");
            this.m_TabInfoCountLabel = indexer.getComponent<UILabel>("TabInfoCountLabel");

            var target = GameManager.ParamManager.Mission;
            // The Game tab is hidden when no Game group exists; the Event tab also hides when its
            // group has no enabled mission. CallAcceptance repeats the Event test after each
            // claim.
            if (this.m_GroupIDs.Contains(GAME_ID) == false)
            {
                CSTransform.SetSafeActive(this.m_GameMission.Tab.gameObject, false);
            }
            if (this.m_GroupIDs.Contains(LIMIT_ID) == false || target.GetCountOfEnableMission(LIMIT_ID) <= 0)
            {
                CSTransform.SetSafeActive(this.m_DefaultLimitMission.Tab.gameObject, false);
            }

            this.m_TabGrid = indexer.getGameObject("TabGrid").GetComponent<UIGrid>();
            this.m_TabScrollView = indexer.getComponent<UIScrollView>("TabScrollView");

            var prefab = indexer.getGameObject("TabPrefab");
            foreach (var mission in this.m_LimitMissions)
            {
                var tab = GameObject.Instantiate<GameObject>(prefab);
                CSTransform.SetParent(tab, this.m_TabGrid.gameObject, true);
                CSTransform.SetSafeActive(tab, true);

                // Zero-padded priority; priority 7, for example, gives btn_tab_007, so name order
                // follows priority order for values up to 999.
                tab.name = string.Format("btn_tab_{0:000}", target.GetPriorityByGroupId(mission.GroupID));
                mission.Tab = tab.GetComponent<cMbHomeMainUIGenericMissionTab>();
                // Reset after parenting so the clone starts at unit scale on the parent origin.
                mission.Tab.transform.localScale = Vector3.one;
                mission.Tab.transform.localPosition = Vector3.zero;

                // Each run-time tab loads its image in its own coroutine, which is not awaited
                // here.
                cGameManager.StartCoroutine(mission.Tab.WebImageDownload(this.ParentScene, mission.GroupID));
            }

            ShowInit();

            // Plays the tab sound and fills the tab info for the current m_Mode.
            SetTabButton(true);
        }

        /// <summary>
        /// 初期化完了後の処理を実行する.
        /// </summary>
        public override void Start()
        {
            this.InitializeEnd();
        }

        /// <summary>
        /// 更新処理を行う.
        /// </summary>
        public override void Update()
        {
            if (this.IsInitialize == false)
            {
                return;
            }

            if (this.IsPlaying)
            {
                return;
            }

            // Cleared every frame, and set only when the pressed tab differs from m_Mode. Because
            // m_Mode is updated at once, each change raises the flag for one frame.
            this.m_ChangePress = false;

            // Tabs are checked in the fixed order Game, Daily, Event, then run-time tabs; only the
            // first pressed one counts.
            if (m_GameMission.Tab.PressTab)
            {
                if (this.m_Mode != GAME_ID)
                {
                    this.m_ChangePress = true;
                    this.m_Mode = GAME_ID;
                }
            }
            else if (this.m_DailyMission.Tab.PressTab)
            {
                if (this.m_Mode != DAILY_ID)
                {
                    this.m_ChangePress = true;
                    this.m_Mode = DAILY_ID;
                }
            }
            else if (this.m_DefaultLimitMission.Tab.PressTab)
            {
                if (this.m_Mode != LIMIT_ID)
                {
                    this.m_ChangePress = true;
                    this.m_Mode = LIMIT_ID;
                }
            }
            else
            {
                foreach (var mission in this.m_LimitMissions)
                {
                    if (mission.Tab.PressTab == false)
                    {
                        continue;
                    }
                    if (this.m_Mode != mission.GroupID)
                    {
                        this.m_ChangePress = true;
                        this.m_Mode = mission.GroupID;
                    }
                    break;
                }
            }

            // The close button, a tap on the blocker or the back button all close the panel.
            this.m_ClosePress = this.m_CloseButton.SafeCheckTap() || this.m_BlockerButton.SafeCheckTap() || this.BackButton;
        }

        public void SetTabButton(bool isSE = true)
        {
            if (isSE)
            {
                SoundManager.PlaySE(ePermanentlySE.se014_TabButton, false);
            }
            // All tabs are unlit first, then only the one matching m_Mode is lit.
            this.m_DailyMission.Tab.UpdateTabSprite(false);
            this.m_GameMission.Tab.UpdateTabSprite(false);
            this.m_DefaultLimitMission.Tab.UpdateTabSprite(false);
            this.m_LimitMissions.ForEach((x) => x.Tab.UpdateTabSprite(false));

            CSTransform.SetSafeActive(this.m_TabInfoName, false);
            CSTransform.SetSafeActive(this.m_TabInfoEnd, false);

            var target = GameManager.ParamManager.Mission;

            string name = string.Empty;
            switch (this.m_Mode)
            {
                case DAILY_ID:
                    this.m_DailyMission.Tab.UpdateTabSprite(true);
                    break;
                case GAME_ID:
                    this.m_GameMission.Tab.UpdateTabSprite(true);
                    break;
                case LIMIT_ID:
                    this.m_DefaultLimitMission.Tab.UpdateTabSprite(true);
                    break;
                default:
                    // Any other mode is a run-time group from m_LimitMissions.
                    this.m_LimitMissions.FirstOrDefault((x) => x.GroupID == this.m_Mode).Tab.UpdateTabSprite(true);
                    break;
            }

            // Tab info shows the group's name and end date, and its claimable count against its
            // total listed IDs.
            name = target.GetTitleOfParent(m_Mode);
            var count = target.GetCanAcquisitionCount(m_Mode);
            var max = target.GetIDListSortClear(m_Mode).Count();
            var endat = target.GetEndAtOfParent(m_Mode);
            UpdateTabInfomation(name, endat, count, max);
        }

        private void UpdateTabInfomation(string name, string end, int now, int max)
        {
            // With 2 claimable of 8 missions, for example, the count text is formatted with 2 and
            // 8.
            this.m_TabInfoCountLabel.text = string.Format(Text.Get("GenericMissionCompleteCount"), now, max);

            CSTransform.SetSafeActive(this.m_TabInfoName, !string.IsNullOrEmpty(name));
            this.m_TabInfoNameLabel.text = name;

            // The end-date row hides when end is empty, but the label text is still set from
            // cTime(end).
            CSTransform.SetSafeActive(this.m_TabInfoEnd, !string.IsNullOrEmpty(end));
            var cTime = new cTime(end);
            this.m_TabInfoEndLabel.text = string.Format(Text.Get("GenericMissionEndAt"), cTime.Year, cTime.Month, cTime.Day);
        }

        private void UpdateAcquisitionCount()
        {
            foreach (var id in this.m_GroupIDs)
            {
                // The badge shows only for a nonzero claimable count.
                int count = GameManager.ParamManager.Mission.GetCanAcquisitionCount(id);
                var mission = GetTabTarget(id);
                if (count == 0)
                {
                    mission.Tab.UpdateBadgeActive(false);
                }
                else
                {
                    mission.Tab.UpdateBadgeActive(true);
                    mission.Tab.UpdateBadgeSpirte(count);
                    mission.Tab.UpdateBadgeCount(count);
                }
            }
        }

        private cMissionList GetTabTarget(int group)
        {
            switch (group)
            {
                case DAILY_ID:
                    return this.m_DailyMission;
                case GAME_ID:
                    return this.m_GameMission;
                case LIMIT_ID:
                    return this.m_DefaultLimitMission;
                default:
                    return this.m_LimitMissions.FirstOrDefault((x) => x.GroupID == group);
            }
        }

        private IEnumerator CallAcceptance(cMbHomeMainUIGenericMissionGridItem missionItem)
        {
            // Taps stay blocked until the last line, which runs on both an OK and a non-OK
            // response. The level before the claim is kept to detect a level-up.
            setTapBlock(true);

            var player = GameManager.ParamManager.Player;
            int beforeLevel = player.Level;
            GenericUI.ShowConnecting(true);

            cGameServer server = GameManager.ParamManager.GameServer;
            cItemParam[] rs = null;
            cItemParam[] prs = null;

            // Only items and presentItems are kept from the response.
            yield return server.acceptanceMissionReward(missionItem.ID,
                (items, presentItems, completeItems, presentCompleteItems) =>
                {
                    rs = items;
                    prs = presentItems;
                }
            );

            GenericUI.ShowConnecting(false);

            // On a non-OK response nothing else runs except removing the tap block.
            if ((int)server.ResponseCode == (int)eApiResponseCode.OK)
            {
                var rewards = rs.Select((x) => new cItem(x)).ToArray();
                if (rewards != null && rewards.Length > 0)
                {
                    cPrefabControllerHomeUIPanelMissionReward dialog = new cPrefabControllerHomeUIPanelMissionReward(ParentScene);
                    yield return dialog.Create();
                    yield return dialog.Execute(rewards, false, false);
                    dialog.Destroy(true);
                }


                // A level change from the rewards shows the level-up flow after the reward panel.
                if (beforeLevel != player.Level)
                {
                    yield return ExecPlayerLevelUp(player, beforeLevel);
                }

                // When present items came back, ShowCommonDialog is called until it returns false,
                // then the coroutine waits until no dialog is open.
                if (prs.Count() > 0)
                {
                    do
                    {
                    } while (GenericUI.ShowCommonDialog(Text.Get("HomeMissionRewardGetOverTitle"), Text.Get("HomeMissionRewardGetOverBody")));
                    while (GenericUI.IsShowDialog)
                    {
                        yield return null;
                    }
                }

                // The same Event-tab test as in Awake; if the claim emptied the Event group while
                // that tab was shown, the view falls back to Daily.
                if (this.m_GroupIDs.Contains(LIMIT_ID) == false || this.ParamManager.Mission.GetCountOfEnableMission(LIMIT_ID) <= 0)
                {
                    CSTransform.SetSafeActive(this.m_DefaultLimitMission.Tab.gameObject, false);
                    if (missionItem.GroupID == LIMIT_ID)
                    {
                        this.m_Mode = DAILY_ID;
                    }
                }

                // Reloads while keeping the scroll position, then refreshes badges and tab info
                // silently before the callback.
                yield return ReloadMissionList(m_Mode, false);
                UpdateAcquisitionCount();
                SetTabButton(false);
                if (m_ItemGetCallBack != null)
                {
                    m_ItemGetCallBack();
                }
            }

            this.setTapBlock(false);
        }

        private IEnumerator ReloadMissionList(int group, bool resetscroll = true)
        {
            // The grid is cleared before new parameters are set; the yield gives one frame before
            // the caller continues.
            this.m_Grid.Clear();
            this.ShowMissionItems(group, resetscroll);

            yield return null;
        }

        private IEnumerator ExecPlayerLevelUp(cPlayer player, int beforeLevel)
        {
            // Shows the level-up panel from beforeLevel to the current level, syncs the kunoichi
            // list with the server, then runs pending notices if Check reports any.
            cPrefabControllerFieldUIPlayerLevelUp lvup = new cPrefabControllerFieldUIPlayerLevelUp(this.ParentScene);
            yield return lvup.create(eLayer.Generic);
            yield return lvup.execute(player.Name, beforeLevel, player.Level);
            lvup.Destroy(true);

            cGameServer server = GameManager.ParamManager.GameServer;
            yield return server.syncKunoichiList(GameManager.ParamManager.Player.KunoichiList);

            cGameManager gameMng = cGameManager.GetInstance();
            if (gameMng.Notice.Check())
            {
                yield return gameMng.Notice.Execute();
            }
        }

        private void setTapBlock(bool enable)
        {
            CSTransform.SetSafeActive(this.m_LoadingTapBlocker, enable);
        }
    }
}
