/*
 * Describes the authenticated POST to the Game server that sends a power value for the PvP edit
 * debug action. The constants feed the overridden properties. createResponseData returns
 * cApiDebugPvpEditResponse, and Serialize writes the power field as a hand-built JSON body.
 */
namespace Samurai.Network
{
    public class cApiDebugPvpEditRequest : aApiRequest
    {
        private static readonly int REQUEST_COUNT = 1;
        private static readonly string API_NAME = "DebugPvpEdit";
        private static readonly string API_PATH = "api/v1/debug/pvpedit";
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
        public override aApiResponse createResponseData() { return new cApiDebugPvpEditResponse(); }

        //----------
        private uint m_power;
        /// <summary>
        /// power is unsigned, so the body never carries a negative value.
        /// </summary>
        public uint power
        {
            get { return m_power; }
            set { m_power = value; }
        }




        //----------------------------------------------------------------
        public override string Serialize()
        {

            // One member is written: power 1500 becomes "power":1500 followed by a comma, inside
            // the braces.
            return
                "{" +

                        (

                            "\"power\":" +
                            m_power +
                            "," +

                        "}"


                );
        }

        /// <summary>
        /// Returns null; power is carried only in the body.
        /// </summary>
        public override string GetQueryString()
        {
            return null;
        }



    }
}
