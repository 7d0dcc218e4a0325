/*
 * Shows one special-skill row on the selective armour detail screen. Set looks up the skill at an
 * index and hides the row when there is none. It then fills the name and flavour text and decides
 * whether the skill counts as learned. A row that is not learned shows its release condition,
 * keeps its filter on and takes no input. Filter toggles input only on learned rows.
 */
using System;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	/// <summary>
	/// 選択強化鎧詳細の必殺技用
	/// </summary>
	public class cMbHomeGrowthDetailSelectSkillItem : aMb
	{
		#region inspector
		[SerializeField]
		private GameObject m_Filter = null;
		[SerializeField]
		private GameObject m_Select = null;
		[SerializeField]
		private UILabel m_SkillName = null;
		[SerializeField]
		private UILabel m_SkillDetail = null;
		[SerializeField]
		private GameObject m_ReleaseCondition = null;
		[SerializeField]
		private UILabel m_ReleaseConditionLabel = null;
		[SerializeField]
		private GameObject m_IconParent = null;
		[SerializeField]
		private cMbUIControlButton m_Button = null;
		#endregion
		#region メンバ変数
		/// <summary>
		/// True when getSamuraiSkillRetention gives the same skill with false as with true.
		/// </summary>
		private bool m_IsLrean = false;
		#endregion
		#region プロパティ
		public bool Press
		{
			get { return m_Button.SafeCheckTap(); }
		}
		public bool Select
		{
			// Reflects whether the selection mark is active; Set clears it.
			get { return m_Select.activeSelf; }
			set { CSTransform.SetSafeActive(m_Select, value); }
		}
		#endregion
		#region publicメソッド
		public void Filter(bool enable)
		{
			// Rows that are not learned are ignored, so their permanent filter and NoInput2 mode
			// are not overwritten.
			if (!m_IsLrean)
			{
				return;
			}
			CSTransform.SetSafeActive(m_Filter, enable);
			m_Button.Mode = enable ? eBtnInputMode.NoInput : eBtnInputMode.Normal;
		}
		public void Set(cSamurai samurai, int index, cPrefabControllerCommonUICommandSkillButton skillIcon)
		{
			eSamuraiSkill skill = samurai.getSamuraiSkillRetention(index, true);
			if (skill == eSamuraiSkill.none)
			{
				CSTransform.SetSafeActive(this.gameObject, false);
				return;
			}
			CSTransform.SetSafeActive(this.gameObject, true);

			CSTransform.SetSafeActive(m_Filter, false);
			// Filter and selection are reset on every Set before the learned state decides the
			// row's look.
			CSTransform.SetSafeActive(m_Select, false);

			cSamuraiSkillData data = cGameManager.GetInstance().ParamManager.getSamuraiSkillData(skill);
			m_SkillName.text = data.Name;
			m_SkillDetail.text = data.Flavor;
			// Example: if index 1 gives skill A with true but none with false, the row is not
			// learned.
			m_IsLrean = (samurai.getSamuraiSkillRetention(index, false) == skill);
			CSTransform.SetSafeActive(m_ReleaseCondition, !m_IsLrean);
			m_Button.Mode = eBtnInputMode.Normal;
			if (!m_IsLrean)
			{
				cSkillLearnConditionData[] learnConditionDatas = samurai.GetSkillLearnConditionData();
				// The first SamuraiSkill condition for this slot supplies the text key, so ID 3
				// gives "SynthesisEquipSkillLearn3". If none match, the label keeps its previous
				// text.
				foreach(cSkillLearnConditionData learnCondition in learnConditionDatas)
				{
					if((learnCondition.BattleSkillType == eBattleSkillType.SamuraiSkill)
						&& (learnCondition.Slot == index))
					{
						m_ReleaseConditionLabel.text = Text.Get(string.Format("SynthesisEquipSkillLearn{0}", learnCondition.ID));
						break;
					}
				}
				CSTransform.SetSafeActive(m_Filter, true);
				m_Button.Mode = eBtnInputMode.NoInput2;
			}

			if (m_IconParent != null && skillIcon != null)
			{
				float size = skillIcon.Object.transform.localScale.x;
				skillIcon.Object.transform.parent = m_IconParent.transform;
				skillIcon.Object.transform.localPosition = Vector3.zero;
				skillIcon.Object.transform.localScale = new Vector3(size, size, 1.0f);
				// The icon takes no input of its own; taps are read through this row's button in
				// Press.
				skillIcon.ButtonMode = eBtnInputMode.NoInput;
				skillIcon.Show(0.0f);
			}
		}
		#endregion
	}
}
