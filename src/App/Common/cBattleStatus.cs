/*
 * Holds one status effect on a battle actor: its id, remaining turns, targeting filters and
 * reflect/wall counters. The filters are sex, element, weapon type and display type, and all but
 * sex can instead be resolved through matrix tables from the parameter manager. Static facts such
 * as trend, type, icon and clear resistance are not stored here; they are looked up by ID in
 * cBattleStatusData on each access. The two Update overloads are the per-tick entry points, and a
 * true result means the status has run out. setReflexWallInformation moves a status off the turn
 * countdown and onto its reflect/wall count.
 */
namespace Samurai.App.Common
{
	using Network;
	using Samurai.App.Battle;

	using System;


	//=================================================================================================================================
	/// <summary>
	/// バトルステータスの管理クラス
	/// </summary>
	//=================================================================================================================================
	[System.Serializable()]
	public class cBattleStatus
	{
		// -------------------------------------------------------------------------
		// Private variable.
		// -------------------------------------------------------------------------
		/// <summary>バトルステータスID</summary>
		eBattleStatus m_ID;
		/// <summary>フォーミュラで参照する予定のパラメータ</summary>
		int m_Param;
		/// <summary>残りターン</summary>
        int m_ActiveTurn;
		/// <summary>名前</summary>
        string m_Name;
		/// <summary>このキャラがアクティブならば true</summary>
		bool m_Activated;
		/// <summary>消費するならば true</summary>
		bool m_OneShot;
		/// <summary>武器属性</summary>
		eWeaponType m_WeaponType;
		/// <summary>属性</summary>
		eElement m_Element;
		/// <summary>性別</summary>
		eSex m_Sex;
		/// <summary>オンリー状態</summary>
		eDispSamuraiType m_DispSamuraiType;
		/// <summary>クノイチコマンドを消費効果のあるモノか</summary>
		bool m_KunoichiCommandFlag;
		/// <summary>クノイチスキルで付与されたモノか</summary>
		bool m_KunoichiSkillFlag;
		/// <summary>侍スキルで付与されたステータスか</summary>
		bool m_SkillFlag;
		/// <summary>侍スキルが終わるタイミング</summary>
		eTimingSkillEffectEnd m_TimingSkillEffectEnd;
		/// <summary>侍スキルの侍</summary>
		cBattleActor m_SkillActor;
		/// <summary>攻撃種類(主に物理と魔法)</summary>
		eAttackType m_AttackType;
		/// <summary>このステータスが有効な属性</summary>
		eElement m_ValidElement;
		/// <summary>反射スキルの属性指定</summary>
		bool[] m_ReflexWallElement = new bool[(int)eElement.Max];
		/// <summary>反射する数</summary>
        int m_ReflexWallCount;
		/// <summary>反射する可能性</summary>
        int m_ReflexWallRate;
		/// <summary>属性</summary>
		eMatrixElement m_MatrixElement;
		/// <summary>武器</summary>
		eMatrixWeaponType m_MatrixWeaponType;
		/// <summary>オンリー判定</summary>
		eMatrixDispSamuraiType m_MatrixDispSamuraiType;
		/// <summary>反射スキルの属性指定</summary>
		eMatrixElement8 m_MatrixReflexWallElement;
		/// <summary>予約フラグ(反射・壁の自動消滅抑制)</summary>
		bool m_ReflexWallReserve;
		// -------------------------------------------------------------------------
		// Function.
		// -------------------------------------------------------------------------
		//---------------------------------------------------------------------------------------
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="status"></param>
		//---------------------------------------------------------------------------------------
		public cBattleStatus( cBattleStatus status = null )
		{
			// Copy constructor: a null source leaves every field at its default.
			// ReflexWallReserve is not copied, so a copy starts with no
			// pending reflect/wall decrement.
			if( status != null ) {
				m_ID = status.ID;
				m_Param = status.Param;
				m_ActiveTurn = status.ActiveTurn;
				m_Name = status.Name;
				m_Activated = status.Activated;
				m_OneShot = status.OneShot;
				m_WeaponType = status.WeaponType;
				m_Element = status.Element;
				m_Sex = status.Sex;
				m_DispSamuraiType = status.DispSamuraiType;
				m_KunoichiCommandFlag = status.KunoichiCommandFlag;
				m_KunoichiSkillFlag = status.KunoichiSkillFlag;
				m_SkillFlag = status.SkillFlag;
				m_TimingSkillEffectEnd = status.TimingSkillEffectEnd;
				m_SkillActor = status.SkillActor;
				m_AttackType = status.AttackType;
				m_ValidElement = status.ValidElement;

				// The reflect/wall element flags are copied element by element into this
				// instance's own array, so later edits to the source array do not reach the copy;
				// the source array must hold at least eElement.Max entries.
				for( int i = 0; i < (int)eElement.Max; i++ ) {
					m_ReflexWallElement[i] = status.ReflexWallElement[i];
				}
				m_ReflexWallCount = status.ReflexWallCount;
				m_ReflexWallRate = status.ReflexWallRate;

				// The matrix fields take precedence over Element, WeaponType, DispSamuraiType and
				// the reflect/wall element array in the check methods whenever they are not None,
				// so they are copied alongside those plain values.
				m_MatrixElement = status.MatrixElement;
				m_MatrixWeaponType = status.MatrixWeaponType;
				m_MatrixDispSamuraiType = status.MatrixDispSamuraiType;
				m_MatrixReflexWallElement = status.MatrixReflexWallElement;
			}
		}
		/// <summary>
		/// KunoichiSkillFlag is taken from its parameter, which defaults to false.
		/// </summary>
		public cBattleStatus( eBattleStatus id, int param, int activeTurn, string name, bool oneShot = false, eElement element = eElement.None, eSex sex = eSex.None, eDispSamuraiType dispSamuraiType = eDispSamuraiType.None, bool kunoichiCommandFlag = false, bool kunoichiSkillFlag = false, bool skillFlag = false, eTimingSkillEffectEnd timingSkillEffectEnd = eTimingSkillEffectEnd.None, cBattleActor skillActor = null, eAttackType attackType = eAttackType.None, eElement validElement = eElement.None, bool[] reflexWallElement = null, int reflexWallCount = 0, int reflexWallRate = 0 )
		{
			// WeaponType has no parameter in this overload and keeps its default value, and the
			// four matrix fields keep their defaults as well.
			m_ID = id;
			m_Param = param;
			m_ActiveTurn = activeTurn;
			m_Name = name;
			m_OneShot = oneShot;
			m_Element = element;
			m_Sex = sex;
			m_DispSamuraiType = dispSamuraiType;
			m_Activated = false;
			m_KunoichiCommandFlag = kunoichiCommandFlag;
			m_KunoichiSkillFlag = kunoichiSkillFlag;
			m_SkillFlag = skillFlag;
			m_TimingSkillEffectEnd = timingSkillEffectEnd;
			m_SkillActor = skillActor;
			m_AttackType = attackType;
			m_ValidElement = validElement;

			// A null element array means no element is selected; a non-null one must hold at least
			// eElement.Max entries or the copy below throws.
			if( reflexWallElement == null ) {
				reflexWallElement = new bool[(int)eElement.Max];
			}

			for( int i = 0; i < (int)eElement.Max; i++ ) {
				m_ReflexWallElement[i] = reflexWallElement[i];
			}
			m_ReflexWallCount = reflexWallCount;
			m_ReflexWallRate = reflexWallRate;
		}

