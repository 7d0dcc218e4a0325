namespace Samurai.App.Common
{
	/// <summary>
	/// Values are the rows of the mark item table, None being row 0.
	/// </summary>
	public enum eMarkItem
	{
		None = 0
	}
}
