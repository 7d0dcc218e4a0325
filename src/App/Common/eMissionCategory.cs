/*
 * Mission categories, numbered from None = 0 up to Game = 4.
 */
namespace Samurai.App.Common
{
	public enum eMissionCategory
	{
		None = 0,
		Challenge,
		Event,
		Daily,
		Game
	}
}
