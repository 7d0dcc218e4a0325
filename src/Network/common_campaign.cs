/*
 * Fetches campaign data with an unauthenticated GET to api/v1/common/campaign that takes no
 * parameters. The reply is turned into a code, an array of cCampaignParam and Notices.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	public class cApiCampaignGetRequest : aApiRequest
	{
		private static readonly int     REQUEST_COUNT	= 1;
		private static readonly string  API_NAME		= "CampaignGet";
		private static readonly string  API_PATH		= "api/v1/common/campaign";
		private static readonly eServerType SERVER_TYPE		= eServerType.Game;
		/// <summary>
		/// This is one of the requests here whose authCheck is false, along with the auth, coin age
		/// and coin limit requests.
		/// </summary>
		private static readonly bool	AUTH_CHECK		= false;
		private static readonly eHttpMethod HTTP_METHOD	= eHttpMethod.Get;
		public override int retryCount { get{ return REQUEST_COUNT; } }
		public override string apiName { get{ return API_NAME; } }
		public override string apiPath { get{ return API_PATH; } }
		public override eServerType serverType { get{ return SERVER_TYPE; } }
		public override bool authCheck { get{ return AUTH_CHECK; } }
		public override eHttpMethod httpMethod { get{ return HTTP_METHOD; } }
		public override aApiResponse createResponseData(){ return new cApiCampaignGetResponse(); }

		public override string Serialize()
		{
			return null;
		}
		public override string GetQueryString()
		{
			// Returns empty rather than null, because this GET has no parameters to append.
			return string.Empty;
		}
	}
	public class cApiCampaignGetResponse : aApiResponse
	{
		public enum eCode
		{
			OK = 0,
		}
		private eCode m_code;
		private cCampaignParam[] m_Param = new cCampaignParam[0];
		public eCode code { get{ return m_code; } set{ m_code = value; } }
		public cCampaignParam[] Param { get{ return m_Param; } set{ m_Param = value; } }
		public override void Deserialize( Dictionary<string, object> familyList )
		{
			m_code = aParam.Deserialize_Enum<eCode>( aParam.GetString( familyList, "code" ) );
			// The reply key "Param" is read with the flag false, and Deserialize_ObjectArr builds
			// the cCampaignParam array from it.
			m_Param = aParam.Deserialize_ObjectArr<cCampaignParam>( aParam.GetList( familyList, "Param", false ), false );
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( familyList, "Notices", true ), true );
		}
	}
}
