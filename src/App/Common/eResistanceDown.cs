namespace Samurai.App.Common
{
	/// <summary>
	/// Values are the rows of the down resistance table, None being row 0.
	/// </summary>
	public enum eResistanceDown
	{
		None = 0
	}
}
