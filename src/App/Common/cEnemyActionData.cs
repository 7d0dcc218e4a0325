/*
 * Holds one enemy action's definition, read from a binary record, and answers battle-logic
 * questions about it. load fills the fields in a fixed order after base.load has consumed the
 * fields shared with other action types. The is… properties classify the action from its icon,
 * target range, attack type and added status. The buff and debuff properties also look the added
 * status up through the game manager's ParamManager on every read. AttackSeriesRandom draws a
 * fresh Unity random value each time it is read, so repeated reads can disagree.
 */
using System;
using UnityEngine;

namespace Samurai.App.Common
{
	/// <summary>
	/// 敵アクションデータ
	/// </summary>
	public class cEnemyActionData : cActionCommonData
	{
		/// <summary>ターゲット選択数の最大値</summary>
		private static int SelectTargetMax = 5;

		/// <summary>スキルアクションID</summary>
		private eEnemyAction m_ID;
		/// <summary>プロパティ:スキルアクションID</summary>
		public eEnemyAction ID { get { return m_ID; } }
		/// <summary>プロパティ:スキルアクションID(数値)</summary>
		public override int intID { get { return (int)this.ID; } }

		/// <summary>名前</summary>
		private string m_Name;
		/// <summary>プロパティ:名前</summary>
		public override string Name { get { return m_Name; } }

		/// <summary>アクションの効果属性</summary>
		private eEnemyActionEffect m_EnemyActionEffect;
		/// <summary>プロパティ:アクションの効果属性</summary>
		public eEnemyActionEffect EnemyActionEffect { get { return m_EnemyActionEffect; } }

		/// <summary>威力</summary>
		private ushort m_Power;
		/// <summary>プロパティ:威力</summary>
		public ushort Power { get { return this.m_Power; } }

		/// <summary>付加する効果</summary>
		private eBattleStatus m_AddStatus;
		/// <summary>プロパティ:付加する効果</summary>
		public eBattleStatus AddStatus { get { return this.m_AddStatus; } }

		/// <summary>付加する効果値</summary>
		private ushort m_AddStatusParam;
		/// <summary>プロパティ:付加する効果値</summary>
		public ushort AddStatusParam { get { return this.m_AddStatusParam; } }

		/// <summary>付加する効果のターン</summary>
		private ushort m_AddStatusTurn;
		/// <summary>プロパティ:付加する効果のターン</summary>
		public ushort AddStatusTurn { get { return this.m_AddStatusTurn; } }

		/// <summary>PVファイルに除外されるかどうか</summary>
		private bool m_ExclusionDemo;
		/// <summary>プロパティ:PVファイルに除外されるかどうか</summary>
		public bool ExclusionDemo { get { return this.m_ExclusionDemo; } }

		/// <summary>属性耐性を貫通するかどうか</summary>
		private bool m_EnableResistElement;
		/// <summary>プロパティ:属性耐性を貫通するかどうか</summary>
		public bool EnableResistElement { get { return this.m_EnableResistElement; } }

		/// <summary>Buff無効を貫通するかどうか</summary>
		private bool m_EnableBuff;
		/// <summary>プロパティ:Buff無効を貫通するかどうか</summary>
		public bool EnableBuff { get { return this.m_EnableBuff; } }

		/// <summary>ダメージ無効を貫通するかどうか</summary>
		private bool m_EnableInvalidDamage;
		/// <summary>プロパティ:ダメージ無効を貫通するかどうか</summary>
		public bool EnableInvalidDamage { get { return this.m_EnableInvalidDamage; } }

		/// <summary>物理ダメージ無効を貫通するかどうか</summary>
		private bool m_EnableInvalidPhysical;
		/// <summary>プロパティ:物理ダメージ無効を貫通するかどうか</summary>
		public bool EnableInvalidPhysical { get { return this.m_EnableInvalidPhysical; } }

		/// <summary>魔法ダメージ無効を貫通するかどうか</summary>
		private bool m_EnableInvalidMagic;
		/// <summary>プロパティ:魔法ダメージ無効を貫通するかどうか</summary>
		public bool EnableInvalidMagic { get { return this.m_EnableInvalidMagic; } }

		/// <summary>Debuff無効を貫通するかどうか</summary>
		private bool m_EnableInvalidDebuff;
		/// <summary>プロパティ:Debuff無効を貫通するかどうか</summary>
		public bool EnableInvalidDebuff { get { return this.m_EnableInvalidDebuff; } }

