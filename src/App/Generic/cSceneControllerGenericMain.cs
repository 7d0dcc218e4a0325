/*
 * Hosts the app-wide overlay layer and its services: fades, a flash, three kinds of dialog, line
 * messages, loading, tips, download and connecting indicators, a full-screen touch guard, touch
 * particles, movie playback, the menu opened from the global menu button and mission-clear
 * banners. Load builds every overlay once from the "UI/Generic" bundle and keeps the two root
 * objects alive across scene loads; Exec then waits for the overlays to finish initializing and
 * runs the per-frame touch-particle and mission-clear work until the controller is destroyed. Most
 * public methods simply forward to the matching prefab controller, and the indicator methods do
 * nothing before Load has completed. Loading, connecting and download share one reference-counted
 * touch guard and switch device sleep off while shown.
 */
namespace Samurai.App.Generic
{
    using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;


	public class cSceneControllerGenericMain : aSceneController
	{

		/// <summary>
		/// Assigned only at the very end of a Load that actually builds the overlays, so
		/// GetInstance returns null until every prefab and the particle settings exist.
		/// </summary>
		private static cSceneControllerGenericMain g_instance = null;
		public static  cSceneControllerGenericMain GetInstance() { return g_instance; }


		private bool m_initialize = false;
		private bool m_localInitialize = false;
		private GameObject m_GenericRootObject = null;
		public GameObject RootObject { get { return m_GenericRootObject; } }
		private GameObject m_GenericEffect3DRootObject = null;
		public GameObject Effect3DRootObject { get { return m_GenericEffect3DRootObject; } }
		/// <summary>
		/// True only once Load has built the prefabs and Exec has seen them all report
		/// initialization ended.
		/// </summary>
		public bool IsInitialize { get { return m_initialize && m_localInitialize; } }

		// フェード
		private cPrefabControllerGenericFade m_Fade = null;
		/*!
		 * フェード処理が動いているか
		 * @return true:動いている
		 */
		public bool IsFadePlaying { get { return m_Fade.IsPlaying; } }
		/*!
		 * フェードをクリアする
		 */
		public void FadeClear()
		{
			// Fully transparent start and end colours with a zero duration make Hide clear the
			// overlay at once; the defaults are restored afterwards so later FadeIn and FadeOut
			// calls animate normally.
			Color tmp_color = new Color(0.0f, 0.0f, 0.0f, 0.0f);

			// プロパティを消す
			m_Fade.SetFadeProperty(tmp_color, tmp_color, 0.0f);
			m_Fade.Hide(0.0f);

			// プロパティをデフォルトに戻す
			m_Fade.SetFadeDefautlProperty();
		}
		/*!
		 * 画面を黒にする
		 */
		public void FadeBlackOut()
		{
			// プロパティを消す
			m_Fade.SetFadeProperty(Color.black, Color.black, 0.0f);
			// Same pattern as FadeClear but with black and Show, so the screen turns black
			// instantly.
			m_Fade.Show(0.0f);

			// プロパティをデフォルトに戻す
			m_Fade.SetFadeDefautlProperty();
		}
		/*!
		 * フェードされているか
		 */
		public bool IsFadeShow()
		{
			return m_Fade.IsShow;
		}
		/*!
		 * フェードのプロパティ（初期色、最終色、時間）を設定
		 * @param Color fromColor 開始色
		 * @param Color toColor 最終色
		 * @param float duration 時間（秒）
		 */
		public void SetFadeProperty(Color fromColor, Color toColor, float duration)
		{
			m_Fade.SetFadeProperty(fromColor, toColor, duration);
		}
		/*!
		 * フェードイン、フェードアウトの時間を変更（開始色、最終色は変更しない）
		 * @param duration 時間（秒）
		 */
		public void SetFadeDuration(float duration)
		{
			m_Fade.SetFadeDuration(duration);
		}
		/*!
		 * フェードのプロパティをデフォルトに戻す
		 */
		public void SetFadeDefaultProperty()
		{
			m_Fade.SetFadeDefautlProperty();
		}
		/*!
		 * フェードの実行（フェードインする）
		 */
		public void FadeIn(float delay=0.0f)
		{
			// Fading in means hiding the overlay, and fading out means showing it.
			m_Fade.Hide(delay);
		}
		/*!
		 * フェードの実行（フェードアウトする）
		 */
		public void FadeOut(float delay=0.0f)
		{
			m_Fade.Show(delay);
		}
		/*!
		 * フェードインの呼び出しが来ていないか
		 */
		public bool IsNotCalledFadeIn { get { return m_Fade.IsHide == false; } }
		/*!
		 * フェードアウトの呼び出しが来ていないか
		 */
		public bool IsNotCalledFadeOut { get { return m_Fade.IsHide; } }

		// フラッシュ
		private cPrefabControllerGenericFade m_Flash = null;
		/*!
		 * フラッシュ
		 */
		public void Flash(float wait = 0.0f, float delay = 0.0f)
		{
			// Half-transparent white fading to fully transparent white over FLASH_LENGTH, 0.5
			// seconds, on a second instance of the fade prefab so it does not disturb m_Fade.
			m_Flash.SetFadeProperty(new Color(1.0f, 1.0f, 1.0f, 0.5f), new Color(1.0f, 1.0f, 1.0f, 0.0f), FLASH_LENGTH);
			m_Flash.ReserveShow(wait, delay);
		}
		private const float FLASH_LENGTH = 0.5f;

