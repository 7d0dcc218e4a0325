/*
 * Holds the reply to the charge verify call. Deserialize pulls four integer coin counts out of the
 * parsed JSON dictionary: a current and an added amount for paid coins and the same for free
 * coins. It also reads the Notices list, and properties expose each value.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Samurai.Network
{
	public class cApiCoinVerifyResponse : aApiResponse
	{
		public enum eCode 
		{
			OK = 0,
		}

		//Rest種別
		private int m_current_paid_coin;

		private int m_additional_paid_coin;

		private int m_current_free_coin;

		private int m_additional_free_coin;

		public cApiCoinVerifyResponse()
		{
		}

		public int current_paid_coin
		{
			get
			{
				return m_current_paid_coin ;
			}
			set
			{
				m_current_paid_coin = value ;
			}
		}

		public int additional_paid_coin
		{
			get
			{
				return m_additional_paid_coin ;
			}
			set
			{
				m_additional_paid_coin = value ;
			}
		}
		public int current_free_coin
		{
			get
			{
				return m_current_free_coin ;
			}
			set
			{
				m_current_free_coin = value ;
			}
		}
		public int additional_free_coin
		{
			get
			{
				return m_additional_free_coin ;
			}
			set
			{
				m_additional_free_coin = value ;
			}
		}

		public override void Deserialize (Dictionary<string, object> familyList)
		{
			// Each count is read on its own with Cast<int> under a literal key string. Renaming a
			// property does not change which key is read, so these strings must match the server's
			// field names.
			m_current_paid_coin = aParam.Cast<int>(familyList , "current_paid_coin") ;
			m_additional_paid_coin = aParam.Cast<int>(familyList , "additional_paid_coin") ;
			m_current_free_coin = aParam.Cast<int>(familyList , "current_free_coin") ;
			m_additional_free_coin = aParam.Cast<int>(familyList , "additional_free_coin") ;
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList , "Notices" , true) , true);
		}
	}
}
