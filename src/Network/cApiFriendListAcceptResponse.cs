using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// cApiFriendListAcceptResponse の Response[eCode] で使用する定数の定義.
	/// </summary>
	public class cApiFriendListAcceptResponse:aApiResponse
	{
		public enum eCode
		{
			/// <summary>
			/// Only OK is defined for the batch call, unlike the single accept.
			/// </summary>
			OK,	///< OK
		};

		/// <summary>
		/// Holds the parsed code.
		/// </summary>
		private eCode m_code;///< Response[eCode] 定数を格納するメンバー変数.

		/// <summary>
		/// レスポンス変数[eCode]を外部参照するためのプロパティ.
		/// </summary>
		public eCode code
		{
			get { return m_code; }
			set { m_code = value; }
		}

		/// <summary>
		/// デシリアライズ.
		/// </summary>
		override public void Deserialize(Dictionary<string,object> familyList)
		{
			// サーバーから送られてきた JSON 文字列をデシリアライズして格納する
			m_code = aParam.Deserialize_Enum<eCode>( aParam.GetString( familyList, "code" ) );
		// m_Notices comes from aApiResponse.
		m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( familyList, "Notices", true ), true );
		}
	}
}
