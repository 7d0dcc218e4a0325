/*
 * Stores a fixed number of on/off flags packed 32 per uint. IDs outside 0 to m_Max minus 1 are
 * ignored by on and off and read as false by check.
 */
using UnityEngine;

namespace Samurai.App.Common
{
	public class cFlag
	{
		public cFlag(int count)
		{
			m_Max = count;
			// Rounds up to whole words: 40 flags give (40 + 31) >> 5 = 2 words.
			count = (count + 31) >> 5;
            m_Flag = new uint[count];
		}
		public cFlag(uint[] src)
		{
			if(src != null && src.Length > 0)
			{
				// Capacity becomes every bit of the copied words, so 3 words hold 96 flags.
				m_Max  = src.Length << 5;
				m_Flag = new uint[src.Length];
				src.CopyTo(m_Flag, 0);
			}
		}

		public bool    check(int id)
		{
			if(id >= 0 && id < m_Max)
			{
				int  n = id >> 5;
				// ID 37 goes to word 37 >> 5 = 1 and bit 37 & 31 = 5.
				uint j = 1u << (id & 31);
				return((m_Flag[n] & j) != 0u);
			}
			return(false);
		}
		public void    on(int id)
		{
			if(id >= 0 && id < m_Max)
			{
				int  n = id >> 5;
				uint j = 1u << (id & 31);
				m_Flag[n] = m_Flag[n] | j;
			}
		}
		public void    off(int id)
		{
			if(id >= 0 && id < m_Max)
			{
				int  n = id >> 5;
				uint j = 1u << (id & 31);
				m_Flag[n] = m_Flag[n] & ~j;
			}
		}
		public void    update(uint[] src)
		{
			// Copies only when the lengths match, so the capacity never changes after
			// construction.
			if(src != null && m_Flag != null && src.Length == m_Flag.Length)
			{
				src.CopyTo(m_Flag, 0);
			}
		}
		
		public bool    NotClean
		{
			get
			{
				// True as soon as any word has a bit set.
				foreach(uint u in m_Flag)
				{
					if(u > 0)
					{
						return(true);
					}
				}
				return(false);
			}
		}
        private uint[] m_Flag;
        private int    m_Max;
	}
}
