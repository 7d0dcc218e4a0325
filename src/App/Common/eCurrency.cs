namespace Samurai.App.Common {
	//通貨
	public enum eCurrency {
		/// <summary>
		/// Gem and PaidGem are separate members; reordering changes the stored integer of every
		/// later currency.
		/// </summary>
		Money = 0,	//お金
		Gem,		//侍金貨
		Medal,		//侍コイン
		PaidGem,	//侍金貨（有料）
		SoulCoin,	//魂
		SkillCoin,	//技金貨
		Max
	}
}
