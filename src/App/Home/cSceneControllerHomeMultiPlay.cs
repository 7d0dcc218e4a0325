/*
 * Runs the co-op scene as three screens in turn. Load fills RoomTopList with one open quest per
 * part and RoomList from the server, then creates the background, shared menu and top controllers.
 * Exec steps from Top to Stage to Entry, and moves back on Prev. Stage and entry controllers are
 * created fresh and destroyed each time. A Next on the entry screen calls begin, which requests
 * the room and stores connection data in MultiplayFieldData. Only on success does the scene go to
 * the field; other results pick the next scene.
 */
namespace Samurai.App.Home
{
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using Samurai.App.Common;
	using Samurai.Network;

	/// <summary>
	/// ホーム画面殴り合い勝負シーンのメインコントローラ
	/// </summary>
	public class cSceneControllerHomeMultiPlay : aSceneController
	{
		public cSceneControllerHomeMultiPlay() { }

		/// <summary>
		/// The co-op quests shown as banners on the top screen.
		/// </summary>
		public List<cMultiplayQuestData> RoomTopList { get; set; } = new List<cMultiplayQuestData>();

		/// <summary>
		/// The open rooms; SelectedRoom is the one the room list chose, or null.
		/// </summary>
		public cMultiRoom[] RoomList { get; set; } = new cMultiRoom[0];
		public cMultiRoom SelectedRoom { get; set; }

		/// <summary>
		/// Set by executeKunoichi when the kunoichi list asked for her detail screen.
		/// </summary>
		public bool KunoichiDetailRequest { get; private set; }

		/// <summary>
		/// Opens the kunoichi list of the generic menu for the calling screen and waits until it
		/// closes.
		/// </summary>
		public IEnumerator executeKunoichi(aPrefabController caller)
		{
			// Reset on each call, so the flag reflects only this opening of the list.
			KunoichiDetailRequest = false;
			if (GenericUI.IsNotExistGenericMenu)
			{
				yield return GenericUI.LoadGenericMenu();
			}
			GenericUI.ShowGenericMenu_OpenKunoichiList();
			yield return null;
			// Waiting stops when the menu closes or reports a detail request. In the second case
			// the menu is still showing when this returns.
			while (GenericUI.IsGenericMenuShow)
			{
				if (GenericUI.NextIsKunoichiDetail)
				{
					KunoichiDetailRequest = true;
					break;
				}
				yield return null;
			}
		}

		public bool CheckFriendInQuest(int questID)
		{
			// True if any room is a friend's room for this quest ID, and false for an empty list.
			return RoomList.Any(x => x.friend && x.quest_id == questID);
		}

		public bool CheckFriendInStage(int index)
		{
			// An index past the end of RoomTopList gives false without reading the list.
			return index < RoomTopList.Count && CheckFriendInQuest(RoomTopList[index].ID);
		}

		private enum ePhase
		{
			Top,
			Stage,
			Entry,
		}

		private cPrefabControllerHomeUIMultiPlayBG m_BG;
		private cPrefabControllerHomeUIMultiPlayCommon m_Menu;
		private cPrefabControllerHomeUIMultiPlayTop m_Top;
		/// <summary>
		/// The boost chosen on the entry screen. gotoField copies it to the parameter manager.
		/// </summary>
		private eBoostItem m_Boost;

		/// <summary>
		/// One banner per part: the first open quest of each.
		/// </summary>
		private void setRoomTopList()
		{
			// Quests are scanned in index order and skipped when null, not open, or when their
			// part already has one. For example, open quests with parts 1, 1, 2 give the first and
			// third.
			cGameParamManager pm = GameManager.ParamManager;
			RoomTopList = new List<cMultiplayQuestData>();
			for (int i = 0; i < pm.getMultiplayQuestDataCount(); i++)
			{
				cMultiplayQuestData quest = pm.getMultiplayQuestData(i);
				if (quest != null && quest.Open && !RoomTopList.Any(x => x.Part == quest.Part))
				{
					RoomTopList.Add(quest);
				}
			}
		}

