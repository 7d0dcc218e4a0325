/*
 * Builds an unauthenticated GET to api/v1/charge/v2/limit that carries a currency string and an
 * int price in the query string. Its response type is cApiCoinLimitResponse.
 */
namespace Samurai.Network
{
	public class cApiCoinLimitRequest : aApiRequest
	{
		private static readonly int     REQUEST_COUNT	= 1;
		private static readonly string  API_NAME		= "CoinLimit";
		private static readonly string  API_PATH		= "api/v1/charge/v2/limit";
		private static readonly eServerType SERVER_TYPE		= eServerType.Game;
		private static readonly bool	AUTH_CHECK		= false;
		private static readonly eHttpMethod HTTP_METHOD	= eHttpMethod.Get;
		public override int retryCount { get{ return REQUEST_COUNT; } }
		public override string apiName { get{ return API_NAME; } }
		public override string apiPath { get{ return API_PATH; } }
		public override eServerType serverType { get{ return SERVER_TYPE; } }
		public override bool authCheck { get{ return AUTH_CHECK; } }
		public override eHttpMethod httpMethod { get{ return HTTP_METHOD; } }
		public override aApiResponse createResponseData(){ return new cApiCoinLimitResponse(); }
		private string m_currency;
		private int m_price;
		public string currency { get{ return m_currency; } set{ m_currency = value; } }
		public int price { get{ return m_price; } set{ m_price = value; } }

		public override string Serialize()
		{
			return null;
		}
		public override string GetQueryString()
		{
			return "currency=" + UnityEngine.WWW.EscapeURL( m_currency.ToString() ) + "&price=" + m_price.ToString() + string.Empty;
		}
	}
}
