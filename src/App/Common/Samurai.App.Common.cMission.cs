/*
 * Keeps two sets of mission data: a fixed master table read once from a binary reader, and an
 * active set that the server supplies as parent groups, each holding its child missions. Load must
 * run first, because AddActiveMissionData can only pair a server mission with a master record that
 * Load has already read. Pairs that match by mission ID go into m_ActiveMissionData. The query
 * methods read from that list and from m_Parents. UpdateClearMission, AcceptanceMissionUpdate and
 * SendExternalMission change mission state and notify the player. The Send*Achivement methods scan
 * the master table alone and reserve achievements for records that have an achievement ID on the
 * current platform.
 */
namespace Samurai.App.Common
{
    using Samurai.Network;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    public class cMission
    {
        /// <summary>
        /// Master records in file order, filled by Load. It stays null until Load runs, and
        /// AddActiveMissionData then adds nothing.
        /// </summary>
        private sMissionData[] m_Data;
        /// <summary>
        /// Server hour of the last mission-list refresh. It starts at -1, which no real hour
        /// equals, so the first HourlyUpdateMissionList call always fetches.
        /// </summary>
        private int lastUpdateHour = -1;
        private uint m_ReviewNo;
        /// <summary>
        /// Active missions, each pairing a master record with the server's state for it. It holds
        /// at most one entry per mission ID.
        /// </summary>
        private List<cActiveMission> m_ActiveMissionData = new List<cActiveMission>();
        private List<sMissionParentData> m_Parents = new List<sMissionParentData>();

        /// <summary>
        /// Fields must be read in exactly this order, because the reader is sequential. Each record
        /// ends with two achievement strings and three trailing strings, and the mission-review
        /// number comes after the last record.
        /// </summary>
        public void Load(cBinaryReader reader)
        {
            int count = reader.getInt();
            this.m_Data = new sMissionData[count];
            for (int i = 0; i < count; i++)
            {
                this.m_Data[i].ID = reader.getUShort();
                this.m_Data[i].No = reader.getUShort();
                this.m_Data[i].MissionCategory = (eMissionCategory)reader.getUShort();
                this.m_Data[i].Type = (eMissionType)reader.getUShort();
                this.m_Data[i].Param1 = reader.getUShort();
                this.m_Data[i].Param2 = reader.getUShort();
                this.m_Data[i].Param3 = reader.getUShort();
                this.m_Data[i].Param4 = reader.getUShort();
                this.m_Data[i].Num = reader.getUShort();
                this.m_Data[i].ItemCategory = (eItemCategory)reader.getUShort();
                this.m_Data[i].ItemID = reader.getUShort();
                this.m_Data[i].ItemCount = reader.getUShort();
                this.m_Data[i].AchievementID = null;
                // Both achievement strings are always read so the reader stays aligned. Only the
                // one for the running platform is kept: the first on iPhone, the second on
                // Android, and neither elsewhere, where AchievementID stays null.
                if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    this.m_Data[i].AchievementID = reader.getString();
                    reader.getString();
                }
                else if (Application.platform == RuntimePlatform.Android)
                {
                    reader.getString();
                    this.m_Data[i].AchievementID = reader.getString();
                }
                else
                {
                    reader.getString();
                    reader.getString();
                }
                this.m_Data[i].Opened = reader.getUShort() != 0;
                this.m_Data[i].Scene = reader.getString();
                this.m_Data[i].ExternalMissionURL = reader.getString();
                // This string is read only to move past it.
                reader.getString();
            }
            this.m_ReviewNo = reader.getUShort();
        }

