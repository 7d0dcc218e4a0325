/*
 * Reads four 13-by-3 rate tables from a binary stream and keeps them as fractions. load fills
 * DamageHitRate, SupportRate, CriticalRate and DownRate in that order, row by row, and each
 * property returns its array itself.
 */
using System;

namespace Samurai.App.Battle
{
	public class cBattleConstantsTableData
	{

		public cBattleConstantsTableData()
		{
		}


		private const Int32 c_Row = 13;
		private const Int32 c_Cell = 3;

		private float[,] m_DamageHitRate = new float[c_Row, c_Cell];
		private float[,] m_SupportRate = new float[c_Row, c_Cell];
		private float[,] m_CriticalRate = new float[c_Row, c_Cell];
		private float[,] m_DownRate = new float[c_Row, c_Cell];

		public float[,] DamageHitRate { get { return m_DamageHitRate; } }
		public float[,] SupportRate { get { return m_SupportRate; } }
		public float[,] CriticalRate { get { return m_CriticalRate; } }
		public float[,] DownRate { get { return m_DownRate; } }

		public void load (cBinaryReader reader) 
		{
			for (Int32 y = 0; y < c_Row; y++)
			{
				for (Int32 x = 0; x < c_Cell; x++)
				{
					// Each stored integer is a percent, so 75 becomes 0.75f; the four loops must
					// follow the stream's table order.
					m_DamageHitRate[y, x] = 0.01f * reader.getInt();
				}
			}
			for (Int32 y = 0; y < c_Row; y++)
			{
				for (Int32 x = 0; x < c_Cell; x++)
				{
					m_SupportRate[y, x] = 0.01f * reader.getInt();
				}
			}
			for (Int32 y = 0; y < c_Row; y++)
			{
				for (Int32 x = 0; x < c_Cell; x++)
				{
					m_CriticalRate[y, x] = 0.01f * reader.getInt();
				}
			}
			for (Int32 y = 0; y < c_Row; y++)
			{
				for (Int32 x = 0; x < c_Cell; x++)
				{
					m_DownRate[y, x] = 0.01f * reader.getInt();
				}
			}
		}
	}
}
