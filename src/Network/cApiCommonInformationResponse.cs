/*
 * Holds the common information reply. Deserialize turns the code string into eCode, builds a
 * cCommonWebDetailParam array from the Details list, and reads the Notices list; properties expose
 * each value.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Samurai.Network
{
	public class cApiCommonInformationResponse : aApiResponse
	{
		public enum eCode 
		{
			OK = 0,
		}

		//Rest種別
		private eCode m_code;

		/// <summary>
		/// An empty array until Deserialize fills it, so callers can loop over it before a reply is
		/// read.
		/// </summary>
		private cCommonWebDetailParam[] m_Details = new cCommonWebDetailParam[0];

		public cApiCommonInformationResponse()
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
		public cCommonWebDetailParam[] Details
		{
			get
			{
				return m_Details ;
			}
			set
			{
				m_Details = value ;
			}
		}

		public override void Deserialize (Dictionary<string, object> familyList)
		{
			m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(familyList , "code")) ;
			m_Details = aParam.Deserialize_ObjectArr<cCommonWebDetailParam>(aParam.GetList(familyList , "Details" , false) , false);
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList , "Notices" , true) , true);
		}
	}
}