        /// <summary>
        /// Replaces all active state. Both lists are cleared first, parents are copied into
        /// sMissionParentData, and then each parent's child missions are added under that parent's
        /// ID. If two parents list the same mission ID, the first parent in the array keeps it,
        /// because AddActiveMissionData skips IDs that are already active.
        /// </summary>
        public void SetActiveMission(cMissionParentParam[] parentMission)
        {
            this.m_Parents.Clear();
            this.m_ActiveMissionData.Clear();
            foreach (cMissionParentParam parent in parentMission)
            {
                this.m_Parents.Add(new sMissionParentData { ID = parent.ID, Clear = parent.Clear, Acquisition = parent.Acquisition, Category = parent.Category, Rewards = parent.Rewards, No = parent.No, Banner = parent.Banner, EndAt = parent.EndAt, Description = parent.Description, Priotiry = parent.Priority });
            }
            cLinqExtention.ForEach<cMissionParentParam>(parentMission, x => SetActiveMission(x.Missions, (int)x.ID));
        }

        private void SetActiveMission(cMissionParam[] activeEventMission, int ParentID)
        {
            for (int j = 0; j < activeEventMission.Length; j++)
            {
                cMissionParam activeMission = activeEventMission[j];
                this.AddActiveMissionData(activeMission, ParentID);
            }
        }

        /// <summary>
        /// Scans the master table for the record whose ID matches the server mission. The Any check
        /// stops a second entry with the same ID, whether it comes from a later parent or from a
        /// repeated master ID.
        /// </summary>
        private void AddActiveMissionData(cMissionParam activeMission, int ParentID)
        {
            if ((this.m_Data == null) || (this.m_ActiveMissionData == null))
            {
                return;
            }
            foreach (sMissionData data in this.m_Data)
            {
                if ((data.ID == activeMission.ID) && (this.m_ActiveMissionData.Any<cActiveMission>(x => x.missionData.ID == activeMission.ID) == false))
                {
                    // Outside the Game category, a mission whose scene fails IsSceneJump is left out.
                    // Because of that, later lookups by its ID return null or defaults.
                    if ((activeMission.Category != (int)eMissionCategory.Game) && (cUtility.IsSceneJump(data.Scene) == false))
                    {
                        break;
                    }
                    cActiveMission item = new cActiveMission
                    {
                        masterData = data,
                        missionData = activeMission,
                        ParentID = ParentID
                    };
                    this.m_ActiveMissionData.Add(item);
                }
            }
        }

        /// <summary>
        /// Handles a cleared mission from the server. An unknown ID is first added as in
        /// SetActiveMission, and false is returned if it still can't be paired, for example when it
        /// is missing from the master table. Notice runs before the fields are copied, so the
        /// player notice uses the title already stored.
        /// </summary>
        public bool UpdateClearMission(cMissionParam clearMission, int ParentID)
        {
            cActiveMission fdata = this.FindActiveMission(clearMission.ID);
            if (fdata == null)
            {
                this.AddActiveMissionData(clearMission, ParentID);
                fdata = this.FindActiveMission(clearMission.ID);
                if (fdata == null)
                {
                    return false;
                }
            }
            bool noticed = this.Notice(clearMission.ID);
            if (noticed)
            {
                // Only ID, count, clear, acquisition, category and parent ID are replaced. Title,
                // description and rewards keep the values from when the mission was first added.
                fdata.missionData.ID = clearMission.ID;
                fdata.missionData.Count = clearMission.Count;
                fdata.missionData.Clear = clearMission.Clear;
                fdata.missionData.Acquisition = clearMission.Acquisition;
                fdata.missionData.Category = clearMission.Category;
                fdata.ParentID = ParentID;
            }
            return noticed;
        }

        /// <summary>
        /// Refetches the mission list at most once per distinct server hour. Calls at 10:05 and
        /// 10:50 trigger one fetch, and a call at 11:00 triggers another. The hour is stored before
        /// the fetch starts.
        /// </summary>
        public IEnumerator HourlyUpdateMissionList()
        {
            bool IScanUpdate = this.lastUpdateHour != cGameManager.GetInstance().ParamManager.GameServer.Time.Hour;
            if (IScanUpdate)
            {
                this.lastUpdateHour = cGameManager.GetInstance().ParamManager.GameServer.Time.Hour;
                cGameServer gameServer = cGameManager.GetInstance().ParamManager.GameServer;
                yield return cGameManager.StartCoroutine(gameServer.GetMissionList());
            }
        }

