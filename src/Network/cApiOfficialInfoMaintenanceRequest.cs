/*
 * Describes a GET to the maintenance-info endpoint. It differs from the other GET requests here in
 * that AUTH_CHECK is false, marking this call as not needing authentication, with one attempt and
 * no parameters.
 */
using UnityEngine;

namespace Samurai.Network {
	// メンテナンス情報取得
	public class cApiOfficialInfoMaintenanceRequest : aApiRequest {

		// ** インターフェース ***********************************

		// 設定
		private static readonly int REQUEST_COUNT = 1;
		private static readonly string API_NAME = "OfficialInfoMaintenance";
		private static readonly string API_PATH = "api/v1/officialinfo/maintenance";
		private static readonly eServerType SERVER_TYPE = eServerType.Game;
		/// <summary>
		/// False here, while every other request in this set sets it to true.
		/// </summary>
		private static readonly bool AUTH_CHECK = false;
		private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Get;
		public override int   retryCount { get { return REQUEST_COUNT; } }
		public override string apiName { get { return API_NAME; } }
		public override string apiPath { get { return API_PATH; } }
		public override eServerType serverType { get { return SERVER_TYPE; } }
		public override bool authCheck { get { return AUTH_CHECK; } }
		public override eHttpMethod httpMethod { get { return HTTP_METHOD; } }
		public override aApiResponse createResponseData() { return new cApiOfficialInfoMaintenanceResponse(); }

		// ** 抽象メソッド ***************************************

		// シリアライズ
		public override string Serialize() {
			// No body and an empty query string, since the endpoint takes no parameters.
			return null;
		}

		public override string GetQueryString(){
			return string.Empty;
		}
	}
}
