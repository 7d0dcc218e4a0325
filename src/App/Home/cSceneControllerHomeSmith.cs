/*
 * Runs the smithing facility screen as a phase-driven state machine. Load builds every UI prefab,
 * and Exec picks a starting phase. Exec then loops: it hands each eHomeSmithPhase to a coroutine
 * that shows its UI, polls presses once per frame, sets m_Phase to the next phase and returns. The
 * phases cover investment, base-weapon selection, composite strengthening with material weapons,
 * evolution and drilling. The three result phases fill GalnovoDemoDataPool and leave for a demo
 * scene. Static fields carry the chosen weapon and phase across scene changes so a later entry can
 * resume, and Exec consumes them with InitializeStaticComponents right after reading them.
 */
using UnityEngine;

using System;
using System.IO;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using Samurai.App.Common;
using Samurai.App.Generic;
using Samurai.Network;

namespace Samurai.App.Home
{
    // 鍛冶メイン
    public class cSceneControllerHomeSmith : aSceneController
    {
        //デモの選択できる素材の最大数
        private const int DEMO_SELECT_MAX = 10;

        // 武具錬成受け渡しパラメータ（※不使用中）
        public class cDetailProp
        {
            /// <summary>
            /// Phase to resume at. It starts as SmithTop, which Exec treats as nothing to resume.
            /// </summary>
            private eHomeSmithPhase m_Phase;
            /// <summary>
            /// Weapon to resume with. When it is null, Exec ignores the saved phase and both Check
            /// methods report false.
            /// </summary>
            private cWeapon m_Weapon;

            /// <summary>
            /// A fresh instance holds no resumable state until Save is called on it.
            /// </summary>
            public cDetailProp()
            {
                m_Phase = eHomeSmithPhase.SmithTop;
                m_Weapon = null;
            }

            public eHomeSmithPhase Phase { get { return m_Phase; } }
            public cWeapon Weapon { get { return m_Weapon; } }

            //入れたものの初期化
            //ダンジョン目的　鍛冶画面で来るための対策
            public void reset()
            {
                // Clears only the weapon and keeps the phase. With a null weapon, Exec and both
                // Check methods still treat the data as absent.
                m_Weapon = null;
            }

			/// <summary>
			/// Stores phase and weapon in one step. executeQuestEntry calls it on a new instance
			/// just before leaving for a quest or another scene.
			/// </summary>
			public void Save( eHomeSmithPhase phase, cWeapon weapon )
			{
				this.m_Phase = phase;
				this.m_Weapon = weapon;
			}
		}

        // シーン名
        public static string SceneName { get { return "HomeSmith"; } }

        /// <summary>
        /// All-ones uint written to cPrefabControllerHomeUIWeaponList.SerialToSmith whenever the
        /// screen is left through a generic-menu scene choice or toward the weapon list from quest
        /// entry. It replaces the real serial that ExecBaseSelect writes there during a base
        /// change.
        /// </summary>
        private const uint SerialNoItem = 0xffffffff;

        // 武具錬成受け渡しパラメータ
        public static cDetailProp Prop
        {
            // Reads and writes the same static slot that Exec uses to resume, that Load may clear
            // and that InitializeStaticComponents empties.
            get
            {
                return m_LocalData;
            }
            set
            {
                m_LocalData = value;
            }
        }

        // 唯一鍛冶のシーン遷移時に初期化されるメンバ変数
        // ※シーン遷移の際に無条件で初期化されるべきものはこちらの構造体に格納してください
        public static void InitializeStaticComponents()
        {
            // Every handoff value is cleared here. Exec calls this right after choosing its
            // starting phase, so each stored record steers at most one entry of the scene.
            // m_BackToWeponList is not among these; it is cleared when Exec ends.
            m_CompoBaseWeaponRecord = null;
            m_EvolBaseWeaponRecord = null;
            m_tmpWeaponRecord = null;
            m_DrillingPhase = false;

            // The resume data and the clear reservation are dropped together, so a reservation
            // cannot outlive the entry that read it.
            m_LocalData = null;
            m_LocalDataClearReserve = false;
        }

        public static bool CheckFromSmithEvol()
        {
            // A pending ResetSmithParam wins. Even valid resume data reports false once a clear is
            // reserved, because Load will discard it before Exec reads it.
            if (m_LocalDataClearReserve) return false;
            if (m_LocalData == null) { return false; }
            if (m_LocalData.Weapon == null) { return false; }
            // True only for data saved at EvolutionStandBy with a weapon. ExecEvolStandby passes
            // exactly that phase when it opens quest entry from a material tap.
            if(m_LocalData.Phase != eHomeSmithPhase.EvolutionStandBy) return false;
            return true;
        }

        public static bool CheckFromSmithDrill()
        {
            if (m_LocalDataClearReserve) return false;
            if (m_LocalData == null) { return false; }
            if (m_LocalData.Weapon == null) { return false; }
            // Same test for drilling. ExecDrillingStandby saves DrillingStandby through
            // ExecMaterialAcquisitionDlg and executeQuestEntry.
            if (m_LocalData.Phase != eHomeSmithPhase.DrillingStandby) return false;
            return true;
        }

        //ユニット編成からの遷移時の初期化処理を無効にする
        //→FirstShowのwait中に処理が走るため、Load()の先頭で呼ぶことにした
        public static void ResetSmithParam()
        {
            // Only reserves the clear. Load does the work on the next load: it drops m_LocalData
            // if present and then resets this flag in every case.
            m_LocalDataClearReserve = true;
        }

        // 錬成済みベース武器渡し
        public static cWeapon CompoBaseWeaponRecord
        {
            get
            {
                // ExecCompoConfirmation sets this to a copy of the strengthened weapon. On the
                // next entry Exec finds the live weapon by this record's Serial and resumes at
                // material selection.
                return m_CompoBaseWeaponRecord;
            }
            set
            {
                m_CompoBaseWeaponRecord = value;
            }
        }

        // 進化済みベース武器渡し
        public static cWeapon EvolBaseWeaponRecord
        {
            get
            {
                // ExecEvolStandby sets this to a copy of the evolved weapon. Exec uses it on the
                // next entry to relocate the weapon by Serial and choose between standby and base
                // selection.
                return m_EvolBaseWeaponRecord;
            }
            set
            {
                m_EvolBaseWeaponRecord = value;
            }
        }

        // 鍛冶素材武器情報
        public static cWeapon tmpWeaponRecord
        {
            get
            {
                // Copy of the base weapon taken before strengthening or evolution. Exec uses a
                // non-null value to tell a return from the demo or a ReEntry apart from a first
                // entry that carries only a base record.
                return m_tmpWeaponRecord;
            }
            set
            {
                m_tmpWeaponRecord = value;
            }
        }

        // 鍛冶メインコルーチン
        private IEnumerator ExecSmithTop()
        {
            // Show is skipped when the top UI is already visible. This is the case after Invest,
            // because ExecSmithTop leaves it shown behind the investment dialog.
            if (!m_UITop.IsShow) { m_UITop.Show(); }

			this.m_UITop.SetUp();

            // タイトル
            m_UICommon.SetTitle(m_Phase);
			m_UICommon.ShowTownButton(true);

			// ブレードセルフLvUPチュートリアル
			yield return cGameManager.StartCoroutine(
				cPrefabControllerCommonUITutorial.execute(this, ePartTutorial.No002));

			//管理画面、運営情報があり未読があるなら表示する
			if (GameManager.Notice.Check()) {
				// Unread management notices are shown before any input is accepted.
				yield return cGameManager.StartCoroutine(GameManager.Notice.Execute());
			}


			// Polls once per frame. The else-if chain handles at most one input per frame, so a
			// money change is picked up only in a frame with no press.
			while ( ! IsDestroy )
            {
                //コンポジット武具錬成武器選択
                if (m_UITop.PressGousei)
                {
                    m_Phase = eHomeSmithPhase.CompositeBaseSelect;
                    break;
                }
                //進化
                else if (m_UITop.PressEvol)
                {
                    m_Phase = eHomeSmithPhase.EvolutionBaseSelect;
                    break;
                }
                //掘削
                else if (m_UITop.PressDrilling)
                {
                    m_Phase = eHomeSmithPhase.DrillingStandby;
                    break;
                }
                //鍛冶投資
                else if (m_UITop.PressInvest)
                {
                    m_Phase = eHomeSmithPhase.Invest;
                    break;
                }
                //終了
                else if (m_UICommon.PressReturn)
                {
                    // Return is ignored while the generic menu is open, and the loop keeps
                    // polling.
                    if (!GenericUI.IsGenericMenuShow)
                    {
						m_Phase = eHomeSmithPhase.Return;
						break;
                    }
                }
                // メニュー
                else if (m_UICommon.PressMenu)
                {
					GenericUI.ShowGenericMenu();
                }
                // 街
                else if (m_UICommon.PressTown)
                {
                    GenericUI.ShowGenericMenu_OpenTownMenu();
                }
                // お金
                else if (m_MoneyRecord != m_Player.Money)
                {
                    // m_MoneyRecord holds the last amount displayed. The money display is
                    // refreshed only when the player's money differs from it.
                    m_UITop.UpdateMoney();
                    m_MoneyRecord = m_Player.Money;
                }

                // A scene chosen from the generic menu is checked every frame, whatever branch ran
                // above; an empty name means none was chosen. Leaving this way resets the
                // weapon-list serial and ends with Return, which Exec turns into a change to
                // m_NextScene.
                string next_scene = GenericUI.GetNextSceneName();
                if (next_scene != string.Empty)
                {
                    cPrefabControllerHomeUIWeaponList.SerialToSmith = SerialNoItem;
                    m_NextScene = next_scene;
                    m_Phase = eHomeSmithPhase.Return;
                    break;
                }

                yield return null;
            }

            // For Invest, the top UI and town button stay up so ExecInvest's dialog appears over
            // them. The next run of this method then skips Show.
            if (m_Phase != eHomeSmithPhase.Invest)
            {
                m_UITop.Hide();
				m_UICommon.ShowTownButton(false);
				// Gives the hide a short moment before the next phase's coroutine starts.
				yield return new WaitForSeconds(0.05f);
            }
		}

