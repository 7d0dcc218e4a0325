/*
 * Runs the gacha screen. Load waits for the gacha operation data, syncs it into the UI while the
 * UI bundles and generic menu load, then streams gacha CM assets to drive the download bar up to
 * 0.99. Reload only re-syncs the data and CM assets for the existing UI. Exec plays the BGM, runs
 * the UI, then picks the next scene. The static m_LocalData keeps Index, Result and ResultBonus
 * across scene loads. A demo exit keeps it so HomeGacha can come back with results, and any other
 * exit clears it.
 */
namespace Samurai.App.Home
{
	using System.Collections;
	using System.Collections.Generic;

	using Samurai.Network;
	using Samurai.App.Common;

	/// <summary>
	/// Samurai.App.Home.cSceneControllerHomeGacha
	/// </summary>
	public class cSceneControllerHomeGacha : aSceneController
	{
		#region static variable

		/// <summary>
		/// ボイス用音響データ
		/// </summary>
		const string VoiceCueSheet = "VO_HOME";

		/// <summary>
		/// チュートリアル・ボイス用音響データ
		/// </summary>
		const string TutorialCueSheet = "VO_TUTORIAL";

		/// <summary>
		/// BGM
		/// </summary>
		const string BgmName = "BGM_0069";

		/// <summary>
		/// Index入れ替え対応でScene間受け渡し変数をクラス化して
		/// StaticAllocationで確保しているScene間受け渡し変数をnullにする
		/// </summary>
		private static cLocalData m_LocalData;

		#endregion

		#region local variable

		private cPrefabControllerHomeUIGacha m_Contents;

		private cGachaOperationData m_GachaOpData;

		private IBackground m_Background;

		private string m_next_scene = string.Empty;

		#endregion // local variable

		#region player functions
		/// <summary>
		/// Sets the static hand-off data back to null.
		/// </summary>
		public static void InitializeStaticComponent()
		{
			m_LocalData = null;
		}

		public override void Awake()
		{
			base.Awake();
		}

		public override void Update()
		{
			if (!this.ExecWait) return;
			base.Update();
		}

		/// <summary>
		/// ゆくゆくは、ワイプとセットでプリフェッチしたいようなシーンのコントローラだよー
		/// </summary>
		/// <returns></returns>
		public override IEnumerator Load()
		{
			while (!LoadWait) yield return null;

			m_GachaOpData = this.ParamManager.GachaOperationData;

			GenericUI.ShowTips(true);
			// The second argument is 0.5 only when high-spec mode is on and the gacha data has
			// already finished loading; otherwise it is 0.1.
			GenericUI.ShowDownload(true, (!this.GameManager.HighSpecMode || m_GachaOpData.isLoading) ? 0.1f : 0.5f, true, 0.99f);

			var Tutorial = this.GameManager.ParamManager.TutorialTable;
			// Voice cue sheets are loaded only during the first tutorial, and only if the home
			// voice sheet is not already present; Exec releases both when that tutorial leaves the
			// scene.
			if (Tutorial.IsPlayingFirstTutorial)
			{
				if (!SoundManager.HasCueSheet(VoiceCueSheet))
				{
					yield return SoundManager.LoadCueSheet(VoiceCueSheet, false);
					yield return SoundManager.LoadCueSheet(TutorialCueSheet, false);
				}
			}



			ArrayList corList = new ArrayList();
			cResourceLoader Loader = new cResourceLoader();
			m_Contents = new cPrefabControllerHomeUIGacha(this);

			// sync must not start until the gacha data has finished its own loading.
			while (m_GachaOpData.isLoading)
			{
				yield return null;
			}

			// iGachaInfoCallbackインターフェースのマルチキャスト
			cCoroutine.Pool(m_GachaOpData.sync(m_Contents, Loader), corList, false);

			cAssetBundleBinder Binder = ResourceManager.LoadBinder(
				"UI/Home",
				new string[] {
					"UIGachaFront",
					"UIGachaBG",
					"UIGachaDialog",
					"UIGachaBannerItem",
					"UIGacha"
				});


			cCoroutine.Pool(cCoroutine.IsLoading(Binder), corList, false);

			if (GenericUI.IsNotExistGenericMenu)
			{
				cCoroutine.Pool(GenericUI.LoadGenericMenu(), corList, false);
			}

			while (cCoroutine.Run(corList, 50))
			{
				yield return null;
			}

			// Progress starts at 0.1 and each callback adds 0.89 / m. With m = 4 it goes 0.3225,
			// 0.545, 0.7675, 0.99.
			float sum = 0.1f;
			// Not pooled, so it runs alongside Create and the background; Load waits for it just
			// before LoadEnd.
			cGameManager.StartCoroutine(Loader.GachaCMLoad
				(
					m_GachaOpData,
					(int m) =>
					{
						sum += (0.89f / m);
						GenericUI.SetDownloadTargetRateDirectRise(sum);
					}
				));


			yield return m_Contents.Create();

			// Released once the contents have been created from the bundle.
			Binder.Release();

			// A real background is used in high-spec mode, or when Result is non-null because
			// local data from an earlier visit is still held; otherwise the Null background is
			// used.
			m_Background = GameManager.HighSpecMode ? (IBackground)new cPrefabControllerCommonBackground(this)
														: (Result != null) ? (IBackground)new cPrefabControllerCommonBackground(this)
														: cPrefabControllerCommonBackground.Null;

			yield return m_Background.create();

			// Existing local data is kept, so results from before a demo survive the return to
			// this scene.
			if(m_LocalData == null)
			{
				m_LocalData = new cLocalData();
			}

			while(Loader.IsLoadingGachaCMLoad)
			{
				yield return null;
			}

			GenericUI.ShowDownload(false);
			GenericUI.ShowTips(false);

			this.LoadEnd();
		}

