/*
 * Sends a POST that adjusts how many of each item the user holds. The caller fills item with
 * cItemParam entries, Serialize turns that array into the body under key item, and the reply is
 * read into cApiMobileItemListSetResponse.
 */
using UnityEngine;

namespace Samurai.Network {
	// ユーザーが保持しているアイテムの数を調節に使用
	public class cApiMobileItemListSetRequest : aApiRequest {

		// ** インターフェース ***********************************

		// 設定
		private static readonly int    REQUEST_COUNT   = 1;           // 通信を試みる最大回数
		private static readonly string API_NAME        = "MobileItemListSet";        // API名
		private static readonly string API_PATH        = "api/v1/item/mobileset";        // APIパス
		private static readonly eServerType SERVER_TYPE   = eServerType.Game;    // サーバーの種類
		private static readonly bool   AUTH_CHECK      = true;        // 認証
		private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Post; // http方法
		public override int              retryCount { get { return REQUEST_COUNT;}}
		public override string           apiName { get { return API_NAME;}}
		public override string           apiPath { get { return API_PATH;}}
		public override eServerType      serverType { get { return SERVER_TYPE;}}
		public override bool             authCheck { get { return AUTH_CHECK;}}
		public override eHttpMethod      httpMethod { get { return HTTP_METHOD;}}
		public override aApiResponse     createResponseData() { return new cApiMobileItemListSetResponse(); }

		// ** インスタンスプロパティ ********************************

		// アイテム
		private cItemParam[] m_item = new cItemParam[]{};
		/// <summary>
		/// Starts as an empty array, so Serialize has an array to pass even when the caller sets
		/// nothing; assigning null replaces that default.
		/// </summary>
		public cItemParam[] item { get { return this.m_item; } set { this.m_item = value; } }

		// ** インスタンスメソッド *******************************

		// ** 抽象メソッド ***************************************

		// シリアライズ
		public override string Serialize(){
			// The array's JSON comes from aParam.Serialize_ObjectArr, while the outer object is
			// assembled by hand and keeps a comma before its closing brace.
			return "{" +
				  "\"item\":" + aParam.Serialize_ObjectArr( this.m_item ) + "," +
			      "}";
		}

		// パラメータの設定
		public override string GetQueryString(){
			// Parameters go in the body, so no query string is returned.
			return null;
		}
	}
}
