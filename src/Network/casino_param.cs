/*
 * Fetches slot setup data with an authenticated POST to api/v1/casino/param that has no
 * parameters. The reply yields a code, an array of cCasinoDrumParam drums and Notices.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	public class cApiCasinoSlotParamGetRequest : aApiRequest
	{
		private static readonly int     REQUEST_COUNT	= 1;
		private static readonly string  API_NAME		= "CasinoSlotParamGet";
		private static readonly string  API_PATH		= "api/v1/casino/param";
		private static readonly eServerType SERVER_TYPE		= eServerType.Game;
		private static readonly bool	AUTH_CHECK		= true;
		private static readonly eHttpMethod HTTP_METHOD	= eHttpMethod.Post;
		public override int retryCount { get{ return REQUEST_COUNT; } }
		public override string apiName { get{ return API_NAME; } }
		public override string apiPath { get{ return API_PATH; } }
		public override eServerType serverType { get{ return SERVER_TYPE; } }
		public override bool authCheck { get{ return AUTH_CHECK; } }
		public override eHttpMethod httpMethod { get{ return HTTP_METHOD; } }
		public override aApiResponse createResponseData(){ return new cApiCasinoSlotParamGetResponse(); }

		public override string Serialize()
		{
			// Sends an empty JSON object as the body. The parameterless GET requests in this
			// namespace return null from Serialize instead.
			return "{}";
		}
		public override string GetQueryString()
		{
			return null;
		}
	}
	public class cApiCasinoSlotParamGetResponse : aApiResponse
	{
		public enum eCode
		{
			OK = 0,
		}
		private eCode m_code;
		/// <summary>
		/// drums starts as an empty array, and Deserialize replaces it with the parsed list.
		/// </summary>
		private cCasinoDrumParam[] m_drums = new cCasinoDrumParam[0];
		public eCode code { get{ return m_code; } set{ m_code = value; } }
		public cCasinoDrumParam[] drums { get{ return m_drums; } set{ m_drums = value; } }
		public override void Deserialize( Dictionary<string, object> familyList )
		{
			m_code = aParam.Deserialize_Enum<eCode>( aParam.GetString( familyList, "code" ) );
			// drums is read with the flag false on GetList and Deserialize_ObjectArr, like the
			// other lists that are not Notices.
			m_drums = aParam.Deserialize_ObjectArr<cCasinoDrumParam>( aParam.GetList( familyList, "drums", false ), false );
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( familyList, "Notices", true ), true );
		}
	}
}
