/*
 * Permissions UseField through FreeGacha take 1 to 8 after None, and Max is 9.
 */
namespace Samurai.App.Common {
	public enum eItemPermission {
		None,
		UseField,
		UseBattle,
		Shop,
		Gasino,
		Training,
		Market,
		Antiquary,
		FreeGacha,
		Max
	}
}
