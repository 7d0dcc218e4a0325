/*
 * Numbers item packs as ints: None is 0, No001 to No010 are 1 to 10.
 */
namespace Samurai.App.Common{

	/// <summary>
	/// 商品パック.
	/// </summary>
	public enum eItemPack : int {
		None,	//!< 未決定.

		No001,

		No002,
		No003,
		No004,

		No005,
		No006,
		No007,

		No008,
		No009,
		No010,

		/// <summary>
		/// Max is 11, one past No010.
		/// </summary>
		Max,
	};

}
