/*
 * Holds the definition of one battle action: range, attack type, icon, element, cost, damage and
 * other formula strings, buff and debuff amounts, multi-hit settings, three skill slots, flags,
 * effect data and demo texts. load fills each field from a cBinaryReader in one fixed sequence, so
 * the order of reads there is the record layout and must match the data stream exactly. Members
 * are read-only properties over protected fields, so only this class and derived classes can set
 * values. The four series demo properties fall back to shared localized text, chosen by the series
 * type, when their loaded string is null or empty.
 */
namespace Samurai.App.Common {
	public class cActionCommonData {

		/// <summary>
		/// SkillMax sizes m_Skill and bounds the loop in load, so changing it changes how many
		/// ushort values load consumes from the stream and shifts every field read after the
		/// skills.
		/// </summary>
		public const int SkillMax = 3;	// １アクションが保持できる特性個数

		// 攻撃射程（1人／全体）
		protected eAttackRange m_Range;
		public eAttackRange Range { get { return m_Range; } }

		// 攻撃属性（物理／魔法／スキル攻撃）
		protected eAttackType m_AttackType;
		public eAttackType AttackType { get { return m_AttackType; } }

		// アクションドロップダウンリストの表示テキスト欄に表示するアイコン
		protected eCommandActionIcon m_CommandActionIcon;
		public eCommandActionIcon Icon { get { return m_CommandActionIcon; } }

		// エレメント
		protected eElement m_Element;
		public eElement Element { get { return m_Element; } }

		// ＭＰ消費
		protected ushort m_MP;
		protected eCommandCostType m_CostType;
		/// <summary>
		/// MP returns the stored cost amount whatever CostType is; FlagHP only compares CostType
		/// with HP, so the same number means an HP cost when that flag is true.
		/// </summary>
		public ushort MP { get { return m_MP; } }
		public bool FlagHP { get { return ( m_CostType == eCommandCostType.HP ); } }
		public eCommandCostType CostType { get { return m_CostType; } }

		// 与ダメ計算式
		protected string m_FormulaDamage;
		public string FormulaDamage { get { return m_FormulaDamage; } }

		// 吸収計算式
		protected string m_FormulaAbsorption;
		public string FormulaAbsorption { get { return m_FormulaAbsorption; } }

		// 反射計算式
		protected string m_FormulaReflex;
		public string FormulaReflex { get { return m_FormulaReflex; } }

		// 回復計算式
		protected string m_FormulaCure;
		public string FormulaCure { get { return m_FormulaCure; } }

		// バフ効果の影響が大きい場合のパラメータの増加数
		protected ushort m_Param;
		protected ushort m_ParamMax;
		public ushort Param { get { return m_Param; } }
		public ushort ParamMax { get { return m_ParamMax; } }

		// デバフ効果の影響が大きい場合のパラメータの減少数
		protected string m_FormulaDown;
		protected ushort m_ParamDown;
		protected ushort m_ParamMaxDown;
		public string FormulaDown { get { return m_FormulaDown; } }
		public ushort ParamDown { get { return m_ParamDown; } }
		public ushort ParamMaxDown { get { return m_ParamMaxDown; } }

		// 連撃
		protected eAttackSeriesType m_AttackSeriesType;
		protected ushort m_AttackSeriesMax;
		protected ushort m_AttackSeriesProbability;
		protected bool m_AttackSeriesOverKill;
		public eAttackSeriesType AttackSeriesType { get { return m_AttackSeriesType; } }
		public ushort AttackSeriesMax { get { return m_AttackSeriesMax; } }
		public ushort AttackSeriesProbability { get { return m_AttackSeriesProbability; } }
		public bool AttackSeriesOverKill { get { return m_AttackSeriesOverKill; } }

		// 特性
		protected ushort[] m_Skill = new ushort[SkillMax];

		// スリップフラグ
		protected bool m_Slip;
		public bool Slip { get { return m_Slip; } }

		// 反撃コマンドフラグ
		protected bool m_isCounter;
		public bool isCounterCommand { get { return m_isCounter; } }

		// エフェクトレベル
		protected ushort m_EffectLevel;
		public ushort EffectLevel { get { return m_EffectLevel; } }

		// エフェクトラベル
		protected string m_EffectLabel;
		public string EffectLabel { get { return m_EffectLabel; } }

		// デモテキスト
		protected string m_DemoSolo;
		public string DemoSolo { get { return m_DemoSolo; } }
		protected string m_DemoPVPParty;
		public string DemoPVPParty { get { return m_DemoPVPParty; } }
		protected string m_DemoEnemy;
		public string DemoEnemy { get { return m_DemoEnemy; } }
		protected string m_DemoMulti;
		public string DemoMulti { get { return m_DemoMulti; } }

