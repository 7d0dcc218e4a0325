namespace Samurai.App.Common
{
	/// <summary>
	/// Home menu entries, named as their scenes.
	/// </summary>
	public enum eHomeMenu
	{
		HomeMain
	}
}
