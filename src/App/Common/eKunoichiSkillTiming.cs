/*
 * Skill timings GemAppear (1) through MoveIntoTrap (14) follow None, and Max is 15, one past the
 * last.
 */
namespace Samurai.App.Common {
	public enum eKunoichiSkillTiming {
		None,
		GemAppear,
		StartQuest,
		Composition,
		PayMoney,
		SellItem,
		RollDrum,
		MoveField,
		GetChakra,
		GetPowerSpot,
		GetMoneyBox,
		GetNormalTreasureBox,
		EncountSymbolEnemy,
		EncountRandomEnemy,
		MoveIntoTrap,
		Max
	}
}
