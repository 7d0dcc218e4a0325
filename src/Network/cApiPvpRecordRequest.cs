
namespace Samurai.Network
{
    /// <summary>
    /// ランキングバトルのリクエスト情報
    /// </summary>
    public class cApiPvpRecordRequest : aApiRequest
	{
        //! リクエスト回数定数.
        private static readonly int REQUEST_COUNT = 1;
        //! APIの名前.
        private static readonly string API_NAME = "PvpRecord";
        //! APIのパス値.
        private static readonly string API_PATH = "api/v1/pvp/record";
        //! サーバータイプ
        private static readonly eServerType SERVER_TYPE = eServerType.Game;
        //! 認証チェック有無.
        private static readonly bool AUTH_CHECK = true;
        //! HTTPメソッド定数.
		private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Get;

        /// <summary>
        /// リクエスト回数
        /// </summary>
		public override int retryCount
		{
			get { return REQUEST_COUNT; }
		}

        /// <summary>
        /// API名.
        /// </summary>
		public override string apiName
		{
			get { return API_NAME; }
		}

        /// <summary>
        /// APIパス.
        /// </summary>
		public override string apiPath
		{
			get { return API_PATH; }
		}

        /// <summary>
        /// 対象サーバー.
        /// </summary>
		public override eServerType serverType
		{
			get { return SERVER_TYPE; }
		}

        /// <summary>
        /// 認証チェック有無.
        /// </summary>
		public override bool authCheck
		{
			get { return AUTH_CHECK; }
		}

        /// <summary>
        /// HTTPメソッドタイプ.
        /// </summary>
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
            // Tied to cApiPvpRecordResponse, which the caller deserializes.
            return new cApiPvpRecordResponse();
		}

        /// <summary>
        /// シリアライズ.
        /// </summary>
        /// <returns>シリアライズ結果.</returns>
        public override string Serialize()
        {
            // Null means no body.
            return null;
        }

        /// <summary>
        /// クエリストリング.
        /// </summary>
        /// <returns></returns>
        public override string GetQueryString()
        {
            // Empty string, matching the other GET requests.
            return string.Empty;
        }
    }
}
