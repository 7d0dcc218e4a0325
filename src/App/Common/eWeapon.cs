namespace Samurai.App.Common
{
	/// <summary>
	/// Values are weapon table IDs, one block per weapon type: the block number times 100
	/// (1000 for the kunoichi weapons) plus the number in the name.
	/// </summary>
	public enum eWeapon
	{
		None = 0,
		Sword001 = 1,
		Sword002 = 2,
		Sword023 = 23,
		Axe001 = 101,
		Axe019 = 119,
		Spear001 = 201,
		Bow001 = 301,
		Gun001 = 401,
		Staff001 = 501,
		Kunoichi1001 = 1001,
		Kunoichi2001 = 2001,
		Kunoichi3001 = 3001,
		Kunoichi4001 = 4001,

		NULL = None
	}
}
