/*
 * Registers a profile comment by POST to player/profile. The caller sets comment, Serialize writes
 * it between quotes into a hand-built JSON body, and cApiPlayerSetProfileResponse reads the reply.
 */
using UnityEngine;

namespace Samurai.Network {
	// プロファイル登録
	public class cApiPlayerSetProfileRequest : aApiRequest {

		// ** インターフェース ***********************************

		// 設定
		private static readonly int    REQUEST_COUNT   = 1;           // 通信を試みる最大回数
		private static readonly string API_NAME        = "PlayerSetProfile";        // API名
		private static readonly string API_PATH        = "api/v1/player/profile";        // APIパス
		private static readonly eServerType SERVER_TYPE   = eServerType.Game;    // サーバーの種類
		private static readonly bool   AUTH_CHECK      = true;        // 認証
		private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Post; // http方法
		public override int              retryCount { get { return REQUEST_COUNT;}}
		public override string           apiName { get { return API_NAME;}}
		public override string           apiPath { get { return API_PATH;}}
		public override eServerType      serverType { get { return SERVER_TYPE;}}
		public override bool             authCheck { get { return AUTH_CHECK;}}
		public override eHttpMethod      httpMethod { get { return HTTP_METHOD;}}
		public override aApiResponse     createResponseData() { return new cApiPlayerSetProfileResponse(); }

		// ** インスタンスプロパティ ********************************

		// コメント
		private string m_comment;
		/// <summary>
		/// Needs a value before Serialize runs, since calling ToString on a null comment throws.
		/// </summary>
		public  string comment { get { return this.m_comment; } set { this.m_comment = value; } }

		// ** インスタンスメソッド *******************************

		// ** 抽象メソッド ***************************************

		// シリアライズ
		public override string Serialize(){
			// For the comment hi the body is {"comment":"hi",}; the text is inserted exactly as
			// given.
			return "{" +
				  "\"comment\":\"" + this.m_comment.ToString() + "\"," +
			      "}";
		}

		// パラメータの設定
		public override string GetQueryString(){
			// The comment travels in the body, so no query string is returned.
			return null;
		}
	}
}
