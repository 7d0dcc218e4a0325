/*
 * Builds the POST request that creates an item on the game server. The caller sets id, Serialize
 * writes it into a hand-built JSON body, and createResponseData pairs the call with
 * cApiMobileItemCreateResponse.
 */
using UnityEngine;

namespace Samurai.Network {
	// アイテム作成
	public class cApiMobileItemCreateRequest : aApiRequest {

		// ** インターフェース ***********************************

		// 設定
		private static readonly int REQUEST_COUNT = 1;
		private static readonly string API_NAME = "MobileItemCreate";
		private static readonly string API_PATH = "api/v1/pharmacy/create";
		private static readonly eServerType SERVER_TYPE = eServerType.Game;
		private static readonly bool AUTH_CHECK = true;
		private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Post;
		public override int   retryCount { get { return REQUEST_COUNT; } }
		public override string apiName { get { return API_NAME; } }
		public override string apiPath { get { return API_PATH; } }
		public override eServerType serverType { get { return SERVER_TYPE; } }
		public override bool authCheck { get { return AUTH_CHECK; } }
		public override eHttpMethod httpMethod { get { return HTTP_METHOD; } }
		public override aApiResponse createResponseData() { return new cApiMobileItemCreateResponse(); }

		// ** インスタンスメソッド *******************************

		// インスタンスプロパティ
		private uint m_id;
		/// <summary>
		/// Unsigned item id; if the caller never sets it, it stays at 0 and 0 is sent.
		/// </summary>
		public  uint id { get { return this.m_id; } set { this.m_id = value; } }

		// ** 抽象メソッド ***************************************

		// シリアライズ
		public override string Serialize() {
			// The body is concatenated by hand, so id 12 yields {"id":12,} with the comma kept
			// before the closing brace.
			return "{" +
				  "\"id\":" + this.m_id.ToString() + "," +
			      "}";
		}

		// パラメータの設定
		public override string GetQueryString(){
			// The data travels in the body, so no query string is returned.
			return null;
		}
	}
}