		/// <summary>
		/// Element, WeaponType and DispSamuraiType are not assigned here. The reflect/wall element
		/// array keeps its field-initializer contents (all false), so element selection for
		/// reflect/wall comes from matrixReflexWallElement.
		/// </summary>
		public cBattleStatus( eBattleStatus id, int param, int activeTurn, string name, bool oneShot, eSex sex, bool kunoichiCommandFlag, bool kunoichiSkillFlag, bool skillFlag, eTimingSkillEffectEnd timingSkillEffectEnd, cBattleActor skillActor, eAttackType attackType, eElement validElement, int reflexWallCount, int reflexWallRate, eMatrixElement matrixElement, eMatrixWeaponType matrixWeaponType, eMatrixDispSamuraiType matrixDispSamuraiType, eMatrixElement8 matrixReflexWallElement )
		{
			m_ID = id;
			m_Param = param;
			m_ActiveTurn = activeTurn;
			m_Name = name;
			m_OneShot = oneShot;
			m_Sex = sex;
			m_Activated = false;
			m_KunoichiCommandFlag = kunoichiCommandFlag;
			m_KunoichiSkillFlag = kunoichiSkillFlag;
			m_SkillFlag = skillFlag;
			m_TimingSkillEffectEnd = timingSkillEffectEnd;
			m_SkillActor = skillActor;
			m_AttackType = attackType;
			m_ValidElement = validElement;
			m_ReflexWallCount = reflexWallCount;
			m_ReflexWallRate = reflexWallRate;
			m_MatrixElement = matrixElement;
			m_MatrixWeaponType = matrixWeaponType;
			m_MatrixDispSamuraiType = matrixDispSamuraiType;
			m_MatrixReflexWallElement = matrixReflexWallElement;
		}

