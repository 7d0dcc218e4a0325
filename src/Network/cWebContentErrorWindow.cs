/*
 * Create, given a window type, and Destroy both return without effect.
 */
namespace Samurai
{
	public static class cWebContentErrorWindow
	{
		public static void Create(int type)
		{
		}

		public static void Destroy()
		{
		}
	}
}
