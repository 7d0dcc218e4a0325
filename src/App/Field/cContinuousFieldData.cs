/*
 * Carries field progress across the stages of a consecutive run. It holds item, trophy and money
 * counters for the whole run, plus a snapshot per stage of map bits and gate, barrier, treasure,
 * money and enemy flags, in ten slots indexed by stage number minus one. Save copies from a
 * cFieldData into a slot and Load copies back. SaveLocalStrage and LoadLocalStrage store the whole
 * object through cDataCache under a fixed key. setResumeFlag sets the resume flag on quests of the
 * same story part that have a snapshot.
 */
using UnityEngine;
using Samurai.App.Common;
using System;

namespace Samurai.App.Field
{
	//**************************************************************
	//** 連戦用のマップ情報
	//**************************************************************
	/// <summary>
	/// ステージ間で引き回すフィールドデータ
	/// </summary>
	[Serializable]
	public class cContinuousFieldData
	{
		/// <summary>
		/// Stage numbers 1 to 10 map to slots 0 to 9; any other stage is rejected.
		/// </summary>
		private const int StageMax = 10;

		public const string PlayerPrefsKey_ContinuousFieldData	= "644f618afef1f58cd6d0a984cdaf0273";

		/// <summary>
		/// These counters are not per stage: every Save overwrites them with the latest field
		/// totals.
		/// </summary>
		private int	m_ChestCount;											// 入手済みの宝箱の数
		private int	m_RareChestCount;										// 入手済みのレアアイテムの数

		private int	m_TrophyCount;											// 入手済みのトロフィーの数
		private int	m_RareTrophyCount;										// 入手済みのレア秘宝の数

		private int	m_MoneyCount;											// 入手済みの金銭の数

		[Serializable]
		public class cStageInfo
		{
			public	bool	Initialized;

			public	int	GateFlag;										// フラグ（エリアをまたがず、解錠済みフラグ）
			public	int	LockedGateFlag;									// フラグ（エリアをまたいで解錠済みフラグ）
			public	int	BarrierFlag;									// フラグ（エリアをまたいで開放済みフラグ）
			public	int	TreasureFlag;									// フラグ（GETしたフラグ）
			public	int	LockedTreasureFlag;								// フラグ（ロックした宝箱のフラグ）
			public	int	UniqueTreasureFlag;								// フラグ（レアアイテムのフラグ）
			public	int	MoneyBoxFlag;									// フラグ（お金のフラグ）
			public	int EnemyFlag;										// フラグ（エリアをまたいで消去する敵のフラグ）
			/// <summary>
			/// Map bits are filled by WriteMap and read back by ReadMap.
			/// </summary>
			public	uint[] Map			= new uint[32];
		};
		
		private cStageInfo[] m_StageInfo	= new cStageInfo[StageMax];

		//==============================
		//	構築/消滅
		//==============================
		public	cContinuousFieldData()
		{
			for(int i = 0; i < StageMax; i++){
				m_StageInfo[i]= new cStageInfo();
			}
		}

		//==============================
		//	生成
		//==============================
		public	void	Save(int stage, cFieldData FieldData)
		{
			// Example: stage 1 uses slot 0, while stage 0 or 11 is logged and nothing is stored.
			int index	= stage - 1;
			if(index < 0 || index >= StageMax){
				Debug.LogError("bad index : " + index);
				return;
			}

			m_ChestCount		= FieldData.ItemChestCount;
			m_RareChestCount	= FieldData.RareItemChestCount;

			m_TrophyCount		= FieldData.TrophyCount;
			m_RareTrophyCount	= FieldData.RareTrophyCount;

			m_MoneyCount		= FieldData.MoneyCount;

			cStageInfo stage_info	= m_StageInfo[index];
			stage_info.Initialized	= true;

			FieldData.WriteMap(stage_info.Map);

			stage_info.GateFlag		= FieldData.GateFlag;
			stage_info.LockedGateFlag	= FieldData.LockedGateFlag;
			stage_info.BarrierFlag	= FieldData.BarrierFlag;

			stage_info.TreasureFlag	 = FieldData.TreasureFlag;
			stage_info.LockedTreasureFlag = FieldData.LockedTreasureFlag;
			stage_info.UniqueTreasureFlag= FieldData.UniqueTreasureFlag;

			stage_info.MoneyBoxFlag = FieldData.MoneyBoxFlag;

			stage_info.EnemyFlag	 = FieldData.EnemyFlag;
		}
		//==============================
		//	回収
		//==============================
		public	void	Load(int stage, cFieldData FieldData)
		{
			int index	= stage - 1;
			if(index < 0 || index >= StageMax){
				Debug.LogError("bad index : " + index);
				return;
			}

			// The counters are copied before the Initialized check, so loading a stage never
			// entered still carries over the run totals while leaving that stage's map and flags
			// as FieldData had them.
			FieldData.ItemChestCount = m_ChestCount;
			FieldData.RareItemChestCount = m_RareChestCount;

			FieldData.TrophyCount = m_TrophyCount;
			FieldData.RareTrophyCount = m_RareTrophyCount;
			
			FieldData.MoneyCount = m_MoneyCount;

			cStageInfo stage_info	= m_StageInfo[index];
			if(! stage_info.Initialized){
				// 入ったことない場所を読んだらロードしない
				return;
			}

			FieldData.ReadMap(stage_info.Map, 2);

			FieldData.GateFlag		= stage_info.GateFlag;
			FieldData.LockedGateFlag	= stage_info.LockedGateFlag;
			FieldData.BarrierFlag	= stage_info.BarrierFlag;

			FieldData.TreasureFlag	 = stage_info.TreasureFlag;
			FieldData.LockedTreasureFlag = stage_info.LockedTreasureFlag;
			FieldData.UniqueTreasureFlag	 = stage_info.UniqueTreasureFlag;

			FieldData.MoneyBoxFlag  = stage_info.MoneyBoxFlag;
			
			FieldData.EnemyFlag	 = stage_info.EnemyFlag;
		}

