/*
 * Four friend-list kinds, Normal through Quest, valued 0 to 3, with no None or Max.
 */
namespace Samurai.App.Common {
	public enum eFriendList {
		Normal,
		Request,
		Requested,
		Quest
	}
}
