/*
 * Names the kinds of mission goal, running from None at 0 to QuestLuckBonus at 49, with Max at 50.
 */
namespace Samurai.App.Common
{
	public enum eMissionType
	{
		/// <summary>
		/// The values are implicit, so inserting a member anywhere shifts every later number; only
		/// adding just before Max leaves the old numbers as they are.
		/// </summary>
		None,
		ExternalMission,
		PlayerLevelUp,
		KunoichiNum,
		SamuraiNum,
		SamuraiSlotNum,
		WeaponSlotNum,
		FriendNum,
		QuestFriendNum,
		GachaDo,
		SamuraiCompose,
		WeaponCompose,
		FacilitySpa,
		FacilityShopBuy,
		SamuraiGet,
		SamuraiCommandGet,
		SamuraiRarityUpNum,
		SamuraiLevelUp,
		SamuraiGradeUpNum,
		SamuraiRankUpNum,
		WeaponRarityUp,
		WeaponLevelUp,
		FacilityLevelUp,
		PlayerTutorialClear,
		TowerClear,
		MultiQuestClear,
		FacilitySpaWash,
		PvpBattle,
		ItemUse,
		QuestClear,
		ItemGet,
		QuestEnemyKill,
		QuestSupportFriendsNum,
		Unconditional,
		QuestChallenge,
		QuestMissionAllClear,
		SamuraiRarityUp,
		SamuraiGradeUp,
		SamuraiRankUp,
		DrillCreate,
		QuestBattleBonus,
		TowerChallenge,
		IntimateLevelUp,
		RuneEquip,
		RuneMultiEquip,
		RuneSetEffect,
		RuneLevelUp,
		RuneCompose,
		SamuraiComposeSkill,
		QuestLuckBonus,
		Max
	}
}
