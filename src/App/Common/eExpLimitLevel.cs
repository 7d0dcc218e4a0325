namespace Samurai.App.Common
{
	/// <summary>
	/// The rarity up to which an experience table row applies; Level1 to Level8 follow eRare.
	/// </summary>
	public enum eExpLimitLevel
	{
		None = 0,
		Level1,
		Level2,
		Level3,
		Level4,
		Level5,
		Level6,
		Level7,
		Level8
	}
}
