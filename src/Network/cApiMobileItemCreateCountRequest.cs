/*
 * Describes a parameterless GET to the game server's pharmacy create-count endpoint. The static
 * settings feed the overridden properties: one attempt, with authentication required.
 * createResponseData supplies the matching response object to deserialize into.
 */
using UnityEngine;

namespace Samurai.Network {
	// アイテムを作成できる数の取得
	public class cApiMobileItemCreateCountRequest : aApiRequest {

		// ** インターフェース ***********************************

		// 設定
		private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Get;
		private static readonly int REQUEST_COUNT = 1;
		private static readonly string API_NAME = "MobileItemCreateCount";
		private static readonly string API_PATH = "api/v1/pharmacy/createcount";
		private static readonly eServerType SERVER_TYPE = eServerType.Game;
		private static readonly bool AUTH_CHECK = true;
		public override int   retryCount { get { return REQUEST_COUNT; } }
		public override string apiName { get { return API_NAME; } }
		public override string apiPath { get { return API_PATH; } }
		public override eServerType serverType { get { return SERVER_TYPE; } }
		public override bool authCheck { get { return AUTH_CHECK; } }
		public override eHttpMethod httpMethod { get { return HTTP_METHOD; } }
		public override aApiResponse createResponseData() { return new cApiMobileItemCreateCountResponse(); }

		// ** 抽象メソッド ***************************************

		// シリアライズ
		public override string Serialize() {
			// A GET here sends no body, so Serialize returns null, while the query string below is
			// empty rather than null.
			return null;
		}

		public override string GetQueryString(){
			return string.Empty;
		}
	}
}
