/*
 * Describes a parameterless GET to the game server whose reply fills
 * cApiFriendRequestGetResponse.count. Serialize returns null and GetQueryString returns an empty
 * string, so nothing is sent besides the path.
 */
using System;

namespace Samurai.Network
{
	/// <summary>
	/// cApiFriendRequestGetRequest のサーバーリクエスト定義.
	/// </summary>
	public class cApiFriendRequestGetRequest:aApiRequest
	{
		private static readonly int REQUEST_COUNT = 1; ///< リトライ回数.
		private static readonly string API_NAME = "FriendRequestGet"; ///< サーバーリクエスト名.
		private static readonly string API_PATH = "api/v1/friend/requestget"; ///< リクエストパス.
		private static readonly eServerType SERVER_TYPE = eServerType.Game; ///< リクエストするサーバーの種類.
		/// <summary>
		/// Unlike every other request here, this one sets the authentication check to false, and
		/// the authCheck property passes that value on.
		/// </summary>
		private static readonly bool AUTH_CHECK = false; ///< 認証チェックするかどうか.
		private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Get; ///< このリクエストで使用する Http メソッド.

		public override int retryCount { get { return REQUEST_COUNT; } }
		public override string apiName { get { return API_NAME; } }
		public override string apiPath { get { return API_PATH; } }
		public override eServerType serverType { get { return SERVER_TYPE; } }
		public override bool authCheck { get { return AUTH_CHECK; } }
		public override eHttpMethod httpMethod { get { return HTTP_METHOD; } }

		/// <summary>
		/// cApiFriendRequestGetResponse のインスタンスを返却する
		/// </summary>
		override public aApiResponse createResponseData()
		{
			return new cApiFriendRequestGetResponse();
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
			return String.Empty;
		}
	}
}
