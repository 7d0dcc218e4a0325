/*
 * Fills the stat labels on a kunoichi detail panel and shows the per-stat difference for a grade
 * change. SetStatus writes the current values from a kunoichi. SetDiffData stores before and after
 * grade data plus CP values; ShowDiff reads them later and does nothing if SetDiffData has not
 * supplied both grades. ShowDiff subtracts each stat through CalcDiff and passes the result to
 * SetDiff. SetDiff hides labels whose difference is zero; otherwise it starts the change animation
 * and formats the text through SetLabel. HideDiff hides all fifteen difference labels.
 */
namespace Samurai.App.Common
{
	using System;
	using UnityEngine;
	using Samurai.App;
	
	/// <summary>
	/// くノ一詳細：ステータス表示　MonoBehaviour
	/// </summary>
	public class cMbCommonUIKunoichiDetailStatus : aMb
	{
		/// <summary>CP数値</summary>
		[SerializeField]
		private UILabel m_CP;

		/// <summary>HP数値</summary>
		[SerializeField]
		private UILabel m_HP;
		/// <summary>CPパーセント数値</summary>
		[SerializeField]
		private UILabel m_CPpercent;
		/// <summary>攻撃パーセント数値</summary>
		[SerializeField]
		private UILabel m_AtkPercent;
		/// <summary>防御パーセント数値</summary>
		[SerializeField]
		private UILabel m_DefPercent;
		/// <summary>術攻パーセント数値</summary>
		[SerializeField]
		private UILabel m_MAtkPercent;
		/// <summary>術防数パーセント値</summary>
		[SerializeField]
		private UILabel m_MDefPercent;
		/// <summary>攻撃クリティカルパーセント数値</summary>
		[SerializeField]
		private UILabel m_AtkCrtPercent;
		/// <summary>防御クリティカルパーセント数値</summary>
		[SerializeField]
		private UILabel m_DefCrtPercent;
		/// <summary>術攻クリティカルパーセント数値</summary>
		[SerializeField]
		private UILabel m_MAtkCrtPercent;
		/// <summary>術防クリティカルパーセント数値</summary>
		[SerializeField]
		private UILabel m_MDefCrtPercent;
		/// <summary>早さパーセント数値</summary>
		[SerializeField]
		private UILabel m_SpeedPercent;
		/// <summary>運パーセント数値</summary>
		[SerializeField]
		private UILabel m_LucPercent;
		/// <summary>信仰パーセント数値</summary>
		[SerializeField]
		private UILabel m_FaithPercent;
		/// <summary>治癒パーセント数値</summary>
		[SerializeField]
		private UILabel m_HealPercent;


		/// <summary>CPの差分</summary>
		[SerializeField]
		private UILabel m_DiffCP;

		/// <summary>HPの差分</summary>
		[SerializeField]
		private UILabel m_DiffHP;
		/// <summary>CPの差分</summary>
		[SerializeField]
		private UILabel m_DiffCPParcent;
		/// <summary>攻撃の差分</summary>
		[SerializeField]
		private UILabel m_DiffAtkPercent;
		/// <summary>防御の差分</summary>
		[SerializeField]
		private UILabel m_DiffDefParcent;
		/// <summary>術攻の差分</summary>
		[SerializeField]
		private UILabel m_DiffMAtkParcent;
		/// <summary>術防数の差分</summary>
		[SerializeField]
		private UILabel m_DiffMDefParcent;
		/// <summary>攻撃クリティカルの差分</summary>
		[SerializeField]
		private UILabel m_DiffAtkCrtPercent;
		/// <summary>防御クリティカルの差分</summary>
		[SerializeField]
		private UILabel m_DiffDefCrtPercent;
		/// <summary>術攻クリティカルの差分</summary>
		[SerializeField]
		private UILabel m_DiffMAtkCrtPercent;
		/// <summary>術防クリティカルの差分</summary>
		[SerializeField]
		private UILabel m_DiffMDefCrtPercent;
		/// <summary>早さの差分</summary>
		[SerializeField]
		private UILabel m_DiffSpeedPercent;
		/// <summary>運の差分</summary>
		[SerializeField]
		private UILabel m_DiffLucPercent;
		/// <summary>信仰の差分</summary>
		[SerializeField]
		private UILabel m_DiffFaithPercent;
		/// <summary>治癒の差分</summary>
		[SerializeField]
		private UILabel m_DiffHealPercent;

		/// <summary>
		/// Both stay null until SetDiffData runs, and ShowDiff returns early while either is null.
		/// </summary>
		private cKunoichiGradeData m_BeforeGradeData;
		private cKunoichiGradeData m_AfterGradeData;
		/// <summary>grade前のcp値</summary>
		private int m_BeforeCp;
		/// <summary>grade後のcp値</summary>
		private int m_AfterCp;