		// ダイアログ
		private cPrefabControllerGenericCommonDialog m_CommonDialog = null;
		/// <summary>
		/// A dialog that is already open is left untouched and false is returned; otherwise text
		/// and buttons are set, the dialog opens with a sound and its visible state is returned.
		/// </summary>
		private bool ShowCommonDialog_local(string title, string text, cPrefabControllerGenericCommonDialog.eType type)
		{
			// すでに表示中の場合は更新しない
			if(m_CommonDialog.IsShow) return false;

			// テキストセット
			m_CommonDialog.SetText(title, text);
			// ボタンセット
			m_CommonDialog.SetButton(type);			

			// 開く
			m_CommonDialog.Show(0.0f);
            SoundManager.PlaySE("se009");

            return m_CommonDialog.IsShow;
		}
		public bool ShowCommonDialog(string title, string text, cPrefabControllerGenericCommonDialog.eType type, dCommonDialogSubmitProcess process)
		{
			// すでに表示中の場合は更新しない
			if (m_CommonDialog.IsShow) return false;

            // This overload alone installs a submit callback; the other common-dialog methods go
            // through ShowCommonDialog_local, which never sets one.
            m_CommonDialog.SetSubmitProcess(process);

			// テキストセット
			m_CommonDialog.SetText(title, text);
			// ボタンセット
			m_CommonDialog.SetButton(type);

			// 開く
			m_CommonDialog.Show(0.0f);
            SoundManager.PlaySE("se009");

			return m_CommonDialog.IsShow;
		}
		public bool ShowCommonDialog(string title, string text, int line = 3, bool button = false)
		{
			// button true gives a single OK button, false a dialog with no buttons.
			cPrefabControllerGenericCommonDialog.eType type = (cPrefabControllerGenericCommonDialog.eType.Ok);
			if (button == false)
			{
				type = (cPrefabControllerGenericCommonDialog.eType.NoButton);
			}

			return ShowCommonDialog_local(title, text, type);
		}
		public bool ShowCancelDialog(string title, string text)
		{
			return ShowCommonDialog_local(title, text, cPrefabControllerGenericCommonDialog.eType.Cancel);
		}
		public bool ShowCloseDialog(string title, string text)
		{
			return ShowCommonDialog_local(title, text, cPrefabControllerGenericCommonDialog.eType.Close);
		}
		public bool ShowRetryDialog(string title, string text)
		{
			return ShowCommonDialog_local(title, text, cPrefabControllerGenericCommonDialog.eType.Retry);
		}
		public bool ShowReturnDialog(string title, string text)
		{
			return ShowCommonDialog_local(title, text, cPrefabControllerGenericCommonDialog.eType.Return);
		}
		public bool ShowOkDialog(string title, string text)
		{
			return ShowCommonDialog_local(title, text, cPrefabControllerGenericCommonDialog.eType.Ok);
		}
		public bool ShowDialogNoButton(string title, string text)
		{
			return ShowCommonDialog_local(title, text, cPrefabControllerGenericCommonDialog.eType.NoButton);
		}

		// Yes/Noダイアログ
		private cPrefabControllerGenericYesNoDialog m_YesNoDialog = null;
		/// <summary>
		/// Same flow as the common dialog, but the submit callback is always set and the sound
		/// plays before Show.
		/// </summary>
		private bool ShowYesNoDialog_local(string title, string text, dYesNoDialogSubmitProcess process, cPrefabControllerGenericYesNoDialog.eType type)
		{
			// すでに表示中の場合は更新しない
			if (m_YesNoDialog.IsShow) return false;

			// テキストセット
			m_YesNoDialog.SetText(title, text);
			// ボタンセット
			m_YesNoDialog.SetSubmitProcess(process);
			m_YesNoDialog.SetButton(type);

			// SE
            SoundManager.PlaySE("se009");

            // 開く
            m_YesNoDialog.Show(0.0f);

			return m_YesNoDialog.IsShow;
		}
		public bool ShowYesNoDialog(string title, string text, dYesNoDialogSubmitProcess process, int line = 1)
		{
			return ShowYesNoDialog_local(title, text, process, cPrefabControllerGenericYesNoDialog.eType.YesNo);
		}
		public bool ShowOkCancelDialog(string title, string text, dYesNoDialogSubmitProcess process, int line = 1)
		{
			return ShowYesNoDialog_local(title, text, process, cPrefabControllerGenericYesNoDialog.eType.OkCancel);
		}
		public bool ShowRetryReturnDialog(string title, string text, dYesNoDialogSubmitProcess process, int line = 1)
		{
			return ShowYesNoDialog_local(title, text, process, cPrefabControllerGenericYesNoDialog.eType.RetryReturn);
		}
		public void CloseYesNoDialog()
        {
            // Hide is only requested while the dialog is open.
            if (this.m_YesNoDialog.IsShow)
            {
                this.m_YesNoDialog.Hide(0f);
            }
        }

		// テキストダイアログ
		private cPrefabControllerGenericTextDialog m_TextDialog = null;
		public bool ShowTextDialog(string title, string text, bool autodivide=true)
		{
			// すでに表示中の場合は更新しない
			if (m_TextDialog.IsShow) return false;

			// テキストセット
			if (autodivide)
			{
				// With autodivide the text dialog controller splits the text itself; otherwise
				// title and text are passed unchanged.
				m_TextDialog.SetText_AutoDivide(title, text);
			}
			else
			{
				m_TextDialog.SetText(title, text);
			}

			// 開く
			m_TextDialog.Show(0.0f);

			return m_TextDialog.IsShow;
		}

		/// <summary>
		/// True while any of the common, yes/no or text dialogs is open.
		/// </summary>
		public bool IsShowDialog { get { return m_CommonDialog.IsShow || m_YesNoDialog.IsShow || m_TextDialog.IsShow; } }

		/*!
         * ダイアログコールバックセット
         */
		public void SetTextDialogLinkCallback(Samurai.UI.cMbOnClickListener.Callback func) 
		{
			m_TextDialog.SetLinkCallback(func);
		}

		// ライン上のメッセージ
		private cPrefabControllerGenericLineMessage m_LineMessage = null;
		/*!
         * ラインメッセージ出力
         * @param text        出力テキスト
         * @param erase_time  自動消去時間
         * @param pos         出力位置
         */
		public void ShowLineMessage(string text, float erase_time = LineMessage_EraseTime, eLineMessagePosition pos = eLineMessagePosition.Top)
		{
			// Defaults to a 4-second automatic erase at the top position.
			m_LineMessage.Open(text, erase_time, pos);
		}
		private const float LineMessage_EraseTime = 4f;
		/*!
         * ラインメッセージ消去
         */
		public void HideLineMessage()
		{
			if ((m_LineMessage.IsHide == false))
			{
				m_LineMessage.Hide(0.0f);
			}
		}

