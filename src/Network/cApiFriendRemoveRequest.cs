/*
 * Describes a POST to the game server that removes one friend, given by player id. Serialize
 * writes the id into a JSON body, GetQueryString returns null, and createResponseData supplies the
 * cApiFriendRemoveResponse, which has a separate code for a friend who is already removed.
 */
namespace Samurai.Network
{
	/// <summary>
	/// cApiFriendRemoveRequest のサーバーリクエスト定義.
	/// </summary>
	public class cApiFriendRemoveRequest:aApiRequest
	{
		private static readonly int REQUEST_COUNT = 1; ///< リトライ回数.
		private static readonly string API_NAME = "FriendRemove"; ///< サーバーリクエスト名.
		private static readonly string API_PATH = "api/v1/friend/remove"; ///< リクエストパス.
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
		/// cApiFriendRemoveResponse のインスタンスを返却する
		/// </summary>
		override public aApiResponse createResponseData()
		{
			return new cApiFriendRemoveResponse();
		}

		private uint m_player_id; ///< Request[player_id] を格納するメンバー変数.

		/// <summary>
		/// リクエスト変数[player_id]を外部参照するためのプロパティ.
		/// </summary>
		public uint player_id {
			get { return m_player_id; }
			set { m_player_id = value; }
		}

		/// <summary>
		/// シリアライズ.
		/// </summary>
		override public string Serialize()
		{
			// player_id 7 gives {"player_id":7,}, and an unset id sends 0.
			return 
			"{" +
			"\"player_id\":" + m_player_id + ","+ // player_id
			"}";
		}

		/// <summary>
		/// クエリストリング取得
		/// </summary>
		override public string GetQueryString()
		{
			// Returns null because the POST body already carries the only parameter.
			return null;
		}
	}
}
