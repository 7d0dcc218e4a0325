/*
 * The same parameters in the same order as eEnemyThinkTargetStrengths, None being 0.
 */
namespace Samurai.App.Common
{
	public enum eEnemyThinkTargetWeakness
	{
		None = 0,
		HP,
		CP,
		Atk,
		Def,
		MAtk,
		MDef,
		Agi,
		Luck,
		Care,
		Sp_Atk,
		Sp_Def
	}
}
