/*
 * Numbers quest entries No001 to No017 as 1 to 17, with Max at 18.
 */
namespace Samurai.App.Common
{
	public enum eQuestEntry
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
		Max
	}
}
