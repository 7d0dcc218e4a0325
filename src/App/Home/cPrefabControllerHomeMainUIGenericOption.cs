/*
 * Drives the home screen's option menu: it loads the menu prefab, binds its numbered buttons, and
 * runs a coroutine that turns each press into either a next-scene name or a dialog or sub-screen
 * shown in place. Update polls the buttons every frame and latches the first released one into
 * m_isPressed and m_PressedButton. execute reads that latch, dispatches on it, and clears it
 * through resetButton at the end of each loop pass. Create has to run before execute, and execute
 * itself waits for IsInitialize. When execute finishes with NextScene empty, the panel has hidden
 * itself; otherwise the caller reads NextScene and the panel stays visible.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Samurai.UI;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeMainUIGenericOption : aPrefabController
	{
		#region Class, Enum

		/// <summary>
		/// Each value is also an index into m_Buttons, and Max is both the count and the "nothing
		/// pressed" value. Awake binds value i to the control named "Button" plus (i + 1) in two
		/// digits, so Profile (0) becomes "Button01" and FetchDLC (19) becomes "Button20".
		/// </summary>
		public enum Button
		{
			Profile	= 0,
			Help,
			Friend,
			Catalog,
			Settings,
			Migration,
			PurchaseLogDlg,
			TermsOfUseDlg,
			PrivacyPolicyDlg,
			SCTLegalNoticeDlg,
			SOFLegalNoticeDlg,
			Copyright,
			Credits,
			Lisence,
			Achieves,
			LeaderBoard,
			Lobi,
			OfficialSite,
			FgGID,
			FetchDLC,
			Max
		};
		#endregion //Class, Enum
		
		#region Public, Member
		/// <summary>
		/// True on the frame the close button or the background filter reaches Release, or when
		/// BackButton is set.
		/// </summary>
		public bool 	PressClose { get { return m_CloseBtn.State == eBtnState.Release || m_BackFilterBtn.State == eBtnState.Release || BackButton; } }
		public bool	    isPressed { get { return m_isPressed; } }
		public Button 	PressedButton { get { return m_PressedButton; } }
		public string	NextScene { get { return m_NextScene; } }
		#endregion //Public, Member

		#region Private, Member
		private cMbUIControlIndexer m_Indexer; 				//!< コントロールインデクサ
		private cMbUIControlButton	m_CloseBtn;			
		private cMbUIControlButton	m_BackFilterBtn;  
		private bool                m_isPressed = false;
		/// <summary>
		/// Max means no press has been recorded since construction.
		/// </summary>
		private Button				m_PressedButton = Button.Max;
		/// <summary>
		/// Has one slot per Button value, so its length is always (int)Button.Max; Update skips any
		/// slot left null.
		/// </summary>
		private cMbUIControlButton[] m_Buttons = new cMbUIControlButton[(int)Button.Max]; 
		private UISprite m_FriendBadge;
		private UILabel m_FriendCount;
		private FgGID fggid = FgGID.GetInstance();
		#endregion //Private, Member

		#region Protected, Member

		private string	m_NextScene	= string.Empty;

		public cPrefabControllerHomeMainUIGenericOption( aSceneController parentScene ) : base( parentScene ){}
		#endregion //Protected, Member

		public IEnumerator Create()
		{
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load( "UI/HomeMain/UIGenericOption" );
			// Polls the bundle once per frame until loading finishes, then instantiates the prefab
			// and unloads the bundle.
			while( ab.IsLoading ){ yield return null; }
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.Generic );
			ab.Unload();
		}

		public bool PressDebug()
		{
			return false;
		}

		public void UpdateFriendCount()
		{
			// Zero requests hides the badge. 1 to 9 use st_badge02 and 10 or more use st_badge03,
			// so 12 requests show st_badge03 with the label "12".
			int requestCount = GameManager.ParamManager.Player.FriendList.RequestedCount;

			if(requestCount == 0){ CSTransform.SetSafeActive(m_FriendBadge.gameObject, false); }
			else
			{
				CSTransform.SetSafeActive(m_FriendBadge.gameObject, true);
				if(requestCount < 10)
				{
					m_FriendBadge.spriteName = "st_badge02";
				}
				else
				{
					m_FriendBadge.spriteName = "st_badge03";
				}
				// Resizes the sprite to the native size of the sprite that was just assigned,
				// because the two badge sprites can differ in width.
				m_FriendBadge.MakePixelPerfect();
				m_FriendCount.text = requestCount.ToString();
			}
		}

		public IEnumerator execute()
		{
			while( !IsInitialize ){ yield return null; }

			Show();
			SoundManager.PlaySE( "se009" );

			// Input is ignored until the show animation finishes playing.
			while( IsPlaying ){ yield return null; }

			// Clears any scene name left over from an earlier run of this coroutine.
			m_NextScene			= string.Empty;

			while( true ){
				// ボタンを押した
				if( isPressed ){
					// Cases that pick a scene leave isBreak true and end the loop. Cases that show
					// a dialog or sub-screen set it false, so the menu keeps taking input when
					// they return.
					bool isBreak = true;
					switch( PressedButton ){
						case Button.Profile:			m_NextScene = "HomePlayerProfile";	break;
						case Button.Help:				m_NextScene = "CommonHelp";			break;
						case Button.Friend:				m_NextScene = "HomeFriendList";		break;
						case Button.Catalog:			m_NextScene = "HomeCatalog";		break;
						// executeSettings is yielded directly as an iterator here, while the other
						// dialogs are started through cGameManager.StartCoroutine.
						case Button.Settings:			yield return executeSettings();		isBreak = false;	break;
						case Button.Migration:			m_NextScene = "HomeMigrate";		break;
						case Button.PurchaseLogDlg:		yield return cGameManager.StartCoroutine( executeGem() );						isBreak = false; break;
						case Button.TermsOfUseDlg:		yield return cGameManager.StartCoroutine(Samurai.App.Title.cPrefabControllerTitleUIDialog.TermsOfUse(ParentScene));				isBreak = false; break;
						case Button.PrivacyPolicyDlg:	yield return cGameManager.StartCoroutine( executePrivacyPolicy() );				isBreak = false; break;

						case Button.SCTLegalNoticeDlg:
						    yield return cGameManager.StartCoroutine( executeLegalSCT() );
						    isBreak = false;
						    break;
						case Button.SOFLegalNoticeDlg:
						    yield return cGameManager.StartCoroutine( executeLegalSOF() );
						    isBreak = false;
						    break;

						case Button.Copyright:			yield return cGameManager.StartCoroutine( executeCopyRight() );					isBreak = false; break;
						case Button.Credits:			yield return cGameManager.StartCoroutine( ShowCredit() );						isBreak = false; break;
						case Button.Lisence:			yield return cGameManager.StartCoroutine( executeLisence() );					isBreak = false; break;
						// GetInstance may return no object, and the Unity bool test skips the call
						// in that case.
						case Button.Achieves:			{ cMbGameCenter gameCenter = cMbGameCenter.GetInstance(); if (gameCenter) gameCenter.ShowAchivementsUI(); } isBreak = false; break;
						case Button.LeaderBoard:		{ cMbGameCenter gameCenter = cMbGameCenter.GetInstance(); if (gameCenter) gameCenter.ShowLeaderboardUI(); } isBreak = false; break;
						// Waits one frame before handing off to the external page or community
						// view.
						case Button.Lobi: yield return null; cLobiCommunityBridge.officialCommunityHandler(); isBreak = false; break;
						case Button.OfficialSite: yield return null; Application.OpenURL(Text.Get("WWW_Official")); isBreak = false; break;
					  case Button.FgGID: yield return null; yield return cGameManager.StartCoroutine(fggid.Open()); isBreak = false; break;
					  case Button.FetchDLC: {
							bool fetchDLCOK = false;
							// The callback stores the dialog result, and the loop below waits
							// until the dialog closes. OK moves to TitleDataDownloadMain and
							// leaves the menu; Cancel stays in the menu.
							Generic.dYesNoDialogSubmitProcess callback = (bool ret) => { fetchDLCOK = ret; };
							GenericUI.ShowOkCancelDialog(Text.Get("OptionTopFetchDLC1"), Text.Get("OptionTopFetchDLC2"), callback, 1);
							while(GenericUI.IsShowDialog){ yield return null; }
							if(fetchDLCOK)
							{ m_NextScene = "TitleDataDownloadMain"; }
							else
							{ isBreak = false; }
						} break;

						// Also covers Max, so a stray value keeps the menu open.
						default: isBreak = false; break;
					}
					if( isBreak )
					{
						break;
					}
				}else if( PressClose ){
					m_NextScene	= string.Empty;
					break;
				}
				// Clears the latch on every pass, so each press is handled once. The next press is
				// latched only when Update sees a new Release state.
				resetButton();
				yield return null;
			}

			// 遷移なしなら
			if( m_NextScene == string.Empty ){
				Hide();
				SoundManager.PlaySE( "se003" );
				while( IsPlaying ){ yield return null; }
			}
		}

		/// <summary>
		/// Builds a gem shop controller just for its legal-notice view and keeps the loading
		/// overlay up while that controller is created.
		/// </summary>
		private IEnumerator executeLegalSCT()
		{
		    Common.cPrefabControllerCommonUIGemShop GemShop = new Common.cPrefabControllerCommonUIGemShop(ParentScene);
			GenericUI.ShowLoading(true);
			SoundManager.PlaySE("se009");
			yield return cGameManager.StartCoroutine(GemShop.create());
			GenericUI.ShowLoading(false);
			yield return cGameManager.StartCoroutine(GemShop.RunLegalSCT());
		}

        private IEnumerator executeLegalSOF()
        {
            Common.cPrefabControllerCommonUIGemShop GemShop = new Common.cPrefabControllerCommonUIGemShop(ParentScene);
			GenericUI.ShowLoading(true);
			SoundManager.PlaySE("se009");
			yield return cGameManager.StartCoroutine(GemShop.create());
			GenericUI.ShowLoading(false);
			yield return cGameManager.StartCoroutine(GemShop.RunLegalSOF());
		}

		/// <summary>
		/// The text is fetched from the web address stored under a localisation key. If the fetch
		/// fails, the dialog opens with empty text, and the request is released either way.
		/// </summary>
		private IEnumerator executeCopyRight()
		{
			string text = string.Empty;
			var webtxt = ResourceManager.LoadWebText( Text.Get("WebText3") );
			while( webtxt.IsLoading ){ yield return null; }
			if( webtxt.Success ){ text = webtxt.text; }
			webtxt.Release();
			SoundManager.PlaySE( "se009" );
			GenericUI.ShowTextDialog( Text.Get("OptionCopyRightTitle") , text);
			while( GenericUI.IsShowDialog ){ yield return null; }
		}

		/// <summary>
		/// Follows the same load, release and show sequence as executeCopyRight, but reads the
		/// privacy policy text.
		/// </summary>
		private IEnumerator executePrivacyPolicy()
		{
			string text = string.Empty;
			var webtxt = ResourceManager.LoadWebText( Text.Get("WebText4") );
			while( webtxt.IsLoading ){ yield return null; }
			if( webtxt.Success ){ text = webtxt.text; }
			webtxt.Release();
			SoundManager.PlaySE( "se009" );
			GenericUI.ShowTextDialog( Text.Get("OptionPrivacyTitle") , text);
			while( GenericUI.IsShowDialog ){ yield return null; }
		}

		/// <summary>
		/// Paid gems fill the first format argument and free gems the second, followed by a second
		/// line of fixed text.
		/// </summary>
		private IEnumerator executeGem()
		{
			int freeGem = GameManager.ParamManager.Player.FreeGem;
			int paidGem = GameManager.ParamManager.Player.PaidGem;
			string text = string.Format(Text.Get("OptionGemText1"), paidGem, freeGem);
			text = text + "\n" + Text.Get("OptionGemText2");
			GenericUI.ShowCloseDialog( Text.Get("OptionGemTitle") , text );
			while( GenericUI.IsShowDialog ){ yield return null; }
		}

		/// <summary>
		/// Runs the settings screen to completion and destroys it before control returns to the
		/// menu loop.
		/// </summary>
		private IEnumerator executeSettings()
		{
			cPrefabControllerHomeUISettings ui = new cPrefabControllerHomeUISettings( ParentScene );
			yield return ui.Create();
			yield return ui.Execute();
			ui.Destroy();
		}

		/// <summary>
		/// Follows the same web-text sequence as executeCopyRight, but reads the credits text.
		/// </summary>
		private IEnumerator ShowCredit()
		{
			string text = string.Empty;
			var webtxt = ResourceManager.LoadWebText( Text.Get("WebText5") );
			while( webtxt.IsLoading ){ yield return null; }
			if( webtxt.Success ){ text = webtxt.text; }
			webtxt.Release();
			SoundManager.PlaySE( "se009" );
			GenericUI.ShowTextDialog( Text.Get("OptionCreditTitle") , text );
			while( GenericUI.IsShowDialog ){ yield return null; }
		}

		/// <summary>
		/// The license text comes from localisation, so this dialog needs no network request.
		/// </summary>
		private IEnumerator executeLisence()
		{
			string text = Text.Get("Lisence_Android");
			GenericUI.ShowTextDialog( Text.Get("OptionLisence") , text );
			while( GenericUI.IsShowDialog ){ yield return null; }
		}

		public override void Awake()
		{
			m_Indexer = Object.GetComponent< cMbUIControlIndexer >();

			// Binds every enum slot in order, following the naming rule described on the Button
			// enum.
			for( int i = 0; i < (int)Button.Max; ++i ){
				m_Buttons[ i ] = m_Indexer.getComponent< cMbUIControlButton >(
												string.Format( "Button{0:D2}", ( (int)Button.Profile + i + 1 ) ) );
			}

			m_CloseBtn		= m_Indexer.getComponent< cMbUIControlButton >( "CloseButton" );
			m_BackFilterBtn = m_Indexer.getComponent< cMbUIControlButton >( "BackFilterButton" );

			m_FriendBadge = m_Indexer.getComponent<UISprite >("FriendBadge");
			m_FriendCount = m_Indexer.getComponent<UILabel>("FriendCount");

			// Shows or hides the parent object so the whole FgGID entry follows its status, and
			// hides it when the status is Hide.
			CSTransform.SetSafeActive(m_Buttons[(int)Button.FgGID].transform.parent.gameObject, fggid.Status() != FgGIDStatus.Hide);

			// The Migration entry is always forced visible.
			CSTransform.SetSafeActive(m_Buttons[(int)Button.Migration].transform.parent.gameObject, true);

			GameObject debugObject = m_Indexer.getGameObject( "DebugObject" );
			// Removes the debug object from the prefab whenever the prefab contains one.
			if( debugObject != null ){ UnityEngine.Object.Destroy( debugObject ); }

			ShowInit();
			UpdateFriendCount();
		}

		/// <summary>
		/// Refreshes the friend badge and clears any latched press, for example when the menu is
		/// shown again.
		/// </summary>
		public void reload()
		{
			UpdateFriendCount();
			resetButton();
		}

		public override void Start()
		{
			InitializeEnd();
		}

		public override void Update()
		{
			// No presses are recorded during initialization or while a show or hide animation
			// plays.
			if( !IsInitialize ){ return; }
			if( IsPlaying ){ return; }

			// The scan goes in enum order and stops at the first match, so if Profile and Help
			// release on the same frame, Profile is recorded. The latch stays set until
			// resetButton clears it.
			for( int i = 0; i < (int)Button.Max; ++i ){
				if( ( m_Buttons[ i ] != null ) &&
				    ( m_Buttons[ i ].State == eBtnState.Release ) ){
					m_isPressed = true;
					m_PressedButton = (Button)i;
					break;
				}
			}
		}

		public void resetButton()
		{
			m_isPressed = false;
		}
	}
}
