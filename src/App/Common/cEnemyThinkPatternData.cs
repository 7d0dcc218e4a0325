/*
 * Collects the enemy AI rules of one pattern and picks the ones to use by number, group, chain
 * number or turn. Rules with Repeat above 1 appear that many times in the returned lists. The
 * caller gets repeated references to the same rule objects, not copies.
 */
using UnityEngine;
using System.Collections;

namespace Samurai.App.Common
{
    public class cEnemyThinkPatternData
    {
        public static int XorMask;

        private int m_Add(int param, int count)
        {
            return ((param ^ XorMask) + count) ^ XorMask;
        }
        private int m_Xor(int count)
        {
            return count ^ XorMask;
        }

		private ArrayList	m_EnemyThinkList = new ArrayList();
		public ArrayList	EnemyThinkList							{ get { return(m_EnemyThinkList); } }
		public int			EnemyThinkListCount						{ get { return(m_EnemyThinkList.Count); } }

		public			cEnemyThinkPatternData()
		{
			m_EnemyThinkList.Clear();
		}

		// セット関連
		public void			add(cEnemyThinkData data)
		{
			// Null rules are never stored, so get returns null only for an index at or past the
			// end.
			if(data == null)
			{
				return;
			}
			m_EnemyThinkList.Add(data);
		}

		// 取得関連
		public cEnemyThinkData		get(int index)
		{
			// An index at or past Count gives null instead of throwing.
			if(index >= m_EnemyThinkList.Count)
			{
				return(null);
			}
			return((cEnemyThinkData)m_EnemyThinkList[index]);
		}
		public cEnemyThinkData		getByNo(int no)
		{
			for(int i = 0; i < m_EnemyThinkList.Count; i++)
			{
				cEnemyThinkData	data = get(i);
				if(data == null)
				{
					return(null);
				}
				if(data.No == no)
				{
					return(data);
				}
			}
			return(null);
		}
		public ArrayList		getGroupList(int group)
		{
			ArrayList	instance_list = new ArrayList();
			foreach(cEnemyThinkData	data in m_EnemyThinkList)
			{
				if(data.Group != group)
				{
					continue;
				}
				instance_list.Add(data);
				// A Repeat of 3 adds the rule three times in total; a Repeat of 0 or 1 adds it
				// once.
				if(data.Repeat > 1)
				{
					for(int i = 0; i < (data.Repeat - 1); i++)
					{
						instance_list.Add(data);
					}
				}
			}
			return(instance_list);
		}
		/// <summary>
		/// Returns the first rule whose ChainNo matches, or null; getTurnTriggerList follows chains
		/// through this method.
		/// </summary>
		public cEnemyThinkData		getByChainNo(int no)
		{
			for(int i = 0; i < m_EnemyThinkList.Count; i++)
			{
				cEnemyThinkData	data = get(i);
				if(data == null)
				{
					return(null);
				}
				if(data.ChainNo == no)
				{
					return(data);
				}
			}
			return(null);
		}
		/// <summary>
		/// For every rule firing exactly on this turn, follows its ChainAction links to rules with
		/// that ChainNo, adding each Repeat times. A chain that links back to itself stops at the
		/// first rule already visited.
		/// </summary>
		public ArrayList	getTurnTriggerList(int turn)
		{
			ArrayList	instance_list = new ArrayList();
			foreach(cEnemyThinkData	data in m_EnemyThinkList)
			{
				if(data.checkJustTurn(turn) == false)
				{
					continue;
				}
				cEnemyThinkData	data2 = data;
				// Created anew for each starting rule, so one rule can show up in several chains
				// on the same turn.
				ArrayList	visited = new ArrayList();
				while(data2 != null)
				{
					if(visited.Contains(data2))
					{
						break;
					}
					visited.Add(data2);
					instance_list.Add(data2);
					if(data2.Repeat > 1)
					{
						for(int i = 0; i < (data2.Repeat - 1); i++)
						{
							instance_list.Add(data2);
						}
					}
					// A ChainAction of 0 ends the chain, and so does a link with no matching
					// ChainNo, because getByChainNo then returns null.
					if(data2.ChainAction != 0)
					{
						cEnemyThinkData	next = getByChainNo(data2.ChainAction);
						data2 = next;
					}else
					{
						data2 = null;
					}
				}
			}
			return(instance_list);
		}
    }
}
