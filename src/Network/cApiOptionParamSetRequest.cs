/*
 * Sends option parameters to common/optionset by POST. The caller assigns Param, Serialize nests
 * that object's own serialized form under key Param, and the reply is parsed by
 * cApiOptionParamSetResponse.
 */
using UnityEngine;

namespace Samurai.Network {
	// パラメータ設定
	public class cApiOptionParamSetRequest : aApiRequest {

		// ** インターフェース ***********************************

		// 設定
		private static readonly int    REQUEST_COUNT   = 1;           // 通信を試みる最大回数
		private static readonly string API_NAME        = "OptionParamSet";        // API名
		private static readonly string API_PATH        = "api/v1/common/optionset";        // APIパス
		private static readonly eServerType SERVER_TYPE   = eServerType.Game;    // サーバーの種類
		private static readonly bool   AUTH_CHECK      = true;        // 認証
		private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Post; // http方法
		public override int              retryCount { get { return REQUEST_COUNT;}}
		public override string           apiName { get { return API_NAME;}}
		public override string           apiPath { get { return API_PATH;}}
		public override eServerType      serverType { get { return SERVER_TYPE;}}
		public override bool             authCheck { get { return AUTH_CHECK;}}
		public override eHttpMethod      httpMethod { get { return HTTP_METHOD;}}
		public override aApiResponse     createResponseData() { return new cApiOptionParamSetResponse(); }

		// ** インスタンスプロパティ ********************************

		// パラメータ
		private cOptionParam m_Param;
		/// <summary>
		/// No default is set, so Param stays null until assigned.
		/// </summary>
		public  cOptionParam Param { get { return this.m_Param; } set { this.m_Param = value; } }

		// ** インスタンスメソッド *******************************

		// ** 抽象メソッド ***************************************

		// シリアライズ
		public override string Serialize(){
			// A null Param is written as the literal null rather than throwing; otherwise the body
			// is {"Param":<output of cOptionParam.Serialize>,} with the comma kept before the
			// brace.
			return "{" +
				  "\"Param\":" + (this.m_Param != null ? this.m_Param.Serialize() : "null") + "," +
			      "}";
		}

		// パラメータの設定
		public override string GetQueryString(){
			// Options travel in the body, so no query string is returned.
			return null;
		}
	}
}
