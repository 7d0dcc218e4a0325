/*
 * Sends a rune sale as an authenticated POST to the Game server with retryCount 1. The int serial
 * array is formatted into the body, and the reply goes to cApiRuneSellResponse.
 */
namespace Samurai.Network
{
	/// <summary>
	/// ルーン売却API
	/// </summary>
	public class cApiRuneSellRequest : aApiRequest
	{
		// 最大試行回数
		private static readonly int REQUEST_COUNT = 1; 
		// API名
		private static readonly string API_NAME = "RuneSell";
		// パス
		private static readonly string API_PATH = "api/v1/rune/sell";
		// サーバー種類
		private static readonly eServerType SERVER_TYPE = eServerType.Game;
		// 認証情報設定の有無
		private static readonly bool AUTH_CHECK = true;
		// HTTPメソッド種類
		private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Post;
		// 最大試行回数
		public override int retryCount
		{
			get{ return REQUEST_COUNT; }
		}
		// API名
		public override string apiName
		{
			get{ return API_NAME; }
		}
		// パス
		public override string apiPath
		{
			get{ return API_PATH; }
		}
		// サーバー種類
		public override eServerType serverType
		{
			get{ return SERVER_TYPE; }
		}
		// 認証情報設定の有無
		public override bool authCheck
		{
			get{ return AUTH_CHECK; }
		}
		// HTTPメソッド種類
		public override eHttpMethod httpMethod
		{
			get{ return HTTP_METHOD; }
		}
		// 返却用APIデータの作成
		public override aApiResponse createResponseData()
		{
			return new cApiRuneSellResponse();
		}


		// ルーンのシリアル
		private int[] m_Serials = new int[0];

		// ルーンのシリアル
		public int[] Serials
		{
			// Starts as an empty array, so an untouched request serializes an empty "Serials" list
			// unless null is assigned here.
			get{ return m_Serials; }
			set{ m_Serials = value; }
		}


		// Jsonの作成
		public override string Serialize()
		{
			// Uses the same Serialize_Arr call, with both flags false, as the rune fetch request.
			return "{"
				+ "\"Serials\":" + aParam.Serialize_Arr(m_Serials,false,false)
				+ ",}";
		}
		public override string GetQueryString()
		{
			// Returns null because the serials travel only in the body.
			return null;
		}
	}
}
