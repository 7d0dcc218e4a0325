/*
 * Request for api/achievement/migrate, posted to the game server with a retry count of 1 and
 * authCheck off. Serialize builds the body by hand as a JSON object of device ID, secret key,
 * email and password. The reply is read into cApiAchievementMigrateResponse. GetQueryString
 * returns null rather than the base's empty string. The base header setup is kept, so an
 * Authorization header is still added and logged masked.
 */
using System.Text;

namespace Samurai.Network
{
	public class cApiAchievementMigrateRequest : aApiRequest
	{
		private static readonly int REQUEST_COUNT = 1;
		private static readonly string API_NAME = "migrate";
		private static readonly string API_PATH = "api/achievement/migrate";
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
			return new cApiAchievementMigrateResponse();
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

		public string email
		{
			get
			{
				return this.m_email;
			}
			set
			{
				this.m_email = value;
			}
		}

		public string password
		{
			get
			{
				return this.m_password;
			}
			set
			{
				this.m_password = value;
			}
		}

		/// <summary>
		/// All four fields must be set first, because ToString on a null field throws
		/// NullReferenceException. Values are written between quotes as they are, in the order
		/// device_id, secret_key, email, password.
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

			ret.Append("\"email\":\"");
			ret.Append(this.m_email.ToString());
			ret.Append("\"");
			ret.Append(",");

			ret.Append("\"password\":\"");
			ret.Append(this.m_password.ToString());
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
		private string m_email;
		private string m_password;

		public cApiAchievementMigrateRequest()
		{
		}
	}
}
