/*
 * Tracks the player's progress in the currently open tower: which tower, cleared floor, entry
 * count, current wave, enemy damage and MP, and a time limit measured against server time. Init
 * fills this state from server tower parameters, and NextWave and StartBattle advance it during
 * play. The local storage methods serialize a snapshot through cDataCache under a per-save key,
 * which is itself stored so that loading and deleting can find the entry. The static checks clear
 * tower state once no tower is open at server time.
 */
using UnityEngine;
using System;
using Samurai;
using Samurai.Network;
using Samurai.App.Common;

namespace Samurai.App.Common {
/// <summary>
/// The instance reached through the parameter manager's Tower is the one the static status checks
/// clear.
/// </summary>
public class cTower
{
	public const string PlayerPrefsKey_TowerData = "cd2ba85aebbd67773a52e0cd3428d94c";
	public const string UniqueSecretKeyName = "9c58f6668f365067f9fb5a1f91b0cf98"; // 一意の秘密鍵保存用キー

	private int			m_ID = 0;
	private int			m_Floor = 0;
	private int			m_Count = 0;
	private int			m_Wave = 0;

	/// <summary>
	/// Battle id recorded by StartBattle and carried into the local save.
	/// </summary>
	private uint		m_UID		= 0;
	private bool		m_IsOpened	= false;
	/// <summary>
	/// Fixed-size buffers: Clear zeroes their contents but keeps the arrays, so references handed
	/// out by the getters stay valid.
	/// </summary>
	private int[]		m_SamuraiExp = new int[7];
	private int[]		m_EnemyDamage = new int[5];
	private int[]		m_EnemyMP	= new int[5];
	private cItemParam[]	m_Rewards	= null;
	private int			m_PlayerExp	= 0;
	/// <summary>
	/// Length of the tower's time limit, set in hours by Init.
	/// </summary>
	private TimeSpan	m_Interval = new TimeSpan();
	/// <summary>
	/// Server-time reference point that RemainingTime counts down from.
	/// </summary>
	private cTime		m_BaseTime = new cTime();
	/// <summary>
	/// Snapshot reused by every save after the first; it is set by a successful load and cleared by
	/// DeleteLocalStrage.
	/// </summary>
	private cTowerLocalSaveData m_LocalSaveData = null;

	public cTower ()
	{
		Clear();
	}
	
	public int ID {
		get {
			return this.m_ID;
		}
	}
	public int CleardFloor {
		get {
			return m_Floor;
		}
	}
	/// <summary>
	/// Floors are numbered from 1, so with no floor cleared the player may enter floor 1.
	/// </summary>
	public int EnterableFloor {
		get {
			return m_Floor + 1;
		}
	}
	public int Count {
		get {
			return m_Count;
		}
	}
	public int Wave {
		get {
			return m_Wave;
		}
		set {
			m_Wave = value;
		}
	}	
	public int[]	SamuraiExp {
		get {
			return m_SamuraiExp;
		}
	}
	public int[]	EnemyDamage {
		get {
			return m_EnemyDamage;
		}
	}
	public int[]	EnemyMP {
		get {
			return m_EnemyMP;
		}
	}
	
	public bool IsAllClear {
		get {
			cTowerData data = cGameManager.GetInstance().ParamManager.TowerData;
			// FloorNum includes the empty slot at index 0, so a tower with 10 floors reports 11.
			// Clearing floor 10 gives EnterableFloor 11 and counts as all clear; clearing floor 9
			// does not.
			if ((data != null) && (data.FloorNum <= EnterableFloor)) {
				return true;
			} else {
				return false;
			}
		}
	}
	
	public bool IsOpened {
		get {
			return m_IsOpened;
		}
		set {
			m_IsOpened = value;
		}
	}

	public uint UID {
		get {
			return m_UID;
		}
		set {
			m_UID = value;
		}
	}
	
	public cItemParam[] Rewards {
		get{ 
			return m_Rewards;
		}
		set {
			m_Rewards = value;
		}
	}
	
	public int PlayerExp {
		get {
			return m_PlayerExp;
		}
		set {
			m_PlayerExp = value;
		}
	}

	public void Clear() {
		m_IsOpened = false;
		m_ID		= 0;
		m_Floor		= 0;
		m_Count		= 0;
		m_Wave		= 0;
		m_Rewards	= null;
		m_PlayerExp = 0;
		ClearEnemyDamage();
		ClearSamuraiExp();
	}
	
