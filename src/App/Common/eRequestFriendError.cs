/*
 * Friend request results: OK is 0, OpponentUpperLimit 1 and OwnUpperLimit 2.
 */
namespace Samurai.App.Common
{
	public enum eRequestFriendError
	{
		OK,
		OpponentUpperLimit,
		OwnUpperLimit
	}
}
