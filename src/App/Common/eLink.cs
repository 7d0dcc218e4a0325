namespace Samurai.App.Common
{
	/// <summary>
	/// The screen a campaign banner leads to; Information leads nowhere.
	/// </summary>
	public enum eLink
	{
		Information = 0,
		Gift,
		Gacha,
		Shop,
		StoryQuest,
		CharaQuest,
		EventQuest,
		MultiPlay,
		Pharmacy,
		Market,
		Store,
		Training,
		Spa,
		Smith,
		Casino,
		Samurai,
		InfinityQuest,
		PVP
	}
}
