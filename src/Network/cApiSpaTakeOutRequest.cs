/*
 * Describes the spa take-out call: a POST to api/v1/spa/takeout on the game server, with the auth
 * check flag set. Its body has one unsigned KunoichiId, which Serialize writes as a JSON number.
 * createResponseData supplies a cApiSpaTakeOutResponse.
 */
using System.Text;

namespace Samurai.Network
{
    public class cApiSpaTakeOutRequest : aApiRequest
    {
        private static readonly int REQUEST_COUNT = 1;
        private static readonly string API_NAME = "SpaTakeOut";
        private static readonly string API_PATH = "api/v1/spa/takeout";
        private static readonly eServerType SERVER_TYPE = eServerType.Game;
        private static readonly bool AUTH_CHECK = true;
        private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Post;

        public override int retryCount { get { return REQUEST_COUNT; } }
        public override string apiName { get { return API_NAME; } }
        public override string apiPath { get { return API_PATH; } }
        public override eServerType serverType { get { return SERVER_TYPE; } }
        public override bool authCheck { get { return AUTH_CHECK; } }
        public override eHttpMethod httpMethod { get { return HTTP_METHOD; } }

        public override aApiResponse createResponseData()
        {
            return new cApiSpaTakeOutResponse();
        }

        /// <summary>
        /// Defaults to 0, and that value is sent if KunoichiId is never set.
        /// </summary>
        private uint m_KunoichiId = default(uint);

        public uint KunoichiId
        {
            get
            {
                return this.m_KunoichiId;
            }
            set
            {
                this.m_KunoichiId = value;
            }
        }

        public override string Serialize()
        {
            StringBuilder sb = new StringBuilder();
            
            sb.Append( "{" );
            {
                sb.Append( "\"KunoichiId\"" );
                sb.Append( ":" );
                // Written without quotes, so KunoichiId set to 7 yields "KunoichiId":7 followed by
                // a comma and then the closing brace.
                sb.Append( "" + m_KunoichiId.ToString() + "" );
                sb.Append( "," );
            }
            sb.Append( "}" );
            
            return sb.ToString();
        }

        public override string GetQueryString()
        {
            return null;
        }
    }
};