        /// <summary>
        /// Returns false without posting anything when the mission isn't active. Otherwise it
        /// queues a notice with an empty message and the mission title.
        /// </summary>
        private bool Notice(uint id)
        {
            cActiveMission activeMissionData = this.FindActiveMission(id);
            if (activeMissionData == null)
            {
                return false;
            }
            string message = string.Empty;
            string title = this.GetTitle(id);
            cGameManager.GetInstance().Notice.Add(message, title, true);
            return true;
        }

        /// <summary>
        /// Filters on the category the server sent, not on the master record's category.
        /// </summary>
        public int[] GetIdList(eMissionCategory category)
        {
            return this.m_ActiveMissionData.Where<cActiveMission>(x => x.missionData.Category == ((int)category)).Select<cActiveMission, int>(x => (int)x.missionData.ID).ToArray<int>();
        }

        public List<int> GetGroupIdList()
        {
            // Game category parents are left out of the group list.
            return this.m_Parents.Where<sMissionParentData>(x => x.Category != (int)eMissionCategory.Game).Select<sMissionParentData, int>(x => (int)x.ID).ToList<int>();
        }

        public int GetPriorityByGroupId(int group)
        {
            // sMissionParentData is a class, so a missing group gives null and the priority falls
            // back to 1.
            sMissionParentData data = this.m_Parents.FirstOrDefault<sMissionParentData>(x => ((long)x.ID) == group);
            return (data != null) ? data.Priotiry : 1;
        }

        /// <summary>
        /// Leaves out missions that are already acquired and puts cleared ones first. The
        /// descending order on a bool puts true before false, and the LINQ ordering is stable. For
        /// example, [A open, B cleared, C cleared] becomes [B, C, A].
        /// </summary>
        public uint[] GetIDListSortClear(eMissionCategory category)
        {
            return this.m_ActiveMissionData.Where<cActiveMission>(x => (x.missionData.Category == (int)category) && (x.missionData.Acquisition == false)).OrderByDescending<cActiveMission, bool>(x => x.missionData.Clear).Select<cActiveMission, uint>(x => x.missionData.ID).ToArray<uint>();
        }

        public uint[] GetIDListSortClear(int group)
        {
            return this.m_ActiveMissionData.Where<cActiveMission>(x => (x.ParentID == group) && (x.missionData.Acquisition == false)).OrderByDescending<cActiveMission, bool>(x => x.missionData.Clear).Select<cActiveMission, uint>(x => x.missionData.ID).ToArray<uint>();
        }

        /// <summary>
        /// Matches on the master record's sheet number and category. GetIdList uses the server
        /// category instead.
        /// </summary>
        public uint[] GetActiveMissionBySheetNo(uint sheetNo, eMissionCategory category = eMissionCategory.Challenge)
        {
            return this.m_ActiveMissionData.Where<cActiveMission>(x => (x.masterData.No == sheetNo) && (x.masterData.MissionCategory == category)).Select<cActiveMission, uint>(x => x.missionData.ID).ToArray<uint>();
        }

        /// <summary>
        /// For None it returns m_Parents itself, so changes a caller makes to that list change this
        /// object's state. Other categories get a new filtered list.
        /// </summary>
        public List<sMissionParentData> GetMissionPaerntData(eMissionCategory category = eMissionCategory.None)
        {
            return (category == eMissionCategory.None) ? this.m_Parents : this.m_Parents.Where<sMissionParentData>(x => x.Category == (int)category).ToList<sMissionParentData>();
        }

        public bool GetAcquisition(uint id)
        {
            cActiveMission activeMissionData = this.FindActiveMission(id);
            return (activeMissionData != null) ? activeMissionData.missionData.Acquisition : false;
        }

