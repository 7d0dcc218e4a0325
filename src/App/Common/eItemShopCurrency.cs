namespace Samurai.App.Common
{
	/// <summary>
	/// The currency code the server sends for a shop, in eCurrency's order.
	/// </summary>
	public enum eItemShopCurrency
	{
		Money = 0,
		GemSum,
		Medal,
		GemPaid,
		SoulCoin,
		SkillCoin
	}
}
