/*
 * Holds a table of battle tuning numbers read from a binary stream and exposes them as typed
 * accessors. load fills the shared m_Values array with one unsigned value per eBattleConstantsData
 * member. It then copies selected entries into small indexed arrays for all-attack start rates,
 * pursuit hit rates, and PvP and tower chakra start values. Every accessor reads only from these
 * arrays, so each returns zero until load has run and returns the new numbers after any later
 * load. Accessors differ only in how they convert the stored value: plain Int32 or uint, unscaled
 * float, or a float scaled by one hundredth.
 */
using System;
using Samurai.App.Common;

namespace Samurai.App.Battle
{
	public class cBattleConstantsData
	{
		/// <summary>
		/// The constructor does no work; every array is sized and zeroed by its field initializer,
		/// so an instance can be read at once and simply answers 0 or 0.0f until load replaces the
		/// contents.
		/// </summary>
		public cBattleConstantsData()
		{
		}

		/// <summary>
		/// Indexed by the integer value of each eBattleConstantsData member, so a member is usable
		/// only if its value is below 270. getValue with a larger value throws
		/// IndexOutOfRangeException, and load stops reading at the first such member. Slots that no
		/// member names keep 0 and consume nothing from the stream.
		/// </summary>
		private uint[] m_Values = new uint[270];

