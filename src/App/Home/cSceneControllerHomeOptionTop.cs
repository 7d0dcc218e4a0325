/*
 * Runs the option menu scene. Load brings in the menu, common header and background bundles and
 * creates the menu and header controllers; Exec shows them, releases the bundles, then polls each
 * frame for a press. Presses that lead elsewhere set NextScene and leave the loop, while dialogs,
 * web text pages, the credits view and platform screens run inline and then return to polling. On
 * leaving, the scene fades out, hides its UI and asks SceneManager for the next scene in the
 * chosen mode.
 */
using UnityEngine;
using System.Collections;
using Samurai.UI;
using Samurai.App.Generic;

namespace Samurai.App.Home
{
	public class cSceneControllerHomeOptionTop : aSceneController
	{
		private cPrefabControllerHomeUIOptionTop	m_UITop;
		private cPrefabControllerHomeUIOptionTopCommon	m_UICommon;
		private cPrefabControllerHomeUIOptionCredit	m_UICredit;
		private cAssetBundleBinder	m_Binder;
		private cAssetBundleBinder	m_BinderCommon;
		/// <summary>
		/// Fetched once when the scene is constructed; only the FgGID button case uses it.
		/// </summary>
		private FgGID fggid = FgGID.GetInstance();

		public cSceneControllerHomeOptionTop()
		{
		}

		/**
		 * 立ち上げ直後の初期化
		 */
		public override void	Awake()
		{
			base.Awake();
		}

		/**
		 * 更新
		 */
		public override void	Update()
		{
			// ここで処理待ちしないとUpdateが呼ばれない
			if (!ExecWait)
				return;

			base.Update();
		}
		/**
		 * 素材読み込み
		 */
		public override IEnumerator		Load()
		{
			// The loading indicator stays up until both UI controllers have finished Create.
			GenericUI.ShowLoading (true);

			// ロードの準備が終わるまで待つ
			while (!LoadWait)
				yield return null;

			// ローダーのインスタンス化
			m_Binder = ResourceManager.LoadBinder("UI/Home", new string[]{
				"UIOptionCredit",
				"UIOptionTop",
				"UIOptionTopCommon",
			}
			);

			m_BinderCommon = ResourceManager.LoadBinder("UI/Common", new string[]{
				"Background",
			}
			);

			// UIのプレハブをローダーから取得
			while (m_Binder.IsLoading)
				yield return null;
			// Both binders are awaited before any controller is created.
			while (m_BinderCommon.IsLoading)
				yield return null;

			// UI
			m_UITop = new cPrefabControllerHomeUIOptionTop(this);
			yield return cGameManager.StartCoroutine(m_UITop.Create());
			m_UICommon = new cPrefabControllerHomeUIOptionTopCommon(this);
			yield return cGameManager.StartCoroutine(m_UICommon.Create());

			GenericUI.ShowLoading (false);

			// 読み込み終了時の処理
			LoadEnd();

			yield break;
		}

		/**
		 * 立ち上げてからの初期化
		 */
		public override IEnumerator		Reload()
		{
			// Only the menu controller is refreshed; the header is left as Load made it.
			m_UITop.reload ();

			// 読み込み終了時の処理
			LoadEnd();

			yield break;
		}

