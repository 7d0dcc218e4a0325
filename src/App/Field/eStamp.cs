namespace Samurai.App.Field
{
	/// <summary>
	/// Stamp bits of the escape search: Seek is cFieldData's FloorSeek, laid on each cell the
	/// player walks and cleared after an escape; Step, a bit of its own beside the cFieldData
	/// Floor bits, marks a cell the search has passed.
	/// </summary>
	public enum eStamp : byte
	{
		Seek = cFieldData.FloorSeek,
		Step = 0x10,
	}
}
