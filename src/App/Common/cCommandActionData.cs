/*
 * Holds one battle command's definition, read from binary master data, and answers queries about
 * it on top of the fields inherited from cActionCommonData. load must run before anything else is
 * read. It first calls the base load, then reads this class's fields in a fixed order. It creates
 * the special-attack data and reads its two parts at different points in the stream. Last, it
 * looks up the name and flavor text by ID. The other queries classify the command by its icon, and
 * for the Typical and Typical2 icons also by the special-attack type. They interpolate
 * level-dependent values between a minimum and a maximum, and search the main add status together
 * with the special data's two add-status slots.
 */
using System;
using System.Collections;

namespace Samurai.App.Common
{
	/// <summary>
	/// Reads base-class fields directly (m_CommandActionIcon, m_Param, m_ParamMax,
	/// m_AttackSeriesType, m_AttackSeriesProbability, m_Skill), so those must already be loaded by
	/// base.load.
	/// </summary>
	public class cCommandActionData : cActionCommonData {
		// 技ID
        private eCommandAction m_ID;

        // 名前
        private string m_Name;

        // 向上素材
        private eCommandUpMaterial m_CommandUpMaterial;

        // フレーバー
        private string m_Flavor;

        // 追加ステータス
        private eBattleStatus m_AddStatus;

        // 追加ステータスパラメータ
        private ushort m_AddStatusParam;

        // 追加ステータス継続ターン数
        private ushort m_AddStatusTurn;

        // 追加アイコン
        private ushort m_ExtraIcon;

        // 装備された技パラメータに加算するパラメータ指定
        private eCommandActionAddParamType m_AddParamType;

        // 装備された技パラメータに加算する際の成長値
        private ushort m_Growth;

        // 攻撃Iに設定された特殊攻撃
        private cSpecialCommandActionData m_SpecialData;

        // 属性耐性が有効か？
        private bool m_EnableResistElement;

        // 支援が無効なされていて、パラメータ加算前のパラメータがマイナスのキャラクター
		// には効果がおよばない
        private bool m_EnableBuff;

        // 技発動時に対象に付与する追加効果により阻害されるダメージ
        private bool m_EnableInvalidDamage;

        // 技発動時に対象に付与する追加効果により阻害される物理BAD系状態
        private bool m_EnableInvalidPhysical;

        // 技発動時に対象に付与する追加効果により阻害される魔法BAD系状態
        private bool m_EnableInvalidMagic;

        // 技発動時に対象に付与する追加効果により阻害されるデバフ系状態
        private bool m_EnableInvalidDebuff;

        // 技発動時に対象に付与する追加効果により阻害される状態
        private bool m_EnableInvalidBadStatus;

        // この技を使用できる回数
        private int m_UsageCount;

        // 追加ステータス成功率
        private ushort m_AddStatusRate;

        // 追加ステータス成功率成長上限値
        private ushort m_AddStatusRateRage;

        // 弾けるバリアの回数
        private int m_ReflexWallCount;

        // 弾けるバリアの成功率
        private int m_ReflexWallRate;

        // 弾けるバリアの属性毎の有効/無効
        private bool[] m_ReflexWallElement = new bool[(int)eElement.Max];
        
        ///<summary>
        /// コンストラクタ
        ///</summary>
        public cCommandActionData() {
        }
        
        ///<summary>
        /// 技ID
        ///</summary>
        public eCommandAction ID {
            get {
                return m_ID;
            }
            set {
                // The only writable property. Name and Flavor are looked up from the ID only
                // inside load, so setting ID afterwards does not change them.
                m_ID = value;
            }
        }
        
        ///<summary>
        /// 技IDをintにしたもの
        ///</summary>
        public override int intID {
            get {
                return (int)ID;
            }
        }
        
        ///<summary>
        /// 名前
        ///</summary>
        public override string Name {
            get {
                return m_Name;
            }
        }
        
        ///<summary>
        /// 向上素材
        ///</summary>
        public eCommandUpMaterial CommandUpMaterial {
            get {
                return m_CommandUpMaterial;
            }
        }
        
        ///<summary>
        /// フレーバー
        ///</summary>
        public string Flavor {
            get {
                return m_Flavor;
            }
        }
        
