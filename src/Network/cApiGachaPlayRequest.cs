
/*
 * Describes one lottery-play call to the game server. The static fields fix its name, path, server
 * type, auth flag, method and retry count, and the overridden properties return them unchanged. A
 * caller sets Id and button, and Serialize turns them into the POST body. createResponseData
 * supplies an empty cApiGachaPlayResponse for the reply to be read into. GetQueryString returns
 * null, so the data travels only in the body.
 */
namespace Samurai.Network
{
	/// <summary>
	/// ルーレット抽選.
    /// </summary>
    public class cApiGachaPlayRequest : aApiRequest
    {
        private static readonly int REQUEST_COUNT = 1;
        private static readonly string API_NAME = "GachaPlay";
        private static readonly string API_PATH = "api/v1/lottery/play";
        private static readonly eServerType SERVER_TYPE = eServerType.Game;
        private static readonly bool AUTH_CHECK = true;
        private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Post;
        public override int retryCount
        {
            get
            {
                return REQUEST_COUNT;
            }
        }

        public override string apiName
        {
            get
            {
                return API_NAME;
            }
        }
        
        public override string apiPath
        {
            get
            {
                return API_PATH;
            }
        }

        public override eServerType serverType
        {
            get
            {
                return SERVER_TYPE;
            }
        }

        public override bool authCheck
        {
            get
            {
                return AUTH_CHECK;
            }
        }
        
        public override eHttpMethod httpMethod
        {
            get
            {
                return HTTP_METHOD;
            }
        }
    
        /// <summary>
        /// Returns a new, empty response object on each call, so each reply is deserialized into
        /// its own instance.
        /// </summary>
        public override aApiResponse createResponseData()
        {
            return new cApiGachaPlayResponse();
        }

        private uint m_Id;
        /// <summary>
        /// ルーレットマスタID
        /// </summary>
        public uint Id
        {
            get { return m_Id; }
            set { m_Id = value; }
        }
        private cGachaButtonParam m_button;
        /// <summary>
        /// ボタン情報
        /// </summary>
        public cGachaButtonParam button
        {
            get { return m_button; }
            set { m_button = value; }
        }

        /// <summary>
        /// Builds the body by string concatenation. With Id 7 and no button the result is
        /// {"Id":7,"button":null,}. A set button is embedded through its own Serialize output.
        /// </summary>
        public override string Serialize() {
            return ("{"
                 + "\"Id\":" + m_Id.ToString() 
                + ",\"button\":" + ((m_button != null) ? m_button.Serialize() : "null") 
                + ",}" );
        }

        public override string GetQueryString() {
			return null;
        }
    }
}
