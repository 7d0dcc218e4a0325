/*
 * Posts to the start endpoint to begin a quest. It sends id, difficulty, deck, friend, kunoichi
 * and campaign ids in a body built by string concatenation. Serialize writes the keys in that
 * fixed order and GetQueryString returns null. The reply is parsed by cApiQuestStartResponse,
 * whose code can be OK or CampaignApIsGone (16).
 */
namespace Samurai.Network
{
	public class cApiQuestStartRequest : aApiRequest
	{
		private static readonly int REQUEST_COUNT = 1;
		private static readonly string API_NAME = "QuestStart";
		private static readonly string API_PATH = "api/v1/quest/start";
		private static readonly eServerType SERVER_TYPE = eServerType.Game;
		private static readonly bool AUTH_CHECK = true;
		private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Post;

		private int m_id;
		private int m_difficulty;
		private int m_deck;
		private uint m_friend;
		private uint m_kunoichi;
		/// <summary>
		/// Starts empty, so a request with no campaigns still passes an empty array to
		/// Serialize_Arr.
		/// </summary>
		private uint[] m_campaigns = new uint[0];

		public override int retryCount { get { return REQUEST_COUNT; } }
		public override string apiName { get { return API_NAME; } }
		public override string apiPath { get { return API_PATH; } }
		public override eServerType serverType { get { return SERVER_TYPE; } }
		public override bool authCheck { get { return AUTH_CHECK; } }
		public override eHttpMethod httpMethod { get { return HTTP_METHOD; } }

		public override aApiResponse createResponseData() { return new cApiQuestStartResponse (); }

		public int id
		{
			get { return m_id; }
			set { m_id = value; }
		}
		public int difficulty
		{
			get { return m_difficulty; }
			set { m_difficulty = value; }
		}
		public int deck
		{
			get { return m_deck; }
			set { m_deck = value; }
		}
		public uint friend
		{
			get { return m_friend; }
			set { m_friend = value; }
		}
		public uint kunoichi
		{
			get { return m_kunoichi; }
			set { m_kunoichi = value; }
		}
		public uint[] campaigns
		{
			get { return m_campaigns; }
			set { m_campaigns = value; }
		}

		public override string Serialize()
		{
			string serializedString = null;
			// Every scalar is an int or uint written with ToString, so none needs quoting. A
			// negative difficulty or deck is written with its minus sign, e.g. "difficulty":-1.
			serializedString = "{" + 
				"\"id\":" + m_id.ToString() +
				",\"difficulty\":" + m_difficulty.ToString() +
				",\"deck\":" + m_deck.ToString() +
				",\"friend\":" + m_friend.ToString() +
				",\"kunoichi\":" + m_kunoichi.ToString() +
				",\"campaigns\":" + 
				aParam.Serialize_Arr(m_campaigns, false, false) +
				",}";
return serializedString;
		}

		public override string GetQueryString()
		{
			string queryString = null;
return queryString;
		}
	}
}
