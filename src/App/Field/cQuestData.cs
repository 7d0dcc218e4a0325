/*
 * Holds the static definition of one quest read from a binary record: clear condition, time limit,
 * life decrease, enemy count, and, for each of three difficulty levels, a trophy, its ratio,
 * experience, recommended power and three missions. The async load(string) waits for the reader to
 * finish reading the file, then hands it to load(cBinaryReader), which fills every field in a
 * fixed read order. After that, the accessors read the parsed arrays. A level or mission index
 * outside its range is replaced by 0 instead of throwing. LifeDecrease is the one value that is
 * adjusted on every read, by open campaigns.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Samurai.App.Common;

namespace Samurai.App.Field
{
	/// <summary>
	/// クエストデータ
	/// </summary>
	public class cQuestData
	{
		/// <summary>
		/// These counts set the array sizes that load builds and the upper bound that every level
		/// and mission accessor checks.
		/// </summary>
		public const int LevelCount = 3;
		public const int MissionCount = 3;

		/// <summary>
		/// クエスト難易度別パラメータ
		/// </summary>
		public struct sDifficultyParam
		{
			/// <summary>
			/// レベル
			/// </summary>
			public int Level;

			/// <summary>
			/// 戦利品
			/// </summary>
			public cItem Trophy;

			/// <summary>
			/// トロフィーの出現率
			/// </summary>
			public int Ratio;

			/// <summary>
			/// 経験値
			/// </summary>
			public int Exp;

			/// <summary>
			/// ミッション
			/// </summary>
			public sMissionParam[] Mission;

			/// <summary>
			/// 推奨戦力
			/// </summary>
			public uint Power;
		}

		/// <summary>
		/// クエストミッションパラメータ
		/// </summary>
		public struct sMissionParam
		{
			/// <summary>
			/// 期間
			/// </summary>
			public eMissionTerm Term;

			/// <summary>
			/// 条件
			/// </summary>
			public int X;

			/// <summary>
			/// 報酬アイテム
			/// </summary>
			public cItem Item;

			/// <summary>
			/// 禁断ミッションかどうか
			/// </summary>
			public bool Secret;
		}

		/// <summary>
		/// クリア条件
		/// </summary>
		private eQuestClear m_Clear;

		/// <summary>
		/// 制限時間
		/// </summary>
		private float m_TimeLimit;

		/// <summary>
		/// 指揮低下数
		/// </summary>
		private int m_LifeDecrease;

		/// <summary>
		/// 敵出現数
		/// </summary>
		private int m_EnemyAppear;

		/// <summary>
		/// プロローグ
		/// </summary>
		private int m_Prolog;

		/// <summary>
		/// エピローグ
		/// </summary>
		private int m_Epilog;

		/// <summary>
		/// 難易度別パラメータ
		/// </summary>
		private sDifficultyParam[] m_DifficultyParam = new sDifficultyParam[LevelCount];

		/// <summary>
		/// クリア条件
		/// </summary>
		public eQuestClear Clear
		{
			get
			{
				return m_Clear;
			}
		}

		/// <summary>
		/// 制限時間
		/// </summary>
		public float TimeLimit
		{
			get
			{
				return m_TimeLimit;
			}
			set
			{
				m_TimeLimit = value;
			}
		}

		/// <summary>
		/// 指揮低下数
		/// </summary>
		public int LifeDecrease
		{
			get
			{
				// Both campaign reductions are percentages of the stored base, not of the already
				// reduced value, so they add up: a base of 10 with parameters 30 and 20 gives 10 -
				// 3 - 2 = 5. Integer division truncates each step, so 10 * 15 / 100 gives 1.
				// Parameters that total more than 100 push the result below zero, and the clamp
				// below then returns 0.
				int lifeDecrease = m_LifeDecrease;
				cManagementData management = cGameManager.GetInstance().ParamManager.ManagementData;
				cCampaignData campaignData;
				// 指揮官低下数減少
				campaignData = management.getOpenCampaignData(eCampaignType.No014);
				if (campaignData != null)
				{
					lifeDecrease -= (m_LifeDecrease * campaignData.getParam(0)) / 100;
				}
				// 指揮官低下数減少
				campaignData = management.getOpenCampaignData(eCampaignType.No006);
				if (campaignData != null)
				{
					lifeDecrease -= (m_LifeDecrease * campaignData.getParam(0)) / 100;
				}
				// 低下数がマイナスにはならない
				return lifeDecrease >= 0 ? lifeDecrease : 0;
			}
		}

		/// <summary>
		/// 敵出現数
		/// </summary>
		public int EnemyAppear
		{
			get
			{
				return m_EnemyAppear;
			}
		}

		/// <summary>
		/// Itemパラメータのある難易度情報を取得
		/// </summary>
		public int getDifficultyIndexFromItem(cItem item)
		{
			// Returns the index of the first difficulty level whose Trophy compares equal to item.
			return m_DifficultyParam.FindIndex(v => (v.Trophy == item));
		}
		/// <summary>
		/// パーツのあるTrophy情報を取得
		/// </summary>
		public sDifficultyParam[] getTrophyParts()
		{
			// A level without a trophy holds null there (see load), so the null check has to run
			// before Category is read.
			return m_DifficultyParam.Where(v => (v.Trophy != null && v.Trophy.Category == eItemCategory.Parts)).ToArray();
		}
		/// <summary>
		/// 難易度別パラメータ
		/// </summary>
		public sDifficultyParam getDifficultyParam(int level)
		{
			// An out-of-range level falls back to level 0, so a bad index returns the first
			// difficulty's data rather than failing.
			if (level >= cQuestData.LevelCount || level < 0)
			{
				level = 0;
			}

			return m_DifficultyParam[level];
		}

		/// <summary>
		/// ミッションパラメータ
		/// </summary>
		public sMissionParam getMissionParam(int level, int count)
		{
			if (level >= cQuestData.LevelCount || level < 0)
			{
				level = 0;
			}
			if (count >= cQuestData.MissionCount || count < 0)
			{
				count = 0;
			}
			return m_DifficultyParam[level].Mission[count];
		}

		/// <summary>
		/// ミッションの報酬
		/// </summary>
		public cItem getMissionReward(int level, int count)
		{
			if (level >= cQuestData.LevelCount || level < 0)
			{
				level = 0;
			}
			if (count >= cQuestData.MissionCount || count < 0)
			{
				count = 0;
			}
			return m_DifficultyParam[level].Mission[count].Item;
		}

		/// <summary>
		/// ミッションのテキスト
		/// </summary>
		public string getMissionText(int level, int count, bool cleared)
		{
			if (level >= cQuestData.LevelCount || level < 0)
			{
				level = 0;
			}
			if (count >= cQuestData.MissionCount || count < 0)
			{
				count = 0;
			}
			// Until it is cleared, a secret mission shows only a fixed placeholder text. Otherwise
			// the text key is built from the term's numeric value, so term 3 reads
			// "QuestMissionTerm3", and its format placeholder receives X.
			if (!cleared && m_DifficultyParam[level].Mission[count].Secret)
			{
				return Text.Get("QuestSecretMission");
			}
			else
			{
				eMissionTerm term = m_DifficultyParam[level].Mission[count].Term;
				int x = m_DifficultyParam[level].Mission[count].X;
				string text = Text.Get("QuestMissionTerm" + ((int)term).ToString());
				return string.Format(text, x);
			}
		}

		/// <summary>
		/// 読み込み
		/// </summary>
		public void load(cBinaryReader Reader)
		{
			eItemCategory category;
			uint itemID;
			int itemValue;
			ushort missionBits;

			// Each call advances the reader, so the reads below must follow the record layout
			// exactly. The time limit is stored as a whole number and widened to float.
			m_Clear = (eQuestClear)Reader.getUShort();
			m_TimeLimit = Reader.getUShort();
			m_LifeDecrease = Reader.getUShort();
			m_EnemyAppear = Reader.getUShort();

			for (int i = 0; i < cQuestData.LevelCount; i++)
			{
				m_DifficultyParam[i] = new sDifficultyParam();

				m_DifficultyParam[i].Level = Reader.getShort();

				category = (eItemCategory)Reader.getShort();
				itemID = (uint)Reader.getShort();
				itemValue = Reader.getUShort();
				// A category of None or an ID of 0 means there is no trophy, and Trophy stays
				// null.
				if (category != eItemCategory.None && itemID != 0)
				{
					m_DifficultyParam[i].Trophy = new cItem(category, itemID, itemValue);
				}

				m_DifficultyParam[i].Ratio = Reader.getShort();

				m_DifficultyParam[i].Exp = Reader.getInt();

				m_DifficultyParam[i].Mission = new sMissionParam[cQuestData.MissionCount];
				for (int j = 0; j < cQuestData.MissionCount; j++)
				{
					m_DifficultyParam[i].Mission[j] = new sMissionParam();

					// One 16-bit word packs the mission flags: the low 12 bits give the term,
					// 0x1000 marks the mission as secret, and 0x4000 or 0x2000 scale the condition
					// X that is read next.
					missionBits = Reader.getUShort();
					m_DifficultyParam[i].Mission[j].Term = (eMissionTerm)(missionBits & 0x0FFF);
					m_DifficultyParam[i].Mission[j].Secret = ((missionBits & 0x1000) != 0) ? true : false;

					m_DifficultyParam[i].Mission[j].X = Reader.getUShort();
					// 0x4000 wins over 0x2000: a stored 25 becomes 250000 with 0x4000 set, 2500
					// with only 0x2000 set, and stays 25 with neither.
					if((missionBits & 0x4000) != 0)
					{
						m_DifficultyParam[i].Mission[j].X *= 10000;
					}
					else if ((missionBits & 0x2000) != 0)
					{
						m_DifficultyParam[i].Mission[j].X *= 100;
					}

					category = (eItemCategory)Reader.getShort();
					itemID = (uint)Reader.getShort();
					itemValue = Reader.getUShort();
					// As with the trophy, when there is no reward item, Item stays null, and
					// getMissionReward returns that null unchanged.
					if (category != eItemCategory.None && itemID != 0)
					{
						m_DifficultyParam[i].Mission[j].Item = new cItem(category, itemID, itemValue);
					}
				}

				m_DifficultyParam[i].Power = Reader.getUInt(); 
			}
		}

		/// <summary>
		/// 読み込み
		/// </summary>
		public IEnumerator load(string filename)
		{
			cBinaryReader Reader = new cBinaryReader();
			Reader.loadAndOpen(filename);
			// Parsing has to wait until the file has finished loading, so callers must run this
			// coroutine to the end before they use any accessor.
			while (Reader.IsLoading)
			{
				yield return null;
			}
			
			this.load(Reader);
			
			Reader.close();
			Reader.unload();
		}
	}
}
