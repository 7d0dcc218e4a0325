/*
 * Holds the access token, its expires_in value and any notices read from the access token call's
 * JSON.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	public class cApiAuthAccessTokenResponse : aApiResponse
	{
		public enum eCode
		{
			OK
		}

		public string access_token
		{
			get
			{
				return this.m_access_token;
			}
			set
			{
				this.m_access_token = value;
			}
		}

		public long expires_in
		{
			get
			{
				return this.m_expires_in;
			}
			set
			{
				this.m_expires_in = value;
			}
		}

		public override void Deserialize(Dictionary<string, object> familyList)
		{
			m_access_token = GetString(familyList, "access_token");
			m_expires_in = Cast<long>(familyList, "expires_in");
			m_Notices = Deserialize_ObjectArr<cNoticeParam>(GetList(familyList, "Notices", true), true);
		}

		/// <summary>
		/// Accepts every body, so the base check for "code":"OK" is skipped for this response.
		/// </summary>
		public override bool isValidationCheck(string json)
		{
			return true;
		}

		private string m_access_token;
		private long m_expires_in;

		public cApiAuthAccessTokenResponse()
		{
		}
	}
}