		// ローディング
		private cPrefabControllerGenericLoading m_Loading = null;
		/*!
         * ローディングの出力
         * @param flag true:表示　false:非表示
         */
		public void ShowLoading(bool flag)
		{
			// Ignored until Load has finished, because m_Loading and m_Tips are still null before
			// then.
			if ((m_initialize == false))
			{
				return;
			}

			// While tips are showing, a request to show loading takes the hide path, so the two
			// never appear together.
			if (flag == true && m_Tips.IsShow == false)
			{
				m_Loading.Show(0.0f);
				this.SetEnabledTouchFullscreen(true);
                cUtility.DisableSleep();
			}
			else
			{
				m_Loading.Hide(0.0f);
				this.SetEnabledTouchFullscreen(false);
                cUtility.EnableSleep();
            }
			// Each call moves the touch-guard counter twice: showing runs the increment in the
			// branch and again here, for +2, and hiding gives −2; with tips showing, a show
			// request nets 0.
			this.SetEnabledTouchFullscreen(flag);
		}
		/*!
         * ローディング表示状態の判定
         * @return true:表示中　false:非表示
         */
		public bool IsLoadingShow()
		{
			if ((m_initialize == false))
			{
				return false;
			}

			return m_Loading.IsShow;
		}

		// TIPS
		private cPrefabControllerGenericTips m_Tips = null;
		/*!
         * Tips出力
         * @param flag true:表示　false:非表示
         */
		public void ShowTips(bool flag)
		{
			if ((m_initialize == false))
			{
				return;
			}

			if (flag == true)
			{
				// Loading is hidden before the tips open so the two overlays do not stack.
				if (IsLoadingShow())
				{
					ShowLoading(false);
				}

				m_Tips.Show(0.0f);
                cUtility.DisableSleep();
			}
			else
			{
				m_Tips.Hide(0.0f);
                cUtility.EnableSleep();
            }
		}
		/*!
         * Tips表示状態の判定
         * @return true:表示中　false:非表示
         */
		public bool IsTipsShow()
		{
			if ((m_initialize == false))
			{
				return false;
			}

			return m_Tips.IsShow;
		}

		private cPrefabControllerGenericDownload m_Download = null;	// タイトル画面のLoadingのクラス
		/*!
         * ローディングの出力
         * @param flag true:表示　false:非表示
         * @param speed_rate 進行スピードレート。0.5なら0.5倍ではしる
		 * @param reset      リセットするかどうか。ただしい値を知りたいなら表示する前に問い合わせること
		 * @param target     表示完了%。デフォルトは99%でカウントアップが進む。
         */
		public void ShowDownload(bool flag, float speed=1.0f, bool reset=true, float target=0.99f)
		{
			if ((m_initialize == false))
			{
				return;
			}

			// The speed rate is applied on every call, the hide path included.
			m_Download.IncreaseSpeedRate = speed;
			if (flag == true)
			{
				// A reset first forces the bar to 0, then the target is set, so with the defaults
				// the bar counts up from 0% toward 99%.
				if(reset) m_Download.setProgressBarWidth(0f);	// 強制的に0%に持って行く。
				m_Download.setProgressBarWidth(target);		// 目標の%まで上げていく。
				m_Download.Show(0.0f);
                cUtility.DisableSleep();
			}
			else
            {
                // Hiding does not call Hide; it drives the bar to 100%, and the touch guard is
                // released below.
                m_Download.setProgressBarWidth(1.0f);
                cUtility.EnableSleep();
            }
			this.SetEnabledTouchFullscreen(flag);
		}
		/*!
		 * 外部から%を変更する
		 */
		public void SetDownloadTargetRate(float rate)
		{
			if (IsDownloadShow())
			{
				m_Download.setProgressBarWidth(rate);
			}
		}
		/*!
		 * 外部から%を変更する（すぐに増やすためのもの）。
		 * 値が大きい方がセットされる
		 */
		public void SetDownloadTargetRateDirectRise(float rate)
		{
			// Locking on m_Download serializes callers of this method. The requested rate is
			// scaled by the current target, so a target of 0.99 and rate 0.5 ask for 0.495.
			lock(m_Download) {
				if (IsDownloadShow())
				{
					// 指定最大＊指定率でセットされる
					m_Download.setProgressBarWidthDirectRiseOnly(m_Download.TargetRate * rate);
				}
			}
		}
		/*!
         * ローディング表示状態の判定
         * @return true:表示中　false:非表示
         */
		public bool IsDownloadShow()
		{
			if ((m_initialize == false))
			{
				return false;
			}

			return m_Download.IsShow;
		}
		/*!
         * ダウンロードの時のみ擬似的な％。
         * @param rate 割合 0.0f ～ 1.0f
         */
		public void SetDownloadProgress(float rate)
		{
			// Unlike the other download methods this checks only for null, not for initialization
			// or visibility.
			if (m_Download != null)
			{
				m_Download.setProgressBarWidth(rate);
			}
		}

		// コネクティング
		private cPrefabControllerGenericConnecting m_Connecting = null;
		private cPrefabControllerGenericConnecting m_ConnectingDLC = null;
		private bool m_isShowConnecting = false;
		private bool m_isShowConnectingDLC = false;
		/*!
         * コネクティングの出力
         * @param flag true:表示　false:非表示
         */
		public void ShowConnecting(bool flag)
		{
			if ((m_initialize == false))
			{
				return;
			}

			if (flag == true)
			{
				// Connecting is shown with the loading overlay, not m_Connecting, and its own flag
				// records the state for IsConnectingShow.
				m_Loading.Show(0.0f);//本来コネクティング用のシーンを入れなければいけないが、対応しきれなかったので暫定にローディングを使用しています。
				m_isShowConnecting = true;
				this.SetEnabledTouchFullscreen(true);
                cUtility.DisableSleep();
			}
			else
			{
				m_Loading.Hide(0.0f);//本来コネクティング用のシーンを入れなければいけないが、対応しきれなかったので暫定にローディングを使用しています。
				this.SetEnabledTouchFullscreen(false);
				m_isShowConnecting = false;
                cUtility.EnableSleep();
            }
		}