		/// <summary>
		/// 表示
		/// </summary>
		public void SetStatus(cKunoichi k)
		{
			//sssの表示をセットする
			SetLabel(m_CP,k.MPMax,false);
			// CP above is written as a bare number. This line and the stat lines after it go
			// through the formatted text with the percent key, which is green when the value is
			// positive.
			SetLabel(m_HP,k.HPBoost_Disp);
			SetLabel(m_CPpercent,k.MPBoost_Disp);
			SetLabel(m_AtkPercent,k.AtkBoost_Disp);
			SetLabel(m_DefPercent,k.DefBoost_Disp);
			SetLabel(m_MAtkPercent,k.MAtkBoost_Disp);
			SetLabel(m_MDefPercent,k.MDefBoost_Disp);
			SetLabel(m_AtkCrtPercent,k.AtkCrtBoost_Disp,true,true);
			SetLabel(m_DefCrtPercent,k.DefCrtBoost_Disp,true,true);
			SetLabel(m_MAtkCrtPercent,k.MAtkCrtBoost_Disp,true,true);
			SetLabel(m_MDefCrtPercent,k.MDefCrtBoost_Disp,true,true);
			SetLabel(m_SpeedPercent,k.AgiBoost_Disp);
			SetLabel(m_LucPercent,k.LuckBoost_Disp);
			SetLabel(m_FaithPercent,k.FaithBoost_Disp);
			SetLabel(m_HealPercent,k.HealBoost_Disp);
		}
	
		/// <summary>
		/// 差分表示用のデータをセットする
		/// </summary>
		public void SetDiffData(cKunoichiGradeData beforeGrade,cKunoichiGradeData afterGrade,int beforeCp,int afterCp)
		{
			m_BeforeGradeData = beforeGrade;
			m_AfterGradeData = afterGrade;
			
			m_BeforeCp = beforeCp;
			m_AfterCp = afterCp;
		}

		/// <summary>
		/// 差分表示
		/// </summary>
		public void ShowDiff()
		{
			if( m_BeforeGradeData == null || m_AfterGradeData == null)
			{
				return;
			}
			cKunoichiGradeData after = m_AfterGradeData;
			cKunoichiGradeData  before = m_BeforeGradeData;
			
			// CP uses the int overload with isPercent false, so the non-percent key applies. For
			// example, beforeCp 120 and afterCp 150 give 30, formatted with
			// "CommonKunoichiDetailPlus_Green".
			SetDiff(m_DiffCP, m_AfterCp - m_BeforeCp,true,false,false);
			// Casting the decimal result to float selects the float SetDiff overload. These rows
			// keep isPercent at its default of true.
			SetDiff(m_DiffHP, (float) CalcDiff( after.Hp_Disp, before.Hp_Disp),true,false);
			SetDiff(m_DiffCPParcent, (float) CalcDiff( after.Mp_Disp, before.Mp_Disp),true,false);
			SetDiff(m_DiffAtkPercent, (float) CalcDiff( after.Pattack_Disp, before.Pattack_Disp),true,false);
			SetDiff(m_DiffDefParcent, (float) CalcDiff( after.Pguard_Disp, before.Pguard_Disp),true,false);
			SetDiff(m_DiffMAtkParcent, (float) CalcDiff( after.Mattack_Disp, before.Mattack_Disp),true,false);
			SetDiff(m_DiffMDefParcent, (float) CalcDiff( after.Mguard_Disp, before.Mguard_Disp),true,false);
			SetDiff(m_DiffAtkCrtPercent, (float) CalcDiff( after.Pacrt_Disp, before.Pacrt_Disp),true,false);
			SetDiff(m_DiffDefCrtPercent, (float) CalcDiff( after.Pgcrt_Disp, before.Pgcrt_Disp),true,false);
			SetDiff(m_DiffMAtkCrtPercent, (float) CalcDiff( after.Macrt_Disp, before.Macrt_Disp),true,false);
			SetDiff(m_DiffMDefCrtPercent, (float) CalcDiff( after.Mgcrt_Disp, before.Mgcrt_Disp),true,false);
			SetDiff(m_DiffSpeedPercent, (float) CalcDiff( after.Speed_Disp, before.Speed_Disp),true,false);
			SetDiff(m_DiffLucPercent, (float) CalcDiff( after.Luc_Disp, before.Luc_Disp),true,false);
			SetDiff(m_DiffFaithPercent, (float) CalcDiff( after.Faith_Disp, before.Faith_Disp),true,false);
			SetDiff(m_DiffHealPercent, (float) CalcDiff( after.Heal_Disp, before.Heal_Disp),true,false);
		}

