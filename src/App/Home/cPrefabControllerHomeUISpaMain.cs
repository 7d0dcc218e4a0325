/*
 * Runs the spa list screen with one cell per owned kunoichi. The constructor collects the
 * kunoichi, and create builds the cells, instantiates the main prefab, loads each kunoichi's
 * atlases and places the cells in the scroll view's grid. Setup binds cell i to kunoichi i and
 * refreshes it. checkBathing and checkCancel record the first pressed cell as the target, and
 * ChangeSpaSelect then hides every other cell. OnDestroy releases the atlases through each cell's
 * kunoichi.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUISpaMain : aPrefabController
	{
		private Samurai.UI.cMbUIControlIndexer m_Indexer;
		private List<cKunoichi> m_KunoichiList;
		private cPrefabControllerHomeUISpaItemKunoichi[] m_CellItem;
		private cKunoichi m_TargetKunoichi;
		private cPrefabControllerHomeUISpaItemKunoichi m_TargetKunoichiItem;

		public cPrefabControllerHomeUISpaMain(aSceneController parentScene) : base(parentScene)
		{
			m_KunoichiList = new List<cKunoichi>();
			// Ids start at 1, so enum value 0 is never looked up, and kunoichi the player does not
			// have are left out. Cell i later matches list entry i.
			for (int i = 1 ; i < cKunoichiData.Count ; ++i)
			{
				cKunoichi kunoichi = ParamManager.Player.findKunoichi((eKunoichi)i);
				if (kunoichi != null)
				{
					m_KunoichiList.Add(kunoichi);
				}
			}
		}

		public cPrefabControllerHomeUISpaItemKunoichi TargetKunoichiItem
		{
			get
			{
				return m_TargetKunoichiItem;
			}
		}
		public cKunoichi TargetKunoichi
		{
			get
			{
				return m_TargetKunoichi;
			}
		}
		public override void Awake()
		{
			m_Indexer = this.Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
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
			if (IsShow)
			{
				for (int i = 0 ; i < m_KunoichiList.Count; ++i)
				{
					m_KunoichiList[i].cure();
				}
			}
		}

		public IEnumerator create()
		{
			cAssetBundle ab = this.ParentScene.ResourceManager.Load("UI/Home/UISpaItemKunoichi", false);
			while (ab.IsLoading)
			{
				yield return null;
			}
			// One cell is made for each listed kunoichi, so the cell array and the list have the
			// same length.
			m_CellItem = new cPrefabControllerHomeUISpaItemKunoichi[m_KunoichiList.Count];
			for (int i = 0; i < m_CellItem.Length; ++i)
			{
				m_CellItem[i] = new cPrefabControllerHomeUISpaItemKunoichi(this.ParentScene);
				yield return cGameManager.StartCoroutine(m_CellItem[i].Create());

				this.AddChildPrefabController(m_CellItem[i]);
			}
			ab.Unload(false);

			ab = this.ParentScene.ResourceManager.Load("UI/Home/UISpaMain", false);
			while (ab.IsLoading)
			{
				yield return null;
			}
			this.ParentScene.ResourceManager.InstantiatePrefabUI(ab.Object, this, eLayer.UI);
			ab.Unload(false);

			for (int i = 0; i < m_KunoichiList.Count; ++i)
			{
				// The spa and mark atlases are loaded here because updateKunoichi reads
				// getSpaAtlas, so Setup must run after create.
				yield return cGameManager.StartCoroutine(m_KunoichiList[i].loadSpaAtlas(false));
				yield return cGameManager.StartCoroutine(m_KunoichiList[i].loadMarkAtlas(false));
			}

			UIGrid grid = m_Indexer.getComponent<UIGrid>("Grid");
			GameObject scrollview = m_Indexer.getGameObject("ScrollView");
			for (int i = 0; i < m_CellItem.Length; ++i)
			{
				// The grid and scroll view are found through m_Indexer, which is set only when the
				// main prefab is instantiated, so the cells are placed after that.
				Samurai.App.UICommon.cListPanelUtility.Initialize(scrollview, m_CellItem[i].Object);
				this.AddChildPrefabController(m_CellItem[i]);
				m_CellItem[i].Object.transform.parent = grid.transform;
			}
		}

		public void RepositionItem()
		{
			// Call this after cells are shown or hidden, so the grid lays out again and the scroll
			// position and bounds are reset.
			UIGrid grid = m_Indexer.getComponent<UIGrid>("Grid");
			UIScrollView scrollview = m_Indexer.getComponent<UIScrollView>("ScrollView");
			grid.Reposition();
			scrollview.ResetPosition();

			scrollview.InitScrollBounds(false, true);
		}

		public IEnumerator Setup()
		{
			for (int i = 0; i < m_CellItem.Length; ++i)
			{
				m_CellItem[i].setKunoichi(m_KunoichiList[i]);
				yield return m_CellItem[i].updateKunoichi();

			}
		}
		public void ChangeSpaSelect()
		{
			for (int i = 0; i < m_CellItem.Length; ++i)
			{
				// With no target chosen, m_TargetKunoichiItem is null and every cell is hidden.
				if (m_CellItem[i] != m_TargetKunoichiItem)
				{
					m_CellItem[i].SetSafeActive(false);
				}
			}
		}

		private void clearKunoichiList()
		{
			for (int i = 0; i < m_CellItem.Length; ++i)
			{
				// The kunoichi is reached through each cell, so this needs Setup to have bound
				// every cell first.
				m_CellItem[i].Kunoichi.releaseSpaAtlas();
				m_CellItem[i].Kunoichi.releaseMarkAtlas();
			}
		}
		public override void OnDestroy()
		{
			clearKunoichiList();
		}
		public bool checkBathing()
		{
			bool isPressed = false;
			// The first pressed cell in list order wins. When nothing is pressed, the earlier
			// target is kept.
			foreach (cPrefabControllerHomeUISpaItemKunoichi kunoichi in m_CellItem)
			{
				if (kunoichi.isPressBathing())
				{
					isPressed = true;
					m_TargetKunoichi = kunoichi.Kunoichi;
					m_TargetKunoichiItem = kunoichi;
					break;
				}
			}
			return isPressed;
		}
		public bool checkCancel()
		{
			bool isPressed = false;
			foreach (cPrefabControllerHomeUISpaItemKunoichi kunoichi in m_CellItem)
			{
				if (kunoichi.isPressCancel())
				{
					isPressed = true;
					m_TargetKunoichi = kunoichi.Kunoichi;
					m_TargetKunoichiItem = kunoichi;
					break;
				}
			}
			return isPressed;
		}

		public IEnumerator updateKunoichiList()
		{
			// The cells refresh one at a time, each waiting for any thumbnail atlas it loads.
			foreach (cPrefabControllerHomeUISpaItemKunoichi item in m_CellItem)
			{
				yield return item.updateKunoichi();
			}
		}
	}
}
