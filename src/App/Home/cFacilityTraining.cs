/*
 * Models a training facility that holds samurai in timed courses. load reads a per-level capacity
 * table and per-course cost, exp, time and item records from binary data, and the getters derive
 * capacities, unlock levels, costs and hours from them. enter and leave are coroutines that call
 * the game server one samurai at a time and leave the outcome in Result. The list of samurai in
 * training is built lazily from the player's roster and cached in m_List; enter clears that cache,
 * while leave removes single entries from it.
 */
using System.Collections;
using System.Collections.Generic;
using Samurai.App.Common;
using Samurai.Network;

namespace Samurai.App.Home
{
	// 育成所
	public class cFacilityTraining : cFacilityBase
	{
		// 入所上限数
		const int		SELECT_MAX = 10;

		// 各建築物のレベルに対する受け入れ可能数.
		byte[,]			m_Capacity = null;
		// 育成所のデータ.
		sTrainingData[]	m_Data;

		/// <summary>
		/// Cached list of roster samurai whose Training is not None; null means createList rebuilds
		/// it on the next SamuraiList access.
		/// </summary>
		List<cSamurai>	m_List;
		/// <summary>
		/// Outcome of the last enter or leave. Both set it false when they start, so it only means
		/// something once the coroutine has finished.
		/// </summary>
		bool			m_Result;
		public bool Result { get { return m_Result; } }

		// コンストラクタ.
		public cFacilityTraining() : base(eFacility.Training)
		{
			m_Data = new sTrainingData[5];
		}

		// 指定の育成でのキャパシティを取得
		public int getCapacity(eTraining id)
		{
			// Rows are level minus one and columns are the course cast to int, so level 1 reads
			// row 0. The table load fills has 20 rows, so a Level of 0 or above 20 falls outside
			// it.
			return m_Capacity[Level - 1, (int)id];
		}

		// 指定の育成での指定レベルのキャパシティを取得
		public int getCapacity(eTraining id, int level)
		{
			return m_Capacity[level - 1, (int)id];
		}

		// 指定の育成での最大キャパシティを取得 現時点では最大レベルは確定していないのでハードコーディング
		public int getMaxCapacity(eTraining id)
		{
			// Row 19 is the level-20 row, which is the last row load fills.
			return m_Capacity[19, (int)id];
		}

		// 指定育成で育成中の侍の数を取得.
		public int getSamuraiCount(eTraining id)
		{
			return this.SamuraiListFromCourse(id).Count;
		}

		/// <summary>
		/// 指定した育成でアンロックされるレベルを取得
		/// </summary>
		public int getUnLockLv(eTraining id)
		{
			//初めてキャパシティが0じゃないレベルがアンロック時のレベル
			for(int i = 0; i < 20; i++){
				// Example: with capacities 0, 0 and 2 at levels 1 to 3, the loop returns 3.
				if(getCapacity(id,i + 1) > 0){
					return i + 1;
				}
			}
			//0以上のキャパシティが無い=全部アンロックしているので便宜的に100を返す
			return 100;
		}

		/// <summary>
		/// 指定した育成の次にアンロックされるレベルと開放数を取得
		/// </summary>
		public void NextUnLockLvAndNum(eTraining id,int Lv,out int outLv,out int Num)
		{
			// At level 20 or above there is no higher row to compare, so it reports level 20 with
			// nothing added.
			if(Lv >= 20){
				outLv = 20;
				Num = 0;
				return;
			}
			//現在のキャパシティ
			int Now = getCapacity(id,Lv);
			//比較用
			int Std = getCapacity(id,Lv);
			//キャパシティが増えるレベルに到達するまでループ
			int i = Lv + 1;
			// Example: Lv 5 with capacities 2, 2 and 3 at levels 5, 6 and 7 breaks at i = 7,
			// giving outLv 7 and Num 1. If no row up to level 19 grows, the loop ends with i = 20
			// and Num is the level-19 capacity minus the current one.
			for(; i < 20; i++){
				Std = getCapacity(id,i);
				if(Now < Std){
					break;
				}
			}
			outLv = i;
			Num = Std - Now;
		}

		// 指定の育成の料金を求める
		public int getBaseCost(eTraining id)
		{
			int cost = m_Data[(int)id].Cost;
			return cost;
		}

		// 指定の侍の指定の育成の料金を求める.
		public int getCost(eTraining id, cSamurai samurai)
		{
			// The course's base cost scales with the samurai's level, so Cost 100 at level 12
			// gives 1200.
			int cost = m_Data[(int)id].Cost * samurai.Level;
			return cost;
		}

		// 指定の育成に掛かる全料金を求める.
		public int getTotalCost(eTraining id, List<cSamurai> samurai)
		{
			int cost = 0;
			// An empty list yields 0.
			for(int i = 0; i < samurai.Count; i++){
				cost += this.getCost(id, samurai[i]);
			}
			return cost;
		}

		// 指定の育成の時間を求める.
		public int getTime(eTraining id)
		{
			// load stores Time in seconds (hours times 3600), so this turns it back into whole
			// hours.
			int time = m_Data[(int)id].Time / 3600;
			return time;
		}

