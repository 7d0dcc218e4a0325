/*
 * Advances two wrapped texture offsets each frame: a main offset scrolled by OffsetTime_X/Y, and
 * an alpha offset that either copies the main one or scrolls at its own rates. The caller passes
 * the wrap limits to Update each frame, then reads off, aloff and update to decide whether to
 * apply the new offsets.
 */
using UnityEngine;

namespace Samurai.App
{
	[System.Serializable]
	public class TexLoopUV
	{
		// Inspector
		
		public float OffsetTime_X;
	
		public float OffsetTime_Y;
	
		public bool Alpha_Offset;
	
		public float Alpha_OffsetTime_X;
	
		public float Alpha_OffsetTime_Y;

		private Vector2 m_off;

		public Vector2 off
		{
			get {return m_off;}
		}

		private Vector2 m_aloff;

		public Vector2 aloff
		{
			get {return m_aloff;}
		}

		private bool m_update;

		public bool update
		{
			get {return m_update;}
		}
		
		
		public void Start()
		{
			
		}
		
		public void Update(Vector2 lim,Vector2 allim)
		{
			// The flag is cleared every call, so it only reports movement from this frame.
			m_update = false;
			if(OffsetTime_X != 0f)
			{
				m_off.x += Time.deltaTime*OffsetTime_X;
				if(m_off.x >= lim.x)
				{
					m_off.x -= lim.x;
				}
				else if(m_off.x < 0f)
				{
					m_off.x += lim.x;
				}
				m_update = true;
				
			}

			if(OffsetTime_Y != 0f)
			{
				// Y scrolls by subtraction, so a positive rate lowers the offset; the wrap brings
				// it back into range, e.g. 0.1 - 0.3 with lim.y 1 gives 0.8.
				m_off.y -= Time.deltaTime*OffsetTime_Y;
				if(m_off.y >= lim.y)
				{
					m_off.y -= lim.y;
				}
				else if(m_off.y < 0f)
				{
					m_off.y += lim.y;
				}
				m_update = true;
			}
			
			if(Alpha_Offset == false)
			{
				// When it mirrors the main offset, this branch does not set update on its own.
				m_aloff = m_off;
			}
			else
			{
				if(Alpha_OffsetTime_X != 0f)
				{
					m_aloff.x += Time.deltaTime*Alpha_OffsetTime_X;
					if(m_aloff.x >= allim.x)
					{
						m_aloff.x -= allim.x;
					}
					else if(m_aloff.x < 0f)
					{
						m_aloff.x += allim.x;
					}
					m_update = true;
					
				}
				if(Alpha_OffsetTime_Y != 0f)
				{
					m_aloff.y -= Time.deltaTime*Alpha_OffsetTime_Y;
					if(m_aloff.y >= allim.y)
					{
						m_aloff.y -= allim.y;
					}
					else if(m_aloff.y < 0f)
					{
						m_aloff.y += allim.y;
					}
					m_update = true;
				}
			}
		}
	}
}
