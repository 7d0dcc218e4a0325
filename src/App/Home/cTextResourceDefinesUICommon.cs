/*
 * Text keys that label weapon details for male and female samurai.
 */
namespace Samurai.App.Home
{
	public static class cTextResourceDefinesUICommon
	{
		public const string CommonWeaponDetails_MaleSamurai = "CommonWeaponDetails_MaleSamurai";
		public const string CommonWeaponDetails_FemaleSamurai = "CommonWeaponDetails_FemaleSamurai";
	}
}
