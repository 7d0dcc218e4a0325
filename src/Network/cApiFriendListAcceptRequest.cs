/*
 * Describes a POST to the game server that applies one accept flag to several player ids at once.
 * Serialize turns the id array into a JSON array through aParam.Serialize_Arr and adds the flag,
 * GetQueryString returns null, and createResponseData supplies the cApiFriendListAcceptResponse.
 */
namespace Samurai.Network
{
	/// <summary>
	/// cApiFriendListAcceptRequest のサーバーリクエスト定義.
	/// </summary>
	public class cApiFriendListAcceptRequest:aApiRequest
	{
		private static readonly int REQUEST_COUNT = 1; ///< リトライ回数.
		private static readonly string API_NAME = "FriendListAccept"; ///< サーバーリクエスト名.
		private static readonly string API_PATH = "api/v1/friend/acceptlist"; ///< リクエストパス.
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
		/// cApiFriendListAcceptResponse のインスタンスを返却する
		/// </summary>
		override public aApiResponse createResponseData()
		{
			return new cApiFriendListAcceptResponse();
		}

		/// <summary>
		/// Starts as an empty array, so Serialize has an array to pass even when the caller never
		/// sets player_id.
		/// </summary>
		private uint[] m_player_id = new uint[0]; ///< Request[player_id] を格納するメンバー変数.
		private bool m_accept; ///< Request[accept] を格納するメンバー変数.

		/// <summary>
		/// リクエスト変数[player_id]を外部参照するためのプロパティ.
		/// </summary>
		public uint[] player_id {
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
			// A single accept value is sent for the whole array, so every listed id gets the same
			// decision in one call.
			return 
			"{" +
			"\"player_id\":" + aParam.Serialize_Arr( m_player_id, false, false ) + ","+ // player_id
			"\"accept\":" + (m_accept ? "true" : "false") + ","+ // accept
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
