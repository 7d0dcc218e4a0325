/*
 * Runs a key-item quest picker as one coroutine. Execute builds the dialog, loads the list prefab
 * and one stage panel per quest, then loops Run and Confirm. Run shows the list and waits until
 * Update records a cancel or a panel press. A quest ID of 0 ends the loop as a cancel, and a
 * refused confirmation shows the list again. When the loop ends, the dialog and its panels are
 * destroyed and the result callback gets the chosen ID or 0.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	/// <summary>
	/// List of the quests one key item opens. A picked quest is confirmed with the keys it costs
	/// before its ID is handed back; cancel hands back 0.
	/// </summary>
	public class cPrefabControllerHomeUIKeyQuestSelect : aPrefabController
	{
		private cMbUIControlButton m_CancelButton;
		private UIGrid m_Grid;
		private UILabel m_Title;
		/// <summary>
		/// The panels are owned here and destroyed in OnDestroy.
		/// </summary>
		private List<cPrefabControllerHomeUIFacilityPharmacyStagePanel> m_Panels = new List<cPrefabControllerHomeUIFacilityPharmacyStagePanel>();
		private bool m_PressCancel;
		/// <summary>
		/// Set by Update from the pressed panel's questStageID. Run resets it to 0 and waits for it
		/// to change.
		/// </summary>
		private int m_QuestID;

		public cPrefabControllerHomeUIKeyQuestSelect(aSceneController parentScene) : base(parentScene)
		{
		}

		public static IEnumerator Execute(aSceneController parent, eKeyItem key, ArrayList quests, Action<int> result)
		{
			cPrefabControllerHomeUIKeyQuestSelect select = new cPrefabControllerHomeUIKeyQuestSelect(parent);
			yield return select.Create(key, quests);
			int id = 0;
			while (true)
			{
				yield return select.Run();
				// Run leaves the ID at 0 when it ended on cancel, and a non-positive panel ID is
				// treated the same way.
				if (select.m_QuestID <= 0)
				{
					break;
				}
				bool ok = false;
				// The lambda writes to the captured ok, so the value set in Confirm's callback can
				// be read after the yield.
				yield return select.Confirm(key, select.m_QuestID, x => ok = x);
				if (ok)
				{
					id = select.m_QuestID;
					break;
				}
			}
			select.Destroy(true);
			result(id);
		}

		private IEnumerator Create(eKeyItem key, ArrayList quests)
		{
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load("UI/Home/UIKeyQuestSelect", false);
			while (ab.IsLoading) yield return null;
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over);
			ab.Unload(false);
			yield return null;

			cKeyItemData keyData = ParamManager.getKeyItemData(key);
			if (keyData != null)
			{
				m_Title.text = keyData.Name;
			}

			ab = rm.Load("UI/Home/UIUnitStagePanel", false);
			while (ab.IsLoading) yield return null;
			foreach (cQuestInfomation quest in quests)
			{
				cPrefabControllerHomeUIFacilityPharmacyStagePanel panel = new cPrefabControllerHomeUIFacilityPharmacyStagePanel(ParentScene);
				rm.InstantiatePrefabUI(ab.Object, panel, eLayer.UI_Over);
				// Every panel shows its quest at Normal difficulty.
				panel.SetQuest(quest.ID, eQuestDifficulty.Normal);
				m_Grid.AddChild(panel.Object.transform);
				// The scale is reset to one after the grid takes the panel as a child.
				panel.Object.transform.localScale = Vector3.one;
				m_Panels.Add(panel);
			}
			ab.Unload(false);
		}

		private IEnumerator Run()
		{
			while (!IsInitialize) yield return null;
			m_QuestID = 0;
			m_PressCancel = false;
			Show(0f);
			foreach (cPrefabControllerHomeUIFacilityPharmacyStagePanel panel in m_Panels)
			{
				panel.Show(0f);
			}
			m_Grid.Reposition();
			while (IsPlaying) yield return null;

			// If cancel and a panel are released in the same frame, m_QuestID is nonzero, so
			// Execute goes on to the confirmation.
			while (!m_PressCancel && m_QuestID == 0)
			{
				yield return null;
			}
			Hide(0f);
			while (IsPlaying) yield return null;
		}

		/// <summary>
		/// Asks to spend the quest's key count; the yes button is off when fewer keys are held.
		/// </summary>
		private IEnumerator Confirm(eKeyItem key, int questID, Action<bool> result)
		{
			cQuestInfomation quest = ParamManager.QuestTable.get(questID);
			cKeyQuestData keyQuest = ParamManager.QuestTable.getKeyQuestData(quest.Story);
			cItem held = ParamManager.Player.ItemList.find(key);
			// With no key item held, a count of 0 is passed on and the yes button is off.
			int last = held == null ? 0 : held.Count;

			cPrefabControllerHomeUIKeyQuestConfirm confirm = new cPrefabControllerHomeUIKeyQuestConfirm(ParentScene);
			yield return confirm.create(key, keyQuest.KeyCount, quest.Name, keyQuest.Minute, last);
			yield return confirm.execute();
			// The result is read before the confirm dialog is destroyed.
			result(confirm.Result);
			confirm.Destroy(true);
		}

		public override void OnDestroy()
		{
			foreach (cPrefabControllerHomeUIFacilityPharmacyStagePanel panel in m_Panels)
			{
				panel.Destroy(true);
			}
		}

		public override void Awake()
		{
			cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
			m_CancelButton = indexer.getComponent<cMbUIControlButton>("Cancel");
			m_Grid = indexer.getComponent<UIGrid>("Grid");
			m_Title = indexer.getComponent<UILabel>("Title");
			ShowInit();
		}

		public override void Start()
		{
			InitializeEnd();
		}

		public override void Update()
		{
			// m_PressCancel is rewritten every frame, but m_QuestID keeps the last pressed panel
			// until Run clears it.
			if (!IsInitialize || IsPlaying) return;

			m_PressCancel = m_CancelButton.State == eBtnState.Release || BackButton;
			foreach (cPrefabControllerHomeUIFacilityPharmacyStagePanel panel in m_Panels)
			{
				// When several panels report a press in one frame, the last one in list order
				// wins.
				if (panel.Press())
				{
					m_QuestID = panel.questStageID;
				}
			}
		}
	}
}
