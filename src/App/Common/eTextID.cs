namespace Samurai.App.Common
{
	/// <summary>
	/// Keys of the game's text table, for Text.Get.
	/// </summary>
	public static class eTextID
	{
		public const string CommonUnknown = "CommonUnknown";
		public const string CommonItemFlavor_Ticket = "CommonItemFlavor_Ticket";
	}
}
