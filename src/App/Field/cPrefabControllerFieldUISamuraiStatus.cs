/*
 * A popup showing the status of a samurai picked from the field deck, drawn so that the chosen
 * unit icon stays visible above it. create() builds the base popup and then sets the panel depths.
 * execute() raises the chosen unit, opens the popup, and loops handling command and skill detail,
 * leader skill and resistance popups, closing, and switching to another deck unit. openSamurai()
 * moves depth between the previous and new unit and reloads the displayed samurai.
 */
namespace Samurai.App.Field {
	using System.Collections;
	using Samurai.App.Battle;
	using Samurai.App.Common;
	using Samurai.App.Generic;
	using Samurai.App.Home;
	using Samurai.UI;

	/// <summary>
	/// 侍ステータスPrefabコントローラ.
	/// </summary>
	public class cPrefabControllerFieldUISamuraiStatus : cPrefabControllerCommonUIItemInfoPopupSamurai {

		/// <summary>
		/// Depth order: popup panel 100, filter sprite 80, non-selected units 60, filter collider
		/// 59, and the selected unit 200, so the selected icon draws above the popup and the others
		/// draw between the filter and its collider.
		/// </summary>
		const int m_depthBase   = 100;
		const int m_depthFilter = 80;
		const int m_depthBack   = 60;
		const int m_depthFront  = 200;
		const int m_depthCollider  = 59;

		private cPrefabControllerFieldUIUnit m_CurrentUIUnit;

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public cPrefabControllerFieldUISamuraiStatus(aSceneController parentScene) : base(parentScene) {
			;
		}

		/// <summary>
		/// リソース読み込み.
		/// </summary>
		public override IEnumerator create (
			bool is_home = false,
			bool is_quest = true, 
			eLayer layer = eLayer.UI,
			bool dispStatus = false
		) {
			m_Layer = layer;
			yield return cGameManager.StartCoroutine(base.create (				is_home,
				is_quest,
				m_Layer,
				dispStatus)
			);

			UIPanel root_panel = this.Object.GetComponent<UIPanel>();
			root_panel.depth = m_depthBase;

			// Only children with these exact names get the filter and collider depths; when
			// neither is present, only the root depth changes.
			foreach (UnityEngine.Transform child in this.Object.transform)
			{
				if (child.name != "BackFilterSprite")
				{
					continue;
				}
				
				UIPanel child_panel = child.GetComponent<UIPanel>();
				child_panel.depth = m_depthFilter;
			}
			
			foreach (UnityEngine.Transform child in this.Object.transform)
			{
				if (child.name != "BackFilterCollider")
				{
					continue;
				}

				UIPanel child_panel = child.GetComponent<UIPanel>();
				child_panel.depth = m_depthCollider;
			}
		}