		/// <summary>異常状態無効を貫通するかどうか</summary>
		private bool m_EnableInvalidBadStatus;
		/// <summary>プロパティ:異常状態無効を貫通するかどうか</summary>
		public bool EnableInvalidBadStatus { get { return this.m_EnableInvalidBadStatus; } }

		/// <summary>ダウン系状態異常に有効かどうか</summary>
		public bool EnableDown { get { return true; } }

		/// <summary>付加効果の確率</summary>
		private ushort m_AddStatusRate;
		/// <summary>プロパティ:付加効果の確率</summary>
		public ushort AddStatusRate { get { return this.m_AddStatusRate; } }

		/// <summary>効果の適用条件武器種</summary>
		private eDispSamuraiType m_TargetSamuraiType;
		/// <summary>プロパティ:効果の適用条件武器種</summary>
		public eDispSamuraiType TargetSamuraiType { get { return this.m_TargetSamuraiType; } }

		/// <summary>効果の適用条件武器種</summary>
		private eWeaponType m_TargetWeaponType;
		/// <summary>プロパティ:効果の適用条件武器種</summary>
		public eWeaponType TargetWeaponType { get { return this.m_TargetWeaponType; } }

		/// <summary>効果の適用条件ステータス</summary>
		private eBattleParameter m_TargetBattleParameter;
		/// <summary>プロパティ:効果の適用条件ステータス</summary>
		public eBattleParameter TargetBattleParameter { get { return this.m_TargetBattleParameter; } }

		/// <summary>効果の適用条件敵キャラ</summary>
		private eEnemy m_TargetEnemyID;
		/// <summary>プロパティ:効果の適用条件敵キャラ</summary>
		public eEnemy TargetEnemyID { get { return this.m_TargetEnemyID; } }

		/// <summary>プロパティ:HP消費量</summary>
		public int CPCost { get { return this.m_MP; } }

		/// <summary>プロパティ:HP消費判定フラグ</summary>
		public bool HPCostFlag { get { return this.FlagHP; } }

		/// <summary>ターゲット選択</summary>
		private eSelectTarget[] m_SelectTarget = new eSelectTarget[cEnemyActionData.SelectTargetMax];
		/// <summary>プロパティ:ターゲット選択</summary>
		public eSelectTarget[] SelectTarget { get { return this.m_SelectTarget; } }

		/// <summary>プロパティ:属性反射壁にする属性</summary>
		private bool[] m_ReflexWallElement = new bool[(int)eElement.Max];
		/// <summary>プロパティ:属性反射壁にする属性</summary>
		public bool[] ReflexWallElement { get { return this.m_ReflexWallElement; } }

		/// <summary>プロパティ:属性反射壁の反射回数</summary>
		private int m_ReflexWallCount;
		/// <summary>プロパティ:属性反射壁の反射回数</summary>
		public int ReflexWallCount { get { return this.m_ReflexWallCount; } }

		/// <summary>プロパティ:属性反射壁の発動確率</summary>
		private int m_ReflexWallRate;
		/// <summary>プロパティ:属性反射壁の発動確率</summary>
		public int ReflexWallRate { get { return this.m_ReflexWallRate; } }


		/// <summary>パラメータマネージャー</summary>
		private cGameParamManager ParamManager { get { return cGameManager.GetInstance().ParamManager; } }


		/// <summary>
		/// Decides whether a series attack triggers on this read. The action needs a series type
		/// and one of five attack-like icons, and then it must pass a percentage roll.
		/// </summary>
		public bool AttackSeriesRandom
		{
			get
			{
				// Reads the icon once so the five comparisons below all test the same value.
				eCommandActionIcon activeEnemyActionIcon = base.Icon;
				// Only the Physical, Magic, Typical, Typical2 and Physical2 icons can trigger a
				// series. Heal, Guard, Positive, Negative, Special and any other icon return
				// false.
				if (activeEnemyActionIcon != eCommandActionIcon.Physical && activeEnemyActionIcon != eCommandActionIcon.Magic && activeEnemyActionIcon != eCommandActionIcon.Typical2 && activeEnemyActionIcon != eCommandActionIcon.Physical2 && activeEnemyActionIcon != eCommandActionIcon.Typical)
				{
					return false;
				}
				if (this.m_AttackSeriesType == eAttackSeriesType.None)
				{
					return false;
				}
				// Dividing by 100f turns the stored percentage into a 0–1 float. With a
				// probability of 30 the roll succeeds when Random.value ≤ 0.3. With 100 it always
				// succeeds, because Random.value never exceeds 1.0.
				return UnityEngine.Random.value <= this.m_AttackSeriesProbability / 100f;
			}
		}

