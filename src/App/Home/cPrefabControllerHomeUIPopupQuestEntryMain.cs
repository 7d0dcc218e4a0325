/*
 * Runs the quest entry popup and reports how it ended through Result and NextScene. Create loads
 * the sound cue sheets and preloaded bundles, instantiates the base UI and builds the common quest
 * menu. Execute must come after Create, because it waits on that menu. Execute refreshes campaign
 * info, quest flags and entry counts, then loops between the quest entry child and the friend
 * select child until a phase sets Exit. Both children are built on first use and reused
 * afterwards. The current kunoichi's voice cue sheet is tracked and reloaded when the player's
 * kunoichi changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Samurai.UI;
using Samurai.Network;
using Samurai.App.Common;
using Samurai.App.Field;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUIPopupQuestEntryMain : aPrefabController
	{	
		private const string SoundHome = "Home";
		/// <summary>
		/// {0:000} pads the ID to three digits; for example, ID 7 becomes "VO_KUNOICHI_007".
		/// </summary>
		private const string SoundKunoichi = "VO_KUNOICHI_{0:000}";
		/// <summary>
		/// Added to each child panel's depth in initializeChildPrefab; at 0 the depths stay as
		/// authored.
		/// </summary>
		private const int PanelDepthOffset = 0;

		/// <summary>
		/// Drives Execute's loop. Its default value is QuestEntry, so the first pass shows quest
		/// entry.
		/// </summary>
		private enum ePhase
		{
			QuestEntry,
			FriendSelect,
			Exit,
		}

		/// <summary>
		/// Read by the caller after Execute returns. It stays None until a phase sets it on exit,
		/// and Cancel also makes Hide play the cancel sound.
		/// </summary>
		public enum eResult
		{
			None = 0,

			Cancel = 1,
			ToQuest = 2,
			ToWaveQuest = 3,
			
			ToPartyOrganization = 4,
			ToKunoichiDetail = 5,
			
			ToUnitList   = 6,
			ToWeaponList = 7,
			
			SafeSceneChange = 8,
			SceneChange = 9,
		}

		private cQuestInfomation m_QuestInfo;
		private eQuestDifficulty m_Difficulty;
		private cFriend m_Friend;
		private uint[] m_ApCampaignID;
		/// <summary>
		/// Passed negated to the unit status detail screen.
		/// </summary>
		private bool m_ExistBackGround;

		private cMbUIControlButton m_BackButton;
		private cMbUIControlButton m_BackFilterButton;

		private cPrefabControllerHomeUICommonQuestMenu m_CommonMenu;
		
		private cPrefabControllerHomeUIItemSelectDialog m_ItemSelect;

		private cPrefabControllerHomeUIQuestFriendSelect m_FriendSelect;
		private cPrefabControllerHomeUIQuestDeckDetailDialog m_DeckDetail;
		private cPrefabControllerHomeUIQuestEntry m_QuestEntry;

		private string m_KunoichiVoice;

		/// <summary>
		/// releaseResource waits while this is set, so a release never runs during an ongoing cue
		/// sheet load.
		/// </summary>
		private bool m_IsSoundLoading;
		/// <summary>
		/// Gates releaseSound, so the cue sheets are released only after a completed load, and only
		/// once.
		/// </summary>
		private bool m_IsSoundLoaded;

		ePhase m_Phase;
		
		/// <summary>
		/// Optional coroutines that executeUnitDetail runs before and after the unit status screen.
		/// </summary>
		public System.Func<IEnumerator> EscapeUIFunc { get; set; }
		public System.Func<IEnumerator> RecoveryUIFunc { get; set; }

		public cFriend Friend {get{return m_Friend;}}
		public uint[] ApCampaignID {get{return m_ApCampaignID;}}

		public cPrefabControllerHomeUIPopupQuestEntryMain(aSceneController parentScene, bool existBackGround = true)
			: base(parentScene)
		{
			m_childHideOff=true;
			m_childShowOff=true;
			m_ExistBackGround=existBackGround;
		}
		
		public eResult Result{get{return m_Result;}}
		eResult m_Result;

		public string NextScene{get{return m_NextScene;}}
		string m_NextScene;

		eKunoichi m_KunoichiID;

		cPopupQuestEntryPreloader m_Preloader = new cPopupQuestEntryPreloader();

		/// <summary>
		/// Returns null when the quest has no entry limit, so Execute skips the wait; otherwise it
		/// returns an unstarted coroutine. It reads m_QuestInfo, so that must already be set.
		/// </summary>
		public IEnumerator GetSyncEntryCountCoroutine()
		{
			if (m_QuestInfo.checkEntryLimit())
			{
				return syncEntryCount(m_QuestInfo);
			}
			return null;
		}

		IEnumerator syncEntryCount(cQuestInfomation info)
		{
			int[] idlist=new int[1]{info.ID};

			cGameServer server = ParamManager.GameServer;
			// Multi-difficulty quests use the second play-count request; both are sent a list
			// holding just this quest's ID.
			if (info.MultiDifficulty)
			{
				yield return server.getQuestPlayCount2(idlist);
			}
			else
			{
				yield return server.getQuestPlayCount(idlist);
			}
		}

		// ----------------------------------------------------
		// ゲームオブジェクトが有効になった時に呼び出されます。
		// ----------------------------------------------------
		public override void Awake()
		{
			ShowInit();
		}
		
		// -------------------------------------------
		// 最初のUpdateが呼ばれる直前に一度だけ呼び出されます。
		// -------------------------------------------
		public override void Start()
		{
			InitializeEnd();
		}
		
		// ------------------
		// 毎フレーム呼び出されます。
		// ------------------
		public override void Update()
		{
			if(!IsInitialize)return;
			if(IsPlaying)return;
		}

		public IEnumerator Create(int questID, eQuestDifficulty difficulty, cFieldData fieldData, cFriend friend)
		{
			GameManager.ParamManager.Player.RecoveryQuestDeck();

			m_QuestInfo		= ParamManager.QuestTable.get(questID);
			m_Difficulty	= difficulty;
			m_Friend		= friend;

			// Sounds and preloaded bundles finish loading before the base UI is instantiated.
			yield return loadResource();

			cResourceManager rm=ParentScene.ResourceManager;
			
			cAssetBundle ab=null;

			ab=rm.Load("UI/Home/UIPopupQuestEntryBase");
			while(ab.IsLoading)yield return null;
			rm.InstantiatePrefabUI(ab.Object,this,eLayer.UI_Over);
			
			ab.Unload();

			m_CommonMenu = new cPrefabControllerHomeUICommonQuestMenu(ParentScene);
			yield return m_CommonMenu.create();
			initializeChildPrefab(m_CommonMenu);
			
			m_CommonMenu.setTitle(string.Format(Text.Get("HomeUIPopupQuestEntryStageNameFormat"), m_QuestInfo.PartTitle, m_QuestInfo.Title));
			m_CommonMenu.setDifficulty(m_Difficulty);
			// The difficulty is displayed only for Scenario quests, and the difficulty button is
			// always disabled here.
			m_CommonMenu.setDifficultyDisplay(m_QuestInfo.Genre == eQuestGenre.Scenario);
			m_CommonMenu.SetDifficultyButtonEnable(false);
		}

		public override void Show(float delay = 0)
		{
			base.Show(delay);

			SoundManager.PlaySE(ePermanentlySE.se009_DialogOpen);
		}

		public override void Hide(float delay = 0)
		{
			base.Hide(delay);
			// The cancel sound depends on m_Result already being Cancel, which executeQuestEntry
			// sets before hiding.
			if (m_Result == eResult.Cancel) {
				SoundManager.PlaySE(ePermanentlySE.se003_Cancel);
			}
		}
		

		public override void OnDestroy ()
		{
			base.OnDestroy ();
		}

		private void initializeChildPrefab(aPrefabController child)
		{
			AddChildPrefabController(child);
			
			UIPanel panel = child.Object.GetComponent<UIPanel>();
			if (panel != null) {
				panel.depth = panel.depth + PanelDepthOffset;
			}
		}

		public IEnumerator Execute(int questID)
		{
			while(!m_CommonMenu.IsInitialize)yield return null;
			while(!IsInitialize)yield return null;
			
			// Re-reads the quest by the given ID, replacing the one stored by Create.
			m_QuestInfo = ParamManager.QuestTable.get(questID);

			m_CommonMenu.setDifficulty(m_Difficulty);
			m_CommonMenu.HideMenuButton();
			SafeShow();

			cGameServer server=cGameManager.GetInstance().ParamManager.GameServer;
			cManagementData data =GameManager.ParamManager.ManagementData;
			
			// Campaign info is refetched only when the management data reports that an update is
			// needed.
			if(data.CheckUpdateCampaignInfomation(true))
			{
				yield return server.getCampaignInfomation();
			}
			
			yield return cQuestEntryUtil.SyncQuestFlag(m_QuestInfo);
			
			IEnumerator corr = GetSyncEntryCountCoroutine();
			if(corr != null)
			{
				yield return corr;
			}
			
			// Each phase coroutine sets m_Phase for the next pass. Friend select goes back to
			// quest entry unless it changes scene; Exit, or any other value, ends the loop.
			bool loop = true;
			while(loop)
			{
				switch(m_Phase)
				{
				case ePhase.QuestEntry:

					yield return executeQuestEntry();
					break;
					
				case ePhase.FriendSelect:
					yield return executeFriendSelect();
					break;

				case ePhase.Exit:
				default:
					loop=false;
					break;
				}
			}
			
			// Hides again after the loop and waits for the animations to end before resources are
			// released.
			m_CommonMenu.SafeHide(0.0f);
			SafeHide(0.0f);

			yield return new UnityEngine.WaitWhile(delegate(){
				return IsPlaying;
			});
			
			yield return releaseResource();
		}
		
		private IEnumerator loadResource()
		{
			yield return loadSound();
			m_Preloader.StartLoad(ResourceManager);
			while (m_Preloader.IsLoading) yield return null;
		}
		
		private IEnumerator releaseResource()
		{
			// Waits for a sound load in progress, so release does not overlap the load.
			while(m_IsSoundLoading)
			{
				yield return null;
			}
			releaseSound();
			m_Preloader.Release();
		}

		public IEnumerator executeQuestEntry()
		{
			// Created once and reused on later passes. Popup mode sets no actor kunoichi and no
			// weapon detail handler.
			if(m_QuestEntry == null)
			{
				m_QuestEntry = new cPrefabControllerHomeUIQuestEntry(ParentScene, cPrefabControllerHomeUIQuestEntry.eMode.Popup);
				m_QuestEntry.Menu = m_CommonMenu;
				m_QuestEntry.UnitDetailFunc=executeUnitDetail;
				m_QuestEntry.ActorKunoichi = null;
				m_QuestEntry.WeaponDetailFunc = null;
				m_QuestEntry.ChangeKunoichiFunc = changeKunoichi;
				m_QuestEntry.CheckChangeKunoichiFunc = checkChangeKunoichi;
				yield return m_QuestEntry.Create();
				
				initializeChildPrefab(m_QuestEntry);
				
				while(!m_QuestEntry.IsInitialize)yield return null;
			}
			
			m_QuestEntry.Boostid = eBoostItem.None;
			
			// Friend may have just been replaced by friend select, so it is assigned again before
			// every Setup.
			m_QuestEntry.Friend = m_Friend;

			yield return m_QuestEntry.Setup(m_QuestInfo.ID, m_Difficulty, null);

			yield return m_QuestEntry.Execute(m_QuestInfo.ID);
			// Copied after each run, so the ApCampaignID property reflects the latest quest entry
			// pass.
			m_ApCampaignID = m_QuestEntry.ApCampaignID;
			
			// For example, Next with WaveGame true gives ToWaveQuest, and Party gives
			// SafeSceneChange to the party organization scene. A result not listed leaves m_Phase
			// as QuestEntry, so the loop runs entry again.
			if(m_QuestEntry.Result == eQuestCommonResult.FriendSelect)
			{
				m_Phase = ePhase.FriendSelect;
			}
			else if(m_QuestEntry.Result == eQuestCommonResult.Prev)
			{
				m_Phase = ePhase.Exit;
				m_Result = eResult.Cancel;
			}
			else if(m_QuestEntry.Result == eQuestCommonResult.Next)
			{
				m_Phase = ePhase.Exit;
				m_Result = m_QuestEntry.WaveGame ? eResult.ToWaveQuest : eResult.ToQuest;
			}
			else if(m_QuestEntry.Result == eQuestCommonResult.Party)
			{
				m_Phase = ePhase.Exit;
				m_Result = eResult.SafeSceneChange;
				
				m_NextScene = "HomePartyOrganization";
			}
			else if(m_QuestEntry.Result == eQuestCommonResult.SafeSceneChange)
			{
				m_Phase = ePhase.Exit;
				m_Result = eResult.SafeSceneChange;
				
				m_NextScene = m_CommonMenu.NextScene;
			}
			else if(m_QuestEntry.Result == eQuestCommonResult.Exit)
			{
				m_Phase = ePhase.Exit;
				m_Result = eResult.SceneChange;
				
				m_NextScene = m_CommonMenu.NextScene;
			}
			
			if(m_Phase == ePhase.Exit)
			{
				m_CommonMenu.SafeHide(0.0f);
				SafeHide(0.0f);
			}
			
			// Cleared after every pass, including the one that leads to friend select.
			yield return m_QuestEntry.Clear(true);
		}
		
		public IEnumerator executeFriendSelect()
		{
			if(m_FriendSelect==null)
			{
				m_FriendSelect = new cPrefabControllerHomeUIQuestFriendSelect(ParentScene);
				m_FriendSelect.Menu = m_CommonMenu;
				m_FriendSelect.UnitDetailFunc=executeUnitDetail;
				m_FriendSelect.ChangeKunoichiFunc = changeKunoichi;
				m_FriendSelect.CheckChangeKunoichiFunc = checkChangeKunoichi;
				yield return m_FriendSelect.create();
				
				initializeChildPrefab(m_FriendSelect);
				
				while(!m_FriendSelect.IsInitialize)yield return null;
			}
			
			// The intimacy button is hidden during friend select and shown again when a friend is
			// picked.
			m_CommonMenu.setIntimacyBtnDisplay(false);
			
			yield return m_FriendSelect.execute();
			
			yield return m_FriendSelect.WaitFinish();
			
			// Next adopts the picked friend. Any result other than SafeSceneChange returns to
			// quest entry and keeps the previous friend.
			if(m_FriendSelect.Result == eQuestCommonResult.Next)
			{
				m_Friend = m_FriendSelect.Friend;
				
				m_CommonMenu.setIntimacyBtnDisplay(true);
				
				m_Phase = ePhase.QuestEntry;
			}
			else if(m_FriendSelect.Result == eQuestCommonResult.SafeSceneChange)
			{
				m_Phase = ePhase.Exit;
				m_Result = eResult.SafeSceneChange;
				
				m_NextScene = m_CommonMenu.NextScene;
			}
			else
			{
				m_Phase = ePhase.QuestEntry;
			}
		}
		
		IEnumerator executeUnitDetail(List<aPrefabController> caller, cSamurai samurai)
		{
			// Fades out and waits for the fade to finish, so the hiding below happens behind the
			// fade.
			GenericUI.FadeOut();
			yield return new UnityEngine.WaitWhile(delegate(){ return GenericUI.IsFadePlaying; });
			
			SafeHide();
			m_CommonMenu.SafeHide();
			// The friend select child exists only once the friend select phase has been entered.
			if(m_FriendSelect!=null)m_FriendSelect.SafeHide();
			
			if(EscapeUIFunc!=null)yield return EscapeUIFunc();
			
			while(IsPlaying)yield return null;
			yield return cPrefabControllerCommonUIUnitStatusDetail.ExecuteUnitStatusDetail(samurai, ParentScene, null, !m_ExistBackGround);
			
			GenericUI.FadeIn();
			
			// The caller's recovery runs after the fade-in starts and before the popup parts are
			// shown again.
			if(RecoveryUIFunc!=null)yield return RecoveryUIFunc();
			
			if(m_FriendSelect!=null)m_FriendSelect.SafeShow();
			SafeShow();
			m_CommonMenu.SafeShow();
		}

		IEnumerator loadSound()
		{
			m_IsSoundLoading = true;
			ArrayList corList = new ArrayList();
			cKunoichi kunoichi = GameManager.ParamManager.Player.Kunoichi;
			m_KunoichiID = kunoichi.ID;
			// The name is kept so that releaseSound and reloadKunoichiVoice release the same cue
			// sheet that was loaded.
			m_KunoichiVoice = string.Format(SoundKunoichi, (int)m_KunoichiID);

			// Both cue sheets are pooled and loaded together.
			cCoroutine.Pool(SoundManager.LoadCueSheet(SoundHome),corList);
			cCoroutine.Pool(SoundManager.LoadCueSheet(m_KunoichiVoice),corList);
			while(cCoroutine.Run(corList,50))yield return null;

			m_IsSoundLoading = false;
			m_IsSoundLoaded = true;
		}

		void releaseSound()
		{
			if (m_IsSoundLoaded) {
				SoundManager.ReleaseCueSheet(m_KunoichiVoice);
				SoundManager.ReleaseCueSheet(SoundHome);
			}
			m_IsSoundLoaded = false;
		}
		
		bool checkChangeKunoichi()
		{
			eKunoichi current = ParamManager.Player.Kunoichi.ID;
			// Compares the ID cached when the voice was last loaded with the player's current
			// kunoichi.
			return m_KunoichiID != current;
		}

		IEnumerator changeKunoichi(bool showActor, bool entry)
		{
			eKunoichi current = ParamManager.Player.Kunoichi.ID;
			if(m_KunoichiID != current)
			{
				// Updated before the reload, so reloadKunoichiVoice formats the new name.
				m_KunoichiID = current;
				yield return reloadKunoichiVoice();
			}
		}

		IEnumerator reloadKunoichiVoice()
		{
			// Releases the old cue sheet and yields one frame before the new one is loaded.
			SoundManager.ReleaseCueSheet(m_KunoichiVoice);
			yield return null;

			m_KunoichiVoice = string.Format(SoundKunoichi, (int)m_KunoichiID);
			yield return SoundManager.LoadCueSheet(m_KunoichiVoice);
		}
	}

	/// <summary>
	/// Binds three UI/Home bundles. loadResource starts the load and waits on it; releaseResource
	/// releases it.
	/// </summary>
	internal class cPopupQuestEntryPreloader : aAssetBundlePreloader
	{
		public override void StartLoad(cResourceManager rm)
		{
			StartLoadBinder(rm, 
			                "UI/Home",
			                new string[]{
			                "UIQuestCommon",
			                "UIPopupQuestEntry",
			                "UIPopupQuestEntryBase"}
			);
		}
	}
}
