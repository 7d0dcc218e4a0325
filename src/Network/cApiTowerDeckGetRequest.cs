/*
 * Describes the tower deck fetch: a GET to api/v1/tower/deckget on the game server, with the auth
 * check flag set. It carries no data, so Serialize returns null and GetQueryString returns an
 * empty string. createResponseData pairs it with cApiTowerDeckGetResponse.
 */
namespace Samurai.Network
{
    public class cApiTowerDeckGetRequest : aApiRequest
    {
        private static readonly int REQUEST_COUNT = 1;
        private static readonly string API_NAME = "TowerDeckGet";
        private static readonly string API_PATH = "api/v1/tower/deckget";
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
            return new cApiTowerDeckGetResponse();
        }

        /// <summary>
        /// No body is built for this GET request, so null is returned instead of JSON text.
        /// </summary>
        public override string Serialize()
        {
            return null;
        }
        
        /// <summary>
        /// Returns an empty string, not null, as the other GET requests here do; no parameters are
        /// added.
        /// </summary>
        public override string GetQueryString()
        {
            return string.Empty;
        }
    }
};
