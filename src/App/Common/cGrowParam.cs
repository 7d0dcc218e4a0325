/*
 * Holds fourteen growth values stored as ushorts and scaled by 0.001, so a stored 1500 becomes
 * 1.5.
 */
namespace Samurai.App.Common
{
	using Samurai.App.Battle;

	//######################################################################
	public class cGrowParam
	{
		//==============================================================
		private const int Length = 14;
		
		private float[] m_Param;

		public cGrowParam() {}

		public float getParam( eBattleParameter id )
		{
			// Parameter IDs start at 1, so ID 1 reads the first value; load must run first.
			int index = (int)id-1;
			return m_Param[index];
		}

		public void load( cBinaryReader reader )
		{
			m_Param = new float[Length];

			for( int index = 0 ; index < Length ; index ++ )
			{
				m_Param[index] = reader.getUShort() * 0.001f;
			}
		}
	} // class cGrowParam

	//######################################################################
}
