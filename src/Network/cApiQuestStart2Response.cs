/*
 * Parses the startmap reply. It reads everything that cApiQuestStartResponse reads: code, uid,
 * itemlist, moneylist, Ap and ApAt. It also fills itemlist2, map, gateflag and chestflag, the same
 * extra keys the jump response carries. Deserialize reads the keys in the order the fields are
 * declared and finishes with Notices.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	public class cApiQuestStart2Response : aApiResponse
	{
		private cApiQuestStart2Response.eCode m_code;
		/// <summary>
		/// Read with Cast&lt;uint&gt;, the same type as the uid field of cApiQuestJumpRequest.
		/// </summary>
		private uint m_uid;
		private int[] m_itemlist = new int[0];
		private int[] m_itemlist2 = new int[0];
		private int[] m_moneylist = new int[0];
		private uint[] m_map = new uint[0];
		private uint m_Ap;
		private string m_ApAt;
		private int m_gateflag;
		private int m_chestflag;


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

		public cApiQuestStart2Response.eCode code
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
		public int[] itemlist2
		{
			get { return m_itemlist2; }
			set { m_itemlist2 = value; }
		}
		public int[] moneylist
		{
			get { return m_moneylist; }
			set { m_moneylist = value; }
		}
		public uint[] map
		{
			get { return m_map; }
			set { m_map = value; }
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
		public int gateflag
		{
			get { return m_gateflag; }
			set { m_gateflag = value; }
		}
		public int chestflag
		{
			get { return m_chestflag; }
			set { m_chestflag = value; }
		}
		
		public override void Deserialize(Dictionary<string, object> familyList)
		{
			m_code = aParam.Deserialize_Enum<cApiQuestStart2Response.eCode>(aParam.GetString(familyList, "code"));
			m_uid = aParam.Cast<uint>(familyList, "uid");
			m_itemlist = aParam.Deserialize_Arr<int>(aParam.GetList(familyList, "itemlist", false));
			m_itemlist2 = aParam.Deserialize_Arr<int>(aParam.GetList(familyList, "itemlist2", false));
			m_moneylist = aParam.Deserialize_Arr<int>(aParam.GetList(familyList, "moneylist", false));
			m_map = aParam.Deserialize_Arr<uint>(aParam.GetList(familyList, "map", false));
			// The capitalized keys Ap and ApAt must match the reply's spelling; the skip reply
			// uses ap and ap_at instead.
			m_Ap = aParam.Cast<uint>(familyList, "Ap");
			m_ApAt = aParam.GetString(familyList, "ApAt");
			m_gateflag = aParam.Cast<int>(familyList, "gateflag");
			m_chestflag = aParam.Cast<int>(familyList, "chestflag");

			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices", true), true);
		}
	}
}
