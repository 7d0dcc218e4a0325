/*
 * Describes the tower cure call: a POST to api/v1/tower/cure on the game server, with the auth
 * check flag set. Its body carries an unsigned TowerId and a FreeFlag bool. Serialize writes the
 * id as a JSON number and the flag as a lowercase JSON literal, in that order. createResponseData
 * supplies a cApiTowerCureResponse.
 */
using System.Text;

namespace Samurai.Network
{
    public class cApiTowerCureRequest : aApiRequest
    {
        private static readonly int REQUEST_COUNT = 1;
        private static readonly string API_NAME = "TowerCure";
        private static readonly string API_PATH = "api/v1/tower/cure";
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
            return new cApiTowerCureResponse();
        }

        private uint m_TowerId = default(uint);
        /// <summary>
        /// Both fields take their defaults, 0 and false, unless the caller sets them.
        /// </summary>
        private bool m_FreeFlag = default(bool);

        public uint TowerId
        {
            get
            {
                return this.m_TowerId;
            }
            set
            {
                this.m_TowerId = value;
            }
        }
        public bool FreeFlag
        {
            get
            {
                return this.m_FreeFlag;
            }
            set
            {
                this.m_FreeFlag = value;
            }
        }

        public override string Serialize()
        {
            StringBuilder sb = new StringBuilder();
            
            sb.Append( "{" );
            {
                sb.Append( "\"TowerId\"" );
                sb.Append( ":" );
                // TowerId set to 4 becomes "TowerId":4 followed by a comma.
                sb.Append( "" + m_TowerId.ToString() + "" );
                sb.Append( "," );
            }
            {
                sb.Append( "\"FreeFlag\"" );
                sb.Append( ":" );
                // Lowercase literals are picked by hand because bool.ToString would give True or
                // False, so FreeFlag set to true becomes "FreeFlag":true.
                sb.Append( "" + ( !m_FreeFlag ? "false" : "true" ) + "" );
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