        // 鍛冶投資
        public IEnumerator ExecInvest()
        {
            // レベル保存
            int level = m_Smith.Level;

            // The level is captured before investing so the later comparison can tell whether the
            // investment raised it. For example, level 3 before and 4 after runs the level-up
            // dialogs for level 4.
            SoundManager.PlaySE("se009", false, "", "");
            m_UIInvestDialog.Show();
            m_UIInvestDialog.Setup(m_Smith);

            while (!IsDestroy)
            {
                if (m_UIInvestDialog.PressYes)
                {
                    // The cost is read for the next level when Yes is pressed, not when the dialog
                    // opened.
                    int cost = m_Smith.getNextLevelAmount();
                    SoundManager.PlayVoice("npc_kaji_shisetsu_0002", false, "", "");

                    // 投資
                    yield return cGameManager.StartCoroutine(m_Smith.invest(cost));

                    // Yes and No both return to SmithTop. The dialog hides only after the loop,
                    // and its hide animation is awaited before any level-up display.
                    m_Phase = eHomeSmithPhase.SmithTop;
                    break;
                }

                if (m_UIInvestDialog.PressNo)
                {
                    m_Phase = eHomeSmithPhase.SmithTop;
                    break;
                }

                yield return null;
            }
            m_UIInvestDialog.Hide();
            while (m_UIInvestDialog.IsPlaying)
            {
                yield return null;
            }

            // 鍛冶レベルアップダイアログ表示
            if (m_Smith.Level > level)
            {
                // The level-up display runs in order: the dialog is created, the facility level-up
                // effect plays, then the dialog runs for the new level and is destroyed.
                cPrefabControllerHomeUIFacilityLevelUpDialog dialog = new cPrefabControllerHomeUIFacilityLevelUpDialog(this);
                yield return cGameManager.StartCoroutine(dialog.Create());
                yield return cGameManager.StartCoroutine(cPrefabControllerHomeUIFacilityLevelUp.LevelUp(this, m_Smith.Level));
                yield return cGameManager.StartCoroutine(dialog.Execute(m_Smith.Level, eFacility.Smith));
                dialog.Destroy(true);
            }
        }

        // ベース武器（錬成、進化）選択
        private IEnumerator ExecBaseSelect()
        {
            // タイトル
            m_UICommon.SetTitle(m_Phase);

            // m_isChangeBase is true only when arriving through a base-change button. The list is
            // rebuilt unless three things hold together: that flag is set, items already exist,
            // and no rebuild was requested. For example, a base change with items present only
            // reshows and repositions the list.
            bool blockCreateItem = m_isChangeBase;
            if( ! blockCreateItem || ! this.m_UIBaseWeaponList.isCreatedListItem() || this.m_RqUpdateBaseSelect )
            {
                // Material cells are cleared whenever the base list is rebuilt, because
                // ExecCompoMaterialsSelect reuses its list while it still has items.
                this.m_UIMaterialWeaponList.ClearCellItem();
                yield return cGameManager.StartCoroutine( m_UIBaseWeaponList.CreateItem(m_Phase) );
                yield return null;
                m_UIBaseWeaponList.Show();

                m_UIBaseWeaponList.RepositionItem( true );
                // The rebuild request set by Exec's resume path is consumed here.
                this.m_RqUpdateBaseSelect = false;
            }
            else
            {
                m_UIBaseWeaponList.Show();
                m_UIBaseWeaponList.RepositionItem( true );
            }

            // Reset after use so a later plain entry, such as from the top screen, rebuilds the
            // list.
            this.m_isChangeBase = false;
            m_UIBaseWeaponList.Show();
            m_UIBaseWeaponList.StartThumbManager();

			//管理画面、運営情報があり未読があるなら表示する
			cGameManager gameMng = cGameManager.GetInstance();
			if (gameMng.Notice.Check()) {
				yield return cGameManager.StartCoroutine(gameMng.Notice.Execute());
			}

			while ( ! IsDestroy )
            {
                // Tap and hold are both read every frame before the branch chain. A sort press in
                // the same frame takes priority over a tap.
                cWeapon tapWeapon = m_UIBaseWeaponList.TapItem();
                cWeapon holdWeapon = m_UIBaseWeaponList.HoldItem();

                if (m_UIBaseWeaponList.PressSort)
                {
                    yield return cGameManager.StartCoroutine(m_UIBaseWeaponList.ChangeSort());
                    m_UIBaseWeaponList.RepositionItem();
                }
                else
                {
                    // 武器をタップ
                    if (tapWeapon != null)
                    {
                        // The tapped weapon becomes the base for every later phase, including demo
                        // data and resume records.
                        m_BaseWeapon = tapWeapon;

                        if (m_Phase == eHomeSmithPhase.CompositeBaseChange || m_Phase == eHomeSmithPhase.EvolutionBaseChange)
                        {
                            // During a base change, the newly tapped weapon's serial is published
                            // to the weapon list.
                            cPrefabControllerHomeUIWeaponList.SerialToSmith = m_BaseWeapon.Serial;
                        }

                        // Select and Change variants lead to the same next phase: material
                        // selection for strengthening, standby for evolution.
                        switch (m_Phase)
                        {
                            // 錬成の場合
                            case eHomeSmithPhase.CompositeBaseSelect:
                            case eHomeSmithPhase.CompositeBaseChange:
                                m_Phase = eHomeSmithPhase.CompositeMaterialsSelect;
                                break;
                            // 進化の場合
                            case eHomeSmithPhase.EvolutionBaseSelect:
                            case eHomeSmithPhase.EvolutionBaseChange:
                                m_Phase = eHomeSmithPhase.EvolutionStandBy;
                                break;
                        }
                        // This break sits after the switch, so it leaves the polling loop.
                        break;
                    }
                    // 武器をホールド
                    else if (holdWeapon != null)
                    {
						yield return cGameManager.StartCoroutine(cPrefabControllerCommonUIItemInfoPopup.ExecWeaponInfoPopup(this, holdWeapon));
                    }
                    // 終了
                    else if (m_UICommon.PressReturn)
                    {
                        // Back from a base change returns to the screen that started it, keeping
                        // the previous m_BaseWeapon. Back from a plain base selection returns to
                        // the top screen.
                        if ( ! GenericUI.IsGenericMenuShow ) 
						{
                            // 錬成の場合
                            if (m_Phase == eHomeSmithPhase.CompositeBaseChange)
                            {
                                m_Phase = eHomeSmithPhase.CompositeMaterialsSelect;
                                break;
                            }
                            // 進化の場合
                            else if (m_Phase == eHomeSmithPhase.EvolutionBaseChange)
                            {
                                m_Phase = eHomeSmithPhase.EvolutionStandBy;
                                break;
                            }
                            else
                            {
                                m_Phase = eHomeSmithPhase.SmithTop;
                                break;
                            }
                        }
                    }
                    // メニュー
                    else if (m_UICommon.PressMenu)
                    {
						GenericUI.ShowGenericMenu();
                    }
                    // お金
                    else if (m_MoneyRecord != m_Player.Money)
                    {
                        m_UIBaseWeaponList.UpdateMoney();
                        m_MoneyRecord = m_Player.Money;
                    }
                }

				// Same generic-menu exit as in ExecSmithTop, checked after the input branches.
				string next_scene = GenericUI.GetNextSceneName();
				if (next_scene != string.Empty)
				{
					cPrefabControllerHomeUIWeaponList.SerialToSmith = SerialNoItem;
					m_NextScene = next_scene;
					m_Phase = eHomeSmithPhase.Return;
					break;
				}

                yield return null;
            }

            // The list is hidden on every exit and its thumbnail manager is finished. The next run
            // of this method restarts the manager.
            m_UIBaseWeaponList.Hide();
            while (m_UIBaseWeaponList.IsPlaying)
            {
                yield return null;
            }

            yield return cGameManager.StartCoroutine(m_UIBaseWeaponList.FinishThumbManager());
        }

