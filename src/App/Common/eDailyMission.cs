namespace Samurai.App.Common
{
	/// <summary>
	/// Rows of the daily mission table: row 0 (None) is read but unused, and Total counts the rows.
	/// </summary>
	public enum eDailyMission
	{
		None = 0,
		No001 = 1,
		Total = 21,
		Max = Total
	}
}
