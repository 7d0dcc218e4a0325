namespace Samurai.App.Common
{
	/// <summary>
	/// eWeaponType plus one, None meaning no condition.
	/// </summary>
	public enum eEnemyThinkTargetWeapon
	{
		None = 0
	}
}
