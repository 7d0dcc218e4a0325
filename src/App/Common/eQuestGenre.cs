/*
 * Quest genres from None at 0 to Debug at 13, with Max at 14.
 */
namespace Samurai.App.Common
{
	public enum eQuestGenre
	{
		None,
		Week,
		Material,
		CommandMaterial,
		RarityUpMaterial,
		Infinity,
		Advent,
		Chara,
		Multi,
		Key,
		Scenario,
		Kunoichi,
		Event,
		Debug,
		Max,

		/// <summary>
		/// Tutorial is 15 and PVP 16, past Max, so a loop up to Max skips them.
		/// </summary>
		Tutorial = Max + 1,
		PVP,
	}
}
