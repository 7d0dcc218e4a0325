/*
 * Describes a GET to the game server at the friend list path, keyed by a numeric id sent in the
 * query string. Serialize returns null because a GET carries no body, and createResponseData
 * supplies the cApiFriendListGetResponse, whose friends array is filled from the reply.
 */
using System;

namespace Samurai.Network
{
	/// <summary>
	/// cApiFriendListGetRequest のサーバーリクエスト定義.
	/// </summary>
	public class cApiFriendListGetRequest:aApiRequest
	{
		private static readonly int REQUEST_COUNT = 1; ///< リトライ回数.
		private static readonly string API_NAME = "FriendListGet"; ///< サーバーリクエスト名.
		private static readonly string API_PATH = "api/v1/friend/list"; ///< リクエストパス.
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
		/// cApiFriendListGetResponse のインスタンスを返却する
		/// </summary>
		override public aApiResponse createResponseData()
		{
			return new cApiFriendListGetResponse();
		}

		/// <summary>
		/// Left at 0 unless the caller sets it, in which case id=0 is sent.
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
			return null;
		}

		/// <summary>
		/// クエリストリング取得
		/// </summary>
		override public string GetQueryString()
		{
			// Built the same way as the single friend lookup: id 42 gives id=42, and the appended
			// String.Empty changes nothing.
			return "id=" + m_id + String.Empty;
		}
	}
}