        // 錬成素材選択
        private IEnumerator ExecCompoMaterialsSelect()
        {
            // 「武器錬成上限解排」演出用カウンタ
            if (m_BaseWeapon.Level == m_BaseWeapon.LevelMax)
            { 
                // reload on the material list runs only when the base weapon is at its maximum
                // level.
                m_UIMaterialWeaponList.reload();
            }

			// タイトル
			m_UICommon.SetTitle(m_Phase);

            // The UI's current selection is read first to decide whether its items can be reused.
            this.m_MaterialWeaponList = this.m_UIMaterialWeaponList.GetMaterialList;

            // A non-empty selection means the list was built on an earlier visit. It is rebuilt
            // only when empty, or when Exec's resume path or a cancelled quest entry set
            // m_RqUpdateMaterialSelect.
            bool blockCreateItem = this.m_MaterialWeaponList.Count > 0;
            if( ! blockCreateItem || this.m_RqUpdateMaterialSelect )
            {
                yield return cGameManager.StartCoroutine( this.m_UIMaterialWeaponList.CreateItem(m_BaseWeapon) );
                yield return null;
                this.m_UIMaterialWeaponList.Show();
                this.m_UIMaterialWeaponList.SetUp();
                m_UIMaterialWeaponList.UpdateShow();
                m_UIMaterialWeaponList.RepositionItem(true);
                this.m_RqUpdateMaterialSelect = false;
            }
            else
            {
                // When the list is reused but built for a different base, the new base is swapped
                // in without a rebuild. This happens after a base change picks another weapon.
                if (this.m_BaseWeapon != this.m_UIMaterialWeaponList.BaseWeapon)
                {
                    yield return cGameManager.StartCoroutine( this.m_UIMaterialWeaponList.ChangeBaseWeapon(this.m_BaseWeapon) );
                    this.m_UIMaterialWeaponList.UpdateShow();
                }

                // The list can still be visible, because this method leaves it shown when it ends
                // at confirmation or stays in material selection.
                if ( ! this.m_UIMaterialWeaponList.IsShow )
                {
                    this.m_UIMaterialWeaponList.Show();
                    this.m_UIMaterialWeaponList.RepositionItem( true );
                    this.m_UIMaterialWeaponList.ReloadThumb();
                }
            }
            this.m_UIMaterialWeaponList.ResetButtons();
            this.m_UIMaterialWeaponList.StartThumbManager();

            // Waits for any show animation before notices and input.
            while( this.m_UIMaterialWeaponList.IsPlaying ) { yield return null; }

			//管理画面、運営情報があり未読があるなら表示する
			cGameManager gameMng = cGameManager.GetInstance();
			if (gameMng.Notice.Check()) {
				yield return cGameManager.StartCoroutine(gameMng.Notice.Execute());
			}

			// Taps are unlocked only now. Pressing Decide locks them again, and a rerun of this
			// method unlocks them.
			this.m_UIMaterialWeaponList.TapLock = false;
            while (!IsDestroy)
            {
                cWeapon holdwp = this.m_UIMaterialWeaponList.HoldItem();

                // Decide re-reads the selection, compares the cost with the player's money, then
                // asks for confirmation if any material is rare or has an effect.
                if( this.m_UIMaterialWeaponList.PressDecide )
                {
                    this.m_UIMaterialWeaponList.TapLock = true;
                    this.m_MaterialWeaponList = this.m_UIMaterialWeaponList.GetMaterialList;
                    // 錬成にかかる費用
                    int cost         = m_Smith.GetStrengtheningCost( m_BaseWeapon, this.m_MaterialWeaponList,this.m_CampaignCostDown );
                    int money        = gameMng.ParamManager.Player.Money;
                    // The cost takes the campaign discount flag into account. For example, a cost
                    // of 5000 against 4000 money shows the shortage dialog.
                    bool shortage    = cost > money;

                    if (shortage)
                    {
                        GenericUI.ShowCloseDialog(Text.Get("CommonDlgTitleConfirm"), Text.Get("HomeSmithCaution_ShortageMoney"));
                        while (GenericUI.IsShowDialog) { yield return null; }
                        // Breaking with m_Phase unchanged makes Exec run this method again. The
                        // selection is kept and taps are unlocked.
                        break;
                    }

                    this.m_MaterialWeaponList = this.m_UIMaterialWeaponList.GetMaterialList;
                    bool is_contain_effect = false;
                    bool is_contain_rare   = false;
                    bool isYes             = false;
                    // Scans until both warnings are known. Rarity of Level4 or higher sets the
                    // rare warning, and any effect other than NONE sets the effect warning.
                    for (int index = 0; index < this.m_MaterialWeaponList.Count; index++)
                    {
                        if (this.m_MaterialWeaponList[index].Effect != eWeaponEffect.NONE) { is_contain_effect = true; }
                        if (this.m_MaterialWeaponList[index].Rare >= eRare.Level4) { is_contain_rare = true; }
                        if (is_contain_effect && is_contain_rare) { break; }
                    }
                    if (is_contain_rare)
                    {
                        GenericUI.ShowYesNoDialog(Text.Get("SmithCautionDlgTitle_Rare"), Text.Get("SmithCautionDlgText_Rare"), (y)=> { isYes = y; });
                        while (GenericUI.IsShowDialog)
                        {
                            yield return null;
                        }
                    }
                    // The effect warning is asked only if there was no rare warning or it was
                    // accepted. Rare and effect with Yes then No leaves isYes false. Rare only
                    // with Yes, or effect only with Yes, proceeds. Neither proceeds with no
                    // dialog.
                    if (isYes || !is_contain_rare)
                    {
                        if (is_contain_effect)
                        {
                            GenericUI.ShowYesNoDialog(Text.Get("SmithCautionDlgTitle_AddEffect"), Text.Get("SmithCautionDlgText_AddEffect"), (y) => { isYes = y; });
                            while (GenericUI.IsShowDialog)
                            {
                                yield return null;
                            }
                        }
                    }
                    // Without that confirmation m_Phase stays at material selection, so the break
                    // reruns this method with the selection intact.
                    if (isYes || (!is_contain_effect && !is_contain_rare))
                    {
                        m_Phase = eHomeSmithPhase.CompositeConfirmation;
                    }
                    break;
                }
                else if (this.m_UIMaterialWeaponList.PressSpecial)
                {
                    cWeapon weapon = this.m_UIMaterialWeaponList.BaseWeapon;
                    yield return cPrefabControllerCommonUIWeaponUniqueEffectPopup.ExecWeaponUniqueEffectPopUp(weapon, this);
                }
                else if (this.m_UIMaterialWeaponList.PressPersonal)
                {
                    cWeapon weapon = this.m_UIMaterialWeaponList.BaseWeapon;
                    yield return cPrefabControllerHomeUIPersonalWeaponDetailPopUp.ExecPersonalWeaponDetailPopUp(weapon, this);
                }
                // ベース武器選択へ戻る（ベース武器選択変更）
                else if( this.m_UIMaterialWeaponList.PressBaseChange )
                {
                    // Sets m_isChangeBase so ExecBaseSelect reuses its existing list instead of
                    // rebuilding it.
                    m_Phase = eHomeSmithPhase.CompositeBaseChange;
                    this.m_isChangeBase = true;
                    break;
                }
                else if (this.m_UIMaterialWeaponList.LastSelectMaterial != null)
                {
                    // A pending LastSelectMaterial hands control to the list's own selection
                    // coroutine before polling continues.
                    yield return cGameManager.StartCoroutine(this.m_UIMaterialWeaponList.ExecuteMaterialWeaponSelect());
                }
                // 終了
                else if (this.m_UICommon.PressReturn)
                {
                    if ( ! GenericUI.IsGenericMenuShow )
                    {
                        // ウェポンリストから飛んできた場合
                        if (m_BackToWeponList)
                        {
                            // A composite flow entered from the weapon list goes back there, and
                            // the flag is cleared so it applies once. Otherwise back leads to base
                            // selection.
                            m_Phase = eHomeSmithPhase.Return;
                            m_NextScene = "HomeWeaponList";
                            m_BackToWeponList = false;
                        }
                        else
                        {
                            this.m_Phase = eHomeSmithPhase.CompositeBaseSelect;
                        }
                        break;
                    }
                }
                // メニュー
                else if( this.m_UICommon.PressMenu )
                {
					GenericUI.ShowGenericMenu();
                }
                else if( this.m_UIMaterialWeaponList.PressSort() )
                {
                    yield return cGameManager.StartCoroutine( this.m_UIMaterialWeaponList.ChangeSort() );
                    this.m_UIMaterialWeaponList.RepositionItem();
                }
                else if (holdwp != null)
				{
					yield return cGameManager.StartCoroutine(cPrefabControllerCommonUIItemInfoPopup.ExecWeaponInfoPopup(this, holdwp));
                }
                // お金
                else if( this.m_MoneyRecord != m_Player.Money )
                {
                    this.m_UIMaterialWeaponList.UpdateMoney();
                    // Price and the clear and decide buttons are refreshed together with the money
                    // display.
                    this.m_UIMaterialWeaponList.SetPrice();
                    this.m_UIMaterialWeaponList.SetEnableClearBtnAndDecideBtn();
                    this.m_MoneyRecord = m_Player.Money;
                }
                else if( ! this.m_UIMaterialWeaponList.TapLock )
                {
                    // Plain taps and the clear button are polled only while taps are unlocked, and
                    // only in frames with no other press.
                    this.m_UIMaterialWeaponList.TapItem();
                    if( this.m_UIMaterialWeaponList.PressClear )
                    {
                        this.m_UIMaterialWeaponList.TapItemClear();
                    }
                }

				string next_scene = GenericUI.GetNextSceneName();
				if (next_scene != string.Empty)
				{
					cPrefabControllerHomeUIWeaponList.SerialToSmith = SerialNoItem;
					m_NextScene = next_scene;
					m_Phase = eHomeSmithPhase.Return;
					break;
				}

				yield return null;
            }

            // The list stays up when heading to confirmation, which hides it itself, or when this
            // method runs again.
            if (m_Phase != eHomeSmithPhase.CompositeConfirmation && m_Phase != eHomeSmithPhase.CompositeMaterialsSelect)
            {
                m_UIMaterialWeaponList.Hide();
                while ( m_UIMaterialWeaponList.IsPlaying ) { yield return null; }
                yield return cGameManager.StartCoroutine(m_UIMaterialWeaponList.FinishThumbManager());
            }
        }

