/*
 * Runs the title screen's main menu as a phase machine driven by one coroutine, execute, while
 * Update samples the four menu buttons and the back button each frame into tap flags. execute
 * waits for initialization, sets up the FgGID button and fades in. It then loops: the Main phase
 * reads the tap flags and moves to Commit, Migrate or Clear, or asks whether to exit. Commit runs
 * the terms dialog and, for new players, name entry and sign-up; SingIn signs in and ends the
 * loop; Migrate and Clear run dialog chains and return to Main. The scene must assign UINameInput
 * and UIDialog before execute reaches those phases, and it reads Exit afterwards to decide whether
 * to quit.
 */
using UnityEngine;
using System.Collections;
using Samurai.Sound;
using Samurai.UI;
using Samurai.App.Generic;
using Samurai.App.Common;
using Samurai.Network;
using Samurai.App.Field;

namespace Samurai.App.Title
{
	/// <summary>
	/// タイトルメインの制御像.
	/// </summary>
	public class cPrefabControllerTitleUIMain : aPrefabController 
	{
		/// <summary>
		/// フェーズ.
		/// </summary>
		enum ePhase
		{
			/// <summary>
			/// メイン.
			/// </summary>
			Main,
			
			/// <summary>
			/// コミットダイアログ.
			/// </summary>
			Commit,
			
			/// <summary>
			/// サインイン.
			/// </summary>
			SingIn,
			
			/// <summary>
			/// 引き継ぎ.
			/// </summary>
			Migrate,
			
			/// <summary>
			/// クリア.
			/// </summary>
			Clear,
			
			/// <summary>
			/// 終了.
			/// </summary>
			Exit,
		};

		/// <summary>
		/// BGM cue played in place of the title BGM when a Start tap cuts the intro effect short.
		/// </summary>
		const string BgmSkipName = "BGM_0001_NoDelay";
		
		// 引き継ぎコード長さ
		const int InheritCodeLength = 8;
		
		// プレイヤー識別子
		const string PlayerIDKey 	= "PLAYER_ID";

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		/// <param name="parentScene">親となるシーンのクラス</param>
		public cPrefabControllerTitleUIMain( aSceneController parentScene ) : base( parentScene )
		{
			// Cached network manager, used for the sign-up, sign-in and migration requests and for
			// their Result flag.
			m_Network 		= cNetworkManager.GetInstance();
		}

