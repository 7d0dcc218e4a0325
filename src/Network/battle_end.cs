/*
 * Reports a finished battle to api/v1/battle/end as an authenticated POST. The request holds a
 * uid, a result value, nonce and signature strings, two per-side status arrays and a bonus ratio,
 * and Serialize writes them all into one JSON body. The response reads a code, reward and bonus
 * item arrays, and Notices. The uid has the same name and uint type as the uid that
 * cApiBattleStartResponse reads.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	public class cApiBattleEndRequest : aApiRequest
	{
		private static readonly int     REQUEST_COUNT	= 1;
		private static readonly string  API_NAME		= "BattleEnd";
		private static readonly string  API_PATH		= "api/v1/battle/end";
		private static readonly eServerType SERVER_TYPE		= eServerType.Game;
		private static readonly bool	AUTH_CHECK		= true;
		private static readonly eHttpMethod HTTP_METHOD	= eHttpMethod.Post;
		public override int retryCount { get{ return REQUEST_COUNT; } }
		public override string apiName { get{ return API_NAME; } }
		public override string apiPath { get{ return API_PATH; } }
		public override eServerType serverType { get{ return SERVER_TYPE; } }
		public override bool authCheck { get{ return AUTH_CHECK; } }
		public override eHttpMethod httpMethod { get{ return HTTP_METHOD; } }
		public override aApiResponse createResponseData(){ return new cApiBattleEndResponse(); }
		private uint m_uid;
		private uint m_result;
		private string m_nonce;
		private string m_signature;
		/// <summary>
		/// Both status arrays start empty rather than null, so Serialize has an array to write
		/// unless a caller assigns null through the setter.
		/// </summary>
		private uint[] m_samurai_status = new uint[0];
		private uint[] m_enemy_status = new uint[0];
		private uint m_bonus_ratio;
		public uint uid { get{ return m_uid; } set{ m_uid = value; } }
		public uint result { get{ return m_result; } set{ m_result = value; } }
		public string nonce { get{ return m_nonce; } set{ m_nonce = value; } }
		public string signature { get{ return m_signature; } set{ m_signature = value; } }
		public uint[] samurai_status { get{ return m_samurai_status; } set{ m_samurai_status = value; } }
		public uint[] enemy_status { get{ return m_enemy_status; } set{ m_enemy_status = value; } }
		public uint bonus_ratio { get{ return m_bonus_ratio; } set{ m_bonus_ratio = value; } }
		public override string Serialize()
		{
			// Numbers are written unquoted and nonce and signature quoted, and both must be
			// non-null or ToString throws. The status arrays go through aParam.Serialize_Arr with
			// both flags false. Example: uid 7, result 1, nonce "n", signature "s" and bonus_ratio
			// 100 produce
			// {"uid":7,"result":1,"nonce":"n","signature":"s","samurai_status":…,"enemy_status":…,"bonus_ratio":100,},
			// where each … is that helper's text for the array.
			return "{\"uid\":" + m_uid.ToString() + ",\"result\":" + m_result.ToString() + ",\"nonce\":\"" + m_nonce.ToString() + "\",\"signature\":\"" + m_signature.ToString() + "\",\"samurai_status\":" + aParam.Serialize_Arr( m_samurai_status, false, false ) + ",\"enemy_status\":" + aParam.Serialize_Arr( m_enemy_status, false, false ) + ",\"bonus_ratio\":" + m_bonus_ratio.ToString() + ",}";
		}
		public override string GetQueryString()
		{
			return null;
		}
	}
	public class cApiBattleEndResponse : aApiResponse
	{
		public enum eCode
		{
			OK = 0,
		}
		private eCode m_code;
		/// <summary>
		/// Both item arrays start empty, and Deserialize replaces them with whatever
		/// Deserialize_ObjectArr returns.
		/// </summary>
		private cItemParam[] m_reward = new cItemParam[0];
		private cItemParam[] m_bonus = new cItemParam[0];
		public eCode code { get{ return m_code; } set{ m_code = value; } }
		public cItemParam[] reward { get{ return m_reward; } set{ m_reward = value; } }
		public cItemParam[] bonus { get{ return m_bonus; } set{ m_bonus = value; } }
		public override void Deserialize( Dictionary<string, object> familyList )
		{
			// code arrives as a string and is mapped onto eCode, whose only named value is OK (0).
			m_code = aParam.Deserialize_Enum<eCode>( aParam.GetString( familyList, "code" ) );
			m_reward = aParam.Deserialize_ObjectArr<cItemParam>( aParam.GetList( familyList, "reward", false ), false );
			m_bonus = aParam.Deserialize_ObjectArr<cItemParam>( aParam.GetList( familyList, "bonus", false ), false );
			// Notices is read with the flag true on both GetList and Deserialize_ObjectArr, while
			// reward and bonus pass false.
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( familyList, "Notices", true ), true );
		}
	}
}
