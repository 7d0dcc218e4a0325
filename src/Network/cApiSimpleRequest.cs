/*
 * Describes a debug call: a POST to api/v1/debug/simple on the game server, with the auth check
 * flag set. Its body carries one integer. Callers set num and Serialize writes it, and
 * createResponseData gives a cApiSimpleResponse to receive the reply.
 */
using System.Text;

namespace Samurai.Network
{
    public class cApiSimpleRequest : aApiRequest
    {
        private static readonly int REQUEST_COUNT = 1;
        private static readonly string API_NAME = "simple";
        private static readonly string API_PATH = "api/v1/debug/simple";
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
            return new cApiSimpleResponse();
        }

        /// <summary>
        /// Starts at 0, so a request whose num was never set sends 0.
        /// </summary>
        private int m_num = default(int);					//!< 数

        public int num
        {
            get
            {
                return this.m_num;
            }
            set
            {
                this.m_num = value;
            }
        }

        public override string Serialize()
        {
            StringBuilder sb = new StringBuilder();
            
            sb.Append( "{" );
            {
                sb.Append( "\"num\"" );
                sb.Append( ":" );
                // The integer goes in without quotes, so it stays a JSON number: num set to 5
                // gives "num":5 followed by a comma. The empty strings on either side change
                // nothing.
                sb.Append( "" + m_num.ToString() + "" );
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
