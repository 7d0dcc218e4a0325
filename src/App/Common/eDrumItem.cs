/*
 * Miss is 0, Star1 through Star5 take 1 to 5, Up is 6, Max 7.
 */
namespace Samurai.App.Common {
	//ミニゲーム：ドラムのアイテム
	public enum eDrumItem {
		Miss = 0,
		Star1,
		Star2,
		Star3,
		Star4,
		Star5,
		Up,

		Max
	};
}
