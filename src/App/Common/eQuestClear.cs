/*
 * Clear results run 0 to 2, with Max at 3; OK names No001, value 1.
 */
namespace Samurai.App.Common
{
	public enum eQuestClear
	{
		No000,
		No001,
		No002,
		Max,

		OK = No001,
	}
}
