namespace Samurai.App.Home
{
	/// <summary>
	/// The team number sent to the server: 0 is no team, as cSamurai.Favo reads it.
	/// </summary>
	public enum eSamuraiTeamSetting
	{
		NonRegister = 0,
		Favorite = 1,
	}
}