        /// <summary>
        /// Counts missions in the category that are not yet cleared, whether or not they are
        /// acquired.
        /// </summary>
        public int GetCanChallangeCount(eMissionCategory category)
        {
            return this.m_ActiveMissionData.Count<cActiveMission>(x => (x.missionData.Category == ((int)category)) && (x.missionData.Clear == false));
        }

        /// <summary>
        /// For Challenge, a cleared and unacquired mission counts only if its master sheet number
        /// equals the lowest sheet number among unacquired Challenge parents. If parents with No 2
        /// and 3 are open, only sheet 2 missions count. Event, Daily and other categories count
        /// every cleared, unacquired mission. GetActiveLowestNo is evaluated again for each
        /// candidate.
        /// </summary>
        public int GetCanAcquisitionCount(eMissionCategory category)
        {
            IEnumerable<cActiveMission> source = this.m_ActiveMissionData.Where<cActiveMission>(x => x.missionData.Category == ((int)category));
            switch (category)
            {
                case eMissionCategory.Challenge:
                    return source.Where<cActiveMission>(x => ((x.missionData.Clear && (x.missionData.Acquisition == false)) && (x.masterData.No == this.GetActiveLowestNo(category)))).Count<cActiveMission>();

                case eMissionCategory.Event:
                case eMissionCategory.Daily:
                    return source.Where<cActiveMission>(x => x.missionData.Clear && (x.missionData.Acquisition == false)).Count<cActiveMission>();
            }
            return source.Where<cActiveMission>(x => x.missionData.Clear && (x.missionData.Acquisition == false)).Count<cActiveMission>();
        }

        /// <summary>
        /// Counts missions in the group that are cleared but whose reward is not yet taken.
        /// </summary>
        public int GetCanAcquisitionCount(int group)
        {
            return this.m_ActiveMissionData.Count<cActiveMission>(x => (((x.ParentID == group) && x.missionData.Clear) && (x.missionData.Acquisition == false)));
        }

        /// <summary>
        /// Counts missions in the group that are not yet acquired, cleared or not.
        /// </summary>
        public int GetCountOfEnableMission(int group)
        {
            return this.m_ActiveMissionData.Count<cActiveMission>(x => (x.ParentID == group) && (x.missionData.Acquisition == false));
        }

        public uint GetActiveLowestNo(eMissionCategory category)
        {
            // Min throws on an empty sequence, so 0 is returned first when no unacquired parent of
            // the category exists.
            if (this.m_Parents.Where<sMissionParentData>(x => (x.Category == ((int)category)) && (x.Acquisition == false)).Select<sMissionParentData, uint>(x => x.No).Count<uint>() == 0)
            {
                return 0;
            }
            IEnumerable<uint> source = this.m_Parents.Where<sMissionParentData>(x => (x.Category == ((int)category)) && (x.Acquisition == false)).Select<sMissionParentData, uint>(x => x.No);
            return source.Min<uint>();
        }

        /// <summary>
        /// Marks the reward as taken on the local copy only. From then on the mission drops out of
        /// the sort lists and the acquisition counts.
        /// </summary>
        public void AcceptanceMissionUpdate(uint id)
        {
            cActiveMission missionData = this.FindActiveMission(id);
            if (missionData != null)
            {
                missionData.missionData.Acquisition = true;
            }
        }

        /// <summary>
        /// Returns null for an unknown ID. Otherwise it builds new cItem objects from the server
        /// reward entries, converting each category to eItemCategory and each count to int.
        /// </summary>
        public List<cItem> Rewards(uint id)
        {
            cActiveMission missionData = this.FindActiveMission(id);
            if (missionData == null)
            {
                return null;
            }
            cMissionParam data = missionData.missionData;
            return (data.Rewards.Select<cItemParam, cItem>(x => new cItem((eItemCategory)x.Category, x.ID, (int)x.Count)).ToList<cItem>());
        }

