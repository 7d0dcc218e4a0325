/*
 * Fetches book data with an authenticated GET to api/v1/book/get that takes no parameters. The
 * response turns the reply's code, its nested book object and the Notices list into fields.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	public class cApiBookGetRequest : aApiRequest
	{
		private static readonly int     REQUEST_COUNT	= 1;
		private static readonly string  API_NAME		= "BookGet";
		private static readonly string  API_PATH		= "api/v1/book/get";
		private static readonly eServerType SERVER_TYPE		= eServerType.Game;
		private static readonly bool	AUTH_CHECK		= true;
		private static readonly eHttpMethod HTTP_METHOD	= eHttpMethod.Get;
		public override int retryCount { get{ return REQUEST_COUNT; } }
		public override string apiName { get{ return API_NAME; } }
		public override string apiPath { get{ return API_PATH; } }
		public override eServerType serverType { get{ return SERVER_TYPE; } }
		public override bool authCheck { get{ return AUTH_CHECK; } }
		public override eHttpMethod httpMethod { get{ return HTTP_METHOD; } }
		public override aApiResponse createResponseData(){ return new cApiBookGetResponse(); }

		public override string Serialize()
		{
			// Returns null because this GET sends no body.
			return null;
		}
		public override string GetQueryString()
		{
			// Returns empty rather than null, since the GET has no parameters. The POST requests
			// in this namespace return null here instead.
			return string.Empty;
		}
	}
	public class cApiBookGetResponse : aApiResponse
	{
		public enum eCode
		{
			OK = 0,
		}
		private eCode m_code;
		private cBookParam m_book;
		public eCode code { get{ return m_code; } set{ m_code = value; } }
		public cBookParam book { get{ return m_book; } set{ m_book = value; } }
		public override void Deserialize( Dictionary<string, object> familyList )
		{
			m_code = aParam.Deserialize_Enum<eCode>( aParam.GetString( familyList, "code" ) );
			// A new cBookParam is made on every Deserialize call, so a reused response never keeps
			// values from an earlier reply. GetHash supplies the nested dictionary it fills from.
			m_book = new cBookParam();
			m_book.Deserialize( aParam.GetHash( familyList, "book" ) );
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( familyList, "Notices", true ), true );
		}
	}
}
