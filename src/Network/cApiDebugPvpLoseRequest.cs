/*
 * Describes the authenticated POST to the Game server that sends an id for the PvP lose debug
 * action. The constants feed the overridden properties. createResponseData yields
 * cApiDebugPvpLoseResponse, and Serialize writes the id into a hand-built JSON body.
 */
namespace Samurai.Network
{
    public class cApiDebugPvpLoseRequest : aApiRequest
    {
        private static readonly int REQUEST_COUNT = 1;
        private static readonly string API_NAME = "DebugPvpLose";
        private static readonly string API_PATH = "api/v1/debug/pvplose";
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
        public override aApiResponse createResponseData() { return new cApiDebugPvpLoseResponse(); }

        //----------
        private uint m_id;
        /// <summary>
        /// The id is unsigned and is written as its decimal text.
        /// </summary>
        public uint id
        {
            get { return m_id; }
            set { m_id = value; }
        }



        //----------------------------------------------------------------
        public override string Serialize()
        {

            // One member is written: id 7 becomes "id":7 followed by a comma, inside the braces.
            return
                "{" +

                        (

                            "\"id\":" +
                            m_id +
                            "," +

                        "}"


                );
        }

        /// <summary>
        /// Returns null; the id is sent only in the body.
        /// </summary>
        public override string GetQueryString()
        {
            return null;
        }



    }
}
