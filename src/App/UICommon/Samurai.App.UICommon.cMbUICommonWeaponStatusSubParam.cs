/*
 * Fills a fixed column of stat rows with a weapon's nonzero bonuses, optionally against an older
 * weapon so each row can show a difference. Rows are built lazily from one base row cloned up to
 * m_GenerateCount times. SetWeapon then fills them in order through the shared cursor
 * m_CurrentIndex and blanks whatever rows remain. Stats equal to zero take no row, and stats past
 * the last row are dropped. Special-data bonuses come after the ordinary stats, and ShowDiff and
 * HideDiff toggle the diff marker on every row.
 */
namespace Samurai.App.UICommon
{
	using Samurai.App.Common;
	using System;
	using System.Collections.Generic;
	using UnityEngine;

	[AddComponentMenu("Samurai/UI/CommonWeaponStatusSubParam")]
	public class cMbUICommonWeaponStatusSubParam : aMb
	{
		[SerializeField]
		private eType m_Type;
		/// <summary>
		/// Total row count with the base row included; createItem writes index 0, so this must be
		/// at least 1.
		/// </summary>
		[SerializeField]
		private int m_GenerateCount = 8;
		[SerializeField]
		private cMbUICommonWeaponStatusSubParamItem m_BaseItem;
		[SerializeField]
		private UIGrid m_Grid;
		/// <summary>
		/// Null until createItem runs, and set back to null by DestroyGridChild so the next call
		/// rebuilds the rows.
		/// </summary>
		private cMbUICommonWeaponStatusSubParamItem[] m_Items;
		/// <summary>
		/// Captures the serialized type on the first SetWeapon call, so a switch to KunoichiWeapon
		/// for one weapon is undone for the next; m_Isfirst guards that single capture.
		/// </summary>
		private eType m_DefaultType;
		/// <summary>
		/// Next free row, reset to 0 at the start of each SetWeapon.
		/// </summary>
		private int m_CurrentIndex;
		private bool m_Isfirst = true;

		/// <summary>
		/// Blanks every row from the cursor to the end and leaves the cursor at the array length.
		/// </summary>
		private void addBlankRemain()
		{
			while (this.m_CurrentIndex < this.m_Items.Length)
			{
				cMbUICommonWeaponStatusSubParamItem[] items = this.m_Items;
				int index = this.m_CurrentIndex;
				this.m_CurrentIndex = index + 1;
				items[index].SetBlank();
			}
		}

		/// <summary>
		/// Writes one row at the cursor and advances it. A zero value is skipped without using a
		/// row, and once every row is used any further stats are dropped. For example, with 8 rows
		/// and 10 nonzero stats, the last 2 never show.
		/// </summary>
		private void addParamOne(string name, int value, int valueOld, bool isSpecial, bool isSpecialEnable)
		{
			if (this.m_CurrentIndex < this.m_Items.Length)
			{
				if (value != 0)
				{
					cMbUICommonWeaponStatusSubParamItem item = this.m_Items[this.m_CurrentIndex];
					item.SetParam(name, value, valueOld);
					item.SetSpecial(isSpecial, isSpecialEnable);
					this.m_CurrentIndex++;
				}
			}
		}

		/// <summary>
		/// Same rules as addParamOne for float stats, using the row's percentage formatter.
		/// </summary>
		private void addParamOne_Kunoichi(string name, float value, float valueOld, bool isSpecial, bool isSpecialEnable)
		{
			if (this.m_CurrentIndex < this.m_Items.Length)
			{
				if (value != 0f)
				{
					cMbUICommonWeaponStatusSubParamItem item = this.m_Items[this.m_CurrentIndex];
					item.SetParam_Kunoichi(name, value, valueOld);
					item.SetSpecial(isSpecial, isSpecialEnable);
					this.m_CurrentIndex++;
				}
			}
		}

		public override void Awake()
		{
			base.Awake();
			this.createItem();
		}

