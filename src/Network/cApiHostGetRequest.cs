
/*
 * Describes the host-lookup call, which uses an rpc/ path rather than the api/v1/ paths of the
 * other requests and sends neither body nor query data. Its auth flag is false and its method is
 * the zero value of eHttpMethod. createResponseData supplies a fresh cApiHostGetResponse.
 */
namespace Samurai.Network
{
	/// <summary>
	/// ホスト取得.
    /// </summary>
    public class cApiHostGetRequest : aApiRequest
    {
        private static readonly int REQUEST_COUNT = 1;
        private static readonly string API_NAME = "HostGet";
        private static readonly string API_PATH = "rpc/common/host";
        private static readonly eServerType SERVER_TYPE = eServerType.Game;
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

        private static readonly bool AUTH_CHECK = false;
        public override bool authCheck
        {
            get
            {
                return AUTH_CHECK;
            }
        }
        
        /// <summary>
        /// Left unassigned, so it is default(eHttpMethod), the same as in the game-status and
        /// key-quest-get requests.
        /// </summary>
        private static readonly eHttpMethod HTTP_METHOD;
        public override eHttpMethod httpMethod
        {
            get
            {
                return HTTP_METHOD;
            }
        }
    
        public override aApiResponse createResponseData()
        {
            return new cApiHostGetResponse();
        }

        public override string Serialize() {
            return null;
        }

        /// <summary>
        /// Returns an empty string, whereas the POST requests here return null.
        /// </summary>
        public override string GetQueryString() {
			return string.Empty;
        }
    }
}
