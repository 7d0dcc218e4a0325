namespace Samurai.App.Common
{
	/// <summary>
	/// Rune slots 0 to 5 of a samurai (cSamurai.RuneSlotMax).
	/// </summary>
	public enum eRuneSlot
	{
		Max = 6
	}
}
