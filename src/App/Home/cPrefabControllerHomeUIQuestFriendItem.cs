/*
 * A scrollable list row showing one friend or guest who can be picked for a quest. setFriend fills
 * the name, level, last-login and appeal labels and picks the friend or official icon.
 * setSamuraiThumb places a samurai thumbnail in the row, or switches the row to its no-guest
 * button. Update turns a release on either button into Press, and change switches the appeal text
 * between the friend's comment and its leader skill. The labels are found in Awake, so setFriend
 * and change only work after the prefab has woken.
 */
using UnityEngine;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUIQuestFriendItem : aPrefabController
	{
		private Common.cFriend m_Friend;
		private Samurai.UI.cMbUIControlButton m_Button;
		private Samurai.UI.cMbUIControlButton m_NoButton;
		/// <summary>
		/// Recomputed by Update on every frame once shown, so it is true only on the frame where
		/// either button reports Release.
		/// </summary>
		private bool m_Press;
		/// <summary>
		/// Picks the appeal text in setAppeal: true shows the friend's comment, false (the default)
		/// shows the leader skill.
		/// </summary>
		private bool m_ShowComent;

		// ラベル
		private UILabel m_NameLabel;
		private UILabel m_LevelLabel;
		private UILabel m_LoginLabel;
		private UILabel m_AppealLabel;
		private GameObject m_SamuraiObject;
		private GameObject m_FriendObject;
		private Common.cPrefabControllerCommonSamuraiThumb m_Thumb;

		private GameObject m_ButtonObj;
		private GameObject m_NoButtonObj;

		public cPrefabControllerHomeUIQuestFriendItem( aSceneController parentScene ) : base( parentScene ) {}

		public bool Press{ get{ return m_Press; } }
		public bool SamuraiPress
		{
			get
			{
				// True while the thumbnail is pressed or held; false whenever setSamuraiThumb last
				// received null.
				return m_Thumb != null ? m_Thumb.Press || m_Thumb.Hold : false;
			}
		}

		public Common.cFriend Friend
		{
			get
			{
				return m_Friend;
			}

			set
			{
				m_Friend = value;
			}
		}
		public Common.cSamurai Samurai
		{
			get
			{
				return m_Friend == null ? null : m_Friend.Samurai;
			}
		}

		/**
		 * @brief 文字表示の切り替え
		 */
		public void change( bool isCommentMode )
		{
			// setAppeal dereferences m_Friend, so this call does nothing until setFriend has
			// stored a friend.
			if(m_Friend == null){
				return;
			}

			m_ShowComent = isCommentMode;

			setAppeal();
		}


		/**
		 * ガイド侍設定
		 */
		public void setFriend( Common.cFriend friend )
		{
			// A null friend leaves every label showing whatever it showed before.
			if(friend == null){
				return;
			}

			m_Friend       = friend;
			m_NameLabel.text   = friend.Name;
			m_LevelLabel.text  = friend.Level.ToString();

			// ログインしたのはいつ
			Network.cGameServer gameServer = GameManager.ParamManager.GameServer;
			// The span is bucketed coarsest first: 45 days shows the 30-day text with 30, 3 days 5
			// hours shows 3 days, 4 hours 20 minutes shows 4 hours, and 12 minutes shows 12. A
			// negative span has negative components, matches no branch and leaves the label
			// unchanged.
			System.TimeSpan loginTime = gameServer.Time.diff( friend.LoginTime );
			if ( loginTime.Days >= 30 ) {
				m_LoginLabel.text  = string.Format( Text.Get( "QuestLoginTime3" ),30 );
			} else if ( loginTime.Days > 0 ) {
				m_LoginLabel.text  = string.Format( Text.Get( "QuestLoginTime2" ), loginTime.Days );
			} else if ( loginTime.Hours > 0 ) {
				m_LoginLabel.text  = string.Format( Text.Get( "QuestLoginTime1" ), loginTime.Hours );
			} else if ( loginTime.Minutes >= 0 ) {
				m_LoginLabel.text  = string.Format( Text.Get( "QuestLoginTime0" ), loginTime.Minutes );
			}

			setAppeal();

			// ガイド以外の時のみボタンにフレンドがつきます
			CSTransform.SetSafeActive(m_FriendObject, friend.FriendType != Common.eFriendType.Guest);

			if(friend.FriendType == Common.eFriendType.Friend)
			{
				m_FriendObject.GetComponent<UISprite>().spriteName = "ic_friend";
			}
			else if(friend.FriendType == Common.eFriendType.Official)
			{
				m_FriendObject.GetComponent<UISprite>().spriteName = "ic_official";
			}
		}

		// アピールに文字を表示
		void setAppeal()
		{
			if(m_ShowComent){
				// With encoding off, the user's comment is shown literally, so bracketed colour
				// codes typed by the player are not interpreted.
				m_AppealLabel.supportEncoding = false;
				m_AppealLabel.text = m_Friend.Comment;
			}else{
				// Encoding is turned on for the leader-skill text so any colour codes in the
				// format string or skill data are rendered.
				m_AppealLabel.supportEncoding = true;
				// Requires the friend to carry a samurai; there is no null check before
				// getLeaderSkill.
				Common.eLeaderSkill skill = m_Friend.Samurai.getLeaderSkill();
				if( skill != Common.eLeaderSkill.None )
				{
					Common.cLeaderSkillData skillData = GameManager.ParamManager.getLeaderSkillData(skill);
					string name = skillData.Name;
					string description = skillData.Flavor;
					m_AppealLabel.text = string.Format( Text.Get( "QuestGuestSelectLeaderSkillFormat" ), name, description );
				}
				else
				{
					m_AppealLabel.text = Text.Get( "QuestGuestSelectLeaderSkillNone" );
				}
			}
		}

		public void setSamuraiThumb( Common.cPrefabControllerCommonSamuraiThumb obj)
		{
			// ガイド侍が表示するか
			if(obj == null){
				// With no thumbnail, the NoGuest object replaces the Guest object, and clearing
				// m_Thumb makes SamuraiPress false.
				CSTransform.SetSafeActive(m_ButtonObj.gameObject, false);
				CSTransform.SetSafeActive(m_NoButtonObj.gameObject, true);
				m_Thumb = null;
				return;
			}

			// The thumbnail is moved under the Samurai slot and its local position and scale are
			// reset, so it sits at the slot's origin at 1:1 size.
			obj.Object.transform.parent = m_SamuraiObject.transform;
			obj.Object.transform.localPosition = Vector3.zero;
			obj.Object.transform.localScale=Vector3.one;
			m_Thumb = obj;

			CSTransform.SetSafeActive(m_ButtonObj.gameObject, true);
			CSTransform.SetSafeActive(m_NoButtonObj.gameObject, false);

		}


		public void setDummy()
		{
			// Hides both button objects, leaving an empty row with no pressable button.
			CSTransform.SetSafeActive(m_ButtonObj.gameObject, false);
			CSTransform.SetSafeActive(m_NoButtonObj.gameObject, false);
		}

		public override void Awake()
		{
			// Child objects are looked up by their names in the prefab's indexer; renaming them in
			// the prefab breaks these lookups.
			Samurai.UI.cMbUIControlIndexer base_control = Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
			m_Button = base_control.getGameObject("Guest").GetComponent<Samurai.UI.cMbUIControlButton>();
			m_NoButton = base_control.getGameObject("NoGuest").GetComponent<Samurai.UI.cMbUIControlButton>();

			m_ButtonObj = base_control.getGameObject("GuestObj");
			m_NoButtonObj = base_control.getGameObject("NoGuestObj");

			m_SamuraiObject = base_control.getGameObject("Samurai");
			m_FriendObject = base_control.getGameObject("Friend");

			m_NameLabel = base_control.getGameObject("UserName").GetComponent<UILabel>();
			m_LevelLabel = base_control.getGameObject("Lv/Num").GetComponent<UILabel>();
			m_LoginLabel = base_control.getGameObject("Login/Num").GetComponent<UILabel>();
			m_AppealLabel = base_control.getGameObject("Appeal/Text").GetComponent<UILabel>();

			ShowInit();
		}
		public override void Start()
		{
			InitializeEnd();
		}
		public override void Update()
		{
			// While a show or hide animation plays, Press keeps the value from the last frame that
			// was processed.
			if(!IsInitialize){ return; }
			if(IsPlaying){ return; }

			m_Press = m_Button.State == eBtnState.Release || m_NoButton.State == eBtnState.Release;
		}

		/**
		 * @brief grid ナドに追加するときに
		 */
		public void addTo( UIScrollView view, UIGrid grid )
		{
			// After the row is parented to the grid, both buttons forward drags to the scroll
			// view, so dragging on a row scrolls the list instead of only pressing it.
			grid.AddChild(Object.transform);

			m_Button.gameObject.GetComponent<UIDragScrollView>().scrollView  = view;
			m_NoButton.gameObject.GetComponent<UIDragScrollView>().scrollView  = view;
		}
	}
}
