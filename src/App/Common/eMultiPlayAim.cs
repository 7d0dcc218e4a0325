/*
 * Aims of a multiplayer quest, Hunt at 1 and Goal at 2.
 */
namespace Samurai.App.Common
{
	public enum eMultiPlayAim
	{
		None,
		Hunt,
		Goal,
		Max
	}
}
