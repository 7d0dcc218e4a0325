
/*
 * Describes the market update call, an authenticated POST that, like the display request, sends
 * only the ID of the data the client holds. Serialize writes that ID and GetQueryString returns
 * null. createResponseData supplies a fresh cApiItemStockUpdateResponse.
 */
namespace Samurai.Network
{
	/// <summary>
	/// アイテム在庫取新.
    /// </summary>
    public class cApiItemStockUpdateRequest : aApiRequest
    {
        private static readonly int REQUEST_COUNT = 1;
        private static readonly string API_NAME = "ItemStockUpdate";
        private static readonly string API_PATH = "api/v1/market/update";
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
        /// Each call creates a new response object for the reply.
        /// </summary>
        public override aApiResponse createResponseData()
        {
            return new cApiItemStockUpdateResponse();
        }

        /// <summary>
        /// A signed int that is 0 unless set. Nothing in this class fills it from an earlier
        /// response, so the caller must assign it.
        /// </summary>
        private int m_id;
        /// <summary>
        /// 前回データの保持しているIDを送る
        ///取得するデータが変更されていた場合は適切なエラーを返す
        /// </summary>
        public int id
        {
            get { return m_id; }
            set { m_id = value; }
        }

        /// <summary>
        /// For id 9 the body is {"id":9,}, the same shape the display request produces.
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
