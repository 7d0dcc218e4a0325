/*
 * Posts a quest skip to the game server. The caller sets id, difficulty, deck, kunoichi, ticket,
 * nonce, signature and the campaign ids. Serialize concatenates them in that order into one
 * JSON-like body, and there is no query string. The reply is parsed by cApiQuestSkipResponse,
 * whose code can be CampaignApIsGone (16) as well as OK.
 */
namespace Samurai.Network
{
	public class cApiQuestSkipRequest : aApiRequest
	{
		private static readonly int REQUEST_COUNT = 1;
		private static readonly string API_NAME = "QuestSkip";
		private static readonly string API_PATH = "api/v1/quest/skip";
		private static readonly eServerType SERVER_TYPE = eServerType.Game;
		private static readonly bool AUTH_CHECK = true;
		private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Post;

		private int m_id;
		private int m_difficulty;
		private int m_deck;
		private uint m_kunoichi;
		private int m_ticket;
		/// <summary>
		/// nonce and signature must be set before Serialize, because it calls ToString on them and
		/// a null throws NullReferenceException. They are quoted as given, so they must not contain
		/// a quote or backslash.
		/// </summary>
		private string m_nonce;
		private string m_signature;
		/// <summary>
		/// Only this uint array goes through aParam.Serialize_Arr; every other field is written
		/// with ToString.
		/// </summary>
		private uint[] m_campaigns = new uint[0];

		public override int retryCount { get { return REQUEST_COUNT; } }
		public override string apiName { get { return API_NAME; } }
		public override string apiPath { get { return API_PATH; } }
		public override eServerType serverType { get { return SERVER_TYPE; } }
		public override bool authCheck { get { return AUTH_CHECK; } }
		public override eHttpMethod httpMethod { get { return HTTP_METHOD; } }

		public override aApiResponse createResponseData() { return new cApiQuestSkipResponse (); }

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
		public uint kunoichi
		{
			get { return m_kunoichi; }
			set { m_kunoichi = value; }
		}
		public int ticket
		{
			get { return m_ticket; }
			set { m_ticket = value; }
		}
		public string nonce
		{
			get { return m_nonce; }
			set { m_nonce = value; }
		}
		public string signature
		{
			get { return m_signature; }
			set { m_signature = value; }
		}
		public uint[] campaigns
		{
			get { return m_campaigns; }
			set { m_campaigns = value; }
		}

		public override string Serialize()
		{
			string serializedString = null;
			// Example: id 30, difficulty 2 and deck 1 begin the body with
			// {"id":30,"difficulty":2,"deck":1, and the remaining keys follow in the same order.
			serializedString = "{" + 
				"\"id\":" + m_id.ToString() +
				",\"difficulty\":" + m_difficulty.ToString() +
				",\"deck\":" + m_deck.ToString() +
				",\"kunoichi\":" + m_kunoichi.ToString() +
				",\"ticket\":" + m_ticket.ToString() +
				",\"nonce\":\"" + m_nonce.ToString() + "\"" +
				",\"signature\":\"" + m_signature.ToString() + "\"" +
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
