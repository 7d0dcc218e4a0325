/*
 * Previews and carries out a samurai power-up in which the material samurai in FeedData are fed
 * into BaseSamurai. CalcCost and CalcGrowth ask cSynthUtil for the cost and for the before and
 * after states. ExecUpgrade sends the material serials and the summed exp to the server, then
 * copies the outcome flags from cSynthUtil. The remaining helpers build a trial material list,
 * replacing every copy of one material with a chosen count, and run the same level-up calculation
 * on it; three of them binary-search for the largest useful count of a material. BaseSamurai must
 * be set before any calculation.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Samurai.App.Common;
using Samurai.Network;

namespace Samurai.App.Home
{
	// 侍合成の加算計算クラス
	public class cFusionUpgradeCalc
	{
		public cSamurai BaseSamurai = null;
		public cSamurai SamuraiOld = null; // 加算前データ
		public cSamurai SamuraiNew = null; // 加算後データ

		public int Cost;
		private cSynthUtil m_SynthUtil;

		public List<cSamurai>			FeedData = new List<cSamurai>();
		/// <summary>
		/// Set once in the constructor from whether campaign No012 is open, and passed to every
		/// cost calculation.
		/// </summary>
		private bool					m_CampaignCostDown;
		private bool					m_Error;
		private bool					m_PowerupSuccess;

		public bool						Error{ get{ return m_Error; } }
		public bool						PowerupSuccess{ get{ return m_PowerupSuccess; } }
		private bool					m_IsExpMax;
		public bool						IsExpMax{ get{ return m_IsExpMax; } }
		public bool						IsGreadSuccess{ get; private set; }					// パワーアップ大成功
		public cItem					PowerUpGetParts{ get; private set; }					// パワーアップで入手したパーツ

		// コンストラクタ
		public cFusionUpgradeCalc(cSynthUtil util = null)
		{
			cGameParamManager	param = cGameManager.GetInstance().ParamManager;
			// A caller may share its own cSynthUtil; otherwise one is built from the parameter
			// manager.
			m_SynthUtil = util;
			if(m_SynthUtil == null)
			{
				// util指定されていない場合は内部で計算
				m_SynthUtil = new cSynthUtil(param);
			}

			// キャンペーンによるやくめの値段変更
			m_CampaignCostDown = param.ManagementData.getOpenCampaignData(eCampaignType.No012) != null;
		}

		// エキスゲイン取得
		public int GetExpGain()
		{
			// CalcGrowth sets both of these, so before it runs the gain is 0.
			if (SamuraiNew == null) return 0;
			if (SamuraiOld == null) return 0;

			return SamuraiNew.Exp - SamuraiOld.Exp;
		}

		// コスト計算
		public int CalcCost()
		{
			if(FeedData.Count == 0) return 0;

			// The cost is computed on a new cSamurai built from BaseSamurai, not on BaseSamurai
			// itself, and the result is also kept in the public Cost field.
			Cost = m_SynthUtil.getSamuraiLevelupCost(new cSamurai(BaseSamurai, false, false), FeedData.ToArray(), m_CampaignCostDown);

			return Cost;
		}

		// 合成後データ計算
		public void CalcGrowth()
		{
			SamuraiNew = null;
			SamuraiOld = null;

			// With no materials, old and new are the same object, so GetExpGain reports 0.
			if(FeedData.Count == 0)
			{
				SamuraiOld = BaseSamurai;
				SamuraiNew = BaseSamurai;

				m_IsExpMax = false;
				return;
			}

			m_SynthUtil.calcSamuraiLevelup(BaseSamurai, FeedData.ToArray(), out SamuraiOld, out SamuraiNew, out m_IsExpMax);
		}

		// 素材を加える
		public void AddMaterial(cSamurai samurai)
		{
			// ステータス加算素材に加えられるか判定
			if(samurai.HasMatrial == false
				&& FeedData.Any((cSamurai v) => v == samurai))
			{
				// A samurai whose HasMatrial is false can appear only once, so a second add is
				// ignored. Samurai with HasMatrial true can be added repeatedly, one entry per
				// unit.
				return;
			}

			FeedData.Add( samurai );
		}
		// 素材を一つ減らす
		public void RemoveMaterial(cSamurai samurai)
		{
			// Removes a single entry, which is one unit of a repeated material.
			FeedData.Remove(samurai);
		}
		// 素材を全て減らす
		public void RemoveMaterialAll(cSamurai samurai)
		{
			// Removes every entry equal to the given samurai.
			FeedData.RemoveAll( (cSamurai v) => v == samurai );
		}
		// 素材をクリアする
		public void ClearMaterials()
		{
			FeedData.Clear();

			// Resets the cap flag so that it does not describe a material list that no longer
			// exists.
			m_IsExpMax = false;
		}

		// 最終処理
		public IEnumerator ExecUpgrade()
		{
			// The result flags are cleared first, so a failed run never reports an earlier
			// success.
			IsGreadSuccess = m_PowerupSuccess = m_Error = false;

			//獲得EXPの算出
			var exp = FeedData.Sum(x => m_SynthUtil.GetExp(BaseSamurai, x));

			// サーバーに侍をパワーアップさせるAPI
			yield return cGameManager.StartCoroutine(
				m_SynthUtil.synthPowerUp(this.BaseSamurai, FeedData.Select(v => v.Serial).ToArray(), (uint)exp));
            
			// パワーアップ結果
			m_PowerupSuccess = m_SynthUtil.PowerUpResult;

			// These results are copied from cSynthUtil only after the server call above has
			// finished. The exp sent with that call is the sum of GetExp over every material
			// entry, so a repeated entry counts each time.
			IsGreadSuccess = m_SynthUtil.IsGreatSuccess;

			// パワーアップで入手したパーツ情報
			PowerUpGetParts = m_SynthUtil.PowerUpGetParts;

			cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;
			// Error reflects the response code left by the last server request, which is the
			// power-up call.
			m_Error = (server.ResponseCode != eApiResponseCode.OK);
		}
		
		// 素材リストから対象を削除する
		public void CheckMaterialList()
		{
			// 自分自身は素材として扱わない
			FeedData.Remove(BaseSamurai);
		}
		
		// かけら剥ぎ取り対象があるか
		public bool CheckNoGetFragment()
		{
			for(int i=0;i<FeedData.Count;i++)
			{
				// A pair counts only when the material has the base's SortNo and either side's
				// Rare is below its getRareMax. Example: a base already at its max rarity with a
				// matching material below max returns true through the second check.
				if(FeedData[i].Data.SortNo == BaseSamurai.Data.SortNo)
				{
					// from:限界突破できる状態 to:限界突破できない状態
					if(BaseSamurai.Rare != BaseSamurai.getRareMax())
					{
						return true;
					}
					// 合成する方も限界突破できる状態ならかけら取り
					if(FeedData[i].Rare != FeedData[i].getRareMax())
					{	
						return true;
					}
				}
			}

			return false;
		}

		// 素材の獲得EXP取得
		public int GetMaterialExp( cSamurai samurai )
		{
			// Measures the material against a new samurai built from the master data for the
			// base's ID. The gain therefore ignores the base's current state and the other
			// selected materials.
			var baseSamurai = new cSamurai(cGameManager.GetInstance().ParamManager.getSamuraiData(BaseSamurai.ID), 0);
			cSamurai tmp, after_samurai; bool is_max;
			m_SynthUtil.calcSamuraiLevelup(baseSamurai, new cSamurai[] { samurai }, out tmp, out after_samurai, out is_max );
			return after_samurai.Exp - tmp.Exp;
		}

		// 素材の獲得EXP取得
		public int GetMaterialsExp( cSamurai samurai, int value, out bool is_max )
		{
			cSamurai tmp, after_samurai;
			// Every existing entry of this samurai is replaced by value copies. So value 0
			// measures the list without it, and value 3 measures exactly three units alongside the
			// other materials.
			var new_feed_data = new List<cSamurai>( FeedData.Where( (v) => v != samurai ) );
			for(int i = 0; i < value; ++i)
				new_feed_data.Add( samurai );
			m_SynthUtil.calcSamuraiLevelup(BaseSamurai, new_feed_data.ToArray(), out tmp, out after_samurai, out is_max );
			return after_samurai.Exp - tmp.Exp;
		}

		/// <summary>
		/// Builds the same trial list as GetMaterialsExp, but returns the before and after samurai
		/// instead of the exp difference.
		/// </summary>
		public void PreCalc( cSamurai samurai, int value, out cSamurai old_samurai, out cSamurai new_samurai )
		{
			var new_feed_data = new List<cSamurai>( FeedData.Where( (v) => v != samurai ) );
			for(int i = 0; i < value; ++i)
				new_feed_data.Add( samurai );
			bool is_max;
			m_SynthUtil.calcSamuraiLevelup(BaseSamurai, new_feed_data.ToArray(), out old_samurai, out new_samurai, out is_max );
		}

		/// <summary>
		/// 素材の加算値取得
		/// 入力した素材を追加した時に、ステータス上限強化を超える場合、true
		/// </summary>
		public int GetAdditiveValue( cSamurai samurai, int value, out bool is_max )
		{
			cSamurai tmp, after_samurai;
			var new_feed_data = new List<cSamurai>( FeedData.Where( (v) => v != samurai ) );
			for(int i = 0; i < value; ++i)
				new_feed_data.Add( samurai );
			m_SynthUtil.calcSamuraiLevelup(BaseSamurai, new_feed_data.ToArray(), out tmp, out after_samurai, out is_max );
			// The is_max from the level-up calculation is overwritten; here it means the status
			// addition from this material has hit its limit.
			is_max = after_samurai.Additive.IsLimit( samurai );
			return after_samurai.Additive.getAdditiveValue( samurai );
		}

		// 使用できる最大素材数を求める
		public int	GetMaxMaterial(cSamurai samurai, int max)
		{
			cSamurai tmp, after_samurai;
			var new_feed_data = new List<cSamurai>( FeedData.Where( (v) => v != samurai ) );
			bool isMax = false;

			// 2分探索にて最適素材数を探す
			int min = 1;
			// Searches counts from 1 to max for the smallest count that reaches the exp cap. max
			// is the caller's upper bound; if it is 1 or less, it is returned without any
			// calculation.
			while( min < max)
			{
				// Example: min 1 and max 10 try mid 5; if 5 units stay below the cap, min becomes
				// 6 and the next try is mid 8.
				int mid = (min + max) / 2;

				new_feed_data.Clear();
				new_feed_data = new List<cSamurai>( FeedData.Where( (v) => v != samurai ) );
				
				// 新規素材を中間値分追加
				for(int i = 0; i < mid; ++i)
				{
					new_feed_data.Add(samurai);
				}

				// 素材数・コスト計算
				m_SynthUtil.calcSamuraiLevelup(BaseSamurai, new_feed_data.ToArray(), out tmp, out after_samurai, out isMax );
		
				if(isMax)
				{
					// 正しい値は　0 ～ mid　の間
					new_feed_data.Remove( samurai );
					// Only the added copies equal this samurai, so Remove drops one of them and
					// this retries with mid minus one units.
					m_SynthUtil.calcSamuraiLevelup(BaseSamurai, new_feed_data.ToArray(), out tmp, out after_samurai, out isMax );
					// mid 個追加してMAX値くらいのExpを得られているので
					// 確定素材なしの状態で判定し、MAXを超えていたら正しい値は確定数なしで
					// 　0　～　mid - 1　の間
					if(isMax)
					{
						// Both mid and mid minus one reach the cap, so the answer is at most mid
						// and the search narrows downward.
						max = mid;
					}
					// 確定素材なしの状態でもMAXに達していなかった= mid-1個追加すると、mid個追加時点でMAX値を超えていたとし
					// 確定分で超えているので、Isex_Max = trueの時の値、最大素材数は mid 
					else
					{
						// mid reaches the cap and mid minus one does not, so mid is the smallest
						// count that caps.
						return mid;
					}
				}
				else
				{
					// 正しい値は mid + 1 ～ max の間
					min = mid + 1;
				}
			}

			// When no tried count reached the cap, min and max meet and max is returned.
			return max;
		}

		// 使用できる最大素材数を求める ステータスが上限を超えるかで判定
		public int	GetMaxMaterial_ParamUp(cSamurai samurai, int max)
		{
			cSamurai tmp, after_samurai;
			var new_feed_data = new List<cSamurai>( FeedData.Where( (v) => v != samurai ) );
			bool isMax = false;

			// 2分探索にて最適素材数を探す
			int min = 1;
			while( min < max)
			{
				int mid = (min + max) / 2;

				new_feed_data.Clear();
				new_feed_data = new List<cSamurai>( FeedData.Where( (v) => v != samurai ) );
				
				// 新規素材を中間値分追加
				for(int i = 0; i < mid; ++i)
				{
					new_feed_data.Add(samurai);
				}

				// 素材数・コスト計算
				m_SynthUtil.calcSamuraiLevelup(BaseSamurai, new_feed_data.ToArray(), out tmp, out after_samurai, out isMax );
				
				// ここでステータスが限界を超えているかどうか判定したisMaxを判定値に上書きする
				isMax = after_samurai.Additive.IsLimit( samurai );
		
				// The search matches GetMaxMaterial, but its test is whether the status addition
				// from this material has hit its limit, not the exp cap.
				if(isMax)
				{
					// 正しい値は　0 ～ mid　の間
					new_feed_data.Remove( samurai );
					
					// 素材数・コスト計算
					m_SynthUtil.calcSamuraiLevelup(BaseSamurai, new_feed_data.ToArray(), out tmp, out after_samurai, out isMax );

					// ここでステータスが限界を超えているかどうか判定したisMaxを判定値に上書きする
					isMax = after_samurai.Additive.IsLimit( samurai );
					
					// mid 個追加してMAX値くらいのExpを得られているので
					// 確定素材なしの状態で判定し、MAXを超えていたら正しい値は確定数なしで
					// 　0　～　mid - 1　の間
					if(isMax)
					{
						max = mid;
					}
					// 確定素材なしの状態でもMAXに達していなかった= mid-1個追加すると、mid個追加時点でMAX値を超えていたとし
					// 確定分で超えているので、Isex_Max = trueの時の値、最大素材数は mid 
					else
					{
						return mid;
					}
				}
				else
				{
					// 正しい値は mid + 1 ～ max の間
					min = mid + 1;
				}
			}

			return max;
		}

		// 使用できる最大素材数を求める　コマンドレベルが全て最大になるかで判定
		public int	GetMaxMaterial_CommandUp(cSamurai samurai, int max)
		{
			cSamurai tmp, after_samurai;
			var new_feed_data = new List<cSamurai>( FeedData.Where( (v) => v != samurai ) );
			bool isMax = false;

			// 2分探索にて最適素材数を探す
			int min = 1;
			while( min < max)
			{
				int mid = (min + max) / 2;

				new_feed_data.Clear();
				new_feed_data = new List<cSamurai>( FeedData.Where( (v) => v != samurai ) );
				
				// 新規素材を中間値分追加
				for(int i = 0; i < mid; ++i)
				{
					new_feed_data.Add(samurai);
				}

				// 素材数・コスト計算
				m_SynthUtil.calcSamuraiLevelup(BaseSamurai, new_feed_data.ToArray(), out tmp, out after_samurai, out isMax );
				
				// The test here is whether all command levels reach their maximum for this
				// material's data; otherwise the search matches GetMaxMaterial.
				isMax = after_samurai.checkCommandLvAllMax_CommandMaterialCalc(samurai.Data);
		
				if(isMax)
				{
					// 正しい値は　0 ～ mid　の間
					new_feed_data.Remove( samurai );
					
					// 素材数・コスト計算
					m_SynthUtil.calcSamuraiLevelup(BaseSamurai, new_feed_data.ToArray(), out tmp, out after_samurai, out isMax );

					isMax = after_samurai.checkCommandLvAllMax_CommandMaterialCalc(samurai.Data);
					
					// mid 個追加してMAX値くらいのExpを得られているので
					// 確定素材なしの状態で判定し、MAXを超えていたら正しい値は確定数なしで
					// 　0　～　mid - 1　の間
					if(isMax)
					{
						max = mid;
					}
					// 確定素材なしの状態でもMAXに達していなかった= mid-1個追加すると、mid個追加時点でMAX値を超えていたとし
					// 確定分で超えているので、Isex_Max = trueの時の値、最大素材数は mid 
					else
					{
						return mid;
					}
				}
				else
				{
					// 正しい値は mid + 1 ～ max の間
					min = mid + 1;
				}
			}

			return max;
		}
	}
}
