namespace Samurai.App.Common
{
	/// <summary>
	/// Values are the rows of the bad status matrix table, None being row 0.
	/// </summary>
	public enum eMatrixBadStatus
	{
		None = 0
	}
}
