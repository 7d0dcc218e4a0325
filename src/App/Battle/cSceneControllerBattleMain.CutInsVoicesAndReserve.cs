/*
 * Battle-scene helpers for this controller, most of them coroutines or small state setters that
 * the main battle flow calls. Loading helpers raise m_isMovingLoad while they wait on asset
 * bundles, cut-in preloads or demo coroutines, and lower it when done; loadSamuraiContinueEffect
 * will not start while that flag is up. Other parts map mode and field values to resource paths,
 * BGM seasons and voice cue sheets, apply saved options for FF, auto battle and auto command, swap
 * reserve samurai into battle slots, and keep index-addressed ArrayList stores of active samurai
 * and enemy skill data that grow on demand.
 */
using UnityEngine;
using System.Collections;
using Samurai.ThreeD;
using Samurai.App.Common;
using Samurai.App;
using Samurai.App.Generic;
using Samurai.App.Field;
using System.Collections.Generic;
using eSide = Samurai.App.Battle.eActorSide;

namespace Samurai.App.Battle
{
	public partial class cSceneControllerBattleMain : aSceneController
	{
		///////////////////////////////////////////////////////////////////////////
		//
		// ・フィールドのメソッド
		//
		///////////////////////////////////////////////////////////////////////////

		/// <summary>
		/// 大蛇のキーアームと敵のジョイントをつなぐ
		/// </summary>
		private IEnumerator BindKusariEnemy()
		{
			// Each loop pass overwrites these, so if several enemies carry a Root (or Tip) joint,
			// the one at the highest enemy index wins.
			cMbActorKusariJoint jointRoot = null;
			cMbActorKusariJoint jointTip = null;
			int indexRoot = 0;
			int indexTip = 0;

			for (int i = 0; i < Constants.ENEMY_MAX; ++i)
			{
				if (m_BattleDemo.Enemy[i] == null)
				{
					continue;
				}

				cMbActorKusariJoint joint = m_BattleDemo.Enemy[i].searchKusariJoint();
				if (joint != null)
				{
					if (joint.JointType == cMbActorKusariJoint.eJointType.Root)
					{
						jointRoot = joint;
						indexRoot = i;
					}
					else if (joint.JointType == cMbActorKusariJoint.eJointType.Tip)
					{
						jointTip = joint;
						indexTip = i;
					}
				}
			}

			// The chain is only loaded and bound when both ends exist and share a label; otherwise
			// the coroutine ends without loading anything.
			if (jointRoot != null && jointTip != null && jointRoot.JointLabel == jointTip.JointLabel)
			{
				cAssetBundle kusari_ab = null;
				kusari_ab = ResourceManager.Load("Actor/Public/kusari/kusari", false);
				// Polls once per frame until the bundle finishes loading, so the caller must run
				// this as a coroutine.
				while (kusari_ab.IsLoading)
				{
					yield return null;
				}

				GameObject kusariObject = Object.Instantiate(kusari_ab.Object) as GameObject;
				cMbActorKusari kusari = kusariObject.GetComponent<cMbActorKusari>();

				aMbActorControllerCommonBattle rootActor = m_BattleDemo.Enemy[indexRoot];
				aMbActorControllerCommonBattle tipActor = m_BattleDemo.Enemy[indexTip];
				// Both actors get the same chain instance, and it is bound to the joints before
				// each actor runs setupKusariJoint.
				kusari.BindJoint(jointRoot, jointTip, rootActor, tipActor);
				rootActor.Kusari = kusari;
				rootActor.setupKusariJoint();
				tipActor.Kusari = kusari;
				tipActor.setupKusariJoint();

				kusari_ab.Unload(false);
			}
		}

		/// <summary>
		/// 現在のバトルモードに合うバトルポイントのパスを返す
		/// </summary>
		private string GetBattlePointPath()
		{
			// Any mode not listed here falls through to the solo path below.
			switch (m_Mode)
			{
				case eMode.Solo:
					return "BattlePoint/BattlePoint0a";

				case eMode.Multi:
					return "BattlePoint/BattlePointMulti";

				case eMode.PVPStandard:
					return "BattlePoint/BattlePointPvp";
			}

			return "BattlePoint/BattlePoint0a";
		}

		// カットインムービー用のカメラ移動を用意
		private void setShowCutInMoveCameraParameters()
		{
			// Switches the action state and asks for cut-in bundles to be preloaded, and hides the
			// status display and team order UI during the camera move.
			m_ActionState = eActionState.ShowCutInMoveCamera;
			m_PreloadCutInAssetBundles = true;
			DisplayStatus(false);
			UIMain.ShowTeamOrder(false);
		}
		
		// サムライのチーム内での表示順を得る
		public int searchSamuraiTeamOrderNumber(cSamurai samurai)
		{
			
			// Compares by reference over the main deck slots only, so a samurai that sits only in
			// a reserve slot yields -1.
			for(int searchindex = 0; searchindex < Constants.DECK_MAX_MAIN; searchindex++){

				if(samurai == m_Player.Deck.getSamurai(searchindex))
				{
					return searchindex;
				}

			}
			
			return -1;
		}
		
		
		private bool activeShowSamuraiSkillData()
		{
			// Looks at the first four entries; out-of-range indexes come back as empty default
			// data, so a shorter list is fine.
			for(var index=0; index<4; ++index){
				var activeData = getActiveSamuraiSkillData(index);
				if(activeData.Samurai != null){
					if(getActiveSamuraiSkillData(index).Show)
					{
						return true;
					}
				}
			}
			return false;
		}
		