		/**
		 * 実行
		 */
		public override IEnumerator		Exec()
		{
			// 処理開始まで待つ
			while (!ExecWait)
				yield return null;

			// Showing waits until both controllers report IsInitialize.
			while (!m_UITop.IsInitialize)
				yield return null;
			while (!m_UICommon.IsInitialize)
				yield return null;

			// 生成したプレハブを表示
			m_UITop.Show (0.0f);
			m_UICommon.Show (0.0f);

			// 次のシーンへ
			string	NextScene = string.Empty;
			// Single is the default. Catalog and an accepted FetchDLC keep it, and so do the
			// common menu and return paths; every other button that changes scene switches to
			// Additive.
			eSceneMode	sceneMode   = eSceneMode.Single;

			// binderの破棄
			if (m_Binder != null)
			{
				// The binders are released once the controllers exist and before polling starts.
				m_Binder.Release();
				m_Binder = null;
			}
			if (m_BinderCommon != null)
			{
				m_BinderCommon.Release();
				m_BinderCommon = null;
			}

			// 登場演出待ち
			while (IsFirstShowWait())
				yield return null;

			// フェードイン
			GenericUI.FadeIn (0.0f);

			// 処理完了まで待つ
			while (!IsDestroy)
			{
				// isBreak starts true for each press. Cases that only show something set it false,
				// so the loop carries on, resets the menu button and polls again next frame.
				if (m_UITop.isPressed) {
					bool isBreak = true;
					switch (m_UITop.PressedButton) {
					case cPrefabControllerHomeUIOptionTop.Button.Profile:
						NextScene = "HomePlayerProfile";
						sceneMode = eSceneMode.Additive;
						break;
					case cPrefabControllerHomeUIOptionTop.Button.Help:
						NextScene = "CommonHelp";
						sceneMode = eSceneMode.Additive;
						break;
					case cPrefabControllerHomeUIOptionTop.Button.Friend:
						NextScene = "HomeFriendList";
						sceneMode = eSceneMode.Additive;
						break;
					case cPrefabControllerHomeUIOptionTop.Button.Catalog:
						NextScene = "HomeCatalog";
						break;
					case cPrefabControllerHomeUIOptionTop.Button.Settings:
						NextScene = "HomeSettings";
						sceneMode = eSceneMode.Additive;
						break;
					case cPrefabControllerHomeUIOptionTop.Button.Migration:
						NextScene = "HomeMigrate";
						sceneMode = eSceneMode.Additive;
						break;
					case cPrefabControllerHomeUIOptionTop.Button.PurchaseLogDlg:
						yield return cGameManager.StartCoroutine (executeGem ());
						isBreak = false;
						break;
					case cPrefabControllerHomeUIOptionTop.Button.TermsOfUseDlg:
						yield return cGameManager.StartCoroutine (Samurai.App.Title.cPrefabControllerTitleUIDialog.TermsOfUse (this));
						isBreak = false;
						break;
					case cPrefabControllerHomeUIOptionTop.Button.PrivacyPolicyDlg:
						yield return cGameManager.StartCoroutine (executePrivacyPolicy ());
						isBreak = false;
						break;
					case cPrefabControllerHomeUIOptionTop.Button.SCTLegalNoticeDlg:
						yield return cGameManager.StartCoroutine (executeLegalSCT ());
						isBreak = false;
						break;
					case cPrefabControllerHomeUIOptionTop.Button.SOFLegalNoticeDlg:
						yield return cGameManager.StartCoroutine (executeLegalSOF ());
						isBreak = false;
						break;
					case cPrefabControllerHomeUIOptionTop.Button.Copyright:
						yield return cGameManager.StartCoroutine (executeCopyRight ());
						isBreak = false;
						break;
					case cPrefabControllerHomeUIOptionTop.Button.Credits:
						yield return cGameManager.StartCoroutine (ShowCredit());
						isBreak = false;
						break;

					case cPrefabControllerHomeUIOptionTop.Button.Lisence:
						yield return cGameManager.StartCoroutine (executeLisence());
						isBreak = false;
						break;
					case cPrefabControllerHomeUIOptionTop.Button.Achieves:
						{
							// Does nothing when no instance is available.
							cMbGameCenter gameCenter = cMbGameCenter.GetInstance();

							if (gameCenter) {
								gameCenter.ShowAchivementsUI();
							}
						}
						isBreak = false;
						break;
					case cPrefabControllerHomeUIOptionTop.Button.LeaderBoard:
						{
							cMbGameCenter gameCenter = cMbGameCenter.GetInstance();
							if (gameCenter) {
								gameCenter.ShowLeaderboardUI();
							}
						}
						isBreak = false;
						break;
					case cPrefabControllerHomeUIOptionTop.Button.Lobi:
						{
							// The community handler, official site and FgGID cases each wait one
							// frame before acting.
							yield return null;
							cLobiCommunityBridge.officialCommunityHandler();
						}
						isBreak = false;
						break;
					case cPrefabControllerHomeUIOptionTop.Button.OfficialSite:
						{
							yield return null;
							Application.OpenURL(Text.Get("WWW_Official"));
						}
						isBreak = false;
						break;
					case cPrefabControllerHomeUIOptionTop.Button.FgGID:
						{
							yield return null;
							yield return cGameManager.StartCoroutine(fggid.Open());
						}
						isBreak = false;
						break;
					case cPrefabControllerHomeUIOptionTop.Button.FetchDLC:
						{
							bool fetchDLCOK = false;
							// The callback captures fetchDLCOK and is the only way it becomes
							// true. Closing without yes leaves it false and keeps the menu open.
							dYesNoDialogSubmitProcess callback = delegate(bool a_yes) {
								fetchDLCOK = a_yes;
							};
							GenericUI.ShowOkCancelDialog (Text.Get ("OptionTopFetchDLC1"), Text.Get ("OptionTopFetchDLC2"), callback, 1);
							while (GenericUI.IsShowDialog)
								yield return null;
							if (fetchDLCOK) {
								NextScene = "TitleDataDownloadMain";
							} else {
								isBreak = false;
							}
						}
						break;

					default:
						isBreak = false;
						break;
					}
					if (isBreak) {
						break;
					}
				}
				else if (m_UICommon.PressMenu()) {
					// The header menu may choose a scene itself; an empty NextScene means it was
					// dismissed, and polling continues.
					yield return cGameManager.StartCoroutine (m_UICommon.executeMenu ());
					if (m_UICommon.NextScene != string.Empty) {
						NextScene = m_UICommon.NextScene;
						break;
					} 
				}
				else if (m_UICommon.PressReturn()) {
					// UIの戻るボタンが押されたか
					if (m_UICredit != null) {
						// A non-null m_UICredit means the credits view is open, so the return
						// button closes it instead of leaving the scene.
						yield return cGameManager.StartCoroutine (HideCredit ());
					} else {
						NextScene = "HomeMain";
						break;
					}
				}

				// Runs after every pass, including after inline dialogs, before the next frame's
				// poll.
				m_UITop.resetButton ();
				yield return null;
			}

			// フェードアウト
			GenericUI.FadeOut (0.0f);
			while (GenericUI.IsFadePlaying)
				yield return null;

			// 生成したプレハブを破棄
			m_UITop.Hide (0.0f);
			m_UICommon.Hide (0.0f);

			// 退場演出待ち
			while (IsLastHideWait())
				yield return null;

			// 次のシーンへ
			SceneManager.NextScene(NextScene, sceneMode);
		}