		/// <summary>
		/// The Int32 accessors cast the stored uint without a range check; in C#'s default
		/// unchecked context a stored value above Int32.MaxValue comes back negative, for example
		/// 4294967295 reads as -1 and 2147483648 reads as -2147483648.
		/// </summary>
		public Int32 StatusSecMulti { get { return (Int32)m_Values[(int)eBattleConstantsData.STATUS_SEC_MULTI]; } }
		public Int32 EscapeRateSolo { get { return (Int32)m_Values[(int)eBattleConstantsData.ESCAPE_RATE_SOLO]; } }
		public Int32 CounterDamageRate { get { return (Int32)m_Values[(int)eBattleConstantsData.COUNTEL_DAMAGE_RATE]; } }
		public Int32 KunoichiPursuitNormal { get { return (Int32)m_Values[(int)eBattleConstantsData.KUNOICHI_PURSUIT_NORMAL]; } }
		public Int32 KunoichiPursuitElement { get { return (Int32)m_Values[(int)eBattleConstantsData.KUNOICHI_PURSUIT_ELEMENT]; } }
		public Int32 KunoichiPursuitWeapon { get { return (Int32)m_Values[(int)eBattleConstantsData.KUNOICHI_PURSUIT_WEAPON]; } }
		public Int32 KunoichiPursuitCalcBaseRate { get { return (Int32)m_Values[(int)eBattleConstantsData.KUNOICHI_PURSUIT_CALC_BASERATE]; } }
		public Int32 KunoichiPursuitCalcKunoichi { get { return (Int32)m_Values[(int)eBattleConstantsData.KUNOICHI_PURSUIT_CALC_KUNOICHI]; } }
		public Int32 GetAverageChakra { get { return (Int32)m_Values[(int)eBattleConstantsData.GET_AVERAGE_CHAKRA]; } }
		public Int32 GetMainChakra { get { return (Int32)m_Values[(int)eBattleConstantsData.GET_MAIN_CHAKRA]; } }
		public Int32 GetSubChakra { get { return (Int32)m_Values[(int)eBattleConstantsData.GET_SUB_CHAKRA]; } }
		public Int32 PvpTurnMax { get { return (Int32)m_Values[(int)eBattleConstantsData.PVP_TURN_MAX]; } }
		/// <summary>
		/// Divides by 100.0f after converting to float, so no integer truncation happens: a stored
		/// 150 yields 1.5f, 100 yields 1.0f and 5 yields 0.05f.
		/// </summary>
		public float PvpDamageRate { get { return m_Values[(int)eBattleConstantsData.PVP_DAMAGE_RATE] / 100.0f; } }
		public Int32 GetPvpAverageChakra { get { return (Int32)m_Values[(int)eBattleConstantsData.GET_PVP_AVERAGE_CHAKRA]; } }
		public Int32 GetPvpMainChakra { get { return (Int32)m_Values[(int)eBattleConstantsData.GET_PVP_MAIN_CHAKRA]; } }
		public Int32 GetPvpSubChakra { get { return (Int32)m_Values[(int)eBattleConstantsData.GET_PVP_SUB_CHAKRA]; } }
		public Int32 PvpSpecialAttack2Rate { get { return (Int32)m_Values[(int)eBattleConstantsData.PVP_SPECIAL_ATTACK_RATE_2]; } }
		public Int32 PvpSpecialAttackRate { get { return (Int32)m_Values[(int)eBattleConstantsData.PVP_SPECIAL_ATTACK_RATE]; } }
		public Int32 PvpHealHPRate { get { return (Int32)m_Values[(int)eBattleConstantsData.PVP_HEAL_HP_RATE]; } }
		public Int32 PvpClearNegativeAllRate { get { return (Int32)m_Values[(int)eBattleConstantsData.PVP_CLEAR_NEGATIVE_ALL_RATE]; } }
		public Int32 PvpClearNegativeParameterAllRate { get { return (Int32)m_Values[(int)eBattleConstantsData.PVP_CLEAR_NEGATIVE_P_ALL_RATE]; } }
		public Int32 PvpClearNegativeStatusAllRate { get { return (Int32)m_Values[(int)eBattleConstantsData.PVP_CLEAR_NEGATIVE_S_ALL_RATE]; } }
		public Int32 PvpClearNegativeParameterRate { get { return (Int32)m_Values[(int)eBattleConstantsData.PVP_CLEAR_NEGATIVE_P_RATE]; } }
		public Int32 PvpClearNegativeStatusRate { get { return (Int32)m_Values[(int)eBattleConstantsData.PVP_CLEAR_NEGATIVE_S_RATE]; } }
		public Int32 PvpClearPositiveAllRate { get { return (Int32)m_Values[(int)eBattleConstantsData.PVP_CLEAR_POSITIVE_ALL_RATE]; } }
		public Int32 PvpClearPositiveParameterAllRate { get { return (Int32)m_Values[(int)eBattleConstantsData.PVP_CLEAR_POSITIVE_P_ALL_RATE]; } }
		public Int32 PvpClearPositiveStatusAllRate { get { return (Int32)m_Values[(int)eBattleConstantsData.PVP_CLEAR_POSITIVE_S_ALL_RATE]; } }
		public Int32 PvpClearPositiveParameterRate { get { return (Int32)m_Values[(int)eBattleConstantsData.PVP_CLEAR_POSITIVE_P_RATE]; } }
		public Int32 PvpClearPositiveStatusRate { get { return (Int32)m_Values[(int)eBattleConstantsData.PVP_CLEAR_POSITIVE_S_RATE]; } }
		public Int32 PvpMagicAttackAllRate { get { return (Int32)m_Values[(int)eBattleConstantsData.PVP_MAGICATTACK_ALL_RATE]; } }
		public Int32 PvpPhysicalAttackAllRate { get { return (Int32)m_Values[(int)eBattleConstantsData.PVP_PHYSICALATTACK_ALL_RATE]; } }
		public Int32 PvpMagicAttackRate { get { return (Int32)m_Values[(int)eBattleConstantsData.PVP_MAGICATTACK_RATE]; } }
		public Int32 PvpPhysicalAttackRate { get { return (Int32)m_Values[(int)eBattleConstantsData.PVP_PHYSICALATTACK_RATE]; } }
		public Int32 PvpSupportPositiveAllRate { get { return (Int32)m_Values[(int)eBattleConstantsData.PVP_SUPPORTPOSITIVE_ALL_RATE]; } }
		public Int32 PvpSupportPositiveRate { get { return (Int32)m_Values[(int)eBattleConstantsData.PVP_SUPPORTPOSITIVE_RATE]; } }
		public Int32 PvpSupportNegativeAllRate { get { return (Int32)m_Values[(int)eBattleConstantsData.PVP_SUPPORTNEGATIVE_ALL_RATE]; } }
		public Int32 PvpSupportNegativeRate { get { return (Int32)m_Values[(int)eBattleConstantsData.PVP_SUPPORTNEGATIVE_RATE]; } }
		public Int32 PvpSpecialMoveRate { get { return (Int32)m_Values[(int)eBattleConstantsData.PVP_SPECIALMOVE_RATE]; } }
		/// <summary>
		/// Maps each of the six listed weapon types to its own CHAKRA_INITIAL_VALUE slot, Sword
		/// through Staff to _1 through _6 in the order shown, so Bow reads _4. It reads m_Values by
		/// constant index rather than indexing by the weapon type, so no weapon value can cause an
		/// out-of-range index here, unlike the PvP and tower variants.
		/// </summary>
		public Int32 GetChakraInitialValue(eWeaponType wtype)
		{
			switch (wtype)
			{
				case eWeaponType.Sword: return (Int32)m_Values[(int)eBattleConstantsData.CHAKRA_INITIAL_VALUE_1];
				case eWeaponType.Axe: return (Int32)m_Values[(int)eBattleConstantsData.CHAKRA_INITIAL_VALUE_2];
				case eWeaponType.Spear: return (Int32)m_Values[(int)eBattleConstantsData.CHAKRA_INITIAL_VALUE_3];
				case eWeaponType.Bow: return (Int32)m_Values[(int)eBattleConstantsData.CHAKRA_INITIAL_VALUE_4];
				case eWeaponType.Gun: return (Int32)m_Values[(int)eBattleConstantsData.CHAKRA_INITIAL_VALUE_5];
				case eWeaponType.Staff: return (Int32)m_Values[(int)eBattleConstantsData.CHAKRA_INITIAL_VALUE_6];
			}
			// Reached by any eWeaponType without a case above; a caller cannot tell this from a
			// listed type whose stored start value is 0.
			return 0;

		}
		public Int32 ChakraAddByAction { get { return (Int32)m_Values[(int)eBattleConstantsData.CHAKRA_ADD_BY_ACTION]; } }
		/// <summary>
		/// The AutoCommand rates, like the Pvp and SamuraiAI groups, return the stored integer
		/// unscaled; the numbered "2" and "All" variants are separate slots, not derived from the
		/// base rates.
		/// </summary>
		public Int32 AutoCommandKunoichiCollaboAttackRate { get { return (Int32)m_Values[(int)eBattleConstantsData.AUTO_COMMAND_KUNOICHI_COLLABO_ATTACK_RATE]; } }
		public Int32 AutoCommandSpecialAttack2Rate { get { return (Int32)m_Values[(int)eBattleConstantsData.AUTO_COMMAND_SPECIAL_ATTACK_RATE_2]; } }
		public Int32 AutoCommandSpecialAttackRate { get { return (Int32)m_Values[(int)eBattleConstantsData.AUTO_COMMAND_SPECIAL_ATTACK_RATE]; } }
		public Int32 AutoCommandHealHPRate { get { return (Int32)m_Values[(int)eBattleConstantsData.AUTO_COMMAND_HEAL_HP_RATE]; } }
		public Int32 AutoCommandClearNegativeAllRate { get { return (Int32)m_Values[(int)eBattleConstantsData.AUTO_COMMAND_CLEAR_NEGATIVE_ALL_RATE]; } }
		public Int32 AutoCommandClearNegativeParameterAllRate { get { return (Int32)m_Values[(int)eBattleConstantsData.AUTO_COMMAND_CLEAR_NEGATIVE_P_ALL_RATE]; } }
		public Int32 AutoCommandClearNegativeStatusAllRate { get { return (Int32)m_Values[(int)eBattleConstantsData.AUTO_COMMAND_CLEAR_NEGATIVE_S_ALL_RATE]; } }
		public Int32 AutoCommandClearNegativeParameterRate { get { return (Int32)m_Values[(int)eBattleConstantsData.AUTO_COMMAND_CLEAR_NEGATIVE_P_RATE]; } }
		public Int32 AutoCommandClearNegativeStatusRate { get { return (Int32)m_Values[(int)eBattleConstantsData.AUTO_COMMAND_CLEAR_NEGATIVE_S_RATE]; } }
		public Int32 AutoCommandClearPositiveAllRate { get { return (Int32)m_Values[(int)eBattleConstantsData.AUTO_COMMAND_CLEAR_POSITIVE_ALL_RATE]; } }
		public Int32 AutoCommandClearPositiveParameterAllRate { get { return (Int32)m_Values[(int)eBattleConstantsData.AUTO_COMMAND_CLEAR_POSITIVE_P_ALL_RATE]; } }
		public Int32 AutoCommandClearPositiveStatusAllRate { get { return (Int32)m_Values[(int)eBattleConstantsData.AUTO_COMMAND_CLEAR_POSITIVE_S_ALL_RATE]; } }
		public Int32 AutoCommandClearPositiveParameterRate { get { return (Int32)m_Values[(int)eBattleConstantsData.AUTO_COMMAND_CLEAR_POSITIVE_P_RATE]; } }
		public Int32 AutoCommandClearPositiveStatusRate { get { return (Int32)m_Values[(int)eBattleConstantsData.AUTO_COMMAND_CLEAR_POSITIVE_S_RATE]; } }
		public Int32 AutoCommandMagicAttackAllRate { get { return (Int32)m_Values[(int)eBattleConstantsData.AUTO_COMMAND_MAGICATTACK_ALL_RATE]; } }
		public Int32 AutoCommandPhysicalAttackAllRate { get { return (Int32)m_Values[(int)eBattleConstantsData.AUTO_COMMAND_PHYSICALATTACK_ALL_RATE]; } }
		public Int32 AutoCommandMagicAttackRate { get { return (Int32)m_Values[(int)eBattleConstantsData.AUTO_COMMAND_MAGICATTACK_RATE]; } }
		public Int32 AutoCommandPhysicalAttackRate { get { return (Int32)m_Values[(int)eBattleConstantsData.AUTO_COMMAND_PHYSICALATTACK_RATE]; } }
		public Int32 AutoCommandSupportPositiveAllRate { get { return (Int32)m_Values[(int)eBattleConstantsData.AUTO_COMMAND_SUPPORTPOSITIVE_ALL_RATE]; } }
		public Int32 AutoCommandSupportPositiveRate { get { return (Int32)m_Values[(int)eBattleConstantsData.AUTO_COMMAND_SUPPORTPOSITIVE_RATE]; } }
		public Int32 AutoCommandSupportNegativeAllRate { get { return (Int32)m_Values[(int)eBattleConstantsData.AUTO_COMMAND_SUPPORTNEGATIVE_ALL_RATE]; } }
		public Int32 AutoCommandSupportNegativeRate { get { return (Int32)m_Values[(int)eBattleConstantsData.AUTO_COMMAND_SUPPORTNEGATIVE_RATE]; } }
		public Int32 AutoCommandSpecialMoveRate { get { return (Int32)m_Values[(int)eBattleConstantsData.AUTO_COMMAND_SPECIALMOVE_RATE]; } }
		/// <summary>
		/// load writes 0 to slot 0 and ALL_ATTACK_START_RATE_1 to _7 into slots 1 to 7, so the
		/// array is indexed 1-based by rate number without subtracting one; before load every slot
		/// is 0.
		/// </summary>
		private Int32[] m_AllAttackStartRate = new Int32[8];
		/// <summary>
		/// Returns the array itself, not a copy, so a caller that writes into it changes what every
		/// later reader sees until the next load overwrites all eight slots.
		/// </summary>
		public Int32[] AllAttackStartRate { get { return m_AllAttackStartRate; } }
		public Int32 DamageAttack { get { return (Int32)m_Values[(int)eBattleConstantsData.DAMAGEATTACK]; } }
		public Int32 DamageDefense { get { return (Int32)m_Values[(int)eBattleConstantsData.DAMAGEDEFENSE]; } }
		public Int32 EnemyParamRate { get { return (Int32)m_Values[(int)eBattleConstantsData.ENEMY_PARAM_RATE]; } }
		/// <summary>
		/// DownSpDefRate, DownSpMDefRate, DownLuckRate, DamageRateWeak and DamageRateCritical
		/// convert the stored number to float without scaling, so a stored 150 reads as 150.0f, not
		/// 1.5f as with the accessors that multiply by 0.01f.
		/// </summary>
		public float DownSpDefRate { get { return m_Values[(int)eBattleConstantsData.DOWN_SPDEF_RATE]; } }
		public float DownSpMDefRate { get { return m_Values[(int)eBattleConstantsData.DOWN_SPMDEF_RATE]; } }
		public float DownLuckRate { get { return m_Values[(int)eBattleConstantsData.DOWN_LUCK_RATE]; } }
		public float DamageRateWeak { get { return m_Values[(int)eBattleConstantsData.DAMAGE_RATE_WEAK]; } }
		public float DamageRateCritical { get { return m_Values[(int)eBattleConstantsData.DAMAGE_RATE_CRITICAL]; } }
		/// <summary>
		/// Twelve slots indexed by the integer value of eWeaponType; load fills only slots 1 to 6,
		/// so slot 0 and slots 7 to 11 always read 0. Each stored uint is truncated to its low 16
		/// bits, for example 70000 becomes 4464.
		/// </summary>
		private ushort[] m_PvpChakraInitialValue = new ushort[12];
		/// <summary>
		/// No bounds check: a weapon type whose integer value is negative or 12 or more throws
		/// IndexOutOfRangeException, whereas GetChakraInitialValue returns 0 for any type it does
		/// not list.
		/// </summary>
		public Int32 GetPvpChakraInitialValue(eWeaponType wtype) { return m_PvpChakraInitialValue[(Int32)wtype]; }
		public float StunRatePhysicalAttack { get { return m_Values[(int)eBattleConstantsData.STUN_RATE_PHYSICAL_ATTACK]; } }
		public Int32 PoisonDamage1 { get { return (Int32)m_Values[(int)eBattleConstantsData.POISON_DAMAGE_1]; } }
		public Int32 PoisonDamage2 { get { return (Int32)m_Values[(int)eBattleConstantsData.POISON_DAMAGE_2]; } }
		public Int32 FearBreak { get { return (Int32)m_Values[(int)eBattleConstantsData.FEAR_BRAKE]; } }
		public Int32 FearGetaway { get { return (Int32)m_Values[(int)eBattleConstantsData.FEAR_GETAWAY]; } }
		public Int32 DebilityMP { get { return (Int32)m_Values[(int)eBattleConstantsData.DEBILITY_MP]; } }
		public Int32 DebilityDamage { get { return (Int32)m_Values[(int)eBattleConstantsData.DEBILITY_DAMAGE]; } }
		public Int32 AgeParamRate { get { return (Int32)m_Values[(int)eBattleConstantsData.AGE_PARAM_RATE]; } }
		public Int32 AngryParamAtkRate { get { return (Int32)m_Values[(int)eBattleConstantsData.ANGRY_PARAM_ATK_RATE]; } }
		public Int32 AngryParamDefRate { get { return (Int32)m_Values[(int)eBattleConstantsData.ANGRY_PARAM_DEF_RATE]; } }
		/// <summary>
		/// Stored as a percent and read as a fraction: a stored 25 reads as 0.25f. The same
		/// conversion holds for every accessor below that multiplies by 0.01f.
		/// </summary>
		public float CriticalRateStun { get { return m_Values[(int)eBattleConstantsData.CRITICAL_RATE_STUN] * 0.01f; } }
		public float SupportActionRateStun { get { return m_Values[(int)eBattleConstantsData.SUPPORT_ACTION_RATE_STUN] * 0.01f; } }
		public Int32 MPRecoveryByAttackNormal { get { return (Int32)m_Values[(int)eBattleConstantsData.MP_RECOVERY_BY_ATTACK_N]; } }
		public Int32 MPRecoveryByAttackWeak { get { return (Int32)m_Values[(int)eBattleConstantsData.MP_RECOVERY_BY_ATTACK_W]; } }
		public Int32 MPRecoveryByAttackCritical { get { return (Int32)m_Values[(int)eBattleConstantsData.MP_RECOVERY_BY_ATTACK_C]; } }
		/// <summary>
		/// A stored 100 reads as 1.0f and 0 as 0.0f; the uint is converted to float directly, so
		/// even values above Int32.MaxValue stay positive.
		/// </summary>
		public float SlipRate { get { return m_Values[(int)eBattleConstantsData.SLIP_RATE] * 0.01f; } }
		/// <summary>
		/// The BonusRate accessors return the stored uint with neither cast nor scaling, so, unlike
		/// the Int32 accessors, large stored values can't come back negative.
		/// </summary>
		public uint BonusRateAllAttack { get { return m_Values[(int)eBattleConstantsData.BONUS_RATE_ALL_ATTACK]; } }
		public uint BonusRateAllAttackFinish { get { return m_Values[(int)eBattleConstantsData.BONUS_RATE_ALL_ATTACK_FINISH]; } }
		public uint BonusRateWeak { get { return m_Values[(int)eBattleConstantsData.BANUS_RATE_WEAK]; } }
		public uint BonusRateCritical { get { return m_Values[(int)eBattleConstantsData.BANUS_RATE_CRITICAL]; } }
		public float CalcTotalPowerRateConstants1 { get { return m_Values[(int)eBattleConstantsData.CALC_TOTAL_POWER_RATE_CONST_1] * 0.01f; } }
		public float CalcTotalPowerRateConstants2 { get { return m_Values[(int)eBattleConstantsData.CALC_TOTAL_POWER_RATE_CONST_2] * 0.01f; } }
		/// <summary>
		/// Unlike its neighbours, this casts to Int32 before scaling, so a stored value above
		/// Int32.MaxValue gives a negative fraction rather than a large positive one; for smaller
		/// values the result matches the others, e.g. 120 gives 1.2f.
		/// </summary>
		public float PursuitDamageRateCritical { get { return (Int32)m_Values[(int)eBattleConstantsData.PURSUIT_DAMAGE_RATE_CRITICAL] * 0.01f; } }
		public float PursuitDamageRateAttackForAll { get { return m_Values[(int)eBattleConstantsData.PURSUIT_DAMAGE_RATE_ATTACKFORALL] * 0.01f; } }
		public float PursuitDamageRateFailedInstantDeath { get { return m_Values[(int)eBattleConstantsData.PURSUIT_DAMAGE_RATE_FAILED_INSTANT_DEATH] * 0.01f; } }
		/// <summary>
		/// Five slots filled from PURSUIT_HIT_RATE_ATTACKFORALL_1 to _5, with index 0 holding _1,
		/// so it is 0-based, unlike m_AllAttackStartRate.
		/// </summary>
		private Int32[] m_PursuitHitRateAttackForAll = new Int32[5];
		public Int32[] PursuitHitRateAttackForAll { get { return m_PursuitHitRateAttackForAll; } }
		/// <summary>
		/// Bounds-checked read: num 0 to 4 returns the stored rate, and any other number, such as
		/// -1 or 5, returns 0 instead of throwing. The array property above it returns the array
		/// itself and offers no such check.
		/// </summary>
		public Int32 getPursuitHitRateAttackForAll(Int32 num) { return (num >= 0 && num < m_PursuitHitRateAttackForAll.Length) ? m_PursuitHitRateAttackForAll[num] : 0; }
		public Int32 SamuraiAIHealHPRate { get { return (Int32)m_Values[(int)eBattleConstantsData.SAMURAI_AI_HEAL_HP_RATE]; } }
		public Int32 SamuraiAIHealHPAllRate { get { return (Int32)m_Values[(int)eBattleConstantsData.SAMURAI_AI_HEAL_HP_ALL_RATE]; } }
		public Int32 SamuraiAISpecialAttack2BossRate { get { return (Int32)m_Values[(int)eBattleConstantsData.SAMURAI_AI_SPECIAL_ATTACK_BOSS_RATE_2]; } }
		public Int32 SamuraiAISpecialAttackBossRate { get { return (Int32)m_Values[(int)eBattleConstantsData.SAMURAI_AI_SPECIAL_ATTACK_BOSS_RATE]; } }
		public Int32 SamuraiAISpecialAttack2Rate { get { return (Int32)m_Values[(int)eBattleConstantsData.SAMURAI_AI_SPECIAL_ATTACK_RATE_2]; } }
		public Int32 SamuraiAISpecialAttackRate { get { return (Int32)m_Values[(int)eBattleConstantsData.SAMURAI_AI_SPECIAL_ATTACK_RATE]; } }
		public Int32 SamuraiAIPhysicalAttackDownRate { get { return (Int32)m_Values[(int)eBattleConstantsData.SAMURAI_AI_PHYSICAL_ATTACK_DOWN_RATE]; } }
		public Int32 SamuraiAIPhysicalAttackStunRate { get { return (Int32)m_Values[(int)eBattleConstantsData.SAMURAI_AI_PHYSICAL_ATTACK_STUN_RATE]; } }
		public Int32 SamuraiAIPhysicalAttackHPCostDownRate { get { return (Int32)m_Values[(int)eBattleConstantsData.SAMURAI_AI_PHYSICAL_ATTACK_HPCOST_DOWN_RATE]; } }
		public Int32 SamuraiAIPhysicalAttackHPCostStunRate { get { return (Int32)m_Values[(int)eBattleConstantsData.SAMURAI_AI_PHYSICAL_ATTACK_HPCOST_STUN_RATE]; } }
		public Int32 SamuraiAIMagicAttackDownRate { get { return (Int32)m_Values[(int)eBattleConstantsData.SAMURAI_AI_MAGIC_ATTACK_DOWN_RATE]; } }
		public Int32 SamuraiAIMagicAttackStunRate { get { return (Int32)m_Values[(int)eBattleConstantsData.SAMURAI_AI_MAGIC_ATTACK_STUN_RATE]; } }
		public Int32 SamuraiAIClearNegativeAllRate { get { return (Int32)m_Values[(int)eBattleConstantsData.SAMURAI_AI_CLEAR_NEGATIVE_ALL_RATE]; } }
		public Int32 SamuraiAIClearNegativeParameterAllRate { get { return (Int32)m_Values[(int)eBattleConstantsData.SAMURAI_AI_CLEAR_NEGATIVE_P_ALL_RATE]; } }
		public Int32 SamuraiAIClearNegativeStatusAllRate { get { return (Int32)m_Values[(int)eBattleConstantsData.SAMURAI_AI_CLEAR_NEGATIVE_S_ALL_RATE]; } }
		public Int32 SamuraiAIClearNegativeParameterRate { get { return (Int32)m_Values[(int)eBattleConstantsData.SAMURAI_AI_CLEAR_NEGATIVE_P_RATE]; } }
		public Int32 SamuraiAIClearNegativeStatusRate { get { return (Int32)m_Values[(int)eBattleConstantsData.SAMURAI_AI_CLEAR_NEGATIVE_S_RATE]; } }
		public Int32 SamuraiAIClearPositiveAllRate { get { return (Int32)m_Values[(int)eBattleConstantsData.SAMURAI_AI_CLEAR_POSITIVE_ALL_RATE]; } }
		public Int32 SamuraiAIClearPositiveParameterAllRate { get { return (Int32)m_Values[(int)eBattleConstantsData.SAMURAI_AI_CLEAR_POSITIVE_P_ALL_RATE]; } }
		public Int32 SamuraiAIClearPositiveStatusAllRate { get { return (Int32)m_Values[(int)eBattleConstantsData.SAMURAI_AI_CLEAR_POSITIVE_S_ALL_RATE]; } }
		public Int32 SamuraiAIClearPositiveParameterRate { get { return (Int32)m_Values[(int)eBattleConstantsData.SAMURAI_AI_CLEAR_POSITIVE_P_RATE]; } }
		public Int32 SamuraiAIClearPositiveStatusRate { get { return (Int32)m_Values[(int)eBattleConstantsData.SAMURAI_AI_CLEAR_POSITIVE_S_RATE]; } }
		public Int32 SamuraiAISupportPositiveAllRate { get { return (Int32)m_Values[(int)eBattleConstantsData.SAMURAI_AI_SUPPORT_POSITIVE_ALL_RATE]; } }
		public Int32 SamuraiAISupportPositiveRate { get { return (Int32)m_Values[(int)eBattleConstantsData.SAMURAI_AI_SUPPORT_POSITIVE_RATE]; } }
		public Int32 SamuraiAISupportNegativeAllRate { get { return (Int32)m_Values[(int)eBattleConstantsData.SAMURAI_AI_SUPPORT_NEGATIVE_ALL_RATE]; } }
		public Int32 SamuraiAISupportNegativeRate { get { return (Int32)m_Values[(int)eBattleConstantsData.SAMURAI_AI_SUPPORT_NEGATIVE_RATE]; } }
		public Int32 SamuraiAISpecialMoveRate { get { return (Int32)m_Values[(int)eBattleConstantsData.SAMURAI_AI_SPECIAL_MOVE_RATE]; } }
		public Int32 SamuraiAINormalAttackStunRate { get { return (Int32)m_Values[(int)eBattleConstantsData.SAMURAI_AI_NORMAL_ATTACK_STUN_RATE]; } }
		public Int32 SamuraiAINormalAttackDownRate { get { return (Int32)m_Values[(int)eBattleConstantsData.SAMURAI_AI_NORMAL_ATTACK_DOWN_RATE]; } }
		public Int32 SamuraiAINormalAttackRate { get { return (Int32)m_Values[(int)eBattleConstantsData.SAMURAI_AI_NORMAL_ATTACK_RATE]; } }
		public Int32 ElementAdvantage { get { return (Int32)m_Values[(int)eBattleConstantsData.ELEMENT_ADVANTAGE]; } }
		public Int32 ElementDisadvantage { get { return (Int32)m_Values[(int)eBattleConstantsData.ELEMENT_DISADVANTAGE]; } }
		/// <summary>
		/// A stored 10 reads as 0.1f; any range applied around the base damage is computed
		/// elsewhere from this fraction.
		/// </summary>
		public float DamageFluctuation { get { return m_Values[(int)eBattleConstantsData.DAMAGE_FLUCTUATION] * 0.01f; } }
		public Int32 FullAttackParameter { get { return (Int32)m_Values[(int)eBattleConstantsData.FULL_ATTACK_PARAMETER]; } }
		public Int32 FullAttackX { get { return (Int32)m_Values[(int)eBattleConstantsData.FULL_ATTACK_X]; } }
		public Int32 MPRecoveryByAttackNormalPvP { get { return (Int32)m_Values[(int)eBattleConstantsData.MP_RECOVERY_BY_ATTACK_N_PVP]; } }
		public Int32 MPRecoveryByAttackWeakPvP { get { return (Int32)m_Values[(int)eBattleConstantsData.MP_RECOVERY_BY_ATTACK_W_PVP]; } }
		public Int32 MPRecoveryByAttackCriticalPvP { get { return (Int32)m_Values[(int)eBattleConstantsData.MP_RECOVERY_BY_ATTACK_C_PVP]; } }
		public Int32 SamuraiAIDownAttackRate { get { return (Int32)m_Values[(int)eBattleConstantsData.SAMURAI_AI_DOWN_ATTACK_RATE]; } }
		public Int32 SamuraiAIWishDownAttackRate { get { return (Int32)m_Values[(int)eBattleConstantsData.SAMURAI_AI_WISH_DOWN_ATTACK_RATE]; } }
		public Int32 CounterDamageAttackRate { get { return (Int32)m_Values[(int)eBattleConstantsData.COUNTEL_DAMAGE_ATTACK_RATE]; } }
		public Int32 CriticalRateNumber { get { return (Int32)m_Values[(int)eBattleConstantsData.CRITICALITY_NUMBER]; } }
		public Int32 HitRateNumber { get { return (Int32)m_Values[(int)eBattleConstantsData.HITTRATE_NUMBER]; } }
		public Int32 HitRateNumber2 { get { return (Int32)m_Values[(int)eBattleConstantsData.HITTRATE_NUMBER2]; } }
		public Int32 WholeCriticalRate { get { return (Int32)m_Values[(int)eBattleConstantsData.WHOLE_CRITICALITY_100_NUMBER]; } }
		/// <summary>
		/// CriticalRateMax and HitRateMax are also fractions: a stored 95 reads as 0.95f, and a
		/// stored 100 reads as 1.0f.
		/// </summary>
		public float CriticalRateMax { get { return m_Values[(int)eBattleConstantsData.CRITICALITY_MAX] * 0.01f; } }
		public float HitRateMax { get { return m_Values[(int)eBattleConstantsData.HITRATE_MAX] * 0.01f; } }
		/// <summary>
		/// Like the Down and DamageRate accessors, this returns the stored whole number as a float
		/// without the 0.01f scaling.
		/// </summary>
		public float NegativeClear { get { return m_Values[(int)eBattleConstantsData.NEGATIVE_CLEAR]; } }
		/// <summary>
		/// Returns the power rate of one of fourteen battle parameters as a fraction, e.g. a stored
		/// 80 for Atk gives 0.8f. Any other eBattleParameter value returns 0, the same result as a
		/// listed parameter whose stored rate is 0.
		/// </summary>
		public float getPowerRate(eBattleParameter bp)
		{
			switch (bp) {
				case eBattleParameter.Hp: return m_Values[(int)eBattleConstantsData.POWER_RATE_HP] * 0.01f;
				case eBattleParameter.Mp: return m_Values[(int)eBattleConstantsData.POWER_RATE_MP] * 0.01f;
				case eBattleParameter.Atk: return m_Values[(int)eBattleConstantsData.POWER_RATE_ATK] * 0.01f;
				case eBattleParameter.Def: return m_Values[(int)eBattleConstantsData.POWER_RATE_DEF] * 0.01f;
				case eBattleParameter.MAtk: return m_Values[(int)eBattleConstantsData.POWER_RATE_MATK] * 0.01f;
				case eBattleParameter.MDef: return m_Values[(int)eBattleConstantsData.POWER_RATE_MDEF] * 0.01f;
				case eBattleParameter.Agi: return m_Values[(int)eBattleConstantsData.POWER_RATE_AGI] * 0.01f;
				case eBattleParameter.Luck: return m_Values[(int)eBattleConstantsData.POWER_RATE_LUCK] * 0.01f;
				case eBattleParameter.Faith: return m_Values[(int)eBattleConstantsData.POWER_RATE_FAITH] * 0.01f;
				case eBattleParameter.Care: return m_Values[(int)eBattleConstantsData.POWER_RATE_CARE] * 0.01f;
				case eBattleParameter.Sp_Atk: return m_Values[(int)eBattleConstantsData.POWER_RATE_SP_ATK] * 0.01f;
				case eBattleParameter.Sp_Def: return m_Values[(int)eBattleConstantsData.POWER_RATE_SP_DEF] * 0.01f;
				case eBattleParameter.Sp_MAtk: return m_Values[(int)eBattleConstantsData.POWER_RATE_SP_MATK] * 0.01f;
				case eBattleParameter.Sp_MDef: return m_Values[(int)eBattleConstantsData.POWER_RATE_SP_MDEF] * 0.01f;
			}
			return 0;
		}
		private float[] m_PowerRate;
		/// <summary>
		/// Each BuffRateMax accessor reads the STATUS_RATE_MAX entry for one stat and returns it as
		/// an unscaled Int32.
		/// </summary>
		public Int32 BuffRateMaxHp { get { return (Int32)m_Values[(int)eBattleConstantsData.STATUS_RATE_MAX_HP]; } }
		public Int32 BuffRateMaxCp { get { return (Int32)m_Values[(int)eBattleConstantsData.STATUS_RATE_MAX_CP]; } }
		public Int32 BuffRateMaxAtk { get { return (Int32)m_Values[(int)eBattleConstantsData.STATUS_RATE_MAX_ATK]; } }
		public Int32 BuffRateMaxDef { get { return (Int32)m_Values[(int)eBattleConstantsData.STATUS_RATE_MAX_DEF]; } }
		public Int32 BuffRateMaxMAtk { get { return (Int32)m_Values[(int)eBattleConstantsData.STATUS_RATE_MAX_MATK]; } }
		public Int32 BuffRateMaxMDef { get { return (Int32)m_Values[(int)eBattleConstantsData.STATUS_RATE_MAX_MDEF]; } }
		public Int32 BuffRateMaxAgi { get { return (Int32)m_Values[(int)eBattleConstantsData.STATUS_RATE_MAX_AGI]; } }
		public Int32 BuffRateMaxLuck { get { return (Int32)m_Values[(int)eBattleConstantsData.STATUS_RATE_MAX_RUCK]; } }
		public Int32 BuffRateMaxCare { get { return (Int32)m_Values[(int)eBattleConstantsData.STATUS_RATE_MAX_CARE]; } }
		public Int32 BuffRateMaxSp_Atk { get { return (Int32)m_Values[(int)eBattleConstantsData.STATUS_RATE_MAX_SP_ATK]; } }
		public Int32 BuffRateMaxSp_Def { get { return (Int32)m_Values[(int)eBattleConstantsData.STATUS_RATE_MAX_SP_DEF]; } }
		/// <summary>
		/// The DebuffRateMax accessors read the STATUS_RATE_MIN entries, stat for stat matching the
		/// BuffRateMax list above, and return them unscaled.
		/// </summary>
		public Int32 DebuffRateMaxHp { get { return (Int32)m_Values[(int)eBattleConstantsData.STATUS_RATE_MIN_HP]; } }
		public Int32 DebuffRateMaxCp { get { return (Int32)m_Values[(int)eBattleConstantsData.STATUS_RATE_MIN_CP]; } }
		public Int32 DebuffRateMaxAtk { get { return (Int32)m_Values[(int)eBattleConstantsData.STATUS_RATE_MIN_ATK]; } }
		public Int32 DebuffRateMaxDef { get { return (Int32)m_Values[(int)eBattleConstantsData.STATUS_RATE_MIN_DEF]; } }
		public Int32 DebuffRateMaxMAtk { get { return (Int32)m_Values[(int)eBattleConstantsData.STATUS_RATE_MIN_MATK]; } }
		public Int32 DebuffRateMaxMDef { get { return (Int32)m_Values[(int)eBattleConstantsData.STATUS_RATE_MIN_MDEF]; } }
		public Int32 DebuffRateMaxAgi { get { return (Int32)m_Values[(int)eBattleConstantsData.STATUS_RATE_MIN_AGI]; } }
		public Int32 DebuffRateMaxLuck { get { return (Int32)m_Values[(int)eBattleConstantsData.STATUS_RATE_MIN_RUCK]; } }
		public Int32 DebuffRateMaxCare { get { return (Int32)m_Values[(int)eBattleConstantsData.STATUS_RATE_MIN_CARE]; } }
		public Int32 DebuffRateMaxSp_Atk { get { return (Int32)m_Values[(int)eBattleConstantsData.STATUS_RATE_MIN_SP_ATK]; } }
		public Int32 DebuffRateMaxSp_Def { get { return (Int32)m_Values[(int)eBattleConstantsData.STATUS_RATE_MIN_SP_DEF]; } }
		/// <summary>
		/// Nine all-attack coefficients, numbered 1 to 4, A, B and 5 to 7, each read from its own
		/// ALL_ATTACK_DAMAGE_COEF1 slot as a fraction, e.g. a stored 35 reads as 0.35f.
		/// </summary>
		public float AllAttackDamageCoef1 { get { return m_Values[(int)eBattleConstantsData.ALL_ATTACK_DAMAGE_COEF1_1] * 0.01f; } }
		public float AllAttackDamageCoef2 { get { return m_Values[(int)eBattleConstantsData.ALL_ATTACK_DAMAGE_COEF1_2] * 0.01f; } }
		public float AllAttackDamageCoef3 { get { return m_Values[(int)eBattleConstantsData.ALL_ATTACK_DAMAGE_COEF1_3] * 0.01f; } }
		public float AllAttackDamageCoef4 { get { return m_Values[(int)eBattleConstantsData.ALL_ATTACK_DAMAGE_COEF1_4] * 0.01f; } }
		public float AllAttackDamageCoefA { get { return m_Values[(int)eBattleConstantsData.ALL_ATTACK_DAMAGE_COEF1_A] * 0.01f; } }
		public float AllAttackDamageCoefB { get { return m_Values[(int)eBattleConstantsData.ALL_ATTACK_DAMAGE_COEF1_B] * 0.01f; } }
		public float AllAttackDamageCoef5 { get { return m_Values[(int)eBattleConstantsData.ALL_ATTACK_DAMAGE_COEF1_5] * 0.01f; } }
		public float AllAttackDamageCoef6 { get { return m_Values[(int)eBattleConstantsData.ALL_ATTACK_DAMAGE_COEF1_6] * 0.01f; } }
		public float AllAttackDamageCoef7 { get { return m_Values[(int)eBattleConstantsData.ALL_ATTACK_DAMAGE_COEF1_7] * 0.01f; } }
		public float AllAttackCureHPRate { get { return m_Values[(int)eBattleConstantsData.ALL_ATTACK_CURE_HP_RATE] * 0.01f; } }
		public float AllAttackCureCPRate { get { return m_Values[(int)eBattleConstantsData.ALL_ATTACK_CURE_CP_RATE] * 0.01f; } }
		/// <summary>
		/// The physical, magic and element damage caps are separate unscaled slots;
		/// DebuffRateMaxHurtElement has no Buff counterpart.
		/// </summary>
		public Int32 BuffRateMaxDamagePhysical { get { return (Int32)m_Values[(int)eBattleConstantsData.BUFF_RATE_MAX_DAMAGE_PHYSICAL]; } }
		public Int32 DebuffRateMaxDamagePhysical { get { return (Int32)m_Values[(int)eBattleConstantsData.DEBUFF_RATE_MAX_DAMAGE_PHYSICAL]; } }
		public Int32 BuffRateMaxDamageMagic { get { return (Int32)m_Values[(int)eBattleConstantsData.BUFF_RATE_MAX_DAMAGE_MAGIC]; } }
		public Int32 DebuffRateMaxDamageMagic { get { return (Int32)m_Values[(int)eBattleConstantsData.DEBUFF_RATE_MAX_DAMAGE_MAGIC]; } }
		public Int32 BuffRateMaxDamageElement { get { return (Int32)m_Values[(int)eBattleConstantsData.BUFF_RATE_MAX_DAMAGE_ELEMENT]; } }
		public Int32 DebuffRateMaxDamageElement { get { return (Int32)m_Values[(int)eBattleConstantsData.DEBUFF_RATE_MAX_DAMAGE_ELEMENT]; } }
		public Int32 DebuffRateMaxHurtElement { get { return (Int32)m_Values[(int)eBattleConstantsData.DEBUFF_RATE_MAX_HURT_ELEMENT]; } }
		/// <summary>
		/// Filled like m_PvpChakraInitialValue, but from the TOWER_CHAKRA_INITIAL_VALUE entries:
		/// only slots 1 to 6 are filled, each truncated to 16 bits, and every other slot stays 0.
		/// </summary>
		private ushort[] m_TowerChakraInitialValue = new ushort[12];
		/// <summary>
		/// Indexes the array by the weapon type's integer value with no check, so a value outside 0
		/// to 11 throws IndexOutOfRangeException.
		/// </summary>
		public Int32 GetTowerChakraInitialValue(eWeaponType wtype) { return m_TowerChakraInitialValue[(Int32)wtype]; }
		/// <summary>
		/// Returns any slot exactly as stored, with no cast or scaling, so it reaches constants
		/// that have no named accessor. A member value of 270 or more throws
		/// IndexOutOfRangeException.
		/// </summary>
		public uint getValue(eBattleConstantsData e)
		{
			return m_Values[(int)e];
		}

