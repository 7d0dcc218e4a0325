/*
 * Posts to the startmap endpoint with id, difficulty, deck, friend, kunoichi and campaign ids as a
 * hand-built body. Its fields and Serialize output match cApiQuestStartRequest key for key. Only
 * API_NAME, API_PATH and the response type differ. The reply is parsed into
 * cApiQuestStart2Response.
 */
namespace Samurai.Network
{
	public class cApiQuestStart2Request : aApiRequest
	{
		private static readonly int REQUEST_COUNT = 1;
		private static readonly string API_NAME = "QuestStart2";
		private static readonly string API_PATH = "api/v1/quest/startmap";
		private static readonly eServerType SERVER_TYPE = eServerType.Game;
		private static readonly bool AUTH_CHECK = true;
		private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Post;

		private int m_id;
		private int m_difficulty;
		private int m_deck;
		private uint m_friend;
		private uint m_kunoichi;
		/// <summary>
		/// Starts empty, so an unset list still reaches Serialize_Arr as an empty array.
		/// </summary>
		private uint[] m_campaigns = new uint[0];

		public override int retryCount { get { return REQUEST_COUNT; } }
		public override string apiName { get { return API_NAME; } }
		public override string apiPath { get { return API_PATH; } }
		public override eServerType serverType { get { return SERVER_TYPE; } }
		public override bool authCheck { get { return AUTH_CHECK; } }
		public override eHttpMethod httpMethod { get { return HTTP_METHOD; } }

		public override aApiResponse createResponseData() { return new cApiQuestStart2Response (); }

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
			// No string fields are sent, so no ToString call here can meet a null. Example: id
			// 101, difficulty 1, deck 0, friend 0 and kunoichi 5 produce
			// {"id":101,"difficulty":1,"deck":0,"friend":0,"kunoichi":5,"campaigns": followed by
			// Serialize_Arr's output for the campaign ids.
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
// Returns null because the POST body carries every value.
return queryString;
		}
	}
}
