/*
 * Skin use scopes are All (0, the default), InHome (1) and InQuest (2).
 */
namespace Samurai.App.Common {
	public enum eKunoichiSkinUsed {
		All,
		InHome,
		InQuest
	}
}
