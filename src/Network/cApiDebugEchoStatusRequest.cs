/*
 * Describes a POST to api/v1/debug/echostatus on the game server, with authCheck true and a retry
 * count of 1. The caller sets an integer status and a code string, Serialize writes them as the
 * JSON body, and the reply is read into a cApiDebugEchoStatusResponse.
 */
using UnityEngine;

namespace Samurai.Network
{
	public class cApiDebugEchoStatusRequest : aApiRequest
	{	
		private const int REQUEST_COUNT = 1;
		
		static readonly string API_NAME = "DebugEchoStatus";
		static readonly string API_PATH = "api/v1/debug/echostatus";
		static readonly eServerType SERVER_TYPE = eServerType.Game;
		static readonly bool AUTH_CHECK = true;
		static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Post;

		public override int retryCount { get { return REQUEST_COUNT; } }
		public override string apiName { get { return API_NAME; } }
		public override string apiPath { get { return API_PATH; } }
		public override eServerType serverType { get { return SERVER_TYPE; } }
		public override bool authCheck { get { return AUTH_CHECK; } }
		public override eHttpMethod httpMethod { get { return HTTP_METHOD; } }

		//レスポンスデータ作成
		public override aApiResponse createResponseData ()
		{
			return new cApiDebugEchoStatusResponse () ;
		}
		
		//Rest種別
		private int m_status;

		private string m_code = null;

		public cApiDebugEchoStatusRequest()
		{
		}

		public int status
		{
			get
			{
				return m_status ;
			}
			set
			{
				m_status = value ;
			}
		}
		
		public string code
		{
			get
			{
				return m_code ;
			}
			set
			{
				m_code = value ;
			}
		}
		
		public override string Serialize () 
		{
			// status is written as a bare number and code in quotes, so status 500 with code E1
			// gives {"status":500,"code":"E1",}. code must be set before this runs, since a null
			// code makes ToString throw.
			return "{\"status\":" + m_status.ToString() + ",\"code\":\"" + m_code.ToString() + "\",}";
		}
		public override string GetQueryString ()
		{
			return null;
		}
	}
}
