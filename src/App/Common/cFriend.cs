/*
 * Holds friend records and the player's friend ID lists. cFriend can be built from a full server
 * record, a summary record or a saved cFriendAtom, and convertToAtom turns it back into an atom
 * for saving. cFriendList keeps three ID lists: friends, requests sent and requests received. They
 * are filled from server results and then kept current by request, accept and remove. Its
 * coroutines hand the real operations to the game server, and SearchFriend checks the local lists
 * before asking the server, leaving its outcome in GetSearchFriendResult.
 */
namespace Samurai.App.Common
{
	using Samurai.App.Battle;
	using Samurai.Network;

	//######################################################################
	/// <summary>
	/// フレンドクラス.
	/// </summary>
	public class cFriend
	{
		//==============================================================
		private	string			m_Name;
		private	uint			m_ID;
		private	string			m_Comment;
		private cSamurai		m_Samurai;
		private cWeapon			m_Weapon;
		private eFriendType		m_FriendType;
		private bool			m_Requesting;
		private	cTime			m_Time;
		private int				m_Level;

		//==============================================================
		public cFriend()
		{
			// A default friend shows the unknown-name text and starts at level 1, with every other
			// field at its default.
			m_Name = Text.Get(eTextID.CommonUnknown);
			m_Level = 1;
		}

		public cFriend( cFriendParam param )
		{
			m_Name = param.Name;
			m_ID = param.ID;
			m_Comment = param.Comment;
			// Builds the full samurai from the server record first, because the weapon and runes
			// below are attached to it.
			m_Samurai = new cSamurai( param.Samurai, true, false );

			// A weapon ID of 0 means no weapon, so m_Weapon stays null and nothing is attached.
			if( param.Weapon.ID != 0 )
			{
				m_Weapon = new cWeapon( param.Weapon );
				m_Samurai.setWeapon( m_Weapon );
			}

			foreach( cRuneParam it in param.Runes )
			{
				cRune rune = new cRune( it );
				// Each rune goes to the slot named in its own data rather than to its position in
				// the list.
				m_Samurai.setRune( rune, rune.Data.Slot );
			}

			m_Time = new cTime( param.Time );
			m_Level = param.Level;
			m_FriendType = (eFriendType)param.FriendType;
		}

		public cFriend( cFriendSummaryParam param )
		{
			m_Name = param.Name;
			m_ID = param.ID;
			m_Comment = param.Comment;

			// A summary carries only the samurai's kind and level, so the samurai is built from
			// master data and given that level, with no weapon or runes.
			cSamuraiData data = cGameManager.GetInstance().ParamManager.getSamuraiData((eSamurai)param.SamuraiId);
			m_Samurai = new cSamurai( data );
			m_Samurai.Level = (int)param.SamuraiLevel;
			m_Samurai.Friend = true;

			m_Time = new cTime( param.Time );
			m_Level = (int)param.Level;
			// Status false marks a guest and true a member.
			m_FriendType = param.Status == false ? eFriendType.Guest : eFriendType.Member;
		}

		public cFriend( cFriendAtom atom )
		{
			m_Name = atom.m_Name;
			m_ID = atom.m_ID;
			m_Comment = atom.m_Comment;
			m_Samurai = new cSamurai( atom.m_Samurai );

			// When the saved weapon is None, m_Weapon stays null and setWeapon below receives
			// null.
			if( atom.m_Weapon.m_ID != eWeapon.None )
			{
				m_Weapon = new cWeapon( atom.m_Weapon );
			}

			m_Samurai.setWeapon( m_Weapon );
			// The atom stores only a guest flag, so every friend type other than Guest comes back
			// as Member.
			m_FriendType = atom.m_Guest == true ? eFriendType.Guest : eFriendType.Member;
			m_Requesting = atom.m_Requesting;
			m_Level = atom.m_Level;
			m_Time = atom.m_Time;
		}

		public string Name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		public uint ID
		{
			get { return m_ID; }
			set { m_ID = value; }
		}

		public string Comment
		{
			get { return m_Comment; }
			set { m_Comment = value; }
		}

		public cSamurai Samurai
		{
			get { return m_Samurai; }
			set
			{
				m_Samurai = value;
				// Any samurai assigned here is marked as a friend's samurai.
				m_Samurai.Friend = true;
			}
		}

		public bool Guest
		{
			get { return m_FriendType == eFriendType.Guest; }
		}

		public eFriendType FriendType
		{
			get { return m_FriendType; }
		}

		public bool Requesting
		{
			get { return m_Requesting; }
			set { m_Requesting = value; }
		}

		public cTime LoginTime
		{
			get { return m_Time; }
			set { m_Time = value; }
		}

