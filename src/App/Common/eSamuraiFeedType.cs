namespace Samurai.App.Common
{
	/// <summary>
	/// The names by which callers compare cSamuraiData.FeedType: each is the eFeedType of a
	/// samurai of its own (eFeedType.None), as opposed to a material samurai.
	/// </summary>
	public static class eSamuraiFeedType
	{
		public const eFeedType None = eFeedType.None;
		public const eFeedType Empty = eFeedType.None;
		public const eFeedType Normal = eFeedType.None;
		public const eFeedType Serial = eFeedType.None;
		public const eFeedType Limited = eFeedType.None;
		public const eFeedType Master = eFeedType.None;
		public const eFeedType Voice = eFeedType.None;
	}
}
