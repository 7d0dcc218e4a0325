/*
 * Crowding levels Few, Normal and Many at 1 to 3, with None at 0.
 */
namespace Samurai.App.Common
{
	public enum eQuestCongest
	{
		None,
		Few,
		Normal,
		Many,
		Max
	}
}
