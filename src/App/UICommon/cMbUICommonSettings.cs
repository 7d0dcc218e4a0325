/*
 * Controls the options screen: volume sliders, on/off toggles, and two buttons that cycle the
 * auto-command modes for normal and wave battles. LoadParam copies the stored options into the
 * widgets and then sets m_LoadedParam, and only after that do slider callbacks write values back
 * and apply them. Input checks flip one toggle or advance one mode per call. SaveParam writes
 * everything back, applies it, persists it, and cancels scheduled local notifications if Push1 was
 * switched from on to off. The resolution toggle keeps its own baseline: ResetResolution returns
 * to it, ApplyResolution applies the current choice, and FixResolution makes the current choice
 * the new baseline. LoadSound and ReleaseSound load and release the voice cue sheet used for the
 * sample voice.
 */
using UnityEngine;
using System;
using Samurai.Sound;
using System.Collections;
using Samurai.App.Common;

namespace Samurai.App.UICommon
{
    /// <summary>
    /// オプション設定UIのコントローラ.
    /// </summary>
    public class cMbUICommonSettings : aMb
    {
        const int RESOLUTION = 10;

        /// <summary>
        /// Interval between repeats of the sample sound effect while the SE slider is held down.
        /// </summary>
        const float PLAY_SE_WAIT_SEC = 0.5f;
        const string s_SampleVoice = "kunoichi_battle_0001";

        /// <summary>
        /// The values stored for auto-command mode. None means nothing has been stored yet and is
        /// converted on load. The buttons cycle only through 1 to 3.
        /// </summary>
        public enum eAutoCommandMode
        {
            None = 0,
            NoCommand = 1,
            Command = 2,
            Special = 3,
        }

        [SerializeField]
        Samurai.App.Common.cMbUICommonSlider m_SliderBGM;

        [SerializeField]
        Samurai.App.Common.cMbUICommonSlider m_SliderSE;

        [SerializeField]
        Samurai.App.Common.cMbUICommonSlider m_SliderVOICE;

        [SerializeField]
        cMbUICommonToggle m_TogglePush01;

        [SerializeField]
        cMbUICommonToggle m_ToggleBattleAuto;

        [SerializeField]
        cMbUICommonToggle m_ToggleBattleAutoWave;

        [SerializeField]
        cMbUICommonToggle m_ToggleBattleDemoSpeed;

        [SerializeField]
        cMbUICommonToggle m_ToggleBattleDemoSpeedWave;

        [SerializeField]
        cMbUICommonToggle m_ToggleBattleEffect;

        [SerializeField]
        cMbUICommonToggle m_ToggleResolution;

        [SerializeField]
        UISprite m_SpriteBattleAutoCommand;

        [SerializeField]
        UISprite m_SpriteBattleAutoCommandWave;

        [SerializeField]
        Samurai.UI.cMbUIControlButton m_BtnBattleAutoCommand;

        [SerializeField]
        Samurai.UI.cMbUIControlButton m_BtnBattleAutoCommandWave;

        /// <summary>
        /// Time accumulated since the sample sound effect last started. A value of 0 means it
        /// should play on the next update.
        /// </summary>
        float m_SeWaitSec = 0;
        /// <summary>
        /// Blocks the slider callbacks until LoadParam finishes, so setting slider values during
        /// loading does not write them straight back and apply them.
        /// </summary>
        bool m_LoadedParam = false;
        /// <summary>
        /// Resolution value restored by ResetResolution. It is set by LoadParam and FixResolution.
        /// </summary>
        bool m_BeforeResolution= false;
        /// <summary>
        /// Push1 value at load time, used by SaveParam to detect a change from on to off.
        /// </summary>
        bool m_BeforePush01= false;
        eAutoCommandMode m_AutoBattle;
        eAutoCommandMode m_AutoBattleWave;

        bool m_PressedSE = false;
        bool m_PressedVOICE = false;

        string m_VoiceCueSheetName;

        /// <summary>
        /// Also flips the toggle when input is present, like every other checkToggle call.
        /// </summary>
        public bool CheckInputResolution()
        {
            if (checkToggle(m_ToggleResolution))
            {
                return true;
            }
            return false;
        }

        public bool CheckInputAutoCommand()
        {
            if (m_BtnBattleAutoCommand == null) return false;

            if (m_BtnBattleAutoCommand.State == eBtnState.Release)
            {
                // Moves one step round the cycle: 1 to 2, 2 to 3, and 3 to 4, which is above 3 and
                // so wraps to NoCommand (1). A stored None (0) becomes 1.
                int next = (int)m_AutoBattle;
                next++;
                if( 3 < next ) {
                    m_AutoBattle = eAutoCommandMode.NoCommand;
                }
                else {
                    m_AutoBattle = (eAutoCommandMode)next;
                }
                UpdateAutoCommand(false);
                return true;
            }
            return false;
        }

