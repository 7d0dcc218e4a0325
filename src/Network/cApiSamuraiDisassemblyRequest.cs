/*
 * Sends samurai disassembly as an authenticated POST to the Game server with retryCount 1. Unlike
 * the rune requests, it uses a uint serial array, which is written into the JSON body; the reply
 * is read into cApiSamuraiDisassemblyResponse.
 */
namespace Samurai.Network
{
	/// <summary>
	/// 侍分解API
	/// </summary>
	public class cApiSamuraiDisassemblyRequest : aApiRequest
	{
		// 最大試行回数
		private static readonly int REQUEST_COUNT = 1; 
		// API名
		private static readonly string API_NAME = "SamuraiDisassembly";
		// パス
		private static readonly string API_PATH = "api/v1/samurai/disassembly";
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
			return new cApiSamuraiDisassemblyResponse();
		}


		// 侍のシリアルID
		private uint[] m_Serials = new uint[0];

		// 侍のシリアルID
		public uint[] Serials
		{
			get{ return m_Serials; }
			// Starts as an empty array, so an untouched request sends an empty "Serials" list
			// unless null is assigned here.
			set{ m_Serials = value; }
		}


		// Jsonの作成
		public override string Serialize()
		{
			// Formats the uint serials with Serialize_Arr, with both flags false, under the
			// "Serials" key.
			return "{"
				+ "\"Serials\":" + aParam.Serialize_Arr(m_Serials,false,false)
				+ ",}";
		}
		public override string GetQueryString()
		{
			// Returns null because the serials go only in the body.
			return null;
		}
	}
}
