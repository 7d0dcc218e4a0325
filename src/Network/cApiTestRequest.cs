/*
 * Describes a debug test call: a POST to api/v1/debug/test on the game server, with the auth check
 * flag set. Its body mixes a bool, a signed byte and a nested cTest2 object. Serialize writes each
 * of them in JSON form and hands the nested object to cTest2.Serialize. createResponseData pairs
 * the request with cApiTestResponse.
 */
using System.Text;

namespace Samurai.Network
{
    public class cApiTestRequest : aApiRequest
    {
        private static readonly int REQUEST_COUNT = 1;
        private static readonly string API_NAME = "test";
        private static readonly string API_PATH = "api/v1/debug/test";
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
            return new cApiTestResponse();
        }

        private bool m_typeBool = default(bool);
        private sbyte m_typeSbyte = default(sbyte);
        /// <summary>
        /// Defaults to null, and in that case Serialize writes the JSON literal null for it.
        /// </summary>
        private cTest2 m_typeSubData = default(cTest2);

        public bool typeBool
        {
            get
            {
                return this.m_typeBool;
            }
            set
            {
                this.m_typeBool = value;
            }
        }
        public sbyte typeSbyte
        {
            get
            {
                return this.m_typeSbyte;
            }
            set
            {
                this.m_typeSbyte = value;
            }
        }
        public cTest2 typeSubData
        {
            get
            {
                return this.m_typeSubData;
            }
            set
            {
                this.m_typeSubData = value;
            }
        }

        public override string Serialize()
        {
            StringBuilder sb = new StringBuilder();
            
            sb.Append( "{" );
            {
                sb.Append( "\"typeBool\"" );
                sb.Append( ":" );
                // bool.ToString would give True or False, which JSON does not accept, so the
                // lowercase literals are chosen by hand.
                sb.Append( "" + ( !m_typeBool ? "false" : "true" ) + "" );
                sb.Append( "," );
            }
            {
                sb.Append( "\"typeSbyte\"" );
                sb.Append( ":" );
                // An sbyte ranges from -128 to 127 and is written bare, so typeSbyte set to -5
                // gives "typeSbyte":-5.
                sb.Append( "" + m_typeSbyte.ToString() + "" );
                sb.Append( "," );
            }
            {
                sb.Append( "\"typeSubData\"" );
                sb.Append( ":" );
                // When the object is set, the text returned by its own Serialize goes in unquoted
                // as a nested value. When it is null, the bare word null goes in its place.
                sb.Append( "" + ( m_typeSubData != null ? m_typeSubData.Serialize() : "null" ) + "" );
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
