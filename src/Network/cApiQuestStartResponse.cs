/*
 * Parses the reply to the start endpoint. Deserialize reads the result code, a uint uid, the
 * itemlist and moneylist int arrays, Ap and ApAt, and then the Notices list from the decoded JSON
 * dictionary. The startmap response carries the same keys plus four more.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	public class cApiQuestStartResponse : aApiResponse
	{
		private cApiQuestStartResponse.eCode m_code;
		private uint m_uid;
		/// <summary>
		/// The arrays start empty so readers see length zero, not null, before Deserialize runs.
		/// </summary>
		private int[] m_itemlist = new int[0];
		private int[] m_moneylist = new int[0];
		private uint m_Ap;
		private string m_ApAt;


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

		public cApiQuestStartResponse.eCode code
		{
			get { return m_code; }
			set { m_code = value; }
		}
		public uint uid
		{
			get { return m_uid; }
			set { m_uid = value; }
		}
		public int[] itemlist
		{
			get { return m_itemlist; }
			set { m_itemlist = value; }
		}
		public int[] moneylist
		{
			get { return m_moneylist; }
			set { m_moneylist = value; }
		}
		public uint Ap
		{
			get { return m_Ap; }
			set { m_Ap = value; }
		}
		public string ApAt
		{
			get { return m_ApAt; }
			set { m_ApAt = value; }
		}
		
		public override void Deserialize(Dictionary<string, object> familyList)
		{
			m_code = aParam.Deserialize_Enum<cApiQuestStartResponse.eCode>(aParam.GetString(familyList, "code"));
			m_uid = aParam.Cast<uint>(familyList, "uid");
			m_itemlist = aParam.Deserialize_Arr<int>(aParam.GetList(familyList, "itemlist", false));
			m_moneylist = aParam.Deserialize_Arr<int>(aParam.GetList(familyList, "moneylist", false));
			m_Ap = aParam.Cast<uint>(familyList, "Ap");
			// ApAt is kept as the raw string from the reply; nothing here converts it to a time.
			m_ApAt = aParam.GetString(familyList, "ApAt");

			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices", true), true);
		}
	}
}
