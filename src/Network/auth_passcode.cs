/*
 * Defines the request and response pair for the auth/passcode POST call, which runs without the
 * auth check. Serialize writes the request's device id and secret key into a JSON body.
 * createResponseData gives the network layer a fresh cApiAuthPasscodeResponse. Its Deserialize
 * then reads the passcode, its expires_in value and the shared Notices list from the parsed reply.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Samurai.Network
{
	public class cApiAuthPasscodeRequest : aApiRequest
	{
		private static readonly int     REQUEST_COUNT	= 1;
		private static readonly string  API_NAME		= "passcode";
		private static readonly string  API_PATH		= "auth/passcode";
		private static readonly eServerType SERVER_TYPE		= eServerType.Game;
		/// <summary>
		/// authCheck reports false for this call, so the device id and secret key set below travel
		/// only in the POST body.
		/// </summary>
		private static readonly bool	AUTH_CHECK		= false;
		private static readonly eHttpMethod HTTP_METHOD	= eHttpMethod.Post;
		public override int retryCount { get{ return REQUEST_COUNT; } }
		public override string apiName { get{ return API_NAME; } }
		public override string apiPath { get{ return API_PATH; } }
		public override eServerType serverType { get{ return SERVER_TYPE; } }
		public override bool authCheck { get{ return AUTH_CHECK; } }
		public override eHttpMethod httpMethod { get{ return HTTP_METHOD; } }
		public override aApiResponse createResponseData(){ return new cApiAuthPasscodeResponse(); }
		private string m_device_id;
		private string m_secret_key;
		public string device_id { get{ return m_device_id; } set{ m_device_id = value; } }
		public string secret_key { get{ return m_secret_key; } set{ m_secret_key = value; } }
		public override string Serialize()
		{
			// Values are inserted verbatim between quotes, so both fields must be set before this
			// runs, because ToString on a null string throws NullReferenceException. Example:
			// device_id "d1" and secret_key "k1" give {"device_id":"d1","secret_key":"k1",}.
			return "{\"device_id\":\"" + m_device_id.ToString() + "\",\"secret_key\":\"" + m_secret_key.ToString() + "\",}";
		}
		public override string GetQueryString()
		{
			// Returns null because this POST sends its data only in the body.
			return null;
		}
	}
	public class cApiAuthPasscodeResponse : aApiResponse
	{
		public enum eCode
		{
			OK = 0,
		}
		private string m_passcode;
		private long m_expires_in;
		public string passcode { get{ return m_passcode; } set{ m_passcode = value; } }
		public long expires_in { get{ return m_expires_in; } set{ m_expires_in = value; } }
		public override void Deserialize( Dictionary<string, object> familyList )
		{
			m_passcode = aParam.GetString( familyList, "passcode" );
			// expires_in is read as a long through Cast, while passcode is read as a string.
			m_expires_in = aParam.Cast<long>( familyList, "expires_in" );
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( familyList, "Notices", true ), true );
		}
	}
}
