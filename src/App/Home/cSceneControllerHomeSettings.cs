/*
 * Runs the settings scene. Load creates the settings panel and the common header in settings mode
 * and loads the voice cue sheet for the player's kunoichi; Exec shows them and polls each frame. A
 * resolution change requested by the panel is applied at once, then confirmed within ten seconds
 * or reverted. Leaving through the header menu or the return button saves options, hides the UI,
 * releases the cue sheet and moves on.
 */
using UnityEngine;
using System.Collections;
using Samurai.App.Common;
using Samurai.UI;
using Samurai.App.Generic;
using Samurai.Sound;

namespace Samurai.App.Home
{
	public class cSceneControllerHomeSettings : aSceneController
	{
		private cPrefabControllerHomeUISettings	m_UISettings;
		private cPrefabControllerHomeUIOptionTopCommon m_UICommon;
		/// <summary>
		/// The name is built from the player's kunoichi ID, e.g. ID 5 gives VO_KUNOICHI_005, and
		/// Exec releases that sheet on exit.
		/// </summary>
		private string	m_CueSheetName;
		private cAssetBundleBinder m_Binder;
		private cAssetBundleBinder m_BinderCommon;

		public cSceneControllerHomeSettings()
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
			// ロードの準備が終わるまで待つ
			while (!LoadWait)
				yield return null;

			// ローダーのインスタンス化
			m_Binder = ResourceManager.LoadBinder("UI/Home", new string[]{
				"UIOptionTopCommon",
				"UISettings"
			});

			m_BinderCommon = ResourceManager.LoadBinder("UI/Common", new string[]{
				"Background",
				"ToggleSwitch",
				"Slider",
			}
			);

			// UIのプレハブをローダーから取得
			while (m_Binder.IsLoading)
				yield return null;
			while (m_BinderCommon.IsLoading)
				yield return null;

			// UI
			m_UISettings = new cPrefabControllerHomeUISettings(this);
			yield return cGameManager.StartCoroutine(m_UISettings.Create());
			m_UICommon = new cPrefabControllerHomeUIOptionTopCommon(this);
			yield return cGameManager.StartCoroutine(m_UICommon.Create());
			m_UICommon.changeToSettings();

			// ボイス用キューシートのロード
			m_CueSheetName = string.Format("VO_KUNOICHI_{0:D3}", (int)ParamManager.Player.Kunoichi.ID);
			yield return cGameManager.StartCoroutine(cSoundManager.GetInstance().LoadCueSheet(m_CueSheetName, false));
			m_UISettings.CueSheetName = m_CueSheetName;

			// 読み込み終了時の処理
			LoadEnd();
		}
		/**
		 * 立ち上げてからの初期化
		 */
		public override IEnumerator		Reload()
		{
			// ボイス用キューシートのロード
			m_CueSheetName = string.Format("VO_KUNOICHI_{0:D3}", (int)ParamManager.Player.Kunoichi.ID);
			// Rebuilds the name from the current kunoichi, so it may differ from the one loaded
			// earlier, and hands it to the panel.
			yield return cGameManager.StartCoroutine(cSoundManager.GetInstance().LoadCueSheet(m_CueSheetName, false));
			m_UISettings.CueSheetName = m_CueSheetName;
		}

