namespace Samurai.App.Common
{
	/// <summary>
	/// None and Max bound the sort cycle. Unknown is the stored option before any choice.
	/// </summary>
	public enum eRuneSort
	{
		None = 0,
		Serial,
		EffectType,
		Rare,
		Favorite,
		Level,
		Max,

		Unknown = None,
		Default = None
	}
}
