/*
 * Describes one call to the game server's quest flag-part endpoint. The aApiRequest overrides
 * expose a fixed name, path, server type and auth flag. The caller sets start_id and end_id before
 * sending. Both values travel only in the query string, so Serialize returns null.
 * createResponseData supplies a fresh cApiQuestFlagPartGetResponse to hold the reply.
 */
namespace Samurai.Network
{
	public class cApiQuestFlagPartGetRequest : aApiRequest
	{
		private static readonly int REQUEST_COUNT = 1;
		private static readonly string API_NAME = "QuestFlagPartGet";
		private static readonly string API_PATH = "api/v1/quest/flagpart";
		private static readonly eServerType SERVER_TYPE = eServerType.Game;
		private static readonly bool AUTH_CHECK = true;
		/// <summary>
		/// Never assigned, so it keeps the zero value of eHttpMethod; the POST requests in this
		/// namespace set theirs explicitly.
		/// </summary>
		private static readonly eHttpMethod HTTP_METHOD;

		private int m_start_id;
		private int m_end_id;

		public override int retryCount { get { return REQUEST_COUNT; } }
		public override string apiName { get { return API_NAME; } }
		public override string apiPath { get { return API_PATH; } }
		public override eServerType serverType { get { return SERVER_TYPE; } }
		public override bool authCheck { get { return AUTH_CHECK; } }
		public override eHttpMethod httpMethod { get { return HTTP_METHOD; } }

		public override aApiResponse createResponseData() { return new cApiQuestFlagPartGetResponse (); }

		public int start_id
		{
			get { return m_start_id; }
			set { m_start_id = value; }
		}
		public int end_id
		{
			get { return m_end_id; }
			set { m_end_id = value; }
		}

		/// <summary>
		/// No body is built because the parameters are carried by GetQueryString.
		/// </summary>
		public override string Serialize()
		{
			string serializedString = null;

return serializedString;
		}

		public override string GetQueryString()
		{
			string queryString = null;
			// Produces "start_id=<n>&end_id=<n>" with no leading '?'. The empty-string pieces add
			// nothing. For start_id 10 and end_id 20 the result is start_id=10&end_id=20. Only
			// ints are written, so no URL escaping is needed; a negative value simply keeps its
			// minus sign.
			queryString = "" + 
				"start_id=" + m_start_id.ToString() + "" +
				"&end_id=" + m_end_id.ToString() + "" +
				"" + string.Empty;
			return queryString;
		}
	}
}