		// アクションで必要となるカットインを先に読み込んでおく
		private IEnumerator preloadCutInAssetBundles(cBattleCalc bc = null)
		{
			// With no calc passed in, the current battle calc drives which cut-in is chosen.
			if (bc == null) {
				bc = m_BattleCalc;
			}

			//ロード待ち
			m_isMovingLoad = true;
			
			// Showの記録がある場合スキルカットインを準備する
			if( activeShowSamuraiSkillData() ){
				
				// A skill cut-in is prepared for every one of the first four entries that holds a
				// samurai, not only the entries marked Show.
				for( int index=0; index<4; ++index ) {
					
					var activedata = getActiveSamuraiSkillData(index);
					
					cSamurai samurai = activedata.Samurai;
					if(samurai == null)
					{
						continue;
					}
					
					// The team order position selects the UI team-order slot whose transform
					// becomes the parent of the cut-in.
					int samuraiId = searchSamuraiTeamOrderNumber(samurai);
					Transform parentTransform = m_UIMain.GetSamuraiTeamOrder(samuraiId).Object.transform;
					
					//master check.
					cSamuraiSkillData skilldata = GameManager.ParamManager.getSamuraiSkillData( (eSamuraiSkill)getActiveSamuraiSkillData(index).Data.ID );
					
					//　スキルカットイン画面作成
					yield return cGameManager.StartCoroutine(m_UIMain.PreloadSamuraiCutIn(samuraiId, samurai, skilldata, parentTransform));
				}
			}
			else
			// 必要であればサムライ必殺技カットインを準備する
			if (bc.CutIn) {
				//　スキルカットインを再生
				cSamurai samurai = null;
				// In Multi mode the acting samurai comes from the battle point status at the actor
				// index; in every other mode it comes from the player's deck at that index.
				if (m_Mode == eMode.Multi) {
					samurai = m_MultiBattlePointStatus[bc.ActorIndex].m_Samurai;
				} else {
					samurai = m_Player.Deck.getSamurai(bc.ActorIndex);
				}
				if (samurai != null) {
					string name = bc.CommandActionData.Name;
					// The flag passed to the special cut-in is true only for the Typical2 icon.
					bool typical = false;
					if (bc.CommandActionData.Icon == eCommandActionIcon.Typical2) {
						typical = true;
					}
					
					Debug.Log(eTTY.Battle, "SamuraiSpecialCutIn: " + samurai.Data.Name + "," + name + "," + typical);
					yield return cGameManager.StartCoroutine(m_UIMain.PreloadSamuraiSpecialCutIn(samurai, name, typical));
				}
			}
			
			aMbActorControllerCommonBattle actor = m_BattleDemo.Kunoichi;
			if (actor == null) {
				actor = m_BattleDemo.Samurai[bc.ActorIndex];
			}

			//ロード終了
			m_isMovingLoad = false;
		}

		// 追撃のデモを予め読み込んでおく
		private IEnumerator preloadPursuit()
		{
			// The flag stays raised until the pursuit demo preload coroutine has completed.
			m_isMovingLoad = true;

			yield return cGameManager.StartCoroutine(m_UIMain.PreloadPursuance());

			m_isMovingLoad = false;
		}
		
		// 継戦演出をロード開始する
		private IEnumerator loadSamuraiContinueEffect()
		{
			// Returns at once if another load is running, so in that case no continue effect is
			// created and the field keeps its previous value.
			if (m_isMovingLoad){
				yield break;
			}
			
			m_isMovingLoad = true;
			// The monitor is kept in the field for later use and in a local for the wait loop.
			var effect = m_samuraiContinueEffect = cMbSamuraiContinueEffectMonitor.Create( ResourceManager, m_UIMain );
			while( !effect.IsLoaded ){
				yield return null;
			}
			
			m_isMovingLoad = false;
		}