	/// <summary>
	/// Among the given parameters, keeps only those whose tower is currently open and picks the one
	/// with the earliest start; on equal starts the later entry wins because of &lt;=. With no open
	/// tower, the state stays cleared and IsOpened stays false.
	/// </summary>
	public void Init(cTowerParam[] Params) {
		Clear();
		
		int Interval = 0;
		
		// 終了時間から
		cTowerListData listData = cGameManager.GetInstance().ParamManager.TowerListData;
		cTowerParam activeData = null;
		long start = long.MaxValue;
		foreach(cTowerParam data in Params) {
			cTowerListData.cData opendata = listData.getOpenedTower((int)data.TowerId);
			if (opendata != null) {
				// 開始が早いものを活動中とする。
				if (opendata.Start.Ticks <= start) {
					activeData = data;
					start = opendata.Start.Ticks;
					Interval = opendata.Interval;
				}
			}
		}
		if (activeData != null) {
			m_ID		= (int)activeData.TowerId;
			m_Floor	= (int)activeData.Floor;
			m_Count	= (int)activeData.Count;
			m_Wave = activeData.Wave;
			m_IsOpened = true;
			m_Rewards = null;
			m_PlayerExp = 0;
			// 時間計算用に必要
			m_Interval = new TimeSpan(Interval, 0, 0);
			// CureAt is parsed as the base time, so RemainingTime runs from it.
			ResetRemainingTime(activeData.CureAt);
			// ダメージ
			cPlayer player = cGameManager.GetInstance().ParamManager.Player;
			// Damage, MP and the edit lock for the player's tower deck come from the same chosen
			// parameters.
			player.TowerMember.SyncDamage(activeData.SamuraiDamageList);
			player.TowerMember.SyncMP(activeData.SamuraiCPList);
			player.TowerMember.Lock = !activeData.Editable;
			SaveEnemyDamage(activeData.EnemyDamageList);
			SaveEnemyMP(activeData.EnemyCPList);
		}
	}
	
	/// <summary>
	/// Advances to the next wave of the floor being entered and returns whether another wave
	/// remains. Example with WaveCount 3: wave 0 to 1 and 1 to 2 return true; 2 to 3 resets the
	/// wave to 0 and returns false. Without tower data or floor info it returns false and keeps the
	/// incremented wave.
	/// </summary>
	public bool NextWave() {
		m_Wave ++;
		// 現在の敵ダメージをクリアする。
		ClearEnemyDamage();
		// 終了したウェーブがFloorの最大ウェーブなら戻す 
		cTowerData data = cGameManager.GetInstance().ParamManager.TowerData;
		if (data != null) {
			cTowerData.cFloor floorInfo = data.getFloorInfo(EnterableFloor);	// バトル後に進むフロアでwave数全体を求めてる
			if (floorInfo != null) {
				ClearEnemyDamage();
				bool hasNext = (m_Wave < floorInfo.WaveCount);
				if (!hasNext) {
					m_Wave = 0;
				}
				return hasNext;
			}
			return false;
		} else {
			return false;
		}
	}
	
	/// <summary>
	/// Each battle start counts toward Count and records its UID.
	/// </summary>
	public void StartBattle(uint UID) {
		m_Count++;
		m_UID = UID;
	}
	

	/// <summary>
	/// ローカル鍵保存用
	/// 端末依存の秘密鍵です。(端末ごとに乱数を設定する)
	/// </summary>
	/// <param name="UniqueSecretKey">Unique secret key.</param>
	static void SetUniqueSecretKey(string UniqueSecretKey = "")
	{
		// An empty argument is replaced by a freshly created UUID before being stored under
		// UniqueSecretKeyName.
		if (UniqueSecretKey == string.Empty)
		{
			UniqueSecretKey = Samurai.Security.cUUID.create();
		}

		cDataCache cache = new cDataCache(UniqueSecretKeyName, string.Empty);
		cache.SaveText(UniqueSecretKey);
	}

	/// <summary>
	/// ローカル鍵読み込み用
	/// 端末依存の秘密鍵取り出し
	/// </summary>
	/// <returns>The unique secret key.</returns>
	static string GetUniqueSecretKey()
	{
		// Returns the key written by SetUniqueSecretKey, or an empty string when none is stored.
		cDataCache cache = new cDataCache(UniqueSecretKeyName, string.Empty);
		string secret = cache.LoadText();
		// nullチェック
		if (secret == null) {
			secret = string.Empty;
		}
		return secret;
	}

	public void SaveLocalStrage(bool enable, bool saveParam) {
		SaveLocalStrageMainProcess(enable, saveParam);
	}

