/*
 * Sends a PvP deck to the Game server as a POST to api/v1/deck/pvpdeck. The caller sets type,
 * index and deck, then Serialize writes them into the JSON body and leaves the deck's own encoding
 * to cDeckParam.Serialize. createResponseData supplies a cApiPvPDeckSetResponse.
 */
namespace Samurai.Network
{
    /// <summary>
    /// PvPデッキ設定リクエスト.
    /// </summary>
    public class cApiPvPDeckSetRequest : aApiRequest
    {
        private static readonly int REQUEST_COUNT = 1;
        private static readonly string API_NAME = "ApiPvPDeckSet";
        private static readonly string API_PATH = "api/v1/deck/pvpdeck";
        private static readonly eServerType SERVER_TYPE = eServerType.Game;
        private static readonly bool AUTH_CHECK = true;
        private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Post;

        private int m_type;
        private int m_index;
        /// <summary>
        /// May stay null; Serialize then writes the literal null for the deck key instead of
        /// calling into it.
        /// </summary>
        private cDeckParam m_deck;

        public override int retryCount
        {
            get { return REQUEST_COUNT; }
        }

        public override string apiName
        {
            get { return API_NAME; }
        }

        public override string apiPath
        {
            get { return API_PATH; }
        }

        public override eServerType serverType
        {
            get { return SERVER_TYPE; }
        }

        public override bool authCheck
        {
            get { return AUTH_CHECK; }
        }

        public override eHttpMethod httpMethod
        {
            get { return HTTP_METHOD; }
        }

        public override aApiResponse createResponseData()
        {
            return new cApiPvPDeckSetResponse();
        }

        public int type
        {
            get { return m_type; }
            set { m_type = value; }
        }

        public int index
        {
            get { return m_index; }
            set { m_index = value; }
        }

        public cDeckParam deck
        {
            get { return m_deck; }
            set { m_deck = value; }
        }

        public override string Serialize()
        {
            // Builds the body by string concatenation. With type 1, index 2 and no deck, it yields
            // the keys type, index and deck with the values 1, 2 and null. The ints are appended
            // in their default string form, without quotes.
            return "{" +
                "\"type\":" + m_type +
                "," + "\"index\":" + m_index +
                "," + "\"deck\":" + (m_deck != null ? m_deck.Serialize() : "null") +
                "," +
                "}";
        }

        public override string GetQueryString()
        {
            return null;
        }
    }
}