        ///<summary>
        /// 追加ステータス
        ///</summary>
        public eBattleStatus AddStatus {
            get {
                return m_AddStatus;
            }
        }
        
        ///<summary>
        /// 追加ステータスパラメータ
        ///</summary>
        public ushort AddStatusParam {
            get {
                return m_AddStatusParam;
            }
        }
        
        ///<summary>
        /// 追加ステータス継続ターン数
        ///</summary>
        public ushort AddStatusTurn {
            get {
                return m_AddStatusTurn;
            }
        }
        
        ///<summary>
        /// 追加アイコン
        ///</summary>
        public ushort ExtraIcon {
            get {
                return m_ExtraIcon;
            }
        }
        
        ///<summary>
        /// 装備された技パラメータに加算するパラメータ指定
        ///</summary>
        public eCommandActionAddParamType AddParamType {
            get {
                return m_AddParamType;
            }
        }
        
        ///<summary>
        /// 装備された技パラメータに加算する際の成長値
        ///</summary>
        public ushort Growth {
            get {
                return m_Growth;
            }
        }
        
        ///<summary>
        /// 属性耐性が有効か？
        ///</summary>
        public bool EnableResistElement {
            get {
                return m_EnableResistElement;
            }
        }
        
        ///<summary>
        /// 支援が無効なされていて、パラメータ加算前のパラメータがマイナスのキャラクター
		/// には効果がおよばない
        ///</summary>
		public bool EnableBuff {
            get {
                return m_EnableBuff;
            }
        }

        ///<summary>
		/// 技発動時に対象に付与する追加効果により阻害されるダメージ
        ///</summary>
        public bool EnableInvalidDamage {
            get {
                return m_EnableInvalidDamage;
            }
        }
        
        ///<summary>
		/// 技発動時に対象に付与する追加効果により阻害される物理BAD系状態
        ///</summary>
        public bool EnableInvalidPhysical {
            get {
                return m_EnableInvalidPhysical;
            }
        }
         
        ///<summary>
		/// 技発動時に対象に付与する追加効果により阻害される魔法BAD系状態
        ///</summary>
        public bool EnableInvalidMagic {
            get {
                return m_EnableInvalidMagic;
            }
        }
        
        ///<summary>
		/// 技発動時に対象に付与する追加効果により阻害されるデバフ系状態
        ///</summary>
        public bool EnableInvalidDebuff {
            get {
                return m_EnableInvalidDebuff;
            }
        }

        ///<summary>
		/// 技発動時に対象に付与する追加効果により阻害される状態
        ///</summary>
        public bool EnableInvalidBadStatus {
            get {
                return m_EnableInvalidBadStatus;
            }
        }
        
        ///<summary>
        /// この技を使用できる回数
        ///</summary>
        public int UsageCount {
            get {
                return m_UsageCount;
            }
        }
        
        ///<summary>
        /// 追加ステータス成功率
        ///</summary>
        public ushort AddStatusRate {
            get {
                return m_AddStatusRate;
            }
        }
        
        ///<summary>
        /// 追加ステータス成功率成長上限値
        ///</summary>
        public ushort AddStatusRateRage {
            get {
                return m_AddStatusRateRage;
            }
        }
        
        ///<summary>
        /// 弾けるバリアの属性毎の有効/無効
        ///</summary>
        public bool[] ReflexWallElement {
            get {
                // Returns the internal array itself, so a caller writing into it changes this
                // command's data. It is indexed by eElement and sized eElement.Max.
                return m_ReflexWallElement;
            }
        }

        ///<summary>
        /// 弾けるバリアの回数
        ///</summary>
        public int ReflexWallCount {
            get {
                return m_ReflexWallCount;
            }
        }

        ///<summary>
        /// 弾けるバリアの成功率
        ///</summary>
        public int ReflexWallRate {
            get {
                return m_ReflexWallRate;
            }
        }
        
        // 特殊カテゴリか否か？
        //
        public bool isSpecial {
            get {
				// Only the Typical2 icon counts as special; a plain Typical icon returns false
				// here even though SpecialDataType treats both alike.
				return (m_CommandActionIcon == eCommandActionIcon.Typical2);
            }
        }

