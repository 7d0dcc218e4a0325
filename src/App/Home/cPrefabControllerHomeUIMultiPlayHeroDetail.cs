/*
 * Shows the player's potential and per-stat values in a panel with a hideable detail view.
 * UpdateKunoichi recalculates the player's status, caches the potential and writes each stat into
 * the label named at the same index of StatNames. execute opens the detail panel and waits for
 * Update to report a close. Update reads the close button and back key only while the detail
 * shows, and the detail button only while it does not.
 */
using System.Collections;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	/// <summary>
	/// Panel of the player's battle strength for co-op quests: the potential that the quest's
	/// entry condition is measured against, and a detail view of every stat.
	/// </summary>
	public class cPrefabControllerHomeUIMultiPlayHeroDetail : aPrefabController
	{
		/// <summary>
		/// The order must match the values array in UpdateKunoichi; the HP label receives HPMax.
		/// </summary>
		private static readonly string[] StatNames = { "HP", "Atk", "Def", "MAtk", "MDef", "Agi", "Luck", "Faith", "Care" };

		private cMbUIControlIndexer m_Indexer;
		private cMbUIControlButton m_DetailButton;
		private cMbUIControlButton m_CloseButton;
		private GameObject m_DetailPanel;
		private UILabel m_Potential;
		private bool m_PressDetail;
		private bool m_PressClose;
		private bool m_IsDetailShow;
		private bool m_IsSetParams;
		/// <summary>
		/// Holds the potential from the last UpdateKunoichi call and stays 0 until then.
		/// </summary>
		private int m_KunoichiPotential;

		public cPrefabControllerHomeUIMultiPlayHeroDetail(aSceneController parentScene) : base(parentScene) { }

		public bool PressDetail { get { return m_PressDetail; } }
		public bool IsDetailShow { get { return m_IsDetailShow; } }
		public bool isSetParams { get { return m_IsSetParams; } }
		public int KunoichiPotential { get { return m_KunoichiPotential; } }

		public IEnumerator create()
		{
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load("UI/Home/UIMultiPlayHeroDetail", false);
			while (ab.IsLoading) yield return null;
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over);
			ab.Unload(false);
		}

		public override void Awake()
		{
			m_Indexer = Object.GetComponent<cMbUIControlIndexer>();
			m_DetailButton = m_Indexer.getComponent<cMbUIControlButton>("Detail");
			m_CloseButton = m_Indexer.getComponent<cMbUIControlButton>("Close");
			m_DetailPanel = m_Indexer.getGameObject("DetailPanel");
			m_Potential = m_Indexer.getComponent<UILabel>("Potential");
			// The detail panel starts hidden, so Update reads the detail button first.
			CSTransform.SetSafeActive(m_DetailPanel, false);
			ShowInit();
		}

		public override void Start()
		{
			InitializeEnd();
		}

		public override void Update()
		{
			m_PressDetail = m_PressClose = false;
			if (!IsInitialize || IsPlaying) return;

			if (m_IsDetailShow)
			{
				m_PressClose = m_CloseButton.State == eBtnState.Release || BackButton;
			}
			else
			{
				m_PressDetail = m_DetailButton.State == eBtnState.Release;
			}
		}

		/// <summary>
		/// Recomputes the player's stats from the current party and kunoichi and shows them.
		/// </summary>
		public void UpdateKunoichi()
		{
			cPlayer player = ParamManager.Player;
			// The status is recalculated first, so Potential and the stats read below are current.
			player.calcPlayerStatus();
			m_KunoichiPotential = player.Potential;
			m_Potential.text = m_KunoichiPotential.ToString();

			int[] values = { player.HPMax, player.Atk, player.Def, player.MAtk, player.MDef, player.Agi, player.Luck, player.Faith, player.Care };
			for (int i = 0; i < StatNames.Length; i++)
			{
				m_Indexer.getUILabelAndSetText(StatNames[i], values[i].ToString());
			}
			// Lets callers see through isSetParams that the labels were filled at least once.
			m_IsSetParams = true;
		}

		/// <summary>
		/// Opens the stat detail and waits until it is closed.
		/// </summary>
		public IEnumerator execute()
		{
			SoundManager.PlaySE("se009");
			m_IsDetailShow = true;
			CSTransform.SetSafeActive(m_DetailPanel, true);
			// m_PressClose is only set by Update on later frames, once m_IsDetailShow is true.
			yield return null;
			while (!m_PressClose) yield return null;
			CSTransform.SetSafeActive(m_DetailPanel, false);
			// Cleared after hiding, so from the next frame Update reads the detail button again.
			m_IsDetailShow = false;
		}
	}
}
