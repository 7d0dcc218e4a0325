/*
 * An immutable pair of a name and an integer value, both set only by the constructor.
 */
namespace Samurai.App.UICommon
{
	public class cParameterItemData
	{
		private string m_Name;
		private int m_Value;

		public cParameterItemData(string name, int value)
		{
			this.Name = name;
			this.Value = value;
		}

		public string Name { get; private set; }

		public int Value { get; private set; }
	}
}
