/*
 * Draws an IMGUI debug panel of battle status buffs. Initialize stores the battle calculator.
 * CalculateParamFromApp is called during an OnGUI pass and draws two CalculateParam columns side
 * by side, one for the acting actor and one for the target. The columns share one scroll position
 * and the static page index g_displayIndex. Each column has a selector row of deck samurai and
 * enemies, then 15 status rows starting at the page index, then paging buttons.
 */
namespace Samurai.SDebug
{
	using Samurai.App;
	using Samurai.App.Common;
	using Samurai.App.Battle;
	using UnityEngine;
	using System;

	public static class cDebugBattleStatusInfo_OnGUI
	{
		private static cBattleCalc	g_battleCalc;
		private static int			g_displayIndex;

		/// <summary>
		/// ボタンの描画と処理.
		/// </summary>
		/// <returns>クリックの判定</returns>
		private static bool OnGUI_CaluculateIndexButton(cBattleActor actor )
		{
			// A null actor gives a disabled button labelled "----". The previous GUI.enabled is
			// restored afterwards so later controls are not affected.
			string text = "----";
			bool clicked = false;
			bool enabled = GUI.enabled;
			GUI.enabled = false;
			if ( actor != null ) {
				GUI.enabled = true;
				text = actor.Name;
				if ( actor.IsDead ) {
					text += "(死)";
				}
			}

			if( GUILayout.Button(text) ) {
				clicked = true;
			}
			GUI.enabled = enabled;
			return clicked;
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		public static void Initialize(cBattleCalc battleCalc)
		{
			g_battleCalc = battleCalc;
		}

		public static Vector2 CalculateParamFromApp(Vector2 battleStatusScrollPosition)
		{
			cGameManager			gameMan = cGameManager.GetInstance();
			if ( gameMan == null || gameMan.SceneManager.CurrentSceneName != "BattleMain" ) {
				// The stored calculator is dropped when the scene is not BattleMain, so Initialize
				// must be called again on the next battle.
				g_battleCalc = null;
				return battleStatusScrollPosition;
			}

			if ( g_battleCalc == null ) {
				return battleStatusScrollPosition;
			}

			if ( GUILayout.Button("close") ) {
				// Turning off the BattleStatus TTY closes the panel. The rest of the panel is
				// skipped for this pass.
				Samurai.Debug.setTTY(eTTY.BattleStatus, false);
				return battleStatusScrollPosition;
			}

			g_battleCalc.getPerformNowActor();

			battleStatusScrollPosition = GUILayout.BeginScrollView(battleStatusScrollPosition);
			GUILayout.BeginHorizontal();
			// The first call writes g_displayIndex and the second call starts from that value and
			// writes it again. Because the columns share one index, paging in either column pages
			// both.
			CalculateParam(g_battleCalc.getPerformNowActor(), g_displayIndex, out g_displayIndex, false);
			CalculateParam(g_battleCalc.getTargetActor(), g_displayIndex, out g_displayIndex, false);
			GUILayout.EndHorizontal();
			GUILayout.EndScrollView();

			return battleStatusScrollPosition;
		}

		/**
			@note ちらつく場合は、Debug出力をしないで記述してください
           */
		public static cBattleActor CalculateParam(cBattleActor pactor, int start, out int index, bool with_formula = true)
		{
 			// The index defaults to start, so with no paging click, or on an early return, the
 			// page stays the same.
 			index = start;

			cGameManager			gameMan = cGameManager.GetInstance();
			if ( gameMan == null ) {
				return null;
			}
			cGameParamManager		paramMan = gameMan.ParamManager;
			if ( paramMan == null ) {
				return null;
			}

			// Drawing needs the current scene controller to be the battle main controller with a
			// calculator.
			cSceneControllerBattleMain battleSceneController = gameMan.SceneManager.CurrentSceneController as cSceneControllerBattleMain;
			if ( battleSceneController == null ) {
				return null;
			}
			if ( battleSceneController.BattleCalc == null ) {
				return null;
			}


			Color		oColor = GUI.color;
			GUILayout.BeginVertical(GUI.skin.box);
			// A click below only changes the actor returned from this call. To keep the selection,
			// a caller must pass the returned actor back in as pactor.
			cBattleActor actor = pactor;


			GUILayout.BeginHorizontal();

			for ( int i = 0; i < cDeck.SamuraiMax; ++i ) {
				cSamurai smr = paramMan.Player.Deck.getSamurai(i);
				// The actor currently shown is highlighted in yellow.
				GUI.color = (smr != actor ) ? Color.white : Color.yellow;
				if ( OnGUI_CaluculateIndexButton( smr ) ) {
					actor = smr;
				}
				GUI.color = Color.white;
			}
			GUILayout.EndHorizontal();

			GUILayout.BeginHorizontal();
			for ( int i = 0; i < battleSceneController.BattleCalc.Enemy.Length; ++i ) {
				cEnemy enemy = battleSceneController.BattleCalc.Enemy[i];
				GUI.color = (enemy != actor ) ? Color.white : Color.yellow;
				if ( OnGUI_CaluculateIndexButton( enemy ) ) {
					actor = enemy;
				}
				GUI.color = Color.white;
			}
			GUILayout.EndHorizontal();

			if ( actor != null ) {

				// n counts only statuses that pass the filters below, so paging moves over visible
				// entries, not raw enum values.
				int n = 0;

				if ( GUILayout.Button("↑↑") ) {
					// Pages up by 15, clamped at 0. For example, a start of 10 gives 0.
					index = Mathf.Max(0, start-15);
				}
				if ( GUILayout.Button("↑") ) {
					index = Mathf.Max(0, start-1);
				}

				foreach (eBattleStatusTarget value in Enum.GetValues(typeof(eBattleStatusTarget))) {
					if ( value == eBattleStatusTarget.Max ) {
						continue;
					}

					cBattleStatusTargetData data = paramMan.getBattleStatusTargetData(value);
					if ( data.Target == eBattleFormulaUnitWork.None ) {
						continue;
					}

					bool bret = true;
					// Only filtered entries in the range [start, start+15) are drawn. A start of
					// 15 shows entries 15 to 29.
					if ( n < start || (start+15) <= n ) {
						bret = false;
					}
					++n;
					if ( ! bret ) {
						continue;
					}

					GUILayout.BeginHorizontal();

					float dblDimBuff  = actor.getBuffValue(value);
					float dblSumBuff  = actor.getBuffValueP(value);
					float paramBuff     = actor.getParamBuffValue(value);
					float paramBuffAdd  = actor.calcParamBuffValue(value);
					float paramBuffNoP  = actor.calcParamBuffValueNoP(value);
					// The row colour follows the sign of getBuffValue: blue when positive, red
					// when negative, white when zero.
					Color active_color = (dblDimBuff > 0.0f) ? Color.blue : ((dblDimBuff < 0) ? Color.red : Color.white);
					GUI.color = active_color;
					GUILayout.Label( ((int)value).ToString() + " " + value.ToString(), GUILayout.Width(128));
					GUILayout.Label(": " + paramBuffAdd.ToString() + "(" + paramBuff.ToString() + "/" + paramBuffNoP.ToString() + ")", GUILayout.Width(192));
					// Shows ↑ when paramBuff is below paramBuffNoP, ↓ when it is above, and
					// nothing when they are equal.
					GUILayout.Label((paramBuff  < paramBuffNoP ) ? "↑" : ((paramBuff > paramBuffNoP) ? "↓" : string.Empty), GUILayout.Width(16));
					GUILayout.Label("(" + dblDimBuff.ToString() + "/" + dblSumBuff.ToString() + ")", GUILayout.Width(64));
					// The colour is restored before the formula label, so only the value columns
					// are tinted.
					GUI.color = oColor;
					if ( with_formula ) {
						GUILayout.Label(actor.getBuffValueExpand(value));
					}

					GUILayout.EndHorizontal();

				}
				if ( GUILayout.Button("↓") ) {
					// Pages down and caps the index at 301, whatever the number of entries. For
					// example, a start of 295 with ↓↓ gives 301.
					index = Mathf.Min(301, start + 1);
				}
				if ( GUILayout.Button("↓↓") ) {
					index = Mathf.Min(301, start + 15);
				}
			}

			GUILayout.EndVertical();

			return actor;
		}
	}
}
