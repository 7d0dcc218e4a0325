namespace Samurai.App.Common
{
	/// <summary>
	/// Values are the rows of the element matrix table, None being row 0.
	/// </summary>
	public enum eMatrixElement
	{
		None = 0
	}
}