	/// <summary>
	/// Saves a snapshot of tower progress. ID, floor, count and UID are copied only when the
	/// snapshot is first created here. Later saves reuse it and refresh only the wave, the enabled
	/// flag, the version and, with saveParam, the player parameters.
	/// </summary>
	private void SaveLocalStrageMainProcess(bool enable, bool saveParam) {
		cTowerLocalSaveData data = m_LocalSaveData;
		if (data == null) {
			// 新規作成
			m_LocalSaveData = new cTowerLocalSaveData();
			data = m_LocalSaveData;
			// データをマスターにコピー
			data.m_ID = this.m_ID;
			data.m_Floor = this.m_Floor;
			data.m_Count = this.m_Count;
			data.m_UID = this.m_UID;
		}

		// ユーザ情報を書き込む
		if (saveParam) {
			data.copyPlayerParam();
		}

		// 計算用の値を最新化
		data.m_Wave = m_Wave;

		// データを有効にするか。
		data.m_Enable = enable;

		// バイナリフォーマットのバージョン
		data.versionUpdate();

		// A new key is created for every save. SetUniqueSecretKey is passed as the callback of the
		// asynchronous write, so a key ends up stored under UniqueSecretKeyName, where load and
		// delete read it back to open the entry.
		string uniqueKey = Samurai.Security.cUUID.create();	
		cDataCache cache = new cDataCache(PlayerPrefsKey_TowerData, uniqueKey);
		// 同じ鍵であることを再セットする
		cache.SerializeAsync<cTowerLocalSaveData>(data,
			SetUniqueSecretKey);
	}
	public cTowerLocalSaveData LoadLocalStrage() {		
		 return LoadLocalStrageMainProcess();
	}
	/// <summary>
	/// Returns null when nothing is stored, when the data is missing or has an invalid version, or
	/// when deserialization throws; the last two cases also delete the stored entry. On success the
	/// tower fields are restored and the tower is marked open.
	/// </summary>
	private cTowerLocalSaveData LoadLocalStrageMainProcess() {
		cTowerLocalSaveData data = null;
		cDataCache cache = new cDataCache(PlayerPrefsKey_TowerData, GetUniqueSecretKey());
		if(! cache.Exists()){
			return null;
		}
		try {
			data = cache.Deserialize<cTowerLocalSaveData>();
			// バージョンチェック。ダメだったら削除
			if(data == null || ! data.IsVersionValid()) {
				DeleteLocalStrage();
				return null;
			}
			// マスターデータにデータを戻す
			m_ID = data.m_ID;
			m_Floor = data.m_Floor;
			m_Count = data.m_Count;
			m_Wave = data.m_Wave;
			m_UID = data.m_UID;
			m_IsOpened = true;
			m_Rewards = null;
			m_PlayerExp = 0;
		
		} catch(Exception e) {
			// 例外が発生して逆シリアライズできなかったら削除
			DeleteLocalStrage();
			Debug.LogException(e);
			data = null;
		}
		// Keeps the loaded snapshot so later saves update it in place; it is null after a failure.
		m_LocalSaveData = data;
		
		return data;
	}
	
	public void DeleteLocalStrage() {
		DeleteLocalStrageStatic();
		m_LocalSaveData = null;
	}

	/// <summary>
	/// Reads the stored key first, because the entry can only be opened with the key it was saved
	/// under.
	/// </summary>
	public static void DeleteLocalStrageStatic ()
	{
		// まず鍵となる文字列を取得して、それを鍵付きで削除。
		cDataCache cache = new cDataCache(PlayerPrefsKey_TowerData, GetUniqueSecretKey());
		cache.Delete();
	}
	
	// クエストの報酬一覧を取る
	public cItem[] QuestRewardResult {
		get {
			// Rewards must be assigned first: Clear and Init leave it null, and reading this
			// property then throws.
			cItem[]	dropItemResult = new cItem[m_Rewards.Length];
			for(int i=0; i<m_Rewards.Length; i++) {
				dropItemResult[i] = new cItem(m_Rewards[i]);
			}
			
			return dropItemResult;
		}
	}

	// 現在の敵ダメージをクリアする
	public void ClearEnemyDamage() {
		Array.Clear(m_EnemyDamage, 0, m_EnemyDamage.Length);
	}

	// 現在の侍経験値をクリアする
	public void ClearSamuraiExp() {
		Array.Clear(m_SamuraiExp, 0, m_SamuraiExp.Length);
	}

	// タワー制限時間計算用(game server_timeのみ採用)
	public System.TimeSpan RemainingTime {
		// Example: interval 3 hours, base 10:00 and server now 11:30 give 1 hour 30 minutes; past
		// the limit the span turns negative.
		get {
			cTime time = cGameManager.GetInstance().ParamManager.GameServer.Time;
			TimeSpan RemainingTime = m_Interval - (time.Time - m_BaseTime.Time);
			return RemainingTime;
		}
	}
	// 現在の基準時間を更新
	public void ResetRemainingTime() {
		// Copies the server time so later advances of the server clock do not move the base.
		cTime time = cGameManager.GetInstance().ParamManager.GameServer.Time;
		m_BaseTime = new cTime(time);
	}
	public void ResetRemainingTime(string time) {
		m_BaseTime = new cTime(time);
	}

