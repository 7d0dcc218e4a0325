/*
 * Multiplayer periods: Campaign is 1, and Sunday (2) to Saturday (8) follow.
 */
namespace Samurai.App.Common
{
	public enum eMultiPlayPeriod
	{
		None,
		Campaign,
		Sunday,
		Monday,
		Tuesday,
		Wednesday,
		Thursday,
		Friday,
		Saturday,
		Max
	}
}
