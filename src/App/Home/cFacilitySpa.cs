/*
 * Implements the hot spring facility: two per-spa records of costs, duration and rewards read from
 * binary data, bathing state kept on the player, and coroutines that send enter, leave,
 * friend-list and wash requests to the game server. Timing checks compare the player's SpaState
 * start time with the server clock using the first spa record's minutes. enter and leave keep a
 * local kunoichi list and per-spa count in step with successful responses, while KunoichiList
 * rebuilds that list from the player's SpaState on every read. cSpaState records who is bathing,
 * with which samurai, and since when.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Samurai.App.Common;
using Samurai.Network;

namespace Samurai.App.Home
{
	public class cFacilitySpa : cFacilityBase
	{
		public struct sSpaData
		{
			/// <summary>
			/// Not part of the loaded data; only enter and leave change it.
			/// </summary>
			public int Count;
			
			public int Cost;			// 消費ＧＰ
			public int StoneCost;
			public int Minute;			// 時間にかかる分数
			public int Exp;				// くのちに入る経験値
			public int Intimacy;		// 親密度に入る経験値
		}
		
		public enum eSpaEnterResponse
		{
			Ok = 0,
			Full,
			Already,
			NoMoney,
			Error,
			NoFree,
		}
		
		private byte[,] m_Capacity;
		private sSpaData[] m_Data;
		
		private List<cKunoichi> m_List;
		
		private eSpaEnterResponse m_EnterResponse;
		private string m_WashedFriendName;
		public List<uint> m_FriendKunoichiList;
		public List<uint> m_FriendList;

		public cFacilitySpa(): base( Common.eFacility.Spa )
		{
			// Two records, matching the two load reads; eSpa values index this array.
			m_Data = new sSpaData[2];
			m_List = new List<cKunoichi>();
			m_FriendKunoichiList = new List<uint>();
			m_FriendList = new List<uint>();			
		}

		// 浴場情報.
		public cFacilitySpa.cSpaState State
		{
			get { return cGameManager.GetInstance().ParamManager.Player.SpaState; }
		}
		
		public int getCapacity( eSpa id )
		{
			// 一度に湯浴み可能なくノ一の数.
			// 現状は1人で固定.
			return 1;
		}
		
		public int getCount( eSpa id )
		{
			return m_Data[(int)id].Count;
		}
		
		public int getCost( eSpa id )
		{
			return m_Data[(int)id].Cost;
		}
		
		public int getStoneCost( eSpa id )
		{
			return m_Data[(int)id].StoneCost;
		}
		
		public int getMinute( eSpa id )
		{
			return m_Data[(int)id].Minute;
		}
		
		public eSpaEnterResponse EnterResponseCode
		{
			get { return m_EnterResponse; }
		}

		public string WashedFriend
		{
			get { return m_WashedFriendName; }
			set { m_WashedFriendName = value; }
		}

		// 浴場の残り時間ｓ（分).
		public TimeSpan getLeftTime( cFacilitySpa.cSpaState state )
		{
			// Ends at StartAt plus the first spa's minutes whatever the state's spa; a 30-minute
			// bath started 25 server minutes ago leaves 5 minutes, and no state, no start time or
			// time already passed gives zero.
			if( state != null && state.StartAt != null )
			{
				cGameServer gameserver = cGameManager.GetInstance().ParamManager.GameServer;
				
				DateTime endTime = state.StartAt.Time + new TimeSpan( 0, getMinute( eSpa.No001 ), 0 );
				TimeSpan resultTime = endTime - gameserver.Time.Time;
				if( resultTime.Ticks > 0 )
				{
					return resultTime;
				}
			}
			return TimeSpan.Zero;
		}
		
		public System.Collections.IEnumerator CreateFriendKunoichiList( List<uint> friendList, List<uint> friendKunoichiList )
		{
			yield return cGameManager.StartCoroutine( CreateFriendKunoichi() );
			// Appends to the caller's lists rather than replacing their contents.
			friendList.AddRange( m_FriendList );
			friendKunoichiList.AddRange( m_FriendKunoichiList );			
		}		
		
		public IEnumerator enter( eSpa id, cKunoichi kunoichi, eSamurai samurai )
		{
			// 湯浴み可能なくノ一の数だけ湯につけてあげる.
			update();
			
			cGameServer gameServer = cGameManager.GetInstance().ParamManager.GameServer;
			
			yield return cGameManager.StartCoroutine( gameServer.takeInSpa( this, id, kunoichi, samurai ) );

			// The local list and count change only on OK; every other code maps to Error.
			if( gameServer.ResponseCode == (int)Network.cApiSpaTakeInResponse.eCode.OK )
			{
				this.m_List.Add( kunoichi );
				m_Data[(int)id].Count++;
			}
			
			switch( (Network.cApiSpaTakeInResponse.eCode)gameServer.ResponseCode )
			{
			case Network.cApiSpaTakeInResponse.eCode.OK:
				m_EnterResponse = eSpaEnterResponse.Ok;
				break;
			default:
				m_EnterResponse = eSpaEnterResponse.Error;
				break;
			}
		}
		
		public IEnumerator leave( cKunoichi kunoichi )
		{
			// 湯から上がる.
			
			eSpa id = eSpa.No001;
			
			cGameServer gameServer = cGameManager.GetInstance().ParamManager.GameServer;
			
			// ここでお金を付与している.
			yield return cGameManager.StartCoroutine( gameServer.takeOutSpa( this, kunoichi ) );
			
			if( gameServer.ResponseCode == 0 )
			{
				// The count never drops below zero.
				if( m_Data[(int)id].Count > 0 )
				{
					m_Data[(int)id].Count--;
				}
				this.m_List.Remove( kunoichi );
			}
		}

		public IEnumerator CreateFriendKunoichi()
		{
			cGameServer gameServer = cGameManager.GetInstance().ParamManager.GameServer;
			yield return cGameManager.StartCoroutine( gameServer.SpaFriend( this ));
		}


		public IEnumerator WashFriendKunoichi( uint friendId , uint kunoichiId , int level )
		{
			cGameServer gameServer = cGameManager.GetInstance().ParamManager.GameServer;
			yield return cGameManager.StartCoroutine( gameServer.SpaWash( this , friendId , kunoichiId , level ));
		}

		public bool check()
		{
			eSpa id = eSpa.No001;
			cPlayer gamePlayer = cGameManager.GetInstance().ParamManager.Player;
			cSpaState curr_state = gamePlayer.SpaState;
			
			// 1人の湯浴み時間を過ぎていたか.
			if( curr_state.isBathing )
			{
				// True once elapsed server-time minutes reach the spa's duration; false whenever
				// nobody is bathing.
				return ( (cGameManager.GetInstance().ParamManager.GameServer.Time.Time - curr_state.StartAt.Time).TotalMinutes >= m_Data[(int)id].Minute );
			}
			
			return false;
		}


		private void createList()
		{
			cPlayer gamePlayer = cGameManager.GetInstance().ParamManager.Player;
			cSpaState curr_state = gamePlayer.SpaState;
			m_List.Clear();
			
			if( curr_state.Kunoichi != null )
			{
				m_List.Add( curr_state.Kunoichi );
			}
		}

		public List<cKunoichi> KunoichiList
		{
			get
			{
				// Rebuilt on each read, so it holds at most the player's current bathing kunoichi
				// and drops entries added by enter.
				createList();
				return m_List;
			}
		}

		public void update()
		{
		}
		
		public override void load( cBinaryReader reader )
		{
			loadAmountTable( reader );
			
			// Five unsigned shorts per record, two records, read after the amount table; Count is
			// not read.
			for( int i = 0; i < 2; i++ )
			{
				m_Data[i] = new sSpaData();
				m_Data[i].Cost = reader.getUShort();
				m_Data[i].StoneCost = reader.getUShort();
				m_Data[i].Minute = reader.getUShort();
				m_Data[i].Exp = reader.getUShort();
				m_Data[i].Intimacy = reader.getUShort();
			}
		}
		
		/**
		 * <pre>
		 * 【温泉】、【温泉２】のキャンペーンが起動中かどうか
		 * </pre>
		 */
		public bool CheckCampaign()
		{
			cCampaignData camp_data = cGameManager.GetInstance().ParamManager.ManagementData.getOpenCampaignData( eCampaignType.No020 );
			return ( camp_data != null );
		}

		// 温泉モードでの設定.
		public class cSpaState
		{
			// 湯浴み中のくノ一
			public cKunoichi Kunoichi;
			public eSamurai Samurai;
			// くノ一が湯浴みを開始した日時
			public Common.cTime StartAt;
			
			public cSpaState()
			{
			}
			
			// 湯浴み状態か?
			public bool isBathing
			{
				// Bathing needs both a kunoichi and a samurai other than None; StartAt is not
				// checked.
				get { return ( this.Kunoichi != null && ( this.Samurai != eSamurai.None ) ); }
			}
			
			public void Clear()
			{
				Kunoichi = null;
				Samurai = Common.eSamurai.None;
				StartAt = null;
			}
		}
	}
}
