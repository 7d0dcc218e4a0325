/*
 * Sends a POST to the quest material-drop endpoint with a category, an id and an array of
 * cQuestMaterialDropParam entries. Serialize writes the two ints directly and hands the array to
 * aParam.Serialize_ObjectArr. The reply is parsed by cApiQuestMaterialDropResponse, which returns
 * the same param type.
 */
namespace Samurai.Network
{
	public class cApiQuestMaterialDropRequest : aApiRequest
	{
		private static readonly int REQUEST_COUNT = 1;
		private static readonly string API_NAME = "QuestMaterialDrop";
		private static readonly string API_PATH = "api/v1/quest/materialdrop";
		private static readonly eServerType SERVER_TYPE = eServerType.Game;
		private static readonly bool AUTH_CHECK = true;
		private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Post;

		private int m_category;
		private int m_id;
		/// <summary>
		/// Starts empty, so Serialize_ObjectArr receives an empty array when no entries are set.
		/// </summary>
		private cQuestMaterialDropParam[] m_quest = new cQuestMaterialDropParam[0];

		public override int retryCount { get { return REQUEST_COUNT; } }
		public override string apiName { get { return API_NAME; } }
		public override string apiPath { get { return API_PATH; } }
		public override eServerType serverType { get { return SERVER_TYPE; } }
		public override bool authCheck { get { return AUTH_CHECK; } }
		public override eHttpMethod httpMethod { get { return HTTP_METHOD; } }

		public override aApiResponse createResponseData() { return new cApiQuestMaterialDropResponse (); }

		public int category
		{
			get { return m_category; }
			set { m_category = value; }
		}
		public int id
		{
			get { return m_id; }
			set { m_id = value; }
		}
		public cQuestMaterialDropParam[] quest
		{
			get { return m_quest; }
			set { m_quest = value; }
		}

		public override string Serialize()
		{
			string serializedString = null;
			// Example: category 2 and id 7 begin the body with {"category":2,"id":7,"quest":
			// followed by whatever Serialize_ObjectArr returns for m_quest.
			serializedString = "{" + 
				"\"category\":" + m_category.ToString() +
				",\"id\":" + m_id.ToString() +
				",\"quest\":" + 
				aParam.Serialize_ObjectArr(m_quest) +
				",}";
return serializedString;
		}

		public override string GetQueryString()
		{
			string queryString = null;
// Returns null because the POST body carries every value.
return queryString;
		}
	}
}
