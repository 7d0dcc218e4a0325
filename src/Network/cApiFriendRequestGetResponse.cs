using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// cApiFriendRequestGetResponse の Response[eCode] で使用する定数の定義.
	/// </summary>
	public class cApiFriendRequestGetResponse:aApiResponse
	{
		public enum eCode
		{
			/// <summary>
			/// Only OK is defined.
			/// </summary>
			OK,	///< OK
		};

		private eCode m_code;///< Response[eCode] 定数を格納するメンバー変数.
		/// <summary>
		/// A signed int, unlike the uint IDs elsewhere.
		/// </summary>
		private int m_count;///< Response[count] を格納するメンバー変数.

		/// <summary>
		/// レスポンス変数[eCode]を外部参照するためのプロパティ.
		/// </summary>
		public eCode code
		{
			get { return m_code; }
			set { m_code = value; }
		}
		
		/// <summary>
		/// レスポンス変数[count]を外部参照するためのプロパティ.
		/// </summary>
		public int count
		{
			get { return m_count; }
			set { m_count = value; }
		}

		/// <summary>
		/// デシリアライズ.
		/// </summary>
		override public void Deserialize(Dictionary<string,object> familyList)
		{
			// サーバーから送られてきた JSON 文字列をデシリアライズして格納する
			m_code = aParam.Deserialize_Enum<eCode>( aParam.GetString( familyList, "code" ) );
			// Cast<int> reads count as given, without a range check.
			m_count = aParam.Cast<int>( familyList, "count" );
		// m_Notices comes from aApiResponse.
		m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( familyList, "Notices", true ), true );
		}
	}
}
