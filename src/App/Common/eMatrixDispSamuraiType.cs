namespace Samurai.App.Common
{
	/// <summary>
	/// Values are the rows of the samurai type matrix table, None being row 0.
	/// </summary>
	public enum eMatrixDispSamuraiType
	{
		None = 0
	}
}
