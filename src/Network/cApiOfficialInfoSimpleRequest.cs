/*
 * Describes an authenticated GET to the officialinfo/simple endpoint, which asks how new the
 * bulletin board articles are. It takes no parameters and pairs with
 * cApiOfficialInfoSimpleResponse, whose reply carries only the newest article id.
 */
using UnityEngine;

namespace Samurai.Network {
	// 掲示板記事の新しさリクエスト
	public class cApiOfficialInfoSimpleRequest : aApiRequest {

		// ** インターフェース ***********************************

		// 設定
		private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Get;
		private static readonly int REQUEST_COUNT = 1;
		private static readonly string API_NAME = "OfficialInfoSimple";
		private static readonly string API_PATH = "api/v1/officialinfo/simple";
		private static readonly eServerType SERVER_TYPE = eServerType.Game;
		private static readonly bool AUTH_CHECK = true;
		public override int   retryCount { get { return REQUEST_COUNT; } }
		public override string apiName { get { return API_NAME; } }
		public override string apiPath { get { return API_PATH; } }
		public override eServerType serverType { get { return SERVER_TYPE; } }
		public override bool authCheck { get { return AUTH_CHECK; } }
		public override eHttpMethod httpMethod { get { return HTTP_METHOD; } }
		public override aApiResponse createResponseData() { return new cApiOfficialInfoSimpleResponse(); }

		// ** 抽象メソッド ***************************************

		// シリアライズ
		public override string Serialize() {
			// No request body for this GET, and the query string below is empty.
			return null;
		}

		public override string GetQueryString(){
			return string.Empty;
		}
	}
}
