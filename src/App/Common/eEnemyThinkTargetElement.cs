namespace Samurai.App.Common
{
	/// <summary>
	/// eElement plus one, None meaning no condition.
	/// </summary>
	public enum eEnemyThinkTargetElement
	{
		None = 0
	}
}
