/*
 * Holds one shop item entry of six numeric fields and converts it to and from text through the
 * aParam overrides. Serialize writes each field under its own name as a JSON-style key.
 * Deserialize reads the same six keys back from an already parsed dictionary, so a key renamed in
 * one method must be renamed in the other.
 */
namespace Samurai.Network {
	/// <summary>
	/// 追加情報.
	/// </summary>
	public class cShopItemParam : aParam {
	//========================================
	//  変数定義.
	//========================================
		//ID.
		private uint m_ID;
		public uint ID { set{ m_ID = value; } get{ return(m_ID); } }
		//商品分類.
		private uint m_ItemCategory;
		public uint ItemCategory { set{ m_ItemCategory = value; } get{ return(m_ItemCategory); } }
		//商品ID.
		private uint m_ItemID;
		public uint ItemID { set{ m_ItemID = value; } get{ return(m_ItemID); } }
		//単位.
		private uint m_Unit;
		public uint Unit { set{ m_Unit = value; } get{ return(m_Unit); } }
		//数量.
		private int m_Count;
		/// <summary>
		/// Count and Price are signed int while the other fields are uint, so only these two can
		/// hold, and write, a negative value.
		/// </summary>
		public int Count { set{ m_Count = value; } get{ return(m_Count); } }
		//金額.
		private int m_Price;
		public int Price { set{ m_Price = value; } get{ return(m_Price); } }
	//========================================
	//  関数定義.
	//========================================
		//コンストラクタ.
		public cShopItemParam() {
		}
		/// <summary>シリアライズ.</summary>
		public override string Serialize() {
			// Numbers are appended by plain string concatenation, so each value appears as its
			// default decimal text; for example, a Price of 300 gives "Price":300.
			string s = "{";
			s += "\"ID\":" + m_ID + ",";
			s += "\"ItemCategory\":" + m_ItemCategory + ",";
			s += "\"ItemID\":" + m_ItemID + ",";
			s += "\"Unit\":" + m_Unit + ",";
			s += "\"Count\":" + m_Count + ",";
			s += "\"Price\":" + m_Price + ",";
			s += "}";
			return(s);
		}
		/// <summary>デシリアライズ.</summary>
		public override void Deserialize(System.Collections.Generic.Dictionary<string,object> familyList) {
			//ID.
			m_ID = Cast<uint>(familyList, "ID");
			//商品分類.
			m_ItemCategory = Cast<uint>(familyList, "ItemCategory");
			//商品ID.
			m_ItemID = Cast<uint>(familyList, "ItemID");
			//単位.
			m_Unit = Cast<uint>(familyList, "Unit");
			//数量.
			m_Count = Cast<int>(familyList, "Count");
			//金額.
			m_Price = Cast<int>(familyList, "Price");
		}
	}
}
