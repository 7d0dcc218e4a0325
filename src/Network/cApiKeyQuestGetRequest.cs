
/*
 * Describes the key-quest fetch call. Authentication is on, there is no body, the query string is
 * empty and the method is the zero value of eHttpMethod, so the request carries only its path.
 * createResponseData supplies a fresh cApiKeyQuestGetResponse for the reply.
 */
namespace Samurai.Network
{
	/// <summary>
	/// 艱難辛苦起動.
    /// </summary>
    public class cApiKeyQuestGetRequest : aApiRequest
    {
        private static readonly int REQUEST_COUNT = 1;
        private static readonly string API_NAME = "KeyQuestGet";
        private static readonly string API_PATH = "api/v1/quest/keyget";
        private static readonly eServerType SERVER_TYPE = eServerType.Game;
        private static readonly bool AUTH_CHECK = true;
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
        
        /// <summary>
        /// Declared after the other constants and never assigned, so it is default(eHttpMethod),
        /// the same as in the status and host requests.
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
            return new cApiKeyQuestGetResponse();
        }

        /// <summary>
        /// Returns null as the body. The open request is the call that sends a story ID.
        /// </summary>
        public override string Serialize() {
            return null;
        }

        public override string GetQueryString() {
			return string.Empty;
        }
    }
}
