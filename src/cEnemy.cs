/*
 * Builds a battle enemy from a cEnemyData record and a level, scaling base stats by a level growth
 * table and an optional handicap rate. Level, HP and CP are stored XORed with the shared XorMask
 * and decoded on every read, and their setters clamp to valid ranges. UpdateActionTurn moves the
 * action pattern: it jumps to a new start point when HP enters a new rate band and otherwise steps
 * cyclically, and getTurn turns that position into an action. IsUsable checks action costs and
 * PayActionCost pays them, using either CP or a percentage of maximum HP.
 */
using System.Collections;

using Samurai.App;
using Samurai.App.Common;

using UnityEngine;

public class cEnemy : cBattleActor
{
    /// <summary>
    /// Every Level, HP and CP value of every enemy is stored XORed with this one mask, so changing
    /// it while enemies exist makes their stored values decode differently.
    /// </summary>
    public static int   XorMask;

    //--------------------------------------------------------
    //	フィールド
    //--------------------------------------------------------

    /// <summary>データクラス</summary>
    private cEnemyData  m_Data;

    /// <summary>レベル</summary>
    private int m_Level;

    /// <summary>ハンデレート</summary>
    private float m_HandiRate;

    /// <summary>現在の Action Turn 番号</summary>
    private int m_ActionTurn;

    /// <summary>現在の HP 状態</summary>
    private eHPRateStep m_HPRateStep;

    //	<-ここまで変更禁止

    /// <summary>残りCP</summary>
    private int m_CP;

    //------------------------------------------
    //変更可能な部分ここまで
    //------------------------------------------

    //------------------------------------------
    //  思考
    //------------------------------------------
    private cEnemyThink m_Think;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="data"></param>
    public cEnemy(cEnemyData data, int level, float handi_rate = 1f)
    {
        reserveUpdateBuffValue();

        // The default of 1 leaves stats unscaled.
        m_HandiRate = handi_rate;

        m_Data = data;

        // The order matters: m_Data, m_HandiRate and Level are set before HP and CP, because
        // FixedParam reads Level and m_HandiRate and the HP and CP setters clamp against maximums
        // taken from the scaled stats and from m_Data.
        Level = level;

        //初期化

        //	HP等初期化
        HP = HPMax;

        // CP初期化
        CP = CPDefault;

        // ダウン初期化
        m_Down = false;
        // Down type and limit come straight from the data, after m_Down is cleared.
        m_DownType = Data.DownType;
        m_DownParamLimit = Data.DownParam;

        //	思考設定
        if( IsThink ) m_Think = new cEnemyThink(this);

        //	ターン初期化

        UpdateActionTurn();
    }

    private int Xor(int count)
    {
        // XOR is its own inverse, so the same call both encodes and decodes: with mask M, storing
        // 7 keeps 7^M, and a read applies ^M again to give 7.
        return  count   ^   XorMask;
    }

    private static cExpTable ExpTable
    {
        get
        {
            // Fetched from the game manager on every access rather than cached.
            cGameParamManager cParamManager = cGameManager.GetInstance().ParamManager;

            return cParamManager.ExpTable;
        }
    }

    ~cEnemy()
    {
    }

    //--------------------------------------------------------
    //	補助関数
    //--------------------------------------------------------

    private int FixedParam(eBattleParameter bp, int param, float down_rate = 1f)
    {
        // The result is param × (1 + growth for this level and parameter) × handicap, truncated
        // toward zero: param 100, growth 0.5 and handicap 0.8 give 100 × 1.5 = 150, then 120. A
        // handicap of exactly 1 skips the multiply with the same result.
        float fGrowth = 1f + ExpTable.getEnemyGrowthParam(Level, bp);
        float enemyParam = (param * fGrowth);
        if (m_HandiRate != 1f) enemyParam *= m_HandiRate;

        return (int)enemyParam;
    }

    //--------------------------------------------------------
    //	プロパティ
    //--------------------------------------------------------
    /// <summary>データクラス</summary>
    public cEnemyData Data { get { return m_Data; } }

