namespace Samurai.App.Common
{
	/// <summary>
	/// Values are the rows of the material table: None is row 0 and each NoXXX equals XXX.
	/// </summary>
	public enum eMaterialItem
	{
		None = 0,
		No081 = 81,

		Null = None
	}
}
