namespace Samurai.App.Common
{
	/// <summary>
	/// Values are the rows of the damage resistance table, None being row 0.
	/// </summary>
	public enum eResistanceDamage
	{
		None = 0
	}
}