        // 進化準備
        private IEnumerator ExecEvolStandby()
        {
			// タイトル
			m_UICommon.SetTitle(m_Phase);

            // The standby UI is set up again for m_BaseWeapon on every entry to this phase.
            yield return cGameManager.StartCoroutine( this.m_UIEvolMaterials.SetUp(m_BaseWeapon) );
            this.m_UIEvolMaterials.Show();
            this.m_UIEvolMaterials.RepositionItem();

            while (!IsDestroy)
            {
                // 進化
                if( this.m_UIEvolMaterials.PressExec() )
                {
                    SoundManager.PlaySE("se009", false, "", "");
                    // The dialog's result decides whether evolution runs. A refusal keeps the loop
                    // polling.
                    yield return cGameManager.StartCoroutine( this.m_UIEvolDialog.execute(m_BaseWeapon) );

                    if( this.m_UIEvolDialog.DlgResult )
                    {
                        GenericUI.FadeOut();
                        this.m_UIEvolMaterials.Hide();
                        while (GenericUI.IsFadePlaying && this.m_UIEvolMaterials.IsPlaying) { yield return null; }

                        // Pre-evolution copy. Exec reads it on the next entry to tell a return
                        // from the demo apart from a first entry.
                        m_tmpWeaponRecord = new cWeapon(this.m_BaseWeapon);

                        // Order matters here. Thumbnails are released, pre-demo data is taken from
                        // the unevolved weapon, the server evolution changes m_BaseWeapon, and
                        // post-demo data is taken from the result.
                        yield return cGameManager.StartCoroutine( this.m_UIEvolMaterials.ReleaseThumb() );
                        SetUpEvolutionDemoScene_Pre();
                        yield return cGameManager.StartCoroutine( m_Smith.Evolution(m_BaseWeapon) );
                        SetUpEvolutionDemoScene_Aft();

                        // Record that Exec reads on the next entry to find the evolved weapon by
                        // Serial.
                        m_EvolBaseWeaponRecord  = new cWeapon(m_BaseWeapon);
                        m_Phase         = eHomeSmithPhase.EvolutionDemo;
                        break;
                    }
                }
                // 特殊効果表示
                else if( this.m_UIEvolMaterials.PressSpecialLeft )
                {
                    // false and true pick the left or right side, matching the Left and Right
                    // presses.
                    yield return this.m_UIEvolMaterials.ExecuteUniquePopup(false);
                }
                // 特殊効果表示
                else if( this.m_UIEvolMaterials.PressSpecialRight )
                {
                    yield return this.m_UIEvolMaterials.ExecuteUniquePopup(true);
                }
                // 個別効果表示
                else if (this.m_UIEvolMaterials.PressPersonalLeft)
                {
                    yield return this.m_UIEvolMaterials.ExecutePersonalPopup(false);
                }
                else if (this.m_UIEvolMaterials.PressPersonalRight)
                {
                    yield return this.m_UIEvolMaterials.ExecutePersonalPopup(true);
                }
                // ベース武器選択へ戻る（ベース武器選択変更）
                else if( this.m_UIEvolMaterials.PressBaseChange )
                {
                    m_Phase = eHomeSmithPhase.EvolutionBaseChange;
                    this.m_isChangeBase = true;
                    break;
                }
                else if( this.m_UIEvolMaterials.PressMaterial() )
                {
                    // A material tap opens the quest list for that evolution item.
                    // EvolutionStandBy is passed as the phase to resume at.
                    yield return ExecMaterialAcquisitionDlg(eQuestEntryCaller.SmithEvolution, eItemCategory.WeaponProgress, (uint)m_UIEvolMaterials.PressMaterialID, eHomeSmithPhase.EvolutionStandBy);
                }
                // 終了
                else if( this.m_UICommon.PressReturn && ! GenericUI.IsGenericMenuShow )
                {
                    // ウェポンリストから飛んできた場合
                    if (m_BackToWeponList)
                    {
                        m_Phase = eHomeSmithPhase.Return;
                        m_NextScene = "HomeWeaponList";
                        m_BackToWeponList = false;
                    }
                    else
                    {
                        m_Phase = eHomeSmithPhase.EvolutionBaseSelect;
                    }
                    break;
                }
                // メニュー
                else if( this.m_UICommon.PressMenu )
                {
					GenericUI.ShowGenericMenu();
                }
                // お金
                else if( this.m_MoneyRecord != m_Player.Money )
                {
                    this.m_UIEvolMaterials.UpdateMoney();
                    this.m_UIEvolMaterials.UpdateCost();
                    this.m_MoneyRecord = m_Player.Money;
                }

				// executeQuestEntry sets this when a quest was started. The loop ends, the UI is
				// hidden, and GotoField below leaves for the quest.
				cQuestEntryResultParam resultParam = ParamManager.QuestEntryResult;
				if (resultParam.GotoQuest)
				{
					break;
				}
				// ExecMaterialAcquisitionDlg sets m_NextScene, together with Return, when quest
				// entry chose another scene.
				if (!string.IsNullOrEmpty(m_NextScene))
				{
					break;
				}

				string next_scene = GenericUI.GetNextSceneName();
				if (next_scene != string.Empty)
				{
					cPrefabControllerHomeUIWeaponList.SerialToSmith = SerialNoItem;
					m_NextScene = next_scene;
					m_Phase = eHomeSmithPhase.Return;
					break;
				}

				yield return null;
            }

            // The UI is hidden and released unless going to the demo, which already hid and
            // released it before building demo data.
            if (m_Phase != eHomeSmithPhase.EvolutionDemo)
            {
                this.m_UIEvolMaterials.Hide();
                while( m_UIEvolMaterials.IsPlaying ) { yield return null; }
                yield return cGameManager.StartCoroutine( this.m_UIEvolMaterials.ReleaseThumb() );
            }

			//クエストへ遷移するときの待機中処理
			cQuestEntryResultParam questEntryResult = ParamManager.QuestEntryResult;
			if (questEntryResult.GotoQuest) {
				// Leaves for the quest with the stored stage ID (saved into QuestID), difficulty,
				// friend and wave flag.
				yield return cQuestEntryUtil.GotoField(questEntryResult.QuestID, questEntryResult.Difficulty, questEntryResult.Friend, questEntryResult.WaveMode);
			}
		}

		private IEnumerator ExecCompoConfirmation()
		{
			// Pre-strengthening copy. Exec's next entry uses it to resume at material selection.
			m_tmpWeaponRecord = new cWeapon(m_BaseWeapon);

			SetUpCompositeDemoScene_Pre();
			// Runs strengthening. The response code is read right after the call and decides below
			// between the demo and ReEntry.
			yield return cGameManager.StartCoroutine( m_Smith.Strengthening(this.m_BaseWeapon, this.m_MaterialWeaponList, this.m_CampaignSuccessUp, this.m_CampaignCostDown) );
			var code = ParamManager.GameServer.ResponseCode;
			// The weapon's new marker is cleared before its post-demo copy and record are taken.
			m_BaseWeapon.IsNewSerial = false; // New状態解除
			SetUpCompositeDemoScene_Aft();
			
			// Copy of the strengthened weapon. Exec's next entry uses it to find the weapon and
			// resume at material selection.
			m_CompoBaseWeaponRecord   = new cWeapon(this.m_BaseWeapon);
			this.m_Phase = eHomeSmithPhase.CompositeDemo;
            // The selection is cleared only after SetUpCompositeDemoScene_Pre took the materials
            // from it.
            m_MaterialWeaponList.Clear();

            if (this.m_Phase == eHomeSmithPhase.CompositeDemo)
            {
                this.m_UIMaterialWeaponList.Hide();
                while (this.m_UIMaterialWeaponList.IsPlaying) { yield return null; }
                yield return cGameManager.StartCoroutine(this.m_UIMaterialWeaponList.FinishThumbManager());
            }

			// A non-OK code shows at most one message for each of the two campaign codes, then
			// ReEntry replaces the demo with a reload of this scene. That next entry finds the
			// records set above and resumes at material selection with both lists rebuilt.
			if (code != eApiResponseCode.OK)
			{
				string title = Text.Get("HomeCampaignFailureTitle");
				string text = Text.Get("HomeCampaignFailureMain");

				if (code == eApiResponseCode.CampaignSuccessIsGone)
					GenericUI.ShowOkDialog(title, string.Format(text, Text.Get("HomeCampaignName018")));

				while (GenericUI.IsShowDialog) { yield return null; }

				if (code == eApiResponseCode.CampaignDiscountIsGone)
					GenericUI.ShowOkDialog(title, string.Format(text, Text.Get("HomeCampaignName020")));

				while (GenericUI.IsShowDialog) { yield return null; }

				this.m_Phase = eHomeSmithPhase.ReEntry;
			}
		}

