/*
 * Three states, with Hide at 0 as the default, then Tie and Untie.
 */
namespace Samurai
{
	public enum FgGIDStatus
	{
		Hide,
		Tie,
		Untie,
	}
}
