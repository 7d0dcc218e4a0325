/*
 * Normal is 0, so a default value reads as Normal; Max is 3.
 */
namespace Samurai.App.Common
{
	public enum eQuestDifficulty
	{
		Normal,
		Hard,
		VeryHard,
		Max
	}
}
