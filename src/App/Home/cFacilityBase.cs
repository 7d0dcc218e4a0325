/*
 * Holds one facility's level, invested amount and table of cumulative amounts per level, and sends
 * investments to the game server. checkInvest allows an investment only below the level cap and
 * when the player has enough money. invest runs the server call as a coroutine and records its
 * response code. checkInvesting applies money locally and raises the level past every threshold it
 * reaches. checkInvesting and getNextLevelAmount index the table that the protected
 * loadAmountTable fills, so that load must happen first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Samurai.Network;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	public class cFacilityBase
	{
		public const int LevelMax = 20;
		eFacility m_ID;
		int m_Level;
		int m_Amount;
		int m_OpenLevel;
		eApiResponseCode m_InvestResult;
		int[] m_AmountTable;
		public cFacilityBase(eFacility id)
		{
			m_ID = id;
			// Levels start at 1, and m_AmountTable[m_Level] is the threshold for the next level.
			m_Level = 1;
		}
		public static string getName(eFacility id)
		{
			switch( id )
			{
				case eFacility.Spa: return Text.Get("FacilitySpa");
				case eFacility.Casino: return Text.Get("FacilityCasino");
				case eFacility.Training: return Text.Get("FacilityTraining");
				case eFacility.Pharmacy: return Text.Get("FacilityPharmacy");
				case eFacility.Smith: return Text.Get("FacilitySmith");
				case eFacility.Market: return Text.Get("FacilityMarket");
				case eFacility.Store: return Text.Get("FacilityStore");
				default: return string.Empty;
			}
		}
		public eFacility ID
		{
			get { return m_ID; }
		}
		public int Level
		{
			get { return m_Level; }
			set { m_Level = value; }
		}
		public int Amount
		{
			get { return m_Amount; }
			set { m_Amount = value; }
		}
		public eApiResponseCode InvestResult
		{
			get { return m_InvestResult; }
		}
		public int OpenLevel
		{
			get { return m_OpenLevel; }
			set { m_OpenLevel = value; }
		}
		public virtual void load(cBinaryReader reader)
		{
			return;
		}
		public bool checkInvest( int money )
		{
			if( m_Level >= LevelMax ) return false;
			cPlayer player = cGameManager.GetInstance().ParamManager.Player;
			if( player.Money < money ) return false;
			return true;
		}
		/// <summary>
		/// Does nothing when checkInvest fails, so InvestResult keeps its previous value.
		/// </summary>
		public IEnumerator invest( int money )
		{
			if( checkInvest(money) )
			{
				cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;
				yield return cGameManager.StartCoroutine(server.investFacility(this, money));
				m_InvestResult = server.ResponseCode;
			}
		}
		/// <summary>
		/// Adds money to the current amount and moves up one level for each threshold reached. For
		/// example, level 1, amount 50, money 100, table[1]=100 and table[2]=200 give level 2 and
		/// amount 150, returning true. Amount changes only when at least one level is gained.
		/// </summary>
		public bool checkInvesting( int money )
		{
			bool up = false;
			int total = m_Amount + money;
			for( int i = m_Level; i < LevelMax; i ++ ){
				if( total >= m_AmountTable[i] ){
					Amount = total;
					Level = i + 1;
					up = true;
				}else{
					break;
				}
			}
			return up;
		}
		public eApiResponseCode ServerResponse
		{
			get {
				cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;
				return server.ResponseCode;
			}
		}
		public bool addAmount(int money)
		{
			return false;
		}		
		/// <summary>
		/// Money still needed to reach the next level's threshold; 0 once the level is at LevelMax.
		/// </summary>
		public int getNextLevelAmount()
		{
			if( m_Level < LevelMax ){
				return m_AmountTable[m_Level] - m_Amount;
			}
			return 0;
		}
		/// <summary>
		/// Reads exactly LevelMax ints, in order, from the reader.
		/// </summary>
		protected void loadAmountTable(cBinaryReader reader)
		{
			m_AmountTable = new int[LevelMax];
			for(int i=0;i<LevelMax;i++){
				m_AmountTable[i] = reader.getInt();
			}
		}
	}
}
