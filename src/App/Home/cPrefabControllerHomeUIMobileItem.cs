using System.Collections;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;
using Samurai.Network;

namespace Samurai.App.Home
{
	/// <summary>
	/// The row of carried recovery items (the player's mobile item slots). Pressing the row opens
	/// the item select dialog; a changed choice is sent to the server by sendServer.
	/// </summary>
	public class cPrefabControllerHomeUIMobileItem : aPrefabController
	{
		private cPrefabControllerCommonItemThumb[] m_Thumbs = new cPrefabControllerCommonItemThumb[cMobileItemList.SlotMax];
		private GameObject[] m_SlotRoots = new GameObject[cMobileItemList.SlotMax];
		private cMbUIControlButton m_Button;
		private bool m_ButtonEnable;
		private bool m_PressButton;
		private bool m_Changed;

		public cPrefabControllerHomeUIMobileItem(aSceneController parentScene) : base(parentScene) { }

		public bool PressButton { get { return m_PressButton; } }

		/// <summary>
		/// The menu and back buttons of the calling screen, read while the select dialog is open.
		/// </summary>
		public cMbUIControlButton MenuButton { get; set; }
		public cMbUIControlButton BackButtonControl { get; set; }

		/// <summary>
		/// A scene chosen from the generic menu while the select dialog was open, else empty.
		/// </summary>
		public string NextScene { get; private set; } = string.Empty;

		/// <summary>
		/// With buttonEnable false the row only shows the items.
		/// </summary>
		public IEnumerator Create(eLayer layer, bool buttonEnable)
		{
			m_ButtonEnable = buttonEnable;
			yield return cPrefabControllerCommonItemThumb.createArray(ParentScene, m_Thumbs, layer, 0.65f);

			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load("UI/Home/UIMobileItem", false);
			while (ab.IsLoading) yield return null;
			rm.InstantiatePrefabUI(ab.Object, this, layer);
			ab.Unload(false);

			for (int i = 0; i < m_Thumbs.Length; i++)
			{
				m_Thumbs[i].setButtonMode(eBtnInputMode.NoInput);
				CSTransform.SetParentAndResetTransform(m_Thumbs[i].Object, m_SlotRoots[i], true);
				AddChildPrefabController(m_Thumbs[i]);
			}
		}

		public override void Awake()
		{
			cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
			m_Button = indexer.getComponent<cMbUIControlButton>("Button");
			for (int i = 0; i < m_SlotRoots.Length; i++)
			{
				m_SlotRoots[i] = indexer.getGameObject("Slot" + i);
			}
			ShowInit();
		}

		public override void Start()
		{
			InitializeEnd();
		}

		public override void Update()
		{
			m_PressButton = false;
			if (!IsInitialize || IsPlaying || !m_ButtonEnable) return;
			m_PressButton = m_Button.State == eBtnState.Release;
		}

		/// <summary>
		/// Shows the player's current slots; with reload the atlases are loaded again.
		/// </summary>
		public IEnumerator updateItemSlots(bool reload)
		{
			cMobileItemList list = ParamManager.Player.MobileItemList;
			ArrayList corList = new ArrayList();
			for (int i = 0; i < m_Thumbs.Length; i++)
			{
				eMobileItem id = list.getID(i);
				if (id == eMobileItem.None)
				{
					m_Thumbs[i].setItem(null, eItemThumbType.None);
					m_Thumbs[i].Hide();
					continue;
				}
				m_Thumbs[i].setItem(new cItem(eItemCategory.Mobile, (uint)id, list.getCount(i)), eItemThumbType.Simple);
				if (reload)
				{
					cCoroutine.Pool(m_Thumbs[i].loadAtlas(), corList);
				}
				m_Thumbs[i].Show();
			}
			while (cCoroutine.Run(corList)) yield return null;
		}

		/// <summary>
		/// Lets the player choose the carried items in the item select dialog.
		/// </summary>
		public IEnumerator selectItem()
		{
			NextScene = string.Empty;
			cPrefabControllerHomeUIItemSelectDialog dialog = new cPrefabControllerHomeUIItemSelectDialog(ParentScene, eItemCategory.Mobile);
			yield return dialog.Create(null, null, eLayer.UI_Over, eLayer.UI_Over);
			while (!dialog.IsInitialize) yield return null;
			dialog.Show();
			yield return null;
			dialog.Reset();
			dialog.StartThumbManager();

			while (true)
			{
				yield return null;
				if (GenericUI.IsGenericMenuShow)
				{
					NextScene = GenericUI.GetNextSceneName();
					if (NextScene != string.Empty) break;
					continue;
				}
				if (dialog.PressDecide)
				{
					m_Changed = true;
					break;
				}
				if (dialog.CheckCancel() || (BackButtonControl != null && BackButtonControl.State == eBtnState.Release))
				{
					break;
				}
				if (MenuButton != null && MenuButton.State == eBtnState.Release)
				{
					GenericUI.ShowGenericMenu();
				}
				if (dialog.HoldIndex >= 0)
				{
					yield return dialog.ExecPopUp(dialog.HoldIndex);
				}
			}

			dialog.Hide();
			yield return dialog.FinishThumbManager();
			while (dialog.IsPlaying) yield return null;
			dialog.Destroy(true);
			yield return updateItemSlots(true);
		}

		/// <summary>
		/// Sends the slots to the server once after they were changed.
		/// </summary>
		public IEnumerator sendServer()
		{
			if (!m_Changed) yield break;
			m_Changed = false;
			cGameServer server = ParamManager.GameServer;
			yield return server.setMobileItemList();
		}

		public IEnumerator releaseThumbAtlas()
		{
			ArrayList corList = new ArrayList();
			foreach (cPrefabControllerCommonItemThumb thumb in m_Thumbs)
			{
				thumb.Hide();
				cCoroutine.Pool(thumb.releaseAtlas(), corList);
			}
			while (cCoroutine.Run(corList)) yield return null;
		}
	}
}
