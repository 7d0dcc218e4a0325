/*
 * Text keys of the default parameter formats; each value equals its constant's name.
 */
namespace Samurai.App.Home
{
	public static class cTextFormat
	{
		public const string CommonParamDefaultFormat = "CommonParamDefaultFormat";
		public const string CommonWeaponSubParamDefaultFormat = "CommonWeaponSubParamDefaultFormat";
	}
}
