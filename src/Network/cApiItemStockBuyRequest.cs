
/*
 * Describes the market purchase call: an authenticated POST to the game server carrying the stock
 * ID and slot number that the caller sets before sending. Serialize writes both as numbers into
 * the body and GetQueryString returns null. createResponseData supplies a fresh
 * cApiItemStockBuyResponse for the reply.
 */
namespace Samurai.Network
{
	/// <summary>
	/// アイテム在庫を購入.
    /// </summary>
    public class cApiItemStockBuyRequest : aApiRequest
    {
        private static readonly int REQUEST_COUNT = 1;
        private static readonly string API_NAME = "ItemStockBuy";
        private static readonly string API_PATH = "api/v1/market/buy";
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
    
        /// <summary>
        /// Returns a new response object on each call, so replies never share state.
        /// </summary>
        public override aApiResponse createResponseData()
        {
            return new cApiItemStockBuyResponse();
        }

        /// <summary>
        /// Both id and slot stay 0 until set, and 0 is serialized like any other value.
        /// </summary>
        private uint m_id;
        /// <summary>
        /// 在庫ID
        /// </summary>
        public uint id
        {
            get { return m_id; }
            set { m_id = value; }
        }
        private uint m_slot;
        /// <summary>
        /// スロット番号
        /// </summary>
        public uint slot
        {
            get { return m_slot; }
            set { m_slot = value; }
        }

        /// <summary>
        /// Concatenates the two fields as unsigned numbers. For id 12 and slot 3 the body is
        /// {"id":12,"slot":3,}.
        /// </summary>
        public override string Serialize() {
            return ("{"
                 + "\"id\":" + m_id.ToString() 
                + ",\"slot\":" + m_slot.ToString() 
                + ",}" );
        }

        public override string GetQueryString() {
			return null;
        }
    }
}
