/*
 * Target status values, None being 0 and the rest counting up from 1.
 */
namespace Samurai.App.Common
{
	public enum eEnemyThinkTargetStatus
	{
		None = 0,
		Normal,
		Down,
		Stun,
		WeakElement,
		Leader,
		BuffParameter,
		DebuffParameter,
		BuffStatus,
		DebuffStatus,
		HighestHate
	}
}
