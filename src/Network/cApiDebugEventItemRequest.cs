/*
 * Describes a POST to api/v1/debug/eventitem on the game server, with authCheck true and a retry
 * count of 1. It carries an unsigned id and an integer items value in the JSON body and reads the
 * reply into a cApiDebugEventItemResponse.
 */
using UnityEngine;

namespace Samurai.Network
{
	public class cApiDebugEventItemRequest : aApiRequest
	{	
		private const int REQUEST_COUNT = 1;
		
		static readonly string API_NAME = "DebugEventItem";
		static readonly string API_PATH = "api/v1/debug/eventitem";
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
			return new cApiDebugEventItemResponse () ;
		}
		
		//Rest種別
		private uint m_id;

		private int m_items;

		public cApiDebugEventItemRequest()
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
		
		public int items
		{
			get
			{
				return m_items ;
			}
			set
			{
				m_items = value ;
			}
		}
		
		public override string Serialize () 
		{
			// Both values are numbers and go in unquoted, so id 7 with items 3 gives
			// {"id":7,"items":3,}. items is a single int here, not a list.
			return "{\"id\":" + m_id.ToString() + ",\"items\":" + m_items.ToString() + ",}";
		}
		public override string GetQueryString ()
		{
			return null;
		}
	}
}
