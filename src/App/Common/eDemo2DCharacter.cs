/*
 * Character kinds numbered 0 to 3 from Kunoichi, with no Max entry after them.
 */
namespace Samurai.App.Common {
	//キャラクター
	public enum eDemo2DCharacter {
		Kunoichi = 0,
		Samurai,
		Mob,
		Test,
	}
}
