using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// cApiGachaParamResponse の Response[eCode] で使用する定数の定義.
	/// </summary>
	public class cApiGachaParamResponse:aApiResponse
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
		/// Starts empty, so it is never null before Deserialize runs.
		/// </summary>
		private cGachaParam[] m_Param = new cGachaParam[0];///< Response[Param] を格納するメンバー変数.

		/// <summary>
		/// レスポンス変数[eCode]を外部参照するためのプロパティ.
		/// </summary>
		public eCode code
		{
			get { return m_code; }
			set { m_code = value; }
		}
		
		/// <summary>
		/// レスポンス変数[Param]を外部参照するためのプロパティ.
		/// </summary>
		public cGachaParam[] Param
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
			// Each list entry becomes a cGachaParam.
			m_Param = aParam.Deserialize_ObjectArr<cGachaParam>( aParam.GetList( familyList, "Param", false ), false );
		// m_Notices comes from aApiResponse.
		m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( familyList, "Notices", true ), true );
		}
	}
}
