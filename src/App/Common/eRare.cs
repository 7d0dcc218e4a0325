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
		Max
	}
}
