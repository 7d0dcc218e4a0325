/*
 * Base class for API requests. A subclass supplies the endpoint path, name, server, HTTP method,
 * retry count and auth flag, plus a body through Serialize, a query through GetQueryString and a
 * matching response object through createResponseData. By default the body and the query string
 * are empty.
 */
namespace Samurai.Network
{
    using System.Collections.Generic;
    using System.Security.Cryptography;

    public abstract class aApiRequest : aParam
    {
        protected aApiRequest()
        {
        }

        public abstract aApiResponse createResponseData();

        public virtual string GetQueryString()
        {
            return string.Empty;
        }

        /// <summary>
        /// Adds an Authorization header built from the manager's access token, then logs every
        /// header with that value masked. Dictionary.Add throws if an Authorization key is already
        /// present.
        /// </summary>
        public virtual void initializeHttpHeader(Dictionary<string, string> headers, cNetworkManager manager)
        {
            headers.Add("Authorization", "galnovo " + manager.accessToken);
            foreach (string current in headers.Keys)
            {
                string value = (current == "Authorization") ? "****" : headers[current];
                Debug.Log(eTTY.Network, (object)("request http-header:" + current + ":" + value));
            }
        }

        public override void Deserialize(Dictionary<string, object> obj)
        {
        }

        public override string Serialize()
        {
            return string.Empty;
        }

        public abstract int retryCount { get; }

        public abstract string apiName { get; }

        public abstract string apiPath { get; }

        public abstract eServerType serverType { get; }

        public abstract bool authCheck { get; }

        public abstract eHttpMethod httpMethod { get; }
    }
}
