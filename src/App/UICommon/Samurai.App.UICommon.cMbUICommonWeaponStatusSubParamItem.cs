/*
 * Draws one stat row: a name, a signed value whose background sprite marks a bonus or a penalty,
 * and an optional difference from an older value. Each widget reference is null-checked before
 * use, so a row may leave widgets unassigned. ShowDiffValue is the one exception, as it needs
 * m_DiffLabel whenever m_DiffObj is set. SetBlank resets the row, and SetSpecial may blank it
 * after a value is written.
 */
namespace Samurai.App.UICommon
{
	using Samurai.App.Common;
	using UnityEngine;

	[AddComponentMenu("Samurai/UI/CommonWeaponStatusSubParamItem")]
	public class cMbUICommonWeaponStatusSubParamItem : aMb
	{
		[SerializeField]
		private UISprite m_Bg;
		[SerializeField]
		private UILabel m_Value;
		[SerializeField]
		private UILabel m_DiffLabel;
		[SerializeField]
		private GameObject m_DiffObj;
		[SerializeField]
		private UILabel m_ParamName;
		[SerializeField]
		private GameObject m_Grayout;
		[SerializeField]
		private GameObject m_SpecialEffect;

		public void HideDiffValue()
		{
			if (this.m_DiffObj != null)
			{
				CSTransform.SetSafeActive(this.m_DiffObj, false);
			}
		}

		/// <summary>
		/// A blank row keeps the blue sprite but tints it black, clears all three texts, and hides
		/// the diff, special and grayout objects.
		/// </summary>
		public void SetBlank()
		{
			if (this.m_Bg != null)
			{
				this.m_Bg.spriteName = "wi_weapon_para_blue";
				this.m_Bg.color = Color.black;
			}
			if (this.m_Value != null)
			{
				this.m_Value.text = null;
			}
			if (this.m_DiffObj != null)
			{
				CSTransform.SetSafeActive(this.m_DiffObj, false);
			}
			if (this.m_DiffLabel != null)
			{
				this.m_DiffLabel.text = null;
			}
			if (this.m_ParamName != null)
			{
				this.m_ParamName.text = null;
			}
			if (this.m_SpecialEffect != null)
			{
				CSTransform.SetSafeActive(this.m_SpecialEffect, false);
			}
			if (this.m_Grayout != null)
			{
				CSTransform.SetSafeActive(this.m_Grayout, false);
			}
		}

		/// <summary>
		/// Positive values get the plus prefix and the increase background, while zero and negative
		/// values get the decrease background. The difference is value minus valueOld, hidden when
		/// valueOld is negative or the two match. For example, value 12 with valueOld 9 shows +3
		/// styled as a rise, and valueOld -1 shows nothing.
		/// </summary>
		public void SetParam(string name, int value, int valueOld = -1)
		{
			if (this.m_ParamName != null)
			{
				this.m_ParamName.text = name;
			}
			if (this.m_Value != null)
			{
				if (value > 0)
				{
					this.m_Value.text = Text.Get("HomeWeaponDetailPlus") + value;
					this.setBgIncrease();
				}
				else
				{
					this.m_Value.text = value.ToString();
					this.setBgDecrease();
				}
			}
			if (this.m_DiffLabel != null)
			{
				int diff = value - valueOld;
				if ((valueOld < 0) || (diff == 0))
				{
					this.m_DiffLabel.text = null;
				}
				else if (diff > 0)
				{
					this.m_DiffLabel.text = Text.Get("HomeWeaponDetailPlus") + diff;
					Samurai.App.Common.Utility.setupLabel_ParamUp(this.m_DiffLabel);
				}
				else if (diff < 0)
				{
					this.m_DiffLabel.text = diff.ToString();
					Samurai.App.Common.Utility.setupLabel_ParamDown(this.m_DiffLabel);
				}
			}
		}

		/// <summary>
		/// Same rules as SetParam for float values. The main value goes through localized percent
		/// format strings, while the difference is appended as a raw float.
		/// </summary>
		public void SetParam_Kunoichi(string name, float value, float valueOld = -1f)
		{
			if (this.m_ParamName != null)
			{
				this.m_ParamName.text = name;
			}
			if (this.m_Value != null)
			{
				if (value > 0f)
				{
					this.m_Value.text = string.Format(Text.Get("CommonKunoichiDetailPlusPercent"), value);
					this.setBgIncrease();
				}
				else
				{
					this.m_Value.text = string.Format(Text.Get("CommonKunoichiDetailMinusPercent"), value);
					this.setBgDecrease();
				}
			}
			if (this.m_DiffLabel != null)
			{
				float diff = value - valueOld;
				if ((valueOld < 0f) || (diff == 0f))
				{
					this.m_DiffLabel.text = null;
				}
				else if (diff > 0f)
				{
					this.m_DiffLabel.text = Text.Get("HomeWeaponDetailPlus") + diff;
					Samurai.App.Common.Utility.setupLabel_ParamUp(this.m_DiffLabel);
				}
				else if (diff < 0f)
				{
					this.m_DiffLabel.text = diff.ToString();
					Samurai.App.Common.Utility.setupLabel_ParamDown(this.m_DiffLabel);
				}
			}
		}

		/// <summary>
		/// The effect shows only when both flags are true. A special row that is not enabled is
		/// blanked entirely, wiping any text SetParam wrote just before.
		/// </summary>
		public void SetSpecial(bool isSpecial, bool enable)
		{
			if (this.m_SpecialEffect != null)
			{
				CSTransform.SetSafeActive(this.m_SpecialEffect, enable && isSpecial);
			}
			if (isSpecial && !enable)
			{
				this.SetBlank();
			}
		}

		/// <summary>
		/// Restarts the change animation on the diff label each time the marker is shown.
		/// </summary>
		public void ShowDiffValue()
		{
			if (this.m_DiffObj != null)
			{
				CSTransform.SetSafeActive(this.m_DiffObj, true);
				Samurai.App.Common.Utility.setupParamChangeObjAnimation(this.m_DiffLabel.gameObject);
			}
		}

		private void setBgDecrease()
		{
			if (this.m_Bg != null)
			{
				this.m_Bg.spriteName = "wi_weapon_para_purple";
				this.m_Bg.color = Color.white;
			}
		}

		private void setBgIncrease()
		{
			if (this.m_Bg != null)
			{
				this.m_Bg.spriteName = "wi_weapon_para_blue";
				this.m_Bg.color = Color.white;
			}
		}
	}
}