		/// <summary>
		/// データから作成(状態異常用)
		/// </summary>
		/// <param name="id"></param>
		public cBattleStatus( eBattleStatus id )
		{
			m_ID = id;
			m_Param = 0;
			m_ActiveTurn = 0;
			// A status built from an id alone is one-shot with zero turns and a placeholder name.
			// KunoichiSkillFlag is left at its default of false.
			m_Name = "Dummy";
			m_OneShot = true;
			m_Element = eElement.None;
			m_Sex = eSex.None;
			m_DispSamuraiType = eDispSamuraiType.None;
			m_Activated = false;
			m_KunoichiCommandFlag = false;
			m_SkillFlag = false;
			m_TimingSkillEffectEnd = eTimingSkillEffectEnd.None;
			m_SkillActor = null;
			m_AttackType = eAttackType.None;
			m_ValidElement = eElement.None;
			// This replaces the field-initialized array with a fresh one of the same size, so this
			// status never shares an element array with another instance.
			m_ReflexWallElement = new bool[(int)eElement.Max];
			m_ReflexWallCount = 0;
			m_ReflexWallRate = 0;
		}
		/// <summary>
		/// id
		/// </summary>
		public eBattleStatus ID
		{
			get{ return m_ID; }
			set { m_ID = value; }
		}
		/// <summary>
		/// フォーミュラで参照する予定のパラメータ
		/// </summary>
		public int Param
		{
			get { return m_Param; }
			set { m_Param = value;}
		}
		/// <summary>
		///　ターン
		/// </summary>
		public int ActiveTurn
		{
			get { return m_ActiveTurn; }
			set { m_ActiveTurn = value; }
		}
		/// <summary>
		/// 名前
		/// </summary>
		public string Name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}
		/// <summary>
		/// アクティブフラグ
		/// </summary>
		public bool Activated
		{
			get { return m_Activated; }
			set { m_Activated = value; }
		}
		/// <summary>
		/// ワンショット
		/// </summary>
		public bool OneShot
		{
			get { return m_OneShot; }
			set { m_OneShot = value; }
		}
		/// <summary>
		/// 武器属性
		/// </summary>
		public eWeaponType WeaponType
		{
			get { return m_WeaponType; }
			set{ m_WeaponType = value; }
		}
		/// <summary>
		/// 属性
		/// </summary>
		public eElement Element
		{
			get { return m_Element; }
			set { m_Element = value; }
		}
		/// <summary>
		/// 性別
		/// </summary>
		public eSex Sex
		{
			get { return m_Sex; }
			set { m_Sex = value; }
		}

		public eDispSamuraiType DispSamuraiType
		{
			get { return m_DispSamuraiType; }
			set { m_DispSamuraiType = value; }
		}

