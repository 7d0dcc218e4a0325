/*
 * Keeps a count for each of the six gem elements from Fire to Dark, capped at 99 each, plus a
 * running total. draw picks a gem at random, weighted by these counts, and removes it; clone
 * copies the counts for separate use.
 */
namespace Samurai.App.Common
{
	using UnityEngine;
	using Samurai.App.Battle;

	//######################################################################
	public class cGemPool
	{
		//==============================================================
		public const int GemMax = 99;
		private int m_Total;
		private int[] m_Pool = new int[6];

		//==============================================================
		public cGemPool()
		{

		}

		public int Total { get { return m_Total; } }

		public void add( eElement gem )
		{
			add( gem, 1 );
		}

		public void add( eElement gem, int count )
		{
			// Elements outside Fire to Dark are ignored.
			if( gem < eElement.Fire || eElement.Dark < gem ) return;

			int index = (int)gem-(int)eElement.Fire;
			m_Pool[index] += count;

			int max = 0;
			if( m_Pool[index] > GemMax )
			{
				max = m_Pool[index] - GemMax;
				m_Pool[index] = GemMax;
			}

			// Total grows only by the gems actually kept; for example, 98 Fire plus 3 leaves 99
			// and adds 1 to Total.
			m_Total += count-max;
		}

		public int getCount( eElement gem )
		{
			if( eElement.Fire <= gem && gem <= eElement.Dark )
			{
				return m_Pool[(int)gem-(int)eElement.Fire];
			}
			return 0;
		}

		public eElement draw()
		{
			eElement gem = eElement.None;

			// The roll falls between 0 and Total minus 1 and is walked through the counts; for
			// example, counts 2, 0, 3 with roll 3 pick the third element. With Total 0 nothing
			// matches and None is returned.
			int roll = UnityEngine.Random.Range( 0, m_Total );

			for( int index = 0 ; index < 6 ; index ++ )
			{
				if( roll < m_Pool[index] )
				{
					// The offset from Fire matches the one used in add.
					gem = (eElement)(index+(int)eElement.Fire);
					m_Pool[index]--;
					m_Total--;
					break;
				}
				else
				{
					roll -= m_Pool[index];
				}
			}

			return gem;
		}

		public eElement draw( eElement gem )
		{
			eElement type = eElement.None;

			if( eElement.Fire<=gem && gem<=eElement.Dark )
			{
				int index = (int)gem-(int)eElement.Fire;
				if( m_Pool[index] > 0 )
				{
					m_Pool[index]--;
					m_Total--;
					type = gem;
				}
			}

			return type;
		}

		public void clear()
		{
			for( int index = 0 ; index < 6 ; index ++ )
			{
				m_Pool[index] = 0;
			}

			m_Total = 0;
		}

		public cGemPool clone()
		{
			cGemPool data = new cGemPool();
			
			for( int index = 0 ; index < 6 ; index ++ )
			{
				data.m_Pool[index] = m_Pool[index];
			}
			
			data.m_Total = m_Total;

			return data;
		}

	} // class cGemPool

	//######################################################################
}
