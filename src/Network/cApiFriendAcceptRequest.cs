/*
 * Describes a POST to the game server that sends one player id together with an accept flag.
 * Serialize writes both into a JSON body, and createResponseData supplies the
 * cApiFriendAcceptResponse, whose codes include a limit on either side and an already-registered
 * case.
 */
namespace Samurai.Network
{
	/// <summary>
	/// cApiFriendAcceptRequest のサーバーリクエスト定義.
	/// </summary>
	public class cApiFriendAcceptRequest:aApiRequest
	{
		private static readonly int REQUEST_COUNT = 1; ///< リトライ回数.
		private static readonly string API_NAME = "FriendAccept"; ///< サーバーリクエスト名.
		private static readonly string API_PATH = "api/v1/friend/accept"; ///< リクエストパス.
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
		/// cApiFriendAcceptResponse のインスタンスを返却する
		/// </summary>
		override public aApiResponse createResponseData()
		{
			return new cApiFriendAcceptResponse();
		}

		private uint m_player_id; ///< Request[player_id] を格納するメンバー変数.
		private bool m_accept; ///< Request[accept] を格納するメンバー変数.

		/// <summary>
		/// リクエスト変数[player_id]を外部参照するためのプロパティ.
		/// </summary>
		public uint player_id {
			get { return m_player_id; }
			set { m_player_id = value; }
		}
		
		/// <summary>
		/// リクエスト変数[accept]を外部参照するためのプロパティ.
		/// </summary>
		public bool accept {
			get { return m_accept; }
			set { m_accept = value; }
		}

		/// <summary>
		/// シリアライズ.
		/// </summary>
		override public string Serialize()
		{
			// The uint id is printed in decimal and the bool as a JSON literal, so player_id 7
			// with accept false gives {"player_id":7,"accept":false,}.
			return 
			"{" +
			"\"player_id\":" + m_player_id + ","+ // player_id
			"\"accept\":" + (m_accept ? "true" : "false") + ","+ // accept
			"}";
		}

		/// <summary>
		/// クエリストリング取得
		/// </summary>
		override public string GetQueryString()
		{
			// Returns null because every parameter is already in the POST body.
			return null;
		}
	}
}
