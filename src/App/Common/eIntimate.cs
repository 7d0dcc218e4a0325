/*
 * Levels No001 to No011 take values 1 to 11, and Max is 12.
 */
namespace Samurai.App.Common {
	public enum eIntimate {
		None,
		No001,
		No002,
		No003,
		No004,
		No005,
		No006,
		No007,
		No008,
		No009,
		No010,
		No011,
		Max
	}
}