		public int Level
		{
			get { return m_Level; }
			set { m_Level = value; }
		}

		public cFriendAtom convertToAtom()
		{
			cFriendAtom atom = new cFriendAtom();

			atom.m_Name = m_Name;
			atom.m_ID = m_ID;
			atom.m_Comment = m_Comment;
			// A null samurai or weapon leaves the default atoms created by cFriendAtom in place.
			if( m_Samurai != null ) atom.m_Samurai = m_Samurai.convertToAtom();
			if( m_Weapon != null ) atom.m_Weapon = m_Weapon.convertToAtom();
			atom.m_Guest = m_FriendType == eFriendType.Guest;
			atom.m_Requesting = m_Requesting;
			atom.m_Level = m_Level;
			atom.m_Time = m_Time;

			return atom;
		}
	} // class cFriend

	/// <summary>
	/// フレンド用セーブデータ.
	/// </summary>
	[System.Serializable]
	public class cFriendAtom
	{
		public	string					m_Name;
		public	uint					m_ID;
		public	string					m_Comment;
		/// <summary>
		/// These start as empty atoms, so a friend without a samurai or weapon still saves with
		/// non-null parts.
		/// </summary>
		public	cSamuraiAtom			m_Samurai = new cSamuraiAtom();
		public	cWeaponAtom				m_Weapon = new cWeaponAtom();
		/// <summary>
		/// True only for Guest; the cFriend constructor that takes an atom maps false to Member.
		/// </summary>
		public	bool					m_Guest;
		public bool						m_Requesting;
		public	int						m_Level;
		public	cTime					m_Time;

		public uint ID { get { return m_ID; } }
	} // class cFriendAtom

	//######################################################################
	/// <summary>
	/// フレンドリスト.
	/// </summary>
	public class cFriendList
	{
		//==============================================================
		private	eSearchFriendError		m_SearchResult;
		private eRequestFriendError		m_RequestResult;
		/// <summary>
		/// Friend IDs; setCount may pad this list with zeros so that Count reaches a total before
		/// the real IDs are known.
		/// </summary>
		private System.Collections.ArrayList	m_List;
		/// <summary>
		/// IDs this player has sent requests to; request adds to it.
		/// </summary>
		private System.Collections.ArrayList	m_RequestList;
		/// <summary>
		/// IDs that have sent requests to this player; accept removes from it, and
		/// setRequestedCount may pad it with zeros.
		/// </summary>
		private System.Collections.ArrayList	m_RequestedList;
		/// <summary>
		/// Set and read by callers; nothing in this class changes it.
		/// </summary>
		private	bool					m_Result;

		//==============================================================
		public cFriendList()
		{
			m_List = new System.Collections.ArrayList();
			m_RequestList = new System.Collections.ArrayList();
			m_RequestedList = new System.Collections.ArrayList();
		}

		public bool Result
		{
			get { return m_Result; }
			set { m_Result = value; }
		}

		/// <summary>
		/// Replaces all three lists at once: list1 holds friends, list2 sent requests and list3
		/// received requests. Each array must be non-null.
		/// </summary>
		public void update( uint[] list1, uint[] list2, uint[] list3 )
		{
			m_List.Clear();
			m_RequestList.Clear();
			m_RequestedList.Clear();

			foreach( uint it in list1 ) m_List.Add( it );
			foreach( uint it in list2 ) m_RequestList.Add( it );
			foreach( uint it in list3 ) m_RequestedList.Add( it );
		}

		/// <summary>
		/// Each updateList, updateRequestList and updateRequestedList overload clears only its own
		/// list and refills it with the IDs of the given records, leaving the other two lists as
		/// they were.
		/// </summary>
		public void updateList( cFriendParam[] list )
		{
			m_List.Clear();

			foreach( cFriendParam it in list )
			{
				m_List.Add( it.ID );
			}
		}

		public void updateList( cFriendSummaryParam[] list )
		{
			m_List.Clear();

			foreach( cFriendSummaryParam it in list )
			{
				m_List.Add( it.ID );
			}
		}

		public void updateRequestList( cFriendParam[] list )
		{
			m_RequestList.Clear();

			foreach( cFriendParam it in list )
			{
				m_RequestList.Add(it.ID);
			}
		}

		public void updateRequestList( cFriendSummaryParam[] list )
		{
			m_RequestList.Clear();

			foreach( cFriendSummaryParam it in list )
			{
				m_RequestList.Add(it.ID);
			}
		}

		public void updateRequestedList( cFriendParam[] list )
		{
			m_RequestedList.Clear();

			foreach( cFriendParam it in list )
			{
				m_RequestedList.Add(it.ID);
			}
		}

