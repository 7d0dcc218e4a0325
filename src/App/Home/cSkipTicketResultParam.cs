/*
 * Combines the per-run results of a multi-skip into totals and keeps the server's final stamina
 * and money. Convert resets the totals and rebuilds them from the result array: it sums player
 * experience, per-slot samurai experience and money, converts each record and appends its items to
 * the combined reward lists. ApplyParam then writes the stored stamina and money onto the player,
 * so Convert must run first.
 */
using System.Collections.Generic;

namespace Samurai.App.Home
{
	public class cSkipTicketResultParam
	{
		public int ID;
		public cSkipTicketResultParamRecord[] QuestRecord;

		/// <summary>
		/// Seven slots; extra experience entries in a record beyond the seventh are ignored, and
		/// shorter arrays add only to the first slots.
		/// </summary>
		public uint[] TotalSamuraiExp = new uint[7];
		public uint TotalPlayerExp;
		public List<Common.cItem> RewardAll = new List<Common.cItem>();
		public List<Network.cItemParam> RewardAllItemParam = new List<Network.cItemParam>();
		public uint TotalMoney;

		private int m_Ap;
		private string m_ApAt;
		private int m_Money;

		public void Convert( Network.cQuestResultParam[] resultArray, Network.cApiQuestSkipResponse res )
		{
			TotalPlayerExp = 0;
			for( int i = 0; i < TotalSamuraiExp.Length; ++i )
			{
				TotalSamuraiExp[i] = 0;
			}

			// 全体報酬
			RewardAll.Clear();
			RewardAllItemParam.Clear();

			TotalMoney = 0;
			// A new record array is built on every call, so calling Convert again replaces the
			// earlier results instead of adding to them.
			QuestRecord = new cSkipTicketResultParamRecord[ resultArray.Length ];
			for( int record_index = 0; record_index < resultArray.Length; ++record_index )
			{
				Network.cQuestResultParam record = resultArray[ record_index ];
				TotalPlayerExp += record.PlayerExp;
				for( int samurai_index = 0; samurai_index < TotalSamuraiExp.Length && samurai_index < record.SamuraiExp.Length; ++samurai_index )
				{
					TotalSamuraiExp[ samurai_index ] += record.SamuraiExp[ samurai_index ];
				}

				TotalMoney += record.Money;

				cSkipTicketResultParamRecord resultParamRecord = new cSkipTicketResultParamRecord();
				resultParamRecord.Convert( record );

				foreach( Common.cItem item in resultParamRecord.Item )
				{
					RewardAll.Add( item );
				}
				foreach( Network.cItemParam param in resultParamRecord.ItemParam )
				{
					RewardAllItemParam.Add( param );
				}


				QuestRecord[ record_index ] = resultParamRecord;
			}

			// GAME・SERVER からの API 通信結果です
			m_Ap = (int)res.ap;
			m_ApAt = res.ap_at;
			m_Money = (int)res.money;
		}

		public void ApplyParam( Common.cPlayer player )
		{
			player.setAp(m_Ap, m_ApAt);
			player.Money = m_Money;
		}
	}
}
