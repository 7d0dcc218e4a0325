/*
 * Binds the home screen's main buttons and badges and turns button releases into one-frame press
 * flags. Create loads the UIMain prefab, using the time-based skin directory when one is set.
 * Awake fetches the controls by indexer name and calls reload, which refreshes the info, mission,
 * challenge-panel and gem campaign displays from ParamManager. UpdateMissionCount also picks a
 * challenge mission, and the challenge button is shown and pressable only when one was found.
 * Update clears the press flags each frame, while Exit stays set until the scene writes it.
 */
using System;
using System.Collections;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	/// <summary>
	/// Buttons of the home screen (information, missions, mission panel, challenge, presents) with
	/// their badges. A press is reported for the frame of its release; Exit is set by the back key
	/// and cleared by the scene.
	/// </summary>
	public class cPrefabControllerHomeUIMain : aPrefabController
	{
		private cMbUIControlIndexer m_Indexer;
		private cMbUIControlButton m_Info;
		private cMbUIControlButton m_Mission;
		private cMbUIControlButton m_PanelMission;
		private cMbUIControlButton m_Challenge;
		private cMbUIControlButton m_Present;
		private GameObject m_KomainuArea;
		private GameObject m_ShopCampaign;
		private aMbUIInOutAnimation m_BG;

		private bool m_PressInfo;
		private bool m_PressMission;
		private bool m_PressPanelMission;
		private bool m_PressChallenge;
		private bool m_PressPresent;
		private bool m_Exit;
		/// <summary>
		/// A value of 0 means no challenge mission; only UpdateMissionCount sets it.
		/// </summary>
		private uint m_ChallengeMissionId;

		public cPrefabControllerHomeUIMain(aSceneController parentScene) : base(parentScene) { }

		public bool PressInfo { get { return m_PressInfo; } }
		public bool PressMission { get { return m_PressMission; } }
		public bool PressPanelMission { get { return m_PressPanelMission; } }
		public bool PressChallenge { get { return m_PressChallenge; } }
		public bool PressPresent { get { return m_PressPresent; } }
		public bool Exit { get { return m_Exit; } set { m_Exit = value; } }
		public uint ChallengeMissionId { get { return m_ChallengeMissionId; } }

		/// <summary>
		/// UIMain comes from the skin of the current time when one is set, else from UI/Home.
		/// </summary>
		public IEnumerator Create()
		{
			cResourceManager rm = ParentScene.ResourceManager;
			string dir = "UI/Home";
			cSkinData.cUISkinData skin = ParamManager.GetUISkinDataFromTime("UIMain");
			// An empty DirectoryPath is treated like a missing skin. With a skin path of Skin/A,
			// the bundle loaded is Skin/A/UIMain.
			if (skin != null && !string.IsNullOrEmpty(skin.DirectoryPath))
			{
				dir = skin.DirectoryPath;
			}
			cAssetBundle ab = rm.Load(dir + "/UIMain", false);
			while (ab.IsLoading) yield return null;
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI);
			ab.Unload(false);
		}

		public override void Awake()
		{
			m_Indexer = Object.GetComponent<cMbUIControlIndexer>();
			m_Info = m_Indexer.getComponent<cMbUIControlButton>("Info");
			m_Mission = m_Indexer.getComponent<cMbUIControlButton>("Mission");
			m_PanelMission = m_Indexer.getComponent<cMbUIControlButton>("PanelMission");
			m_Challenge = m_Indexer.getComponent<cMbUIControlButton>("Challenge");
			m_Present = m_Indexer.getComponent<cMbUIControlButton>("Present");
			m_KomainuArea = m_Indexer.getGameObject("KomainuArea");
			m_ShopCampaign = m_Indexer.getGameObject("ShopCampaign");
			m_BG = m_Indexer.getComponent<aMbUIInOutAnimation>("BG");
			ShowInit();
			// reload runs after the lookups, because SetBadge and the visibility updates need
			// m_Indexer and the buttons.
			reload();
		}

		public override void Start()
		{
			InitializeEnd();
		}

		public override void Update()
		{
			// Every press flag is cleared before the early return, so none stays true while the
			// screen is hidden, animating or not yet initialized.
			m_PressInfo = m_PressMission = m_PressPanelMission = m_PressChallenge = m_PressPresent = false;
			if (!IsInitialize || IsPlaying || !IsShow) return;

			m_PressInfo = IsRelease(m_Info);
			m_PressMission = IsRelease(m_Mission);
			m_PressPanelMission = IsRelease(m_PanelMission);
			// Ignores a release when no challenge mission was found, even if the button is still
			// active.
			m_PressChallenge = IsRelease(m_Challenge) && m_ChallengeMissionId != 0;
			m_PressPresent = IsRelease(m_Present);
			if (BackButton)
			{
				// Exit is only ever set here, never cleared; the scene resets it through the
				// setter.
				m_Exit = true;
			}
		}

		private static bool IsRelease(cMbUIControlButton button)
		{
			// A null button reports no press instead of throwing.
			return button != null && button.State == eBtnState.Release;
		}

		public void reload()
		{
			UpdateInfoCount();
			UpdateMissionCount();
			CheckPanelMission();
			UpdateGemCampaignDisp();
		}

		public void UpdateInfoCount()
		{
			// The info badge shows at most 1, marking only that the newest information ID is above
			// 0.
			SetBadge("InfoCount", ParamManager.InfomationNewestID > 0 ? 1 : 0);
		}

		public void UpdateMissionCount()
		{
			cMission mission = ParamManager.Mission;
			int count = 0;
			foreach (int group in mission.GetGroupIdList())
			{
				// For example, groups with 2 and 3 claimable rewards give a badge of 5.
				count += mission.GetCanAcquisitionCount(group);
			}
			SetBadge("MissionCount", count);

			int[] challenge = mission.GetIdList(eMissionCategory.Event);
			m_ChallengeMissionId = 0;
			foreach (int id in challenge)
			{
				// The first Event mission in GetIdList order that is not yet acquired and names a
				// scene is chosen; any later ones are ignored.
				if (!mission.GetAcquisition((uint)id) && !string.IsNullOrEmpty(mission.GetScene((uint)id)))
				{
					m_ChallengeMissionId = (uint)id;
					break;
				}
			}
			if (m_Challenge != null)
			{
				CSTransform.SetSafeActive(m_Challenge.gameObject, m_ChallengeMissionId != 0);
			}
		}

		/// <summary>
		/// The panel button shows while a challenge sheet is open; its badge counts the rewards
		/// ready on the current sheet.
		/// </summary>
		public void CheckPanelMission()
		{
			cMission mission = ParamManager.Mission;
			// A lowest active number of 0 means no challenge sheet is open.
			bool open = mission.GetActiveLowestNo(eMissionCategory.Challenge) != 0;
			if (m_PanelMission != null)
			{
				CSTransform.SetSafeActive(m_PanelMission.gameObject, open);
			}
			// With no sheet open, the badge count is forced to 0, which hides it.
			SetBadge("PanelMissionCount", open ? mission.GetCanAcquisitionCount(eMissionCategory.Challenge) : 0);
		}

		public void UpdateGemCampaignDisp()
		{
			if (m_ShopCampaign != null)
			{
				CSTransform.SetSafeActive(m_ShopCampaign, ParamManager.IsOpenGemBuyCampain());
			}
		}

		/// <summary>
		/// Tells the caller whether a mission panel is open, for the first-visit tutorial to go on
		/// into it.
		/// </summary>
		public IEnumerator ExecutePanelMissionTutorial(Action<bool> check)
		{
			while (!IsInitialize) yield return null;
			CheckPanelMission();
			// CheckPanelMission runs first, so the button and badge match the answer given.
			check(ParamManager.Mission.GetActiveLowestNo(eMissionCategory.Challenge) != 0);
		}

		/// <summary>
		/// Plays the background's in-animation after delay milliseconds.
		/// </summary>
		public IEnumerator InOutBG(int delay)
		{
			if (m_BG == null) yield break;
			// The delay is in milliseconds, so 500 waits 0.5 seconds.
			yield return new WaitForSeconds(delay / 1000.0f);
			m_BG.StartShowAnim();
		}

		public GameObject GetKomainuArea()
		{
			return m_KomainuArea;
		}

		private void SetBadge(string name, int count)
		{
			GameObject badge = m_Indexer.getGameObject(name);
			if (badge == null) return;
			// A count of 0 or less hides the badge, but the label is still given the number.
			CSTransform.SetSafeActive(badge, count > 0);
			UILabel label = badge.GetComponentInChildren<UILabel>();
			if (label != null)
			{
				label.text = count.ToString();
			}
		}
	}
}