		//==============================
		//	ローカルストレージ管理
		//==============================

		// ローカルストレージにマップ情報を保存
		public void	SaveLocalStrage()
		{
			cDataCache	CacheManager	= new cDataCache(PlayerPrefsKey_ContinuousFieldData, string.Empty);
			// No completion callback is passed, so the caller is not told when the write finishes.
			CacheManager.SerializeAsync<cContinuousFieldData>(this, null);
		}

		// ローカルストレージからマップ情報をロード
		public static cContinuousFieldData	LoadLocalStrage()
		{
			cContinuousFieldData	FieldData	= null;
			cDataCache	CacheManager	= new cDataCache(PlayerPrefsKey_ContinuousFieldData, string.Empty);

			// Returns null when nothing is stored.
			if (!CacheManager.Exists())
			{
				return FieldData;
			}

			try
			{
				FieldData = CacheManager.Deserialize<cContinuousFieldData>();
				
				// データ不正
				if (FieldData == null)
				{
					// A null result or an exception deletes the stored entry so later loads don't
					// fail on it again; in every failure case the caller gets null.
					cContinuousFieldData.DeleteLocalStrage();
					return null;
				}
			}
			catch (Exception e)
			{
				cContinuousFieldData.DeleteLocalStrage();
				Debug.LogException(e);
				FieldData	= null;
			}

			return FieldData;
		}

		// ローカルストレージからマップ情報を削除
		public static void DeleteLocalStrage()
		{
			cDataCache	CacheManager	= new cDataCache(PlayerPrefsKey_ContinuousFieldData, string.Empty);
			CacheManager.Delete();
		}

		//==============================
		//	解放中データのフラグを継続解放できるように進める
		//==============================

		/// <summary>
		/// 固定ポイントを転がせるように内包するステージもフラグを進める
		/// </summary>
		/// <param name="quest_id">現在のクエストID.</param>
		/// <param name="difficulty">難易度.</param>
		public void	setResumeFlag(int quest_id, eQuestDifficulty difficulty)
		{

			// どのフラグに格納するか難易度から取得する
			eQuestClearFlag	clearFlag;
			// Hard maps to Lv2, VeryHard to Lv3, and every other difficulty to Lv1.
			switch(difficulty){
			case eQuestDifficulty.Hard:
				clearFlag = eQuestClearFlag.ResumePointLv2;
				break;
				
			case eQuestDifficulty.VeryHard:
				clearFlag = eQuestClearFlag.ResumePointLv3;
				break;
				
			default:
				clearFlag = eQuestClearFlag.ResumePointLv1;
				break;
			}

			cQuestTable		QuestTable	= cGameManager.GetInstance().ParamManager.QuestTable;
			cQuestInfomation	quest_info	= QuestTable.get(quest_id);

			// クエストは各ストーリーの前半からID順で振られているので、差分から**ステージ目か探索する。
			int	base_quest	= quest_id - quest_info.Stage + 1;

			// 全てのステージ分だけ処理する
			for(int stage_idx = 0; stage_idx < StageMax; stage_idx++){
				cQuestInfomation	q	= QuestTable.get(base_quest + stage_idx);
				if(q.Story == quest_info.Story && q.Part == quest_info.Part && m_StageInfo[stage_idx].Initialized){
					// 該当ステージがデータ有りなら
					QuestTable.setQuestFlag(q.ID, clearFlag);
				}
			}

			// このステージのフラグもセットしておく
			QuestTable.setQuestFlag(quest_id, clearFlag);
		}

		//==============================
		//	ステージのデータ有無を取得する
		//==============================
		public bool	checkInitialized(int stage)
		{
			int index	= stage - 1;
			// Out-of-range stages return false here without logging, unlike Save and Load.
			if(index < 0 || index >= StageMax){
				return false;
			}

			cStageInfo stage_info	= m_StageInfo[index];
			return stage_info.Initialized;
		}
	};
}
