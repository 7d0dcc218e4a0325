/*
 * Numbers shop items 1 to 16; MAX is a second spelling of Max, and both equal 17.
 */
namespace Samurai.App.Common
{
	public enum eMoneyShopItem
	{
		None,
		Weapon02,
		MaterialItem01,
		MaterialItem02,
		MaterialItem03,
		MaterialItem04,
		MaterialItem05,
		Sales7,
		Sales8,
		Sales9,
		Sales10,
		Sales11,
		Sales12,
		Sales13,
		Sales14,
		Sales15,
		Sales16,
		Max,

		MAX = Max,
	}
}
