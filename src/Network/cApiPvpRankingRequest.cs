/*
 * Fetches the ranking battle ranking list with a GET to api/v1/pvp/ranking on the Game server,
 * with the auth check on. createResponseData supplies a cApiPvpRankingResponse, which holds the
 * list and the current rank.
 */
namespace Samurai.Network
{
    public class cApiPvpRankingRequest : aApiRequest
    {
        private static readonly int REQUEST_COUNT = 1;
        private static readonly string API_NAME = "PvpRanking";
        private static readonly string API_PATH = "api/v1/pvp/ranking";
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
        /// A new response object is returned on each call.
        /// </summary>
        public override aApiResponse createResponseData()
        {
            return new cApiPvpRankingResponse();
        }

        /// <summary>
        /// Null body and an empty query string: the request carries no parameters.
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
