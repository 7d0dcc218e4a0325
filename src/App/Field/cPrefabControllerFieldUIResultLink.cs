/*
 * Runs the button panel shown after a field quest ends, offering retry, next and menu. create
 * loads and instantiates the panel, Awake wires up its labels and buttons, and Update stores each
 * frame's taps in flags that execute polls. execute loops one frame at a time until a choice sets
 * Result: retry opens the quest entry popup, next ends at once, and menu opens the shared menu to
 * pick a scene. Quest choices are written to ParamManager.QuestEntryResult.
 */
using System.Collections;
namespace Samurai.App.Field
{
	using System;
	using Samurai.App.Common;
	using Samurai.UI;
	using Samurai.App.Home;
	
	public class cPrefabControllerFieldUIResultLink : aPrefabController
	{
		public enum eResult
		{
			None, 
			Retry, 
			OtherScene, 
			Next, 
		}

		/// <summary>
		/// Handed unchanged to the quest entry popup; this class never invokes them.
		/// </summary>
		public Func<IEnumerator> EscapeUIFunc { get; set; }
		public Func<IEnumerator> RecoveryUIFunc { get; set; }
		
		private cPrefabControllerFieldUIResultLink.eResult m_Result;
		
		public string NextScene
		{
			get { return this.m_NextScene; }
		}
		
		public cPrefabControllerFieldUIResultLink.eResult Result
		{
			get { return this.m_Result; }
		}
		
		public bool PressRetry
		{
			get { return this.m_PressRetry; }
		}
		
		public bool PressNext
		{
			get { return this.m_PressNext; }
		}
		
		public bool PressMenu
		{
			get { return this.m_PressMenu; }
		}
		
		private cQuestInfomation m_Quest;
		
		private eQuestDifficulty m_Difficulty;
		
		private UILabel m_Ap;
		
		private UILabel m_NextGuide;

        private UnityEngine.GameObject m_ApDummy;
		
		private cMbUIControlButton m_ButtonRetry;

		private cMbUIControlButton m_ButtonNext;

		private cMbUIControlButton m_ButtonMenu;
		
		private bool m_PressRetry;
		
		private bool m_PressNext;
		
		private bool m_PressMenu;
		
		private string m_NextScene;
		
		private cPopupQuestEntryPreloader m_QuestEntryPreloader;
		
		public cPrefabControllerFieldUIResultLink(aSceneController parentScene) : base(parentScene)
		{
			if (ParamManager.FieldData != null) {
				// FieldData can be null, and then m_Quest stays null; Awake, execute and
				// checkRetry allow for null.
				this.m_Quest = ParamManager.QuestTable.get(ParamManager.FieldData.ID);
				this.m_Difficulty = ParamManager.FieldData.Difficulty;
			}
		}
		
		public IEnumerator create(cAssetBundle ab)
		{
			cResourceManager rm = this.ParentScene.ResourceManager;
			// Loading runs asynchronously, so the loop yields one frame at a time until it
			// finishes, and only then is the asset looked up by name.
			ab.LoadAssetAsync(new string[] {
				"UIResultLink"
			});
			while (ab.IsLoadingAssets) {
				yield return null;
			}
			rm.InstantiatePrefabUI(ab.GetObjectFromName("UIResultLink"), this, eLayer.UI, string.Empty);
			yield break;
		}
		
		public override void Awake()
		{
			cMbUIControlIndexer indexer = base.Object.GetComponent<cMbUIControlIndexer>();
			this.m_Ap = indexer.getGameObject("AP").GetComponent<UILabel>();
			this.m_ApDummy = indexer.getGameObject("APDummy");
			this.m_ButtonRetry = CSTransform.GetSafeComponent<cMbUIControlButton>(indexer.getGameObject("ButtonRetry"));
			this.m_ButtonNext = CSTransform.GetSafeComponent<cMbUIControlButton>(indexer.getGameObject("ButtonNext"));
			this.m_ButtonMenu = CSTransform.GetSafeComponent<cMbUIControlButton>(indexer.getGameObject("ButtonMenu"));
			this.m_NextGuide = indexer.getComponent<UILabel>("NextGuide");
			if (this.m_Quest != null) {
				this.m_Ap.text = this.m_Quest.getAP(this.m_Difficulty).ToString();
			}
			// The checks run in this order, so if more than one reports true, growth detail wins
			// over smith evolution, which wins over smith drill.
			if (cSceneControllerHomeUnitGrowthDetail.CheckFromGrowthDetail()) {
				this.m_NextGuide.text = Text.Get("FieldResultNextSceneToGrowthDetail");
			} else if (cSceneControllerHomeSmith.CheckFromSmithEvol()) {
				this.m_NextGuide.text = Text.Get("FieldResultNextSceneToSmithEvol");
			} else if (cSceneControllerHomeSmith.CheckFromSmithDrill()) {
				this.m_NextGuide.text = Text.Get("FieldResultNextSceneToSmithDrill");
			} else {
				this.m_NextGuide.text = Text.Get("FieldResultNextScene");
			}
			this.ShowInit();
		}
		
