/*
 * Runs the settings dialog: it loads the prefab, passes input to cMbUICommonSettings each frame,
 * and saves when the dialog closes. Create must finish first. It makes the Generic layer root if
 * that root is missing, instantiates the prefab, then loads the stored parameters and sounds.
 * Execute waits for initialization, shows the dialog and loops until the close button, the back
 * filter or the back input ends it. A resolution change runs a fade-out, apply, fade-in and a
 * timed confirmation that either fixes or reverts the change. On exit Execute waits for the hide
 * animation, then saves the parameters and releases the sounds.
 */
using UnityEngine;
using System.Collections;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	/// <summary>
	/// 設定画面
	/// </summary>
	public class cPrefabControllerHomeUISettings : aPrefabController
	{
		/// <summary>
		/// 解像度変更状況
		/// </summary>
		public enum eChangeResolution
		{
			None,					//何もしていない
			High,					//ハイ変更
			Low,					//ロー変更
		}

		/// <summary>
		/// 解像度選択変数
		/// </summary>
		private const int RESOLUTION = 10;
		private const float PLAY_SE_WAIT_SEC = 0.5f;

		// サンプルボイス
		private const string s_SampleVoice = "kunoichi_battle_0001";

		//パーツ
		private Samurai.UI.cMbUIControlIndexer m_Indexer;
		private Samurai.App.UICommon.cMbUICommonSettings m_mbSettings;
		private Samurai.UI.cMbUIControlButton m_CloseButton;
		private Samurai.UI.cMbUIControlButton m_BackFilterButton;
		//Variables
		private float m_SeWaitSec;
		private bool m_VoicePlayFlag;
		private bool m_CanSetting;
		private eChangeResolution m_ChangeResolution;
		private string m_CueSheetName;

		
		private Color MuteColor
		{
			get
			{
				return Color.red;
			}
		}
		private Color NoMuteColor
		{
			get
			{
				return Color.white;
			}
		}

		/// <summary>
		/// 演出する際に利用するCueSheet
		/// </summary>
		public string CueSheetName
		{
			get
			{
				return m_CueSheetName;
			}
			set
			{
				m_CueSheetName = value;
			}
		}
		/// <summary>
		/// 設定可能かどうか
		/// </summary>
		public bool CanSetting
		{
			get
			{
				return m_CanSetting;
			}
			set
			{
				m_CanSetting = value;
			}
		}
		/// <summary>
		/// 解像度の状態
		/// </summary>
		public eChangeResolution ChangeResolution
		{
			get
			{
				return m_ChangeResolution;
			}
			set
			{
				m_ChangeResolution = value;
			}
		}


		public cPrefabControllerHomeUISettings(aSceneController parentScene): base(parentScene)
		{

		}

		public void ResetResolution()
		{

		}


		public override void Awake()
		{
			m_Indexer = this.Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
			m_mbSettings = m_Indexer.getComponent<Samurai.App.UICommon.cMbUICommonSettings>("mbSettings");
			m_CloseButton = m_Indexer.getComponent<Samurai.UI.cMbUIControlButton>("CloseButton");
			m_BackFilterButton = m_Indexer.getComponent<Samurai.UI.cMbUIControlButton>("BackFilterButton");

			ShowInit();
		}
		
		
		public IEnumerator Create()
		{
			{
				eLayer layer = eLayer.Generic;

				if (cUtility.GetRoot(layer) == null)
				{
					// The root is made only when absent, and right after creation it is switched
					// off and on again before the prefab is placed under it.
					yield return cUtility.CreateRoot(layer);
					GameObject root = cUtility.GetRoot(layer);
					CSTransform.SetSafeActive(root.gameObject, false);
					CSTransform.SetSafeActive(root.gameObject, true);
				}

				cResourceManager rm = this.ParentScene.ResourceManager;

				cAssetBundle ab = rm.Load("UI/Home/UISettings", false);
				// ab.Object is read only after the bundle stops loading, polled once per frame.
				while (ab.IsLoading)
				{
					yield return null;
				}
				
				rm.InstantiatePrefabUI(ab.Object, this, layer);

				ab.Unload(false);
			}
			// データを読み込んでおく
			m_mbSettings.LoadParam();

			// SEを読み込んでおく
			yield return m_mbSettings.LoadSound();
		}

		public override void Start()
		{
			this.InitializeEnd();
		}
		public override void Update()
		{
			if (!IsInitialize)
			{
				return;
			}
			if (IsPlaying)
			{
				return;
			}

		}

		public override void OnDestroy()
		{
		}

		public IEnumerator Execute()
		{
			// Execute may start before Start calls InitializeEnd, so it waits here.
			while (!IsInitialize)
			{
				yield return null;
			}
			//	SE出力
			SoundManager.PlaySE(ePermanentlySE.se009_DialogOpen);
			this.Show();

			while (true)
			{
				//	何か押されるまで待機
				yield return null;

				// The close button and the back filter both leave quietly; only the back input
				// plays the cancel sound.
				if (m_CloseButton.SafeCheckTap() || m_BackFilterButton.SafeCheckTap())
				{
					//	終了ボタンを押されたら抜ける
					break;
				}
				else if (BackButton)
				{
					//	終了ボタンを押されたら抜ける
					SoundManager.PlaySE(ePermanentlySE.se003_Cancel);
					break;
				}

				// 解像度がされていたらやる
				if (m_mbSettings.CheckInputResolution())
				{
					// m_CanSetting stays false for the whole resolution sequence and is set back
					// to true once the sequence ends, whichever answer is given.
					this.m_CanSetting = false;
					// 処理に入る前にフェードアウトさせる
					this.GenericUI.FadeOut();
					// The resolution is applied only once the screen is fully faded out.
					yield return new WaitWhile(() => GenericUI.IsFadePlaying);

					// 処理をする直前にも設定を変更して
					m_mbSettings.ApplyResolution();
					yield return null;

					// お知らせウィンドゥはそのまま
					this.GenericUI.FadeIn();

					// 問題があったら解像度を元に戻す
					bool okFlag = false;
					float limitTime = 10f;
					// highFlag is read after ApplyResolution, and the revert path stores its
					// inverse, so the message names the resolution just applied: text 2 when high,
					// text 3 when low.
					bool highFlag = (ParamManager.Option.GetFlag(ePlayerOptionFlag.HighResolution));
					string resoText = (!highFlag) ? Text.Get("OptionSettingsResolution3") : Text.Get("OptionSettingsResolution2");

					string message = string.Format(Text.Get("OptionSettingsResolution4"), resoText);
					// okFlag changes only through the callback, so a dialog that closes without an
					// answer leaves it false and leads to the revert.
					GenericUI.ShowYesNoDialog(Text.Get("OptionSettingsResolution1"), message, (yes) => { okFlag = yes; }, 1);
					while (this.GenericUI.IsShowDialog)
					{
						yield return null;
						limitTime -= Time.deltaTime;
						// The 10-second limit counts down by frame time. Once it reaches zero,
						// CloseYesNoDialog is called each frame until IsShowDialog clears, which
						// then goes down the revert path.
						if (limitTime <= 0f)
						{
							this.GenericUI.CloseYesNoDialog();
						}
					}

					if (okFlag)
					{
						// YESを押したら
						m_mbSettings.FixResolution();
					}
					else
					{
						// NOを押したら、拡張データを復元し、フラグも復元する
						GenericUI.FadeOut();
						// フェードが終了するまで待つ
						while (GenericUI.IsFadePlaying)
						{
							yield return null;
						}
						// The flag is set back to the value it had before the change.
						ParamManager.Option.SetFlag(ePlayerOptionFlag.HighResolution, !highFlag);
						ParamManager.Option.Apply();
						// 解像度を再設定
						yield return null;		// ここいれとかないと上手く表示されなかったりする
						m_mbSettings.ResetResolution();
						
						this.GenericUI.FadeIn();
						// The text choice is the reverse of the earlier one, so this message names
						// the restored resolution.
						string revertedResoText = (!highFlag) ? Text.Get("OptionSettingsResolution2") : Text.Get("OptionSettingsResolution3");
						message = string.Format(Text.Get("OptionSettingsResolution5"), revertedResoText);
						GenericUI.ShowCommonDialog(Text.Get("OptionSettingsResolution1"), message, 3, false);
						while (GenericUI.IsShowDialog)
						{
							yield return null;
						}
					}
					m_CanSetting = true;
				}
				else
				{
					// フレーム数とかも一旦変更できるように変更
					m_mbSettings.CheckInputAndUpdate();
				}
			}
			// Hide only starts the closing animation; saving and releasing the sounds wait until
			// IsPlaying clears.
			this.Hide();

			// この時点で表示が終了しているはずなので
			yield return new WaitWhile(() => IsPlaying);

			// 設定を保存しておく
			m_mbSettings.SaveParam();

			// 開放しておく
			m_mbSettings.ReleaseSound();
		}
	}
}
