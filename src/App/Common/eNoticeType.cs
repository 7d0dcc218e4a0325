/*
 * UnlockSamurai shares the value 1 with CharaQuest, so the two cannot be told apart.
 */
namespace Samurai.App.Common
{
	public enum eNoticeType
	{
		Invalid,
		CharaQuest,
		MissionClear,
		Intimate,
		CampaignFlagUpdate,
		GachaButtonUpdate,
		GachaBalloonUpdate,
		Max,

		UnlockSamurai = CharaQuest,
	}
}