		/// <summary>
		/// Builds rows only once, and only when a base item is assigned; the base row itself fills
		/// slot 0 and each clone is parented under the grid. An active grid is repositioned now; an
		/// inactive one gets repositionNow set so it repositions later. Every row starts blank.
		/// </summary>
		private void createItem()
		{
			if (this.m_Items == null)
			{
				if (this.m_BaseItem != null)
				{
					this.m_Items = new cMbUICommonWeaponStatusSubParamItem[this.m_GenerateCount];
					this.m_Items[0] = this.m_BaseItem;
					for (int i = 1; i < this.m_Items.Length; i++)
					{
						cMbUICommonWeaponStatusSubParamItem item = UnityEngine.Object.Instantiate<cMbUICommonWeaponStatusSubParamItem>(this.m_BaseItem);
						CSTransform.SetParentAndResetTransform(item.gameObject, this.m_Grid.gameObject, true);
						this.m_Items[i] = item;
					}
					if (this.m_Grid != null)
					{
						if (this.m_Grid.gameObject.activeInHierarchy)
						{
							this.m_Grid.Reposition();
						}
						else
						{
							this.m_Grid.repositionNow = true;
						}
					}
					foreach (cMbUICommonWeaponStatusSubParamItem blankItem in this.m_Items)
					{
						blankItem.SetBlank();
					}
				}
			}
		}

		/// <summary>
		/// Editor context-menu helper that destroys every grid child except the base row and clears
		/// m_Items so createItem will rebuild the rows.
		/// </summary>
		[ContextMenu("DestroyGridChild")]
		private void DestroyGridChild()
		{
			List<Transform> childList = this.m_Grid.GetChildList();
			using (List<Transform>.Enumerator enumerator = childList.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					Transform current = enumerator.Current;
					if (current.gameObject != this.m_BaseItem.gameObject)
					{
						UnityEngine.Object.Destroy(current.gameObject);
					}
				}
			}
			this.m_Items = null;
		}

		[ContextMenu("GenerateTestObject")]
		private void GenerateTestObject()
		{
			this.createItem();
		}

		public void HideDiff()
		{
			if (this.m_Items != null)
			{
				foreach (cMbUICommonWeaponStatusSubParamItem item in this.m_Items)
				{
					item.HideDiffValue();
				}
			}
		}

