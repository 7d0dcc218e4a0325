/*
 * Fills a samurai status panel of optional label, icon and gauge widgets. SetSamurai stores the
 * samurai to show and an optional earlier state of it. ApplySamuraiParam then writes current
 * values and maxima from the first, and writes Prev values from the second, or -1 when there is
 * none. ShowStatusChange and HideStatusChange switch the change display on every assigned widget.
 * ChangeMaxColor compares the level and grade caps with the earlier state. The experience gauge is
 * computed from the game manager's experience table.
 */
using UnityEngine;
using Samurai.App.Common;

namespace Samurai.App.UICommon
{
	/// <summary>
	/// Each widget reference is checked for null before use, so a prefab can assign only the
	/// widgets it actually shows.
	/// </summary>
	[AddComponentMenu("Samurai/UI/CommonSamuraiStatus")]
	public class cMbUICommonSamuraiStatus : aMb
	{

// プロパティ
#region プロパティ

		//表示するデータ
		private cSamurai m_Samurai;	//今のデータを表示するとき
		/// <summary>
		/// Swaps in a new level widget and fills its current and max level when a samurai is
		/// already set. It does not set Prev or MaxPrev. The experience gauge is refreshed either
		/// way, and that call returns early while no samurai is set.
		/// </summary>
		public void setLevel(cMbUICommonStatusParam level)
		{
			m_Level = level;
			
			if (m_Level != null && m_Samurai != null)
			{
				m_Level.Current = m_Samurai.Level;
				m_Level.Max = m_Samurai.PrivateLevelMax;
			}
			
			// Exp
			ApplyExpGauge(m_Samurai);
			}
		/// <summary>
		/// A null value means there is nothing to compare: ApplySamuraiParam writes -1 to every
		/// Prev, and ChangeMaxColor clears the max colours.
		/// </summary>
		private cSamurai m_PrevSamurai;	//比較用
		/// <summary>
		/// The comma flag only reaches the widgets listed below; level, cost, grade, samurai luck
		/// and all additive widgets keep their own setting. Call this before ShowStatusChange or
		/// ChangeMaxColor, because those read the Prev values and the previous samurai it stores.
		/// </summary>
		public void SetSamurai(cSamurai sam, cSamurai pre_sam = null, bool is_comma = false)
		{
			m_Samurai = sam;
			m_PrevSamurai = pre_sam;

			if (m_Power != null){ m_Power.IsComma = is_comma; }
			if (m_HP != null){ m_HP.IsComma = is_comma; }
			if (m_CP != null){ m_CP.IsComma = is_comma; }
			if (m_Atk != null){ m_Atk.IsComma = is_comma; }
			if (m_AtkCrt != null){ m_AtkCrt.IsComma = is_comma; }
			if (m_MAtk != null){ m_MAtk.IsComma = is_comma; }
			if (m_Def != null){ m_Def.IsComma = is_comma; }
			if (m_DefCrt != null){ m_DefCrt.IsComma = is_comma; }
			if (m_MDef != null){ m_MDef.IsComma = is_comma; }
			if (m_Agi != null){ m_Agi.IsComma = is_comma; }
			if (m_Luck != null){ m_Luck.IsComma = is_comma; }
			if (m_Care != null){ m_Care.IsComma = is_comma; }
			ApplySamuraiParam();
		}

		/// <summary>
		/// Updates only the experience gauge and the level's current value from the given samurai.
		/// It leaves m_Samurai, the level maximum and all Prev values as they were, so the next
		/// SetSamurai overwrites it.
		/// </summary>
		public void OverwriteExpGauge(cSamurai sam)
		{
			ApplyExpGauge(sam);

			// Level
			if (m_Level != null)
			{
				m_Level.Current = sam.Level;
            }
        }

		//0を入れるとHPを最大にするか現在のパラメータ値にするかで分岐
		// TRUEの場合：最大地
		// FALSEの場合：現在の値
		[SerializeField]
		private bool m_HPFull = true;
		/// <summary>
		/// Works like m_HPFull but for CP, using MPMax and MP. For example, with HPMax 500 and HP
		/// 320, a true flag shows 500 and a false flag shows 320.
		/// </summary>
		[SerializeField]
		private bool m_CPFull = true;

