/*
 * Describes the authenticated POST to the Game server that picks a PvP opponent by player_id in
 * the debug tools. The constants feed the overridden properties. createResponseData returns
 * cApiDebugPvpSelectRequestResponse, which carries the chosen opponent, and Serialize writes
 * player_id into a hand-built JSON body.
 */
namespace Samurai.Network
{
    public class cApiDebugPvpSelectRequestRequest : aApiRequest
    {
        private static readonly int REQUEST_COUNT = 1;
        private static readonly string API_NAME = "DebugPvpSelectRequest";
        private static readonly string API_PATH = "api/v1/debug/pvpselectrequest";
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
        public override aApiResponse createResponseData() { return new cApiDebugPvpSelectRequestResponse(); }

        //----------
        private uint m_player_id;
        /// <summary>
        /// player_id is unsigned and is sent as its decimal text under the key player_id.
        /// </summary>
        public uint player_id
        {
            get { return m_player_id; }
            set { m_player_id = value; }
        }


        //----------------------------------------------------------------
        public override string Serialize()
        {

            // One member is written: player_id 345 becomes "player_id":345 followed by a comma,
            // inside the braces.
            return
                "{" +

                        (

                            "\"player_id\":" +
                            m_player_id +
                            "," +

                        "}"


                );
        }

        /// <summary>
        /// Returns null; player_id is sent only in the body.
        /// </summary>
        public override string GetQueryString()
        {
            return null;
        }



    }
}
