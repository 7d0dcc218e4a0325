/*
 * Draws the debug entry menu's settings through callbacks from the caller and keeps each setting
 * in PlayerPrefs. Each section is gated by wrappingCallback with an eWrap value, which lets the
 * caller open that section and decide whether to draw it; the calls follow the order of the code,
 * not the enum, and finish with eWrap.End. The other callbacks draw one widget from a status
 * object and return its new value. GUI.changed, cleared before most widgets, decides whether a
 * value is written back. Most flags are stored as a key holding "enable" that is deleted when
 * switched off; the battle flags use ints 0 and 1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Samurai;
using Samurai.App.Common;

namespace Samurai.SDebug {
	public static class cTestEntryMenuDebugUI {
		private const string DebugLogURLDefault = "multi-test.example:17000";

		public static void OnGUI(	Func<ToggleStatus,bool> toggleCallback,
									Func<SliderStatus,int> sliderCallback,
									Func<TextFieldStatus,string> textFieldCallback,
									Func<ButtonStatus,bool> buttonCallback,
									Func<SelectionGridStatus,int> selectGridCallback,
									Func<eWrap,bool> wrappingCallback,
									Action dummyTokenCallback) {
			int cnt;
			string prefs_key;
			bool state;
			int select;
			int val;
			string desc;
			// The number of eTTY names sets how many log-channel toggles are drawn.
			int		TTY_MAX_COUNT	= Enum.GetNames(typeof(eTTY)).Length;
			var statusToggle = new ToggleStatus();
			var statusSlider = new SliderStatus();
			var statusTextField = new TextFieldStatus();
			prefs_key = string.Empty;
			state = false;
			if (wrappingCallback.Invoke(eWrap.TTY_Start)) {
				for (cnt = 0; cnt < TTY_MAX_COUNT; cnt++) {
					desc = Enum.GetNames(typeof(eTTY))[cnt];
					// One key per channel, e.g. "TTYPRINTF_MemoryUsedCheck"; the toggle shows on
					// whenever the key exists, whatever its value.
					prefs_key = "TTYPRINTF_" + desc;
					state = PlayerPrefs.HasKey(prefs_key);
					// Clearing first makes GUI.changed reflect only this toggle's edit.
					GUI.changed = false;
					statusToggle = new ToggleStatus();
					statusToggle.val = state;
					statusToggle.label = desc;
					state = toggleCallback.Invoke(statusToggle);
					if (GUI.changed) {
						if (state == true) PlayerPrefs.SetString(prefs_key, "enable");
						else PlayerPrefs.DeleteKey(prefs_key);
						// Debug.Initialize is called only in play mode, right after a channel is
						// switched.
						if (UnityEngine.Application.isPlaying)Debug.Initialize();
					}
					// Sends TTY_Break once, after the middle index, so the caller can split the
					// list; with 9 names it follows cnt 4.
					if (TTY_MAX_COUNT / 2 == cnt) wrappingCallback(eWrap.TTY_Break);
				}
			}

			// Three independent HTML log flags, each stored as key presence.
			if (wrappingCallback.Invoke(eWrap.HtmlLog)) {
				// HtmlLog.
				prefs_key = "HTML_LOG";
				state = PlayerPrefs.HasKey(prefs_key);
				GUI.changed = false;
				statusToggle = new ToggleStatus();
				statusToggle.val = state;
				statusToggle.label = "HTML Log:Error/Exception Only";
				state = toggleCallback.Invoke(statusToggle);
				if (GUI.changed) {
					if (state == true) PlayerPrefs.SetString(prefs_key, "enable");
					else PlayerPrefs.DeleteKey(prefs_key);
				}
				prefs_key = "HTML_LOG_ALL";
				state = PlayerPrefs.HasKey(prefs_key);
				GUI.changed = false;
				statusToggle = new ToggleStatus();
				statusToggle.val = state;
				statusToggle.label = "HTML Log:All";
				state = toggleCallback.Invoke(statusToggle);
				if (GUI.changed) {
					if (state == true) PlayerPrefs.SetString(prefs_key, "enable");
					else PlayerPrefs.DeleteKey(prefs_key);
				}
				prefs_key = "HTML_LOG_WEB";
				state = PlayerPrefs.HasKey(prefs_key);
				GUI.changed = false;
				statusToggle = new ToggleStatus();
				statusToggle.val = state;
				statusToggle.label = "HTML Log:Web Open to Error/Exception";
				state = toggleCallback.Invoke(statusToggle);
				if (GUI.changed) {
					if (state == true) PlayerPrefs.SetString(prefs_key, "enable");
					else PlayerPrefs.DeleteKey(prefs_key);
				}
			}
			if (wrappingCallback.Invoke(eWrap.DebugDisplay)) {
				// HIDE Debug Info..
				prefs_key = "DEBUG_DISPLAY_HIDE";
				state = PlayerPrefs.HasKey(prefs_key);
				GUI.changed = false;
				statusToggle = new ToggleStatus();
				statusToggle.val = state;
				statusToggle.label = "Hide Debug Info.";
				state = toggleCallback.Invoke(statusToggle);
				if (GUI.changed) {
					if (state == true) PlayerPrefs.SetString(prefs_key, "enable");
					else PlayerPrefs.DeleteKey(prefs_key);
				}

				// Scale.
				prefs_key = "DEBUG_DISPLAY_SCALE";
				// Default 100 when unset; the slider runs from 100 to 200.
				val = PlayerPrefs.GetInt(prefs_key, 100);
				GUI.changed = false;
				statusSlider = new SliderStatus();
				statusSlider.val = val;
				statusSlider.label = "Debug Display Scale.";
				statusSlider.minVal = 100;
				statusSlider.maxVal = 200;
				val = sliderCallback.Invoke(statusSlider);
				if (GUI.changed) {
					PlayerPrefs.SetInt(prefs_key, val);
				}
			}
			// Any change here calls dummyTokenCallback after the pref is written.
			if (wrappingCallback.Invoke(eWrap.DummyToken)) {
				// Dummy Token.
				prefs_key = "DUMMY_TOKEN_USED";
				state = PlayerPrefs.HasKey(prefs_key);
				var sToggle = new ToggleStatus();
				sToggle.val = state;
				sToggle.label = "Dummy Token Used";
				state = toggleCallback.Invoke(sToggle);
				if (GUI.changed) {
					if (state == true) PlayerPrefs.SetString(prefs_key, "enable");
					else PlayerPrefs.DeleteKey(prefs_key);
					dummyTokenCallback.Invoke();
				}
				prefs_key = "DUMMY_TOKEN";
				var sSerctText = new TextFieldStatus();
				sSerctText.val = PlayerPrefs.GetString(prefs_key, "aaaaaaaa-aaaa-aaaa-aaaa-000000000001");
				sSerctText.label = "Dummy Token";
				var valStr = textFieldCallback.Invoke(sSerctText);
				if (GUI.changed) {
					// Empty input is replaced with the same default used when the key is absent,
					// so the stored token is never empty.
					if (valStr == string.Empty) valStr = "aaaaaaaa-aaaa-aaaa-aaaa-000000000001";
					PlayerPrefs.SetString(prefs_key, valStr);
					dummyTokenCallback.Invoke();
				}
			}
			// These toggles write static flags on cLocalNotification directly; nothing is stored
			// in PlayerPrefs.
			if (wrappingCallback.Invoke(eWrap.LocalNotification)) {
				state = cLocalNotification.DebugLocalNotiricationEnabled;
				statusToggle = new ToggleStatus();
				statusToggle.val = state;
				statusToggle.label = "LocalNotification All Enable";
				state = toggleCallback.Invoke(statusToggle);
				if (GUI.changed) {
					cLocalNotification.DebugLocalNotiricationEnabled = state;
				}
				state = cLocalNotification.DebugSpaLocalNotiricationEnabled;
				statusToggle = new ToggleStatus();
				statusToggle.val = state;
				statusToggle.label = "Spa LocalNotification 5min.";
				state = toggleCallback.Invoke(statusToggle);
				if (GUI.changed) {
					cLocalNotification.DebugSpaLocalNotiricationEnabled = state;
				}
			}
			// Tutorial logging and the DLC config override, each stored as key presence.
			if (wrappingCallback.Invoke(eWrap.Tutorial)) {
				// Tutorial DLClogging.
				prefs_key = "TUTORIAL_DLCLOGGING";
				state = PlayerPrefs.HasKey(prefs_key);
				GUI.changed = false;
				statusToggle = new ToggleStatus();
				statusToggle.val = state;
				statusToggle.label = "Tutorial DLC Logging.";
				state = toggleCallback.Invoke(statusToggle);
				if (GUI.changed) {
					if (state == true) PlayerPrefs.SetString(prefs_key, "enable");
					else PlayerPrefs.DeleteKey(prefs_key);
				}
				prefs_key = "DLC_CONFIGS_OVERRIDE";
				state = PlayerPrefs.HasKey(prefs_key);
				GUI.changed = false;
				statusToggle = new ToggleStatus();
				statusToggle.val = state;
				statusToggle.label = "DLC Configs Override.";
				state = toggleCallback.Invoke(statusToggle);
				if (GUI.changed) {
					if (state == true) PlayerPrefs.SetString(prefs_key, "enable");
					else PlayerPrefs.DeleteKey(prefs_key);
				}
			}
			// Three payment debug-message flags, each stored as key presence.
			if (wrappingCallback.Invoke(eWrap.Payment)) {
				// Payment.
				prefs_key = "PAYMENT_SHOW_DEBUG_MESSAGE0";
				state = PlayerPrefs.HasKey(prefs_key);
				GUI.changed = false;
				statusToggle = new ToggleStatus();
				statusToggle.val = state;
				statusToggle.label = "Payment ShowDebugMessage 0.";
				state = toggleCallback.Invoke(statusToggle);
				if (GUI.changed) {
					if (state == true) PlayerPrefs.SetString(prefs_key, "enable");
					else PlayerPrefs.DeleteKey(prefs_key);
				}
				prefs_key = "PAYMENT_SHOW_DEBUG_MESSAGE1";
				state = PlayerPrefs.HasKey(prefs_key);
				GUI.changed = false;
				statusToggle = new ToggleStatus();
				statusToggle.val = state;
				statusToggle.label = "Payment ShowDebugMessage 1.";
				state = toggleCallback.Invoke(statusToggle);
				if (GUI.changed) {
					if (state == true) PlayerPrefs.SetString(prefs_key, "enable");
					else PlayerPrefs.DeleteKey(prefs_key);
				}
				prefs_key = "PAYMENT_SHOW_DEBUG_MESSAGE2";
				state = PlayerPrefs.HasKey(prefs_key);
				GUI.changed = false;
				statusToggle = new ToggleStatus();
				statusToggle.val = state;
				statusToggle.label = "Payment ShowDebugMessage 2.";
				state = toggleCallback.Invoke(statusToggle);
				if (GUI.changed) {
					if (state == true) PlayerPrefs.SetString(prefs_key, "enable");
					else PlayerPrefs.DeleteKey(prefs_key);
				}
			}
			if (wrappingCallback.Invoke(eWrap.HighSpecMode)) {
				// High Spec Mode Off
				prefs_key = "HIGH_SPEC_MODE_OFF";
				state = PlayerPrefs.HasKey(prefs_key);
				statusToggle = new ToggleStatus();
				statusToggle.val = state;
				statusToggle.label = "High Spec Mode Off";
				state = toggleCallback.Invoke(statusToggle);
				if (GUI.changed) {
					if (state == true) PlayerPrefs.SetString(prefs_key, "enable");
					else PlayerPrefs.DeleteKey(prefs_key);
				}
			}
			if (wrappingCallback.Invoke(eWrap.Battle)) {
				// Battle.
				var prefsKeyArray = new [] {
					"SAMURAI_UNITY_EDITORPREFS_BATTLE_TEST_INFINITY_SAMURAI",
					"SAMURAI_UNITY_EDITORPREFS_BATTLE_TEST_INFINITY_ENEMY",
					"SAMURAI_UNITY_EDITORPREFS_BATTLE_TEST_MOTAL_SAMURAI",
					"SAMURAI_UNITY_EDITORPREFS_BATTLE_TEST_MOTAL_ENEMY",
					"SAMURAI_UNITY_EDITORPREFS_BATTLE_TEST_COST_FREE",
					"SAMURAI_UNITY_EDITORPREFS_BATTLE_TEST_SAMURAI_SKILL_100",
					"SAMURAI_UNITY_EDITORPREFS_BATTLE_TEST_SKILL5_FLAG",
					"SAMURAI_UNITY_EDITORPREFS_BATTLE_TEST_COLLABO_FLAG",
					"SAMURAI_UNITY_EDITORPREFS_BATTLE_TEST_RANDOM_SAMURAI_FLAG",
					"SAMURAI_UNITY_EDITORPREFS_BATTLE_TEST_RANDOM_ENEMY_FLAG",
				};
				// Matched to prefsKeyArray by index, so both arrays must keep the same length and
				// order.
				var prefsDescriptionArray = new [] {
					"Battle Infinity Samurai.",
					"Battle Infinity Enemy.",
					"Battle Mortal Samurai.",
					"Battle Mortal Enemy.",
					"Battle Cost Free.",
					"Battle Samurai Skill 100%",
					"Skill 5",
					"Collabo",
					"Player Deck Random",
					"Enemy/Rival Deck Random",
				};
				bool val_bool;
				int val_int = 0;
				string key;
				for (int i = 0; i < prefsKeyArray.Length; i++) {
					key = prefsKeyArray[i];
					desc = prefsDescriptionArray[i];
					// A missing key reads as 0, which shows as off.
					var val_int2 = PlayerPrefs.GetInt(key);
					val_bool = val_int2 == 0 ? false : true;
					GUI.changed = false;
					var statusToggle2 = new ToggleStatus();
					statusToggle2.val = val_bool;
					statusToggle2.label = desc;
					val_bool = toggleCallback.Invoke(statusToggle2);
					if (GUI.changed) {
						PlayerPrefs.SetInt(key, val_bool == false ? 0 : 1);
						// Any battle flag change calls cSamurai.InitPlayerPrefs straight after the
						// write.
						cSamurai.InitPlayerPrefs();
					}
				}
				// Battle Fixed command.
				#region Battle Fixed command.
				key = "SAMURAI_UNITY_EDITORPREFS_BATTLE_TEST_FIXED_COMMAND_ENABLE_PVP";
				desc = "Fixed Command PVP";
				val_bool = PlayerPrefs.GetInt(key) == 0 ? false : true;
				GUI.changed = false;
				var statusToggle3 = new ToggleStatus();
				statusToggle3.val = val_bool;
				statusToggle3.label = desc;
				val_bool = toggleCallback.Invoke(statusToggle3);
				if (GUI.changed) {
					PlayerPrefs.SetInt(key, val_bool == false ? 0 : 1);
				}

				key = "SAMURAI_UNITY_EDITORPREFS_BATTLE_TEST_FIXED_COMMAND_NUMBER_PVP";
				val_int = PlayerPrefs.GetInt(key, 0);
				GUI.changed = false;
				statusSlider = new SliderStatus();
				statusSlider.val = val_int;
				statusSlider.label = string.Format("\tindex [{0}]",val_int);
				// minVal stays at its default of 0, so the index runs from 0 to 6.
				statusSlider.maxVal = 6;
				val_int = sliderCallback.Invoke(statusSlider);
				if (GUI.changed) {
					PlayerPrefs.SetInt(key, val_int);
				}
				#endregion
				#region Battle Customize.
				#region Battle Customize enum.
				// Battle Customize enum.
				var prefsBattleEnumKeyDescription = new Dictionary<string,string>();
				// Samurai.
				for (int i = 0; i < cDeck.SamuraiMax; i++) {
					// Two-digit index, e.g. i=3 gives "..._SAMURAITEAM03".
					var enumKey = string.Format("SAMURAI_UNITY_EDITORPREFS_BATTLE_TEST_SAMURAITEAM{0:D2}",i);
					var enumDesc = string.Format("Deck Samurai {0}",i);
					// Dictionary.Add throws on a repeated key, so the three key prefixes must stay
					// distinct.
					prefsBattleEnumKeyDescription.Add(enumKey,enumDesc);
				}
				// Enemy.
				for (int i = 0; i < cEnemyParty.MemberMax; i++) {
					var enumKey = string.Format("SAMURAI_UNITY_EDITORPREFS_BATTLE_TEST_ENEMYTEAM{0:D2}",i);
					var enumDesc = string.Format("Solo Enemy {0}",i);
					prefsBattleEnumKeyDescription.Add(enumKey,enumDesc);
				}
				// PVP.
				for (int i = 0; i < cPvpDeck.MAX_SAMURAI_NUM; i++) {
					var enumKey = string.Format("SAMURAI_UNITY_EDITORPREFS_BATTLE_TEST_SAMURAITEAM_PVP{0:D2}",i);
					var enumDesc = string.Format("PVP Enemy {0}",i);
					prefsBattleEnumKeyDescription.Add(enumKey,enumDesc);
				}
				#endregion
				foreach (var enumKey in prefsBattleEnumKeyDescription.Keys) {
					int val_int2 	= PlayerPrefs.GetInt(enumKey, 0); // 初期値はとりあえず０にしとく。
					statusTextField = new TextFieldStatus();
					statusTextField.val = val_int2.ToString();
					statusTextField.label = prefsBattleEnumKeyDescription[enumKey];
					var inputText = textFieldCallback.Invoke(statusTextField);
					// Writes only when the text parses as an int that differs from the stored
					// value; non-numeric input is not written, so the field is drawn from the
					// stored value again next time.
					if(int.TryParse(inputText,out val_int) && val_int != val_int2) {
						PlayerPrefs.SetInt(enumKey,val_int);
					}
				}
			}
				#endregion
			if (wrappingCallback.Invoke(eWrap.WebView)) {
				// WebView.
				prefs_key = "WEB_VIEW_DEBUG_MODE";
				// Stored as key presence, like the other flags.
				state = PlayerPrefs.HasKey(prefs_key);
				var sToggle = new ToggleStatus();
				sToggle.val = state;
				sToggle.label = "WebView Debug Mode";
				state = toggleCallback.Invoke(sToggle);
				if (GUI.changed) {
					if (state == true) PlayerPrefs.SetString(prefs_key, "enable");
					else PlayerPrefs.DeleteKey(prefs_key);
				}
			}
			if (wrappingCallback.Invoke(eWrap.AbortChecker)) {
				// Abort checker.
				prefs_key = "ABORT_CHECKER";
				select = PlayerPrefs.GetInt(prefs_key, (int)eAbortCheck.None);
				GUI.changed = false;
				var statusSelectionGrid = new SelectionGridStatus();
				statusSelectionGrid.select = select;
				var arr = Enum.GetValues(typeof(eAbortCheck));
				statusSelectionGrid.selections = new string[arr.Length];
				foreach (eAbortCheck eac in arr) {
					// Each name goes to the slot of its integer value, which assumes eAbortCheck
					// values run from 0 to length-1.
					statusSelectionGrid.selections[(int)eac] = eac.ToString();
				}
				statusSelectionGrid.label = "abort type";
				select = selectGridCallback.Invoke(statusSelectionGrid);
				if (GUI.changed) {
					// Choosing None deletes the key, so a later read falls back to the None
					// default.
					if (select == (int)eAbortCheck.None) PlayerPrefs.DeleteKey(prefs_key);
					else PlayerPrefs.SetInt(prefs_key, select);
				}
			}
			// Always sent last, even when every section was skipped.
			wrappingCallback.Invoke(eWrap.End);
		}

		#region Classes.
		/// <summary>
		/// Status objects go to the callbacks: val carries the current value in, and the callback
		/// returns the edited value.
		/// </summary>
		public class ToggleStatus {
			public bool val;
			public string label;
		}
		public class SliderStatus {
			public int val;
			public string label;
			public int minVal;
			public int maxVal;
		}
		public class TextFieldStatus {
			public string val;
			public string label;
		}
		public class ButtonStatus {
			public string label;
		}
		public class SelectionGridStatus {
			public int select;
			public string label;
			public string[] selections;
		}
		#endregion

		#region enums.
		/// <summary>
		/// Values passed to wrappingCallback to mark sections, plus TTY_Break for the split and End
		/// for the close.
		/// </summary>
		public enum eWrap {
			TTY_Start,
			TTY_Break,
			HtmlLog,
			DebugDisplay,
			Multiplay,
			DebugLog,
			Tutorial,
			LocalNotification,
			Payment,
			HighSpecMode,
			Battle,
			WebView,
			DummyToken,
			AbortChecker,
			End,
		}
		#endregion

	}
}
