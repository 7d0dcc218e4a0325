using UnityEngine;

namespace Samurai.App.Common {
	/// <summary>
	/// くのいちスキル保有数
	/// </summary>
	[System.Serializable]
	public class cKunoichiSkillCount
	{
		/// <summary> 所有数の上限(0は無制限) </summary>
		private short m_Max;
		/// <summary> 現在習得している数 </summary>
		private short m_Avairable;
		/// <summary> 現在使用している数 </summary>
		private short m_Use;

		/// <summary> 初期化 </summary>
		public cKunoichiSkillCount()
		{
		}

		/// <summary> 設定 </summary>
		public void Set( cKunoichiSkillData data )
		{
			// Takes the per-skill learn limit and clears both counters, so calling Set again
			// forgets prior progress.
			m_Max = data.Count;
			m_Avairable = m_Use = 0;
		}

		/// <summary> 初期化 </summary>
		public void Reset()
		{
			m_Avairable = m_Use = 0;
		}

		/// <summary> 習得可能か </summary>
		public bool Avairable
		{
			get
			{
				// A maximum of 0 means no limit, so learning is always allowed.
				if( m_Max == 0 ) return true;	// 無制限なら無条件に可能
				if( m_Avairable < m_Max )
				{
					return true;
				}
				return false;
			}
		}

		/// <summary> 使用可能か </summary>
		public bool Use()
		{
			// Without a limit, use is a flag: it stays at 1 however often this is called, and
			// needs at least one learned copy.
			if( m_Max == 0 )
			{
				if( m_Avairable > 0 )
				{
					m_Use = 1;
					return true;
				}
				return false;
			}
			// With a limit, uses can never exceed the number learned.
			if( m_Use < m_Avairable )
			{
				m_Use ++;
				return true;
			}
			return false;
		}

		/// <summary> 使用中か </summary>
		public bool Using { get{ return m_Use > 0;  } }

		/// <summary> 習得した上限を増やす </summary>
		public bool Add()
		{
			// Without a limit, the learned count is held at 1 rather than growing.
			if( m_Max == 0 )
			{
				m_Avairable = 1;
				return true;
			}
			if( m_Avairable < m_Max )
			{
				m_Avairable ++;
				return true;
			}
			return false;
		}

		/// <summary> 未使用か </summary>
		public bool Unused { get { return ( m_Use == 0 ); } }
	}
}
