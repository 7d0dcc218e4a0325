/*
 * Describes a POST to the game server at the friend cancel path that carries a single numeric id.
 * Serialize puts the id into a JSON body, GetQueryString returns null, and createResponseData
 * supplies the cApiFriendCancelResponse, whose only code is OK.
 */
namespace Samurai.Network
{
	/// <summary>
	/// cApiFriendCancelRequest のサーバーリクエスト定義.
	/// </summary>
	public class cApiFriendCancelRequest:aApiRequest
	{
		private static readonly int REQUEST_COUNT = 1; ///< リトライ回数.
		private static readonly string API_NAME = "FriendCancel"; ///< サーバーリクエスト名.
		private static readonly string API_PATH = "api/v1/friend/cancel"; ///< リクエストパス.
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
		/// cApiFriendCancelResponse のインスタンスを返却する
		/// </summary>
		override public aApiResponse createResponseData()
		{
			return new cApiFriendCancelResponse();
		}

		/// <summary>
		/// Defaults to 0 if never set, and 0 is then sent as is.
		/// </summary>
		private uint m_id; ///< Request[id] を格納するメンバー変数.

		/// <summary>
		/// リクエスト変数[id]を外部参照するためのプロパティ.
		/// </summary>
		public uint id {
			get { return m_id; }
			set { m_id = value; }
		}

		/// <summary>
		/// シリアライズ.
		/// </summary>
		override public string Serialize()
		{
			// For id 300 the body is {"id":300,}.
			return 
			"{" +
			"\"id\":" + m_id + ","+ // id
			"}";
		}

		/// <summary>
		/// クエリストリング取得
		/// </summary>
		override public string GetQueryString()
		{
			// There is no query string, because the id travels only in the body.
			return null;
		}
	}
}