        ///<summary>
        /// 攻撃Iに設定されている特殊攻撃の詳細
        ///</summary>
        public cSpecialCommandActionData SpecialData {
            get {
                return m_SpecialData;
            }
        }
         
        ///<summary>
        /// 攻撃Iに設定されている特殊攻撃のタイプ
        ///</summary>
        public eSamuraiSpecialType SpecialDataType {
            get {
                // Any icon other than Typical or Typical2 yields None even when special data was
                // loaded. load always assigns SpecialData, so the null branch only matters for an
                // instance whose load has not run.
                if (( m_CommandActionIcon == eCommandActionIcon.Typical ) ||
                    ( m_CommandActionIcon == eCommandActionIcon.Typical2 )) {
                    if ( this.SpecialData == null ) {
                        return eSamuraiSpecialType.None;
                    }
                    return this.SpecialData.Type;
                }
                return eSamuraiSpecialType.None;
            }
        }
         
        // 回復技か否か？
        //
        public bool isHealCommand {
            get {
                // A command is a heal command either by its own Heal icon or, through
                // SpecialDataType, by a Typical/Typical2 icon whose special type is Heal1.
                if ( this.Icon == eCommandActionIcon.Heal ) {
                    return true;
                }

                switch ( this.SpecialDataType ) {
                    case eSamuraiSpecialType.Heal1:
                    return true;
                }
                
                return false;
            }
        }
         
        // ダウンが有効か？
        //
        public bool EnableDown {
            get {
				// Constant: every command allows down, whatever its data.
				return true;
            }
        }
        
		public bool EnablePursuit {
			get {
				// Only the Physical icon allows pursuit; Physical2 and Magic return false.
				return (Icon == eCommandActionIcon.Physical);
			}
		}
        
        // 技が持つ追加効果全てのArrayList
        //
        public ArrayList AddStatusList {
            get {
                // A new list is built on every read, so callers may modify it freely. Entries are
                // boxed eBattleStatus values: the main add status first, then special slots 0 and
                // 1, giving three entries once load has run.
                ArrayList addStatusList = new ArrayList();
                addStatusList.Add(this.AddStatus);
                
                if (this.SpecialData != null) {
                    for (int i = 0; i < 2; ++i) {
                        addStatusList.Add(this.SpecialData.getAddStatus(i));
                    }
                }
                
                return addStatusList;
            }
        }

        // 乱数で威力が変化するか？
        //
        public bool AttackSeriesRandom {
            get {
                // Decided in three stages. First the icon filter: Physical, Magic and Physical2
                // pass; Typical and Typical2 pass only when SpecialData is null or has type
                // Attack1; any other icon returns false. Then the attack-series type, then a
                // random roll.
                switch ( Icon ) {
                    case eCommandActionIcon.Physical:
                    case eCommandActionIcon.Magic:
                    case eCommandActionIcon.Physical2:
                    {
                        // OK!
                    } break;
                    
                    case eCommandActionIcon.Typical:
                    case eCommandActionIcon.Typical2:
                    {
                        if ( SpecialData != null ) {
                            if ( SpecialData.Type != eSamuraiSpecialType.Attack1 ) {
                                return false;
                            }
                        }
                    } break;

                    default:
                    {
                        return false;
                    }
                }

                // A Normal attack series never varies, so no random value is drawn in that case.
                if ( m_AttackSeriesType == eAttackSeriesType.Normal ) {
                    return false;
                }

                // Draws from the game-wide Random held by the param manager. Each read of this
                // property advances that shared sequence, and two reads can disagree.
                cGameParamManager param = cGameManager.GetInstance().ParamManager;
                System.Random random = param.Random;

                // The probability is a percentage. For example, 30 becomes 0.3, and the property
                // is true when the drawn value is at most 0.3.
                return ( CSObject.NextNormalizedValue( random ) <= ( m_AttackSeriesProbability / 100.0f ));
            }
        }
        
