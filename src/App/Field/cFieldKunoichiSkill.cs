/*
 * Decides when the kunoichi's equipped secret skills fire on the field, queues them, plays their
 * cut-in banners and applies their effects. Field events call checkSkill with a timing, and each
 * available slot whose timing and terms match bumps its counter in the shared field data and
 * queues its skill id. An event-specific execute coroutine then reads what it needs from the
 * queue, such as power-spot boosts or effect parameters, before executeKunoichiSkillCutIn shows
 * and drains it. Lasting effects are looked up per slot through getActiveSkillEffectData, which
 * consumes the slot counter's Use(). Those effects drive map visibility, the encounter gauge,
 * samurai status and HP, and the rate getters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.App;
using Samurai.App.Battle;
using Samurai.App.Common;

namespace Samurai.App.Field
{
/// <summary>
/// フィールドでくのいち秘伝の術発動を処理するクラス
/// </summary>
public class cFieldKunoichiSkill
{//===========================================================================
    //***********************************************************
    // メンバ変数
    //***********************************************************
	private cKunoichi m_Kunoichi;
	/// <summary>
	/// Optional: the surprise-attack term and the symbol-encounter cancel only touch it when it is
	/// non-null.
	/// </summary>
	private aFieldController	m_FieldController;
    /// <summary>
    /// フィールドのロジック
    /// </summary>
    private cFieldLogic fieldLogic;
    /// <summary>
    /// Filled lazily by the Player property; the constructor also sets it directly.
    /// </summary>
    private cPlayer m_Player;

	/// <summary>
	/// Queue of eKunoichiSkill values in the order checkSkill reserved them; readers go by index
	/// and executeKunoichiSkillCutIn removes from the front, so entries must be read before the
	/// cut-in coroutine runs.
	/// </summary>
	private ArrayList	m_ReservedSkillArray = new ArrayList();
	/// <summary>
	/// While true, both checkSkill overloads return false at once, so nothing is counted or queued;
	/// initialize does not clear it.
	/// </summary>
	private bool		m_SkillOff;						// チャクラを作成せずに戻ったらスキルOFF
	/// <summary>
	/// Set by executeKunoichiSkillPowerSpot and cleared when getPowerSpotRank reads it or
	/// initialize runs.
	/// </summary>
	private int			m_PowerSpotRank;

	/// <summary>
	/// Overwritten by the random-encounter and treasure-box executors with the matching queued
	/// skill's Param, or 0 when none was queued; nothing here resets it between events.
	/// </summary>
	private int m_Param;// スキル固有の汎用パラメータ

    //***********************************************************
    // プロパティ
    //***********************************************************
	public cFieldLogic FieldLogic {
		get { return this.fieldLogic; }
		set { this.fieldLogic = value; }
	}

	/// <summary>
	/// フィールドのコントローラ
	/// </summary>
	/// <value>The field controller.</value>
	public aFieldController FieldController{
		get{ return m_FieldController;}
		set{ m_FieldController = value;}
	}
    /// <summary>
    /// プレイヤー
    /// </summary>
    /// <value>The player.</value>
    public cPlayer Player
    {
        get
        {   
            // Fetched on first access; when the parameter manager is missing it stays null and is
            // tried again on the next access.
            if (m_Player == null)
            {
                cGameParamManager paramManager = cGameManager.GetInstance().ParamManager;
                if (paramManager == null) return null;
                m_Player = paramManager.Player;
            }
            return m_Player;
        }
    }

	public bool SkillOff {
		get { return m_SkillOff; }
		set { m_SkillOff = value;}
	}
	public int PowerSpotRank {
		get { return m_PowerSpotRank; }
	}

	public int Param {
		get { return m_Param; }
	}

    //***********************************************************
    // 関数：一般
    //***********************************************************
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public cFieldKunoichiSkill( cKunoichi parent)
    {
		m_Kunoichi = parent;
		// プレイヤー
		cGameParamManager	paramManager = cGameManager.GetInstance().ParamManager;
		m_Player = paramManager.Player;
        // initialize runs here too, so a new instance starts with an empty queue and rank 0.
        initialize();
    }
	/// <summary>
	/// 初期化。毎クエストの開始時に実行してほしいかな
	/// </summary>
	public void initialize()
	{
		// Clears the queued cut-ins and the pending power-spot rank; SkillOff and m_Param keep
		// their values.
		m_ReservedSkillArray.Clear();
		m_PowerSpotRank			= 0;
	}
	/// <summary>
	/// チャクラを作成時タイミングのスキルチェック
	/// </summary>
	public bool checkSkill( eKunoichiSkillTiming timing ,int value = 0)
	{
		if( m_SkillOff) return false;

        // These timings never trigger a skill here, so they return false before any slot is
        // inspected.
        switch (timing)
        {
            // NOTE: これ以下を除く
            case eKunoichiSkillTiming.None:
            case eKunoichiSkillTiming.Composition:
            case eKunoichiSkillTiming.PayMoney:
            case eKunoichiSkillTiming.SellItem:
            case eKunoichiSkillTiming.RollDrum:
                return false;
        }

		// The field data holds one skill counter per slot, indexed the same way as the kunoichi's
		// skill slots.
		cFieldData	fieldData = getFieldData();
		bool	bSkill = false;
		//くのいち固有のスキルをもっているか?
		for (int i = 0; i < cKunoichiData.SkillMax; i++) {
			// Slots are scanned in order, so when several pass, their ids are queued in slot
			// order.
			eKunoichiSkill	kunoichiSkill = m_Kunoichi.getSkill (i);
			if( kunoichiSkill == eKunoichiSkill.None ) {
				continue;
			}

			cKunoichiSkillData	skillData = getKunoichiSkillData( kunoichiSkill);
			if( skillData == null) continue;
			// The slot's counter in the field data gates availability separately from the skill
			// data itself.
			if( !fieldData.KunoichiSkillCount[i].Avairable) continue;
			if( skillData.Timing != timing ) continue;
			// 使用条件をチェック
			bool	atonce = false;
			// atonce comes back true when the skill carries a NoticeAtOnce term ahead of any
			// failing term.
			bool	ret	   = checkTerm( m_Kunoichi,skillData,value,ref atonce);
			if( !ret ) continue;
			// A notice-once skill whose counter is no longer Unused is still counted, but it is
			// not queued and does not make the method return true. Every other passing skill is
			// counted and queued, and the result is true when at least one was queued.
			if( atonce && !fieldData.KunoichiSkillCount[i].Unused){
				// アプリ起動一度でも1カウントさせる
				fieldData.KunoichiSkillCount[i].Add();
			}else{
				// 回数をいれるのは、あとでやる今は予約
				fieldData.KunoichiSkillCount[i].Add();
				m_ReservedSkillArray.Add( kunoichiSkill);
				bSkill = true;
			}
		}
		return bSkill;
	}
	/// <summary>
	/// 発動条件をみて発動させるかチェック
	/// atonceで「一度で発動」をチェック
	/// </summary>
	private bool checkTerm( cKunoichi kunoichi,cKunoichiSkillData data,int value ,ref bool atonce)
	{
		// Terms are checked in slot order and the first failing one ends the loop, so a
		// NoticeAtOnce after it is never seen. Trapped, RandomEncount and unlisted terms always
		// pass, which leaves the timing match in checkSkill as their only filter.
		atonce	= false;
		bool	ret	= true;
		for (int i = 0; i < cKunoichiSkillData.TermMax; i++) {
			switch (data.getTerm (i)) {
			case eKunoichiSkillTerm.LessThanLife:		// HP0~50%未満
				// The term value is a percentage: with 50 the skill passes only while LifeRate is
				// below 0.5.
				if (kunoichi.LifeRate >= data.getTermValue (i) / 100.0f ) {
					ret = false;
				}
				break;
			case eKunoichiSkillTerm.MoreThanEnemyAppearrance://敵遭遇ゲージMAX数値
				// Compared on the 0–10 gauge scale: a gauge at 80% of its maximum gives 8, so a
				// term value of 8 passes and 9 fails.
				if (getEnemyAppear () < data.getTermValue (i) ) {
					ret = false;
				}
				break;
			case eKunoichiSkillTerm.Trapped:			// 罠にかかる
				break;
			case eKunoichiSkillTerm.FieldTraverseRate:	// フィールド踏破率
				// getFootStampRatio returns a whole percentage, so the term value is the percent
				// of the field traversed.
				if (getFootStampRatio () < data.getTermValue (i)) {
					ret = false;
				}
				break;
			case eKunoichiSkillTerm.DamagedSamurai:		// 武士の体力が50%未満
                if (!this.Player.Deck.checkDamagedSamurai())
                {
					ret = false;
				}
				break;
            case eKunoichiSkillTerm.GetSurpriseAttack:      // 先制攻撃時
                if (this.m_FieldController != null)
                {
                    // Passes only when the enemy holds the advantage; with no field controller the
                    // term passes.
                    if (this.m_FieldController.Encount.Advantage != cEnemyParty.eAdvantage.Enemy)
                    {
                        ret = false;
                    }
                }
				break;
			case eKunoichiSkillTerm.RandomEncount:		// ランダム遭遇
				break;
			case eKunoichiSkillTerm.GetPowerSpot:			// パワースポット発見時
				// The value given to checkSkill must equal the term value exactly for this term to
				// pass.
				if (value != data.getTermValue(i)) {
					ret = false;
				}
				break;
			case eKunoichiSkillTerm.NoticeAtOnce:			// 一度で発動
				atonce	= true;
				break;
			default:
				break;
			}
			if (ret == false)
				break;
		}
		return ret;
	}
	/// <summary>
	/// 発動チェック
	/// </summary>
	private bool checkSkill( eKunoichiSkill id)
	{
		// Rolls for the first slot holding id that has skill data: Random.Range(0,100) on ints
		// yields 0–99, so Ratio 30 fires on rolls 0–29, a 30% chance. Counters and the queue are
		// left untouched.
		if( m_SkillOff) return false;
		//くのいち固有のスキルをもっているか?
		for (int i = 0; i < cKunoichiData.SkillMax; i++) {
			if( m_Kunoichi.getSkill( i) == id) {
				cKunoichiSkillData	skillData = getKunoichiSkillData( id);
				if( skillData == null) continue;
				int	r = UnityEngine.Random.Range( 0,100);
				return( r < skillData.Ratio) ? true : false;
			}
		}
		return false;
	}
	/// <summary>
	/// 予約済みのスキル数を得る
	/// </summary>
	/// <returns>The reserved skill.</returns>
	public int getReservedSkillCount()
	{
		if( m_ReservedSkillArray == null) return	0;
		return m_ReservedSkillArray.Count;
	}
	/// <summary>
	/// 予約済みのスキルデータを得る
	/// </summary>
	/// <returns>The reserved skill.</returns>
	public cKunoichiSkillData getReservedSkill( int idx = 0)
	{
		if( m_ReservedSkillArray == null) return	null;
		// Out-of-range indexes return null instead of throwing.
		if( idx < 0 || idx >= m_ReservedSkillArray.Count) return null;
		// Entries are boxed enum values, and the cast goes through int to rebuild the enum.
		eKunoichiSkill	kunoichiSkill = (eKunoichiSkill)((int)m_ReservedSkillArray[ idx]);
		return getKunoichiSkillData( kunoichiSkill);
	}
	/// <summary>
	/// 予約済みのスキルデータを消す
	/// </summary>
	public void removeReservedSkill( int idx = 0)
	{
		if( m_ReservedSkillArray == null) return;
		if( idx < 0 || idx >= m_ReservedSkillArray.Count) return;
		m_ReservedSkillArray.RemoveAt( idx);
	}
	/// <summary>
	/// くのいち秘伝の術データを戻す
	/// </summary>
	/// <returns>The salvage skill data.</returns>
	/// <param name="id">Identifier.</param>
	private cKunoichiSkillData getKunoichiSkillData( eKunoichiSkill id){
		// None and a missing parameter manager both yield null, which every caller treats as no
		// skill.
		if( id == eKunoichiSkill.None) return null;
		cGameParamManager	paramManager = cGameManager.GetInstance().ParamManager;
		if( paramManager == null) return null;
		return paramManager.getKunoichiSkillData( id);
	}
	/// <summary>
	/// 予約済みの秘伝の術の発動演出
	/// </summary>
	/// <returns>The exec kunoichi skill cut in.</returns>
	public IEnumerator executeKunoichiSkillCutIn(){
		//予約してる秘伝の発動演出の表示
		while( getReservedSkillCount() > 0) {
			// Always takes the head entry, which is removed after one frame. The next cut-in waits
			// until the current one is hidden, but the last one is not waited for, so callers
			// resume while it may still be showing.
			cKunoichiSkillData	data = getReservedSkill( 0);
			if( data == null) continue;
			// Without a cut-in UI the entries are still dequeued, one per frame.
			if ( FieldLogic.UI.CutIn != null) {
				FieldLogic.UI.SkillIcon.setIcon( data );
				FieldLogic.UI.SkillIcon.SetDepth( 150 );
				FieldLogic.UI.CutIn.setName( data.Name );
				FieldLogic.UI.CutIn.Show (0.0f);
			}

			yield return null;
			removeReservedSkill( 0);

			// くのいち秘伝の術ポップアップ 終了まで待つ
			if( getReservedSkillCount() > 0 && FieldLogic.UI.CutIn != null) {
				while( FieldLogic.UI.CutIn.IsShow) yield return null;
			}
		}
	}

    public IEnumerator executeKunoichiSkillQuestStart()
    {
        // Cut-ins play first. Each later lookup goes through getActiveSkillEffectData, which calls
        // Use() on a matching slot's counter even in branches that set nothing here.
        yield return cGameManager.StartCoroutine(executeKunoichiSkillCutIn());

        //チャクラ表示
        cKunoichiSkillData dataChakraReveal = getActiveSkillEffectData(eKunoichiSkillEffect.ShowChakra);
        if (dataChakraReveal != null)
        {
            // ShowChakra only sets the chakra flag; the other reveal flags come from their own
            // effects below.
            FieldLogic.UI.Map.ChakraShow = true;
        }
        // 経験値上昇率
        cKunoichiSkillData dataExp = getActiveSkillEffectData(eKunoichiSkillEffect.ExpRate);
        if (dataExp != null)
        {
        }
        // フィールドマップ表示効果
        cKunoichiSkillData dataShowFieldMap = getActiveSkillEffectData(eKunoichiSkillEffect.ShowFieldMap);
        if (dataShowFieldMap != null)
        {
            FieldLogic.UI.Map.TileShow = true;
        }
        
        //宝箱の見える化
        cKunoichiSkillData dataShowTreasureBox = getActiveSkillEffectData(eKunoichiSkillEffect.ShowTreasureBox);
        if (dataShowTreasureBox != null)
        {
            FieldLogic.UI.Map.TreasureShow = true;
        }
        // 全マップ可視化
        cKunoichiSkillData dataShowAllMap = getActiveSkillEffectData(eKunoichiSkillEffect.ShowAllMap);
        if (dataShowAllMap != null)
        {
            // ShowAllMap sets the same three map flags as the separate reveal effects above.
            FieldLogic.UI.Map.ChakraShow = true;
            FieldLogic.UI.Map.TileShow = true;
            FieldLogic.UI.Map.TreasureShow = true;
        }
					
        // 移動時のライフ消費を減らす
        cKunoichiSkillData dataReduce = getActiveSkillEffectData(eKunoichiSkillEffect.ReduceLifeCost);
        if (dataReduce != null)
        {
        }

        // 罠回避
        cKunoichiSkillData dataAvoidTrap = getActiveSkillEffectData(eKunoichiSkillEffect.AvoidTrap);
        if (dataAvoidTrap != null) {
        }

        // 敵遭遇率押し上げ
		cKunoichiSkillData dataEnemyAppearanceGainRate = getActiveSkillEffectData(eKunoichiSkillEffect.EnemyAppearanceGainRate);
		if (dataEnemyAppearanceGainRate != null) {
		}
		// 先手
		cKunoichiSkillData dataFirstAttack = getActiveSkillEffectData (eKunoichiSkillEffect.FirstAttack);
		if (dataFirstAttack != null) {
		}

		// 秘伝の術パワースポットチャクラ
		cKunoichiSkillData dataShowChakraAndPower = getActiveSkillEffectData (eKunoichiSkillEffect.ShowChakraAndPower );
		if( dataShowChakraAndPower != null ) {
			// チャクラ開放
			FieldLogic.UI.Map.ChakraShow = true;
			// パワースポット開放
			FieldLogic.UI.Map.PowerSpotShow = true;
		}
    }
    /// <summary>
    /// Re-applies map visibility from counters already marked Using, without calling Use(); slots
    /// whose effect is not a map reveal are ignored.
    /// </summary>
    public void checkActiveKunoichiSkillQuestStart()
    {
        cFieldData fieldData = getFieldData();
        for (int i = 0; i < cKunoichiData.SkillMax; ++i)
        {
            cKunoichiSkillData skillData = getKunoichiSkillData(m_Kunoichi.getSkill(i));
            if (skillData == null) continue;

            switch (skillData.Effect)
            {
                case eKunoichiSkillEffect.ShowChakra: // チャクラ表示
                    if (fieldData.KunoichiSkillCount [i].Using)
                    {
						FieldLogic.UI.Map.ChakraShow = true;
                    }
                    break;
                case eKunoichiSkillEffect.ShowFieldMap: // フィールドマップ表示
                    if (fieldData.KunoichiSkillCount [i].Using)
                    {
						FieldLogic.UI.Map.TileShow = true;
                    }
                    break;
                case eKunoichiSkillEffect.ShowTreasureBox: // 宝箱の見える化
                    if (fieldData.KunoichiSkillCount [i].Using)
                    {
						FieldLogic.UI.Map.TreasureShow = true;
                    }
                    break;
                case eKunoichiSkillEffect.ShowAllMap: // 全マップの可視化
                    if (fieldData.KunoichiSkillCount[i].Using)
                    {
						FieldLogic.UI.Map.ChakraShow = true;
						FieldLogic.UI.Map.TileShow = true;
						FieldLogic.UI.Map.TreasureShow = true;
					}
					break;
				case eKunoichiSkillEffect.ShowChakraAndPower:
					if( fieldData.KunoichiSkillCount[i].Using ) {
						FieldLogic.UI.Map.ChakraShow = true;						// チャクラ表示
						FieldLogic.UI.Map.PowerSpotShow = true;						// パワースポット開放
					}
					break;
            }
        }
    }
    /// <summary>
    /// パワースポット発見時
    /// </summary>
    /// <returns>The exec powerspot.</returns>
    /// <param name="power">Power.</param>
    public IEnumerator executeKunoichiSkillPowerSpot( int power)
    {
		// The boosts are counted before executeKunoichiSkillCutIn empties the queue.
		m_PowerSpotRank = 0;
		// パワースポットパラメータ取得
		for (int i = 0; i < getReservedSkillCount(); i++)
		{
			cKunoichiSkillData data = getReservedSkill( i);
			if (data == null) continue;
			eKunoichiSkillEffect eff = data.Effect;
			if (eff == eKunoichiSkillEffect.BoostPowerSpotRank)
			{
				m_PowerSpotRank++;
			}
		}
		// Example: two queued BoostPowerSpotRank entries and power 3 give 2 + 3 = 5; with no boost
		// the rank stays 0 and power is ignored.
		if (m_PowerSpotRank > 0){
			m_PowerSpotRank	+= power;
		}
		// くのいちスキルを種類ごとにGUI表示
		yield return cGameManager.StartCoroutine( executeKunoichiSkillCutIn());
    }
	/// <summary>
	/// パワースポットのランクチェック
	/// </summary>
	/// <returns>true: パワースポットランク変更あり</returns>
	public bool checkPowerSpotRank()
	{
		if (m_PowerSpotRank>0)
		{
			return true;
		}
		return false;
	}
    /// <summary>
    /// パワースポットのランクを戻す(戻り後は０にクリア)
    /// </summary>
    /// <returns>パワースポットランク</returns>
    public int getPowerSpotRank()
    {
		// Read and clear, so a second call returns 0 until the next power-spot event.
		int	powerSpotRank = m_PowerSpotRank;
		m_PowerSpotRank = 0;
        return powerSpotRank;
    }
    /// <summary>
    /// フィールド移動
    /// </summary>
    /// <returns>The exec move field.</returns>
    public IEnumerator executeKunoichiSkillMoveField()
    {
		yield return cGameManager.StartCoroutine( executeKunoichiSkillCutIn());
    }
	/// <summary>
	/// フィールド移動時のスキル実行
	/// </summary>
	public bool updateKunoichiSkillMoveField(bool multiplay)
	{
		// 敵出現率低下
		reduceEnemyAppearance();

		// 秘伝の術:(移動するたび発動)武士のパラメータアップ
		upSamuraiParam();

		// NOTE: 対戦では行わないように現状はしておこう
		// 秘伝の術:(移動するタイミング)HP回復
		bool ret1 = false;
		// gainSamuraiHp returns true whether or not it healed, so the result is true exactly when
		// multiplay is false.
		if (multiplay == false)
		{
			ret1 = gainSamuraiHp();
		}
		return ret1;

	}
	/// <summary>
	/// 秘伝の術発動時に、汎用のパラメータをリザーブデータから取得
	/// </summary>
	public int getParam(eKunoichiSkillEffect eff)
	{
		// Returns the Param of the first queued entry with that effect, or 0; only queued skills
		// count, not active slots.
		for (int i = 0; i < getReservedSkillCount(); i++){
			cKunoichiSkillData data = getReservedSkill( i);
			if (data == null) continue;
			if (eff == data.Effect){
				return data.Param;
			}
		}
		return 0;
	}

	/// <summary>
	/// 罠踏んだよ
	/// </summary>
	/// <returns>The exec move.</returns>
	public IEnumerator executeKunoichiSkillMoveIntoTrap(){
		yield return cGameManager.StartCoroutine( executeKunoichiSkillCutIn());
	}
	/// <summary>
	/// ランダム遭遇時
	/// </summary>
	/// <returns>The exec encount random enemy.</returns>
	public IEnumerator executeKunoichiSkillEncountRandomEnemy(){
		// The result is 0 when no queued skill has the effect. It is read before the cut-in call
		// drains the queue.
		m_Param = getParam(eKunoichiSkillEffect.EnemyLevelRate);
		yield return cGameManager.StartCoroutine( executeKunoichiSkillCutIn());
	}
	/// <summary>
	/// 秘伝の術:宝箱:金箱取った
	/// </summary>
	/// <returns>The exec get money box.</returns>
	public IEnumerator executeKunoichiSkillGetMoneyBox(){
		// Stored in m_Param so the caller can read it through Param once the coroutine finishes.
		m_Param = getParam(eKunoichiSkillEffect.MoneyRate);
		yield return cGameManager.StartCoroutine( executeKunoichiSkillCutIn());
	}
	/// <summary>
	/// 秘伝の術:宝箱:普通の宝箱見つけた
	/// </summary>
	/// <returns>The exec get normal treasure box.</returns>
	public IEnumerator executeKunoichiSkillGetNormalTreasureBox(){
		// 宝箱スキル実行
		m_Param = getParam( eKunoichiSkillEffect.TreasureBoxRankChange );
		yield return cGameManager.StartCoroutine( executeKunoichiSkillCutIn());
	}
	/// <summary>
	/// 遭遇シーン:シンボル敵で戦闘開始前
	/// </summary>
	/// <returns>The exec encount symbol enemy.</returns>
	public IEnumerator executeKunoichiSkillEncountSymbolEnemy(){
		// Cut-ins run before the cancel check; resetflag false leaves the slot counter as Use()
		// left it.
		yield return cGameManager.StartCoroutine( executeKunoichiSkillCutIn());
		// ①くのいちのスキル効果「先制攻撃無効」の発動チェック
		cKunoichiSkillData	data = getActiveSkillEffectData( eKunoichiSkillEffect.CancelSurpriseAttack,false);
		// Setting the advantage to None also makes a later GetSurpriseAttack term fail, since that
		// term needs the enemy advantage.
		if (data != null && m_FieldController != null) {
			// ここ以外では誰も変えないように管理しないといけないので注意
			m_FieldController.Encount.Advantage = cEnemyParty.eAdvantage.None;
		}
	}


    //***********************************************************
    // 関数：データ
    //***********************************************************
	/// <summary>
	/// クエストデータを返す
	/// </summary>
	/// <returns>The field data.</returns>
	private cFieldData getFieldData(){
		cGameParamManager	paramManager = cGameManager.GetInstance().ParamManager;
		return paramManager.FieldData;
	}
    /// <summary>
    /// フィールド踏破率を返す
    /// </summary>
    /// <returns>足跡記録数を足跡データ数で割った（その戻り値に100をかけた数）</returns>
	private int getFootStampRatio(){
		cFieldData	fieldData = getFieldData();
		// Missing field data reads as 0% traversed.
		if( fieldData == null) return 0;
		return fieldData.getFootStampRatio();
	}
	/// <summary>
	/// 敵遭遇ゲージを返す
	/// ここは、スキルでは、0 ~ 10で表示してるので、そこにあわせておきます
	/// </summary>
	/// <returns>The enemy appear.</returns>
	private float getEnemyAppear(){
		cFieldData	fieldData = getFieldData();
		if( fieldData == null) return 0f;
		// Example: EnemyAppear at 30% of EnemyAppearGaugeMax gives 3.0.
		float value = 10.0f * ( float)fieldData.EnemyAppear / ( float)cFieldData.EnemyAppearGaugeMax;
		return value;
	}
	/// <summary>
	/// 発動条件を確認してくのいち秘伝の術データを返す
	/// </summary>
	/// <returns>The active skill data.</returns>
	/// <param name="eff">Eff.</param>
	/// <param name="resetflag">フラグをリセットするかどうか</param>
	private cKunoichiSkillData getActiveSkillEffectData(eKunoichiSkillEffect eff, bool resetflag = false){
		cKunoichiSkillData	kunoichiSkillData = null;
		cFieldData			fieldData = getFieldData();
		if( fieldData == null) return null;

		// Scans from the last slot down, so when two slots share the effect the higher index wins.
		// Use() is only called on slots whose effect matches, and a false result moves on to the
		// next lower slot.
		for ( int i = cKunoichiData.SkillMax - 1; i >= 0; i--) {
			eKunoichiSkill	kunoichiSkill = m_Kunoichi.getSkill (i);
			cKunoichiSkillData	data = getKunoichiSkillData( kunoichiSkill);
			if( data == null) continue;
			if (data.Effect == eff
				&& fieldData.KunoichiSkillCount[i].Use() ) {
				kunoichiSkillData = data;
				// With resetflag, the winning slot's counter is reset right after it was used.
				if (resetflag){
					fieldData.KunoichiSkillCount[i].Reset();
				}
				break;
			}
		}
		return kunoichiSkillData;
	}
	/// <summary>
	/// 敵遭遇ゲージを減少させる
	/// </summary>
	/// <returns>true: スキル発動</returns>
	private bool reduceEnemyAppearance(){
		// resetflag true resets the slot counter each time this fires.
		cKunoichiSkillData	data = getActiveSkillEffectData( eKunoichiSkillEffect.ReduceEnemyAppearance, true);
		if( data == null) return false;
		cFieldData	fieldData = getFieldData();
		// data.Paramは、0 ~ 10 で減らしたい範囲を指定しています。EnemyAppearGaugeMaxはゲージの最大値です。
		float	value = data.Param * cFieldData.EnemyAppearGaugeMax / 10.0f;
		fieldData.DecEnemyAppear( value);
		// Refreshes the displayed gauge after the value changes.
		FieldLogic.UpdateEncountGauge();
		return true;
	}
	/// <summary>
	/// 攻撃パラメータ上げ
	/// 武士団全体に効果を与えるやうにしました
	/// </summary>
	/// <returns>true: スキル発動</returns>
    private bool upSamuraiParam()
    {
        cKunoichiSkillData data = getActiveSkillEffectData(eKunoichiSkillEffect.AllSamuraiParameterRate, false);
        if (data == null) return false;

        //武士団のバトルステータスにスキルによる効果があるかどうかのチェック。
        cSamurai samurai = Player.Deck.getSamurai(0);
        // Presence is judged from deck slot 0 by status name. When that slot already has the
        // status nothing is added, so calling this on every move and after battle does not stack
        // the bonus there.
        if (samurai.findBattleStatusIndex(data.Name) < 0)
        {
            // One status object is built, and the same instance is added to every non-null
            // samurai.
            cBattleStatus	st = new cBattleStatus(null);
            st.KunoichiSkillFlag	= true;
            st.Name = data.Name;
            st.ID = eBattleStatus.AllParam_Up;
            st.Param = data.Param;
            st.ActiveTurn = data.Turn;
            // A Turn of 0 in the skill data becomes -1, while a Turn of 3 stays 3.
            if (st.ActiveTurn == 0)
            {
                st.ActiveTurn = -1; // 無制限用は -1 固定
            }
            //戦闘ステータスを登録する。
            for (int i = 0; i < cDeck.SamuraiMax; i++)
            {
                cSamurai s = Player.Deck.getSamurai(i);
                if (s != null)
                {
                    s.AddBattleStatus(st);
                }
            }
        }
		return true;
	}
	/// <summary>
	/// くのいち:HP回復
	/// </summary>
	/// <returns>true: スキル発動</returns>
	private bool gainSamuraiHp(){
		// 武士の体力をPARAMで指定した割合回復
		cKunoichiSkillData	data = getActiveSkillEffectData( eKunoichiSkillEffect.GainSamuraiHp);
		if( data != null) {
			for (int i = 0; i < cDeck.SamuraiMax; i++){
				// 死んでいる武士
				cSamurai samurai = Player.Deck.getSamurai (i);
				if( samurai == null)	continue;
				if( samurai.IsDead)		continue;
				// 最大値に達したらやらない
				if( samurai.HP == samurai.HPMax) continue;
				// 回復量計算
				int	amount = (int)(( float)samurai.HPMax * ( float)data.Param / 100.0f);
				samurai.HP += amount;
			}
		}
		return true;
	}
	public float getEnergyDrainRate()
    {
		// 移動するたびthis.Paramの割合で敵のレベルを下げる
		cKunoichiSkillData data = getActiveSkillEffectData(eKunoichiSkillEffect.EnemyLevelRate);
		if (data != null) {
			// Param is a percentage, so 80 gives 0.8; with no active skill the rate is 1.
			return data.Param / 100f;
		}
		return 1f;
	}

	public float getEnemyAppearGainRate(){
		// 敵遭遇確率アップ
		cKunoichiSkillData	data = getActiveSkillEffectData(eKunoichiSkillEffect.EnemyAppearanceGainRate);
		if( data != null) {
			// Param 150 gives 1.5; the rate is 1 when the skill is inactive.
			return data.Param / 100f;
		}
		return	1f;
	}
	public int getReduceLifeCost(){
		// 移動時のライフ消費を減らす
		cKunoichiSkillData data = getActiveSkillEffectData(eKunoichiSkillEffect.ReduceLifeCost);
		if (data != null) {
			// Param is returned as is; 0 when the skill is inactive.
			return data.Param;
		}
		return 0;
	}

	/// <summary>
	/// くのいちスキルで罠回避チェック
	/// </summary>
	public bool checkAvoidTrap(){
		// Each check consumes the slot counter through Use(), like every other active-effect
		// lookup.
		cKunoichiSkillData dataAvoidTrap = getActiveSkillEffectData(eKunoichiSkillEffect.AvoidTrap);
		if (dataAvoidTrap == null) {
			return false;
		}
		return true;
	}
	/// <summary>
	/// 先手CS
	/// </summary>
	/// <returns></returns>
	public bool checkFirstAttack(){
		cKunoichiSkillData	data = getActiveSkillEffectData( eKunoichiSkillEffect.FirstAttack);
		return data != null;
	}
    /// <summary>
    /// 戦闘が終わり、くのいちスキルの再設定をしてに元に戻す
    /// </summary>
    public void feedbackBattleKunoichiSkill()
    {
		// Re-adds the all-parameter status after battle when deck slot 0 no longer carries it.
		upSamuraiParam();
    }
}
}//namespace Samurai.App.Field
//===========================================================================
// EOF
