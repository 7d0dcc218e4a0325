/*
 * Targets for an enemy think pattern, numbered 0 to 4 in order.
 */
namespace Samurai.App.Common
{
	public enum eEnemyThinkTarget
	{
		SamuraiAll = 0,
		EnemyAll,
		SamuraiSingle,
		EnemySingle,
		Myself
	}
}
