namespace Samurai.App.Common
{
	/// <summary>
	/// Level1 is 0, so the displayed level is the value plus one.
	/// </summary>
	public enum eRare
	{
		Level1,
		Level2,
		Level3,
		Level4,
		Level5,
		Level6,
		Level7,
		Level8,
		Max,

		/// <summary>
		/// The thresholds the callers name: rarity warnings start at Level3, the special effect at Level5.
		/// </summary>
		SR = Level3,
		Gold = Level3,
		Precious1 = Level3,
		R3MinS = Level3,
		AA = Level3,
		Super = Level5,
	}
}
