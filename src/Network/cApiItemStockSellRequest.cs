
/*
 * Describes the sell call, an authenticated POST carrying the items the caller puts in item.
 * Serialize hands the array to aParam.Serialize_ObjectArr and wraps the output under the item key.
 * createResponseData supplies a fresh cApiItemStockSellResponse.
 */
namespace Samurai.Network
{
	/// <summary>
	/// アイテムを買取する.
    /// </summary>
    public class cApiItemStockSellRequest : aApiRequest
    {
        private static readonly int REQUEST_COUNT = 1;
        private static readonly string API_NAME = "ItemStockSell";
        private static readonly string API_PATH = "api/v1/item/sell";
        private static readonly eServerType SERVER_TYPE = eServerType.Game;
        private static readonly bool AUTH_CHECK = true;
        private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Post;
        public override int retryCount
        {
            get
            {
                return REQUEST_COUNT;
            }
        }

        public override string apiName
        {
            get
            {
                return API_NAME;
            }
        }
        
        public override string apiPath
        {
            get
            {
                return API_PATH;
            }
        }

        public override eServerType serverType
        {
            get
            {
                return SERVER_TYPE;
            }
        }

        public override bool authCheck
        {
            get
            {
                return AUTH_CHECK;
            }
        }
        
        public override eHttpMethod httpMethod
        {
            get
            {
                return HTTP_METHOD;
            }
        }
    
        public override aApiResponse createResponseData()
        {
            return new cApiItemStockSellResponse();
        }

        /// <summary>
        /// Starts as an empty array, so a request sent without setting item still passes a
        /// zero-length array to Serialize_ObjectArr rather than null.
        /// </summary>
        private cItemParam[] m_item = new cItemParam[0];
        /// <summary>
        /// 売却するアイテム情報
        /// </summary>
        public cItemParam[] item
        {
            get { return m_item; }
            set { m_item = value; }
        }

        /// <summary>
        /// Passes the whole array to the helper as it is, empty or not, and places the result after
        /// the item key.
        /// </summary>
        public override string Serialize() {
            return ("{"
                 + "\"item\":" + aParam.Serialize_ObjectArr(m_item) 
                + ",}" );
        }

        public override string GetQueryString() {
			return null;
        }
    }
}
