using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// cApiFriendRemoveResponse の Response[eCode] で使用する定数の定義.
	/// </summary>
	public class cApiFriendRemoveResponse:aApiResponse
	{
		public enum eCode
		{
			/// <summary>
			/// OK is defined alongside one listed error.
			/// </summary>
			OK,	///< OK
			/// <summary>
			/// The value 11 is returned when the friend is already gone, so callers can treat it
			/// apart from other failures.
			/// </summary>
			FriendAlreadyRemoved = 11,	///< フレンド削除済み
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
