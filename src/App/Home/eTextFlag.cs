/*
 * Text flag with a single member; Yes is explicitly 1, not the default 0.
 */
namespace Samurai.App.Home
{
	public enum eTextFlag
	{
		Yes = 1,
	}
}
