/*
 * Shows a yes/no confirmation for a friend action, with a copy of the friend's row and thumbnail.
 * Create loads the thumbnail, then the row prefab, then the dialog prefab. Exec waits for
 * initialisation, fills the dialog through SetUp, shows it and polls each frame until yes or no,
 * where the back button counts as no. It stores the answer for isSelectYes, hides the dialog,
 * waits until IsPlaying is false and releases the thumbnail atlas.
 */
namespace Samurai.App.Home
{
	using UI;
	using App.Common;
	using UnityEngine;
	using System.Collections;

	public class cPrefabControllerHomeUIFriendListConfirmDlg : aPrefabController
	{
		// 内部コンポーネント .
		private cMbUIControlIndexer m_Indexer;
		private cMbUIControlButton m_YesButton;
		private bool m_pressYes;
		private cMbUIControlButton m_NoButton;
		private bool m_pressNo;
		private cFriend m_Friend;
		/// <summary>
		/// Answer of the last Exec; read it after Exec completes.
		/// </summary>
		private bool m_isYes = false;

		private cPrefabControllerHomeUIFriendListItem m_CellItem;
		private cPrefabControllerCommonSamuraiThumb m_Thumbnail;

		public cPrefabControllerHomeUIFriendListConfirmDlg(aSceneController parentScene) : base(parentScene)
		{
		}

		public IEnumerator Create()
		{
			// 画像の読み込み .
			m_Thumbnail = new cPrefabControllerCommonSamuraiThumb(ParentScene);
			yield return cGameManager.StartCoroutine(m_Thumbnail.create(eLayer.UI));

			cResourceManager rm = ParentScene.ResourceManager;

			// 画面内のフレンドの項目の作成 .
			cAssetBundle ab = rm.Load("UI/Home/UIFriendListItem", false);
			while (ab.IsLoading == true)
			{
				yield return null;
			}
			m_CellItem = new cPrefabControllerHomeUIFriendListItem(ParentScene);
			rm.InstantiatePrefabUI(ab.Object, m_CellItem, eLayer.UI);
			ab.Unload(false);

			ab = rm.Load("UI/Home/UIFriendListConfirmDlg", false);
			while (ab.IsLoading == true)
			{
				yield return null;
			}

			// Prefabからゲームオブジェクトを作成 .
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI);
			ab.Unload(false);
		}

		/// <summary>
		/// Chooses the message key by mode; a mode not listed leaves the key empty. The press flags
		/// are cleared first, so a press latched in an earlier Exec cannot answer this one at once.
		/// </summary>
		public void SetUp(eHomeFriendListConfirmDlgMode mode, cFriend friend)
		{
			m_Friend = friend;
			m_pressYes = m_pressNo = false;
			string mes = string.Empty;
			switch (mode)
			{
				case eHomeFriendListConfirmDlgMode.RemoveConfirm:
					mes = "FriendListRemoveFriendMes";
					break;
				case eHomeFriendListConfirmDlgMode.AgreeConfirm:
					mes = "FriendListAgreeFriendMes";
					break;
				case eHomeFriendListConfirmDlgMode.RejectConfirm:
					mes = "FriendListRejectFriendMes";
					break;
				case eHomeFriendListConfirmDlgMode.RequestConfirm:
					mes = "FriendListConfirmRequest";
					break;
			}
			m_Indexer.searchIndexAndSetupComponent<UILabel>("DlgMes",
				delegate(UILabel lbl)
				{
					lbl.text = Text.Get(mes);
				}
			);

			m_CellItem.SetChild(m_Thumbnail);

			this.AddChildPrefabController(m_CellItem);
			GameObject root_obj = m_Indexer.getGameObject("Thumb");
			// The row is placed under the Thumb object at its local origin, inside the dialog.
			m_CellItem.setRootObject(root_obj, false, true);
			m_CellItem.Object.transform.localPosition = Vector3.zero;

			// The row is always set up in Search mode, whatever the dialog mode.
			eFriendListMode mode2 = eFriendListMode.Search;
			m_CellItem.SetUp(mode2, m_Friend);

			m_Thumbnail.setSamurai(m_Friend.Samurai);
			m_Thumbnail.setButtonMode(eBtnInputMode.HoldOnly);
			// Atlas loading is started without waiting; Exec releases it through releaseThumb
			// after the dialog closes.
			cGameManager.StartCoroutine(m_Thumbnail.loadAtlas());
		}

		public IEnumerator Exec(eHomeFriendListConfirmDlgMode mode, cFriend friend)
		{
			while (IsInitialize == false)
			{
				yield return null;
			}

			SetUp(mode, friend);
			Show();
			while (true)
			{
				yield return null;
				if (PressYes == true)
				{
					m_isYes = true;
					break;
				}
				if (PressNo == true)
				{
					m_isYes = false;
					break;
				}
			}
			Hide();
			while (IsPlaying == true)
			{
				yield return null;
			}
			yield return cGameManager.StartCoroutine(releaseThumb());
		}

		public IEnumerator releaseThumb()
		{
			yield return cGameManager.StartCoroutine(m_Thumbnail.releaseAtlas());
		}


		public bool PressYes
		{
			get
			{
				return m_pressYes;
			}
		}

		public bool PressNo
		{
			get
			{
				return m_pressNo || BackButton;
			}
		}

		public bool isSelectYes
		{
			get
			{
				return m_isYes;
			}
		}

	//-------------------------------------------------------------
		public override void Awake()
		{
			m_Indexer = Object.GetComponent<cMbUIControlIndexer>();
			m_YesButton = m_Indexer.getUIController<cMbUIControlButton>("YesButton");
			m_NoButton = m_Indexer.getUIController<cMbUIControlButton>("NoButton");

			ShowInit();
		}

		public override void Start()
		{
			InitializeEnd();
		}

		public override void Update()
		{
			if (IsInitialize == false)
			{
				return;
			}

			if (IsPlaying == true)
			{
				return;
			}

			// Unlike the other panels, a press stays latched after Release and clears only when
			// the button returns to Normal, so Exec's per-frame polling can still see it.
			if (m_YesButton.State == eBtnState.Release)
			{
				m_pressYes = true;
			}
			if (m_YesButton.State == eBtnState.Normal)
			{
				m_pressYes = false;
			}

			if (m_NoButton.State == eBtnState.Release)
			{
				m_pressNo = true;
			}
			if (m_NoButton.State == eBtnState.Normal)
			{
				m_pressNo = false;
			}
		}
	}
}