		//
		// 全滅ムービー再生
		//
		private IEnumerator loseDemo(bool playFinishDemo = true)
		{
			const bool win = false;
			// Raised for the whole loss sequence and lowered only after the optional finish demo.
			m_isMovingLoad = true;

			// Fades toward white, waits until the fade reports it is done, then holds for half a
			// second before the down poses and the end demo.
			GenericUI.SetFadeProperty(new Color(1f, 1f, 1f, 0f), Color.white, 1f);
			GenericUI.FadeOut(0f);
			while (GenericUI.IsFadePlaying) {
				yield return null;
			}
			yield return new WaitForSeconds(0.5f);

			// Solo and other non-Multi modes show the kunoichi going down; Multi uses the first
			// samurai instead.
			if (m_Mode != eMode.Multi) {
				// ソロ処理
				// Solo時はここで初めて「くノ一が死んでいる（下がっている）」状態に移行させる
				m_BattleDemo.Kunoichi.Anim.Play("Down");
				// Updating by zero time applies the Down state before the end demo starts.
				m_BattleDemo.Kunoichi.Anim.Update(0f);

				m_BattleDemo.battleEndDemo(
					win, ParamManager.Player.Kunoichi.ID, m_LastSamurai,
					null
				);
			}
			else
			{
				// マルチ処理
				// 死んだら先頭のサムライで喋る（くノ一が喋る必要があるのはSolo）ので，
				// ここで先頭のサムライが「死んでいる（下がっている）」状態に移行させている
				// （死んだからといって見えないわけではないのでムービーの再生内部で「表示のオン/オフ」は明示的にしてやる）
				m_BattleDemo.Samurai[0].Anim.Play("Down");
				m_BattleDemo.Samurai[0].Anim.Update(0f);
				
				// In Multi the end demo coroutine is waited on here; the solo battleEndDemo call
				// is not waited on.
				yield return cGameManager.StartCoroutine( playDemoEndBattleMulti_corroutine(
					win, ParamManager.Player.Kunoichi.ID
				) );
			}

			// Fades back in over half a second, then restores default fade settings before the
			// loss filter is drawn.
			GenericUI.SetFadeDuration(0.5f);
			GenericUI.FadeIn(0f);
			while (GenericUI.IsFadePlaying) {
				yield return null;
			}
			GenericUI.SetFadeDefaultProperty();

			// 残念
			m_UIMain.uiFilter.UpdateFilter(0.5f, 0f, new Color(0f, 0f, 0f, 0.627450f));

			if (playFinishDemo) {
				// When playFinishDemo is false the finish UI is skipped and the coroutine ends
				// after the filter.
				yield return cGameManager.StartCoroutine(m_UIMain.Finish(win));
			}
			
			m_isMovingLoad = false;
		}

		
		//
		// 脱出ダイアログ
		//
		private void showDialogEscape()
		{
			// ダイアログ
			m_EscapeDialogResult = false;
			
			// The result is reset to false before the dialog is shown, so code polling it reads
			// false until the player answers.
			string title = Text.Get("BattleEscapeTitle");
			string sentence = Text.Get("BattleEscapeSentence");
			GenericUI.ShowYesNoDialog(
				title,
				sentence,
				delegate (bool yes) {
					// Only a Yes answer sets the result to true; No leaves it false.
					m_EscapeDialogResult = yes;
				},
				1	// Noがデフォルト
			);
		}
		
		//
		// 脱出不可ダイアログ
		//
		private void showDialogDisableEscape()
		{
			// ダイアログ
			m_EscapeDialogResult = false;
			
			string title = Text.Get("BattleMainEscapeDialogTitle");
			string sentence = Text.Get("BattleMainEscapeDisable");
			GenericUI.ShowCloseDialog(
				title,
				sentence
			);
		}
		
		//
		// 脱出失敗ダイアログ
		//
		private void showDialogFailedEscape()
		{
			// ダイアログ
			string title = Text.Get("BattleMainEscapeDialogTitle");
			string sentence = Text.Get("BattleMainEscapeFailed");
			GenericUI.ShowCloseDialog(
				title,
				sentence
			);
		}
		
		//
		// マップに合わせたBGMの地域を得る
		//
		static public eBGMCountry getBGMCountryFromFieldType( eFieldType field )
		{
			// Field numbers cycle through the four seasons in order: No010 gives 10 mod 4 = 2, the
			// second season, Summer. Field types not listed fall back to Spring.
			switch(field){
				
				case eFieldType.No001:
				case eFieldType.No005:
				case eFieldType.No009:
				case eFieldType.No013:
				case eFieldType.No017:
				case eFieldType.No021: return eBGMCountry.Spring;
				
				case eFieldType.No002:
				case eFieldType.No006:
				case eFieldType.No010:
				case eFieldType.No014:
				case eFieldType.No018:
				case eFieldType.No022: return eBGMCountry.Summer;
				
				case eFieldType.No003:
				case eFieldType.No007:
				case eFieldType.No011:
				case eFieldType.No015:
				case eFieldType.No019:
				case eFieldType.No023: return eBGMCountry.Autumn;
				
				case eFieldType.No004:
				case eFieldType.No008:
				case eFieldType.No012:
				case eFieldType.No016:
				case eFieldType.No020:
				case eFieldType.No024: return eBGMCountry.Winter;
				
			}
			
			//　とりあえず春
			return eBGMCountry.Spring;
		}
		
		// くノ一カットイン用のカメラパラメータを反映
		private void setKunoichiCutInParam()
		{
			// Without a kunoichi actor, the samurai at the current actor index provides the cut-in
			// camera parameter.
			aMbActorControllerCommonBattle actor = m_BattleDemo.Kunoichi;
			if (actor == null) {
				actor = m_BattleDemo.Samurai[m_BattleCalc.ActorIndex];
			}
			m_BattleCamera.moveGlobalCemaraToKunoichiNearEntire(
				actor.SearchKunoichiCutInCameraParameter(1),
				0f
			);
		}

		/// <summary>
		/// 現在のくノ一のボイスを再生
		/// </summary>
		public void playKunoichiVoice(string queName, eKunoichi kunoichi = eKunoichi.None)
		{
			// None means the player's current kunoichi. The cue sheet name pads the numeric ID to
			// three digits, so an ID of 7 gives "VO_KUNOICHI_007".
			eKunoichi k = kunoichi == eKunoichi.None ? m_Player.Kunoichi.ID : kunoichi;
			string cueSheetName = string.Format("VO_KUNOICHI_{0:000}", (int)k);
			SoundManager.PlayVoice(cueSheetName, queName, false,string.Empty, string.Empty);
		}
		
		// 現在のサムライのボイスを再生
		public void playSamuraiVoiceRandom(string queName)
		{
			// PvP draws a random living reserve samurai from the PvP player deck; other modes use
			// the player's own deck.
			if (m_Mode == eMode.PVPStandard) {
				playSamuraiVoice(queName, m_PvpMain.PlayerDeck.getRandomAliveSamuraiOnReserve());
			}
			else {
				playSamuraiVoice(queName, m_Player.Deck.getRandomAliveSamuraiOnReserve());
			}
		}
		