        // 装備された技のレベルに応じた補正後パラメータを取得する
        private int getParam(int p_min, int p_max, int level ) {
            // Linear interpolation over levels 1..LevelMax: level 1 gives p_min and LevelMax gives
            // p_max. Multiplying before dividing keeps integer precision. Example with min 100,
            // max 200, LevelMax 10 and level 5: 100 + 100*4/9 = 100 + 44 = 144. Division truncates
            // toward zero. LevelMax must exceed 1, and levels outside the range extrapolate past
            // the ends.
            int maxLv = cSamuraiCommand.LevelMax;
            int p = p_min + (p_max - p_min) * (level - 1) / (maxLv - 1);
            
            return p;
        }
        
        // 装備された技のレベルに応じた補正後パラメータを取得する
        public int getParam(int level) {
            // Only ParamAdd and ParamDec make the base parameter grow with level, from m_Param
            // toward m_ParamMax. Whether the value rises or falls depends on which end is larger.
            // Every other add type returns m_Param for all levels.
            switch ( m_AddParamType ) {
                case eCommandActionAddParamType.ParamAdd:
                case eCommandActionAddParamType.ParamDec:
                {
                    return getParam( m_Param, m_ParamMax, level );
                }
            }
            return m_Param;
        }
        
        // 装備された技のレベルに応じた補正後。追加Stパラメータを取得する
        public int getAddStatusParam(int level) {
            // For STParamAdd and STParamDec the add-status parameter is interpolated from
            // m_AddStatusParam up to the same m_ParamMax that getParam uses. Other add types
            // return the stored value unchanged.
            switch ( m_AddParamType ) {
                case eCommandActionAddParamType.STParamAdd:
                case eCommandActionAddParamType.STParamDec:
                {
                    return getParam( m_AddStatusParam, m_ParamMax, level );
                }
            }
            return m_AddStatusParam;
        }
             
        // 装備された技のレベルに応じた補正後。追加ステータス成功率を取得する
        public int getAddStatusRate(int level) {
            // Interpolated for every add type. For example, rate 20, growth cap 50 and LevelMax 10
            // give 20 at level 1 and 50 at level 10.
            return getParam( m_AddStatusRate, m_AddStatusRateRage, level );
        }

        // X倍ダメージ補正のせいかを確認する
        //
        public bool checkDisplayWeak() {
            // Physical, Magic and Physical2 always show the multiplier; Special shows it only for
            // counters. Typical and Typical2 need special data of type Attack1, so unlike
            // AttackSeriesRandom a null SpecialData gives false here.
            switch ( Icon ) {
                case eCommandActionIcon.Physical: {
                    return true;
                }
                
                case eCommandActionIcon.Magic: {
                    return true;
                }
                
                case eCommandActionIcon.Physical2: {
                    return true;
                }
                
                case eCommandActionIcon.Special: {
                    // カウンターのみ表示
                    //
                    return isCounterCommand;
                }
                
                case eCommandActionIcon.Typical:
                case eCommandActionIcon.Typical2: {
                    if ( SpecialData != null ) {
                        if ( SpecialData.Type == eSamuraiSpecialType.Attack1 ) {
                            return true;
                        }
                    }
                } break;
            }

            return false;
        }

        // 割り込み可能な技か
        //
        public bool checkInterrupt() {
            // All conditions must hold: a single enemy target, a physical attack type, and an icon
            // that is neither Typical nor Typical2.
            if ( Range != eAttackRange.EnemySingle ) {
                return false;
            }
            
            if ( AttackType != eAttackType.Physical ) {
                return false;
            }
            
            if ( m_CommandActionIcon == eCommandActionIcon.Typical ) {
                return false;
            }
            
            if ( m_CommandActionIcon == eCommandActionIcon.Typical2 ) {
                return false;
            }

            return true;
        }
        
        public eSamuraiSkill getSamuraiSkill( int index ) {
            // An out-of-range index yields None instead of throwing; valid indexes are
            // 0..SkillMax-1.
            if (( index < 0 ) ||
            	( index >= SkillMax )) {
                return eSamuraiSkill.None;
            }

            return (eSamuraiSkill)m_Skill[ index ];
        }
        
        // 指定効果がアクションの内容にあるかチェックする
        //
        public bool isInAddStatus(eBattleStatus id) {
            // Ignores target range. It checks the main add status first, then both special slots,
            // and returns on the first match.
            if( this.AddStatus == id ) {
                return true;
            }
            
            if ( this.SpecialData == null ) {
                return false;
            }
            
            for (int i = 0; i < 2; ++i) {
                if (id == this.SpecialData.getAddStatus(i)) {
                    return true;
                }
            }
            
            return false;
        }
        
