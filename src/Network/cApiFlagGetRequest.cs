/*
 * Describes a GET to the game server that reads one flag by its string key. The key travels only
 * in the query string, which GetQueryString builds with URL escaping, and createResponseData
 * supplies the cApiFlagGetResponse that receives the boolean val.
 */
using System;
using UnityEngine;

namespace Samurai.Network
{
	/// <summary>
	/// cApiFlagGetRequest のサーバーリクエスト定義.
	/// </summary>
	public class cApiFlagGetRequest:aApiRequest
	{
		private static readonly int REQUEST_COUNT = 1; ///< リトライ回数.
		private static readonly string API_NAME = "FlagGet"; ///< サーバーリクエスト名.
		private static readonly string API_PATH = "api/v1/flag/get"; ///< リクエストパス.
		private static readonly eServerType SERVER_TYPE = eServerType.Game; ///< リクエストするサーバーの種類.
		private static readonly bool AUTH_CHECK = true; ///< 認証チェックするかどうか.
		private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Get; ///< このリクエストで使用する Http メソッド.

		public override int retryCount { get { return REQUEST_COUNT; } }
		public override string apiName { get { return API_NAME; } }
		public override string apiPath { get { return API_PATH; } }
		public override eServerType serverType { get { return SERVER_TYPE; } }
		public override bool authCheck { get { return AUTH_CHECK; } }
		public override eHttpMethod httpMethod { get { return HTTP_METHOD; } }

		/// <summary>
		/// cApiFlagGetResponse のインスタンスを返却する
		/// </summary>
		override public aApiResponse createResponseData()
		{
			return new cApiFlagGetResponse();
		}

		private string m_key; ///< Request[key] を格納するメンバー変数.

		/// <summary>
		/// リクエスト変数[key]を外部参照するためのプロパティ.
		/// </summary>
		public string key {
			get { return m_key; }
			set { m_key = value; }
		}

		/// <summary>
		/// シリアライズ.
		/// </summary>
		override public string Serialize()
		{
			// A GET sends nothing as a body.
			return null;
		}

		/// <summary>
		/// クエリストリング取得
		/// </summary>
		override public string GetQueryString()
		{
			return "key=" + WWW.EscapeURL( m_key.ToString() ) + String.Empty;
		}
	}
}