		// 現在のサムライのボイスを再生
		public void playSamuraiVoiceActor(string queName)
		{
			if (m_Mode == eMode.PVPStandard) {
				// PvP tracks the last acting samurai in its own index, separate from
				// m_LastSamurai.
				playSamuraiVoice(queName, m_PvpMain.PlayerDeck.getSamurai(m_LastSamuraiPlayerPvpIndex));
			}
			else {
				playSamuraiVoice(queName, m_Player.Deck.getSamurai(m_LastSamurai));
			}
		}

		// 任意のデッキ位置のサムライのボイスを再生
		public void playSamuraiVoiceDeckID(string queName, int id)
		{
			if(m_Mode == eMode.PVPStandard){
				playSamuraiVoice(queName, m_PvpMain.PlayerDeck.getSamurai(id));
			}else{
				playSamuraiVoice(queName, m_Player.Deck.getSamurai(id));
			}
		}
		
		// 任意のサムライのボイスを再生
		public void playSamuraiVoice(string queName, cSamurai samurai)
		{
			// A null samurai plays no voice, so callers can pass empty slots.
			if(samurai == null){
				return;
			}
			
			// The voice cue sheet is keyed by the samurai data's AtlasSrc value.
			playSamuraiVoice(queName, samurai.Data.AtlasSrc);
		}

		// サムライのボイスを再生
		public void playSamuraiVoice(string queName, eSamurai samurai)
		{
			// Pads the numeric ID to four digits, so a value of 12 gives "VO_SAMURAI_0012".
			string cueSheetName = string.Format("VO_SAMURAI_{0:0000}", (int)samurai);
			SoundManager.PlayVoice(cueSheetName, queName, false, string.Empty, string.Empty);
		}

		//
		// 武器破壊演出
		//
		private IEnumerator notifyWeaponBroken()
		{
			// Ends on its first step, so a caller waiting on it resumes at once.
			yield break;
		}

		/// <summary>攻撃時のターゲットのHP減少の演出タイミングがカレントコマンドと異なっている場合の
		/// 		  のフォローを可能とするために、ターゲットのインデックスを記憶しておく		</summary>
		public void MemorizeTargetIndex(int index)
		{
			// The index is stored for whichever side the UI currently targets, leaving the other
			// side's stored index unchanged.
			if( m_UIMain.isTargetEnemySide ){
				m_TargetIndexForEnemy = index;
			}else{
				m_TargetIndexForSamurai = index;
			}
		}

		//
		// バトルデモ共通セッティング（初回はやらず、次回から行われる）
		//
		// ①画像ロードだけ
		private IEnumerator LoadBattleDemoCommonSettingsPreLoad_Entry(cFieldAssetCache cache)
		{
			// Builds an ID array the same length as the calc's enemy array, with None for empty
			// slots, so slot positions are kept.
			eEnemy[] enemy = new eEnemy[m_BattleCalc.Enemy.Length];
			for (int i = 0; i < m_BattleCalc.Enemy.Length; ++i)
			{
				enemy[i] = m_BattleCalc.Enemy[i] == null ? eEnemy.None : m_BattleCalc.Enemy[i].ID;
			}
			yield return cGameManager.StartCoroutine(cache.BattleDemo.loadSolo(m_GameParamManager, m_Player, enemy, true, null));
		}
		
		///////////
		/// PVP
		///////////
		private IEnumerator LoadBattleDemoCommonSettingsPreLoad_EntryPvp(cFieldAssetCache cache)
		{
			yield return cGameManager.StartCoroutine(cache.BattleDemo.loadPVP(m_PvpMain));
		}
		private void RleaseBattleDemoCommonSettingsPreLoad_EntryPvp(cFieldAssetCache cache)
		{
			cache.BattleDemo.release(false);
		}
		
		// 塔バトル
		private IEnumerator LoadBattleDemoCommonSettingsPreLoad_EntryTower(cFieldAssetCache cache)
		{
			// Gathers the distinct non-None enemy IDs across every party on the enterable floor,
			// in first-seen order: parties [A, B, None] and [B, C] give [A, B, C].
			ArrayList enemyIds = new ArrayList();
			int floorIndex = ParamManager.Tower.EnterableFloor;
			Samurai.App.Common.cTowerData.cFloor floor = ParamManager.TowerData.getFloorInfo(floorIndex);
			foreach (Samurai.App.Common.cTowerData.cEnemyParty party in floor.EnemyParty)
			{
				for (int i = 0; i < cTowerData.ENEMY_MAX; ++i)
				{
					eEnemy enemyId = party.Enemy[i];
					if (enemyId == eEnemy.None)
					{
						continue;
					}
					
					if (enemyIds.Contains(enemyId))
					{
						continue;
					}
					enemyIds.Add(enemyId);
				}
			}
			
			eEnemy[] enemy = (eEnemy[])enemyIds.ToArray(typeof(eEnemy));
			yield return cGameManager.StartCoroutine(cache.BattleDemo.loadSolo(m_GameParamManager, m_Player, enemy, true, null));
		}
		private void RleaseBattleDemoCommonSettingsPreLoad_EntryTower(cFieldAssetCache cache)
		{
			cache.BattleDemo.release(false);
		}
		
