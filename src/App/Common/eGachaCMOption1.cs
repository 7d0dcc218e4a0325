/*
 * Seven command skill options take 1 to 7 after None, and Max is 8.
 */
namespace Samurai.App.Common {
	public enum eGachaCMOption1 {
		None,
		CommandSkill1,
		CommandSkill2,
		CommandSkill3,
		CommandSkill4,
		CommandSkill5,
		CommandSkill6,
		CommandSkill7,
		Max
	}
}
