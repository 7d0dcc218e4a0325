namespace Samurai.App.Common
{
	/// <summary>
	/// Values are the rows of the samurai table: None is row 0 and No0001 is row 1.
	/// The upper-case, lower-case and No000 spellings are the same None.
	/// </summary>
	public enum eSamurai
	{
		None = 0,
		No0001 = 1,

		NONE = None,
		none = None,
		No000 = None,
		INVALID = None,
		Invalid = None
	}
}
