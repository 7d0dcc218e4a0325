/*
 * Runs the samurai upgrade (fusion) screen, using Calc as the state shared by every phase and by
 * the demo setup. Load takes the target and previous samurai from the static Prop of
 * cSceneControllerHomeUnitGrowthDetail and waits for the base preloader. It then builds the fusion
 * UI and the generic menu as pooled coroutines and creates m_SynthUtil. Exec switches between
 * material selection and base change until it reaches Exit or CheckMenu stores a menu scene in
 * m_NextScene. After releasing the preloaders and the UI, it reloads this scene on Calc.Error,
 * plays the upgrade demo after a fusion, goes to the menu's scene, or returns to
 * HomeUnitGrowthDetail.
 */
namespace Samurai.App.Home
{
	using System.Collections;
	using System.Collections.Generic;
	using Samurai.App.Common;

	/// <summary>
	/// Samurai.App.Home.cSceneControllerHomeFusionUpgrade
	/// </summary>
	public class cSceneControllerHomeFusionUpgrade : aSceneController
	{
		/// <summary>
		/// Created in Load and read by BtnExit and BtnMenu, so those accessors work only after Load
		/// has reached this point.
		/// </summary>
		private cPrefabControllerHomeUIFusionBase m_Base = null;
		public cSamurai m_OldSam = null;

		/// <summary>
		/// ロード中のアセットのプリローダ
		/// </summary>
		private cPreloaderBase m_PreloaderBase = new cPreloaderBase();
		private cPreloaderList m_PreloaderList = new cPreloaderList();
		/// <summary>
		/// Reached through the public Calc property, so both the phase UIs and the demo setup work
		/// on this one object.
		/// </summary>
		private cFusionUpgradeCalc m_UpgradeCalc = new cFusionUpgradeCalc(null);

		/// <summary>
		/// Stays empty until CheckMenu reads a scene name from the generic menu; once set, Exec
		/// stops its phase loop and leaves for that scene.
		/// </summary>
		private string m_NextScene = string.Empty;

		private cSynthUtil m_SynthUtil = null;

		public override void Awake()
		{
			// Clears material choices in Calc before the base controller's Awake runs.
			Calc.ClearMaterials();

			base.Awake();
		}

		public override void Update()
		{

			// Until ExecWait is true, neither the menu button nor base.Update is handled.
			if (!this.ExecWait) return;

			if (this.BtnMenu)
			{
				GenericUI.ShowGenericMenu();
			}

		

			base.Update();
		}

		/// <summary>
		/// アセットのロード待ち
		/// </summary>
		/// <returns></returns>
		public override IEnumerator Load()
		{
			GenericUI.ShowLoading(true);

			// Prop is the static hand-off from the growth detail scene; the samurai chosen there
			// becomes the upgrade base.
			Calc.BaseSamurai = cSceneControllerHomeUnitGrowthDetail.Prop.TargetSamurai;
			m_OldSam = cSceneControllerHomeUnitGrowthDetail.Prop.OldSamurai;
			
			// The bundles requested here hold the fusion base prefabs, so UI creation waits until
			// loading ends.
			m_PreloaderBase.StartLoad(this.ResourceManager);

			while (m_PreloaderBase.IsLoading)
			{
				yield return null;
			}

			// Coroutines pooled here run together, and the loop below keeps going until
			// cCoroutine.Run returns false.
			ArrayList corList = new ArrayList();

			// この共通処理はこのコントローラーのロード中であることを明示します。
			cCoroutine.Pool(cCoroutine.IsLoadWait(this), corList, false);

			m_Base = new cPrefabControllerHomeUIFusionBase(this);
			cCoroutine.Pool(m_Base.Create(cPrefabControllerHomeUIFusionBase.eMode.Upgrade), corList, false);

			// The generic menu is loaded only if it does not exist yet.
			if (GenericUI.IsNotExistGenericMenu)
				cCoroutine.Pool(GenericUI.LoadGenericMenu(), corList, false);

			while (cCoroutine.Run(corList,50))
			{
				yield return null;
			}

			// Created once and later used by setupNextSceneFusionUpgradeDemo to check the upgrade
			// limit.
			if (m_SynthUtil == null)
			{
				m_SynthUtil = new cSynthUtil(this.ParamManager);
			}

			GenericUI.ShowLoading(false);
			this.LoadEnd();
		}

