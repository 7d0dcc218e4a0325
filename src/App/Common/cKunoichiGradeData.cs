/*
 * Holds one kunoichi grade's stats, read from a binary stream. load fills every field in a fixed
 * order and is the only place values are set. The plain getters return the stored integers, and
 * the _Disp getters turn most stats into display values by dividing by ten.
 */
using UnityEngine;

namespace Samurai.App.Common {
	/// <summary>
	/// くのいち位階
	/// </summary>
	public class cKunoichiGradeData {
		/// <summary>
		/// Set from the id passed to load, not read from the stream.
		/// </summary>
		private eKunoichiGrade m_ID;		// 位階番号
		private int m_Grade;					// 段位
		private eKunoichi m_Kunoichi;		// くのいち種別
		private int m_Complist;			// 閲覧設定
		private int m_Hp;					// ＨＰ
		private int m_Mp;					// ＭＰ
		private int m_Pattack;				// 物理攻撃力
		private int m_Pguard;				// 物理防御力
		private int m_Mattack;				// 魔法攻撃力
		private int m_Mguard;				// 魔法防御力
		private int m_Speed;				// 敏捷速度
		private int m_Luc;					// 運
		private int m_Faith;				// 信仰心
		private int m_Heal;				// 治癒力
		private int m_Pacrt;				// 物攻クリ率
		private int m_Pgcrt;				// 物防クリ率
		private int m_Macrt;				// 魔攻クリ率
		private int m_Mgcrt;				// 魔防クリ率
		private int m_Zeney;				// 必要経費

		/// <summary>
		/// With or without an argument, every field keeps its default (zero) until load is called.
		/// </summary>
		public cKunoichiGradeData( cKunoichiGradeData data = null )
		{
			if( data == null ) return;
		}

		public eKunoichiGrade ID {get{ return m_ID;}}	// 位階番号
		public int Grade {get{ return m_Grade;}}					// 段位
		public eKunoichi Kunoichi {get{ return m_Kunoichi;}}		// くのいち種別
		public int Complist {get{ return m_Complist;}}			// 閲覧設定
		public int Hp {get{ return m_Hp;}}					// ＨＰ
		public int Mp {get{ return m_Mp;}}					// ＭＰ
		public int Pattack {get{ return m_Pattack;}}				// 物理攻撃力
		public int Pguard {get{ return m_Pguard;}}				// 物理防御力
		public int Mattack {get{ return m_Mattack;}}				// 魔法攻撃力
		public int Mguard {get{ return m_Mguard;}}				// 魔法防御力
		public int Speed {get{ return m_Speed;}}				// 敏捷速度
		public int Luc {get{ return m_Luc;}}					// 運
		public int Faith {get{ return m_Faith;}}				// 信仰心
		public int Heal {get{ return m_Heal;}}				// 治癒力
		public int Pacrt {get{ return m_Pacrt;}}				// 物攻クリ率
		public int Pgcrt {get{ return m_Pgcrt;}}				// 物防クリ率
		public int Macrt {get{ return m_Macrt;}}				// 魔攻クリ率
		public int Mgcrt {get{ return m_Mgcrt;}}				// 魔防クリ率
		public int Zeney {get{ return m_Zeney;}}				// 必要経費
		
		/// <summary>
		/// The stored integer holds tenths, so a stored Hp of 1234 shows as 123.4. Grade, Complist
		/// and Zeney have no _Disp form and are used as stored.
		/// </summary>
		public float	Hp_Disp				{	get { return ( (float)m_Hp/10f );			}	}
		public float	Mp_Disp				{	get { return ( (float)m_Mp/10f );			}	}
		public float	Pattack_Disp		{	get { return ( (float)m_Pattack/10f );		}	}
		public float	Pguard_Disp			{	get { return ( (float)m_Pguard/10f );		}	}
		public float	Mattack_Disp		{	get { return ( (float)m_Mattack/10f );		}	}
		public float	Mguard_Disp			{	get { return ( (float)m_Mguard/10f );		}	}
		public float	Speed_Disp			{	get { return ( (float)m_Speed/10f );		}	}
		public float	Luc_Disp			{	get { return ( (float)m_Luc/10f );			}	}
		public float	Faith_Disp			{	get { return ( (float)m_Faith/10f );		}	}
		public float	Heal_Disp			{	get { return ( (float)m_Heal/10f );			}	}
		public float	Pacrt_Disp			{	get { return ( (float)m_Pacrt/10f );		}	}
		public float	Pgcrt_Disp			{	get { return ( (float)m_Pgcrt/10f );		}	}
		public float	Macrt_Disp			{	get { return ( (float)m_Macrt/10f );		}	}
		public float	Mgcrt_Disp			{	get { return ( (float)m_Mgcrt/10f );		}	}

		/// <summary>
		/// The fields must be read in exactly this order because the reader moves forward with each
		/// call. Grade and kind take one byte each, then sixteen shorts follow, from Complist to
		/// Zeney. Moving or removing one read shifts every later field onto the wrong bytes.
		/// </summary>
		public void load( eKunoichiGrade id, cBinaryReader reader )
		{
			m_ID      =       id                ;      // SQL末尾#4
			m_Grade   =       reader.getByte()  ;      // SQL末尾#5
			// The byte is cast straight to the enum with no range check.
			m_Kunoichi= (eKunoichi)reader.getByte();   // SQL末尾#6
			m_Complist=       reader.getShort() ;      // SQL末尾#7
			m_Hp      =       reader.getShort() ;      // SQL末尾#8
			m_Mp      =       reader.getShort() ;      // SQL末尾#9
			m_Pattack =       reader.getShort() ;      // SQL末尾#10
			m_Pguard  =       reader.getShort() ;      // SQL末尾#11
			m_Mattack =       reader.getShort() ;      // SQL末尾#12
			m_Mguard  =       reader.getShort() ;      // SQL末尾#13
			m_Speed   =       reader.getShort() ;      // SQL末尾#14
			m_Luc     =       reader.getShort() ;      // SQL末尾#15
			m_Faith   =       reader.getShort() ;      // SQL末尾#16
			m_Heal    =       reader.getShort() ;      // SQL末尾#17
			m_Pacrt   =       reader.getShort() ;      // SQL末尾#18
			m_Pgcrt   =       reader.getShort() ;      // SQL末尾#19
			m_Macrt   =       reader.getShort() ;      // SQL末尾#20
			m_Mgcrt   =       reader.getShort() ;      // SQL末尾#21
			m_Zeney   =       reader.getShort() ;      // SQL末尾#22
		}
	}
}
