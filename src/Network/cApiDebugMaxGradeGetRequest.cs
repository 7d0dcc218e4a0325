/*
 * Describes the authenticated POST to the Game server for the max grade debug query. It sends a
 * type, a character id and a level. The constants feed the overridden properties.
 * createResponseData returns cApiDebugMaxGradeGetResponse, whose grade field carries the result,
 * and Serialize writes all three fields into a hand-built JSON body.
 */
namespace Samurai.Network
{
    public class cApiDebugMaxGradeGetRequest : aApiRequest
    {
        private static readonly int REQUEST_COUNT = 1;
        private static readonly string API_NAME = "DebugMaxGradeGet";
        private static readonly string API_PATH = "api/v1/debug/maxgradeget";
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
        public override aApiResponse createResponseData() { return new cApiDebugMaxGradeGetResponse(); }

        //----------
        private int m_type;
        /// <summary>
        /// type is signed, so a negative value is written with a leading minus sign; charaID and
        /// level are unsigned.
        /// </summary>
        public int type
        {
            get { return m_type; }
            set { m_type = value; }
        }

        //----------
        private uint m_charaID;
        public uint charaID
        {
            get { return m_charaID; }
            set { m_charaID = value; }
        }

        //----------
        private uint m_level;
        public uint level
        {
            get { return m_level; }
            set { m_level = value; }
        }


        //----------------------------------------------------------------
        public override string Serialize()
        {

            // The fields are written in the order type, charaID, level, each as a quoted key, a
            // colon, the decimal text and a comma. For example, type 2, charaID 1001 and level 50
            // give "type":2, "charaID":1001, "level":50 within the braces.
            return
                "{" +

                        (

                            "\"type\":" +
                            m_type +
                            "," +

                            "\"charaID\":" +
                            m_charaID +
                            "," +

                            "\"level\":" +
                            m_level +
                            "," +

                        "}"


                );
        }

        /// <summary>
        /// Returns null; all three values go in the POST body.
        /// </summary>
        public override string GetQueryString()
        {
            return null;
        }



    }
}
