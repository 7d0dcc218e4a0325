/*
 * Describes a parameterless, authenticated Game-server request for the player max debug action.
 * Its response type is cApiDebugPlayerMaxResponse.
 */
namespace Samurai.Network
{
    public class cApiDebugPlayerMaxRequest : aApiRequest
    {
        private static readonly int REQUEST_COUNT = 1;
        private static readonly string API_NAME = "DebugPlayerMax";
        private static readonly string API_PATH = "api/v1/debug/playermax";
        private static readonly eServerType SERVER_TYPE = eServerType.Game;
        private static readonly bool AUTH_CHECK = true;
        /// <summary>
        /// This takes eHttpMethod's zero member rather than the Post named by the requests that
        /// send fields.
        /// </summary>
        private static readonly eHttpMethod HTTP_METHOD = default(eHttpMethod);

        public override int retryCount { get { return REQUEST_COUNT; } }
        public override string apiName { get { return API_NAME; } }
        public override string apiPath { get { return API_PATH; } }
        public override eServerType serverType { get { return SERVER_TYPE; } }
        public override bool authCheck { get { return AUTH_CHECK; } }
        public override eHttpMethod httpMethod { get { return HTTP_METHOD; } }

        //----------------------------------------------------------------
        public override aApiResponse createResponseData() { return new cApiDebugPlayerMaxResponse(); }



        //----------------------------------------------------------------
        public override string Serialize()
        {
            // Null is returned because the request has no fields to serialize.
            return null;
        }

        /// <summary>
        /// Returns an empty string, not null, which differs from the requests that carry a body.
        /// </summary>
        public override string GetQueryString()
        {
            return string.Empty;
        }



    }
}
