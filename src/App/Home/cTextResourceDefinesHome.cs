/*
 * Text keys used by the home catalog screens for counts, chapters, parts, stages and unknown
 * entries; each value equals its constant's name.
 */
namespace Samurai.App.Home
{
	public static class cTextResourceDefinesHome
	{
		public const string HomeCatalogKNum = "HomeCatalogKNum";
		public const string HomeCatalogChapter = "HomeCatalogChapter";
		public const string HomeCatalogChapterPart = "HomeCatalogChapterPart";
		public const string HomeCatalogCount = "HomeCatalogCount";
		public const string HomeCatalogPart = "HomeCatalogPart";
		public const string HomeCatalogStage = "HomeCatalogStage";
		public const string HomeCatalogUnknown = "HomeCatalogUnknown";
	}
}
