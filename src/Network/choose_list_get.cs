/*
 * Lists choose entries through an authenticated GET to api/v1/choosearticle/listget, keyed by a
 * uint TicketID in the query string. The response reads a code, an array of cChooseParam and
 * Notices.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	public class cApiChooseListGetRequest : aApiRequest
	{
		private static readonly int     REQUEST_COUNT	= 1;
		private static readonly string  API_NAME		= "ChooseListGet";
		private static readonly string  API_PATH		= "api/v1/choosearticle/listget";
		private static readonly eServerType SERVER_TYPE		= eServerType.Game;
		private static readonly bool	AUTH_CHECK		= true;
		private static readonly eHttpMethod HTTP_METHOD	= eHttpMethod.Get;
		public override int retryCount { get{ return REQUEST_COUNT; } }
		public override string apiName { get{ return API_NAME; } }
		public override string apiPath { get{ return API_PATH; } }
		public override eServerType serverType { get{ return SERVER_TYPE; } }
		public override bool authCheck { get{ return AUTH_CHECK; } }
		public override eHttpMethod httpMethod { get{ return HTTP_METHOD; } }
		public override aApiResponse createResponseData(){ return new cApiChooseListGetResponse(); }
		private uint m_TicketID;
		public uint TicketID { get{ return m_TicketID; } set{ m_TicketID = value; } }
		public override string Serialize()
		{
			// Returns null because the GET carries TicketID in the query string, not in a body.
			return null;
		}
		public override string GetQueryString()
		{
			// A uint needs no URL escaping, so TicketID 42 becomes TicketID=42. The trailing
			// string.Empty adds nothing.
			return "TicketID=" + m_TicketID.ToString() + string.Empty;
		}
	}
	public class cApiChooseListGetResponse : aApiResponse
	{
		public enum eCode
		{
			OK = 0,
		}
		private eCode m_code;
		/// <summary>
		/// ChooseItems starts empty, and Deserialize overwrites it with the parsed list.
		/// </summary>
		private cChooseParam[] m_ChooseItems = new cChooseParam[0];
		public eCode code { get{ return m_code; } set{ m_code = value; } }
		public cChooseParam[] ChooseItems { get{ return m_ChooseItems; } set{ m_ChooseItems = value; } }
		public override void Deserialize( Dictionary<string, object> familyList )
		{
			m_code = aParam.Deserialize_Enum<eCode>( aParam.GetString( familyList, "code" ) );
			// The reply key "ChooseItems" is capitalized like the field, and it is read with the
			// flag false.
			m_ChooseItems = aParam.Deserialize_ObjectArr<cChooseParam>( aParam.GetList( familyList, "ChooseItems", false ), false );
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( familyList, "Notices", true ), true );
		}
	}
}
