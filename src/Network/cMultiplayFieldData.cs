/*
 * Keeps the client-side state of one multiplayer field quest. initTime sets up a quest clock and
 * one respawn record per enemy party. updateTime moves that clock forward and brings defeated
 * parties back after a fixed delay. Rewards, used items, experience and continues gather here, and
 * the tracked setters and Add methods persist them through Save. getResultRequest then packs
 * everything, with a verify JSON and a signature, into one result request.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.Serialization;
using UnityEngine;

using Samurai.App;
using Samurai.App.Common;
using Samurai.App.Field;

namespace Samurai.Network {
	[Serializable()]
	public class cMultiplayFieldData {
		/// <summary>
		/// These are the accepted save-format versions; the first entry is the one that new data
		/// and versionUpdate stamp.
		/// </summary>
		private static readonly string[] VersionList = {
			"1.0.0",
		};
		private static readonly string currentVersion = VersionList[0];

		private const int CommandMax = 4;

		private const long MicrosoftSec = 10000000;
		private const int SamuraiMax = 4;

		private int m_ID;
		private uint m_room;
		private int m_port;
		/// <summary>
		/// When set, host and port return the cServerSettings values instead of the stored ones.
		/// </summary>
		private bool m_addressOverride;

		private bool m_TimeInitialized;
		private cEnemyPartyStatus[] m_EnemyPartyStatus;

		/// <summary>
		/// This is the start of the quest clock; LimitTime subtracts it from m_Time to get the
		/// elapsed quest time.
		/// </summary>
		private DateTime m_StartTime = DateTime.UtcNow;
		private DateTime m_Time = DateTime.UtcNow;		// 自身の記憶する今の時刻
		private DateTime m_SyncTime = DateTime.UtcNow;	// 自身の時刻を同期した時刻

		private int m_ContinueCount;
		private cSaveItemParam[] m_BattleReward;

		private int m_SamuraiExp;
		private cSaveItemParam[] m_UsedItem;

		private int m_hp;

		private cMultiplayBattleRewards m_Rewards = new cMultiplayBattleRewards();
		private string m_MultiplayPlayerData = string.Empty;
		
		private string m_player_id = string.Empty;
		private string m_token = string.Empty;
		private string m_host = string.Empty;
		private int[] m_commands = new int[1];

		/// <summary>
		/// A value of -1 means no encounter is pending; AddBattleResult files its reward under this
		/// index and then resets it to -1.
		/// </summary>
		private int m_lastEncountIndex = -1;

		/// <summary>
		/// These tracked setters call Save right after storing, so each assignment triggers a
		/// persist of the field data and the data cache.
		/// </summary>
		public string MultiplayPlayerData {
			get {
				return m_MultiplayPlayerData;
			}
			set {
				m_MultiplayPlayerData = value;
				Save();
			}
		}

		public string PlayerId {
			get {
				return m_player_id;
			}
			set {
				m_player_id = value;
				Save();
			}
		}

		public int hp {
			get {
				return m_hp;
			}
			set {
				m_hp = value;
				Save();
			}
		}

		public int LastEncountIndex {
			get {
				return m_lastEncountIndex;
			}
			set {
				m_lastEncountIndex = value;
				Save();
			}
		}

		/// <summary>
		/// Returns new cItemParam objects copied from the saved entries, so callers can't alter the
		/// stored list through them; a null list gives an empty array.
		/// </summary>
		public cItemParam[] UsedItem {
			get {
				return cSaveItemParam.CopyArray(m_UsedItem);
			}
		}

		/// <summary>
		/// Adds one unit of an item. A null array becomes a single entry with count 1, a known ID
		/// has its count raised by one, and an unknown ID is appended by copying into an array one
		/// longer. Matching uses only the ID, so adding ID 7 twice and then ID 9 gives [7 x2, 9
		/// x1].
		/// </summary>
		private cSaveItemParam[] AddItemArray(cSaveItemParam[] baseArray, eItemCategory category, uint ID) {
			if (baseArray == null) {
				baseArray = new cSaveItemParam[1];
				baseArray[0] = new cSaveItemParam();
				baseArray[0].Category = (int)category;
				baseArray[0].Count = 1;
				baseArray[0].ID = ID;
			}
			else {
				cSaveItemParam findParam = Array.Find(baseArray, (a) => a.ID == ID);
				if (findParam == null) {
					cSaveItemParam[] addedArray = new cSaveItemParam[baseArray.Length + 1];
					Array.Copy(baseArray, addedArray, baseArray.Length);
					findParam = new cSaveItemParam();
					findParam.Category = (int)category;
					findParam.Count = 1;
					findParam.ID = ID;
					addedArray[addedArray.Length - 1] = findParam;
					baseArray = addedArray;
				}
				else {
					findParam.Count++;
				}
			}

			return baseArray;
		}

		public cMultiplayFieldData() {
			m_room = 0;
			m_commands = new int[CommandMax];
		}

		/// <summary>
		/// タイマーのセットアップ
		/// </summary>
		/// <param name="ticks">-1でデフォルト値</param>
		public void initTime(long ticks) {
			if (ticks == -1) {
				ticks = DateTime.UtcNow.Ticks;
			}
			m_Time = new DateTime(ticks, DateTimeKind.Unspecified);
			m_StartTime = new DateTime(ticks, DateTimeKind.Unspecified);
			// The sync point is real UTC now rather than the given ticks, because updateTime
			// measures elapsed real time from it.
			m_SyncTime = DateTime.UtcNow;

			cGameManager gameManager = cGameManager.GetInstance();
			cFieldData FieldData = gameManager.ParamManager.FieldData;
			// Enemy records are built only once and sized to the field's EnemyCount, so a repeated
			// initTime resets the clock but keeps which parties are defeated.
			if (m_EnemyPartyStatus == null) {
				m_EnemyPartyStatus = new cEnemyPartyStatus[FieldData.EnemyCount];
				// 敵の生存情報を初期化
				for (int i = 0; i < FieldData.EnemyCount; i++) {
					m_EnemyPartyStatus[i] = new cEnemyPartyStatus();
				}
			}
			m_TimeInitialized = true;
		}

		/// <summary>
		/// Adds the real time since the last sync to the quest clock, moves the sync point to now,
		/// updates respawns and returns the seconds left. For example, with TimeCount 600 and 30
		/// real seconds since initTime, it returns 570. initTime must run first, since the respawn
		/// update walks the enemy array.
		/// </summary>
		public int updateTime() {
			TimeSpan timeSpan = DateTime.UtcNow - m_SyncTime;
			m_Time += timeSpan;
			m_SyncTime = DateTime.UtcNow;
			updateReviveTime();
			return LimitTime;
		}

		/// <summary>
		/// Sets the clock to the given ticks and syncs to now, then lets the parameterless overload
		/// add the few real ticks since, so the result reflects the supplied time.
		/// </summary>
		public int updateTime(long nowTicks) {
			m_Time = new DateTime(nowTicks, DateTimeKind.Unspecified);
			m_SyncTime = DateTime.UtcNow;
			updateReviveTime(nowTicks);
			return updateTime();
		}

		public bool isInit {
			get {
				return m_TimeInitialized;
			}
		}

		public int LimitTime {
			get {
				// A TimeCount of 0 or less means there is no limit and gives -1; otherwise the
				// result turns negative once the elapsed time passes TimeCount.
				if (Data.TimeCount > 0) {
					TimeSpan timeSpan = m_Time - m_StartTime;
					return ((int)Data.TimeCount) - ((int)timeSpan.TotalSeconds);
				}
				return -1;
			}
		}

		/// <summary>
		/// The quest data is looked up by m_ID on every access, so changing ID switches which quest
		/// data is used.
		/// </summary>
		public cMultiplayQuestData Data {
			get {
				cGameManager gameManager = cGameManager.GetInstance();
				return gameManager.ParamManager.getMultiplayQuestData(m_ID);
			}
		}

		public string token {
			get {
				return m_token;
			}
			set {
				m_token = value;
			}
		}
		
		public int ID {
			get {
				return m_ID;
			}
			set {
				m_ID = value;
			}
		}

		public uint room {
			get {
				return m_room;
			}
			set {
				m_room = value;
			}
		}

		public string host {
			get {
				if( m_addressOverride ) {
					return cServerSettings.multiplayIP;
				}

				return m_host;
			} 
			set {
				m_host = value;
			}
		}

		public int port {
			get {
				if (m_addressOverride) {
					return cServerSettings.multiplayPort;
				}

				return m_port;
			} 
			set {
				m_port = value;
			}
		}

		public int[] commands {
			get {
				return m_commands;
			}
			set {
				m_commands = value;
			}
		}

		public bool addressOverride { 
			get {
				return m_addressOverride;
			}
			set {
				m_addressOverride = value;
			}
		}
		
		/// <summary>
		/// Saves the field data and then the data cache; any exception is logged and not rethrown,
		/// so a failed save never interrupts the caller.
		/// </summary>
		private void Save() {
			try {
				cGameManager gameManager = cGameManager.GetInstance();
				gameManager.ParamManager.FieldData.SaveMultiplayData();
				cDataCache.Save();
			} catch (Exception e) {
				Debug.LogException(e);
			}
		}

		/// <summary>
		/// Returns false when the records aren't set up, the entry is null, or the index is out of
		/// range (that exception is logged); otherwise returns the party's current visibility.
		/// </summary>
		public bool EnemyAppear(int index) {
			try {
				if (m_EnemyPartyStatus == null || m_EnemyPartyStatus[index] == null) {
					return false;
				}
				return m_EnemyPartyStatus[index].Appear;
			} catch (Exception e) {
				Debug.LogException(e);
			}
			return false;
		}

		private void updateReviveTime() {
			foreach (cEnemyPartyStatus enemyPartyStatus in m_EnemyPartyStatus) {
				enemyPartyStatus.updateTime();
			}
		}

		private void updateReviveTime(long nowTicks) {
			foreach( cEnemyPartyStatus enemyPartyStatus in m_EnemyPartyStatus ) {
				enemyPartyStatus.updateTime(nowTicks);
			}
		}

		public void AddBattleReward(eItemCategory category, uint ID){
			m_BattleReward = AddItemArray(m_BattleReward, category, ID);
			Save();
		}

		/// <summary>
		/// Records the reward under the pending index, marks that party defeated and adds its
		/// experience, then clears the index and saves even if a step threw. At index -1 the reward
		/// is still appended, but the array access throws, so the experience is not added.
		/// </summary>
		public void AddBattleResult(Battle.BattleRpc.MultiplayBattleRewardList reward) {
			try {
				m_Rewards.addRewards(m_lastEncountIndex, reward);
				m_EnemyPartyStatus[m_lastEncountIndex].SetExterminate(m_Time.Ticks);
				m_SamuraiExp += reward.addSamuraiExp;
			} catch (Exception e) {
				Debug.LogException(e);
			}
			m_lastEncountIndex = -1;
			Save();
		}

		public void enemyDisappear(int index) {
			try {
				m_EnemyPartyStatus[index].SetExterminate(m_Time.Ticks);
			} catch (Exception e) {
				Debug.LogException(e);
			}
		}

		public string VerifyJson() {
			return Samurai.App.cJsonLogic.EscapeJson(VerifyJsonWithoutEscape());
		}

		/// <summary>
		/// Builds a JSON array with one object per stored reward, holding its escaped json and its
		/// sign. maxCount counts down so that commas go between entries but not after the last one:
		/// two rewards give [{...},{...}], and none gives [].
		/// </summary>
		public string VerifyJsonWithoutEscape() {
			StringBuilder sb = new StringBuilder();
			sb.Append('[');
			int maxCount = m_Rewards.Rewards.Length;
			foreach (cRewardList verifies in m_Rewards.Rewards) {
				sb.Append("{\"reward\":\"");
				sb.Append(Samurai.App.cJsonLogic.EscapeJson(verifies.json));
				sb.Append("\",\"sign\":\"");
				sb.Append(verifies.sign);
				sb.Append("\"}");
				--maxCount;
				if (maxCount > 0) {
					sb.Append(',');
				}
			}
			sb.Append(']');
			return sb.ToString();
		}
		
		public void AddContinue() {
			++m_ContinueCount;
			Save();
		}

		public int ContinueCount {
			get {
				return m_ContinueCount;
			}
		}

		public void AddUsedItem(eItemCategory category, uint ID) {
			m_UsedItem = AddItemArray(m_UsedItem, category, ID);
			Save();
		}

		/// <summary>
		/// Counts each enemy type across the parties that have stored rewards, looking each party
		/// up on the field by its index. A party recorded twice is counted twice.
		/// </summary>
		public Dictionary<eEnemy, int> getQuestResult() {
			// マルチプレイクエスト以外はnull返す
			if (Data.Aim != eMultiPlayAim.Hunt) {
				return null;
			}

			cGameManager gameManager = cGameManager.GetInstance();
			cFieldData fieldData = gameManager.ParamManager.FieldData;
			
			Dictionary<eEnemy, int> enemyCounter = new Dictionary<eEnemy, int>();
			foreach (cRewardList verife in m_Rewards.Rewards) {
				cEnemyParty.cEnemyMember[] enemies = 
					fieldData.getEnemyParty(verife.enemyIndex).getEnemies();
				foreach (cEnemyParty.cEnemyMember enemy in enemies) {
					int counter;
					if (enemyCounter.TryGetValue(enemy.ID, out counter)) {
						enemyCounter[enemy.ID] = counter + 1;
					}
					else {
						enemyCounter[enemy.ID] = 1;
					}
				}
			}
			return enemyCounter;
		}

		/// <summary>
		/// Passes only if every target whose ID isn't NONE was counted at least its required number
		/// of times. A target of 3 with only 2 counted, or a target missing from the counter, gives
		/// false.
		/// </summary>
		public bool isQuestClear() {
			// マルチプレイクエスト以外はfalse返す
			if (Data.Aim != eMultiPlayAim.Hunt) {
				return false;
			}

			Dictionary<eEnemy, int> enemyCounter = getQuestResult();
			if (enemyCounter == null) {
				// 何かエラーで取得できてないならfalse
				return false;
			}

			int enemyCount;
			foreach (cMultiplayQuestData.cTargetEnemy targetEnemy in Data.TargetEnemies) {
				if (targetEnemy.ID == eEnemy.NONE) {
					continue;
				}
				if (enemyCounter.TryGetValue(targetEnemy.ID, out enemyCount)) {
					if (targetEnemy.count > enemyCount) {	// 十分な数倒せてない
						return false;
					}
				}
				else {	// カウンター見つからないので倒せてない
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Fills the request from the gathered state and the field data, then signs it. On any
		/// exception the error is logged and the partly filled request is still returned.
		/// </summary>
		public cApiMultiResultRequest getResultRequest(bool success) {

			cApiMultiResultRequest resultRequest = new cApiMultiResultRequest();
			cGameManager gameManager = cGameManager.GetInstance();
			cFieldData fieldData = gameManager.ParamManager.FieldData;
			cMultiplayFieldData multiplayData = gameManager.ParamManager.MultiplayFieldData;

			try {
				resultRequest.battleCheck = new cMultiBattleCheckParam[0];
				
				resultRequest.BattleReward = cSaveItemParam.CopyArray(m_BattleReward);

				resultRequest.Continue = m_ContinueCount;

				resultRequest.ItemBox = fieldData.getTreasureListState();
				resultRequest.MoneyBox = fieldData.getMoneyListState();
				resultRequest.QuestReward = true;
				resultRequest.QuestToken = token;
				resultRequest.SamuraiExp = m_SamuraiExp;

				resultRequest.Success = success;

				resultRequest.Uid = fieldData.QuestUniqueID;

				resultRequest.UsedItem = cSaveItemParam.CopyArray(m_UsedItem);

				resultRequest.Nonce = cNetworkSecurity.getNonce();
				// Formats an empty string into a 64-character blank placeholder, so the text being
				// signed has a fixed-width signature slot.
				resultRequest.Signature = String.Format("{0,64}", String.Empty);
				resultRequest.hmac = String.Empty;
				resultRequest.verify = multiplayData.VerifyJson();

				string serialize = resultRequest.Serialize();
				// The signature covers the request as serialized with the placeholder, so changing
				// any field after this line leaves the signature unmatched.
				resultRequest.Signature = cNetworkSecurity.getSignature(serialize);
			} catch (Exception e) {
				Debug.LogException(e);
			}

			return resultRequest;
		}
		
		/// <summary>
		/// Data saved without a version gets the current version on load, so IsVersionValid accepts
		/// it.
		/// </summary>
		[OnDeserialized()]
		private void OnDeserialized(StreamingContext sc) {
			if (string.IsNullOrEmpty(version)) {
				version = currentVersion;
			}
		}

		public void versionUpdate() {
			version = currentVersion;
		}

		public bool IsVersionValid() {
			foreach (string v in VersionList) {
				if (v == version)
					return true;
			}

			return false;
		}

		[OptionalField()]
		string version = currentVersion;

		[Serializable]
		public class cBattleCheckParam {
			public int index;
			private byte[] m_data = new byte[0];
			private string m_hmac;

			public cBattleCheckParam() {
			}

			public byte[] data {
				get {
					return m_data;
				}
				set {
					m_data = value;
				}
			}

			public string hmac {
				get {
					return m_hmac;
				}
				set {
					m_hmac = value;
				}
			}


			/// <summary>
			/// A null input gives an empty array; a null element still yields a new, unfilled param
			/// at its position.
			/// </summary>
			public static cMultiBattleCheckParam[] CopyArray(cBattleCheckParam[] array) {
				if (array == null) {
					return new cMultiBattleCheckParam[0];
				}
				cMultiBattleCheckParam[] ret = new cMultiBattleCheckParam[array.Length];
				for (int i = 0; i < ret.Length; i++) {
					ret[i] = new cMultiBattleCheckParam();
					if (array[i] != null) {
						array[i].CopyTo(ret[i]);
					}
				}
				return ret;
			}

			public void CopyTo(cMultiBattleCheckParam param) {
				// Copies the array reference rather than its bytes, so both objects share one
				// payload.
				param.data = data;
				param.hmac = hmac;
			}

			public void Set(cMultiBattleCheckParam param, int _index) {
				data = param.data;
				hmac = param.hmac;
				index = _index;
			}
		}

		[Serializable]
		public class cSaveItemParam {
			public int m_Category;
			public uint m_ID;
			public uint m_Count;

			public cSaveItemParam() {
			}

			public int Category {
				get {
					return m_Category;
				}
				set {
					m_Category = value;
				}
			}

			public uint ID {
				get {
					return m_ID;
				}
				set {
					m_ID = value;
				}
			}

			public uint Count {
				get {
					return m_Count;
				}
				set {
					m_Count = value;
				}
			}

			public static cItemParam[] CopyArray(cSaveItemParam[] array) {
				if (array == null) {
					return new cItemParam[0];
				}
				cItemParam[] ret = new cItemParam[array.Length];
				for (int i = 0; i < ret.Length; i++) {
					ret[i] = new cItemParam();
					if (array[i] != null) {
						array[i].CopyTo(ret[i]);
					}
				}
				return ret;
			}

			public void CopyTo(cItemParam param) {
				param.Category = Category;
				param.Count = Count;
				param.ID = ID;
			}
		}

		[Serializable]
		public class cEnemyPartyStatus {
			public static readonly int EnemyReviveTime = 120;	// 敵のリスポーン時間
			public bool m_Appear = true;	// 敵が見えるか。リスポーンしてるかしてないか。
			public DateTime m_StartTime = DateTime.UtcNow;

			public cEnemyPartyStatus() {
			}

			public bool Appear {
				get {
					return m_Appear;
				}
			}

			public void SetExterminate(long nowTicks) {
				m_Appear = false;
				m_StartTime = DateTime.UtcNow;
			}

			/// <summary>
			/// Once EnemyReviveTime whole seconds of real time have passed since the defeat, the
			/// party appears again; 119.9 s truncates to 119 and keeps it hidden.
			/// </summary>
			public void updateTime() {
				if( !m_Appear ) {
					TimeSpan timeSpan = DateTime.UtcNow - m_StartTime;
					int limitTime = (int)(timeSpan.TotalSeconds);
					if( limitTime >= EnemyReviveTime ) {
						m_Appear = true;
					}
				}
			}

			public void updateTime(long nowTicks) {
				if (!m_Appear) {
					updateTime();
				}
			}
		}

		[Serializable]
		public class cRewardList {
			public int enemyIndex;
			public byte[] reward;
			public int addSamuraiExp;
			public int hp;
			public string json;
			public string sign;

			public cRewardList(int enemyIndex, Battle.BattleRpc.MultiplayBattleRewardList rewardList) {
				this.enemyIndex = enemyIndex;
				reward = rewardList.reward;
				addSamuraiExp = rewardList.addSamuraiExp;
				hp = rewardList.hp;
				json = rewardList.json;
				sign = rewardList.sign;
			}

			public override string ToString() {
				StringBuilder sb = new StringBuilder();
				sb.Append("MultiplayBattleRewardList: ");
				sb.Append(" enemyIndex(");
				sb.Append(enemyIndex);
				sb.Append(")");
				sb.Append(" reward(");
				if (reward != null) {
					sb.Append("[");
					sb.Append(reward.Length);
					sb.Append("]");
				}
				else {
					sb.Append("[0]");
				}
				sb.Append(")");
				sb.Append(" addSamuraiExp(");
				sb.Append(addSamuraiExp);
				sb.Append(")");
				sb.Append(" hp(");
				sb.Append(hp);
				sb.Append(")");
				sb.Append(" json(");
				sb.Append(json ?? string.Empty);
				sb.Append(")");
				sb.Append(" sign(");
				sb.Append(sign ?? string.Empty);
				sb.Append(")");

				return sb.ToString();
			}
		}

		[Serializable()]
		public class cMultiplayBattleRewards {
			private cRewardList[] m_Rewards = new cRewardList[0];

			public cRewardList[] Rewards {
				get {
					return m_Rewards;
				}
			}

			public void addRewards(int enemyIndex, Battle.BattleRpc.MultiplayBattleRewardList reward) {
				List<cRewardList> list = new List<cRewardList>();
				if (m_Rewards.Length != 0) {
					for (int i = 0; i < m_Rewards.Length; i++) {
						list.Add(m_Rewards[i]);
					}
				}
				list.Add(new cRewardList(enemyIndex, reward));
				m_Rewards = list.ToArray();
			}
		}

	}
}
