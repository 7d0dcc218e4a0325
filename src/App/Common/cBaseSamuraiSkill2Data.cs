/*
 * Abstract base for a skill record: trigger and wake timings, three unit filters (actor, coactee
 * and target), up to TermMax term pairs, a success ratio, an effect with its parameter, counts,
 * chain and icon numbers, and several flags. load fills these from a cBinaryReader in a fixed
 * order, and the copy constructor duplicates an existing instance through its public properties.
 * The check methods test units, elements and statuses against the stored filters, looking up
 * matrix tables through cGameManager's ParamManager and returning false whenever a table is
 * missing. Name and Flavor are left to derived classes.
 */
using System;


namespace Samurai.App.Common {
	/**
	 * 各スキルで共通のデータ
	 */
	public abstract class cBaseSamuraiSkill2Data {
		// テキスト
		public abstract string Name { get; }
		public abstract string Flavor { get; }

		// ID
		protected int m_ID;
		/// <summary>
		/// load does not read this value; it is set only by the copy constructor or by code in a
		/// derived class.
		/// </summary>
		public int ID {
			get {
				return m_ID;
			}
		}

		// タイプ
		protected eSkillType m_Type;
		public eSkillType Type {
			get {
				return m_Type;
			}
		}

		// 発動タイミング
		protected eSkillTiming m_TimingTrigger;
		public eSkillTiming TimingTrigger {
			get {
				return m_TimingTrigger;
			}
		}

		// スリープが覚醒する際にのみ使用するタイミング、未設定の場合は発動タイミングと同一とみなす
		protected eSkillTiming m_TimingWake;
		/// <summary>
		/// Falls back to the trigger timing when no wake timing is set, for example trigger X with
		/// wake None returns X, so callers never see None here unless the trigger is also None.
		/// </summary>
		public eSkillTiming TimingWake {
			get {
				if ( m_TimingWake == eSkillTiming.None ) {
					return m_TimingTrigger;
				}
				return m_TimingWake;
			}
		}

		// スキルエフェクトタイプ
		protected eTimingSkillEffectEnd m_TimingSkillEffectEnd;
		public eTimingSkillEffectEnd TimingSkillEffectEnd {
			get {
				return m_TimingSkillEffectEnd;
			}
		}

		// アクター側
		// レンジは全滅（SideRange）では未使用予定
		protected sTermUnit m_TermActor;
		/// <summary>
		/// sTermUnit is a struct, so this getter hands out a copy; changing the returned value does
		/// not change the stored filter.
		/// </summary>
		public sTermUnit TermActor {
			get {
				return m_TermActor;
			}
		}

		// 対象側
		// レンジは全滅（SideRange）では未使用予定
		protected sTermUnit m_TermCoactee;
		public sTermUnit TermCoactee {
			get {
				return m_TermCoactee;
			}
		}

		// 各種条件、最大で TermMax個
		public static int TermMax = 3;
		/// <summary>
		/// The array length is fixed from the static TermMax when each instance is created, and
		/// load, the copy constructor, getTerm and getTermValue all bound their indexes by TermMax.
		/// </summary>
		protected sTerm[] m_Term = new sTerm[TermMax];
		/// <summary>
		/// Returns the array itself, not a copy, so writes to its elements by a caller change this
		/// instance's terms.
		/// </summary>
		public sTerm[] Term {
			get {
				return m_Term;
			}
		}

		// 成功率
		protected short m_Ratio;
		/// <summary>
		/// load fills this from a single byte.
		/// </summary>
		public short Ratio {
			get {
				return m_Ratio;
			}
		}

		// 効果
		protected eSkillEffect m_Effect;
		public eSkillEffect Effect {
			get {
				return m_Effect;
			}
		}
		protected short m_Param;
		public short Param {
			get {
				return m_Param;
			}
		}

		// 対象側
		// レンジを全滅（SideRange）で使用する場合は、アクター側の攻撃範囲が無効（Own）になります
		protected sTermUnit m_TargetUnit;
		public sTermUnit TargetUnit {
			get {
				return m_TargetUnit;
			}
		}

