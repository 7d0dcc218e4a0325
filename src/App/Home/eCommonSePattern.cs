/*
 * Sound pattern levels with explicit values 1 and 3; no member has the value 2.
 */
namespace Samurai.App.Home
{
	public enum eCommonSePattern
	{
		LV1 = 1,
		LV3 = 3,
	}
}
