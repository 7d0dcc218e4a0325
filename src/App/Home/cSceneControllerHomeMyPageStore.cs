/*
 * Runs a store page scene. Load shows the loading indicator and makes sure the UI_Over root
 * exists. It then creates the store utility and syncs it with the server. After LoadWait it loads
 * two asset binders, instantiates the background prefab, creates the contents controller and adds
 * the generic menu if it is missing. Exec plays the home BGM if needed and a time-of-day voice,
 * waits for the background, releases both binders and runs the contents until they finish. The
 * next scene is whatever checkMenu stored in m_nextscene during that run, or HomeMain when nothing
 * was stored.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Samurai.App.Common;

namespace Samurai.App.Home
{
	public class cSceneControllerHomeMyPageStore : aSceneController
	{
		////////////////////////////////////// Field 宣言 ここから

		private cPrefabControllerEmpty m_UIBackground;

		private cPrefabControllerHomeUIMyPageStore m_Contents;

		/// <summary>
		/// Created in Load and exposed through Util. The server sync in Load runs on this instance,
		/// so Util returns null until Load reaches that step.
		/// </summary>
		private MyPageStore.cMyPageStoreUtil m_Util;

		/// <summary>
		/// Destination taken from the context menu. Exec resets it to empty, checkMenu fills it,
		/// and an empty value sends the scene back to HomeMain.
		/// </summary>
		private string m_nextscene;

		/// <summary>
		/// Both binders are held from Load until Exec releases them and sets them to null once the
		/// background is shown.
		/// </summary>
		private cAssetBundleBinder m_BinderHome;
		private cAssetBundleBinder m_BinderCommon;
		
		////////////////////////////////////// Field 宣言 ここまで

		public cSceneControllerHomeMyPageStore()
		{
			
		}

		////////////////////////////////////// 関数型 ここから

		/// <summary>
		/// ネイティブの Awake 関数 に処理を追加
		/// </summary>
		public override void Awake()
		{
			base.Awake();
		}
		
		/// <summary>
		/// ネイティブの Update 関数 に処理を追加
		/// </summary>
		public override void Update()
		{
			// Nothing from the base update runs until ExecWait turns true.
			if(!ExecWait)
				return;
			
			base.Update();
		}
		
		/// <summary>
		/// シーン遷移時の描画のセットアップ
		/// </summary>
		public override IEnumerator Load()
		{
			GenericUI.ShowLoading(true);
			
			//ルートがなければ生成する
			if(cUtility.GetRoot(eLayer.UI_Over, true) == null)
				yield return cGameManager.StartCoroutine(cUtility.CreateRoot(eLayer.UI_Over));
			
			//ユーティリティ作成
			m_Util = new MyPageStore.cMyPageStoreUtil();
			
			//サーバと同期
			yield return cGameManager.StartCoroutine(Util.Sync());

			// The utility is created and synced before this wait; bundle loading only starts after
			// LoadWait.
			while(LoadWait == false)
				yield return null;

			// バンドル読み込み
			m_BinderHome = ResourceManager.LoadBinder("UI/Home",
			                                          new string[] {
				"UIMyPageStore",
				"UIMyPageStoreBack",
				"UIMyPageStoreItem",
				"UIMyPageStorePageCtrlItem",
				"UIMyPageStoreConfirm",
				"UIMyPageStoreResult"
				}
			);
			m_BinderCommon = ResourceManager.LoadBinder("UI/Common",
			                                          new string[] {
				"Background"
				}
			);
			// The two binders are polled one after the other, so the code continues only once both
			// have finished loading.
			while (m_BinderHome.IsLoading == true)
			{
				yield return null;
			}
			while (m_BinderCommon.IsLoading == true)
			{
				yield return null;
			}
			
			//背景
			m_UIBackground = new cPrefabControllerEmpty(this);
			cResourceManager rm = ResourceManager;
			// The background bundle is loaded on its own and instantiated on the UI layer under
			// m_UIBackground before being unloaded.
			cAssetBundle ab= rm.Load("UI/Home/UIMyPageStoreBack", false);
			while(ab.IsLoading == true)
				yield return null;
			rm.InstantiatePrefabUI(ab.Object, m_UIBackground, eLayer.UI, string.Empty);
			ab.Unload(false);
			
			//コンテンツ
			m_Contents = new cPrefabControllerHomeUIMyPageStore(this);
			// The contents controller is fully created before the generic menu check and LoadEnd.
			yield return cGameManager.StartCoroutine(m_Contents.Create());
			
			//ジェネリックUIの生成
			if(GenericUI.IsNotExistGenericMenu)
			{
				//メニュー
				yield return cGameManager.StartCoroutine(GenericUI.LoadGenericMenu());
			}
			
			// The indicator is hidden only after the contents and the generic menu exist.
			GenericUI.ShowLoading(false);

			//以上
			LoadEnd();
		}

		/// <summary>
		/// 時報ボイス
		/// </summary>
		private string GetTimeSignalVoice()
		{
			var gameManager = cGameManager.GetInstance();
			var gameServer = gameManager.ParamManager.GameServer;
			var time = gameServer.Time;
			
			// Maps the server clock's hour to one of four cues: 7–11, 12–18, 19–23, and the
			// fall-through for 0–6. For example, hour 5 fails all three range checks and returns
			// the last cue.
			if(7 <= time.Hour && time.Hour < 12)
			{
				return "npc_komainu_time_0001_R";
			}
			else if(12 <= time.Hour && time.Hour < 19)
			{
				return "npc_komainu_time_0004_R";
			}
			else if(19 <= time.Hour && time.Hour < 24)
			{
				return "npc_komainu_time_0007_R";
			}
			else
			{
				return "npc_komainu_time_0010_R";
			}
		}

		/// <summary>
		/// 時報ボイス
		/// </summary>
		private void PlayTimeSignalVoice()
		{
			// The voice is chosen from server time, not device time, and played once per Exec.
			var voice = this.GetTimeSignalVoice();

			// サウンド再生
			SoundManager.PlayVoice(voice, false, string.Empty, string.Empty);
		}


		/// <summary>
		/// シーン表示時の処理
		/// </summary>
		public override IEnumerator Exec()
		{
			//リソース読み込み待ち
			if(cSceneControllerHomeMain.IsBgmPlaying == false)
				yield return cSceneControllerHomeMain.PlayHomeBgm(true);

			// Reset to empty because checkMenu only overwrites a null or empty value. This way
			// only a destination chosen during this run counts.
			m_nextscene = string.Empty;
			
			// The voice starts before the ExecWait and background waits.
			PlayTimeSignalVoice();

			while(ExecWait == false)
			{
				yield return null;
			}
			while(m_UIBackground.IsInitialize == false)
			{
				yield return null;
			}
			
			//バンドル資源を保持していると、参照しているアセットが消えて、見れなくなるものがあるので、
			//ここで開法する。
			m_UIBackground.Show(0f);
			m_BinderHome.Release();
			m_BinderHome = null;
			m_BinderCommon.Release();
			m_BinderCommon = null;
			// Blocks until the contents controller finishes. Any destination checkMenu stores
			// meanwhile decides the transition below.
			yield return cGameManager.StartCoroutine(m_Contents.Execute());

			var voice = SoundManager.PlayVoice("npc_komainu_taiten_0001_R", false, string.Empty, string.Empty);
			if (voice != null)
			{
				voice.acrossScene(650);	// ロード画面を挟んだ場合でも再生するようにしておく
			}

			m_UIBackground.Hide(0f);
			// A stored menu destination wins; otherwise the scene returns to HomeMain.
			if(m_nextscene != string.Empty)
			{
				SceneManager.NextScene(m_nextscene);
			}
			else
			{
				SceneManager.NextScene("HomeMain");
			}
			yield break;
		}
		
		/// <summary>
		/// ユーティリティ
		/// </summary>
		public MyPageStore.cMyPageStoreUtil Util
		{
			get
			{
				return m_Util;
			}
		}

		/// <summary>
		/// コンテキストメニューから、ページ遷移する場合は
		/// コンテキストメニューで設定された遷移先のシーン名を取得し、
		/// ページ遷移をキャンセルする。
		/// </summary>
		public bool checkMenu()
		{
			// Adopts the menu's destination only when nothing is stored yet (null or empty), so an
			// earlier choice is never replaced. It returns true when a non-empty destination is
			// now stored. For example, stored empty and the menu reports empty gives false.
			var nextscene = GenericUI.GetNextSceneName();
			if(m_nextscene == null)
			{
				m_nextscene = nextscene;
			}
			else if(m_nextscene == string.Empty)
			{
				m_nextscene = nextscene;
			}
			if(m_nextscene != string.Empty)
			{
				return true;
			}
			return false;
		}
		
		//-------------------------------------- メソッド ここまで -----------------------------------//
	}
}
