/*
 * Growth types Normal, Early and Slow take 0 to 2, so Normal is the default, and Max is 3.
 */
namespace Samurai.App.Common {
	public enum eGrowthType {
		Normal,
		Early,
		Slow,
		Max
	}
}
