/*
 * Describes the spa take-in call: a POST to api/v1/spa/takein on the game server, with the auth
 * check flag set. Its body carries two unsigned ids. Callers set KunoichiId and UniqueId, and
 * Serialize writes them as unquoted JSON numbers in that order. createResponseData supplies a
 * cApiSpaTakeInResponse.
 */
using System.Text;

namespace Samurai.Network
{
    public class cApiSpaTakeInRequest : aApiRequest
    {
        private static readonly int REQUEST_COUNT = 1;
        private static readonly string API_NAME = "SpaTakeIn";
        private static readonly string API_PATH = "api/v1/spa/takein";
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
            return new cApiSpaTakeInResponse();
        }

        /// <summary>
        /// Both ids default to 0, so an id that is never set is sent as 0.
        /// </summary>
        private uint m_KunoichiId = default(uint);
        private uint m_UniqueId = default(uint);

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
        public uint UniqueId
        {
            get
            {
                return this.m_UniqueId;
            }
            set
            {
                this.m_UniqueId = value;
            }
        }

        /// <summary>
        /// Each block appends a key, a colon, a value and a comma. The fields come out in the order
        /// of the blocks, KunoichiId and then UniqueId.
        /// </summary>
        public override string Serialize()
        {
            StringBuilder sb = new StringBuilder();
            
            sb.Append( "{" );
            {
                sb.Append( "\"KunoichiId\"" );
                sb.Append( ":" );
                // uint.ToString gives bare digits, so KunoichiId set to 12 becomes "KunoichiId":12
                // with no quotes.
                sb.Append( "" + m_KunoichiId.ToString() + "" );
                sb.Append( "," );
            }
            {
                sb.Append( "\"UniqueId\"" );
                sb.Append( ":" );
                // Written the same way as KunoichiId, directly after it.
                sb.Append( "" + m_UniqueId.ToString() + "" );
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
