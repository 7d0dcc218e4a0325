/*
 * Drives a debug menu for the field scene that chooses a field ID and difficulty and picks the
 * next phase. Update turns button releases into a phase and writes the ID and difficulty into the
 * param manager. execute waits in a loop for that phase, handling the result request itself by
 * raising the kunoichi's grade and playing the level-up sequence. The owner reads the chosen phase
 * through Next once execute finishes.
 */
namespace Samurai.App.Field
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using Samurai.App.Common;
	using Samurai.UI;
	using UnityEngine;

	public class cPrefabControllerFieldUIDebug : aPrefabController
	{
		public cPrefabControllerFieldUIDebug(aSceneController parentScene) : base(parentScene)
		{
			
		}

		/// <summary>
		/// Overrides the prefab's generic atlas before instantiating it on the UI layer, then
		/// unloads the bundle.
		/// </summary>
		public IEnumerator create()
		{
			cResourceManager rm = base.ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load("UI/Test/UIFieldDebug", false);
			while(ab.IsLoading) { yield return null; }
			UnityEngine.Object debugObj = ab.Object;
			yield return cResourceManager.GetInstance().OverrideGenericAtlas(debugObj as GameObject);
			rm.InstantiatePrefabUI(debugObj, this, eLayer.UI, string.Empty);
			ab.Unload(false);
		}

		/// <summary>
		/// Runs until Update sets a phase other than Continue, which the owner then reads through
		/// Next. A Result request is handled here instead of ending the loop.
		/// </summary>
		public IEnumerator execute()
		{
			this.m_Phase = cSceneControllerFieldMain.ePhase.Continue;
			while (this.m_Phase == cSceneControllerFieldMain.ePhase.Continue)
			{
				// Yields first, so a phase set by Update is seen on the next pass.
				yield return null;
				// リザルト画面に行くボタンが押されたらリザルト直前まで行う
				if (this.m_Phase == cSceneControllerFieldMain.ePhase.Result)
				{
					cKunoichi l_kunoichi = base.ParamManager.Player.Kunoichi;
					// LifeMax is captured before the grade goes up so the level-up display gets
					// the earlier value; life is then refilled to the new maximum and the loop
					// returns to Continue.
					int l_lifeMax_before = l_kunoichi.LifeMax;
					l_kunoichi.Grade++;
					l_kunoichi.Life = l_kunoichi.LifeMax;

					yield return cGameManager.StartCoroutine(cPrefabControllerFieldUIKunoichiLvUP.ExecKunoichiLvUP(base.ParentScene, l_kunoichi, l_lifeMax_before,false));
					this.m_Phase = cSceneControllerFieldMain.ePhase.Continue;
				}
			}
		}

		public cSceneControllerFieldMain.ePhase Next
		{
			get
			{
				return this.m_Phase;
			}
		}

		public override void Awake()
		{
			this.m_ViewerButton = CSTransform.GetSafeComponent<cMbUIControlButton>(this.SearchObjectFromName("Viewer"));
			this.m_QuestButton = CSTransform.GetSafeComponent<cMbUIControlButton>(this.SearchObjectFromName("Quest"));
			this.m_ResultButton = CSTransform.GetSafeComponent<cMbUIControlButton>(this.SearchObjectFromName("Result"));
			this.m_ExitButton = CSTransform.GetSafeComponent<cMbUIControlButton>(this.SearchObjectFromName("Exit"));
			this.m_DifficultyButton = CSTransform.GetSafeComponent<cMbUIControlButton>(this.SearchObjectFromName("Difficulty"));
			this.m_MemoryCheckFieldButton = CSTransform.GetSafeComponent<cMbUIControlButton>(this.SearchObjectFromName("MemoryCheckField"));
			this.m_MemoryCheckLoadCacheButton = CSTransform.GetSafeComponent<cMbUIControlButton>(this.SearchObjectFromName("MemoryCheckLoadCache"));

			this.m_ID = this.SearchObjectFromName("Input/Label").GetComponent<UILabel>();
			this.m_DifficultyLabel = this.SearchObjectFromName("Difficulty/Label").GetComponent<UILabel>();

			// The two memory check buttons are hidden unless the MemoryUsedCheck TTY flag is
			// present.
			if (Samurai.Debug.hasTTY(eTTY.MemoryUsedCheck) == false)
			{
				CSTransform.SetSafeActive(this.m_MemoryCheckFieldButton.gameObject, false);
				CSTransform.SetSafeActive(this.m_MemoryCheckLoadCacheButton.gameObject, false);
			}

			this.ShowInit();
		}

		public override void Start()
		{
			this.InitializeEnd();
		}

		public override void Update()
		{
			if (!this.IsInitialize)
			{
				return;
			}
			if (this.IsPlaying)
			{
				return;
			}
			// 各ボタン押された時
			if (this.m_ViewerButton.State == eBtnState.Release)
			{
				// ビューワー
				cGameParamManager l_pm = cGameManager.GetInstance().ParamManager;
				l_pm.FieldID = int.Parse(this.m_ID.text);
				l_pm.QuestDifficulty = this.Difficulty;
				this.m_Phase = cSceneControllerFieldMain.ePhase.Viewer;
			}
			else if (this.m_QuestButton.State == eBtnState.Release)
			{
				// クエスト
				cGameParamManager l_pm = cGameManager.GetInstance().ParamManager;
				l_pm.FieldID = int.Parse(this.m_ID.text);
				l_pm.QuestDifficulty = this.Difficulty;
				this.m_Phase = cSceneControllerFieldMain.ePhase.Quest;
			}
			else if (this.m_ResultButton.State == eBtnState.Release)
			{
				// リザルト直前デバッグ
				cGameParamManager l_pm = cGameManager.GetInstance().ParamManager;
				l_pm.FieldID = int.Parse(this.m_ID.text);
				l_pm.QuestDifficulty = this.Difficulty;
				this.m_Phase = cSceneControllerFieldMain.ePhase.Result;
			}
			else if (this.m_MemoryCheckFieldButton.State == eBtnState.Release)
			{
				cGameParamManager l_pm = cGameManager.GetInstance().ParamManager;
				l_pm.FieldID = int.Parse(this.m_ID.text);
				l_pm.QuestDifficulty = this.Difficulty;
				this.m_Phase = cSceneControllerFieldMain.ePhase.MemoryCheckField;
			}
			else if (this.m_MemoryCheckLoadCacheButton.State == eBtnState.Release)
			{
				cGameParamManager l_pm = cGameManager.GetInstance().ParamManager;
				l_pm.FieldID = int.Parse(this.m_ID.text);
				l_pm.QuestDifficulty = this.Difficulty;
				this.m_Phase = cSceneControllerFieldMain.ePhase.MemoryCheckLoadCache;
			}
			else if (this.m_ExitButton.State == eBtnState.Release)
			{
				// イグジット
				this.m_Phase = cSceneControllerFieldMain.ePhase.Exit;
			}
			else if (this.m_DifficultyButton.State == eBtnState.Release)
			{
				// 難易度切り替え
				if (this.Difficulty == eQuestDifficulty.Normal)
				{
					this.m_Difficulty = eQuestDifficulty.Hard;
					this.m_DifficultyLabel.text = "Hard";
				}
				else
				{
					this.m_Difficulty = eQuestDifficulty.Normal;
					this.m_DifficultyLabel.text = "Normal";
				}
			}
		}

		private eQuestDifficulty Difficulty
		{
			get
			{
				return this.m_Difficulty;
			}
		}

		private cSceneControllerFieldMain.ePhase m_Phase;

		private cMbUIControlButton m_ViewerButton;
		private cMbUIControlButton m_QuestButton;
		private cMbUIControlButton m_ExitButton;
		private cMbUIControlButton m_ResultButton;
		private cMbUIControlButton m_MemoryCheckFieldButton;
		private cMbUIControlButton m_MemoryCheckLoadCacheButton;

		private cMbUIControlButton m_DifficultyButton;

		private UILabel m_ID;

		private UILabel m_DifficultyLabel;

		/// <summary>
		/// Holds the enum's default value until the difficulty button is first pressed.
		/// </summary>
		private eQuestDifficulty m_Difficulty;
	}
}