        /// <summary>
        /// Returns the achievement string that Load kept for this platform. That can be null even
        /// for a known mission, while an unknown mission returns an empty string.
        /// </summary>
        public string GetAchievementID(uint id)
        {
            cActiveMission missionData = this.FindActiveMission(id);
            if (missionData == null)
            {
                return string.Empty;
            }
            return missionData.masterData.AchievementID;
        }

        public eMissionType GetMissionType(uint id)
        {
            cActiveMission missionData = this.FindActiveMission(id);
            if (missionData == null)
            {
                return eMissionType.None;
            }
            return missionData.masterData.Type;
        }

        public eMissionCategory GetMissionCategory(uint id)
        {
            cActiveMission missionData = this.FindActiveMission(id);
            if (missionData == null)
            {
                return eMissionCategory.None;
            }
            return missionData.masterData.MissionCategory;
        }

        /// <summary>
        /// The count uses only the server category. The checkSceneJump argument plays no part in
        /// it.
        /// </summary>
        public int GetCount(eMissionCategory category, bool checkSceneJump = false)
        {
            return this.m_ActiveMissionData.Where<cActiveMission>(x => (x.missionData.Category == ((int)category))).Count<cActiveMission>();
        }

        public string GetScene(uint id)
        {
            cActiveMission missionData = this.FindActiveMission(id);
            if (missionData == null)
            {
                return string.Empty;
            }
            return missionData.masterData.Scene;
        }

        public string GetURL(uint id)
        {
            cActiveMission missionData = this.FindActiveMission(id);
            if (missionData == null)
            {
                return string.Empty;
            }
            return missionData.masterData.ExternalMissionURL;
        }

        /// <summary>
        /// current comes from the server count and max from the master Num. For example, count 3
        /// and Num 10 give 0.3. The ratio isn't clamped, so count 12 gives 1.2. A max of 0 returns
        /// 0 instead of dividing by zero. Both out values are zeroed first, so they are set even
        /// when the ID is unknown.
        /// </summary>
        public float GetProgress(uint id, out int current, out int max)
        {
            cActiveMission missionData = this.FindActiveMission(id);
            current = max = 0;
            if (missionData == null)
            {
                return 0f;
            }
            current = missionData.missionData.Count;
            max = (missionData.masterData.Num >= 0) ? missionData.masterData.Num : 1;
            return ((max <= 0) ? 0f : (((float)current) / ((float)max)));
        }

        public int GetNum(uint id)
        {
            cActiveMission missionData = this.FindActiveMission(id);
            if (missionData == null)
            {
                return 0;
            }
            return missionData.masterData.Num;
        }

        public bool GetComplete(uint id)
        {
            cActiveMission missionData = this.FindActiveMission(id);
            if (missionData == null)
            {
                return false;
            }
            return missionData.missionData.Clear;
        }

        public string GetTitleOfParent(int id)
        {
            sMissionParentData data = this.m_Parents.FirstOrDefault<sMissionParentData>(x => ((long)x.ID) == id);
            return (data != null) ? data.Description : string.Empty;
        }

        public string GetBannerNameOfParent(int id)
        {
            sMissionParentData data = this.m_Parents.FirstOrDefault<sMissionParentData>(x => ((long)x.ID) == id);
            return (data != null) ? data.Banner : string.Empty;
        }

        public string GetEndAtOfParent(int id)
        {
            sMissionParentData data = this.m_Parents.FirstOrDefault<sMissionParentData>(x => ((long)x.ID) == id);
            return (data != null) ? data.EndAt : string.Empty;
        }

        public string GetTitle(uint id)
        {
            cActiveMission missionData = this.FindActiveMission(id);
            return missionData.missionData.Title;
        }

        public string GetDetail(uint id)
        {
            cActiveMission missionData = this.FindActiveMission(id);
            return missionData.missionData.Description;
        }

