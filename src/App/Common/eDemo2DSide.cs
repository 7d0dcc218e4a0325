/*
 * Two sides for placing things: Left is 0 and Right is 1.
 */
namespace Samurai.App.Common {
	//左右
	public enum eDemo2DSide {
		Left = 0,
		Right,
	}
}
