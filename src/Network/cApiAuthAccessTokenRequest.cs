/*
 * Request to auth/accesstoken on the game server. It posts the device ID and secret key, and the
 * reply is read into cApiAuthAccessTokenResponse, which carries the access token. authCheck is
 * off, and the header hook is overridden to do nothing, so this request adds no Authorization
 * header and logs no headers.
 */
using System.Collections.Generic;
using System.Text;

namespace Samurai.Network
{
	public class cApiAuthAccessTokenRequest : aApiRequest
	{
		private static readonly int REQUEST_COUNT = 1;
		private static readonly string API_NAME = "accesstoken";
		private static readonly string API_PATH = "auth/accesstoken";
		private static readonly eServerType SERVER_TYPE = eServerType.Game;
		private static readonly bool AUTH_CHECK = false;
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
		public override aApiResponse createResponseData()
		{
			return new cApiAuthAccessTokenResponse();
		}

		public string device_id
		{
			get
			{
				return this.m_device_id;
			}
			set
			{
				this.m_device_id = value;
			}
		}

		public string secret_key
		{
			get
			{
				return this.m_secret_key;
			}
			set
			{
				this.m_secret_key = value;
			}
		}

		/// <summary>
		/// Both fields must be non-null, or ToString throws. The keys are written in the order
		/// device_id, then secret_key.
		/// </summary>
		public override string Serialize()
		{
			StringBuilder ret = new StringBuilder();
			ret.Append("{");

			ret.Append("\"device_id\":\"");
			ret.Append(this.m_device_id.ToString());
			ret.Append("\"");
			ret.Append(",");

			ret.Append("\"secret_key\":\"");
			ret.Append(this.m_secret_key.ToString());
			ret.Append("\"");
			ret.Append(",");

			ret.Append("}");
			return ret.ToString();
		}
		public override string GetQueryString()
		{
			return null;
		}

		/// <summary>
		/// Left empty, so the base version never runs; that version would add an Authorization
		/// header from the manager's token and log the headers.
		/// </summary>
		public override void initializeHttpHeader(Dictionary<string, string> headers, cNetworkManager manager)
		{
		}

		private string m_device_id;
		private string m_secret_key;

		public cApiAuthAccessTokenRequest()
		{
		}
	}
}