		//
		// 自動スリープ
		//
		private void setSleepByMode( bool sleep )
		{
			// Only Multi and PvP change the device sleep setting; true calls DisableSleep, false
			// calls EnableSleep, and other modes leave it as it is.
			switch( m_Mode ){
				case eMode.Multi			: if(sleep){cUtility.DisableSleep();}else{cUtility.EnableSleep();} break;
				case eMode.PVPStandard	: if(sleep){cUtility.DisableSleep();}else{cUtility.EnableSleep();} break;
			}
		}
		
		//
		// 戦闘時のFFモードをオプションに合わせるメソッドを作成。
		//
		private void setFFModeFromOptionSetting()
		{
			// PvP keeps its current FF state and UI untouched.
			if( Mode == eMode.PVPStandard ){
				return;
			}
			
			// Wave battles read their own option flag, so FF can be set separately for waves and
			// normal battles.
			if (ParamManager.Option.GetFlag(m_isWave ? ePlayerOptionFlag.AutoWave : ePlayerOptionFlag.AutoBattleFF)) {
				m_BattleDemo.FF = true;
				m_UIMain.SetFFMode(true);
			}
			else {
				m_BattleDemo.FF = false;
				m_UIMain.SetFFMode(false);
			}
		}
		
		//
		// 戦闘開始時にオートコマンドをオプションに合わせるメソッドを作成。
		//
		private void setAutoModeFromOptionSetting()
		{
			//オートバトル設定を反映。
			if (ParamManager.Option.GetFlag(m_isWave ? ePlayerOptionFlag.AutoWaveBattle : ePlayerOptionFlag.AutoBattle)) {
				// Turning auto on also turns off the fullscreen touch; the off branch does not
				// turn it back on.
				setAutoBattle(true); 
				m_UIMain.SetEnabledTouchFullscreen(false);
			} else {
				setAutoBattle(false);
			}
		}
		
		//
		// 戦闘開始時にオートコマンドをオプションに合わせるメソッドを作成。
		//
		private void setCommandModeFromOptionSetting()
		{	
			// Wave battles keep a separate stored auto command from normal battles.
			m_AutoCommandMode =
				m_isWave
				? (eAutoCommandMode)ParamManager.Option.AutoBattleCommandWave
				: (eAutoCommandMode)ParamManager.Option.AutoBattleCommand;
			// 未設定状態　⇒　（ベテランモードなら）通常攻撃を設定
			if (m_AutoCommandMode == eAutoCommandMode.None) {
				// The veteran option picks SamuraiAttack2 as the default and non-veteran picks
				// SamuraiAttack1; the choice is written back and saved, so the None branch runs
				// only until a value is stored.
				bool isVeteran = ParamManager.Option.GetFlag(m_isWave ? ePlayerOptionFlag.VeteranAIWave : ePlayerOptionFlag.VeteranAI);
				m_AutoCommandMode = isVeteran ? eAutoCommandMode.SamuraiAttack2 : eAutoCommandMode.SamuraiAttack1;
				if (m_isWave) {
					ParamManager.Option.AutoBattleCommandWave = (int)m_AutoCommandMode;
				} else {
					ParamManager.Option.AutoBattleCommand = (int)m_AutoCommandMode;
				}

				ParamManager.Option.Save();
			}

			m_UIMain.SetCommandMode(m_AutoCommandMode);
		}

		//
		// 敵特殊技発動演出
		//
		private void showEnemySkill(string skillName)
		{
			m_UIMain.showEnemySkillActivate(skillName);
		}

		//
		// 戦闘終了直前に控えサムライが復帰する条件に合っているか調査し、時間差で復帰を呼び出す処理
		//
		private int checkReserveSamuraiAdvent()
		{
			// With reserves present, returns the first main slot holding a dead or fled samurai;
			// returns -1 when no reserve exists or no such slot is found.
			if( m_Player.Deck.ExistReserver )
			{
				for(int searchindex = 0; searchindex < Constants.DECK_MAX_MAIN; searchindex++){

					cSamurai samurai = m_Player.Deck.getSamurai(searchindex);
					if(samurai != null){
						
						if(samurai.IsDead || samurai.Getaway)
						{
							return searchindex;
						}
					}
				}
			}

			return -1;
		}
		