		// 回数
		// アクター
		protected short m_Count;
		/// <summary>
		/// Read by load as a signed 16-bit value, as is Turn below.
		/// </summary>
		public short Count {
			get {
				return m_Count;
			}
		}
		// ターン数
		// アクター
		protected short m_Turn;
		public short Turn {
			get {
				return m_Turn;
			}
		}

		// チェイン条件
		protected int m_Chain;
		public int Chain {
			get {
				return m_Chain;
			}
		}

		// アイコンＩＤ
		protected int m_Icon;
		public int Icon {
			get {
				return m_Icon;
			}
		}

		// 発動保障フラグ
		protected eSamuraiSkillEnableForAll m_EnableForAll;
		public eSamuraiSkillEnableForAll EnableForAll {
			get {
				return m_EnableForAll;
			}
		}

		// 必要なアクションを起こしたエレメント
		protected eMatrixElement8 m_ActionElement;
		public eMatrixElement8 ActionElement {
			get {
				return m_ActionElement;
			}
		}

		// バトルステータス（バッドステータス列挙体）で特性を発動する状態異常
		protected eMatrixBadStatus m_MatrixBadStatus;
		public eMatrixBadStatus MatrixBadStatus {
			get {
				return m_MatrixBadStatus;
			}
		}

		//=============================================================================
		// 味方に特性を付与するために持続させるフラグ
		//=============================================================================
		protected bool m_SupportActive;
		public bool SupportActive {
			get {
				return m_SupportActive;
			}
		}

		//=============================================================================
		// 物理攻撃、魔法攻撃、特性攻撃のみ特性を発動できるように指定する
		//=============================================================================
		protected eAttackType m_AttackType;
		public eAttackType AttackType {
			get {
				return m_AttackType;
			}
		}

		//=============================================================================
		// 必要な弱点・マジックリフレクトをもった属性
		//=============================================================================
		// スキルが指定した弱点属性がヒットしたら対にしてヒット属性が発動する
		protected eElement m_ValidElement;
		public eElement ValidElement {
			get {
				return m_ValidElement;
			}
		}

		//=============================================================================
		// 敵のリフレクトタイプからマッチしたエレメントを使って回避する
		//   但しエレメントは弱点でもマジックリフレクトでも回避できる
		//=============================================================================
		protected eMatrixElement8 m_MatrixReflexWallElement;
		public eMatrixElement8 MatrixReflexWallElement {
			get {
				return m_MatrixReflexWallElement;
			}
		}
		protected int m_ReflexWallCount;
		public int ReflexWallCount {
			get {
				return m_ReflexWallCount;
			}
		}
		protected int m_ReflexWallRate;
		public int ReflexWallRate {
			get {
				return m_ReflexWallRate;
			}
		}

		//=============================================================================
		// 合戦発動時のカットイン演出描画の抑制
		//=============================================================================
		protected bool m_SimpleCutIn;
		public bool SimpleCutIn {
			get {
				return m_SimpleCutIn;
			}
		}

		//=============================================================================
		// アクションフラグ
		//=============================================================================
		protected bool m_ActionFlag;
		public bool ActionFlag {
			get {
				return m_ActionFlag;
			}
		}

		/// <summary>
		/// All fields keep their default values, for example None timings and zeroed filters, until
		/// load or a derived class sets them.
		/// </summary>
		public cBaseSamuraiSkill2Data() {
		}

