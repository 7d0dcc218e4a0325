
/*
 * Describes the market display call, an authenticated POST whose only payload is the ID of the
 * data the client already holds. Serialize builds the body from that ID and GetQueryString returns
 * null. createResponseData supplies a fresh cApiItemStockGetResponse.
 */
namespace Samurai.Network
{
	/// <summary>
	/// アイテム在庫情報取得.
    /// </summary>
    public class cApiItemStockGetRequest : aApiRequest
    {
        private static readonly int REQUEST_COUNT = 1;
        private static readonly string API_NAME = "ItemStockGet";
        private static readonly string API_PATH = "api/v1/market/display";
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
            return new cApiItemStockGetResponse();
        }

        /// <summary>
        /// A signed int, unlike the uint IDs of the buy request. Its default of 0 is what gets sent
        /// if the caller never sets it.
        /// </summary>
        private int m_id;
        /// <summary>
        /// 前回データの保持しているID(取得するデータが変更されていた場合は適切なエラーを返す)
        /// </summary>
        public int id
        {
            get { return m_id; }
            set { m_id = value; }
        }

        /// <summary>
        /// For id 4 the body is {"id":4,}. A negative id keeps its minus sign, for example
        /// {"id":-1,}.
        /// </summary>
        public override string Serialize() {
            return ("{"
                 + "\"id\":" + m_id.ToString() 
                + ",}" );
        }

        public override string GetQueryString() {
			return null;
        }
    }
}
