namespace Samurai.App.Common
{
	/// <summary>
	/// Values are the rows of the leader skill table: None is row 0 and each NoXXX equals XXX.
	/// </summary>
	public enum eLeaderSkill
	{
		None = 0,
		No048 = 48,
		No049 = 49,
		No073 = 73,

		Empty = None,
		NOT_HAVE = None,
		NULL = None,
		g_PLAYING_1_MOKUHYOU = None
	}
}
