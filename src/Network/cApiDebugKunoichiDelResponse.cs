/*
 * Holds the kunoichidel reply. Deserialize converts the code string to eCode and reads the Notices
 * list; these are the only two values this class keeps from the parsed JSON dictionary.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Samurai.Network
{
	public class cApiDebugKunoichiDelResponse : aApiResponse
	{
		public enum eCode 
		{
			OK = 0,
		}

		//Rest種別
		private eCode m_code;

		public cApiDebugKunoichiDelResponse()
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

		public override void Deserialize (Dictionary<string, object> familyList)
		{
			m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(familyList , "code")) ;
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList , "Notices" , true) , true);
		}
	}
}