		public override void Start()
		{
			this.InitializeEnd();
		}
		
		public override void Update()
		{
			// The tap flags are overwritten each frame, so a tap reads true only for the frame it
			// was seen. While the controller is uninitialized or playing, they keep their last
			// values.
			if (!this.IsInitialize) {
				return;
			}
			if (this.IsPlaying) {
				return;
			}
			this.m_PressRetry = this.m_ButtonRetry.SafeCheckTap();
			this.m_PressNext = this.m_ButtonNext.SafeCheckTap();
			this.m_PressMenu = this.m_ButtonMenu.SafeCheckTap();
		}

		public IEnumerator execute(cPrefabControllerCommonItemThumb[] rewardThumb = null)
		{
			// Starting the quest entry popup's assets now lets them load during the wait; they are
			// awaited and released after the loop.
			this.preloadQuestEntryAssetBundle();
			eQuestDifficulty difficulty = this.m_Difficulty;
			this.m_Result = cPrefabControllerFieldUIResultLink.eResult.None;
			if (this.m_Quest != null) {
				// A quest with an entry limit but a zero entry count has its play count requested
				// from the server first; checkRetry later reads that count.
				if (this.m_Quest.getEntryLimit(difficulty) > 0) {
					int questEntryCount = this.m_Quest.getEntryCount(difficulty);
					if (questEntryCount == 0) {
						int[] questIDs = new int[] { this.m_Quest.ID };
						yield return cGameManager.StartCoroutine(ParamManager.GameServer.getQuestPlayCount2(questIDs));
					}
				}
			}
			while (true) {
				yield return null;
				// A held or pressed reward thumbnail opens its item info popup, and the buttons
				// are checked only after that popup finishes.
				if (rewardThumb != null) {
					for (int i = 0; i < rewardThumb.Length; i++) {
						var thumb = rewardThumb[i];
						if (thumb.Hold || thumb.Press) {
							yield return cPrefabControllerCommonUIItemInfoPopup.ExecItemThumbInfoPopup(thumb, eLayer.UI_Over, true);
						}
					}
				}
					
				if (this.PressRetry) {
					string errorMessage = this.checkRetry();
					if (errorMessage == null) {
						// The popup sets m_Result only when the player heads into a quest or
						// another scene; otherwise it stays None and polling continues.
						yield return executePopupQuestEntry();
                        if (m_Result != eResult.None)
                            break;
					} else {
						GenericUI.ShowOkDialog(Text.Get("FieldResultReplayErrorTitle"), errorMessage);
						while (GenericUI.IsShowDialog) {
							yield return null;
						}
					}
                } else if (this.PressNext) {
                    this.m_Result = cPrefabControllerFieldUIResultLink.eResult.Next;
                    break;
                } else if (this.PressMenu) {
					// The VO_HOME cue sheet is held only while the menu is open and is released
					// however the menu ends.
					yield return SoundManager.LoadCueSheet("VO_HOME", false);
					if (base.GenericUI.IsNotExistGenericMenu) {
						base.GenericUI.ShowLoading(true);
						yield return base.GenericUI.LoadGenericMenu();
						base.GenericUI.ShowLoading(false);
					}
					base.GenericUI.ShowGenericMenu();
					// A non-empty scene name picked in the menu is stored and ends the wait;
					// closing the menu without a pick leaves m_NextScene unchanged.
					while (base.GenericUI.IsGenericMenuShow) {
						yield return null;
						string nextScene = base.GenericUI.GetNextSceneName();
						if (!string.IsNullOrEmpty(nextScene)) {
							this.m_NextScene = nextScene;
							break;
						}
					}
					SoundManager.ReleaseCueSheet("VO_HOME");
					// A picked scene flags the quest entry as cancelled and ends the loop as
					// OtherScene; otherwise polling resumes.
					if (!string.IsNullOrEmpty(this.m_NextScene)) {
						cQuestEntryResultParam  resultParam = ParamManager.QuestEntryResult;
						resultParam.CancelQuestEntry = true;
						this.m_Result = cPrefabControllerFieldUIResultLink.eResult.OtherScene;
						break;
					}
				}
			}
			
            while (this.isLoadingQuestEntryAssetBundle())
				yield return null;
            
			this.releaseQuestEntryAssetBundle();
		}
		
