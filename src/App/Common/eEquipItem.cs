namespace Samurai.App.Common
{
	/// <summary>
	/// Values are the rows of the equipment table, None being row 0.
	/// </summary>
	public enum eEquipItem
	{
		None = 0,

		NONE = None
	}
}
