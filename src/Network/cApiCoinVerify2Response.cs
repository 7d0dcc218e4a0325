/*
 * Holds the reply to the v2 coin verify call. Deserialize reads from the parsed JSON dictionary
 * the transaction ids listed as successful, the current and added counts for paid and free coins,
 * and the Notices list. Properties expose each value.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Samurai.Network
{
	public class cApiCoinVerify2Response : aApiResponse
	{
		public enum eCode 
		{
			OK = 0,
		}

		//Rest種別
		private string[] m_success_transaction_ids = new string[0];

		private int m_current_paid_coin;

		private int m_additional_paid_coin;

		private int m_current_free_coin;

		private int m_additional_free_coin;

		public cApiCoinVerify2Response()
		{
		}

		public string[] success_transaction_ids
		{
			get
			{
				return m_success_transaction_ids ;
			}
			set
			{
				m_success_transaction_ids = value ;
			}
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
			// success_transaction_ids is read as a list and turned into a string array. Each coin
			// field after it is read on its own with Cast<int>, so paid and free coins each arrive
			// as a pair of a current value and an added value.
			m_success_transaction_ids = aParam.Deserialize_Arr<string>(aParam.GetList(familyList , "success_transaction_ids" , false)) ;
			m_current_paid_coin = aParam.Cast<int>(familyList , "current_paid_coin") ;
			m_additional_paid_coin = aParam.Cast<int>(familyList , "additional_paid_coin") ;
			m_current_free_coin = aParam.Cast<int>(familyList , "current_free_coin") ;
			m_additional_free_coin = aParam.Cast<int>(familyList , "additional_free_coin") ;
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList , "Notices" , true) , true);
		}
	}
}
