/*
 * Positions 0 to 30 of quest clear state, where each level takes four slots, its clear and then
 * three missions, so Lv2 starts at 4 and Lv3 at 8.
 */
namespace Samurai.App.Common
{
	public enum eQuestClearFlag
	{
		ClearLv1,
		ClearLv1Mission1,
		ClearLv1Mission2,
		ClearLv1Mission3,
		ClearLv2,
		ClearLv2Mission1,
		ClearLv2Mission2,
		ClearLv2Mission3,
		ClearLv3,
		ClearLv3Mission1,
		ClearLv3Mission2,
		ClearLv3Mission3,
		Reserved12,
		Reserved13,
		Reserved14,
		Reserved15,
		/// <summary>
		/// Resume points take 16 to 18, Unlock is 26 and Played is 27.
		/// </summary>
		ResumePointLv1,
		ResumePointLv2,
		ResumePointLv3,
		Reserved19,
		Reserved20,
		Reserved21,
		Reserved22,
		Reserved23,
		Reserved24,
		Reserved25,
		Unlock,
		Played,
		Reserved28,
		Reserved29,
		Reserved30,
		Max
	}
}
