/*
 * Describes a POST to api/v1/charge/v2/ios/verify on the game server, with authCheck false and a
 * retry count of 1. The caller fills receipts and receipt_data, and Serialize turns them into the
 * JSON body. GetQueryString gives null, and createResponseData supplies a cApiCoinVerify2Response
 * for the reply to be read into.
 */
using UnityEngine;

namespace Samurai.Network
{
	public class cApiCoinVerify2Request : aApiRequest
	{	
		private const int REQUEST_COUNT = 1;
		
		static readonly string API_NAME = "CoinVerify2";
		static readonly string API_PATH = "api/v1/charge/v2/ios/verify";
		static readonly eServerType SERVER_TYPE = eServerType.Game;
		static readonly bool AUTH_CHECK = false;
		static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Post;

		public override int retryCount { get { return REQUEST_COUNT; } }
		public override string apiName { get { return API_NAME; } }
		public override string apiPath { get { return API_PATH; } }
		public override eServerType serverType { get { return SERVER_TYPE; } }
		public override bool authCheck { get { return AUTH_CHECK; } }
		public override eHttpMethod httpMethod { get { return HTTP_METHOD; } }

		//レスポンスデータ作成
		public override aApiResponse createResponseData ()
		{
			return new cApiCoinVerify2Response () ;
		}
		
		//Rest種別
		private cCoinReceiptParam[] m_receipts = new cCoinReceiptParam[0] ;

		private string m_receipt_data = null;

		public cApiCoinVerify2Request()
		{
		}

		public cCoinReceiptParam[] receipts
		{
			get
			{
				return m_receipts ;
			}
			set
			{
				m_receipts = value ;
			}
		}
		
		public string receipt_data
		{
			get
			{
				return m_receipt_data ;
			}
			set
			{
				m_receipt_data = value ;
			}
		}
		
		public override string Serialize () 
		{
			// receipts goes in as a JSON array built by aParam.Serialize_ObjectArr, and
			// receipt_data is wrapped in quotes. receipt_data must be set first, since calling
			// ToString on a null field throws.
			return "{\"receipts\":" + aParam.Serialize_ObjectArr(m_receipts) + ",\"receipt_data\":\"" + m_receipt_data.ToString() + "\",}";
		}
		public override string GetQueryString ()
		{
			return null;
		}
	}
}