		/// <summary>
		/// An index_join below DECK_MAX_MAIN swaps two battle-slot actors; a larger one names
		/// reserve actor slot index_join - DECK_MAX_MAIN, so DECK_MAX_MAIN + 1 means reserve slot
		/// 1.
		/// </summary>
		private void swapSamuraiActor(int index_join, int index_away, bool resurrection, bool effect)
		{
			// An away index beyond the battle actor array does nothing, including no resurrection.
			if( index_away >= m_BattleDemo.Samurai.Length ){
				return;
			}
			
			//撤退したアクター
			cMbActorControllerCommonSamurai away = m_BattleDemo.Samurai[index_away];
			
			//撤退したデータ
			cSamurai deck_away = m_Player.Deck.getSamurai(index_away);
			if(deck_away != null){
				if(resurrection)
				{
					// Resurrection applies to the deck data of the slot being vacated, before any
					// actor moves.
					deck_away.Resurrection();
				}
			}
			
			//参戦しうる4名以上なら控えから、最大3がバトル配置
			if( index_join < Constants.DECK_MAX_MAIN ){
				
				var join  = m_BattleDemo.Samurai[index_join];
				var deck_join = m_Player.Deck.getSamurai(index_join);
				
				//入れ替え
				m_BattleDemo.Samurai[index_away] = join;
				// After the swap, each actor is attached to the deck entry of the slot it now
				// occupies, so the data follows the slot rather than the actor.
				m_BattleDemo.Samurai[index_join] = away;

				//差し替えた2名の操作
				AttachBattlePointSamuraiActor( m_BattleDemo.Samurai[index_away],deck_away,index_away );
				m_BattleDemo.Samurai[index_away].Show();

				// The joining slot may have had no actor, so the actor moved there can be null.
				if( m_BattleDemo.Samurai[index_join] != null ){
					AttachBattlePointSamuraiActor( m_BattleDemo.Samurai[index_join],deck_join,index_join );
					m_BattleDemo.Samurai[index_join].Show();
				}

				if(effect)
				{
					m_BattleDemo.Samurai[index_away].DisplayAdventEffect();
				}
				
				// コマンド選択用アイコンの差し替え
				m_UIMain.ParticipateReserveSamurai(index_away);
				m_UIMain.ParticipateReserveSamurai(index_join);
				
			}else
			//残り一名なら控えから、最後の3バトル配置
			{
				// Converts the deck-wide index into a reserve actor array index.
				index_join -= Constants.DECK_MAX_MAIN;
				
				//入れ替え
				m_BattleDemo.Samurai[index_away] = m_BattleDemo.ReserveActorSamurai[index_join];
				m_BattleDemo.ReserveActorSamurai[index_join] = away;
				if( m_BattleDemo.ReserveActorSamurai[index_join] != null ){
					
					// The displaced actor moves to the Default layer and under the root for
					// eLayer.NoDisp, while the incoming actor is moved to Action3D.
					CSTransform.ChangeLayerWithChildren( m_BattleDemo.ReserveActorSamurai[index_join].Object, (int)eLayer.Default );
					
					// The displaced actor keeps a deck-wide index (reserve slot plus DECK_MAX_MAIN), so it
					// lines up with getSamurai numbering.
					m_BattleDemo.ReserveActorSamurai[index_join].IndexBattleMain = index_join+Constants.DECK_MAX_MAIN;
					CSTransform.SetParent( m_BattleDemo.ReserveActorSamurai[index_join].Object, cUtility.GetRoot(eLayer.NoDisp, true), true );

				}
				
				CSTransform.ChangeLayerWithChildren( m_BattleDemo.Samurai[index_away].Object, eLayer.Action3D );
				
				// 差し込んだサムライの操作
				AttachBattlePointSamuraiActor( m_BattleDemo.Samurai[index_away],deck_away,index_away );
				// The incoming reserve actor is reset to idle, shown and battle-initialised in
				// that order; only this branch calls BattleInit.
				m_BattleDemo.Samurai[index_away].OnDemoPlayIdle();
				m_BattleDemo.Samurai[index_away].Show();
				m_BattleDemo.Samurai[index_away].BattleInit();
				
				if(effect)
				{
					m_BattleDemo.Samurai[index_away].DisplayAdventEffect();
				}
				
				// コマンド選択用アイコンの差し替え
				m_UIMain.ParticipateReserveSamurai(index_away);
				
			}
		}
		
		//
		//	継戦フィールドの控えからサムライの起用の有無を調べるため、3名までのバトルのうち2番目or3番目subjectの
		//	起用なのに使わないサインにしていることも想定し初期化する。
		//
		private void InitializeReserveSamurai()
		{
			// Puts the reserve index back to the -1 sentinel; a value already below zero is left
			// as it is.
			if( m_continueInFieldReserveIndex >= 0 )
			{
				m_continueInFieldReserveIndex = -1;
			}
		}
		
		// 継続フィールドの控えのインデックスを返す
		public int continueInFieldReserveIndex{
			get{
					return m_continueInFieldReserveIndex;
			}
			
			set{
					m_continueInFieldReserveIndex = value;
			}
		}
		
		// 行動メンバーの状態からMPを増加させる
		private void addMpByAction()
		{
			// Samurai-side MP is added only when the selected UI index is 1, and otherwise the
			// method returns before refreshing the MP/HP display; the enemy side always adds CP.
			if (m_BattleCalc.ActorSide == eSide.Samurai) {
				if (UIMain.GetSelectedIndex() != 1) {
					return;
				}
				
				bool isElementCriticalTarget = m_BattleCalc.isElementCriticalTarget();
				bool isCriticalTarget = m_BattleCalc.isCriticalTarget();
				m_Player.Deck.addMpByAction(m_BattleCalc.ActorIndex, isElementCriticalTarget, isCriticalTarget);
			} else {
				m_BattleCalc.AddEnemyCpByAction();
			}

			m_UIMain.UpdateMPHP();
		}

		private bool isExistExecutableSamurai()
		{
			// True as soon as one main-slot samurai is alive, not down, not stunned and free of
			// Incapacitate, Confuse, Fear and Angry; false if none qualifies.
			for (int i = 0; i < Constants.DECK_MAX_MAIN; ++i)
			{
				cSamurai samurai = m_Player.Deck.getSamurai(i);
				if (samurai == null)
				{
					continue;
				}
				
				if (samurai.IsDead)
				{
					continue;
				}
				
				if (samurai.Down)
				{
					continue;
				}
				
				if (samurai.Stun)
				{
					continue;
				}
				
				bool invalid = false;
				foreach (cBattleStatus battleStatus in samurai.BattleStatus)
				{
					if (battleStatus.Data.ID == eBattleStatus.Incapacitate ||
						battleStatus.Data.ID == eBattleStatus.Confuse ||
						battleStatus.Data.ID == eBattleStatus.Fear ||
						battleStatus.Data.ID == eBattleStatus.Angry
					) {
						invalid = true;
						break;
					}
				}
				if (invalid)
				{
					continue;
				}

				return true;
			}

			return false;
		}

