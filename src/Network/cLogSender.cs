namespace Samurai
{
	/// <summary>
	/// Log lines for the support team; written to the game's log.
	/// </summary>
	public class cLogSender
	{
		public void SetLog(string message, int level)
		{
			Debug.LogWarning("[log " + level + "] " + message);
		}
	}
}