		/// <summary>
		/// Also uses the loading overlay but leaves the touch-guard counter unchanged.
		/// </summary>
		public void ShowConnectingDLC(bool flag)
		{
			if ((m_initialize == false))
			{
				return;
			}
			
			if (flag == true)
			{
				m_Loading.Show(0.0f);//本来コネクティング用のシーンを入れなければいけないが、対応しきれなかったので暫定にローディングを使用しています。
				m_isShowConnectingDLC = true;
                cUtility.DisableSleep();
			}
			else
			{
				m_isShowConnectingDLC = false;
				m_Loading.Hide(0.0f);//本来コネクティング用のシーンを入れなければいけないが、対応しきれなかったので暫定にローディングを使用しています。
				
                cUtility.EnableSleep();
            }
		}
		/*!
         * コネクティング表示状態の判定
         * @return true:表示中　false:非表示
         */
		public bool IsConnectingShow()
		{
			if ((m_initialize == false))
			{
				return false;
			}

			// True while either normal or DLC connecting has been requested.
			return m_isShowConnecting || m_isShowConnectingDLC;
		}

		/*!
         * タッチ禁止
         */
		private cPrefabControllerGenericTouchFullscreen m_TouchFullscreen = null;
		/// <summary>
		/// Counts outstanding enable requests for the full-screen touch guard.
		/// </summary>
		private int m_TouchFullscreenCount = 0;
		public void SetEnabledTouchFullscreen(bool flag)
		{
			// フルスクリーンタッチ
			if (flag)
			{
				// Only the first enable turns the guard on. For example, two enables followed by
				// one disable leave the count at 1 and the guard still on.
				if (++m_TouchFullscreenCount == 1)
				{
					m_TouchFullscreen.SetSafeActive(true);
					m_TouchFullscreen.PressClear();
				}
			}
			if (!flag)
			{
				// The guard turns off when the count reaches zero or below, and the count is
				// clamped back to 0 so extra disables cannot build up a negative debt.
				if (--m_TouchFullscreenCount <= 0)
				{
					m_TouchFullscreen.SetSafeActive(false);
					m_TouchFullscreen.PressClear();
					m_TouchFullscreenCount = 0;
				}
			}
		}
		/// <summary>
		/// Reports whether the guard object registered a press.
		/// </summary>
		public bool IsTouchFullscreen { get { return m_TouchFullscreen.Press; } }

		/*!
		 * タッチパーティクル
		 */
		private cSoCommonSettings m_Particles = null;
		public cSoCommonSettings Particles { get { return m_Particles; } }

		/// <summary>
		/// Seconds between trail particles while the touch moves.
		/// </summary>
		private const float TouchMoveCount = 0.1f;	// タッチ中の頻度
		private cMbParticleController m_TouchParticle1 = null;	//通常のタッチ
		private cMbParticleController m_TouchParticle2 = null;	//ホールドのタッチ
		private cInput.eState m_TouchState = cInput.eState.None;
		/// <summary>
		/// Counts down with frame time; it starts at 0, so the first Move frame spawns a particle
		/// straight away.
		/// </summary>
		private float m_TouchMoveCount = 0f;// タッチ中のカウント

		// 動画プレイ
		private cPrefabControllerGenericMovie m_Movie = null;
		/// <summary>
		/// Must be run as a coroutine. It shows the movie overlay, loads the file, plays it, waits
		/// while the player reports waiting, then polls every frame until playback ends or
		/// skipCallback returns true; device sleep stays off for that time.
		/// </summary>
		public System.Collections.IEnumerator MoviePlay(string path, bool loop = false, System.Func<bool> skipCallback = null)
		{
			m_Movie.Show(0.0f);

			yield return cGameManager.StartCoroutine(m_Movie.movie.Load(path));

            cUtility.DisableSleep();

            // ループ
            m_Movie.movie.loop = loop;
			m_Movie.movie.Play();

			// Playback is not considered over while the player is still waiting; otherwise the
			// isPlaying loop below could end at once.
			while (m_Movie.movie.isWaiting)
			{
				yield return null;
			}

			while (m_Movie.movie.isPlaying)
			{

				// スキップキャッチ
				if (skipCallback != null)
				{
					// A true result stops the movie and leaves the loop, so the unload and hide
					// below still run.
					if (skipCallback())
					{
						// ストップ
						m_Movie.movie.Stop();
						break;
					}
				}

				yield return null;
			}

            // Runs on both normal end and skip, restoring sleep, freeing the movie and hiding the
            // overlay.
            cUtility.EnableSleep();

            m_Movie.movie.Unload();

            m_Movie.Hide(0.0f);
		}

		// ユーザー作成プレハブ
		private List<GameObject> m_GenericPrefabList = new List<GameObject>();

