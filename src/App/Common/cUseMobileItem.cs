/*
 * Runs the portable item use panel. Update is polled each frame and reads the slot choice and
 * presses from the UI controller, turning them into a selected item and a target. Selecting a slot
 * looks up its data and shows whether it can be used in the current situation; a press commits the
 * slot's item and a target index. Once an item is committed, Update waits until Consumed is set
 * from outside. It then reduces the stock, applies the effect to one or all party members by
 * range, resets the selection, marks Used, and has the UI refresh and start its wait.
 */
using UnityEngine;
using Samurai.App.Battle;

namespace Samurai.App.Common
{
    /// <summary>
    /// 携帯アイテム使用
    /// </summary>
    public class cUseMobileItem
    {
        /// <summary>
        /// プレイヤー
        /// </summary>
        private cPlayer m_Player;

        /// <summary>
        /// 所持携帯アイテムリスト
        /// </summary>
        private cMobileItemList m_MobileItemList;


        /// <summary>
        /// 初期化ずみ
        /// </summary>
        bool m_Initialized;

        /// <summary>
        /// 選択しているスロット
        /// </summary>
        private int m_Select;

        /// <summary>
        /// 選択しているサムライ
        /// </summary>
        private int m_SelectSamurai;

        /// <summary>
        /// 選択しているデータ
        /// </summary>
        private cMobileItemData m_ItemData;

        /// <summary>
        /// 使用するアイテム
        /// </summary>
        private cItem m_Item;

        /// <summary>
        /// 使用したか
        /// </summary>
        private bool m_Consumed;

        /// <summary>
        /// アイテム使用シチュエーション
        /// </summary>
        private eUseMobileItemSituation m_Situation;

        /// <summary>
        /// 画面の親
        /// </summary>
        private cPrefabControllerCommonUIUseMobileItem m_UI;

        /// <summary>
        /// 使用済みか
        /// </summary>
        private bool m_Used;

        /// <summary>
        /// 初めて呼び出すか
        /// </summary>
        private bool m_isShowMes;

        /// <summary>
        /// 所持携帯アイテムリストゲッタ
        /// </summary>
        public cMobileItemList MobileItemList
        {
            get
            {
                // Lazily reads the list from the UI while it is still null; the constructor
                // already assigns it, so this only matters if the UI had none at that time.
                if (m_MobileItemList == null)
                {
                    m_MobileItemList = m_UI.MobileItemList;
                }
                return m_MobileItemList;
            }
        }

        /// <summary>
        /// シチュエーションゲッタ・セッタ
        /// </summary>
        public eUseMobileItemSituation Situation
        {
            get { return m_Situation; }
            // Decides which permission getItemUsable checks and whether the all-party path covers
            // 4 or 7 members.
            set { m_Situation = value; }
        }

        /// <summary>
        /// 使用済みか
        /// </summary>
        public bool Used
        {
            // Becomes true after the first consumption and stays true, because initialize does not
            // reset it.
            get { return m_Used; }
        }

        /// <summary>
        /// 使用しているアイテムゲッタ・セッタ
        /// </summary>
        public cItem Item
        {
            get { return m_Item; }
            set { m_Item = value; }
        }

        /// <summary>
        /// 使用したか
        /// </summary>
        public bool Consumed
        {
            get { return m_Consumed; }
            // Set from outside; while Item is non-null, setting this to true makes the next Update
            // consume the item.
            set { m_Consumed = value; }
        }

