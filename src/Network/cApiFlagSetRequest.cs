/*
 * Describes a POST to the game server that sets one flag, identified by a string key, to true or
 * false. Serialize writes both values into a JSON body, GetQueryString returns null, and
 * createResponseData supplies the cApiFlagSetResponse that receives the result code.
 */
namespace Samurai.Network
{
	/// <summary>
	/// cApiFlagSetRequest のサーバーリクエスト定義.
	/// </summary>
	public class cApiFlagSetRequest:aApiRequest
	{
		private static readonly int REQUEST_COUNT = 1; ///< リトライ回数.
		private static readonly string API_NAME = "FlagSet"; ///< サーバーリクエスト名.
		private static readonly string API_PATH = "api/v1/flag/set"; ///< リクエストパス.
		private static readonly eServerType SERVER_TYPE = eServerType.Game; ///< リクエストするサーバーの種類.
		private static readonly bool AUTH_CHECK = true; ///< 認証チェックするかどうか.
		private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Post; ///< このリクエストで使用する Http メソッド.

		public override int retryCount { get { return REQUEST_COUNT; } }
		public override string apiName { get { return API_NAME; } }
		public override string apiPath { get { return API_PATH; } }
		public override eServerType serverType { get { return SERVER_TYPE; } }
		public override bool authCheck { get { return AUTH_CHECK; } }
		public override eHttpMethod httpMethod { get { return HTTP_METHOD; } }

		/// <summary>
		/// cApiFlagSetResponse のインスタンスを返却する
		/// </summary>
		override public aApiResponse createResponseData()
		{
			return new cApiFlagSetResponse();
		}

		private string m_key; ///< Request[key] を格納するメンバー変数.
		private bool m_val; ///< Request[val] を格納するメンバー変数.

		/// <summary>
		/// リクエスト変数[key]を外部参照するためのプロパティ.
		/// </summary>
		public string key {
			get { return m_key; }
			set { m_key = value; }
		}
		
		/// <summary>
		/// リクエスト変数[val]を外部参照するためのプロパティ.
		/// </summary>
		public bool val {
			get { return m_val; }
			set { m_val = value; }
		}

		/// <summary>
		/// シリアライズ.
		/// </summary>
		override public string Serialize()
		{
			// m_key must be non-null, since calling ToString on null throws, and it is placed
			// between quotes exactly as given. The bool is written as the JSON literal true or
			// false, so key flag1 with val true gives {"key":"flag1","val":true,}.
			return 
			"{" +
			"\"key\":\"" + m_key.ToString() + "\"," + // key
			"\"val\":" + (m_val ? "true" : "false") + ","+ // val
			"}";
		}

		/// <summary>
		/// クエリストリング取得
		/// </summary>
		override public string GetQueryString()
		{
			return null;
		}
	}
}
