namespace Samurai.App.Common
{
	/// <summary>
	/// No Max member; FieldStart2 through FieldClear2 follow at 8 to 12.
	/// </summary>
	public enum eQuestEventTerm
	{
		None,
		QuestStart,
		FieldStart,
		FieldTouch,
		EncountBefore,
		EncountAfter,
		FieldClear,
		QuestClear,
		FieldStart2,
		FieldTouch2,
		EncountBefore2,
		EncountAfter2,
		FieldClear2,

		/// <summary>
		/// The terms of a floor after the first, which are run again on each floor.
		/// </summary>
		FloorScenario = FieldStart2,
		EnemyDead = FieldClear2,
	}
}