		/// <summary>
		/// 起動.
		/// </summary>
		/// <returns>コルーチン</returns>
		public IEnumerator execute()
		{
			// Waits until Start has called InitializeEnd, so the controls fetched in Awake exist
			// before the button and label are touched.
			while( !IsInitialize )
			{
				yield return null;
			}
			
			this.fggidSetup();
			
			this.Show();
			
			GenericUI.FadeIn( 0.0f );
			
			m_Phase = ePhase.Main;
			// Clears the exit flags so that a back press left over from earlier does not open the
			// quit dialog at once.
			m_Exit  = m_RequestExit = false;
			
			// Remembers that the intro effect was already skipped, so further Start taps while it
			// still animates do not replay the skip sounds.
			bool skipTap = false;
			
			while( m_Phase != ePhase.Exit )
			{
				switch( m_Phase )
				{
					case ePhase.Main:
						// Yields first so Update has refreshed the tap flags for this frame before
						// they are read; the else-if order gives Migrate priority over Clear,
						// FgGID, Start and exit when several flags are set.
						yield return null;
						
						if( m_InheritTap )
						{
							m_Phase = ePhase.Migrate;
						}
						else if( m_ClearTap )
						{
							m_Phase = ePhase.Clear;
						}
						else if( m_FgGIDTap )
						{
							yield return null;
							// Runs the FgGID panel to completion while the phase stays Main.
							yield return cGameManager.StartCoroutine(this.fggid.Open());
						}
						else if( m_StartTap )
						{
							// A Start tap while the intro effect is still animating only skips the
							// effect; a later tap, once the effect has finished, moves on to
							// Commit.
							if( m_EffectController.IsAnimation() )
							{
								if( !skipTap )
								{
									cSoundManager.GetInstance().PlaySE("se1015_stop",false);
									SoundManager.PlayBGM(BgmSkipName,false);
									cSoundManager.GetInstance().PlaySE("kunoichi_title_0005_R",false);
									
									m_EffectController.EffectSkip();
								}
								
								skipTap = true;
							}
							else
							{
								cSoundManager.GetInstance().PlaySE(ePermanentlySE.se013_TitleTap);
								
								// Turns the Collider object on for the rest of the flow; it is
								// turned off again only if the terms are declined.
								m_Collider.SetSafeActive(true);
								
								m_Phase = ePhase.Commit;
							}
						}
						else if( m_RequestExit )
						{
							bool ok = false;
							// The callback stores the answer, and the loop below polls
							// IsShowDialog so the answer is read only after the dialog has closed.
							GenericUI.ShowYesNoDialog(Text.Get("TitleExitTitle"), Text.Get("TitleExitMain"), ( bool yes)=>
							                          {
								ok = yes;
							}, 1);
							while( GenericUI.IsShowDialog ){
								yield return null;
							}
							if( ok )
							{
								m_Exit = true;
								m_Phase = ePhase.Exit;
								
								// This break leaves only the switch; the while condition then sees
								// Exit and ends the loop.
								break;
							}
							else
							{
								m_Exit = false;
							}
						}
						break;
					case ePhase.Commit:
						// The terms dialog is shown when isTerms is set or the player has not
						// signed up; for example, isTerms false and isSignup true goes straight to
						// SingIn.
						if( m_Network.isTerms || !m_Network.isSignup ) 
						{
							yield return cGameManager.StartCoroutine( m_UIDialog.execute( cPrefabControllerTitleUIDialog.eType.Terms ) );
						
							if( m_UIDialog.Result ) 
							{
								if( !m_Network.isSignup ) 
								{
									// A new player enters a name and signs up with it, with the
									// loading overlay covering the request.
									yield return cGameManager.StartCoroutine( m_UINameInput.execute() );
									
									GenericUI.ShowLoading(true);
									yield return cGameManager.StartCoroutine(m_Network.RequestSignUp(m_UINameInput.Name));
									GenericUI.ShowLoading(false);
									
									cLocalNotification.clearAll();
								}
								
								m_Phase = ePhase.SingIn;
							} 
							else 
							{
								// Declining the terms shows a follow-up dialog, then returns to
								// Main with the collider off so Start can be tapped again.
								yield return cGameManager.StartCoroutine( m_UIDialog.execute( cPrefabControllerTitleUIDialog.eType.Terms2 ) );
								
								m_Phase = ePhase.Main;
								m_Collider.SetSafeActive(false);
							}
						}
						else 
						{
							m_Phase = ePhase.SingIn;
						}
						break;
					case ePhase.SingIn:
						GenericUI.ShowLoading(true);
					
						yield return cGameManager.StartCoroutine( m_Network.RequestSignIn() );
						// After a successful migration, notification and option settings are
						// fetched from the server for the migrated account.
						if( m_MigrateFlag ) 
						{
							// サーバより通知・オプト取る
							cGameServer server = GameManager.ParamManager.GameServer;
							server.initialize();
							yield return cGameManager.StartCoroutine( server.getLocalNotification() );
					    	yield return cGameManager.StartCoroutine( server.getOptionParam()       );
						}
						
						GenericUI.ShowLoading(false);
						
						// Sign-in always ends the loop, and m_Exit stays false, so the scene moves
						// on instead of quitting.
						m_Phase = ePhase.Exit;
						break;
					case ePhase.Migrate:
						yield return cGameManager.StartCoroutine( m_UIDialog.execute( cPrefabControllerTitleUIDialog.eType.Inherit ) );
													
						if( m_UIDialog.Result ) 
						{
							yield return cGameManager.StartCoroutine( m_UIDialog.execute( cPrefabControllerTitleUIDialog.eType.InheritSelect ) );
													
							if( m_UIDialog.CodeInheritTap ) 
							{
								yield return cGameManager.StartCoroutine( m_UIDialog.execute( cPrefabControllerTitleUIDialog.eType.InheritInput ) );
								
								if( m_UIDialog.Result ) 
								{
									// The code length is checked locally first; a code of any
									// length other than 8 skips the request and reports failure.
									// For example, a 7-character code gives result false and the
									// failure dialog.
									bool result = ( m_UIDialog.Code.Length == InheritCodeLength );
									if( result ) 
									{
										yield return cGameManager.StartCoroutine(m_Network.RequestMigrate(m_UIDialog.Code));
										result = m_Network.Result;
									}
									yield return cGameManager.StartCoroutine(ExecMigrateResult(result));
								}
							}
							else if( m_UIDialog.FgGInheritTap ) 
							{
								yield return cGameManager.StartCoroutine( m_UIDialog.execute( cPrefabControllerTitleUIDialog.eType.FgGInheritInput ) );
								
								if( m_UIDialog.Result )
								{
									// Sends the mail address and password entered in the FgGID
									// dialog and reports the server's result.
									yield return cGameManager.StartCoroutine(m_Network.RequestFgGIDMigrate(m_UIDialog.MailAddress, m_UIDialog.Password));
									yield return cGameManager.StartCoroutine(ExecMigrateResult(m_Network.Result));
								}
							}
						}
						
						// Every Migrate path, whether it succeeds, fails or is cancelled, returns
						// to Main; a successful one leaves m_MigrateFlag set for the later SingIn
						// phase.
						m_Phase = ePhase.Main;
						break;
					case ePhase.Clear: 
						yield return cGameManager.StartCoroutine( m_UIDialog.execute( cPrefabControllerTitleUIDialog.eType.Clear ) );
						
						if( m_UIDialog.Result ) 
						{
							// Confirming the Clear dialog wipes both caches and the documents,
							// then shows the Clear2 dialog.
							cResourceManager.CleanCache();
							cResourceManager.CleanUnityCache();

							cResourceManager.CleanDocuments();
							
							yield return cGameManager.StartCoroutine( m_UIDialog.execute( cPrefabControllerTitleUIDialog.eType.Clear2 ) );
						}
						
						m_Phase = ePhase.Main;
						break;
				}
			}
			
			// Fades out and waits for the fade before hiding the menu and destroying the intro
			// effect.
			GenericUI.FadeOut( 0.0f );
			
			while( GenericUI.IsFadePlaying ) 
			{
				yield return null;
			}
			
			this.Hide();
			
			m_EffectController.Destroy();
		}
		
