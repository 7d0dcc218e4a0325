/*
 * Abort check kinds; None, with value 0, is the only member.
 */
namespace Samurai.SDebug
{
	public enum eAbortCheck
	{
		None,
	}
}