        private IEnumerator ExecDrillingStandby()
        {
			// タイトル
			m_UICommon.SetTitle(m_Phase);

            // Setup runs only while the UI is hidden. Drill parameters are fetched first because
            // InitSetUp takes m_Smith.DrillParams.
            if (!m_UIDrillingStandby.IsShow)
            {
                yield return m_Smith.updateDrillParam();
                yield return m_UIDrillingStandby.InitSetUp(m_Smith.DrillParams);
                m_UIDrillingStandby.GridSetUp();
                // The thumbnail manager is started without being awaited and runs alongside the
                // loop.
                cGameManager.StartCoroutine(m_UIDrillingStandby.ThumbManager.execute());
                m_UIDrillingStandby.Show();
            }

            while (!IsDestroy)
            {
                if (m_UIDrillingStandby.NextDrillParam != null)
                {
                    // Cleared before the window setup so the same parameter is not applied twice.
                    cDrillParam dp = m_UIDrillingStandby.NextDrillParam;
                    m_UIDrillingStandby.NextDrillParam = null;
                    yield return m_UIDrillingStandby.WindowSetUpCoroutine(dp);
                }
                // プレゼントBOXを送りました通知
                else if (m_Smith.IsPresentBox)
                {
                    string titleStr = Text.Get("HomeGiftReceive");
                    string mainStr = Text.Get("HomeFacilityMedalStoreSendPresentBox");
                    while (GenericUI.ShowCommonDialog(titleStr, mainStr)) { }
                    while (GenericUI.IsShowDialog) { yield return null; }
                    // The flag is cleared only after the notice has closed.
                    m_Smith.IsPresentBox = false;
                }
                // タブ
                else if (m_UIDrillingStandby.PressTab())
                {
                    m_UIDrillingStandby.ToggleTab();
                }
                // 新掘削
                else if (m_UIDrillingStandby.PressExec())
                {
                    // The centred drill parameter's ID drives the dialog, the demo data and the
                    // server call.
                    uint dpId = m_UIDrillingStandby.CenterDrillParam.ID;

                    yield return m_UIDrillDialog.Execute(dpId);

                    if (m_UIDrillDialog.PressNo())
                    {
                        yield return m_UIDrillDialog.EndHide();
                    }
                    else
                    {
                        // 演出外の鍛冶家具に戻ってないタイミングでシーン遷移
                        GenericUI.FadeOut();
                        m_UIDrillingStandby.Hide();
                        // EndHide runs in parallel with the fade and the standby hide.
                        cGameManager.StartCoroutine(m_UIDrillDialog.EndHide());
                        while (GenericUI.IsFadePlaying && m_UIDrillingStandby.IsPlaying) { yield return null; }

                        yield return m_UIDrillingStandby.ReleaseOnEndStandby();
                        // Demo data is built from the drill parameter before Drilling runs.
                        SetUpDrillDemoScene(dpId);
                        yield return m_Smith.Drilling(dpId);

                        // Tells Exec on the next entry, after the demo, to resume at drilling
                        // standby.
                        m_DrillingPhase = true;
                        m_Phase = eHomeSmithPhase.DrillingDemo;
                        break;
                    }
                }
                //ソート
                else if (m_UIDrillingStandby.PressSort())
                {
                    yield return m_UIDrillingStandby.SortDialogExec();
                }
                // 終了
                else if (m_UICommon.PressReturn)
                {
                    if ( ! GenericUI.IsGenericMenuShow )
                    {
                        m_Phase = eHomeSmithPhase.SmithTop;
                        break;
                    }
                }
                else if (m_UIDrillingStandby.PressSpEffect())
                {
                    // Builds a weapon from the completed item's ID so its special effects can be
                    // shown.
                    yield return cPrefabControllerCommonUIWeaponUniqueEffectPopup.ExecWeaponUniqueEffectPopUp(new cWeapon((eWeapon)m_UIDrillingStandby.CenterDrillParam.CompletedItem.ID, 0), this);
                }
                // 素材ダイアログ
                else if (m_UIDrillingStandby.PressMaterial())
                {
                    cItem item = m_UIDrillingStandby.PressMaterialItem;
                    // DrillingStandby is passed so quest entry saves it as the phase to resume at.
                    yield return ExecMaterialAcquisitionDlg(eQuestEntryCaller.SmithDrill, item.Category, item.ID, eHomeSmithPhase.DrillingStandby);
                }
                // 矢印タップ
                else if (m_UIDrillingStandby.PressUpArrow())
                {
                    m_UIDrillingStandby.TapArrow(true);
                }
                else if (m_UIDrillingStandby.PressDownArrow())
                {
                    m_UIDrillingStandby.TapArrow(false);
                }
                //個別効果
                else if (m_UIDrillingStandby.PressPersonal)
                {
                    yield return cPrefabControllerHomeUIPersonalWeaponDetailPopUp.ExecPersonalWeaponDetailPopUp(new cWeapon((eWeapon)m_UIDrillingStandby.CenterDrillParam.CompletedItem.ID, 0), this);
                }
                // メニュー
                else if (m_UICommon.PressMenu)
                {
					GenericUI.ShowGenericMenu();
                }
                // お金
                else if (m_MoneyRecord != m_Player.Money)
                {
                    m_UIDrillingStandby.UpdateMoney();
                    m_UIDrillingStandby.UpdateCost(m_UIDrillingStandby.CenterDrillParam.Cost);
                    m_UIDrillingStandby.SetExecButton();
                    m_MoneyRecord = m_Player.Money;
                }

				cQuestEntryResultParam resultParam = ParamManager.QuestEntryResult;
				if (resultParam.GotoQuest)
				{
					break;
				}
				if(!string.IsNullOrEmpty( m_NextScene ))
				{
					break;
				}

				string next_scene = GenericUI.GetNextSceneName();
				if (next_scene != string.Empty)
				{
					cPrefabControllerHomeUIWeaponList.SerialToSmith = SerialNoItem;
					m_NextScene = next_scene;
					m_Phase = eHomeSmithPhase.Return;
					break;
				}

				yield return null;
            }

            // The UI is hidden and released unless going to the demo, which already did both.
            if (m_Phase != eHomeSmithPhase.DrillingDemo)
            {
                m_UIDrillingStandby.Hide();
                while (m_UIDrillingStandby.IsPlaying) { yield return null; }
                yield return m_UIDrillingStandby.ReleaseOnEndStandby();
            }

			//クエストへ遷移するときの待機中処理
			cQuestEntryResultParam questEntryResult = ParamManager.QuestEntryResult;
			if (questEntryResult.GotoQuest) {
				yield return cQuestEntryUtil.GotoField(questEntryResult.QuestID, questEntryResult.Difficulty, questEntryResult.Friend, questEntryResult.WaveMode);
			}
		}

		private IEnumerator ExecMaterialAcquisitionDlg(eQuestEntryCaller caller, eItemCategory category, uint materialId, eHomeSmithPhase phase)
		{
			// Event quests are refreshed before the quest list dialog for the given item is built.
			cGameServer server = ParamManager.GameServer;
			yield return server.updateEventQuest();

			cPrefabControllerHomeUIPartsQuestListDialog dialog = new cPrefabControllerHomeUIPartsQuestListDialog(this);
			yield return dialog.Create( new cItem(category, materialId) );
			yield return dialog.Execute();
			// The dialog's choice is kept in fields that executeQuestEntry reads.
			this.m_QuestID = dialog.QuestID;
			this.m_QuestStageID = dialog.QuestStageID;
			this.m_QuestDifficulty = dialog.Difficulty;
			dialog.Destroy(true);

			// Only a choice with positive quest and stage IDs proceeds; otherwise nothing changes.
			if ( this.m_QuestID > 0 && this.m_QuestStageID > 0 )
			{
				bool sceneChange = false;
				yield return this.executeQuestEntry( x => sceneChange = x, caller, phase );
				if( sceneChange )
				{
                    cQuestEntryResultParam resultParam = ParamManager.QuestEntryResult;
                    if (resultParam.GotoQuest)
                    {
                        // 他画面でクエストへ遷移するので何もしない
                    }
                    else if (!string.IsNullOrEmpty(resultParam.NextScene))
                    {
                        // A plain scene change: the next scene is copied into m_NextScene, and
                        // Return ends Exec's loop.
                        resultParam.GotoQuest = false;
                        m_NextScene = resultParam.NextScene;
                        m_Phase = eHomeSmithPhase.Return;
                    }
				}
				else
				{
					// A cancelled entry sets the caller's phase, the one it was running in.
					m_Phase = phase;
                }
            }
        }

        // 鍛冶デモ用情報構築（演出前選択）：錬成
        private void SetUpCompositeDemoScene_Pre()
        {
			// Player used to look up each material weapon by serial.
			cPlayer player = GameManager.ParamManager.Player;

			// At most DEMO_SELECT_MAX materials go to the demo. For example, 12 selected gives 10
			// slots and 3 gives 3.
			int min = Mathf.Min( DEMO_SELECT_MAX, this.m_MaterialWeaponList.Count );
			GalnovoDemoDataPool.WeaponPowerup_Materials = new eWeapon[min];
			GalnovoDemoDataPool.WeaponPowerup_PowerupMaterials = new cWeapon[min];
			for( int i = 0; i < GalnovoDemoDataPool.WeaponPowerup_Materials.Length; i++ )
			{
				GalnovoDemoDataPool.WeaponPowerup_Materials[i]          = eWeapon.None;
				GalnovoDemoDataPool.WeaponPowerup_PowerupMaterials[i]   = null;
			}

            for (int index = 0; index < min; index++)
            {
                GalnovoDemoDataPool.WeaponPowerup_Materials[index]          = this.m_MaterialWeaponList[index].ID;
                GalnovoDemoDataPool.WeaponPowerup_PowerupMaterials[index]   = player.findWeapon( this.m_MaterialWeaponList[index].Serial );
            }
            // Pre-strengthening base, paired with WeaponPowerup_NewParam after the server call.
            GalnovoDemoDataPool.WeaponPowerup_PreParam                  = new cWeapon(this.m_BaseWeapon);
        }
		
		// 鍛冶デモ用情報構築（演出後選択）：錬成
        private void SetUpCompositeDemoScene_Aft()
        {
			GalnovoDemoDataPool.WeaponPowerup_NewParam                  = new cWeapon( this.m_BaseWeapon );

			bool is_summon = false;
			// is_summon holds only when the server's skill array has a non-zero first element. A
			// null or empty array counts as none.
			uint[] kunoichi_skill = ParamManager.GameServer.KunoichiSkill;
			if( kunoichi_skill != null && kunoichi_skill.Length > 0 )
			{
				is_summon = kunoichi_skill[0] != 0;
			}

			if( is_summon )
			{
				GalnovoDemoDataPool.WeaponPowerup_GreatSuccess              = true;
				// The whole array goes to the demo together with a fixed skill ID. The other
				// branch resets all three fields.
				GalnovoDemoDataPool.WeaponPowerup_KunoichiIDArray           = kunoichi_skill;
				GalnovoDemoDataPool.WeaponPowerup_KunoichiSkillID           = eKunoichiSkill.No003;
			}
			else
			{
				GalnovoDemoDataPool.WeaponPowerup_GreatSuccess              = false;
				GalnovoDemoDataPool.WeaponPowerup_KunoichiIDArray           = null;
				GalnovoDemoDataPool.WeaponPowerup_KunoichiSkillID           = eKunoichiSkill.None;
			}
        }

		private void SetUpEvolutionDemoScene_Pre()
		{
			// The evolution demo always takes ProgressItemMax material slots, filled from the base weapon's
			// progress data.
			GalnovoDemoDataPool.WeaponProgress_Materials = new eWeaponProgressItem[cWeaponData.ProgressItemMax];
			for( int i = 0; i < cWeaponData.ProgressItemMax; i++ )
			{
				GalnovoDemoDataPool.WeaponProgress_Materials[i]   = m_BaseWeapon.Data.getProgressItem(i);
			}

			// Copied before Evolution runs, so it can be compared with WeaponProgress_NewParam.
			GalnovoDemoDataPool.WeaponProgress_PreParam           = new cWeapon( this.m_BaseWeapon );
		}

		private void SetUpEvolutionDemoScene_Aft()
		{
			GalnovoDemoDataPool.WeaponProgress_NewParam = new cWeapon( this.m_BaseWeapon );
		}

