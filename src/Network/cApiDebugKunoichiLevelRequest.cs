/*
 * Describes a POST to api/v1/debug/kunoichilevel on the game server, with authCheck true and a
 * retry count of 1. The caller sets an unsigned id and a signed level, and Serialize writes them
 * as the JSON body. createResponseData supplies a cApiDebugKunoichiLevelResponse for the reply.
 */
using UnityEngine;

namespace Samurai.Network
{
	public class cApiDebugKunoichiLevelRequest : aApiRequest
	{	
		private const int REQUEST_COUNT = 1;
		
		static readonly string API_NAME = "DebugKunoichiLevel";
		static readonly string API_PATH = "api/v1/debug/kunoichilevel";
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
			return new cApiDebugKunoichiLevelResponse () ;
		}
		
		//Rest種別
		private uint m_id;

		private int m_level;

		public cApiDebugKunoichiLevelRequest()
		{
		}

		public uint id
		{
			get
			{
				return m_id ;
			}
			set
			{
				m_id = value ;
			}
		}
		
		public int level
		{
			get
			{
				return m_level ;
			}
			set
			{
				m_level = value ;
			}
		}
		
		public override string Serialize () 
		{
			// Both values go in as bare numbers, id first, so id 3 with level 10 gives
			// {"id":3,"level":10,}. Because level is signed, a negative number goes through
			// unchanged.
			return "{\"id\":" + m_id.ToString() + ",\"level\":" + m_level.ToString() + ",}";
		}
		public override string GetQueryString ()
		{
			return null;
		}
	}
}
