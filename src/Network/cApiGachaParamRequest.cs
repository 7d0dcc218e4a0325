/*
 * Describes a parameterless GET to the game server at the lottery parameter path. Nothing goes in
 * a body or a query, and createResponseData supplies the cGachaParamResponse, which fills an array
 * of cGachaParam entries from the reply.
 */
using System;

namespace Samurai.Network
{
	/// <summary>
	/// cApiGachaParamRequest のサーバーリクエスト定義.
	/// </summary>
	public class cApiGachaParamRequest:aApiRequest
	{
		private static readonly int REQUEST_COUNT = 1; ///< リトライ回数.
		private static readonly string API_NAME = "GachaParam"; ///< サーバーリクエスト名.
		private static readonly string API_PATH = "api/v1/lottery/param"; ///< リクエストパス.
		private static readonly eServerType SERVER_TYPE = eServerType.Game; ///< リクエストするサーバーの種類.
		private static readonly bool AUTH_CHECK = true; ///< 認証チェックするかどうか.
		private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Get; ///< このリクエストで使用する Http メソッド.

		public override int retryCount { get { return REQUEST_COUNT; } }
		public override string apiName { get { return API_NAME; } }
		public override string apiPath { get { return API_PATH; } }
		public override eServerType serverType { get { return SERVER_TYPE; } }
		public override bool authCheck { get { return AUTH_CHECK; } }
		public override eHttpMethod httpMethod { get { return HTTP_METHOD; } }

		/// <summary>
		/// cApiGachaParamResponse のインスタンスを返却する
		/// </summary>
		override public aApiResponse createResponseData()
		{
			return new cApiGachaParamResponse();
		}

		/// <summary>
		/// シリアライズ.
		/// </summary>
		override public string Serialize()
		{
			// Returns null because a GET carries no body.
			return null;
		}

		/// <summary>
		/// クエリストリング取得
		/// </summary>
		override public string GetQueryString()
		{
			// Returns an empty string, not null, so the query is defined but empty.
			return String.Empty;
		}
	}
}
