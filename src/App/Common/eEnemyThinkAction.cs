/*
 * Kinds of action an enemy think pattern can choose, numbered from Physical = 0 in declaration
 * order.
 */
namespace Samurai.App.Common
{
	public enum eEnemyThinkAction
	{
		Physical = 0,
		PhysicalHPCost,
		TypicalAttack,
		TypicalHeal,
		Magic,
		HealHP,
		HealCP,
		ClearNegativeStatus,
		ClearNegativeParameter,
		ClearNegative,
		BuffStatus,
		BuffParameter,
		Buff,
		DebuffStatus,
		DebuffParameter,
		Debuff,
		Special,
		Guard
	}
}
