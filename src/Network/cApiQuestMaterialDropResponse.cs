/*
 * Receives the material-drop reply. Deserialize reads the result code, an array of
 * cQuestMaterialDropParam entries built by Deserialize_ObjectArr, and the Notices list from the
 * decoded JSON dictionary.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	public class cApiQuestMaterialDropResponse : aApiResponse
	{
		private cApiQuestMaterialDropResponse.eCode m_code;
		/// <summary>
		/// Initialized empty so quest has length zero until Deserialize replaces it.
		/// </summary>
		private cQuestMaterialDropParam[] m_quest = new cQuestMaterialDropParam[0];


		public enum eCode
		{
			/// <summary>
			/// 正常終了
			/// </summary>
			OK = 0,
		}

		public cApiQuestMaterialDropResponse.eCode code
		{
			get { return m_code; }
			set { m_code = value; }
		}
		public cQuestMaterialDropParam[] quest
		{
			get { return m_quest; }
			set { m_quest = value; }
		}
		
		public override void Deserialize(Dictionary<string, object> familyList)
		{
			m_code = aParam.Deserialize_Enum<cApiQuestMaterialDropResponse.eCode>(aParam.GetString(familyList, "code"));
			m_quest = aParam.Deserialize_ObjectArr<cQuestMaterialDropParam>(aParam.GetList(familyList, "quest", false), false);

			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices", true), true);
		}
	}
}
