namespace Samurai.App.Common
{
	/// <summary>
	/// Values are the rows of the weapon type matrix table, None being row 0.
	/// </summary>
	public enum eMatrixWeaponType
	{
		None = 0
	}
}
