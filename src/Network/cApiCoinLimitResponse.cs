/*
 * Holds the reply to a coin limit call: Deserialize copies the age string, two integer price
 * arrays and the Notices list out of the parsed JSON dictionary into fields, and plain properties
 * expose each value.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Samurai.Network
{
	public class cApiCoinLimitResponse : aApiResponse
	{
		public enum eCode 
		{
			OK = 0,
		}

		//Rest種別
		private string m_age = null;

		/// <summary>
		/// Starts as an empty array, so code that reads Length before Deserialize runs sees zero
		/// prices rather than null; the reject_prices field below starts the same way.
		/// </summary>
		private int[] m_accept_prices = new int[0];

		private int[] m_reject_prices = new int[0];

		public cApiCoinLimitResponse()
		{
		}

		public string age
		{
			get
			{
				return m_age ;
			}
			set
			{
				m_age = value ;
			}
		}

		public int[] accept_prices
		{
			get
			{
				return m_accept_prices ;
			}
			set
			{
				m_accept_prices = value ;
			}
		}
		public int[] reject_prices
		{
			get
			{
				return m_reject_prices ;
			}
			set
			{
				m_reject_prices = value ;
			}
		}

		public override void Deserialize (Dictionary<string, object> familyList)
		{
			m_age = aParam.GetString(familyList , "age") ;
			m_accept_prices = aParam.Deserialize_Arr<int>(aParam.GetList(familyList , "accept_prices" , false)) ;
			m_reject_prices = aParam.Deserialize_Arr<int>(aParam.GetList(familyList , "reject_prices" , false)) ;
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList , "Notices" , true) , true);
		}
	}
}
