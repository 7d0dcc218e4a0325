
/*
 * Describes the game-status call to the game server, whose auth flag is false and which sends no
 * body. Serialize returns null and GetQueryString returns an empty string, so no data is attached
 * to the request. createResponseData supplies a fresh cApiGameStatusGetResponse to receive the
 * reply.
 */
namespace Samurai.Network
{
	/// <summary>
	/// ゲームステータス取得.
    /// </summary>
    public class cApiGameStatusGetRequest : aApiRequest
    {
        private static readonly int REQUEST_COUNT = 1;
        private static readonly string API_NAME = "GameStatusGet";
        private static readonly string API_PATH = "api/v1/common/status";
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
        /// Never assigned, so it holds the zero value of eHttpMethod, unlike the requests that set
        /// eHttpMethod.Post explicitly.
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
            return new cApiGameStatusGetResponse();
        }

        /// <summary>
        /// Returns null in place of a body, in keeping with the empty query string below.
        /// </summary>
        public override string Serialize() {
            return null;
        }

        public override string GetQueryString() {
			return string.Empty;
        }
    }
}
