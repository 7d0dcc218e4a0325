/*
 * Numbers purchasable items 1 to 18, with Invalid sharing 0 with None.
 */
namespace Samurai.App.Common
{
	public enum ePurchaseShopItem
	{
		None,
		Gem01,
		Gem02,
		Gem03,
		Gem04,
		Gem05,
		Gem06,
		Gem07,
		SpecialBonus,
		SpecialBonusK,
		/// <summary>
		/// Gem08 comes after the two special bonuses, so it is 10, not 8.
		/// </summary>
		Gem08,
		Gem09,
		Gem10,
		Gem11,
		Gem12,
		Gem13,
		Gem14,
		SpecialBonus2,
		SpecialBonusK2,
		Max,

		Invalid = None,
	}
}
