/*
 * Shows a one-button result dialog for friend actions. SetUp picks a localised title and message
 * from the dialog mode, and for request, agree and search outcomes also from the error code, then
 * writes them into the Title and DlgMes labels. Exec is the normal entry: it fills the labels,
 * shows the dialog, yields each frame until PressOK, and then hides it. Update latches the OK
 * button release, and PressOK also accepts the back button.
 */
using System;
using System.Collections;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUIFriendListResultDlg : aPrefabController
	{
		cMbUIControlIndexer		m_Indexer = null;

		cMbUIControlButton		m_OKButton = null;
		bool					m_pressOK = false;
		/// <summary>
		/// True while the latched OK flag is set or the back button is pressed, so both close the
		/// dialog in Exec.
		/// </summary>
		public bool PressOK{ get{ return m_pressOK || BackButton; } }

		public cPrefabControllerHomeUIFriendListResultDlg( aSceneController parentScene ):base( parentScene ){}

		public IEnumerator Create()
		{
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load("UI/Home/UIFriendListResultDlg");
			while(ab.IsLoading){
				yield return null;
			}
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI );

			ab.Unload(false);
		}

		/// <summary>
		/// Both strings start empty, and any mode/error combination without a branch leaves them
		/// empty. For example, NotFound with sError OK shows a blank title and message, and an
		/// unlisted mode falls to default.
		/// </summary>
		public void SetUp( eHomeFriendListResultDlgMode mode, eSearchFriendError sError = eSearchFriendError.OK, eRequestFriendError rError = eRequestFriendError.OK )
		{
			string title = string.Empty;
			string mes = string.Empty;

			switch( mode )
			{
				case eHomeFriendListResultDlgMode.RemoveResult:
					{
						title = Text.Get("FriendListDlgTitleComplete");
						mes = Text.Get("FriendListRemoveResult");
					}
					break;
				case eHomeFriendListResultDlgMode.AgreeResult:
					{
						title = Text.Get("CommonDlgTitleComplete");
						mes = Text.Get("FriendListAgreeFriendCompleteMes");
					}
					break;
				case eHomeFriendListResultDlgMode.RejectResult:
					{
						title = Text.Get("CommonDlgTitleComplete");
						mes = Text.Get("FriendListRejectFriendCompleteMes");
					}
					break;

				case eHomeFriendListResultDlgMode.AgreeFailed:
					{
						title = Text.Get("FriendListDlgTitleAgreeError");
						// For AgreeFailed the title is always set, but only the two upper-limit
						// errors fill the message; any other error leaves it empty.
						if(rError == eRequestFriendError.OpponentUpperLimit)
						{
							mes = Text.Get("FriendListSearchErrorOpponentUpperLimit110");
						}
						else if(rError == eRequestFriendError.OwnUpperLimit)
						{
							// The own-limit message is formatted with the current friend count and
							// slot count, e.g. 50 and 50 when the list is full.
							int friendCount = GameManager.ParamManager.Player.FriendList.Count;
							int friendSlotCount = GameManager.ParamManager.Player.FriendSlotCount;
							mes = string.Format( Text.Get("FriendListSearchErrorOwnUpperLimit"), friendCount, friendSlotCount );
						}
					}
					break;
				case eHomeFriendListResultDlgMode.RequestResult:
					// RequestResult chooses a complete or error title from rError; an error other
					// than these three leaves both title and message empty.
					if(rError == eRequestFriendError.OK)
					{
						title = Text.Get("FriendListDlgTitleComplete");
						mes = Text.Get("FriendListCompleteRequest");
					}
					else if(rError == eRequestFriendError.OpponentUpperLimit)
					{
						title = Text.Get("FriendListDlgTitleRequestError");
						mes = Text.Get("FriendListSearchErrorOpponentUpperLimit110");
					}
					else if(rError == eRequestFriendError.OwnUpperLimit)
					{
						title = Text.Get("FriendListDlgTitleRequestError");
						int friendCount = GameManager.ParamManager.Player.FriendList.Count;
						int friendSlotCount = GameManager.ParamManager.Player.FriendSlotCount;
						mes = string.Format( Text.Get("FriendListSearchErrorOwnUpperLimit"), friendCount, friendSlotCount );
					}
					break;
				// NotFound dispatches on the search error rather than the request error.
				case eHomeFriendListResultDlgMode.NotFound:
					if( sError == eSearchFriendError.MyID )
					{
						title = Text.Get("FriendListDlgTitleSearchError_MyID");
						mes = Text.Get("FriendListSearchErrorMyID_1_0_1");
					}
					else if( sError == eSearchFriendError.AlreadyFriend )
					{
						title = Text.Get("FriendListDlgTitleSearchError_AlreadyFriend");
						mes = Text.Get("FriendListSearchErrorAlreadyFriend");
					}
					else if( sError == eSearchFriendError.AlreadyRequest )
					{
						title = Text.Get("FriendListDlgTitleSearchError_AlreadyRequest");
						mes = Text.Get("FriendListSearchErrorAlreadyRequest");
					}
					else if( sError == eSearchFriendError.NotFound )
					{
						title = Text.Get("FriendListDlgTitleSearchError_NotFound");
						mes = Text.Get("FriendListSearchErrorNotFound");
					}
					break;
				default :	
					break;
			}

            cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "Title", (UILabel lbl) =>
            {
                lbl.text = title;
            }
            );

            cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "DlgMes", (UILabel lbl) =>
            {
                lbl.text = mes;
            }
            );
		}

		/// <summary>
		/// Must run as a coroutine. The first PressOK check happens only after one yield, so the
		/// dialog stays open for at least one frame.
		/// </summary>
		public IEnumerator Exec( eHomeFriendListResultDlgMode mode, eSearchFriendError sError = eSearchFriendError.OK, eRequestFriendError rError = eRequestFriendError.OK )
		{
			SetUp(mode, sError, rError);

			Show( 0.0f );
			while (true)
			{
				yield return null;
				if(PressOK)	break;
			}
			Hide( 0.0f );
		}

		//======================================
		public override void Awake()
		{
			m_Indexer = Object.GetComponent<cMbUIControlIndexer>();

			m_OKButton = m_Indexer.getUIController<cMbUIControlButton>("OKButton");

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
			if( !IsInitialize )	return;
			if( IsPlaying)	return;

			// Same latch as in the other dialogs: set on Release, cleared on None.
			if(m_OKButton.State == eBtnState.Release)	m_pressOK = true;
			if(m_OKButton.State == eBtnState.None)		m_pressOK = false;
		}
	}
}
