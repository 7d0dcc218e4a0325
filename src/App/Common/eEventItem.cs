namespace Samurai.App.Common
{
	/// <summary>
	/// Values are the rows of the event item table, None being row 0.
	/// </summary>
	public enum eEventItem
	{
		None = 0
	}
}
