/*
 * Holds the server's reply to a facility shop item fetch: a result code, an array of item entries,
 * a time string and a nested market update object. Deserialize fills every field from the already
 * parsed key/value dictionary in one pass, and each property then reads or replaces its field
 * directly.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// cApiFacilityShopItemGetResponse の Response[eCode] で使用する定数の定義.
	/// </summary>
	public class cApiFacilityShopItemGetResponse:aApiResponse
	{
		public enum eCode
		{
			OK
		};

		private eCode m_code;///< Response[eCode] 定数を格納するメンバー変数.
		/// <summary>
		/// Starts as an empty array, so reading ItemList before Deserialize runs gives zero entries
		/// rather than null.
		/// </summary>
		private cFacilityShopItemParam[] m_ItemList = new cFacilityShopItemParam[0];///< Response[ItemList] を格納するメンバー変数.
		private string m_Time;///< Response[Time] を格納するメンバー変数.
		private cMarketItemsUpdateParam m_Param;///< Response[Param] を格納するメンバー変数.

		/// <summary>
		/// レスポンス変数[eCode]を外部参照するためのプロパティ.
		/// </summary>
		public eCode code
		{
			get { return m_code; }
			set { m_code = value; }
		}
		
		/// <summary>
		/// レスポンス変数[ItemList]を外部参照するためのプロパティ.
		/// </summary>
		public cFacilityShopItemParam[] ItemList
		{
			get { return m_ItemList; }
			set { m_ItemList = value; }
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
		/// デシリアライズ.
		/// </summary>
		override public void Deserialize(Dictionary<string,object> familyList)
		{
			// サーバーから送られてきた JSON 文字列をデシリアライズして格納する
			m_code = aParam.Deserialize_Enum<eCode>( aParam.GetString( familyList, "code" ) );
			m_ItemList = aParam.Deserialize_ObjectArr<cFacilityShopItemParam>( aParam.GetList( familyList, "ItemList", false ), false );
			m_Time = aParam.GetString( familyList, "Time" );
			// A new object is made on every call, so a repeated Deserialize replaces the earlier
			// Param instead of filling it in place.
			m_Param = new cMarketItemsUpdateParam();
			m_Param.Deserialize( aParam.GetHash( familyList, "Param" ) );
		// Notices is not declared in this class, so the list read here goes into a field inherited
		// through aApiResponse.
		m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( familyList, "Notices", true ), true );
		}
	}
}
