/*
 * Kunoichi skill effects are numbered 1 to 31 after None, with Max at 32.
 */
namespace Samurai.App.Common {
	public enum eKunoichiSkillEffect {
		None,
		ShowChakra,
		BoostChakra,
		ExpRate,
		MoneyRate,
		SlotUp,
		ShowFieldMap,
		ShowTreasureBox,
		ShowAllMap,
		ReduceLifeCost,
		AvoidTrap,
		EnemyAppearanceGainRate,
		HealLife,
		ReduceEnemyAppearance,
		FirstAttack,
		AllSamuraiParameterRate,
		GainSamuraiHp,
		/// <summary>
		/// The six ChakraBalance values, Fire to Dark, sit together at 17 to 22.
		/// </summary>
		ChakraBalanceFire,
		ChakraBalanceWater,
		ChakraBalanceThunder,
		ChakraBalanceWind,
		ChakraBalanceLight,
		ChakraBalanceDark,
		BoostPowerSpotRank,
		TreasureBoxRankChange,
		CancelSurpriseAttack,
		EnemyLevelRate,
		/// <summary>
		/// AvoidTrapped (27) is a separate value from AvoidTrap (10).
		/// </summary>
		AvoidTrapped,
		BuyMoneyRate,
		SellMoneyRate,
		CompositeExpRate,
		ShowChakraAndPower,
		Max
	}
}
