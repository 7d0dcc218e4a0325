/*
 * Asks for stage information on cleared point quests with a POST to pointquest. The caller sets
 * ID, Serialize writes it as a bare number in a JSON body, and cApiPointQuestStageSelectResponse
 * receives the reply.
 */
using UnityEngine;

namespace Samurai.Network {
	// 太閤賞クエストをクリアしたステージ情報取得
	public class cApiPointQuestStageSelectRequest : aApiRequest {

		// ** インターフェース ***********************************

		// 設定
		private static readonly int    REQUEST_COUNT   = 1;           // 通信を試みる最大回数
		private static readonly string API_NAME        = "PointQuestStageSelect";        // API名
		private static readonly string API_PATH        = "api/v1/pointquest";        // APIパス
		private static readonly eServerType SERVER_TYPE   = eServerType.Game;    // サーバーの種類
		private static readonly bool   AUTH_CHECK      = true;        // 認証
		private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Post; // http方法
		public override int              retryCount { get { return REQUEST_COUNT;}}
		public override string           apiName { get { return API_NAME;}}
		public override string           apiPath { get { return API_PATH;}}
		public override eServerType      serverType { get { return SERVER_TYPE;}}
		public override bool             authCheck { get { return AUTH_CHECK;}}
		public override eHttpMethod      httpMethod { get { return HTTP_METHOD;}}
		public override aApiResponse     createResponseData() { return new cApiPointQuestStageSelectResponse(); }

		// ** インスタンスプロパティ ********************************

		// ポイントクエストの列挙用ID
		private int m_ID = 0;
		/// <summary>
		/// Defaults to 0, so a request sent without setting ID carries 0.
		/// </summary>
		public  int ID { get { return this.m_ID; } set { this.m_ID = value; } }

		// ** インスタンスメソッド *******************************

		// ** 抽象メソッド ***************************************

		// シリアライズ
		public override string Serialize(){
			// ID 3 gives {"ID":3,}; because int.ToString is used, a negative ID keeps its minus
			// sign and is not quoted.
			return "{" +
				  "\"ID\":" + this.m_ID.ToString() + "," +
			      "}";
		}

		// パラメータの設定
		public override string GetQueryString(){
			// The ID travels in the body, so no query string is returned.
			return null;
		}
	}
}
