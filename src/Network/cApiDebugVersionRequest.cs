/*
 * Describes the debug version-check API call. It is a POST to api/v1/debug/version on the game
 * server with an auth check and a retry count of 1. Its response object is a
 * cApiDebugVersionResponse.
 */
namespace Samurai.Network
{
	using UnityEngine;
	using LitJson;

	/// デバッグ用バージョン確認のリクエスト
	public class cApiDebugVersionRequest : aApiRequest
	{
		static readonly int REQUEST_COUNT = 1;

		static readonly string API_NAME   = "DebugVersion"; 
		static readonly string API_PATH   = "api/v1/debug/version"; 
		static readonly eServerType SERVER_TYPE = eServerType.Game; 
		static readonly bool AUTH_CHECK = true;
		static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Post;

		public override int    retryCount {get {return REQUEST_COUNT;}}
		public override string apiName { get { return API_NAME; } }
		public override string apiPath { get { return API_PATH; } }
		public override eServerType serverType { get { return SERVER_TYPE; } }
		public override bool authCheck { get { return AUTH_CHECK; } }
		public override eHttpMethod httpMethod { get{ return HTTP_METHOD; } }

		public override aApiResponse createResponseData()
		{
			return new cApiDebugVersionResponse();
		}

		public override string Serialize()
		{
			// The body is always an empty JSON object, so the request carries no parameters.
			return "{}";
		}
	}
}
