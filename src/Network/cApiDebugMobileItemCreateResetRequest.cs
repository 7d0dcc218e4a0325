/*
 * Describes a parameterless, authenticated Game-server request that triggers the mobile item
 * create reset debug action. Its response type is cApiDebugMobileItemCreateResetResponse.
 */
namespace Samurai.Network
{
    public class cApiDebugMobileItemCreateResetRequest : aApiRequest
    {
        private static readonly int REQUEST_COUNT = 1;
        private static readonly string API_NAME = "DebugMobileItemCreateReset";
        private static readonly string API_PATH = "api/v1/debug/mobileitemcreatereset";
        private static readonly eServerType SERVER_TYPE = eServerType.Game;
        private static readonly bool AUTH_CHECK = true;
        /// <summary>
        /// This is the zero member of eHttpMethod, not the explicit Post set on the requests that
        /// carry fields.
        /// </summary>
        private static readonly eHttpMethod HTTP_METHOD = default(eHttpMethod);

        public override int retryCount { get { return REQUEST_COUNT; } }
        public override string apiName { get { return API_NAME; } }
        public override string apiPath { get { return API_PATH; } }
        public override eServerType serverType { get { return SERVER_TYPE; } }
        public override bool authCheck { get { return AUTH_CHECK; } }
        public override eHttpMethod httpMethod { get { return HTTP_METHOD; } }

        //----------------------------------------------------------------
        public override aApiResponse createResponseData() { return new cApiDebugMobileItemCreateResetResponse(); }



        //----------------------------------------------------------------
        public override string Serialize()
        {
            // Null is returned because this request has no fields to put in a body.
            return null;
        }

        /// <summary>
        /// An empty string is returned here, unlike the null returned by the requests that send a
        /// body.
        /// </summary>
        public override string GetQueryString()
        {
            return string.Empty;
        }



    }
}
