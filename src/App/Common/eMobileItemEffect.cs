/*
 * Effects a mobile item can have, with None at 0 and Max at 12.
 */
namespace Samurai.App.Common
{
	public enum eMobileItemEffect
	{
		None,
		HealHp,
		CureBadStatus,
		BoostAtk,
		BoostDef,
		BoostMAtk,
		BoostMDef,
		BoostElementDamage,
		ReduceElementDamage,
		TreasureKey,
		GateKey,
		Escape,
		Max
	}
}