		public override IEnumerator Load()
		{
			// Polls each frame until the base class allows loading.
			while ((LoadWait == false)) { yield return null; }

			// 初期化済みなら終了。
			if (m_initialize)
			{
				// A repeated Load only signals completion and keeps the existing overlays.
				LoadEnd();
				yield break;
			}

			cAssetBundle ab = ResourceManager.LoadDirectory("UI/Generic");	// アセットバンドルを返してくれる。
			// Waits for the bundle itself, then for the named assets requested below.
			while (ab.IsLoading) { yield return null; }								// イメージロード完了を待つだけ

			// 必要なイメージファイルをロードする
			ab.LoadAssetAsync(new string[] { "Generic Root", "GenericUIEffect3D Root", "Fade", "YesNoDialog", "TextDialog", "LineMessage", "TouchFullscreen", "Loading", "Tips", "Download", "Connecting", "Movie", "Generic001" });
			while (ab.IsLoadingAssets) { yield return null; }

			// ルートオブジェクトの設定
			GameObject grObj = (GameObject)GameObject.Instantiate(ab.GetObjectFromName("Generic Root"));
			grObj.name = "Generic Root";
			// DontDestroyOnLoad keeps the root alive across Unity scene changes, so the overlays
			// persist for the life of the app.
			GameObject.DontDestroyOnLoad(grObj);
			m_GenericRootObject = grObj;

			// UIEffect3dルートオブジェクトの設定
			grObj = (GameObject)GameObject.Instantiate(ab.GetObjectFromName("GenericUIEffect3D Root"));
			grObj.name = "GenericUIEffect3D Root";
			GameObject.DontDestroyOnLoad(grObj);
			m_GenericEffect3DRootObject = grObj;

			// フェードプレハブ作成
			m_Fade = new cPrefabControllerGenericFade(this);
			// Every prefab is created the same way: new controller, instantiate on the Generic
			// layer, and record its object in m_GenericPrefabList so ResetAppearance keeps it.
			ResourceManager.InstantiatePrefabUI(
				ab.GetObjectFromName("Fade")
				, m_Fade
				, eLayer.Generic
				, string.Empty);
			m_GenericPrefabList.Add(m_Fade.Object);
			
			// フラッシュプレハブ作成
			m_Flash = new cPrefabControllerGenericFade(this);
			// The flash reuses the "Fade" prefab, renamed and deactivated until Flash is called.
			ResourceManager.InstantiatePrefabUI(
				ab.GetObjectFromName("Fade")
				, m_Flash
				, eLayer.Generic				
				, string.Empty);
			m_Flash.Object.name = "Flash";
			m_Flash.SetSafeActive(false);
			m_GenericPrefabList.Add(m_Flash.Object);

			// ダイアログプレハブ作成
			m_CommonDialog = new cPrefabControllerGenericCommonDialog(this);
			// The common dialog reuses the "YesNoDialog" prefab under the name "CommonDialog".
			ResourceManager.InstantiatePrefabUI(
				ab.GetObjectFromName("YesNoDialog")
				, m_CommonDialog
				, eLayer.Generic
				, string.Empty);
			m_CommonDialog.Object.name = "CommonDialog";
			m_GenericPrefabList.Add(m_CommonDialog.Object);

			// Yes/Noダイアログプレハブ作成
			m_YesNoDialog = new cPrefabControllerGenericYesNoDialog(this);
			ResourceManager.InstantiatePrefabUI(
				ab.GetObjectFromName("YesNoDialog")
				, m_YesNoDialog
				, eLayer.Generic
				, string.Empty);
			m_GenericPrefabList.Add(m_YesNoDialog.Object);

			// テキストダイアログプレハブ作成
			m_TextDialog = new cPrefabControllerGenericTextDialog(this);
			ResourceManager.InstantiatePrefabUI(
				ab.GetObjectFromName("TextDialog")
				, m_TextDialog
				, eLayer.Generic
				, string.Empty);
			m_GenericPrefabList.Add(m_TextDialog.Object);

			// ラインメッセージ作成
			m_LineMessage = new cPrefabControllerGenericLineMessage(this);
			ResourceManager.InstantiatePrefabUI(
				ab.GetObjectFromName("LineMessage")
				, m_LineMessage
				, eLayer.Generic
				, string.Empty);
			m_GenericPrefabList.Add(m_LineMessage.Object);

            // TouchFullscreen
            m_TouchFullscreen = new cPrefabControllerGenericTouchFullscreen(this);
			ResourceManager.InstantiatePrefabUI(ab.GetObjectFromName("TouchFullscreen"), m_TouchFullscreen, eLayer.Generic, string.Empty);
			// The touch guard object is shown once here; SetEnabledTouchFullscreen then switches
			// it on and off with SetSafeActive.
			m_TouchFullscreen.Show(0);
			m_GenericPrefabList.Add(m_TouchFullscreen.Object);

			// Loading
			m_Loading = new cPrefabControllerGenericLoading(this);		// プレハブを作る
			ResourceManager.InstantiatePrefabUI(
				ab.GetObjectFromName("Loading")
				, m_Loading
				, eLayer.Generic
				, string.Empty);
			// Loading, tips, download and both connecting overlays start hidden.
			m_Loading.Hide(0.0f);
			m_GenericPrefabList.Add(m_Loading.Object);

			// Tips
			m_Tips = new cPrefabControllerGenericTips(this);
			ResourceManager.InstantiatePrefabUI(
				ab.GetObjectFromName("Tips")
				, m_Tips
				, eLayer.Generic
				, string.Empty);
			m_Tips.Hide(0.0f);
			m_GenericPrefabList.Add(m_Tips.Object);

			// Download
			m_Download = new cPrefabControllerGenericDownload(this);		// タイトル画面のプレハブを作る
			ResourceManager.InstantiatePrefabUI(
				ab.GetObjectFromName("Download")
				, m_Download
				, eLayer.Generic
				, string.Empty);
			m_Download.Hide(0.0f);
			m_GenericPrefabList.Add(m_Download.Object);

			// Connecting
			m_Connecting = new cPrefabControllerGenericConnecting(this);
			ResourceManager.InstantiatePrefabUI(
				ab.GetObjectFromName("Connecting")
				, m_Connecting
				, eLayer.Generic
				, string.Empty);
			m_Connecting.Hide(0.0f);
			m_GenericPrefabList.Add(m_Connecting.Object);

			m_ConnectingDLC = new cPrefabControllerGenericConnecting(this);
			// Second instance of the "Connecting" prefab, given a name argument to tell it apart.
			ResourceManager.InstantiatePrefabUI(
				ab.GetObjectFromName("Connecting")
				, m_ConnectingDLC
				, eLayer.Generic
				, "ConnectingDLC");
			m_ConnectingDLC.Hide(0.0f);
			m_GenericPrefabList.Add(m_ConnectingDLC.Object);

			// 動画
			m_Movie = new cPrefabControllerGenericMovie(this);
			ResourceManager.InstantiatePrefabUI(
				ab.GetObjectFromName("Movie")
				, m_Movie
				, eLayer.Generic
				, string.Empty);
			m_GenericPrefabList.Add(m_Movie.Object);

			// パーティクルデータ
			m_Particles = ab.GetObjectFromName("Generic001") as cSoCommonSettings;
			// Particle settings must finish initializing before the overlays count as loaded,
			// since touch particles come from them.
			yield return m_Particles.Initialize();

			// ローカルアセットバンドル開放
			ab.Unload(false);

			// LoadEnd runs before the flags are set.
			LoadEnd();
			// 初期化完了
			m_initialize = true;
			g_instance = this;
		}

