/*
 * Fills a weapon status panel from a cWeapon, optionally compared against a previous weapon. The
 * panel shows rarity, name, level, exp, attack values, sub-parameters, icons, effect, equip
 * restriction and character thumbnails. SetWeapon fills the plain widgets at once through Apply.
 * CreatePrefabs builds the thumbnail controllers under whichever anchor objects are assigned, and
 * LoadAtlas then points those thumbnails at the current weapon and loads their atlases.
 * ReleaseAtlas unloads them again, and the m_IsLoading and m_IsLoaded flags keep a load and a
 * release from overlapping. Update polls the three detail buttons each frame, and callers read the
 * result through the Press properties.
 */
using System.Collections;
using System.Collections.Generic;
using Samurai.App.Common;
using Samurai.UI;
using UnityEngine;

namespace Samurai.App.UICommon
{
	[AddComponentMenu("Samurai/UI/CommonWeaponStatus")]
	public class cMbUICommonWeaponStatus : aMb
	{
		[SerializeField]
		private UISprite m_WeaponTypeIcon;

		[SerializeField]
		private UISprite m_ElementIcon;

		[SerializeField]
		private UILabel m_WeaponName;

		[SerializeField]
		private cMbUICommonRarity m_Rarity;

		[SerializeField]
		private cMbUICommonStatusParam m_Level;

		[SerializeField]
		private cMbUICommonStatusExpGauge m_ExpGauge;

		[SerializeField]
		private cMbUICommonStatusParam m_Atk;

		[SerializeField]
		private cMbUICommonStatusParam m_MAtk;

		[SerializeField]
		private cMbUICommonWeaponStatusSubParam m_SubParams;

		[SerializeField]
		private GameObject m_WeaponThumbParent;

		[SerializeField]
		private GameObject m_EquipLimitRoot;

		[SerializeField]
		private UILabel m_EquipLimitTarget;

		[SerializeField]
		private GameObject m_WeaponEffectRoot;

		[SerializeField]
		private UISprite m_WeaponEffectIcon;

		[SerializeField]
		private UILabel m_WeaponEffectName;

		[SerializeField]
		private cMbUIControlButton m_WeaponEffectBtn;

		[SerializeField]
		private GameObject m_SpecialEffectRoot;

		[SerializeField]
		private GameObject m_SpecialEffectThumbParent;

		[SerializeField]
		private cMbUIControlButton m_SpecialEffectBtn;

		[SerializeField]
		private GameObject m_PersonalSamuraiRoot;

		[SerializeField]
		private UIGrid m_PersonalSamuraiThumbGrid;

		[SerializeField]
		private cMbUIControlButton m_PersonalSamuraiBtn;

		[SerializeField]
		private eItemThumbType m_WeaponThumbType = eItemThumbType.Simple;

		[SerializeField]
		private UISprite m_PersonalSamuraiBack;

		/// <summary>
		/// Size of the personal thumbnail array and the cap on how many distinct personal samurai
		/// are listed.
		/// </summary>
		private const int PersonalSamuraiThumbMax = 4;

		private const float PersonalSamuraiThumbScale = 0.65f;

		/// <summary>
		/// The personal background height is this base plus one grid cell per shown thumbnail; for
		/// example 3 samurai with 84-pixel cells give 54 + 252 = 306.
		/// </summary>
		private const int PersonalSamuraiThumbBackBaseSize = 54;

		/// <summary>
		/// Cell height used when no grid is assigned.
		/// </summary>
		private const int PersonalSamuraiThumbBackCellSize = 84;

		private cPrefabControllerCommonItemThumb m_WeaponThumb;

		private cPrefabControllerCommonSamuraiThumb m_SpecialEffectSamuraiThumb;

		private cPrefabControllerCommonSamuraiThumb[] m_PersonalSamuraiThumb;

		private cPrefabControllerCommonKunoichiThumb m_PersonalKunoichiThumb;

		/// <summary>
		/// True while LoadAtlas is running; ReleaseAtlas waits on it.
		/// </summary>
		private bool m_IsLoading;

