/*
 * Describes the rune favorite toggle as an authenticated POST to the Game server with retryCount
 * 1. A rune serial and an on/off flag go into the JSON body, and the reply is read into
 * cApiRuneFavoriteResponse.
 */
using System.Text;

namespace Samurai.Network
{
	/// <summary>
	/// ルーンお気に入り変更API
	/// </summary>
	public class cApiRuneFavoriteRequest : aApiRequest
	{
		// 最大試行回数
		private static readonly int REQUEST_COUNT = 1; 
		// API名
		private static readonly string API_NAME = "RuneFavorite";
		// パス
		private static readonly string API_PATH = "api/v1/rune/favorite";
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
			// Returns a new reply object on each call, so each request fills its own response.
			return new cApiRuneFavoriteResponse();
		}


		// ルーンのシリアルID
		private uint m_Rune;
		// お気に入りのオンオフ
		private bool m_Favorite;

		// ルーンのシリアルID
		public uint Rune
		{
			get{ return m_Rune; }
			set{ m_Rune = value; }
		}
		// お気に入りのオンオフ
		public bool Favorite
		{
			get{ return m_Favorite; }
			set{ m_Favorite = value; }
		}


		// Jsonの作成
		public override string Serialize()
		{
			// The flag is written as the literal true or false instead of through bool.ToString,
			// which would give True or False. For example, Rune 8 with Favorite on gives
			// {"Rune":8,"Favorite":true,}.
			return "{"
				+ "\"Rune\":" + m_Rune + ","
				+ "\"Favorite\":" + (m_Favorite?"true":"false")
				+ ",}";
		}
		public override string GetQueryString()
		{
			// Returns null because the parameters travel only in the body.
			return null;
		}
	}
}
