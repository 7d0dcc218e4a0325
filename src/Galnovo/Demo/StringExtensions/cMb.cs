/*
 * Passes the message on to Samurai.aMb.printf and adds nothing to it.
 */
namespace Galnovo.Demo.StringExtensions
{
	public static class cMb
	{
		public static void printf(object message)
		{
			Samurai.aMb.printf(message);
		}
	}
}
