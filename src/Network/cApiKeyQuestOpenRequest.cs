
/*
 * Describes the key-quest open call, an authenticated POST carrying one story ID. Serialize writes
 * that ID into the body and GetQueryString returns null. createResponseData supplies a fresh
 * cApiKeyQuestOpenResponse.
 */
namespace Samurai.Network
{
	/// <summary>
	/// 艱難辛苦解放.
    /// </summary>
    public class cApiKeyQuestOpenRequest : aApiRequest
    {
        private static readonly int REQUEST_COUNT = 1;
        private static readonly string API_NAME = "KeyQuestOpen";
        private static readonly string API_PATH = "api/v1/quest/keyopen";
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
        /// Creates a new reply object on each call, so each response is read into its own instance.
        /// </summary>
        public override aApiResponse createResponseData()
        {
            return new cApiKeyQuestOpenResponse();
        }

        /// <summary>
        /// A signed int that stays 0 unless set, and 0 is sent as it is.
        /// </summary>
        private int m_story;
        /// <summary>
        /// MST_BIG_STORYのID
        /// </summary>
        public int story
        {
            get { return m_story; }
            set { m_story = value; }
        }

        /// <summary>
        /// For story 21 the body is {"story":21,}, built by plain string concatenation.
        /// </summary>
        public override string Serialize() {
            return ("{"
                 + "\"story\":" + m_story.ToString() 
                + ",}" );
        }

        public override string GetQueryString() {
			return null;
        }
    }
}
