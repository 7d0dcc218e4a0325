/*
 * Holds one purchasable pack entry, mixing unsigned numbers with four text fields, and converts it
 * to and from text for the network layer. Serialize writes numbers bare and text values wrapped in
 * double quotes. Deserialize fills the numbers through Cast<uint> and the text through GetString,
 * using the same key names. The four string fields start as null after construction, so they must
 * be set, either directly or by Deserialize, before Serialize is called, since ToString is called
 * on each of them.
 */
namespace Samurai.Network {
	/// <summary>
	/// 購入情報.
	/// </summary>
	public class cShopPurchaseParam : aParam {
	//========================================
	//  変数定義.
	//========================================
		//ID.
		private uint m_ID;
		public uint ID { set{ m_ID = value; } get{ return(m_ID); } }
		//パックカテゴリ.
		private uint m_Category;
		public uint Category { set{ m_Category = value; } get{ return(m_Category); } }
		//金額.
		private uint m_Price;
		public uint Price { set{ m_Price = value; } get{ return(m_Price); } }
		//数量.
		private uint m_Number;
		public uint Number { set{ m_Number = value; } get{ return(m_Number); } }
		//追加分(%指定).
		private uint m_Addition;
		/// <summary>
		/// Addition is stored and sent as a plain uint; nothing here applies it to Price or Number.
		/// </summary>
		public uint Addition { set{ m_Addition = value; } get{ return(m_Addition); } }
		//プロダクトID.
		private string m_ProductId;
		public string ProductId { set{ m_ProductId = value; } get{ return(m_ProductId); } }
		//ボーナス.
		private uint m_Bonus;
		public uint Bonus { set{ m_Bonus = value; } get{ return(m_Bonus); } }
		//キャンペーンテキスト.
		private string m_CampaignText;
		public string CampaignText { set{ m_CampaignText = value; } get{ return(m_CampaignText); } }
		//パックの説明テキスト.
		private string m_Description;
		public string Description { set{ m_Description = value; } get{ return(m_Description); } }
		//商品スプライト名.
		private string m_SpriteName;
		public string SpriteName { set{ m_SpriteName = value; } get{ return(m_SpriteName); } }
		//優先順位.
		private uint m_Priority;
		public uint Priority { set{ m_Priority = value; } get{ return(m_Priority); } }
	//========================================
	//  関数定義.
	//========================================
		//コンストラクタ.
		public cShopPurchaseParam() {
		}
		/// <summary>シリアライズ.</summary>
		public override string Serialize() {
			string s = "{";
			s += "\"ID\":" + m_ID + ",";
			s += "\"Category\":" + m_Category + ",";
			s += "\"Price\":" + m_Price + ",";
			s += "\"Number\":" + m_Number + ",";
			s += "\"Addition\":" + m_Addition + ",";
			// Text values are placed between quotes with their content unchanged, so a ProductId
			// of abc is written as "ProductId":"abc".
			s += "\"ProductId\":\"" + m_ProductId.ToString() + "\",";
			s += "\"Bonus\":" + m_Bonus + ",";
			s += "\"CampaignText\":\"" + m_CampaignText.ToString() + "\",";
			s += "\"Description\":\"" + m_Description.ToString() + "\",";
			s += "\"SpriteName\":\"" + m_SpriteName.ToString() + "\",";
			// Priority is written last and read last, but Deserialize looks each key up in a
			// dictionary, so the order in the text does not affect which field gets which value.
			s += "\"Priority\":" + m_Priority + ",";
			s += "}";
			return(s);
		}
		/// <summary>デシリアライズ.</summary>
		public override void Deserialize(System.Collections.Generic.Dictionary<string,object> familyList) {
			//ID.
			m_ID = Cast<uint>(familyList, "ID");
			//パックカテゴリ.
			m_Category = Cast<uint>(familyList, "Category");
			//金額.
			m_Price = Cast<uint>(familyList, "Price");
			//数量.
			m_Number = Cast<uint>(familyList, "Number");
			//追加分(%指定).
			m_Addition = Cast<uint>(familyList, "Addition");
			//プロダクトID.
			m_ProductId = GetString(familyList, "ProductId");
			//ボーナス.
			m_Bonus = Cast<uint>(familyList, "Bonus");
			//キャンペーンテキスト.
			m_CampaignText = GetString(familyList, "CampaignText");
			//パックの説明テキスト.
			m_Description = GetString(familyList, "Description");
			//商品スプライト名.
			m_SpriteName = GetString(familyList, "SpriteName");
			//優先順位.
			m_Priority = Cast<uint>(familyList, "Priority");
		}
	}
}