	// サーバーにセーブする用
	public void SaveEnemyDamage(int index, int damage) {
		if (index >= 0 && index < m_EnemyDamage.Length) {
			m_EnemyDamage[index] = damage;
		}
	}
	/// <summary>
	/// Copies element by element: damage may have at most five entries, and slots past its length
	/// keep their old values.
	/// </summary>
	public void SaveEnemyDamage(int[] damage) {
		for(int i=0; i<damage.Length; i++) {
			m_EnemyDamage[i] = damage[i];
		}
	}
	public void SaveEnemyMP(int index, int mp) {
		if (index >= 0 && index < m_EnemyDamage.Length) {
			m_EnemyMP[index] = mp;
		}
	}
	public void SaveEnemyMP(int[] mp) {
		for(int i=0; i<mp.Length; i++) {
			m_EnemyMP[i] = mp[i];
		}
	}

	/// <summary>
	/// One entry per slot of the current tower deck; empty slots and members without tower data
	/// stay false.
	/// </summary>
	public bool[] GetSamuraiDeadList() {
		cPlayer player = cGameManager.GetInstance().ParamManager.Player;
		int deckNo = player.TowerCurrentDeckNo;
		cDeck deck = player.TowerMember.Deck[deckNo];
		int count = deck.Count;
		bool[] deadList = new bool[count];
		for(int i=0; i<count; i++ ) {
			cSamurai member = deck.getMember(i);
			if (member != null) {
				int index = player.TowerMember.FindMemberIndex(member.Serial);
				cTowerDeck.cTowerSamurai data = player.TowerMember.getMember(index);
				deadList[i] = data == null ? false : data.IsDead;
			}
		}
		return deadList;
	}
	// 侍ダメージゲット
	public int[] GetSamuraiDamageList() {
		cPlayer player = cGameManager.GetInstance().ParamManager.Player;
		int deckNo = player.TowerCurrentDeckNo;
		cDeck deck = player.TowerMember.Deck[deckNo];
		int count = deck.Count;
		int[] damageList = new int[count];
		// Looks up each member's tower record by serial; empty slots and missing records give 0.
		for(int i=0; i<count; i++ ) {
			cSamurai member = deck.getMember(i);
			if (member != null) {
				int index = player.TowerMember.FindMemberIndex(member.Serial);
				cTowerDeck.cTowerSamurai data = player.TowerMember.getMember(index);
				damageList[i] = data != null ? data.Damage : 0;
			}
		}
		return damageList;
	}
	// 侍MPゲット
	public int[] GetSamuraiMPList() {
		cPlayer player = cGameManager.GetInstance().ParamManager.Player;
		int deckNo = player.TowerCurrentDeckNo;
		cDeck deck = player.TowerMember.Deck[deckNo];
		int count = deck.Count;
		int[] MPList = new int[count];
		for(int i=0; i<count; i++ ) {
			cSamurai member = deck.getMember(i);
			if (member != null) {
				// MP is read straight from the deck member, not from the tower record.
				MPList[i] = member.TowerMP;
			}
		}
		return MPList;
	}

	// ウェーブのリセットだけ
	public void ClearWave() {
		m_Wave = 0;
	}
	// タワー終了時に呼ぶ
	public static bool CheckAndClearStatus() {
		// Returns false without a game manager. When no tower is open at server time, it clears
		// the player's tower deck and the tower state.
		cGameManager manager = cGameManager.GetInstance();
		if (manager == null) {
			return false;
		}
		cGameParamManager paramManager = manager.ParamManager;
		cTowerListData.cData data = paramManager.TowerListData.getOpenedTower(paramManager.GameServer.Time);
		if (data == null) {
			paramManager.Player.TowerMember.Clear();
			paramManager.Tower.Clear();
			return false;
		}	
		return true;
	}	

	public static bool CheckAndClearStatus(int id) {
		cGameManager manager = cGameManager.GetInstance();
		if (manager == null) {
			return false;
		}
		cGameParamManager paramManager = manager.ParamManager;
		cTowerListData.cData data = paramManager.TowerListData.getOpenedTower(paramManager.GameServer.Time);
		// Also clears when the open tower's number differs from id.
		if (data == null || id != data.No) {
			paramManager.Player.TowerMember.Clear();
			paramManager.Tower.Clear();
			return false;
		}	
		return true;
	}	
	/// <summary>
	/// Same test as CheckAndClearStatus, but nothing is cleared.
	/// </summary>
	public static bool CheckStatus() {
		cGameManager manager = cGameManager.GetInstance();
		if (manager == null) {
			return false;
		}
		cGameParamManager paramManager = manager.ParamManager;
		if (paramManager.TowerListData.getOpenedTower(paramManager.GameServer.Time) == null) {
			return false;
		}	
		return true;
	}	
}
}