		/**
		 * 登場演出待ち
		 */
		protected override bool IsFirstShowWait()
		{
			// Always false, so Exec never waits for an entry animation; IsLastHideWait does the
			// same for the exit.
			return false;
		}

		/**
		 * 退場演出待ち
		 */
		protected override bool IsLastHideWait()
		{
			return	false;
		}

		private IEnumerator executeLegalSCT()
		{
			// Builds a gem shop controller only to host the legal page. Loading is shown while it
			// is created and hidden before the page runs.
			Samurai.App.Common.cPrefabControllerCommonUIGemShop gemshop = new Samurai.App.Common.cPrefabControllerCommonUIGemShop (this);

			GenericUI.ShowLoading(true);
			SoundManager.PlaySE("se009");
			yield return cGameManager.StartCoroutine(gemshop.create ());
			GenericUI.ShowLoading(false);
			yield return cGameManager.StartCoroutine(gemshop.RunLegalSCT ());
		}

		private IEnumerator executeLegalSOF()
		{
			Samurai.App.Common.cPrefabControllerCommonUIGemShop gemshop = new Samurai.App.Common.cPrefabControllerCommonUIGemShop (this);

			GenericUI.ShowLoading(true);
			SoundManager.PlaySE("se009");
			yield return cGameManager.StartCoroutine(gemshop.create ());
			GenericUI.ShowLoading(false);
			yield return cGameManager.StartCoroutine(gemshop.RunLegalSOF ());
		}