		/// <summary>
		/// Set once LoadAtlas finishes and cleared by ReleaseAtlas, so a second LoadAtlas releases
		/// the earlier atlases first.
		/// </summary>
		private bool m_IsLoaded;

		private cWeapon m_Weapon;

		/// <summary>
		/// Weapon compared against; when it is null, the Prev values are set to -1.
		/// </summary>
		private cWeapon m_WeaponOld;

		private bool m_isKunoichi;

		private bool m_EnableBtn;

		/// <summary>
		/// Swaps in another level widget and fills its current and max values from the held weapon,
		/// if there is one. Prev is not touched here. The exp gauge is refreshed too, and that
		/// refresh does nothing while no weapon is set.
		/// </summary>
		public void setLevel(cMbUICommonStatusParam level)
		{
			m_Level = level;
			if (m_Level != null && m_Weapon != null)
			{
				m_Level.Current = m_Weapon.Level;
				m_Level.Max = m_Weapon.LevelMax;
			}
			applyExpGauge(m_Weapon);
		}

		public cWeapon Weapon
		{
			get
			{
				return m_Weapon;
			}
		}

		/// <summary>
		/// Reset at the start of every Update, so each Press property is true only during the frame
		/// its button was tapped.
		/// </summary>
		private eInput m_Input { get; set; }

		public bool PressSpecial
		{
			get
			{
				return m_Input == eInput.OpenSpecialEffect;
			}
		}

		public bool PressWeaponEffect
		{
			get
			{
				return m_Input == eInput.OpenWeaponEffect;
			}
		}

		public bool PressPersonalSamuraiList
		{
			get
			{
				return m_Input == eInput.OpenPersonalSamuraiList;
			}
		}

		/// <summary>
		/// weapon is dereferenced before any null check, so it must be non-null. Special data is
		/// escaped on the new weapon, and on the old one when it is a different object, before
		/// Apply runs. Both weapons are then recovered, so Apply reads the values without their
		/// special data.
		/// </summary>
		public void SetWeapon(cWeapon weapon, cWeapon weaponOld = null, bool forceSpecialDisable = false, bool isKunoichi = false, bool enableBtn = true)
		{
			m_Weapon = weapon;
			m_WeaponOld = weaponOld;
			m_isKunoichi = isKunoichi;
			m_EnableBtn = enableBtn;
			// Special display is enabled only when EscapeSpecialData reports true and the caller
			// has not forced it off.
			bool isSpecialEnable = weapon.EscapeSpecialData() && !forceSpecialDisable;
			// Skipped when both arguments are the same object, so escape and recovery run once per
			// weapon.
			if (weapon != weaponOld && weaponOld != null)
			{
				weaponOld.EscapeSpecialData();
			}
			Apply(isSpecialEnable);
			weapon.RecoverySpecialData();
			if (weapon != weaponOld && weaponOld != null)
			{
				weaponOld.RecoverySpecialData();
			}
		}

