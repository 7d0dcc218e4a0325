/*
 * Holds integer weights for up to eight element slots and keeps their running total, so draw can
 * pick an element with probability proportional to its weight.
 */
using UnityEngine;
using System;
using Samurai.App.Common;

namespace Samurai.App.Field
{
	/**
	 * チャクラの重みを管理
	 */
	public class cChakraWeight
	{
		private const int WeightMax = 8;

		private int			m_Total;
	
		int[] m_Weight	= new int[WeightMax];
	
		public cChakraWeight( int w0, int w1, int w2, int w3, int w4, int w5 ) {
			set( w0, w1, w2, w3, w4, w5 );
		}
		public cChakraWeight( cChakraWeight src ) {
			src.m_Weight.CopyTo(m_Weight, 0);
			m_Total = src.m_Total;
		}

		public void	set(eElement e, int w)
		{
			// The total is updated by the difference, so it stays equal to the sum of all slots.
			m_Total	-= m_Weight[ (int)e ];
			m_Weight[ (int)e ]	= w;
			m_Total	+= w;
		}

		public void set(int w0, int w1, int w2, int w3, int w4, int w5)
		{
			m_Weight[ (int)eElement.Earth ]	= w0;
			m_Weight[ (int)eElement.Water ]	= w1;
			m_Weight[ (int)eElement.Wind ]	= w2;
			m_Weight[ (int)eElement.Fire]	= w3;
			m_Weight[ (int)eElement.Light]	= w4;
			m_Weight[ (int)eElement.Darkness]	= w5;

			m_Total			= w0 + w1 + w2 + w3 + w4 + w5;
		}

		public	int		get(eElement e)
		{
			return m_Weight[ (int)e ];
		}

		/**
		 * 重みでランダムに選んだ属性を返す
		 */
		public eElement	draw()
		{
			// The int form of Random.Range excludes the maximum, so point lies in [0, total).
			// Example: Earth 1 and Water 3 means point 0 gives Earth and 1 to 3 give Water. A
			// total of 0 gives point 0, no slot matches, and None is returned.
			int	point	= (int)UnityEngine.Random.Range( 0, m_Total );
			int	start	= 0;	// skip eElement.None

			for (int i=(int)eElement.Earth ; i<WeightMax ; i++) {
				start += m_Weight[i];
				if ( point < start ) return (eElement)i;
			}

			return	eElement.None;
		}
	}
}