		private IEnumerator getRoomList()
		{
			cNetworkRequest req = cNetworkManager.GetInstance().request(new cApiMultiRoomGetRequest());
			while (!req.isDone)
				yield return null;
			cApiMultiRoomGetResponse res = req.getResponseData() as cApiMultiRoomGetResponse;
			// On a failed request or a non-OK code, RoomList keeps its previous contents.
			if (res != null && res.code == cApiMultiRoomGetResponse.eCode.OK)
			{
				RoomList = res.Rooms;
			}
		}

		/// <summary>
		/// Asks the server for the chosen room of the quest and keeps what the field connects with.
		/// </summary>
		private IEnumerator begin(cMultiplayQuestData quest, eBoostItem boost, System.Action<bool> done)
		{
			cGameParamManager pm = GameManager.ParamManager;
			cPlayer player = pm.Player;
			cApiMultiBeginRequest api = new cApiMultiBeginRequest();
			api.id = quest.ID;
			// Room 0 is sent when no room was selected.
			api.room = (SelectedRoom != null) ? (int)SelectedRoom.room_id : 0;
			api.kunoichi = (int)player.Kunoichi.ID;
			api.deck = player.DeckNo;
			// One command per deck slot, up to DeckSamuraiMax. An empty slot sends 0.
			int[] commands = new int[pm.DeckSamuraiMax];
			for (int i = 0; i < commands.Length; i++)
			{
				cSamurai samurai = player.Deck.getSamurai(i);
				commands[i] = (samurai != null) ? (int)samurai.getCommandActionMultiCustom() : 0;
			}
			api.commands = commands;
			api.boost = (uint)boost;
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (!req.isDone)
				yield return null;
			cApiMultiBeginResponse res = req.getResponseData() as cApiMultiBeginResponse;
			// On failure, done(false) is called and nothing is stored.
			if (res == null || res.code != cApiMultiBeginResponse.eCode.OK)
			{
				done(false);
				yield break;
			}
			// The multiplay data is saved beside the field's data as it is set, so the quest's field is loaded first.
			yield return pm.loadFieldData(quest.QuestID);
			cMultiplayFieldData data = new cMultiplayFieldData();
			pm.MultiplayFieldData = data;
			data.ID = quest.ID;
			data.room = (uint)api.room;
			data.host = res.host;
			data.port = res.port;
			data.token = res.token;
			data.MultiplayPlayerData = res.param.Serialize();
			data.PlayerId = res.param.PlayerId;
			done(true);
		}

		/// <summary>
		/// As a quest entry goes to its field, with the field in multiplay mode.
		/// </summary>
		private IEnumerator gotoField(cMultiplayQuestData quest)
		{
			cGameParamManager pm = GameManager.ParamManager;
			// After this call, the field ID, boost and quest sequence are set, and FieldMain is
			// loaded in Mode=MULTI.
			yield return cQuestEntryUtil.GotoField(0, eQuestDifficulty.Normal, null, false);
			pm.FieldID = quest.QuestID;
			pm.BoostItem = m_Boost;
			pm.setQuestSequence(pm.FieldID, false);
			SceneManager.NextScene("FieldMain", "Mode=MULTI");
		}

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
			GenericUI.ShowLoading(true);
			while (!LoadWait)
				yield return null;

			GameManager.ParamManager.Player.RecoveryQuestDeck();

			System.Collections.ArrayList corList = new System.Collections.ArrayList();
			// The UI_Over root is created only when it is missing, and this finishes before the
			// lists are fetched.
			if (cUtility.GetRoot(eLayer.UI_Over) == null)
			{
				cCoroutine.Pool(cUtility.CreateRoot(eLayer.UI_Over), corList, false);
			}
			while (cCoroutine.Run(corList, 50))
				yield return null;

			// Both lists are filled before the screen controllers are created.
			setRoomTopList();
			yield return getRoomList();

			m_BG = new cPrefabControllerHomeUIMultiPlayBG(this);
			// The three controllers are created together through the same coroutine list and
			// waited on as a group.
			cCoroutine.Pool(m_BG.create(), corList, false);
			m_Menu = new cPrefabControllerHomeUIMultiPlayCommon(this);
			cCoroutine.Pool(m_Menu.create(), corList, false);
			m_Top = new cPrefabControllerHomeUIMultiPlayTop(this);
			cCoroutine.Pool(m_Top.create(), corList, false);
			while (cCoroutine.Run(corList, 50))
				yield return null;

