/*
 * Holds one multiplayer quest entry read from a binary stream and decides whether it can be played
 * now. load fills every field in a fixed order, including three target-enemy records read through
 * the nested cTargetEnemy.load, so it must run before any property is read. Open picks its rule
 * from the period value read last: the stored flag, a campaign lookup in the management data, or a
 * match against the server's day of week. CheckPlayable combines the minimum level with Open, and
 * the two title properties turn Part and ID into text keys.
 */
using Samurai.App.Common;
using Samurai.Network;
using Samurai.UI;
using UnityEngine;

namespace Samurai.App.Common
{
	/// <summary>
	/// マルチクエスト情報のデータクラス
	/// </summary>
	public class cMultiplayQuestData
	{
		/// <summary>
		/// Fixed number of target-enemy slots; load always reads this many records from the stream,
		/// whether or not each slot is in use.
		/// </summary>
		public const int TargetEnemyMax = 3;

		private int			m_ID;					// マルチプレイフィールドID
		/// <summary>
		/// Only consulted by Open when the period is None; every other period ignores this flag.
		/// </summary>
		private bool		m_Open;					// オープンフラグ（旧データの後方の互換のため に…）
		private int			m_QuestID;				// QuestID
		private byte		m_MemberCount;			// メンバー数
		private byte		m_ServerCount;			// サーバー数
		private uint		m_Level;				// 最低レベル
		private uint		m_Potential;			// 難易度ポテンシャル

		private uint		m_TimeCount;			// バトル終了判定タイム
		private eMultiPlayAim		m_Aim;          // 討伐条件タイプ

		/// <summary>
		/// Every element is replaced with a new object on each load call.
		/// </summary>
		private cTargetEnemy[]	m_TargetEnemies = new cTargetEnemy[TargetEnemyMax]; // 討伐対象の敵

		private byte		m_StartX;							// 開始X
		private byte		m_StartY;							// 開始Y
		private byte		m_Part;							// Part(トップ表記用)
		private byte		m_Stage;							// Stage(トップ表記用)

		private uint		m_FieldID;			    // フィールドID 
		/// <summary>
		/// Read as the last value in load, and used by Open to choose how openness is decided.
		/// </summary>
		private eMultiPlayPeriod	m_Period;	    // 開始曜日とかの場合

		/// <summary>
		/// ID
		/// </summary>
		public int ID
		{
			get { return m_ID; }
		}

		/// <summary>
		/// QuestID
		/// </summary>
		public int QuestID
		{
			get { return m_QuestID; }
		}

		/// <summary>
		/// メンバー数
		/// </summary>
		public byte MemberCount
		{
			get { return m_MemberCount; }
		}

		/// <summary>
		/// サーバー数
		/// </summary>
		public byte ServerCount
		{
			get { return m_ServerCount; }
		}

		/// <summary>
		/// 最低レベル
		/// </summary>
		public uint Level
		{
			get { return m_Level; }
		}

		/// <summary>
		/// フィールドポテンシャル
		/// </summary>
		public uint Potential
		{
			get { return m_Potential;  }
		}

		/// <summary>
		/// くのいちポテンシャル
		/// </summary>
		public uint KunoichiPotential
		{
			// Integer division truncates, so a potential of 10 gives 2 and anything below 4 gives
			// 0.
			get { return m_Potential/4u;  }
		}

		/// <summary>
		/// 終了判定タイム
		/// </summary>
		public uint TimeCount
		{
			get { return m_TimeCount;  }
		}

		/// <summary>
		/// 討伐条件タイプ
		/// </summary>
		public eMultiPlayAim Aim {
			get {
				return m_Aim;  
			}
		}

		/// <summary>
		/// 討伐対象の敵
		/// </summary>
		public cTargetEnemy[] TargetEnemies {
			get {
				return m_TargetEnemies; 
			}
		}

		/// <summary>
		/// StartX
		/// </summary> 
		public byte StartX
		{
			get { return m_StartX; }
		}

		/// <summary>
		/// StartY
		/// </summary>
		public byte StartY
		{
			get { return m_StartY; }
		}

		/// <summary>
		/// FieldID
		/// </summary>
		public uint FieldID
		{
			get { return m_FieldID; }
		}

		/// <summary>
		/// Part
		/// </summary>
		public int Part {
			get {
				return m_Part;
			}
		}

		/// <summary>
		/// Stage
		/// </summary>
		public int Stage {
			get {
				return m_Stage;
			}
		}

		/// <summary>
		/// Part名
		/// </summary>
		public string PartTitle
		{
			// The part number is zero-padded to three digits before the lookup, so part 3 uses the
			// key MultiQuestPartTitle003.
			get { return Text.Get(string.Format("MultiQuestPartTitle{0:000}", m_Part)); }
		}

		/// <summary>
		/// クエスト名
		/// </summary>
		public string Title
		{
			// Same pattern keyed by the quest entry ID: ID 12 gives MultiQuestTitle012, and an ID
			// above 999 keeps all of its digits.
			get { return Text.Get(string.Format("MultiQuestTitle{0:000}", m_ID)); }
		}

