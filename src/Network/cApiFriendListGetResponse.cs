using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// cApiFriendListGetResponse の Response[eCode] で使用する定数の定義.
	/// </summary>
	public class cApiFriendListGetResponse:aApiResponse
	{
		public enum eCode
		{
			/// <summary>
			/// Only OK is defined.
			/// </summary>
			OK
		};

		private eCode m_code;///< Response[eCode] 定数を格納するメンバー変数.
		/// <summary>
		/// Starts empty, so it is never null before a reply arrives.
		/// </summary>
		private cFriendParam[] m_friends = new cFriendParam[0];///< Response[friends] を格納するメンバー変数.

		/// <summary>
		/// レスポンス変数[eCode]を外部参照するためのプロパティ.
		/// </summary>
		public eCode code
		{
			get { return m_code; }
			set { m_code = value; }
		}
		
		/// <summary>
		/// レスポンス変数[friends]を外部参照するためのプロパティ.
		/// </summary>
		public cFriendParam[] friends
		{
			get { return m_friends; }
			set { m_friends = value; }
		}

		/// <summary>
		/// デシリアライズ.
		/// </summary>
		override public void Deserialize(Dictionary<string,object> familyList)
		{
			// サーバーから送られてきた JSON 文字列をデシリアライズして格納する
			m_code = aParam.Deserialize_Enum<eCode>( aParam.GetString( familyList, "code" ) );
			// Each entry becomes a cFriendParam, the same type used by cApiFriendGetResponse.
			m_friends = aParam.Deserialize_ObjectArr<cFriendParam>( aParam.GetList( familyList, "friends", false ), false );
		// m_Notices comes from aApiResponse.
		m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( familyList, "Notices", true ), true );
		}
	}
}
