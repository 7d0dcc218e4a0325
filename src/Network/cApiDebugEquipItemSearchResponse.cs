/*
 * Holds the debug equip item search reply. Deserialize converts the code string to eCode, builds a
 * cItemParam array from the item list, and reads the Notices list.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Samurai.Network
{
	public class cApiDebugEquipItemSearchResponse : aApiResponse
	{
		public enum eCode 
		{
			OK = 0,
		}

		//Rest種別
		private eCode m_code;

		/// <summary>
		/// Empty until Deserialize replaces it, so a reply read before then has zero items rather
		/// than null.
		/// </summary>
		private cItemParam[] m_item = new cItemParam[0];

		public cApiDebugEquipItemSearchResponse()
		{
		}

		public eCode code
		{
			get
			{
				return m_code ;
			}
			set
			{
				m_code = value ;
			}
		}
		public cItemParam[] item
		{
			get
			{
				return m_item ;
			}
			set
			{
				m_item = value ;
			}
		}

		public override void Deserialize (Dictionary<string, object> familyList)
		{
			m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(familyList , "code")) ;
			m_item = aParam.Deserialize_ObjectArr<cItemParam>(aParam.GetList(familyList , "item" , false) , false);
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList , "Notices" , true) , true);
		}
	}
}
