/*
 * Three kunoichi skin modes take 0 to 2, with no Max.
 */
namespace Samurai.App.Common {
	public enum eKunoichiSkinMode {
		WithEvent,
		ItemOnly,
		NoUsed,

		/// <summary>
		/// All shares 0 with WithEvent.
		/// </summary>
		All = WithEvent,
	}
}
