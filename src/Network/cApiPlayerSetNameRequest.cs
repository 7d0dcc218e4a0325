/*
 * Registers a user name with a POST to player/name. The caller sets name, Serialize places it
 * between quotes in a hand-built JSON body, and the reply, carrying a name field, is read by
 * cApiPlayerSetNameResponse.
 */
using UnityEngine;

namespace Samurai.Network {
	// ユーザー名登録
	public class cApiPlayerSetNameRequest : aApiRequest {

		// ** インターフェース ***********************************

		// 設定
		private static readonly int    REQUEST_COUNT   = 1;           // 通信を試みる最大回数
		private static readonly string API_NAME        = "PlayerSetName";        // API名
		private static readonly string API_PATH        = "api/v1/player/name";        // APIパス
		private static readonly eServerType SERVER_TYPE   = eServerType.Game;    // サーバーの種類
		private static readonly bool   AUTH_CHECK      = true;        // 認証
		private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Post; // http方法
		public override int              retryCount { get { return REQUEST_COUNT;}}
		public override string           apiName { get { return API_NAME;}}
		public override string           apiPath { get { return API_PATH;}}
		public override eServerType      serverType { get { return SERVER_TYPE;}}
		public override bool             authCheck { get { return AUTH_CHECK;}}
		public override eHttpMethod      httpMethod { get { return HTTP_METHOD;}}
		public override aApiResponse     createResponseData() { return new cApiPlayerSetNameResponse(); }

		// ** インスタンスプロパティ ********************************

		// ユーザー名
		private string m_name;
		/// <summary>
		/// Must be set before Serialize, because calling ToString on a null name throws.
		/// </summary>
		public  string name { get { return this.m_name; } set { this.m_name = value; } }

		// ** インスタンスメソッド *******************************

		// ** 抽象メソッド ***************************************

		// シリアライズ
		public override string Serialize(){
			// The name is inserted between quotes as given, so abc gives {"name":"abc",} with the
			// comma kept before the brace.
			return "{" +
				  "\"name\":\"" + this.m_name.ToString() + "\"," +
			      "}";
		}

		// パラメータの設定
		public override string GetQueryString(){
			// The name travels in the body, so no query string is returned.
			return null;
		}
	}
}
