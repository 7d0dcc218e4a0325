/*
 * Describes the sign-in call: a POST to api/v1/player/signin on the game server, sent without the
 * auth check flag and with a retry count of 1. It sends an empty JSON object as its body, and
 * createResponseData pairs it with cApiSigninResponse.
 */
using System.Text;

namespace Samurai.Network
{
    public class cApiSigninRequest : aApiRequest
    {
        private static readonly int REQUEST_COUNT = 1;
        private static readonly string API_NAME = "SignIn";
        private static readonly string API_PATH = "api/v1/player/signin";
        private static readonly eServerType SERVER_TYPE = eServerType.Game;
        private static readonly bool AUTH_CHECK = false;
        private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Post;

        public override int retryCount { get { return REQUEST_COUNT; } }
        public override string apiName { get { return API_NAME; } }
        public override string apiPath { get { return API_PATH; } }
        public override eServerType serverType { get { return SERVER_TYPE; } }
        public override bool authCheck { get { return AUTH_CHECK; } }
        public override eHttpMethod httpMethod { get { return HTTP_METHOD; } }

        public override aApiResponse createResponseData()
        {
            return new cApiSigninResponse();
        }

        /// <summary>
        /// The request has no fields, so the body is only the two braces, "{}".
        /// </summary>
        public override string Serialize()
        {
            StringBuilder sb = new StringBuilder();
            
            sb.Append( "{" );
            sb.Append( "}" );
            
            return sb.ToString();
        }
        
        /// <summary>
        /// No query string is built. The POST requests in these files return null here, while the
        /// GET ones return an empty string.
        /// </summary>
        public override string GetQueryString()
        {
            return null;
        }
    }
};