		/// <summary>
		/// 初期化.
		/// </summary>
		public override void Awake()
		{
			// Looks up the child objects by name through the indexer; the Collider starts inactive
			// until a Start tap enters Commit.
			var uiIndexer = Object.GetComponent<cMbUIControlIndexer>();
			
			m_FgGIDButton 		= uiIndexer.getGameObject( "FgGIDButton"  ).GetComponent<cMbUIControlButton>();
			m_FgGIDUIButton		= m_FgGIDButton.GetComponent<UIButton>(); 
 			m_StartButton 		= uiIndexer.getGameObject( "StartButton"  ).GetComponent<cMbUIControlButton>();
			m_ClearButton 		= uiIndexer.getGameObject( "ClearButton"  ).GetComponent<cMbUIControlButton>();
			m_InheritButton 	= uiIndexer.getGameObject( "InheritButton").GetComponent<cMbUIControlButton>();
			
			m_EffectController 	= uiIndexer.getGameObject( "EffectRoot"   ).GetComponent<cTitleEffectController>();
			
			m_Collider = uiIndexer.getGameObject("Collider");
			
			m_Collider.SetSafeActive(false);
			
			m_Version 			= uiIndexer.getGameObject( "Version"	  ).GetComponent<UILabel>();
			
			// Fills the version label from the TitleVersion format text and the bundle version.
			m_Version.text = string.Format(Text.Get("TitleVersion"), m_Network.BundleVersion );

			this.ShowInit();
		}
		
		/// <summary>
		/// 開始.
		/// </summary>
		public override void Start()
		{
			this.InitializeEnd();
		}
		
		/// <summary>
		/// 更新.
		/// </summary>
		public override void Update()
		{
			if( !IsInitialize ) 
			{
				return;
			}

			// Sampling is skipped until initialized and while a show or hide is playing, so the
			// tap flags keep their last values during transitions.
			if( IsPlaying ) 
			{
				return;
			}

			// Each flag is true only while its button reports Release.
			m_FgGIDTap 		= m_FgGIDButton.State 		== eBtnState.Release;
			m_StartTap 		= m_StartButton.State 		== eBtnState.Release;
			m_ClearTap 		= m_ClearButton.State 		== eBtnState.Release;
			m_InheritTap 	= m_InheritButton.State 	== eBtnState.Release;
			
			m_RequestExit = BackButton;
		}
		
