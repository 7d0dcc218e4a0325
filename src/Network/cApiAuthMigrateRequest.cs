/*
 * Request to auth/migrate on the game server. It posts the device ID, secret key and passcode,
 * with authCheck off, a retry count of 1 and a null query string. The reply is read into
 * cApiAuthMigrateResponse. Unlike the access token request, it keeps the base header hook, so an
 * Authorization header from the manager's token is added and the headers are logged with that
 * value masked.
 */
using System.Text;

namespace Samurai.Network
{
	public class cApiAuthMigrateRequest : aApiRequest
	{
		private static readonly int REQUEST_COUNT = 1;
		private static readonly string API_NAME = "migrate";
		private static readonly string API_PATH = "auth/migrate";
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
			return new cApiAuthMigrateResponse();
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

		public string passcode
		{
			get
			{
				return this.m_passcode;
			}
			set
			{
				this.m_passcode = value;
			}
		}

		/// <summary>
		/// device_id, secret_key and passcode must all be set before this runs, since ToString on a
		/// null field throws; they are written in that order.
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

			ret.Append("\"passcode\":\"");
			ret.Append(this.m_passcode.ToString());
			ret.Append("\"");
			ret.Append(",");

			ret.Append("}");
			return ret.ToString();
		}
		public override string GetQueryString()
		{
			return null;
		}


		private string m_device_id;
		private string m_secret_key;
		private string m_passcode;

		public cApiAuthMigrateRequest()
		{
		}
	}
}
