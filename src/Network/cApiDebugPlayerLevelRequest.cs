/*
 * Describes the authenticated POST to the Game server that sends a level value for the player
 * level debug action. The constants feed the overridden properties. createResponseData pairs this
 * request with cApiDebugPlayerLevelResponse, and Serialize writes the single level field into a
 * hand-built JSON body.
 */
namespace Samurai.Network
{
    public class cApiDebugPlayerLevelRequest : aApiRequest
    {
        private static readonly int REQUEST_COUNT = 1;
        private static readonly string API_NAME = "DebugPlayerLevel";
        private static readonly string API_PATH = "api/v1/debug/playerlevel";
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
        public override aApiResponse createResponseData() { return new cApiDebugPlayerLevelResponse(); }

        //----------
        private uint m_level;
        /// <summary>
        /// The level is unsigned, so it is never negative in the body.
        /// </summary>
        public uint level
        {
            get { return m_level; }
            set { m_level = value; }
        }




        //----------------------------------------------------------------
        public override string Serialize()
        {

            // One member is written: level 80 becomes "level":80 followed by a comma, inside the
            // braces.
            return
                "{" +

                        (

                            "\"level\":" +
                            m_level +
                            "," +

                        "}"


                );
        }

        /// <summary>
        /// Returns null; the level is sent only in the body.
        /// </summary>
        public override string GetQueryString()
        {
            return null;
        }



    }
}
