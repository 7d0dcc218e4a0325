using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// cApiFriendRequestResponse の Response[eCode] で使用する定数の定義.
	/// </summary>
	public class cApiFriendRequestResponse:aApiResponse
	{
		public enum eCode
		{
			OK,	///< OK
			/// <summary>
			/// The value 1 is one side's request limit, and 2 is this player's own limit.
			/// </summary>
			FriendRequestNoCapacity = 1,	///< フレンド申請上限
			FriendRequestNoMyCapacity = 2,	///< 自フレンド申請上限
			/// <summary>
			/// The value 6 matches FriendAlreadyFriend in the accept response.
			/// </summary>
			FriendAlreadyFriend = 6,	///< フレンド登録済みエラー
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