		[SerializeField]
		private UISprite m_WeaponTypeIcon;			//武器タイプ
		[SerializeField]
		private UISprite m_ElementIcon;					//属性
		[SerializeField]
		private UILabel m_SamuraiName;						//侍の名前

		[SerializeField]
		private cMbUICommonRarity m_Rarity;

		[SerializeField]
		private cMbUICommonStatusParam m_Level;			//レベル
		[SerializeField]
		private cMbUICommonStatusExpGauge m_LevelGauge;
		[SerializeField]
		private cMbUICommonStatusParam m_Power;			//戦力
		[SerializeField]
		private cMbUICommonStatusParam m_HP;					//HP
		[SerializeField]
		private cMbUICommonStatusParam m_CP;					//CP
		[SerializeField]
		private cMbUICommonStatusParam m_Atk;					//攻撃力
		[SerializeField]
		private cMbUICommonStatusParam m_AtkCrt;			//物理会心
		[SerializeField]
		private cMbUICommonStatusParam m_MAtk;				//法撃力
		[SerializeField]
		private cMbUICommonStatusParam m_Def;				//守備力
		[SerializeField]
		private cMbUICommonStatusParam m_DefCrt;			//物理回避
		[SerializeField]
		private cMbUICommonStatusParam m_MDef;				//法防力
		[SerializeField]
		private cMbUICommonStatusParam m_Agi;				//素早さ
		[SerializeField]
		private cMbUICommonStatusParam m_Luck;				//運勢
		[SerializeField]
		private cMbUICommonStatusParam m_Care;				//世話度
		[SerializeField]
		private cMbUICommonStatusParam m_SamuraiLuck;	//侍の運勢
		[SerializeField]
		private cMbUICommonStatusParam m_Cost;				//コスト
		[SerializeField]
		private cMbUICommonStatusParam m_Grade;			//段位

		/// <summary>
		/// Bonus widgets shown beside the main stats. Each gets a bonus amount and a limit-over
		/// flag, except AtkCrt and DefCrt, which always get 0.
		/// </summary>
		[System.Serializable]
		class Additive
		{
			[SerializeField]
			public cMbUICommonStatusAdditiveParam HP;					//HP
			[SerializeField]
			public cMbUICommonStatusAdditiveParam CP;					//CP
			[SerializeField]
			public cMbUICommonStatusAdditiveParam Atk;					//攻撃力
			[SerializeField]
			public cMbUICommonStatusAdditiveParam AtkCrt;			//物理会心
			[SerializeField]
			public cMbUICommonStatusAdditiveParam MAtk;				//法撃力
			[SerializeField]
			public cMbUICommonStatusAdditiveParam Def;				//守備力
			[SerializeField]
			public cMbUICommonStatusAdditiveParam DefCrt;			//物理回避
			[SerializeField]
			public cMbUICommonStatusAdditiveParam MDef;				//法防力
			[SerializeField]
			public cMbUICommonStatusAdditiveParam Agi;				//素早さ
			[SerializeField]
			public cMbUICommonStatusAdditiveParam Luck;				//運勢
			[SerializeField]
			public cMbUICommonStatusAdditiveParam Care;				//世話度
		}
		[SerializeField]
		Additive m_Additive;

#endregion
	
