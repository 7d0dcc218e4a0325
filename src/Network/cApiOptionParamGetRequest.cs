/*
 * Describes an authenticated GET to common/optionget that fetches option parameters. It is sent
 * once with no body or query and is answered by cApiOptionParamGetResponse, which holds a single
 * cOptionParam.
 */
using UnityEngine;

namespace Samurai.Network {
	// パラメータ取得
	public class cApiOptionParamGetRequest : aApiRequest {

		// ** インターフェース ***********************************

		// 設定
		private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Get;
		private static readonly int REQUEST_COUNT = 1;
		private static readonly string API_NAME = "OptionParamGet";
		private static readonly string API_PATH = "api/v1/common/optionget";
		private static readonly eServerType SERVER_TYPE = eServerType.Game;
		private static readonly bool AUTH_CHECK = true;
		public override int   retryCount { get { return REQUEST_COUNT; } }
		public override string apiName { get { return API_NAME; } }
		public override string apiPath { get { return API_PATH; } }
		public override eServerType serverType { get { return SERVER_TYPE; } }
		public override bool authCheck { get { return AUTH_CHECK; } }
		public override eHttpMethod httpMethod { get { return HTTP_METHOD; } }
		public override aApiResponse createResponseData() { return new cApiOptionParamGetResponse(); }

		// ** 抽象メソッド ***************************************

		// シリアライズ
		public override string Serialize() {
			// Nothing is sent for this GET, so Serialize returns null and the query string is
			// empty.
			return null;
		}

		public override string GetQueryString(){
			return string.Empty;
		}
	}
}
