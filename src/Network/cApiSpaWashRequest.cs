/*
 * Describes the spa wash call: a POST to api/v1/spa/wash on the game server, with the auth check
 * flag set. Its body carries two unsigned values, Friend and Kunoichi. Serialize writes them as
 * JSON numbers with Friend first. createResponseData supplies a cApiSpaWashResponse, whose code
 * can report SpaAlreadyWashed.
 */
using System.Text;

namespace Samurai.Network
{
    public class cApiSpaWashRequest : aApiRequest
    {
        private static readonly int REQUEST_COUNT = 1;
        private static readonly string API_NAME = "SpaWash";
        private static readonly string API_PATH = "api/v1/spa/wash";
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
            return new cApiSpaWashResponse();
        }

        /// <summary>
        /// Both values start at 0 and are sent as 0 unless they are set.
        /// </summary>
        private uint m_Friend = default(uint);
        private uint m_Kunoichi = default(uint);

        public uint Friend
        {
            get
            {
                return this.m_Friend;
            }
            set
            {
                this.m_Friend = value;
            }
        }
        public uint Kunoichi
        {
            get
            {
                return this.m_Kunoichi;
            }
            set
            {
                this.m_Kunoichi = value;
            }
        }

        public override string Serialize()
        {
            StringBuilder sb = new StringBuilder();
            
            sb.Append( "{" );
            {
                sb.Append( "\"Friend\"" );
                sb.Append( ":" );
                // Friend set to 3 becomes "Friend":3 followed by a comma. The digits are written
                // bare, so the value is a JSON number.
                sb.Append( "" + m_Friend.ToString() + "" );
                sb.Append( "," );
            }
            {
                sb.Append( "\"Kunoichi\"" );
                sb.Append( ":" );
                // Kunoichi follows Friend in the same form, and the closing brace then ends the
                // object.
                sb.Append( "" + m_Kunoichi.ToString() + "" );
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