		private bool checkRePreloadAllAttack()
		{
			int lead;
			// Returns true (a new preload is needed) when the preloaded list is empty, the counts
			// differ, or any position holds a different samurai by reference.
			ArrayList allSamuraiList = m_Player.Deck.getSamuraiListEnableAllAttack(out lead);
			cSamurai[] arrSamurai = m_UIMain.getPreloadSamurai();
			
			if(arrSamurai.Length <= 0){
				return true;
			}
			
			if(allSamuraiList.Count != arrSamurai.Length){
				return true;
			}
			
			int index = 0;
			foreach(cSamurai samurai in allSamuraiList)
			{
				if(samurai != arrSamurai[index++])
				{
					return true;
				}
			}				
			
			return false;
		}

		/// <summary>
		/// リーダースキルの再適用を行います。
		/// </summary>
		private void ReActivateLeaderSkill()
		{
			// Without a skill calc there is nothing to reapply.
			if( null == m_BattleCalcSamuraiSkill ) return;

			ArrayList nowActivatedSkill = m_BattleCalcSamuraiSkill.ActivatedSkill;

			foreach( cBattleCalcSamuraiSkill.sActivatedSkill actSkill in nowActivatedSkill )
			{
				cLeaderSkill skill = actSkill.LeaderSkill;
				if( null == skill ) continue;
				
				int i;
				cBaseSamuraiSkill2Data.sTermUnit targetUnit 		= skill.Data.TargetUnit;
				// PartyAll applies to every deck slot including reserves, EnemyAll to every enemy
				// slot, Myself to the skill's own samurai; other ranges are skipped.
				switch( targetUnit.Range )
				{
				case eAttackRange.PartyAll:
					for( i = 0; i < Constants.DECK_MAX; ++i ) 
						m_BattleCalcSamuraiSkill.calcAddLeaderSkillForSamurai(
							actSkill.Samurai, skill, m_Player.Deck.getSamurai( i), false);
					break;
				case eAttackRange.EnemyAll:
					for( i = 0; i < Constants.ENEMY_MAX; ++i ) 
						m_BattleCalcSamuraiSkill.calcAddLeaderSkillForEnemy(
							actSkill.Samurai, skill, m_BattleCalc.getEnemy( i), false);
					break;
				case eAttackRange.Myself:
					m_BattleCalcSamuraiSkill.calcAddLeaderSkillForSamurai
					(
						actSkill.Samurai, skill, actSkill.Samurai, false
					);
					break;
				default: 
					break;
				}
			}
		}
		
		public sActiveSamuraiSkillData getActiveSamuraiSkillData(int index)
		{
			// A null list or an out-of-range index returns a default struct, so callers check its
			// Samurai field for null.
			var none = new sActiveSamuraiSkillData();
			if(m_ActiveSamuraiSkillDataList == null){
				return none;
			}
			
			if(index < 0 || index >= m_ActiveSamuraiSkillDataList.Count){
				return none;
			}
			return (sActiveSamuraiSkillData)m_ActiveSamuraiSkillDataList[index];
		}
		
		public void setActiveSamuraiSkillData(int index, sActiveSamuraiSkillData skill)
		{
			var none = new sActiveSamuraiSkillData();
			if(m_ActiveSamuraiSkillDataList == null){
				m_ActiveSamuraiSkillDataList = new ArrayList();
			}
			
			// Pads with default entries up to the index before assigning: with Count 1 and index
			// 3, defaults fill 1 to 3, then entry 3 is overwritten.
			if(m_ActiveSamuraiSkillDataList.Count <= index){
				for(var set=m_ActiveSamuraiSkillDataList.Count; set<=index; ++set){
					m_ActiveSamuraiSkillDataList.Add(none);
				}
			}
			
			m_ActiveSamuraiSkillDataList[index] = skill;
		}
		
		public void cutActiveSamuraiSkillData(int index)
		{
			if(m_ActiveSamuraiSkillDataList == null){
				return;
			}
			
			if(m_ActiveSamuraiSkillDataList.Count <= index){
				return;
			}
			
			// Removes entries from index onward but keeps the last one: Count 5 and index 1 gives
			// a count of 3, removing 1 to 3 and leaving entries 0 and 4; index Count-1 removes
			// nothing.
			var count = m_ActiveSamuraiSkillDataList.Count-1 - index;
			if(count<=0){
				return;
			}
			m_ActiveSamuraiSkillDataList.RemoveRange(index, count);
		}
		
		public sActiveEnemySkillData getActiveEnemySkillData(int index)
		{
			var none = new sActiveEnemySkillData();
			if(m_ActiveEnemySkillDataList == null){
				return none;
			}
			
			// Same default-on-miss rule as the samurai skill store.
			if(index < 0 || index >= m_ActiveEnemySkillDataList.Count){
				return none;
			}
			return (sActiveEnemySkillData)m_ActiveEnemySkillDataList[index];
		}
		