    /// <summary>敵クラス。追加です。</summary>
    public override cUnitCommonData UnitCommonData { get { return m_Data; } }
    /// <summary>敵ID</summary>
    public eEnemy ID { get { return m_Data.ID; } }
    /// <summary> 名称 </summary>
    public override string Name { get { return m_Data.Name; } }
    /// <summary>属性</summary>
    public eElement Element { get { return m_Data.Element; } }
    /// <summary>メタモルフォーゼ元</summary>
    public eEnemyFigure Figure { get { return m_Data.Figure; } }
    /// <summary>種族IDサブ</summary>
    public int Figure_sub { get { return m_Data.Figure_sub; } }
    /// <summary>ボスフラグ</summary>
    public eBossEnemy Boss { get { return m_Data.Boss; } }

    /// <summary> レベル </summary>
    public override int Level { get { return Xor(m_Level); } set { m_Level = Xor( value ); } }
    /// <summary> 最大HP </summary>
    public override int HPMax_ { get { return FixedParam(eBattleParameter.Hp, m_Data.HPMax); } }
    /// <summary> 現在のHP </summary>
    public override int HP
    {
        // Decodes the masked value on every read.
        get { return Xor(m_HP); }
        set
        {
            // Clamps to 0..HPMax before masking: with HPMax 500, 620 is stored as 500 and -30 as
            // 0.
            if (value > HPMax)
            {
                value = HPMax;
            }
            else if (value < 0)
            {
                value = 0;
            }
            m_HP = Xor(value);
        }
    }
    /// <summary>攻撃力</summary>
    public override int Atk_ { get { return FixedParam(eBattleParameter.Atk, m_Data.Atk); } }
    /// <summary>
    /// Each stat has three views: the underscore one is the scaled base from FixedParam, while the
    /// other two pass the stat's target key to the base class buff calculations, the permanentOnly
    /// view through calcParamBuffValueP.
    /// </summary>
    public override int Atk_permanentOnly { get { return (int)calcParamBuffValueP(eBattleStatusTarget._Atk); } }
    public override int Atk { get { return (int)calcParamBuffValue(eBattleStatusTarget._Atk); } }
    /// <summary>防御力</summary>
    public override int Def_ { get { return FixedParam(eBattleParameter.Def, m_Data.Def); } }
    public override int Def_permanentOnly { get { return (int)calcParamBuffValueP(eBattleStatusTarget._Def); } }
    public override int Def { get { return (int)calcParamBuffValue(eBattleStatusTarget._Def); } }
    /// <summary>魔法力</summary>
    public override int MAtk_ { get { return FixedParam(eBattleParameter.MAtk, m_Data.MAtk); } }
    public override int MAtk_permanentOnly { get { return (int)calcParamBuffValueP(eBattleStatusTarget._MAtk); } }
    public override int MAtk { get { return (int)calcParamBuffValue(eBattleStatusTarget._MAtk); } }
    /// <summary>魔法防御力</summary>
    public override int MDef_ { get { return FixedParam(eBattleParameter.MDef, m_Data.MDef); } }
    public override int MDef_permanentOnly { get { return (int)calcParamBuffValueP(eBattleStatusTarget._MDef); } }
    public override int MDef { get { return (int)calcParamBuffValue(eBattleStatusTarget._MDef); } }
    /// <summary>敏捷力</summary>
    public override int Agi_ { get { return FixedParam(eBattleParameter.Agi, m_Data.Agi); } }
    public override int Agi_permanentOnly { get { return (int)calcParamBuffValueP(eBattleStatusTarget._Agi); } }
    public override int Agi { get { return (int)calcParamBuffValue(eBattleStatusTarget._Agi); } }
    /// <summary>幸運</summary>
    public override int Luck_ { get { return FixedParam(eBattleParameter.Luck, m_Data.Luck); } }
    public override int Luck_permanentOnly { get { return (int)calcParamBuffValueP(eBattleStatusTarget._Protection); } }
    public override int Luck { get { return (int)calcParamBuffValue(eBattleStatusTarget._Protection); } }
    /// <summary>忠誠</summary>
    public override int Faith_ { get { return FixedParam(eBattleParameter.Faith, m_Data.Faith); } }
    public override int Faith_permanentOnly { get { return (int)calcParamBuffValueP(eBattleStatusTarget._Faith); } }
    public override int Faith { get { return (int)calcParamBuffValue(eBattleStatusTarget._Faith); } }
    /// <summary>気遣い</summary>
    public override int Care_ { get { return FixedParam(eBattleParameter.Care, m_Data.Care); } }
    public override int Care_permanentOnly { get { return (int)calcParamBuffValueP(eBattleStatusTarget._Care); } }
    public override int Care { get { return (int)calcParamBuffValue(eBattleStatusTarget._Care); } }
    /// <summary>Sp攻撃力</summary>
    public override int Sp_Atk_ { get { return FixedParam(eBattleParameter.Sp_Atk, m_Data.Sp_Atk); } }
    public override int Sp_Atk_permanentOnly { get { return (int)calcParamBuffValueP(eBattleStatusTarget._Sp_Atk); } }
    public override int Sp_Atk { get { return (int)calcParamBuffValue(eBattleStatusTarget._Sp_Atk); } }
    /// <summary>Sp防御力</summary>
    public override int Sp_Def_ { get { return FixedParam(eBattleParameter.Sp_Def, m_Data.Sp_Def); } }
    public override int Sp_Def_permanentOnly { get { return (int)calcParamBuffValueP(eBattleStatusTarget._Sp_Def); } }
    public override int Sp_Def { get { return (int)calcParamBuffValue(eBattleStatusTarget._Sp_Def); } }
    /// <summary>Sp魔法力</summary>
    public override int Sp_MAtk_ { get { return FixedParam(eBattleParameter.Sp_MAtk, m_Data.Sp_MAtk); } }
    public override int Sp_MAtk_permanentOnly { get { return (int)calcParamBuffValueP(eBattleStatusTarget._Sp_MAtk); } }
    public override int Sp_MAtk { get { return (int)calcParamBuffValue(eBattleStatusTarget._Sp_MAtk); } }
    /// <summary>Sp魔法防御力</summary>
    public override int Sp_MDef_ { get { return FixedParam(eBattleParameter.Sp_MDef, m_Data.Sp_MDef); } }
    public override int Sp_MDef_permanentOnly { get { return (int)calcParamBuffValueP(eBattleStatusTarget._Sp_MDef); } }
    public override int Sp_MDef { get { return (int)calcParamBuffValue(eBattleStatusTarget._Sp_MDef); } }

