/*
 * Holds one experience-table row read from binary: level, limit, experience, and per-rarity growth
 * multipliers. load must run before any growth getter, because the arrays are null until then. The
 * getters clamp rarities past the table's last row to that row.
 */
using UnityEngine;

namespace Samurai.App.Common
{
	public class cSamuraiExpData
	{
		public const int RareLevelMax = 5;

		private int m_Level = 0;
		private int m_Exp = 0;
        private eExpLimitLevel m_Limit = eExpLimitLevel.None;
        private float[,] m_Growth = null;
		private float[] m_AgiGrowth = null;
		private float[] m_CareGrowth = null;

		public cSamuraiExpData()
		{
		}

		public int Level
		{
			get{ return m_Level; }
		}

		public int Exp
		{
			get{ return m_Exp; }
		}

        public eExpLimitLevel Limit
        {
            get{ return m_Limit; }
        }

        public float getGrowthParam(eRare rare, eGrowthType grow)
		{
			// Rarities of 5 or more use row 4, so a rarity of 7 reads row 4; negative values are
			// not clamped.
			int r = (int)rare < RareLevelMax ? (int)rare : RareLevelMax - 1;
			int g = (int)grow;

			return m_Growth[r, g];
		}

		public float getAgilityGrowthParam(eRare rare)
		{
			int r = (int)rare < RareLevelMax ? (int)rare : RareLevelMax - 1;
			return m_AgiGrowth[r];
		}

        public float getCareGrowthParam(eRare rare)
        {
            int r = (int)rare < RareLevelMax ? (int)rare : RareLevelMax - 1;
            return m_CareGrowth[r];
        }

        public void load(cBinaryReader reader)
		{
			m_Level = reader.getShort();
            m_Limit = (eExpLimitLevel)reader.getShort();
            m_Exp = reader.getInt();

			// Five rarity rows by three growth columns, indexed by the eGrowthType value.
			m_Growth = new float[RareLevelMax, 3];
			m_AgiGrowth = new float[RareLevelMax];
            m_CareGrowth = new float[RareLevelMax];

            for (int i = 0; i < RareLevelMax; ++i)
			{
				for (int j = 0; j < 3; ++j)
				{
					// Stored in thousandths, so a short of 1250 gives 1.25.
					m_Growth[i, j] = reader.getShort() / 1000.0f;
				}
			}

			for (int i = 0; i < RareLevelMax; ++i)
			{
				m_AgiGrowth[i] = reader.getShort() / 1000.0f;
			}

            for (int i = 0; i < RareLevelMax; ++i)
            {
                m_CareGrowth[i] = reader.getShort() / 1000.0f;
            }
        }
    }
}
