/*
 * Fetches the current ranking battle parameters with a GET to api/v1/pvp/param on the Game server,
 * with the auth check on. It sends nothing: Serialize gives null and GetQueryString gives an empty
 * string. createResponseData supplies a cApiPvpGetParameterResponse.
 */
namespace Samurai.Network
{
    /// <summary>
    /// ランキングバトルの情報を更新するリクエスト情報
    /// </summary>
    public class cApiPvpGetParameterRequest : aApiRequest
    {
        private static readonly int REQUEST_COUNT = 1;
        private static readonly string API_NAME = "PvpGetParameter";
        private static readonly string API_PATH = "api/v1/pvp/param";
        private static readonly eServerType SERVER_TYPE = eServerType.Game;
        private static readonly bool AUTH_CHECK = true;
        private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Get;

        public override int retryCount
        {
            get { return REQUEST_COUNT; }
        }

        public override string apiName
        {
            get { return API_NAME; }
        }

        public override string apiPath
        {
            get { return API_PATH; }
        }

        public override eServerType serverType
        {
            get { return SERVER_TYPE; }
        }

        public override bool authCheck
        {
            get { return AUTH_CHECK; }
        }

        public override eHttpMethod httpMethod
        {
            get { return HTTP_METHOD; }
        }

        /// <summary>
        /// A new response object is created on every call.
        /// </summary>
        public override aApiResponse createResponseData()
        {
            return new cApiPvpGetParameterResponse();
        }

        /// <summary>
        /// A null body and an empty query string mean this request contributes no parameters.
        /// </summary>
        public override string Serialize()
        {
            return null;
        }

        public override string GetQueryString()
        {
            return string.Empty;
        }
    }
}