        /// <summary>
        /// A mission can be started if its master record names either a scene or an external URL.
        /// </summary>
        public bool CanChallenge(uint id)
        {
            cActiveMission missionData = this.FindActiveMission(id);
            if (missionData == null)
            {
                return false;
            }
            return ((string.IsNullOrEmpty(missionData.masterData.Scene) == false) || (string.IsNullOrEmpty(missionData.masterData.ExternalMissionURL) == false));
        }

        /// <summary>
        /// Always returns a callable coroutine factory, so callers need no null check. Only
        /// ExternalMission types get real behaviour, and any other type or an unknown ID gets noop.
        /// </summary>
        public Func<uint, IEnumerator> getOnChallenge(uint id)
        {
            cActiveMission missionData = this.FindActiveMission(id);
            if (missionData == null)
            {
                return new Func<uint, IEnumerator>(this.noop);
            }
            if (missionData.masterData.Type == eMissionType.ExternalMission)
            {
                return new Func<uint, IEnumerator>(this.SendExternalMission);
            }
            return new Func<uint, IEnumerator>(this.noop);
        }

        private IEnumerator noop(uint id)
        {
            yield break;
        }

        /// <summary>
        /// The filter finds at most one ID, because the active list holds one entry per ID. The
        /// order matters: the server is told the mission is cleared, then the URL opens in the
        /// browser, then any pending notices run, such as the one UpdateClearMission can queue.
        /// </summary>
        public IEnumerator SendExternalMission(uint id)
        {
            IEnumerable<cActiveMission> reviewMissionList = this.m_ActiveMissionData.Where<cActiveMission>(x => x.masterData.Type == eMissionType.ExternalMission);
            uint[] openExternalMission = reviewMissionList.Where(x => x.missionData.ID == id).Select<cActiveMission, uint>(x => x.missionData.ID).ToArray<uint>();
            if (openExternalMission.Length == 0)
            {
                Debug.LogError("[SendUnOpenExternalMission] ID:" + id);
            }
            else
            {
                yield return cGameManager.StartCoroutine(cGameManager.GetInstance().ParamManager.GameServer.SendClearMission(openExternalMission));
                string url = this.GetURL(id);
                if (string.IsNullOrEmpty(url) == false)
                {
                    Application.OpenURL(url);
                }
                cGameManager gameMng = cGameManager.GetInstance();
                if (gameMng.Notice.Check())
                {
                    yield return cGameManager.StartCoroutine(gameMng.Notice.Execute());
                }
            }
        }

        /// <summary>
        /// Returns the first active entry whose server mission ID matches, or null if there is
        /// none.
        /// </summary>
        private cActiveMission FindActiveMission(uint id)
        {
            if (this.m_ActiveMissionData == null)
            {
                Debug.LogWarning("mission not initialized");
                return null;
            }
            cActiveMission fdata = this.m_ActiveMissionData.FirstOrDefault<cActiveMission>(x => x.missionData.ID == id);
            return fdata;
        }

        /// <summary>
        /// Scans the whole master table, not just the active missions. Records without an
        /// achievement ID for this platform are skipped. The reservation passes the mission ID, not
        /// the achievement string.
        /// </summary>
        public void SendAchivement(eMissionType type)
        {
            IEnumerable<sMissionData> Achivements = this.m_Data.Where<sMissionData>(x => x.Type == type);
            foreach (sMissionData achivement in Achivements)
            {
                if (string.IsNullOrEmpty(achivement.AchievementID))
                {
                    continue;
                }
                cMbGameCenter.reserveAchivementGameMission(achivement.ID, 1);
            }
        }

        /// <summary>
        /// Param1 holds the facility for FacilityShopBuy records, so only records for the facility
        /// that was bought are reserved.
        /// </summary>
        public void SendShopBuyAchivement(eFacility facilityID)
        {
            IEnumerable<sMissionData> Achivements = this.m_Data.Where<sMissionData>(x => x.Type == eMissionType.FacilityShopBuy);
            foreach (sMissionData achivement in Achivements)
            {
                if (string.IsNullOrEmpty(achivement.AchievementID) || (achivement.Param1 != ((int)facilityID)))
                {
                    continue;
                }
                cMbGameCenter.reserveAchivementGameMission(achivement.ID, 1);
            }
        }

