namespace Samurai.App.Common
{
	/// <summary>
	/// State bits of a samurai thumbnail, above the State_ bits of iPrefabControllerCommonThumb.
	/// </summary>
	public static class eCommonThumbState
	{
		public const int IS_PARENT_LOADING = 256;
		public const int IS_LOADING_ATLAS = 512;
		public const int HAS_EXEC_RELEASE = 1024;
	}
}
