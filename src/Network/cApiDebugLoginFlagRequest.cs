/*
 * Describes the authenticated POST to the Game server that sends a favordays count for the login
 * flag debug action. The constants feed the overridden properties. createResponseData yields
 * cApiDebugLoginFlagResponse, and Serialize writes the single field as a hand-built JSON body.
 */
namespace Samurai.Network
{
    public class cApiDebugLoginFlagRequest : aApiRequest
    {
        private static readonly int REQUEST_COUNT = 1;
        private static readonly string API_NAME = "DebugLoginFlag";
        private static readonly string API_PATH = "api/v1/debug/loginflag";
        private static readonly eServerType SERVER_TYPE = eServerType.Game;
        private static readonly bool AUTH_CHECK = true;
        private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Post;

        public override int retryCount { get { return REQUEST_COUNT; } }
        public override string apiName { get { return API_NAME; } }
        public override string apiPath { get { return API_PATH; } }
        public override eServerType serverType { get { return SERVER_TYPE; } }
        public override bool authCheck { get { return AUTH_CHECK; } }
        public override eHttpMethod httpMethod { get { return HTTP_METHOD; } }

        //----------------------------------------------------------------
        public override aApiResponse createResponseData() { return new cApiDebugLoginFlagResponse(); }

        //----------
        private uint m_favordays;
        /// <summary>
        /// The value is unsigned, so it is never sent with a minus sign.
        /// </summary>
        public uint favordays
        {
            get { return m_favordays; }
            set { m_favordays = value; }
        }




        //----------------------------------------------------------------
        public override string Serialize()
        {

            // The body holds one member: favordays 30 is written as "favordays":30 followed by a
            // comma, inside the braces.
            return
                "{" +

                        (

                            "\"favordays\":" +
                            m_favordays +
                            "," +

                        "}"


                );
        }

        /// <summary>
        /// Returns null; favordays is sent only in the body.
        /// </summary>
        public override string GetQueryString()
        {
            return null;
        }



    }
}