			GenericUI.ShowLoading(false);
			LoadEnd();
		}

		public override IEnumerator Exec()
		{
			if (!cSceneControllerHomeMain.IsBgmPlaying)
			{
				yield return cSceneControllerHomeMain.PlayHomeBgm();
			}

			while (!ExecWait)
				yield return null;

			while (IsFirstShowWait())
				yield return null;

			while (!m_Menu.IsInitialize || !m_Top.IsInitialize || !m_BG.IsInitialize)
				yield return null;

			m_BG.Show();
			m_Menu.Show();
			// Cleared here, so that only the top screen's choice sets the Exit destination.
			m_Menu.NextScene = string.Empty;
			cMultiplayQuestData quest = null;
			eMultiPlayCommonResult result;
			ePhase phase = ePhase.Top;
			while (true)
			{
				if (phase == ePhase.Top)
				{
					m_Top.Menu = m_Menu;
					yield return m_Top.execute();
					result = m_Top.Result;
					quest = m_Top.Quest;
					m_Menu.NextScene = m_Top.NextScene;
					// Any Top result other than Next leaves the loop with that result.
					if (result != eMultiPlayCommonResult.Next)
						break;
					phase = ePhase.Stage;
				}
				else if (phase == ePhase.Stage)
				{
					cPrefabControllerHomeUIMultiPlayStageSelect stage = new cPrefabControllerHomeUIMultiPlayStageSelect(this);
					yield return stage.create();
					while (!stage.IsInitialize)
						yield return null;
					stage.Menu = m_Menu;
					yield return stage.execute(quest.ID);
					result = stage.Result;
					// A null quest from the stage screen keeps the quest chosen on the top screen.
					quest = stage.Quest ?? quest;
					stage.Destroy(true);
					if (result == eMultiPlayCommonResult.Prev)
						phase = ePhase.Top;
					else if (result == eMultiPlayCommonResult.Next)
						phase = ePhase.Entry;
					else
						break;
				}
				else
				{
					yield return getRoomList();
					cMultiplayQuestData entryQuest = quest;
					// The fresh room list is cut down to the chosen quest's rooms before the entry
					// screen opens.
					RoomList = RoomList.Where(x => x.quest_id == entryQuest.ID).ToArray();
					cPrefabControllerHomeUIMultiPlayStageEntry entry = new cPrefabControllerHomeUIMultiPlayStageEntry(this);
					yield return entry.create();
					while (!entry.IsInitialize)
						yield return null;
					entry.Menu = m_Menu;
					entry.Quest = quest;
					yield return entry.execute(quest.QuestID);
					result = entry.Result;
					bool begun = false;
					if (result == eMultiPlayCommonResult.Next)
					{
						// If begin fails, result stays Next but begun is false. The loop then runs
						// the entry screen again with a fresh room list.
						yield return begin(quest, entry.Boostid, x => begun = x);
						// m_Boost is stored whether or not begin succeeded.
						m_Boost = entry.Boostid;
					}
					entry.Destroy(true);
					if (result == eMultiPlayCommonResult.Prev)
						phase = ePhase.Stage;
					else if (result != eMultiPlayCommonResult.Next || begun)
						break;
				}
			}

			while (IsLastHideWait())
				yield return null;

			string nextScene = m_Menu.NextScene;
			// Next is reached here only after a successful begin. Exit uses the top screen's
			// scene, or HomeMain when that is empty.
			switch (result)
			{
			case eMultiPlayCommonResult.Next:
				yield return gotoField(quest);
				break;
			case eMultiPlayCommonResult.Party:
				SceneManager.NextScene("HomePartyOrganization");
				break;
			case eMultiPlayCommonResult.Kunoichi:
				SceneManager.NextScene(GenericUI.GetNextSceneName());
				break;
			case eMultiPlayCommonResult.Exit:
				SceneManager.NextScene(string.IsNullOrEmpty(nextScene) ? "HomeMain" : nextScene);
				break;
			default:
				SceneManager.NextScene("HomeMain");
				break;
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