		/// <summary>
		/// Builds each thumbnail group only if its anchor is assigned and registers each created
		/// controller with the parent. The weapon and special thumbnails are set to ignore input.
		/// Run this after SetWeapon, because the thumbnails are filled from m_Weapon.
		/// </summary>
		public IEnumerator CreatePrefabs(aPrefabController parent, eLayer layer)
		{
			if (!(m_WeaponThumbParent == null))
			{
				cPrefabControllerCommonItemThumb weaponThumb = new cPrefabControllerCommonItemThumb(parent.ParentScene);
				yield return weaponThumb.create(layer, 1f);
				weaponThumb.setButtonMode(eBtnInputMode.NoInput);
				parent.AddChildPrefabController(weaponThumb);
				CSTransform.SetParentAndResetTransform(weaponThumb.Object, m_WeaponThumbParent, true);
				weaponThumb.setWeapon(m_Weapon, false, m_WeaponThumbType);
				m_WeaponThumb = weaponThumb;
			}
			if (!(m_SpecialEffectThumbParent == null))
			{
				cPrefabControllerCommonSamuraiThumb samuraiThumb = new cPrefabControllerCommonSamuraiThumb(parent.ParentScene);
				yield return samuraiThumb.create(layer, 1f);
				samuraiThumb.setButtonMode(eBtnInputMode.NoInput);
				CSTransform.SetParentAndResetTransform(samuraiThumb.Object, m_SpecialEffectThumbParent, true);
				parent.AddChildPrefabController(samuraiThumb);
				// The special thumbnail shows the samurai named by the special data's
				// ShowSamuraiID, or is left empty when there is none.
				eSamurai id = ((m_Weapon != null && m_Weapon.Data.SpecialData != null) ? m_Weapon.Data.SpecialData.ShowSamuraiID : eSamurai.None);
				if (id != eSamurai.None)
				{
					cSamuraiData data = parent.ParamManager.getSamuraiData(id);
					cSamurai samurai = new cSamurai(data, 0u);
					samuraiThumb.setSamurai(samurai, eSamuraiThumbType.Simple);
				}
				else
				{
					samuraiThumb.setSamurai(null, eSamuraiThumbType.Simple);
				}
				m_SpecialEffectSamuraiThumb = samuraiThumb;
			}
			if (m_PersonalSamuraiThumbGrid != null)
			{
				// All four personal thumbnails are created at once and parented under the grid.
				// The kunoichi thumbnail shares the same grid and scale.
				m_PersonalSamuraiThumb = new cPrefabControllerCommonSamuraiThumb[PersonalSamuraiThumbMax];
				yield return cPrefabControllerCommonSamuraiThumb.createArray(parent.ParentScene, m_PersonalSamuraiThumb, layer, PersonalSamuraiThumbScale, true);
				for (int i = 0; i < m_PersonalSamuraiThumb.Length; i++)
				{
					CSTransform.SetParentAndResetTransform(m_PersonalSamuraiThumb[i].Object, m_PersonalSamuraiThumbGrid.gameObject, true);
				}
				m_PersonalKunoichiThumb = new cPrefabControllerCommonKunoichiThumb(parent.ParentScene);
				yield return m_PersonalKunoichiThumb.create(layer, 0.65f);
				CSTransform.SetParentAndResetTransform(m_PersonalKunoichiThumb.Object, m_PersonalSamuraiThumbGrid.gameObject, true);
			}
		}

