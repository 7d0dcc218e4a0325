using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// cApiFriendGetResponse の Response[eCode] で使用する定数の定義.
	/// </summary>
	public class cApiFriendGetResponse:aApiResponse
	{
		/// <summary>
		/// Only OK is defined.
		/// </summary>
		public enum eCode
		{
			OK
		};

		private eCode m_code;///< Response[eCode] 定数を格納するメンバー変数.
		/// <summary>
		/// exist reports whether the entry was found; param is parsed either way.
		/// </summary>
		private bool m_exist;///< Response[exist] を格納するメンバー変数.
		private cFriendParam m_param;///< Response[param] を格納するメンバー変数.

		/// <summary>
		/// レスポンス変数[eCode]を外部参照するためのプロパティ.
		/// </summary>
		public eCode code
		{
			get { return m_code; }
			set { m_code = value; }
		}
		
		/// <summary>
		/// レスポンス変数[exist]を外部参照するためのプロパティ.
		/// </summary>
		public bool exist
		{
			get { return m_exist; }
			set { m_exist = value; }
		}
		
		/// <summary>
		/// レスポンス変数[param]を外部参照するためのプロパティ.
		/// </summary>
		public cFriendParam param
		{
			get { return m_param; }
			set { m_param = value; }
		}

		/// <summary>
		/// デシリアライズ.
		/// </summary>
		override public void Deserialize(Dictionary<string,object> familyList)
		{
			// サーバーから送られてきた JSON 文字列をデシリアライズして格納する
			m_code = aParam.Deserialize_Enum<eCode>( aParam.GetString( familyList, "code" ) );
			// Check exist before trusting param's contents.
			m_exist = aParam.Cast<bool>( familyList, "exist" );
			// param is always a new object, even when exist is false, so it is never null after
			// Deserialize.
			m_param = new cFriendParam();
			m_param.Deserialize( aParam.GetHash( familyList, "param" ) );
		// m_Notices comes from aApiResponse.
		m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( familyList, "Notices", true ), true );
		}
	}
}