        public bool CheckInputAutoCommandWave()
        {
            if (m_BtnBattleAutoCommandWave == null) return false;

            if (m_BtnBattleAutoCommandWave.State == eBtnState.Release)
            {
                int next = (int)m_AutoBattleWave;
                next++;
                if( 3 < next ) {
                    m_AutoBattleWave = eAutoCommandMode.NoCommand;
                }
                else {
                    m_AutoBattleWave = (eAutoCommandMode)next;
                }
                UpdateAutoCommand(true);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks in a fixed order and stops at the first input found, so at most one toggle or
        /// mode changes per call. Widgets later in the list wait for a later call.
        /// </summary>
        public bool CheckInputAndUpdate()
        {
            if (checkToggle(m_TogglePush01))
            {
                return true;
            }
            if (checkToggle(m_ToggleBattleEffect))
            {
                return true;
            }
            if (checkToggle(m_ToggleResolution))
            {
                return true;
            }
            if (checkToggle(m_ToggleBattleDemoSpeed))
            {
                return true;
            }
            if (checkToggle(m_ToggleBattleAuto))
            {
                return true;
            }
            if (checkToggle(m_ToggleBattleDemoSpeedWave))
            {
                return true;
            }
            if (checkToggle(m_ToggleBattleAutoWave))
            {
                return true;
            }
            if (CheckInputAutoCommand())
            {
                return true;
            }
            if (CheckInputAutoCommandWave())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// On input, flips the toggle through Change and reports true. A null widget counts as no
        /// input.
        /// </summary>
        bool checkToggle(cMbUICommonToggle ui)
        {
            if (ui == null) return false;
            if (ui.Input)
            {
                ui.Change();
                return true;
            }
            return false;
        }


        public void UpdateAutoCommand(bool iswave)
        {
            // iswave picks the wave battle's mode and sprite; otherwise the normal battle's are
            // used.
            eAutoCommandMode mode = !iswave ? m_AutoBattle : m_AutoBattleWave;
            UISprite sprite = !iswave ? m_SpriteBattleAutoCommand : m_SpriteBattleAutoCommandWave;

            if (sprite == null) return;

            switch (mode)
            {
                case eAutoCommandMode.Command:
                    sprite.spriteName = "ibtn_bt_command2";
                    break;
                case eAutoCommandMode.Special:
                    sprite.spriteName = "ibtn_bt_special2";
                    break;
                // None and NoCommand share the default sprite.
                default:
                    sprite.spriteName = "ibtn_bt_command";
                    break;
            }
        }

        public void OnChangeSE(int value)
        {
            if (m_LoadedParam)
            {
                var pm = cGameManager.GetInstance().ParamManager;
                pm.Option.SeVolume = value;

                pm.Option.Apply();
            }
        }

        public void OnChangeBGM(int value)
        {
            if (m_LoadedParam)
            {
                var pm = cGameManager.GetInstance().ParamManager;
                pm.Option.BgmVolume = value;

                pm.Option.Apply();
            }
        }

        public void OnChangeVOICE(int value)
        {
            // m_PressedVOICE limits the sample voice to slider changes made while the user holds
            // the slider.
            if (m_LoadedParam && m_PressedVOICE)
            {
                cGameManager gm = cGameManager.GetInstance();
                gm.ParamManager.Option.VoiceVolume = value;
                gm.ParamManager.Option.Apply();

                gm.SoundManager.PlayVoice(m_VoiceCueSheetName, s_SampleVoice, false);
            }
        }

        /// <summary>
        /// While the SE slider is held, plays se001 whenever the timer is 0 and then adds the frame
        /// time. Once the timer reaches 0.5 s it returns to 0 without playing, so the sound plays
        /// again on the following frame. With 0.1 s frames, the sound plays on frame 1, the timer
        /// reaches about 0.5 by frame 5, resets on frame 6 and plays again on frame 7.
        /// </summary>
        void onUpdatePressedSE()
        {
            if (m_SeWaitSec >= PLAY_SE_WAIT_SEC)
            {
                m_SeWaitSec = 0;
                return;
            }

            if (m_SeWaitSec == 0)
            {
                cSoundManager sm = cGameManager.GetInstance().SoundManager;
                sm.PlaySE("se001", false);
            }
            m_SeWaitSec += Time.deltaTime;
        }

        public void OnPressSE(GameObject obj, bool press)
        {
            // Clearing the timer on both press and release makes a new press play the sound at
            // once.
            m_PressedSE = press;
            m_SeWaitSec = 0;
        }

        public void OnPressVOICE(GameObject obj, bool press)
        {
            m_PressedVOICE = press;
            // A press plays the sample at once, before the slider value changes.
            if (press) {
                cGameManager gm = cGameManager.GetInstance();
                gm.SoundManager.PlayVoice(m_VoiceCueSheetName, s_SampleVoice, false);
            }
        }

        /// <summary>
        /// Sets up the slider callbacks. Only the SE and VOICE sliders get press listeners, because
        /// only those play samples.
        /// </summary>
        public void Start()
        {
            if (m_SliderSE != null)
            {
                var listener = UIEventListener.Get(m_SliderSE.gameObject);
                listener.onPress = OnPressSE;

                m_SliderSE.CallBackOnChange = OnChangeSE;
            }

            if (m_SliderBGM != null)
            {
                m_SliderBGM.CallBackOnChange = OnChangeBGM;
            }

            if (m_SliderVOICE != null)
            {
                var listener = UIEventListener.Get(m_SliderVOICE.gameObject);
                listener.onPress = OnPressVOICE;

                m_SliderVOICE.CallBackOnChange = OnChangeVOICE;
            }
        }

        public void Update()
        {
            if (m_PressedSE)
            {
                onUpdatePressedSE();
            }
        }

        public IEnumerator LoadSound()
        {
            // The sheet name ends in the kunoichi ID as three zero-padded digits, for example ID 7
            // gives VO_KUNOICHI_007. Both the press handler and OnChangeVOICE play from this
            // sheet.
            m_VoiceCueSheetName = String.Format("VO_KUNOICHI_{0:D3}", (int)cGameManager.GetInstance().ParamManager.Player.Kunoichi.ID);

            yield return cSoundManager.GetInstance().LoadCueSheet(m_VoiceCueSheetName, false);
        }

        public void ReleaseSound()
        {
            if (!string.IsNullOrEmpty(m_VoiceCueSheetName))
            {
                cSoundManager.GetInstance().ReleaseCueSheet(m_VoiceCueSheetName);
                // Clearing the name makes a second call do nothing.
                m_VoiceCueSheetName = string.Empty;
            }
        }

        public void LoadParamAutoCommand()
        {
            var pm = cGameManager.GetInstance().ParamManager;

            // 戦闘
            m_AutoBattle = (eAutoCommandMode)pm.Option.AutoBattleCommand;

            // 古いオプションの情報を利用して
            // なるべく設定内容が引き継がれたように見せかける.
            if (m_AutoBattle == eAutoCommandMode.None)
            {
                // The older boolean flag maps to Special when set and to NoCommand otherwise. The
                // result is saved at once, so the conversion happens only once.
                bool isAuto = pm.Option.GetFlag(ePlayerOptionFlag.AutoBattleCommand);
                m_AutoBattle = isAuto ? eAutoCommandMode.Special : eAutoCommandMode.NoCommand;
                pm.Option.AutoBattleCommand = (int)m_AutoBattle;
                pm.Option.Save();
            }

            UpdateAutoCommand(false);

            m_AutoBattleWave = (eAutoCommandMode)pm.Option.AutoBattleCommandWave;

            if (m_AutoBattleWave == eAutoCommandMode.None)
            {
                bool isAuto = pm.Option.GetFlag(ePlayerOptionFlag.AutoBattleCommandWave);
                m_AutoBattleWave = isAuto ? eAutoCommandMode.Special : eAutoCommandMode.NoCommand;
                pm.Option.AutoBattleCommandWave = (int)m_AutoBattleWave;
                pm.Option.Save();
            }

            UpdateAutoCommand(true);
        }

        public void LoadParam()
        {
            var pm = cGameManager.GetInstance().ParamManager;

            if (m_SliderBGM != null)
            {
                m_SliderBGM.Value = pm.Option.BgmVolume;
            }
            if (m_SliderSE != null)
            {
                m_SliderSE.Value = pm.Option.SeVolume;
            }
            if (m_SliderVOICE != null)
            {
                m_SliderVOICE.Value = pm.Option.VoiceVolume;
            }

            loadFlag(m_TogglePush01, ePlayerOptionFlag.Push1);
            loadFlag(m_ToggleBattleEffect, ePlayerOptionFlag.BattleEffect);
            loadFlag(m_ToggleResolution, ePlayerOptionFlag.HighResolution);
            loadFlag(m_ToggleBattleDemoSpeed, ePlayerOptionFlag.BattleDemoSpeed);
            loadFlag(m_ToggleBattleAuto, ePlayerOptionFlag.AutoBattle);
            loadFlag(m_ToggleBattleDemoSpeedWave, ePlayerOptionFlag.BattleDemoSpeedWave);
            loadFlag(m_ToggleBattleAutoWave, ePlayerOptionFlag.AutoBattleWave);

            // Runs before the baselines are recorded and before m_LoadedParam is set.
            LoadParamAutoCommand();

            // 記吻.
            if (m_ToggleResolution != null)
            {
                // These baselines are the toggle states just loaded from storage.
                m_BeforeResolution = m_ToggleResolution.Current;
            }

            if(m_TogglePush01 != null)
            {
                m_BeforePush01 = m_TogglePush01.Current;
            }

            // ロードしたことをメモリに記憶.
            m_LoadedParam = true;
        }

        /// <summary>
        /// Only copies the modes into the options. Applying and saving are left to the caller, as
        /// SaveParam does.
        /// </summary>
        public void SaveParamAutoCommand()
        {
            var pm = cGameManager.GetInstance().ParamManager;
            pm.Option.AutoBattleCommand = (int)m_AutoBattle;
            pm.Option.AutoBattleCommandWave = (int)m_AutoBattleWave;
        }

        public void SaveParam()
        {
            var pm = cGameManager.GetInstance().ParamManager;

            if (m_SliderBGM != null)
            {
                pm.Option.BgmVolume = m_SliderBGM.Value;
            }
            if (m_SliderSE != null)
            {
                pm.Option.SeVolume = m_SliderSE.Value;
            }
            if (m_SliderVOICE != null)
            {
                pm.Option.VoiceVolume = m_SliderVOICE.Value;
            }

            saveFlag(m_TogglePush01, ePlayerOptionFlag.Push1);
            saveFlag(m_ToggleBattleEffect, ePlayerOptionFlag.BattleEffect);
            saveFlag(m_ToggleResolution, ePlayerOptionFlag.HighResolution);
            saveFlag(m_ToggleBattleDemoSpeed, ePlayerOptionFlag.BattleDemoSpeed);
            saveFlag(m_ToggleBattleAuto, ePlayerOptionFlag.AutoBattle);
            saveFlag(m_ToggleBattleDemoSpeedWave, ePlayerOptionFlag.BattleDemoSpeedWave);
            saveFlag(m_ToggleBattleAutoWave, ePlayerOptionFlag.AutoBattleWave);


            SaveParamAutoCommand();

            // Apply comes before Save, so the running settings match what is stored.
            pm.Option.Apply();
            pm.Option.Save();

            // Notifications are cancelled only on an on-to-off change compared with the load-time
            // value. Setting m_BeforePush01 to false stops later saves from cancelling them again.
            if (m_TogglePush01 != null &&
                m_TogglePush01.Current == false && m_BeforePush01 == true)
            {
                // B.URLスケジュール通知を削除
                cLocalNotification.cancelAll();

                // 元にもどす.
                m_BeforePush01 = false;
            }
        }

        void loadFlag(cMbUICommonToggle ui, ePlayerOptionFlag id)
        {
            if (ui != null)
            {
                cGameParamManager pm = cGameManager.GetInstance().ParamManager;
                // Set is used for loading, while input goes through Change.
                ui.Set(pm.Option.GetFlag(id));
            }
        }

        void saveFlag(cMbUICommonToggle ui, ePlayerOptionFlag id)
        {
            if (ui != null)
            {
                cGameParamManager pm = cGameManager.GetInstance().ParamManager;
                pm.Option.SetFlag(id, ui.Current);
            }
        }


        /// <summary>
        /// Writes the baseline back into the toggle and the options and applies it, but does not
        /// persist it.
        /// </summary>
        public void ResetResolution()
        {
            if (m_ToggleResolution != null)
            {
                // 始めに戻す.
                m_ToggleResolution.Set(m_BeforeResolution);

                // 始めの状態を適用.
                saveFlag(m_ToggleResolution, ePlayerOptionFlag.HighResolution);

                cGameParamManager pm = cGameManager.GetInstance().ParamManager;
                pm.Option.Apply();
            }
        }


        /// <summary>
        /// Persisting is left to SaveParam. saveFlag ignores a missing toggle.
        /// </summary>
        public void ApplyResolution()
        {
            cGameParamManager pm = cGameManager.GetInstance().ParamManager;

            // 新しい状態で記憶.
            saveFlag(m_ToggleResolution, ePlayerOptionFlag.HighResolution);

            // 新しい状態を適用.
            pm.Option.Apply();
        }

        /// <summary>
        /// Makes the current choice the value that ResetResolution will return to.
        /// </summary>
        public void FixResolution()
        {
            if (m_ToggleResolution != null)
            {
                m_BeforeResolution = m_ToggleResolution.Current;
            }
        }
    }
}
