/*
 * Requests samurai book data through an authenticated GET to api/v1/book/samurai. The has_quest
 * flag is passed in the query string rather than a body. The reply gives a code, a uint flags
 * array and Notices.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	public class cApiBookSamuraiRequest : aApiRequest
	{
		private static readonly int     REQUEST_COUNT	= 1;
		private static readonly string  API_NAME		= "BookSamurai";
		private static readonly string  API_PATH		= "api/v1/book/samurai";
		private static readonly eServerType SERVER_TYPE		= eServerType.Game;
		private static readonly bool	AUTH_CHECK		= true;
		private static readonly eHttpMethod HTTP_METHOD	= eHttpMethod.Get;
		public override int retryCount { get{ return REQUEST_COUNT; } }
		public override string apiName { get{ return API_NAME; } }
		public override string apiPath { get{ return API_PATH; } }
		public override eServerType serverType { get{ return SERVER_TYPE; } }
		public override bool authCheck { get{ return AUTH_CHECK; } }
		public override eHttpMethod httpMethod { get{ return HTTP_METHOD; } }
		public override aApiResponse createResponseData(){ return new cApiBookSamuraiResponse(); }
		private bool m_has_quest;
		public bool has_quest { get{ return m_has_quest; } set{ m_has_quest = value; } }
		public override string Serialize()
		{
			return null;
		}
		public override string GetQueryString()
		{
			// bool.ToString yields "True" or "False", so the query is has_quest=True or
			// has_quest=False. The trailing string.Empty adds nothing.
			return "has_quest=" + m_has_quest.ToString() + string.Empty;
		}
	}
	public class cApiBookSamuraiResponse : aApiResponse
	{
		public enum eCode
		{
			OK = 0,
		}
		private eCode m_code;
		/// <summary>
		/// flags starts as an empty array, so a response that is never deserialized still returns a
		/// non-null array.
		/// </summary>
		private uint[] m_flags = new uint[0];
		public eCode code { get{ return m_code; } set{ m_code = value; } }
		public uint[] flags { get{ return m_flags; } set{ m_flags = value; } }
		public override void Deserialize( Dictionary<string, object> familyList )
		{
			m_code = aParam.Deserialize_Enum<eCode>( aParam.GetString( familyList, "code" ) );
			// flags are plain uints, so this uses Deserialize_Arr rather than
			// Deserialize_ObjectArr, which builds param objects.
			m_flags = aParam.Deserialize_Arr<uint>( aParam.GetList( familyList, "flags", false ) );
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( familyList, "Notices", true ), true );
		}
	}
}
