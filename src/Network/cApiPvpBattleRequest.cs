/*
 * Starts a ranking battle with a POST to api/v1/pvp/battle on the Game server. It sends one
 * string, EncryptedData, exactly as the caller set it, and does no encoding of its own. Serialize
 * places it in the JSON body, and createResponseData hands back a cApiPvpBattleResponse for the
 * result.
 */
namespace Samurai.Network
{
    /// <summary>
    /// ランキングバトルを行うリクエスト情報
    /// </summary>
    public class cApiPvpBattleRequest : aApiRequest
    {
        private static readonly int REQUEST_COUNT = 1;
        private static readonly string API_NAME = "PvpBattle";
        private static readonly string API_PATH = "api/v1/pvp/battle";
        private static readonly eServerType SERVER_TYPE = eServerType.Game;
        private static readonly bool AUTH_CHECK = true;
        private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Post;

        /// <summary>
        /// Read by Serialize. If left null, it is written as an empty string, because string
        /// concatenation treats null as empty.
        /// </summary>
        private string m_EncryptedData;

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

        /// <summary>
        /// レスポンスデータ生成.
        /// </summary>
        /// <returns>生成したレスポンスデータ.</returns>
        public override aApiResponse createResponseData()
        {
            return new cApiPvpBattleResponse();
        }

        public string EncryptedData
        {
            get { return m_EncryptedData; }
            set { m_EncryptedData = value; }
        }

        /// <summary>
        /// シリアライズ.
        /// </summary>
        /// <returns>シリアライズ結果.</returns>
        public override string Serialize()
        {
            // The value goes between quote marks unchanged, so a payload of abc yields an
            // EncryptedData key whose string value is abc.
            return "{" +
                "\"EncryptedData\":\"" + m_EncryptedData +
                "\"," +
                "}";
        }

        /// <summary>
        /// クエリストリング.
        /// </summary>
        /// <returns></returns>
        public override string GetQueryString()
        {
            return null;
        }
    }
}
