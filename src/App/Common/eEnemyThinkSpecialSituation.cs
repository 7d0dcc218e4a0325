namespace Samurai.App.Common
{
	/// <summary>
	/// 0 is no special situation.
	/// </summary>
	public enum eEnemyThinkSpecialSituation
	{
		OneMore = 1
	}
}
