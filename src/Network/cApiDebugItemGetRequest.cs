/*
 * Describes a POST to api/v1/debug/itemget on the game server, with authCheck true and a retry
 * count of 1. It sends an array of cItemParam and reads the reply into a cApiDebugItemGetResponse.
 */
using UnityEngine;

namespace Samurai.Network
{
	public class cApiDebugItemGetRequest : aApiRequest
	{	
		private const int REQUEST_COUNT = 1;
		
		static readonly string API_NAME = "DebugItemGet";
		static readonly string API_PATH = "api/v1/debug/itemget";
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
			return new cApiDebugItemGetResponse () ;
		}
		
		//Rest種別
		private cItemParam[] m_items = new cItemParam[0] ;

		public cApiDebugItemGetRequest()
		{
		}

		public cItemParam[] items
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
			// items is turned into a JSON array by aParam.Serialize_ObjectArr and placed under the
			// items key. The field starts as an empty array, so a request sent without setting it
			// passes that empty array, not null, to Serialize_ObjectArr.
			return "{\"items\":" + aParam.Serialize_ObjectArr(m_items) + ",}";
		}
		public override string GetQueryString ()
		{
			return null;
		}
	}
}
