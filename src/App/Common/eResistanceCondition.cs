namespace Samurai.App.Common
{
	/// <summary>
	/// Values are the rows of the condition resistance table, None being row 0.
	/// </summary>
	public enum eResistanceCondition
	{
		None = 0
	}
}
