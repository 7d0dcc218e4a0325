/*
 * Asks the Game server to change one equipment slot on a samurai, through an authenticated POST
 * with retryCount 1. It sends the samurai serial and the slot in the JSON body and reads the
 * updated samurai into cApiSamuraiEquipResponse.
 */
namespace Samurai.Network
{
	/// <summary>
	/// 侍への装備API
	/// </summary>
	public class cApiSamuraiEquipRequest : aApiRequest
	{
		// 最大試行回数
		private static readonly int REQUEST_COUNT = 1; 
		// API名
		private static readonly string API_NAME = "SamuraiEquip";
		// パス
		private static readonly string API_PATH = "api/v1/samurai/item";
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
			return new cApiSamuraiEquipResponse();
		}


		// 侍のシリアルID
		private uint m_samurai;
		// 変更するスロット
		private uint m_slot;

		// 侍のシリアルID
		public uint samurai
		{
			get{ return m_samurai; }
			set{ m_samurai = value; }
		}
		// 変更するスロット
		public uint slot
		{
			get{ return m_slot; }
			set{ m_slot = value; }
		}


		// Jsonの作成
		public override string Serialize()
		{
			// For example, samurai 42 and slot 1 give {"samurai":42,"slot":1,}. The keys are
			// lower-case, unlike RuneEquip's "Samurai" and "Slot".
			return "{"
				+ "\"samurai\":" + m_samurai + ","
				+ "\"slot\":" + m_slot
				+ ",}";
		}
		public override string GetQueryString()
		{
			// Returns null because both values are in the body.
			return null;
		}
	}
}