        /// <summary>
        /// 選択しているアイテムゲッタ
        /// </summary>
        public cMobileItemData ItemData
        {
            get { return m_ItemData; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="prefabController">Prefabコントローラ</param>
        public cUseMobileItem(cPrefabControllerCommonUIUseMobileItem prefabController)
        {
            m_UI = prefabController;
            // UIに表示する携帯アイテム情報を渡す
            m_Player = m_UI.Player;
            m_MobileItemList = m_UI.MobileItemList;
            // Starts with slot -1, so the first Update whose UI slot differs from it calls
            // setSelectItem.
            initialize();
            m_Used = false;
        }


        /// <summary>
        /// 更新
        /// </summary>
        public void Update(bool isMulti)
        {
            // Once an item is committed, input is ignored until consumption runs and initialize
            // clears Item.
            if (m_Item != null)
            {
                // 消費処理
                if (m_Consumed)
                {
                    consumeItem(isMulti);
                }
                return;
            }

            // A pressed index commits with that index as the target, and the use button commits
            // with target 0 only when slot data is selected. Both run before the slot change
            // below, so a press in the same frame as a new slot uses the previous slot.
            if (m_UI.PressedIndex > -1)
            {
                decideUseItem(m_UI.PressedIndex);
            }

            if (m_ItemData != null && m_UI.PressedUse)
            {
                decideUseItem(0);
            }


            if (m_UI.Select != m_Select)
            {
                setSelectItem(m_UI.Select);
            }

        }


        /// <summary>
        /// 初期化
        /// </summary>
        private void initialize()
        {
            m_ItemData = null;
            m_Item = null;
            m_Select = -1;
            m_SelectSamurai = -1;
            m_Consumed = false;
            // Clearing m_isShowMes means the first slot selection after setup, or after a use,
            // calls SetItemUsable with false for its message flag.
            m_isShowMes = false;
        }

        /// <summary>
        /// 選択しているスロットより携帯アイテムを返す
        /// </summary>
        /// <param name="slot">1～4</param>
        /// <returns>携帯アイテムデータインスタンス</returns>
        public cMobileItemData getMobileItemData(int slot)
        {
			//ここでアイテムIDを取得
            eMobileItem id = MobileItemList.getID(slot);
            //ここで情報取得
            cMobileItemData ret = getMobileItemData(id);
            return ret;
        }
        /// <summary>
        /// IDより携帯アイテムを返す
        /// </summary>
        /// <param name="id">アイテムID</param>
        /// <returns>携帯アイテムデータインスタンス</returns>
        public cMobileItemData getMobileItemData(eMobileItem id)
        {
            // The data comes from the global parameter manager; the player's list only maps a slot
            // to its ID.
            cGameParamManager cGPM = cGameManager.GetInstance().ParamManager;
            cMobileItemData ret = cGPM.getMobileItemData(id);
            return ret;
        }

        /// <summary>
        /// バトルで使用したか
        /// </summary>
        public bool getUsedOnBattle()
        {
            // True only in the battle situation and only after an item has been consumed.
            if (Situation != eUseMobileItemSituation.Battle)
            {
                return false;
            }
            return Used;
        }

        /// <summary>
        /// アイテムを選んだ状態にする
        /// </summary>
        /// <param name="slot">選択しているスロットと、更新するスロット</param>
        private void setSelectItem(int slot)
        {
            // The UI is first put in the unusable state with no message, then updated with the
            // real result below.
            m_UI.SetItemUsable(false, false);

            // 選択しているスロットを切り替え
            m_Select = slot;
            m_ItemData = null;

            // Example: a slot whose count is 0 is shown as unusable even when its data allows use
            // in the current situation.
            bool isZeroCount = (MobileItemList.getCount(slot) <= 0);

            // 選択スロットより、アイテム情報を取得
            cMobileItemData data = getMobileItemData(slot);
            m_ItemData = data;

            // 使えるかの判定を取る
            bool isUsable = getItemUsable(data);

            m_UI.SetItemUsable( (isZeroCount)? false : isUsable,m_isShowMes);

            // Every selection after the first passes true as the message flag.
            m_isShowMes = true;
        }

        /// <summary>
        /// 使用できるか
        /// </summary>
        /// <param name="data">判定したいアイテム</param>
        public bool getItemUsable(cMobileItemData data)
        {
            if (data == null)
            {
                return false;
            }

            // Situations other than Field and Battle are never usable.
            switch (m_Situation)
            {
                case eUseMobileItemSituation.Field:
                    if (!data.getPermission(eItemPermission.UseField))
                    {
                        return false;
                    }
                    break;
                case eUseMobileItemSituation.Battle:
                    if (!data.getPermission(eItemPermission.UseBattle))
                    {
                        return false;
                    }
                    break;
                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// アイテムを使うことを決めた状態にする
        /// </summary>
        private void decideUseItem(int index)
        {
            // ここで、実際にアイテムを使う
            if (m_ItemData != null)
            {
                Debug.Log(string.Format("Decide! item:{0} ID:{1} index:{2}", m_ItemData.Name, m_ItemData.ID, index));
            }

            // The item always comes from the currently selected slot; index only picks the target
            // member.
            cItem useItem = MobileItemList.getItem(m_Select);

            // サムライデッキにアイテムを渡す
            if (useItem != null && useItem.Count > 0)
            {
                // 配列上、幾つのサムライを参照しているか
                m_SelectSamurai = index;
                // Setting m_Item is what makes Update stop reading input and wait for Consumed.
                m_Item = useItem;
            }
            else
            {
                // A missing or empty stack leaves nothing committed, so Update keeps polling
                // input.
                m_Item = null;
            }
        }

        /// <summary>
        /// アイテム消費処理
        /// 対象・全体に関係なく以下の処理は通る
        /// ・所持アイテム消費
        /// ・演出
        /// </summary>
        /// <param name="isMulti">全体に使うならtrue 対象に使うならfalse</param>
        private void consumeItem(bool isMulti)
        {
            // 所持アイテム減らし
            MobileItemList.consume(m_Select);

            // When isMulti is true, only the stock, reset and refresh steps run; no effect or use
            // animation is applied here.
            if (!isMulti)
            {
                // Ranges other than PartySingle and PartyAll apply no effect, though the item has
                // already been consumed above.
                switch (m_ItemData.Range)
                {
                    case eMobileItemEffectRange.PartySingle:
                        calcUseItem(m_SelectSamurai);
                        m_UI.ShowUseEffect(eMobileItemEffectRange.PartySingle, m_SelectSamurai);
                        break;
                    case eMobileItemEffectRange.PartyAll:
                        // The battle situation covers 4 party slots, any other situation 7.
                        calcUseItemForAll(m_Situation == eUseMobileItemSituation.Battle);
                        m_UI.ShowUseEffect(eMobileItemEffectRange.PartyAll, m_SelectSamurai);
                        break;
                }
            }
            // Runs after the effect so m_ItemData, m_Select and m_SelectSamurai are still valid
            // above; it clears Item and Consumed so Update goes back to reading input.
            initialize();
            m_Used = true;

            // 更新処理
            m_UI.Refresh();

            // ちょっと待ってから全てを閉じる
            m_UI.SetWaitTime(1f);

        }

        /// <summary>
        /// アイテム使用による効果を当てる
        /// </summary>
        /// <param name="index">対象にしたい参加者配列添字</param>
        private void calcUseItem(int index)
        {
            // Effects not listed here change nothing.
            switch (m_ItemData.Effect)
            {
                case eMobileItemEffect.HealHp:
                    calcUseItemHealHp(index);
                    break;
                case eMobileItemEffect.CureBadStatus:
                    calcCureBadStatus(index);
                    break;
                case eMobileItemEffect.BoostAtk:
                    calcBuffStatus(eBattleStatus.Atk_Up, index);
                    break;
                case eMobileItemEffect.BoostDef:
                    calcBuffStatus(eBattleStatus.Def_Up, index);
                    break;
                case eMobileItemEffect.BoostMAtk:
                    calcBuffStatus(eBattleStatus.MAtk_Up, index);
                    break;
                case eMobileItemEffect.BoostMDef:
                    calcBuffStatus(eBattleStatus.MDef_Up, index);
                    break;
                case eMobileItemEffect.BoostElementDamage:
                    calcElementBuffStatus(index);
                    break;
                case eMobileItemEffect.ReduceElementDamage:
                    calcElementReduceStatus(index);
                    break;
            }
        }
        /// <summary>
        /// アイテム使用による効果を全体に当てる
        /// </summary>
        private void calcUseItemForAll(bool regular)
        {
            // Example: outside battle, with 7 members of whom two are at 0 HP, five receive the
            // effect, so fallen members are not healed back.
            int cnt = regular ? 4 : 7;

            for (int i = 0; i < cnt; i++)
            {
                cSamurai usesam = m_Player.Deck.getSamurai(i);
                if (usesam == null)
                {
                    continue;
                }

                // HPがゼロ以下か無効なものなら効果を当てない
                if (usesam.HP <= 0)
                {
                    continue;
                }

                calcUseItem(i);
            }
        }
        /// <summary>
        /// アイテムの使い道に依る
        /// </summary>
        /// <param name="index">対象にしたい参加者配列添字</param>
        private void calcUseItemHealHp(int index)
        {
            int effectParam = m_ItemData.Param;
            cSamurai usesam = m_Player.Deck.getSamurai(index);

            float effect_param_percentage = (float)effectParam / 100f;
            // Example: Param 30 on HPMax 1234 gives 0.3 × 1234 = 370.2, cast to 370; the cast
            // truncates toward zero, so -30 gives -370. This method adds the amount without
            // comparing it against HPMax.
            int healHP = (int)((float)usesam.HPMax * effect_param_percentage);

            Debug.Log(string.Format("calcUseItemHealHp({0}) HP:{1} heal:{2}", index, usesam.HP, healHP));

            // もし、減算するアイテムならぱらみたに負の値を入れてください
            usesam.HP += healHP;
        }
        /// <summary>
        /// 状態異常回復効果
        /// </summary>
        /// <param name="index">対象にしたい参加者配列添字</param>
        private void calcCureBadStatus(int index)
        {
            // 使いたいサムライを設定
            cSamurai usesam = m_Player.Deck.getSamurai(index);
            usesam.clearBattleStatusNegative();
        }
        /// <summary>
        /// バフ効果
        /// </summary>
        /// <param name="id">status種類</param>
        /// <param name="index">対象にしたい参加者配列添字</param>
        private void calcBuffStatus(eBattleStatus id, int index)
        {
            // 使いたいサムライを設定
            cSamurai usesam = m_Player.Deck.getSamurai(index);

            // Each target gets a new cBattleStatus built from the item's Param, Turn, Name and
            // Element; the remaining arguments are fixed to None, false, null or 0.
            cBattleStatus battle_status
                = new cBattleStatus(id, m_ItemData.Param, m_ItemData.Turn, m_ItemData.Name
                    , false, m_ItemData.Element, eSex.None, eDispSamuraiType.None, false, false, false
                    , eTimingSkillEffectEnd.None, null, eAttackType.None, eElement.None, null, 0, 0);

            usesam.AddBattleStatus(battle_status);

        }

        /// <summary>
        /// 属性バフ効果
        /// </summary>
        /// <param name="index">対象にしたい参加者配列添字</param>
        private void calcElementBuffStatus(int index)
        {
            // An element outside the six listed leaves None, which is still passed on to
            // calcBuffStatus.
            eBattleStatus battle_status = eBattleStatus.None;

            // 使用アイテムの属性を判定
            switch (m_ItemData.Element)
            {
                case eElement.Fire:
                    battle_status = eBattleStatus.Fire_Up;
                    break;
                case eElement.Water:
                    battle_status = eBattleStatus.Water_Up;
                    break;
                case eElement.Thunder:
                    battle_status = eBattleStatus.Thunder_Up;
                    break;
                case eElement.Wind:
                    battle_status = eBattleStatus.Wind_Up;
                    break;
                case eElement.Light:
                    battle_status = eBattleStatus.Light_Up;
                    break;
                case eElement.Dark:
                    battle_status = eBattleStatus.Dark_Up;
                    break;
            }

            calcBuffStatus(battle_status, index);
        }

        /// <summary>
        /// 属性軽減効果
        /// </summary>
        /// <param name="index">対象にしたい参加者配列添字</param>
        private void calcElementReduceStatus(int index)
        {
            // The same mapping to the Reduce statuses; an unlisted element likewise passes None.
            eBattleStatus battle_status = eBattleStatus.None;

            // 使用アイテムの属性を判定
            switch (m_ItemData.Element)
            {
                case eElement.Fire:
                    battle_status = eBattleStatus.Fire_Reduce;
                    break;
                case eElement.Water:
                    battle_status = eBattleStatus.Water_Reduce;
                    break;
                case eElement.Thunder:
                    battle_status = eBattleStatus.Thunder_Reduce;
                    break;
                case eElement.Wind:
                    battle_status = eBattleStatus.Wind_Reduce;
                    break;
                case eElement.Light:
                    battle_status = eBattleStatus.Light_Reduce;
                    break;
                case eElement.Dark:
                    battle_status = eBattleStatus.Dark_Reduce;
                    break;
            }

            calcBuffStatus(battle_status, index);
        }
    }
}
