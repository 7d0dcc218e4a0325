/*
 * Styles one row of the armour evolution bonus list for a threshold parts level. Apply hides the
 * row when value exceeds the parts-level limit of the highest rarity among data sharing the
 * samurai's SortNo. Otherwise it greys the row past the samurai's PrivateSamuraiPartsLevelMax,
 * dims it while SamuraiPartsLevel is below value, and lights it once that level is reached. It
 * also places an optional skill icon and sets a badge whose sprite depends on which threshold the
 * row stands for.
 */
using System;
using UnityEngine;
using System.Linq;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	/// <summary>
	/// 新しい鎧の進化ボーナス欄用
	/// </summary>
	public class cMbHomeGrowthDetailBonusRankItem : aMb
	{
		#region inspector
		[SerializeField]
		private UIWidget m_Title = null;
		[SerializeField]
		private UILabel m_Detail = null;
		[SerializeField]
		private UILabel m_Detail2 = null;
		[SerializeField]
		private UIWidget m_Line = null;
		[SerializeField]
		private GameObject m_Square = null;
		[SerializeField]
		private GameObject m_IconParent = null;
		[SerializeField]
		private UISprite m_GradeComplete = null;
		#endregion
		
		#region 定数
		private static readonly Color ColorGray = new Color(94.0f / 255.0f, 94.0f / 255.0f, 94.0f / 255.0f);
		private static readonly Color ColorPurple = new Color(212.0f / 255.0f, 0.0f / 255.0f, 255.0f / 255.0f);
		#endregion

		#region プロパティ
		public cPrefabControllerCommonUICommandSkillButton SkillButton { get; private set; }
		#endregion
		
		#region publicメソッド
		public void Apply(cSamurai samurai, int value, cPrefabControllerCommonUICommandSkillButton skillIcon = null)
		{
			cGameParamManager paramManager = cGameManager.GetInstance().ParamManager;	// パラメーターの管理クラス
			cSamuraiData[] samuraiDatas = paramManager.findSamuraiDatas(x => (samurai.Data.SortNo == x.SortNo));
			// Only the highest Rare among the matching entries matters, and ExpTable turns it into
			// the largest reachable parts level.
			eRare max = samuraiDatas.Max(x => x.Rare);
			if (paramManager.ExpTable.getSamuraiPartsLevelLimit(max) < value)
			{
				CSTransform.SetSafeActive(this.gameObject, false);
				return;
			}
			CSTransform.SetSafeActive(this.gameObject, true);

			// 限界を超えているか判定
			bool isCap = samurai.PrivateSamuraiPartsLevelMax < value;

			// Detail and Detail2 are mutually exclusive: Detail2 shows only for capped rows.
			CSTransform.SetSafeActive(m_Detail.gameObject, !isCap);
			CSTransform.SetSafeActive(m_Detail2.gameObject, isCap);
			if (isCap)
			{
				m_Title.color = Color.gray;
				CSTransform.SetSafeActive(m_Square, false);
				m_Line.color = ColorGray;
			}
			else
			{
				// 進化しているか
				if (samurai.SamuraiPartsLevel < value)
				{
					m_Title.color = Color.gray;
					m_Detail.applyGradient = false;
					m_Detail.color = Color.gray;
					m_Line.color = ColorGray;
					CSTransform.SetSafeActive(m_Square, false);
				}
				else
				{
					m_Title.color = Color.white;
					m_Detail.applyGradient = true;
					m_Detail.color = Color.white;
					m_Line.color = ColorPurple;
					CSTransform.SetSafeActive(m_Square, true);
				}
			}

			this.SkillButton = skillIcon;
			if (m_IconParent != null)
			{
				// The icon holder is hidden when no icon is passed, so empty rows show no frame.
				CSTransform.SetSafeActive(m_IconParent, (skillIcon != null));
				if (skillIcon != null)
				{
					// Assigning parent keeps the world transform, so the saved local x scale is
					// reapplied to x and y after reparenting.
					float size = skillIcon.Object.transform.localScale.x;
					skillIcon.Object.transform.parent = m_IconParent.transform;
					skillIcon.Object.transform.localPosition = Vector3.zero;
					skillIcon.Object.transform.localScale = new Vector3(size, size, 1.0f);
					skillIcon.Show(0.0f);
				}
			}

			if (m_GradeComplete != null)
			{
				CSTransform.SetSafeActive(m_GradeComplete.gameObject, !isCap);
				// The row at SamuraiSkillPowerUpRank shows the quest badge, lit when
				// checkSpecialCommand() is true. Every other row shows the g11 badge, lit only
				// when EquipCompCount is 11 and isEquipComp is true.
				if (value == cSamurai.SamuraiSkillPowerUpRank)
				{
					m_GradeComplete.spriteName = samurai.checkSpecialCommand() ? "chara_quest_on" : "chara_quest_off";
				}
				else
				{
					bool isUnlock = (samurai.EquipCompCount == 11) && samurai.isEquipComp;
					m_GradeComplete.spriteName = isUnlock ? "g11_on" : "g11_off";
				}
				// Resizes the badge to the newly assigned sprite's size.
				m_GradeComplete.MakePixelPerfect();
			}
		}
		#endregion
	}
}
