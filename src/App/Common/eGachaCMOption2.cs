/*
 * Two samurai and two leader skill options take 1 to 4, and Max is 5.
 */
namespace Samurai.App.Common {
	public enum eGachaCMOption2 {
		None,
		SamuraiSkill1,
		SamuraiSkill2,
		LeaderSkill1,
		LeaderSkill2,
		Max
	}
}