		public void setActiveEnemySkillData(int index, sActiveEnemySkillData skill)
		{
			var none = new sActiveEnemySkillData();
			if(m_ActiveEnemySkillDataList == null){
				m_ActiveEnemySkillDataList = new ArrayList();
			}
			
			// Same padding rule as the samurai skill store.
			if(m_ActiveEnemySkillDataList.Count <= index){
				for(var set=m_ActiveEnemySkillDataList.Count; set<=index; ++set){
					m_ActiveEnemySkillDataList.Add(none);
				}
			}
			
			m_ActiveEnemySkillDataList[index] = skill;
		}
		
		public void cutActiveEnemySkillData(int index)
		{
			if(m_ActiveEnemySkillDataList == null){
				return;
			}
			
			if(m_ActiveEnemySkillDataList.Count <= index){
				return;
			}
			
			// Same removal rule as the samurai skill store: the last entry always stays.
			var count = m_ActiveEnemySkillDataList.Count-1 - index;
			if(count<=0){
				return;
			}
			m_ActiveEnemySkillDataList.RemoveRange(index, count);
		}
		
		
		
		// くノ一デモ再生
		private void playPickupDemo()
		{
			// ピックアップ処理選出（プレイヤ操作・死亡サムライを除外）
			int index = 0;

			// 選出する対象のリストを作る
			ArrayList deckIndexForActiveSamurai = new ArrayList();
			// Candidates are the battle indexes of non-null, living samurai actors.
			foreach( cMbActorControllerCommonSamurai targetSamuraiActor in m_BattleDemo.Samurai ){
				
				if( targetSamuraiActor == null ){
					continue;
				}
				
				if( targetSamuraiActor.IsDead ){
					continue;
				}
				
				deckIndexForActiveSamurai.Add(targetSamuraiActor.IndexBattleMain);
			}

			// 選出されていないサムライから元になる要素を取り出す
			while( deckIndexForActiveSamurai.Count > 0 )
			{
				// Draws at random and keeps the first index not yet picked; already-picked draws
				// are removed and the draw repeats.
				int checkListIndex = UnityEngine.Random.Range(0, deckIndexForActiveSamurai.Count);
				
				index = (int)deckIndexForActiveSamurai[checkListIndex];
				
				if( m_AlreadyPickupList.Contains( index ) == false ){
					break;
				}

				deckIndexForActiveSamurai.RemoveAt(checkListIndex);				
			}
			
			// 選出理由はサムライ個別じゃなく、全体のくノ一のピックアップのため、
			// 満遍なく出揃って消化したら選出用リストを作り直す。
			if( deckIndexForActiveSamurai.Count == 0 ){
				m_AlreadyPickupList.Clear();
			}
			
			// 選出したサムライのインデックスを記録
			m_AlreadyPickupList.Add(index);
			
			// サムライピックアップデモ
			m_BattleDemo.battlePickupDemo(
				index,
				null
			);
		}

		private void ResetSamuraiSkillUseCount()
		{
			m_BattleCalcSamuraiSkill.ResetSamuraiSkillUseCount();
		}
		
		private void applyFFMode()
		{
			// FF uses the UI utility's FF time scale, otherwise normal speed; nonApplyFFMode
			// always restores 1.
			Time.timeScale = m_BattleDemo.FF ? cBattleUIUtility.TimeScaleFF : 1.0f;
		}

		private void nonApplyFFMode()
		{
			Time.timeScale = 1f;
		}
		
		// ターン終了時のバトルステータスの更新（サムライ）
		private void updateBattleStatusForEndTurn()
		{
			// Only reserve slots get per-samurai status updates here, then reserve-wide
			// end-of-action, actor-turn and effect-turn timings run before the end-turn update for
			// everyone.
			for( int index = Constants.DECK_MAX_MAIN; index < Constants.DECK_MAX; index++ ){
				
				cSamurai samurai = m_Player.Deck.getSamurai(index);
				if(samurai == null){
					continue;
				}
				
				if(samurai.IsDead){
					continue;
				}
				
				samurai.UpdateBattleStatus(
					0,
					true
				);
			}
			
			m_BattleCalc.updateBattleStatusReserveAll( eTimingSkillEffectEnd.EndAction, null );
			m_BattleCalc.updateBattleStatusReserveAll( eTimingSkillEffectEnd.EndActorTurn, null );
			m_BattleCalc.updateBattleStatusReserveAll( eTimingSkillEffectEnd.EndEffectSamuraiTurn, null );
			
			// サムライとくノ一のバトルステータスの更新
			m_BattleCalc.updateBattleStatusAll( eTimingSkillEffectEnd.EndTurn, null );
			
		}

		/// <summary>オーバーキルの設定をします。</summary>
		private void setOverKill(bool overkill)
		{
			m_BattleCalc.setOverKill(overkill);
		}

		/// <summary>大ダメージカットインを表示可能であればYes</summary>
		private bool checkDisplayableAllAttackFinishCutIn()
		{
			// Wave battles allow it only on the last wave; field battles need a clear result of
			// OK, the boss flag and at most one boss; otherwise it is false.
			if( m_BattleCalc.AllAttackFinish == false ){
				return false;
			}
			
			if(m_isWave){
				return m_WaveCount == m_WaveEnemyCount;
			}else
			if(m_FieldData != null){
				
				// クエストクリア演出が表示されない時は大演出もあり得ない。
				if(m_FieldData.QuestData.Clear != eQuestClear.OK)
				{
					return false;
				}
				
				if(m_BossFlag == false){
					return false;
				}
				
				if(m_FieldData.BossCount > 1){
					return false;
				}
				
				return true;			
			}
			return false;
		}
		
		public bool IsSwappingNow_Test { get; private set; }
	}
}
