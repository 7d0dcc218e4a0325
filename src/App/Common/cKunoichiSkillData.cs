using UnityEngine;

namespace Samurai.App.Common {
	/// <summary>
	/// くのいちスキルデータ(使用タイミング)
	/// </summary>
	public class cKunoichiSkillData
	{
		public const int TermMax = 3;
		public struct sTerm {
			public eKunoichiSkillTerm	Term;	// スキル条件
			public int					Value;	// 条件値
		}

		private eKunoichiSkill		m_ID;
		private string				m_Name;
		private eSkillType			m_Type;
		private eKunoichiSkillTiming	m_Timing;
		private sTerm[]				m_Term = new sTerm[TermMax];
		private short				m_Ratio;
		private eKunoichiSkillEffect	m_Effect;
		private short 				m_Param;		// スキル効果量
		private short 				m_Count;		// 習得可能回数
		private eAttackRange		m_Range;		// 使用範囲
		private short				m_Turn;		// 持続ターン
		private string				m_Flavor;		// 説明文
		private int 				m_Icon;		// アイコン番号

		public cKunoichiSkillData()
		{
		}

		public eKunoichiSkill ID { get{ return m_ID; } }
		public string Name { get{ return m_Name; } }
		public eSkillType Type { get{ return m_Type; } }
		public eKunoichiSkillTiming Timing { get{ return m_Timing; } }
		public short Ratio { get{ return m_Ratio; } }
		public eKunoichiSkillEffect Effect { get{ return m_Effect; } }
		public short Param { get{ return m_Param; } }
		public short Count { get{ return m_Count; } }
		public eAttackRange Range { get{ return m_Range; } }
		public short Turn { get{ return m_Turn; } }
		public string Flavor { get{ return m_Flavor; } }
		public int Icon { get{ return m_Icon; } }

		/// <summary>
		/// An index outside 0 to TermMax-1 yields None instead of throwing.
		/// </summary>
		public eKunoichiSkillTerm getTerm( int index )
		{
			return ( index < 0 || index >= TermMax )?( eKunoichiSkillTerm.None ):( m_Term[ index ].Term );
		}
		/// <summary>
		/// An out-of-range index yields 0 as the condition value.
		/// </summary>
		public int getTermValue( int index )
		{
			return ( index < 0 || index >= TermMax )?( 0 ):( m_Term[ index ].Value );
		}

		/// <summary> 
		/// 【件数】合計18件  
		/// 
		///  No  項目名       型 
		///	 #1 ID            数値
		///	 #2 名称          文字列
		///	 #3 種類          数値
		///	 #4 使用ﾀｲﾐﾝｸﾞ     数値
		///	 #5 条件1         数値
		///	 #6 条件1値       数値
		///	 #7 条件2         数値
		///	 #8 条件2値       数値
		///	 #9 条件3         数値
		///	 #10 条件3値       数値
		///	 #11 確率          数値
		///	 #12 効果種類      数値
		///	 #13 効果量        数値
		///	 #14 取得可能回数  数値
		///	 #15 使用範囲      数値
		///	 #16 持続ﾀｰﾝ       数値
		///	 #17 説明文        文字列
		///	 #18 ｱｲｺﾝ番号      数値
		/// </summary> 
		public void load( eKunoichiSkill id, cBinaryReader reader )
		{
			m_ID = id;							// SQL末尾#1
			// Name and flavor come from the text table keyed by the ID padded to three digits,
			// such as 7 giving CommonKunoichiSkillName007; they take no bytes from the reader.
			m_Name = Text.Get( string.Format( "CommonKunoichiSkillName{0:000}", (int)m_ID ) );	// SQL末尾#2
			m_Type = (eSkillType)reader.getByte();	// SQL末尾#3
			m_Timing = (eKunoichiSkillTiming)reader.getByte();	// SQL末尾#4
			// Each condition is read as a kind then its value, so the stream order is condition 1,
			// value 1, condition 2, value 2 and so on.
			for( int i = 0 ; i < TermMax ; i ++ )
			{
				m_Term[ i ].Term = (eKunoichiSkillTerm)reader.getUShort();	// SQL末尾#5,#7,#9			// スキル条件1～3
				m_Term[ i ].Value = reader.getUShort();						// SQL末尾#6,#8,#10			// 条件値1～3
			}
			m_Ratio = reader.getShort();		// SQL末尾#11
			m_Effect = (eKunoichiSkillEffect)reader.getShort();	// SQL末尾#12	
			m_Param = reader.getShort();		// SQL末尾#13				// スキル効果量
			m_Count = reader.getShort();		// SQL末尾#14				// 習得可能回数
			m_Range = (eAttackRange)reader.getShort();			// SQL末尾#15				// 使用範囲
			m_Turn = reader.getShort();		// SQL末尾#16				// 持続ターン
			m_Flavor = Text.Get( string.Format( "CommonKunoichiSkillFlavor{0:000}", (int)m_ID ) );	// SQL末尾#17
			// The icon number is read unsigned, so it covers 0 to 65535.
			m_Icon = reader.getUShort();		// SQL末尾#18				// アイコン番号
		}
	}
}
