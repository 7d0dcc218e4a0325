/*
 * Describes a GET to the game server that fetches the facility shop list and takes no parameters.
 * The static settings feed the overridden properties, createResponseData supplies the
 * cApiFacilityShopListGetResponse for the reply, and neither Serialize nor GetQueryString carries
 * any data.
 */
using System;

namespace Samurai.Network
{
	/// <summary>
	/// cApiFacilityShopListGetRequest のサーバーリクエスト定義.
	/// </summary>
	public class cApiFacilityShopListGetRequest:aApiRequest
	{
		private static readonly int REQUEST_COUNT = 1; ///< リトライ回数.
		private static readonly string API_NAME = "FacilityShopListGet"; ///< サーバーリクエスト名.
		private static readonly string API_PATH = "api/v1/facilityshop/shoplist"; ///< リクエストパス.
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
		/// cApiFacilityShopListGetResponse のインスタンスを返却する
		/// </summary>
		override public aApiResponse createResponseData()
		{
			return new cApiFacilityShopListGetResponse();
		}

		/// <summary>
		/// シリアライズ.
		/// </summary>
		override public string Serialize()
		{
			// A GET sends no body, so this returns null.
			return null;
		}

		/// <summary>
		/// クエリストリング取得
		/// </summary>
		override public string GetQueryString()
		{
			// Returns an empty string rather than the null that the POST requests here return, so
			// this GET still has a defined query, just an empty one.
			return String.Empty;
		}
	}
}
