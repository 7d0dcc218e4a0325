/*
 * Shows a weapon's details in a popup and opens further popups from the buttons on its status
 * widget. Create loads and instantiates the popup prefab, builds an effect-detail popup as a
 * child, prepares the status widget, and picks one of two level widgets. Kunoichi weapons
 * (character type No001) use the catalog widget and all others use the normal one. Once
 * initialized, Update polls the status widget's buttons each frame. The m_PopupExec flag is true
 * while a unique-effect or personal popup coroutine runs; it blocks new popups and the effect
 * detail, and ReleaseAtlas waits for it to clear.
 */
using System.Collections;
using Samurai.App.Home;
using Samurai.App.UICommon;
using Samurai.UI;
using UnityEngine;

namespace Samurai.App.Common
{
	public class cPrefabControllerCommonUIItemInfoPopupWeapon : aPrefabController
	{
		private cWeapon m_Weapon;

		private cMbUIControlIndexer m_Indexer;

		private cMbUICommonWeaponStatus m_mbWeaponStatus;

		private cMbUICommonStatusParam m_mbWeaponStatusLv;

		private cMbUICommonStatusParam m_mbWeaponStatusLv_Catalog;

		private cPrefabControllerHomeUIWeaponEffectDetailPopup m_EffectPopup;

		private eLayer m_Layer;

		/// <summary>
		/// True from the start to the end of a sub-popup coroutine, so only one such popup runs at
		/// a time; CheckLocked exposes it to callers.
		/// </summary>
		private bool m_PopupExec;

		/// <summary>
		/// Set by Create; it decides which level widget is active and is passed on to SetWeapon.
		/// </summary>
		private bool m_isKunoichi;

		public bool PressSpecial
		{
			get
			{
				return m_mbWeaponStatus.PressSpecial;
			}
		}

		public bool PressPersonal
		{
			get
			{
				return m_mbWeaponStatus.PressPersonalSamuraiList;
			}
		}

		public cPrefabControllerCommonUIItemInfoPopupWeapon(aSceneController parentScene)
			: base(parentScene)
		{
		}

		public bool CheckLocked()
		{
			return m_PopupExec;
		}

		public override void Awake()
		{
			m_Indexer = base.Object.GetComponent<cMbUIControlIndexer>();
			m_mbWeaponStatus = m_Indexer.getComponent<cMbUICommonWeaponStatus>("mbWeaponStatus");
			m_mbWeaponStatusLv = m_Indexer.getComponent<cMbUICommonStatusParam>("mbStatusParam_Lv");
			m_mbWeaponStatusLv_Catalog = m_Indexer.getComponent<cMbUICommonStatusParam>("mbStatusParam_Lv_Catalog");
			ShowInit();
		}

		public override void Start()
		{
			InitializeEnd();
		}

		public override void Update()
		{
			if (IsInitialize)
			{
				// The else-if gives the special button priority over the personal button when both
				// read as pressed in the same frame.
				if (m_mbWeaponStatus.PressSpecial && !m_PopupExec)
				{
					cGameManager.StartCoroutine(executeUniqueEffectPopup());
				}
				else if (m_mbWeaponStatus.PressPersonalSamuraiList && !m_PopupExec)
				{
					cGameManager.StartCoroutine(executePersonalPopup());
				}
				// This check is separate from the chain above and needs an effect popup that is
				// not already showing; m_EffectPopup is only assigned in Create.
				if (m_mbWeaponStatus.PressWeaponEffect && !m_EffectPopup.IsShow && !m_PopupExec)
				{
					// The effect popup is moved to the world origin before it is filled with the
					// current weapon.
					m_EffectPopup.Object.transform.position = Vector3.zero;
					m_EffectPopup.SetEffect(m_Weapon);
				}
			}
		}

		public IEnumerator Create(cWeapon wp, eLayer layer, cWeapon old = null)
		{
			m_Layer = layer;
			// Assigned first, so a press handled before Create completes passes this weapon to the
			// sub-popups.
			m_Weapon = wp;
			cResourceManager rm = ParentScene.ResourceManager;
			m_isKunoichi = wp.Data.CharacterType == eCharacterType.No001;
			cAssetBundle this_ab = rm.Load("UI/Common/UIItemInfoPopupWeapon");
			while (this_ab.IsLoading)
			{
				yield return null;
			}
			// The prefab is instantiated before the bundle is unloaded with false, which keeps the
			// created objects alive.
			rm.InstantiatePrefabUI(this_ab.Object, this, layer);
			this_ab.Unload(false);
			m_EffectPopup = new cPrefabControllerHomeUIWeaponEffectDetailPopup(ParentScene);
			yield return m_EffectPopup.Create(eLayer.UI);
			// The effect popup is placed under this popup's object with a reset transform, so it
			// follows this popup in the hierarchy.
			CSTransform.SetParentAndResetTransform(m_EffectPopup.Object, base.Object);
			yield return m_mbWeaponStatus.CreatePrefabs(this, layer);
			// Only one level widget is handed to the status widget, and the two SetSafeActive
			// calls below show exactly that widget.
			if (m_isKunoichi)
			{
				m_mbWeaponStatus.setLevel(m_mbWeaponStatusLv_Catalog);
			}
			else
			{
				m_mbWeaponStatus.setLevel(m_mbWeaponStatusLv);
			}
			CSTransform.SetSafeActive(m_mbWeaponStatusLv.gameObject, !m_isKunoichi);
			CSTransform.SetSafeActive(m_mbWeaponStatusLv_Catalog.gameObject, m_isKunoichi);
			// old defaults to null; SetWeapon receives it together with the new weapon, and
			// ShowDiff is then called.
			m_mbWeaponStatus.SetWeapon(wp, old, false, m_isKunoichi);
			m_mbWeaponStatus.ShowDiff();
			yield return m_mbWeaponStatus.LoadAtlas();
		}

		public override void Hide(float delay = 0f)
		{
		}

		public override void OnDestroy()
		{
			// The effect popup is destroyed and the field is nulled, so a repeated OnDestroy does
			// nothing.
			if (m_EffectPopup != null)
			{
				m_EffectPopup.Destroy(true);
				m_EffectPopup = null;
			}
		}

		private IEnumerator executeUniqueEffectPopup()
		{
			// The flag stays true across the whole yield, so Update cannot start a second popup
			// until this one has returned.
			m_PopupExec = true;
			yield return cPrefabControllerCommonUIWeaponUniqueEffectPopup.ExecWeaponUniqueEffectPopUp(m_Weapon, ParentScene, m_Layer);
			m_PopupExec = false;
		}

		private IEnumerator executePersonalPopup()
		{
			m_PopupExec = true;
			yield return cPrefabControllerHomeUIPersonalWeaponDetailPopUp.ExecPersonalWeaponDetailPopUp(m_Weapon, ParentScene, m_Layer);
			m_PopupExec = false;
		}

		/// <summary>
		/// Waits until any open sub-popup has closed before it releases the status widget's atlas.
		/// </summary>
		public IEnumerator ReleaseAtlas()
		{
			while (m_PopupExec)
			{
				yield return null;
			}
			yield return m_mbWeaponStatus.ReleaseAtlas();
		}
	}
}
