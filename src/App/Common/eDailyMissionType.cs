namespace Samurai.App.Common
{
	/// <summary>
	/// The condition a daily mission checks; each NoXXX equals XXX.
	/// </summary>
	public enum eDailyMissionType
	{
		No001 = 1,
		No002 = 2,
		No003 = 3,
		No004 = 4,
		No005 = 5,
		No006 = 6,
		No007 = 7,
		No008 = 8,
		No009 = 9,
		No010 = 10,
		No011 = 11,
		No012 = 12,
		No013 = 13,
		No014 = 14,
		No015 = 15,
		No016 = 16,
		No017 = 17,
		No018 = 18,
		No019 = 19,
		No020 = 20
	}
}
