namespace Samurai.App.Common
{
	/// <summary>
	/// Values are the rows of the samurai skill table, None being row 0.
	/// </summary>
	public enum eSamuraiSkill
	{
		None = 0,

		Empty = None,
		Default = None,
		NONE = None,
		none = None,
		NULL = None
	}
}