		// 育成施設に指定の侍を送る.
		public IEnumerator enter(eTraining id, List<cSamurai> samurai)
		{
			bool[]			result = new bool[SELECT_MAX];
			cGameManager	gmgr = cGameManager.GetInstance();

			m_Result = false;
			cGameServer server = gmgr.ParamManager.GameServer;
			// Each server call must finish before the next one starts. ResponseCode is read right
			// after each call, so it belongs to that samurai's request.
			for(int i = 0; i < samurai.Count; i++){
				yield return cGameManager.StartCoroutine(server.startTraining(this, samurai[i], id));
				if(server.ResponseCode == eApiResponseCode.OK){
					result[i] = true;
				}
			}
			// The total succeeds only if every request returned OK; an empty list leaves it true.
			bool	totalResult = true;
			for(int i = 0; i < samurai.Count; i++){
				if(!result[i]){
					totalResult = false;
					break;
				}
			}
			m_Result = totalResult;
			// Dropping the cache makes the next SamuraiList access rebuild it from the roster with
			// the new Training values.
			m_List = null;
		}

		public IEnumerator leave(cSamurai samurai)
		{
            m_Result = false;

			// Cleared first so that a bonus item set for an earlier description does not carry
			// over.
			m_ItemBonus = null;

			eTraining id = samurai.Training;
			// A samurai that is not in training ends the coroutine with Result still false.
			if(id == eTraining.None){
				yield break;
			}

			cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;
			yield return cGameManager.StartCoroutine(server.endTraining(samurai));

			yield return null;
			// On a failed response, the samurai's Training and the cached list stay unchanged.
			if(server.ResponseCode != eApiResponseCode.OK){
				yield break;
			}

			samurai.Training = eTraining.None;

			// Keeps the cached list in step without a full rebuild; if no list has been built yet,
			// the next access builds it from the roster.
			if(m_List != null){
				m_List.Remove(samurai);
			}

			m_Result = true;
		}

		// 訓練済みか
		public bool check(cSamurai samurai)
		{
			if(samurai.Training == eTraining.None){
				return false;
			}

			cTime	time = cGameManager.GetInstance().ParamManager.GameServer.Time;
			
			// Returns false once the comparison against the samurai's TrainingTime is positive,
			// and true otherwise while a course is set.
			if(time.compare(samurai.TrainingTime) > 0){
				return false;
			}
			return true;
		}

		// 作成中のリストを作る.
		void createList()
		{
			if(m_List != null){
				return;
			}

			cPlayer	player = cGameManager.GetInstance().ParamManager.Player;
			m_List = new List<cSamurai>();

			// Walks roster indices from 0 until getSamurai returns null, so the roster is read as
			// one contiguous run.
			for(int i = 0; true; ++i){
				cSamurai	samurai = player.getSamurai(i);
				if(samurai == null){
					break;
				}

				if(samurai.Training != eTraining.None){
					m_List.Add(samurai);
				}
			}
		}

		// 育成中の侍のリスト.
		public List<cSamurai> SamuraiList
		{
			get
			{
				this.createList();
				return m_List;
			}
		}

		// 指定の育成に入っている侍のリスト.
		public List<cSamurai> SamuraiListFromCourse(eTraining id)
		{
			// A new list is built on every call, so callers may change it without touching the
			// cache.
			List<cSamurai>	list = this.SamuraiList;
			List<cSamurai>	result = new List<cSamurai>();

			for(int i = 0; i < list.Count; i++){
				if(list[i].Training == id){
					result.Add(list[i]);
				}
			}
			return result;
		}

		// 更新
		public void update()
		{
			// 作成リストを更新.
			this.createList();
		}

		public void sync()
		{
		}

		// ロード.
		public override void load(cBinaryReader reader)
		{
			// The reads below follow the binary layout: the amount table, then 20 level rows of
			// capacity bytes, then five course records.
			loadAmountTable(reader);

			// 生成数を記録しておくテーブル
			m_Capacity = new byte[20, 5];
			// Each level row holds one byte per course, in the fixed order Guard, Agility, Stupid,
			// Wisdom.
			for(int i = 0; i < 20; i++){
				m_Capacity[i, (int)eTraining.Guard] = reader.getByte();
				m_Capacity[i, (int)eTraining.Agility] = reader.getByte();
				m_Capacity[i, (int)eTraining.Stupid] = reader.getByte();
				m_Capacity[i, (int)eTraining.Wisdom] = reader.getByte();
			}

			for(int i = 0; i < 5; i++){
				m_Data[i] = new sTrainingData();

				m_Data[i].Cost = reader.getInt();
				m_Data[i].Exp = reader.getInt();
				// The data gives hours as a short; they are stored as seconds, and getTime divides
				// them back.
				m_Data[i].Time = reader.getShort() * 60 * 60;
				m_Data[i].Item = (Common.eRare)reader.getShort();
			}
		}

		// 説明文に使用する報酬データ（アイテム）を設定.
		public cItem		ItemBonus { get { return m_ItemBonus; } set { m_ItemBonus = value; } }
		cItem				m_ItemBonus = null;

		// 訓練所情報
		public struct sTrainingData
		{
			public int		Cost;
			public int		Exp;
			public int		Time;
			public eRare	Item;
			public int		Count;
		}
    }
}
