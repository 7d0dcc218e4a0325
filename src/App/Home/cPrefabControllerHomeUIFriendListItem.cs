/*
 * Builds and runs one row of the home friend list. It loads the row prefab, shows the "Friend" or
 * "Request" button group according to the list mode, sizes the frame, and fills the name, level,
 * last-play and comment labels from a cFriend. Create loads a single row, while CreateArray loads
 * the asset once and instantiates it into every slot of a caller-supplied array. SetUp and
 * SetChild use the indexer that Awake resolves. Update latches the Remove, Agree and Reject button
 * releases into properties that the owner polls.
 */
using System;
using System.Collections;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;
using Samurai.Network;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUIFriendListItem : aPrefabController
	{
		/// <summary>
		/// Every named lookup goes through this indexer, so SetUp, SetFriendInfo and SetChild can
		/// only run after Awake has assigned it.
		/// </summary>
		cMbUIControlIndexer		m_Indexer = null;

		cMbUIControlButton		m_RemoveButton = null;
		/// <summary>
		/// Latched flag: Update sets it when the button reports Release and clears it only when the
		/// state returns to None, so it stays true across the frames in between.
		/// </summary>
		bool					m_pressRemove = false;
		public bool PressRemove { get { return m_pressRemove; } }

		cMbUIControlButton		m_AgreeButton = null;
		bool					m_pressAgree = false;
		public bool PressAgree { get { return m_pressAgree; } }

		cMbUIControlButton		m_RejectButton = null;
		bool					m_pressReject = false;
		public bool PressReject { get { return m_pressReject; } }


		cFriend		m_Friend = null;
		eFriendListMode			m_Mode;

		/// <summary>
		/// Frame width in list modes is 790 and in any other mode is 634. Bg is SHADOW_WIDTH
		/// narrower, e.g. 790 - 3 = 787.
		/// </summary>
		private const int LISTMODE_WIDTH = 790;
		private const int DLGMODE_WIDTH = 634;
		private const int SHADOW_WIDTH = 3;
		/// <summary>
		/// Cap in days for the last-play text; the same capped message is used when the friend has
		/// no login time at all.
		/// </summary>
		private const int FRIEND_EXPIRE = 30;

		public cPrefabControllerHomeUIFriendListItem( aSceneController parentScene ):base( parentScene ){}

		public IEnumerator Create()
		{
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load("UI/Home/UIFriendListItem");
			while(ab.IsLoading){
				yield return null;
			}
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI );

			ab.Unload(false);
		}

		/// <summary>
		/// Returns without touching the array when it is null or empty; otherwise every slot is
		/// replaced with a new controller built from one shared template instance.
		/// </summary>
		static public IEnumerator CreateArray( aSceneController parentScene, cPrefabControllerHomeUIFriendListItem[] array )
		{
			if(array == null)	yield break;
			if(array.Length == 0)	yield break;
			cResourceManager rm = parentScene.ResourceManager;

			cAssetBundle ab = rm.Load("UI/Home/UIFriendListItem");
			while(ab.IsLoading){
				yield return null;
			}

			GameObject gb = GameObject.Instantiate( ab.Object ) as GameObject;
			// The temporary template is kept inactive while each slot is instantiated from it and
			// is destroyed after the loop.
			CSTransform.SetSafeActive( gb, false );

			for( int i=0; i<array.Length; ++i )
			{
				array[i] = new cPrefabControllerHomeUIFriendListItem( parentScene );
				rm.InstantiatePrefabUI( gb, array[i], eLayer.UI );
			}

			ab.Unload(false);

			GameObject.Destroy( gb );
		}

		public void SetUp( eFriendListMode mode, cFriend friend )
		{
			m_Mode = mode;
			m_Friend = friend;

			int width = LISTMODE_WIDTH;

			// FriendList shows only the Friend group, Requested shows only the Request group, and
			// any other mode hides both and switches to the narrower DLGMODE_WIDTH.
			switch( m_Mode )
			{
				case eFriendListMode.FriendList:
					CSTransform.SetSafeActive( m_Indexer.getGameObject( "Friend" ), true );
					CSTransform.SetSafeActive( m_Indexer.getGameObject( "Request" ), false );
					break;
				case eFriendListMode.Requested:
					CSTransform.SetSafeActive( m_Indexer.getGameObject( "Friend" ), false );
					CSTransform.SetSafeActive( m_Indexer.getGameObject( "Request" ), true );
					break;
				default:
					CSTransform.SetSafeActive( m_Indexer.getGameObject( "Friend" ), false );
					CSTransform.SetSafeActive( m_Indexer.getGameObject( "Request" ), false );
					width = DLGMODE_WIDTH;
					break;
			}

            cUtility.searchIndexAndSetupComponent<UISprite>(m_Indexer, "Frame", (UISprite spr) =>
            {
                spr.width = width;
            }
            );


            cUtility.searchIndexAndSetupComponent<UISprite>(m_Indexer, "Bg", (UISprite spr) =>
            {
                spr.width = width - SHADOW_WIDTH;
            }
            );

            // SetFriendInfo reads m_Friend, so the friend must be assigned above before this call.
            SetFriendInfo();
		}

        public void SetFriendInfo()
        {
            cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "Name", (UILabel lbl) =>
            {
                lbl.text = m_Friend.Name;
            }
            );

            cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "Lv", (UILabel lbl) =>
            {
                lbl.text = m_Friend.Level.ToString();
            }
            );

			cGameServer gsv = GameManager.ParamManager.GameServer;
			string LastPlayTime = string.Empty;
			// Last-play text: a null LoginTime or a span of 30 days or more gives LastPlay4 with
			// 30. Otherwise 2 days 5 hours gives LastPlay3 with 2, 0 days 3 hours gives LastPlay2
			// with 3, and 0 days 0 hours 12 minutes gives LastPlay1 with 12. A span whose minutes
			// are negative matches no branch and leaves the label empty.
			if( m_Friend.LoginTime == null ){
				LastPlayTime = string.Format(Text.Get("FriendListLastPlay4"), FRIEND_EXPIRE);
			}else{
				TimeSpan ts = gsv.Time.diff( m_Friend.LoginTime );
				if(ts.Days >= FRIEND_EXPIRE)			LastPlayTime = string.Format(Text.Get("FriendListLastPlay4"), FRIEND_EXPIRE);
				else if(ts.Days > 0)	LastPlayTime = string.Format(Text.Get("FriendListLastPlay3"), ts.Days);
				else if(ts.Hours > 0)	LastPlayTime = string.Format(Text.Get("FriendListLastPlay2"), ts.Hours);
				else if(ts.Minutes >= 0)	LastPlayTime = string.Format(Text.Get("FriendListLastPlay1"), ts.Minutes);
			}

            cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "LastPlay", (UILabel lbl) =>
            {
                lbl.text = LastPlayTime;
            }
            );

            cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "Appeal", (UILabel lbl) =>
            {
                lbl.text = m_Friend.Comment;
            }
            );
        }

		/// <summary>
		/// Registers the thumbnail as a child controller, re-roots its object under the "Thumb"
		/// node and centres it there.
		/// </summary>
		public void SetChild(cPrefabControllerCommonSamuraiThumb thumb)
		{
			// parent child
			AddChildPrefabController(thumb);
			GameObject p = m_Indexer.getGameObject("Thumb");
			thumb.setRootObject(p, false, true);
			thumb.Object.transform.localPosition = Vector3.zero;
		}

		//======================================
		public override void Awake()
		{
			m_Indexer = Object.GetComponent<cMbUIControlIndexer>();

			m_RemoveButton = m_Indexer.getUIController<cMbUIControlButton>("RemoveButton");

			m_AgreeButton = m_Indexer.getUIController<cMbUIControlButton>("AgreeButton");

			m_RejectButton = m_Indexer.getUIController<cMbUIControlButton>("RejectButton");

			ShowInit();
		}
		//======================================
		public override void Start()
		{
			InitializeEnd();
		}
		//======================================
		public override void Update()
		{
			// While the controller is not initialised or IsPlaying is set, the press flags keep
			// their last values.
			if( !IsInitialize )	return;
			if( IsPlaying)	return;

			if(m_RemoveButton.State == eBtnState.Release)	m_pressRemove = true;
			if(m_RemoveButton.State == eBtnState.None)		m_pressRemove = false;

			if(m_AgreeButton.State == eBtnState.Release)	m_pressAgree = true;
			if(m_AgreeButton.State == eBtnState.None)		m_pressAgree = false;

			if(m_RejectButton.State == eBtnState.Release)	m_pressReject = true;
			if(m_RejectButton.State == eBtnState.None)		m_pressReject = false;

		}
	}
}