    /// <summary> 経験値 </summary>
    public int Exp { get { return m_Data.Exp; } }

    /// <summary> ボスフラグ判定関数 </summary>
    public bool IsBoss()
    {
        // Only the Boss value counts; every other eBossEnemy value is not a boss.
        return (m_Data.Boss == eBossEnemy.Boss);
    }

    /// <summary>ID->行動種別を取得</summary>
    public eEnemyAction getEnemyAction(int index)
    {
        return m_Data.getEnemyAction(index);
    }

    /// <summary>行動種別</summary>
    public bool checkEnemyAction(eEnemyAction id)
    {
        // Linear scan over all EnemyActionMax slots of the data, returning true on the first
        // match.
        for (int i = 0; i < cEnemyData.EnemyActionMax; i++)
        {
            if (id == getEnemyAction(i))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 行動時選択タイプを取得
    /// </summary>
    public eEnemyAction getTurn(int skip)
    {
        // The turn position is scaled by the cycle length and offset by skip: turn 2, ActCycle 3
        // and skip 1 read entry 7, which the data resolves together with the current HP rate.
        int actionTurn = m_ActionTurn * ActCycle;
        actionTurn += skip;
        return m_Data.getTurn(actionTurn, getHPRate());
    }
    /// <summary>ID->行動スキル を取得</summary>
    public eEnemySkill getEnemySkill(int index)
    {
        return m_Data.getEnemySkill(index);
    }
    /// <summary>行動制御回数を取得</summary>
    public int ActCycle { get { return m_Data.ActCycle; } }
    /// <summary> スケール </summary>
    public float Scale { get { return m_Data.Scale; } }
    /// <summary> 敵用プレハブ名 </summary>
    public string PrefabName { get { return m_Data.PrefabName; } }
    /// <summary> ハンディレート </summary>
    public float HandiRate { get { return m_HandiRate; } }
    /// <summary> HPコストの有無 </summary>
    public bool HPCostFree { get { return m_Data.HPCostFree; } }
    /// <summary> CP無限フラグ </summary>
    public bool CPInfinity { get { return m_Data.CPInfinity; } }
    /// <summary>最大CP</summary>
    public override int MPMax_ { get { return m_Data.CPMax; } }
    /// <summary>初期CP</summary>
    public int CPDefault { get { return m_Data.CPDefault; } }
    /// <summary>1ターン毎のCP回復値</summary>
    public int CPGain { get { return m_Data.CPGain; } }
    /// <summary> 思考モードを取得する </summary>
    public eEnemyThink EnemyThink { get { return m_Data.EnemyThink; } }
    /// <summary> 思考モードであるか </summary>
    public bool IsThink { get { return (EnemyThink == eEnemyThink.None) ? false : true; } }
    /// <summary> 思考モード </summary>
    public cEnemyThink Think { get { return m_Think; } }

    /// <summary>
    /// The base class MP is this enemy's CP.
    /// </summary>
    public override int MP { get { return CP; } }
    /// <summary>現在CP</summary>
    public int CP
    {
        get
        {
            return Xor(m_CP);
        }
        set
        {
            try
            {
                // Clamps to 0..CPMax before masking; any exception here is logged and then thrown
                // on.
                int nCPMax = this.CPMax;

                if (value > nCPMax)
                {
                    value = nCPMax;
                }
                else if (value < 0)
                {
                    value = 0;
                }
                m_CP = Xor(value);
            }
            catch (System.Exception exception)
            {
                Debug.LogException(exception);
                throw exception;
            }
        }
    }
    public override eElement WeaponElement
    {
        get
        {
            cGameParamManager cWeaponParam = cGameManager.GetInstance().ParamManager;
            // The weapon comes from the data's Figure_weapon; when no weapon data is found the
            // element is None.
            cWeaponData cWeaponData = cWeaponParam.getWeaponData(m_Data.Figure_weapon);
            if (cWeaponData != null)
            {
                return cWeaponData.Element;
            }
            return eElement.None;
        }
    }

    /// <summary>
    /// 敵の装備は武器固有IDに
    /// </summary>
    public override eWeapon Weapon { get { return m_Data.Figure_weapon; } }

    //--------------------------------------------------------
    //	公開メンバ関数
    //--------------------------------------------------------

    /// <summary>HPレートを取得</summary>
    public float getHPRate()
    {
        // A plain fraction of current over maximum HP: 150 of 600 gives 0.25.
        float rate = (float)HP / (float)HPMax;
        return rate;
    }

    /// <summary> CPレートを取得 </summary>
    public float getCPRate()
    {
        // Infinite CP always reports full.
        if (CPInfinity)
        {
            return 1f;
        }

        float rate = (float)CP / (float)CPMax;
        return rate;
    }

    /// <summary>死亡(判定終了)判定</summary>
    public override bool IsDead
    {
        get
        {
            // Overkill takes priority: while it is set, the enemy does not count as dead even at 0
            // HP.
            if (IsOverKill)
            {
                return false;
            }
            else if( HP <= 0 || Getaway )
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// 属性吸収
    /// </summary>
    public override float getAbsorptionElement(eElement e)
    {
        //これは従来通りの仕様です。
        return m_Data.getAbsorptionElement(e) * 0.01f;
    }

    /// <summary>属性吸収判定</summary>
    public override bool checkAbsorptionElement(eElement e)
    {
        return getAbsorptionElement(e) > 0;
    }

    /// <summary>
    /// Table values are percentages scaled by 0.01, so 50 becomes 0.5; any positive value makes
    /// checkReflexElement true, the same rule used for absorption above.
    /// </summary>
    public override float getReflexElement(eElement e)
    {
        return m_Data.getReflexElement(e) * 0.01f;
    }

    public override bool checkReflexElement(eElement e)
    {
        return getReflexElement(e) > 0;
    }

    /// <summary> HPのレートを確認する </summary>
    private bool checkHPRateStep()
    {
        // Bands: a rate at or above HpRateUpper is Upper, one at or above HpRateLower is Middle,
        // and anything else is Lower; with thresholds of 0.7 and 0.3, a rate of 0.5 is Middle.
        // None is never produced here.
        eHPRateStep newStep = eHPRateStep.None;
        if (getHPRate() >= cEnemyData.HpRateUpper)
        {
            newStep = eHPRateStep.Upper;
        }
        else if (getHPRate() >= cEnemyData.HpRateLower)
        {
            newStep = eHPRateStep.Middle;
        }
        else
        {
            newStep = eHPRateStep.Lower;
        }

        // Returns true only when the band differs from the stored one, and stores the new band.
        if (m_HPRateStep != newStep)
        {
            m_HPRateStep = newStep;

            // 更新あり
            return true;
        }
        else
        {
            // 更新なし
            return false;
        }
    }

    public void UpdateActionTurn()
    {
        // The stored band starts as None, so the constructor's first call always sees a change. On
        // a band change the turn jumps to 0 when PatternFix is set, or otherwise to 0, 1 or 2 at
        // random, and it does not advance.
        if (checkHPRateStep())
        {
            // テスト用。固定位置
            if (PatternFix)
            {
                m_ActionTurn = 0;
            }
            else
            {
                // HP ステップが変わったらランダムな位置
                m_ActionTurn = Random.Range(0, 3);
            }
            return;
        }
        // HP ステップが変わらなければ順番にターンをすすめる
        m_ActionTurn++;
        // Without a band change the turn steps by one and wraps at TurnMax: with TurnMax 4, turn 3
        // becomes 4 and then 0.
        if (m_ActionTurn >= cEnemyData.TurnMax)
        {
            m_ActionTurn %= cEnemyData.TurnMax;
        }
    }

    public override float getResistDown()
    {
        return m_Data.ResistDown;
    }

    public override bool resistBattleStatus(eBattleStatus id)
    {
        // Each listed status maps to the eAntiStatus of the same name; any other status is never
        // resisted.
        switch (id)
        {
            case eBattleStatus.Incapacitate:
                return m_Data.checkAntiStatus(eAntiStatus.Incapacitate);
            case eBattleStatus.Confuse:
                return m_Data.checkAntiStatus(eAntiStatus.Confuse);
            case eBattleStatus.Ban_Physical:
                return m_Data.checkAntiStatus(eAntiStatus.Ban_Physical);
            case eBattleStatus.Ban_Magic:
                return m_Data.checkAntiStatus(eAntiStatus.Ban_Magic);
            case eBattleStatus.Poison:
                return m_Data.checkAntiStatus(eAntiStatus.Poison);
            case eBattleStatus.HeavyPoison:
                return m_Data.checkAntiStatus(eAntiStatus.HeavyPoison);
            case eBattleStatus.Fear:
                return m_Data.checkAntiStatus(eAntiStatus.Fear);
            case eBattleStatus.Debility:
                return m_Data.checkAntiStatus(eAntiStatus.Debility);
            case eBattleStatus.Age:
                return m_Data.checkAntiStatus(eAntiStatus.Age);
            case eBattleStatus.Angry:
                return m_Data.checkAntiStatus(eAntiStatus.Angry);
            default:
                return false;
        }
    }

    public override bool resistBattleStatusPerfectly(eBattleStatus id)
    {
        // Same mapping as resistBattleStatus, but asks checkResistStatus instead.
        switch (id)
        {
            case eBattleStatus.Incapacitate:
                return m_Data.checkResistStatus(eAntiStatus.Incapacitate);
            case eBattleStatus.Confuse:
                return m_Data.checkResistStatus(eAntiStatus.Confuse);
            case eBattleStatus.Ban_Physical:
                return m_Data.checkResistStatus(eAntiStatus.Ban_Physical);
            case eBattleStatus.Ban_Magic:
                return m_Data.checkResistStatus(eAntiStatus.Ban_Magic);
            case eBattleStatus.Poison:
                return m_Data.checkResistStatus(eAntiStatus.Poison);
            case eBattleStatus.HeavyPoison:
                return m_Data.checkResistStatus(eAntiStatus.HeavyPoison);
            case eBattleStatus.Fear:
                return m_Data.checkResistStatus(eAntiStatus.Fear);
            case eBattleStatus.Debility:
                return m_Data.checkResistStatus(eAntiStatus.Debility);
            case eBattleStatus.Age:
                return m_Data.checkResistStatus(eAntiStatus.Age);
            case eBattleStatus.Angry:
                return m_Data.checkResistStatus(eAntiStatus.Angry);
            default:
                return false;
        }
    }

    /// <summary>
    /// 総合戦闘力
    /// </summary>
    public override int TotalPower
    {
        get
        {
            // テーブルで設定されていたら
            if (m_Data.TotalPower > 0)
            {
                // A positive table value overrides the formula; 0 or less falls through to the
                // weighted sum.
                return m_Data.TotalPower;
            }

            // 計算で算出
            float powerTotal = 0;
            // Weighted sum of maximum HP and each buffed stat, each multiplied by its rate from
            // m_Constants, then truncated to int.
            powerTotal += m_Constants.getPowerRate(eBattleParameter.Hp) * HPMax;  // HP
            powerTotal += m_Constants.getPowerRate(eBattleParameter.Atk) * Atk;   // 攻撃力
            powerTotal += m_Constants.getPowerRate(eBattleParameter.Def) * Def;   // 防御力
            powerTotal += m_Constants.getPowerRate(eBattleParameter.MAtk) * MAtk;   // 魔法力
            powerTotal += m_Constants.getPowerRate(eBattleParameter.MDef) * MDef;   // 魔法防御力
            powerTotal += m_Constants.getPowerRate(eBattleParameter.Agi) * Agi;   // 敏捷力
            powerTotal += m_Constants.getPowerRate(eBattleParameter.Luck) * Luck;  // 幸運ﾊﾟﾗﾒｰﾀ
            powerTotal += m_Constants.getPowerRate(eBattleParameter.Faith) * Faith;  // 忠誠ﾊﾟﾗﾒｰﾀ
            powerTotal += m_Constants.getPowerRate(eBattleParameter.Care) * Care;   // 気遣いﾊﾟﾗﾒｰﾀ
            powerTotal += m_Constants.getPowerRate(eBattleParameter.Sp_Atk) * Sp_Atk; // Sp攻撃力
            powerTotal += m_Constants.getPowerRate(eBattleParameter.Sp_Def) * Sp_Def; // Sp防御力
            powerTotal += m_Constants.getPowerRate(eBattleParameter.Sp_MAtk) * Sp_MAtk; // Sp魔法力
            powerTotal += m_Constants.getPowerRate(eBattleParameter.Sp_MDef) * Sp_MDef; // Sp魔法防御力
            return (int)powerTotal;
        }
    }

    //--------------------------------------------------------
    //	バトル用
    //--------------------------------------------------------

    public bool PatternFix { get { return m_Data.PatternFix; } }

    /// <summary>CPのゲット処理</summary>
    public void GainCP()
    {
        // Infinite CP never changes; otherwise the CP setter caps the gain at CPMax.
        if( CPInfinity ){ return; }

        CP += CPGain;
    }

    /// <summary>敵発動処理</summary>
    public void PayActionCost(int cost, bool hpFlag)
    {
        if (hpFlag)
        {
            if (HPCostFree)
            {
                return;
            }

            // 最大HPからのパーセント
            int hp_cost = (int)((float)cost * (float)HPMax / 100f);
            // The HP cost is cost percent of maximum HP, truncated: cost 10 with HPMax 800 takes
            // 80.
            HP -= hp_cost;
            // Paying with HP never kills: the setter clamps at 0, and this raises HP back to 1.
            if (HP <= 0)
            {
                // HPの残りが 0 以下になったら、1を残す
                HP = 1;
            }
            return;
        }

        if( CPInfinity ){ return; }

        // The setter clamps CP at 0, so overpaying leaves 0.
        CP -= cost;
    }

    /// <summary>敵発動処理</summary>
    public void PayActionCost(cEnemyActionData data)
    {
        // A null action costs nothing.
        if (data == null)
        {
            return;
        }

        PayActionCost(data.CPCost, data.HPCostFlag);
    }

    /// <summary>敵使用可能判定</summary>
    private bool IsUsable(int cost, bool hpFlag)
    {
        if (hpFlag)
        {
            // HP 常時OK
            if (HPCostFree)
            {
                return true;
            }

            // 最大HPからのパーセント
            int hp_cost = (int)((float)cost * (float)HPMax / 100f);
            // HP must stay strictly above the cost: with HP 80 and a cost of 80 the action is
            // refused.
            if (hp_cost < HP)
            {
                return true;
            }
            // HPが足りないので、発動できない
            return false;
        }

        if (CPInfinity)
        {
            return true;
        }

        // A CP cost may use up all remaining CP.
        if (cost <= CP)
        {
            return true;
        }
        return false;
    }

    /// <summary>敵使用可能判定(2012/08/13追加　引数に技コマンドを渡すだけでOKになりました)</summary>
    public bool IsUsable(cEnemyActionData data)
    {
        // Null data is never usable.
        if (data == null)
        {
            return false;
        }

        // 行動不能だったら使える行動は通常攻撃だけ
        if( checkBattleStatusIncapacitate() ){ return false; }

        // 技と通常攻撃の禁止する要素が違います
        if (data.AttackType == eAttackType.Physical)
        {
            // 技禁止
            if( checkBattleStatusBanPhysical() ){ return false; }
        }
        else
        if (data.AttackType == eAttackType.Magic)
        {
            // 魔法禁止
            if( checkBattleStatusBanMagic() ){ return false; }
        }

        // Incapacity blocks every action. Physical actions are also blocked by the physical ban
        // and magic ones by the magic ban, while other attack types are blocked by neither before
        // the cost check.
        return IsUsable(data.CPCost, data.HPCostFlag);
    }

    /// <summary>敵使用可能判定(2012/08/13追加　引数に技コマンドを渡すだけでOKになりました)</summary>
    public bool IsUsable(eEnemyAction id)
    {
        if (id == eEnemyAction.None)
        {
            return false;
        }

        // Looks up the action record by id; None, or an id without a record, is unusable.
        cEnemyActionData cActionData = cGameManager.GetInstance().ParamManager.getEnemyActionData(id);

        if (cActionData == null)
        {
            return false;
        }

        return IsUsable(cActionData);
    }

    /// <summary>
    /// 通常攻撃ゲット
    /// </summary>
    public eEnemyAction getEnemyActionPhysicalAttack()
    {
        // Normal attack and guard lookups forward to the data object.
        return m_Data.getEnemyActionPhysicalAttack();
    }
    /// <summary>
    /// 通常攻撃ゲット
    /// </summary>
    public cEnemyActionData getEnemyActionDataPhysicalAttack()
    {
        return m_Data.getEnemyActionDataPhysicalAttack();
    }
    /// <summary>
    /// 通常防御ゲット
    /// </summary>
    public eEnemyAction getEnemyActionGuard()
    {
        return m_Data.getEnemyActionGuard();
    }
    /// <summary>
    /// 通常防御ゲット
    /// </summary>
    public cEnemyActionData getEnemyActionDataGuard()
    {
        return m_Data.getEnemyActionDataGuard();
    }

    /// <summary>
    ///    サムネイルアトラスをロードする
    /// </summary>
    public IEnumerator loadThumbAtlas()
    {
        return m_Data.loadThumbAtlas();
    }
    /// <summary>
    ///    サムネイル画像を取得する
    /// </summary>
    public UIAtlas getThumbAtlas()
    {
        return m_Data.getThumbAtlas();
    }

    /// <summary>
    ///    サムネイルアトラスを解放する
    /// </summary>
    public void releaseThumbAtlas()
    {
        m_Data.releaseThumbAtlas();
    }
    public void AddReferenceAtlas()
    {
        m_Data.AddReferenceAtlas();
    }
    public void AddReferenceThumbAtlas()
    {
        m_Data.AddReferenceThumbAtlas();
    }

    /// <summary> 敵用プレハブ名（パス付き） </summary>
    public string PrefabNamePath { get { return m_Data.PrefabNamePath; } }

    /// <summary>
    /// 全ステータスを更新する
    /// 新ステータスはCareに依存しますので、この書き方になります。
    /// </summary>
    public override void UpdateBattleStatus(int care, bool isReserved)
    {
        // The passed care is ignored and replaced by this enemy's Care, so the caller's value has
        // no effect; the two overrides below do the same.
        care = this.Care;

        base.UpdateBattleStatus(care, isReserved);
    }

    /// <summary>
    /// ステータス1、猛毒ステータス
    /// 新ステータスはCareに依存しますので、この書き方になります。
    /// </summary>
    public override int UpdateBattleStatusPoison(int care = 0)
    {
        care = this.Care;

        return base.UpdateBattleStatusPoison(care);
    }

    /// <summary>
    /// その他　くのいち専用
    /// 新ステータスはCareに依存しますので、この書き方になります。
    /// </summary>
    public override void UpdateBattleStatusKunoichiCommand(int care = 0)
    {
        care = this.Care;

        base.UpdateBattleStatusKunoichiCommand(care);
    }

    // HP （最大HPに対する現在のHP ） の区切り方
    // str == HP ( 値 )
    // 　　　　Upper キャラクター現実処理  Middle　ダメージ受け始め　Lower　危険
    //       100 >= str >= HpRateUpper        HpRateUpper > str >= HpRateLower       HpRateLower > str >= 0

    /// <summary>
    /// HP （最大HPに対する現在のHP ） の区切り方
    /// </summary>
    private enum eHPRateStep
    {
        /// <summary>
        /// None is only the starting value before the first band check.
        /// </summary>
        None = 0,    //!< 無し
        Upper,       //!< キャラクター現実処理
        Middle,      //!< ダメージ受け始め
        Lower,       //!< 危険
    };
}
