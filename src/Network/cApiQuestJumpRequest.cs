/*
 * Builds the POST body for the game server's quest jump-map call. Through the properties, the
 * caller fills uid, five bool arrays, nonce, signature, a uint map array, gateflag and id.
 * Serialize then concatenates all of them by hand, in a fixed key order, into one JSON-like
 * object. GetQueryString returns null because every value travels in the body. createResponseData
 * pairs the call with cApiQuestJumpResponse.
 */
namespace Samurai.Network
{
	public class cApiQuestJumpRequest : aApiRequest
	{
		private static readonly int REQUEST_COUNT = 1;
		private static readonly string API_NAME = "QuestJump";
		private static readonly string API_PATH = "api/v1/quest/jumpmap";
		private static readonly eServerType SERVER_TYPE = eServerType.Game;
		private static readonly bool AUTH_CHECK = true;
		private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Post;

		private uint m_uid;
		/// <summary>
		/// The array fields start empty, so an array that is never set is still passed to
		/// Serialize_Arr as an empty array rather than null.
		/// </summary>
		private bool[] m_mission = new bool[0];
		private bool[] m_itembox = new bool[0];
		private bool[] m_itembox2 = new bool[0];
		private bool[] m_itembox3 = new bool[0];
		private bool[] m_moneybox = new bool[0];
		/// <summary>
		/// nonce and signature must be non-null before Serialize runs, because Serialize calls
		/// ToString on both; a null string throws NullReferenceException.
		/// </summary>
		private string m_nonce;
		private string m_signature;
		private uint[] m_map = new uint[0];
		private int m_gateflag;
		private int m_id;

		public override int retryCount { get { return REQUEST_COUNT; } }
		public override string apiName { get { return API_NAME; } }
		public override string apiPath { get { return API_PATH; } }
		public override eServerType serverType { get { return SERVER_TYPE; } }
		public override bool authCheck { get { return AUTH_CHECK; } }
		public override eHttpMethod httpMethod { get { return HTTP_METHOD; } }

		public override aApiResponse createResponseData() { return new cApiQuestJumpResponse (); }

		public uint uid
		{
			get { return m_uid; }
			set { m_uid = value; }
		}
		public bool[] mission
		{
			get { return m_mission; }
			set { m_mission = value; }
		}
		public bool[] itembox
		{
			get { return m_itembox; }
			set { m_itembox = value; }
		}
		public bool[] itembox2
		{
			get { return m_itembox2; }
			set { m_itembox2 = value; }
		}
		public bool[] itembox3
		{
			get { return m_itembox3; }
			set { m_itembox3 = value; }
		}
		public bool[] moneybox
		{
			get { return m_moneybox; }
			set { m_moneybox = value; }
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
		public uint[] map
		{
			get { return m_map; }
			set { m_map = value; }
		}
		public int gateflag
		{
			get { return m_gateflag; }
			set { m_gateflag = value; }
		}
		public int id
		{
			get { return m_id; }
			set { m_id = value; }
		}

		public override string Serialize()
		{
			string serializedString = null;
			// The values are concatenated without escaping. nonce and signature are put inside
			// quotes exactly as given, so they must not contain a quote or backslash. The bool
			// arrays pass true as the second Serialize_Arr argument, while the uint map passes
			// false; keep that pairing when adding arrays. Example: with uid 5 the body begins
			// {"uid":5,"mission": followed by Serialize_Arr's output.
			serializedString = "{" + 
				"\"uid\":" + m_uid.ToString() +
				",\"mission\":" + 
				aParam.Serialize_Arr(m_mission, true, false) +
				",\"itembox\":" + 
				aParam.Serialize_Arr(m_itembox, true, false) +
				",\"itembox2\":" + 
				aParam.Serialize_Arr(m_itembox2, true, false) +
				",\"itembox3\":" + 
				aParam.Serialize_Arr(m_itembox3, true, false) +
				",\"moneybox\":" + 
				aParam.Serialize_Arr(m_moneybox, true, false) +
				",\"nonce\":\"" + m_nonce.ToString() + "\"" +
				",\"signature\":\"" + m_signature.ToString() + "\"" +
				",\"map\":" + 
				aParam.Serialize_Arr(m_map, false, false) +
				",\"gateflag\":" + m_gateflag.ToString() +
				",\"id\":" + m_id.ToString() +
				",}";
return serializedString;
		}

		public override string GetQueryString()
		{
			string queryString = null;
// Returns null because this POST request sends everything in Serialize's body.
return queryString;
		}
	}
}