		/// <summary>
		/// Returns null when a retry may go ahead, either with no quest or a playable one, and an
		/// error message otherwise. Example: an unplayable quest with limit 3 and count 3 gives the
		/// first message formatted with 3 and 3. With no limit and RetryEnable false it gives the
		/// second, and any other unplayable case gives the third.
		/// </summary>
		private string checkRetry()
		{
			if (this.m_Quest != null) {
				if (!this.m_Quest.checkPlayable(this.m_Difficulty, true, eKunoichi.None)) {
					if (this.m_Quest.getEntryLimit(this.m_Difficulty) > 0) {
						return string.Format(Text.Get("FieldResultReplayError1"), this.m_Quest.getEntryCount(this.m_Difficulty), this.m_Quest.getEntryLimit(this.m_Difficulty));
					} else if (!this.m_Quest.RetryEnable) {
						return Text.Get("FieldResultReplayError2");
					}
					return Text.Get("FieldResultReplayError3");
				}
				return null;
			}
			return null;
		}

		/// <summary>
		/// Parents the prefab under the AP placeholder at its origin with unit scale and adds it as
		/// a child controller.
		/// </summary>
		public void addApPrefab(aPrefabController prefab)
		{
			prefab.Object.transform.parent = this.m_ApDummy.transform;
			prefab.Object.transform.localPosition = UnityEngine.Vector3.zero;
			prefab.Object.transform.localScale = UnityEngine.Vector3.one;
			base.AddChildPrefabController(prefab);
		}
		
		private void preloadQuestEntryAssetBundle()
		{
			if (this.m_QuestEntryPreloader == null) {
				this.m_QuestEntryPreloader = new cPopupQuestEntryPreloader();
				this.m_QuestEntryPreloader.StartLoad(this.ResourceManager);
			}
		}
		
		private bool isLoadingQuestEntryAssetBundle()
		{
			return this.m_QuestEntryPreloader != null && this.m_QuestEntryPreloader.IsLoading;
		}
		
		/// <summary>
		/// Nulling the preloader lets the next execute start a fresh load.
		/// </summary>
		private void releaseQuestEntryAssetBundle()
		{
			if (this.m_QuestEntryPreloader != null) {
				this.m_QuestEntryPreloader.Release();
				this.m_QuestEntryPreloader = null;
			}
		}
		
		private IEnumerator executePopupQuestEntry()
		{
			if (this.m_Quest == null) {
				yield break;
			}
			int questID = this.m_Quest.ID;
			eQuestDifficulty difficulty = this.m_Difficulty;
			cPrefabControllerHomeUIPopupQuestEntryMain prefab = new cPrefabControllerHomeUIPopupQuestEntryMain(this.ParentScene, true);
            prefab.EscapeUIFunc = this.EscapeUIFunc;
            prefab.RecoveryUIFunc = this.RecoveryUIFunc;
			yield return prefab.Create(questID, difficulty, null, null);
			
			base.GenericUI.FadeIn(0);
			yield return prefab.Execute(questID);
			
			switch (prefab.Result)
			{
				// Both quest starts mark Retry and fill the shared quest entry result with
				// GotoQuest true; WaveMode tells them apart.
				case cPrefabControllerHomeUIPopupQuestEntryMain.eResult.ToQuest:
				case cPrefabControllerHomeUIPopupQuestEntryMain.eResult.ToWaveQuest:
				{
					this.m_Result = eResult.Retry;
					bool isWave = prefab.Result == cPrefabControllerHomeUIPopupQuestEntryMain.eResult.ToWaveQuest;
					cQuestEntryResultParam resultParam = ParamManager.QuestEntryResult;
					resultParam.QuestID = questID;
					resultParam.Difficulty = difficulty;
					resultParam.Friend = prefab.Friend;
					resultParam.WaveMode = isWave;
					resultParam.NeedRecovery = true;
					resultParam.GotoQuest = true;
					resultParam.ApCampaignID = prefab.ApCampaignID;
					break;
				}
				// A scene change keeps the same quest data but sets GotoQuest false and passes the
				// popup's scene name to execute as OtherScene.
				case cPrefabControllerHomeUIPopupQuestEntryMain.eResult.SafeSceneChange:
				{
					cQuestEntryResultParam resultParam = ParamManager.QuestEntryResult;
					resultParam.QuestID = questID;
					resultParam.Difficulty = difficulty;
					resultParam.Friend = prefab.Friend;
					resultParam.NeedRecovery = true;
					resultParam.GotoQuest = false;
					resultParam.ApCampaignID = prefab.ApCampaignID;
					this.m_NextScene = prefab.NextScene;
					this.m_Result = eResult.OtherScene;
					break;
				}
				// Any other result returns with m_Result still None and skips the fade out below.
				default:
					yield break;
			}

			// Fades out only if no fade out was already called, then waits until the fade
			// finishes.
			if (base.GenericUI.IsNotCalledFadeOut) {
				base.GenericUI.FadeOut(0);
				yield return new UnityEngine.WaitWhile(()=> base.GenericUI.IsFadePlaying);
			}
		}
	}
}
