/*
 * Describes a POST to the game server that updates facility shop items for one shop. The static
 * settings feed the overridden properties, Serialize builds the JSON body from ShopID, and
 * createResponseData supplies the cApiFacilityShopItemUpdateResponse that receives the reply.
 * GetQueryString returns null because the only parameter travels in the body.
 */
namespace Samurai.Network
{
	/// <summary>
	/// cApiFacilityShopItemUpdateRequest のサーバーリクエスト定義.
	/// </summary>
	public class cApiFacilityShopItemUpdateRequest:aApiRequest
	{
		private static readonly int REQUEST_COUNT = 1; ///< リトライ回数.
		private static readonly string API_NAME = "FacilityShopItemUpdate"; ///< サーバーリクエスト名.
		private static readonly string API_PATH = "api/v1/facilityshop/update"; ///< リクエストパス.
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
		/// cApiFacilityShopItemUpdateResponse のインスタンスを返却する
		/// </summary>
		override public aApiResponse createResponseData()
		{
			return new cApiFacilityShopItemUpdateResponse();
		}

		private uint m_ShopID; ///< Request[ShopID] を格納するメンバー変数.

		/// <summary>
		/// リクエスト変数[ShopID]を外部参照するためのプロパティ.
		/// </summary>
		public uint ShopID {
			get { return m_ShopID; }
			set { m_ShopID = value; }
		}

		/// <summary>
		/// シリアライズ.
		/// </summary>
		override public string Serialize()
		{
			// Built by string concatenation, with the uint printed in decimal: ShopID 12 gives
			// {"ShopID":12,}, and an unset ShopID sends 0.
			return 
			"{" +
			"\"ShopID\":" + m_ShopID + ","+ // ShopID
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