		private void SetUpDrillDemoScene(uint id)
		{
            var dp = m_Smith.GetDrillParam(id);
            GalnovoDemoDataPool.WeaponDrill_Materials = new cItem[dp.MaterialItems.Length];
            for (int i = 0; i < dp.MaterialItems.Length; i++)
            {
                // Each material's category and ID become an item for the demo.
                GalnovoDemoDataPool.WeaponDrill_Materials[i] = new cItem((eItemCategory)dp.MaterialItems[i].Category, dp.MaterialItems[i].ID);
            }
            // The result weapon is built from the completed item's ID.
            GalnovoDemoDataPool.WeaponDrill_NewParam = new cWeapon((eWeapon)dp.CompletedItem.ID, 0);
        }

        public override void Awake()
        {
            base.Awake();
        }

        public override void Update()
        {
            // The base update runs only once ExecWait is true.
            if( ! this.ExecWait ) { return; }

            base.Update();
        }

        public override IEnumerator Load()
        {
            // The loading indicator stays up until every prefab, the menu and the BGM are ready.
            GenericUI.ShowLoading(true);

            while (!this.LoadWait) { yield return null; }


            //キャンペーン特典　武具錬成成功率UP
            m_CampaignSuccessUp = ParamManager.ManagementData.getOpenCampaignData(eCampaignType.No011)!=null;

            //キャンペーン特典　武具錬成時及び進化時の素材武器半額
            m_CampaignCostDown = ParamManager.ManagementData.getOpenCampaignData(eCampaignType.No013)!=null;

            m_Player = GameManager.ParamManager.Player;
            // Baseline for the money polling in every phase loop.
            m_MoneyRecord = m_Player.Money;

            //メイン画面から来ていたら保持データを削除
            int fromGrobalMenu = SceneManager.GetValueInt("FromGlobalMenu", false);
            if (m_LocalData != null)
            {
                // Resume data is discarded when arriving from the global menu or when
                // ResetSmithParam reserved a clear. The reservation is then always reset.
                if (fromGrobalMenu == 1 || m_LocalDataClearReserve)
                {
                    m_LocalData = null;
                }
            }

            m_LocalDataClearReserve = false;


            // アセットバンドル準備
            m_binder = ResourceManager.LoadBinder("UI/Home",
                new string[] {
                        "UIFacilitySmithCommon", "UIFacilitySmith", "UIFacilitySmithTop", "UISmithChara"
                      , "UIFacilitySmithBaseWeaponList", "UIFacilitySmithMaterialWeaponList", "UIFacilitySmithWeaponStatus", "UIFacilitySmithStreDialog"
                      , "UIFacilitySmithEvolMaterials", "UIFacilitySmithEvolDialog", "UIFacilitySmithDrillingStandby", "UIWeaponEffectDetailPopup"
					  , "UITownInvestDlg"
				});

            // Second binder for shared item thumbnails. Both binders are released in Exec once the
            // prefabs are initialized.
            m_binder2 = ResourceManager.LoadBinder("UI/Common"
                                                 , new string[]{
                                                     "ItemThumb"
                                                 });

            // アセットバンドル待機
            while (m_binder.IsLoading) { yield return null; }
            while (m_binder2.IsLoading) { yield return null; }

            // Each prefab's Create coroutine is pooled and run together below.
            ArrayList corList = new ArrayList();
            m_UICommon = new cPrefabControllerHomeUIFacilitySmithCommon(this);
            cCoroutine.Pool(m_UICommon.Create(), corList);
            m_UISmith = new cPrefabControllerHomeUIFacilitySmith(this);
            cCoroutine.Pool(m_UISmith.Create(), corList);
            m_UITop = new cPrefabControllerHomeUIFacilitySmithTop(this);
            cCoroutine.Pool(m_UITop.Create(), corList);
            m_UIBaseWeaponList = new cPrefabControllerHomeUIFacilitySmithBaseWeaponList(this);
            cCoroutine.Pool(m_UIBaseWeaponList.Create(), corList);
            m_UIMaterialWeaponList = new cPrefabControllerHomeUIFacilitySmithMaterialWeaponList(this, m_CampaignCostDown);
            cCoroutine.Pool(m_UIMaterialWeaponList.Create(), corList);
            m_UIEvolMaterials = new cPrefabControllerHomeUIFacilitySmithEvolMaterials(this);
            cCoroutine.Pool(m_UIEvolMaterials.Create(), corList);
            m_UIEvolDialog = new cPrefabControllerHomeUIFacilitySmithEvolDialog(this);
            cCoroutine.Pool(m_UIEvolDialog.Create(), corList);
            m_UIDrillDialog = new cPrefabControllerHomeUIFacilitySmithDrillDialog(this);
            cCoroutine.Pool(m_UIDrillDialog.Create(), corList);
			m_UIInvestDialog = new cPrefabControllerHomeUITownInvestDlg(this);
			cCoroutine.Pool(m_UIInvestDialog.Create(), corList);
			m_UIDrillingStandby = new cPrefabControllerHomeUIFacilitySmithDrillingStandby(this);
            cCoroutine.Pool(m_UIDrillingStandby.Create(), corList);

            // The overlay root is created only if it does not exist yet.
            if (cUtility.GetRoot(eLayer.UI_Over) == null)
            {
                cCoroutine.Pool(cUtility.CreateRoot(eLayer.UI_Over), corList);
            }


            // 全プレハブ作成
            while (cCoroutine.Run(corList, 50)) { yield return null; }

			//メニュー作成
			if ( GenericUI.IsNotExistGenericMenu )
			{
				yield return GenericUI.LoadGenericMenu();
			}

			// BGM
			if (!cSceneControllerHomeMain.IsBgmPlaying)
			{
				yield return cSceneControllerHomeMain.PlayHomeBgm();
			}

            GenericUI.ShowLoading(false);

            // Loading is marked finished only after all prefabs, the menu and the BGM are ready.
            LoadEnd();
        }

        public override IEnumerator Reload()
        {
            // Reload only refreshes the material list.
            m_UIMaterialWeaponList.reload();

            LoadEnd();
            yield break;
        }

        // 時間帯に応じた鍛冶屋さんのセリフ名を取得します
        private string GetTimeSignalVoice()
        {
            //ゲームマネージャ及びゲームサーバーオブジェクト取得
            cGameManager gameManager = cGameManager.GetInstance();
            cGameServer gameServer   = gameManager.ParamManager.GameServer;

            //鍛冶屋さんの時報
            cTime time = gameServer.Time;
            // Hours 7–11, 12–18 and 19–23 each map to one line. Any other hour, such as 3, falls
            // through to the last.
            if (7 <= time.Hour && time.Hour < 12) return "npc_kaji_time_0001_R";
            if (12 <= time.Hour && time.Hour < 19) return "npc_kaji_time_0004_R";
            if (19 <= time.Hour && time.Hour < 24) return "npc_kaji_time_0007_R";
            return "npc_kaji_time_0010_R";
        }

        // 時間帯に応じた鍛冶屋さんのセリフを再生
        private void PlayTimeSignalVoice(string prev)
        {
            // デモ画面から
            if (prev == "CommonDemoMain")
            {
                // No greeting plays when arriving from the demo scene or the weapon list.
                return;
            }

            // ウェポンリストから
            if (prev == "HomeWeaponList")
            {
                return;
            }

            // 時間帯に応じた鍛冶屋さんのセリフ名を取得
            string time_signal_voice = GetTimeSignalVoice();

            // 鍛冶屋さんのセリフを再生
            SoundManager.PlayVoice(time_signal_voice, false, "", "");
        }

        // 時間帯に応じた鍛冶屋さんのセリフ フェードのタイミングで途切れないように
        private void PlayTimeSignalVoiceOut(string next, string prev)
        {
            // ウェポンリストから
            if (prev == "HomeWeaponList")
            {
                return;
            }

            // デモ画面からウェポンリストへ
            if (prev == "CommonDemoMain" && next == "HomeWeaponList")
            {
                // The farewell is skipped when coming from the weapon list, and when going from a
                // demo to the weapon list.
                return;
            }

			//鍛冶終了
			Sound.cMbCriAtomSource atom = SoundManager.PlayVoice("npc_kaji_taiten_0001_R", false, "", "");
			if( atom != null )
			{
				// The farewell plays before teardown, so it overlaps the closing fade.
				atom.acrossScene( 650 );
			}
        }

