/*
 * Kunoichi No001 to No009 take values 1 to 9, and Max is 10.
 */
namespace Samurai.App.Common {
	public enum eKunoichi {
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
		Max
	}
}
