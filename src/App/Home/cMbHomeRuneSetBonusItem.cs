/*
 * Fills one row of the rune set bonus dialog for a set entry. The icon comes from EffectID padded
 * to two digits, so 7 gives icon_stone07. The 2-piece and 4-piece markers are highlighted by the
 * entry's own SetNeedCount, while their visibility and text come from every table entry sharing
 * the same EffectID.
 */
using System.Linq;
using UnityEngine;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	public class cMbHomeRuneSetBonusItem : aMb
	{
		#region inspector
		[SerializeField]
		private UISprite m_Icon = null;
		[SerializeField]
		private UISprite m_Set2Sprite = null;
		[SerializeField]
		private UILabel m_Set2Label = null;
		[SerializeField]
		private UISprite m_Set4Sprite = null;
		[SerializeField]
		private UILabel m_Set4Label = null;
		[SerializeField]
		private UIGrid m_Grid = null;
		#endregion

		#region publicメソッド
		public void Set(cRuneSetData data)
		{
			m_Icon.spriteName = string.Format("icon_stone{0:00}", data.EffectID);
			bool set2 = data.SetNeedCount == 2;
			bool set4 = data.SetNeedCount == 4;
			m_Set2Sprite.spriteName = set2 ? "set2_1" : "set2_2";
			m_Set4Sprite.spriteName = set4 ? "set4_1" : "set4_2";

			m_Set2Label.color = set2 ? Color.cyan : Color.gray;
			m_Set4Label.color = set4 ? Color.cyan : Color.gray;

			cRuneSetData[] datas = cGameManager.GetInstance().ParamManager.getRuneSetData();
			var hitDatas = datas.Where(x => x.EffectID == data.EffectID).ToArray();
			// Both markers start hidden. Each appears only if the table has an entry with that
			// count; counts other than 2 or 4 are ignored.
			CSTransform.SetSafeActive(m_Set2Sprite.gameObject, false);
			CSTransform.SetSafeActive(m_Set4Sprite.gameObject, false);
			foreach (var hitData in hitDatas)
			{
				if (hitData.SetNeedCount == 2)
				{
					CSTransform.SetSafeActive(m_Set2Sprite.gameObject, true);
					m_Set2Label.text = string.Format(Text.Get("RuneSetBonusDialogItem"), hitData.Flavor);
				}
				else if (hitData.SetNeedCount == 4)
				{
					CSTransform.SetSafeActive(m_Set4Sprite.gameObject, true);
					m_Set4Label.text = string.Format(Text.Get("RuneSetBonusDialogItem"), hitData.Flavor);
				}
			}

			// Re-lays out the grid after marker visibility has changed.
			m_Grid.Reposition();
		}
		#endregion
	}
}