		/// <summary>
		/// 差分非表示
		/// </summary>
		public void HideDiff()
		{
			// Each label is dereferenced here, so all fifteen must be assigned in the Inspector.
			m_DiffCP.gameObject.SetSafeActive(false);
			m_DiffHP.gameObject.SetSafeActive(false);
			m_DiffCPParcent.gameObject.SetSafeActive(false);
			m_DiffAtkPercent.gameObject.SetSafeActive(false);
			m_DiffDefParcent.gameObject.SetSafeActive(false);
			m_DiffMAtkParcent.gameObject.SetSafeActive(false);
			m_DiffMDefParcent.gameObject.SetSafeActive(false);
			m_DiffAtkCrtPercent.gameObject.SetSafeActive(false);
			m_DiffDefCrtPercent.gameObject.SetSafeActive(false);
			m_DiffMAtkCrtPercent.gameObject.SetSafeActive(false);
			m_DiffMDefCrtPercent.gameObject.SetSafeActive(false);
			m_DiffSpeedPercent.gameObject.SetSafeActive(false);
			m_DiffLucPercent.gameObject.SetSafeActive(false);
			m_DiffFaithPercent.gameObject.SetSafeActive(false);
			m_DiffHealPercent.gameObject.SetSafeActive(false);
		}

		/// <summary>
		/// 差分表示（float）
		/// </summary>
		private void SetDiff(UILabel l,float diff,bool isExt = true,bool isCrtExt = false,bool isPercent = true)
		{
			// A difference of exactly zero hides the label and skips the change animation, so
			// unchanged stats show nothing. Any nonzero value, positive or negative, is shown.
			bool isDiff = diff != 0;
			//showだとアニメーションなりすぎるので使わないようにする
			if(!isDiff)
			{
				l.gameObject.SetSafeActive(false);
				return;
			}
			//パラメータアップアニメ
			l.gameObject.setupParamChangeObjAnimation();
			//テキスト指定
			SetLabel(l,diff,isExt,isCrtExt,isPercent);
		}
		/// <summary>
		/// 差分表示（int）
		/// </summary>
		private void SetDiff(UILabel l,int diff,bool isExt = true,bool isCrtExt = false,bool isPercent = true)
		{
			// Follows the same flow as the float overload. The int reaches the float SetLabel
			// through implicit conversion.
			bool isDiff = diff != 0;
			//showだとアニメーションなりすぎるので使わないようにする
			if(!isDiff)
			{
				l.gameObject.SetSafeActive(false);
				return;
			}
			//パラメータアップアニメ
			l.gameObject.setupParamChangeObjAnimation();
			//テキスト指定
			SetLabel(l,diff,isExt,isCrtExt,isPercent);
		}
		/// <summary>
		/// Labelに数値をセット。
		/// </summary>
		/// <param name="l">対象のラベル</param>
		/// <param name="i">表示する数値</param>
		private void SetLabel(UILabel l,float i,bool isExt = true,bool isCrtExt = false,bool isPercent = true)
		{
			// With isExt, the value is inserted as {0} into a localized format chosen by its sign
			// and by isPercent. Without isExt, the label gets the bare number.
			if ( isExt )
			{
				string color = String.Empty;
				string formatText = String.Empty;

				// Only values above zero get the green key; zero and negative values use the plain
				// key. A negative value keeps its minus sign from ToString, so -1.5 is inserted as
				// "-1.5".
				if (i > 0)
				{
					formatText = isPercent ? Text.Get("CommonKunoichiDetailPlusPercent_Green")
											 : Text.Get("CommonKunoichiDetailPlus_Green");
				}
				else
				{
					formatText = isPercent ? Text.Get("CommonKunoichiDetailPlusPercent") : Text.Get("CommonKunoichiDetailPlus");
				}

				l.text = color + String.Format( formatText, i.ToString() );
			}
			//Extがない部分は文字列を直接突っ込む
			else
			{
				// For example, 250 becomes "250".
				l.text = i.ToString();
			}
		}

		/// <summary>
		/// 引き算をするやつ
		/// </summary>
		private decimal CalcDiff(float a,float b)
		{
			// Both floats pass through decimal before subtracting. The float-to-decimal conversion
			// keeps about seven significant digits, so 1.2 and 1.1 yield exactly 0.1 instead of a
			// float residue such as 0.10000002.
			return (decimal)a-(decimal)b;
		}
	}
};
