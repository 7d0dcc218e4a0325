namespace Samurai.App.Common
{
	/// <summary>
	/// State bits of a samurai thumbnail under the names its load and release use: the State_ bits of iPrefabControllerCommonThumb.
	/// </summary>
	public static class eCommonThumbState
	{
		public const int IS_PARENT_LOADING = iPrefabControllerCommonThumb.State_Lock;
		public const int IS_LOADING_ATLAS = iPrefabControllerCommonThumb.State_RequestCoroutine;
		public const int HAS_EXEC_RELEASE = iPrefabControllerCommonThumb.State_RequestRelease;
	}
}
