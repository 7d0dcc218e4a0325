/*
 * A gate is Close (0, the default value) or Open (1), and Max is 2.
 */
namespace Samurai.App.Common {
	public enum eGateState {
		Close,
		Open,
		Max
	}
}
