/*
 * Keeps the quest table read by load from a binary reader, one 32-bit flag word per quest, and
 * answers questions about which quests are open, cleared, playable and at which difficulty. load
 * reads every record in a fixed order, closes scenario parts whose module is not released, and
 * then builds the per-genre index ranges (cGenreRange lists) that most queries walk, so it must
 * run before any query. Bit 31 of each flag word marks a value taken from the server; the sync
 * coroutines gather quest ids whose bit is clear and request their flags in batches of 100. The
 * class also switches campaign quests on and off, drives a demo sequence (setSequence or
 * setDemoSequence, then predownload and repeated changeSequence, ended by clearSequence), and
 * builds the home scene string to return to after a quest.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Samurai.App.Field;
using Samurai.App.Home;
using Samurai.Network;

namespace Samurai.App.Common
{
	public class cQuestTable
	{
		// サーバーと同期を取っているフラグには最上位ビットを立てておく
		private const uint QuestSyncFlag = 1u << 31;

		// getQuestFlagを一度に取得する数
		private const int ListGetCount = 100;

		// リストクラス
		private class cGenreRange
		{
			/// <summary>
			/// Start and End are inclusive indices into m_Data for one run of consecutive quests of
			/// the same genre, as found by addGenreRange.
			/// </summary>
			public int Start;
			public int End;

			public cGenreRange( int start, int end )
			{
				Start = start;
				End   = end;
			}
		}

		// くノ一出撃制限
		private class cKunoichiEntryLimit
		{
			/// <summary>
			/// checkKunoichiEntry forbids this kunoichi for any quest id from Start to End, both
			/// ends included.
			/// </summary>
			public eKunoichi Kunoichi;
			public int Start;
			public int End;
		}

		// シナリオパートの情報
		private struct sScenarioPart
		{
			/// <summary>
			/// updateScenarioOpen closes quests StartQuest through EndQuest, inclusive, when
			/// ModuleRelease is not None and the module is not released.
			/// </summary>
			public eModuleRelease	ModuleRelease;
			public short			Story;
			public short			Episode;
			public short			StartQuest;
			public short			EndQuest;
		};

		// くノ一クエスト情報
		private struct sKunoichiStoryParam
		{
			/// <summary>
			/// load reads exactly this many kunoichi ids, one byte each, per story record.
			/// getReviseLife and getReviseWaveLife search the same count.
			/// </summary>
			public const int KunoichiCount = 4;
			public eKunoichi[] ID;
			/// <summary>
			/// Signed adjustments returned by getReviseLife and getReviseWaveLife when the kunoichi
			/// is one of the record's ids.
			/// </summary>
			public sbyte ParamLife;
			public sbyte ParamWaveLife;
		}

		// クエストの数
		public int QuestMax;

		// クエストのフラグ（クリア状態）
		private uint[] m_QuestFlag;

		// 各クエストの情報
		private cQuestInfomation[] m_Data;

		// 特別クエストのデータ
		private cKeyQuestData[] m_KeyQuestData;

		// クエストの進行状態をサーバから取得しているかどうか
		private bool m_SyncScenarioQuest;
		/// <summary>
		/// Set after the first successful getKeyQuest call, so syncKeyQuestData contacts the server
		/// only once per instance. Nothing in this class clears it.
		/// </summary>
		private bool m_SyncKeyQuest;

		// くノ一ストーリーのパラメータ
		private sKunoichiStoryParam[] m_KunoichiStoryParam;

		// シナリオパートの情報
		private sScenarioPart[] m_ScenarioPart;

		// デモシーケンス
		private int m_SequenceNo;
		/// <summary>
		/// Ordered events that changeSequence plays one at a time. m_SequenceNo holds the index of
		/// the next event, and null means no sequence is active.
		/// </summary>
		private sQuestEvent[] m_Sequence;
		/// <summary>
		/// When true, changeSequence returns false without moving through the sequence.
		/// clearSequence leaves this flag as it is.
		/// </summary>
		private bool m_SequenceIgnore;
		/// <summary>
		/// Kept so that a Next event rebuilds the following quest's sequence with the same Field or
		/// Wave entry type.
		/// </summary>
		private bool m_SequenceIsWave;

		// シナリオのFieldData情報
		private List<cFieldData> m_FieldData;

		// イベントフォルダデータ
		private cEventFolderData[] m_EventFolderData;

		// くノ一エントリ制限
		private cKunoichiEntryLimit[] m_KunoichiEntryLimit;

		// 1stクエスト内のクエスト読み込み処理用
		private ArrayList m_RangeRegular = new ArrayList();
		/// <summary>
		/// Each list holds cGenreRange runs. m_RangeRegular collects Week, Material,
		/// CommandMaterial and RarityUpMaterial runs, m_RangeEvent collects Advent and Event runs,
		/// and each of the others holds one genre (see updateRange). In this class these lists are
		/// only appended to, never cleared.
		/// </summary>
		private ArrayList m_RangeMulti   = new ArrayList();
		private ArrayList m_RangeEvent   = new ArrayList();
		private ArrayList m_RangeChara   = new ArrayList();
		private ArrayList m_RangeScenario = new ArrayList();
		private ArrayList m_RangeKunoichi = new ArrayList();
		private ArrayList m_RangeKey     = new ArrayList();

		// ミッションの数
		private readonly int MISSION_COUNT = 3;

		/// <summary>
		/// All arrays stay null until load runs, so every method that indexes m_Data or the range
		/// lists needs load first.
		/// </summary>
		public cQuestTable()
		{
		}

		// 0:クリア状態 / 1:リプレイ可能
		public uint getQuestFlag( int id )
		{
			// An out-of-range id yields 0, which reads as no clear bits and no sync bit.
			if (0 <= id && id < this.QuestMax) {
				return this.m_QuestFlag[id];
			} else {
				return 0;
			}
		}

		// クエストのフラグ値設定
		// （サーバーと同期を取る必要が無い場合に利用）
		public void setQuestFlagDirect(int id, uint flag) {
			// flag is a raw bit mask, not an eQuestClearFlag value. Out-of-range ids are ignored.
			if (0 <= id && id < this.QuestMax) {

				// クエストクリア(Lv1)していたら、くノ一クエストの出撃制限に使う
				uint flagorg = 1u;
				// Bit 0 of the raw mask is the one that triggers the kunoichi entry check here.
				if ((flag & flagorg) != 0u) {
					// This check runs before the new bits are stored because
					// CheckKunoichiQuestOpen returns early when ClearLv1 is already set. Only a
					// first clear therefore registers kunoichi quests.
					this.CheckKunoichiQuestOpen(id);
				}

				// Bits are only added, never removed, and the word is marked as matching the
				// server.
				this.m_QuestFlag[id]  = (this.m_QuestFlag[id] | flag | QuestSyncFlag);
			}
		}

		// クエストのフラグ値設定
		public void setQuestFlag( int id, eQuestClearFlag flag )
		{
			if (0 <= id && id < this.QuestMax) {

				// クエストクリアしていたら、くノ一クエストの出撃制限に使う
				if (flag == eQuestClearFlag.ClearLv1) {
					this.CheckKunoichiQuestOpen(id);
				}

				// The enum value is a bit position. For example, a value of 2 gives the mask 4.
				uint bit = ((uint)1) << (int)flag;
				this.m_QuestFlag[id] = (this.m_QuestFlag[id] | bit);
			}
		}

		// クエストのフラグ値解除
		public void unsetQuestFlag( int id, eQuestClearFlag flag )
		{
			if (0 <= id && id < this.QuestMax) {
				uint bit = ((uint)1) << (int)flag;
				// Clears only the chosen bit and leaves the sync bit and all other bits unchanged.
				this.m_QuestFlag[id] = (this.m_QuestFlag[id] & ~bit);
			}
		}

		// 0:クリアしていない / 1:クリアしている
		public bool checkQuestFlag( int id, eQuestClearFlag flag )
		{
			if (0 <= id && id < this.QuestMax) {
				uint bit = ((uint)1) << (int)flag;
				// Out-of-range ids report not set rather than throwing.
				return(((this.m_QuestFlag[id] & bit) == 0) ? false : true);
			} else {
				return(false);
			}
		}

		// クエストのフラグ配列取得
		public void updateQuestFlag( uint[] flag )
		{
			// Copies min(flag.Length, QuestMax) words as they are, overwriting the old values
			// without adding the sync bit. For example, 120 entries with QuestMax 100 copies 100.
			int MaxId = (flag.Length <= this.QuestMax) ? flag.Length : this.QuestMax;
			Array.Copy( flag, this.m_QuestFlag, MaxId );
		}

		// 指定区間にクエストのフラグ配列取得
		public void updateQuestFlag( uint[] flag, int start_id, int end_id )
		{
			// Writes flag.Length consecutive slots from start_id, each marked synced. start_id +
			// flag.Length must not exceed QuestMax, or the array write throws.
			int id = start_id;
			foreach (uint f in flag) {
				this.m_QuestFlag[id++] = (f | QuestSyncFlag);
			}
		}

		// IDリストのクエストのフラグ配列取得
		public void updateQuestFlag( uint[] flag, int[] idlist )
		{
			// flag[i] belongs to idlist[i], so flag must be at least as long as idlist. Each id
			// must be a valid index.
			int i = 0;
			foreach (int id in idlist) {
				this.m_QuestFlag[id] = (flag[i++] | QuestSyncFlag);
			}
		}

		// クエストフラグは同期を取っていないか
		public bool syncQuestFlag(int id) {
			// Returns true while the sync bit is still clear, meaning the flag has not yet come
			// from the server. The id is not range-checked.
			return(((this.m_QuestFlag[id] & QuestSyncFlag) == 0));
		}

		// 情報を取得する
		public cQuestInfomation get(int id)
		{
			// Returns null both for ids out of range and before load has created m_Data.
			if (0 <= id && id < this.QuestMax && this.m_Data != null) {
				return(this.m_Data[id]);
			} else {
				return(null);
			}
		}

		// 指定のストーリーを開放するかどうか
		public bool checkScenarioOpen(int no) {
			// True as soon as any opened scenario quest carries this Story number.
			foreach (cGenreRange genre in this.m_RangeScenario) {
				for (int i = genre.Start; i <= genre.End; i++) {
					if ((this.m_Data[i].Story == no) && this.m_Data[i].isOpened) {
						return(true);
					}
				}
			}
			return(false);
		}

		// 指定のストーリーをクリアしているかどうか
		public bool checkScenarioClear(int chapter, eQuestDifficulty difficulty )
		{
			// getScenarioHead and getScenarioTail return 0 for an unknown chapter, so the loop
			// then checks only m_Data[0].
			int tail = this.getScenarioTail( chapter );
			int head = this.getScenarioHead( chapter );
			for (int i = head; i <= tail; ++i) {

				// Any unopened quest in the chapter makes the chapter not cleared.
				if (! m_Data[i].isOpened)
				{
					return false;
				}

				// Quests without RetryEnable are not checked. Within a continuous group, only the
				// quest marked isLast must be cleared at the given difficulty.
				if (m_Data[i].RetryEnable)
				{
					if (m_Data[i].Continuous && ! m_Data[i].isLast)
						continue;

					if (! m_Data[i].checkQuestClear( difficulty ))
					{
						return false;
					}
				}
			}
			return true;
		}

		// 指定のシナリオ章のミッションをクリアしているか
		public bool checkScenarioMissionClear(int chapter, eQuestDifficulty difficulty)
		{
			// m_FieldData exists only after LoadSenariolFieldDataLists and before
			// ReleaseSenarioFieldDataLists. Without it the answer is false.
			if(m_FieldData == null)
			{
				return false;
			}

			int tail = this.getScenarioTail( chapter );
			int head = this.getScenarioHead( chapter );
			for (int i = head; i <= tail; ++i) 
			{
				// Quests that are not opened, not retryable, or have no loaded field data are left
				// out, so a chapter with none of them counts as cleared.
				if (!m_Data[i].isOpened || !m_Data[i].RetryEnable || m_FieldData == null || m_FieldData.Any(x => x.ID == i) == false)
				{
					continue;
				}

				for(int m = 0; m < MISSION_COUNT; ++m)
				{
					// A mission slot counts only when its term is not None. Slots with no mission
					// never block the result.
					bool exist_mission = m_FieldData.First(x => x.ID == i).QuestData.getMissionParam((int)difficulty, m).Term != eMissionTerm.None;
					if(exist_mission == false)
						continue;

					if (! m_Data[i].checkMissionClear( difficulty, m ))
					{
						return false;
					}
				}
			}
			return true;
		}

		// シナリオのFieldData情報をロードする
		public IEnumerator LoadSenariolFieldDataLists(int id)
		{
			// 指定クエスト取得
			var info = this.get(id);

			// get returns null for an invalid id, so id must be in range. A non-scenario quest
			// leaves any earlier m_FieldData list in place.
			if(info.Genre != eQuestGenre.Scenario)
			{
				// シナリオでないならリストを持つ必要がないので終了する
				yield break;
			}

			// Holds the pooled loader coroutines so they can run together below.
			var corList = new ArrayList();

			// リスト構築
			m_FieldData = new List<cFieldData>();

			// 指定クエストのシナリオ情報を取得する
			int head = this.getScenarioHead( info.Story );
			int tail = this.getScenarioTail( info.Story );

			for (int i = head; i <= tail; ++ i) {
				var data = new cFieldData ();

				// Each loader is pooled and not started here. The data object is added to
				// m_FieldData at once, so entries stay incomplete until the wait loop ends.
				cCoroutine.Pool(cGameManager.GetInstance().ParamManager.loadFieldData(data, i), corList, false);

				m_FieldData.Add(data);
			}

			// ロード完了まで待つ
			while( cCoroutine.Run(corList, 50) )
			{
				// cCoroutine.Run is called with 50 each frame until it reports that no pooled
				// coroutine remains.
				yield return( null );
			}
		}

		// シナリオのFieldData情報を破棄する
		public void ReleaseSenarioFieldDataLists()
		{
			// クリアする
			if(m_FieldData != null)
			{
				// The list is emptied and dropped, which makes checkScenarioMissionClear return
				// false until the next load.
				m_FieldData.Clear();
				m_FieldData = null;
			}
		}

		// 通常クエストをクリアしているかどうか
		public bool checkWeekClear()
		{
			// Stays false unless at least one opened Week quest exists. Any opened but uncleared
			// one returns false at once. The three methods below apply the same rule to their own
			// genre.
			bool opened = false;
			foreach (cGenreRange range in this.m_RangeRegular) {
				for (int i = range.Start; i <= range.End; i++) {
					cQuestInfomation info = this.m_Data[i];
					if (info.Genre == eQuestGenre.Week && info.isOpened) {
						if (! info.checkQuestClear()) {
							return(false);
						}
						opened = true;
					}
				}
			}
			return(opened);
		}

		// 強化クエストをクリアしているかどうか
		public bool checkMaterialClear()
		{
			bool opened = false;
			foreach (cGenreRange range in this.m_RangeRegular) {
				for (int i = range.Start; i <= range.End; i++) {
					cQuestInfomation info = this.m_Data[i];
					if (info.Genre == eQuestGenre.Material && info.isOpened) {
						if (! info.checkQuestClear()) {
							return(false);
						}
						opened = true;
					}
				}
			}
			return(opened);
		}

		// 指令強化クエストをクリアしているかどうか
		public bool checkCommandMaterialClear()
		{
			bool opened = false;
			foreach (cGenreRange range in this.m_RangeRegular) {
				for (int i = range.Start; i <= range.End; i++) {
					cQuestInfomation info = this.m_Data[i];
					if (info.Genre == eQuestGenre.CommandMaterial && info.isOpened) {
						if (! info.checkQuestClear()) {
							return(false);
						}
						opened = true;
					}
				}
			}
			return(opened);
		}

		// 進化強化クエストをクリアしているかどうか
		public bool checkRarityUpMaterialClear()
		{
			bool opened = false;
			foreach (cGenreRange range in this.m_RangeRegular) {
				for (int i = range.Start; i <= range.End; i++) {
					cQuestInfomation info = this.m_Data[i];
					if (info.Genre == eQuestGenre.RarityUpMaterial && info.isOpened) {
						if (! info.checkQuestClear()) {
							return(false);
						}
						opened = true;
					}
				}
			}
			return(opened);
		}

		// ロード
		public void load( cBinaryReader reader )
		{
			// Records must appear in this order: quest count and quests, kunoichi story params,
			// event overrides, scenario parts, key quest data, event folders, and entry limits.
			// Each section except the first is prefixed by its own count.
			this.QuestMax = reader.getInt();
			this.m_QuestFlag = new uint[this.QuestMax];
			this.m_Data = new cQuestInfomation[this.QuestMax];
			for (int i = 0; i < this.QuestMax; ++i) {
				this.m_Data[i] = new cQuestInfomation();
				this.m_Data[i].load( i, reader );
			}

			// くノ一ストーリーのパラメータ
			int count = reader.getInt();
			this.m_KunoichiStoryParam = new sKunoichiStoryParam[count];
			for (int i = 0; i < count; i++) {
				// Each kunoichi story record is four id bytes followed by two signed bytes for
				// life and wave life.
				this.m_KunoichiStoryParam[i].ID = new eKunoichi[sKunoichiStoryParam.KunoichiCount];
				for (int j = 0; j < sKunoichiStoryParam.KunoichiCount; j++) {
					this.m_KunoichiStoryParam[i].ID[j] = (eKunoichi)reader.getByte();
				}
				this.m_KunoichiStoryParam[i].ParamLife     = reader.getSByte();
				this.m_KunoichiStoryParam[i].ParamWaveLife = reader.getSByte();
			}

			// くノ一ストーリークエストテーブルの特殊設定
			count = reader.getInt();
			for (int i = 0; i < count; i++) {
				// The override id is read as an unsigned short. Id 0 and ids at or above QuestMax
				// are logged and not loaded.
				int id = reader.getUShort();
				if (0 < id && id < QuestMax)
					m_Data[id].loadEvent (reader);
				else
					Debug.LogError ("Bad Event Quest ID:" + id );
			}

			// シナリオパートの情報
			count = reader.getInt();
			this.m_ScenarioPart = new sScenarioPart[count];
			for (int i = 0; i < count; ++i) {
				// Each scenario part is five shorts read in field order.
				this.m_ScenarioPart[i].ModuleRelease = (eModuleRelease)reader.getShort();
				this.m_ScenarioPart[i].Story         = reader.getShort();
				this.m_ScenarioPart[i].Episode       = reader.getShort();
				this.m_ScenarioPart[i].StartQuest    = reader.getShort();
				this.m_ScenarioPart[i].EndQuest      = reader.getShort();
			}

			// 特別クエストのデータ
			count = reader.getInt();
			this.m_KeyQuestData = new cKeyQuestData[count];
			for (int i = 0; i < count; ++i) {
				this.m_KeyQuestData[i] = new cKeyQuestData();
				this.m_KeyQuestData[i].load( reader );
			}

			// イベントフォルダデータ
			count = reader.getInt();
			this.m_EventFolderData = new cEventFolderData[count];
			for (int i = 0; i < count; ++i) {
				this.m_EventFolderData[i] = new cEventFolderData();
				this.m_EventFolderData[i].load( reader );
			}

			// クノ一出撃制限
			count = reader.getInt();
			// A zero count leaves the array null, which checkKunoichiEntry treats as no limits.
			if (count > 0) {
				this.m_KunoichiEntryLimit = new cKunoichiEntryLimit[count];
			} else {
				this.m_KunoichiEntryLimit = null;
			}
			for (int i = 0; i < count; ++i) {
				this.m_KunoichiEntryLimit[i] = new cKunoichiEntryLimit();
				// Each limit is three unsigned shorts: kunoichi, first quest id, last quest id.
				this.m_KunoichiEntryLimit[i].Kunoichi = (eKunoichi)reader.getUShort();
				this.m_KunoichiEntryLimit[i].Start    = reader.getUShort();
				this.m_KunoichiEntryLimit[i].End      = reader.getUShort();
			}
			// updateScenarioOpen needs m_Data and m_ScenarioPart filled. updateRange reads every
			// quest's Genre, so both must come last.
			updateScenarioOpen();
			updateRange();
		}

		// シナリオパートのリリース状態確認
		private void updateScenarioOpen()
		{
			// Without a game manager, no scenario part is closed.
			if (cGameManager.GetInstance() == null)
				return;

			// 管理データ
			var manageData = cGameManager.GetInstance().ParamManager.ManagementData;

			foreach (sScenarioPart part in this.m_ScenarioPart) {
				// Parts with ModuleRelease None always stay open.
				if (part.ModuleRelease == eModuleRelease.None) {
					continue;
				}

				if (! manageData.checkModuleRelease( part.ModuleRelease )) {
					// Closes the inclusive quest range of an unreleased part. Quest ids here must
					// be valid m_Data indices.
					for (int i = part.StartQuest; i <= part.EndQuest; ++i) {
						this.m_Data[i].close();
					}
				}
			}
		}

		// 同じクエストの中で一番最初のを探す
		private cQuestInfomation getTopQuest(int id)
		{
			// Returns a quest only when it is opened and is stage 1. The list methods use this to
			// take one entry per quest group.
			cQuestInfomation info = this.get(id);
			if (! info.isOpened) {
				return(null);
			}
			if (info.Stage != 1) {
				return(null);
			}
			return(info);
		}

		// プレイできる最後のクエストを探す
		public cQuestInfomation getPlayableQuest(int id, eQuestDifficulty difficulty = eQuestDifficulty.Normal)
		{
			// Returns the quest when it is opened and null otherwise.
			cQuestInfomation info = this.get(id);
			if (!info.isOpened) {
				return null;
			}
			return(info);
		}

		// シナリオ――所定のクエストをクリアしているかどうか
		public bool checkScenarioQuestClear(int story, eQuestDifficulty d)
		{
			// Tail 0 means the story does not exist. Otherwise only the story's last scenario
			// quest decides whether the story is cleared.
			int id = this.getScenarioTail(story);
			if (id == 0) {
				return(false);
			}
			cQuestInfomation info = this.get(id);
			return(info.checkQuestClear(d));
		}

		// シナリオ――解放済み／作戦達成した最大の数
		public int getOpenedScenarioQuestMax()
		{
			// Tries story numbers 1, 2, 3 and so on until getScenarioHead returns 0, keeping the
			// highest story whose first quest is opened. If stories 1 to 5 exist and the heads of
			// 1 to 3 are open, the result is 3. A missing number stops the search.
			int no = 0;
			int kazu = 1;
			while (true) {
				int id = this.getScenarioHead(kazu);
				if (id == 0) {
					break;
				}
				cQuestInfomation info = this.get(id);
				if (info.isOpened) {
					no = kazu;
				}
				kazu++;
			}
			return(no);
		}
		public int getPlayableScenarioQuestMax()
		{
			// Returns the highest story cleared on Normal plus one, capped at the opened maximum.
			// With max 3 and stories 1 and 2 cleared, the result is 3. With max 3 and none
			// cleared, it is 1. With max 0, it is 0.
			int no = 0;
			int max = this.getOpenedScenarioQuestMax();
			for (int id = 1; id <= max; ++ id) {
				if (this.checkScenarioQuestClear( id, eQuestDifficulty.Normal )) {
					no = id;
				}
			}
			return(no >= max ? no : no + 1);
		}

		// シナリオ――所定の作戦の最初のクエスト
		public int getScenarioHead(int story)
		{
			// Returns the lowest matching index in the scenario ranges. 0 means not found, which
			// works because addGenreRange never puts index 0 in a range.
			foreach (cGenreRange genre in this.m_RangeScenario) {
				for (int i = genre.Start; i <= genre.End; i++) {
					cQuestInfomation info = this.get(i);
					if (info.Story == story) {
						return(i);
					}
				}
			}
			return(0);
		}

		// シナリオ――所定の作戦の最後のクエスト
		public int getScenarioTail(int story)
		{
			foreach (cGenreRange genre in this.m_RangeScenario) {
				// Scans each range from its end backwards, so the first hit is the highest index
				// of that story within that range.
				for (int i = genre.End; i >= genre.Start; i--) {
					cQuestInfomation info = this.get(i);
					if (info.Story == story) {
						return(i);
					}
				}
			}
			return(0);
		}

		// シナリオ――所定のパートの最初のクエスト
		public int getScenarioPartHead(int story, int part)
		{
			foreach (cGenreRange genre in this.m_RangeScenario) {
				for (int i = genre.Start; i <= genre.End; i++) {
					cQuestInfomation info = this.get(i);
					// Same search as getScenarioHead, also matching Part.
					if (info.Story == story && info.Part == part) {
						return(i);
					}
				}
			}
			return(0);
		}

		// シナリオ――所定のパートの最後のクエスト
		public int getScenarioPartTail(int story, int part)
		{
			foreach (cGenreRange genre in this.m_RangeScenario) {
				for (int i = genre.End; i >= genre.Start; i--) {
					cQuestInfomation info = this.get(i);
					if (info.Story == story && info.Part == part) {
						return(i);
					}
				}
			}
			return(0);
		}

		// シナリオ――所定の作戦の途中で開放されている最高難易度
		public eQuestDifficulty getPlayableScenarioQuestDifficulty(int story)
		{
			int head = this.getScenarioHead(story);
			int tail = this.getScenarioTail(story);
			return(this.getPlayableQuestDifficulty(head, tail));
		}

		// シナリオ――所定のパートの途中で開放されている最高難易度
		public eQuestDifficulty getPlayableScenarioQuestDifficulty(int story, int part)
		{
			int head = this.getScenarioPartHead(story, part);
			int tail = this.getScenarioPartTail(story, part);
			return(this.getPlayableQuestDifficulty(head, tail));
		}

		// 指定の範囲のクエストから開放されている最高難易度
		private eQuestDifficulty getPlayableQuestDifficulty(int head, int tail)
		{
			// Starts at Normal and only raises the level. A retryable quest cleared on Hard
			// unlocks VeryHard, and one cleared on Normal unlocks Hard. This relies on Normal <
			// Hard < VeryHard in the enum.
			eQuestDifficulty play = eQuestDifficulty.Normal;
			for (int i = head; i <= tail; i++) {
				cQuestInfomation info = this.get(i);
				if (info.RetryEnable) {
					if ((play < eQuestDifficulty.VeryHard) && info.checkQuestClear(eQuestDifficulty.Hard)) {
						play = eQuestDifficulty.VeryHard;
					} else if ((play < eQuestDifficulty.Hard) && info.checkQuestClear(eQuestDifficulty.Normal)) {
						play = eQuestDifficulty.Hard;
					}
				}
			}

			// GAME_DIFFICULTY_LIMIT
			eQuestDifficulty limit = cGameManager.GetInstance().ParamManager.DifficultyLimit;
			// The result is capped by the global limit. For example, quests cleared on Hard give
			// VeryHard, but a limit of Hard returns Hard.
			if (play > limit) {
				return(limit);
			}
			return play;
		}
		/// <summary>
		/// Maps Sunday to 1 through Friday to 6, with Saturday (the default) as 7. checkDayOfWeek
		/// compares this with a Week quest's Story.
		/// </summary>
		public static int getDayOfWeekStory( DayOfWeek dayofweek )
		{
			switch (dayofweek) {
				case DayOfWeek.Sunday:    return 1;
				case DayOfWeek.Monday:    return 2;
				case DayOfWeek.Tuesday:   return 3;
				case DayOfWeek.Wednesday: return 4;
				case DayOfWeek.Thursday:  return 5;
				case DayOfWeek.Friday:    return 6;
				default:                  return 7;
			}
		}

		// リリースされていないクエストを飛ばす
		private int searchStart( int start, int end )
		{
			// Returns the first opened index in [start, end], or end + 1 if none is opened.
			int i;
			for (i = start; i <= end; i++) {
				if (this.m_Data[i].isOpened) {
					break;
				}
			}
			return(i);
		}
		private int searchEnd( int start, int end )
		{
			// Returns the last enabled index in [start, end], or start - 1 if none is enabled.
			int i;
			for (i = end; i >= start; i--) {
				if (this.m_Data[i].isEnable) {
					break;
				}
			}
			return(i);
		}

		// ジャンルとその範囲を設定する
		private void updateRange()
		{
			// Each call appends that genre's runs, so m_RangeRegular lists all Week runs before
			// any Material run and is not sorted by index overall.
			this.addGenreRange( this.m_RangeRegular, eQuestGenre.Week );
			this.addGenreRange( this.m_RangeRegular, eQuestGenre.Material );
			this.addGenreRange( this.m_RangeRegular, eQuestGenre.CommandMaterial );
			this.addGenreRange( this.m_RangeRegular, eQuestGenre.RarityUpMaterial );
			this.addGenreRange( this.m_RangeEvent, eQuestGenre.Advent );
			this.addGenreRange( this.m_RangeEvent, eQuestGenre.Event );
			this.addGenreRange( this.m_RangeKunoichi, eQuestGenre.Kunoichi );
			this.addGenreRange( this.m_RangeKey, eQuestGenre.Key );
			this.addGenreRange( this.m_RangeMulti, eQuestGenre.Multi );
			this.addGenreRange( this.m_RangeChara, eQuestGenre.Chara );
			this.addGenreRange( this.m_RangeScenario, eQuestGenre.Scenario );
		}
		private void addGenreRange( ArrayList list, eQuestGenre genre )
		{
			// Searches from index 1 and opens a range at the first match with End set to QuestMax
			// - 1, then ends it at the first mismatch. With QuestMax 10 and matches at 2, 3, 4 and
			// 7, the ranges are [2–4] and [7–7].
			int end = this.QuestMax -1;
			for (int i = 1; i < this.QuestMax; ) {
				cGenreRange range = null;
				for (; i < this.QuestMax; ++i) {
					cQuestInfomation info = this.get(i);
					if (info.Genre == genre) {
						range = new cGenreRange(i, end);
						break;
					}
				}
				if (range == null) {
					return;
				}
				// Steps past the first match, which is already known to belong to the range.
				++i;
				for (; i < this.QuestMax; ++i) {
					cQuestInfomation info = this.get(i);
					if (info.Genre != genre) {
						range.End = i-1;
						break;
					}
				}
				// Steps past the mismatch found above. When the run reached the last quest, i goes
				// beyond QuestMax and the outer loop ends.
				++i;
				if (range != null) {
					list.Add(range);
				}
			}
		}

		// 難易度に対応する文字列
		public string getDifficultyText( eQuestDifficulty d )
		{
			// Every value other than the three named ones gets the fourth label.
			switch (d) {
				case eQuestDifficulty.Normal: return(Text.Get("QuestLevel1"));
				case eQuestDifficulty.Hard:   return(Text.Get("QuestLevel2"));
				case eQuestDifficulty.VeryHard:   return(Text.Get("QuestLevel3"));
				default: return(Text.Get("QuestLevel4"));
			}
		}

		// くノ一ストーリー
		public int getReviseLife( eKunoichi id, int story )
		{
			// story is 1-based into the params array, so story 2 reads index 1. Returns 0 when the
			// story is out of range or the kunoichi is not among its ids.
			int index = story - 1;
			if (0 <= index && index < this.m_KunoichiStoryParam.Length) {
				for (int i = 0; i < sKunoichiStoryParam.KunoichiCount; i++) {
					if (this.m_KunoichiStoryParam[index].ID[i] == id) {
						return(this.m_KunoichiStoryParam[index].ParamLife);
					}
				}
			}
			return(0);
		}

		public int getReviseWaveLife( eKunoichi id, int story )
		{
			int index = story - 1;
			if (0 <= index && index < this.m_KunoichiStoryParam.Length) {
				for (int i = 0; i < sKunoichiStoryParam.KunoichiCount; i++) {
					if (this.m_KunoichiStoryParam[index].ID[i] == id) {
						return(this.m_KunoichiStoryParam[index].ParamWaveLife);
					}
				}
			}
			return(0);
		}

		// クエストをクリアしていたら、くノ一クエストの出撃制限を取得する
		private void CheckKunoichiQuestOpen(int id)
		{
			// Returns at once if the quest was already cleared at Lv1, so kunoichi quests are
			// added only on the first clear.
			if (this.checkQuestFlag(id, eQuestClearFlag.ClearLv1)) {
				return;
			}

			foreach (cGenreRange genre in this.m_RangeKunoichi) {
				for (int i = genre.Start; i <= genre.End; i++) {
					cQuestInfomation info = this.get(i);
					// A kunoichi quest whose TermID is the cleared quest is registered with its
					// Story cast to eKunoichi and its Stage. break leaves only the inner loop, so
					// later ranges are still searched.
					if (info.TermID == id) {
						cGameManager.GetInstance().ParamManager.QuestOpenList.AddKunoichi( (eKunoichi)info.Story, info.Stage );
						break;
					}
				}
			}
		}

		// クエスト表示順に並び替える
		private void sort( ArrayList list )
		{
			// Exchange sort by ascending Priority. Each pass keeps the smallest Priority seen so
			// far in slot i, so it takes O(n²) comparisons.
			int count = list.Count-1;
			int max = list.Count;
			for (int i = 0; i < count; i++) {
				cQuestInfomation info1 = (cQuestInfomation)list[i];
				for (int j = i+1; j < max; j++) {
					cQuestInfomation info2 = (cQuestInfomation)list[j];
					if (info1.Priority > info2.Priority) {
						list[i] = info2;
						list[j] = info1;
						info1 = info2;
					}
				}
			}
		}

		// 1stクエストを探す
		public cQuestInfomation getStage1(int id)
		{
			// Walks down from id to the nearest stage-1 quest. Index 0 is never checked, and null
			// is returned when none is found.
			while (id > 0) {
				cQuestInfomation info = get(id);
				if (info != null && info.Stage == 1) {
					return info;
				}
				id--;
			}
			return null;
		}

		// 通常クエストを取得
		public cQuestInfomation[] getWeekQuest()
		{
			List<cQuestInfomation> lst = new List<cQuestInfomation>();
			foreach (cGenreRange genre in this.m_RangeRegular) {
				for (int i = genre.Start; i <= genre.End; i++) {
					// Takes opened Week quests of every stage in index order, with no day-of-week
					// filter.
					if (this.m_Data[i].Genre == eQuestGenre.Week && this.m_Data[i].isOpened) {
						lst.Add(this.m_Data[i]);
					}
				}
			}
			return(lst.ToArray());
		}

		// シナリオクエストを取得
		public cQuestInfomation[] getStoryQuest(Action<string[]> labelArrayCallback = null)
		{
			List<cQuestInfomation> lst = new List<cQuestInfomation>();
			// The label list is built only when a callback is given.
			List<string> labels = (labelArrayCallback != null) ? new List<string>() : null;

			foreach (cGenreRange genre in this.m_RangeScenario) {
				for (int i = genre.Start; i <= genre.End; i++) {
					if (this.m_Data[i].Genre == eQuestGenre.Scenario && this.m_Data[i].isEnable) {
						lst.Add(this.m_Data[i]);

						// QuestIDのラベル用リスト取得
						if(labelArrayCallback != null)
						{
							// The label is the quest ID padded to four digits, so ID 12 becomes
							// Quest0012.
							labels.Add(string.Format("Quest{0:0000}", (int)this.m_Data[i].ID));
						}
					}
				}
			}

			// ラベル用リストが渡されている場合はコールバック呼び出し
			if(labelArrayCallback != null)
			{
				labelArrayCallback(labels.ToArray());
			}

			return(lst.ToArray());
		}

		// イベントフォルダデータを取得
		public cEventFolderData getEventFolderData(int id)
		{
			// Returns the first folder whose check accepts the id, or null.
			foreach (cEventFolderData data in m_EventFolderData) {
				if (data.check( id )) {
					return(data);
				}
			}
			return(null);
		}

		// くノ一エントリー制限チェック
		public bool checkKunoichiEntry( eKunoichi id, int quest )
		{
			// Any matching limit whose inclusive range covers the quest forbids the entry. With no
			// limits, every entry is allowed.
			if (m_KunoichiEntryLimit != null) {
				foreach (cKunoichiEntryLimit limit in m_KunoichiEntryLimit) {
					if ((limit.Kunoichi == id) && (limit.Start <= quest) && (limit.End >= quest)) {
						return(false);
					}
				}
			}
			return(true);
		}

		// クエストの進行状態をサーバから取得
		public IEnumerator syncQuestFlag(eQuestGenre genre)
		{
			// Scenario flags are fetched range by range, once per instance. All other genres send
			// only ids whose flag is not yet synced.
			cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;

			// シナリオは先読を行うため、管理を分ける
			if (genre == eQuestGenre.Scenario)
			{			
				// 未取得なら全て取得する
				if( !m_SyncScenarioQuest )
				{
					// One request per scenario range, by start and end index. m_SyncScenarioQuest
					// is never reset here, so later calls skip this.
					foreach (cGenreRange range in this.m_RangeScenario) {
						
						yield return cGameManager.StartCoroutine(server.getQuestFlag(range.Start, range.End));
					}
					m_SyncScenarioQuest = true;
				}
				
				// 一時中断
				yield break;
			}
			
			ArrayList QuestList = new ArrayList();
			// Chara genre syncs only enabled Chara quests. Any other genre value syncs the
			// regular, event, kunoichi and key groups together.
			if (genre == eQuestGenre.Chara) {
				foreach (cGenreRange range in this.m_RangeChara) {
					for (int i = range.Start; i <= range.End; i++) {
						cQuestInfomation info = this.get( i );
						if (info.isEnable && this.syncQuestFlag( i )) {
							QuestList.Add( info.ID );
						}
					}
				}
			} else {
				// Campaign state is refreshed first so that isOpened below reflects active
				// campaigns.
				this.updateCampaign();
				foreach (cGenreRange range in this.m_RangeRegular) {
					for (int i = range.Start; i <= range.End; i++) {
						cQuestInfomation info = this.get( i );
						if (info.isOpened && this.syncQuestFlag( i )) {
							QuestList.Add( info.ID );
						}
					}
				}
				foreach (cGenreRange range in this.m_RangeEvent) {
					for (int i = range.Start; i <= range.End; i++) {
						cQuestInfomation info = this.get( i );
						if (info.Genre != eQuestGenre.Scenario && info.isOpened && this.syncQuestFlag( i )) {
							QuestList.Add( info.ID );
						}
					}
				}
				foreach (cGenreRange range in this.m_RangeKunoichi) {
					for (int i = range.Start; i <= range.End; i++) {
						cQuestInfomation info = this.get( i );
						// Kunoichi quests use isEnable rather than isOpened.
						if (info.isEnable) {
							if(this.syncQuestFlag( i )) {
								QuestList.Add( info.ID );
							}
							// Also adds the quest's TermID prerequisite when it has another genre,
							// is unsynced and is not yet listed, so its clear state is known
							// locally.
							if ((info.TermID != 0)
							 && (this.get( info.TermID ).Genre != info.Genre)
							 && this.syncQuestFlag( info.TermID ) && (QuestList.IndexOf( info.TermID ) < 0)) {
								QuestList.Add( info.TermID );
							}
						}
					}
				}
				foreach (cGenreRange range in this.m_RangeKey) {
					for (int i = range.Start; i <= range.End; i++) {
						cQuestInfomation info = this.get( i );
						if (info.isEnable && this.syncQuestFlag( i )) {
							QuestList.Add( info.ID );
						}
					}
				}
			}
			if (QuestList.Count == 0) {
				yield break;
			}
			// count is the number of ids still unsent. 250 ids go out as batches of 100, 100 and
			// 50.
			int count = QuestList.Count;
			int offset = 0;
			while (offset < QuestList.Count) {
				int len = (count >= ListGetCount) ? ListGetCount : count;
				int[] idlist = new int[len];
				for (int i = 0; i < len; i++) {
					idlist[ i ] = (int)QuestList[ offset + i ];
				}
				yield return cGameManager.StartCoroutine(server.getQuestFlag(idlist));
				count -= ListGetCount;
				offset += ListGetCount;
			}
			// Releases the id list once every batch has completed.
			QuestList.Clear();
			QuestList = null;
		}

		// 図鑑の確認に必要なフラグを同期を取る
		public IEnumerator syncCatalogQuestFlag()
		{
			// Checks every quest id from 0 and collects only unsynced quests that have at least
			// one demo group, which the catalog needs.
			cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;

			// 確認に必要なフラグを収集
			ArrayList QuestList = new ArrayList();
			for (int id = 0; id < this.QuestMax; ++ id)
			{
				if (this.getDemoSequenceCount(id) <= 0)
					continue;

				cQuestInfomation info = this.get( id );
				if (this.syncQuestFlag( id ))
				{
					QuestList.Add( info.ID );
				}
			}

			// 同期するものがなければ終了
			if (QuestList.Count == 0) {
				yield break;
			}

			// 収集した情報を元に同期
			int count = QuestList.Count;
			int offset = 0;
			while (offset < QuestList.Count) 
			{
				int len = (count >= ListGetCount) ? ListGetCount : count;
				int[] idlist = new int[len];

				for (int i = 0; i < len; i++) 
				{
					idlist[ i ] = (int)QuestList[ offset + i ];
				}

				yield return cGameManager.StartCoroutine(server.getQuestFlag(idlist));

				count -= ListGetCount;
				offset += ListGetCount;
			}

			QuestList.Clear();
			QuestList = null;
		}

		// シナリオパネル
		public ArrayList listScenario( int story )
		{
			// Opened stage-1 scenario quests of the given story, in index order.
			ArrayList list = new ArrayList();
			foreach (cGenreRange genre in this.m_RangeScenario) {
				for (int i = genre.Start; i <= genre.End; i++) {
					cQuestInfomation info = this.getTopQuest( i );
					if (info != null) {
						if (info.Story == story) {
							list.Add(info);
						}
					}
				}
			}
			return(list);
		}
		// 指名作戦リスト
		public ArrayList listChara()
		{
			// Opened stage-1 Chara quests, one entry per group.
			ArrayList list = new ArrayList();
			foreach (cGenreRange genre in this.m_RangeChara) {
				for (int i = genre.Start; i <= genre.End; i++) {
					cQuestInfomation info = this.getTopQuest( i );
					if (info != null) {
						list.Add(info);
					}
				}
			}
			return(list);
		}
		// 指名作戦リスト
		public List<cQuestInfomation> listCharaAll()
		{
			// Every enabled Chara quest of any stage, with no check on opened state.
			List<cQuestInfomation> list = new List<cQuestInfomation>();
			foreach (cGenreRange genre in this.m_RangeChara) {
				for (int i = genre.Start; i <= genre.End; i++) {
					cQuestInfomation info = this.get( i );
					if (info != null && info.isEnable) {
						list.Add(info);
					}
				}
			}
			return(list);
		}
		// 特別作戦リスト
		public ArrayList listKey( eKeyItem key )
		{
			// For each non-top key data entry matching key, adds the opened stage-1 enabled key
			// quests of the same Story. Returns null instead of an empty list, and sorts by
			// Priority otherwise.
			ArrayList list = new ArrayList();
			foreach (cKeyQuestData data in this.m_KeyQuestData) {
				if (data.IsTop || (data.Key == eKeyItem.None) || (data.Key != key)) {
					continue;
				}
				foreach (cGenreRange genre in this.m_RangeKey) {
					for (int i = genre.Start; i <= genre.End; i++) {
						cQuestInfomation info = this.getTopQuest( i );
						if ((info != null) && info.isEnable && (data.Story == info.Story) && (this.getKeyQuestData( info.Story ) != null)) {
							list.Add(info);
						}
					}
				}
			}
			if (list.Count == 0) {
				return(null);
			}
			sort( list );
			return(list);
		}
		// 特別作戦リスト（トップ）
		public ArrayList listTopKey( eKeyItem key )
		{
			// Same as listKey but only for key data entries marked IsTop.
			ArrayList list = new ArrayList();
			foreach (cKeyQuestData data in this.m_KeyQuestData) {
				if (!data.IsTop || (data.Key == eKeyItem.None) || (data.Key != key)) {
					continue;
				}
				foreach (cGenreRange genre in this.m_RangeKey) {
					for (int i = genre.Start; i <= genre.End; i++) {
						cQuestInfomation info = this.getTopQuest( i );
						if ((info != null) && info.isEnable && (data.Story == info.Story) && (this.getKeyQuestData( info.Story ) != null)) {
							list.Add(info);
						}
					}
				}
			}
			if (list.Count == 0) {
				return(null);
			}
			sort( list );
			return(list);
		}
		// 期間限定／曜日リスト
		public ArrayList listEvent()
		{

			// The day of week comes from server time, not device time.
			var server = cGameManager.GetInstance().ParamManager.GameServer;
			var dayofweek = server.Time.DayOfWeek;

			ArrayList list = new ArrayList();
			// Campaign groups are recomputed before the open check so that temporary quests
			// appear.
			this.updateCampaign();
			foreach (cGenreRange genre in this.m_RangeRegular) {
				for (int i = genre.Start; i <= genre.End; i++) {
					cQuestInfomation info = this.getTopQuest( i );
					if ((info != null) && info.isOpened) {
						// Week quests are left out unless today's story matches or a No007
						// campaign is open.
						if ((info.Genre == eQuestGenre.Week) && ! this.checkDayOfWeek( dayofweek, i )) {
							continue;
						}
						list.Add(info);
					}
				}
			}
			foreach (cGenreRange genre in this.m_RangeEvent) {
				for (int i = genre.Start; i <= genre.End; i++) {
					cQuestInfomation info = this.getTopQuest( i );
					if ((info != null) && info.isOpened) {
						list.Add(info);
					}
				}
			}
			// Regular and event quests are merged and then sorted by Priority.
			sort( list );
			return(list);
		}
		// くノ一リスト
		public ArrayList listKunoichi()
		{
			// Opened stage-1 kunoichi quests.
			ArrayList list = new ArrayList();
			foreach (cGenreRange genre in this.m_RangeKunoichi) {
				for (int i = genre.Start; i <= genre.End; i++) {
					cQuestInfomation info = this.getTopQuest( i );
					if ((info != null) && info.isOpened) {
						list.Add(info);
					}
				}
			}
			return(list);
		}
		// マルチリスト
		public ArrayList listMulti()
		{
			// Opened stage-1 multi quests.
			ArrayList list = new ArrayList();
			foreach (cGenreRange genre in this.m_RangeMulti) {
				for (int i = genre.Start; i <= genre.End; i++) {
					cQuestInfomation info = this.getTopQuest( i );
					if ((info != null) && info.isOpened) {
						list.Add(info);
					}
				}
			}
			return(list);
		}

		// 有効なキャンペーンがあるかどうか
		public void updateCampaign()
		{
			// Closes every campaign group and then reopens those with an active campaign. The
			// order matters, because a group whose campaign has ended would otherwise stay open.
			this.TurnOffCampaignAll();
			this.TurnOnCampaignAll();
		}

		// 有効なキャンペーンがあるかどうか
		public void updateCampaign(int id)
		{
			// Closes only this quest's group, when it is an enabled stage-1 campaign quest, then
			// reopens all active campaigns. get must not return null here.
			cQuestInfomation info = this.get(id);
			if (info.isEnable && info.isCampaign && info.Stage == 1) {
				this.openGroup(info, false);
			}
			this.TurnOnCampaignAll();
		}
		private void openGroup(cQuestInfomation info, bool flag)
		{
			// Toggles the quest and every following id with the same Genre, Story and Part. If
			// quest 40 and 41–42 share Story 3 Part 1 and 43 is Part 2, then 40–42 change.
			info.open( flag );

			int no = 1;
			while (true) {
				cQuestInfomation next = this.get( info.ID+no );
				if (next == null) {
					break;
				}
				if ((next.Genre != info.Genre) || (next.Story != info.Story) || (next.Part != info.Part)) {
					break;
				}
				next.open( flag );

				no++;
			}
		}

		// すべてのエリアのすべての有効なキャンペーンフラグを下げる
		private void TurnOffCampaignAll()
		{
			// Only enabled stage-1 campaign quests start a group, and openGroup covers the rest of
			// the group.
			foreach (cGenreRange range in this.m_RangeRegular) {
				for (int i = range.Start; i <= range.End; i++) {
					cQuestInfomation info = this.get(i);
					if (info.isEnable && info.isCampaign && (info.Stage == 1)) {
						this.openGroup(info, false);
					}
				}
			}
			foreach (cGenreRange range in this.m_RangeEvent) {
				for (int i = range.Start; i <= range.End; i++) {
					cQuestInfomation info = this.get(i);
					if (info.isEnable && info.isCampaign && (info.Stage == 1)) {
						this.openGroup(info, false);
					}
				}
			}
		}

		// 通常・期間限定の有効なキャンペーンフラグを上げる
		private void TurnOnCampaignAll()
		{
			// 管理データ
			cManagementData manageData = cGameManager.GetInstance().ParamManager.ManagementData;

			//イベントキャンペーン
			manageData.checkOpenCampaignData(eCampaignType.No015, EventProc);

			// ゲリラ開催キャンペーン
			manageData.checkOpenCampaignData(eCampaignType.No016, GuerrillaProc);
		}
		// イベントキャンペーン対象
		private bool EventProc(cCampaignData data)
		{
			// Params 0 to 4 hold quest ids, where 0 marks an empty slot. The group of each listed
			// quest is opened. This callback always returns false.
			for (int i = 0; i < 5; i++) {
				int id = data.getParam( i );
				if (id != 0) {
					cQuestInfomation info = get(id);
					if (info != null) {
						this.openGroup(info, true);
					}
				}
			}
			return(false);
		}
		// ゲリラ開催キャンペーン対象
		private bool GuerrillaProc(cCampaignData data)
		{
			// Param 0 is the start hour, param 1 the end hour and param 2 the quest id. The group
			// opens only while checkGuerrillaTime returns a time.
			int startHour = data.getParam( 0 );
			int endHour   = data.getParam( 1 );

			if (this.checkGuerrillaTime( startHour, endHour ) != null) {
				int id = data.getParam( 2 );
				if (id != 0) {
					cQuestInfomation info = get(id);
					if (info != null) {
						this.openGroup(info, true);
					}
				}
			}
			return(false);
		}

		// ゲリラ開催ステージの解放時刻を取得する
		private cTime checkGuerrillaTime( int startHour, int endHour )
		{
			// The window is built on the current server date. When startHour > endHour, the end
			// moves into the next day: 22 and 2 become 22 and 26, a four-hour window.
			var gm = cGameManager.GetInstance();
			var server = gm.ParamManager.GameServer;
			cTime time = server.Time;
			if (startHour > endHour) {
				endHour += 24;
			}
			cTime start = new cTime( time.Year, time.Month, time.Day, startHour,0,0 );
			cTime end   = new cTime( start );
			end.add( 0, endHour - startHour, 0, 0 );
			// Returns the window end when both compare checks pass, otherwise null.
			if ((start.compare( time ) >= 0) && (end.compare( time ) < 0)) {
				return(end);
			}
			return(null);
		}

		// クエストが開放されているかどうか
		public bool checkDayOfWeek( DayOfWeek dayofweek, int id )
		{
			// 管理データ
			cManagementData manageData = cGameManager.GetInstance().ParamManager.ManagementData;

			// 期間限定曜日解放
			cCampaignData campaign = manageData.getOpenCampaignData(eCampaignType.No007);
			// An open No007 campaign makes every Week quest available on any day.
			if (campaign != null) {
				return(true);
			}
			cQuestInfomation info = this.get( id );
			if (info.Story == cQuestTable.getDayOfWeekStory(dayofweek)) {
				return(true);
			}
			return(false);
		}

		// プレイするデモシーケンスを登録
		public void setSequence(int id, bool wave, bool resumequest = false) {

			// Rebuilds the sequence from scratch and resets the quest's executed-event state.
			m_SequenceNo	= 0;
			m_SequenceIsWave = wave;
			cQuestInfomation info = get (id);
			info.clearEventExecuted();

			// Without playable event demos, the sequence is just the quest. Resuming sets the
			// index past it, so changeSequence goes straight to FieldResult.
			if (! info.isEventDemoExecutable) {
				// イベントデモの再生が無い
				m_Sequence = new sQuestEvent[1];
				m_Sequence[0].Type = wave ? eQuestEventType.Wave : eQuestEventType.Field;
				m_Sequence[0].ID = (uint) id;
				//クエスト再開時クエストの間にイベントデモが再生されるようにする
				if(resumequest)
				{
					m_SequenceNo = 1;
				}
			} else {
				// Layout is start events, then the quest entry, then clear events. Two start
				// events and one clear event give length 4 with the quest at index 2.
				sQuestEvent[] eventStart = info.checkEvent ( eQuestEventTerm.QuestStart );
				sQuestEvent[] eventEnd = info.checkEvent ( eQuestEventTerm.QuestClear );
				// クエスト
				int entryCount = 1;
				if (eventStart != null) {
					entryCount += eventStart.Length;
				}
				if (eventEnd != null) {
					entryCount += eventEnd.Length;
				}
				this.m_Sequence = new sQuestEvent[entryCount];
				entryCount = 0;
				if (eventStart != null) {
					Array.Copy (eventStart, this.m_Sequence, eventStart.Length);
					entryCount += eventStart.Length;
				}
				this.m_Sequence [entryCount].Type = wave ? eQuestEventType.Wave : eQuestEventType.Field;
				this.m_Sequence [entryCount].ID = (uint)id;	// Targetに指定したクエストIDを登録しておく
				entryCount ++;
				//クエスト再開時クエストの間にイベントデモが再生されるようにする
				if(resumequest)
				{
					// Resuming starts just after the quest entry, so only the clear events remain.
					// In the example above, that is index 3.
					m_SequenceNo = entryCount;
				}

				if (eventEnd != null) {
					Array.Copy (eventEnd, 0, this.m_Sequence, entryCount, eventEnd.Length);
					entryCount += eventEnd.Length;
				}
			}
		}

		// デモシーケンス演出のプレダウンロード
		public IEnumerator predownload() {

			// Uses a local index so that preloading does not move m_SequenceNo. m_Sequence must be
			// set first.
			int SequenceNo = 0;
			cGameManager gm = cGameManager.GetInstance ();
			// The path existence cache is cleared so that each predownload sees current resources.
			gm.ResourceManager.ClearExistsFromPathCache ();
			while (SequenceNo < this.m_Sequence.Length) {
				eQuestEventType type = this.m_Sequence [SequenceNo].Type;
				uint id = this.m_Sequence [SequenceNo].ID;
				SequenceNo ++;

				// プログレス報告を行う
				gm.GenericUI.SetDownloadTargetRate( (float)(SequenceNo) / this.m_Sequence.Length * 0.99f );

				switch (type) {
					case eQuestEventType.Demo2D:
					case eQuestEventType.Demo2Db:
						yield return cGameManager.StartCoroutine(cPrefabControllerCommonDemo2D.Predownload( (int)id ));
						break;
					case eQuestEventType.Demo3D:
					{
						// Demo3D ids split into scene and cut by 1000, so 12034 becomes scene
						// "012" and cut "034".
						string scene = string.Format ("{0:000}", (id / 1000));
						string cut = string.Format ("{0:000}", (id % 1000));
						yield return cGameManager.StartCoroutine(cSceneControllerCommonDemoMain.Predownload ( scene, cut ));
						break;
					}
				}
			}
		}

		// デモシーケンス演出の再生
		public bool changeSequence( cSceneManager SceneManager )
		{
			// head is taken before advancing, so firstSequence=True goes only to the first scene
			// started from index 0.
			bool head = (this.m_SequenceNo == 0);
			if (this.m_Sequence == null) {
				return(false);
			}
			if (this.m_SequenceIgnore) {
				return(false);
			}

			while (this.m_SequenceNo < this.m_Sequence.Length) {
				eQuestEventType type = this.m_Sequence[this.m_SequenceNo].Type;
				uint            id   = this.m_Sequence[this.m_SequenceNo].ID;
				this.m_SequenceNo++;
				switch (type) {
					// None entries are consumed and playback moves on to the next event.
					case eQuestEventType.None: {
						break;
					}

					case eQuestEventType.Demo2D:
					case eQuestEventType.Demo2Db: {
						SceneManager.Argument = (int)id;
						if (head) {
							SceneManager.NextScene("CommonDemo2DMain", "firstSequence=True");
							head = false;
						} else {
							SceneManager.NextScene("CommonDemo2DMain");
						}
						return(true);
					}

					case eQuestEventType.Demo3D: {
						string scene = string.Format("{0:000}", (id / 1000));
						string cut   = string.Format("{0:000}", (id % 1000));
						if (head) {
							SceneManager.NextDemoScene( scene, cut, "HomeMain", "firstSequence=True" );
							head = false;
						} else {
							SceneManager.NextDemoScene( scene, cut, "HomeMain" );
						}
						return(true);
					}
					case eQuestEventType.Movie: {
						string cut   = string.Format("Movie{0:0000}", id);
						SceneManager.NextMovieScene( cut, "HomeMain" );
						return(true);
					}
					case eQuestEventType.Tutorial: {
						SceneManager.NextScene("TitleTutorial?ID="+id.ToString());
						return(true);
					}
					case eQuestEventType.Next:
						// setSequence resets m_SequenceNo to 0 and is called without the resume
						// flag, so the nested call starts the new quest's sequence from its head.
						this.setSequence((int)id, this.m_SequenceIsWave);
						// Replaces the sequence and keeps playing the new one. The nested call
						// plays the new m_Sequence and its result is returned.
						return( changeSequence( SceneManager ) );
					case eQuestEventType.Field: {
						// When FieldMain is already loaded, the entry is consumed and the loop
						// moves on to the next event. Otherwise FieldID is updated if needed and
						// FieldMain is loaded.
						if (SceneManager.CurrentSceneName == "FieldMain") {
						} else {
							if (cGameManager.GetInstance().ParamManager.FieldID != (long) id) {
								cGameManager.GetInstance().ParamManager.FieldID = (int) id;
							}
							SceneManager.NextScene("FieldMain");
							return(true);
						}
						break;
					}
					case eQuestEventType.Catalog: {
						// The sequence is cleared before the catalog opens, so a later
						// changeSequence returns false.
						this.clearSequence();
						SceneManager.NextScene("HomeCatalog");
						return(true);
					}
					case eQuestEventType.Gacha: {
						SceneManager.NextScene("HomeGacha");
						return(true);
					}
					case eQuestEventType.Result: {
						SceneManager.NextScene("FieldResult");
						return(true);
					}
					case eQuestEventType.Wave: {
						if (cGameManager.GetInstance().ParamManager.FieldID != (long) id) {
							cGameManager.GetInstance().ParamManager.FieldID = (int) id;
						}
						SceneManager.NextScene("FieldWaveMain");
						return(true);
					}
				}
			}
			// Running past the last entry clears the sequence and always ends at FieldResult.
			this.clearSequence();
			SceneManager.NextScene("FieldResult");
			return(true);
		}

		// デモシーケンス演出の消去
		public void clearSequence() {
			// Leaves m_SequenceIgnore unchanged.
			this.m_Sequence = null;
			this.m_SequenceNo = 0;
		}

		// デモシーケンスの飛ばし
		public void ignoreSequence(bool flag) {
			this.m_SequenceIgnore = flag;
		}

		// デモシーケンス演出の数を取得
		public int getDemoSequenceCount (int id) {
			// Counts event groups from getEvent(0) upward until null, adding one per group that
			// holds any Demo2D, Demo3D or Movie event. Groups [Demo2D, Demo3D], [Field] and
			// [Movie] give 2. Demo2Db is not counted.
			cQuestInfomation info = get (id);
			int demoCount = 0;
			int i = 0;
			while (true) {
				sQuestEvent[] events = info.getEvent (i++);
				if (events == null) {
					break;
				}
				foreach (sQuestEvent evt in events) {
					if (evt.Type == eQuestEventType.Demo2D || evt.Type == eQuestEventType.Demo3D || evt.Type == eQuestEventType.Movie) {
						demoCount++;
						break;
					}
				}
			}
			return(demoCount);
		}

		// プレイするデモシーケンスを登録
		public void setDemoSequence (int id) {
			// Collects every Demo2D, Demo3D and Movie event from all groups, then appends a
			// Catalog entry so that playback ends in HomeCatalog.
			ArrayList list = new ArrayList ();

			cQuestInfomation info = get (id);
			int i = 0;
			while (true) {
				sQuestEvent[] events = info.getEvent (i++);
				if (events == null) {
					break;
				}
				foreach (sQuestEvent evt in events) {
					if (evt.Type == eQuestEventType.Demo2D || evt.Type == eQuestEventType.Demo3D || evt.Type == eQuestEventType.Movie) {
						list.Add(evt);
					}
				}
			}
			list.Add(new sQuestEvent( eQuestEventType.Catalog, 0 ));
			this.m_SequenceNo = 0;
			this.m_Sequence = (sQuestEvent[])list.ToArray (typeof(sQuestEvent));
		}

		// ストーリー中の最後のクエストを探す
		public cQuestInfomation getLast(int id)
		{
			// Walks forward while Story and Part match the starting quest, without checking Genre.
			// Returns the starting quest when the next one differs.
			cQuestInfomation info = this.get(id);
			if (info == null) {
				return(null);
			}
			cQuestInfomation last = info;
			while (true) {
				id++;
				cQuestInfomation next = this.get(id);
				if ((next != null) && (next.Story == info.Story) && (next.Part == info.Part)) {
					last = next;
				} else {
					break;
				}
			}
			return(last);
		}

		// 終了するクエストを取得する
		private int m_TargetID;
		/// <summary>
		/// m_TargetID and m_TargetEndTime are scratch state shared with the EventProc2 and
		/// GuerrillaProc2 callbacks, and getEndTime resets them on every call.
		/// </summary>
		private cTime m_TargetEndTime;
		public cTime getEndTime(int id)
		{
			m_TargetID = id;
			m_TargetEndTime = null;

			// A Key quest with key data returns that data's EndTime. Campaign quests try the event
			// campaign and then the guerrilla campaign. Anything else returns null.
			cQuestInfomation info = this.get( id );
			if (info.Genre == eQuestGenre.Key) {
				cKeyQuestData keydata = getKeyQuestData( info.Story );
				if (keydata != null) {
					return(keydata.EndTime);
				}
			}
			if (info.isCampaign) {
				cManagementData manageData = cGameManager.GetInstance().ParamManager.ManagementData;
				// A non-null result means a campaign matched, and m_TargetEndTime then holds its
				// end.
				cCampaignData camp1 = manageData.checkOpenCampaignData(eCampaignType.No015, EventProc2);
				if (camp1 != null) {
					return(m_TargetEndTime);
				}
				cCampaignData camp2 = manageData.checkOpenCampaignData(eCampaignType.No016, GuerrillaProc2);
				if (camp2 != null) {
					return(m_TargetEndTime);
				}
			}
			return(null);
		}
		private bool EventProc2(cCampaignData data)
		{
			// Matches when the target id is in any of params 0 to 4, and records the campaign's
			// EndTime.
			for (int i = 0; i < 5; i++) {
				int id = data.getParam( i );
				if (id == m_TargetID) {
					m_TargetEndTime = data.EndTime;
					return(true);
				}
			}
			return(false);
		}
		private bool GuerrillaProc2(cCampaignData data)
		{
			// Matches on the quest id in param 2 even outside the hour window, in which case the
			// recorded end time is null.
			if (data.getParam( 2 ) == m_TargetID) {
				int startHour = data.getParam( 0 );
				int endHour   = data.getParam( 1 );
				m_TargetEndTime = this.checkGuerrillaTime( startHour, endHour );
				return(true);
			}
			return(false);
		}

		// 指定クエストプレイ終了時のホーム画面を返す
		public string getHomeScene( bool retry = false )
		{
			// A pending login bonus always sends the player to HomeMain.
			if (cNetworkManager.GetInstance().checkLoginBonus()) {
				return("HomeMain");
			}

			string name = null;
			if (! retry) {
				// BGMなどを確認するためだけにこのメソッドを利用しているので、
				// 上の場合のみセットした値を利用する
				cFieldData data = cGameManager.GetInstance().ParamManager.FieldData;
				//育成(強化)詳細シーンの場合はもう一度その画面に戻りたいのでその場合のみ固有シーンの処理を抜ける
				if (cSceneControllerHomeUnitGrowthDetail.CheckFromGrowthDetail()) {
					// When coming from the growth detail screen, a Chara quest entered from quest
					// select takes the normal route. Every other quest returns to the growth
					// detail scene.
					var gm = cGameManager.GetInstance();
					//指名作戦でくノ一選択からきていた場合のみ何もしない
					if (data.Infomation.Genre == eQuestGenre.Chara && 
						gm.ParamManager.QuestEntryResult.Caller == eQuestEntryCaller.QuestSelect) {
						name = this.getHomeScene( data.ID, data.Difficulty, ! retry ? data.GameClear : false );
						if (retry) {
							name += "&Retry=1";
						}
					}
					else {
						name = cSceneControllerHomeUnitGrowthDetail.SceneName;
					}
				} else if (cSceneControllerHomeSmith.CheckFromSmithEvol()
					  || cSceneControllerHomeSmith.CheckFromSmithDrill()) {
					// Smith evolve and drill flows return to the smith scene.
					name = cSceneControllerHomeSmith.SceneName;
				} else if (data != null) {
					name = this.getHomeScene( data.ID, data.Difficulty, data.GameClear );
				}
			} else {
				// On retry, cleared is passed as false so the route points back at the same quest,
				// and Retry=1 is appended.
				cFieldData data = cGameManager.GetInstance().ParamManager.FieldData;
				if (data != null) {
					name = this.getHomeScene( data.ID, data.Difficulty, ! retry ? data.GameClear : false );
				}
				if (retry && name != null) {
					name += "&Retry=1";
				}
			}
			// A null route, including Multi and Infinity quests, becomes HomeMain.
			return((name != null) ? name : "HomeMain");
		}
		// 指定のクエストの所属メニュー情報
		private string getHomeScene( int quest_id, eQuestDifficulty difficulty, bool cleared )
		{
			cQuestInfomation info = this.get(quest_id);
			if (info.Genre == eQuestGenre.Scenario) {
				if (cleared) {
					// Looks forward from the cleared quest for the next scenario quest. Leaving
					// the Scenario genre or the table returns null.
					int n = quest_id;
					while (true) {
						n++;
						cQuestInfomation next = this.get(n);
						if (next == null) {
							return(null);
						}
						if (next.Genre != eQuestGenre.Scenario) {
							return(null);
						}
						if (info.Story != next.Story) {
							// A new story is used only if it is playable at the current
							// difficulty. Any other result stops the search.
							if (next.checkPlayable(difficulty, true)) {
								return("HomeQuestSelect?Argument=0&questID=" + next.ID.ToString() + "&stageQuestID=0");
							} else if (next.checkPlayable(eQuestDifficulty.Normal, true)) {
								break;
							} else {
								break;
							}
						} else if (info.Part != next.Part) {
							// In a new part, a quest playable at this difficulty is selected with
							// stageQuestID 0. One playable only on Normal stops the search, and
							// one playable at neither moves on to the next quest.
							if (next.checkPlayable(difficulty, true)) {
								return("HomeQuestSelect?Argument=0&questID=" + next.ID.ToString() + "&stageQuestID=0");
							} else if (next.checkPlayable(eQuestDifficulty.Normal, true)) {
								break;
							}
						} else {
							// In the same part, a playable quest is selected at its part head with
							// the same difficulty. Otherwise the search stops or moves on as in
							// the new-part case.
							if (next.checkPlayable(difficulty, true)) {
								int head = this.getScenarioPartHead(next.Story, next.Part);
								return("HomeQuestSelect?Argument=0&questID=" + head.ToString() + "&stageQuestID=" + n.ToString() + "&stageDifficulty=" + ((int) difficulty).ToString());
							} else if (next.checkPlayable(eQuestDifficulty.Normal, true)) {
								break;
							}
						}
					}
				}
				{
					// The fallback returns to the current quest inside its own part.
					int head = this.getScenarioPartHead(info.Story, info.Part);
					return("HomeQuestSelect?Argument=0&questID=" + head.ToString() + "&stageQuestID=" + info.ID.ToString() + "&stageDifficulty=" + ((int) difficulty).ToString());
				}
			} else if (info.Genre == eQuestGenre.Chara) {
				if (cleared) {
					// The next quest ends the part when it is missing, is another genre, is not
					// playable at this difficulty, or has another Story or Part.
					cQuestInfomation next = this.get(quest_id+1);
					bool endOfPart = false;
					if (next == null) {
						endOfPart = true;
					} else if (next.Genre != info.Genre || !next.checkPlayable(difficulty, true)) {
						endOfPart = true;
					} else if(next.Story != info.Story || next.Part != info.Part) {
						endOfPart = true;
					}
					if (endOfPart) {
						//育成(強化)詳細シーンの場合はそのシーンにもどる
						if (cSceneControllerHomeUnitGrowthDetail.CheckFromGrowthDetail()) {
							return(cSceneControllerHomeUnitGrowthDetail.SceneName);
						}
						// At the end of a part, the player returns to the Chara list or, when
						// coming from growth detail, to that screen.
						return("HomeQuestSelect?Argument=1");
					} else {
						int head = this.getPartHead(next.ID);
						return("HomeQuestSelect?Argument=1&questID=" + head.ToString() + "&stageQuestID=" + next.ID.ToString());
					}
				} else {
					// An uncleared quest returns to the same stage within its part.
					int head = this.getPartHead(quest_id);
					return("HomeQuestSelect?Argument=1&questID=" + head.ToString() + "&stageQuestID=" + info.ID.ToString());
				}
			} else if (info.Genre == eQuestGenre.Multi) {
				return(null);
			} else if (info.Genre == eQuestGenre.Infinity) {
				return(null);
			} else {
				if (cleared) {
					// Regular quests use Argument=2. When the next quest is missing or in another
					// story or part, only the list is shown.
					cQuestInfomation next = this.get(quest_id+1);
					if (next == null) {
						return("HomeQuestSelect?Argument=2");
					} else if (next.Genre != info.Genre || !next.checkPlayable(difficulty, true)) {
						// When the next quest is another genre or not playable, the player returns
						// to the same quest.
						int head = this.getPartHead(quest_id);
						return("HomeQuestSelect?Argument=2&questID=" + head.ToString() + "&stageQuestID=" + info.ID.ToString());
					} else if(next.Story != info.Story || next.Part != info.Part) {
						return("HomeQuestSelect?Argument=2");
					} else {
						int head = this.getPartHead(next.ID);
						return("HomeQuestSelect?Argument=2&questID=" + head.ToString() + "&stageQuestID=" + next.ID.ToString());
					}
				} else {
					int head = this.getPartHead(quest_id);
					return("HomeQuestSelect?Argument=2&questID=" + head.ToString() + "&stageQuestID=" + info.ID.ToString());
				}
			}
		}
		public int getPartHead(int id)
		{
			// Walks down to the nearest stage-1 quest and returns 0 if none is found. id must be
			// below QuestMax because get returns null beyond that.
			while (id > 0) {
				cQuestInfomation info = this.get(id);
				if (info.Stage == 1) {
					return(id);
				}
				id--;
			}
			return(0);
		}

		// プレイ回数をセットする
		public void setPlayCount( int[] id, int[] count ) {
			// id[i] pairs with count[i], and only the Normal count is set. Unknown ids are
			// skipped.
			for (int i = 0; i < id.Length; i++) {
				cQuestInfomation info = this.get( id[i] );
				if (info != null) {
					info.setEntryCount( eQuestDifficulty.Normal, count[i] );
				}
			}
		}

		// プレイ回数をセットする
		public void setPlayCount( int[] id, cPlayCountParam[] count ) {
			// PlayCount index j is used as the difficulty value, so the array order must follow
			// the enum order.
			for (int i = 0; i < id.Length; i++) {
				cQuestInfomation info = this.get( id[i] );
				if (info != null) {
					int difficultyCount = count[i].PlayCount.Length;
					for (int j = 0; j < difficultyCount; j++) {
						info.setEntryCount( (eQuestDifficulty)j, count[i].PlayCount[j] );
					}
				}
			}
		}

		// くノ一クエストが存在するかどうか
		public bool checkKunoichiQuestExist()
		{
			// True when any opened stage-1 kunoichi quest is playable on Normal.
			foreach (cGenreRange genre in this.m_RangeKunoichi) {
				for (int i = genre.Start; i <= genre.End; i++) {
					cQuestInfomation info = this.getTopQuest( i );
					if (info != null && info.checkPlayable(eQuestDifficulty.Normal)) {
						return(true);
					}
				}
			}
			return(false);
		}

		// 特別クエストの進行状態をサーバから取得
		public IEnumerator syncKeyQuestData()
		{
			// Fetches key quest state from the server only the first time it is called.
			if (!this.m_SyncKeyQuest) {
				cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;
				yield return cGameManager.StartCoroutine(server.getKeyQuest());
				this.m_SyncKeyQuest = true;
			}
		}

		// 特別クエストのデータを取得
		public cKeyQuestData getKeyQuestData( int story )
		{
			// Returns the first entry with this Story, whether or not it is in service.
			foreach (cKeyQuestData data in this.m_KeyQuestData) {
				if (data.Story == story) {
					return(data);
				}
			}
			return(null);
		}

		// 特別クエストのデータを取得
		public cKeyQuestData getKeyQuestData( eKeyItem key )
		{
			// Only entries in service match, and the first one found is returned.
			foreach (cKeyQuestData data in this.m_KeyQuestData) {
				if ((data.Key == key) && data.InService) {
					return(data);
				}
			}
			return(null);
		}

		// 指定の特別クエストが開放されているかどうか
		public bool checkKeyQuestOpen( bool notop = false )
		{
			// With notop, entries marked IsTop are skipped, and the answer is whether any
			// remaining entry is in service.
			foreach (cKeyQuestData data in this.m_KeyQuestData) {
				if (notop && data.IsTop) {
					continue;
				}
				if (data.InService) {
					return(true);
				}
			}
			return(false);
		}

		// 指定の特別クエストを開放する
		public void openKeyQuestData( int story, string endtime )
		{
			// A story with no key data is ignored.
			cKeyQuestData data = this.getKeyQuestData( story );
			if (data != null) {
				data.setEndTime( endtime );
			}
		}

		// 特別クエストの配列を更新する
		public void updateKeyQuestData( int[] story, string[] endtime )
		{
			// endtime[i] belongs to story[i], so endtime must be at least as long as story.
			int storyCount = story.Length;
			for (int i = 0; i < storyCount; i++) {
				this.openKeyQuestData( story[i], endtime[i] );
			}
		}

		// 有効な特別クエストが存在するか
		public bool checkKeyQuestExist()
		{
			// Entries with Story 0 are skipped. The result is true if any remaining entry has an
			// opened, enabled stage-1 key quest with the same Story.
			foreach (cKeyQuestData data in this.m_KeyQuestData) {
				if (data.Story == 0) {
					continue;
				}
				foreach (cGenreRange genre in this.m_RangeKey) {
					for (int i = genre.Start; i <= genre.End; i++) {
						cQuestInfomation info = this.getTopQuest( i );
						if ((info != null) && info.isEnable && (data.Story == info.Story)) {
							return(true);
						}
					}
				}
			}
			return(false);
		}
	}
}
