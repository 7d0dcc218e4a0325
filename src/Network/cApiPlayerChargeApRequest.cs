/*
 * Describes an authenticated POST to player/charge that restores AP. It takes no parameters, and
 * the reply with the new AP and gem counts is read into cApiPlayerChargeApResponse.
 */
using UnityEngine;

namespace Samurai.Network {
	// Apの回復
	public class cApiPlayerChargeApRequest : aApiRequest {

		// ** インターフェース ***********************************

		// 設定
		private static readonly int    REQUEST_COUNT   = 1;           // 通信を試みる最大回数
		private static readonly string API_NAME        = "PlayerChargeAp";        // API名
		private static readonly string API_PATH        = "api/v1/player/charge";        // APIパス
		private static readonly eServerType SERVER_TYPE   = eServerType.Game;    // サーバーの種類
		private static readonly bool   AUTH_CHECK      = true;        // 認証
		private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Post;           // http方法
		public override int              retryCount { get { return REQUEST_COUNT;}}
		public override string           apiName { get { return API_NAME;}}
		public override string           apiPath { get { return API_PATH;}}
		public override eServerType      serverType { get { return SERVER_TYPE;}}
		public override bool             authCheck { get { return AUTH_CHECK;}}
		public override eHttpMethod      httpMethod { get { return HTTP_METHOD;}}
		public override aApiResponse     createResponseData() { return new cApiPlayerChargeApResponse(); }

		// ** 抽象メソッド ***************************************

		// シリアライズ
		public override string Serialize(){
			// An empty JSON object is sent as the POST body, unlike the GET requests here, which
			// return null from Serialize.
			return "{}";
		}

		// パラメータの設定
		public override string GetQueryString(){
			// Nothing goes in the query string, so null is returned.
			return null;
		}
	}
}
