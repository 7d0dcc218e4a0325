/*
 * Shows one kunoichi cell in the spa list: a board sprite, a bath state, the time left and a
 * thumbnail of the bathing samurai. The caller calls setKunoichi, then updateKunoichi, which reads
 * the player's spa state to decide what the cell shows and whether it can be pressed. Update
 * counts down the time left and marks the bath complete when it runs out. A button release means
 * "start bath" when the kunoichi is not bathing, and "cancel" while her bath is still running.
 */
using UnityEngine;
using System;
using System.Collections;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUISpaItemKunoichi : aPrefabController
	{
		private Samurai.UI.cMbUIControlIndexer m_Indexer;
		private Samurai.UI.cMbUIControlButton m_Button;
		private bool m_pressButton;
		private cKunoichi m_Kunoichi;
		private UISprite m_BoardObj;
		private UISprite m_SamuraiBack;
		private UISprite m_SamuraiThumb;
		private UILabel m_TimeObj;
		private GameObject m_InBath;
		private GameObject m_OutBath;
		private cFacilitySpa.cSpaState m_SpaState;
		private Samurai.App.Common.cSamuraiData m_SamuraiData;
		/// <summary>
		/// Starting at -1 makes the first Update redraw for any time left of zero or more.
		/// </summary>
		private int m_UpdateSeconds = -1;
		private bool m_isCompleteBathing;
		
		public cPrefabControllerHomeUISpaItemKunoichi(aSceneController parentScene) : base(parentScene)
		{

		}

		public cKunoichi Kunoichi
		{
			get
			{
				return m_Kunoichi;
			}
		}

		public override void Awake()
		{
			m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
			m_Button = m_Indexer.getUIController<Samurai.UI.cMbUIControlButton>("Button");
			m_BoardObj = m_Indexer.getGameObject("Board").GetComponent<UISprite>();
			m_SamuraiBack = m_Indexer.getGameObject("Back").GetComponent<UISprite>();
			m_SamuraiThumb = m_Indexer.getGameObject("Thumb").GetComponent<UISprite>();
			m_TimeObj = m_Indexer.getGameObject("Time").GetComponent<UILabel>();
			m_InBath = m_Indexer.getGameObject("InBath");
			m_OutBath = m_Indexer.getGameObject("NoBath");
			ShowInit();
		}

		public override void Start()
		{
			this.InitializeEnd();
		}
		public override void Update()
		{
			if (!IsInitialize)
			{
				return;
			}
			if (IsPlaying)
			{
				return;
			}
			m_pressButton = (m_Button.State == eBtnState.Release);
			if (m_SpaState != null)
			{
				TimeSpan time = ParamManager.Spa.getLeftTime(m_SpaState);
				// The label is redrawn only when the seconds part changes, about once a second.
				if (time.Seconds != m_UpdateSeconds)
				{
					m_TimeObj.text = string.Format(Text.Get("HomeKunoichiListSpaTime"), time.Hours, time.Minutes, time.Seconds);
					m_UpdateSeconds = time.Seconds;

					// The flag is set once the time reaches 0:00:00 or below, and is cleared only
					// by updateKunoichi.
					if (time.Hours <= 0 && time.Minutes <= 0 && time.Seconds <= 0)
					{
						m_isCompleteBathing= true;
					}
				}
			}
		}

		public IEnumerator Create()
		{
			cResourceManager rm = this.ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load("UI/Home/UISpaItemKunoichi", false);
			while (ab.IsLoading)
			{
				yield return null;
			}
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI);
			ab.Unload(false);
		}


		public void setKunoichi(cKunoichi kunoichi)
		{
			m_Kunoichi = kunoichi;
		}

		public IEnumerator updateKunoichi()
		{
			m_UpdateSeconds = -1;
			m_isCompleteBathing = false;
			m_pressButton = false;
			bool InBath = false;
			bool Enable = false;
			cFacilitySpa.cSpaState state = ParamManager.Player.SpaState;
			// The cell counts as in the bath only when the player's spa state points at this
			// kunoichi.
			if (state != null && state.Kunoichi == m_Kunoichi)
			{
				m_SpaState = state;
				InBath = true;
			}
			else
			{
				m_SpaState = null;
				InBath = false;
			}
			// The bath is open to her when a spa state exists with no kunoichi in it. With no spa
			// state the cell is neither in the bath nor open, and the button gets NoInput.
			Enable = (state != null && state.Kunoichi == null);
			m_BoardObj.atlas = m_Kunoichi.getSpaAtlas();
			// The ID is padded to three digits, so ID 7 gives "tw_tegata_007", or
			// "tw_tegata_007_b" while she is bathing.
			m_BoardObj.spriteName = string.Format((InBath)? "tw_tegata_{0:000}_b": "tw_tegata_{0:000}", (int)m_Kunoichi.ID);

			CSTransform.SetSafeActive(m_OutBath, Enable);
			CSTransform.SetSafeActive(m_InBath, InBath);
			m_Button.Mode = (InBath || Enable)? eBtnInputMode.Active: eBtnInputMode.NoInput;

			cSamuraiData data = (m_SpaState != null)? ParamManager.getSamuraiData(m_SpaState.Samurai): null;
			// The thumbnail atlas changes only when the samurai changes. The old atlas is released
			// before the new one loads, and when data is null the sprite keeps its current atlas.
			if (data != m_SamuraiData)
			{
				if (m_SamuraiData != null)
				{
					m_SamuraiData.releaseThumbAtlas();
				}
				m_SamuraiData = data;
				if (m_SamuraiData != null)
				{
					yield return m_SamuraiData.loadThumbAtlas(false);

					this.m_SamuraiThumb.atlas = m_SamuraiData.ThumbAtlasAsset.UIAtlas;
					m_SamuraiThumb.spriteName = "thumbnail";
					m_SamuraiBack.color = cPrefabControllerCommonSamuraiThumb.getBaseColor(m_SamuraiData.Element);
				}
			}
		}

		public override void OnDestroy()
		{
			if (m_SamuraiData != null)
			{
				m_SamuraiData.releaseThumbAtlas();
			}
		}
		public bool isPressBathing()
		{
			// Bathing is reported only when this cell has no spa state.
			return (m_SpaState == null && m_pressButton);
		}
		public bool isPressCancel()
		{
			// Cancel is reported only while her bath is running and its time has not run out.
			return (m_SpaState != null && !m_isCompleteBathing && m_pressButton);
		}
	}
}
