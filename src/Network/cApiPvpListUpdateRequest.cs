/*
 * Refreshes the ranking battle opponent list with a GET to api/v1/pvp/listupdate on the Game
 * server, with the auth check on. createResponseData supplies a cApiPvpListUpdateResponse to hold
 * the opponents and the current BP.
 */
namespace Samurai.Network
{
    /// <summary>
    /// ランキングバトルの情報を更新するリクエスト情報
    /// </summary>
    public class cApiPvpListUpdateRequest : aApiRequest
    {
        private static readonly int REQUEST_COUNT = 1;
        private static readonly string API_NAME = "PvpListUpdate";
        private static readonly string API_PATH = "api/v1/pvp/listupdate";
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
        /// A new response object is made on each call.
        /// </summary>
        public override aApiResponse createResponseData()
        {
            return new cApiPvpListUpdateResponse();
        }

        /// <summary>
        /// Null body and an empty query string: this GET takes no parameters, like the other GET
        /// requests in this set.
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
