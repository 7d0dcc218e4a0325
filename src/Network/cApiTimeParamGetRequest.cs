/*
 * Describes the time parameter call: a GET to api/v1/common/time on the game server, with the auth
 * check flag set. Nothing is sent, so Serialize returns null and GetQueryString returns an empty
 * string. createResponseData supplies a cApiTimeParamGetResponse.
 */
namespace Samurai.Network
{
    public class cApiTimeParamGetRequest : aApiRequest
    {
        private static readonly int REQUEST_COUNT = 1;
        private static readonly string API_NAME = "TimeParamGet";
        private static readonly string API_PATH = "api/v1/common/time";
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
            return new cApiTimeParamGetResponse();
        }

        /// <summary>
        /// This GET request builds no JSON body and returns null in its place.
        /// </summary>
        public override string Serialize()
        {
            return null;
        }
        
        /// <summary>
        /// Empty rather than null, matching the other GET requests here; no parameters are
        /// appended.
        /// </summary>
        public override string GetQueryString()
        {
            return string.Empty;
        }
    }
};
