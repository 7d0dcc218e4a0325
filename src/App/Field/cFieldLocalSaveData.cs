/*
 * Holds a serializable snapshot of an in-progress field quest so it can be saved locally and
 * resumed. It records the quest, the position and life, the gates, chests, enemies and barriers
 * already dealt with, per-quest counters, multiplayer session fields and mid-battle samurai state.
 * Array fields start empty or sized to cDeck.SamuraiMax, so a new instance has no null arrays. A
 * private version string is stored with the data: after deserialization an empty version is
 * replaced by the current one, and IsVersionValid accepts only versions listed in VersionList.
 */
using System;
using System.Runtime.Serialization;
using Samurai.App.Battle;
using Samurai.App.Common;

namespace Samurai.App.Field
{
/// <summary>
/// フィールドをローカルセーブするための実装。
/// </summary>
[Serializable]
public class cFieldLocalSaveData
{
    //有効かどうか
    public bool									enabled;
    //クエストID
    public int									questID;
    //難易度
    public eQuestDifficulty						difficulty;
    //踏んだ歩数
    public byte[]								footStamp = new byte[0];
    //開けた扉
    public bool[]								gateState = new bool[0];
    //開けたバリア
    public bool[]								barrierState = new bool[0];
    //倒した敵
    public cFieldCharaInfo[]					enemy	= new cFieldCharaInfo[0];
    //開けた宝箱
    public cChest[]								treasureChestGot = new cChest[0];
    // 開けた宝箱
    public cChest[]								lockedTreasureChestGot = new cChest[0];
    //開けたユニーク宝箱
    public cChest[]								uniqueTreasureChestGot = new cChest[0];
    //開けた金箱
    public cChest[]								moneyChestGot = new cChest[0];
    //取った巻物
    public cChest[]								trophyGot = new cChest[0];
    // 解除した結界
    public cLockedObject[]						lockedGateState = new cLockedObject[0];
    //現在の進行権
    public int									x;
    public int									y;
    public eDir									dir;
    //クエスト固有ID
    public uint									questUniqueID;
    //進行権のライフ
    public int									life;
    //プレイ時間
    public float								time;
    //くのいちのMP
    public int									kunoichiMP;
    //くのいちの秘伝の術回数
    public cKunoichiSkillCount[]				KunoichiSkillCount		= new cKunoichiSkillCount[0];
    //おつかいのギミック
    public cFriendAtom							friend					= new cFriendAtom();
    //罠の状態
    public cTrapStatus							TrapStatus				= new cTrapStatus();
    //毎回持っているデータ埋め込み
    public int									MoneyUpCampaign;
    public int									LifeDecrease;
    public int									ChestCount;
    public int									RareChestCount;
    public int									TrophyCount;
    public int									RareTrophyCount;
    public int									MoneyCount;
    public int									BossCount;
    public int									EnemyCount;
    public int									TargetCount;
    public int									TreasureCount;
    public int									WinCount;
    public float								EnemyAppear;
    public bool									Encount;
    public int									EncountEnemyIndex;
    public eBattleResult						BattleResult;
    //ウェーブ
    public bool									IsWave;
    public int									WaveEnemyCount;
    public int									WaveChestCount;
    //ブーストアイテム
    public eBoostItem							BoostItem;
    //くのいち編成
    public int									CurrentDeckNo;
    //クエストフラグ
    public uint									QuestFlag;
    //対戦クエストID(0:なし)
    public int									multiplayQuestID;
    //IPアドレス
    public string 								ip;
    //Portアドレス
    public int									port;
    //プレイヤーIDアドレス
    public string 								playerId;
    //通信をするためにサーバから発行されるハッシュ値
    public string								secretKey;
    //クエストを開始した時間
    public long									multiplayStartTime;
    //全速全身カウント
    public int										AllAttackCount = 0;
    //戦闘継続フラグ
    public bool                                 			BattleContinue;
    //保存済み戦闘ステータス
    public cBattleInfomation                    			BattleInformation;
    //戦闘中の状態
    public bool									UseEscapeItem;
    public bool									UseItem;
    public bool									UseAllAttack;
    public int									BattleTurnMax;
    public bool									SamuraiDead;
    public int									BattleTurnTotal;
    //武士の状態
    public uint[]								SamuraiSerial = new uint[cDeck.SamuraiMax];
    public int[]								SamuraiHP = new int[cDeck.SamuraiMax];
    public int[]								SamuraiMP = new int[cDeck.SamuraiMax];
    /// <summary>
    /// Rows are deck slots and columns are command slots, up to cSamurai.SAMURAI_COMMAND_MAX.
    /// </summary>
    public int[,]								SamuraiCommandUsageCount = new int[cDeck.SamuraiMax, cSamurai.SAMURAI_COMMAND_MAX];
    public eCommandAction[]						CustomCommand = new eCommandAction[cDeck.SamuraiMax];
    //控えの武士
    public int									ReserveSamuraiIndex = -1;
    //アイテム使用回数
    [OptionalField]
    public byte[]								ItemUseCount = new byte[5];
    //ポイントクエスト
    [OptionalField]
    public cPointQuestSaveData					PointQuest = new cPointQuestSaveData();

    //セーブデータのバージョン(先頭が現在のバージョン)
    private static readonly string[]			VersionList = new string[] { "1.14.0", "1.13.0" };
    /// <summary>
    /// The first list entry is the version new saves are stamped with.
    /// </summary>
    private static readonly string				currentVersion = VersionList[0];
    /// <summary>
    /// Serialized with the data; versionUpdate restamps it and IsVersionValid checks it.
    /// </summary>
    private string								version = currentVersion;

	public cFieldLocalSaveData()
	{
	}

	[OnDeserialized]
	private void OnDeserialized(StreamingContext sc)
	{
		// A stream that carries no version leaves this null or empty, so such data is treated as
		// current and passes IsVersionValid.
		if (string.IsNullOrEmpty(version))
		{
			version = currentVersion;
		}
	}

	/// <summary>
	/// バージョンを現在のものに更新する
	/// </summary>
	public void versionUpdate()
	{
		version = currentVersion;
	}

	/// <summary>
	/// 対応しているバージョンかどうか
	/// </summary>
	public bool IsVersionValid()
	{
		// Exact string match against each listed version; any other value, including one newer
		// than the list, is rejected.
		foreach (string v in VersionList)
		{
			if (v == version)
			{
				return true;
			}
		}
		return false;
	}
}
}
