/*
 * Sends a slotID to the authenticated POST at api/v1/choosearticle/get. It reads back a code, a
 * getItems array of cItemParam, a presentList array of cPresentParam and Notices. The related
 * cApiChooseListGetRequest reads cChooseParam entries for a TicketID through a GET instead.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	public class cApiChooseGetRequest : aApiRequest
	{
		private static readonly int     REQUEST_COUNT	= 1;
		private static readonly string  API_NAME		= "ChooseGet";
		private static readonly string  API_PATH		= "api/v1/choosearticle/get";
		private static readonly eServerType SERVER_TYPE		= eServerType.Game;
		private static readonly bool	AUTH_CHECK		= true;
		private static readonly eHttpMethod HTTP_METHOD	= eHttpMethod.Post;
		public override int retryCount { get{ return REQUEST_COUNT; } }
		public override string apiName { get{ return API_NAME; } }
		public override string apiPath { get{ return API_PATH; } }
		public override eServerType serverType { get{ return SERVER_TYPE; } }
		public override bool authCheck { get{ return AUTH_CHECK; } }
		public override eHttpMethod httpMethod { get{ return HTTP_METHOD; } }
		public override aApiResponse createResponseData(){ return new cApiChooseGetResponse(); }
		private uint m_slotID;
		public uint slotID { get{ return m_slotID; } set{ m_slotID = value; } }
		public override string Serialize()
		{
			// slotID is a uint written unquoted, so it is never negative. Example: slotID 5 gives
			// {"slotID":5,}.
			return "{\"slotID\":" + m_slotID.ToString() + ",}";
		}
		public override string GetQueryString()
		{
			return null;
		}
	}
	public class cApiChooseGetResponse : aApiResponse
	{
		public enum eCode
		{
			OK = 0,
		}
		private eCode m_code;
		/// <summary>
		/// Both arrays start empty, so callers get a non-null array until Deserialize replaces
		/// them.
		/// </summary>
		private cItemParam[] m_getItems = new cItemParam[0];
		private cPresentParam[] m_presentList = new cPresentParam[0];
		public eCode code { get{ return m_code; } set{ m_code = value; } }
		public cItemParam[] getItems { get{ return m_getItems; } set{ m_getItems = value; } }
		public cPresentParam[] presentList { get{ return m_presentList; } set{ m_presentList = value; } }
		public override void Deserialize( Dictionary<string, object> familyList )
		{
			m_code = aParam.Deserialize_Enum<eCode>( aParam.GetString( familyList, "code" ) );
			// getItems and presentList are each read with the flag false, while Notices alone
			// passes true.
			m_getItems = aParam.Deserialize_ObjectArr<cItemParam>( aParam.GetList( familyList, "getItems", false ), false );
			m_presentList = aParam.Deserialize_ObjectArr<cPresentParam>( aParam.GetList( familyList, "presentList", false ), false );
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( familyList, "Notices", true ), true );
		}
	}
}
