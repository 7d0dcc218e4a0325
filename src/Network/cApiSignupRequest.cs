/*
 * Describes the sign-up call: a POST to api/v1/player/signup on the game server, sent without the
 * auth check flag. It builds its JSON body from two strings, a name and a UDID. Callers set name
 * and udid, and Serialize writes both as quoted values. createResponseData supplies a
 * cApiSignupResponse for the reply.
 */
using System.Text;

namespace Samurai.Network
{
    public class cApiSignupRequest : aApiRequest
    {
        private static readonly int REQUEST_COUNT = 1;
        private static readonly string API_NAME = "SignUp";
        private static readonly string API_PATH = "api/v1/player/signup";
        private static readonly eServerType SERVER_TYPE = eServerType.Game;
        private static readonly bool AUTH_CHECK = false;
        private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Post;

        public override int retryCount { get { return REQUEST_COUNT; } }
        public override string apiName { get { return API_NAME; } }
        public override string apiPath { get { return API_PATH; } }
        public override eServerType serverType { get { return SERVER_TYPE; } }
        public override bool authCheck { get { return AUTH_CHECK; } }
        public override eHttpMethod httpMethod { get { return HTTP_METHOD; } }

        public override aApiResponse createResponseData()
        {
            return new cApiSignupResponse();
        }

        private string m_name = default(string);			//!< 名前
		private string m_udid = default(string);			//!< ユーザーUDID

        public string name
        {
            get
            {
                return this.m_name;
            }
            set
            {
                this.m_name = value;
            }
        }
        public string udid
        {
            get
            {
                return this.m_udid;
            }
            set
            {
                this.m_udid = value;
            }
        }

        /// <summary>
        /// Builds the body by hand. Each field is written as a quoted key, a colon, its value and a
        /// comma, and all of them sit inside one pair of braces.
        /// </summary>
        public override string Serialize()
        {
            StringBuilder sb = new StringBuilder();
            
            sb.Append( "{" );
            {
                sb.Append( "\"name\"" );
                sb.Append( ":" );
                // The value is wrapped in double quotes as written, so name set to Ann becomes
                // "name":"Ann". m_name starts as null, and ToString is called on it, so name must
                // be set before this runs.
                sb.Append( "\"" + m_name.ToString() + "\"" );
                sb.Append( "," );
            }
            {
                sb.Append( "\"udid\"" );
                sb.Append( ":" );
                // Follows the same pattern as name. m_udid also starts as null and must be
                // assigned before Serialize is called.
                sb.Append( "\"" + m_udid.ToString() + "\"" );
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
