/*
 * Skill terms MoreThanExp (1) to NoticeAtOnce (10) follow None, and Max is 11.
 */
namespace Samurai.App.Common {
	public enum eKunoichiSkillTerm {
		None,
		MoreThanExp,
		LessThanLife,
		MoreThanEnemyAppearrance,
		Trapped,
		FieldTraverseRate,
		DamagedSamurai,
		GetSurpriseAttack,
		RandomEncount,
		GetPowerSpot,
		NoticeAtOnce,
		Max
	}
}
