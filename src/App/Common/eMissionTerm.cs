/*
 * Numbers mission terms No001 to No040 as the values 1 to 40, with None at 0 and Max at 41 as the
 * bound.
 */
namespace Samurai.App.Common
{
	public enum eMissionTerm
	{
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
		No031,
		No032,
		No033,
		No034,
		No035,
		No036,
		No037,
		No038,
		No039,
		No040,
		Max
	}
}