		/// <summary>
		/// Reads every value in one pass and then builds the small arrays. The stream must hold one
		/// value per enum member below 270, in the order Enum.GetValues yields them. That order is
		/// ascending by value, not the order in which the members are declared. Calling load again
		/// rereads everything and replaces all earlier numbers.
		/// </summary>
		public void load(cBinaryReader reader)
		{
			
			// Enum.GetValues sorts members by value, so breaking at the first value of 270 or more
			// also skips every later member. Members that share a value are each listed, so each
			// reads its own number, and the last read wins the slot.
			foreach (eBattleConstantsData e in Enum.GetValues(typeof(eBattleConstantsData))) {
				if ((Int32)e >= m_Values.Length) break;
				// Each read advances the reader. A gap in enum values leaves that slot 0 without
				// consuming input, so the enum's values and the stream layout must stay in step.
				m_Values[(Int32)e] = reader.getUInt();
			}

			// The derived arrays are built only after the loop because they copy from m_Values;
			// placed before it, they would copy the previous load's numbers or zeros.
			m_AllAttackStartRate[0] = 0;
			m_AllAttackStartRate[1] = (Int32)m_Values[(int)eBattleConstantsData.ALL_ATTACK_START_RATE_1];
			m_AllAttackStartRate[2] = (Int32)m_Values[(int)eBattleConstantsData.ALL_ATTACK_START_RATE_2];
			m_AllAttackStartRate[3] = (Int32)m_Values[(int)eBattleConstantsData.ALL_ATTACK_START_RATE_3];
			m_AllAttackStartRate[4] = (Int32)m_Values[(int)eBattleConstantsData.ALL_ATTACK_START_RATE_4];
			m_AllAttackStartRate[5] = (Int32)m_Values[(int)eBattleConstantsData.ALL_ATTACK_START_RATE_5];
			m_AllAttackStartRate[6] = (Int32)m_Values[(int)eBattleConstantsData.ALL_ATTACK_START_RATE_6];
			m_AllAttackStartRate[7] = (Int32)m_Values[(int)eBattleConstantsData.ALL_ATTACK_START_RATE_7];

			// Slot 0 and slots 7 to 11 are never written and stay 0; the ushort cast keeps only
			// the low 16 bits of each value.
			m_PvpChakraInitialValue[1] = (ushort)m_Values[(int)eBattleConstantsData.PVP_CHAKRA_INITIAL_VALUE_1];
			m_PvpChakraInitialValue[2] = (ushort)m_Values[(int)eBattleConstantsData.PVP_CHAKRA_INITIAL_VALUE_2];
			m_PvpChakraInitialValue[3] = (ushort)m_Values[(int)eBattleConstantsData.PVP_CHAKRA_INITIAL_VALUE_3];
			m_PvpChakraInitialValue[4] = (ushort)m_Values[(int)eBattleConstantsData.PVP_CHAKRA_INITIAL_VALUE_4];
			m_PvpChakraInitialValue[5] = (ushort)m_Values[(int)eBattleConstantsData.PVP_CHAKRA_INITIAL_VALUE_5];
			m_PvpChakraInitialValue[6] = (ushort)m_Values[(int)eBattleConstantsData.PVP_CHAKRA_INITIAL_VALUE_6];

			// Index n receives ATTACKFORALL_(n+1), so index 4 receives _5;
			// getPursuitHitRateAttackForAll reads these five slots.
			m_PursuitHitRateAttackForAll[0] = (Int32)m_Values[(int)eBattleConstantsData.PURSUIT_HIT_RATE_ATTACKFORALL_1];
			m_PursuitHitRateAttackForAll[1] = (Int32)m_Values[(int)eBattleConstantsData.PURSUIT_HIT_RATE_ATTACKFORALL_2];
			m_PursuitHitRateAttackForAll[2] = (Int32)m_Values[(int)eBattleConstantsData.PURSUIT_HIT_RATE_ATTACKFORALL_3];
			m_PursuitHitRateAttackForAll[3] = (Int32)m_Values[(int)eBattleConstantsData.PURSUIT_HIT_RATE_ATTACKFORALL_4];
			m_PursuitHitRateAttackForAll[4] = (Int32)m_Values[(int)eBattleConstantsData.PURSUIT_HIT_RATE_ATTACKFORALL_5];

			// Same layout as the PvP block: slots 1 to 6 take TOWER_CHAKRA_INITIAL_VALUE_1 to _6.
			m_TowerChakraInitialValue[1] = (ushort)m_Values[(int)eBattleConstantsData.TOWER_CHAKRA_INITIAL_VALUE_1];
			m_TowerChakraInitialValue[2] = (ushort)m_Values[(int)eBattleConstantsData.TOWER_CHAKRA_INITIAL_VALUE_2];
			m_TowerChakraInitialValue[3] = (ushort)m_Values[(int)eBattleConstantsData.TOWER_CHAKRA_INITIAL_VALUE_3];
			m_TowerChakraInitialValue[4] = (ushort)m_Values[(int)eBattleConstantsData.TOWER_CHAKRA_INITIAL_VALUE_4];
			m_TowerChakraInitialValue[5] = (ushort)m_Values[(int)eBattleConstantsData.TOWER_CHAKRA_INITIAL_VALUE_5];
			m_TowerChakraInitialValue[6] = (ushort)m_Values[(int)eBattleConstantsData.TOWER_CHAKRA_INITIAL_VALUE_6];
		}


	}
}