		/// <summary>
		/// Does nothing without a weapon. Each thumbnail's loadAtlas coroutine is pooled into one
		/// list, and the list is stepped once per frame until cCoroutine.Run returns false. The
		/// grid is then repositioned and the flags are updated.
		/// </summary>
		public IEnumerator LoadAtlas()
		{
			if (m_Weapon == null)
			{
				yield break;
			}
			if (m_IsLoaded)
			{
				yield return ReleaseAtlas();
			}
			m_IsLoading = true;
			ArrayList list = new ArrayList();
			if (m_SpecialEffectSamuraiThumb != null)
			{
				cPrefabControllerCommonSamuraiThumb spThumb = m_SpecialEffectSamuraiThumb;
				cWeaponSpecialData spdata = m_Weapon.Data.SpecialData;
				eSamurai id = ((spdata != null) ? spdata.ShowSamuraiID : eSamurai.None);
				if (id != eSamurai.None)
				{
					cSamuraiData data = cGameManager.GetInstance().ParamManager.getSamuraiData(id);
					cSamurai samurai = new cSamurai(data, 0u);
					spThumb.setSamurai(samurai, eSamuraiThumbType.Simple);
				}
				cCoroutine.Pool(spThumb.loadAtlas(), list, false);
			}
			if (m_PersonalSamuraiThumb != null)
			{
				if (m_Weapon != null && m_Weapon.IsPersonal)
				{
					// Collects up to four personal samurai. It skips None entries and any samurai
					// whose SortNo is already in the list. For example, the IDs [A, None, A2, B]
					// with A2 sharing A's SortNo give [A, B] and a count of 2.
					cSamurai[] psThumbList = new cSamurai[PersonalSamuraiThumbMax];
					int count = 0;
					for (int i = 0; i < m_Weapon.Data.PersonalSamurai.Length; i++)
					{
						eSamurai samuraiId = m_Weapon.Data.PersonalSamurai[i];
						if (samuraiId == eSamurai.None)
						{
							continue;
						}
						cSamuraiData samuraiData = cGameManager.GetInstance().ParamManager.getSamuraiData(samuraiId);
						cSamurai personalSamurai = new cSamurai(samuraiData, 0u);
						if (!checkSameCatalogNum(psThumbList, personalSamurai))
						{
							psThumbList[count] = personalSamurai;
							count++;
							if (count >= PersonalSamuraiThumbMax)
							{
								break;
							}
						}
					}
					// Slots holding a samurai are shown and queue an atlas load; the remaining
					// slots are cleared and hidden.
					for (int j = 0; j < m_PersonalSamuraiThumb.Length; j++)
					{
						if (psThumbList[j] != null)
						{
							m_PersonalSamuraiThumb[j].setSamurai(psThumbList[j], eSamuraiThumbType.Simple);
							m_PersonalSamuraiThumb[j].setButtonMode(eBtnInputMode.NoInput);
							m_PersonalSamuraiThumb[j].SetStarDisp(false);
							cCoroutine.Pool(m_PersonalSamuraiThumb[j].loadAtlas(), list, false);
							m_PersonalSamuraiThumb[j].Show(0f);
						}
						else
						{
							m_PersonalSamuraiThumb[j].setSamurai(null, eSamuraiThumbType.None);
							m_PersonalSamuraiThumb[j].Hide(0f);
						}
					}
					int cell_size = ((m_PersonalSamuraiThumbGrid != null) ? (int)m_PersonalSamuraiThumbGrid.cellHeight : PersonalSamuraiThumbBackCellSize);
					// The background grows by one cell per collected samurai, using the grid's own
					// cell height when available.
					m_PersonalSamuraiBack.height = PersonalSamuraiThumbBackBaseSize + cell_size * count;
				}
				else
				{
					for (int k = 0; k < m_PersonalSamuraiThumb.Length; k++)
					{
						m_PersonalSamuraiThumb[k].Hide(0f);
					}
				}
			}
			if (m_PersonalKunoichiThumb != null)
			{
				// For No001 weapons, weapon types Kunoichi1 to Kunoichi4 select the player's
				// kunoichi at index 0 to 3. Any other type clears and hides the thumbnail.
				if (m_Weapon != null && m_Weapon.Data.CharacterType == eCharacterType.No001)
				{
					cPlayer player = cGameManager.GetInstance().ParamManager.Player;
					m_PersonalKunoichiThumb.Show(0f);
					cKunoichi kuno;
					switch (m_Weapon.Type)
					{
					case eWeaponType.Kunoichi1:
						kuno = player.getKunoichi(0);
						m_PersonalKunoichiThumb.setKunoichi(kuno);
						break;
					case eWeaponType.Kunoichi2:
						kuno = player.getKunoichi(1);
						m_PersonalKunoichiThumb.setKunoichi(kuno);
						break;
					case eWeaponType.Kunoichi3:
						kuno = player.getKunoichi(2);
						m_PersonalKunoichiThumb.setKunoichi(kuno);
						break;
					case eWeaponType.Kunoichi4:
						kuno = player.getKunoichi(3);
						m_PersonalKunoichiThumb.setKunoichi(kuno);
						break;
					default:
						m_PersonalKunoichiThumb.setKunoichi(null);
						m_PersonalKunoichiThumb.Hide(0f);
						break;
					}
					m_PersonalKunoichiThumb.setButtonMode(eBtnInputMode.NoInput);
					cCoroutine.Pool(m_PersonalKunoichiThumb.loadAtlas(), list, false);
					int cell_size = ((m_PersonalSamuraiThumbGrid != null) ? (int)m_PersonalSamuraiThumbGrid.cellHeight : PersonalSamuraiThumbBackCellSize);
					// Sized for a single cell. This runs after the personal-samurai sizing, so
					// when both apply this height is the one that remains.
					m_PersonalSamuraiBack.height = PersonalSamuraiThumbBackBaseSize + cell_size * 1;
				}
				else
				{
					m_PersonalKunoichiThumb.Hide(0f);
				}
			}
			if (m_PersonalSamuraiRoot != null)
			{
				// The personal section is shown only for personal weapons or No001 weapons.
				CSTransform.SetSafeActive(m_PersonalSamuraiRoot, m_Weapon != null && (m_Weapon.IsPersonal || m_Weapon.Data.CharacterType == eCharacterType.No001));
			}
			if (m_WeaponThumb != null)
			{
				cPrefabControllerCommonItemThumb thumb = m_WeaponThumb;
				thumb.setWeapon(m_Weapon, false, m_WeaponThumbType);
				cCoroutine.Pool(thumb.loadAtlas(), list, false);
			}
			while (cCoroutine.Run(list, 50))
			{
				yield return null;
			}
			// Asks the grid to lay out again after thumbnails were shown or hidden.
			if (m_PersonalSamuraiThumbGrid != null)
			{
				m_PersonalSamuraiThumbGrid.repositionNow = true;
			}
			m_IsLoaded = true;
			m_IsLoading = false;
		}

