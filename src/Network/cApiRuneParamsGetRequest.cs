/*
 * Asks the Game server for several runes at once through an authenticated POST with retryCount 1.
 * The caller's serial list is written into the JSON body, and the reply is read into
 * cApiRuneParamsGetResponse.
 */
namespace Samurai.Network
{
	/// <summary>
	/// ルーン複数取得API
	/// </summary>
	public class cApiRuneParamsGetRequest : aApiRequest
	{
		// 最大試行回数
		private static readonly int REQUEST_COUNT = 1; 
		// API名
		private static readonly string API_NAME = "RuneParamsGet";
		// パス
		private static readonly string API_PATH = "api/v1/rune/params";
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
			return new cApiRuneParamsGetResponse();
		}


		// ルーンのシリアルID
		private int[] m_Serials = new int[0];

		// ルーンのシリアルID
		public int[] Serials
		{
			// The field starts as an empty array, not null, so Serialize has an array to format
			// when nothing is assigned. This holds unless a caller assigns null through this
			// setter.
			get{ return m_Serials; }
			set{ m_Serials = value; }
		}


		// Jsonの作成
		public override string Serialize()
		{
			// The serials are formatted by aParam.Serialize_Arr with both flags false, the same
			// call the other array-bodied requests here use. An empty list still produces a
			// "Serials" key.
			return "{"
				+ "\"Serials\":" + aParam.Serialize_Arr(m_Serials,false,false)
				+ ",}";
		}
		public override string GetQueryString()
		{
			// Returns null because the serials are sent only in the body.
			return null;
		}
	}
}
