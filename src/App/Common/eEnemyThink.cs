namespace Samurai.App.Common
{
	/// <summary>
	/// Values are the rows of the enemy think pattern table, None being row 0.
	/// </summary>
	public enum eEnemyThink
	{
		None = 0
	}
}
