namespace Samurai.App.Common
{
	/// <summary>
	/// Values are the rows of the enemy action table: None is row 0 and each NoXXX equals XXX.
	/// </summary>
	public enum eEnemyAction
	{
		None = 0,
		No540 = 540,
		No552 = 552,

		Non = None
	}
}
