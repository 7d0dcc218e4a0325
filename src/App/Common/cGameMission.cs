/*
 * Tracks a fixed table of game missions. load fills each slot's type, target, reward and open
 * state from a binary stream, and update takes the completion bits. Gameplay hooks pick a mission
 * type and a measured value and pass them with a checker to the private reserveComplete, which
 * marks every opened slot of that type whose target the value meets. Reservations stay in a second
 * flag set until the send coroutine reports each one to the game server; an OK reply moves it to
 * the completed set and posts a notice. The other methods read the table for display: titles,
 * rewards, scenes and progress.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.App.Home;
using Samurai.Network;

namespace Samurai.App.Common
{
	public class cGameMission
	{
		private const int DayMax=31;

		struct sGameMission{
			public eGameMissionType Type;
			public int Param;
			public eItemCategory ItemCategory;
			public uint ItemID;
			public string AchievementID;
			public bool Opened;
		}
		
		/// <summary>
		/// Filled on first use by the ParamManager property; checkAgain reads this field directly
		/// instead of the property.
		/// </summary>
		private cGameParamManager m_ParamManager;
		private sGameMission[] m_Data;

		/// <summary>
		/// Missions the server has accepted, one bit per slot; set through update and by send after
		/// an OK reply.
		/// </summary>
		private cFlag m_CompleteFlag;
		/// <summary>
		/// Missions met locally but not yet sent; set by reserveComplete(id) and cleared by send
		/// after an OK reply.
		/// </summary>
		private cFlag m_ReserveFlag;

		public cGameMission()
		{
			// The mission table has a fixed size of eGameMission.Max slots, indexed by the eGameMission value;
			// load, reserve and send all loop to the same bound.
			m_Data=new sGameMission[(int)eGameMission.Max];
			m_CompleteFlag=new cFlag((int)eGameMission.Max);
			m_ReserveFlag=new cFlag((int)eGameMission.Max);
		}

		/// <summary>
		/// Fetches the parameter manager from the game manager singleton on first access and reuses
		/// the cached one afterwards.
		/// </summary>
		private cGameParamManager ParamManager
		{
			get {
				if(m_ParamManager==null){
					m_ParamManager=cGameManager.GetInstance().ParamManager;
				}
				return m_ParamManager;
			}
		}

		/// <summary>
		/// Passes the given flag words to the completion set; send skips any slot that is complete,
		/// so a reservation for a slot completed here is not sent again.
		/// </summary>
		public void update(uint[] flag)
		{
			m_CompleteFlag.update(flag);
		}

		public bool getComplete(eGameMission id)
		{
			return m_CompleteFlag.check((int)id);
		}

		private bool getReserved(eGameMission id)
		{
			return m_ReserveFlag.check((int)id);
		}

		public eGameMissionType getType(eGameMission id)
		{
			return m_Data[(int)id].Type;
		}

		public int getParam(eGameMission id)
		{
			return m_Data[(int)id].Param;
		}

		/// <summary>
		/// Builds a new item from the slot's reward category and ID on every call.
		/// </summary>
		public cItem Reward(eGameMission id)
		{
			return new cItem(m_Data[(int)id].ItemCategory,m_Data[(int)id].ItemID);
		}

		public bool checkOpened(eGameMission id)
		{
			return m_Data[(int)id].Opened;
		}

		public string getAchievementID(eGameMission id)
		{
			return m_Data[(int)id].AchievementID;
		}

		/// <summary>
		/// Reads eGameMission.Max records in slot order: Type as an unsigned short, Param as a
		/// signed short, item category, item ID, an open flag where any nonzero value counts as
		/// opened, then two strings.
		/// </summary>
		public void load(cBinaryReader reader)
		{
			for(int i=0;i<(int)eGameMission.Max;i++){
				m_Data[i].Type=(eGameMissionType)reader.getUShort();
				m_Data[i].Param=(int)(reader.getShort());
				m_Data[i].ItemCategory=(eItemCategory)reader.getUShort();
				m_Data[i].ItemID=reader.getUShort();
				m_Data[i].Opened=(0!=reader.getUShort());

				m_Data[i].AchievementID=null;

				// Both strings are always read so the stream stays aligned for the next record;
				// iPhone keeps the first as the achievement ID, Android the second, and other
				// platforms keep neither, leaving it null.
				if(Application.platform==RuntimePlatform.IPhonePlayer)
				{
					m_Data[i].AchievementID=reader.getString();

					reader.getString();
				}
				else if(Application.platform==RuntimePlatform.Android)
				{
					reader.getString();
					m_Data[i].AchievementID=reader.getString();
				}
				else {
					reader.getString();
					reader.getString();
				}
			}
		}

		/// <summary>
		/// Compares the measured value with one mission slot; the check* methods below have this
		/// shape and are passed to reserveComplete.
		/// </summary>
		private delegate bool Checker(eGameMission id,int param);

		/// <summary>
		/// Walks every slot from No001 up to Max and reserves each opened slot of the given type
		/// whose checker returns true, so one call can reserve several slots of a type, such as
		/// different level targets. Slots that are not opened are never passed to the checker.
		/// </summary>
		private void reserveComplete(eGameMissionType typeid,int param,Checker checker)
		{
			for(eGameMission i=eGameMission.No001;i<eGameMission.Max;i++){
				if(m_Data[(int)i].Opened){
					if(m_Data[(int)i].Type==typeid){
						if(checker(i,param)){
							reserveComplete(i);
						}
					}
				}
			}
		}

		/// <summary>
		/// Sets the reserve bit only for a mission that is neither complete nor already reserved,
		/// so repeated triggers do nothing and completed missions are never reserved again.
		/// </summary>
		public void reserveComplete(eGameMission id)
		{
			if(!getComplete(id)){
				if(!getReserved(id)){
					m_ReserveFlag.on((int)id);
				}
			}
		}

		/// <summary>
		/// Coroutine that sends reserved, incomplete missions one at a time, waiting for each
		/// server call before starting the next. On a reply other than OK both flags are left
		/// unchanged, so the mission stays reserved and is sent again on a later call.
		/// </summary>
		public IEnumerator send()
		{
			for(eGameMission id=eGameMission.No001;id<eGameMission.Max;id++){
				//未達成かつ達成予定の実績を送信する
				if(!getComplete(id)){
					if(getReserved(id)){
						cGameServer server=ParamManager.GameServer;
						yield return cGameManager.StartCoroutine(server.sendGameMission(id));
						
						if(server.ResponseCode==eApiResponseCode.OK){
							m_CompleteFlag.on((int)id);
							m_ReserveFlag.off((int)id);

							notice(id);
						}
					}
				}
			}
		}

		/// <summary>
		/// Formats the completion message with the mission's title and adds it to the game
		/// manager's notice list.
		/// </summary>
		private void notice(eGameMission id)
		{
			string title=Text.Get("GameMissionCompleteTitle");
			string text=string.Format(Text.Get("GameMissionComplete"),getTitle(id));
			cGameManager.GetInstance().Notice.Add(title,text);
		}

		/// <summary>
		/// Accepts every slot of the type; the Game Center reservation gets the slot's own Param
		/// rather than the caller's value.
		/// </summary>
		private bool checkNone(eGameMission id,int param)
		{
			cMbGameCenter.reserveAchivementGameMission((uint)id,getParam(id));

			return true;
		}
		/// <summary>
		/// Exact match, used for scenario stories: clearing story 3 reserves only slots whose Param
		/// is 3. The Game Center call runs for every slot checked, even when the values differ.
		/// </summary>
		private bool checkEqual(eGameMission id,int param)
		{
			cMbGameCenter.reserveAchivementGameMission((uint)id,param);

			return (param==getParam(id));
		}
		/// <summary>
		/// Threshold match: a measured value of 25 meets slots with Param 20 or 25 but not 30.
		/// </summary>
		private bool checkEqualOver(eGameMission id,int param)
		{
			cMbGameCenter.reserveAchivementGameMission((uint)id,param);

			return (param>=getParam(id));
		}
		/// <summary>
		/// Met when the value is at or below the slot's Param.
		/// </summary>
		private bool checkEqualUnder(eGameMission id,int param)
		{
			cMbGameCenter.reserveAchivementGameMission((uint)id,param);

			return (param<=getParam(id));
		}

		/// <summary>
		/// Reserves the missions for the cleared quest's genre, then always rechecks player level,
		/// kunoichi count and samurai collection, whatever the genre; the tutorial genre adds
		/// nothing of its own.
		/// </summary>
		public void clearQuest(int id,eQuestDifficulty difficulty,int playerlevel)
		{
			cQuestInfomation info=ParamManager.QuestTable.get(id);
			switch(info.Genre){
			case eQuestGenre.Scenario:
				clearScenarioQuest(info.Story,difficulty);
				clearScenarioQuestMission(info.Story,difficulty);
				break;

			case eQuestGenre.Week:
				clearWeeklyQuests();
				break;

			case eQuestGenre.Material:
				clearMaterialQuests();
				break;

			case eQuestGenre.CommandMaterial:
				clearCommandMaterialQuests();
				break;

			case eQuestGenre.RarityUpMaterial:
				clearRarityUpMaterialQuests();
				break;

			case eQuestGenre.Chara:
				clearCharaQuests(id);
				break;

			case eQuestGenre.Tutorial:
				break;
			}

			getPlayerLevel(playerlevel);
			getKunoichi();
			getSamurai();
		}

		/// <summary>
		/// Acts only when the quest table reports the story cleared at this difficulty. Normal,
		/// Hard and VeryHard map to No036 to No038 and any other difficulty to No039, then slots
		/// whose Param equals the story number are reserved.
		/// </summary>
		private void clearScenarioQuest(int story,eQuestDifficulty difficulty)
		{
			if(ParamManager.QuestTable.checkScenarioClear(story,difficulty)){
				eGameMissionType ＭissionType;
				switch(difficulty){
				case eQuestDifficulty.Normal:
					ＭissionType=eGameMissionType.No036;
					break;

				case eQuestDifficulty.Hard:
					ＭissionType=eGameMissionType.No037;
					break;

				case eQuestDifficulty.VeryHard:
					ＭissionType=eGameMissionType.No038;
					break;

				default:
					ＭissionType=eGameMissionType.No039;
					break;
				}
				reserveComplete(ＭissionType,story,checkEqual);
			}
		}

		/// <summary>
		/// Same mapping as clearScenarioQuest, onto No040 to No043, but gated on the story's
		/// mission-clear check.
		/// </summary>
		private void clearScenarioQuestMission(int story,eQuestDifficulty difficulty)
		{
			if(ParamManager.QuestTable.checkScenarioMissionClear(story,difficulty)){
				eGameMissionType ＭissionType;
				switch(difficulty){
				case eQuestDifficulty.Normal:
					ＭissionType=eGameMissionType.No040;
					break;
					
				case eQuestDifficulty.Hard:
					ＭissionType=eGameMissionType.No041;
					break;
					
				case eQuestDifficulty.VeryHard:
					ＭissionType=eGameMissionType.No042;
					break;
					
				default:
					ＭissionType=eGameMissionType.No043;
					break;
				}
				reserveComplete(ＭissionType,story,checkEqual);
			}
		}

		private void clearWeeklyQuests()
		{
			if(ParamManager.QuestTable.checkWeekClear()){
				reserveComplete(eGameMissionType.No044,0,checkNone);
			}
		}

		private void clearMaterialQuests()
		{
			if(ParamManager.QuestTable.checkMaterialClear()){
				reserveComplete(eGameMissionType.No045,0,checkNone);
			}
		}

		private void clearCommandMaterialQuests()
		{
			if(ParamManager.QuestTable.checkCommandMaterialClear()){
				reserveComplete(eGameMissionType.No046,0,checkNone);
			}
		}

		private void clearRarityUpMaterialQuests()
		{
			if(ParamManager.QuestTable.checkRarityUpMaterialClear()){
				reserveComplete(eGameMissionType.No047,0,checkNone);
			}
		}

		/// <summary>
		/// Scans samurai IDs from No0001 while their value is below 1000; the first samurai whose
		/// special command quest is this quest reserves No020 and ends the scan.
		/// </summary>
		private void clearCharaQuests(int qid)
		{
			for(eSamurai sid=eSamurai.No0001;(int)sid<1000;sid++){
				cSamuraiData sdata=ParamManager.getSamuraiData(sid);
				if(sdata.SpecialCommandQuest==qid){
					reserveComplete(eGameMissionType.No020,0,checkNone);
					break;
				}
			}
		}


		private void getPlayerLevel(int level)
		{
			reserveComplete(eGameMissionType.No002,level,checkEqualOver);
		}

		private void getKunoichi()
		{
			int count=ParamManager.Player.KunoichiList.Count;
			reserveComplete(eGameMissionType.No003,count,checkEqualOver);
		}

		/// <summary>
		/// Reserves No004 against the count from getSamuraiCount, and No019 as soon as one owned
		/// samurai has rarity eRare.Level5.
		/// </summary>
		public void getSamurai()
		{
			reserveComplete(eGameMissionType.No004,getSamuraiCount(),checkEqualOver);

			foreach(cSamurai chr in ParamManager.Player.SamuraiList){
				if(chr.Rare==eRare.Level5){
					reserveComplete(eGameMissionType.No019,0,checkNone);
					break;
				}
			}
		}

		public void getSamuraiSlot()
		{
			int param=ParamManager.Player.SamuraiSlotCount;
			reserveComplete(eGameMissionType.No005,param,checkEqualOver);
		}

		public void getWeaponSlot()
		{
			int param=ParamManager.Player.WeaponSlotCount;
			reserveComplete(eGameMissionType.No006,param,checkEqualOver);
		}

		public void getFriend()
		{
			int param=ParamManager.Player.FriendList.Count;
			reserveComplete(eGameMissionType.No008,param,checkEqualOver);
		}

		public void getAppealSamuraiUsed()
		{
			int param=(int)ParamManager.Player.SamuraiUsedCount;
			reserveComplete(eGameMissionType.No009,param,checkEqualOver);
		}

		public void getSamuraiLevel(int level)
		{
			reserveComplete(eGameMissionType.No022,level,checkEqualOver);
		}


		public void getWeaponLevel(cWeapon wep)
		{
			reserveComplete(eGameMissionType.No026,wep.Level,checkEqualOver);
		}

		/// <summary>
		/// Returns without reserving when the facility is missing or has no mission type in the
		/// switch below; otherwise the facility's current level is compared with the targets of the
		/// matching type.
		/// </summary>
		public void getFacilityLevel(eFacility id)
		{
			cFacilityBase fac=ParamManager.getFacility(id);
			if(fac==null)return;

			eGameMissionType missionType;
			switch(id){
			case eFacility.Spa:
				missionType=eGameMissionType.No027;
				break;

			case eFacility.Casino:
				missionType=eGameMissionType.No028;
				break;

			case eFacility.Training:
				missionType=eGameMissionType.No029;
				break;

			case eFacility.Pharmacy:
				missionType=eGameMissionType.No030;
				break;

			case eFacility.Smith:
				missionType=eGameMissionType.No031;
				break;

			case eFacility.Market:
				missionType=eGameMissionType.No032;
				break;

			case eFacility.Store:
				missionType=eGameMissionType.No033;
				break;

			default:
				return;
			}
			reserveComplete(missionType,fac.Level,checkEqualOver);
		}

		public void sendReview()
		{
			reserveComplete(eGameMissionType.No001,0,checkNone);
		}

		public void playGacha()
		{
			reserveComplete(eGameMissionType.No010,0,checkNone);
		}

		public void compositeSamurai()
		{
			reserveComplete(eGameMissionType.No011,0,checkNone);
		}

		public void compositeWeapon()
		{
			reserveComplete(eGameMissionType.No012,0,checkNone);
		}

		public void useSpa()
		{
			reserveComplete(eGameMissionType.No013,0,checkNone);
		}

		/// <summary>
		/// Besides the casino use mission, reserves No034 when the drum-up count equals its
		/// maximum.
		/// </summary>
		public void playCasino()
		{
			reserveComplete(eGameMissionType.No014,0,checkNone);

			cFacilityCasino casino=ParamManager.Casino;
			if(casino.DrumUpCount==casino.DrumUpLimitMax){
				reserveComplete(eGameMissionType.No034,0,checkNone);
			}
		}

		public void useTraining()
		{
			reserveComplete(eGameMissionType.No015,0,checkNone);
		}

		public void createItem()
		{
			reserveComplete(eGameMissionType.No016,0,checkNone);
		}

		public void useMarket()
		{
			reserveComplete(eGameMissionType.No017,0,checkNone);
		}

		public void useStore()
		{
			reserveComplete(eGameMissionType.No018,0,checkNone);
		}

		public void rarityUpSamurai()
		{
			reserveComplete(eGameMissionType.No021,0,checkNone);
		}

		public void equipCompleteSamurai()
		{
			reserveComplete(eGameMissionType.No023,0,checkNone);
		}

		public void growSamurai()
		{
			reserveComplete(eGameMissionType.No024,0,checkNone);
		}

		public void progressWeapon()
		{
			reserveComplete(eGameMissionType.No025,0,checkNone);
		}

		public void clearTutorial()
		{
			reserveComplete(eGameMissionType.No035,0,checkNone);
		}

		/// <summary>
		/// Gives the scene to open for an unfinished mission, or null when the mission is complete
		/// or its type has no destination; facility types go through getFacilityScene.
		/// </summary>
		public string getScene(eGameMission id)
		{
			if(getComplete(id))return null;

			switch(m_Data[(int)id].Type){
			case eGameMissionType.No001:
				return null;

			case eGameMissionType.No004:
			case eGameMissionType.No010:
			case eGameMissionType.No019:
				return "HomeGacha";

			case eGameMissionType.No005:
			case eGameMissionType.No006:
				return "HomeMyPageStore";

			case eGameMissionType.No008:
			case eGameMissionType.No009:
				return "HomeFriendList";

			case eGameMissionType.No012:
			case eGameMissionType.No025:
			case eGameMissionType.No026:
				return "HomeWeaponList";

			case eGameMissionType.No020:
				return "HomeQuestSelect?Argument=1";

			case eGameMissionType.No011:
			case eGameMissionType.No021:
			case eGameMissionType.No022:
			case eGameMissionType.No023:
			case eGameMissionType.No024:
				return "HomeUnitGrowthDetail";

			case eGameMissionType.No013:
			case eGameMissionType.No027:
				return getFacilityScene(eFacility.Spa);

			case eGameMissionType.No014:
			case eGameMissionType.No028:
			case eGameMissionType.No034:
				return getFacilityScene(eFacility.Casino);

			case eGameMissionType.No015:
			case eGameMissionType.No029:
				return getFacilityScene(eFacility.Training);

			case eGameMissionType.No016:
			case eGameMissionType.No030:
				return getFacilityScene(eFacility.Pharmacy);

			case eGameMissionType.No031:
				return getFacilityScene(eFacility.Smith);

			case eGameMissionType.No017:
			case eGameMissionType.No032:
				return getFacilityScene(eFacility.Market);

			case eGameMissionType.No018:
			case eGameMissionType.No033:
				return getFacilityScene(eFacility.Store);

			case eGameMissionType.No002:
			case eGameMissionType.No036:
			case eGameMissionType.No037:
			case eGameMissionType.No038:
			case eGameMissionType.No039:
			case eGameMissionType.No040:
			case eGameMissionType.No041:
			case eGameMissionType.No042:
			case eGameMissionType.No043:
				return "HomeQuestSelect?Argument=0";

			case eGameMissionType.No044:
			case eGameMissionType.No045:
			case eGameMissionType.No046:
			case eGameMissionType.No047:
				return "HomeQuestSelect?Argument=2";

			default:
				return null;
			}
		}

		/// <summary>
		/// Opens the facility's own scene once the player's level reaches its open level, otherwise
		/// the facilities list; getFacility must return a facility for every id passed here, as its
		/// result is used without a null check.
		/// </summary>
		private string getFacilityScene(eFacility id)
		{
			cFacilityBase fac=ParamManager.getFacility(id);
			if(ParamManager.Player.Level>=fac.OpenLevel){
				switch(id){
				case eFacility.Spa:
					return "HomeSpa";
					
				case eFacility.Casino:
					return "HomeCasino";
					
				case eFacility.Training:
					return "HomeTraining";
					
				case eFacility.Pharmacy:
					return "HomePharmacy";
					
				case eFacility.Smith:
					return "HomeSmith";
					
				case eFacility.Market:
					return "HomeMarket";
					
				case eFacility.Store:
					return "HomeStore";
					
				default:
					return null;
				}
			}
			return "HomeFacilities";
		}

		/// <summary>
		/// Returns count/max in the range 0 to 1, with the slot's Param as max. A completed mission
		/// shows full, with a negative Param treated as 1. Otherwise count is the live value for
		/// measured types, and other types report 0 of 1. Example: Param 10 with 7 friends gives
		/// 0.7; 12 friends is clamped to 10 and gives 1.0.
		/// </summary>
		public float getProgress(eGameMission id,out int count,out int max)
		{
			count=0;
			max=m_Data[(int)id].Param;

			bool check=getComplete(id);
			if(check){
				if(max<0){
					max=1;
				}
				count=max;
			}
			else {
				switch(m_Data[(int)id].Type){
				case eGameMissionType.No004:
					count=getSamuraiCount();
					break;

				case eGameMissionType.No005:
					count=ParamManager.Player.SamuraiSlotCount;
					break;

				case eGameMissionType.No006:
					count=ParamManager.Player.WeaponSlotCount;
					break;

				case eGameMissionType.No008:
					count=ParamManager.Player.FriendList.Count;
					break;

				case eGameMissionType.No009:
					count=(int)ParamManager.Player.SamuraiUsedCount;
					break;

				case eGameMissionType.No022:
					count=getSamuraiLevelMax();
					break;

				case eGameMissionType.No026:
					count=getWeaponLevelMax();
					break;

				case eGameMissionType.No027:
					count=ParamManager.getFacility(eFacility.Spa).Level;
					break;

				case eGameMissionType.No028:
					count=ParamManager.getFacility(eFacility.Casino).Level;
					break;

				case eGameMissionType.No029:
					count=ParamManager.getFacility(eFacility.Training).Level;
					break;

				case eGameMissionType.No030:
					count=ParamManager.getFacility(eFacility.Pharmacy).Level;
					break;

				case eGameMissionType.No031:
					count=ParamManager.getFacility(eFacility.Smith).Level;
					break;

				case eGameMissionType.No032:
					count=ParamManager.getFacility(eFacility.Market).Level;
					break;

				case eGameMissionType.No033:
					count=ParamManager.getFacility(eFacility.Store).Level;
					break;

				case eGameMissionType.No002:
					count=ParamManager.Player.Level;
					break;

				case eGameMissionType.No003:
					count=ParamManager.Player.KunoichiList.Count;
					break;

				default:
					count=(check?1:0);
					max=1;
					break;
				}
			}

			if(count>max)count=max;

			// A max of zero or below yields 0 rather than dividing by it.
			return (max<=0?0:(float)count/(float)max);
		}

		/// <summary>
		/// Counts Master samurai whose ID does not appear again later in the list; non-Master
		/// entries and earlier duplicates are subtracted from the total. Example: [A Master, B not
		/// Master, A Master] starts at 3, drops the first A because a later A exists, drops B for
		/// not being Master, and gives 1.
		/// </summary>
		private int getSamuraiCount()
		{
			List<cSamurai> samuraimlist=ParamManager.Player.SamuraiList;
			int allcount=samuraimlist.Count;
			int count=allcount;
			// The last entry has no later duplicate to compare with, so it is handled separately
			// after the loop, and only when the list is not empty.
			for(int i=0;i<allcount-1;i++){
				if(samuraimlist[i].Data.FeedType!=eSamuraiFeedType.Master){
					count--;
					continue;
				}
				for(int j=i+1;j<allcount;j++){
					if(samuraimlist[i].ID==samuraimlist[j].ID){
						count--;
						break;
					}
				}
			}

			if(allcount>0 && samuraimlist[allcount-1].Data.FeedType!=eSamuraiFeedType.Master){
				count--;
			}

			return count;
		}

		/// <summary>
		/// Highest level among owned samurai, or 0 when there are none; getWeaponLevelMax does the
		/// same for weapons.
		/// </summary>
		private int getSamuraiLevelMax()
		{
			int level=0;
			foreach(cSamurai chr in ParamManager.Player.SamuraiList){
				if(level<chr.Level)level=chr.Level;
			}

			return level;
		}

		private int getWeaponLevelMax()
		{
			int level=0;
			foreach(cWeapon chr in ParamManager.Player.WeaponList){
				if(level<chr.Level)level=chr.Level;
			}
			
			return level;
		}

		/// <summary>
		/// Builds the text key from the slot number padded to three digits, such as
		/// GameMissionName007 for slot 7, and formats that text with the slot's Param.
		/// </summary>
		public string getTitle(eGameMission id)
		{
			string id2=string.Format("{0:000}",(int)id);
			return string.Format(Text.Get("GameMissionName"+id2),m_Data[(int)id].Param);
		}

		/// <summary>
		/// Counts opened slots, the only ones reserveComplete considers.
		/// </summary>
		public int getCount()
		{
			int count=0;
			foreach(sGameMission data in m_Data){
				if(data.Opened){
					count++;
				}
			}
			return count;
		}

		public bool checkReserved()
		{
			return m_ReserveFlag.NotClean;
		}

		/// <summary>
		/// Re-evaluates the missions that depend on current player state rather than on a single
		/// action, and reports whether any reservation is now pending so the caller can run send.
		/// </summary>
		public bool checkAgain()
		{
			getFriend();

			getPlayerLevel(ParamManager.Player.Level);
			getKunoichi();

			getSamuraiSlot();
			getWeaponSlot();

			// Tries facility values 0 to 7; values with no mission mapping are skipped inside
			// getFacilityLevel.
			for(int i=0;i<8;i++){
				getFacilityLevel((eFacility)i);
			}

			// The field is already filled here because the calls above read ParamManager through
			// the property.
			if(m_ParamManager.TutorialTable.IsFinishFirstTutorial){
				clearTutorial();
			}

			return checkReserved();
		}
	}	
}
