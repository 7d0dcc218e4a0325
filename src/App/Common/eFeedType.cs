namespace Samurai.App.Common
{
	/// <summary>
	/// None is a samurai of its own, with voice, model and serial; every other value is a material
	/// samurai that only feeds others. The skill material types follow eCommandUpMaterial's order.
	/// </summary>
	public enum eFeedType
	{
		None = 0,
		LevelupType,
		PramUp,
		CommandLevelupType1,
		CommandLevelupType2,
		CommandLevelupType3,
		CommandLevelupType4,
		CommandLevelupType5,
		Progress,
		SpecialCommandLevelupType1,
		SpecialCommandLevelupType2,
		SpecialCommandLevelupType3,
		PhysicalCommandLevelupType1,
		PhysicalCommandLevelupType2,
		PhysicalCommandLevelupType3,
		MagicalCommandLevelupType1,
		MagicalCommandLevelupType2,
		MagicalCommandLevelupType3,
		CureCommandLevelupType1,
		CureCommandLevelupType2,
		CureCommandLevelupType3,
		SupportCommandLevelupType1,
		SupportCommandLevelupType2,
		SupportCommandLevelupType3,
		Friend,

		Normal = None,
		Feed = None,
		Unique = None,
		Human = None,
		MESH = None,
		Web = None,
		B07 = None,
		Level = LevelupType
	}
}
