/*
 * Holds the server's reply to the facility shop update: a result code, the updated item entries, a
 * time string, a nested market update object and two coin balances. Deserialize reads every field
 * from the parsed dictionary in one pass, and the properties then get or replace the fields
 * directly. It has the same layout as the item fetch reply, but it names the array Items instead
 * of ItemList and adds SoulCoin and SkillCoin.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// cApiFacilityShopItemUpdateResponse の Response[eCode] で使用する定数の定義.
	/// </summary>
	public class cApiFacilityShopItemUpdateResponse:aApiResponse
	{
		public enum eCode
		{
			OK
		};

		private eCode m_code;///< Response[eCode] 定数を格納するメンバー変数.
		/// <summary>
		/// Initialized to an empty array, so reading Items before Deserialize gives zero entries
		/// rather than null.
		/// </summary>
		private cFacilityShopItemParam[] m_Items = new cFacilityShopItemParam[0];///< Response[Items] を格納するメンバー変数.
		private string m_Time;///< Response[Time] を格納するメンバー変数.
		private cMarketItemsUpdateParam m_Param;///< Response[Param] を格納するメンバー変数.
		private uint m_SoulCoin;///< Response[SoulCoin] を格納するメンバー変数.
		private uint m_SkillCoin;///< Response[SkillCoin] を格納するメンバー変数.

		/// <summary>
		/// レスポンス変数[eCode]を外部参照するためのプロパティ.
		/// </summary>
		public eCode code
		{
			get { return m_code; }
			set { m_code = value; }
		}
		
		/// <summary>
		/// レスポンス変数[Items]を外部参照するためのプロパティ.
		/// </summary>
		public cFacilityShopItemParam[] Items
		{
			get { return m_Items; }
			set { m_Items = value; }
		}
		
		/// <summary>
		/// レスポンス変数[Time]を外部参照するためのプロパティ.
		/// </summary>
		public string Time
		{
			get { return m_Time; }
			set { m_Time = value; }
		}
		
		/// <summary>
		/// レスポンス変数[Param]を外部参照するためのプロパティ.
		/// </summary>
		public cMarketItemsUpdateParam Param
		{
			get { return m_Param; }
			set { m_Param = value; }
		}
		
		/// <summary>
		/// レスポンス変数[SoulCoin]を外部参照するためのプロパティ.
		/// </summary>
		public uint SoulCoin
		{
			get { return m_SoulCoin; }
			set { m_SoulCoin = value; }
		}
		
		/// <summary>
		/// レスポンス変数[SkillCoin]を外部参照するためのプロパティ.
		/// </summary>
		public uint SkillCoin
		{
			get { return m_SkillCoin; }
			set { m_SkillCoin = value; }
		}

		/// <summary>
		/// デシリアライズ.
		/// </summary>
		override public void Deserialize(Dictionary<string,object> familyList)
		{
			// サーバーから送られてきた JSON 文字列をデシリアライズして格納する
			m_code = aParam.Deserialize_Enum<eCode>( aParam.GetString( familyList, "code" ) );
			m_Items = aParam.Deserialize_ObjectArr<cFacilityShopItemParam>( aParam.GetList( familyList, "Items", false ), false );
			m_Time = aParam.GetString( familyList, "Time" );
			// A fresh object is created on each call, so an earlier Param is replaced rather than
			// updated.
			m_Param = new cMarketItemsUpdateParam();
			m_Param.Deserialize( aParam.GetHash( familyList, "Param" ) );
			// Both coin values are read as uint, so neither can hold a negative amount.
			m_SoulCoin = aParam.Cast<uint>( familyList, "SoulCoin" );
			m_SkillCoin = aParam.Cast<uint>( familyList, "SkillCoin" );
		m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( familyList, "Notices", true ), true );
		}
	}
}
