/*
 * Field types No001 to No030 follow None, so each takes its own number as value, and Max is 31.
 */
namespace Samurai.App.Common {
	public enum eFieldType {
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
		No012,
		No013,
		No014,
		No015,
		No016,
		No017,
		No018,
		No019,
		No020,
		No021,
		No022,
		No023,
		No024,
		No025,
		No026,
		No027,
		No028,
		No029,
		No030,
		Max,

		/// <summary>
		/// Event is 32, one above Max, so it falls outside the None to Max range.
		/// </summary>
		Event = Max + 1,
	}
}
