/*
 * Named gacha types take 1 to 6, No007 to No015 match their numbers, and Max is 16.
 */
namespace Samurai.App.Common {
	public enum eGachaType {
		None,
		Samurai,
		Weapon,
		Mix,
		MixSamurai,
		MixWeapon,
		MixItem,
		No007,
		No008,
		No009,
		No010,
		No011,
		No012,
		No013,
		No014,
		No015,
		Max
	}
}