		public void updateRequestedList( cFriendSummaryParam[] list )
		{
			m_RequestedList.Clear();

			foreach( cFriendSummaryParam it in list )
			{
				m_RequestedList.Add(it.ID);
			}
		}

		/// <summary>
		/// Only grows the list. With 3 entries and count 5, two zeros are added; with count 2,
		/// nothing changes.
		/// </summary>
		public void setCount( int count )
		{
			int currentCount = m_List.Count;

			for( int index = currentCount ; index < count ; index++ )
			{
				m_List.Add(0);
			}
		}

		public void setRequestedCount( int count )
		{
			int currentCount = m_RequestedList.Count;

			for( int index = currentCount ; index < count ; index++ )
			{
				m_RequestedList.Add(0);
			}
		}

		public int Count
		{
			get{ return m_List.Count; }
		}

		public int RequestCount
		{
			get{ return m_RequestList.Count; }
		}

		public int RequestedCount
		{
			get{ return m_RequestedList.Count; }
		}

		/// <summary>
		/// An ID can be asked only if it is neither a friend nor already sent a request; received
		/// requests are not checked.
		/// </summary>
		public bool checkRequestable( uint id )
		{
			if( m_List.Contains(id) ) return false;
			if( m_RequestList.Contains(id) ) return false;

			return true;
		}

		public bool checkFriend( uint id )
		{
			return m_List.Contains(id);
		}

		public bool checkRequest( uint id )
		{
			return m_RequestList.Contains(id);
		}

		public void request( uint id )
		{
			// Adds without a duplicate check, so calling twice stores the ID twice.
			m_RequestList.Add(id);
		}

		/// <summary>
		/// The received request is dropped either way; only an accepted one adds the ID to the
		/// friend list.
		/// </summary>
		public void accept( uint id, bool ok )
		{
			m_RequestedList.Remove(id);

			if(ok==true) m_List.Add(id);
		}

		public void remove( uint id )
		{
			// ArrayList.Remove drops only the first matching entry and does nothing when the ID is
			// absent.
			m_List.Remove(id);
		}

		/// <summary>
		/// This coroutine and the next two each run one server call through
		/// cGameManager.StartCoroutine and wait for it to finish. None of them changes the local
		/// lists, which request, accept and remove handle.
		/// </summary>
		public System.Collections.IEnumerator RemoveFriend( cFriend friend )
		{
			cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;
			yield return cGameManager.StartCoroutine( server.removeFriend( friend ) );
			yield break;
		}

		public System.Collections.IEnumerator AcceptFriend( cFriend friend, bool accept )
		{
			cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;
			yield return cGameManager.StartCoroutine( server.acceptFriend( friend, accept ) );
			yield break;
		}

		public System.Collections.IEnumerator RequestFriend( cFriend friend )
		{
			cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;
			yield return cGameManager.StartCoroutine( server.requestFriend( friend ) );
			yield break;
		}

		/// <summary>
		/// Local checks run first, in this order: already a friend, already requested, own ID. Each
		/// sets m_SearchResult and ends without a server call and without clearing list.
		/// </summary>
		public System.Collections.IEnumerator SearchFriend( uint id, System.Collections.Generic.List<cFriend> list )
		{
			cPlayer player = cGameManager.GetInstance().ParamManager.Player;

			if( checkFriend(id) )
			{
				m_SearchResult = eSearchFriendError.AlreadyFriend;
				yield break;
			}

			if( checkRequest(id) )
			{
				m_SearchResult = eSearchFriendError.AlreadyRequest;
				yield break;
			}

			if( player.ID == id )
			{
				m_SearchResult = eSearchFriendError.MyID;
				yield break;
			}

			cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;

			// Cleared before the server fills it, so the count below reflects only this search.
			list.Clear();

			yield return cGameManager.StartCoroutine( server.getFriend( id, list ) );

			// Any returned record counts as found; an empty list after the call gives NotFound.
			if( list.Count > 0 )
			{
				m_SearchResult = eSearchFriendError.OK;
			}
			else
			{
				m_SearchResult = eSearchFriendError.NotFound;
			}

			yield break;
		}

		/// <summary>
		/// Holds the outcome of the latest SearchFriend and keeps its old value until a search
		/// reaches one of its result assignments.
		/// </summary>
		public eSearchFriendError GetSearchFriendResult
		{
			get{ return m_SearchResult; }
		}

		/// <summary>
		/// Set by callers; this class only stores it.
		/// </summary>
		public eRequestFriendError RequestFriendResult
		{
			get{ return m_RequestResult; }
			set{ m_RequestResult = value; }
		}


	} // class cFriendList

	//######################################################################
}
