/*
 * Purchase categories, Gem at 1 and SpecialBonus at 2.
 */
namespace Samurai.App.Common
{
	public enum ePurchaseCategory
	{
		None,
		Gem,
		SpecialBonus,
		Max
	}
}
