/*
 * Request for api/v1/officialinfo/appeal on the game server with authCheck on. It sends no body,
 * since Serialize returns null, and an empty query string. Its reply is read into
 * cApiAppealInfoGetResponse.
 */
namespace Samurai.Network
{
	public class cApiAppealInfoGetRequest : aApiRequest
	{
		private static readonly int REQUEST_COUNT = 1;
		private static readonly string API_NAME = "AppealInfoGet";
		private static readonly string API_PATH = "api/v1/officialinfo/appeal";
		private static readonly eServerType SERVER_TYPE = eServerType.Game;
		private static readonly bool AUTH_CHECK = true;
		/// <summary>
		/// This has no initializer, so it holds the eHttpMethod member whose value is zero.
		/// </summary>
		private static readonly eHttpMethod HTTP_METHOD;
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
		public override aApiResponse createResponseData()
		{
			return new cApiAppealInfoGetResponse();
		}
		public override string Serialize()
		{
			return null;
		}
		public override string GetQueryString()
		{
			return string.Empty;
		}
	}
}
