using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// cApiFriendAcceptResponse の Response[eCode] で使用する定数の定義.
	/// </summary>
	public class cApiFriendAcceptResponse:aApiResponse
	{
		/// <summary>
		/// Codes that are not listed (1, 2, 5) belong to other calls; only these four are expected
		/// here.
		/// </summary>
		public enum eCode
		{
			OK,	///< OK
			/// <summary>
			/// Capacity is checked on each side: value 3 is one side's limit, value 4 is this
			/// player's own.
			/// </summary>
			FriendNoCapacity = 3,	///< フレンド登録上限
			FriendNoMyCapacity = 4,	///< 自フレンド登録上限
			/// <summary>
			/// The value 6 is shared with cApiFriendRequestResponse.
			/// </summary>
			FriendAlreadyFriend = 6,	///< フレンド登録済み
		};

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
