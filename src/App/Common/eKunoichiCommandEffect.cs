/*
 * Kunoichi command effects run from Escape (1) to Ban_Magic (19), followed by parameter names.
 */
namespace Samurai.App.Common {
	public enum eKunoichiCommandEffect {
		None,
		Escape,
		HealHp,
		AttackUp,
		LuckUp,
		UnderPhysicalDamage,
		UnderMagicDamage,
		ReGenerateHp,
		ClearNegativeStatus,
		ClearPositiveStatus,
		BoostAllParam,
		GetElementChakra,
		GetRandomChakra,
		BoostSpAtk,
		BoostSpMAtk,
		SetIncapacitate,
		SetPoison,
		SetConfuse,
		Ban_Physical,
		Ban_Magic,
		/// <summary>
		/// Atk is 20, the parameter names run to SpMDef at 31, and Max is 32.
		/// </summary>
		Atk,
		Def,
		MAtk,
		MDef,
		Agi,
		Luck,
		Faith,
		Care,
		SpAtk,
		SpDef,
		SpMAtk,
		SpMDef,
		Max
	}
}