		/// <summary>
		/// Waits for any running LoadAtlas, then releases the special and weapon thumbnails plus
		/// only those personal and kunoichi thumbnails that currently hold a character. All
		/// releases run together before m_IsLoaded is cleared.
		/// </summary>
		public IEnumerator ReleaseAtlas()
		{
			while (m_IsLoading)
			{
				yield return null;
			}
			ArrayList list = new ArrayList();
			if (m_SpecialEffectSamuraiThumb != null)
			{
				cCoroutine.Pool(m_SpecialEffectSamuraiThumb.releaseAtlas(), list, false);
			}
			if (m_PersonalSamuraiThumb != null)
			{
				for (int i = 0; i < m_PersonalSamuraiThumb.Length; i++)
				{
					if (m_PersonalSamuraiThumb[i] != null && m_PersonalSamuraiThumb[i].Samurai != null)
					{
						cCoroutine.Pool(m_PersonalSamuraiThumb[i].releaseAtlas(), list, false);
					}
				}
			}
			if (m_PersonalKunoichiThumb != null && m_PersonalKunoichiThumb != null && m_PersonalKunoichiThumb.Kunoichi != null)
			{
				cCoroutine.Pool(m_PersonalKunoichiThumb.releaseAtlas(), list, false);
			}
			if (m_WeaponThumb != null)
			{
				cCoroutine.Pool(m_WeaponThumb.releaseAtlas(), list, false);
			}
			while (cCoroutine.Run(list, 50))
			{
				yield return null;
			}
			m_IsLoaded = false;
		}

		/// <summary>
		/// At most one input is recorded per frame. The special-effect button is checked first,
		/// then the weapon-effect button, then the personal list button.
		/// </summary>
		public void Update()
		{
			m_Input = eInput.None;
			if (m_SpecialEffectBtn != null && m_SpecialEffectBtn.SafeCheckTap())
			{
				m_Input = eInput.OpenSpecialEffect;
			}
			else if (m_WeaponEffectBtn != null && m_WeaponEffectBtn.SafeCheckTap())
			{
				m_Input = eInput.OpenWeaponEffect;
			}
			else if (m_PersonalSamuraiBtn != null && m_PersonalSamuraiBtn.SafeCheckTap())
			{
				m_Input = eInput.OpenPersonalSamuraiList;
			}
		}

