/*
 * Param is 0, Fix10 through Fix100 take 1 to 10, Max is 11, and None shares Param's 0.
 */
namespace Samurai.App.Common {
	public enum eCommandStatusRate {
		Param = 0,
		Fix10,
		Fix20,
		Fix30,
		Fix40,
		Fix50,
		Fix60,
		Fix70,
		Fix80,
		Fix90,
		Fix100,
		Max,

		None = Param,
	}
}
