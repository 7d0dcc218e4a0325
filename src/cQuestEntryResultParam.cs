/*
 * Carries what the quest entry screen hands on: the chosen quest and difficulty, the companion,
 * the screen it was opened from, the item being farmed, and flags for what comes next. Reset
 * returns every field to its empty value, and the constructor calls it. GetCallerSceneName and
 * CheckFromUnitDetail turn Caller into the scene to go back to, or into a yes/no answer.
 */
using Samurai.App.Common;

namespace Samurai
{
	namespace App.Home
	{
		public class cQuestEntryResultParam
		{
			public int								QuestID;											//!< クエストID
			public eQuestDifficulty					Difficulty;											//!< 難易度
			public cFriend							Friend = null;										//!< 連れて行く武将
			public eQuestEntryCaller				Caller;												//!< この画面から飛べるシーン
			public uint								CallerSamuraiOrWeaponSerial;						//!< この画面に飛んで来る前の個体番号
			public int								CallerAccessorySlot;								//!< この画面に飛んで来る前のアクセサリスロット
			public int								CallerMaterialIndex;								//!< この画面に飛んで来る前の素材番号
			public eItemCategory					TargetItemCategory;									//!< クエストでゲットしたいアイテムのカテゴリ
			public uint								TargetItemID;										//!< クエストでゲットしたいアイテムのID
			public int								TargetItemRequire;									//!< クエストでゲットしたいアイテムの必要数
			public bool 							GotoQuest = false;									//!< フィールドに飛ぶかどうか
			public bool 							WaveMode = false;									//!< ウェーブモードかどうか
			public bool								NeedRecovery;										//!< 回復が必要なユニットがいるか
			public bool 							CancelQuestEntry = false;							//!< クエストをキャンセルするか
			public string							NextScene	= string.Empty;							//!< 次に飛ぶシーン
			public uint[]							ApCampaignID = null;								//!< APのキャンペーンID
			
			/// <summary>
			/// Field initializers and Reset set the same values; calling Reset here makes Reset the
			/// single place that defines the empty state.
			/// </summary>
			public cQuestEntryResultParam()
			{
				this.Reset();
			}

			public void Reset()
			{
				// Any field added to the class needs a line here, or it will keep stale data
				// across reuse.
				this.QuestID					= 0;
				this.Difficulty					= eQuestDifficulty.Normal;
				this.Friend						= null;
				this.Caller						= eQuestEntryCaller.None;
				this.CallerSamuraiOrWeaponSerial= 0;
				this.CallerAccessorySlot		= 0;
				this.CallerMaterialIndex		= 0;
				this.TargetItemCategory			= eItemCategory.None;
				this.TargetItemID				= 0;
				this.TargetItemRequire			= 0;
				this.GotoQuest 					= false;
				this.WaveMode 					= false;
				this.NeedRecovery 				= false;
				this.CancelQuestEntry 			= false;
				this.NextScene					= string.Empty;
				this.ApCampaignID				= null;
			}

			public string GetCallerSceneName()
			{
				// The four unit-detail callers return "HomeUnitGrowthDetail" and the two smith
				// callers return "HomeSmith". Every other value, None included, falls back to the
				// quest select scene built from QuestID and Difficulty, which reads the quest
				// table.
				switch( this.Caller )
				{
				case eQuestEntryCaller.UnitDetail:
				case eQuestEntryCaller.UnitDetailRankup:
				case eQuestEntryCaller.UnitDetailAccessory:
				case eQuestEntryCaller.UnitDetailEvolution:
					return "HomeUnitGrowthDetail";
				case eQuestEntryCaller.SmithEvolution:
				case eQuestEntryCaller.SmithDrill:
					return "HomeSmith";
				default:
					return cQuestEntryUtil.GetHomeQuestSelectScene( this.QuestID, this.Difficulty );
				}
			}

			public bool CheckFromUnitDetail()
			{
				// This list of cases must match the first group in GetCallerSceneName so that both
				// methods agree on which callers come from unit detail.
				switch( this.Caller )
				{
				case eQuestEntryCaller.UnitDetail:
				case eQuestEntryCaller.UnitDetailRankup:
				case eQuestEntryCaller.UnitDetailAccessory:
				case eQuestEntryCaller.UnitDetailEvolution:
					return true;
				default:
					return false;
				}
			}
		}
	}
}
