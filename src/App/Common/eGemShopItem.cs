/*
 * Gem shop entries take 1 to 16 after None, with Max at 17.
 */
namespace Samurai.App.Common {
	public enum eGemShopItem {
		None,
		Money01,
		Money02,
		SamuraiSlot,
		WeaponSlot,
		ItemSlot,
		BoostItem01,
		BoostItem02,
		Weapon01,
		MultiContinue,
		ItemSet01,
		Sales11,
		Sales12,
		Sales13,
		Sales14,
		Sales15,
		Sales16,
		Max,

		/// <summary>
		/// MAX equals Max (17), and BagSlot shares 5 with ItemSlot.
		/// </summary>
		MAX = Max,
		BagSlot = ItemSlot,
	}
}