		/// <summary>
		/// Uses a separate loader and ignores CM progress, since no download bar is shown here.
		/// </summary>
		public override IEnumerator Reload()
		{
			//ResourceManagerと切り分け！
			cResourceLoader Loader = new cResourceLoader();

			m_GachaOpData = this.ParamManager.GachaOperationData;
			yield return m_GachaOpData.sync(m_Contents, Loader);

			cGameManager.StartCoroutine(Loader.GachaCMLoad
				(
					m_GachaOpData,
					(int m) => { }
				));

			yield return m_Contents.reload();


			while (Loader.IsLoadingGachaCMLoad)
			{
				yield return null;
			}

			LoadEnd();
		}

		public override IEnumerator Exec()
		{

			if (!SoundManager.HasCueSheet(BgmName))
			{
				yield return SoundManager.LoadCueSheet(BgmName, false);
			}

			if (!cSceneControllerHomeMain.IsBgmPlaying)
			{
				yield return cSceneControllerHomeMain.PlayHomeBgm(true);
			}

			SoundManager.PlayBGM(BgmName, true, string.Empty, string.Empty);

			var Tutorial = this.GameManager.ParamManager.TutorialTable;

			while (!ExecWait)
			{
				yield return null;
			}

			while (!m_Background.IsInitialize)
			{
				yield return null;
			}

			this.m_Background.Show(0.0f);

			yield return m_Contents.Execute();

			this.m_Background.Hide();
			// Detaches the contents that sync registered on the shared gacha data.
			this.m_GachaOpData.clear(m_Contents);

			// A scene chosen from the menu wins over a pending demo and clears the hand-off data
			// and BGM.
			if (m_next_scene != string.Empty)
			{
				m_LocalData = null;
				SoundManager.StopBGMReserved();
				SoundManager.ReleaseCueSheet(BgmName);
				SceneManager.NextScene(m_next_scene);
			}
			else if (m_Contents.DemoName != null && m_Contents.CutName != null)
			{
				SceneManager.NextDemoScene(m_Contents.DemoName,
										   m_Contents.CutName,
										   "HomeGacha",
										   true);
			}
			else
			{
				m_LocalData = null;
				SoundManager.StopBGMReserved();
				SoundManager.ReleaseCueSheet(BgmName);

				if (Tutorial.IsPlayingFirstTutorial)
				{
					SoundManager.ReleaseCueSheet(TutorialCueSheet);
					SoundManager.ReleaseCueSheet(VoiceCueSheet);

					// When changeQuestSequence returns true, Exec ends without choosing a scene
					// itself.
					if (this.GameManager.ParamManager.changeQuestSequence())
					{
						yield break;
					}
					SceneManager.NextScene("HomeMain");
				}
				else if (m_Contents.ReEnter)
				{
					SceneManager.NextScene("HomeGacha");
				}
				else
				{
					SceneManager.NextScene("HomeMain");
				}
			}
		}

		#endregion

#region accessor
		public bool CheckMenu()
		{
			if (m_next_scene != string.Empty) return true;
			m_next_scene = this.GenericUI.GetNextSceneName();
			if (m_next_scene != string.Empty) return true;
			return false;
		}

		public string NextScene
		{
			set { m_next_scene = value; }
		}

		/// <summary>
		/// Returns -1 with no local data, and the setter does nothing in that case; Result and
		/// ResultBonus return null the same way.
		/// </summary>
		public int Index
		{
			get { return m_LocalData == null ? -1 : m_LocalData.m_Index; }
			set { if (m_LocalData != null) m_LocalData.m_Index = value; }
		}

		public cItemParam[] Result
		{
			get { return m_LocalData == null ? null : m_LocalData.m_Result; }
			set { if (m_LocalData != null) m_LocalData.m_Result = value; }
		}

		public cItemParam[] ResultBonus
		{
			get { return m_LocalData == null ? null : m_LocalData.m_ResultBonus; }
			set { if (m_LocalData != null) m_LocalData.m_ResultBonus = value; }
		}
#endregion

		private class cLocalData
		{
			public int m_Index = 0;
			public cItemParam[] m_Result = null;
			public cItemParam[] m_ResultBonus = null;
		}
	}
}
