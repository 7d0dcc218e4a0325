/*
 * Item thumbnail types None, Simple, Normal and Full take 0 to 3, with no Max.
 */
namespace Samurai.App.Common {
	public enum eItemThumbType {
		None,
		Simple,
		Normal,
		Full
	}
}
