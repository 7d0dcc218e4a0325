/*
 * Lets the player pick a target from the party, with one slot for each of the cDeck.SamuraiMax
 * deck positions and an "all" button that differs between field and battle. Create loads the slot
 * and dialog bundles and instantiates one slot per position. It loads each present samurai's
 * thumbnail atlas just long enough for its slot to take a reference, then parents the slots under
 * Members at the MemberN marker positions. Callers configure the dialog with SetField,
 * SetSelectableAll and SetSelectableMember, then poll CheckMember, CheckDetail and PressAll.
 * CheckDetail records the held slot, and ExecuteDetail then opens that slot's samurai in an info
 * popup.
 */
using System.Collections;
using System.Collections.Generic;
using Samurai.UI;
using UnityEngine;

namespace Samurai.App.Common
{
	public class cPrefabControllerCommonUIItemTargetDialog : aPrefabController
	{
		/// <summary>
		/// Chooses between the field and battle "all" buttons. SetSelectableAll and Update both
		/// read it, so SetField should run before them.
		/// </summary>
		private bool m_FieldFlag;

		private cPrefabControllerCommonUIItemTargetOne[] m_Member;

		private cMbUIControlButton m_ButtonAllField;

		private cMbUIControlButton m_ButtonAllBattle;

		private GameObject m_Members;

		private GameObject[] m_MemberRoot;

		private GameObject m_Blocker;

		/// <summary>
		/// Set by SetSelectableAll; while it is false, Update forces m_PressAll to false.
		/// </summary>
		private bool m_SelectAll;

		private bool m_PressAll;

		/// <summary>
		/// Written by CheckDetail and cleared by ExecuteDetail, so each detail view needs a new
		/// hold.
		/// </summary>
		private cPrefabControllerCommonUIItemTargetOne m_MemberDetail;

		public bool PressAll
		{
			get
			{
				return m_PressAll;
			}
		}

		public cPrefabControllerCommonUIItemTargetDialog(aSceneController parentScene)
			: base(parentScene)
		{
			m_MemberDetail = null;
		}

		public override void Awake()
		{
			cMbUIControlIndexer indexer = base.Object.GetComponent<cMbUIControlIndexer>();
			m_ButtonAllField = indexer.getGameObject("ButtonAllField").GetComponent<cMbUIControlButton>();
			m_ButtonAllBattle = indexer.getGameObject("ButtonAllBattle").GetComponent<cMbUIControlButton>();
			// Marker objects are named from 1, so deck index 0 looks up "Member1" and index 2
			// looks up "Member3".
			m_MemberRoot = new GameObject[cDeck.SamuraiMax];
			for (int i = 0; i < cDeck.SamuraiMax; i++)
			{
				m_MemberRoot[i] = indexer.getGameObject("Member" + (i + 1));
			}
			m_Members = indexer.getGameObject("Members");
			m_Blocker = indexer.getGameObject("Blocker");
			ShowInit();
		}

		public override void Start()
		{
			InitializeEnd();
		}

		public override void Update()
		{
			// PressAll keeps its last value while the dialog is uninitialized or animating.
			if (!IsInitialize || IsPlaying)
			{
				return;
			}
			if (m_SelectAll)
			{
				if (m_FieldFlag)
				{
					// PressAll is true only in a frame where the active mode's button is in the
					// Release state.
					m_PressAll = m_ButtonAllField.State == eBtnState.Release;
				}
				else
				{
					m_PressAll = m_ButtonAllBattle.State == eBtnState.Release;
				}
			}
			else
			{
				m_PressAll = false;
			}
		}

		/// <summary>
		/// Only the button for the current mode changes its input mode; the blocker object is shown
		/// whenever all-select is enabled.
		/// </summary>
		public void SetSelectableAll(bool flag)
		{
			if (m_FieldFlag)
			{
				m_ButtonAllField.Mode = ((!flag) ? eBtnInputMode.Disable : eBtnInputMode.Normal);
			}
			else
			{
				m_ButtonAllBattle.Mode = ((!flag) ? eBtnInputMode.Disable : eBtnInputMode.Normal);
			}
			m_SelectAll = flag;
			CSTransform.SetSafeActive(m_Blocker, flag);
		}

		/// <summary>
		/// m_Member is indexed directly, so Create must have run and index must be in
		/// 0..SamuraiMax-1.
		/// </summary>
		public void SetSelectableMember(int index, bool flag, bool cursor)
		{
			m_Member[index].SetSelectable(flag);
			m_Member[index].SetCursor(cursor);
		}

		public void SetUnselectable()
		{
			SetSelectableAll(false);
			for (int i = 0; i < cDeck.SamuraiMax; i++)
			{
				SetSelectableMember(i, false, false);
			}
		}