		/// <summary>
		/// メインループ
		/// </summary>
		/// <returns></returns>
		public override IEnumerator Exec()
		{
			// The loop below returns to MaterialSelect after each base change and ends when phase
			// becomes Exit.
			eUpgradePhase phase = eUpgradePhase.MaterialSelect;

			// Exec may start before Load, so it waits for m_Base to be assigned, then for
			// ExecWait, then for the UI to finish initializing.
			while (m_Base == null)
			{
				yield return null;
			}

			while (!this.ExecWait)
			{
				yield return null;
			}

			while (!m_Base.IsInitialize)
			{
				yield return null;
			}

			m_Base.Show();

			bool doFusion = false;

			if (m_PreloaderList == null)
			{
				m_PreloaderList = new cPreloaderList();
				m_PreloaderList.StartLoad(this.ResourceManager);
			}

			if (m_PreloaderList.IsLoading)
			{
				yield return null;
			}

			if (m_PreloaderList == null)
			{
				m_PreloaderList = new cPreloaderList();
				m_PreloaderList.StartLoad(this.ResourceManager);
			}

			if (m_PreloaderList.IsLoading)
			{
				yield return null;
			}

			// Fetched once, and the same list is passed to every material selection pass.
			List<cSamurai> singleSamurais = this.ParamManager.Player.GetMaterialSubdivisionSamuraiList();

			while (phase != eUpgradePhase.Exit)
			{
				switch (phase)
				{
					case eUpgradePhase.MaterialSelect:
						// A new selection UI is built on each pass, so it always opens on the
						// current Calc.BaseSamurai.
						cPrefabControllerHomeUIFusionMaterialSelect materialSelect = new cPrefabControllerHomeUIFusionMaterialSelect(this, Calc);
						yield return cGameManager.StartCoroutine(materialSelect.Create(Calc.BaseSamurai, singleSamurais));
						while (!materialSelect.IsInitialize) yield return null;
						yield return cGameManager.StartCoroutine(materialSelect.Execute());

						doFusion = materialSelect.DoFusion;

						// A fusion takes priority: if DoFusion and DoChangeBase are both true, the
						// phase becomes Exit rather than ChangeBase.
						bool doChangeBase = materialSelect.DoChangeBase && !doFusion;

						phase = doChangeBase ? eUpgradePhase.ChangeBase : eUpgradePhase.Exit;
						// The selection UI is destroyed before the next phase builds its own.
						materialSelect.Destroy(true);
						materialSelect = null;
						break;
					case eUpgradePhase.ChangeBase:
						cPrefabControllerHomeUIFusionUpgradeChangeBaseList changeBaseList = new cPrefabControllerHomeUIFusionUpgradeChangeBaseList(this);
						yield return cGameManager.StartCoroutine(changeBaseList.Execute());
						// A null selection means nothing was chosen, so the base stays the same
						// and selection reopens.
						if (changeBaseList.SelectSamurai != null)
						{
							// Prop is updated so the growth detail scene sees the new base, and
							// OldSamurai gets a new cSamurai built from it. Calc then rechecks its
							// materials and growth for that base.
							cSceneControllerHomeUnitGrowthDetail.Prop.TargetSamurai = changeBaseList.SelectSamurai;
							Calc.BaseSamurai = cSceneControllerHomeUnitGrowthDetail.Prop.TargetSamurai;
							cSceneControllerHomeUnitGrowthDetail.Prop.OldSamurai = new cSamurai(Calc.BaseSamurai, false, false);
							Calc.CheckMaterialList();
							Calc.CalcGrowth();
						}
						phase = eUpgradePhase.MaterialSelect;

						changeBaseList.Destroy(true);
						changeBaseList = null;
						break;
				}

				// A scene chosen from the menu during a phase ends the loop after that phase
				// returns.
				if (m_NextScene != string.Empty)
				{
					phase = eUpgradePhase.Exit;
					break;
				}
			}

			// Both preloaders are released and set to null once the loop ends.
			if (m_PreloaderBase != null)
			{
				m_PreloaderBase.Release();
				m_PreloaderBase = null;
			}
			if (m_PreloaderList != null)
			{
				m_PreloaderList.Release();
				m_PreloaderList = null;
			}

			m_Base.Hide();
			m_Base.Destroy(true);

			// On a calculation error the demo and other exits are skipped and this scene is loaded
			// again.
			if (Calc.Error)
			{
				SceneManager.NextScene("HomeFusionUpgrade");
				yield break;
			}
			
			if (doFusion)
			{
				setupNextSceneFusionUpgradeDemo();

			}
			else if (m_NextScene != string.Empty)
			{
				SceneManager.NextScene(m_NextScene);
			}
			else
			{
				SceneManager.NextScene("HomeUnitGrowthDetail");

			}
		}

		#region accessor

		public bool BtnExit
		{
			get
			{
				return m_Base.BtnExit;
			}
		}

		public bool BtnMenu
		{
			get
			{
				return m_Base.BtnMenu;
			}
		}

		#endregion

		/// <summary>
		/// ロード中のアセットのプリローダ
		/// </summary>
		private class cPreloaderBase : aAssetBundlePreloader
		{
			public cPreloaderBase() { }
			public override void StartLoad(cResourceManager rm)
			{
				StartLoadBinder(rm, "UI/Home", new string[] {
						"UIFusionUpgradeBase",
						"UIFusionItem",
						"UIFusionMaterialSelect",
					});
			}
		}

