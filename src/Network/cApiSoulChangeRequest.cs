/*
 * Describes the soul change call: a POST to api/v1/item/soulchange on the game server, with the
 * auth check flag set. Its body holds one array of cItemParam entries. Callers fill SoulDatas, and
 * Serialize passes the array to aParam.Serialize_ObjectArr and embeds the result.
 * createResponseData yields a cApiSoulChangeResponse.
 */
using System.Text;

namespace Samurai.Network
{
    public class cApiSoulChangeRequest : aApiRequest
    {
        private static readonly int REQUEST_COUNT = 1;
        private static readonly string API_NAME = "SoulChange";
        private static readonly string API_PATH = "api/v1/item/soulchange";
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
            return new cApiSoulChangeResponse();
        }

        /// <summary>
        /// Starts as an empty array, so a request sent without setting SoulDatas passes a
        /// zero-length array to Serialize_ObjectArr rather than null.
        /// </summary>
        private cItemParam[] m_SoulDatas = new cItemParam[0];

        public cItemParam[] SoulDatas
        {
            get
            {
                return this.m_SoulDatas;
            }
            set
            {
                this.m_SoulDatas = value;
            }
        }

        public override string Serialize()
        {
            StringBuilder sb = new StringBuilder();
            
            sb.Append( "{" );
            {
                sb.Append( "\"SoulDatas\"" );
                sb.Append( ":" );
                // The helper's output is inserted without surrounding quotes under the SoulDatas
                // key, so it stands as the array's own JSON text.
                sb.Append( "" + aParam.Serialize_ObjectArr( m_SoulDatas ) + "" );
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
