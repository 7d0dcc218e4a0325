/*
 * Shows the stat changes caused by runes. Apply builds a base samurai from newSamurai with every
 * rune slot emptied. Each label then shows newSamurai's stat minus that base, coloured by
 * comparing the new value with the old one.
 */
using System. Linq;
using UnityEngine;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	/// <summary>
	/// ルーン画面のセットボーナス欄用
	/// </summary>
	public class cMbHomeRuneSetStatus : aMb
	{
        #region inspector
		[SerializeField]
		private UILabel m_Hp = null;
		[SerializeField]
		private UILabel m_Cp = null;
		[SerializeField]
		private UILabel m_Atk = null;
		[SerializeField]
		private UILabel m_AtkCrt = null;
		[SerializeField]
		private UILabel m_Def = null;
		[SerializeField]
		private UILabel m_DefCrt = null;

		[SerializeField]
		private UILabel m_MAtk = null;
		[SerializeField]
		private UILabel m_MDef = null;
		[SerializeField]
		private UILabel m_CrtDmg = null;

		[SerializeField]
		private UILabel m_Agi = null;
		[SerializeField]
		private UILabel m_Luck = null;

		[SerializeField]
		private UILabel m_Care = null;
		#endregion

		#region publicメソッド
		public void Apply(cSamurai oldSamurai, cSamurai newSamurai)
		{
			// Built from newSamurai, then every slot up to RuneSlotMax is set to null, so the base
			// carries no runes.
			cSamurai baseLv1Samurai = new cSamurai(newSamurai,false,false);
			for(int i=0;i<cSamurai.RuneSlotMax;i++){ baseLv1Samurai.setRune(null, (eRuneSlot)i); }

			SetLabel(m_Hp, baseLv1Samurai.HPMax, oldSamurai.HPMax, newSamurai.HPMax);
			SetLabel(m_Cp, baseLv1Samurai.MPMax, oldSamurai.MPMax, newSamurai.MPMax);
			SetLabel(m_Atk, baseLv1Samurai.Atk, oldSamurai.Atk, newSamurai.Atk);
			SetLabel(m_AtkCrt, baseLv1Samurai.Sp_Atk_Disp, oldSamurai.Sp_Atk_Disp, newSamurai.Sp_Atk_Disp);
			SetLabel(m_Def, baseLv1Samurai.Def, oldSamurai.Def, newSamurai.Def);
			SetLabel(m_DefCrt, baseLv1Samurai.Sp_Def_Disp, oldSamurai.Sp_Def_Disp, newSamurai.Sp_Def_Disp);
			
			SetLabel(m_MAtk, baseLv1Samurai.MAtk, oldSamurai.MAtk, newSamurai.MAtk);
			SetLabel(m_MDef, baseLv1Samurai.MDef, oldSamurai.MDef, newSamurai.MDef);
			// Crit damage is given zeros, so its label always reads 0 in white.
			SetLabel(m_CrtDmg, 0,0,0);
			
			SetLabel(m_Agi, baseLv1Samurai.Agi, oldSamurai.Agi, newSamurai.Agi);
			SetLabel(m_Luck, baseLv1Samurai.Luck, oldSamurai.Luck, newSamurai.Luck);
			
			SetLabel(m_Care, baseLv1Samurai.Care, oldSamurai.Care, newSamurai.Care);
		}
		/// <summary>
		/// Text shows newValue minus baseValue; colour is cyan if newValue exceeds oldValue, red if
		/// it is lower, and white if equal. Example: base 100, old 110, new 120 shows a cyan "20",
		/// while new 95 shows a red "-5".
		/// </summary>
		private void SetLabel(UILabel label, int baseValue,int oldValue, int newValue)
		{
			if (newValue > oldValue)
			{
				label.color = Color.cyan;
			}
			else if (newValue < oldValue)
			{
				label.color = Color.red;
			}
			else
			{
				label.color = Color.white;
			}
			label.text = (newValue - baseValue).ToString();
		}
		#endregion
	}
}