		/// <summary>
		/// Adds the sort dialog prefabs to the material select prefab.
		/// </summary>
		private class cPreloaderList : aAssetBundlePreloader
		{
			public cPreloaderList() { }

			public override void StartLoad(cResourceManager rm)
			{
				StartLoadBinder(rm, "UI/Home", new string[] { "UIFusionMaterialSelect" });
				StartLoadBinder(rm, "UI/Common", new string[] { "UISortDialog", "UISortDialogItem" });
			}
		}

		private enum eUpgradePhase
		{
			MaterialSelect = 0,		// 素材選択画面へ遷移
			ChangeBase,				// ベース武将変更画面へ遷移
			Exit // 終了
		}
		public cFusionUpgradeCalc Calc
		{
			get { return m_UpgradeCalc; }
			set { this.m_UpgradeCalc = value; }
		}

		/// <summary>
		/// Once a scene name is stored, later calls return true without asking the generic menu
		/// again.
		/// </summary>
		public bool CheckMenu()
		{
			if (m_NextScene != string.Empty) return true;
			m_NextScene = this.GenericUI.GetNextSceneName();
			if (m_NextScene != string.Empty) return true;
			return false;
		}

		/// <summary>
		/// Stores the upgrade result in the static GalnovoDemoDataPool fields that the upgrade demo
		/// reads, then starts the demo.
		/// </summary>
		private void setupNextSceneFusionUpgradeDemo()
		{
			cFusionUpgradeCalc CalcClone = m_UpgradeCalc;

			bool hasKunoichiSkill = false;
			uint[] kunoichiIDList = this.ParamManager.GameServer.KunoichiSkill;

			// Only the first entry decides: {0, 5} counts as no skill, while {7} counts as having
			// one.
			if (null != kunoichiIDList && kunoichiIDList.Length > 0)
			{
				hasKunoichiSkill = kunoichiIDList[0] != 0;
			}

			if (hasKunoichiSkill)
			{
				// くの一データ保存
				GalnovoDemoDataPool.SamuraiPowerup_KunoichiIDArray = kunoichiIDList;
				GalnovoDemoDataPool.SamuraiPowerup_KunoichiSkillID = eKunoichiSkill.No003;
			}
			else
			{
				GalnovoDemoDataPool.SamuraiPowerup_KunoichiIDArray = null;
				GalnovoDemoDataPool.SamuraiPowerup_KunoichiSkillID = eKunoichiSkill.None;
			}

			// This path never marks the result as a great success.
			GalnovoDemoDataPool.SamuraiPowerup_GreatSuccess = false;

			// パラメータ保存
			GalnovoDemoDataPool.SamuraiPowerup_PreParam = CalcClone.SamuraiOld;
			GalnovoDemoDataPool.SamuraiPowerup_NewParam = CalcClone.BaseSamurai;
			GalnovoDemoDataPool.SamuraiPowerup_IsLevelMax = m_SynthUtil.checkUpgradeLimit(CalcClone.BaseSamurai);

			// 武将素材ID保存
			int maxMaterialSize = 10;
			GalnovoDemoDataPool.SamuraiPowerup_Materials = new eSamurai[maxMaterialSize];
			for (int iFeed = 0; iFeed < maxMaterialSize; iFeed++)
			{
				if (iFeed < CalcClone.FeedData.Count && null != CalcClone.FeedData[iFeed])
				{
					GalnovoDemoDataPool.SamuraiPowerup_Materials[iFeed] = CalcClone.FeedData[iFeed].ID;
				}
				else
				{
					GalnovoDemoDataPool.SamuraiPowerup_Materials[iFeed] = eSamurai.None;
				}
			}

			string fusionDemo = "Compose_unit";         //強化する武将を見る
			string nextDemo = "Compose_unit01"; //強化する武将を見る
			string baseScene = "HomeUnitGrowthDetail";


			// Chooses what the growth detail scene opens on. A base at its growth limit shows
			// Detail; otherwise it opens Upgrade again with OldSamurai taken from the upgraded
			// base.
			if (null != CalcClone.BaseSamurai)
			{
				if (CalcClone.BaseSamurai.checkGrowthLimit())
				{
					cSceneControllerHomeUnitGrowthDetail.Prop.PhaseRequest = cSceneControllerHomeUnitGrowthDetail.ePhase.Detail;
				}
				else
				{
					cSceneControllerHomeUnitGrowthDetail.Prop.PhaseRequest = cSceneControllerHomeUnitGrowthDetail.ePhase.Upgrade;
					cSceneControllerHomeUnitGrowthDetail.Prop.OldSamurai = new cSamurai(CalcClone.BaseSamurai, false, false);
				}
			}
			else
			{
				cSceneControllerHomeUnitGrowthDetail.Prop.PhaseRequest = cSceneControllerHomeUnitGrowthDetail.ePhase.Detail;
			}


			SceneManager.NextDemoScene(fusionDemo, nextDemo, baseScene);
		}
	}
}
