/*
 * Runs the party formation scene. Load clears tower status when the tower is open and recovers the
 * quest deck. After LoadWait it preloads bundles through the nested cPreloader and builds the
 * background and formation controllers in parallel from a pooled coroutine list. It then adds the
 * generic menu and home BGM if they are missing. Exec shows both controllers, runs the formation's
 * initial display and main loop, and releases the quest BGM when the formation picked a
 * destination. It then chooses the next scene in a fixed order: the formation's own choice, a
 * pending quest ID, the previous scene, and finally the quest entry caller.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Samurai.App.Common;

namespace Samurai.App.Home
{
	public class cSceneControllerHomePartyOrganization : aSceneController
	{
		//-------------------------------- メンバー変数 ここから -------------------------------//

		private const string	    HomeQuest           = "HomeQuestSelect";
		private const string	    HomeMultiPlay       = "HomeMultiPlay";

		/// <summary>
		/// Cue sheet that is checked for and released in Exec when leaving for an explicit
		/// destination.
		/// </summary>
		private const string		QuestBgmName = "BGM_0003";

		private cPrefabControllerHomeUIPartyOrganization		m_PartyOrganization;
		/// <summary>
		/// ページの背景プレハブのコントローラ
		/// </summary>
		private cPrefabControllerCommonBackground 				m_UIBackground;
		
		/// <summary>
		/// When nonzero and the formation named no scene, Exec goes to quest select with this and
		/// m_nextStageQuestID as parameters; zero means no pending quest.
		/// </summary>
		private ushort			m_nextQuestID;			// 編成が終了し、次のシーンがクエスト選択の場合、
														//  クエストセレクトに渡すクエストID
		private int				m_nextStageQuestID;		// 編成が終了し、次のシーンがクエスト選択の場合、
														//  クエストセレクトに渡すステージクエストID
		private string NextScene = "HomeMain";


		//-------------------------------- メンバー変数 ここまで -------------------------------//

		//--------------------------------- プロパティ ここから --------------------------------//

		public ushort nextQuestID
		{
			get {return m_nextQuestID;}
			set {m_nextQuestID = value;}
		}

		/// <summary>
		/// クエスト選択画面から来たか判定
		/// </summary>
		public bool fromQuest
		{
			// True only when the scene shown just before this one was quest select.
			get{return SceneManager.PreviousSceneName == HomeQuest;}
		}

		//--------------------------------- プロパティ ここまで --------------------------------//
		public cSceneControllerHomePartyOrganization()
		{
		}

		//-------------------------------- メンバー関数 ここから -------------------------------//

		/// <summary>
		/// [Awake]
		/// </summary>
		public override void Awake()
		{
			base.Awake();
		}
		
		/// <summary>
		/// [Update]
		/// </summary>
		public override void Update()
		{
			// The base update is skipped until Exec may start.
			if(this.ExecWait == false)
			{
				// Execを待つ
				return ;
			}

			base.Update();
		}

		/// <summary>
		/// [Load]
		/// </summary>
		public override IEnumerator Load()
		{
			GenericUI.ShowLoading(true);

			// クエスト回復を行う
			// （ここで行う判定処理が色々と必要なのでする）
			if(GameManager.ParamManager.Tower.IsOpened)
			{
				// The tower status check and quest deck recovery run before LoadWait, ahead of any
				// asset loading.
				cTower.CheckAndClearStatus();
			}
			GameManager.ParamManager.Player.RecoveryQuestDeck();

			while(this.LoadWait == false)
			{
				// ロード待ち
				yield return null;
			}

			// プレロード
			cPreloader preloader = new cPreloader();
			// Bundles are loaded up front and kept until both controllers are built, then the
			// preloader is released.
			preloader.StartLoad(this.ResourceManager);
			while(preloader.IsLoading == true)
			{
				yield return null;
			}

			// Both Create coroutines are pooled here and stepped together by cCoroutine.Run, once
			// per frame, for as long as it returns true.
			ArrayList coroutineList = new ArrayList();

			// ページ背景
			m_UIBackground = new cPrefabControllerCommonBackground(this);
			cCoroutine.Pool(m_UIBackground.create(), coroutineList);

			m_PartyOrganization = new cPrefabControllerHomeUIPartyOrganization(this);
			cCoroutine.Pool( m_PartyOrganization.Create(), coroutineList );

			// 並列処理を回す
			while(cCoroutine.Run(coroutineList, 50))
			{
				yield return null;
			}
			
			preloader.Release();

			if(GenericUI.IsNotExistGenericMenu)
			{
				// ジェネリックUIを表示
				yield return cGameManager.StartCoroutine(GenericUI.LoadGenericMenu());
			}

			if(cSceneControllerHomeMain.IsBgmPlaying == false)
			{
				yield return cSceneControllerHomeMain.PlayHomeBgm(true);
			}

			GenericUI.ShowLoading(false);
			
			// ロードが終わったことを通知
			this.LoadEnd();
		}

		/// <summary>
		/// [Exec]
		/// </summary>
		public override IEnumerator Exec()
		{
			while(this.ExecWait == false)
			{
				yield return null;
			}
			
			// Both controllers must report initialized before either is shown.
			while(m_PartyOrganization.IsInitialize == false)
			{
				yield return null;
			}

			while(m_UIBackground.IsInitialize == false)
			{
				yield return null;
			}
			
			m_PartyOrganization.Show(0f);
			m_UIBackground.Show(0f);

			// 表示開始時の待機
			while( this.IsFirstShowWait() == true )
			{
				yield return null;
			}
			
			// The loading indicator covers initDisp and any work it leaves running. It stays up
			// until isFreeCriticalSection reports true.
			GenericUI.ShowLoading(true);
			yield return cGameManager.StartCoroutine(m_PartyOrganization.initDisp());
			while(m_PartyOrganization.isFreeCriticalSection() == false){yield return null;}
			GenericUI.ShowLoading(false);

			Debug.Log(eTTY.Home, "PartyOrganization:Exec(Scene)");
			
			GenericUI.FadeIn(0f);
			// Blocks for the whole interactive part of the scene. NextScene on the formation
			// controller is read only after this returns.
			yield return cGameManager.StartCoroutine(m_PartyOrganization.Execute());
			GenericUI.FadeOut(0f);
			
			// クエストBGMのハンドリング

			// クエストBGMが読み込まれてるかチェック
			bool quest_bgm = SoundManager.HasCueSheet(QuestBgmName);
			// The quest BGM is released only when its cue sheet is loaded and the formation chose
			// an explicit destination. In every other case it is left as is.
			if(quest_bgm == true && m_PartyOrganization.NextScene != string.Empty)
			{
				// クエスト画面以外に遷移する場合はBGMを停止
				yield return cGameManager.StartCoroutine(this.stopQuestBGM());
			}

			// フェード完了待ち
			while(GenericUI.IsFadePlaying == true)
			{
				yield return null;
			}

			m_PartyOrganization.Hide(0f);
			m_UIBackground.Show(0f);

			// 終了時の待機
			while(this.IsLastHideWait() == true)
			{
				yield return null;
			}
			
			// An explicit destination from the formation always takes precedence over the quest ID
			// and previous-scene checks below.
			if(m_PartyOrganization.NextScene != string.Empty)
			{
				//特定のシーンに遷移する
				SceneManager.NextScene(m_PartyOrganization.NextScene);
			}
			else
			{
				//クエスト選択画面に遷移する
				if(m_nextQuestID != 0)
				{
					// IDs are sent as strings, Argument is fixed at 0, and ReturnSceneName points
					// quest select back to this scene.
					SceneManager.NextScene(HomeQuest,
					                       cSceneParamaterKey.MakeParamater("questID"		, "" + m_nextQuestID),
					                       cSceneParamaterKey.MakeParamater("stageQuestID"	, "" + m_nextStageQuestID),
					                       cSceneParamaterKey.MakeParamater("Argument", 0.ToString()),
					                       cSceneParamaterKey.MakeParamater("ReturnSceneName", "HomePartyOrganization"));
				}
				//前のシーンが「クエスト選択画面」なら戻す
				else if( SceneManager.PreviousSceneName == HomeQuest )
				{
					SceneManager.NextScene(HomeQuest, 
					                       cSceneParamaterKey.MakeParamater("backFromHomePartyOrganization"));
				}

				// マルチプレイ編成画面判定
				else if( SceneManager.PreviousSceneName == HomeMultiPlay )
				{
					SceneManager.NextScene(HomeMultiPlay, 
					                       cSceneParamaterKey.MakeParamater("backFromHomePartyOrganization"));
				}

				//それ以外は「ホームメイン」シーンに遷移する
				else
				{
					// A recorded caller other than None decides the destination; with None the
					// NextScene field, HomeMain, is used.
					var questEntryResult = ParamManager.QuestEntryResult;
					var callType = questEntryResult.Caller;
					// 「クエスト選択画面」か「ホームメイン」ならDefault以外はありえない
					if(callType != eQuestEntryCaller.None)
					{
						var next = questEntryResult.GetCallerSceneName();
						
						SceneManager.NextScene(next);
					}
					else
					{
						SceneManager.NextScene(this.NextScene);
					}
				}
			}
		}

		/// <summary>
		/// Stops the reserved BGM and drops the quest cue sheet; it completes in a single step.
		/// </summary>
		private IEnumerator stopQuestBGM()
		{
			// クエストBGMはクエストへの出撃で流れるので、キューシートを破棄
			SoundManager.StopBGMReserved();
			
			SoundManager.ReleaseCueSheet(QuestBgmName);

			yield break;
		}

		/// 表示開始時の待機
		protected override bool IsFirstShowWait()
		{
			// Both waits hold while the formation controller reports IsPlaying.
			if ( m_PartyOrganization.IsPlaying == true )
			{
				return true;
			}
			return false;
		}
		/// 終了時の待機
		protected override bool IsLastHideWait()
		{
			if ( m_PartyOrganization.IsPlaying == true )
			{
				return true;
			}
			return false;
		}

		//-------------------------------- メンバー関数 ここまで -------------------------------//
		
		/// <summary>
		/// プリロード
		/// </summary>
		private class cPreloader : aAssetBundlePreloader
		{
			/// <summary>
			/// Binds the three party formation UI bundles and the common background bundle for the
			/// duration of Load.
			/// </summary>
			public override void StartLoad(cResourceManager rm)
			{
				StartLoadBinder(rm, "UI/Home", new string[]
				{
					"UIPartyOrganization"
					, "UIPartyOrganizationBG"
					, "UIPartyOrganizationDialog"
				});
				StartLoadAssetBundle(rm, "UI/Common/Background");
			}
		}
	}
}