		/**
		 * コピーコンストラクタ
		 */
		public cBaseSamuraiSkill2Data( cBaseSamuraiSkill2Data data ) {
			// The source must not be null; values are read through its properties rather than its
			// fields.
			this.m_ID = data.ID;
			this.m_Type = data.Type;
			this.m_TimingTrigger = data.TimingTrigger;
			// Copies through the TimingWake property, so a source with wake None gives the copy an
			// explicit wake equal to the source's trigger; the getter result is the same for both.
			this.m_TimingWake = data.TimingWake;
			this.m_TimingSkillEffectEnd = data.TimingSkillEffectEnd;
			// The filter structs are copied into this instance's own fields with copy, so the new
			// object does not share them with the source.
			this.m_TermActor.copy( data.TermActor );
			this.m_TermCoactee.copy( data.TermCoactee );
			// Copies term kind and value slot by slot; the source's Term array must hold at least
			// TermMax entries.
			for ( int i = 0; i < TermMax; ++i ) {
				m_Term[i].Term = data.Term[i].Term;
				m_Term[i].Value = data.Term[i].Value;
			}
			this.m_Ratio = data.Ratio;
			this.m_Effect = data.Effect;
			this.m_Param = data.Param;
			this.m_TargetUnit.copy( data.TargetUnit );
			this.m_Count = data.Count;
			this.m_Turn = data.Turn;
			this.m_Chain = data.Chain;
			this.m_Icon = data.Icon;
			this.m_EnableForAll = data.EnableForAll;
			this.m_ActionElement = data.ActionElement;
			this.m_MatrixBadStatus = data.MatrixBadStatus;
			this.m_SupportActive = data.SupportActive;
			this.m_AttackType = data.AttackType;
			this.m_ValidElement = data.ValidElement;
			this.m_MatrixReflexWallElement = data.MatrixReflexWallElement;
			this.m_ReflexWallCount = data.ReflexWallCount;
			this.m_ReflexWallRate = data.ReflexWallRate;
			this.m_SimpleCutIn = data.SimpleCutIn;
			this.m_ActionFlag = data.ActionFlag;
		}

		/**
		 * Term取得
		 */
		public eSkillTerm getTerm( int index ) {
			// An out-of-range index returns None instead of throwing, for example index 3 with
			// TermMax 3 gives None here and 0 from getTermValue.
			return ( index < 0 || index >= TermMax ) ? eSkillTerm.None : m_Term[index].Term;
		}
		public int getTermValue( int index ) {
			return ( index < 0 || index >= TermMax ) ? 0 : m_Term[index].Value;
		}

		/**
		 * 諸条件
		 */
		public bool checkActionElement( eElement element ) {
			// Looks up the element table named by ActionElement; no table means false, otherwise
			// the table decides whether the element matches.
			cMatrixElement8TableData tableData = cGameManager.GetInstance().ParamManager.getMatrixElement8TableData( ActionElement );
			if ( tableData == null ) {
				return false;
			}
			return tableData.check( element );
		}
		/// <summary>
		/// Both the samurai and enemy versions test against TermActor, not TermCoactee.
		/// </summary>
		public bool checkTermSamurai( cSamurai samurai ) {
			return TermActor.check( samurai );
		}
		public bool checkTermEnemy( cEnemy enemy ) {
			return TermActor.check( enemy );
		}
		public bool checkNegativeStatus( eBattleStatus status ) {
			// Same pattern as checkActionElement, using the bad-status table named by
			// MatrixBadStatus.
			cMatrixBadStatusTableData tableData = cGameManager.GetInstance().ParamManager.getMatrixBadStatusTableData( MatrixBadStatus );
			if ( tableData == null ) {
				return false;
			}
			return tableData.check( status );
		}
		public bool checkActorNegativeStatus( cBattleActor actor ) {
			// A null actor returns false before any table lookup is made.
			if ( actor == null ) {
				return false;
			}
			cMatrixBadStatusTableData tableData = cGameManager.GetInstance().ParamManager.getMatrixBadStatusTableData( MatrixBadStatus );
			if ( tableData == null ) {
				return false;
			}
			return tableData.checkActor( actor );
		}
		/// <summary>
		/// Both target checks use TargetUnit, with the same rules as sTermUnit.check.
		/// </summary>
		public bool checkTargetSamurai( cSamurai samurai ) {
			return TargetUnit.check( samurai );
		}
		public bool checkTargetEnemy( cEnemy enemy ) {
			return TargetUnit.check( enemy );
		}

