/*
 * Styles one row of the evolution bonus list against a threshold value. Apply hides the row when
 * value exceeds what the highest-rarity data sharing the samurai's SortNo can reach, as computed
 * by EquipCompCountMax. Otherwise it picks one of three looks: past this samurai's own cap, not
 * yet reached, or reached. It also places an optional skill icon in the row and sets the rank-open
 * mark.
 */
using System;
using System.Linq;
using UnityEngine;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	/// <summary>
	/// 進化のボーナス欄用
	/// </summary>
	public class cMbHomeGrowthDetailBonusGradeUpItem : aMb
	{
		#region inspector
		[SerializeField]
		private UIWidget m_Title = null;
		[SerializeField]
		private UIWidget m_Title2 = null;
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
		private UISprite m_RankOpen = null;
		#endregion
		
		#region 定数
		private static readonly Color ColorGray = new Color(94.0f / 255.0f, 94.0f / 255.0f, 94.0f / 255.0f);
		private static readonly Color ColorPurple = new Color(247.0f / 255.0f, 214.0f / 255.0f, 0.0f / 255.0f);
		#endregion

		#region プロパティ
		public cPrefabControllerCommonUICommandSkillButton SkillButton { get; private set; }
		#endregion
		
		#region publicメソッド
		public void Apply(cSamurai samurai, int value, bool complete, cPrefabControllerCommonUICommandSkillButton skillIcon = null)
		{
			cGameParamManager paramManager = cGameManager.GetInstance().ParamManager;	// パラメーターの管理クラス
			// Every data entry with the samurai's SortNo counts as a variant, and the one with the
			// highest Rare sets the ceiling. First() throws if nothing matches.
			cSamuraiData[] samuraiDatas = paramManager.findSamuraiDatas(x => (samurai.Data.SortNo == x.SortNo));
			cSamuraiData max = samuraiDatas.OrderByDescending(x => x.Rare).First();

			if( EquipCompCountMax( max ) < value ){
				CSTransform.SetSafeActive(this.gameObject, false);
				return;
			}
			CSTransform.SetSafeActive(this.gameObject, true);
			
			// capOver means the row lies beyond this samurai's own EquipCompCountMax, so Detail2
			// replaces Detail and the row is greyed.
			bool capOver = samurai.EquipCompCountMax < value; 
			CSTransform.SetSafeActive(m_Detail.gameObject , !capOver);
			CSTransform.SetSafeActive(m_Detail2.gameObject, capOver);
			
			if(capOver){
				m_Title.color = Color.gray;
				if(m_Title2 != null){
					m_Title2.color = Color.gray;
				}
				CSTransform.SetSafeActive(m_Square, false);
				m_Line.color = ColorGray;
			}else{
				// 限界突破しているか
				if (samurai.EquipCompCount < value || (complete && !samurai.isEquipComp))
				{
					m_Title.color = Color.gray;
					if (m_Title2 != null)
					{
						m_Title2.color = Color.gray;
					}
					m_Detail.applyGradient = false;
					m_Detail.color = Color.gray;
					m_Line.color = ColorGray;
					CSTransform.SetSafeActive(m_Square, false);
				}
				else
				{
					m_Title.color = Color.white;
					if (m_Title2 != null)
					{
						m_Title2.color = Color.white;
					}
					m_Detail.applyGradient = true;
					m_Detail.color = Color.white;
					m_Line.color = ColorPurple;
					CSTransform.SetSafeActive(m_Square, true);
				}
			}

			this.SkillButton = skillIcon;
			if (m_IconParent != null && skillIcon != null)
			{
				// Assigning parent keeps the world transform, so the saved local x scale is
				// written back for x and y to keep the icon's size, and z is forced to 1.
				float size = skillIcon.Object.transform.localScale.x;
				skillIcon.Object.transform.parent = m_IconParent.transform;
				skillIcon.Object.transform.localPosition = Vector3.zero;
				skillIcon.Object.transform.localScale = new Vector3(size, size, 1.0f);
				skillIcon.Show(0.0f);
			}

			// 開放マーク
			if( m_RankOpen != null ){
				CSTransform.SetSafeActive(m_RankOpen.gameObject, !capOver );
				// The mark is hidden past the cap. Its sprite is on once SamuraiPartsLevel reaches
				// cSamurai.FirstRuneOpen1.
				m_RankOpen.spriteName = samurai.SamuraiPartsLevel < cSamurai.FirstRuneOpen1 ? "r5_off" : "r5_on";
			}
		}
		#endregion
		
		#region privateメソッド
		/// <summary>
		/// Scans up to 13 EquipComp entries and returns the index just before the first None. With
		/// entries 0-7 filled and entry 8 None it returns 7. A None at entry 0 gives -1. No None
		/// among the first 13 gives 12.
		/// </summary>
		private int EquipCompCountMax( cSamuraiData data ){

			// パーツランクは最大で12まで
			const int partsCountMax = 12;
			for( int i=0; i<13; ++i ){
				// 空っぽのパーツ見つけたら
				if( data.EquipComp[i] == eEquipComp.None ){
					return i-1;
				}
			}

			return partsCountMax;
		}
		#endregion
	}
}
