/*
 * Describes the authenticated POST to the Game server that sets an on/off flag for the kunoichi
 * with the given id. The constants supply the overridden request properties. createResponseData
 * pairs this request with cApiDebugKunoichiTiredResponse, and Serialize builds the JSON body by
 * string concatenation from id and flag.
 */
namespace Samurai.Network
{
    public class cApiDebugKunoichiTiredRequest : aApiRequest
    {
        private static readonly int REQUEST_COUNT = 1;
        private static readonly string API_NAME = "DebugKunoichiTired";
        private static readonly string API_PATH = "api/v1/debug/kunoichitired";
        private static readonly eServerType SERVER_TYPE = eServerType.Game;
        private static readonly bool AUTH_CHECK = true;
        private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Post;

        /// <summary>
        /// Every property simply returns its static constant, so these values cannot vary between
        /// instances.
        /// </summary>
        public override int retryCount { get { return REQUEST_COUNT; } }
        public override string apiName { get { return API_NAME; } }
        public override string apiPath { get { return API_PATH; } }
        public override eServerType serverType { get { return SERVER_TYPE; } }
        public override bool authCheck { get { return AUTH_CHECK; } }
        public override eHttpMethod httpMethod { get { return HTTP_METHOD; } }

        //----------------------------------------------------------------
        public override aApiResponse createResponseData() { return new cApiDebugKunoichiTiredResponse(); }

        //----------
        private uint m_id;
        public uint id
        {
            get { return m_id; }
            set { m_id = value; }
        }

        //----------
        private bool m_flag;
        public bool flag
        {
            get { return m_flag; }
            set { m_flag = value; }
        }



        //----------------------------------------------------------------
        public override string Serialize()
        {

            // The flag is spelled as lowercase false or true because bool.ToString in C# yields
            // False or True, which are not JSON literals. For example, id 4 with flag set gives
            // "id":4, and then "flag":true, each followed by a comma.
            return
                "{" +

                        (

                            "\"id\":" +
                            m_id +
                            "," +

                            "\"flag\":" +
                            (
                                m_flag == false
                                ? "false"
                                : "true"
                            ) +
                            "," +

                        "}"


                );
        }

        /// <summary>
        /// Returns null: the parameters are sent only in the body built by Serialize.
        /// </summary>
        public override string GetQueryString()
        {
            return null;
        }



    }
}
