/*
 * Starts a battle through the authenticated POST to api/v1/battle/start. The request sends one int
 * enemy value, and the response reads a code, a uint uid and Notices. That uid has the same name
 * and type as the one cApiBattleEndRequest posts.
 */
using System.Collections.Generic;
using System.Linq;

namespace Samurai.Network
{
	public class cApiBattleStartRequest : aApiRequest
	{
		private static readonly int     REQUEST_COUNT	= 1;
		private static readonly string  API_NAME		= "BattleStart";
		private static readonly string  API_PATH		= "api/v1/battle/start";
		private static readonly eServerType SERVER_TYPE		= eServerType.Game;
		private static readonly bool	AUTH_CHECK		= true;
		private static readonly eHttpMethod HTTP_METHOD	= eHttpMethod.Post;
		public override int retryCount { get{ return REQUEST_COUNT; } }
		public override string apiName { get{ return API_NAME; } }
		public override string apiPath { get{ return API_PATH; } }
		public override eServerType serverType { get{ return SERVER_TYPE; } }
		public override bool authCheck { get{ return AUTH_CHECK; } }
		public override eHttpMethod httpMethod { get{ return HTTP_METHOD; } }
		public override aApiResponse createResponseData(){ return new cApiBattleStartResponse(); }
		private int m_enemy;
		public int enemy { get{ return m_enemy; } set{ m_enemy = value; } }
		public override string Serialize()
		{
			// The int is written unquoted, so enemy 12 gives {"enemy":12,} and a negative value
			// keeps its minus sign.
			return "{\"enemy\":" + m_enemy.ToString() + ",}";
		}
		public override string GetQueryString()
		{
			return null;
		}
	}
	public class cApiBattleStartResponse : aApiResponse
	{
		public enum eCode
		{
			OK = 0,
		}
		private eCode m_code;
		private uint m_uid;
		public eCode code { get{ return m_code; } set{ m_code = value; } }
		public uint uid { get{ return m_uid; } set{ m_uid = value; } }
		public override void Deserialize( Dictionary<string, object> familyList )
		{
			m_code = aParam.Deserialize_Enum<eCode>( aParam.GetString( familyList, "code" ) );
			// Cast<uint> reads uid as unsigned, matching the uint uid field that
			// cApiBattleEndRequest serializes.
			m_uid = aParam.Cast<uint>( familyList, "uid" );
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( familyList, "Notices", true ), true );
		}
	}
}
