/*
 * Stores one integer per resistance slot and fills the slots from binary data. Each subclass sets
 * the slot count and reads the slots back by enum index.
 */
namespace Samurai.App.Common
{
	/// <summary>
	/// 抵抗力共通クラス.
	/// </summary>
	public class cResistanceCommonData
	{
		//========================================================================
		/// <summary>
		/// 値群.
		/// </summary>
		protected int[] m_Values;
		//========================================================================
		/**
		 * \brief	コンストラクタ.
		 */
		public cResistanceCommonData(int value_size)
		{
			m_Values = new int[value_size];
		}
		//========================================================================
		/// <summary>
		/// 値群.
		/// </summary>
		public int[] Values
		{
			get { return m_Values; }
		}
		//========================================================================
		public virtual void load(cBinaryReader reader)
		{
			
			// Reads exactly one short per slot, slot 0 first, so the binary layout must list
			// values in the enum order the subclass uses.
			for (int loop = 0; loop < this.m_Values.Length; ++loop)
			{
				this.m_Values[loop] = reader.getShort();
			}
		}
	}
}
