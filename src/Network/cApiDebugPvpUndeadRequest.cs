/*
 * Describes the authenticated POST to the Game server that sends an id for the PvP undead debug
 * action. The constants feed the overridden properties. createResponseData returns
 * cApiDebugPvpUndeadResponse, and Serialize writes the id into a hand-built JSON body.
 */
namespace Samurai.Network
{
    public class cApiDebugPvpUndeadRequest : aApiRequest
    {
        private static readonly int REQUEST_COUNT = 1;
        private static readonly string API_NAME = "DebugPvpUndead";
        private static readonly string API_PATH = "api/v1/debug/pvpundead";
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
        public override aApiResponse createResponseData() { return new cApiDebugPvpUndeadResponse(); }

        //----------
        private uint m_id;
        /// <summary>
        /// The id is unsigned and is written as plain decimal text.
        /// </summary>
        public uint id
        {
            get { return m_id; }
            set { m_id = value; }
        }



        //----------------------------------------------------------------
        public override string Serialize()
        {

            // One member is written: id 9 becomes "id":9 followed by a comma, inside the braces.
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
        /// Returns null; the id goes only in the POST body.
        /// </summary>
        public override string GetQueryString()
        {
            return null;
        }



    }
}
