namespace Samurai.App.Common
{
	/// <summary>
	/// Values are the rows of the eight-element matrix table, None being row 0.
	/// </summary>
	public enum eMatrixElement8
	{
		None = 0
	}
}
