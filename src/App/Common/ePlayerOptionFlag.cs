/*
 * Numbers 24 player option positions, from Push1 at 0 to Reserved_DefaultOFF16 at 23, so inserting
 * or reordering members changes the number each name has.
 */
namespace Samurai.App.Common
{
	public enum ePlayerOptionFlag
	{
		Push1,
		BattleEffect,
		HighResolution,
		Reserved_DefaultON4,
		Reserved_DefaultON5,
		Reserved_DefaultON6,
		Reserved_DefaultON7,
		Reserved_DefaultON8,
		/// <summary>
		/// BattleDemoSpeed is 8, and AutoBattleFF shares it; the other aliases below share 10, 11,
		/// 13 and 14.
		/// </summary>
		BattleDemoSpeed,
		AutoBattle,
		BattleDemoSpeedWave,
		AutoBattleWave,
		BattleDemoSpeedPVP,
		AutoBattleCommand,
		AutoBattleCommandWave,
		Reviewed,
		Reserved_DefaultOFF09,
		Reserved_DefaultOFF10,
		Reserved_DefaultOFF11,
		Reserved_DefaultOFF12,
		Reserved_DefaultOFF13,
		Reserved_DefaultOFF14,
		Reserved_DefaultOFF15,
		Reserved_DefaultOFF16,

		/// <summary>
		/// Other names of the same flags.
		/// </summary>
		AutoBattleFF = BattleDemoSpeed,
		AutoWave = BattleDemoSpeedWave,
		AutoWaveBattle = AutoBattleWave,
		VeteranAI = AutoBattleCommand,
		VeteranAIWave = AutoBattleCommandWave,
	}
}
