/*
 * Guest, Friend and Official take 0 to 2, with Max at 3.
 */
namespace Samurai.App.Common {
	public enum eFriendType {
		Guest,
		Friend,
		Official,
		Max,

		/// <summary>
		/// Member shares value 1 with Friend.
		/// </summary>
		Member = Friend,
	}
}