		/// <summary>
		/// クノイチフラグ
		/// </summary>
		public bool KunoichiCommandFlag
		{
			get { return m_KunoichiCommandFlag; }
			set { m_KunoichiCommandFlag = value; }
		}
		/// <summary>
		/// クノイチスキルフラグ
		/// </summary>
		public bool KunoichiSkillFlag
		{
			get { return m_KunoichiSkillFlag; }
			set { m_KunoichiSkillFlag = value; }
		}
		/// <summary>
		/// スキルフラグ
		/// </summary>
		public bool SkillFlag
		{
			get { return m_SkillFlag; }
			set { m_SkillFlag = value; }
		}
		/// <summary>
		/// 条件
		/// </summary>
		public eTimingSkillEffectEnd TimingSkillEffectEnd
		{
			get { return m_TimingSkillEffectEnd; }
			set { m_TimingSkillEffectEnd = value; }
		}
		/// <summary>
		/// 挙動侍保存
		/// </summary>
		public cBattleActor SkillActor
		{
			get { return m_SkillActor; }
			set { m_SkillActor = value; }
		}
		/// <summary>
		/// 攻撃種類
		/// </summary>
		public eAttackType AttackType
		{
			get { return m_AttackType; }
			set { m_AttackType = value; }
		}
		/// <summary>
		/// 有効な属性
		/// </summary>
		public eElement ValidElement
		{
			get { return m_ValidElement; }
			set { m_ValidElement = value; }
		}
		/// <summary>
		///ステータスのデータ
		/// </summary>
		public cBattleStatusData Data
		{
			// Data re-resolves the record on every read and can be null when ID is None or no
			// parameter manager exists. isDisplayableIcon and isResistClear read members of it
			// directly, so they expect a status whose ID has loaded data.
			get { return getBattleStatusData(); }
		}
		/// <summary>
		/// 反射スキルの属性指定
		/// </summary>
		public bool[] ReflexWallElement
		{
			get
			{
				// The live array is returned, not a copy, so a caller that writes into it changes
				// which elements this status reflects or walls.
				return m_ReflexWallElement;
			}
		}
		/// <summary>
		/// 反射する回数
		/// </summary>
		public int ReflexWallCount
		{
			// This value changes only through setReflexWallInformation and countReflexWallCount;
			// -1 marks a status that countReflexWallCount never expires.
			get { return m_ReflexWallCount; }
		}
		/// <summary>
		/// レートで反射できないターンがあるので予約する
		/// </summary>
		public bool ReflexWallReserve
		{
			get
			{
				// A set reservation is consumed by the next countReflexWallCount call, which
				// spends one use of the count and clears the flag.
				return m_ReflexWallReserve;
			}
			set
			{
				m_ReflexWallReserve = value;
			}
		}
		/// <summary>
		/// 反射する可能性
		/// </summary>
		public int ReflexWallRate
		{
			get { return m_ReflexWallRate; }
		}
		/// <summary>
		/// 属性指定
		/// </summary>
		public eMatrixElement MatrixElement
		{
			get { return m_MatrixElement; }
		}
		/// <summary>
		/// 武器指定
		/// </summary>
		public eMatrixWeaponType MatrixWeaponType
		{
			get { return m_MatrixWeaponType; }
		}
		/// <summary>
		/// オンリー判定
		/// </summary>
		public eMatrixDispSamuraiType MatrixDispSamuraiType
		{
			get { return m_MatrixDispSamuraiType; }
		}
		/// <summary>
		/// 反射スキルの属性指定
		/// </summary>
		public eMatrixElement8 MatrixReflexWallElement
		{
			get { return m_MatrixReflexWallElement; }
		}

		public bool isDisplayableIcon
		{
			get {
				// The icon is shown when the status still has a non-negative turn count or its
				// data forces an icon, and only if the data names an icon. For example, a
				// reflect/wall status set up through setReflexWallInformation has ActiveTurn -1,
				// so it shows only when FlagIcon is set.
				return ( ( ActiveTurn >= 0 || Data.FlagIcon ) && ( Data.Icon != eBattleStatusIcon.None ) );
			}
		}
		//---------------------------------------------------------------------------------------
		/// <summary>
		/// このバトルステータスが参照すべきデータ
		/// </summary>
		/// <returns></returns>
		//---------------------------------------------------------------------------------------
		public cBattleStatusData getBattleStatusData()
		{
			// A None id returns before the game manager is touched, so a blank status never
			// triggers a table lookup.
			if( m_ID == eBattleStatus.None ) {
				return null;
			}

			var manager = cGameManager.GetInstance().ParamManager;
			if( manager == null ) {
				return null;
			}
			cBattleStatusData result = manager.getBattleStatusData( m_ID );
			return result;
		}

		public eStatusTrend getStatusTrend()
		{
			cBattleStatusData a_data = getBattleStatusData();
			// A status without data counts as trend None, so every trend-based check below treats
			// it as neither positive nor negative.
			if( a_data == null ) { return eStatusTrend.None; }
			return a_data.StatusTrend;
		}
		public eStatusTrend getStatusTrendReverse()
		{
			eStatusTrend a_trend = getStatusTrend();

			eStatusTrend a_result = eStatusTrend.None;
			// Positive and Negative swap, and any other trend, including None, maps to None.
			if( a_trend == eStatusTrend.Positive ) {
				a_result = eStatusTrend.Negative;
			} else if( a_trend == eStatusTrend.Negative ) {
				a_result = eStatusTrend.Positive;
			}
			return a_result;
		}
		public bool checkNegativeStatus()
		{
			eStatusTrend a_trend = getStatusTrend();
			if( a_trend == eStatusTrend.Negative ) { return true; }
			return false;
		}
		public bool checkPositiveStatus()
		{
			eStatusTrend a_trend = getStatusTrend();
			if( a_trend == eStatusTrend.Positive ) { return true; }
			return false;
		}

