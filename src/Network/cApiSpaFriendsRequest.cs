/*
 * Describes the spa friends call: a GET to api/v1/spa/friends on the game server, with the auth
 * check flag set. It has no fields to send, so Serialize gives null and GetQueryString gives an
 * empty string. createResponseData pairs it with cApiSpaFriendsResponse.
 */
namespace Samurai.Network
{
    public class cApiSpaFriendsRequest : aApiRequest
    {
        private static readonly int REQUEST_COUNT = 1;
        private static readonly string API_NAME = "SpaFriends";
        private static readonly string API_PATH = "api/v1/spa/friends";
        private static readonly eServerType SERVER_TYPE = eServerType.Game;
        private static readonly bool AUTH_CHECK = true;
        private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Get;

        public override int retryCount { get { return REQUEST_COUNT; } }
        public override string apiName { get { return API_NAME; } }
        public override string apiPath { get { return API_PATH; } }
        public override eServerType serverType { get { return SERVER_TYPE; } }
        public override bool authCheck { get { return AUTH_CHECK; } }
        public override eHttpMethod httpMethod { get { return HTTP_METHOD; } }

        public override aApiResponse createResponseData()
        {
            return new cApiSpaFriendsResponse();
        }

        /// <summary>
        /// No body is built for this GET request; the POST requests in these files return JSON text
        /// here instead.
        /// </summary>
        public override string Serialize()
        {
            return null;
        }
        
        /// <summary>
        /// Returns an empty string rather than the null that the POST requests return, and adds no
        /// parameters.
        /// </summary>
        public override string GetQueryString()
        {
            return string.Empty;
        }
    }
};