		/**
		 * 読み込み
		 */
		public void load( cBinaryReader reader ) {
			// Reads must stay in this order and width, because each one advances the stream; the
			// type and timings are single bytes.
			m_Type = (eSkillType)reader.getByte();

			m_TimingTrigger = (eSkillTiming)reader.getByte();
			m_TimingWake = (eSkillTiming)reader.getByte();
			m_TimingSkillEffectEnd = (eTimingSkillEffectEnd)reader.getByte();

			// Each unit filter is five bytes in the order Range, Sex, element, weapon type,
			// display type, and the same layout repeats for the coactee and the target.
			m_TermActor.Range = (eAttackRange)reader.getByte();
			m_TermActor.Sex = (eSex)reader.getByte();
			m_TermActor.MatrixElement = (eMatrixElement)reader.getByte();
			m_TermActor.MatrixWeaponType = (eMatrixWeaponType)reader.getByte();
			m_TermActor.MatrixDispSamuraiType = (eMatrixDispSamuraiType)reader.getByte();

			m_TermCoactee.Range = (eAttackRange)reader.getByte();
			m_TermCoactee.Sex = (eSex)reader.getByte();
			m_TermCoactee.MatrixElement = (eMatrixElement)reader.getByte();
			m_TermCoactee.MatrixWeaponType = (eMatrixWeaponType)reader.getByte();
			m_TermCoactee.MatrixDispSamuraiType = (eMatrixDispSamuraiType)reader.getByte();

			for ( int i = 0; i < TermMax; ++i ) {
				// Each term slot is two ushort values, kind then value, for TermMax slots.
				m_Term[i].Term = (eSkillTerm)reader.getUShort();
				m_Term[i].Value = reader.getUShort();
			}

			// Ratio is one byte; the effect below is a ushort and its parameter a signed short.
			m_Ratio = (short)reader.getByte();

			m_Effect = (eSkillEffect)reader.getUShort();
			m_Param = reader.getShort();

			m_TargetUnit.Range = (eAttackRange)reader.getByte();
			m_TargetUnit.Sex = (eSex)reader.getByte();
			m_TargetUnit.MatrixElement = (eMatrixElement)reader.getByte();
			m_TargetUnit.MatrixWeaponType = (eMatrixWeaponType)reader.getByte();
			m_TargetUnit.MatrixDispSamuraiType = (eMatrixDispSamuraiType)reader.getByte();

			m_Count = reader.getShort();
			m_Turn = reader.getShort();

			// Chain and icon are stored as ushort and widened into int.
			m_Chain = reader.getUShort();

			m_Icon = reader.getUShort();

			m_EnableForAll = (eSamuraiSkillEnableForAll)reader.getByte();

			m_ActionElement = (eMatrixElement8)reader.getByte();

			m_MatrixBadStatus = (eMatrixBadStatus)reader.getUShort();
			// True only for a stored 1; the simple cut-in flag below uses the same rule.
			m_SupportActive = ( reader.getByte() == 1 );
			m_AttackType = (eAttackType)reader.getByte();
			m_ValidElement = (eElement)reader.getByte();
			m_MatrixReflexWallElement = (eMatrixElement8)reader.getByte();
			m_ReflexWallCount = reader.getUShort();
			// The reflect-wall rate is a single byte, unlike the ushort count before it.
			m_ReflexWallRate = reader.getByte();
			m_SimpleCutIn = (reader.getByte() == 1);
		}

		/// <summary>
		/// Filter describing which units qualify; a None value disables the sex check, while
		/// element, weapon type and display type are matched through lookup tables.
		/// </summary>
		public struct sTermUnit {
			// アクター条件
			public eAttackRange Range;
			public eSex Sex;
			public eMatrixElement MatrixElement;
			public eMatrixWeaponType MatrixWeaponType;
			public eMatrixDispSamuraiType MatrixDispSamuraiType;

			public void copy( sTermUnit data ) {
				Range = data.Range;
				Sex = data.Sex;
				MatrixElement = data.MatrixElement;
				MatrixWeaponType = data.MatrixWeaponType;
				MatrixDispSamuraiType = data.MatrixDispSamuraiType;
			}

			/**
			 * 味方側か取得
			 */
			public bool isActorSide() {
				// Only the two enemy ranges count as the other side, so any other value, None
				// included, is treated as the actor's side.
				if ( Range == eAttackRange.EnemySingle || Range == eAttackRange.EnemyAll ) {
					return false;
				}
				return true;
			}