		// FgG設定
		void fggidSetup() 
		{
			// Chooses the button's visibility and sprite from the FgGID status: Hide hides it,
			// while Tie and Untie show it with the linked or unlinked sprite.
			FgGIDStatus status = this.fggid.Status();
			
			switch(status) 
			{
			case FgGIDStatus.Hide:
				m_FgGIDUIButton.gameObject.SetSafeActive(false);
				break;
			case FgGIDStatus.Tie:
				m_FgGIDUIButton.gameObject.SetSafeActive(true);
				m_FgGIDUIButton.normalSprite = "btn_fgid_linked";
				break;
			case FgGIDStatus.Untie:
				m_FgGIDUIButton.gameObject.SetSafeActive(true);
				m_FgGIDUIButton.normalSprite = "btn_fgid_unlinked";
				break;
			default:
				// Any other status only logs an error and leaves the button as it was.
				Debug.LogError("invalid route fggidSetup");
				break;
			}
		}
		
		// playerID設定
		void playeridSetup() 
		{
			
		}
		
		// 引き継ぎ結果表示完了まで待機
		IEnumerator ExecMigrateResult( bool result ) 
		{
			// On success, sets m_MigrateFlag for SingIn and deletes local tutorial, new-state,
			// present-box, field, PvP-cache and one PlayerPrefs entry, so the migrated account
			// starts without the old device's data. In either case the coroutine waits for the
			// result dialog to close.
			if( result ) 
			{
				m_MigrateFlag = true;
				
				cTutorialTable.clear();
				cNewState.Delete();
				cPresentBox.Delete();
				cFieldData.DeleteLocalStrage(true);
				
				GenericUI.ShowCommonDialog(Text.Get("TitleInheritResultTitle"), Text.Get("TitleInheritSuccess"), 3,false );
					
				// PvP再戦データ削除
				cPvPResultData.DeleteCache();
			
				// IDをPlayerPrefab内から削除
				PlayerPrefs.DeleteKey("7f5f76952b93b82762372c034bb7bb6c");
			}
			else 
			{
				GenericUI.ShowCommonDialog(Text.Get("TitleInheritResultTitle"), Text.Get("TitleInheritFailure"), 3,false );
			}
			
			while( GenericUI.IsShowDialog ) 
			{
				yield return null;
			}
		}
		
		/// <summary>
		/// Set by the owning scene through UINameInput and used only in the Commit phase.
		/// </summary>
		private cPrefabControllerTitleUINameInput m_UINameInput;
		
		private cPrefabControllerTitleUIDialog m_UIDialog;
		
		private cNetworkManager m_Network;
		
		private readonly FgGID fggid = FgGID.GetInstance();
		
		/// <summary>
		/// Set only by a successful migration and read in the SingIn phase.
		/// </summary>
		private bool m_MigrateFlag;
		
		private UIButton  m_FgGIDUIButton;
		
		private cMbUIControlButton m_FgGIDButton;
		
		private cMbUIControlButton m_StartButton;
		
		private cMbUIControlButton m_ClearButton;
		
		private cMbUIControlButton m_InheritButton;
		
		/// <summary>
		/// The four tap flags below are written by Update and read by execute's Main phase.
		/// </summary>
		private bool m_FgGIDTap;
		
		private bool m_StartTap;
		
		private bool m_ClearTap;
		
		private bool m_InheritTap;
		
		private UILabel m_Version;
		
		private ePhase m_Phase;
		
		/// <summary>
		/// Mirrors the base BackButton each frame; in Main it opens the quit confirmation.
		/// </summary>
		private bool m_RequestExit;
		
		/// <summary>
		/// True only after the quit dialog is confirmed; the scene reads it through Exit.
		/// </summary>
		private bool m_Exit;
		
		private cTitleEffectController m_EffectController;
		
		/// <summary>
		/// Activated on entering Commit and deactivated only when the terms are declined.
		/// </summary>
		private GameObject m_Collider;
		
		/// <summary>
		/// プロパティゲッター：名前入力UIを設定
		/// </summary>
		/// <returns>名前入力UI</returns>
		public cPrefabControllerTitleUINameInput UINameInput 
		{
			get 
			{
				return m_UINameInput;
			}
			
			set 
			{
				m_UINameInput = value;
			}
		}

		/// <summary>
		/// プロパティゲッター：ダイアログを設定
		/// </summary>
		/// <returns>ダイアログ</returns>
		public cPrefabControllerTitleUIDialog UIDialog 
		{
			get 
			{
				return m_UIDialog;
			}
			
			set 
			{
				m_UIDialog = value;
			}
		}
		
		/// <summary>
		/// プロパティゲッター：エグジットを取得するか、設定するかを設定
		/// </summary>
		/// <returns>エグジット</returns>
		public bool Exit 
		{
			get 
			{
				return m_Exit;
			}
			
			set 
			{
				m_Exit = value;
			}
		}
	}
}