		private IEnumerator executeCopyRight()
		{
			string text = string.Empty;
			// If the fetch fails, the dialog still opens, with empty text. The web text is
			// released either way once loading ends.
			cWebText	webtxt = ResourceManager.LoadWebText(Text.Get("WebText3"));
			while (webtxt.IsLoading)
				yield return null;
			if (webtxt.Success)
			{
				text = webtxt.text;
			}
			webtxt.Release();

			SoundManager.PlaySE("se009");
			GenericUI.ShowTextDialog(Text.Get("OptionCopyRightTitle"), text, true);
			while (GenericUI.IsShowDialog)
				yield return null;
		}

		private IEnumerator executePrivacyPolicy()
		{
			string text = string.Empty;
			cWebText	webtxt = ResourceManager.LoadWebText(Text.Get("WebText4"));
			while (webtxt.IsLoading)
				yield return null;
			if (webtxt.Success)
			{
				text = webtxt.text;
			}
			webtxt.Release();

			SoundManager.PlaySE("se009");
			GenericUI.ShowTextDialog(Text.Get("OptionPrivacyTitle"), text, true);
			while (GenericUI.IsShowDialog)
				yield return null;
		}

		private IEnumerator executeGem()
		{
			int	freeGem = GameManager.ParamManager.Player.FreeGem;
			// Gem is the total and FreeGem the free part, so e.g. Gem 120 and FreeGem 20 show 100
			// paid and 20 free.
			int	paidGem = GameManager.ParamManager.Player.Gem - freeGem;

			string	text = string.Format(Text.Get("OptionGemText1"), paidGem, freeGem);
			text += "\n" + Text.Get("OptionGemText2");
			GenericUI.ShowCloseDialog (Text.Get ("OptionGemTitle"), text);
			while (GenericUI.IsShowDialog)
				yield return null;
		}

		/// <summary>
		/// Fades out and hides the menu before loading the credits text, switches the header to
		/// credit mode, then creates, fills and shows the credits view and fades back in.
		/// HideCredit undoes these steps in reverse.
		/// </summary>
		private IEnumerator ShowCredit()
		{
			GenericUI.FadeOut (0.0f);
			while (GenericUI.IsFadePlaying)
				yield return null;
			m_UITop.Hide(0.0f);

			string	text = string.Empty;
			cWebText	webtxt = ResourceManager.LoadWebText(Text.Get("WebText5"));
			while (webtxt.IsLoading)
				yield return null;
			if (webtxt.Success)
			{
				text = webtxt.text;
			}
			webtxt.Release();

			m_UICommon.changeToCredit();

			m_UICredit = new cPrefabControllerHomeUIOptionCredit(this);
			yield return cGameManager.StartCoroutine(m_UICredit.Create());
			while (!m_UICredit.IsInitialize)
				yield return null;
			m_UICredit.SetText(text);
			m_UICredit.Show(0.0f);

			GenericUI.FadeIn (0.0f);
		}

		private IEnumerator HideCredit()
		{
			GenericUI.FadeOut (0.0f);
			while (GenericUI.IsFadePlaying)
				yield return null;

			// Clearing the field is what tells the return handler in Exec that the credits view is
			// closed.
			m_UICredit.Destroy (true);
			m_UICredit = null;

			m_UICommon.changeToDefault();

			m_UITop.Show(0.0f);
			GenericUI.FadeIn (0.0f);
		}

		private IEnumerator executeLisence()
		{
			// Shows a fixed localized text, with no web fetch.
			string text = Text.Get("Lisence_Android");
			GenericUI.ShowTextDialog(Text.Get("OptionLisence"), text, true);
			while (GenericUI.IsShowDialog)
				yield return null;
		}
	}
}
