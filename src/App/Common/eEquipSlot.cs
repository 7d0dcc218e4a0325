namespace Samurai.App.Common
{
	/// <summary>
	/// The six equipment slots of a samurai.
	/// </summary>
	public enum eEquipSlot
	{
		Necklace = 0,
		Max = 6
	}
}
