/*
 * Describes the authenticated POST to the Game server that sets a life value for the kunoichi with
 * the given id. The static constants feed the overridden properties that the base request reads.
 * createResponseData pairs this request with cApiDebugKunoichiLifeResponse, and Serialize writes
 * the JSON body by hand from the id and life fields.
 */
namespace Samurai.Network
{
    public class cApiDebugKunoichiLifeRequest : aApiRequest
    {
        private static readonly int REQUEST_COUNT = 1;
        private static readonly string API_NAME = "DebugKunoichiLife";
        private static readonly string API_PATH = "api/v1/debug/kunoichilife";
        private static readonly eServerType SERVER_TYPE = eServerType.Game;
        private static readonly bool AUTH_CHECK = true;
        private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Post;

        /// <summary>
        /// REQUEST_COUNT is exposed here as retryCount, so the base class sees a count of 1.
        /// </summary>
        public override int retryCount { get { return REQUEST_COUNT; } }
        public override string apiName { get { return API_NAME; } }
        public override string apiPath { get { return API_PATH; } }
        public override eServerType serverType { get { return SERVER_TYPE; } }
        public override bool authCheck { get { return AUTH_CHECK; } }
        public override eHttpMethod httpMethod { get { return HTTP_METHOD; } }

        //----------------------------------------------------------------
        public override aApiResponse createResponseData() { return new cApiDebugKunoichiLifeResponse(); }

        //----------
        private uint m_id;
        public uint id
        {
            get { return m_id; }
            set { m_id = value; }
        }

        //----------
        private int m_life;
        /// <summary>
        /// life is signed, so a negative value is sent with a leading minus sign.
        /// </summary>
        public int life
        {
            get { return m_life; }
            set { m_life = value; }
        }



        //----------------------------------------------------------------
        public override string Serialize()
        {

            // Each field is written as a quoted key, a colon, the number's decimal text and a
            // comma. For example, id 12 and life -3 give "id":12, followed by "life":-3, between
            // the braces.
            return
                "{" +

                        (

                            "\"id\":" +
                            m_id +
                            "," +

                            "\"life\":" +
                            m_life +
                            "," +

                        "}"


                );
        }

        /// <summary>
        /// No query string is built; both fields travel in the body produced by Serialize.
        /// </summary>
        public override string GetQueryString()
        {
            return null;
        }



    }
}