		//-------------------------
		// ハンバーガーメニュー
		public System.Collections.IEnumerator LoadGenericMenu()
		{
			// Creating the menu a second time is skipped; UnloadGenericMenu must be called first
			// to rebuild it.
			if (m_GenericMenu != null) 
			{
				yield break;
			}

			// ハンバーガー
			m_GenericMenu = new Samurai.App.HomeMain.cPrefabControllerHomeMainUIGenericMenu(this);

			// After Create finishes, the coroutine keeps yielding until the menu reports itself
			// initialized.
			yield return cGameManager.StartCoroutine(
				m_GenericMenu.Create()
			);
			while (!m_GenericMenu.IsInitialize) 
			{
				yield return null;
			}
		}
		public bool IsNotExistGenericMenu
		{
			get { return m_GenericMenu == null; }
		}
		public void UnloadGenericMenu()
		{
			if (m_GenericMenu != null)
			{
				// Destroys the menu and clears the field so IsNotExistGenericMenu becomes true and
				// LoadGenericMenu can build it again.
				m_GenericMenu.Destroy(true);
				m_GenericMenu = null;
			}
		}
		//-------------------------

		// 画面遷移ごとに変化する所。
		// 演出はそれぞれ必要ないので、ボタンの情報や演出を切り替える処理はここで行う。
		private cPrefabControllerGenericUIMissionClear m_MissionClear = null;
		//
		private Samurai.App.HomeMain.cPrefabControllerHomeMainUIGenericMenu m_GenericMenu = null;
		//
		public override IEnumerator Exec()
		{
			// Polls each frame until the base class allows execution.
			while (!ExecWait) { yield return null; }

			// Repeats each frame: assume done, then clear the flag if any prefab other than the
			// fade and flash has not finished initializing.
			while (m_localInitialize == false)
			{
				m_localInitialize = true;
				foreach (var p in m_arrPrefab)
				{
					if (p == m_Fade) continue;	// フェードは抜かす
					if (p == m_Flash) continue;	// フェードは抜かす
					if (p.IsInitializeEnded == false) m_localInitialize = false;
				}

				yield return null;
			}

			// ローディングを非表示に
			ShowLoading(false);

			// The DLC connecting overlay's touch guard is turned off here.
			m_ConnectingDLC.SetActiveTouchGuard(false);	// DLCインストール画面ではバーガーメニューを触れるようにする。

			// 破棄までとどまる
			while (!IsDestroy)
			{

				// タッチパーティクル
				UpdateTouchParticle();

				// ミッションクリア
				if (m_MissionClear != null && m_MissionClear.IsFinished)
				{
					// A finished mission-clear banner is destroyed so the next EntryMissionClear
					// creates a fresh one.
					m_MissionClear.Destroy(true);
					m_MissionClear = null;
				}

				yield return null;
			}
			//-------------------------
			//ここから破棄
			
			// ミッションクリア
			if (m_MissionClear != null)
			{
				// 破棄時は初期化待ち
				while (!m_MissionClear.IsInitialize) { yield return null; }
				// During teardown the banner is destroyed only after it has finished initializing,
				// then the particle settings are released.
				m_MissionClear.Destroy(true);
				m_MissionClear = null;
			}
			
            // パーティクル開放
			m_Particles.Uninitialize();
        }

		// フェードイン待ちをするかどうか
		protected override bool IsFirstShowWait()
		{
			return false;
		}

		// フェードアウト待ちをするかどうか
		protected override bool IsLastHideWait()
		{
			return false;
		}

		/*!
         * タッチパーティクルの更新
         */
		private void UpdateTouchParticle()
		{
			//タッチを取得
			Vector2 touchPos;
			// The current touch state is compared with the one stored last frame to detect
			// transitions.
			cInput.eState state = cInput.GetStateAndScreenPosition(out touchPos);
			if (m_TouchState != state)
			{//ステートに変化があった場合
				m_TouchState = state;

                // Any transition to a state other than None stops the hold particle; a switch to
                // None leaves the particles as they are.
                if (m_TouchState != cInput.eState.None)
                {
                    DestroyParticle(m_TouchParticle2);
                    m_TouchParticle2 = null;

                    if (state == cInput.eState.Press)
                    {//プレスの場合
						//既に演出がある場合は破棄しておいて再生
						DestroyParticle(m_TouchParticle1);
						// Press replaces any current tap particle with a new one at the touch
						// point.
						m_TouchParticle1 = CreateParticle("UE_Tap04", (float)touchPos.x, (float)touchPos.y);
					}
					else if (state == cInput.eState.Hold)
					{//ホールドの場合
						// Hold creates the hold particle, which the next state change stops.
						m_TouchParticle2 = CreateParticle("UE_Tap02", (float)touchPos.x, (float)touchPos.y);
					}
					else if (state == cInput.eState.Release)
					{//リリースの場合
						// The release particle is not stored and is left to run on its own; the
						// press particle is stopped.
						CreateParticle("UE_Tap03", (float)touchPos.x, (float)touchPos.y);

						//演出を破棄
						DestroyParticle(m_TouchParticle1);
						m_TouchParticle1 = null;
					}
				}
			}
			else
			{//ステートに変化が無い場合
				// Only a steady Move state spawns trail particles, one every TouchMoveCount
				// seconds, and drags the press particle along.
				if (m_TouchState == cInput.eState.Move)
				{//ムーブの場合
					// The countdown carries over between moves because it is only refilled when it
					// runs out.
					m_TouchMoveCount -= Time.deltaTime;
					if (m_TouchMoveCount <= 0.0f)
					{
						m_TouchMoveCount = TouchMoveCount;
						CreateParticle("UE_Tap01", (float)touchPos.x, (float)touchPos.y);
					}

					if(m_TouchParticle1 != null)
					{//演出がある場合は追尾
						// The screen position is converted at the UI effect camera's near plane
						// and flattened to z = 0 so the particle follows the finger.
						Camera uiCamera = cUtility.GetRootCamera(eLayer.GenericUIEffect3D, true);
						Vector3 pos = uiCamera
							.ScreenToWorldPoint(new Vector3((float)touchPos.x, (float)touchPos.y, uiCamera.nearClipPlane));
						pos.z = 0.0f;
						m_TouchParticle1.gameObject.transform.position = pos;
					}
				}
			}
		}