		public eBattleStatusType getBattleStatusType()
		{
			cBattleStatusData a_data = getBattleStatusData();
			if( a_data == null ) { return eBattleStatusType.None; }
			return a_data.BattleStatusType;
		}

		public bool isNegativeStatus()
		{
			// This is narrower than checkNegativeStatus: the data must also classify the status as
			// type Status, so negative effects of other types are excluded.
			if( checkNegativeStatus() && getBattleStatusType() == eBattleStatusType.Status ) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// クリア効果の対象外かどうか
		/// </summary>
		/// <returns></returns>
		public bool isResistClear()
		{
			// Any one of the three conditions is enough to make the status immune to clear
			// effects: the data flag, a kunoichi-skill grant or a samurai-skill grant.
			if( Data.ResistClear ) {
				return true;
			}
			// 祈りの効果はクリア無効
			if( KunoichiSkillFlag ) {
				return true;
			}
			// スキル効果はクリア両方無効
			if( SkillFlag ) {
				return true;
			}

			return false;
		}

		public bool checkReflexWallElement( eElement e )
		{
			// When a matrix is set and its table exists, the table decides. If the table is
			// missing, the code falls back to the per-element array rather than returning false as
			// checkElement does. The array index requires e to lie between 0 and eElement.Max
			// minus one.
			if( MatrixReflexWallElement != eMatrixElement8.None ) {
				var tableData = cGameManager.GetInstance().ParamManager.getMatrixElement8TableData( MatrixReflexWallElement );
				if( tableData != null ) {
					return tableData.check( e );
				}
			}
			return ReflexWallElement[ (int)e ];
		}

		//---------------------------------------------------------------------------------------
		/// <summary>
		/// 反射・壁をカウント
		/// </summary>
		/// <returns></returns>
		//---------------------------------------------------------------------------------------
		public bool countReflexWallCount()
		{
			// A negative count is the automatic mode set by setReflexWallInformation, so this
			// status never reports expiry here.
			if( m_ReflexWallCount < 0 ) {
				// 自動カウント設定なら消滅しない
				return false;
			}

			// One use is spent only per reservation. For example, with count 2 and a reservation,
			// the count becomes 1; a tick without a reservation leaves it at 1; the next reserved
			// tick makes it 0 and returns true.
			if( m_ReflexWallReserve ) {
				m_ReflexWallCount--;
				m_ReflexWallReserve = false;
			}

			// A count that is already 0 with no reservation also reports expiry, so passing a
			// count of 0 straight through the constructor makes the status end on its first tick.
			if( m_ReflexWallCount == 0 ) {
				return true;
			}
			return false;
		}

		public bool isReflexWall()
		{
			return Samurai.App.Battle.cBattleCalcCommon.isReflexWall( m_ID );
		}
		public bool isReflex()
		{
			return Samurai.App.Battle.cBattleCalcCommon.isReflex( m_ID );
		}
		public bool isWall()
		{
			return Samurai.App.Battle.cBattleCalcCommon.isWall( m_ID );
		}

		/// <summary>
		/// 反射or壁の情報を再設定する
		/// </summary>
		/// <param name="element"></param>
		/// <param name="count"></param>
		/// <param name="rate"></param>
		public void setReflexWallInformation( bool[] element, int count, int rate )
		{
			// The caller's array is stored by reference, not copied element by element as the
			// constructors do, so later changes to that array reach this status.
			m_ReflexWallElement = element;
			m_ReflexWallCount = count;
			m_ReflexWallRate = rate;

			// Storing -1 is what makes countReflexWallCount treat the status as never expiring by
			// count.
			if( count == 0 )
			{
				// 0指定は、自動カウントダウン
				m_ReflexWallCount = -1;
			}

			// ActiveTurn -1 takes the status off the turn countdown, so its lifetime now rests on
			// the reflect/wall count alone.
			m_ActiveTurn = -1;
		}
		/// <summary>
		/// The matrix form leaves the per-element array untouched. checkReflexWallElement uses the
		/// matrix table whenever one is found for the given value.
		/// </summary>
		public void setReflexWallInformation( int count, int rate, eMatrixElement8 matrix )
		{
			m_ReflexWallCount = count;
			m_ReflexWallRate = rate;
			m_MatrixReflexWallElement = matrix;

			if( count == 0 ) {
				// 0指定は、自動カウントダウン
				m_ReflexWallCount = -1;
			}

			m_ActiveTurn = -1;
		}
		public void setReflexWallInformation( cCommandActionData data )
		{
			setReflexWallInformation( data.ReflexWallElement, data.ReflexWallCount, data.ReflexWallRate );
		}
		public void setReflexWallInformation( cEnemyActionData data )
		{
			setReflexWallInformation( data.ReflexWallElement, data.ReflexWallCount, data.ReflexWallRate );
		}
		public void setReflexWallInformation( cBaseSamuraiSkillData data )
		{
			setReflexWallInformation( data.ReflexWallElement, data.ReflexWallCount, data.ReflexWallRate );
		}
		/// <summary>
		/// Skill2 data carries a matrix instead of an element array, so it routes to the matrix
		/// overload; the other data types use the array overload.
		/// </summary>
		public void setReflexWallInformation( cBaseSamuraiSkill2Data data )
		{
			setReflexWallInformation( data.ReflexWallCount, data.ReflexWallRate, data.MatrixReflexWallElement );
		}

		/// <summary>
		/// リフレクション・壁のクリア判定
		/// </summary>
		/// <returns></returns>
		public bool isClearReflexWall()
		{
			return Samurai.App.Battle.cBattleCalcCommon.isClearReflexWall( m_ID );
		}
		/// <summary>
		/// 指定したステータスが現在のステータスであるか、かつ、クリアされるかどうか
		/// </summary>
		/// <returns></returns>
		public bool isReflexWallAndClearThem()
		{
			return Samurai.App.Battle.cBattleCalcCommon.isReflexWallAndClearThem( m_ID );
		}
		/// <summary>
		/// 反射壁のクリアテーブル
		/// </summary>
		/// <param name="id"></param>
		/// <param name="elementArray"></param>
		/// <returns></returns>
		public bool clearReflexWall( eBattleStatus id, bool[] elementArray )
		{
			// Only ids that cBattleCalcCommon reports as clear-type statuses can remove anything,
			// so other ids return false at once.
			if( !Samurai.App.Battle.cBattleCalcCommon.isClearReflexWall( id ) ) {
				return false;
			}

			eBattleStatus a_target = eBattleStatus.None;
			// Each row pairs a clear status with the reflect or wall status it removes. The loop
			// below scans exactly these four rows, so a new row also needs the bound changed.
			eBattleStatus[,] buff = {
							{ eBattleStatus.ClearReflexPhysical,	eBattleStatus.ReflexPhysical 	   },	// 物理リフレクトクリア→物理リフレクト
							{ eBattleStatus.ClearReflexElement,		eBattleStatus.ReflexElement			},	// 魔法リフレクトクリア→魔法リフレクト
							{ eBattleStatus.ClearWallPhysical,		eBattleStatus.WallPhysical			},	// 物理ウォールクリア→物理ウォール
							{ eBattleStatus.ClearWallElement,		eBattleStatus.WallElement			},	// 魔法ウォールクリア→魔法ウォール
						};

			for( int i = 0; i < 4; i++ ) {
				if( id == buff[ i, 0 ] ) {
					a_target = buff[ i, 1 ];
					break;
				}
			}
			if( a_target == eBattleStatus.None ) {
				return false;
			}

			Debug.Log( eTTY.Battle, string.Format( "clearReflexWall( {0}, {1} ) {2}:{3}", id, elementArray, a_target, m_ID ) );
			// The clear only applies when this status is the kind that the clear id targets.
			if( m_ID != a_target ) {
				return false;
			}
			// Every element this status covers must also be set in elementArray. For example, if
			// the status covers elements A and B but elementArray sets only A, the result is
			// false. A status that covers no elements is always cleared. elementArray needs at
			// least eElement.Max entries.
			for( int i = 0; i < (int)eElement.Max; i++ ) {
				if( checkReflexWallElement( (eElement)i ) ) {
					Debug.Log( eTTY.Battle, string.Format( "element:{0},m_ReflexWallElement:{1},elementArray:{2}", (eElement)i, m_ReflexWallElement[i], elementArray[i] ) );
					if( !elementArray[i] ) {
						return false;
					}
				}
			}
			return true;
		}


		/// <summary>
		/// 属性チェック
		/// </summary>
		/// <param name="e"></param>
		/// <returns></returns>
		public bool checkElement( eElement e )
		{
			// A matrix takes precedence, and a matrix whose table is missing rejects every element
			// instead of falling back to m_Element.
			if( MatrixElement != eMatrixElement.None ) {
				var tableData = cGameManager.GetInstance().ParamManager.getMatrixElementTableData( MatrixElement );
				if( tableData == null ) {
					return false;
				}
				return tableData.check( e );
			}

			if( m_Element == eElement.None ) {
				// えらばれている属性がなければ、対象はすべて True
				return true;
			}

			if( m_Element == e ) {
				// 属性が一致
				return true;
			}
			return false;
		}
		/// <summary>
		/// 性別チェック
		/// </summary>
		/// <param name="x"></param>
		/// <returns></returns>
		public bool checkSex( eSex x )
		{
			// Sex has no matrix form, so only the plain value is compared.
			if( m_Sex == eSex.None ) {
				// えらばれている性別がなければ、対象はすべて True
				return true;
			}

			if( m_Sex == x ) {
				// 性別が一致
				return true;
			}
			return false;
		}
		/// <summary>
		/// 武器属性チェック
		/// </summary>
		/// <param name="w"></param>
		/// <returns></returns>
		public bool checkWeaponType( eWeaponType w )
		{
			// This follows the same precedence as checkElement: the matrix table first, then None
			// matches everything, then an exact match.
			if( MatrixWeaponType != eMatrixWeaponType.None ) {
				var tableData = cGameManager.GetInstance().ParamManager.getMatrixWeaponTypeTableData( MatrixWeaponType );
				if( tableData == null ) {
					return false;
				}
				return tableData.check( w );
			}

			if( m_WeaponType == eWeaponType.None ) {
				// えらばれている武器属性がなければ、対象はすべて True
				return true;
			}

			if( m_WeaponType == w ) {
				// 武器属性が一致
				return true;
			}
			return false;
		}
		/// <summary>
		/// DispSamuraiTypeのチェック
		/// </summary>
		/// <param name="d"></param>
		/// <returns></returns>
		public bool checkDispSamuraiType( eDispSamuraiType d )
		{
			// This also follows the checkElement precedence, and a missing matrix table rejects
			// every value.
			if( MatrixDispSamuraiType != eMatrixDispSamuraiType.None ) {
				var tableData = cGameManager.GetInstance().ParamManager.getMatrixDispSamuraiTypeTableData( MatrixDispSamuraiType );
				if( tableData == null ) {
					return false;
				}
				return tableData.check( d );
			}

			if( m_DispSamuraiType == eDispSamuraiType.None ) {
				// えらばれているダミー属性がなければ、対象はすべて True
				return true;
			}

			if( m_DispSamuraiType == d ) {
				// ダミー属性が一致
				return true;
			}
			return false;
		}

		/// <summary>
		/// 属性チェック
		/// </summary>
		/// <param name="s"></param>
		/// <returns></returns>
		public bool checkTargetSamurai( cSamurai s )
		{
			// All four filters must pass, and the first failing one returns false.
			if( s == null ) { return false; }
			// 性別
			if( !checkSex( s.Sex ) ) { return false; }
			// 属性
			if( !checkElement( s.Element ) ) { return false; }
			// 武器
			if( !checkWeaponType( s.WeaponType ) ) { return false; }
			// ダミー
			if( !checkDispSamuraiType( s.DispSamuraiType ) ) { return false; }

			return true;
		}
		/// <summary>
		/// 属性チェック
		/// </summary>
		/// <param name="e"></param>
		/// <returns></returns>
		public bool checkTargetEnemy( cEnemy e )
		{
			// Enemies are filtered by element and weapon type only; sex and display type are not
			// consulted.
			if( e == null )
			{
				return false;
			}

			// 属性
			if( !checkElement( e.Element ) )
			{
				return false;
			}
			// 武器
			if( !checkWeaponType( e.WeaponType ) )
			{
				return false;
			}

			return true;
		}
		

		//---------------------------------------------------------------------------------------
		/// <summary>
		/// 更新して、無効かどうか判定(ターン経過で)
		/// </summary>
		//---------------------------------------------------------------------------------------
		public bool Update( int care = 0 )
		{
			// Reflect and wall statuses skip the turn logic entirely and live or die by their
			// count.
			if( isReflexWall() ) {
				return countReflexWallCount();
			}

			// スキルでつけたステータス処理
			if( m_SkillFlag ) {
				// Statuses granted by a samurai skill never expire on plain turn ticks; they end
				// through the timing overload of Update.
				return false;
			}
			// 寿命がアクティブならフォーミュラ無し
			if( m_Activated ) {
				m_Activated = false;
				// The first tick after activation only consumes the flag and does not decrement,
				// so the status gets one extra tick.
				return false;
			}
			// 気遣い有り
			if( checkNegativeStatus() ) {
				var paramManager = cGameManager.GetInstance().ParamManager;
				float culc  = paramManager.BattleConstantsData.NegativeClear;
				// The chance to shake off a negative status is care / (ActiveTurn ×
				// NegativeClear). For example, care 3, ActiveTurn 2 and NegativeClear 3.0 give
				// 0.5, so a roll below 0.5 ends it early. A higher remaining turn count lowers the
				// chance.
				float point = care / (m_ActiveTurn * culc );
				float rand  = CSObject.NextNormalizedValue( paramManager.Random );
				if( rand < point) {
					//事が起こったら即終了
					m_ActiveTurn = 0;
					return true;
				}
			}
			// 残りターン数あり
			if( m_ActiveTurn > 0 ) {
				// A negative ActiveTurn is never decremented and never reaches 0, so such a status
				// does not expire through this path.
				m_ActiveTurn--;
			}
			// 影響切れ時:True
			if( m_ActiveTurn == 0 ) {
				// The decrement and the expiry test share one tick: ActiveTurn 1 becomes 0 and
				// returns true on the same call.
				return true;
			}
			return false;
		}

		//---------------------------------------------------------------------------------------
		/// <summary>
		/// 状態異常の終わるタイミングか判定
		/// </summary>
		//---------------------------------------------------------------------------------------
		public bool Update( eTimingSkillEffectEnd timing, cBattleActor actor )
		{
			if( isReflexWall() ) {
				return countReflexWallCount();
			}
			// クリアタイミング確認
			checkSkillActor();
			if( timing != m_TimingSkillEffectEnd ) {
				return false;
			}
			// 解除タイミングか確認
			if( !checkUpdateTiming( timing, actor ) ) { return false; }
			// 寿命がアクティブならフォーミュラ無し
			if( m_Activated ) {
				m_Activated = false;
				return false;
			}
			// 残りターン数あり
			if( m_ActiveTurn > 0 ) {
				m_ActiveTurn--;
			}
			// 影響切れ時:True
			if( m_ActiveTurn == 0 ) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// スキルアクターが死んでるか確認
		/// </summary>
		void checkSkillActor()
		{
			// Only skill-granted statuses tied to their samurai's turn are affected. If that
			// samurai is null or dead, the status falls back to ending at turn end so it cannot
			// outlive its source indefinitely.
			if( !m_SkillFlag ) { return; }
			if( m_TimingSkillEffectEnd == eTimingSkillEffectEnd.EndEffectSamuraiTurn ) {
				if( ( m_SkillActor == null ) || m_SkillActor.IsDead ) {
					m_TimingSkillEffectEnd = eTimingSkillEffectEnd.EndTurn;
				}
			}
		}

		//---------------------------------------------------------------------------------------
		/// <summary>
		/// バトルステータス解除タイミングかどうか
		/// </summary>
		/// <param name="timing"></param>
		/// <param name="actor"></param>
		/// <returns></returns>
		//---------------------------------------------------------------------------------------
		bool checkUpdateTiming( eTimingSkillEffectEnd timing, cBattleActor actor )
		{
			// タイミング指定なし
			if( timing == eTimingSkillEffectEnd.None ) {
				// A None timing never clears anything, even when the stored timing is also None.
				return false;
			}
			// 挙動侍が、ターンにきた
			if( ( timing == eTimingSkillEffectEnd.EndEffectSamuraiTurn ) && ( actor != m_SkillActor ) ) {
				// A samurai-turn timing counts only on the turn of the actor that granted the
				// status, compared by reference.
				return false;
			}

			return true;
		}
	}
}