		public override IEnumerator Exec()
        {
            //前のシーン名
            string prev = SceneManager.PreviousSceneName;

            // BGM is not restarted when coming back from a demo.
            if (prev != "CommonDemoMain")
            {
                yield return cGameManager.StartCoroutine(this.playBGM());
            }

            while (!ExecWait) { yield return null; }

            // Every prefab must be initialized before any is shown or used by a phase.
            while (!m_UICommon.IsInitialize) { yield return null; }
            while (!m_UISmith.IsInitialize) { yield return null; }
            while (!m_UITop.IsInitialize) { yield return null; }
            while (!m_UIBaseWeaponList.IsInitialize) { yield return null; }
            while (!m_UIMaterialWeaponList.IsInitialize) { yield return null; }
            while (!m_UIEvolMaterials.IsInitialize) { yield return null; }
            while (!m_UIEvolDialog.IsInitialize) { yield return null; }
            while (!m_UIDrillDialog.IsInitialize) { yield return null; }
            while (!m_UIInvestDialog.IsInitialize) { yield return null; }
            while (!m_UIDrillingStandby.IsInitialize) { yield return null; }

            m_UICommon.Show();
            m_UISmith.Show();

            // m_Smith and m_WeaponList are set only here, so no phase coroutine can run before
            // this point.
            m_Smith = GameManager.ParamManager.Smith;
            var param = cGameManager.GetInstance().ParamManager;
            m_WeaponList = param.Player.WeaponList;

            if (m_binder != null)
            {
                // Binders are released only after every prefab finished initializing.
                m_binder.Release();
                m_binder = null;
            }
            
            if (m_binder2 != null)
            {
                m_binder2.Release();
                m_binder2 = null;
            }

            //素材選択画面の背景フェードアウトとタイミングを合わせる
            while (IsFirstShowWait()) { yield return null; }

            m_Phase = eHomeSmithPhase.SmithTop;

            // Resume data from quest entry takes priority. Evolution and composite phases relocate
            // the weapon by Serial in the current list, while drilling uses the saved weapon as
            // is. If no weapon is found, the phase stays SmithTop.
            if (m_LocalData != null && m_LocalData.Phase != eHomeSmithPhase.SmithTop && m_LocalData.Weapon != null)
            {
                if(m_LocalData.Phase != eHomeSmithPhase.DrillingStandby)
                {
                    m_BaseWeapon = m_WeaponList.Find(x => x.Serial == m_LocalData.Weapon.Serial);
                }
                else
                {
                    m_BaseWeapon = m_LocalData.Weapon;
                }
                    
                if(m_BaseWeapon != null)
                {
                    m_Phase = m_LocalData.Phase;
                }
            }
            // 錬成の場合
            else if (m_CompoBaseWeaponRecord != null)
            {
                // 鍛冶材料武器から飛んできた場合
                if (m_tmpWeaponRecord != null)
                {
                    // Return after a strengthening demo or ReEntry: the weapon is relocated and
                    // both lists are flagged for rebuild.
                    m_BaseWeapon = this.m_WeaponList.Find( x => x.Serial == m_CompoBaseWeaponRecord.Serial );
                    this.m_RqUpdateBaseSelect     = true;
                    this.m_RqUpdateMaterialSelect = true;
                    m_Phase = eHomeSmithPhase.CompositeMaterialsSelect;
                }
                // 初回飛び出しの場合
                else
                {
                    // ウェポンリストから飛んできた場合
                    if (SceneManager.PreviousSceneName == "HomeWeaponList")
                    {
                        //ウェポンリストへ戻るフラグを立てる
                        m_BackToWeponList = true;
                    }
                    // First entry with a composite record goes straight to material selection.
                    m_Phase = eHomeSmithPhase.CompositeMaterialsSelect;
                    m_BaseWeapon = this.m_WeaponList.Find( x => x.Serial == m_CompoBaseWeaponRecord.Serial );
                }
            }
            // 進化の場合
            else if (m_EvolBaseWeaponRecord != null)
            {
                // 進化武器から飛んできた場合
                if (m_tmpWeaponRecord != null)
                {
                    m_BaseWeapon = this.m_WeaponList.Find( x => x.Serial == m_EvolBaseWeaponRecord.Serial );
                    // ウェポンリストから飛んできた場合
                    if (m_BackToWeponList)
                    {
                        // An evolution begun from the weapon list returns there after the demo.
                        m_Phase = eHomeSmithPhase.Return;
                        m_NextScene = "HomeWeaponList";
                        m_BackToWeponList = false;
                    }
                    else if (m_BaseWeapon.Data.ProgressWeapon == eWeapon.None)
                    {
                        // With no further evolution for the weapon, the flow goes back to base
                        // selection; otherwise it returns to standby.
                        m_Phase = eHomeSmithPhase.EvolutionBaseSelect;
                    }
                    else
                    {
                        m_Phase = eHomeSmithPhase.EvolutionStandBy;
                    }
                }
                // 初回飛び出しの場合
                else
                {
                    // ウェポンリストから飛んできた場合
                    if (SceneManager.PreviousSceneName == "HomeWeaponList")
                    {
                        //ウェポンリストへ戻るフラグを立てる
                        m_BackToWeponList = true;
                    }
                    m_Phase = eHomeSmithPhase.EvolutionStandBy;
                    m_BaseWeapon = this.m_WeaponList.Find( x => x.Serial == m_EvolBaseWeaponRecord.Serial );
                }
            }
            // ここにくるのは他画面に行った場合のみ
			else if (m_DrillingPhase) {
				// Set only by drilling, so this resumes drilling standby after the drill demo.
				m_Phase = eHomeSmithPhase.DrillingStandby;
			}


			if (m_Phase != eHomeSmithPhase.Return)
			{
				// No fade-in when the first phase is Return, since the scene is left at once.
				GenericUI.FadeIn();
			}

            m_UICommon.ShowTownButton(false);

            //Mainの鍛冶屋時報ボイスを再生
            PlayTimeSignalVoice(prev);

            // Called only after all statics were read above, which makes them one-shot handoffs.
            InitializeStaticComponents();


            bool end = false;
            while (!IsDestroy)
            {
                // Each case runs one phase coroutine. Its changed m_Phase selects the next case on
                // the following pass.
                switch (m_Phase)
                {
                    // 鍛冶メイン
                    case eHomeSmithPhase.SmithTop:
                        yield return cGameManager.StartCoroutine(ExecSmithTop());
                        break;

					// 鍛冶投資
					case eHomeSmithPhase.Invest:
						yield return cGameManager.StartCoroutine(ExecInvest());
						break;

                    // 錬成ベース武器選択
                    case eHomeSmithPhase.CompositeBaseSelect:
                        yield return cGameManager.StartCoroutine(ExecBaseSelect());
                        break;

                    // 錬成素材武器選択
                    case eHomeSmithPhase.CompositeMaterialsSelect:
                        yield return cGameManager.StartCoroutine(ExecCompoMaterialsSelect());
                        break;

                    // ベース武器選択へ戻る（ベース武器選択変更）
                    case eHomeSmithPhase.CompositeBaseChange:
                        yield return cGameManager.StartCoroutine(ExecBaseSelect());
                        break;

                    // 錬成確定
                    case eHomeSmithPhase.CompositeConfirmation:
                        yield return cGameManager.StartCoroutine(ExecCompoConfirmation());
                        break;

                    // 錬成デモ
                    case eHomeSmithPhase.CompositeDemo:
                        GenericUI.FadeOut();
                        while (GenericUI.IsFadePlaying) { yield return null; }
						// Demo phases leave through NextDemoScene with HomeSmith and skip the
						// teardown below.
						SceneManager.NextDemoScene("weapon", "weapon_strength", "HomeSmith", true);
                        yield break;

                    // 進化ベース武器選択
                    case eHomeSmithPhase.EvolutionBaseSelect:
                        yield return cGameManager.StartCoroutine(ExecBaseSelect());
                        break;

                    // 進化準備
                    case eHomeSmithPhase.EvolutionStandBy:
                        yield return cGameManager.StartCoroutine(ExecEvolStandby());
                        break;

                    // ベース武器選択へ戻る（ベース武器選択変更）
                    case eHomeSmithPhase.EvolutionBaseChange:
                        yield return cGameManager.StartCoroutine(ExecBaseSelect());
                        break;

                    // 進化デモ
                    case eHomeSmithPhase.EvolutionDemo:
						SceneManager.NextDemoScene("weapon_evolution", "weapon_evolution", "HomeSmith", true);
                        yield break;

                    // 掘削準備
                    case eHomeSmithPhase.DrillingStandby:
                        yield return cGameManager.StartCoroutine(ExecDrillingStandby());
                        break;

                    // 掘削デモ
                    case eHomeSmithPhase.DrillingDemo:
                        SceneManager.NextDemoScene("weapon_drill", "main", "HomeSmith", true);
                        yield break;

                    // 鍛冶終了
                    case eHomeSmithPhase.Return:

                        // An empty name means no destination was chosen, so HomeMain is used.
                        if (m_NextScene == string.Empty)
                        {
                            m_NextScene = "HomeMain";
                        }

                        end = true;
                        break;

                    // 鍛冶画面へ再遷移
                    case eHomeSmithPhase.ReEntry:
                        // ReEntry reloads this scene.
                        m_NextScene = "HomeSmith";

                        end = true;
                        break;
                }

                if (end)
                {
                    //終了時、必ずフラグを落とす
                    m_BackToWeponList = false;

                    break;
                }

                yield return null;
            }

            //鍛冶終了のセリフ　プレハブ削除タイミングに被らないように調整
            PlayTimeSignalVoiceOut(m_NextScene, prev);

            // フェードがまだ発動していなければ発動
            if (!GenericUI.IsFadeShow())
            {
                // Fades out only if no fade is already showing.
                GenericUI.FadeOut();

                while (GenericUI.IsFadePlaying) { yield return null; }
            }

            // すべての UI 非表示
            m_UICommon.Hide();
            m_UISmith.Hide();
            m_UITop.Hide();
            m_UIBaseWeaponList.Hide();
            m_UIMaterialWeaponList.Hide();
            m_UIEvolMaterials.Hide();
            m_UIEvolDialog.Hide();
            m_UIDrillDialog.Hide();
            m_UIInvestDialog.Hide();
            m_UIDrillingStandby.Hide();

            // Releases the base thumbnail atlas after all UIs are hidden.
            yield return cGameManager.StartCoroutine( this.m_UIMaterialWeaponList.ReleaseBaseThumbAtlas() );

            yield return cGameManager.StartCoroutine(this.StopBGM());

            // シーン終了時にフェードアウトしながらバトル画面へ行く
            // そのときに裏で消えると嫌なので、フェードアウト終了を待つ 
            while (IsLastHideWait())
            {
                yield return null;
            }

            // Leaves for the scene chosen by Return or ReEntry.
            SceneManager.NextScene(m_NextScene);
        }


        #region - Protected Function -
        protected override bool IsFirstShowWait()
        {
            // Always false, so the first-show wait in Exec ends immediately.
            return false;
        }
        protected override bool IsLastHideWait()
        {
            // Always false, so the last-hide wait before NextScene ends immediately.
            return false;
        }
        #endregion

