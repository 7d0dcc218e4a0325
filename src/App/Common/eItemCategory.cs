namespace Samurai.App.Common {
	/// <summary>
	/// テーブルのカテゴリーとは異なるのでご注意下さい。
	/// </summary>
	public enum eItemCategory {
		/// <summary>
		/// Every member has an explicit number, so reordering lines keeps the values. A new member
		/// needs a fresh number, and Max must be raised to stay one past the highest value.
		/// </summary>
		None				= 0,	//	なし	なし	-	-	-	-	-
		Boost				= 1,	//	強化	ブースト	消費	〇	〇	〇	〇
		Mobile				= 2,	//	移動	モバイル	消費	× 
		Equip				= 3,	//	装備	装備	保持
		Material			= 4,	//	素材	素材	保持
		Parts				= 5,	//	パーツ	パーツ	保持
		Ticket				= 6,	//	チケット	チケット	保持
		Event				= 7,	//	イベント	イベント	保持	
		Casino				= 8,	//		カジノ	消費	×
		Mark				= 9,	//		記章	保持
		Weapon				= 10,	//	武器	ウエポン	保持
		Money				= 11,	//	銭(仮)	銭	保持
		Samurai				= 12,	//	武士	サムライ	保持
		Kunoichi			= 13,	//	くノ一	くノ一	保持
		Gem					= 14,	//	勾玉	勾玉	保持
		Point				= 15,	//	P	P	保持
		WeaponProgress		= 16,	//	武器進化	武器強化同等	保持
		MultiContinue		= 17,	//	天下統一	天下統一	保持
		Enemy				= 18,	//	???	敵	保持
		PlayerExp			= 19,	//	???	???	保持
		Medal				= 20,	//	メダル	消費	〇	〇
		Key					= 21,	//	???	???	保持
		PlayerLife			= 22,	//	???	???	保持
		Drill				= 23,	//	???	???	保持
		ItemPack			= 24,	//	アイテムセット	???	保持
		Rune				= 25,	//	???	???	保持
		BattleCure			= 26,	//	戦闘用回復	保持
		SkipTicket			= 27,	//	クエストスキップ	保持
		KunoichiSkin		= 28,	//	くノ一衣装	くノ一衣装	保持
		SoulCoin			= 29,	//	戦魂金	戦魂金	保持	
		SkillCoin			= 30,	//	修錬金	修錬金	保持	
		/// <summary>
		/// 31 is one past SkillCoin (30), so it equals the count of categories including None.
		/// </summary>
		Max					= 31,

		/// <summary>
		/// Other names of the same categories.
		/// </summary>
		NONE = None,
		BoostItem = Boost,
		CasinoItem = Casino,
		GachaTicket = Ticket,
		Gold = Money,
		Etc = Money,
	}
}