        // そのアクションが状態全解除効果があるかチェックする
        //
        public bool isInClearBattleStatus() {
            // True if any of the six clear-type statuses appears in the main status or in either
            // special slot. The id array is rebuilt on every call.
            eBattleStatus[] clearStatusIDList = {
                eBattleStatus.ClearNegativeParameter, eBattleStatus.ClearNegativeStatus,  
                eBattleStatus.ClearNegativeAll,       eBattleStatus.ClearPositiveParameter, 
                eBattleStatus.ClearPositiveStatus,    eBattleStatus.ClearPositiveAll,
            };
            
            foreach (eBattleStatus id in clearStatusIDList) {
                if (this.isInAddStatus(id)) {
                    return true;
                }
            }
            
            return false;
        }
        
        // そのアクションが状態全解除効果がポジティブのみかチェックする
        //
        public bool isInClearBattleStatusPositive() {
            // True as soon as one of the three positive-clear ids is found; negative-clear ids are
            // not examined, so a command holding both kinds also returns true.
            eBattleStatus[] clearStatusIDList = {
                eBattleStatus.ClearPositiveParameter, eBattleStatus.ClearPositiveStatus, eBattleStatus.ClearPositiveAll,
            };
            
            foreach (eBattleStatus id in clearStatusIDList) {
                if (this.isInAddStatus(id)) {
                    return true;
                }
            }
            
            return false;
        }
        
        // そのアクションが状態全解除効果がネガティブのみかチェックする
        //
        public bool isInClearBattleStatusNegative() {
            // Counterpart of the positive check: looks only for the three negative-clear ids and
            // ignores positive ones.
            eBattleStatus[] clearStatusIDList = {
                 eBattleStatus.ClearNegativeParameter, eBattleStatus.ClearNegativeStatus, eBattleStatus.ClearNegativeAll,
            };
            
            foreach (eBattleStatus id in clearStatusIDList) {
                if (this.isInAddStatus(id)) {
                    return true;
                }
            }
            
            return false;
        }
        
        // 指定効果がアクションが指定された範囲に対して行われているかチェックする
        //
        public bool isInAddStatus(eBattleStatus id, eAttackRange range) {
            // The main add status is paired with the command's own Range, while each special slot
            // is paired with its own per-slot range. A special slot can therefore match a range
            // that differs from the command's.
            if (this.AddStatus == id && this.Range == range) {
                return true;
            }
            
            if (this.SpecialData == null) {
                return false;
            }
            
            for (int i = 0; i < 2; ++i) {
                if (id == this.SpecialData.getAddStatus(i) && range == this.SpecialData.getAddStatusRange(i)) {
                    return true;
                }	
            }
            
            return false;
        }
        
        // デバフ解除かをテスト
        //
        public bool isClearNegativeStatus(eAttackRange range) {
            // This and the five wrappers below each fix one clear id and pass the caller's range
            // to the two-argument isInAddStatus.
            return isInAddStatus(eBattleStatus.ClearNegativeStatus, range);
        }
        
        // パラメータデバフ解除かをテスト
        //
        public bool isClearNegativeParameter(eAttackRange range) {
            return isInAddStatus(eBattleStatus.ClearNegativeParameter, range);
        }

        // デバフ・パラメータデバフ解除かをテスト
        //
        public bool isClearNegativeAll(eAttackRange range) {
            return isInAddStatus(eBattleStatus.ClearNegativeAll, range);
        }

        // 強化解除かをテスト
        //
        public bool isClearPositiveStatus(eAttackRange range) {
            return isInAddStatus(eBattleStatus.ClearPositiveStatus, range);
        }
        
        // パラメータ強化解除かをテスト
        //
        public bool isClearPositiveParameter(eAttackRange range) {
            return isInAddStatus(eBattleStatus.ClearPositiveParameter, range);
        }

        // 支援・強化解除かをテスト
        //
        public bool isClearPositiveAll(eAttackRange range) {
            return isInAddStatus(eBattleStatus.ClearPositiveAll, range);
        }

