/*
 * Request that reports the outcome of a multiplay battle. The caller fills the token, uid, success
 * and reward flags, rewards, used items, continues, box flags, experience, and the nonce,
 * signature, battle checks, verify and hmac values. Serialize then builds the JSON POST body by
 * string concatenation, and createResponseData gives the base class a cApiMultiResultResponse to
 * fill from the reply.
 */
namespace Samurai.Network {
	using UnityEngine;

	public class cApiMultiResultRequest : aApiRequest {
		private static readonly int REQUEST_COUNT = 1;
		private static readonly string API_NAME = "MultiResult";
		private static readonly string API_PATH = "api/v1/multi/result";
		private static readonly eServerType SERVER_TYPE = eServerType.Game;
		private static readonly bool AUTH_CHECK = true;
		private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Post;

		public override int retryCount {
			get { return REQUEST_COUNT; }
		}

		public override string apiName {
			get { return API_NAME; }
		}

		public override string apiPath {
			get { return API_PATH; }
		}

		public override eServerType serverType {
			get { return SERVER_TYPE; }
		}

		public override bool authCheck {
			get { return AUTH_CHECK; }
		}

		public override eHttpMethod httpMethod {
			get { return HTTP_METHOD; }
		}

		public override aApiResponse createResponseData() {
			return new cApiMultiResultResponse();
		}

		public string QuestToken {
			get { return m_QuestToken; }
			set { m_QuestToken = value; }
		}

		public uint Uid {
			get { return m_Uid; }
			set { m_Uid = value; }
		}

		public bool Success {
			get { return m_Success; }
			set { m_Success = value; }
		}

		public cItemParam[] BattleReward {
			get { return m_BattleReward; }
			set { m_BattleReward = value; }
		}

		public cItemParam[] UsedItem {
			get { return m_UsedItem; }
			set { m_UsedItem = value; }
		}

		public int Continue {
			get { return m_Continue; }
			set { m_Continue = value; }
		}

		public bool[] MoneyBox {
			get { return m_MoneyBox; }
			set { m_MoneyBox = value; }
		}

		public bool[] ItemBox {
			get { return m_ItemBox; }
			set { m_ItemBox = value; }
		}

		public int SamuraiExp {
			get { return m_SamuraiExp; }
			set { m_SamuraiExp = value; }
		}

		public bool QuestReward {
			get { return m_QuestReward; }
			set { m_QuestReward = value; }
		}

		public string Nonce {
			get { return m_Nonce; }
			set { m_Nonce = value; }
		}

		public string Signature {
			get { return m_Signature; }
			set { m_Signature = value; }
		}

		public cMultiBattleCheckParam[] battleCheck {
			get { return m_battleCheck; }
			set { m_battleCheck = value; }
		}

		public string verify {
			get { return m_verify; }
			set { m_verify = value; }
		}

		public string hmac {
			get { return m_hmac; }
			set { m_hmac = value; }
		}

		/// <summary>
		/// Strings are placed between quotes as they stand, so an unset QuestToken, Nonce,
		/// Signature, verify or hmac, still null, appears as an empty string. Bools are written as
		/// the JSON literals true and false, and numbers bare; for example, 2 continues give
		/// "Continue":2.
		/// </summary>
		public override string Serialize() {
			return "{" + 
			"\"QuestToken\":\"" + m_QuestToken + "\"," + 
			"\"Uid\":" + m_Uid + "," + 
			"\"Success\":" + ( m_Success ? "true" : "false" ) + "," + 
			"\"BattleReward\":" + aParam.Serialize_ObjectArr( m_BattleReward ) + "," + 
			"\"UsedItem\":" + aParam.Serialize_ObjectArr( m_UsedItem ) + "," + 
			"\"Continue\":" + m_Continue + "," + 
			"\"MoneyBox\":" + aParam.Serialize_Arr( m_MoneyBox, true ) + "," + 
			"\"ItemBox\":" + aParam.Serialize_Arr( m_ItemBox, true ) + "," + 
			"\"SamuraiExp\":" + m_SamuraiExp + "," + 
			"\"QuestReward\":" + ( m_QuestReward ? "true" : "false" ) + "," + 
			"\"Nonce\":\"" + m_Nonce + "\"," + 
			"\"Signature\":\"" + m_Signature + "\"," + 
			"\"battleCheck\":" + aParam.Serialize_ObjectArr( m_battleCheck ) + "," +
			"\"verify\":\"" + m_verify + "\"," + 
			"\"hmac\":\"" + m_hmac + "\"," +
			"}";
		}

		public override string GetQueryString() {
			// The data goes in the POST body, so there is no query string.
			return null; // 使いません
		}

		private string m_QuestToken;
		private uint m_Uid;
		private bool m_Success;
		/// <summary>
		/// Array fields start empty, so Serialize has arrays to write when the caller sets only
		/// some of them.
		/// </summary>
		private cItemParam[] m_BattleReward = new cItemParam[ 0 ];
		private cItemParam[] m_UsedItem = new cItemParam[ 0 ];
		private int m_Continue;
		private bool[] m_MoneyBox = new bool[ 0 ];
		private bool[] m_ItemBox = new bool[ 0 ];
		private int m_SamuraiExp;
		private bool m_QuestReward;
		private string m_Nonce;
		private string m_Signature;
		private cMultiBattleCheckParam[] m_battleCheck = new cMultiBattleCheckParam[ 0 ];
		private string m_verify;
		private string m_hmac;
	}
}
