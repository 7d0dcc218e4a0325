/*
 * Gacha categories Normal (1) and NewComer (2) follow None, and Max is 3.
 */
namespace Samurai.App.Common {
	public enum eGachaCategory {
		None,
		Normal,
		NewComer,
		Max
	}
}