			/**
			 * 条件無しか取得
			 */
			public bool isNoSetting() {
				// True only when all five fields are None.
				if ( Range == eAttackRange.None && Sex == eSex.None && MatrixElement == eMatrixElement.None && MatrixWeaponType == eMatrixWeaponType.None && MatrixDispSamuraiType == eMatrixDispSamuraiType.None ) {
					return true;
				}
				return false;
			}

			/**
			 * チェック無しか取得
			 */
			public bool isNoCheck() {
				// Same as isNoSetting but ignores Range, so a filter with only a range set still
				// counts as no check.
				if ( Sex == eSex.None && MatrixElement == eMatrixElement.None && MatrixWeaponType == eMatrixWeaponType.None && MatrixDispSamuraiType == eMatrixDispSamuraiType.None ) {
					return true;
				}
				return false;
			}

			/**
			 * 性別取得
			 */
			public bool checkSex( eSex x ) {
				// None accepts any sex; otherwise the sexes must be equal.
				if ( Sex == eSex.None ) {
					return true;
				}
				else if ( Sex == x ) {
					return true;
				}
				return false;
			}

			/**
			 * 属性取得
			 */
			public bool checkElement( eElement e ) {
				// Whether a given element passes is decided by the table for MatrixElement; if no
				// table is returned, the check fails.
				cMatrixElementTableData tableData = cGameManager.GetInstance().ParamManager.getMatrixElementTableData( MatrixElement );
				if ( tableData == null ) {
					return false;
				}
				return tableData.check( e );
			}

			/**
			 * 武器タイプ取得
			 */
			public bool checkWeaponType( eWeaponType w ) {
				cMatrixWeaponTypeTableData tableData = cGameManager.GetInstance().ParamManager.getMatrixWeaponTypeTableData( MatrixWeaponType );
				if ( tableData == null ) {
					return false;
				}
				return tableData.check( w );
			}

			/**
			 * 表示タイプ取得
			 */
			public bool checkDispSamuraiType( eDispSamuraiType d ) {
				cMatrixDispSamuraiTypeTableData tableData = cGameManager.GetInstance().ParamManager.getMatrixDispSamuraiTypeTableData( MatrixDispSamuraiType );
				if ( tableData == null ) {
					return false;
				}
				return tableData.check( d );
			}

			/**
			 * 各要素チェック
			 */
			public bool check( cSamurai s ) {
				// A null samurai fails; a filter with no checks passes any samurai; otherwise sex,
				// element, weapon type and display type are tested in turn, and the first failure
				// returns false, for example a filter set only to one sex rejects a samurai of the
				// other sex at the sex step.
				if ( s == null ) {
					return false;
				}

				if ( isNoCheck() ) {
					return true;
				}
				if ( !checkSex( s.Sex ) ) {
					return false;
				}
				if ( !checkElement( s.Element ) ) {
					return false;
				}
				if ( !checkWeaponType( s.WeaponType ) ) {
					return false;
				}
				if ( !checkDispSamuraiType( s.DispSamuraiType ) ) {
					return false;
				}

				return true;
			}

			/// <summary>
			/// Enemies are tested only on element and weapon type, but isNoCheck still looks at Sex
			/// and display type, so a filter that sets only a sex goes on to the element and
			/// weapon-type table checks here.
			/// </summary>
			public bool check( cEnemy e ) {
				if ( e == null ) {
					return false;
				}

				if ( isNoCheck() ) {
					return true;
				}
				if ( !checkElement( e.Element ) ) {
					return false;
				}
				if ( !checkWeaponType( e.WeaponType ) ) {
					return false;
				}

				return true;
			}
		}

		/// <summary>
		/// One condition slot: the condition kind and its numeric value.
		/// </summary>
		public struct sTerm {
			public eSkillTerm Term;
			public int Value;

			public void copy( sTerm data ) {
				Term = data.Term;
				Value = data.Value;
			}
		}
	}
}
