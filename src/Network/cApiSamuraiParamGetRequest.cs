/*
 * Fetches one samurai by serial with an authenticated GET to the Game server, with retryCount 1.
 * The serial goes into the query string instead of a body, and the reply fills
 * cApiSamuraiParamGetResponse.
 */
namespace Samurai.Network
{
	/// <summary>
	/// 侍取得API
	/// </summary>
	public class cApiSamuraiParamGetRequest : aApiRequest
	{
		// 最大試行回数
		private static readonly int REQUEST_COUNT = 1; 
		// API名
		private static readonly string API_NAME = "SamuraiParamGet";
		// パス
		private static readonly string API_PATH = "api/v1/samurai/param";
		// サーバー種類
		private static readonly eServerType SERVER_TYPE = eServerType.Game;
		// 認証情報設定の有無
		private static readonly bool AUTH_CHECK = true;
		// HTTPメソッド種類
		private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Get;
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
			return new cApiSamuraiParamGetResponse();
		}


		// 侍のシリアルID
		private uint m_serial;

		// 侍のシリアルID
		public uint serial
		{
			get{ return m_serial; }
			set{ m_serial = value; }
		}


		// Jsonの作成
		public override string Serialize()
		{
			// A GET carries no body here, so null is returned.
			return null;
		}
		public override string GetQueryString()
		{
			// Builds the query text. For example, serial 42 gives "serial=42", and the default of
			// 0 gives "serial=0". Appending string.Empty adds no characters.
			return "serial=" + m_serial + string.Empty;
		}
	}
}
