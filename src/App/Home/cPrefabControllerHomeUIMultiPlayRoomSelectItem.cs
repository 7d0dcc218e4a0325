/*
 * Drives one row of a multiplayer room list. Awake looks up the name and condition labels, ten
 * gauge objects, the friend marker and the button by name through the indexer. setRoom fills these
 * from a room's player count and capacity. Update records a button release in Press once
 * initialization has ended. The room's fill ratio picks both the condition text key and how many
 * gauge segments are lit.
 */
namespace Samurai.App.Home
{
	/// <summary>
	/// マルチプレイルーム選択Item.
	/// </summary>
	public class cPrefabControllerHomeUIMultiPlayRoomSelectItem : aPrefabController
	{
		private        UILabel                                         m_Name           = null;
		private        UILabel                                         m_Condition      = null;

		private        UnityEngine.GameObject                          m_FriendPlay     = null;

		private        Samurai.UI.cMbUIControlButton                   m_Button         = null;

		public bool Press
		{
			get
			{
				return this.m_Press;
			}
		}

		private		   bool											   m_Press			= false;

		public enum eRoomCondition
		{
			Empty,
			Active,
			MoreActive,
			Full,
		}

		private eRoomCondition                                     m_RoomCondition       = eRoomCondition.Empty;

		/// <summary>
		/// Sized to match GageMax; Awake fills entries from objects named "Gage1" through "Gage10".
		/// </summary>
		private UnityEngine.GameObject[]                           m_Gage                = new UnityEngine.GameObject[10];

		private UIDragScrollView                                   m_Dragable            = null;

		private const int                                          GageMax       = 10;


		/// <summary>
		/// 指定したviewにAddID
		/// </summary>
		/// <param name="view">View.</param>
		public void addTo(UIScrollView view, UIGrid grid)
		{
			// Call only after Awake, because m_Dragable is assigned there.
			grid.AddChild(this.Object.transform);
			this.m_Dragable.scrollView = view;
		}
		
		public cPrefabControllerHomeUIMultiPlayRoomSelectItem(aSceneController parentScene) : base(parentScene)
		{
		}

		/// <summary>
		/// Upper bounds in percent for Empty, Active and MoreActive, in that order; the loop in
		/// GetConditionKey stops before Full, so the final 100 is never compared.
		/// </summary>
		private uint[] s_RoomConditionValue = new uint[]
		{
			33,
			66,
			99,
			100,
		};

		private bool   m_Filter = true;
		public  bool Filter
		{
			get
			{
				return m_Filter;
			}

			set
			{
				m_Filter = value;
			}
		}

		/// <summary>
		/// Awake
		/// </summary>
		public override void Awake()
		{
			Samurai.UI.cMbUIControlIndexer t_Indexer = this.Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
			
			// Body
			m_Name        = t_Indexer.getComponent<UILabel>("Name");
			m_Condition   = t_Indexer.getComponent<UILabel>("Condition");
			this.m_Dragable = t_Indexer.getComponent<UIDragScrollView>("Button");

			for (int i = 0; i < GageMax; ++i)
			{
				this.m_Gage[i] = t_Indexer.getGameObject("Gage" + (i + 1));
			}

            this.m_FriendPlay = t_Indexer.getGameObject("FriendPlay");

			this.m_Button = t_Indexer.getComponent<Samurai.UI.cMbUIControlButton>("Button");

			this.ShowInit();
		}
		
		/// <summary>
		/// 開始
		/// </summary>
		public override void Start()
		{
			this.InitializeEnd();
		}
        /// <summary>
        /// Update
        /// </summary>
        public override void Update()
        {
            // 初期化待ち
            if (!this.IsInitialize)
            {
                return;
            }

            // While IsPlaying is true, the button is not polled, so releases in that state set
            // nothing.
            if (this.IsPlaying)
            {
                return;
            }

            this.checkButton();
        }

		private void checkButton()
		{
			if (this.m_Button.State == Samurai.eBtnState.Release)
			{
				// Press latches: nothing in this class sets it back to false.
				this.m_Press = true;
			}
		}

		public void setRoom(Samurai.Network.cMultiRoom room)
		{
			if (room == null)
			{
				return;
			}

			this.m_Name.text = string.Format(Text.Get("MultiPlayRoom"), room.room_id);
			
			string t_ConditionKey = GetConditionKey(room);
			
			this.m_Condition.text = Text.Get(t_ConditionKey);

			// Integer division, so capacity must be non-zero. For example, 3 players with capacity
			// 8 gives 30 / 8 = 3 lit segments.
			int t_Count = (int)((10 * room.players) / room.capacity);

			// Clamps the value when players exceed capacity, so the loop never lights more than
			// ten segments.
			if (t_Count > GageMax)
			{
				t_Count = GageMax;
			}

			for(int i = 0; i < GageMax; ++i)
			{
				CSTransform.SetSafeActive(this.m_Gage[i], i < t_Count);
			}

            CSTransform.SetSafeActive(this.m_FriendPlay, room.friend);
		}

		private string GetConditionKey(Samurai.Network.cMultiRoom room)
		{
			// Full is the default, so any ratio above 99 percent keeps it.
			this.m_RoomCondition = eRoomCondition.Full;
			
			// For example, 3 players with capacity 8 gives 300 / 8 = 37. That is above 33 and at
			// most 66, so the condition is Active and the key is "MultiPlayRoomCondition_1".
			uint t_Avg = (100 * room.players) / room.capacity;

            for (eRoomCondition i = eRoomCondition.Empty; i < eRoomCondition.Full; ++i)
			{
                int n = (int)i;
				if (t_Avg <= s_RoomConditionValue[n])
				{
					this.m_RoomCondition = i;
					break;
				}
			}
			
			return "MultiPlayRoomCondition_" + (int)this.m_RoomCondition;
			
		}

		public eRoomCondition RoomCondition
		{
			get
			{
				return this.m_RoomCondition;
			}
		}

        public bool Friend
        {
            get
            {
                // Reflects the marker's active state as setRoom set it; before any setRoom call,
                // it reports the prefab's initial state.
                return this.m_FriendPlay.activeSelf;
            }
        }
	}
}