        // BGMの再生
        private IEnumerator playBGM()
        {
            //再生が重いので、現状分かる限りの状態にする
            yield return cGameManager.StartCoroutine(SoundManager.LoadCueSheet("BGM_0011"));
            // The cue sheet is fully loaded before BGM_0011 starts looping.
            SoundManager.PlayBGM("BGM_0011", true);
        }
        // BGMの停止
        private IEnumerator StopBGM()
        {
			SoundManager.StopBGMReserved();
            //リソースのアンロード
            //強く参照しなくなるだけで、サウンド自体は削除しない
            SoundManager.ReleaseCueSheet("BGM_0011");
            yield break;
        }

		private IEnumerator executeQuestEntry(Action<bool> sceneChange, eQuestEntryCaller caller, eHomeSmithPhase phase)
		{
			cQuestEntryResultParam resultParam = ParamManager.QuestEntryResult;
			cFriend friend = resultParam.Friend;

			// Quest entry popup. Its escape and recovery callbacks hide and restore this scene's
			// UIs.
			var ui = new cPrefabControllerHomeUIPopupQuestEntryMain (this, false);
			ui.EscapeUIFunc = escapeUI;
			ui.RecoveryUIFunc = recoveryUI;
			yield return ui.Create(this.m_QuestStageID, this.m_QuestDifficulty, null, friend);
			yield return ui.Execute(this.m_QuestStageID);

			// Either quest result fades out, fills the result parameter and saves resume data for
			// the caller's phase.
			if (ui.Result == cPrefabControllerHomeUIPopupQuestEntryMain.eResult.ToQuest 
				|| ui.Result == cPrefabControllerHomeUIPopupQuestEntryMain.eResult.ToWaveQuest) {
				sceneChange( true );
				if( GenericUI.IsNotCalledFadeOut )
				{
					GenericUI.FadeOut();
					yield return new WaitWhile( () => GenericUI.IsFadePlaying );
				}

				bool isWave = ui.Result == cPrefabControllerHomeUIPopupQuestEntryMain.eResult.ToWaveQuest;
				// Reset first, then every field GotoField and the return need is filled.
				resultParam.Reset();
				resultParam.Caller = caller;
                resultParam.QuestID = this.m_QuestStageID;
				resultParam.Difficulty = this.m_QuestDifficulty;
				resultParam.Friend = ui.Friend;
				resultParam.WaveMode = isWave;
				resultParam.NeedRecovery = true;
				resultParam.GotoQuest = true;
				resultParam.NextScene = string.Empty;
				//キャンペーン適用中のAP削減で「AP不足な場合でもクエストに入れてしまう問題
				//精査した結果、GotoFieldを呼ぶより前にメモリ値を書き換えて不整合状態にしてしまうのが原因と判明。
				//幸い、ここがApCampaignIDをメモリに入れる処理なので、ここで入れる必要がある。
				resultParam.ApCampaignID = ui.ApCampaignID;
				// クエストエントリ完了直前でシーン遷移に失敗するとクエストから帰ってきた時に挙動がおかしくなるため、遷移前に保存しておきます
				m_LocalData = new cDetailProp();
				// Saved with the caller's phase, so Exec resumes there on return and
				// CheckFromSmithEvol or CheckFromSmithDrill detects the same data.
				m_LocalData.Save(phase, this.m_BaseWeapon);
			} else if (ui.Result == cPrefabControllerHomeUIPopupQuestEntryMain.eResult.SafeSceneChange) {
				sceneChange( true );
				if( GenericUI.IsNotCalledFadeOut )
				{
					GenericUI.FadeOut();
					yield return new WaitWhile( () => GenericUI.IsFadePlaying );
				}

				resultParam.Reset();
				resultParam.Caller = caller;
				resultParam.QuestID = this.m_QuestStageID;
				resultParam.Difficulty = this.m_QuestDifficulty;
				resultParam.Friend = ui.Friend;
				resultParam.NeedRecovery = true;
				resultParam.GotoQuest = false;
				// Safe scene change: GotoQuest is false and ExecMaterialAcquisitionDlg reads
				// NextScene.
				resultParam.NextScene = ui.NextScene;
				//呼び出し、使用法はWaveと同様です。
				resultParam.ApCampaignID = ui.ApCampaignID;
				// クエストエントリ完了直前でシーン遷移に失敗するとクエストから帰ってきた時に挙動がおかしくなるため、遷移前に保存しておきます
				m_LocalData = new cDetailProp();
				m_LocalData.Save(phase, this.m_BaseWeapon);
				//ウェポンリストに行く場合、ロードできなくなるのでウェポンリストを表示にしておく
				if( ui.NextScene.StartsWith( "HomeWeaponList" ) )
				{
					cPrefabControllerHomeUIWeaponList.SerialToSmith = SerialNoItem;
				}
			} else {
				// Cancel clears the stage and difficulty and flags the material list for rebuild.
				this.m_QuestStageID       = 0;
				this.m_QuestDifficulty    = eQuestDifficulty.Normal;
				sceneChange( false );
				resultParam.Friend        = ui.Friend;
				this.m_RqUpdateMaterialSelect = true;
            }
			// The popup is destroyed on every path.
			ui.Destroy(true);
			ui = null;
		}

		private aPrefabController[] getUIList()
		{
			// The same ten controllers that Exec hides at the end.
			return new aPrefabController[] 
				{
					this.m_UICommon
					, this.m_UISmith
					, this.m_UITop
					, this.m_UIBaseWeaponList
					, this.m_UIMaterialWeaponList
					, this.m_UIEvolMaterials
                    , this.m_UIEvolDialog
					, this.m_UIDrillDialog
					, this.m_UIInvestDialog
					, this.m_UIDrillingStandby
				};
		}

		private aPrefabController[] m_EscapeUIList;
		private IEnumerator escapeUI()
		{
			// Only controllers not currently hidden are deactivated and remembered, so recoveryUI
			// reactivates exactly those.
			this.m_EscapeUIList = this.getUIList().Where( x => x.IsHide == false ).ToArray();
			if( this.m_EscapeUIList != null )
			{
				this.m_EscapeUIList.ForEach( x => { CSTransform.SetSafeActive( x.Object, false ); } );
			}
			yield break;
		}

		private IEnumerator recoveryUI()
		{
			if( this.m_EscapeUIList != null )
			{
				this.m_EscapeUIList.ForEach( x => { CSTransform.SetSafeActive( x.Object, true ); } );
			}
			// Cleared so a later recovery does nothing without a new escape.
			this.m_EscapeUIList = null;
			yield break;
		}

        private static cWeapon m_CompoBaseWeaponRecord;
        private static cWeapon m_EvolBaseWeaponRecord;
        /// <summary>
        /// Static so it survives scene changes. It is set at first entry from the weapon list and
        /// cleared whenever Exec ends.
        /// </summary>
        private static bool m_BackToWeponList = false;
        private static cWeapon m_tmpWeaponRecord;
        private cWeapon m_ResultWeapon;
        /// <summary>
        /// Set when drilling starts. Exec reads it and InitializeStaticComponents clears it.
        /// </summary>
        private static bool m_DrillingPhase = false;

        // 鍛冶フェイズ
        private eHomeSmithPhase m_Phase;
        
        // ベース武器情報
        private cFacilitySmith m_Smith;
        /// <summary>
        /// Base weapon chosen by tap or restored by Exec; every strengthen, evolve and demo step
        /// works on it.
        /// </summary>
        private cWeapon m_BaseWeapon;
        private List<cWeapon> m_WeaponList = new List<cWeapon>();
        /// <summary>
        /// Current material selection, filled from the material list UI and cleared after
        /// strengthening.
        /// </summary>
        private List<cWeapon> m_MaterialWeaponList = new List<cWeapon>();

        private bool m_CampaignSuccessUp;
        private bool m_CampaignCostDown;

        /// <summary>
        /// Empty means no destination; Return maps that to HomeMain.
        /// </summary>
        private string m_NextScene = string.Empty;

        /// <summary>
        /// Set by a base-change button so ExecBaseSelect can reuse its existing list.
        /// </summary>
        private bool m_isChangeBase = false;
        /// <summary>
        /// Rebuild requests set by Exec's resume path or a cancelled quest entry, consumed by the
        /// select methods.
        /// </summary>
        private bool m_RqUpdateBaseSelect = false;
        private bool m_RqUpdateMaterialSelect = false;

        // クエストエントリ
        private int m_QuestID;
        private int m_QuestStageID;
        private eQuestDifficulty m_QuestDifficulty;
        /// <summary>
        /// Last money amount shown, compared every frame in each phase loop.
        /// </summary>
        private int m_MoneyRecord;
        private cPlayer m_Player;
        private cAssetBundleBinder m_binder;
        private cAssetBundleBinder m_binder2;

        // UI
        private cPrefabControllerHomeUIFacilitySmithCommon m_UICommon;
        private cPrefabControllerHomeUIFacilitySmith m_UISmith;
        private cPrefabControllerHomeUIFacilitySmithTop m_UITop;
        private cPrefabControllerHomeUIFacilitySmithBaseWeaponList m_UIBaseWeaponList;
        private cPrefabControllerHomeUIFacilitySmithMaterialWeaponList m_UIMaterialWeaponList;
        private cPrefabControllerHomeUIFacilitySmithEvolMaterials m_UIEvolMaterials;
        private cPrefabControllerHomeUIFacilitySmithEvolDialog m_UIEvolDialog;
        private cPrefabControllerHomeUIFacilitySmithDrillDialog m_UIDrillDialog;
		private cPrefabControllerHomeUITownInvestDlg m_UIInvestDialog;
        private cPrefabControllerHomeUIFacilitySmithDrillingStandby m_UIDrillingStandby;
        private cPrefabControllerHomeUIFacilitySmithDrillingAcquisitionLocationDlg m_UIDrillingAcquisitionDlg;

        // 唯一鍛冶のシーン遷移時に初期化されるメンバ変数
        // ※シーン遷移の際に無条件で初期化されるべきものはこちらの構造体に格納してください
        private static cDetailProp m_LocalData;
        /// <summary>
        /// Set by ResetSmithParam, and consumed and reset in Load.
        /// </summary>
        private static bool m_LocalDataClearReserve = false;
    }
}
