/*
 * Pairs an item with its sell price and converts both to and from the aParam text and dictionary
 * forms. The item is nested as a cItemParam object and is written as null when unset.
 */
using System.Collections.Generic;
using Samurai.Network;


namespace Samurai.Network
{
	public class cSellItemParam : aParam
	{
		private cItemParam	m_Item;
		public  cItemParam  Item
		{
			get { return m_Item;}
			set { m_Item = value;}
		}
		private uint	m_SellPrice;
		public  uint  SellPrice
		{
			get { return m_SellPrice;}
			set { m_SellPrice = value;}
		}

		public override string Serialize()
		{
			return "{\"Item\":" + (m_Item != null ? m_Item.Serialize() : "null") + ","
			 + "\"SellPrice\":" + m_SellPrice.ToString() + ","
			 + "}";
		}
		public override void Deserialize(Dictionary<string, object> familyList)
		{
			// A fresh cItemParam is allocated on every call, so Item is non-null afterwards even
			// though Serialize allows it to be null.
			m_Item = new cItemParam();
			m_Item.Deserialize(aParam.GetHash(familyList, "Item"));
			m_SellPrice = aParam.Cast<uint>(familyList, "SellPrice");
		}
	}
}