		/// <summary>
		/// Each widget is optional and skipped when unassigned. Prev values use the old weapon, or
		/// -1 without one, so ShowDiff can compare.
		/// </summary>
		private void Apply(bool isSpecialEnable)
		{
			cWeapon weapon = m_Weapon;
			cWeapon weaponOld = m_WeaponOld;
			if (weapon == null)
			{
				return;
			}
			if (m_Rarity != null)
			{
				m_Rarity.SetRarity(weapon.Rare, weapon.getRareMax(), 0);
			}
			if (m_WeaponName != null)
			{
				m_WeaponName.text = weapon.Data.Name;
			}
			if (m_Level != null)
			{
				m_Level.Current = weapon.Level;
				m_Level.Max = weapon.LevelMax;
				m_Level.Prev = ((weaponOld == null) ? (-1) : weaponOld.Level);
			}
			applyExpGauge(weapon);
			if (m_Atk != null)
			{
				m_Atk.isKunoichi = m_isKunoichi;
				// Kunoichi weapons show the per-mille current values instead of the plain ones.
				if (m_isKunoichi)
				{
					m_Atk.Current_Permil = weapon.Atk_Permil;
				}
				else
				{
					m_Atk.Current = weapon.Atk;
				}
				m_Atk.Prev = ((weaponOld == null) ? (-1) : weaponOld.Atk);
			}
			if (m_MAtk != null)
			{
				m_MAtk.isKunoichi = m_isKunoichi;
				if (m_isKunoichi)
				{
					m_MAtk.Current_Permil = weapon.MAtk_Permil;
				}
				else
				{
					m_MAtk.Current = weapon.MAtk;
				}
				m_MAtk.Prev = ((weaponOld == null) ? (-1) : weaponOld.MAtk);
			}
			if (m_SubParams != null)
			{
				m_SubParams.SetWeapon(weapon, weaponOld, isSpecialEnable, m_isKunoichi);
			}
			if (m_WeaponTypeIcon != null)
			{
				m_WeaponTypeIcon.spriteName = Utility.getWeaponTypeIconName(weapon.Type);
			}
			if (m_ElementIcon != null)
			{
				if (weapon.ElementTrue != eElement.None)
				{
					m_ElementIcon.spriteName = Utility.getElementIconName(weapon.ElementTrue);
				}
				else
				{
					m_ElementIcon.spriteName = string.Empty;
				}
			}
			// The special data's effect replaces the weapon's own effect when special display is
			// enabled and that effect is not None. The special data is only read when special
			// display is enabled.
			eWeaponEffect effect = weapon.Effect;
			if (isSpecialEnable && weapon.Data.SpecialData.Effect != eWeaponEffect.None)
			{
				effect = weapon.Data.SpecialData.Effect;
			}
			if (m_WeaponEffectIcon != null)
			{
				m_WeaponEffectIcon.spriteName = cPrefabControllerCommonSamuraiThumb.getWeaponEffect(effect);
			}
			if (m_WeaponEffectName != null)
			{
				m_WeaponEffectName.text = Utility.getWeaponEffectText(effect);
			}
			if (m_WeaponEffectRoot != null)
			{
				// The effect section and its button are shown and enabled only when some effect
				// remains.
				CSTransform.SetSafeActive(m_WeaponEffectRoot, effect != eWeaponEffect.None);
			}
			if (m_WeaponEffectBtn != null)
			{
				m_WeaponEffectBtn.Mode = ((effect != eWeaponEffect.None) ? eBtnInputMode.AlwaysEnable : eBtnInputMode.Disable);
			}
			if (m_SpecialEffectRoot != null)
			{
				CSTransform.SetSafeActive(m_SpecialEffectRoot, weapon.Data.IsSpecial);
			}
			if (m_SpecialEffectBtn != null)
			{
				m_SpecialEffectBtn.Mode = ((!weapon.Data.IsSpecial) ? eBtnInputMode.Disable : eBtnInputMode.AlwaysEnable);
			}
			applyEquipLimit();
			// Runs last, so the three button modes it sets replace those chosen above.
			EnableSpecialAndPersonalBtn(m_EnableBtn);
		}

		/// <summary>
		/// Turns on the change indicators, which compare against the Prev values set by Apply.
		/// </summary>
		public void ShowDiff()
		{
			if (m_Level != null)
			{
				m_Level.ShowStatusChange();
			}
			if (m_Atk != null)
			{
				m_Atk.ShowStatusChange();
			}
			if (m_MAtk != null)
			{
				m_MAtk.ShowStatusChange();
			}
			if (m_SubParams != null)
			{
				m_SubParams.ShowDiff();
			}
		}

		/// <summary>
		/// Turns the same change indicators back off.
		/// </summary>
		public void HideDiff()
		{
			if (m_Level != null)
			{
				m_Level.HideStatusChange();
			}
			if (m_Atk != null)
			{
				m_Atk.HideStatusChange();
			}
			if (m_MAtk != null)
			{
				m_MAtk.HideStatusChange();
			}
			if (m_SubParams != null)
			{
				m_SubParams.HideDiff();
			}
		}