		/**
		 * 実行
		 */
		public override IEnumerator		Exec()
		{
			// 処理開始まで待つ
			while (!ExecWait)
				yield return null;

			// Exec waits for both controllers to report IsInitialize before showing them.
			while (!m_UISettings.IsInitialize)
				yield return null;
			while (!m_UICommon.IsInitialize)
				yield return null;

			// 生成したプレハブを表示
			m_UISettings.Show(0.0f);
			m_UICommon.Show(0.0f);

			// The panel accepts input only after it is shown; the resolution branch locks it while
			// a change is in progress.
			m_UISettings.CanSetting = true;

			// 次のシーンへ
			string	NextScene = string.Empty;

			// binderの破棄
			if (m_Binder != null)
			{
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
				if (m_UISettings.ChangeResolution != cPrefabControllerHomeUISettings.eChangeResolution.None)
				{
					// Input is locked and the request reset to None before any waiting, so each
					// request is handled only once.
					m_UISettings.CanSetting = false;
					bool bHigh = (m_UISettings.ChangeResolution == cPrefabControllerHomeUISettings.eChangeResolution.High)?true:false;
					m_UISettings.ChangeResolution = cPrefabControllerHomeUISettings.eChangeResolution.None;
					
					GenericUI.FadeOut (0.0f);
					while (GenericUI.IsFadePlaying)
						yield return null;
					ParamManager.Option.SetFlag(ePlayerOptionFlag.HighResolution, bHigh);
					ParamManager.Option.Apply();
					yield return null;
					GenericUI.FadeIn (0.0f);

					bool	ok = false;
					// Ten-second confirmation window, counted down by frame time. At zero the
					// dialog is closed; if the callback has not set ok, it stays false and the
					// change is reverted.
					float	limit = 10.0f;
					string	reso = (bHigh)?Text.Get("OptionSettingsResolution2"):Text.Get("OptionSettingsResolution3");
					string	message = string.Format(Text.Get("OptionSettingsResolution4"), reso);
					dYesNoDialogSubmitProcess	callback = delegate (bool yes) {
						ok = yes;
					};
					GenericUI.ShowYesNoDialog(Text.Get("OptionSettingsResolution1"), message, callback, 1);
					while (GenericUI.IsShowDialog)
					{
						yield return null;
						limit -= Time.deltaTime;
						if (limit <= 0.0f)
						{
							GenericUI.CloseYesNoDialog();
						}
					}
					if (!ok)
					{
						GenericUI.FadeOut (0.0f);
						while (GenericUI.IsFadePlaying)
							yield return null;
						// Reverting writes the opposite flag, e.g. a refused switch to high sets
						// HighResolution back to false, and ResetResolution brings the panel back
						// in line.
						ParamManager.Option.SetFlag(ePlayerOptionFlag.HighResolution, (bHigh == false));
						ParamManager.Option.Apply();
						yield return null;
						m_UISettings.ResetResolution();
						GenericUI.FadeIn (0.0f);

						string	revertedReso = (!bHigh)?Text.Get("OptionSettingsResolution2"):Text.Get("OptionSettingsResolution3");
						message = string.Format(Text.Get("OptionSettingsResolution5"), revertedReso);
						GenericUI.ShowCommonDialog(Text.Get("OptionSettingsResolution1"), message, 3, false);
						while (GenericUI.IsShowDialog)
							yield return null;
					}

					m_UISettings.CanSetting = true;
				}
				else if (m_UICommon.PressMenu()) {
					yield return cGameManager.StartCoroutine (m_UICommon.executeMenu ());
					if (m_UICommon.NextScene != string.Empty) {
						NextScene = m_UICommon.NextScene;
						break;
					} 
				}
				// UIの閉じるボタンが押されたか
				else if (m_UICommon.PressReturn())
				{
					NextScene = "HomeOptionTop";
					break;
				}

				yield return null;
			}

			// Options are saved on every exit route, once the loop ends.
			ParamManager.Option.Save();

			// フェードアウト
			GenericUI.FadeOut (0.0f);
			while (GenericUI.IsFadePlaying)
				yield return null;

			// 生成したプレハブを破棄
			m_UISettings.Hide(0.0f);
			m_UICommon.Hide(0.0f);

			// ボイス用キューシートの破棄
			cSoundManager.GetInstance().ReleaseCueSheet(m_CueSheetName);

			// 退場演出待ち
			while (IsLastHideWait())
				yield return null;

			// 次のシーンへ
			if (NextScene == "HomeOptionTop") {
				// Returning to the option menu loads it additively; other targets use NextScene's
				// default mode.
				SceneManager.NextScene(NextScene, eSceneMode.Additive);
			} else {
				SceneManager.NextScene(NextScene);
			}
		}

		/**
		 * 登場演出待ち
		 */
		protected override bool IsFirstShowWait()
		{
			return false;
		}

		/**
		 * 退場演出待ち
		 */
		protected override bool IsLastHideWait()
		{
			return	false;
		}
	}
}