		/*!
         * タッチの状態を取得
         */
		public cInput.eState TouchState { get { return m_TouchState; } }
        /*!
         * タッチしているか
         */
		public bool Tap { get { return m_TouchState == cInput.eState.Release; } }

        /*!
         * パーティクルの作成
         * @param name      パーティクルの名前
         * @param x         ローカルX座標
         * @param y         ローカルY座標
         */
		private cMbParticleController CreateParticle(string name, float x, float y)
		{
            // All touch particles are placed through the GenericUIEffect3D root camera.
            Camera c = cUtility.GetRootCamera(eLayer.GenericUIEffect3D, true);
			return m_Particles.InstantiateReservedParticleUI(name, x, y, c, false);
		}

        /*!
         * パーティクルの削除
         * @param Particle  パーティクルのコントローラー
         */
		private void DestroyParticle(cMbParticleController Particle)
		{
			if (Particle != null)
			{//ループを止めて、カウント開始
                Particle.StopLoopAll();
                Particle.SetDestroyTimeCount(0f);
			}
		}


		/*!
		 * ハンバーガーメニュー表示
		 */
		public void ShowGenericMenu()
		{
			if (m_GenericMenu != null)
			{
				m_GenericMenu.SetUpForGlobalMenu();

				m_GenericMenu.Show(0.0f);
	
				// Unlike the home-main variant, this one plays the menu sound.
				this.SoundManager.PlaySE("PermanentlySE", "se016");	
			}
		}

		public void ShowGenericMenu_HomeMain()
		{
			if (m_GenericMenu != null)
			{
				m_GenericMenu.SetUpForHomeMain();

				m_GenericMenu.Show(0.0f);
			}
		}

		/*!
		 * 忍見つけに行くショートカット付きのハンバーガーメニュー表示
		 */
		public void ShowGenericMenu_OpenTownMenu()
		{
			if (m_GenericMenu != null)
			{
				m_GenericMenu.SetUpForFacilityTopShortCut();

				m_GenericMenu.Show(0.0f);
	
				this.SoundManager.PlaySE("PermanentlySE", "se016");	
			}
		}

		/*!
		 * くのいち一覧へ出向くショートカット付きのハンバーガーメニュー表示
		 */
		public void ShowGenericMenu_OpenKunoichiList()
		{
			// The request is ignored while the list's hide animation is still playing.
			if(m_GenericMenu != null && !m_GenericMenu.KunoichiListIsPlayingHideAnimation())
            {
				m_GenericMenu.SetUpForKunoichiSelectShortCut();

				m_GenericMenu.Show(0.0f);
	
				this.SoundManager.PlaySE("PermanentlySE", "se016");	
			}
		}

         /*!
         * このタイミングでくのいち一覧へ向かう。
         */
		public void RequestOpenKunoichiListForHomeMain()
		{
			if (m_GenericMenu != null)
			{
				m_GenericMenu.RequestKunoichiListForHomeMain();
			}
		}

		/*!
		 * ハンバーガーメニュー内のパラメータを再取得。
		 * 他の画面から戻った時表示を合わせるために呼ぶ。
		 */
		public void UpdateGenericMenuParam()
		{
			// This, HideGenericMenuSubMenu and SetExchangeCallback dereference the menu without a
			// null check, so they need LoadGenericMenu to have completed.
			m_GenericMenu.UpdateParam();
		}

		/*!
		 * ハンバーガーメニューのサブメニューを閉じさせる
		 */
		public void HideGenericMenuSubMenu()
		{
			m_GenericMenu.HideGenericMenuSubMenu(false);
		}

		public bool isSubMenuShow
		{
			get { return (m_GenericMenu != null ? m_GenericMenu.isSubMenuShow : false); }
		}

		/*!
		 * ハンバーガーメニュー表示時にミッション実行中かどうかの判定結果を上書きする
		 * @param ミッションの実行中かどうか
		 */
		public void MissionExecution(bool value)
		{
			if (m_GenericMenu != null)
			{
				m_GenericMenu.MissionExecution = value;
			}
		}

		/*!
		 * 画面遷移のロック
		 * @param true:ロック false:ロック解除
		 */
		public void Lock(bool value)
		{
			if (m_GenericMenu != null)
			{
				m_GenericMenu.Lock = value;
			}
		}


		public bool PressKunoichiButton
		{
			get { return (m_GenericMenu != null ? m_GenericMenu.PressKunoichiButton : false); }
		}

		/*!
		 * ハンバーガーメニュー非表示
		 */
		public void HideGenericMenu()
		{
			if (m_GenericMenu != null)
			{
				m_GenericMenu.Hide(0.0f);
			}
		}

