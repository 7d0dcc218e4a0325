/*
 * Runs the transfer-code scene. Load loads the UIMigrateCode and Background bundles, creates their
 * controllers, releases the bundles and starts the home BGM if it is off. Exec shows both
 * controllers and polls the code UI every frame to issue or copy the code, open the menu, or
 * return. After the fade-out it loads the chosen scene, adding HomeMain additively and loading any
 * other scene normally.
 */
namespace Samurai.App.Home
{
	using System.Collections;
	using Samurai.App.Common;

	/// <summary>
	/// ホーム画面引継ぎコードのシーンのメインコントローラ
	/// </summary>
	public class cSceneControllerHomeMigrate : aSceneController
	{
		#region メンバ変数
		private cPrefabControllerHomeUIMigrateCode m_UICode;					// ホーム施設引継ぎコードUIのUI制御
		private cPrefabControllerCommonBackground m_UIBackground;				// 背景のUI
		#endregion
		
		#region aSceneController 実装
		public override void Awake()
		{
			base.Awake();
		}

		public override void Update()
		{
			if (!ExecWait)
				return;

			base.Update();
		}

		public override IEnumerator Load()
		{
			// ここは非同期ロードにしない!
			GenericUI.ShowLoading(true);
			while (!LoadWait)
				yield return null;

			// アセットバンドルのロード
			cAssetBundleBinder homeBinder = ResourceManager.LoadBinder("UI/Home", new string[]
				{
					"UIMigrateCode"
				});
			// The bundles are loaded one after the other, and each is waited on before the next
			// starts.
			while (homeBinder.IsLoading)
				yield return null;
			cAssetBundleBinder commonBinder = ResourceManager.LoadBinder("UI/Common", new string[]
				{
					"Background"
				});
			while (commonBinder.IsLoading)
				yield return null;

			// モジュールの生成
			m_UICode = new cPrefabControllerHomeUIMigrateCode(this);
			yield return cGameManager.StartCoroutine(m_UICode.Create());
			m_UIBackground = new cPrefabControllerCommonBackground(this);
			yield return cGameManager.StartCoroutine(m_UIBackground.create());

			//　アセットバンドル破棄
			homeBinder.Release();
			commonBinder.Release();

			if (!cSceneControllerHomeMain.IsBgmPlaying)
			{
				yield return cSceneControllerHomeMain.PlayHomeBgm();
			}

			GenericUI.ShowLoading(false);

			// ロード完了
			LoadEnd();
		}

		public override IEnumerator Exec()
		{
			while (!ExecWait)
				yield return null;

			// 初回フェードインまで待ち
			while (!m_UICode.IsInitialize)
				yield return null;
			while (!m_UIBackground.IsInitialize)
				yield return null;

			m_UICode.Change(false);
			m_UICode.Show();
			m_UIBackground.Show();

			// Stays empty unless the menu or the return button chooses a scene.
			var NextScene = string.Empty;
			while (IsFirstShowWait())
				yield return null;
			GenericUI.FadeIn();

			while (!IsDestroy)
			{
				// At most one press is handled per frame, checked in the order issue, copy, menu,
				// return. Return also needs EnableReturn to be true.
				if (m_UICode.PressIssue)
				{
					//　引継ぎコード発行
					yield return cGameManager.StartCoroutine(m_UICode.Export());
				}
				else if (m_UICode.PressCopy)
				{
					//　引継ぎコードコピー
					yield return cGameManager.StartCoroutine(m_UICode.Copy());
				}
				else if (m_UICode.PressMenu)
				{
					yield return cGameManager.StartCoroutine(m_UICode.executeMenu());
					// The menu ends the scene only when it set a next scene; otherwise the loop
					// goes on.
					if (m_UICode.NextScene != string.Empty)
					{
						NextScene = m_UICode.NextScene;
						break;
					}
				}

				// 戻るボタン
				else if (m_UICode.PressReturn && m_UICode.EnableReturn)
				{
					NextScene = "HomeMain";
					break;
				}

				yield return null;
			}

			// フェードアウト
			GenericUI.FadeOut();
			while (GenericUI.IsFadePlaying)
				yield return null;

			// モジュール破棄
			m_UICode.Hide();
			m_UIBackground.Hide();

			while (IsLastHideWait())
				yield return null;

			// HomeMain is loaded with eSceneMode.Additive, and every other scene uses the default
			// call.
			if (NextScene == "HomeMain")
			{
				SceneManager.NextScene(NextScene, eSceneMode.Additive);
			}
			else
			{
				SceneManager.NextScene(NextScene);
			}
			
		}

		protected override bool IsFirstShowWait()
		{
			return false;
		}

		protected override bool IsLastHideWait()
		{
			return false;
		}
		#endregion
	}
}
