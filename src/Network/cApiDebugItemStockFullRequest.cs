/*
 * Describes a GET to api/v1/debug/itemstockfull on the game server, with authCheck true and a
 * retry count of 1. It takes no inputs, so Serialize returns null and GetQueryString returns an
 * empty string. The reply goes into a cApiDebugItemStockFullResponse.
 */
using UnityEngine;

namespace Samurai.Network
{
	public class cApiDebugItemStockFullRequest : aApiRequest
	{	
		private const int REQUEST_COUNT = 1;
		
		static readonly string API_NAME = "DebugItemStockFull";
		static readonly string API_PATH = "api/v1/debug/itemstockfull";
		static readonly eServerType SERVER_TYPE = eServerType.Game;
		static readonly bool AUTH_CHECK = true;
		static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Get;

		public override int retryCount { get { return REQUEST_COUNT; } }
		public override string apiName { get { return API_NAME; } }
		public override string apiPath { get { return API_PATH; } }
		public override eServerType serverType { get { return SERVER_TYPE; } }
		public override bool authCheck { get { return AUTH_CHECK; } }
		public override eHttpMethod httpMethod { get { return HTTP_METHOD; } }

		//レスポンスデータ作成
		public override aApiResponse createResponseData ()
		{
			return new cApiDebugItemStockFullResponse () ;
		}
		
		public cApiDebugItemStockFullRequest()
		{
		}

		//Rest種別
		public override string Serialize () 
		{
			return null;
		}
		public override string GetQueryString ()
		{
			// An empty string rather than the null the POST requests here return, as this GET has
			// no parameters to add.
			return string.Empty;
		}
	}
}