		// 連撃デモテキスト
		protected string m_DemoSoloSeries;
		/// <summary>
		/// A non-empty loaded string always wins; otherwise the series type picks a shared text
		/// key, for example an empty string with type Focus returns the Focus solo text, and any
		/// type other than Loose, Focus or Series returns an empty string.
		/// </summary>
		public string DemoSoloSeries {
			get {
				if ( !string.IsNullOrEmpty( m_DemoSoloSeries ) ) {
					return m_DemoSoloSeries;
				}

				switch ( m_AttackSeriesType ) {
					case eAttackSeriesType.Loose:
						return Text.Get( "PreloadBattleDemoAttackSeriesLooseSolo" );
					case eAttackSeriesType.Focus:
						return Text.Get( "PreloadBattleDemoAttackSeriesFocusSolo" );
					case eAttackSeriesType.Series:
						return Text.Get( "PreloadBattleDemoAttackSeriesSeriesSolo" );
					default:
						return string.Empty;
				}
			}
		}
		protected string m_DemoPVPPartySeries;
		/// <summary>
		/// Same fallback rule as DemoSoloSeries, using the PvpParty text keys.
		/// </summary>
		public string DemoPVPPartySeries {
			get {
				if ( !string.IsNullOrEmpty( m_DemoPVPPartySeries ) ) {
					return m_DemoPVPPartySeries;
				}

				switch ( m_AttackSeriesType ) {
					case eAttackSeriesType.Loose:
						return Text.Get( "PreloadBattleDemoAttackSeriesLoosePvpParty" );
					case eAttackSeriesType.Focus:
						return Text.Get( "PreloadBattleDemoAttackSeriesFocusPvpParty" );
					case eAttackSeriesType.Series:
						return Text.Get( "PreloadBattleDemoAttackSeriesSeriesPvpParty" );
					default:
						return string.Empty;
				}
			}
		}
		protected string m_DemoEnemySeries;
		/// <summary>
		/// Same fallback rule, but the enemy variant uses the PvpRival text keys.
		/// </summary>
		public string DemoEnemySeries {
			get {
				if ( !string.IsNullOrEmpty( m_DemoEnemySeries ) ) {
					return m_DemoEnemySeries;
				}

				switch ( m_AttackSeriesType ) {
					case eAttackSeriesType.Loose:
						return Text.Get( "PreloadBattleDemoAttackSeriesLoosePvpRival" );
					case eAttackSeriesType.Focus:
						return Text.Get( "PreloadBattleDemoAttackSeriesFocusPvpRival" );
					case eAttackSeriesType.Series:
						return Text.Get( "PreloadBattleDemoAttackSeriesSeriesPvpRival" );
					default:
						return string.Empty;
				}
			}
		}
		protected string m_DemoMultiSeries;
		/// <summary>
		/// Same fallback rule, using the Multi text keys.
		/// </summary>
		public string DemoMultiSeries {
			get {
				if ( !string.IsNullOrEmpty( m_DemoMultiSeries ) ) {
					return m_DemoMultiSeries;
				}

				switch ( m_AttackSeriesType ) {
					case eAttackSeriesType.Loose:
						return Text.Get( "PreloadBattleDemoAttackSeriesLooseMulti" );
					case eAttackSeriesType.Focus:
						return Text.Get( "PreloadBattleDemoAttackSeriesFocusMulti" );
					case eAttackSeriesType.Series:
						return Text.Get( "PreloadBattleDemoAttackSeriesSeriesMulti" );
					default:
						return string.Empty;
				}
			}
		}

		// アクション名
		public virtual string Name { get { return "no name"; } }

		// id 連携用
		public virtual int intID {
			// The base class has no ID and returns 0 unless a derived class overrides this.
			get {
				return 0;
			}
		}

		// 読み込み
		public virtual void load( cBinaryReader reader ) {
			// Each read advances the reader, so adding, removing or reordering a line here
			// misaligns every later field; widths also matter, as most enums are ushort but the
			// cost type and the three flags are single bytes.
			m_Range = (eAttackRange)reader.getUShort();
			m_AttackType = (eAttackType)reader.getUShort();
			m_CommandActionIcon = (eCommandActionIcon)reader.getUShort();
			m_Element = (eElement)reader.getUShort();
			m_MP = reader.getUShort();
			m_CostType = (eCommandCostType)reader.getByte();
			m_FormulaDamage = reader.getString();
			m_FormulaAbsorption = reader.getString();
			m_FormulaReflex = reader.getString();
			m_FormulaCure = reader.getString();
			m_Param = reader.getUShort();
			m_ParamMax = reader.getUShort();
			m_FormulaDown = reader.getString();
			m_ParamDown = reader.getUShort();
			m_ParamMaxDown = reader.getUShort();
			// Reads exactly SkillMax ushort values into the fixed skill array.
			for ( int loop = 0; loop < SkillMax; loop++ ) {
				m_Skill[loop] = reader.getUShort();
			}
			m_AttackSeriesType = (eAttackSeriesType)reader.getUShort();
			m_AttackSeriesMax = reader.getUShort();
			m_AttackSeriesProbability = reader.getUShort();
			// Overkill is true for any nonzero byte, while Slip and the counter flag below are
			// true only for exactly 1, so a stored 2 sets overkill but would leave Slip false.
			m_AttackSeriesOverKill = ( reader.getByte() != 0 );
			m_Slip = ( reader.getByte() == 1 );
			m_isCounter = ( reader.getByte() == 1 );
			m_EffectLevel = reader.getUShort();
			m_EffectLabel = reader.getString();
			m_DemoSolo = reader.getString();
			m_DemoPVPParty = reader.getString();
			m_DemoEnemy = reader.getString();
			m_DemoMulti = reader.getString();
			// The series demo strings are stored as read, even if empty; the fallback text is
			// applied only in their getters, not here.
			m_DemoSoloSeries = reader.getString();
			m_DemoPVPPartySeries = reader.getString();
			m_DemoEnemySeries = reader.getString();
			m_DemoMultiSeries = reader.getString();
		}
	}
}
