namespace Samurai.App.Common
{
	/// <summary>
	/// Bits of cGachaInfo.Flag.
	/// </summary>
	[System.Flags]
	public enum eGachaInfoFlag
	{
		Samurai = 1,
		Weapon = 2
	}
}
