/*
 * Holds one equipment set of exactly ItemMax item IDs, loaded as ushorts. getItem returns None for
 * an index outside 0 to ItemMax minus 1, instead of throwing.
 */
using UnityEngine;

namespace Samurai.App.Common
{
    public class cEquipCompData
    {
		// 1Set当たりの最大装備数
		public const int				ItemMax = 6;

		//IDs
		private eEquipComp				m_ID;
		public eEquipComp				ID								{ get { return(m_ID); } }

		// 装備品構成
		private eEquipItem[]			m_Item = new eEquipItem[ItemMax];

		// 装備品取得
		public eEquipItem				getItem(int index)
		{
			return((index < 0 || index >= ItemMax) ? eEquipItem.None : m_Item[index]);
		}
		public int						getItemIndex(eEquipItem item)
		{
			return(m_Item.FindIndex(x => (x == item)));
		}

		// データロード
		public void						load(eEquipComp id, cBinaryReader reader)
		{
			m_ID = id;
			for(int i = 0; i < ItemMax; i++)
			{
				m_Item[i] = (eEquipItem)reader.getUShort();
			}
		}
	}
}
