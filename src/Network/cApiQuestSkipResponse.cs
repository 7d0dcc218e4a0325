/*
 * Carries the result of a skip. Deserialize reads the code, an array of cQuestResultParam, money,
 * ap and ap_at, and then the Notices list. The keys here are lower-case ap and ap_at, while the
 * start responses read Ap and ApAt. Each key string must therefore match its own endpoint's reply
 * exactly.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	public class cApiQuestSkipResponse : aApiResponse
	{
		private cApiQuestSkipResponse.eCode m_code;
		private cQuestResultParam[] m_results = new cQuestResultParam[0];
		private uint m_money;
		private uint m_ap;
		/// <summary>
		/// Kept as the raw string from the reply; no parsing happens here.
		/// </summary>
		private string m_ap_at;


		public enum eCode
		{
			/// <summary>
			/// 正常終了
			/// </summary>
			OK = 0,
			/// <summary>
			/// キャンペーンAPが足りない。
			/// </summary>
			CampaignApIsGone = 16,
		}

		public cApiQuestSkipResponse.eCode code
		{
			get { return m_code; }
			set { m_code = value; }
		}
		public cQuestResultParam[] results
		{
			get { return m_results; }
			set { m_results = value; }
		}
		public uint money
		{
			get { return m_money; }
			set { m_money = value; }
		}
		public uint ap
		{
			get { return m_ap; }
			set { m_ap = value; }
		}
		public string ap_at
		{
			get { return m_ap_at; }
			set { m_ap_at = value; }
		}
		
		public override void Deserialize(Dictionary<string, object> familyList)
		{
			// The code arrives as a string and is parsed into eCode, where 16 corresponds to
			// CampaignApIsGone.
			m_code = aParam.Deserialize_Enum<cApiQuestSkipResponse.eCode>(aParam.GetString(familyList, "code"));
			m_results = aParam.Deserialize_ObjectArr<cQuestResultParam>(aParam.GetList(familyList, "results", false), false);
			m_money = aParam.Cast<uint>(familyList, "money");
			m_ap = aParam.Cast<uint>(familyList, "ap");
			m_ap_at = aParam.GetString(familyList, "ap_at");

			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices", true), true);
		}
	}
}
