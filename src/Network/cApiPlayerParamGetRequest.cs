/*
 * Describes an authenticated GET to player/param that fetches the player's parameters. It is sent
 * once with no body and an empty query string, and is answered by cApiPlayerParamGetResponse.
 */
using UnityEngine;

namespace Samurai.Network {
	// プレイヤー情報取得
	public class cApiPlayerParamGetRequest : aApiRequest {

		// ** インターフェース ***********************************

		// 設定
		private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Get;
		private static readonly int REQUEST_COUNT = 1;
		private static readonly string API_NAME = "PlayerParamGet";
		private static readonly string API_PATH = "api/v1/player/param";
		private static readonly eServerType SERVER_TYPE = eServerType.Game;
		private static readonly bool AUTH_CHECK = true;
		public override int   retryCount { get { return REQUEST_COUNT; } }
		public override string apiName { get { return API_NAME; } }
		public override string apiPath { get { return API_PATH; } }
		public override eServerType serverType { get { return SERVER_TYPE; } }
		public override bool authCheck { get { return AUTH_CHECK; } }
		public override eHttpMethod httpMethod { get { return HTTP_METHOD; } }
		public override aApiResponse createResponseData() { return new cApiPlayerParamGetResponse(); }

		// ** 抽象メソッド ***************************************

		// シリアライズ
		public override string Serialize() {
			// The GET carries no data, so there is no body to build.
			return null;
		}

		// パラメータの設定
		public override string GetQueryString(){
			return string.Empty;
		}
	}
}
