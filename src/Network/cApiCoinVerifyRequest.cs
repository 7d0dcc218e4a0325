/*
 * Describes a POST to api/v1/charge/verify on the game server, with authCheck false and a retry
 * count of 1. The caller sets currency, price, receipt, signed_data and signature, and Serialize
 * writes them as a JSON body. GetQueryString returns null, and createResponseData hands back a
 * cApiCoinVerifyResponse to read the reply into.
 */
using UnityEngine;

namespace Samurai.Network
{
	public class cApiCoinVerifyRequest : aApiRequest
	{	
		private const int REQUEST_COUNT = 1;
		
		static readonly string API_NAME = "CoinVerify";
		static readonly string API_PATH = "api/v1/charge/verify";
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
			return new cApiCoinVerifyResponse () ;
		}
		
		//Rest種別
		private string m_currency = null;

		private int m_price;

		private string m_receipt = null;

		private string m_signed_data = null;

		private string m_signature = null;

		public cApiCoinVerifyRequest()
		{
		}

		public string currency
		{
			get
			{
				return m_currency ;
			}
			set
			{
				m_currency = value ;
			}
		}
		public int price
		{
			get
			{
				return m_price ;
			}
			set
			{
				m_price = value ;
			}
		}
		public string receipt
		{
			get
			{
				return m_receipt ;
			}
			set
			{
				m_receipt = value ;
			}
		}
		public string signed_data
		{
			get
			{
				return m_signed_data ;
			}
			set
			{
				m_signed_data = value ;
			}
		}
		public string signature
		{
			get
			{
				return m_signature ;
			}
			set
			{
				m_signature = value ;
			}
		}
		
		public override string Serialize () 
		{
			// price is written as a bare number and the four strings in quotes, in the order
			// currency, price, receipt, signed_data, signature. Each string field has ToString
			// called on it, so all four must be non-null. For example, currency JPY and price 120
			// begin the body as {"currency":"JPY","price":120,.
			return "{\"currency\":\"" + m_currency.ToString() + "\",\"price\":" + m_price.ToString() + ",\"receipt\":\"" + m_receipt.ToString() + "\",\"signed_data\":\"" + m_signed_data.ToString() + "\",\"signature\":\"" + m_signature.ToString() + "\",}";
		}
		public override string GetQueryString ()
		{
			return null;
		}
	}
}