		/// <summary>
		/// weapon must be non-null. A null weaponOld passes -1 as each old value, which SetParam
		/// reads as having no previous value, so no differences show.
		/// </summary>
		public void SetWeapon(cWeapon weapon, cWeapon weaponOld = null, bool isSpecialEnable = false, bool isKunoichi = false)
		{
			this.createItem();
			if (this.m_Isfirst)
			{
				this.m_DefaultType = this.m_Type;
				this.m_Isfirst = false;
			}
			if (isKunoichi)
			{
				this.m_Type = eType.KunoichiWeapon;
			}
			else
			{
				this.m_Type = this.m_DefaultType;
			}
			// isSpecial stays false for the ordinary stats, so those rows never get the special
			// effect.
			bool isSpecial = false;
			this.m_CurrentIndex = 0;
			// The WeaponSpecialData type adds no ordinary stats and falls through to the special
			// block alone.
			if (this.m_Type == eType.Weapon)
			{
				this.addParamOne(Text.Get("HomeCommonStatusHP"), weapon.HP, (weaponOld == null) ? -1 : weaponOld.HP, isSpecial, isSpecialEnable);
				this.addParamOne(Text.Get("HomeCommonStatusCP"), weapon.MP, (weaponOld == null) ? -1 : weaponOld.MP, isSpecial, isSpecialEnable);
				this.addParamOne(Text.Get("HomeCommonStatusPSAtk"), weapon.Sp_Atk_Disp, (weaponOld == null) ? -1 : weaponOld.Sp_Atk_Disp, isSpecial, isSpecialEnable);
				this.addParamOne(Text.Get("HomeCommonStatusDef"), weapon.Def, (weaponOld == null) ? -1 : weaponOld.Def, isSpecial, isSpecialEnable);
				this.addParamOne(Text.Get("HomeCommonStatusPSDef"), weapon.Sp_Def_Disp, (weaponOld == null) ? -1 : weaponOld.Sp_Def_Disp, isSpecial, isSpecialEnable);
				this.addParamOne(Text.Get("HomeCommonStatusMDef"), weapon.MDef, (weaponOld == null) ? -1 : weaponOld.MDef, isSpecial, isSpecialEnable);
				this.addParamOne(Text.Get("HomeCommonStatusAgi"), weapon.Agi, (weaponOld == null) ? -1 : weaponOld.Agi, isSpecial, isSpecialEnable);
				this.addParamOne(Text.Get("HomeCommonStatusLuk"), weapon.Luck, (weaponOld == null) ? -1 : weaponOld.Luck, isSpecial, isSpecialEnable);
				this.addParamOne(Text.Get("HomeCommonStatusFaith"), weapon.Faith, (weaponOld == null) ? -1 : weaponOld.Faith, isSpecial, isSpecialEnable);
				this.addParamOne(Text.Get("HomeCommonStatusHeal"), weapon.Care, (weaponOld == null) ? -1 : weaponOld.Care, isSpecial, isSpecialEnable);
			}
			else if (this.m_Type == eType.KunoichiWeapon)
			{
				this.addParamOne_Kunoichi(Text.Get("HomeCommonStatusHP"), weapon.HP_Permil, (weaponOld == null) ? -1f : weaponOld.HP_Permil, isSpecial, isSpecialEnable);
				this.addParamOne_Kunoichi(Text.Get("HomeCommonStatusCP"), weapon.MP_Permil, (weaponOld == null) ? -1f : weaponOld.MP_Permil, isSpecial, isSpecialEnable);
				this.addParamOne_Kunoichi(Text.Get("HomeCommonStatusPSAtk"), weapon.Sp_Atk_Permil, (weaponOld == null) ? -1f : weaponOld.Sp_Atk_Permil, isSpecial, isSpecialEnable);
				this.addParamOne_Kunoichi(Text.Get("HomeCommonStatusDef"), weapon.Def_Permil, (weaponOld == null) ? -1f : weaponOld.Def_Permil, isSpecial, isSpecialEnable);
				this.addParamOne_Kunoichi(Text.Get("HomeCommonStatusPSDef"), weapon.Sp_Def_Permil, (weaponOld == null) ? -1f : weaponOld.Sp_Def_Permil, isSpecial, isSpecialEnable);
				this.addParamOne_Kunoichi(Text.Get("HomeCommonStatusMDef"), weapon.MDef_Permil, (weaponOld == null) ? -1f : weaponOld.MDef_Permil, isSpecial, isSpecialEnable);
				this.addParamOne_Kunoichi(Text.Get("HomeCommonStatusAgi"), weapon.Agi_Permil, (weaponOld == null) ? -1f : weaponOld.Agi_Permil, isSpecial, isSpecialEnable);
				this.addParamOne_Kunoichi(Text.Get("HomeCommonStatusLuk"), weapon.Luck_Permil, (weaponOld == null) ? -1f : weaponOld.Luck_Permil, isSpecial, isSpecialEnable);
				this.addParamOne_Kunoichi(Text.Get("HomeCommonStatusFaith"), weapon.Faith_Permil, (weaponOld == null) ? -1f : weaponOld.Faith_Permil, isSpecial, isSpecialEnable);
				this.addParamOne_Kunoichi(Text.Get("HomeCommonStatusHeal"), weapon.Care_Permil, (weaponOld == null) ? -1f : weaponOld.Care_Permil, isSpecial, isSpecialEnable);
			}
			// Special-data rows are added after the ordinary ones whatever the type is.
			isSpecial = weapon.Data.IsSpecial;
			if (isSpecial)
			{
				cWeaponSpecialData specialData = weapon.Data.SpecialData;
				cWeaponSpecialData oldSpecialData = null;
				// Old special values are used only when the old weapon is special too; otherwise
				// each old value is -1.
				if ((weaponOld != null) && weaponOld.Data.IsSpecial)
				{
					oldSpecialData = weaponOld.Data.SpecialData;
				}
				// For Weapon and KunoichiWeapon, enable is true, so SetSpecial shows the effect
				// when isSpecialEnable is true and blanks the row when it is false; the blank row
				// still uses a slot. For WeaponSpecialData, enable is false, so these rows show
				// plainly with no effect.
				bool enable = this.m_Type != eType.WeaponSpecialData;
				this.addParamOne(Text.Get("HomeCommonStatusAtk"), specialData.Atk, (oldSpecialData == null) ? -1 : oldSpecialData.Atk, enable, isSpecialEnable);
				this.addParamOne(Text.Get("HomeCommonStatusMAtk"), specialData.MAtk, (oldSpecialData == null) ? -1 : oldSpecialData.MAtk, enable, isSpecialEnable);
				this.addParamOne(Text.Get("HomeCommonStatusHP"), specialData.HP, (oldSpecialData == null) ? -1 : oldSpecialData.HP, enable, isSpecialEnable);
				this.addParamOne(Text.Get("HomeCommonStatusCP"), specialData.MP, (oldSpecialData == null) ? -1 : oldSpecialData.MP, enable, isSpecialEnable);
				this.addParamOne(Text.Get("HomeCommonStatusPSAtk"), specialData.Sp_Atk_Disp, (oldSpecialData == null) ? -1 : oldSpecialData.Sp_Atk_Disp, enable, isSpecialEnable);
				this.addParamOne(Text.Get("HomeCommonStatusDef"), specialData.Def, (oldSpecialData == null) ? -1 : oldSpecialData.Def, enable, isSpecialEnable);
				this.addParamOne(Text.Get("HomeCommonStatusPSDef"), specialData.Sp_Def_Disp, (oldSpecialData == null) ? -1 : oldSpecialData.Sp_Def_Disp, enable, isSpecialEnable);
				this.addParamOne(Text.Get("HomeCommonStatusMDef"), specialData.MDef, (oldSpecialData == null) ? -1 : oldSpecialData.MDef, enable, isSpecialEnable);
				this.addParamOne(Text.Get("HomeCommonStatusAgi"), specialData.Agi, (oldSpecialData == null) ? -1 : oldSpecialData.Agi, enable, isSpecialEnable);
				this.addParamOne(Text.Get("HomeCommonStatusLuk"), specialData.Luck, (oldSpecialData == null) ? -1 : oldSpecialData.Luck, enable, isSpecialEnable);
				this.addParamOne(Text.Get("HomeCommonStatusFaith"), specialData.Faith, (oldSpecialData == null) ? -1 : oldSpecialData.Faith, enable, isSpecialEnable);
				this.addParamOne(Text.Get("HomeCommonStatusHeal"), specialData.Care, (oldSpecialData == null) ? -1 : oldSpecialData.Care, enable, isSpecialEnable);
			}
			// Blanking the leftover rows clears values left from a previous weapon that had more
			// stats.
			this.addBlankRemain();
		}

		/// <summary>
		/// Activates the diff marker on every row, blank rows included, since it does not check
		/// what a row holds.
		/// </summary>
		public void ShowDiff()
		{
			if (this.m_Items != null)
			{
				foreach (cMbUICommonWeaponStatusSubParamItem item in this.m_Items)
				{
					item.ShowDiffValue();
				}
			}
		}

		/// <summary>
		/// Weapon shows ordinary stats and special rows; KunoichiWeapon shows float stats and
		/// special rows; WeaponSpecialData shows only special rows, without the effect.
		/// </summary>
		public enum eType
		{
			Weapon,
			KunoichiWeapon,
			WeaponSpecialData
		}
	}
}
