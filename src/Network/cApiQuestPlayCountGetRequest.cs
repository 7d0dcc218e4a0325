/*
 * Requests play counts from the playcount endpoint for an array of ids sent in the query string.
 * Serialize returns null. Apart from its name, path and response type, this class matches
 * cApiQuestPlayCountGet2Request. The reply goes into cApiQuestPlayCountGetResponse.
 */
using UnityEngine;

namespace Samurai.Network
{
	public class cApiQuestPlayCountGetRequest : aApiRequest
	{
		private static readonly int REQUEST_COUNT = 1;
		private static readonly string API_NAME = "QuestPlayCountGet";
		private static readonly string API_PATH = "api/v1/quest/playcount";
		private static readonly eServerType SERVER_TYPE = eServerType.Game;
		private static readonly bool AUTH_CHECK = true;
		/// <summary>
		/// Never assigned, so it keeps the zero value of eHttpMethod.
		/// </summary>
		private static readonly eHttpMethod HTTP_METHOD;

		private int[] m_id = new int[0];

		public override int retryCount { get { return REQUEST_COUNT; } }
		public override string apiName { get { return API_NAME; } }
		public override string apiPath { get { return API_PATH; } }
		public override eServerType serverType { get { return SERVER_TYPE; } }
		public override bool authCheck { get { return AUTH_CHECK; } }
		public override eHttpMethod httpMethod { get { return HTTP_METHOD; } }

		public override aApiResponse createResponseData() { return new cApiQuestPlayCountGetResponse (); }

		public int[] id
		{
			get { return m_id; }
			set { m_id = value; }
		}

		public override string Serialize()
		{
			string serializedString = null;

return serializedString;
		}

		public override string GetQueryString()
		{
			string queryString = null;
			// The ids are joined with commas and then URL-escaped as one value. For example, {12}
			// gives id=12, and an empty array gives id= with no value.
			queryString = "" + 
				"id=" + WWW.EscapeURL ( string.Join (",", System.Array.ConvertAll<int, string>(m_id, val => { return val.ToString(); } )) ) + "" +
				"" + string.Empty;
			return queryString;
		}
	}
}
