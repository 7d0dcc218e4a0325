/*
 * Holds one row of the weapon experience table. load reads it as a short level, a short limit code
 * and an int experience total, in that order.
 */
namespace Samurai.App.Common
{
	public class cWeaponExpData
	{
		private int m_Level;
		private int m_Exp;
		private eExpLimitLevel m_Limit;

		//ゲーム内で使えるMAXレベルは５
		public int RareLevelMax = 5;

		public cWeaponExpData()
		{}

		public int Level
		{
			get { return m_Level; }
		}

		public int Exp
		{
			get { return m_Exp; }
		}

		public eExpLimitLevel Limit
		{
			get { return m_Limit; }
		}

		public void load(cBinaryReader reader)
		{
			m_Level = (int)reader.getShort();
			m_Limit = (eExpLimitLevel)reader.getShort();
			m_Exp = reader.getInt();

		}
	}
}
