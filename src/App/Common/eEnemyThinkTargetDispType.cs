namespace Samurai.App.Common
{
	/// <summary>
	/// Equal to eDispSamuraiType, None meaning no condition.
	/// </summary>
	public enum eEnemyThinkTargetDispType
	{
		None = 0
	}
}
