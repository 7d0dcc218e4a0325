namespace Samurai.App.Common
{
	/// <summary>
	/// State bits of a thumbnail as a list item reads them: LOAD is any of the request bits
	/// still being worked (iPrefabControllerCommonThumb.State_RequestLoad to
	/// State_RequestCoroutine), RELEASED is State_Release; LOADED and FINISH are bits of their own.
	/// </summary>
	[System.Flags]
	public enum ePrefab_State
	{
		RELEASED = 2,
		LOAD = 16 | 32 | 64 | 128,
		LOADED = 32768,
		FINISH = 65536,
	}
}
