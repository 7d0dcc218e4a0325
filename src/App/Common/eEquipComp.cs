namespace Samurai.App.Common
{
	/// <summary>
	/// Values are the rows of the equipment set table, None being row 0.
	/// </summary>
	public enum eEquipComp
	{
		None = 0
	}
}
