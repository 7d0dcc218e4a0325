/*
 * Target parameters for an enemy think pattern, numbered from None = 0.
 */
namespace Samurai.App.Common
{
	public enum eEnemyThinkTargetStrengths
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
