/*
 * Holds the server's reply to a quest jump. Deserialize reads the following from the decoded JSON
 * dictionary, each looked up by its key name: the result code, the mission reward items, a single
 * flag value, a DLC-update switch, three int lists, the map array, gate and chest flags, and the
 * Notices list. Scalars are converted with aParam.Cast. Arrays are converted with Deserialize_Arr,
 * or with Deserialize_ObjectArr for cItemParam and cNoticeParam entries.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	public class cApiQuestJumpResponse : aApiResponse
	{
		private cApiQuestJumpResponse.eCode m_code;
		/// <summary>
		/// The arrays start empty, so readers see length zero rather than null before Deserialize
		/// runs.
		/// </summary>
		private cItemParam[] m_missionReward = new cItemParam[0];
		private uint m_flag;
		private bool m_dlc_update;
		private int[] m_itemlist = new int[0];
		private int[] m_itemlist2 = new int[0];
		private int[] m_moneylist = new int[0];
		private uint[] m_map = new uint[0];
		private int m_gateflag;
		private int m_chestflag;


		public enum eCode
		{
			/// <summary>
			/// 正常終了
			/// </summary>
			OK = 0,
		}

		public cApiQuestJumpResponse.eCode code
		{
			get { return m_code; }
			set { m_code = value; }
		}
		public cItemParam[] missionReward
		{
			get { return m_missionReward; }
			set { m_missionReward = value; }
		}
		public uint flag
		{
			get { return m_flag; }
			set { m_flag = value; }
		}
		public bool dlc_update
		{
			get { return m_dlc_update; }
			set { m_dlc_update = value; }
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
			m_code = aParam.Deserialize_Enum<cApiQuestJumpResponse.eCode>(aParam.GetString(familyList, "code"));
			m_missionReward = aParam.Deserialize_ObjectArr<cItemParam>(aParam.GetList(familyList, "missionReward", false), false);
			// Here flag is a single uint, whereas the flag-part response reads the same key name
			// as a uint array.
			m_flag = aParam.Cast<uint>(familyList, "flag");
			// The value is cast straight to bool, so the reply must carry a boolean under
			// dlc_update.
			m_dlc_update = aParam.Cast<bool>(familyList, "dlc_update");
			m_itemlist = aParam.Deserialize_Arr<int>(aParam.GetList(familyList, "itemlist", false));
			m_itemlist2 = aParam.Deserialize_Arr<int>(aParam.GetList(familyList, "itemlist2", false));
			m_moneylist = aParam.Deserialize_Arr<int>(aParam.GetList(familyList, "moneylist", false));
			m_map = aParam.Deserialize_Arr<uint>(aParam.GetList(familyList, "map", false));
			m_gateflag = aParam.Cast<int>(familyList, "gateflag");
			m_chestflag = aParam.Cast<int>(familyList, "chestflag");

			// m_Notices comes from aApiResponse. It is read after all the endpoint-specific keys,
			// as in every response class in this namespace.
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices", true), true);
		}
	}
}