		/// <summary>
		/// Reveals the change display on every assigned main and additive widget. The values
		/// compared come from the Prev fields that the last ApplySamuraiParam call wrote.
		/// </summary>
		public void ShowStatusChange()
		{
			if (m_Level != null){ m_Level.ShowStatusChange(); }
			if (m_Power != null){ m_Power.ShowStatusChange(); }
			if (m_Cost != null){ m_Cost.ShowStatusChange(); }
			if (m_HP != null){ m_HP.ShowStatusChange(); }
			if (m_SamuraiLuck != null){ m_SamuraiLuck.ShowStatusChange(); }
			if (m_Atk != null){ m_Atk.ShowStatusChange(); }
			if (m_AtkCrt != null){ m_AtkCrt.ShowStatusChange(); }
			if (m_MAtk != null){ m_MAtk.ShowStatusChange(); }
			if (m_Def != null){ m_Def.ShowStatusChange(); }
			if (m_DefCrt != null){ m_DefCrt.ShowStatusChange(); }
			if (m_MDef != null){ m_MDef.ShowStatusChange(); }
			if (m_Agi != null){ m_Agi.ShowStatusChange(); }
			if (m_Luck != null){ m_Luck.ShowStatusChange(); }
			if (m_Care != null){ m_Care.ShowStatusChange(); }
			if (m_Grade != null){ m_Grade.ShowStatusChange(); }
			if (m_CP != null) { m_CP.ShowStatusChange(); }


			if (m_Additive.HP != null) { m_Additive.HP.ShowStatusChange(); }
			if (m_Additive.CP != null) { m_Additive.CP.ShowStatusChange(); }
			if (m_Additive.Atk != null) { m_Additive.Atk.ShowStatusChange(); }
			if (m_Additive.AtkCrt != null) { m_Additive.AtkCrt.ShowStatusChange(); }
			if (m_Additive.MAtk != null) { m_Additive.MAtk.ShowStatusChange(); }
			if (m_Additive.Def != null) { m_Additive.Def.ShowStatusChange(); }
			if (m_Additive.DefCrt != null) { m_Additive.DefCrt.ShowStatusChange(); }
			if (m_Additive.MDef != null) { m_Additive.MDef.ShowStatusChange(); }
			if (m_Additive.Agi != null) { m_Additive.Agi.ShowStatusChange(); }
			if (m_Additive.Luck != null) { m_Additive.Luck.ShowStatusChange(); }
			if (m_Additive.Care != null) { m_Additive.Care.ShowStatusChange(); }
		}

		/// <summary>
		/// Counterpart of ShowStatusChange; it covers the same widgets in the same order.
		/// </summary>
		public void HideStatusChange()
		{
			if (m_Level != null){ m_Level.HideStatusChange(); }
			if (m_Power != null){ m_Power.HideStatusChange(); }
			if (m_Cost != null){ m_Cost.HideStatusChange(); }
			if (m_HP != null){ m_HP.HideStatusChange(); }
			if (m_SamuraiLuck != null){ m_SamuraiLuck.HideStatusChange(); }
			if (m_Atk != null){ m_Atk.HideStatusChange(); }
			if (m_AtkCrt != null){ m_AtkCrt.HideStatusChange(); }
			if (m_MAtk != null){ m_MAtk.HideStatusChange(); }
			if (m_Def != null){ m_Def.HideStatusChange(); }
			if (m_DefCrt != null){ m_DefCrt.HideStatusChange(); }
			if (m_MDef != null){ m_MDef.HideStatusChange(); }
			if (m_Agi != null){ m_Agi.HideStatusChange(); }
			if (m_Luck != null){ m_Luck.HideStatusChange(); }
			if (m_Care != null){ m_Care.HideStatusChange(); }
			if (m_Grade != null){ m_Grade.HideStatusChange(); }
			if (m_CP != null) { m_CP.HideStatusChange(); }


			if (m_Additive.HP != null) { m_Additive.HP.HideStatusChange(); }
			if (m_Additive.CP != null) { m_Additive.CP.HideStatusChange(); }
			if (m_Additive.Atk != null) { m_Additive.Atk.HideStatusChange(); }
			if (m_Additive.AtkCrt != null) { m_Additive.AtkCrt.HideStatusChange(); }
			if (m_Additive.MAtk != null) { m_Additive.MAtk.HideStatusChange(); }
			if (m_Additive.Def != null) { m_Additive.Def.HideStatusChange(); }
			if (m_Additive.DefCrt != null) { m_Additive.DefCrt.HideStatusChange(); }
			if (m_Additive.MDef != null) { m_Additive.MDef.HideStatusChange(); }
			if (m_Additive.Agi != null) { m_Additive.Agi.HideStatusChange(); }
			if (m_Additive.Luck != null) { m_Additive.Luck.HideStatusChange(); }
			if (m_Additive.Care != null) { m_Additive.Care.HideStatusChange(); }
		}

		/// <summary>
		/// Hands the previous samurai's level cap and grade cap to those two widgets so they can
		/// mark a changed maximum. With no previous samurai, it clears the colours instead.
		/// </summary>
		public void ChangeMaxColor()
		{
			if (m_PrevSamurai == null) { ClearMaxColor(); return; }
			if (m_Level != null) { m_Level.ChangeMaxColor(m_PrevSamurai.PrivateLevelMax); }
			if (m_Grade != null) { m_Grade.ChangeMaxColor(m_PrevSamurai.EquipCompCountMax); }
		}