		/*!
		 * ハンバーガーメニューの次に行くシーンの名前を取得
		 */
		public string GetNextSceneName()
		{
			// Returns an empty string when no menu exists, so NextIsKunoichiDetail is then false.
			return m_GenericMenu == null ? string.Empty : m_GenericMenu.GetNextSceneName();
		}

		/*!
		 * くのいち出撃前詳細へ移動するかどうか
		 */
		public bool NextIsKunoichiDetail
		{
			get { return GetNextSceneName().StartsWith("CommonKunoichiDetail"); }
		}

		/*!
		 * ハンバーガーメニュー表示されているかどうかの判定結果を返す
		 * @return true:表示中
		 */
		public bool IsGenericMenuShow
		{
			get { return (m_GenericMenu != null && m_GenericMenu.IsShow); }
		}

		/*!
		 * ハンバーガーメニューがNOT表示かどうかの判定結果を返す
		 */
		public bool IsNotShowGenericMenu
		{
			get { return !this.IsGenericMenuShow; }
		}

		/*!
		 * ハンバーガーメニューの全機のボタンを表示状態かどうかの判定結果を返す
		 * @return true:全機のボタンを表示状態
		 */
		public bool IsShowGenericMenuDialog
		{
			get { return (m_GenericMenu != null && m_GenericMenu.DialogExecution); }
		}

		/*!
		 * ハンバーガーメニューの忍リストのボタンを表示状態かどうかの判定結果を返す
		 * @return true:忍リストのボタンを表示状態
		 */
		public bool IsShowGenericMenuKunoichiList
		{
			get { return (m_GenericMenu != null && m_GenericMenu.KunoichiListExecution); }
		}

		/*!
		 * ハンバーガーメニューの忍一掃売却のボタンを表示状態かどうかの判定結果を返す
		 * @return true:忍一掃売却のボタンを表示状態
		 */
		public bool IsShowGenericMenuAutoSell
		{
			get { return (m_GenericMenu != null && m_GenericMenu.AutoSellExecution); }
		}

		/*!
        * くのいち外出、ペット化時のコールバック登録
        */
		public void SetExchangeCallback(Samurai.App.HomeMain.cPrefabControllerHomeMainUIGenericMenu.ExchangeCallBack v)
		{
			m_GenericMenu.onExchangeCallback = v;
		}

		/*!
        * リセット
        */
		public void ShowReset()
		{
			// All five calls are ignored before Load completes; the touch-guard counter clamps at
			// 0 however many hides run.
			this.ShowTips(false);//Tips解除
			this.ShowDownload(false);//ダウンロード解除
			this.ShowLoading(false);//ローディング解除
			this.ShowConnectingDLC(false);//	DLCコネクティング解除
			this.ShowConnecting(false);//通常コネクティング解除
		}

		/*!
        * リセット
        */
		public void ResetAppearance()
		{
			// Clears the indicators, destroys the menu, resets the three indicator overlays and
			// clears both connecting flags.
			this.ShowReset();
			//ハンバーガーメニューの廃棄
			this.UnloadGenericMenu();

			this.m_Tips.ResetAppearance();
			this.m_Loading.ResetAppearance();
			this.m_Download.ResetAppearance();

			m_isShowConnecting = false;
			m_isShowConnectingDLC = false;

			//まとめて子ユーザーを廃棄するのが難しかったので１つずつチェックして消す方式
			List<GameObject> deleteObjectList = new List<GameObject>();
			// Children of the generic root other than "Camera" and the objects recorded by Load
			// are collected, then destroyed in a separate pass.
			foreach (Transform child in this.m_GenericRootObject.transform)
			{
				if (child.name == "Camera")
				{
					//カメラだけは特別に除外
					continue;
				}
				else if (m_GenericPrefabList.Find(x => x == child.gameObject) == null)
				{
					//ユーザー作成プレハブでない場合はリストに格納して、後で廃棄
					deleteObjectList.Add(child.gameObject);
				}
			}

			for (int i = 0; i < deleteObjectList.Count; i++)
			{
				GameObject.Destroy(deleteObjectList[i]);
			}

			// Zeroing the counter and then disabling drives it to −1, which always turns the guard
			// off and clamps it back to 0.
			m_TouchFullscreenCount = 0;
			//タッチ制御リセット
			SetEnabledTouchFullscreen(false);
		}

		/*!
        * デバッグテキスト用コールバックの登録
		* 
        * @param cb コールバック
        */
		cPrefabControllerGenericUIDebug m_UIDebug;    // デバック表示
		public void SetDebugTextCallback(cPrefabControllerGenericUIDebug.Callback cb)
		{
			// Both debug methods do nothing while m_UIDebug is null; clearing passes a null
			// callback.
			if (m_UIDebug != null)
			{
				this.m_UIDebug.SetCallback(cb);
			}
		}
		public void ClearDebugTextCallback()
		{
			this.SetDebugTextCallback(null);
		}

		/*!
        *デバッグテキストの表示
        * 
        * @param flag true:表示  false:非表示
        */
		public void EnableDebugText(bool flag)
		{
			if (m_UIDebug != null)
			{
				if (flag) m_UIDebug.Show(0.0f);
				else m_UIDebug.Hide(0.0f);
			}
		}

		/*!
		 * ミッションクリアの出力
		 * @param text クリア表示文
		 */
		public void EntryMissionClear(string text)
		{
			// The banner is created lazily, and its Create coroutine is only started, not awaited,
			// so Entry runs right away.
			if (m_MissionClear == null)
			{
				m_MissionClear = new cPrefabControllerGenericUIMissionClear(this);
				cGameManager.StartCoroutine(m_MissionClear.Create(eLayer.Generic));
			}
			m_MissionClear.Entry(text);
		}

        /*!
		 * ミッションクリアを強制終了
		 */
        public void KickMissionClear()
        {
            // Does nothing when no banner exists.
            if (m_MissionClear != null)
            {
                m_MissionClear.Kick();
            }
        }
    }
}