		/// <summary>ターゲット選択取得</summary>
		public eSelectTarget getSelectTarget(int index)
		{
			// Valid slots are 0 to SelectTargetMax − 1, that is 0–4. Any other index returns None
			// instead of throwing, so callers may probe past the end.
			if (index < 0 || index >= cEnemyActionData.SelectTargetMax)
			{
				return eSelectTarget.None;
			}
			return this.m_SelectTarget[index];
		}

		/// <summary>
		/// True only for a physical attack aimed at a single enemy whose icon is neither Typical
		/// nor Typical2. Every other combination returns false.
		/// </summary>
		public bool checkInterrupt()
		{
			if (this.m_Range != eAttackRange.EnemySingle)
			{
				return false;
			}
			if (this.m_AttackType != eAttackType.Physical)
			{
				return false;
			}
			if (this.m_CommandActionIcon == eCommandActionIcon.Typical)
			{
				return false;
			}
			if (this.m_CommandActionIcon == eCommandActionIcon.Typical2)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Same test as isHealHP: true exactly when the icon is Heal.
		/// </summary>
		public bool isHealCommand
		{
			get
			{
				if (this.Icon == eCommandActionIcon.Heal)
				{
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// CPCost returns m_MP, so an action counts as free when that value is zero or negative.
		/// </summary>
		public bool isNoCostCommand
		{
			get
			{
				if (this.CPCost <= 0)
				{
					return true;
				}
				return false;
			}
		}

		public bool isPhysicalAttack
		{
			get
			{
				if (this.Icon != eCommandActionIcon.Physical)
				{
					return false;
				}
				return true;
			}
		}

		/// <summary>
		/// True only when all three hold: the attack type is Physical, FlagHP is set, and the cost
		/// is non-zero.
		/// </summary>
		public bool isPhysicalHPCost
		{
			get
			{
				if (this.m_AttackType != eAttackType.Physical)
				{
					return false;
				}
				if (!this.FlagHP)
				{
					return false;
				}
				if (this.CPCost == 0)
				{
					return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Typical or Typical2 actions aimed at enemies, either one or all.
		/// </summary>
		public bool isTypicalAttack
		{
			get
			{
				if (this.m_CommandActionIcon != eCommandActionIcon.Typical && this.m_CommandActionIcon != eCommandActionIcon.Typical2)
				{
					return false;
				}
				if (this.m_Range != eAttackRange.EnemySingle && this.m_Range != eAttackRange.EnemyAll)
				{
					return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Typical or Typical2 actions aimed at the party or the user itself. With isTypicalAttack
		/// this splits Typical actions by range. Any range outside both lists makes both properties
		/// false.
		/// </summary>
		public bool isTypicalHeal
		{
			get
			{
				if (this.m_CommandActionIcon != eCommandActionIcon.Typical && this.m_CommandActionIcon != eCommandActionIcon.Typical2)
				{
					return false;
				}
				if (this.m_Range != eAttackRange.PartySingle && this.m_Range != eAttackRange.PartyAll && this.m_Range != eAttackRange.Myself)
				{
					return false;
				}
				return true;
			}
		}

		public bool isMagicAttack
		{
			get
			{
				if (this.Icon != eCommandActionIcon.Magic)
				{
					return false;
				}
				return true;
			}
		}

		public bool isHealHP
		{
			get
			{
				if (this.Icon != eCommandActionIcon.Heal)
				{
					return false;
				}
				return true;
			}
		}

		/// <summary>
		/// This property and the five that follow each compare AddStatus with one clear-type
		/// status. AddStatus holds a single value, so at most one of the six is true for an action.
		/// </summary>
		public bool isClearNegativeStatus
		{
			get
			{
				if (this.AddStatus != eBattleStatus.ClearNegativeStatus)
				{
					return false;
				}
				return true;
			}
		}

		public bool isClearNegativeParameter
		{
			get
			{
				if (this.AddStatus != eBattleStatus.ClearNegativeParameter)
				{
					return false;
				}
				return true;
			}
		}

		public bool isClearNegativeAll
		{
			get
			{
				if (this.AddStatus != eBattleStatus.ClearNegativeAll)
				{
					return false;
				}
				return true;
			}
		}

		public bool isClearPositiveStatus
		{
			get
			{
				if (this.AddStatus != eBattleStatus.ClearPositiveStatus)
				{
					return false;
				}
				return true;
			}
		}

		public bool isClearPositiveParameter
		{
			get
			{
				if (this.AddStatus != eBattleStatus.ClearPositiveParameter)
				{
					return false;
				}
				return true;
			}
		}

		public bool isClearPositiveAll
		{
			get
			{
				if (this.AddStatus != eBattleStatus.ClearPositiveAll)
				{
					return false;
				}
				return true;
			}
		}

		/// <summary>
		/// This property and the five buff/debuff properties after it use one chain of checks. The
		/// icon must be Positive for buffs or Negative for debuffs. AddStatus must not be None and
		/// must exist in the status table. Its trend must match the icon, and its type must equal
		/// exactly Status, Parameter or All.
		/// </summary>
		public bool isBuffStatus
		{
			get
			{
				if (this.Icon != eCommandActionIcon.Positive)
				{
					return false;
				}
				if (this.AddStatus == eBattleStatus.None)
				{
					return false;
				}
				// The lookup goes through cGameManager.GetInstance() on every read, so these
				// properties depend on the game manager being available whenever they are called.
				cBattleStatusData battleStatusData = this.ParamManager.getBattleStatusData(this.AddStatus);
				// A status with no table entry makes the action count as no buff at all rather
				// than raising an error.
				if (battleStatusData == null)
				{
					return false;
				}
				if (battleStatusData.StatusTrend != eStatusTrend.Positive)
				{
					return false;
				}
				// The comparison is exact, so a status whose type is All is reported only by
				// isBuffAll, never here.
				if (battleStatusData.BattleStatusType != eBattleStatusType.Status)
				{
					return false;
				}
				return true;
			}
		}

		public bool isBuffParameter
		{
			get
			{
				if (this.Icon != eCommandActionIcon.Positive)
				{
					return false;
				}
				if (this.AddStatus == eBattleStatus.None)
				{
					return false;
				}
				cBattleStatusData battleStatusData = this.ParamManager.getBattleStatusData(this.AddStatus);
				if (battleStatusData == null)
				{
					return false;
				}
				if (battleStatusData.StatusTrend != eStatusTrend.Positive)
				{
					return false;
				}
				if (battleStatusData.BattleStatusType != eBattleStatusType.Parameter)
				{
					return false;
				}
				return true;
			}
		}

		public bool isBuffAll
		{
			get
			{
				if (this.Icon != eCommandActionIcon.Positive)
				{
					return false;
				}
				if (this.AddStatus == eBattleStatus.None)
				{
					return false;
				}
				cBattleStatusData battleStatusData = this.ParamManager.getBattleStatusData(this.AddStatus);
				if (battleStatusData == null)
				{
					return false;
				}
				if (battleStatusData.StatusTrend != eStatusTrend.Positive)
				{
					return false;
				}
				if (battleStatusData.BattleStatusType != eBattleStatusType.All)
				{
					return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Mirror of the buff checks, requiring the Negative icon and a Negative trend.
		/// </summary>
		public bool isDebuffStatus
		{
			get
			{
				if (this.Icon != eCommandActionIcon.Negative)
				{
					return false;
				}
				if (this.AddStatus == eBattleStatus.None)
				{
					return false;
				}
				cBattleStatusData battleStatusData = this.ParamManager.getBattleStatusData(this.AddStatus);
				if (battleStatusData == null)
				{
					return false;
				}
				if (battleStatusData.StatusTrend != eStatusTrend.Negative)
				{
					return false;
				}
				if (battleStatusData.BattleStatusType != eBattleStatusType.Status)
				{
					return false;
				}
				return true;
			}
		}

		public bool isDebuffParameter
		{
			get
			{
				if (this.Icon != eCommandActionIcon.Negative)
				{
					return false;
				}
				if (this.AddStatus == eBattleStatus.None)
				{
					return false;
				}
				cBattleStatusData battleStatusData = this.ParamManager.getBattleStatusData(this.AddStatus);
				if (battleStatusData == null)
				{
					return false;
				}
				if (battleStatusData.StatusTrend != eStatusTrend.Negative)
				{
					return false;
				}
				if (battleStatusData.BattleStatusType != eBattleStatusType.Parameter)
				{
					return false;
				}
				return true;
			}
		}

		public bool isDebuffAll
		{
			get
			{
				if (this.Icon != eCommandActionIcon.Negative)
				{
					return false;
				}
				if (this.AddStatus == eBattleStatus.None)
				{
					return false;
				}
				cBattleStatusData battleStatusData = this.ParamManager.getBattleStatusData(this.AddStatus);
				if (battleStatusData == null)
				{
					return false;
				}
				if (battleStatusData.StatusTrend != eStatusTrend.Negative)
				{
					return false;
				}
				if (battleStatusData.BattleStatusType != eBattleStatusType.All)
				{
					return false;
				}
				return true;
			}
		}

		public bool isSpecial
		{
			get
			{
				if (this.Icon != eCommandActionIcon.Special)
				{
					return false;
				}
				return true;
			}
		}

		public bool isGuard
		{
			get
			{
				if (this.Icon != eCommandActionIcon.Guard)
				{
					return false;
				}
				return true;
			}
		}

		/// <summary>スキル取得</summary>
		public eEnemySkill getEnemySkill(int index)
		{
			// Bounds are checked against SkillMax. An out-of-range index returns None, and an
			// in-range slot's stored number is cast to eEnemySkill.
			if (index < 0 || index >= SkillMax)
			{
				return eEnemySkill.None;
			}
			return (eEnemySkill)this.m_Skill[index];
		}

		/// <summary>ファイルから読み込むメソッド</summary>
		public void load(eEnemyAction id, cBinaryReader reader)
		{
			// base.load must run first because it reads the common fields from the start of the
			// same record. Every read after it consumes bytes in the file's order, so reordering,
			// adding or removing one read shifts every later field.
			base.load(reader);

			// The ID comes from the caller, not from the stream.
			this.m_ID = id;
			// The name key is the fixed prefix plus the ID padded to at least three digits. ID 7
			// gives CommonEnemyActionName007, and ID 1234 gives CommonEnemyActionName1234, since
			// padding never truncates.
			this.m_Name = Text.Get(string.Format("CommonEnemyActionName{0:000}", (int)this.m_ID));
			this.m_EnemyActionEffect = (eEnemyActionEffect)reader.getUShort();
			this.m_Power = reader.getUShort();


			// All five target slots are read every time, two bytes each, whether or not the action
			// uses them.
			for (int i = 0; i < cEnemyActionData.SelectTargetMax; i++)
			{
				this.m_SelectTarget[i] = (eSelectTarget)reader.getUShort();
			}
			this.m_AddStatus = (eBattleStatus)reader.getUShort();
			this.m_AddStatusParam = reader.getUShort();
			this.m_AddStatusTurn = reader.getUShort();
			// Any non-zero byte makes ExclusionDemo true. The seven flags that follow are true
			// only for exactly 1, so a byte of 2 yields true here but false for them.
			this.m_ExclusionDemo = (reader.getByte() != 0);
			this.m_EnableResistElement = (reader.getByte() == 1);
			this.m_EnableBuff = (reader.getByte() == 1);
			this.m_EnableInvalidDamage = (reader.getByte() == 1);
			this.m_EnableInvalidPhysical = (reader.getByte() == 1);
			this.m_EnableInvalidMagic = (reader.getByte() == 1);
			this.m_EnableInvalidDebuff = (reader.getByte() == 1);
			this.m_EnableInvalidBadStatus = (reader.getByte() == 1);
			// The rate is read from a single byte, so it ranges from 0 to 255 even though the
			// field is a ushort.
			this.m_AddStatusRate = reader.getByte();
			this.m_TargetSamuraiType = (eDispSamuraiType)reader.getByte();
			this.m_TargetWeaponType = (eWeaponType)reader.getByte();		// eWeaponType型...
			this.m_TargetBattleParameter = (eBattleParameter)reader.getByte();
			// Unlike the single-byte fields just before it, the target enemy ID takes two bytes.
			this.m_TargetEnemyID = (eEnemy)reader.getUShort();

			// One byte is read per element from Fire to Almighty inclusive. The array is sized by
			// eElement.Max, so any element outside that range keeps its default of false.
			for (int i = (int)eElement.Fire; i <= (int)eElement.Almighty; ++i)
			{
				this.m_ReflexWallElement[i] = (reader.getByte() == 1);
			}
			// The reflect count takes two bytes and the reflect rate one byte; these are the last
			// values of the record.
			this.m_ReflexWallCount = reader.getUShort();
			this.m_ReflexWallRate = reader.getByte();
		}


	}
}
