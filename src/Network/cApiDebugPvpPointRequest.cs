/*
 * Describes the authenticated POST to the Game server that sends a point value for the PvP point
 * debug action. The constants feed the overridden properties. createResponseData returns
 * cApiDebugPvpPointResponse, and Serialize writes the point field as a hand-built JSON body.
 */
namespace Samurai.Network
{
    public class cApiDebugPvpPointRequest : aApiRequest
    {
        private static readonly int REQUEST_COUNT = 1;
        private static readonly string API_NAME = "DebugPvpPoint";
        private static readonly string API_PATH = "api/v1/debug/pvppoint";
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
        public override aApiResponse createResponseData() { return new cApiDebugPvpPointResponse(); }

        //----------
        private uint m_point;
        /// <summary>
        /// point is unsigned, so the body never holds a negative number.
        /// </summary>
        public uint point
        {
            get { return m_point; }
            set { m_point = value; }
        }




        //----------------------------------------------------------------
        public override string Serialize()
        {

            // One member is written: point 250 becomes "point":250 followed by a comma, inside the
            // braces.
            return
                "{" +

                        (

                            "\"point\":" +
                            m_point +
                            "," +

                        "}"


                );
        }

        /// <summary>
        /// Returns null; point travels only in the body.
        /// </summary>
        public override string GetQueryString()
        {
            return null;
        }



    }
}
