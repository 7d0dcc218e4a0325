/*
 * Describes the rune equip call as a POST to the Game server with authentication, with retryCount
 * at 1. The caller sets the samurai, rune and slot serials, Serialize turns them into the body,
 * and createResponseData names the reply type.
 */
using System.Text;

namespace Samurai.Network
{
	/// <summary>
	/// パラメータ指定の通常装備API
	/// </summary>
	public class cApiRuneEquipRequest : aApiRequest
	{
		// 最大試行回数
		private static readonly int REQUEST_COUNT = 1; 
		// API名
		private static readonly string API_NAME = "RuneEquip";
		// パス
		private static readonly string API_PATH = "api/v1/samurai/rune/equip";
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
			// Returns a new cApiRuneEquipResponse on each call, which pairs this request with its
			// reply type.
			return new cApiRuneEquipResponse();
		}


		// 侍のシリアルID
		private uint m_Samurai;
		// ルーンのシリアルID
		private uint m_Rune;
		// ルーン装備先の箇所
		private uint m_Slot;

		// 侍のシリアルID
		public uint Samurai
		{
			get{ return m_Samurai; }
			set{ m_Samurai = value; }
		}
		// ルーンのシリアルID
		public uint Rune
		{
			get{ return m_Rune; }
			set{ m_Rune = value; }
		}
		// ルーン装備先の箇所
		public uint Slot
		{
			get{ return m_Slot; }
			set{ m_Slot = value; }
		}


		// Jsonの作成
		public override string Serialize()
		{
			// Builds the body by string concatenation, with each uint printed in decimal. For
			// example, Samurai 5, Rune 12 and Slot 2 give {"Samurai":5,"Rune":12,"Slot":2,}.
			return "{"
				+ "\"Samurai\":" + m_Samurai + ","
				+ "\"Rune\":" + m_Rune + ","
				+ "\"Slot\":" + m_Slot
				+ ",}";
		}
		public override string GetQueryString()
		{
			// The body carries every parameter, so no query string is built.
			return null;
		}
	}
}