        /// <summary>
        /// QuestClear records match on quest ID in Param1 and difficulty in Param4. The quest's
        /// table entry is looked up first, and scenario-genre quests then go on to the
        /// all-missions-cleared check for their story.
        /// </summary>
        public void SendQuestClearAchivement(int id, eQuestDifficulty difficulty)
        {
            cGameParamManager pm = cGameManager.GetInstance().ParamManager;
            cQuestInfomation info = pm.QuestTable.get(id);
            IEnumerable<sMissionData> Achivements = this.m_Data.Where<sMissionData>(x => x.Type == eMissionType.QuestClear);
            foreach (sMissionData achivement in Achivements)
            {
                if (string.IsNullOrEmpty(achivement.AchievementID) || ((achivement.Param1 != id) || (achivement.Param4 != ((int)difficulty))))
                {
                    continue;
                }
                cMbGameCenter.reserveAchivementGameMission(achivement.ID, 1);
            }
            if (info.Genre == eQuestGenre.Scenario)
            {
                this.CheckSenarioAllMissionClear(info.Story, difficulty);
            }
        }

        /// <summary>
        /// QuestMissionAllClear records match on scenario in Param1 and difficulty in Param2. The
        /// quest table is asked whether every mission of that scenario and difficulty is cleared,
        /// once for each matching record, before the reservation is made.
        /// </summary>
        private void CheckSenarioAllMissionClear(int senario, eQuestDifficulty difficulty)
        {
            cGameParamManager pm = cGameManager.GetInstance().ParamManager;
            IEnumerable<sMissionData> Achivements = this.m_Data.Where<sMissionData>(x => x.Type == eMissionType.QuestMissionAllClear);
            foreach (sMissionData achivement in Achivements)
            {
                if (string.IsNullOrEmpty(achivement.AchievementID) || ((achivement.Param1 != senario) || (achivement.Param2 != ((int)difficulty))))
                {
                    continue;
                }
                bool result = pm.QuestTable.checkScenarioMissionClear(senario, difficulty);
                if (result ==  true)
                {
                    cMbGameCenter.reserveAchivementGameMission(achivement.ID, 1);
                }
            }
        }

        /// <summary>
        /// The value read after the last master record in Load, or 0 before Load runs.
        /// </summary>
        public uint ReviewNo
        {
            get
            {
                return this.m_ReviewNo;
            }
        }

        /// <summary>
        /// One parent group from the server, a copy of cMissionParentParam without its child
        /// missions. Because it is a class, lookups with FirstOrDefault can return null.
        /// </summary>
        public class sMissionParentData
        {
            public uint ID;
            public bool Clear;
            public bool Acquisition;
            public int Category;
            public cItemParam[] Rewards;
            public uint No;
            public string Banner;
            public string EndAt;
            public string Description;
            public int Priotiry;
        }

        /// <summary>
        /// Links a master record with the server's live state for a mission and the parent group it
        /// was added under. masterData is a struct, so it holds a copy taken from m_Data.
        /// </summary>
        private class cActiveMission
        {
            public cMission.sMissionData masterData;
            public cMissionParam missionData;
            public int ParentID;
        }

        /// <summary>
        /// One master-table record as Load reads it. Its field order here differs from the read
        /// order in Load.
        /// </summary>
        private struct sMissionData
        {
            public uint ID;
            public uint No;
            public eMissionType Type;
            public int Param1;
            public int Param2;
            public int Param3;
            public int Param4;
            public int Num;
            public eItemCategory ItemCategory;
            public uint ItemID;
            public int ItemCount;
            public string AchievementID;
            public eMissionCategory MissionCategory;
            public bool Opened;
            public string Scene;
            public string ExternalMissionURL;
            public int ParentID;
        }
    }
}