		/// <summary>
		/// Returns the lowest deck index whose slot reports a press this frame, or -1 if no slot
		/// does.
		/// </summary>
		public int CheckMember()
		{
			for (int i = 0; i < cDeck.SamuraiMax; i++)
			{
				if (m_Member[i].Press)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Stores the first held slot for ExecuteDetail and returns true; m_MemberDetail is left
		/// unchanged when no slot is held.
		/// </summary>
		public bool CheckDetail()
		{
			for (int i = 0; i < cDeck.SamuraiMax; i++)
			{
				if (m_Member[i].Hold)
				{
					m_MemberDetail = m_Member[i];
					return true;
				}
			}
			return false;
		}

		public void SetField(bool flag)
		{
			m_FieldFlag = flag;
		}

		public IEnumerator Create()
		{
			cDeck deck = ParamManager.Player.Deck;
			m_Member = new cPrefabControllerCommonUIItemTargetOne[cDeck.SamuraiMax];
			cResourceManager rm = ParentScene.ResourceManager;
			// The binder covers both bundles used below; it is released only at the end of Create,
			// after all slots are set up.
			cAssetBundleBinder Binder = rm.LoadBinder("UI/Common", new string[2] { "UIItemTargetOne", "UIItemTargetDialog" });
			while (Binder.IsLoading)
			{
				yield return null;
			}
			cAssetBundle ab = rm.Load("UI/Common/UIItemTargetOne");
			while (ab.IsLoading)
			{
				yield return null;
			}
			for (int i = 0; i < cDeck.SamuraiMax; i++)
			{
				m_Member[i] = new cPrefabControllerCommonUIItemTargetOne(ParentScene);
				// The same loaded prefab is instantiated once per slot before the bundle is
				// unloaded.
				rm.InstantiatePrefabUI(ab.Object, m_Member[i], eLayer.UI);
			}
			ab.Unload(false);
			ab = rm.Load("UI/Common/UIItemTargetDialog");
			while (ab.IsLoading)
			{
				yield return null;
			}
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI);
			ab.Unload(false);
			ArrayList CorList = new ArrayList();
			for (int i = 0; i < cDeck.SamuraiMax; i++)
			{
				cSamurai sam = deck.getSamurai(i);
				if (sam != null)
				{
					// Thumbnail atlas loads are pooled only for occupied deck positions, and the
					// loop below runs them until Run returns false.
					cCoroutine.Pool(sam.loadThumbAtlas(), CorList, false);
				}
			}
			while (cCoroutine.Run(CorList, 50))
			{
				yield return null;
			}
			for (int i = 0; i < cDeck.SamuraiMax; i++)
			{
				cSamurai sam = deck.getSamurai(i);
				// Each slot is reparented under Members and placed at its marker's world position
				// with unit scale.
				m_Member[i].Object.transform.parent = m_Members.transform;
				m_Member[i].Object.transform.position = m_MemberRoot[i].transform.position;
				m_Member[i].Object.transform.localScale = Vector3.one;
				// Positions at or beyond cDeck.RegularMax are marked as sub slots, which gives
				// them the gray base sprite.
				m_Member[i].SetSamurai(sam, cDeck.RegularMax <= i);
				if (sam != null)
				{
					// SetSamurai takes its own atlas reference, so the reference held since
					// loading is released here.
					sam.releaseThumbAtlas();
				}
				AddChildPrefabController(m_Member[i]);
			}
			Binder.Release();
		}

		public override void OnDestroy()
		{
			base.OnDestroy();
		}

		public IEnumerator ExecuteDetail()
		{
			// Does nothing unless CheckDetail has recorded a held slot.
			if (m_MemberDetail == null)
			{
				yield break;
			}
			// The loading indicator stays up until the samurai popup reports it is initialized.
			GenericUI.ShowLoading(true);
			cPrefabControllerCommonUIItemInfoPopupSamurai ui = new cPrefabControllerCommonUIItemInfoPopupSamurai(ParentScene);
			yield return ui.create(false, true);
			while (!ui.IsInitialize)
			{
				yield return null;
			}
			GenericUI.ShowLoading(false);
			ui.SetBackFilterColliderDepth(590);
			yield return ui.execute(m_MemberDetail.Samurai);
			ui.Destroy(true);
			ui = null;
			m_MemberDetail = null;
		}

		/// <summary>
		/// Returns null for an index outside 0..SamuraiMax-1 instead of throwing.
		/// </summary>
		public cPrefabControllerCommonUIItemTargetOne getMember(int idx)
		{
			if (idx < 0 || idx >= cDeck.SamuraiMax)
			{
				return null;
			}
			return m_Member[idx];
		}

		public void UpdateParam()
		{
			for (int i = 0; i < cDeck.SamuraiMax; i++)
			{
				m_Member[i].UpdateParam();
			}
		}

		public override void Show(float delay)
		{
			SoundManager.PlaySE("se009");
			base.Show(delay);
		}
	}
}
