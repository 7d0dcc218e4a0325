/*
 * Describes the unauthenticated auth/register POST call. The request posts a udid and secret key
 * as JSON, and the paired response reads back a device_id string together with the shared Notices
 * list. Unlike most requests here, it also overrides header setup, and its response overrides the
 * validation check.
 */
using System.Collections.Generic;
using System.Text;

namespace Samurai.Network
{
	public class cApiAuthRegisterRequest : aApiRequest
	{
		private static readonly int     REQUEST_COUNT	= 1;
		private static readonly string  API_NAME		= "register";
		private static readonly string  API_PATH		= "auth/register";
		private static readonly eServerType SERVER_TYPE		= eServerType.Game;
		private static readonly bool	AUTH_CHECK		= false;
		private static readonly eHttpMethod HTTP_METHOD	= eHttpMethod.Post;
		public override int retryCount { get{ return REQUEST_COUNT; } }
		public override string apiName { get{ return API_NAME; } }
		public override string apiPath { get{ return API_PATH; } }
		public override eServerType serverType { get{ return SERVER_TYPE; } }
		public override bool authCheck { get{ return AUTH_CHECK; } }
		public override eHttpMethod httpMethod { get{ return HTTP_METHOD; } }
		public override aApiResponse createResponseData(){ return new cApiAuthRegisterResponse(); }
		private string m_udid;
		private string m_secret_key;
		public string udid { get{ return m_udid; } set{ m_udid = value; } }
		public string secret_key { get{ return m_secret_key; } set{ m_secret_key = value; } }
		public override string Serialize()
		{
			// Both fields must be non-null, or ToString throws. Example: udid "u1" and secret_key
			// "k1" give {"udid":"u1","secret_key":"k1",}.
			return "{\"udid\":\"" + m_udid.ToString() + "\",\"secret_key\":\"" + m_secret_key.ToString() + "\",}";
		}
		public override string GetQueryString()
		{
			return null;
		}
		/// <summary>
		/// The empty override does not call the base implementation, so this request adds nothing
		/// to the header dictionary.
		/// </summary>
		public override void initializeHttpHeader( Dictionary<string, string> headers, cNetworkManager manager )
		{

		}
	}
	public class cApiAuthRegisterResponse : aApiResponse
	{
		public enum eCode
		{
			OK = 0,
		}
		private string m_device_id;
		public string device_id { get{ return m_device_id; } set{ m_device_id = value; } }
		public override void Deserialize( Dictionary<string, object> familyList )
		{
			m_device_id = aParam.GetString( familyList, "device_id" );
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( familyList, "Notices", true ), true );
		}
		/// <summary>
		/// Returns true for any json string, so the validation step never rejects a register reply.
		/// </summary>
		public override bool isValidationCheck( string json )
		{
			return true;
		}
	}
}
