/*
 * Asks the Game server, through an authenticated POST with retryCount 1, to create samurai. It
 * sends the samurai ID and the number to create in the JSON body and reads the reply into
 * cApiSamuraiCreateResponse.
 */
namespace Samurai.Network
{
	/// <summary>
	/// 侍入手API
	/// </summary>
	public class cApiSamuraiCreateRequest : aApiRequest
	{
		// 最大試行回数
		private static readonly int REQUEST_COUNT = 1; 
		// API名
		private static readonly string API_NAME = "SamuraiCreate";
		// パス
		private static readonly string API_PATH = "api/v1/samurai/create";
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
			return new cApiSamuraiCreateResponse();
		}


		// 作製する侍のID
		private int m_id;
		// 作製する個数
		private int m_count;

		// 作製する侍のID
		public int id
		{
			get{ return m_id; }
			set{ m_id = value; }
		}
		// 作製する個数
		public int count
		{
			// Signed int, so a negative count set here is sent as is with its minus sign.
			get{ return m_count; }
			set{ m_count = value; }
		}


		// Jsonの作成
		public override string Serialize()
		{
			// For example, id 101 and count 3 give {"id":101,"count":3,}; the ints are printed in
			// decimal by concatenation.
			return "{"
				+ "\"id\":" + m_id + ","
				+ "\"count\":" + m_count
				+ ",}";
		}
		public override string GetQueryString()
		{
			// Returns null because the body holds both values.
			return null;
		}
	}
}