        /// <summary>
        /// The read order must match the binary layout exactly: base data, then ushorts, special
        /// data, one-byte flags, byte counts and rates, special hit rates, barrier element flags,
        /// the barrier count as a ushort, and the barrier rate as a byte. Flags are true only for a
        /// byte of exactly 1. UsageCount, AddStatusRate and AddStatusRateRage come from single
        /// bytes, so they lie in 0..255. The text keys use a four-digit ID, for example ID 12
        /// becomes CommonCommandActionName0012.
        /// </summary>
        public void load( eCommandAction id, cBinaryReader reader ) {
            // 親クラスのロード
            //
            base.load( reader );
             
            // 技ID
            //
            m_ID = id;
             
            // 向上素材
            //
            m_CommandUpMaterial = (eCommandUpMaterial)reader.getUShort();
            
            // 追加ステータス
            //
            m_AddStatus = (eBattleStatus)reader.getUShort();
             
            // 追加ステータスパラメータ
            //
            m_AddStatusParam = reader.getUShort();
            
            // 追加ステータス継続ターン数
            //
            m_AddStatusTurn = reader.getUShort();
            
            // 追加アイコン
            //
            m_ExtraIcon = reader.getUShort();

            // 装備された技パラメータに加算するパラメータ指定
            //
            m_AddParamType = (eCommandActionAddParamType)reader.getUShort();

            // 装備された技パラメータに加算する際の成長値
            //
            m_Growth = reader.getUShort();
            
            // 特殊攻撃情報
            //
            m_SpecialData = new cSpecialCommandActionData();
            // The special data is read in two parts. This call reads the first part; its hit rates
            // come later through loadHitRate, after the byte fields. Both calls must keep their
            // positions in the stream.
            m_SpecialData.load( reader );
            
            // 属性耐性が有効か？
            //
            m_EnableResistElement = ( reader.getByte() == 1 )? true: false;
            
            // 支援が無効になっていてマイナスに振りきってる状態で最大値÷１０加算するかどうか？
            //
            m_EnableBuff = ( reader.getByte() == 1 )? true: false;

            // 追加効果により阻害されるダメージ追加効果は存在する。
            //
            m_EnableInvalidDamage = ( reader.getByte() == 1 )? true: false;

            // 追加効果により阻害される物理BAD系状態追加効果は存在する。
            //
            m_EnableInvalidPhysical = ( reader.getByte() == 1 )? true: false;
            
            // 追加効果により阻害される魔法BAD系状態追加効果は存在する。
            //
            m_EnableInvalidMagic = ( reader.getByte() == 1 )? true: false;
            
            // 追加効果により阻害されるデバフ系状態追加効果は存在する。
            //
            m_EnableInvalidDebuff = ( reader.getByte() == 1 )? true: false;
            
            // 追加効果により阻害される状態追加効果は存在する。
            //
            m_EnableInvalidBadStatus = ( reader.getByte() == 1 )? true: false;
             
            // 1度の戦闘で利用可能な回数
            //
            m_UsageCount = reader.getByte();
            
            // 追加ステータス成功率
            //
            m_AddStatusRate = reader.getByte();
            
            // 追加ステータス成功率成長値
            //
            m_AddStatusRateRage = reader.getByte();
            
            // 特殊攻撃の追加効果発生率読み込む
            //
            m_SpecialData.loadHitRate( reader );
            
            // Reads one byte per element from Fire to Almighty inclusive. Array entries outside
            // that range are not read and keep their previous values, false on a fresh object.
            for ( int i = (int)eElement.Fire; i <= (int)eElement.Almighty; i++ ) {
                m_ReflexWallElement[ i ] = ( reader.getByte() == 1 )? true: false;
            }
            
            // 弾けるバリアの吸収回数
            //
            m_ReflexWallCount = reader.getUShort();
            
            // 弾けるバリアの吸収成功率
            //
            m_ReflexWallRate = reader.getByte();

            // 名前
            //
            m_Name = Text.Get(string.Format("CommonCommandActionName{0:0000}", (int)m_ID));
            
            // フレーバー
            //
            m_Flavor = Text.Get(string.Format("CommonCommandActionFlavor{0:0000}", (int)m_ID));
        }
    } // cCommandActionData
}//namespace Samurai.App.Common
