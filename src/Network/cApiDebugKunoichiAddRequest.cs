/*
 * Describes a POST to api/v1/debug/kunoichiadd on the game server, with authCheck true and a retry
 * count of 1. It sends one unsigned kunoid in the JSON body and reads the reply into a
 * cApiDebugKunoichiAddResponse.
 */
using UnityEngine;

namespace Samurai.Network
{
	public class cApiDebugKunoichiAddRequest : aApiRequest
	{	
		private const int REQUEST_COUNT = 1;
		
		static readonly string API_NAME = "DebugKunoichiAdd";
		static readonly string API_PATH = "api/v1/debug/kunoichiadd";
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
			return new cApiDebugKunoichiAddResponse () ;
		}
		
		//Rest種別
		private uint m_kunoid;

		public cApiDebugKunoichiAddRequest()
		{
		}

		public uint kunoid
		{
			get
			{
				return m_kunoid ;
			}
			set
			{
				m_kunoid = value ;
			}
		}
		
		public override string Serialize () 
		{
			// kunoid is written unquoted, so 5 gives {"kunoid":5,}. The body has the same shape as
			// the kunoichidel request, so only apiName and apiPath tell the two apart.
			return "{\"kunoid\":" + m_kunoid.ToString() + ",}";
		}
		public override string GetQueryString ()
		{
			return null;
		}
	}
}
