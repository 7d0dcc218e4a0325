namespace Samurai.App.Common
{
	/// <summary>
	/// Values are the rows of the enemy table, None being row 0.
	/// </summary>
	public enum eEnemy
	{
		None = 0,

		NONE = None,
		NULL = None,
		Null = None
	}
}
