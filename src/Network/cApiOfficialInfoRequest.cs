/*
 * Describes an authenticated GET to the official-info endpoint that fetches the bulletin board
 * article list. It uses one attempt, no body and no query parameters, and the reply goes into
 * cApiOfficialInfoResponse.
 */
using UnityEngine;

namespace Samurai.Network {
	// 掲示板記事リスト取得
	public class cApiOfficialInfoRequest : aApiRequest {

		// ** インターフェース ***********************************

		// 設定
		private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Get;
		private static readonly int REQUEST_COUNT = 1;
		private static readonly string API_NAME = "OfficialInfo";
		private static readonly string API_PATH = "api/v1/officialinfo";
		private static readonly eServerType SERVER_TYPE = eServerType.Game;
		private static readonly bool AUTH_CHECK = true;
		public override int   retryCount { get { return REQUEST_COUNT; } }
		public override string apiName { get { return API_NAME; } }
		public override string apiPath { get { return API_PATH; } }
		public override eServerType serverType { get { return SERVER_TYPE; } }
		public override bool authCheck { get { return AUTH_CHECK; } }
		public override eHttpMethod httpMethod { get { return HTTP_METHOD; } }
		public override aApiResponse createResponseData() { return new cApiOfficialInfoResponse(); }

		// ** 抽象メソッド ***************************************

		// シリアライズ
		public override string Serialize() {
			// Returns null because the GET sends no body; GetQueryString below returns an empty
			// string, not null.
			return null;
		}

		public override string GetQueryString(){
			return string.Empty;
		}
	}
}
