/*
 * Selects which mission list is shown: the daily missions or the game missions.
 */
namespace Samurai.App.Home
{
	public enum eMissionListMode
	{
		Daily,
		Game,
	}
}
