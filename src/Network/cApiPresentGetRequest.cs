/*
 * Builds the POST call to api/v1/present/get that claims presents on the Game server. The caller
 * fills Rid with the IDs to claim, and Serialize later turns that array into the JSON body.
 * createResponseData supplies a cApiPresentGetResponse for the reply.
 */
namespace Samurai.Network
{
    /// <summary>
	/// プレゼント受け取りリクエスト.
	/// </summary>
	public class cApiPresentGetRequest : aApiRequest
    {
        private static readonly int REQUEST_COUNT = 1;
        private static readonly string API_NAME = "PresentGet";
        private static readonly string API_PATH = "api/v1/present/get";
        private static readonly eServerType SERVER_TYPE = eServerType.Game;
        private static readonly bool AUTH_CHECK = true;
        private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Post;

        //! 受け取るプレゼントのID.
        private string[] m_Rid = new string[0];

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
            return new cApiPresentGetResponse();
        }

		/// <summary>
		/// Defaults to an empty array; whatever is assigned here, null included, is handed to
		/// aParam.Serialize_Arr unchanged.
		/// </summary>
		public string[] Rid
        {
            get { return m_Rid; }
            set { m_Rid = value; }
        }

        /// <summary>
        /// シリアライズ
        /// </summary>
        /// <returns>The serialize.</returns>
        public override string Serialize()
        {
            // Emits an object with one key, Rid, whose value is whatever aParam.Serialize_Arr
            // returns for m_Rid. If no IDs were set, it serializes the default empty array.
            return "{" +
                "\"Rid\":" + aParam.Serialize_Arr(m_Rid, false, true) +
                "," +
                "}";
        }
        /// <summary>
        /// クエリストリング
        /// </summary>
        /// <returns>The query string.</returns>
        public override string GetQueryString()
        {
            // Parameters travel only in the body, so no query string is built.
            return null;
        }
    }
}
