/*
 * Describes the GET call that fetches the present box list from the Game server at
 * api/v1/present/list, with the auth check on. The base request type reads these overrides, and
 * createResponseData returns a fresh cApiPresentBoxGetResponse as the object for the reply.
 */
namespace Samurai.Network
{
    /// <summary>
	/// プレゼントボックスを取得リクエスト.
	/// </summary>
	public class cApiPresentBoxGetRequest : aApiRequest
    {
        private static readonly int REQUEST_COUNT = 1;
        private static readonly string API_NAME = "PresentBoxGet";
        private static readonly string API_PATH = "api/v1/present/list";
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

        public override aApiResponse createResponseData()
        {
            return new cApiPresentBoxGetResponse();
        }

        /// <summary>
        /// The call carries no parameters: Serialize returns null and GetQueryString returns an
        /// empty string. The POST requests here do the reverse, building a JSON body and returning
        /// a null query string.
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
