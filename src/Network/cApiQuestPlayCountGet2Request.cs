using UnityEngine;

namespace Samurai.Network
{
	public class cApiQuestPlayCountGet2Request : aApiRequest
	{
		private static readonly int REQUEST_COUNT = 1;
		private static readonly string API_NAME = "QuestPlayCountGet2";
		private static readonly string API_PATH = "api/v1/quest/playcount2";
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

		public override aApiResponse createResponseData() { return new cApiQuestPlayCountGet2Response (); }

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
			// Each int is converted to text, the pieces are joined with commas, and the whole list
			// is escaped, so the commas arrive percent-encoded. For id {3, 7} the joined text is
			// 3,7 before escaping. An empty array yields just id= with nothing after it.
			queryString = "" + 
				"id=" + WWW.EscapeURL ( string.Join (",", System.Array.ConvertAll<int, string>(m_id, val => { return val.ToString(); } )) ) + "" +
				"" + string.Empty;
			return queryString;
		}
	}
}
