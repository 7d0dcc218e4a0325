/*
 * Runs the quest departure screen. Create loads the screen, the inner entry prefabs and the mobile
 * item bar; Setup waits for initialization and fills the panel with the quest and the current
 * party. Execute then polls the menu, the mobile item bar and the entry panel once per frame until
 * m_Result leaves Continue, and sends mobile item changes to the server once at the end. Execute
 * only re-reads the quest when its ID differs from the one Setup stored. The quest detail, deck
 * detail, skip ticket and limit dialogs run as nested coroutines while the loop waits. Callers
 * read Result and WaveGame after Execute, and call Clear to hide and free atlases.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Samurai.UI;
using Samurai.App.Common;
using Samurai.App.Field;
using Samurai.Network;

namespace Samurai.App.Home
{
	/// <summary>
	/// Quest departure screen around cMbHomeUIQuestEntry: party pages, friend slot, quest details,
	/// skip tickets and the departure checks. Execute runs until a Result is chosen.
	/// </summary>
	public class cPrefabControllerHomeUIQuestEntry : aPrefabController
	{
		/// <summary>
		/// Popup is the entry opened over another screen: its close button leaves with Prev.
		/// </summary>
		public enum eMode
		{
			Default,
			Popup,
		}

		/// <summary>
		/// In Popup mode the back button also ends Execute with Prev, checked at the end of each
		/// loop pass.
		/// </summary>
		private eMode m_Mode;
		private cMbHomeUIQuestEntry m_Entry;
		private cPrefabControllerHomeUIQuestEntryDetail m_Detail;
		private cPrefabControllerHomeUIQuestDeckDetailDialog m_DeckDetail;
		private cPrefabControllerHomeUIMobileItem m_MobileItem;
		/// <summary>
		/// Null when the table has no entry for the quest; Setup and CheckEntry then treat the
		/// quest as having no limits and costing no AP.
		/// </summary>
		private cQuestInfomation m_QuestInfo;
		private eQuestDifficulty m_Difficulty;
		private eQuestCommonResult m_Result;
		/// <summary>
		/// Toggled by the menu's intimacy button and reset to false by each Setup.
		/// </summary>
		private bool m_WaveGame;
		private bool m_Intimacy;

		public cPrefabControllerHomeUIQuestEntry(aSceneController parentScene, eMode mode) : base(parentScene)
		{
			m_Mode = mode;
		}

		public cPrefabControllerHomeUICommonQuestMenu Menu { get; set; }
		public cMbActorControllerHomeKunoichi ActorKunoichi { get; set; }
		/// <summary>
		/// Both kunoichi functions must be set for the generic menu to trigger a kunoichi change.
		/// </summary>
		public Func<bool> CheckChangeKunoichiFunc { private get; set; }
		public Func<bool, bool, IEnumerator> ChangeKunoichiFunc { private get; set; }
		public Func<List<aPrefabController>, cSamurai, IEnumerator> UnitDetailFunc { private get; set; }
		public Func<List<aPrefabController>, cWeapon, IEnumerator> WeaponDetailFunc { private get; set; }

		public eBoostItem Boostid { get; set; }
		public cFriend Friend { get; set; }
		public eQuestCommonResult Result { get { return m_Result; } }
		public bool WaveGame { get { return m_WaveGame; } }
		public uint[] ApCampaignID { get { return m_Entry.ApCampaignID; } }

		private cPlayer Player { get { return ParamManager.Player; } }

		public IEnumerator Create()
		{
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load("UI/Home/UIQuestEntry", false);
			while (ab.IsLoading) yield return null;
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over);
			ab.Unload(false);

			// Relies on m_Entry, which Awake reads from the object instantiated just above.
			yield return m_Entry.CreatePrefabs(this, eLayer.UI_Over);

			m_MobileItem = new cPrefabControllerHomeUIMobileItem(ParentScene);
			yield return m_MobileItem.Create(eLayer.UI_Over, true);
			AddChildPrefabController(m_MobileItem);
			// The mobile item bar is placed under the screen's "MobileItemParent" child.
			m_MobileItem.setRootObject(Object.transform.Find("MobileItemParent").gameObject, false);
		}

		public override void Awake()
		{
			m_Entry = Object.GetComponent<cMbHomeUIQuestEntry>();
			ShowInit();
		}

		public override void Start()
		{
			InitializeEnd();
		}

		public override void Update()
		{
		}

		public override void OnDestroy()
		{
			// Both detail dialogs are created lazily on first use and kept for reuse, so they are
			// destroyed only here.
			if (m_Detail != null) m_Detail.Destroy(true);
			if (m_DeckDetail != null) m_DeckDetail.Destroy(true);
		}

		/// <summary>
		/// Puts the quest and the current party on the panel; bonusUnits marks the members that
		/// earn a point-quest bonus.
		/// </summary>
		public IEnumerator Setup(int questID, eQuestDifficulty difficulty, int[] bonusUnits)
		{
			while (!IsInitialize) yield return null;

			m_QuestInfo = ParamManager.QuestTable.get(questID);
			m_Difficulty = difficulty;
			m_Intimacy = false;
			// Guests are allowed unless the quest forbids them; an unknown quest allows them.
			m_Entry.FriendSelectable = m_QuestInfo == null || !m_QuestInfo.TermNoGuest;
			m_Entry.SetDeck(Player.Deck, Player.DeckNo, Friend, false, bonusUnits);
			m_Entry.SetQuestInfo(m_QuestInfo, difficulty, false);
			// Wave mode is set only when the quest is known and is wave-only at this difficulty.
			m_Entry.SetWaveMode(m_QuestInfo != null && m_QuestInfo.getWaveOnly(difficulty));
			m_Entry.Refresh();
			if (Menu != null && m_QuestInfo != null)
			{
				// The seal is shown when the current kunoichi may not enter this quest.
				Menu.setKunoichiSeal(!ParamManager.QuestTable.checkKunoichiEntry(Player.Kunoichi.ID, m_QuestInfo.ID));
			}
			yield return m_Entry.LoadAtlas();
			yield return m_MobileItem.updateItemSlots(true);
		}

		public IEnumerator Execute(int questID)
		{
			// Both outputs are reset so a repeated call does not report the previous run's result.
			m_Result = eQuestCommonResult.Continue;
			m_WaveGame = false;
			if (m_QuestInfo == null || m_QuestInfo.ID != questID)
			{
				m_QuestInfo = ParamManager.QuestTable.get(questID);
			}

			Show();
			if (GenericUI.IsFadeShow())
			{
				GenericUI.FadeIn();
			}
			while (IsPlaying) yield return null;

			// Each pass acts on at most one input kind, because every handled branch either
			// continues or sets a result.
			while (m_Result == eQuestCommonResult.Continue)
			{
				yield return null;

				// While the generic menu is open only its outcome is read: a kunoichi detail
				// choice gives SafeSceneChange, a named scene gives Exit, otherwise a kunoichi
				// change is run if one is pending, followed by a refresh.
				if (Menu != null && GenericUI.IsGenericMenuShow)
				{
					Menu.NextScene = GenericUI.GetNextSceneName();
					if (GenericUI.NextIsKunoichiDetail)
					{
						m_Result = eQuestCommonResult.SafeSceneChange;
					}
					else if (Menu.NextScene != string.Empty)
					{
						m_Result = eQuestCommonResult.Exit;
					}
					else if (CheckChangeKunoichiFunc != null && ChangeKunoichiFunc != null && CheckChangeKunoichiFunc())
					{
						yield return ChangeKunoichiFunc(false, true);
						m_Entry.Refresh();
					}
					continue;
				}
				if (Menu != null)
				{
					if (Menu.BackPress)
					{
						m_Result = eQuestCommonResult.Prev;
						continue;
					}
					if (Menu.MenuPress)
					{
						GenericUI.ShowGenericMenu();
						continue;
					}
					if (Menu.KunoichiPress)
					{
						// The generic menu is loaded on demand before its kunoichi list is opened.
						if (GenericUI.IsNotExistGenericMenu)
						{
							yield return GenericUI.LoadGenericMenu();
						}
						GenericUI.ShowGenericMenu_OpenKunoichiList();
						continue;
					}
					if (Menu.IntimacyPress)
					{
						m_Intimacy = !m_Intimacy;
						m_Entry.SetSamuraiIntimacy(Player.Kunoichi, m_Intimacy);
						continue;
					}
				}

				if (m_MobileItem.PressButton)
				{
					// The screen is hidden while the item picker runs and shown again when it
					// returns.
					Hide();
					yield return m_MobileItem.selectItem();
					Show();
					continue;
				}

				switch (m_Entry.Input)
				{
				case eQuestEntryInput.Entry:
				case eQuestEntryInput.WaveEntry:
					// The wave choice is stored only if CheckEntry accepts the departure.
					bool wave = m_Entry.Input == eQuestEntryInput.WaveEntry;
					bool ok = false;
					// A coroutine cannot return a value, so the outcome arrives through the
					// callback; ok stays false when the departure is refused.
					yield return CheckEntry(x => ok = x);
					if (ok)
					{
						m_WaveGame = wave;
						m_Result = eQuestCommonResult.Next;
					}
					break;
				case eQuestEntryInput.PrevParty:
					yield return ChangeDeck(-1);
					break;
				case eQuestEntryInput.NextParty:
					yield return ChangeDeck(1);
					break;
				case eQuestEntryInput.PartyOrganization:
				case eQuestEntryInput.PartyOrganizationOne:
					m_Result = eQuestCommonResult.Party;
					break;
				case eQuestEntryInput.FriendSelect:
					m_Result = eQuestCommonResult.FriendSelect;
					break;
				case eQuestEntryInput.Close:
					m_Result = eQuestCommonResult.Prev;
					break;
				case eQuestEntryInput.PartyDetail:
					yield return ExecuteDeckDetail();
					break;
				case eQuestEntryInput.QuestDetail:
					yield return ExecuteQuestDetail();
					break;
				case eQuestEntryInput.ShowSamuraiDetailPopup:
					// InputIndex names the thumbnail that was tapped.
					cSamurai sam = m_Entry.Thumb[m_Entry.InputIndex].Samurai;
					if (sam != null && UnitDetailFunc != null)
					{
						yield return UnitDetailFunc(new List<aPrefabController> { this }, sam);
						m_Entry.Refresh();
					}
					break;
				case eQuestEntryInput.SkipTicket:
					yield return ExecuteSkipTicket();
					break;
				}

				// Applied after the switch, so a result set during this pass takes precedence over
				// back.
				if (m_Mode == eMode.Popup && BackButton && m_Result == eQuestCommonResult.Continue)
				{
					m_Result = eQuestCommonResult.Prev;
				}
			}
			// Runs once whichever result ended the loop.
			yield return m_MobileItem.sendServer();
		}

		/// <summary>
		/// Hides the screen and frees the thumbnails; with immediate the hide animation is not
		/// waited for.
		/// </summary>
		public IEnumerator Clear(bool immediate)
		{
			Hide();
			if (!immediate)
			{
				while (IsPlaying) yield return null;
			}
			yield return m_Entry.ReleaseAtlas();
			yield return m_MobileItem.releaseThumbAtlas();
		}

		private IEnumerator ChangeDeck(int add)
		{
			int max = ParamManager.DeckMax;
			// Wraps in both directions: with DeckMax 5, deck 0 with -1 gives (0 - 1 + 5) % 5 = 4,
			// and deck 4 with +1 gives 0.
			int index = (Player.DeckNo + add + max) % max;
			SoundManager.PlaySE("se015");
			Player.setCurrentDeck(index, false);
			// The old party's atlas is released before the deck is swapped and the new party's
			// atlas is loaded after.
			yield return m_Entry.ReleaseAtlas(true);
			m_Entry.SetDeck(Player.Deck, index, Friend, true, null);
			yield return m_Entry.LoadAtlas(true);
		}

		/// <summary>
		/// The first check that fails shows its dialog and the departure is refused.
		/// </summary>
		private IEnumerator CheckEntry(Action<bool> result)
		{
			cPlayer player = Player;
			// An unknown quest costs 0 AP, so both AP checks pass.
			int ap = m_QuestInfo == null ? 0 : m_QuestInfo.getAP(m_Difficulty);
			// Checks run in order: leader present, free samurai slot, free weapon slot, kunoichi
			// allowed, deck cost, max AP, current AP. With ApMax 50 and a 60 AP quest, the
			// shortage dialog opens with false and the current AP check is never reached.
			if (player.Deck.getSamurai(0) == null)
			{
				GenericUI.ShowCommonDialog(Text.Get("QuestNoSamuraiTitle"), Text.Get("QuestNoSamuraiMain"));
			}
			else if (player.FreeSamuraiSlotCount <= 0)
			{
				GenericUI.ShowCommonDialog(Text.Get("QuestSamuraiSlotOverTitle"), Text.Get("QuestSamuraiSlotOverMain"));
			}
			else if (player.FreeWeaponSlotCount <= 0)
			{
				GenericUI.ShowCommonDialog(Text.Get("QuestWeaponSlotOverTitle"), Text.Get("QuestWeaponSlotOverMain"));
			}
			else if (m_QuestInfo != null && !ParamManager.QuestTable.checkKunoichiEntry(player.Kunoichi.ID, m_QuestInfo.ID))
			{
				cPrefabControllerHomeUIQuestLimit limit = new cPrefabControllerHomeUIQuestLimit(ParentScene);
				yield return limit.create();
				while (!limit.IsInitialize) yield return null;
				limit.SetSortieCriteria(m_QuestInfo);
				yield return limit.execute();
				limit.Destroy(true);
			}
			else if (player.Deck.Cost > player.DeckCost)
			{
				GenericUI.ShowCommonDialog(Text.Get("QuestDeckCostOverTitle"), Text.Get("QuestDeckCostOverMain"));
			}
			else if (player.ApMax < ap)
			{
				yield return cPrefabControllerHomeUIQuestStaminaShortageDlg.ExecStaminaShortageDlg(ParentScene, false);
			}
			else if (player.Ap < ap)
			{
				yield return cPrefabControllerHomeUIQuestStaminaShortageDlg.ExecStaminaShortageDlg(ParentScene, true);
			}
			else
			{
				// The only accepting path; no dialog is shown or waited for.
				result(true);
				yield break;
			}
			while (GenericUI.IsShowDialog) yield return null;
			result(false);
		}

		private IEnumerator ExecuteDeckDetail()
		{
			if (m_DeckDetail == null)
			{
				m_DeckDetail = new cPrefabControllerHomeUIQuestDeckDetailDialog(ParentScene);
				yield return m_DeckDetail.create();
			}
			while (!m_DeckDetail.IsInitialize) yield return null;
			// The guest flag is true only when a friend is set and that friend is a guest.
			yield return m_DeckDetail.SetData(Player.Kunoichi, m_Entry.Thumb.Select(x => x.Samurai).ToArray(), Friend != null && Friend.Guest);
			yield return m_DeckDetail.execute();
		}

		private IEnumerator ExecuteQuestDetail()
		{
			if (m_Detail == null)
			{
				m_Detail = new cPrefabControllerHomeUIQuestEntryDetail(ParentScene);
				yield return m_Detail.create();
			}
			while (!m_Detail.IsInitialize) yield return null;
			yield return m_Detail.execute(m_QuestInfo.ID, m_Difficulty);
			yield return m_Detail.WaitFinish();
		}

		private IEnumerator ExecuteSkipTicket()
		{
			cFieldData field = new cFieldData();
			yield return ParamManager.loadFieldData(field, m_QuestInfo.ID);

			cPrefabControllerHomeUIQuestSkipTicketMain skip = new cPrefabControllerHomeUIQuestSkipTicketMain(ParentScene);
			cGameServer server = ParamManager.GameServer;
			skip.CheckSyncTimeFunc = server.checkSyncTime;
			skip.SyncTimeFunc = server.syncTime;
			// A time limit counts as reached when the info is not enabled.
			skip.CheckTimeLimitFunc = info => !info.isEnable;
			skip.UnitDetailFunc = UnitDetailFunc;
			skip.WeaponDetailFunc = WeaponDetailFunc;
			// The kunoichi actor is hidden while the skip ticket screen is open and shown again
			// afterwards.
			if (ActorKunoichi != null) ActorKunoichi.Hide();
			yield return skip.Create(m_QuestInfo, m_Difficulty, field, Friend);
			yield return skip.Execute(m_Entry.ApCampaignID);
			skip.Destroy(true);
			if (ActorKunoichi != null) ActorKunoichi.Show();
			m_Entry.Refresh();
		}
	}
}