		/// <summary>
		/// Only the level and grade widgets carry a max colour, so only they are reset.
		/// </summary>
		public void ClearMaxColor()
		{
			if (m_Level != null) { m_Level.ClearMaxColor(); }
			if (m_Grade != null) { m_Grade.ClearMaxColor(); }
		}

		//サムライのパラメータ表示
		private void ApplySamuraiParam()
		{
			// Two independent passes run here. Current values come from m_Samurai, then Prev
			// values from m_PrevSamurai or -1. With a null m_Samurai, the current widgets keep
			// their old values, but Prev is still rewritten.
			if (m_Samurai != null)
			{
				cSamurai s = m_Samurai;

				// Exp
				ApplyExpGauge(s);

				if (m_Rarity != null)
				{
					// Rarity takes the current rarity, its maximum and the parts level together.
					m_Rarity.SetRarity(s.Rare, s.getRareMax(), s.SamuraiPartsLevel);
				}

				if (m_WeaponTypeIcon != null)
				{	//武器種類
					m_WeaponTypeIcon.spriteName = Utility.getWeaponTypeIconName(s.WeaponType);
				}

				if (m_ElementIcon != null)
				{	//属性
					m_ElementIcon.spriteName = Utility.getElementIconName(s.Element);
				}

				if (m_SamuraiName != null)
				{	//侍の名前
					m_SamuraiName.text = s.Name;
				}

				if (m_Level != null)
				{	//レベル
					m_Level.Current = s.Level;
					m_Level.Max = s.PrivateLevelMax;
				}
				if (m_HP != null)
				{	//HP
					int i_hpMax = s.HPMax;
					// Shows the maximum when m_HPFull is set, and the live HP otherwise. Max is
					// always HPMax.
					m_HP.Current = (!m_HPFull ? s.HP : i_hpMax);
					m_HP.Max = i_hpMax;
				}
				if (m_CP != null)
				{	//CP
					int i_cpMax = s.MPMax;
					m_CP.Current = (!m_CPFull ? s.MP : i_cpMax);
					m_CP.Max = i_cpMax;
				}
				if(m_Grade != null)
				{	//段位＆段位の限界数
					m_Grade.Current = s.EquipCompCount;
					m_Grade.Max = s.EquipCompCountMax;
				}
				if (m_SamuraiLuck != null)
				{	//侍の運勢＆運勢最大値
					m_SamuraiLuck.Current = s.SamuraiLuck;
					// The luck maximum is a constant for every samurai, not a per-samurai value.
					m_SamuraiLuck.Max = cSamurai.SamuraiLuckMax;
				}
				// These widgets get only Current; their Max is never set here.
				if (m_Power != null){ m_Power.Current = s.TotalPower; }	//戦力
				if (m_Cost != null){ m_Cost.Current = s.DeckCost; }	//コスト
				if (m_Atk != null){ m_Atk.Current = s.Atk; }						//物理攻撃
				if (m_AtkCrt != null){ m_AtkCrt.Current = s.Sp_Atk_Disp; }		//必殺
				if (m_MAtk != null){ m_MAtk.Current = s.MAtk; }					//魔法攻撃
				if (m_Def != null){ m_Def.Current = s.Def; }						//物理防御
				if (m_DefCrt != null){ m_DefCrt.Current = s.Sp_Def_Disp; }		//回避
				if (m_MDef != null){ m_MDef.Current = s.MDef; }					//魔法防御
				if (m_Agi != null){ m_Agi.Current = s.Agi; }						//素早さ
				if (m_Luck != null){ m_Luck.Current = s.Luck; }					//運勢
				if (m_Care != null){ m_Care.Current = s.Care; }					//世話度

				// Each additive widget receives the bonus amount plus a flag telling whether that
				// bonus is over its limit.
				if (m_Additive.HP != null) { m_Additive.HP.SetCurrent(s.Additive.aHP, s.Additive.aHP_IsLimitOver); }
				if (m_Additive.CP != null) { m_Additive.CP.SetCurrent(s.Additive.aMP, s.Additive.aMP_IsLimitOver); }
				if (m_Additive.Atk != null) { m_Additive.Atk.SetCurrent(s.Additive.aAtk, s.Additive.aAtk_IsLimitOver); }
				if (m_Additive.MAtk != null) { m_Additive.MAtk.SetCurrent(s.Additive.aMAtk, s.Additive.aMAtk_IsLimitOver); }
				if (m_Additive.Def != null) { m_Additive.Def.SetCurrent(s.Additive.aDef, s.Additive.aDef_IsLimitOver); }
				if (m_Additive.MDef != null) { m_Additive.MDef.SetCurrent(s.Additive.aMDef, s.Additive.aMDef_IsLimitOver); }
				if (m_Additive.Agi != null) { m_Additive.Agi.SetCurrent(s.Additive.aAgi, s.Additive.aAgi_IsLimitOver); }
				if (m_Additive.Luck != null) { m_Additive.Luck.SetCurrent(s.Additive.aLuck, s.Additive.aLuck_IsLimitOver); }
				if (m_Additive.Care != null) { m_Additive.Care.SetCurrent(s.Additive.aCare, s.Additive.aCare_IsLimitOver); }

				// 会心と回避の現在値は0固定
				if (m_Additive.AtkCrt != null) { m_Additive.AtkCrt.SetCurrent(0, false); }
				if (m_Additive.DefCrt != null) { m_Additive.DefCrt.SetCurrent(0, false); }
			}
			// Prev values let each widget show the difference from the earlier state.
			if (m_PrevSamurai != null)
			{
				cSamurai s = m_PrevSamurai;

				if (m_Level != null)
				{	//レベル
					// Both the previous level and the previous cap are stored, so the widget can
					// compare both.
					m_Level.Prev = s.Level;
					m_Level.MaxPrev = s.PrivateLevelMax;
				}
				if (m_Power != null){ m_Power.Prev = s.TotalPower; }	//戦力
				if (m_Cost != null){ m_Cost.Prev = s.DeckCost; }	//コスト
				if (m_HP != null)
				{	//HP
					// Uses the same m_HPFull choice as Current, so the values compared are of the
					// same kind (max against max, or live against live).
					m_HP.Prev = (!m_HPFull ? s.HP : s.HPMax);
				}
				if (m_SamuraiLuck != null){ m_SamuraiLuck.Prev = s.SamuraiLuck; }//ハイグレ＆ウルトララブ＆ハイグレ運勢
				if (m_Atk != null){ m_Atk.Prev = s.Atk; }						//物理攻撃
				if (m_AtkCrt != null){ m_AtkCrt.Prev = s.Sp_Atk_Disp; }		//必殺
				if (m_MAtk != null){ m_MAtk.Prev = s.MAtk; }					//魔法攻撃
				if (m_Def != null){ m_Def.Prev = s.Def; }						//物理防御
				if (m_DefCrt != null){ m_DefCrt.Prev = s.Sp_Def_Disp; }		//回避
				if (m_MDef != null){ m_MDef.Prev = s.MDef; }					//魔法防御
				if (m_Agi != null){ m_Agi.Prev = s.Agi; }						//素早さ
				if (m_Luck != null){ m_Luck.Prev = s.Luck; }					//運勢
				if (m_Care != null){ m_Care.Prev = s.Care; }					//世話度
				if (m_Grade != null){ m_Grade.Prev = s.EquipCompCount; }		//段位
				if (m_CP != null)
				{	//CP
					m_CP.Prev = (!m_CPFull ? s.MP : s.MPMax);
				}

				// Only the previous bonus amounts are kept; the limit-over flags are not carried
				// into Prev.
				if (m_Additive.HP != null) { m_Additive.HP.Prev = s.Additive.aHP; }
				if (m_Additive.CP != null) { m_Additive.CP.Prev = s.Additive.aMP; }
				if (m_Additive.Atk != null) { m_Additive.Atk.Prev = s.Additive.aAtk; }

				// 会心と回避の現在値は0固定
				if (m_Additive.AtkCrt != null) { m_Additive.AtkCrt.Prev = 0; }

				if (m_Additive.MAtk != null) { m_Additive.MAtk.Prev = s.Additive.aMAtk; }
				if (m_Additive.Def != null) { m_Additive.Def.Prev = s.Additive.aDef; }
				if (m_Additive.DefCrt != null) { m_Additive.DefCrt.Prev = 0; }
				if (m_Additive.MDef != null) { m_Additive.MDef.Prev = s.Additive.aMDef; }
				if (m_Additive.Agi != null) { m_Additive.Agi.Prev = s.Additive.aAgi; }
				if (m_Additive.Luck != null) { m_Additive.Luck.Prev = s.Additive.aLuck; }
				if (m_Additive.Care != null) { m_Additive.Care.Prev = s.Additive.aCare; }
			}
			else
			{
				// -1 marks that there is no previous value for every widget, including the level's
				// MaxPrev. No Max or Current value is touched in this branch.
				if (m_Level != null) { m_Level.Prev = -1;
					m_Level.MaxPrev = -1;
				}
				if (m_Power != null){ m_Power.Prev = -1; }	//戦力
				if (m_Cost != null){ m_Cost.Prev = -1; }	//コスト
				if (m_HP != null) { m_HP.Prev = -1; }		//HP
				if (m_SamuraiLuck != null){ m_SamuraiLuck.Prev = -1; }//ハイグレ＆ウルトララブ＆ハイグレ運勢
				if (m_Atk != null){ m_Atk.Prev = -1; }						//物理攻撃
				if (m_AtkCrt != null){ m_AtkCrt.Prev = -1; }		//必殺
				if (m_MAtk != null){ m_MAtk.Prev = -1; }					//魔法攻撃
				if (m_Def != null){ m_Def.Prev = -1; }						//物理防御
				if (m_DefCrt != null){ m_DefCrt.Prev = -1; }		//回避
				if (m_MDef != null){ m_MDef.Prev = -1; }					//魔法防御
				if (m_Agi != null){ m_Agi.Prev = -1; }						//素早さ
				if (m_Luck != null){ m_Luck.Prev = -1; }					//運勢
				if (m_Care != null){ m_Care.Prev = -1; }					//世話度
				if (m_Grade != null){ m_Grade.Prev = -1; }		//段位
				if (m_CP != null) { m_CP.Prev = -1; }		//CP
				
				if (m_Additive.HP != null) { m_Additive.HP.Prev = -1; }
				if (m_Additive.CP != null) { m_Additive.CP.Prev = -1; }
				if (m_Additive.Atk != null) { m_Additive.Atk.Prev = -1; }
				if (m_Additive.AtkCrt != null) { m_Additive.AtkCrt.Prev = -1; }
				if (m_Additive.MAtk != null) { m_Additive.MAtk.Prev = -1; }
				if (m_Additive.Def != null) { m_Additive.Def.Prev = -1; }
				if (m_Additive.DefCrt != null) { m_Additive.DefCrt.Prev = -1; }
				if (m_Additive.MDef != null) { m_Additive.MDef.Prev = -1; }
				if (m_Additive.Agi != null) { m_Additive.Agi.Prev = -1; }
				if (m_Additive.Luck != null) { m_Additive.Luck.Prev = -1; }
				if (m_Additive.Care != null) { m_Additive.Care.Prev = -1; }
			}
		}

		/// <summary>
		/// A null samurai leaves the gauge as it was. The experience table is fetched from the game
		/// manager singleton on every call.
		/// </summary>
		private void ApplyExpGauge(cSamurai sam)
		{
			if (null == sam) return;
			cExpTable ExpTable = cGameManager.GetInstance().ParamManager.ExpTable;
			
			// Level Gauge
			if( m_LevelGauge != null)
			{
				int current_exp = 0;
				int max_exp = 0;
				
				// At or above the level cap, the gauge gets 0 of 0. For example, Level 80 with
				// PrivateLevelMax 80 gives SetParam(0, 0). Below the cap, the table supplies the
				// experience within the current level and that level's requirement.
				if (sam.Level >= sam.PrivateLevelMax)
				{
					current_exp = 0;
					max_exp = 0;
				}
				else
				{
					// 今の経験値
					max_exp		= ExpTable.getSamuraiExpCurrentMax(sam);
					current_exp	= ExpTable.getSamuraiExpCurrent(sam);
				}

				// Receives the experience gained so far and the total needed, in that order.
				m_LevelGauge.SetParam(current_exp, max_exp);
			}
		}
	}

}
