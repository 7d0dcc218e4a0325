namespace Samurai.App.Common
{
	/// <summary>
	/// The result of a quest as sent to the server.
	/// </summary>
	public enum eResultStatus
	{
		Win = 0,
		Lose,
		Clear,
		LoseAndClear
	}
}
