/*
 * Sends a birth date as three ints to the unauthenticated POST at api/v1/charge/age. The reply
 * gives back an int age plus Notices. The response declares eCode but never reads a code field.
 */
using System.Collections.Generic;
using System.Linq;

namespace Samurai.Network
{
	public class cApiCoinAgeRequest : aApiRequest
	{
		private static readonly int     REQUEST_COUNT	= 1;
		private static readonly string  API_NAME		= "CoinAge";
		private static readonly string  API_PATH		= "api/v1/charge/age";
		private static readonly eServerType SERVER_TYPE		= eServerType.Game;
		/// <summary>
		/// authCheck reports false here, like the auth, coin limit and campaign requests.
		/// </summary>
		private static readonly bool	AUTH_CHECK		= false;
		private static readonly eHttpMethod HTTP_METHOD	= eHttpMethod.Post;
		public override int retryCount { get{ return REQUEST_COUNT; } }
		public override string apiName { get{ return API_NAME; } }
		public override string apiPath { get{ return API_PATH; } }
		public override eServerType serverType { get{ return SERVER_TYPE; } }
		public override bool authCheck { get{ return AUTH_CHECK; } }
		public override eHttpMethod httpMethod { get{ return HTTP_METHOD; } }
		public override aApiResponse createResponseData(){ return new cApiCoinAgeResponse(); }
		private int m_birth_year;
		private int m_birth_month;
		private int m_birth_day;
		public int birth_year { get{ return m_birth_year; } set{ m_birth_year = value; } }
		public int birth_month { get{ return m_birth_month; } set{ m_birth_month = value; } }
		public int birth_day { get{ return m_birth_day; } set{ m_birth_day = value; } }
		public override string Serialize()
		{
			// The three ints are written unquoted with no range check, so a month of 0 or 13 is
			// sent as given. Example: 2001, 4 and 9 give
			// {"birth_year":2001,"birth_month":4,"birth_day":9,}.
			return "{\"birth_year\":" + m_birth_year.ToString() + ",\"birth_month\":" + m_birth_month.ToString() + ",\"birth_day\":" + m_birth_day.ToString() + ",}";
		}
		public override string GetQueryString()
		{
			return null;
		}
	}
	public class cApiCoinAgeResponse : aApiResponse
	{
		public enum eCode
		{
			OK = 0,
		}
		private int m_age;
		public int age { get{ return m_age; } set{ m_age = value; } }
		public override void Deserialize( Dictionary<string, object> familyList )
		{
			// age is read with Cast<int>, so it comes back signed.
			m_age = aParam.Cast<int>( familyList, "age" );
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( familyList, "Notices", true ), true );
		}
	}
}