		/// <summary>
		/// Updates only the gauge and the current level; Max and Prev keep their earlier values.
		/// </summary>
		public void OverwriteExpGauge(cWeapon weapon)
		{
			applyExpGauge(weapon);
			if (m_Level != null)
			{
				m_Level.Current = weapon.Level;
			}
		}

		/// <summary>
		/// Asks the smith data for the exp gained within the weapon's current level and the amount
		/// that level needs, then hands both to the gauge. It returns early without a weapon or
		/// gauge.
		/// </summary>
		public void applyExpGauge(cWeapon weapon)
		{
			if (weapon == null)
			{
				return;
			}
			if (m_ExpGauge == null)
			{
				return;
			}
			int exp = default(int);
			int max = default(int);
			cGameManager.GetInstance().ParamManager.Smith.getNowlevelExp(weapon, out exp, out max);
			m_ExpGauge.SetParam(exp, max);
		}

		/// <summary>
		/// Personal weapons show the name of the first non-None personal samurai, and the root is
		/// left as it was if none is found. Other weapons show a male or female label by the
		/// weapon's sex, or hide the root for any other value. Runs only from Apply, after the
		/// null-weapon check.
		/// </summary>
		private void applyEquipLimit()
		{
			GameObject root = m_EquipLimitRoot;
			UILabel target = m_EquipLimitTarget;
			cWeapon weapon = m_Weapon;
			if (!(root == null) && !(target == null))
			{
				if (weapon.Data.IsPersonal)
				{
					cSamuraiData data = null;
					for (int i = 0; i < weapon.Data.PersonalSamurai.Length; i++)
					{
						if (weapon.Data.PersonalSamurai[i] != eSamurai.None)
						{
							data = cGameManager.GetInstance().ParamManager.getSamuraiData(weapon.Data.PersonalSamurai[i]);
							break;
						}
					}
					if (data != null)
					{
						CSTransform.SetSafeActive(root, true);
						target.text = data.Name;
					}
				}
				else
				{
					switch (weapon.Sex)
					{
					case eSex.Male:
						CSTransform.SetSafeActive(root, true);
						target.text = string.Format(Text.Get("CommonWeaponDetails_MaleSamurai"));
						break;
					case eSex.Female:
						CSTransform.SetSafeActive(root, true);
						target.text = string.Format(Text.Get("CommonWeaponDetails_FemaleSamurai"));
						break;
					default:
						CSTransform.SetSafeActive(root, false);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Linear scan comparing SortNo; null slots are skipped, so a partly filled array works.
		/// </summary>
		public bool checkSameCatalogNum(cSamurai[] list, cSamurai target)
		{
			for (int i = 0; i < list.Length; i++)
			{
				if (list[i] != null && list[i].Data.SortNo == target.Data.SortNo)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Sets all three buttons to AlwaysEnable, or to ForceDisable when enable is false.
		/// </summary>
		public void EnableSpecialAndPersonalBtn(bool enable)
		{
			if (m_SpecialEffectBtn != null)
			{
				m_SpecialEffectBtn.Mode = ((!enable) ? eBtnInputMode.ForceDisable : eBtnInputMode.AlwaysEnable);
			}
			if (m_PersonalSamuraiBtn != null)
			{
				m_PersonalSamuraiBtn.Mode = ((!enable) ? eBtnInputMode.ForceDisable : eBtnInputMode.AlwaysEnable);
			}
			if (m_WeaponEffectBtn != null)
			{
				m_WeaponEffectBtn.Mode = ((!enable) ? eBtnInputMode.ForceDisable : eBtnInputMode.AlwaysEnable);
			}
		}

		/// <summary>
		/// Which detail button was tapped in the current frame; None when no button was tapped.
		/// </summary>
		private enum eInput
		{
			None = 0,
			OpenWeaponEffect = 1,
			OpenSpecialEffect = 2,
			OpenPersonalSamuraiList = 3
		}
	}
}
