namespace Samurai.App.Common
{
	/// <summary>
	/// Command slots of a samurai, as the slot constants of cSamurai: Normal is the normal attack,
	/// Command0 the first skill and Special the special move; Max counts the slots.
	/// </summary>
	public enum eSamuraiCommand
	{
		None = -1,
		Normal = 1,
		Command0 = 2,
		Special = 5,
		Max = 7
	}
}
