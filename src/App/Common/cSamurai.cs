/*
 * Models one owned samurai as a battle actor. It layers per-instance growth state (level,
 * experience, parts level and count, luck, equipment stage and items, weapon, runes, command
 * levels) over a shared cSamuraiData master record. Each stat getter builds a base value by
 * evaluating a text formula in FixedBaseParam, adds rune and weapon values, then multiplies by
 * trap and kunoichi magnifiers in FixedParam; the buffed properties hand the target to the base
 * class's calcParamBuffValue. Instances come from master data, from another instance, from a
 * network cSamuraiParam through updateAll and update, or from a cSamuraiAtom, and convertToAtom
 * writes the atom back. HP, MP, Level and SamuraiLuck are stored XORed with XorMask. Setters that
 * change stat inputs call reserveUpdateBuffValue before writing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using Samurai.App.Battle;
using Samurai.Network;
using Samurai.Sound;
using System.Xml.Serialization;
using System.Xml;

namespace Samurai.App.Common
{
	/// <summary>
	/// Each stat read recomputes from master data, tables and equipment on every call; nothing here
	/// caches a finished stat.
	/// </summary>
	public class cSamurai : cBattleActor
	{
		#region define
		/// <summary>
		/// Slot indices into m_Command. SAMURAI_COMMAND_MAX is the array length, and the
		/// skill-style loops in this class run from Command2 through Collabo inclusive, which is
		/// slots 2 to 6.
		/// </summary>
		public const int Guard = 0;
		public const int NormalAttack = 1;
		public const int Command2 = 2;
		public const int Command3 = 3;
		public const int Special4 = 4;
		public const int Special5 = 5;
		public const int Collabo = 6;
		public const int SAMURAI_COMMAND_MAX = 7;

		/// <summary>
		/// Command slots by role: Wish is the first skill slot, Wish2 the special move.
		/// </summary>
		public enum eSamuraiCommand
		{
			/// <summary>
			/// Only four slots get role names. Wish2 shares index 5 with Special5, and index 4
			/// (Special4) has no member here.
			/// </summary>
			Guard = cSamurai.Guard,
			NormalAttack = cSamurai.NormalAttack,
			Wish = cSamurai.Command2,
			Wish2 = cSamurai.Special5,
		}

		/// <summary>
		/// HP, MP, Level and SamuraiLuck are kept as value ^ XorMask and decoded by the same XOR on
		/// read, because x ^ m ^ m == x. Changing the mask while instances hold values would make
		/// later reads return different numbers. HPMin is the lower clamp used by the HP setter.
		/// </summary>
		public static int XorMask = 0;
		public static int HPMin = 0;

		/// <summary>
		/// Retention-skill index gated by checkSpecialCommand in getSamuraiSkillRetention and
		/// tested by checkSpecialSkillExist.
		/// </summary>
		public const int SpecialSkillIdx = 4;

		/// <summary>
		/// EquipCompCount thresholds for GetGradeUpBonusCp. At stage 3 or higher GradeUp3BonusCp is
		/// added, and at 7 or higher GradeUp7BonusCp is added on top. For example, stage 8 receives
		/// both bonuses and stage 5 receives only the first.
		/// </summary>
		public const int SamuraiGradeUpBonus1 = 3;
		public const int SamuraiGradeUpBonus2 = 7;

		/// <summary>
		/// EquipCompCount needed to unlock retention skills 1, 2 and 3 in getSamuraiSkillRetention.
		/// For example, a stage of 9 opens indices 1 and 2, while index 3 stays None until stage
		/// 11.
		/// </summary>
		public const int SamuraiSkillOpen1 = 5;
		public const int SamuraiSkillOpen2 = 9;
		public const int SamuraiSkillOpen3 = 11;

		public static readonly int FirstRuneOpen1 = 5;
		public static readonly int FirstRuneOpen2 = 15;
		public static readonly int FirstRuneOpen3 = 25;
		public static readonly int IntimacyLimitOpen = 10;

		public const int SamuraiRuneGrade = 11;

		/// <summary>
		/// Length of m_Runes. An eRuneSlot value is cast straight to an index into it, so slot
		/// values must stay in 0..5.
		/// </summary>
		public const int RuneSlotMax = 6;

		/// <summary>
		/// getLeaderSkill uses master leader skill 0 below this EquipCompCount and leader skill 1
		/// from this stage on.
		/// </summary>
		public const int LeaderSkillOpen = 4;

		public static readonly uint MatrialSirialBase = 10000000;

		/// <summary>
		/// Parts level at which the master's Rank20 command action and Rank20 skill replace the
		/// normal slot-5 action and retention skill 4, when those Rank20 values are not None.
		/// </summary>
		public static readonly int SamuraiSkillPowerUpRank = 20; // 必要ランク数

		/// <summary>
		/// The XOR is its own inverse, so the same helper both encodes a value for storage and
		/// decodes it on read.
		/// </summary>
		private int Xor(int count)
		{
			return count ^ XorMask;
		}

		/// <summary>
		/// LevelStart is the Level setter's lower clamp. TeamStart is the team value that Favo
		/// treats as not marked.
		/// </summary>
		private const int LevelStart = 1;
		private const int SamuraiPartsLevelStart = 0;
		private const int SamuraiLuckStart = 0;
		private const int TeamStart = 0;

		/// <summary>
		/// These limits are read from the global parameter manager's tables on every access. The
		/// Private* variants depend on this samurai's rarity and, for PrivateLevelMax, its parts
		/// level, while PrivateRearLevelMax always passes parts level 0.
		/// </summary>
		public static int DeckCostMax { get { return ConstData.DeckCostMax; } }
		public static int LevelMax { get { return ExpTable.SamuraiLevelMax; } }
		public int PrivateLevelMax { get { return ExpTable.getSamuraiLevelLimit(Rare, SamuraiPartsLevel); } }
		public int PrivateRearLevelMax { get { return ExpTable.getSamuraiLevelLimit(Rare, 0); } }
		public static int ExpMax { get { return ExpTable.SamuraiExpMax; } }
		public static int SamuraiLuckMax { get { return ConstData.SamuraiLuckMax; } }
		public static int ParamMax { get { return ConstData.SamuraiParamMax; } }
		public static int SamuraiPartsLevelMax { get { return ExpTable.SamuraiPartsLevelMax; } }
		public int PrivateSamuraiPartsLevelMax { get { return ExpTable.getSamuraiPartsLevelLimit(Rare); } }
		public static int SamuraiPartsMax { get { return ExpTable.SamuraiPartsCountMax; } }
		public int PrivateSamuraiPartsMax { get { return ExpTable.getPrivateSamuraiPartsCountMax(this); } }
		public int SamuraiPartsCurrentMax { get { return ExpTable.getSamuraiPartsCountCurrentMax(this); } }
		public int SamuraiPartsCurrentCount { get { return ExpTable.getSamuraiPartsCountCurrent(this); } }
		public int RuneOpenValue { get { return ExpTable.getSamuraiPartsAddRune(SamuraiPartsLevel); } }

		#endregion

		#region member

		// 一時計算用データ
		private cSamuraiTemporary m_Temporary;

		// １ステータス追加値
		private cSamuraiAdditiveParam m_AdditiveParam;

		// シリアル
		private uint m_Serial;

		// 個数
		private int m_Count = 1;

		// マスターパラメータ
		private cSamuraiData m_Data;

		// 侍の種類
		private eSamuraiType m_SamuraiType;

		// レベル
		private int m_Level;

		// 経験値
		private int m_Exp;

		// MP
		private int m_MP;

		// 修行中
		private eTraining m_Training;

		// 修行完了時間
		private cTime m_TrainingTime;

		// 侍パーツレベル
		private int m_SamuraiPartsLevel;

		// 侍パーツ個数
		private int m_SamuraiPartsCount;

		// 交代アクション
		private cCommandActionData m_Interrupt;

		// 装備段階
		private byte m_EquipCompCount;

		// 装備品
		private bool[] m_EquipItems = new bool[6];

		// 幸運
		private int m_SamuraiLuck;

		// トラップ
		private cTrapStatus m_Trap;

		// 友人
		private bool m_Friend;

		// ゲスト
		private bool m_Guest;

		// 登録侍
		private bool m_Appeal;

		// PvPランキング用
		private bool m_Pvp;

		// 武器
		private cWeapon m_Weapon;

		// 侍技
		private cSamuraiCommand[] m_Command = new cSamuraiCommand[SAMURAI_COMMAND_MAX];

		// 特技
		private eSamuraiSkill[] m_SamuraiSkill = new eSamuraiSkill[cSamuraiData.SamuraiSkillMax];

		// 小隊
		private int m_Team;

		// デッキ参照カウント
		private int m_DeckRefer;

		// 侍能力のみの状態を保持する
		private cSamuraiParam m_EquipItemParam = new cSamuraiParam();

		// 必殺発動チェック
		private bool m_SpecialCommandEnable;
		// カスタム必殺技選択
		private eCommandAction m_CustomCommand;

		// クエスト中をチェックせずにパラメータを取得する
		private bool m_ForceInQuestParam;

		// ルーン
		private cRune[] m_Runes = new cRune[RuneSlotMax];

		// 連携
		private bool m_CooperateAction;

		// 塔のMP
		private int m_TowerMP;

		// クノイチ
		private cKunoichi m_kunoichi;

		/// <summary>
		/// Per-instance new flag. IsNew combines it with the master data's flag.
		/// </summary>
		private bool m_IsNewSerial;

		public static void InitPlayerPrefs()
		{
		}
		#endregion

		#region constructor

		/// <summary>
		/// Copy constructor. Growth values are copied field by field, new command and rune objects
		/// are built from the source's, and m_Data and the weapon reference are shared. Training
		/// state, appeal, PvP flag, kunoichi and trap are not copied and stay at their defaults.
		/// withoutWeapon or withoutRune leave that part empty.
		/// </summary>
		public cSamurai(cSamurai data, bool withoutWeapon = false, bool withoutRune = false)
		{
			// Same call the stat-affecting setters make before they change inputs.
			reserveUpdateBuffValue();

			m_Serial = data.m_Serial;
			m_Count = data.Count;
			m_Data = data.m_Data;
			m_SamuraiType = data.m_SamuraiType;
			// m_Level is copied in its stored XOR form, which stays valid because XorMask is
			// static and shared by every instance.
			m_Level = data.m_Level;
			m_Exp = data.m_Exp;
			m_Friend = data.m_Friend;
			m_Guest = data.m_Guest;

			// Reads the source through the Additive property, which creates an additive set from
			// master data first if the source had none.
			m_AdditiveParam = new cSamuraiAdditiveParam(data.Additive);

			// 装備武器を保持する対策
			if (!withoutWeapon)
			{
				// Assigns the same cWeapon object; the weapon's equipped-samurai link is not
				// updated here, unlike in setWeapon.
				m_Weapon = data.m_Weapon;
			}

			// 軍団
			m_Team = data.m_Team;
			m_DeckRefer = data.m_DeckRefer;

			// 侍技
			for (int i = 0; i < SAMURAI_COMMAND_MAX; i++)
			{
				// Each slot gets a new cSamuraiCommand built from the source slot; every slot must
				// be non-null in the source.
				m_Command[i] = new cSamuraiCommand(data.m_Command[i]);
			}

			for (int i = 0; i < m_SamuraiSkill.Length; ++i)
			{
				m_SamuraiSkill[i] = data.m_SamuraiSkill[i];
			}

			// 装備アイテム
			m_EquipCompCount = data.m_EquipCompCount;
			for (int i = 0; i < 6; ++i)
			{
				m_EquipItems[i] = data.m_EquipItems[i];
			}
			m_EquipItemParam = new cSamuraiParam(data.m_EquipItemParam);

			// 幸運
			m_SamuraiLuck = data.m_SamuraiLuck;

			if (!withoutRune)
			{
				// ルーン装備
				for (int i = 0; i < m_Runes.Length; ++i)
				{
					// Empty slots stay null; filled slots get a new cRune built from the source
					// rune with a second argument of 0.
					m_Runes[i] = data.m_Runes[i] != null ? new cRune(data.m_Runes[i], 0) : null;
				}
			}

			// 侍パーツ
			SamuraiPartsLevel = data.m_SamuraiPartsLevel;
			m_SamuraiPartsCount = data.m_SamuraiPartsCount;

			// Refills HP and clears battle status. It runs after runes, equipment and parts level
			// are in place because HPMax reads all of them.
			initializeStatus(false);

			//必殺
			m_SpecialCommandEnable = data.m_SpecialCommandEnable;
			m_CustomCommand = data.m_CustomCommand;

			//連携
			m_CooperateAction = data.m_CooperateAction;

			// 塔
			m_TowerMP = data.m_TowerMP;

			// HP ends equal to HPMax once the remaining flags are copied.
			initializeHP();
		}


		/// <summary>
		/// Builds a fresh level-1 samurai from master data with the given serial, which defaults to
		/// 0. Commands come from the master table and no weapon is attached.
		/// </summary>
		public cSamurai(cSamuraiData data, uint serial = 0)
		{
			reserveUpdateBuffValue();

			m_Serial = serial;
			m_Count = 1;
			m_Data = data;

			// 侍技
			for (int i = 0; i < SAMURAI_COMMAND_MAX; i++)
			{
				m_Command[i] = new cSamuraiCommand(m_Data.getCommandAction(i));
			}

			for (int i = 0; i < m_SamuraiSkill.Length; ++i)
			{
				// Called with force false while m_EquipCompCount is 0 and m_SpecialCommandEnable
				// is still false. Indices 1 to 3 and 4 therefore resolve to None here, and only
				// unlocked slots keep the master skill.
				m_SamuraiSkill[i] = getSamuraiSkillRetention(i, false);
			}

			Level = 1;

			m_Team = TeamStart;
            // Via the property, so slot 5 gets its rank-20 or master action.
            SamuraiPartsLevel = SamuraiPartsLevelStart;
			m_SamuraiPartsCount = 0;

			m_EquipCompCount = 0;
			Array.Clear(m_EquipItems, 0, 6);
			SamuraiLuck = SamuraiLuckStart;

			// Sets Level 1 and Exp 0, then recomputes equipment bonuses. At stage 0 with all six
			// flags cleared, every getEquipItem call returns None, so the bonus stays empty. It
			// then refills HP and resets command usage, and initializeParam clears status again.
			initializeParamRarityUp();
			initializeParam(false);

			// Enabled only if the master names a special-command quest, slot 5 has an action, and
			// that quest is cleared. A custom command of None makes getCommandActionMultiCustom
			// fall back to the master default.
			m_SpecialCommandEnable = getSpecialCommand();
			m_CustomCommand = eCommandAction.None;

			//連携
			m_CooperateAction = false;
		}

		// 一時計算用データ
		public cSamuraiTemporary Temporary
		{
			// Created once on first access and bound to this instance; later reads return the same
			// object.
			get
			{
				if (m_Temporary == null)
				{
					m_Temporary = new cSamuraiTemporary(this);
				}
				return m_Temporary;
			}
		}

		// ステータス追加値
		public cSamuraiAdditiveParam Additive
		{
			// Lazily built from master data if no additive set exists, so stat getters never see
			// null here.
			get
			{
				if (m_AdditiveParam == null)
				{
					m_AdditiveParam = new cSamuraiAdditiveParam(m_Data);
				}
				return m_AdditiveParam;
			}
			set { m_AdditiveParam = value; }
		}
		
		/// <summary>
		/// weaponValid also requires weapon Data, and stat getters add weapon values only when it
		/// holds. kunoichiGradeValid is the same condition the stat getters test inline: a kunoichi
		/// is set and is in a quest, or ForceInQuestParam is on.
		/// </summary>
		private bool weaponValid { get { return m_Weapon != null && m_Weapon.Data != null; } }
		private bool kunoichiGradeValid { get { return m_kunoichi != null && (m_kunoichi.InQuest || m_ForceInQuestParam); } }
		/// <summary>
		/// Turns a per-mille boost into a multiplier. For example, 150 gives 1.15 and 0 gives 1.0;
		/// a negative value lowers the stat.
		/// </summary>
		private float permilToMag(int permil)
		{
			return 1.0f + ((float)permil / 1000.0f);
		}
		public int Count
		{
			get { return m_Count; }
			set { m_Count = value; }
		}
		/// <summary>
		/// Any feed type other than None marks this samurai as material. HasLevelupMatrial narrows
		/// that to the level-up type.
		/// </summary>
		public bool HasMatrial
		{
			get { return !(Data.FeedType == eFeedType.None); }
		}
		public bool HasLevelupMatrial
		{
			get { return Data.FeedType == eFeedType.LevelupType; }
		}

		/// <summary>
		/// All state comes from updateAll, which sets serial and ID before update checks them, so
		/// the check always passes here.
		/// </summary>
		public cSamurai(Samurai.Network.cSamuraiParam param, bool friend = false, bool pvp = false)
		{
			updateAll(param, friend, pvp);
		}

		/// <summary>
		/// Restores a samurai from a local atom. The weapon is looked up by serial in the player's
		/// inventory, except for friends or when the serial is 0.
		/// </summary>
		public cSamurai(cSamuraiAtom atom)
		{
			m_Serial = atom.m_Serial;
			m_Friend = atom.m_Friend;
			m_Guest = atom.m_Guest;
			m_Data = cGameManager.GetInstance().ParamManager.getSamuraiData(atom.m_ID);
			// 侍技
			for (int i = 0; i < SAMURAI_COMMAND_MAX; i++)
			{
				m_Command[i] = new cSamuraiCommand(m_Data.getCommandAction(i));
			}

			if (atom.m_WeaponSerial != 0 && !m_Friend)
			{
				cWeapon wep = cGameManager.GetInstance().ParamManager.Player.findWeapon(atom.m_WeaponSerial);
				// setWeapon also re-resolves m_SamuraiSkill at remembered retention positions.
				setWeapon(wep);
			}
			else
			{
				setWeapon(null);
			}

			m_SamuraiType = atom.m_SamuraiType;
			Level = atom.m_Level;
			m_Exp = atom.m_Exp;
			// Written straight to the field rather than through SamuraiPartsLevel, so the slot-5
			// action is refreshed later when getCommandAction reads that slot.
			m_SamuraiPartsLevel = atom.m_SamuraiPartsLevel;
			m_SamuraiPartsCount = atom.m_SamuraiPartsCount;
			m_Team = atom.m_Team;
			SamuraiLuck = atom.m_SamuraiLuck;

			m_EquipCompCount = atom.m_EquipCompCount;
			// Command levels and experience are restored onto the commands built above. The atom's
			// arrays must have at least seven entries.
			for (int i = 0; i < SAMURAI_COMMAND_MAX; i++)
			{
				m_Command[i].Level = atom.m_CommandLevel[i];
				m_Command[i].Exp = atom.m_CommandExp[i];
			}
			for (int i = 0; i < 6; i++)
			{
				m_EquipItems[i] = atom.m_EquipItems[i];
			}
			// Must follow restoring the stage and item flags, because calcEquipItemParam reads
			// both.
			calcEquipItemParam();

			initializeStatus(false);
			// Uses the restored stats, so HP starts full for the loaded level and equipment.
			HP = HPMax;

			//必殺
			m_SpecialCommandEnable = atom.m_SpecialCommandEnable;
			m_CustomCommand = atom.m_CustomCommand;

			//連携
			m_CooperateAction = atom.m_CooperateAction;
		}

		#endregion

		#region property
		// ユニークID取得
		public eSamurai UniqueId
		{
			get { return m_Data.UniqueId; }
		}
		// ユニークイメージID取得
		public eSamurai UniqueImageId
		{
			get { return m_Data.UniqueImageId; }
		}
		// シリアル
		public uint Serial
		{
			get { return m_Serial; }
		}
		// ID
		public eSamurai ID
		{
			get { return m_Data.ID; }
		}
		// サムライ名
		public override string Name
		{
			get { return m_Data.Name; }
		}

		public string Nickname
		{
			get { return m_Data.Nickname; }
		}
		// レア度
		public eRare Rare
		{
			get { return m_Data.Rare; }
		}

		// 性別
		public eSex Sex
		{
			get { return m_Data.Sex; }
		}

		// デッキに必要な侍コスト
		public int DeckCost
		{
			// Master deck cost, capped at DeckCostMax.
			get { return (m_Data.DeckCost >= DeckCostMax ? DeckCostMax : m_Data.DeckCost); }
		}

		// 侍の種類
		public eSamuraiType SamuraiType
		{
			get { return m_SamuraiType; }
		}

		// 属性
		public eElement Element
		{
			get { return m_Data.Element; }
		}

		// サイズ
		public float Scale
		{
			get { return m_Data.Scale; }
		}

		// 上体の高さ
		public float Uki
		{
			get { return m_Data.Uki; }
		}

		// 侍パーツタイプ
		// レア侍の進化時使用
		public eSamuraiParts SamuraiParts
		{
			get { return m_Data.SamuraiParts; }
		}

		// クエスト中チェックを行わずにパラメータを取得する
		public bool ForceInQuestParam { get { return m_ForceInQuestParam; } set { reserveUpdateBuffValue(); m_ForceInQuestParam = value; } }

		// 画面表示補正種類
		public eDispSamuraiType DispSamuraiType
		{
			get { return m_Data.DispSamuraiType; }
		}
		#endregion

		#region パラメータ取得
		/**
		 * 各パラメータを取得する、処理の流れを合わせるために働きも汎用化しています。
		 * 少しでも処理時間を軽減する時があれば、全部まとめないように要ご注意！
		 * 
		 */
		// HP取得
		public override int HPMax_
		{
			// Unbuffed max HP. FixedBaseParam evaluates the template, runes add their per-rune
			// values plus set bonuses from that base, and FixedParam computes (base + runes +
			// weapon) × kunoichi and truncates. HP has no trap multiplier. For example, base 1000,
			// runes 50, weapon 200 and HPBoost 100‰ give 1250 × 1.1 = 1375.
			get
			{
				float kunoichiGrade, type_mag_hp;
				int weapon_param, param, additive, items, rune_hp;
				int result;
				try
				{
					type_mag_hp = TypeMagTable.getMagParam(m_SamuraiType).magHP;

					kunoichiGrade = 1.0f;
					weapon_param = 0;

					// クノイチ取得
					if (m_kunoichi != null && (m_kunoichi.InQuest || m_ForceInQuestParam))
					{
						kunoichiGrade = permilToMag(m_kunoichi.HPBoost);
					}
					// 武器
					if (weaponValid)
					{
						weapon_param = m_Weapon.HP;
					}

					param = m_Data.HPMax;
					additive = Additive.aHP;
					items = m_EquipItemParam.HP;

					float fixedbaseparam = FixedBaseParam(eBattleParameter.Hp, param, additive, items, type_mag_hp);
					rune_hp = Runes.Sum(x => x.clacRuneParam(eBattleParameter.Hp, fixedbaseparam));
					rune_hp += cRune.calcSetParam(eBattleParameter.Hp, getRuneSetData(), fixedbaseparam);
					result = FixedParam(fixedbaseparam,
										eBattleParameter.Hp,
										weapon_param,
										kunoichiGrade,
										rune_hp);
				}
				catch (Exception e)
				{
					// The exception is logged to the Unity console and then rethrown to the
					// caller.
					Debug.LogException(e);
					throw e;
				}

				return result;
			}
		}
		// MP取得
		public override int MPMax_
		{
			// Same pipeline as HP using MP inputs; the locals named with _hp hold MP values here.
			// The grade-up bonus from GetGradeUpBonusCp is added after the multiplier, so kunoichi
			// boosts do not scale it.
			get
			{
				float kunoichiGrade, type_mag_hp;
				int weapon_param, param, additive, items, rune_hp;
				int ret;
				try
				{
					type_mag_hp = TypeMagTable.getMagParam(m_SamuraiType).magMP;

					kunoichiGrade = 1.0f;
					weapon_param = 0;

					// クノイチ取得
					if (m_kunoichi != null && (m_kunoichi.InQuest || m_ForceInQuestParam))
					{
						kunoichiGrade = permilToMag(m_kunoichi.MPBoost);
					}

					// 武器
					if (weaponValid)
					{
						weapon_param = m_Weapon.MP;
					}

					param = m_Data.MPMax;
					additive = Additive.aMP;
					items = m_EquipItemParam.MP;

					float fixedbaseparam = FixedBaseParam(eBattleParameter.Mp, param, additive, items, type_mag_hp);
					rune_hp = Runes.Sum(x => x.clacRuneParam(eBattleParameter.Mp, fixedbaseparam));
					rune_hp += cRune.calcSetParam(eBattleParameter.Mp, getRuneSetData(), fixedbaseparam);
					ret = FixedParam(fixedbaseparam,
								  eBattleParameter.Mp,
								  weapon_param,
								  kunoichiGrade,
								  rune_hp) + GetGradeUpBonusCp();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					throw e;
				}

				return ret;
			}
		}
		// AtkValue取得
		public override int Atk_
		{
			// Atk_ is the raw stat. Atk passes only the target to the base class's
			// calcParamBuffValue, Atk_noWeapon passes getAtk(false), and Atk_permanentOnly uses
			// calcParamBuffValueP.
			get { return getAtk(); }
		}

		// 武器を除いたATK取得
		public int Atk_noWeapon
		{
			get { return (int)calcParamBuffValue(getAtk(false), eBattleStatusTarget._Atk); }
		}
		// 永続バフのみのATK取得
		public override int Atk_permanentOnly
		{
			get { return (int)calcParamBuffValueP(eBattleStatusTarget._Atk); }
		}

		// ATK取得
		public override int Atk
		{
			get { return (int)calcParamBuffValue(eBattleStatusTarget._Atk); }
		}

		// ATK取得
		public int getAtk(bool enableWeapon = true)
		{
			// タイプ補正値
			float type_mag = TypeMagTable.getMagParam(m_SamuraiType).magAtk;

			// クノイチグレード補正値
			float kunoichi_grade = 1.0f;
			if (m_kunoichi != null && (m_kunoichi.InQuest || m_ForceInQuestParam))
			{
				kunoichi_grade = permilToMag(m_kunoichi.AtkBoost);
			}

			// トラップ補正値
			float trap_mag = m_Trap != null ? m_Trap.Atk : 1.0f;

			// 武器補正値
			int weapon_param = (enableWeapon == true && weaponValid) ? m_Weapon.Atk : 0;

			// 補正前のステータス算出
			int param = m_Data.Atk;
			int additive = Additive.aAtk;
			int items = m_EquipItemParam.Atk;
			float fixedbaseparam = FixedBaseParam(eBattleParameter.Atk, param, additive, items, type_mag);
			// Each rune is given the pre-weapon base so its contribution can depend on it. Set
			// bonuses come from getRuneSetData over the currently equipped runes.
			int rune_param = Runes.Sum(x => x.clacRuneParam(eBattleParameter.Atk, fixedbaseparam));
			rune_param += cRune.calcSetParam(eBattleParameter.Atk, getRuneSetData(), fixedbaseparam);

			int ret = FixedParam(fixedbaseparam,
							  eBattleParameter.Atk,
							  weapon_param, kunoichi_grade,
							  rune_param,
							  trap_mag);

			return ret;
		}

		// DefValue取得
		public override int Def_
		{
			get { return getDef(); }
		}

		// 武器を除いたDef取得
		public int Def_noWeapon
		{
			get { return (int)calcParamBuffValue(getDef(false), eBattleStatusTarget._Def); }
		}
		// 永続バフのみのDef取得
		public override int Def_permanentOnly
		{
			get { return (int)calcParamBuffValueP(eBattleStatusTarget._Def); }
		}

		// Def取得
		public override int Def
		{
			get { return (int)calcParamBuffValue(eBattleStatusTarget._Def); }
		}

		// Def取得
		public int getDef(bool enableWeapon = true)
		{
			// タイプ補正値
			float type_mag = TypeMagTable.getMagParam(m_SamuraiType).magDef;

			// クノイチグレード補正値
			float kunoichi_grade = 1.0f;
			if (m_kunoichi != null && (m_kunoichi.InQuest || m_ForceInQuestParam))
			{
				kunoichi_grade = permilToMag(m_kunoichi.DefBoost);
			}

			// トラップ補正値
			float trap_mag = m_Trap != null ? m_Trap.Def : 1.0f;

			// 武器補正値
			int weapon_param = (enableWeapon == true && weaponValid) ? m_Weapon.Def : 0;

			// 補正前のステータス算出
			int param = m_Data.Def;
			int additive = Additive.aDef;
			int items = m_EquipItemParam.Def;
			float fixedbaseparam = FixedBaseParam(eBattleParameter.Def, param, additive, items, type_mag);
			int rune_param = Runes.Sum(x => x.clacRuneParam(eBattleParameter.Def, fixedbaseparam));
			rune_param += cRune.calcSetParam(eBattleParameter.Def, getRuneSetData(), fixedbaseparam);

			int ret = FixedParam(fixedbaseparam,
							  eBattleParameter.Def,
							  weapon_param,
							  kunoichi_grade,
							  rune_param,
							  trap_mag);

			return ret;
		}

		// MAtkValue取得
		public override int MAtk_
		{
			get { return getMAtk(); }
		}
		// 武器を除いたMAtk取得
		public int MAtk_noWeapon
		{
			get { return (int)calcParamBuffValue(getMAtk(false), eBattleStatusTarget._MAtk); }
		}
		// 永続バフのみのMAtk取得
		public override int MAtk_permanentOnly
		{
			get { return (int)calcParamBuffValueP(eBattleStatusTarget._MAtk); }
		}

		// MAtk取得
		public override int MAtk
		{
			get { return (int)calcParamBuffValue(eBattleStatusTarget._MAtk); }
		}

		// MAtk取得
		public int getMAtk(bool enableWeapon = true)
		{
			// タイプ補正値
			float type_mag = TypeMagTable.getMagParam(m_SamuraiType).magMAtk;

			// クノイチグレード補正値
			float kunoichi_grade = 1.0f;
			if (m_kunoichi != null && (m_kunoichi.InQuest || m_ForceInQuestParam))
			{
				kunoichi_grade = permilToMag(m_kunoichi.MAtkBoost);
			}

			// トラップ補正値
			float trap_mag = m_Trap != null ? m_Trap.MAtk : 1.0f;

			// 武器補正値
			int weapon_param = (enableWeapon == true && weaponValid) ? m_Weapon.MAtk : 0;

			// 補正前のステータス算出
			int param = m_Data.MAtk;
			int additive = Additive.aMAtk;
			int items = m_EquipItemParam.MAtk;
			float fixedbaseparam = FixedBaseParam(eBattleParameter.MAtk, param, additive, items, type_mag);
			int rune_param = Runes.Sum(x => x.clacRuneParam(eBattleParameter.MAtk, fixedbaseparam));
			rune_param += cRune.calcSetParam(eBattleParameter.MAtk, getRuneSetData(), fixedbaseparam);

			int ret = FixedParam(fixedbaseparam,
							  eBattleParameter.MAtk,
							  weapon_param,
							  kunoichi_grade,
							  rune_param,
							  trap_mag);

			return ret;
		}

		// MDefValue取得
		public override int MDef_
		{
			get { return getMDef(); }
		}
		// 武器を除いたMDef取得
		public int MDef_noWeapon
		{
			get { return (int)calcParamBuffValue(getMDef(false), eBattleStatusTarget._MDef); }
		}
		// 永続バフのみのMDef取得
		public override int MDef_permanentOnly
		{
			get { return (int)calcParamBuffValueP(eBattleStatusTarget._MDef); }
		}

		// MDef取得
		public override int MDef
		{
			get { return (int)calcParamBuffValue(eBattleStatusTarget._MDef); }
		}


		// MDef取得
		public int getMDef(bool enableWeapon = true)
		{
			// タイプ補正値
			float type_mag = TypeMagTable.getMagParam(m_SamuraiType).magMDef;

			// クノイチグレード補正値
			float kunoichi_grade = 1.0f;
			if (m_kunoichi != null && (m_kunoichi.InQuest || m_ForceInQuestParam))
			{
				kunoichi_grade = permilToMag(m_kunoichi.MDefBoost);
			}

			// トラップ補正値
			float trap_mag = m_Trap != null ? m_Trap.MDef : 1.0f;

			// 武器補正値
			int weapon_param = (enableWeapon == true && weaponValid) ? m_Weapon.MDef : 0;

			// 補正前のステータス算出
			int param = m_Data.MDef;
			int additive = Additive.aMDef;
			int items = m_EquipItemParam.MDef;
			float fixedbaseparam = FixedBaseParam(eBattleParameter.MDef, param, additive, items, type_mag);
			int rune_param = Runes.Sum(x => x.clacRuneParam(eBattleParameter.MDef, fixedbaseparam));
			rune_param += cRune.calcSetParam(eBattleParameter.MDef, getRuneSetData(), fixedbaseparam);

			int ret = FixedParam(fixedbaseparam,
							  eBattleParameter.MDef,
							  weapon_param,
							  kunoichi_grade,
							  rune_param,
							  trap_mag);

			return ret;
		}

		// AgiValue取得
		public override int Agi_
		{
			get { return getAgi(); }
		}

		// 武器を除いたAgi取得
		public int Agi_noWeapon
		{
			get { return (int)calcParamBuffValue(getAgi(false), eBattleStatusTarget._Agi); }
		}
		// 永続バフのみのAgi取得
		public override int Agi_permanentOnly
		{
			get { return (int)calcParamBuffValueP(eBattleStatusTarget._Agi); }
		}

		// Agi取得
		public override int Agi
		{
			get { return (int)calcParamBuffValue(eBattleStatusTarget._Agi); }
		}


		// Agi取得
		public int getAgi(bool enableWeapon = true)
		{
			// タイプ補正値
			float type_mag = TypeMagTable.getMagParam(m_SamuraiType).magAgi;

			// クノイチグレード補正値
			float kunoichi_grade = 1.0f;
			if (m_kunoichi != null && (m_kunoichi.InQuest || m_ForceInQuestParam))
			{
				kunoichi_grade = permilToMag(m_kunoichi.AgiBoost);
			}

			// トラップ補正値
			float trap_mag = m_Trap != null ? m_Trap.Agi : 1.0f;

			// 武器補正値
			int weapon_param = (enableWeapon == true && weaponValid) ? m_Weapon.Agi : 0;

			// 補正前のステータス算出
			int param = m_Data.Agi;
			int additive = Additive.aAgi;
			int items = m_EquipItemParam.Agi;
			float fixedbaseparam = FixedBaseParam(eBattleParameter.Agi, param, additive, items, type_mag);
			int rune_param = Runes.Sum(x => x.clacRuneParam(eBattleParameter.Agi, fixedbaseparam));
			rune_param += cRune.calcSetParam(eBattleParameter.Agi, getRuneSetData(), fixedbaseparam);

			int ret = FixedParam(fixedbaseparam,
							  eBattleParameter.Agi,
							  weapon_param,
							  kunoichi_grade,
							  rune_param,
							  trap_mag);

			return ret;
		}

		// LuckValue取得
		public override int Luck_
		{
			get { return getLuck(); }
		}

		// 武器を除いたLuck取得
		public int Luck_noWeapon
		{
			// The buffed variants of this stat use the _Protection status target.
			get { return (int)calcParamBuffValue(getLuck(false), eBattleStatusTarget._Protection); }
		}
		// 永続バフのみのLuck取得
		public override int Luck_permanentOnly
		{
			get { return (int)calcParamBuffValueP(eBattleStatusTarget._Protection); }
		}

		// Luck取得
		public override int Luck
		{
			get { return (int)calcParamBuffValue(eBattleStatusTarget._Protection); }
		}


		// Luck取得
		public int getLuck(bool enableWeapon = true)
		{
			// タイプ補正値
			float type_mag = TypeMagTable.getMagParam(m_SamuraiType).magLuck;

			// クノイチグレード補正値
			float kunoichi_grade = 1.0f;
			if (m_kunoichi != null && (m_kunoichi.InQuest || m_ForceInQuestParam))
			{
				kunoichi_grade = permilToMag(m_kunoichi.LuckBoost);
			}

			// トラップ補正値
			float trap_mag = m_Trap != null ? m_Trap.Luck : 1.0f;

			// 武器補正値
			int weapon_param = (enableWeapon == true && weaponValid) ? m_Weapon.Luck : 0;

			// 補正前のステータス算出
			int param = m_Data.Luck;
			int additive = Additive.aLuck;
			int items = m_EquipItemParam.Luck;
			float down_rate = Down == true ? cGameManager.GetInstance().ParamManager.BattleConstantsData.DownLuckRate : 1.0f;
			float fixedbaseparam = FixedBaseParam(eBattleParameter.Luck, param, additive, items, type_mag);
			int rune_param = Runes.Sum(x => x.clacRuneParam(eBattleParameter.Luck, fixedbaseparam));
			rune_param += cRune.calcSetParam(eBattleParameter.Luck, getRuneSetData(), fixedbaseparam);

			int ret = FixedParam(fixedbaseparam,
							  eBattleParameter.Luck,
							  weapon_param,
							  kunoichi_grade,
							  rune_param,
							  trap_mag,
							  down_rate);

			return ret;
		}

		// FaithValue取得
		public override int Faith_
		{
			get { return getFaith(); }
		}

		// 武器を除いたFaith取得
		public int Faith_noWeapon
		{
			// getFaith's first parameter is enableBuff, so the second false is the one that drops
			// the weapon.
			get { return (int)calcParamBuffValue(getFaith(false, false), eBattleStatusTarget._Faith); }
		}
		// 永続バフのみのFaith取得
		public override int Faith_permanentOnly
		{
			get { return (int)calcParamBuffValueP(eBattleStatusTarget._Faith); }
		}

		// Faith取得
		public override int Faith
		{
			get { return (int)calcParamBuffValue(eBattleStatusTarget._Faith); }
		}

		// Faith取得
		public int getFaith(bool enableBuff = true, bool enableWeapon = true)
		{
			// タイプ補正値
			float type_mag = TypeMagTable.getMagParam(m_SamuraiType).magFaith;

			// クノイチグレード補正値
			float kunoichi_grade = 1.0f;
			if (m_kunoichi != null && (m_kunoichi.InQuest || m_ForceInQuestParam))
			{
				kunoichi_grade = permilToMag(m_kunoichi.FaithBoost);
			}

			// トラップ補正値
			float trap_mag = m_Trap != null ? m_Trap.Faith : 1.0f;

			// 武器補正値
			int weapon_param = (enableWeapon == true && weaponValid) ? m_Weapon.Faith : 0;

			// 補正前のステータス算出
			int param = m_Data.Faith;
			int additive = Additive.aFaith;

			return FixedParam(eBattleParameter.Faith,
							  param,
							  additive,
							  m_EquipItemParam.Faith,
							  weapon_param,
							  type_mag,
							  kunoichi_grade,
							  trap_mag);
		}

		// CareValue取得
		public override int Care_
		{
			get { return getCare(); }
		}

		// 武器を除いたCare取得
		public int Care_noWeapon
		{
			get { return (int)calcParamBuffValue(getCare(false), eBattleStatusTarget._Care); }
		}
		// 永続バフのみのCare取得
		public override int Care_permanentOnly
		{
			get { return (int)calcParamBuffValueP(eBattleStatusTarget._Care); }
		}

		// Care取得
		public override int Care
		{
			get { return (int)calcParamBuffValue(eBattleStatusTarget._Care); }
		}


		// Care取得
		public int getCare(bool enableWeapon = true)
		{
			// タイプ補正値
			float type_mag = TypeMagTable.getMagParam(m_SamuraiType).magCare;

			// クノイチグレード補正値
			float kunoichi_grade = 1.0f;
			if (m_kunoichi != null && (m_kunoichi.InQuest || m_ForceInQuestParam))
			{
				kunoichi_grade = permilToMag(m_kunoichi.HealBoost);
			}

			// トラップ補正値
			float trap_mag = m_Trap != null ? m_Trap.Care : 1.0f;

			// 武器補正値
			int weapon_param = (enableWeapon == true && weaponValid) ? m_Weapon.Care : 0;

			// 補正前のステータス算出
			int param = m_Data.Care;
			int additive = Additive.aCare;
			int items = m_EquipItemParam.Care;
			float fixedbaseparam = FixedBaseParam(eBattleParameter.Care, param, additive, items, type_mag);
			int rune_param = Runes.Sum(x => x.clacRuneParam(eBattleParameter.Care, fixedbaseparam));
			rune_param += cRune.calcSetParam(eBattleParameter.Care, getRuneSetData(), fixedbaseparam);

			int ret = FixedParam(fixedbaseparam,
							  eBattleParameter.Care,
							  weapon_param,
							  kunoichi_grade,
							  rune_param,
							  trap_mag);

			return ret;
		}

		public override int Sp_Atk_
		{
			get { return getSp_Atk(); }
		}

		public int Sp_Atk_noWeapon
		{
			get { return (int)calcParamBuffValue(getSp_Atk(false), eBattleStatusTarget._Sp_Atk); }
		}
		// 永続バフのみのSp_Atk取得
		public override int Sp_Atk_permanentOnly
		{
			get { return (int)calcParamBuffValueP(eBattleStatusTarget._Sp_Atk); }
		}

		public override int Sp_Atk
		{
			get { return (int)calcParamBuffValue(eBattleStatusTarget._Sp_Atk); }
		}

		// Sp_Atk取得
		public int getSp_Atk(bool enableWeapon = true)
		{
			// タイプ補正値
			float type_mag = TypeMagTable.getMagParam(m_SamuraiType).magSp_Atk;

			// クノイチグレード補正値
			float kunoichi_grade = 1.0f;
			if (m_kunoichi != null && (m_kunoichi.InQuest || m_ForceInQuestParam))
			{
				kunoichi_grade = permilToMag(m_kunoichi.AtkCrtBoost);
			}

			// トラップ補正値
			float trap_mag = m_Trap != null ? m_Trap.Sp_Atk : 1.0f;

			// 武器補正値
			int weapon_param = (enableWeapon == true && weaponValid) ? m_Weapon.Sp_Atk : 0;

			// 補正前のステータス算出
			int param = m_Data.Sp_Atk;
			int additive = 0;
			int items = m_EquipItemParam.Sp_Atk;
			float fixedbaseparam = FixedBaseParam(eBattleParameter.Sp_Atk, param, additive, items, type_mag);
			int rune_param = Runes.Sum(x => x.clacRuneParam(eBattleParameter.Sp_Atk, fixedbaseparam));
			rune_param += cRune.calcSetParam(eBattleParameter.Sp_Atk, getRuneSetData(), fixedbaseparam);

			int ret = FixedParam(fixedbaseparam,
							  eBattleParameter.Sp_Atk,
							  weapon_param,
							  kunoichi_grade,
							  rune_param,
							  trap_mag);

			return ret;
		}

		public override int Sp_Def_
		{
			get { return getSp_Def(); }
		}

		public int Sp_Def_noWeapon
		{
			get { return (int)calcParamBuffValue(getSp_Def(false), eBattleStatusTarget._Sp_Def); }
		}
		// 永続バフのみのSp_Def取得
		public override int Sp_Def_permanentOnly
		{
			get { return (int)calcParamBuffValueP(eBattleStatusTarget._Sp_Def); }
		}

		public override int Sp_Def
		{
			get { return (int)calcParamBuffValue(eBattleStatusTarget._Sp_Def); }
		}

		/// <summary>
		/// Same pipeline as getSp_Atk using Sp_Def inputs.
		/// </summary>
		public int getSp_Def(bool enableWeapon = true)
		{
			// タイプ補正値
			float type_mag = TypeMagTable.getMagParam(m_SamuraiType).magSp_Def;

			// クノイチグレード補正値
			float kunoichi_grade = 1.0f;
			if (m_kunoichi != null && (m_kunoichi.InQuest || m_ForceInQuestParam))
			{
				kunoichi_grade = permilToMag(m_kunoichi.DefCrtBoost);
			}

			// トラップ補正値
			float trap_mag = m_Trap != null ? m_Trap.Sp_Def : 1.0f;

			// 武器補正値
			int weapon_param = (enableWeapon == true && weaponValid) ? m_Weapon.Sp_Def : 0;

			// 補正前のステータス算出
			int param = m_Data.Sp_Def;
			int additive = 0;
			int items = m_EquipItemParam.Sp_Def;
			float down_rate = Down == true ? cGameManager.GetInstance().ParamManager.BattleConstantsData.DownSpDefRate : 1.0f;
			float fixedbaseparam = FixedBaseParam(eBattleParameter.Sp_Def, param, additive, items, type_mag);
			int rune_param = Runes.Sum(x => x.clacRuneParam(eBattleParameter.Sp_Def, fixedbaseparam));
			rune_param += cRune.calcSetParam(eBattleParameter.Sp_Def, getRuneSetData(), fixedbaseparam);

			int ret = FixedParam(fixedbaseparam,
							  eBattleParameter.Sp_Def,
							  weapon_param,
							  kunoichi_grade,
							  rune_param,
							  trap_mag,
							  down_rate);

			return ret;
		}

		public override int Sp_MAtk_
		{
			get { return getSp_MAtk(); }
		}

		public int Sp_MAtk_noWeapon
		{
			get { return (int)calcParamBuffValue(getSp_MAtk(false, false), eBattleStatusTarget._Sp_MAtk); }
		}
		// 永続バフのみのSp_MAtk取得
		public override int Sp_MAtk_permanentOnly
		{
			get { return (int)calcParamBuffValueP(eBattleStatusTarget._Sp_MAtk); }
		}

		public override int Sp_MAtk
		{
			get { return (int)calcParamBuffValue(eBattleStatusTarget._Sp_MAtk); }
		}

		/// <summary>
		/// Uses the short FixedParam overload, so runes do not affect Sp_MAtk. The first false in
		/// Sp_MAtk_noWeapon is enableBuff and the second removes the weapon.
		/// </summary>
		public int getSp_MAtk(bool enableBuff = true, bool enableWeapon = true)
		{
			// タイプ補正値
			float type_mag = TypeMagTable.getMagParam(m_SamuraiType).magSp_MAtk;

			// クノイチグレード補正値
			float kunoichi_grade = 1.0f;
			if (m_kunoichi != null && (m_kunoichi.InQuest || m_ForceInQuestParam))
			{
				kunoichi_grade = permilToMag(m_kunoichi.MAtkCrtBoost);
			}

			// トラップ補正値
			float trap_mag = m_Trap != null ? m_Trap.Sp_MAtk : 1.0f;

			// 武器補正値
			int weapon_param = (enableWeapon == true && weaponValid) ? m_Weapon.Sp_MAtk : 0;

			// 補正前のステータス算出
			int param = m_Data.Sp_MAtk;
			int additive = 0;
			return FixedParam(eBattleParameter.Sp_MAtk,
							  param,
							  additive,
							  m_EquipItemParam.Sp_MAtk,
							  weapon_param,
							  type_mag,
							  kunoichi_grade,
							  trap_mag);
		}

		public override int Sp_MDef_
		{
			get { return getSp_MDef(); }
		}

		public int Sp_MDef_noWeapon
		{
			get { return (int)calcParamBuffValue(getSp_MDef(false, false), eBattleStatusTarget._Sp_MDef); }
		}
		// 永続バフのみのSp_MDef取得
		public override int Sp_MDef_permanentOnly
		{
			get { return (int)calcParamBuffValueP(eBattleStatusTarget._Sp_MDef); }
		}
		public override int Sp_MDef
		{
			get { return (int)calcParamBuffValue(eBattleStatusTarget._Sp_MDef); }
		}

		/// <summary>
		/// Like getSp_MAtk, this stat ignores runes because it uses the short overload.
		/// </summary>
		public int getSp_MDef(bool enableBuff = true, bool enableWeapon= true)
		{
			// タイプ補正値
			float type_mag = TypeMagTable.getMagParam(m_SamuraiType).magSp_MDef;

			// クノイチグレード補正値
			float kunoichi_grade = 1.0f;
			if (m_kunoichi != null && (m_kunoichi.InQuest || m_ForceInQuestParam))
			{
				kunoichi_grade = permilToMag(m_kunoichi.MDefCrtBoost);
			}

			// トラップ補正値
			float trap_mag = m_Trap != null ? m_Trap.Sp_MDef : 1.0f;

			// 武器補正値
			int weapon_param = (enableWeapon == true && weaponValid) ? m_Weapon.Sp_MDef : 0;

			// 補正前のステータス算出
			int param = m_Data.Sp_MDef;
			int additive = 0;
			float down_rate = Down == true ? cGameManager.GetInstance().ParamManager.BattleConstantsData.DownSpMDefRate : 1.0f;
			return FixedParam(eBattleParameter.Sp_MDef,
							  param,
							  additive,
							  m_EquipItemParam.Sp_MDef,
							  weapon_param,
							  type_mag,
							  kunoichi_grade,
							  trap_mag,
							  down_rate);
		}

		/// <summary>
		/// Display values use integer division by 10. For example, a buffed Sp_Atk of 157 shows as
		/// 15.
		/// </summary>
		public int Sp_Atk_Disp { get { return Sp_Atk / 10; } }
		public int Sp_Def_Disp { get { return Sp_Def / 10; } }
		public int Sp_MAtk_Disp { get { return Sp_MAtk / 10; } }
		public int Sp_MDef_Disp { get { return Sp_MDef / 10; } }
		#endregion

		#region パラメータ操作
		// HP
		public override int HP
		{
			get { return Xor(m_HP); }
			// Clamps to the range HPMin..HPMax before encoding. Each set runs the full HPMax
			// pipeline. For example, setting 1500 with a max of 1375 stores 1375.
			set
			{
				try
				{
					int max = HPMax;

					if (value > max)
					{
						value = max;
					}
					else if (value < HPMin)
					{
						value = HPMin;
					}

					m_HP = Xor(value);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					throw e;
				}
			}
		}

		/// <summary>
		/// MP
		/// </summary>
		public override int MP
		{
			get { return Xor(m_MP); }
			// Clamps to 0..MPMax before encoding.
			set
			{
				try
				{
					int max = MPMax;
					if (value > max)
					{
						value = max;
					}
					else if (value < 0)
					{
						value = 0;
					}

					m_MP = Xor(value);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					throw e;
				}
			}
		}

		/// <summary>
		/// Stored plain, neither XORed nor clamped. updateMPAtTowerStart copies it into MP, and
		/// cureTowerMP raises it.
		/// </summary>
		public int TowerMP
		{ get { return m_TowerMP; } set { m_TowerMP = value; } }

		#endregion

		#region level
		// レベル
		public override int Level
		{
			get { return Xor(m_Level); }
			// Clamps to LevelStart..LevelMax, the global cap, not PrivateLevelMax. A level above
			// this samurai's private cap can therefore be stored. Experience is not adjusted.
			set
			{
				reserveUpdateBuffValue();
				if (value > LevelMax)
                {
					value = LevelMax;
				}
				else if (value < LevelStart)
                {
					value = LevelStart;
				}

				m_Level = Xor(value);
			}
		}

		// 経験値
		public int Exp
		{
			get { return m_Exp; }
			// Clamps to 0..ExpMax without changing Level; addExp is the path that levels up.
			set
			{
				m_Exp = value;
				if (m_Exp < 0)
				{
					m_Exp = 0;
				}
				else if (m_Exp > ExpMax)
				{
					m_Exp = ExpMax;
				}
			}
		}

		// 侍パーツレベル
		public int SamuraiPartsLevel
		{
			get { return m_SamuraiPartsLevel; }
			// Only the upper bound is clamped, to the global parts-level max. Every set recomputes
			// slot 5's action because rank 20 can swap it.
			set
			{
				reserveUpdateBuffValue();
				m_SamuraiPartsLevel = (value >= SamuraiPartsLevelMax) ? SamuraiPartsLevelMax : value;
				m_Command[Special5].Action = getOverrideSpecialCommandAction(true);
			}
		}
		/// <summary>
		/// Picks slot 5's action by priority. A special weapon's slot-5 action comes first when it
		/// is not None, then the master's Rank20 action once parts level reaches 20, then the
		/// master slot-5 action. Passing false skips the weapon, which setWeapon uses while
		/// detaching an old weapon.
		/// </summary>
		eCommandAction getOverrideSpecialCommandAction(bool weapon)
        {
            if (weapon)
            {
                if (m_Weapon != null)
                {
                    if (m_Weapon.IsSpecial)
                    {
                        eCommandAction ret = m_Weapon.SpecialData.CommandAction[Special5];
                        if (ret != eCommandAction.None)
                        {
                            return ret;
                        }
                    }
                }
            }
            if (m_SamuraiPartsLevel >= SamuraiSkillPowerUpRank && m_Data.Rank20CommandAction != eCommandAction.None)
            {
                return m_Data.Rank20CommandAction;
            }
            return m_Data.getCommandAction(Special5);
        }

        // 侍パーツ個数
        public int SamuraiPartsCount
		{
			get { return m_SamuraiPartsCount; }
			// Capped at PrivateSamuraiPartsMax with no lower bound. Parts level is not recomputed
			// here, unlike addSamuraiPartsCount.
			set
			{
				var privateMax = PrivateSamuraiPartsMax;
				m_SamuraiPartsCount = value >= privateMax ? privateMax : value;
			}
		}

		#endregion

		#region command
		// 通常技
		public cSamuraiCommand[] Command { get { return m_Command; } }

		/// <summary>
		/// Returns null whenever getCommandAction hides the slot. For example, slot 5 stays null
		/// until the special is enabled, and slot 6 stays null until the cooperate action and quest
		/// data exist. The index must be within 0..6.
		/// </summary>
		public cSamuraiCommand getCommand(int index)
		{
			var action = getCommandAction(index);
			if (action == eCommandAction.None)
			{
				return null;
			}
			return m_Command[index];
		}

		/// <summary>
		/// An id not found gives index -1, which the array access in getCommandAction does not
		/// accept, so callers must pass an id this samurai has.
		/// </summary>
		public cSamuraiCommand getCommand(eCommandAction id)
		{
			return getCommand(getCommandActionIndex(id));
		}

		/// <summary>
		/// True when every visible slot from 2 to 6 is at max level. Hidden slots are skipped, so a
		/// samurai with none visible returns true.
		/// </summary>
		public bool checkCommandLvAllMax()
		{
			for (int i = Command2; i <= Collabo; i++)
			{
				if (getCommand(i) == null)
				{
					continue;
				}
				if (!getCommand(i).isLevelMax)
				{
					return false;
				}
			}

			return true;
		}
  
        /// <summary>
        /// Ignores the collaboration slot and returns false only when a visible slot that this
        /// material can feed is below max.
        /// </summary>
        public bool checkCommandLvAllMax_CommandMaterialCalc(cSamuraiData material_data)
        {
            for (int i = Command2; i <= Collabo; i++)
            {
                if (getCommand(i) == null)
                {
                    continue;
                }

                if (i == Collabo)
                {
                    continue;
                }

                if (material_data.CheckCommandFeedType(getCommand(i).Data.CommandUpMaterial) && !getCommand(i).isLevelMax)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Includes the collaboration slot. True as soon as any visible, non-max slot accepts this
        /// material.
        /// </summary>
        public bool checkEffectiveCommandMaterial(cSamuraiData material_data)
        {
            for (int i = Command2; i <= Collabo; i++)
            {
                var command = getCommand(i);
                if (command == null)
                {
                    continue;
                }

                if (command.isLevelMax)
                {
                    continue;
                }

                if (material_data.CheckCommandFeedType(command.Data.CommandUpMaterial))
                {
                    return true;
                }
            }

            return false;
        }
		#endregion

		#region samauraiLuck
		public int SamuraiLuck
		{
			get { return Xor(m_SamuraiLuck); }
			// Clamps to 0..SamuraiLuckMax and then encodes with the XOR mask.
			set
			{
				if (value > SamuraiLuckMax)
                {
					value = SamuraiLuckMax;
				}
				else if (value < 0)
                {
					value = 0;
				}

				m_SamuraiLuck = Xor(value);
			}
		}
		#endregion

		#region parameterupDown
		public cSamuraiParam EquipItemParam { get { return m_EquipItemParam; } }
		/// <summary>
		/// Cleared to null by clearStatus and Resurrection.
		/// </summary>
		public cCommandActionData Interrupt { get { return m_Interrupt; } set { m_Interrupt = value; } }
		#endregion

		#region get command information
		// 技取得
		public eCommandAction getCommandAction(int index, bool force = false)
		{
			// Resolves what a slot would do right now. force only bypasses the special-enabled
			// gate on slot 5; the collaboration gate still applies. Reading slot 5 writes the
			// current override back into the command as a side effect.
			if (m_Command[index] == null)
			{
				return eCommandAction.None;
			}

			bool special = !checkSpecialCommand();
			if (force) special = false;

			if (index == Special5)
			{
				// 通常はクールも見る
				if (special)
				{
					return eCommandAction.None;
				}
				// もう通常のSpecial5コマンドに武器のSpecialとランク20の必殺技を反映させる
				m_Command[index].Action = getOverrideSpecialCommandAction(true);
			}
			if (index == Collabo)
			{
				// With tutorial fixed at false, slot 6 is hidden unless m_CooperateAction is set
				// and the master has quest data.
				bool tutorial = false;
				if (!m_CooperateAction && !tutorial)
				{
					return eCommandAction.None;
				}
				if (Data.QuestData == null) {
					return eCommandAction.None;
				}
			}
			return m_Command[index].Action;
		}

		/// <summary>
		/// Scans slots 0 to 6 with force on, and the lowest matching slot wins. If an id matches
		/// none of them but equals the quest's collaboration command, slot 6 is returned even when
		/// hidden. Otherwise the result is -1.
		/// </summary>
		public int getCommandActionIndex(eCommandAction id)
		{
			for (int i = 0; i <= Collabo; i++)
			{
				if (id == getCommandAction(i, true))
				{
					return i;
				}
			}
			if (Data.QuestData != null && id == Data.QuestData.CollaboCommand) {
				return Collabo;
			}

			return -1;
		}


		// 複数ターゲット取得
		public eCommandAction getCommandActionMulti(bool force = false)
		{
			return getCommandAction(getCommandActionMultiIndex(), force);
		}

		/// <summary>
		/// Rarities Level2 to Level8 map to slot 2; every other rarity gives -1.
		/// </summary>
		public int getCommandActionMultiIndex()
		{
			switch (m_Data.Rare)
			{
				case eRare.Level2:
				case eRare.Level3:
				case eRare.Level4:
				case eRare.Level5:
				case eRare.Level6:
				case eRare.Level7:
				case eRare.Level8:
					return Command2;
				default:
					return -1;
			}
		}


		// 攻撃ターゲット
		public eCommandAction getCommandActionMultiCustom(bool force = false)
		{
			// If no custom command was chosen, the master's default custom action is returned.
			if (m_CustomCommand == eCommandAction.None)
			{
				return m_Data.getCommandActionCustomDefault();
			}

			return m_CustomCommand;
		}

		public int getCommandActionMultiCustomIndex()
		{
			return getCommandActionIndex(getCommandActionMultiCustom());
		}

		// バトルコマンド設定
		public void setCommandActionCustom(eCommandAction id)
		{
			m_CustomCommand = id;
		}
		#endregion

		#region get skill information
		// 特技取得
		// 保持技 
		public eSamuraiSkill getSamuraiSkillRetention(int index, bool force = false)
		{
			// Unlock gates for the retention skills. For example, at EquipCompCount 6, index 1 is
			// open and indices 2 and 3 return None. force skips all four gates.
			if (index == 1 && m_EquipCompCount < SamuraiSkillOpen1 && !force)
			{
				return eSamuraiSkill.None;
			}
			if (index == 2 && m_EquipCompCount < SamuraiSkillOpen2 && !force)
			{
				return eSamuraiSkill.None;
			}
			if (index == 3 && m_EquipCompCount < SamuraiSkillOpen3 && !force)
			{
				return eSamuraiSkill.None;
			}
			if (index == 4 && !checkSpecialCommand() && !force)
			{
				return eSamuraiSkill.None;
			}

			// A special weapon can swap a skill only where the master slot already has one; a None
			// from the weapon table keeps the master skill.
			var normal = m_Data.getSamuraiSkill(index);
			if (normal != eSamuraiSkill.None)
			{
				if (weaponValid && m_Weapon.IsSpecial)
				{
					// 武器で変わったか
					var edit = m_Weapon.SpecialData.Skill[index];
					if (edit != eSamuraiSkill.None)
					{
						return edit;
					}
				}
			}
			// The rank-20 skill for index 4 is reached only when no weapon swap returned first.
			if (index == 4 && SamuraiPartsLevel >= SamuraiSkillPowerUpRank && m_Data.Rank20SamuraiSkill != eSamuraiSkill.None)
			{
				return m_Data.Rank20SamuraiSkill;
			}

			return normal;
		}

		// 特殊技
		public void setSamuraiSkill(eSamuraiSkill skill, int index)
		{
			// Only indices 0 to 2 are stored; anything else is ignored without an error.
			if (index < 0 || index >= 3)
			{
				return; // 特技数上限は3つとする
			}
			m_SamuraiSkill[index] = skill;
		}
		public eSamuraiSkill getSamuraiSkill(int index)
		{
			return m_SamuraiSkill[index];
		}

		// 特技保持位置取得
		public int getSamuraiSkillRetentionIndex(eSamuraiSkill skill)
		{
			// Uses getSamuraiSkillRetention with force off, so locked slots read as None.
			// Searching for None therefore matches the first locked or empty slot. setWeapon
			// relies on these positions to remap skills.
			for (int i = 0; i < cSamuraiData.SamuraiSkillRetentionMax; i++)
			{
				var s = getSamuraiSkillRetention(i);
				if (s == skill)
				{
					return i;
				}
			}
			return -1;
		}
        #endregion
        #region LeaderSkill
        public eLeaderSkill getLeaderSkill()
        {
            var idx = m_EquipCompCount < LeaderSkillOpen ? 0 : 1;
            return m_Data.getLeaderSkill(idx);
        }
        #endregion
        #region weapon
		public override eElement WeaponElement {
			get {
				if (m_Weapon == null) {
					return eElement.None;
				}
				return m_Weapon.Element;
			}
		}

		// 武器の属性効果
		public eWeaponEffect WeaponEffect {
			get {
				if (m_Weapon == null) {
					return eWeaponEffect.None;
				}
				return m_Weapon.Effect;
			}
		}
		/// <summary>
		/// Unlike WeaponEffect, this reads the weapon's getEffect() method rather than its Effect
		/// property.
		/// </summary>
		public eWeaponEffect getWeaponEffect(){
            if (m_Weapon == null)
            {
                return eWeaponEffect.None;
            }
            return m_Weapon.getEffect();
        }
        #endregion Weapon
        #region Param_Update

        // 初期化
        public void initializeHP()
		{
			// Runs the full HPMax pipeline, so this should happen after any change to runes,
			// equipment or kunoichi.
			HP = HPMax;
		}

		// レア後のパラメータ初期化
		// ※レア後の初期化は共通処理を使用
		public void initializeParamRarityUp()
		{
			// Resets only level and experience; parts, luck, stage and additive growth are left as
			// they are.
			Level = 1;
			m_Exp = 0;

			calcEquipItemParam();

			initializeHP();

			initializeSamuraiCommandUsage();
		}

		// パラメータ再計算
		public void initializeParam(bool keepPassiveStatus= false)
		{
			reserveUpdateBuffValue();
			initializeStatus(keepPassiveStatus);
		}

		// ステータス初期化
		public void initializeStatus(bool keepPassiveStatus = false)
		{
			// Refills HP, clears battle flags and statuses, and resets per-battle command usage.
			// keepPassiveStatus true preserves passive statuses.
			initializeHP();

			clearStatus(keepPassiveStatus);

			initializeSamuraiCommandUsage();
		}

		// ステータスクリア
		public void clearStatus(bool keepPassiveStatus = false)
		{
			m_Down = false;
			m_Stun = false;
			m_Burst = false;
			m_AlreadyBurst = false;
			m_Interrupt = null;
			m_PickReflexWall = false;
			var clearPassive = !keepPassiveStatus;
			// The flag is inverted because ClearBattleStatus takes whether to clear passives.
			ClearBattleStatus(true, clearPassive);
		}

		// MPやGP（CP）の消費数を追加回復
		public void addContinueMp()
		{
			MP = MPMax;
		}
		#endregion

		#region has parameter
		// マスターパラメータ
		public cSamuraiData Data
		{
			get { return m_Data; }
			// Replacing the master here does not rebuild commands or skills; updateAll does that.
			set { m_Data = value; }
		}
		public override cUnitCommonData UnitCommonData
		{
			get { return m_Data; }
		}
		#endregion

		#region is parameter
		// レベルMAXかどうか
		public bool isLevelMax
		{
			// Exact equality, so a Level above the private cap, which the Level setter allows,
			// reads as not max.
			get { return (Level == PrivateLevelMax); }
		}
		// 幸運MAXかどうか
		public bool isSamurailuckMax()
		{
			return (SamuraiLuck >= SamuraiLuckMax);
		}

		// 侍パーツレベルMAXかどうか
		public bool isSamuraiPartsLevelMax()
		{
			return (SamuraiPartsLevel >= PrivateSamuraiPartsLevelMax);
		}
		#endregion

		#region equipitem
		// 装備段階
		public byte EquipCompCount
		{
			get { return m_EquipCompCount; }
			// Changing the stage does not recompute equipment bonuses; calcEquipItemParam or
			// setEquipComp must follow.
			set
			{
				reserveUpdateBuffValue();
				m_EquipCompCount = value;
			}
		}

		// 装備段階最大
		public int EquipCompCountMax
		{
			get
			{
				// Scans the master's 13 stage entries. The first None at position i gives i-1. For
				// example, a None at position 5 gives 4, a None at position 0 gives -1, and no
				// None at all gives 12.
				for (int i = 0; i < 13; ++i)
				{
					if (Data.EquipComp[i] == eEquipComp.None)
					{
						return i - 1;
					}
				}

				return 12;
			}
		}

		// 制覇したか
		public bool isEquipComp
		{
			get
			{
				// The stage is complete only when all six slots have an item in the current stage
				// and each is equipped. A stage slot with no item makes this false.
				for (int i = 0; i < 6; i++)
				{
					eEquipItem item_current = getEquipItem(i, true);
					eEquipItem item_max = getEquipItem(i, false);
					if (item_max == eEquipItem.None)
					{
						return false;
					}
					if (item_current != item_max)
					{
						return false;
					}
				}
				return true;
			}
		}

		// 装備最大段階か
		public bool isEquipCompMax
		{
			get { return EquipCompCount == EquipCompCountMax && isEquipComp; }
		}

		// 装備を持っていない装備番号か
		public bool isNeedEquipItem(eEquipItem id)
		{
			// True when the item belongs to the current stage and its slot is not yet equipped;
			// false when the item is not in this stage.
			cEquipCompData equipComp = cGameManager.GetInstance().ParamManager.getEquipCompData(Data.EquipComp[(int)EquipCompCount]);
			int index = equipComp.getItemIndex(id);
			if (index < 0)
				return false;

			return !m_EquipItems[index];
		}

		// 装備品取得 
		// (装備番号、指定段階（現在装備してる段階より先には行けない)、装備しているかのチェックを行うか)
		private eEquipItem getEquipItem(int index, int compIndex, bool equip_check)
		{
			// compIndex must lie within 0..EquipCompCount and below 13. Equip flags are checked
			// only for the current stage, so earlier stages count as fully equipped.
			cGameParamManager manager = cGameManager.GetInstance().ParamManager;

			if (0 <= compIndex && compIndex <= EquipCompCount && compIndex < 13)
			{
				cEquipCompData equipComp = manager.getEquipCompData(Data.EquipComp[compIndex]);
				bool equipChecked = true;

				if (equip_check && compIndex == EquipCompCount)
				{
					equipChecked = m_EquipItems[index];
				}

				if (0 <= index && index < 6)
				{
					if (equipChecked)
					{
						return equipComp.getItem(index);
					}
				}
			}

			return eEquipItem.None;
		}

		public eEquipItem getEquipItem(int index, bool equip_check)
		{
			return getEquipItem(index, EquipCompCount, equip_check);
		}

		// 装備品の補正値を再計算
		public void calcEquipItemParam()
		{
			// Rebuilds the bonus from scratch across stages 0..EquipCompCount.
			reserveUpdateBuffValue();
			var manager = cGameManager.GetInstance().ParamManager;
			m_EquipItemParam.Clear();

			for (int i = 0; i <= EquipCompCount; ++i)
			{
				for (int j = 0; j < 6; ++j)
				{
					eEquipItem item = getEquipItem(j, i, true);
					cEquipItemData data = manager.getEquipItemData(item);
					if (data != null && item != eEquipItem.None)
					{
						m_EquipItemParam.Add(data.Param);
						if (i < EquipCompCount)
						{
							// Items from finished stages are added twice. For example, at stage 1,
							// a stage-0 item with Atk 10 adds 20 and an equipped stage-1 item with
							// Atk 5 adds 5, for 25 in total.
							m_EquipItemParam.Add(data.Param);	// 装着していない段階は最大段階でも登録する。
						}
					}
				}
			}
		}

		// 装備品を装備する
		public void setEquipItem(int index, bool enable, bool noCalc = false)
		{
			// Indices outside 0..5 are ignored. noCalc lets a caller set several flags before one
			// recompute.
			if (0 <= index && index < 6)
			{
				m_EquipItems[index] = enable;
                if (!noCalc)
                {
                    calcEquipItemParam();
                }
			}
		}

		// 装備部位の装備品を外す
		public void setEquipComp()
        {
			// Advances the stage and clears all six flags, so the finished stage's items now count
			// double in the recomputed bonus.
			m_EquipCompCount++;
            Array.Clear(m_EquipItems, 0, 6);
            calcEquipItemParam();
		}
		#endregion

		#region skillparam

		/// <summary>
		/// レベルテーブル（納品用テーブル）
		/// </summary>
		private static cExpTable ExpTable { get { cGameParamManager manager = cGameManager.GetInstance().ParamManager; return manager.ExpTable; } }
		/// <summary>
		/// 上限テーブル（定数）
		/// </summary>
		private static cConstantsSamuraiData ConstData { get { cGameParamManager manager = cGameManager.GetInstance().ParamManager; return manager.ConstantsSamuraiData; } }
		/// <summary>
		/// タイプ補正テーブル（定数）
		/// </summary>
		private static cConstantsSamuraiTypeMag TypeMagTable { get { cGameParamManager manager = cGameManager.GetInstance().ParamManager; return manager.ConstantsSamuraiTypeMag; } }
		#endregion

		#region trap
		/// <summary>
		/// Reads the battle-status buff rate for one parameter from the base class.
		/// </summary>
		public float checkBuff(eBattleParameter bp)
		{
			return this.getBattleStatusBuffRate(bp, false);
		}
		// トラップ状態の設定
		public void setTrapStatus(cTrapStatus trap)
		{
			// Passing null removes the trap, which returns every trap multiplier to 1.0.
			m_Trap = trap;
		}
		#endregion

		#region status param
		public bool Friend { get { return m_Friend; } set { m_Friend = value; } }

		public bool Guest { get { return m_Guest; } set { m_Guest = value; } }

		public bool Appeal { get { return m_Appeal; } set { m_Appeal = value; } }

		/// <summary>
		/// Any nonzero team marks a favorite. Setting true writes 1 and setting false writes
		/// TeamStart; FavoValue reads and writes the raw team number.
		/// </summary>
		public bool Favo { get { return m_Team != TeamStart; } set { m_Team = value ? 1 : TeamStart; } }

		public int FavoValue { get { return m_Team; } set { m_Team = value; } }
		#endregion

		#region deck regist function
		/// <summary>
		/// Deck membership is a reference count. removeDeck has no floor, and InDeck holds only
		/// while the count is positive.
		/// </summary>
		public void addDeck()
		{
			++m_DeckRefer;
		}
		public void removeDeck()
		{
			--m_DeckRefer;
		}
		public void clearDeck()
		{
			m_DeckRefer = 0;
		}
		public bool InDeck { get { return 0 < m_DeckRefer; } }
		public bool InDeckAndTower
		{
			get
			{
				return (m_DeckRefer > 0) || cGameManager.GetInstance().ParamManager.Player.isTowerSamurai(Serial);
			}
		}
		/// <summary>
		/// Removable only when the samurai is in no deck, not training, not appealed, not a
		/// favorite, not a tower member, and not the spa samurai. The spa check compares UniqueId,
		/// so any samurai sharing the spa samurai's UniqueId is also blocked.
		/// </summary>
		public bool Removable
		{
			get
			{
				cPlayer player = cGameManager.GetInstance().ParamManager.Player;
				return m_DeckRefer == 0 && m_Training == eTraining.None && !m_Appeal && !Favo &&
					!player.isTowerSamurai(Serial) && (player.SpaState.Samurai == eSamurai.Invalid || player.SpaState.Samurai !=  UniqueId);
			}
		}
		#endregion

		#region skill_match skill_update
		// 武器を装着
		public void setWeapon(cWeapon weapon)
        {
			// Equips a weapon or, with null, unequips. First it records where each chosen skill
			// sits among the retention slots so that weapon-swapped skills can be re-resolved
			// afterwards.
			reserveUpdateBuffValue();

			int[] retention_index = new int[m_SamuraiSkill.Length];
			for (int i = 0; i < m_SamuraiSkill.Length; ++i)
			{
				retention_index[i] = getSamuraiSkillRetentionIndex(m_SamuraiSkill[i]);
			}

			// 以前の武器情報を更新してOFFする
			if (m_Weapon != null)
			{
				// An outgoing special weapon's command swaps are undone. Every slot returns to its
				// master action, and slot 5 returns to its rank-20 or master action without the
				// weapon.
				if (m_Weapon.Data.IsSpecial)
				{
					for (int i = 0; i < m_Command.Length; i++)
					{
						if (m_Command[i] != null)
						{
							m_Command[i].Action = (i != Special5) ? m_Data.getCommandAction(i) : getOverrideSpecialCommandAction(false);
						}
					}
				}
				m_Weapon.SetEquipmentSamurai(null);
			}

			// A weapon that fails checkEquip for this samurai is logged as an error and treated as
			// null.
			if (weapon != null && !weapon.checkEquip(this, false))
			{
				Debug.LogError("Equip illegal weapon.");
				weapon = null;
			}

			// 武器情報更新
			m_Weapon = weapon;
			// 新しい武器情報でONする
			if (m_Weapon != null)
			{
				m_Weapon.SetEquipmentSamurai(this);

				if (m_Weapon.IsSpecial)
				{
					for (int i = 0; i < m_Command.Length; i++)
					{
						var cat = m_Weapon.SpecialData.CommandAction[i];
						// An incoming special weapon replaces only slots that already have an
						// action and for which the weapon defines one; all other slots keep their
						// current action.
						if (m_Command[i] != null && m_Command[i].Action != eCommandAction.None && cat != eCommandAction.None)
						{
							m_Command[i].Action = cat;
						}
					}
				}
			}

			// Skills whose position was found are re-read at that index under the new weapon;
			// skills with index -1 are left as they were.
			for (int i = 0; i < m_SamuraiSkill.Length; ++i)
			{
				if (retention_index[i] >= 0)
				{
					m_SamuraiSkill[i] = getSamuraiSkillRetention(retention_index[i]);
				}
			}
		}

		// 武器情報取得
		public cWeapon getWeapon()
		{
			return m_Weapon;
		}
		#endregion

		#region rune
		/// <summary>
		/// An occupied slot's rune is marked unequipped and removed, then the new rune is placed
		/// and marked equipped. HP is refilled because runes change HPMax.
		/// </summary>
		public void setRune(cRune rune, eRuneSlot slot)
		{
			reserveUpdateBuffValue();
			int index = (int)slot;

			if (m_Runes[index] != null)
			{
				m_Runes[index].Equip = false;
				m_Runes[index] = null;
			}

			if (rune != null)
			{
				m_Runes[index] = rune;
				m_Runes[index].Equip = true;
			}

			HP = HPMax;
		}
		/// <summary>
		/// Builds a new array of the non-empty slots on every access; each stat getter calls it.
		/// </summary>
		public cRune[] Runes { get { return m_Runes.Where(x => x != null).ToArray(); } }
		public cRune getRune(eRuneSlot slot)
        {
            return m_Runes[(int)slot];
        }

		/// <summary>
		/// Counts equipped runes by effect type, and addRune, if given, is counted as if equipped.
		/// For each type, candidate sets are taken largest requirement first, with as many copies
		/// as fit, stopping once fewer than 2 runes remain. For example, 6 runes with sets needing
		/// 4 and 2 yield one of each, while 5 runes yield one 4-set and a remainder of 1.
		/// </summary>
		public cRuneSetData[] getRuneSetData(cRune addRune = null)
		{
			// ルーンセット情報を取得する
			// 複数当てはまる可能性がある場合はSetNeedCountが大きい順に並ぶ
			var allSetData = cGameManager.GetInstance().ParamManager.getRuneSetData();

			// 装着されているルーンをカウント
			var dic = new Dictionary<int, int>();
			var runes = Runes.ToList();
			if (addRune != null)
			{
				runes.Add(addRune);// 装着前に取得する場合は渡しているので追加
			}
			runes.ForEach(x =>
			{
				if (!dic.Keys.Contains(x.Data.RuneEffectType))
				{
					dic.Add(x.Data.RuneEffectType, 0);
				}
				dic[x.Data.RuneEffectType]++;
			});

			// EffectIDが一致するSetDataを取得
			var effectedSetData = new Dictionary<int, List<cRuneSetData>>();

			foreach (cRuneSetData data in allSetData)
			{
				if (dic.ContainsKey(data.EffectID) && data.SetNeedCount <= dic[data.EffectID])
				{
					if (!effectedSetData.ContainsKey(data.EffectID))
					{
						effectedSetData.Add(data.EffectID, new List<cRuneSetData>());
					}
					effectedSetData[data.EffectID].Add(data);
				}
			}

			// 装着されているルーンから効果のあるルーンセットを作成する（効果があるセットがない場合は含まれない）
			var runeSet = new List<cRuneSetData>();
			foreach (var pair in effectedSetData)
			{
				var sortedList = pair.Value.OrderByDescending(x => x.SetNeedCount);// 要求数が大きい方を優先
				var needCount = dic[pair.Key];
				foreach (var setData in sortedList)
				{
					// Integer division gives how many full copies of this set fit into the
					// remaining runes.
					var value = needCount / setData.SetNeedCount;
					needCount -= setData.SetNeedCount * value;
					runeSet.AddRange(Enumerable.Repeat(setData, value));
					if (needCount < 2)
					{
						break;
					}
				}
			}
			return runeSet.ToArray();
		}

		#endregion

		#region param
		// 修行情報
		public eTraining Training
		{
			get { return m_Training; }
			set { m_Training = value; }
		}
		public cTime TrainingTime
		{
			get { return m_TrainingTime; }
			set { m_TrainingTime = value; }
		}
		#endregion
		public override eWeapon Weapon
		{
			get { return (m_Weapon != null) ? m_Weapon.Data.ID : eWeapon.None; }
		}

		/// <summary>
		/// Rebinds this instance to a network record. It sets serial, friend and PvP flags, looks
		/// up master data by ID, rebuilds all seven commands, and re-resolves skills before update.
		/// Because serial and master are set first, update's identity checks always pass here.
		/// </summary>
		public void updateAll(Samurai.Network.cSamuraiParam param, bool friend = false, bool pvp = false)
		{
			m_Serial = param.Serial;
			m_Friend = friend;
			m_Pvp = pvp;
			m_Data = cGameManager.GetInstance().ParamManager.getSamuraiData((eSamurai)param.ID);
			// 侍技
			for (int i = 0; i < SAMURAI_COMMAND_MAX; i++)
			{
				m_Command[i] = new cSamuraiCommand(m_Data.getCommandAction(i));
			}

			for (int i = 0; i < m_SamuraiSkill.Length; ++i)
			{
				m_SamuraiSkill[i] = getSamuraiSkillRetention(i);
			}
			update(param);
		}

		/// <summary>
		/// Applies a network record only if its serial and ID match this samurai; otherwise it
		/// returns false and changes nothing.
		/// </summary>
		public bool update(Samurai.Network.cSamuraiParam param)
		{
			if (m_Serial != param.Serial)
			{
				return false;
			}

			if (ID != (eSamurai)param.ID)
			{
				return false;
			}
			var manager = cGameManager.GetInstance().ParamManager;
			Additive.update(param);

			reserveUpdateBuffValue();
			// 武器情報を更新
			if (param.Weapon != 0 && !m_Friend && !m_Pvp)
			{
				cWeapon wep = manager.Player.findWeapon(param.Weapon);
				setWeapon(wep);
			}
			else
			{
				setWeapon(null);
			}

			for (int i = 0; i < SAMURAI_COMMAND_MAX; ++i)
			{
				// Slots past the record's level array keep their existing level and experience.
				if (i >= param.CommandLevel.Length)
				{
					break;
				}
				this.m_Command[i].Level = i < param.CommandLevel.Length ? param.CommandLevel[i] : 0;
				this.m_Command[i].Exp = i < param.CommandExp.Length ? (int)param.CommandExp[i]    : 0;
			}

			m_SamuraiType = (eSamuraiType)param.Type;
			Level = (int)param.Level;
			m_Exp = (int)param.Exp;
			m_Team = (int)param.Team;
			SamuraiLuck = param.Luck;
			m_Training = (eTraining)param.Training;
			m_TrainingTime = new cTime(param.TrainingFinish);

			m_EquipCompCount = param.EquipComp;
			// Set after the weapon, so the slot-5 override honors a special weapon first.
			SamuraiPartsLevel = param.Rank;
			m_SamuraiPartsCount = (int)param.Parts;
			// The record's skill choices overwrite whatever setWeapon re-resolved, for as many
			// entries as both arrays have.
			for (int i = 0; i < Math.Min(m_SamuraiSkill.Length, param.SamuraiSkill.Length); ++i)
			{
				m_SamuraiSkill[i] = (eSamuraiSkill)param.SamuraiSkill[i];
			}
			for (int i = 0; i < 6; ++i)
			{
				this.m_EquipItems[i] = param.Equip[i];
			}
			if (!m_Friend && !m_Pvp)
			{
				for (int i = 0; i < m_Runes.Length; ++i)
				{
					// Each slot is matched by the record's Slot field. A missing entry or unknown
					// rune serial clears the slot through setRune(null).
					var param_slot = param.Runes.FirstOrDefault(x => x.Slot == i);
					cRune rune = null;
					if (param_slot != null)
					{
						rune = manager.Player.findRune(param_slot.Serial);
					}
					setRune(rune, (eRuneSlot)i);
				}
			}
			// Equipment, status, HP and MP are refreshed last, once every input to the stat
			// formulas is in place.
			calcEquipItemParam();
			initializeStatus();
			HP = HPMax;
			MP = MPMax;
			m_SpecialCommandEnable = param.Star5Action;
			m_CustomCommand = (eCommandAction)param.CustomCommand;
			m_CooperateAction = param.CooperateAction;

			updateQuestOpen();
			return true;
		}

		public void updateQuestOpen()
		{
			// Skipped for unsaved samurai (serial 0), friends and PvP entries.
			if (m_Serial == 0) return;
			if (m_Friend || m_Pvp) return;
			m_Data.updateQuestOpen();
		}

		// 必殺技使用判定
		public bool checkSpecialCommand()
		{
			return m_SpecialCommandEnable;
		}
		// 必殺技存在判定
		public bool checkSpecialCommandExist()
		{
			var special = m_Command[Special5];
			return special != null && special.Data.isSpecial;
		}
		// 必殺技特技存在判定
		public bool checkSpecialSkillExist()
		{
			var skill = getSamuraiSkillRetention(SpecialSkillIdx);
			return skill != eSamuraiSkill.None;
		}
		// 必殺技解禁判定
		private bool getSpecialCommand()
		{
			// Returns true only when a special-command quest is named, slot 5 has an action, and
			// that quest reports cleared.
			if (m_Data.SpecialCommandQuest != 0)
			{
				// レアリティも参照
				cSamuraiCommand cmd = m_Command[Special5];
				if (cmd != null && cmd.Action != eCommandAction.None)
				{
					cQuestTable tbl = cGameManager.GetInstance().ParamManager.QuestTable;
					cQuestInfomation info = tbl.get(m_Data.SpecialCommandQuest);
					return info.checkQuestClear();
				}
			}
			return false;
		}
		// 必殺技コマンド使用判定
		public bool checkSpecialCommandUsable()
		{
			// Usable only if enabled, slot 5 holds a special action, and the general usability
			// checks pass for slot 5.
			if (!checkSpecialCommand())
			{
				return false;
			}

			if (!checkSpecialCommandExist())
			{
				return false;
			}

			if (!checkCommandActionUsable(Special5))
			{
				return false;
			}

			return true;
		}
		// 連携技存在判定
		public bool checkCollaboCommandExist()
		{
			var collabo = m_Command[Collabo];
			return collabo != null && collabo.Data.isSpecial;
		}
		// 復活(体力のみ)
		public void Resurrection()
		{
			// Restores HP and clears down, burst-used, getaway and interrupt while keeping passive
			// statuses. Stun, burst and reflect-wall flags are left untouched, unlike in
			// clearStatus.
			initializeHP();
			m_Down = false;
			m_AlreadyBurst = false;
			m_Getaway = false;
			m_Interrupt = null;

			ClearBattleStatus(true, false);
		}

		// 体力レート取得
		public float getHPRate()
		{
			// Float division; an HPMax of 0 gives infinity or NaN.
			var hp_rate = HP / (float)HPMax;
			return hp_rate;
		}
		// GP（BP）レート取得
		public float getMPRate()
		{
			var mp_rate = MP / (float)MPMax;
			return mp_rate;
		}

		// ダメージを受けているか（最大HPの場合、false)
		public bool isNoDamage()
		{
			// Exact float comparison, true only at precisely full HP.
			if (getHPRate() == 1)
			{
				return true;
			}

			return false;
		}

		public override bool IsDead
		{
			// An overkilled actor is not reported dead. Otherwise the samurai is dead at 0 HP or
			// below, or after it has fled.
			get {
				if (IsOverKill)
				{
					return false;
				}
				return (HP <= 0 || Getaway == true) ? true : false;
			}
		}

		// レベル経験値を0〜1.0の値で取得（UI用）
		public float ExpRatio
		{
			// Progress within the current level. For example, with level 10 at 1000 exp, level 11
			// at 1500 and 1200 held, the ratio is 0.4. At the private cap it is 1.0.
			get
			{
				var lv = Level;
				if (lv < PrivateLevelMax)
				{
					var before = ExpTable.getSamuraiExpFromLevel(lv + 0, Rare, SamuraiPartsLevel);
					var after = ExpTable.getSamuraiExpFromLevel(lv + 1, Rare, SamuraiPartsLevel);
					return (float)(m_Exp - before) / (float)(after - before);
				}
				return 1.0f;
			}
		}
		// 次のレベルまでの経験値取得（UI用）
		public int ExpNeed
		{
			get
			{
				// Experience still needed for the next level; 0 at the private cap.
				var lv = Level;
				if (lv < PrivateLevelMax)
				{
					var after = ExpTable.getSamuraiExpFromLevel(lv + 1, Rare, SamuraiPartsLevel);
					return after - Exp;
				}
				return 0;
			}
		}
		public float getCommandExpRatio(int index)
		{
			return (m_Command[index] != null) ? m_Command[index].ExpRatio : 0.0f;
		}

		public String CueSheetName { get { return m_Data.CueSheetName; } }

		/// <summary>
		/// The sale price comes from text templates. Each partial template has its token replaced
		/// with the current value and is evaluated, and those results plus the rarity factor
		/// replace tokens in the final template. For instance, a level template of Level*10 at
		/// level 30 would evaluate to 300.
		/// </summary>
		public int SellPrice
		{
			get
			{
				//計算式取得
				cConstantsSamuraiSell EvalData = cGameManager.GetInstance().ParamManager.ConstantsSamuraiSell;
				string SellPriceExpression = EvalData.SellPriceExpression;
				string LevelParamExpression = EvalData.LevelParamExpression;
				string GrowParamExpression = EvalData.GrowParamExpression;
				string EquipCompParamExpression = EvalData.EquipCompParamExpression;
				string LuckParamExpression = EvalData.LuckParamExpression;

				//定数取得
				int RareFactor = EvalData.RareFactor[(int)Rare];

				//個別計算用数式作成
				LevelParamExpression = LevelParamExpression.Replace("Level", Level.ToString());
				int LevelParam = cMath.EvaluateInteger(LevelParamExpression);
				GrowParamExpression = GrowParamExpression.Replace("GrowCount", SamuraiPartsLevel.ToString());
				int GrowParam = cMath.EvaluateInteger(GrowParamExpression);
				EquipCompParamExpression = EquipCompParamExpression.Replace("CompCount", EquipCompCount.ToString());
				int EquipCompParam = cMath.EvaluateInteger(EquipCompParamExpression);
				LuckParamExpression = LuckParamExpression.Replace("Luck", SamuraiLuck.ToString());
				int LuckParam = cMath.EvaluateInteger(LuckParamExpression);

				//最終的な数式作成
				SellPriceExpression = SellPriceExpression.Replace("LevelParam", LevelParam.ToString());
				SellPriceExpression = SellPriceExpression.Replace("GrowParam", GrowParam.ToString());
				SellPriceExpression = SellPriceExpression.Replace("EquipCompParam", EquipCompParam.ToString());
				SellPriceExpression = SellPriceExpression.Replace("LuckParam", LuckParam.ToString());
				SellPriceExpression = SellPriceExpression.Replace("RarityParam", RareFactor.ToString());

				//計算結果取得
				int Result = cMath.EvaluateInteger(SellPriceExpression);
				return Result;
			}
		}

		// 分解時のSkillCoinPriceを取得
		public int DisassemblySkillCoinPrice
		{
			// Reward for disassembly. It considers every master entry with the same SortNo, takes
			// their lowest rarity and whether the highest-rarity entry has a slot-5 action, sums
			// experience of visible slots 2 to 4, and takes slot 5's experience when visible.
			// These go to the skill-coin evaluator.
			get
			{
				bool IsInitialSpecialSkill = false;// 初期とら必を計算に入れるか
				int SkillExpSum = 0;				// 特殊技などの鍛錬値の合計
				int SpecialCommandExp = 0;			// 必とら技の鍛錬値

				// 計算用パラメーター
				cSamuraiData[] Samurais = cGameManager.GetInstance().ParamManager.findSamuraiDatas(x => Data.SortNo == x.SortNo);	// 計算対象の侍全てを取得
				eRare MinRare = Samurais.Min(y => y.Rare);																			// 計算対象の侍の中で最も入手時のレアリティの低い侍
				eCommandAction SpecialCommandAction = Samurais.First(x => x.Rare == Samurais.Max(y => y.Rare)).getCommandAction(Special5);	// 最大レアリティの侍の必殺技

				// 初期とら必有無
				IsInitialSpecialSkill = SpecialCommandAction != eCommandAction.None;
			
				// 対象侍が所持する特技などの鍛錬値を計算
				for (int i = 0; i < SAMURAI_COMMAND_MAX; i++)
				{
					cSamuraiCommand CalcParam = null;
					if (i != Special5 && i != Collabo && i != Guard && i != NormalAttack)
					{
						CalcParam = getCommand(i);
					}
					// 侍技の必修、連携、防御、攻撃は計算外
					if (CalcParam != null)
					{
						SkillExpSum += CalcParam.Exp;
					}
				}

				cSamuraiCommand SpecialCommand = getCommand(Special5);
				if (SpecialCommand != null)
				{
					SpecialCommandExp = SpecialCommand.Exp;
				}

				// SkillCoinPriceを計算
				return (int)cMath.Evaluate(cEvalDefineSkillCoin.EvalConvert(MinRare,IsInitialSpecialSkill ,SkillExpSum,SpecialCommandExp));
			}
		}

		//実行判定--------------------------
		// 特定の技が実行出来るか。
		// 技自体も存在しない場合はfalseを返す。
		public bool checkCommandActionUsable(int index)
		{

			// Checks run in order: slot visible, then status effects that block all commands, then
			// physical or magic bans, then per-battle usage, then the collaboration kunoichi, then
			// cost.
			var cmd = getCommand(index);
			if (cmd == null)
			{
				return false;
			}
			// 封印は技自体が使えない
			if (checkBattleStatusIncapacitate())
			{
				return false;
			}
			// 混乱も技自体が使えない
			if (checkBattleStatusConfuse())
			{
				return false;
			}
			// 怒りも技自体が使えない
			if (checkBattleStatusAngry())
			{
				return false;
			}

			var cad = cmd.Data;
			if (cad.AttackType == eAttackType.Physical)
			{
				// 焼物状態は物の行動出来ない
				if (checkBattleStatusBanPhysical())
				{
					return false;
				}
			}
			else if (cad.AttackType == eAttackType.Magic)
			{
				// 法力状態は魔の行動出来ない
				if (checkBattleStatusBanMagic())
				{
					return false;
				}
			}

			if (!cmd.isUsage())
			{
				return false;
			}

			cGameParamManager manager = cGameManager.GetInstance().ParamManager;
			// Uses the player's current kunoichi, not the kunoichi set on this samurai for stat
			// boosts.
			cKunoichi kunoichi = manager.Player.Kunoichi;

			if (index == Collabo) {
				if (Data.QuestData == null) {
					return false;
				}
				if (Data.QuestData.CollaboQuestKunoichi != kunoichi.ID) {
					return false;
				}
			}

			switch (cad.CostType)
			{
				case eCommandCostType.CP:
					if (MP < getCommandMp(index)) {
						return false;
					}
					break;
				case eCommandCostType.HP:
					// HP and kunoichi costs need strictly more than the cost, so paying them can
					// never bring the payer to 0. CP needs only at least the cost.
					if (HP <= getCommandMp(index)) {
						return false;
					}
					break;
				case eCommandCostType.KunoichiCP:
					if (kunoichi.MP <= getCommandMp(index)) {
						return false;
					}
					break;
				default:
					// 何もしない
					break;
			}

			return true;
		}

		// 特定の技に必要なMPを取得
		public int getCommandMp(int index)
		{
			// The cost depends on cost type. HP cost is a percentage of HPMax; for example, HPMax
			// 2000 and a value of 15 give 300. CP cost is scaled by the battle reduce rate; for
			// example, 40 × 0.75 gives 30. Out-of-range or hidden slots cost 0.
			if (index >= 0 && index < SAMURAI_COMMAND_MAX)
			{
				cGameParamManager manager = cGameManager.GetInstance().ParamManager;
				eCommandAction action = getCommandAction(index, false);

				float mulrate = getBattleStatusReduceCPRate();

				if (action != eCommandAction.None)
				{
                    //技情報取得
					cCommandActionData data = manager.getCommandActionData(action);
                    //CPMaxの割合から体力を消費
                    switch (data.CostType)
                    {
						case eCommandCostType.HP:
							int HPValue = (int)((float)this.HPMax * (float)data.MP / 100.0f);
							return HPValue;
                        case eCommandCostType.CP:
							int MPValue = (int)((float)data.MP * mulrate);
							return MPValue;
						case eCommandCostType.KunoichiCP:
						default:
							return (int)data.MP;
					}
				}
			}
			return 0;
		}

		// 特定の技の能力効果量を取得
		public int getCommandActionParam(eCommandAction id)
		{
			// Looks up the command by action id; its parameter depends on the command's current
			// training level.
			if (id == eCommandAction.None)
			{
				return 0;
			}
			cSamuraiCommand cmd = getCommand(id);
			if (cmd == null)
			{
				return 0;
			}
			return cmd.getParam();// 侍スキルの現在の鍛錬値も関係するので、値が変動する
		}

		// 攻撃可能（物理、魔法、必殺などの全攻撃のカウンターで使う予定・・・なのだよ）
		public bool enableAllAttack()
		{
			// 死んでいるのは当然だめ。
			if (IsDead)
			{
				return false;
			}
			// バン状態はだめ。
			if (checkBattleStatusBanPhysical())
			{
				return false;
			}
			// 封印もだめ。
			if (checkBattleStatusIncapacitate())
			{
				return false;
			}
			// 混乱もだめ。
			if (checkBattleStatusConfuse())
			{
				return false;
			}
			// 恐怖もだめ。
			if (checkBattleStatusFear())
			{
				return false;
			}
			// 翁もだめ。
			if (checkBattleStatusAge())
			{
				return false;
			}
			// 衰弱もだめ。
			if (checkBattleStatusDebility())
			{
				return false;
			}
			// 怒りもだめ。
			if (checkBattleStatusAngry())
			{
				return false;
			}
			// 倒れ状態だめ。
			if (Down)
			{
				return false;
			}
			if (Stun)
			{
				return false;
			}
			return true;
		}

		public override float getAbsorptionElement(eElement e)
		{
			// The master stores percentages; for example, 50 becomes 0.5. The check methods report
			// any positive rate.
			return m_Data.getAbsorptionElement(e) * 0.01f;
		}

		public override bool checkAbsorptionElement(eElement e)
		{
			return getAbsorptionElement(e) > 0;
		}

		public override float getReflexElement(eElement e)
		{
			return m_Data.getReflexElement(e) * 0.01f;
		}

		public override bool checkReflexElement(eElement e)
		{
			return getReflexElement(e) > 0;
		}

		// 起節速度低下を取得する
        public override float getResistDown()
        {
			return m_Data.ResistDown;
        }

		// バトル用Init
		public void initializeSamuraiCommandUsage()
		{
			// Every constructor fills all seven slots, so the loop has no null check.
			foreach (var command in m_Command)
			{
				command.initializeUsage();
			}
		}
		// 侍コマンド使用
		public void countUseSamuraiCommand(int index)
		{
			// Slots above the collaboration slot are ignored, and empty slots are skipped.
			if (index >= Collabo + 1)
			{
				return;
			}
			var command = m_Command[index];
			if (command == null)
			{
				return;
			}
			command.countUse();
		}
		// 侍コマンド使用済み判定
		public bool checkUsageSamuraiCommand(int index)
		{
			if (index >= Collabo + 1)
			{
				return false;
			}
			var command = m_Command[index];
			if (command == null)
			{
				return false;
			}
			return command.isUsage();
		}
		// 侍コマンド使用率取得
		public float getUsageSamuraiCommandRate(int index)
		{
			if (index >= Collabo + 1)
			{
				return 0;
			}
			var command = m_Command[index];
			if (command == null)
			{
				return 0;
			}
			return command.getUsageRate();
		}

		// バトル参戦クノイチ設定（参加しないときはnull）
		public void setKunoichi(cKunoichi kunoichi)
		{
			// Set to null when the kunoichi is not in battle, which turns every kunoichi
			// multiplier back to 1.0.
			m_kunoichi = kunoichi;
		}

        // 装備品をコピーする
        public void setEquipItems(cSamurai samurai)
        {
            // Copies the item flags and the stage from another samurai, then recomputes bonuses.
            for (int i = 0; i < m_EquipItems.Length; ++i)
            {
                m_EquipItems[i] = samurai.m_EquipItems[i];
            }

            m_EquipCompCount = samurai.m_EquipCompCount;
            calcEquipItemParam();
        }

		/// <summary>
		/// Builds the next evolution as a fresh serial-0 samurai carrying over level, parts level,
		/// equipment, luck and a copy of the additive growth. A copy of the weapon marked
		/// unequipped is attached. Experience, runes and command levels are not carried over.
		/// Returns null when no next master exists.
		/// </summary>
		public cSamurai createEvolution()
		{
			var manager = cGameManager.GetInstance().ParamManager;
			var nextData = manager.getSamuraiData(Data.NextId);
			if (nextData == null)
			{
				return null;
			}
			var newData = new cSamurai(nextData, 0);
			newData.Level = Level;
			newData.SamuraiPartsLevel = SamuraiPartsLevel;
			newData.setEquipItems(this);
			newData.SamuraiLuck = SamuraiLuck;
			newData.Additive = new cSamuraiAdditiveParam(Additive);
			if (getWeapon() != null)
			{
				var weapon = new cWeapon(getWeapon());
				weapon.Equip = false; // 強化素材になる
				newData.setWeapon(weapon);
			}


			return newData;
		}

		// 戦闘力
		public override int TotalPower
		{
			// Weighted sum of the fourteen buffed stats, using HPMax and MPMax rather than current
			// values, truncated to int.
			get
			{
                //戦闘力　=　（体力×S?体力）＋（チャクラ×S?チャクラ）＋（物攻×S?物攻）＋（物防御×S?物防御）＋（魔攻×S?魔攻）＋（魔防御×S?魔防御）＋（機敏×S?機敏）＋（幸運×S?幸運）＋（信望 × S信望）＋（意志 × S意志）＋（特攻力 × S特攻力）＋ （特防力 × S特防力）＋ （特魔力 × S特魔力）＋（特魔防 × S特魔防）
                float total = m_Constants.getPowerRate(eBattleParameter.Hp) * HPMax;
				total += m_Constants.getPowerRate(eBattleParameter.Mp) * MPMax;

				total += m_Constants.getPowerRate(eBattleParameter.Atk) * Atk;
				total += m_Constants.getPowerRate(eBattleParameter.Def) * Def;
				total += m_Constants.getPowerRate(eBattleParameter.MAtk) * MAtk;
				total += m_Constants.getPowerRate(eBattleParameter.MDef) * MDef;

				total += m_Constants.getPowerRate(eBattleParameter.Agi) * Agi;
				total += m_Constants.getPowerRate(eBattleParameter.Luck) * Luck;

				total += m_Constants.getPowerRate(eBattleParameter.Faith) * Faith;
				total += m_Constants.getPowerRate(eBattleParameter.Care) * Care;

				total += m_Constants.getPowerRate(eBattleParameter.Sp_Atk) * Sp_Atk;
				total += m_Constants.getPowerRate(eBattleParameter.Sp_Def) * Sp_Def;
				total += m_Constants.getPowerRate(eBattleParameter.Sp_MAtk) * Sp_MAtk;
				total += m_Constants.getPowerRate(eBattleParameter.Sp_MDef) * Sp_MDef;

				return (int)total;
			}
		}

		// 数値をIDで取ってくる
		public int getBattleParameter(eBattleParameter bp)
		{
			// Current HP and MP are returned; any parameter not listed in the switch gives 0.
			switch (bp)
			{
				case eBattleParameter.Hp:
					return HP;
				case eBattleParameter.Mp:
					return MP;
				case eBattleParameter.Atk:
					return Atk;
				case eBattleParameter.Def:
					return Def;
				case eBattleParameter.MAtk:
					return MAtk;
				case eBattleParameter.MDef:
					return MDef;
				case eBattleParameter.Agi:
					return Agi;
				case eBattleParameter.Luck:
					return Luck;
				case eBattleParameter.Care:
					return Care;
				case eBattleParameter.Sp_Atk:
					return Sp_Atk;
				case eBattleParameter.Sp_Def:
					return Sp_Def;
				default:
					return 0;
			}
		}


		public cSkillLearnConditionData[] GetSkillLearnConditionData()
		{
			// One lookup per master ID, kept in the same order. IsEnableSkillLearnConditionData is
			// true if any ID is positive.
			var idx = m_Data.SkillLearnConditionID;
			var data = new cSkillLearnConditionData[idx.Length];
			var manager = cGameManager.GetInstance().ParamManager;
			for (int i = 0; i < idx.Length; i++)
			{
				data[i] = manager.getSkillLearnConditionData(idx[i]);
			}
			return data;
		}

		public bool IsEnableSkillLearnConditionData()
		{
			var idx = m_Data.SkillLearnConditionID;
			foreach (var id in idx)
			{
				if (id > 0)
				{
					return true;
				}
			}

			return false;
		}

		private int GetGradeUpBonusCp()
		{
			// Cumulative CP bonus by stage. For example, stage 7 or above collects both
			// GradeUp3BonusCp and GradeUp7BonusCp.
			var constData = cGameManager.GetInstance().ParamManager.ConstantsSamuraiLevelupData;
			var gradeUp = 0;
			if (EquipCompCount >= SamuraiGradeUpBonus1)
			{
				gradeUp += constData.GradeUp3BonusCp;
			}
			if (EquipCompCount >= SamuraiGradeUpBonus2)
			{
				gradeUp += constData.GradeUp7BonusCp;
			}
			return gradeUp;
		}




		// 連携技取得
		public eCommandAction getCollaboCommandAction()
		{
			// These three wrappers apply the general slot checks to the collaboration slot.
			return getCommandAction(Collabo);
		}

		// 連携技使用判定
		public bool checkCollaboCommandActionUsable()
		{
			return checkCommandActionUsable(Collabo);
		}

		// 特定の技の使用済み判定を取得
		public float getUsageCollaboCommandRate()
		{
			return getUsageSamuraiCommandRate(Collabo);
		}

		// 汎用パラ演算 AttackMAttack等を計算する
		private float FixedBaseParam(eBattleParameter bp, int param, int additive, int equip_item_param, float type_mag)
		{
			// Agility and Care use their own parts and growth tables; every other stat uses the
			// generic tables with the master's growth type.
			float partsMag;
			float growMag;
			switch(bp)
			{
				case eBattleParameter.Agi:
					partsMag = ExpTable.getSamuraiPartsLevelAgilityMag(m_SamuraiPartsLevel);
					growMag = ExpTable.getSamuraiAgilityGrowthParam(Level, m_Data.Rare);
					break;
				case eBattleParameter.Care:
					partsMag = ExpTable.getSamuraiPartsLevelCareMag(m_SamuraiPartsLevel);
					growMag = ExpTable.getSamuraiCareGrowthParam(Level, m_Data.Rare);
					break;
				default:
					partsMag = ExpTable.getSamuraiPartsLevelMag(m_SamuraiPartsLevel);
					growMag = ExpTable.getSamuraiGrowthParam(Level, m_Data.Rare, m_Data.GrowthType);
					break;
			}
			// The stat formula is a text template from the constants table. Each SS_ placeholder
			// is replaced with the number's text; the fractional ones are written in the invariant
			// culture, as the evaluator reads them.
			var ceq = ConstData.ParamExpression;
			ceq = ceq.Replace("SS_Param", param.ToString());
			ceq = ceq.Replace("SS_GrowValue", growMag.ToString(System.Globalization.CultureInfo.InvariantCulture));
			ceq = ceq.Replace("SS_PartsBonus", partsMag.ToString(System.Globalization.CultureInfo.InvariantCulture));
			ceq = ceq.Replace("SS_EquipItemParam", equip_item_param.ToString());
			ceq = ceq.Replace("SS_TypeMag", type_mag.ToString(System.Globalization.CultureInfo.InvariantCulture));
			// 丸めはしないでおく
			return (float)cMath.Evaluate(ceq) + additive;
		}

		// 汎用パラ演算 AttackMAttack等を計算する
		private int FixedParam(eBattleParameter bp, int param, int additive, int equip_item_param, int weapon_param, float type_mag, float kunoichiGrade_mag, float trap_mag = 1f, float down_rate =1f)
		{
			// Convenience overload for stats without runes; it passes a rune value of 0.
			float fixedbaseparam = FixedBaseParam(bp, param, additive, equip_item_param, type_mag);
			return FixedParam(fixedbaseparam, bp, weapon_param, kunoichiGrade_mag, 0, trap_mag, down_rate);
		}

		private int FixedParam(float fixedbaseparam, eBattleParameter bp, int weapon_param, float kunoichiGrade_mag, int rune_param, float trap_mag = 1f, float down_rate = 1f)
		{
			// The cast truncates toward zero. For example, 937.9 becomes 937.
			int ret = (int)( ( fixedbaseparam + rune_param + weapon_param ) * trap_mag * kunoichiGrade_mag );
			return ret;
		}

		#region atlas

		/// <summary>
		/// Atlas calls are passed straight to the master data; getAtlas returns null until the
		/// atlas asset is loaded.
		/// </summary>
		public IEnumerator loadAtlas(bool DLCDownloadMode = false)
		{
			return m_Data.loadAtlas(DLCDownloadMode);
		}

		public void releaseAtlas()
		{
			m_Data.releaseAtlas();
		}

		public UIAtlas getAtlas()
		{
			return (m_Data.AtlasAsset != null) ? m_Data.AtlasAsset.UIAtlas : null;
		}

		public Vector2 getAtlasSize(string key)
		{
			return m_Data.getAtlasSize(key);
		}


		public IEnumerator loadThumbAtlas(bool DLCDownloadMode = false)
		{
			return m_Data.loadThumbAtlas(DLCDownloadMode);
		}

		public void releaseThumbAtlas()
		{
			m_Data.releaseThumbAtlas();
		}

		public UIAtlas getThumbAtlas()
		{
			return m_Data.getThumbAtlas();
		}

		public Vector2 getThumbAtlasSize(string key)
		{
			return m_Data.getThumbAtlasSize(key);
		}

		public void AddReferenceAtlas()
		{
			m_Data.AddReferenceAtlas();
		}

		public void AddReferenceThumbAtlas()
		{
			m_Data.AddReferenceThumbAtlas();
		}

		#endregion

		#region type
		/// <summary>
		/// Chooses one of the master's non-None types uniformly at random with Random.Range(0,
		/// idx). With no types, idx is 0 and the cleared first element is used. HP is refilled
		/// because the type multiplier changes HPMax.
		/// </summary>
		public void initSamuraiType()
		{
			int idx = 0;
			var samuraiType = new eSamuraiType[7];
			Array.Clear(samuraiType, 0, 7);
			foreach (var t in m_Data.SamuraiTypes)
			{
				if (t != eSamuraiType.None)
				{
					samuraiType[idx] = t;
					++idx;
				}
			}
			int random = UnityEngine.Random.Range(0, idx);

			m_SamuraiType = samuraiType[random];

            initializeHP();
		}
		#endregion

		#region actor

		// アクター名
		public string ActorPath
		{
			get { return Data.getActorPath(this); }
		}

		// 経験値加算
		// 戻り値はレベルアップ数
		public int addExp(int exp)
		{
			// Adds experience, capping the total at the amount needed for the private cap, then
			// raises Level one step at a time while the threshold is met. For example, level 5
			// holding 400 plus 300 gives 700, which reaches level 6 at 500 but not level 7 at 800,
			// so it returns 1. At the cap nothing is added.
			var levelUp = 0;
			var lv = Level;
			if (lv < PrivateLevelMax)
			{
				var expNeed = ExpTable.getSamuraiExpFromLevel(PrivateLevelMax, Rare, SamuraiPartsLevel);
				exp += m_Exp;
				if (exp > expNeed)
					exp = expNeed;

				m_Exp = exp;
				while (Level < PrivateLevelMax && exp >= ExpTable.getSamuraiExpFromLevel(Level + 1, Rare, SamuraiPartsLevel))
				{
					Level += 1;
					levelUp++;
				}
			}
			
			if (levelUp > 0)
				updateQuestOpen();
			
			return levelUp;
		}

		// 経験値を加算した場合のレベルを取得
		public int checkLevelUp(int exp)
		{
			// Same stepping as addExp without changing state or capping the total; returns the
			// resulting level.
			var lv = Level;
			if (lv < PrivateLevelMax)
			{
				exp += m_Exp;
				while (lv < PrivateLevelMax && exp >= ExpTable.getSamuraiExpFromLevel(lv + 1, Rare, SamuraiPartsLevel))
				{
					lv += 1;
				}
			}
			return lv;
		}

		// 侍パーツレベルアップ
		public int addSamuraiPartsCount(int partsCount)
		{
			// Same scheme for parts: the count is capped at the private maximum's requirement and
			// the level steps while thresholds are met. The level field is raised directly, so the
			// slot-5 override is refreshed when getCommandAction next reads that slot.
			int ret = 0;
			if (m_SamuraiPartsLevel < PrivateSamuraiPartsLevelMax)
			{
				int max = ExpTable.getSamuraiPartsCountFromLevel(PrivateSamuraiPartsLevelMax, Rare);
				partsCount += m_SamuraiPartsCount;
				if (partsCount > max)
				{
					partsCount = max;
				}
				m_SamuraiPartsCount = partsCount;

				while (m_SamuraiPartsLevel < PrivateSamuraiPartsLevelMax && partsCount >= ExpTable.getSamuraiPartsCountFromLevel(m_SamuraiPartsLevel + 1, Rare))
				{
					m_SamuraiPartsLevel++;
					ret++;
				}
			}
			return ret;
		}
		// 新規獲得　新規のサンプルデータではfalseで調整
		public bool IsNewSerial { get { return m_IsNewSerial; } set { m_IsNewSerial = value; } }
		public bool IsNew
		{
			// The getter is true if either the master or this instance is flagged. Setting true
			// marks only this instance, and setting false clears both.
			get { return m_Data.IsNew || m_IsNewSerial; }
			set
			{
				if (value)
				{
					m_IsNewSerial = true;
				}
				else
				{
					m_Data.IsNew = m_IsNewSerial = false;
				}
			}
		}
		public override void UpdateBattleStatus(int care, bool isReserved)
		{
			// The care value passed in is replaced with this samurai's buffed Care before the base
			// class runs.
			care = Care;
			base.UpdateBattleStatus(care, isReserved);
		}
		public override int UpdateBattleStatusPoison(int care = 0)
		{
			care = Care;
			return base.UpdateBattleStatusPoison(care);
		}
		public override void UpdateBattleStatusKunoichiCommand(int care = 0)
		{
			care = Care;
			base.UpdateBattleStatusKunoichiCommand(care);
		}
		/// <summary>
		/// Clearing the master's quest enables the special, and clearing its collaboration quest
		/// enables the cooperate action.
		/// </summary>
		public void checkSpecialCommand(int quest_id) {
			if (Data.QuestData == null) {
				return;
			}
			if (Data.QuestData.QuestID == quest_id) {
				m_SpecialCommandEnable = true;
            }
			if (Data.QuestData.CollaboQuestID == quest_id) {
				m_CooperateAction = true;
			}
        }
		public eRare getRareMax()
		{
			return GetRareMax(m_Data);
		}

		// 最大レアリティを取得
		// 見つからない場合はLevel1を返します
		public static eRare GetRareMax(cSamuraiData _data)
		{
			var next = GetRareMaxSamuraiData(_data);

			// Returns Level1 when the chain yields null, which happens only for null input.
			return next == null ? eRare.Level1 : next.Rare;
		}

		// 最大レアリティを持ったパラメータを取得
		public static cSamuraiData GetRareMaxSamuraiData(cSamuraiData _data)
		{
			// Follows NextId until an entry has no successor or the lookup fails, and returns the
			// last entry found.
			var manager = cGameManager.GetInstance().ParamManager;

			var next = _data;

			while (next != null)
			{
				if (next.NextId == eSamurai.None)
				{
					break; // これ以上進化先がないので終了
				}
				var data = manager.getSamuraiData(next.NextId);
				if (data == null)
				{
					break;
				}
				next = data;
			}
			return next;
		}

		// デバック用
		// パーツ（0は成長させない)とステータス値の成長値を設定可能にし
		// 侍の成長状態を任意に最大化する（注意：ステータス成長は加算なので、試練と併用するとやばい数値になる可能性があるので設定はオプション扱い）
		public void setMax(int rank = -1, bool paramUp = false)
		{
            //コイン技は除外
            if (Data.FeedType != eFeedType.None)
            {
                return;
            }
			m_SamuraiPartsCount = 0;
			m_SamuraiPartsLevel = 0;

			int partsMax = PrivateSamuraiPartsLevelMax;
			if (0 <= rank && rank < partsMax)
			{
				partsMax = rank;
			}
			// Parts are set before experience because PrivateLevelMax and the experience table
			// both depend on parts level.
			addSamuraiPartsCount(ExpTable.getSamuraiPartsCountFromLevel(partsMax, Rare));

			// 幸運
			SamuraiLuck = SamuraiLuckMax;
		
			if (paramUp)
			{
				Additive.SetAllMax();
			}
			else
			{
				Additive.Clear();
			}

			//経験値を制限Lvまで上げたらレベルchange

			m_Exp = 0;
			Level = 1;
			addExp(ExpTable.getSamuraiExpFromLevel(PrivateLevelMax, Rare, SamuraiPartsLevel));

			// 試練
			m_EquipCompCount = 0;
			// If the max stage is -1 or 0, the loop does nothing. Each setEquipComp recomputes the
			// bonuses, then all six items are equipped.
			int maxCheck = EquipCompCountMax;
            //装着中の武具段階を最大段階まで繰り返す
			while (m_EquipCompCount < maxCheck)
				setEquipComp();

			// 武具
			for (int i = 0; i < 6; ++i)
			{
				setEquipItem(i, true, false);
			}

			// 奥義
			m_SpecialCommandEnable = ( m_Data.SpecialCommandQuest != 0 );

			// 連携技
			m_CooperateAction = ( m_Data.ColloboCommandQuest != 0 );

			// 技
			foreach (var cmd in m_Command)
			{
				if (cmd != null)
				{
					cmd.setMax();
				}
			}
		}


		// アトム作成
		public cSamuraiAtom convertToAtom()
		{
			// Mirror of the atom constructor. Level and luck are decoded through their properties
			// and the weapon is stored as its serial; no rune, additive or training fields are
			// set.
			var atom = new cSamuraiAtom();
			atom.m_Serial = this.Serial;
			atom.m_ID = this.ID;
			atom.m_Friend = this.m_Friend;
			atom.m_Guest = this.m_Guest;
			atom.m_WeaponSerial = m_Weapon != null ? m_Weapon.Serial : 0;

			atom.m_SamuraiType = this.m_SamuraiType;
			atom.m_Level = this.Level;
			atom.m_Exp = this.Exp;
			atom.m_SamuraiPartsLevel = this.m_SamuraiPartsLevel;
			atom.m_SamuraiPartsCount = this.m_SamuraiPartsCount;
			atom.m_Team = this.m_Team;
			atom.m_SamuraiLuck = this.SamuraiLuck;

			atom.m_EquipCompCount = this.m_EquipCompCount;
			for (int i = 0; i < SAMURAI_COMMAND_MAX; ++i)
			{
				atom.m_CommandLevel[i] = this.m_Command[i].Level;
				atom.m_CommandExp[i] = this.m_Command[i].Exp;
			}
			for (int i = 0; i < 6; ++i)
			{
				atom.m_EquipItems[i] = this.m_EquipItems[i];
			}

			atom.m_SpecialCommandEnable = m_SpecialCommandEnable;
			atom.m_CustomCommand = m_CustomCommand;
			atom.m_CooperateAction = m_CooperateAction;
			return atom;
		}

		public void updateMPAtQuestStart() {
			var manager = cGameManager.GetInstance().ParamManager.BattleConstantsData;
			// Start-of-battle MP as a percentage of MPMax for the weapon type. The multiplication
			// happens first, so 199 × 30 / 100 truncates to 59.
			MP = MPMax * manager.GetChakraInitialValue(WeaponType) / 100;
		}
		public void updateMPAtPvPStart() {
			var manager = cGameManager.GetInstance().ParamManager.BattleConstantsData;
			MP = MPMax * manager.GetPvpChakraInitialValue(WeaponType) / 100;
		}
		public void updateMPAtTowerStart() {
			// No tower roster leaves MP unchanged. A samurai missing from the roster starts at the
			// tower percentage, and a roster member resumes its saved TowerMP, clamped by the MP
			// setter.
			var player = cGameManager.GetInstance().ParamManager.Player;
			if (player.TowerMember == null) {
				return;
			}
			var idx = player.TowerMember.FindMemberIndex(Serial);
			if (idx < 0) {
				var manager = cGameManager.GetInstance().ParamManager.BattleConstantsData;
				MP = MPMax * manager.GetTowerChakraInitialValue(WeaponType) / 100;
			} else {
				MP = TowerMP;
			}
		}
		public void cureTowerMP() {
			var manager = cGameManager.GetInstance().ParamManager.BattleConstantsData;
			// Raises saved tower MP to the tower start level when below it; it never lowers it.
			var mpMax = MPMax * manager.GetTowerChakraInitialValue(WeaponType) / 100;
			if (m_TowerMP < mpMax) {
				m_TowerMP = mpMax;
			}
		}
		// 成長限界（仕様書記載）
		public bool checkGrowthLimit()
		{
			// True only when level, every visible command in slots 2 to 6, additive growth and
			// luck are all at their maximums.
			if (!isLevelMax)
			{
				return false;
			}

			for (int i = Command2; i <= Collabo; i++)
			{
				cSamuraiCommand samurai_command = getCommand(i);

				if (samurai_command == null)
				{
					continue;
				}

				if (samurai_command.Action == eCommandAction.None)
				{
					continue;
				}

				if (!samurai_command.isLevelMax)
				{
					return false;
				}
			}

			if (!Additive.checkAllMax())
			{
				return false;
			}

			if (!isSamurailuckMax())
			{
				return false;
			}

			return true;
		}


		private String getCommandDemoName(String key)
		{
			// Looks up the text for the key, then applies this samurai's actor-specific demo
			// remapping if one exists.
			String name = Text.Get(key);
			var sd = Data.getSwitchSamuraiActorData(this);
			if (sd != null && sd.Demo.ContainsKey(name))
			{
				name = sd.Demo[name];
			}
			return name;
		}

		public String getCommandDemoNameSolo(eCommandAction ca)
		{
			cCommandActionData cad = cGameManager.GetInstance().ParamManager.getCommandActionData(ca);
			return cad.DemoSolo;
		}

		public String getCommandDemoNamePvpPlayer(eCommandAction ca)
		{
			cCommandActionData cad = cGameManager.GetInstance().ParamManager.getCommandActionData(ca);
			return cad.DemoPVPParty;
		}

		public String getCommandDemoNamePvpRival(eCommandAction ca)
		{
			cCommandActionData cad = cGameManager.GetInstance().ParamManager.getCommandActionData(ca);
			return cad.DemoEnemy;
		}

		public String getCommandDemoNameSoloSeries(eCommandAction ca)
		{
			cCommandActionData cad = cGameManager.GetInstance().ParamManager.getCommandActionData(ca);
			return cad.DemoSoloSeries;
		}

		public String getCommandDemoNamePvpPlayerSeries(eCommandAction ca)
		{
			cCommandActionData cad = cGameManager.GetInstance().ParamManager.getCommandActionData(ca);
			return cad.DemoPVPPartySeries;
		}

		public String getCommandDemoNamePvpRivalSeries(eCommandAction ca)
		{
			cCommandActionData cad = cGameManager.GetInstance().ParamManager.getCommandActionData(ca);
			return cad.DemoEnemySeries;
		}

		public String getConfuseCommandDemoNameSolo()
		{
			// The confuse demos use the confuse action for this samurai's weapon type.
			eCommandAction ca = cBattleCalcCommon.getCommandActionConfuse(WeaponType);
			return getCommandDemoNameSolo(ca);
		}

		public String getConfuseCommandDemoNamePvpPlayer()
		{
			eCommandAction ca = cBattleCalcCommon.getCommandActionConfuse(WeaponType);
			return getCommandDemoNamePvpPlayer(ca);
		}

		public String getConfuseCommandDemoNamePvpRival()
		{
			eCommandAction ca = cBattleCalcCommon.getCommandActionConfuse(WeaponType);
			return getCommandDemoNamePvpRival(ca);
		}

		public eWeapon WeaponWithDefault
		{
			// With no weapon equipped, the first weapon of the weapon type is returned, and
			// Staff001 is used for any type not listed.
			get
			{
				if (Weapon == eWeapon.None)
				{
					switch (WeaponType)
					{
						case eWeaponType.Sword:
							return eWeapon.Sword001;
						case eWeaponType.Axe:
							return eWeapon.Axe001;
						case eWeaponType.Spear:
							return eWeapon.Spear001;
						case eWeaponType.Bow:
							return eWeapon.Bow001;
						case eWeaponType.Gun:
							return eWeapon.Gun001;
						default:
							return eWeapon.Staff001;
					}
				}
				return Weapon;
			}
		}
		#endregion
	}
}
