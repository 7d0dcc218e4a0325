namespace Samurai.App.Common
{
	/// <summary>
	/// Values are the rows of the enemy skill table, None being row 0.
	/// </summary>
	public enum eEnemySkill
	{
		None = 0
	}
}
