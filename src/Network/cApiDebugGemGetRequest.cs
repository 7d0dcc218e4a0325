/*
 * Describes a POST to api/v1/debug/gemget on the game server, with authCheck true and a retry
 * count of 1. It sends a single integer count in the JSON body and reads the reply into a
 * cApiDebugGemGetResponse.
 */
using UnityEngine;

namespace Samurai.Network
{
	public class cApiDebugGemGetRequest : aApiRequest
	{	
		private const int REQUEST_COUNT = 1;
		
		static readonly string API_NAME = "DebugGemGet";
		static readonly string API_PATH = "api/v1/debug/gemget";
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
			return new cApiDebugGemGetResponse () ;
		}
		
		//Rest種別
		private int m_count;

		public cApiDebugGemGetRequest()
		{
		}

		public int count
		{
			get
			{
				return m_count ;
			}
			set
			{
				m_count = value ;
			}
		}
		
		public override string Serialize () 
		{
			// count is a signed int written as a bare number, so 100 gives {"count":100,} and a
			// negative value goes through with its minus sign.
			return "{\"count\":" + m_count.ToString() + ",}";
		}
		public override string GetQueryString ()
		{
			return null;
		}
	}
}
