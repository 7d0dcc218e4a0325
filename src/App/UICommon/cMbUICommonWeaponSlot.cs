/*
 * Shows one equipment slot for a weapon in one of two looks: a blank look with only the default
 * type icon, or a status look with level, rarity, type icon and break mark. SetWeapon stores the
 * weapon and redraws the whole slot. The CanChangeEquip setter and Awake redraw only the guide
 * text, the add marker and the button mode. Callers poll InputSelect and InputDetail, which
 * combine the button state with the change flag and the stored weapon.
 */
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.UICommon
{
	/// <summary>
	/// 構え装備用スロット
	/// </summary>
	[AddComponentMenu("Samurai/UI/WeaponSlot")]
	public class cMbUICommonWeaponSlot : aMb
	{
#region スロットの見た目
		/// <summary>
		/// Whether can change equip
		/// </summary>
		[SerializeField]private bool m_CanChangeEquip = true;

		[SerializeField]private GameObject m_BlankContainer;
		[SerializeField]private GameObject m_StatusContainer;
		[SerializeField]private GameObject m_AddContainer;
		[SerializeField]private UISprite m_Thumb;
		[SerializeField]private UILabel m_Guide;
		[SerializeField]private UILabel m_Level;
		[SerializeField]private UISprite m_WeaponType;
		[SerializeField]private cMbUICommonRarity m_Rarity;
		[SerializeField]private cMbUIControlButton m_Button;
		[SerializeField]private GameObject m_Break;

		private cWeapon m_Weapon;
		/// <summary>
		/// Weapon type whose icon is shown while no weapon is set.
		/// </summary>
		private Common.eWeaponType m_DefaultWeaponType;

		public bool CanChangeEquip
		{
			set
			{
				m_CanChangeEquip = value;
				ApplyChangeGuideAndButtonMode();
			}
		}
		public void SetWeapon(cWeapon weapon, Common.eWeaponType defaultWeaponType)
		{
			m_Weapon = weapon;
			m_DefaultWeaponType = defaultWeaponType;
			
			ApplyWeaponStatus();
		}
		public UIAtlas Atlas
		{
			get{return m_Thumb.atlas;}
			set{m_Thumb.atlas = value;}
		}
#endregion

#region 入力チェック
		/// <summary>
		/// True on a release while changes are allowed, whether or not a weapon is set.
		/// </summary>
		public bool InputSelect
		{
			get
			{
				return m_CanChangeEquip == true && m_Button.State == eBtnState.Release;
			}
		}
		/// <summary>
		/// Requires a weapon. When changes are allowed, a tap selects and only a hold opens
		/// details; otherwise a tap also counts as a detail request.
		/// </summary>
		public bool InputDetail
		{
			get
			{
				if (m_Weapon == null) return false;

				if (m_CanChangeEquip == false && m_Button.State == eBtnState.Release)
				{
					return true;
				}
				if (m_Button.State == eBtnState.Hold)
				{
					return true;
				}
				return false;
			}
		}
#endregion

		/// <summary>
		/// Awake this instance.
		/// </summary>
		public override void Awake()
		{
			// Sets the guide, add marker and button mode from the serialized flag; the slot
			// contents are not redrawn until SetWeapon is called.
			ApplyChangeGuideAndButtonMode();
		}

		/// <summary>
		/// ブランク状態にする
		/// </summary>
		private void SetBlank()
		{
			// Each view reference is null-checked, so unassigned parts are skipped.
			if (m_BlankContainer != null)
			{
				CSTransform.SetSafeActive(m_BlankContainer, true);
			}
			if (m_StatusContainer != null)
			{
				CSTransform.SetSafeActive(m_StatusContainer, false);
			}
			if (m_WeaponType != null)
			{
				// With no weapon, the icon falls back to the type passed to SetWeapon, so an empty
				// slot still shows a type icon.
				m_WeaponType.spriteName = Common.Utility.getWeaponTypeIconName(m_DefaultWeaponType);
			}
			if (m_Level != null)
			{
				m_Level.text = Text.Get("CommonEquipSlot_LvBlank");
			}

			ApplyChangeGuideAndButtonMode();

			//破損マーク
			if(m_Break != null)
			{
				CSTransform.SetSafeActive(m_Break, false);
			}			
		}

		/// <summary>
		/// 装備情報を反映
		/// </summary>
		private void ApplyWeaponStatus()
		{
			// A null weapon is the empty-slot case and takes the blank path instead.
			if (m_Weapon == null)
			{
				SetBlank();
				return;
			}

			ApplyChangeGuideAndButtonMode();
			if (m_BlankContainer != null)
			{
				CSTransform.SetSafeActive(m_BlankContainer, false);
			}
			if (m_StatusContainer != null)
			{
				CSTransform.SetSafeActive(m_StatusContainer, true);
			}
			if (m_Level != null)
			{
				m_Level.text = m_Weapon.Level.ToString();
			}
			if (m_Rarity != null)
			{
				m_Rarity.SetRarity(m_Weapon.Rare, m_Weapon.getRareMax());
			}
			if (m_WeaponType != null)
			{
				m_WeaponType.spriteName = Common.Utility.getWeaponTypeIconName(m_Weapon.Type);
			}
			//破損マーク
			if(m_Break != null)
			{
				CSTransform.SetSafeActive(m_Break, m_Weapon.Break);
			}
		}

		/// <summary>
		/// With a weapon, the button stays enabled in both modes so details can still be requested.
		/// An empty slot that cannot change has its button disabled and its guide cleared.
		/// </summary>
		private void ApplyChangeGuideAndButtonMode ()
		{
			if (m_AddContainer != null)
			{
				CSTransform.SetSafeActive(m_AddContainer, m_CanChangeEquip);
			}
			if (m_Weapon != null)
			{
				if (m_Guide != null)
				{
					m_Guide.text = Text.Get(m_CanChangeEquip ? "CommonEquipSlot_GuideChange" : "CommonEquipSlot_GuideDetail");
				}
				if (m_Button != null)
				{
					m_Button.Mode = eBtnInputMode.Enable;
				}
			} else
			{
				if (m_Guide != null)
				{
					m_Guide.text = m_CanChangeEquip ? Text.Get("CommonEquipSlot_GuideChange") : string.Empty;
				}
				if (m_Button != null && m_CanChangeEquip == false)
				{
					m_Button.Mode = eBtnInputMode.Disable;
				} else if (m_Button != null)
				{
					m_Button.Mode = eBtnInputMode.Enable;
				}
			}
		}
	}
}
