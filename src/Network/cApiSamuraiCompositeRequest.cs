/*
 * Sends a samurai composite as an authenticated POST to the Game server with retryCount 1. The
 * target samurai serial, an array of material serials and an experience amount go into the JSON
 * body, and the reply fills cApiSamuraiCompositeResponse.
 */
namespace Samurai.Network
{
	/// <summary>
	/// 侍合成API
	/// </summary>
	public class cApiSamuraiCompositeRequest : aApiRequest
	{
		// 最大試行回数
		private static readonly int REQUEST_COUNT = 1; 
		// API名
		private static readonly string API_NAME = "SamuraiComposite";
		// パス
		private static readonly string API_PATH = "api/v1/samurai/compo";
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
			return new cApiSamuraiCompositeResponse();
		}


		// 侍のシリアルID
		private uint m_samurai;
		// 素材のシリアルID配列
		private uint[] m_material = new uint[0];
		// 与える経験値
		private uint m_exp;

		// 侍のシリアルID
		public uint samurai
		{
			get{ return m_samurai; }
			set{ m_samurai = value; }
		}
		// 素材のシリアルID配列
		public uint[] material
		{
			get{ return m_material; }
			// Starts empty, so a request with no materials still writes a "material" array unless
			// null is assigned here.
			set{ m_material = value; }
		}
		// 与える経験値
		public uint exp
		{
			get{ return m_exp; }
			set{ m_exp = value; }
		}


		// Jsonの作成
		public override string Serialize()
		{
			// Keys here are lower-case, unlike the rune requests. For example, samurai 10 and exp
			// 500 give {"samurai":10,"material":…,"exp":500,}, where the material part comes from
			// Serialize_Arr with both flags false.
			return "{"
				+ "\"samurai\":" + m_samurai + ","
				+ "\"material\":" + aParam.Serialize_Arr(m_material,false,false) + ","
				+ "\"exp\":" + m_exp
				+ ",}";
		}
		public override string GetQueryString()
		{
			// Returns null because all three values go in the body.
			return null;
		}
	}
}
