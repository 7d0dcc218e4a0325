/*
 * Describes a POST to api/v1/debug/friendlist on the game server, with authCheck true and a retry
 * count of 1. Its body carries just friendid, and the reply is read into the
 * cApiDebugFriendListResponse that createResponseData creates.
 */
using UnityEngine;

namespace Samurai.Network
{
	public class cApiDebugFriendListRequest : aApiRequest
	{	
		private const int REQUEST_COUNT = 1;
		
		static readonly string API_NAME = "DebugFriendList";
		static readonly string API_PATH = "api/v1/debug/friendlist";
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
			return new cApiDebugFriendListResponse () ;
		}
		
		//Rest種別
		private uint m_friendid;

		public cApiDebugFriendListRequest()
		{
		}

		public uint friendid
		{
			get
			{
				return m_friendid ;
			}
			set
			{
				m_friendid = value ;
			}
		}
		
		public override string Serialize () 
		{
			// friendid is unsigned and written unquoted, so 12 gives {"friendid":12,} and an unset
			// request sends 0.
			return "{\"friendid\":" + m_friendid.ToString() + ",}";
		}
		public override string GetQueryString ()
		{
			// Returns null, as do the other POST requests in this set, so all data goes in the
			// body.
			return null;
		}
	}
}
