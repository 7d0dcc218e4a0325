/*
 * Only three distinct values exist, since Normal and Battle both equal Home, 0.
 */
namespace Samurai.App.Common
{
	public enum ePlayerGamePhase
	{
		Home,
		Quest,
		QuestDemo,

		Normal = Home,
		Battle = Home,
	}
}
