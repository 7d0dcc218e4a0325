/*
 * Holds the server's reply to the facility shop list fetch. Deserialize fills a result code and an
 * array of cFacilityShopParam entries from the parsed dictionary, along with the Notices list kept
 * in the base response.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// cApiFacilityShopListGetResponse の Response[eCode] で使用する定数の定義.
	/// </summary>
	public class cApiFacilityShopListGetResponse:aApiResponse
	{
		public enum eCode
		{
			OK
		};

		private eCode m_code;///< Response[eCode] 定数を格納するメンバー変数.
		/// <summary>
		/// Starts empty, so ShopList reads as zero entries until a reply has been deserialized.
		/// </summary>
		private cFacilityShopParam[] m_ShopList = new cFacilityShopParam[0];///< Response[ShopList] を格納するメンバー変数.

		/// <summary>
		/// レスポンス変数[eCode]を外部参照するためのプロパティ.
		/// </summary>
		public eCode code
		{
			get { return m_code; }
			set { m_code = value; }
		}
		
		/// <summary>
		/// レスポンス変数[ShopList]を外部参照するためのプロパティ.
		/// </summary>
		public cFacilityShopParam[] ShopList
		{
			get { return m_ShopList; }
			set { m_ShopList = value; }
		}

		/// <summary>
		/// デシリアライズ.
		/// </summary>
		override public void Deserialize(Dictionary<string,object> familyList)
		{
			// サーバーから送られてきた JSON 文字列をデシリアライズして格納する
			m_code = aParam.Deserialize_Enum<eCode>( aParam.GetString( familyList, "code" ) );
			m_ShopList = aParam.Deserialize_ObjectArr<cFacilityShopParam>( aParam.GetList( familyList, "ShopList", false ), false );
		m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( familyList, "Notices", true ), true );
		}
	}
}