		/// <summary>
		/// 読み込み
		/// </summary>
		/// <param name="reader"></param>
		public void load(cBinaryReader reader)
		{
			// Fields are read in the stream's exact layout order; moving any line shifts every
			// value read after it.
			m_ID				= (int)reader.getUInt();
			// Only a byte equal to 1 counts as open; 0, 2 or any other value gives false.
			m_Open				= reader.getByte() == 1 ? true : false;
			m_Part				= reader.getByte();
			m_Stage				= reader.getByte();
			m_MemberCount		= reader.getByte();
			m_ServerCount		= reader.getByte();
			m_StartX			= reader.getByte();
			m_StartY			= reader.getByte();
			m_QuestID			= (int)reader.getUInt();
			m_Level				= reader.getUInt();
			m_Potential			= reader.getUInt();
			m_TimeCount			= reader.getUInt();
			m_Aim				= (eMultiPlayAim)reader.getUShort();
			// Exactly three enemy records are consumed here, after the aim value and before the
			// field ID.
			for (int i = 0; i < TargetEnemyMax; i++) {
				m_TargetEnemies[i] = new cTargetEnemy();
				m_TargetEnemies[i].load(reader);
			}
			// The field ID is stored as a uint but read as a ushort from the stream.
			m_FieldID = reader.getUShort();
            m_Period = (eMultiPlayPeriod)reader.getUShort();
		}

		/// <summary>
		/// オープン中かどうか
		/// </summary>
		public bool Open
		{
			get {
				switch (m_Period) {
				case eMultiPlayPeriod.None:	    // 不明
					return m_Open;
				case eMultiPlayPeriod.Campaign:	// キャンペーン
					return this.getCampaignOpen();
				case eMultiPlayPeriod.Sunday:	// 毎週[日]
					return this.getDailyOpen(System.DayOfWeek.Sunday);
				case eMultiPlayPeriod.Monday:	// 毎週[月]
					return this.getDailyOpen(System.DayOfWeek.Monday);
				case eMultiPlayPeriod.Tuesday:	// 毎週[火]
                    return this.getDailyOpen(System.DayOfWeek.Tuesday);
				case eMultiPlayPeriod.Wednesday:	// 毎週[水]
                    return this.getDailyOpen(System.DayOfWeek.Wednesday);
				case eMultiPlayPeriod.Thursday:	// 毎週[木]
                    return this.getDailyOpen(System.DayOfWeek.Thursday);
				case eMultiPlayPeriod.Friday:	// 毎週[金]
                    return this.getDailyOpen(System.DayOfWeek.Friday);
				case eMultiPlayPeriod.Saturday:	// 毎週[土]
                    return this.getDailyOpen(System.DayOfWeek.Saturday);
				// Any period value not listed above reports the quest as closed.
				default:
					return false;
				}
			}
		}

		/// <summary>
		/// キャンペーンで開催しているかどうか
		/// </summary>
		private bool getCampaignOpen()
		{
			// 管理データをチェックしてキャンペーンが開催中かどうかを調べる
			cManagementData ManagementData = cGameManager.GetInstance().ParamManager.ManagementData;
			// Asks the management data for an open campaign of this type, with EventProc as the
			// filter; a non-null result means this quest belongs to a running campaign.
			cCampaignData data = ManagementData.checkOpenCampaignData(eCampaignType.No017, EventProc);
			return (data != null);
		}

		/// <summary>
		/// イベント検索のための実装
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		private bool EventProc(cCampaignData data)
		{
			// A campaign matches when any of its first five parameters equals this quest's ID.
			for (int location = 0; location < 5; location++) {
				int param = data.getParam(location);

				if (param == m_ID) {
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// 毎週サーバ時間の指定曜日で開催しているかどうか
		/// </summary>
		/// <param name="dayofweek"></param>
		/// <returns></returns>
		private bool getDailyOpen(System.DayOfWeek dayofweek)
		{
			// サーバ時間を取得
			cGameServer GameServer = cGameManager.GetInstance().ParamManager.GameServer;
			// Uses the game server's clock, so the answer follows the server's date rather than
			// the device's.
			return dayofweek == GameServer.Time.DayOfWeek;
		}

		/// <summary>
		/// プレイ可能かどうか
		/// </summary>
		/// <returns></returns>
		public bool CheckPlayable(int level)
		{
			// The int level is compared with the uint minimum after both are widened to long, so a
			// negative level never passes; Open, with its manager lookups, is only evaluated once
			// the level check succeeds.
			return (level >= m_Level && this.Open);
		}

		/// <summary>
		/// 討伐条件の倒すモンスター情報
		/// </summary>
		public class cTargetEnemy
		{
			private eEnemy				m_ID;			// 敵ID
			private ushort				m_count;		// 敵の数

			public eEnemy ID {
				get {
					return m_ID; 
				}
			}

			public ushort count {
				get {
					return m_count;  
				}
			}

			/// <summary>
			/// 読み込み
			/// </summary>
			/// <param name="reader"></param>
			public void load(cBinaryReader reader)
			{
				// Each record is two ushorts, the enemy ID followed by the count.
				m_ID			= (eEnemy)reader.getUShort();
				m_count			= reader.getUShort();
			}
		}
	}
}
