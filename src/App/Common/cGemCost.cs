/*
 * Holds one gem cost entry from a parameter file. load reads a label string and then a ushort
 * cost, and that field order must match the file.
 */
namespace Samurai.App.Common
{
	using Samurai.App.Battle;

	//######################################################################
	public class cGemCost
	{
		//==============================================================
		private	eGemCost		m_ID;
		private	string			m_Label;
		private ushort			m_Cost;

		//==============================================================
		public cGemCost()
		{
			// Until load runs, the entry is None with an empty label and zero cost.
			m_ID = eGemCost.None;
			m_Label = string.Empty;
			m_Cost = 0;
		}

		public eGemCost ID { get { return m_ID; } }
		public string Label { get { return m_Label; } }
		public ushort Cost { get { return m_Cost; } }

		public void load( eGemCost id, cBinaryReader reader )
		{
			m_ID = id;
			m_Label = reader.getString();
			m_Cost = reader.getUShort();
		}
	} // class cGemCost

	//######################################################################
}
