/*
 * Lists what a command can cost, from None at 0; Max, value 4, ends the range.
 */
namespace Samurai.App.Common {
	public enum eCommandCostType {
		None = 0,
		CP,
		HP,
        KunoichiCP,
		Max
	}
}
