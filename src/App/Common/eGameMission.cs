namespace Samurai.App.Common
{
	/// <summary>
	/// Rows of the game mission table, which has 124 rows; row 0 is unused.
	/// </summary>
	public enum eGameMission
	{
		No001 = 1,
		Max = 124
	}
}
