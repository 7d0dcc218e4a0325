using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// cApiFlagGetResponse の Response[eCode] で使用する定数の定義.
	/// </summary>
	public class cApiFlagGetResponse:aApiResponse
	{
		/// <summary>
		/// Only OK is defined for the flag read.
		/// </summary>
		public enum eCode
		{
			OK
		};

		private eCode m_code;///< Response[eCode] 定数を格納するメンバー変数.
		/// <summary>
		/// The flag value is a bool, so it is false until Deserialize sets it.
		/// </summary>
		private bool m_val;///< Response[val] を格納するメンバー変数.

		/// <summary>
		/// レスポンス変数[eCode]を外部参照するためのプロパティ.
		/// </summary>
		public eCode code
		{
			get { return m_code; }
			set { m_code = value; }
		}
		
		/// <summary>
		/// レスポンス変数[val]を外部参照するためのプロパティ.
		/// </summary>
		public bool val
		{
			get { return m_val; }
			set { m_val = value; }
		}

		/// <summary>
		/// デシリアライズ.
		/// </summary>
		override public void Deserialize(Dictionary<string,object> familyList)
		{
			// サーバーから送られてきた JSON 文字列をデシリアライズして格納する
			m_code = aParam.Deserialize_Enum<eCode>( aParam.GetString( familyList, "code" ) );
			// Cast<bool> reads the JSON boolean val; the result depends on aParam.Cast for other
			// types.
			m_val = aParam.Cast<bool>( familyList, "val" );
		// m_Notices comes from aApiResponse.
		m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( familyList, "Notices", true ), true );
		}
	}
}
