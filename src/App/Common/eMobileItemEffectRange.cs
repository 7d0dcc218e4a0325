/*
 * Target of an item effect, one party member or all of them.
 */
namespace Samurai.App.Common
{
	public enum eMobileItemEffectRange
	{
		None,
		PartySingle,
		PartyAll,
		Max
	}
}
