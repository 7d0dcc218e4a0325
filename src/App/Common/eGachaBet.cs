/*
 * Gem, Point, Ticket and PaidGem take 1 to 4 after None (0).
 */
namespace Samurai.App.Common {
	public enum eGachaBet {
		None,
		Gem,
		Point,
		Ticket,
		PaidGem
	}
}