		public IEnumerator execute(cPrefabControllerFieldUIDeck deck, int index) {
			bool loop = true;
			// -1 means no command or skill detail is open; it is compared against
			// m_OpenCommandDetail to tell toggling apart from switching.
			int currentcommand = -1;

			while (!IsInitialize) {
				yield return null;
			}
			foreach (cPrefabControllerFieldUIUnit unit in deck.Unit) {
				if (unit == null) {
					continue;
				}
				unit.setDepth(m_depthBack);
			}
			yield return cGameManager.StartCoroutine(openSamurai(deck, index));
			yield return cGameManager.StartCoroutine(loadAtlas());
			// Starting at -1 keeps a selection left over from the base popup from opening a detail
			// at once.
			m_OpenCommandDetail = currentcommand;
			Show(0.0f);
			SoundManager.PlaySE(ePermanentlySE.se009_DialogOpen);
			yield return null;
			for (int i = 0; i < m_CommandIcon.Length; i++) {
				m_CommandIcon[i].Show(0.0f);
			}
			while (loop) {
				yield return null;
				if (m_OpenCommandDetail >= 0) {
					// Tapping the same icon again closes the detail popup, while tapping a
					// different one reuses the open popup with new content.
					if (currentcommand == m_OpenCommandDetail) {
						m_UICommandSkillPopUp.Hide(0.0f);
						CSTransform.SetSafeActive(m_PopUpCancelButton.gameObject, false);
						m_PopUpCancelButton.Reset();
						SoundManager.PlaySE(ePermanentlySE.se003_Cancel);
						currentcommand = -1;
					} else {
						if (!m_UICommandSkillPopUp.IsShow) {
							m_UICommandSkillPopUp.Show(0.0f);
							CSTransform.SetSafeActive(m_PopUpCancelButton.gameObject, true);
							SoundManager.PlaySE("se002");
						}
						currentcommand = m_OpenCommandDetail;
						switch (m_sendMode) {
							case cPrefabControllerCommonUIItemInfoPopupSamurai.SendPopupStatus.Skill:
								UnityEngine.Vector2 skillOffset = cPrefabControllerCommonUIItemInfoPopupSamurai.DialogSkillOffset;
								UnityEngine.Vector2 offset = new UnityEngine.Vector2(skillOffset.x, cPrefabControllerCommonUIItemInfoPopupSamurai.DialogSkillOffset.y);
								
								m_UICommandSkillPopUp.setSkill(m_Samurai, m_OpenCommandDetail, offset);
								break;
							case cPrefabControllerCommonUIItemInfoPopupSamurai.SendPopupStatus.Command:
								// Command slot 4 uses the collaboration arrow and the middle
								// offset. Slots below COMMAND_ICON_LENGTH use the top offset with
								// the arrow at that slot, and the others use the bottom offset
								// with the arrow shifted down by COMMAND_ICON_LENGTH.
								if (m_OpenCommandNum == 4) {
									m_UICommandSkillPopUp.set(m_Samurai, m_OpenCommandDetail, cPrefabControllerCommonUIItemInfoPopupSamurai.COM_COLLABO_ARROW_INDEX, cPrefabControllerCommonUIItemInfoPopupSamurai.DialogOffsetMid);
								} else {
									bool isTop = (m_OpenCommandNum < cPrefabControllerCommonUIItemInfoPopupSamurai.COMMAND_ICON_LENGTH);
									UnityEngine.Vector2 commandOffset = (isTop)? cPrefabControllerCommonUIItemInfoPopupSamurai.DialogOffset: cPrefabControllerCommonUIItemInfoPopupSamurai.DialogOffsetBottom;
									int arrowIndex = (isTop)? m_OpenCommandNum: m_OpenCommandNum - cPrefabControllerCommonUIItemInfoPopupSamurai.COMMAND_ICON_LENGTH;
									m_UICommandSkillPopUp.set(m_Samurai, m_OpenCommandDetail, arrowIndex, commandOffset);
								}
								break;
						}
					}
				} else {
					if (m_PressLeaderSkillDetail) {
						// The leader skill and resistance dialogs run to completion inside this
						// loop before input is checked again.
						yield return cPrefabControllerHomeUIUnitLeaderSkillDialog.Execute(m_Samurai, ParentScene);
					} else if (this.PressResist) {
						yield return cPrefabControllerCommonUIResistance.ExecuteResistancePopup(this.ParentScene, m_Samurai, m_Layer);
					} else if (m_PressButton || m_PressPopUpCancel || this.BackButton) {
						// With a detail open, the first close press only closes the detail and the
						// next one closes the whole dialog.
						if (m_UICommandSkillPopUp.IsShow) {
							m_UICommandSkillPopUp.Hide(0.0f);
							CSTransform.SetSafeActive(m_PopUpCancelButton.gameObject, false);
							m_PopUpCancelButton.Reset();
							SoundManager.PlaySE(ePermanentlySE.se003_Cancel);
							currentcommand = -1;
							continue;
						}
						loop = false;
						// This break leaves the while loop itself, not just the if chain.
						break;
					}
					// Only the regular deck slots are checked, and at most one unit per frame is
					// handled because each branch breaks.
					for (int i = 0; i < Common.cDeck.RegularMax; ++i) {
						if (deck.Unit[i] == null) {
							continue;
						}
						if (deck.Unit[i].Press) {
							// Tapping the unit already shown closes the dialog.
							if (deck.Unit[i] == m_CurrentUIUnit) {
								loop = false;
								break;
							}
							if (m_UICommandSkillPopUp.IsShow) {
								m_UICommandSkillPopUp.Hide(0.0f);
								CSTransform.SetSafeActive(m_PopUpCancelButton.gameObject, false);
								m_PopUpCancelButton.Reset();
								SoundManager.PlaySE(ePermanentlySE.se003_Cancel);
								currentcommand = -1;
							}
							yield return cGameManager.StartCoroutine(openSamurai(deck, i));
							for (int j = 0; j < m_CommandIcon.Length; j++) {
								m_CommandIcon[j].Show(0.0f);
							}
							break;
						} else if (deck.Unit[i].Drag && (deck.Unit[i] != m_CurrentUIUnit)) {
							if (m_UICommandSkillPopUp.IsShow) {
								m_UICommandSkillPopUp.Hide(0.0f);
								CSTransform.SetSafeActive(m_PopUpCancelButton.gameObject, false);
								m_PopUpCancelButton.Reset();
								SoundManager.PlaySE(ePermanentlySE.se003_Cancel);
								currentcommand = -1;
							}
							yield return cGameManager.StartCoroutine(openSamurai(deck, i));
							for (int j = 0; j < m_CommandIcon.Length; j++) {
								m_CommandIcon[j].Show(0.0f);
							}
							break;
						}
					}
				}
			}
			Hide(0.0f);
			SoundManager.PlaySE(ePermanentlySE.se003_Cancel);
			while(IsPlaying){yield return null;}
			// The unit that was raised by openSamurai is sent back to the shared depth once the
			// popup has finished hiding.
			m_CurrentUIUnit.setDepth(m_depthBack);
			GenericUI.ClearDebugTextCallback();
		}

		public IEnumerator openSamurai(cPrefabControllerFieldUIDeck deck, int index) {
			// The previously shown unit goes back to depth 60 before the new one is raised, so
			// only one unit is ever in front.
			if (m_CurrentUIUnit != null) {
				m_CurrentUIUnit.setDepth(m_depthBack);
			}
			// deck.Unit[index] must be non-null; execute() only passes slots it has checked or the
			// caller's starting index.
			m_CurrentUIUnit = deck.Unit[index];
			m_CurrentUIUnit.setDepth(m_depthFront);
			m_Samurai = m_CurrentUIUnit.Samurai;
			// The first flag is true only for slot 0; guest samurai get false for the second flag.
			yield return this.updateParam(
				index == 0,
				!m_Samurai.Guest,
				m_Samurai.Friend
			);
			yield return cGameManager.StartCoroutine(loadAtlas());
			// The old callback is cleared before the new one is set, so only one is ever
			// registered.
			GenericUI.ClearDebugTextCallback();
			GenericUI.SetDebugTextCallback(new cPrefabControllerGenericUIDebug.Callback(DebugCallback));
		}
	}
}
