/*
 * Tracks daily mission progress. load reads each mission's definition from a binary reader.
 * Gameplay hooks such as playGacha or clearQuest route to check, which bumps the count of each
 * opened, uncleared mission of the matching type, recomputes Clear and marks it pending through
 * Update. send then posts each pending mission to the game server one at a time, clearing Update
 * and posting a completion notice on success. update applies server counts only to missions with
 * no pending local change, so local increments are not overwritten before they are sent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Samurai;
using Samurai.App.Common;
using Samurai.Network;

namespace Samurai.App.Common
{
	public class cDailyMission
	{
		/// <summary>
		/// A value type held in an array, so every change is made in place through m_Data[idx]
		/// rather than on a copy.
		/// </summary>
		struct sDailyMission
		{
			public eDailyMissionType	Type;			// 種別
			public int					Param;			// クリア条件
			public int					Param2;			// 拡張パラメータ
			public eItemCategory		ItemCategory;	// 報酬カテゴリー
			public uint					ItemID;			// 報酬ID
			public int					Count;			// クリア数
			public bool					Clear;			// クリアしているかどうか
			public bool					Update;			// サーバーから取得した値を更新したかどうか
			public bool					Opened;			// 開催中かどうか
		}

		sDailyMission[]	m_Data;

		public cDailyMission()
		{	
			// One slot per eDailyMission value below Total, indexed by casting the enum to int.
			m_Data = new sDailyMission[(int)eDailyMission.Total];
		}

		public void update(int[] count)
		{
			// Stops at the end of the shorter of the two arrays; missions with a pending local
			// change keep their own count and Clear.
			for( eDailyMission i=eDailyMission.No001; i<eDailyMission.Total; ++i ){
				int idx = (int)i;
				if( idx >= count.Length ){
					break;
				}
				if( !m_Data[idx].Update ){
					m_Data[idx].Count = count[idx];
					// Clear is derived again from the server count: with Param 3, a count of 3 is
					// cleared and a count of 2 is not.
					m_Data[idx].Clear = (m_Data[idx].Count >= m_Data[idx].Param);
				}
			}
		}

		public void clear()
		{
			// Resets count and Clear in every slot but leaves Update, so checkReserved still
			// reports pending sends.
			for( int i=0; i<(int)eDailyMission.Total; ++i ) {
				m_Data[i].Count = 0;
				m_Data[i].Clear = false;
			}
		}

		public void load(cBinaryReader reader)
		{
			// Reads six ushorts per slot in this order for every value from None up to Total;
			// Count is zeroed, while Clear and Update keep their earlier values.
			for( eDailyMission i=eDailyMission.None; i<eDailyMission.Total; ++i ){
				int idx = (int)i;
				m_Data[idx].Type		= (eDailyMissionType)reader.getUShort();
				m_Data[idx].Param		= (int)reader.getUShort();
				m_Data[idx].Param2		= (int)reader.getUShort();
				m_Data[idx].ItemCategory= (eItemCategory)reader.getUShort();
				m_Data[idx].ItemID		= reader.getUShort();
				// Any nonzero value marks the mission as opened.
				m_Data[idx].Opened		= (reader.getUShort() == 0) ? false : true;
				
				m_Data[idx].Count		= 0;
			}
		}

		public bool getComplete(eDailyMission id)
		{
			int idx = (int)id;

			// True only once send has acknowledged the clear, that is Clear with no pending
			// Update.
			return m_Data[idx].Clear && !m_Data[idx].Update;
		}

		public IEnumerator send()
		{
			cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;

			for( eDailyMission id=eDailyMission.No001; id<eDailyMission.Total; ++id ){
				int idx = (int)id;
				if( m_Data[idx].Update ){
					// Each pending mission is its own awaited request; a non-OK response leaves
					// Update set so that a later send retries it.
					yield return cGameManager.StartCoroutine( server.sendDailyMission( id, m_Data[idx].Clear, m_Data[idx].Count) );
					if( server.ResponseCode == eApiResponseCode.OK ){
						m_Data[idx].Update = false;
						if (m_Data[idx].Clear)
						{
							notice(id);
						}
					}
				}
			}
		}

		private void notice(eDailyMission id)
		{
			string title        = Text.Get("DailyMissionCompleteTitle");
			string description  = string.Format(Text.Get("DailyMissionComplete"), getTitle(id));

			cGameManager.GetInstance().Notice.Add(title, description);
		}

		private void check(eDailyMissionType type)
		{
			// Adds one per call, and cleared or unopened missions are skipped, so the count stops
			// at the first value that reaches Param.
			for( eDailyMission i=eDailyMission.No001; i<eDailyMission.Total; ++i ){
				int idx = (int)i;
				if( type != m_Data[idx].Type ){
					continue;
				}
				if( !m_Data[idx].Opened ){
					continue;
				}
				if( m_Data[idx].Clear ){
					continue;
				}
				m_Data[idx].Count += 1;
				m_Data[idx].Clear = (m_Data[idx].Count >= m_Data[idx].Param);
				m_Data[idx].Update = true;
			}
		}
		/// <summary>
		/// Like the other overload, but Param2 must equal the argument, and checkOpened also
		/// requires the quest named by Param2 to be opened for type No020.
		/// </summary>
		private void check(eDailyMissionType type, int param2)
		{
			for( eDailyMission i=eDailyMission.No001; i<eDailyMission.Total; ++i ){
				int idx = (int)i;
				if( type != m_Data[idx].Type ){
					continue;
				}
				if( !checkOpened(i) ){
					continue;
				}
				if( m_Data[idx].Clear ){
					continue;
				}
				if( m_Data[idx].Param2 != param2 ){
					continue;
				}
				m_Data[idx].Count += 1;
				m_Data[idx].Clear = (m_Data[idx].Count >= m_Data[idx].Param);
				m_Data[idx].Update = true;
			}
		}

		public cItem Reward( eDailyMission id )
		{
			int idx = (int)id;

			return new cItem(m_Data[idx].ItemCategory, m_Data[idx].ItemID);
		}

		public bool checkOpened(eDailyMission id)
		{
			int idx = (int)id;
			if( !m_Data[idx].Opened ){
				return false;
			}

			//　開催形式ごとの判定
			if( m_Data[idx].Type == eDailyMissionType.No020 ){
				cQuestTable questTable = cGameManager.GetInstance().ParamManager.QuestTable;
				cQuestInfomation quest = questTable.get(m_Data[idx].Param2);
				return quest.isOpened;
			}

			return true;
		}

		public void clearQuest(int id)
		{
			cQuestTable questTable = cGameManager.GetInstance().ParamManager.QuestTable;
			// Every genre, including those with no daily type of their own, still reaches
			// clearUniqueQuest, which matches No020 missions whose Param2 is this quest ID.
			eQuestGenre genre = questTable.get(id).Genre;
			switch (genre) {
				case eQuestGenre.Scenario:			clearScenerioQuest();			break;
				case eQuestGenre.Chara:				clearCharaQuest();				break;
				case eQuestGenre.Week:				clearWeekQuest();				break;
				case eQuestGenre.Infinity:			clearInfinityQuest();			break;
				case eQuestGenre.Advent:
				case eQuestGenre.Multi:
				case eQuestGenre.PVP:
					break;
				default:
					break;
			}
			clearUniqueQuest(id);
		}
		private void clearUniqueQuest(int id)
		{
			check(eDailyMissionType.No020, id);
		}
		private void clearScenerioQuest()
		{
			check(eDailyMissionType.No001);
		}
		public void playGacha(int count)
		{
			// Each pull counts as one call to check: with Param 5 and a count of 0, a count of 10
			// leaves Count at 5, because check skips the mission once it is cleared.
			for( int i=0; i<count; ++i ){
				check(eDailyMissionType.No006);
			}
		}
		public void useSpa()
		{
			check(eDailyMissionType.No010);
		}
		public void playCasino()
		{
			check(eDailyMissionType.No012);
		}
		public void playPVP()
		{
			check(eDailyMissionType.No018);
		}

		private void clearCharaQuest()
		{
			check(eDailyMissionType.No002);
		}
		private void clearWeekQuest()
		{
			check(eDailyMissionType.No003);
		}
		private void clearInfinityQuest()
		{
			check(eDailyMissionType.No004);
		}
		public void clearMultiPlayQuest()
		{
			check(eDailyMissionType.No005);
		}

		public void compositeSamurai()
		{
			check(eDailyMissionType.No007);
		}
		public void convertGemToMoney(eGemShopItem id)
		{
			// Only the two money items count toward this mission.
			if( id == eGemShopItem.Money01 || id == eGemShopItem.Money02 ){
				check(eDailyMissionType.No008);
			}
		}
		public void buyItem()
		{
			check(eDailyMissionType.No009);
		}
		public void washFriendKunoichi()
		{
			check(eDailyMissionType.No011);
		}
		public void trainSamurai()
		{
			check(eDailyMissionType.No013);
		}
		public void createItem()
		{
			check(eDailyMissionType.No014);
		}
		public void compositeWeapon()
		{
			check(eDailyMissionType.No015);
		}
		public void buyMaterialInMarcket()
		{
			check(eDailyMissionType.No016);
		}
		public void buyMaterialInStore()
		{
			check(eDailyMissionType.No017);
		}

		public void useBoostItem()
		{
			check(eDailyMissionType.No019);
		}

		// ミッション消化に必要なシーン名を返す(既に済んでいるものはnull)
		// 施設からの場合施設解放状態によってシーン名が変わる
		public string getScene(eDailyMission id)
		{
			// A cleared mission has no destination; otherwise the type picks a fixed scene name or
			// a facility-dependent one, and No004, No018 and unlisted types give null.
			if( m_Data[(int)id].Clear ){
				return null;
			}

			int idx = (int)id;
			switch( m_Data[idx].Type ){
				case eDailyMissionType.No001:
				case eDailyMissionType.No019:	return "HomeQuestSelect?Argument=0";
				case eDailyMissionType.No002:	return "HomeQuestSelect?Argument=1";
				case eDailyMissionType.No003:
				case eDailyMissionType.No020:	return "HomeQuestSelect?Argument=2";
				case eDailyMissionType.No004:	return null;
				case eDailyMissionType.No005:	return "HomeMultiPlay";
				case eDailyMissionType.No006:	return "HomeGacha";
				case eDailyMissionType.No007:	return "HomeUnitGrowthDetail";
				case eDailyMissionType.No008:
				case eDailyMissionType.No009:	return "HomeMyPageStore";
				case eDailyMissionType.No010:	return getFacilityScene( eFacility.Spa );
				case eDailyMissionType.No011:	return getFacilityScene( eFacility.Spa );
				case eDailyMissionType.No012:	return getFacilityScene( eFacility.Casino );
				case eDailyMissionType.No013:	return getFacilityScene( eFacility.Training );
				case eDailyMissionType.No014:	return getFacilityScene( eFacility.Pharmacy );
				case eDailyMissionType.No015:	return getFacilityScene( eFacility.Smith );
				case eDailyMissionType.No016:	return getFacilityScene( eFacility.Market );
				case eDailyMissionType.No017:	return getFacilityScene( eFacility.Store );
				case eDailyMissionType.No018:	return null;
			}
			return null;
		}

		private string getFacilityScene(eFacility id)
		{
			var param = cGameManager.GetInstance().ParamManager;
			var facility = param.getFacility(id);
			// A facility above the player's level sends the player to the facility list rather
			// than to the facility itself.
			if( param.Player.Level >= facility.OpenLevel ){
				switch (id) {
					case eFacility.Spa:				return "HomeSpa";
					case eFacility.Casino:			return "HomeCasino";
					case eFacility.Training:		return "HomeTraining";
					case eFacility.Pharmacy:		return "HomePharmacy";
					case eFacility.Smith:			return "HomeSmith";
					case eFacility.Market:			return "HomeMarket";
					case eFacility.Store:			return "HomeStore";
					default:						return null;
				}
			}
			return "HomeFacilities";
		}

		public float getProgress(eDailyMission id, out int count, out int max)
		{
			int idx = (int)id;
			count	= m_Data[idx].Count;
			max		= m_Data[idx].Param;

			// Count is clamped to max first, so 7 of 5 reports 5 of 5 and 1.0; a zero or negative
			// count or max gives 0.
			if( count > max ){
				count = max;
			}

			if( count <= 0 || max <= 0 ){
				return 0.0f;
			}

			return (float)count / (float)max;	// 達成済みならば1.0fになる
		}

		public string getTitle(eDailyMission id)
		{
			var param2 = m_Data[(int)id].Param2;
			// The key is the mission index padded to three digits, e.g. index 7 gives
			// DailyMissionName007; it is formatted with Param and, for No020, with the quest's
			// story title joined to its title.
			string key = string.Format("DailyMissionName{0:000}", (int)id);
			int idx = (int)id;
			switch( m_Data[idx].Type ){
				case eDailyMissionType.No020:
					cQuestTable questTable = cGameManager.GetInstance().ParamManager.QuestTable;
					cQuestInfomation quest = questTable.get(param2);
					string storyTitle = quest.StoryTitle + quest.Title;
					return string.Format(Text.Get(key), m_Data[idx].Param, storyTitle);
				default:
					return string.Format(Text.Get(key), m_Data[idx].Param);
			}

		}

		public int getCount()
		{
			int count = 0;
			for( eDailyMission id=eDailyMission.No001; id<eDailyMission.Total; ++id ){
                // Uses checkOpened, so No020 missions whose quest is closed are left out of the
                // count.
                if (checkOpened(id))
                {
					count++;
				}
			}
			return count;
		}

		public bool checkReserved()
		{
			// True when any slot still has a change that has not been sent.
			foreach( var data in m_Data ){
				if( data.Update ){
					return true;
				}
			}
			return false;
		}

		public int getNotClearedCount()
		{
			int count = 0;
			for( eDailyMission id=eDailyMission.No001; id<eDailyMission.Total; ++id ){
                if( checkOpened(id) && !m_Data[(int)id].Clear){
					count++;
				}
			}
			return count;
		}
	}
}
