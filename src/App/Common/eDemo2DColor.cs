/*
 * Eight colors numbered 0 to 7 in order, from Black through White.
 */
namespace Samurai.App.Common {
	//色
	public enum eDemo2DColor {
		Black = 0,
		Red,
		Green,
		Yellow,
		Blue,
		Magenta,
		Cyan,
		White,
	}
}
