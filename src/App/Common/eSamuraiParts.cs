namespace Samurai.App.Common
{
	/// <summary>
	/// Values are the rows of the samurai parts table: None is row 0, then one piece per element
	/// in eElement order, so Num equals eElement.Max.
	/// </summary>
	public enum eSamuraiParts
	{
		None = 0,
		Num = 8
	}
}
