/*
 * Describes a parameterless, authenticated Game-server request for the login bonus flag debug
 * action. Its response type is cApiDebugLoginBonusFlagResponse.
 */
namespace Samurai.Network
{
    public class cApiDebugLoginBonusFlagRequest : aApiRequest
    {
        private static readonly int REQUEST_COUNT = 1;
        private static readonly string API_NAME = "DebugLoginBonusFlag";
        private static readonly string API_PATH = "api/v1/debug/loginbonusflag";
        private static readonly eServerType SERVER_TYPE = eServerType.Game;
        private static readonly bool AUTH_CHECK = true;
        /// <summary>
        /// default(eHttpMethod) is the enum's zero member, not the explicit Post used by the debug
        /// requests that send fields. Which method that is depends on eHttpMethod's declaration.
        /// </summary>
        private static readonly eHttpMethod HTTP_METHOD = default(eHttpMethod);

        public override int retryCount { get { return REQUEST_COUNT; } }
        public override string apiName { get { return API_NAME; } }
        public override string apiPath { get { return API_PATH; } }
        public override eServerType serverType { get { return SERVER_TYPE; } }
        public override bool authCheck { get { return AUTH_CHECK; } }
        public override eHttpMethod httpMethod { get { return HTTP_METHOD; } }

        //----------------------------------------------------------------
        public override aApiResponse createResponseData() { return new cApiDebugLoginBonusFlagResponse(); }



        //----------------------------------------------------------------
        public override string Serialize()
        {
            // There are no fields to send, so no body string is produced.
            return null;
        }

        /// <summary>
        /// Returns an empty string rather than the null returned by requests that carry a body.
        /// </summary>
        public override string GetQueryString()
        {
            return string.Empty;
        }



    }
}
