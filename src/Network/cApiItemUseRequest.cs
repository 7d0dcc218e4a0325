
/*
 * Describes the item-use call, an authenticated POST carrying one item that the caller sets.
 * Serialize embeds the item's own serialized form under the item key and GetQueryString returns
 * null. createResponseData supplies a fresh cApiItemUseResponse.
 */
namespace Samurai.Network
{
	/// <summary>
	/// アイテム使用.
    /// </summary>
    public class cApiItemUseRequest : aApiRequest
    {
        private static readonly int REQUEST_COUNT = 1;
        private static readonly string API_NAME = "ItemUse";
        private static readonly string API_PATH = "api/v1/item/use";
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
            return new cApiItemUseResponse();
        }

        /// <summary>
        /// Unlike the sell request's array, this single item starts as null, so it must be set for
        /// any item data to be sent.
        /// </summary>
        private cItemParam m_item;
        /// <summary>
        /// アイテム情報
        /// </summary>
        public cItemParam item
        {
            get { return m_item; }
            set { m_item = value; }
        }

        /// <summary>
        /// A null item is written as the literal null, giving {"item":null,}. Otherwise the item's
        /// Serialize output is inserted verbatim.
        /// </summary>
        public override string Serialize() {
            return ("{"
                 + "\"item\":" + ((m_item != null) ? m_item.Serialize() : "null") 
                + ",}" );
        }

        public override string GetQueryString() {
			return null;
        }
    }
}
